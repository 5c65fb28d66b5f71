/*
 * Represents a toolbox category that owns an ordered list of items. It draws its header and, when
 * expanded, the items that overlap the clip region, or an empty-category message when no item is
 * visible. It edits that list by adding, deleting, moving and sorting items. Almost every change
 * to the list or to the expanded state ends by asking the owning toolbox to update its layout and
 * mark it dirty, which keeps the item bounds used for drawing and scrolling current. Expanding a
 * category in auto-collapse mode first collapses every other category. Name, visibility and
 * expansion changes are passed down to each item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Util;
using Res = Obnevio.Resource;

namespace Obnevio.UI.Toolbox2
{
    public class ToolboxCategory : ToolboxMember, IToolboxCategory
    {
        /// <summary>
        /// The order of this list is the display order. Items hands it out as a read-only wrapper,
        /// while ItemsInternal gives subclasses the mutable list.
        /// </summary>
        private List<IToolboxItem> items = new List<IToolboxItem>();
        private bool expanded = true;

        public ToolboxCategory(Toolbox toolbox, string defaultName, string description, bool expanded)
            : base(toolbox, defaultName, description)
        {
            this.expanded = expanded;
        }

        #region Properties

        /// <summary>
        /// Returns an empty rectangle in exactly the cases where ImageInternal returns null:
        /// collapsing is not allowed, or the toolbox is in auto-collapse mode. In right-to-left
        /// layout the glyph sits against the right padding instead of the left.
        /// </summary>
        public Rectangle PlusMinusBounds
        {
            get
            {
                if (this.Toolbox != null && this.Toolbox.Settings.AllowCategoriesToCollapse && (ToolboxInternal.AutoCollapseMode == false))
                {
                    var info = GetDrawingInfo();
                    var padding = Settings.Padding;
                    var image = ImageInternal;
                    // Centres the glyph against the font height. For example, a font height of 16
                    // and an image height of 9 give (16 - 9) / 2 = 3 pixels of top space. When the
                    // image is taller than the font, the top space is 0.
                    int topSpace = (info.Font.Height > image.Height) ? ((info.Font.Height - image.Height) / 2) : 0;
                    int left = (ToolboxInternal.RightToLeft == RightToLeft.Yes) ? (this.Bounds.Width - padding.Right - image.Width) : padding.Left;
                    return new Rectangle
                    (
                        this.Bounds.X + left,
                        this.Bounds.Y + padding.Top + topSpace,
                        image.Width,
                        image.Height
                    );
                }

                return Rectangle.Empty;
            }
        }

        public int VisibleItemCount
        {
            get
            {
                int count = 0;
                // The foreach casts each entry to ToolboxItem, so the list is expected to hold
                // ToolboxItem instances. Hidden items are not counted.
                foreach (ToolboxItem item in items)
                {
                    if (item.Visible)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Returns the stored field directly, so it still reports the real state when a subclass
        /// overrides IsExpanded.
        /// </summary>
        protected internal virtual bool IsExpandedForSaving
        {
            get { return this.expanded; }
        }

        public virtual bool IsExpanded
        {
            get
            {
                return this.expanded;
            }
            set
            {
                // Because of the equality check, collapsing the other categories below only
                // re-enters the setter for categories that were expanded. Those calls set false,
                // so they never reach the auto-collapse branch again.
                if (this.expanded != value)
                {
                    this.expanded = value;

                    if (ToolboxInternal.AutoCollapseMode && expanded)
                    {
                        try
                        {
                            // prevent flickering
                            Toolbox.SuspendLayoutUpdates();

                            // if automatically expanding one category, close all the other categories
                            foreach (IToolboxCategory category in Toolbox.Categories)
                            {
                                if (category != this)
                                    category.IsExpanded = false;
                            }
                        }
                        finally
                        {
                            // Runs in finally so layout updates resume even if collapsing one of
                            // the categories throws.
                            Toolbox.ResumeLayoutUpdates(false);
                        }
                    }

                    // The layout is recomputed before the item bounds are read below, so those
                    // bounds reflect the newly expanded state.
                    ToolboxInternal.UpdateLayout();
                    ToolboxInternal.MarkLayoutDirty();

                    if (expanded)
                    {
                        Rectangle rect = this.BoundsWithMargin;

                        // expand to the bottom of the last item
                        if (items.Count > 0)
                        {
                            Rectangle itemRect = items[items.Count - 1].Bounds;
                            // Spans from the top of the header margin to the bottom of the last
                            // item in the list, whether or not that item is visible. For example,
                            // rect.Top 100 and a last-item Bottom of 260 give a height of 160.
                            rect.Height = itemRect.Bottom - rect.Top;
                        }
                        else
                        {
                            // expand to the bottom of the "empty category" message
                            rect.Height += this.EmptyBoundsWithMargin.Height;
                        }

                        // The rectangle's Y is offset by the scroll bar's current value before
                        // being passed on. The extra pixel of height keeps the bottom edge inside
                        // the scrolled region.
                        ToolboxInternal.ScrollBar.ScrollIntoView(rect.Y + ToolboxInternal.ScrollBar.Value, rect.Height + 1);
                    }

                    // notify items of expanded/collapsed state
                    foreach (ToolboxItem item in items)
                    {
                        item.NotifyCategoryIsExpandedChanged();
                    }
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<IToolboxItem> Items
        {
            get
            {
                // AsReadOnly wraps the live list, so callers see later changes but cannot add or
                // remove items through it.
                return items.AsReadOnly();
            }
        }

        public int ItemCount
        {
            get
            {
                return items.Count;
            }
        }

        public virtual bool CanSort
        {
            get { return true; }
        }

        public override int Index
        {
            get
            {
                return ToolboxInternal.IndexOf(this);
            }
        }

        public bool NeedsToolTip { get; protected set; }

        public override int VisibleIndex
        {
            get
            {
                // Counts the visible categories that come before this one. For example, with A
                // visible, B hidden and C, the category C gets index 1. Returns -1 when this
                // category is not in the toolbox's list.
                int index = 0;
                var categories = Toolbox.Categories;
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i] == this)
                        return index;
                    if (categories[i].Visible)
                        index++;
                }

                return -1;
            }
        }

        protected internal override Rectangle BoundsWithMargin
        {
            get
            {
                Rectangle boundsWithMargin = this.Bounds;
                // Drop-indicator space is always added below, but above only for the first
                // category, so the gap between two categories is counted once. For example, a
                // drop-indicator height of 4 and bounds (0,0,200,20) at index 0 give
                // (0,-4,200,28).
                Padding margin = new Padding(0, (Index == 0) ? ToolboxInternal.DropIndicatorHeight : 0, 0, ToolboxInternal.DropIndicatorHeight);
                return new Rectangle(
                    boundsWithMargin.X - margin.Left,
                    boundsWithMargin.Y - margin.Top,
                    boundsWithMargin.Width + margin.Horizontal,
                    boundsWithMargin.Height + margin.Vertical
                );
            }
        }

        protected internal Rectangle EmptyBounds
        {
            get
            {
                // Starts at the header's bottom-left corner and takes its size from the toolbox's
                // measured empty-category message.
                return new Rectangle(
                    this.Bounds.Left,
                    this.Bounds.Bottom,
                    ToolboxInternal.EmptyCategoryMessageSize.Width,
                    ToolboxInternal.EmptyCategoryMessageSize.Height
                );
            }
        }

        protected internal Rectangle EmptyBoundsWithMargin
        {
            get
            {
                Rectangle emptyBoundsWithMargin = this.EmptyBounds;
                // Unlike BoundsWithMargin, drop-indicator space is added both above and below.
                Padding margin = new Padding(0, ToolboxInternal.DropIndicatorHeight, 0, ToolboxInternal.DropIndicatorHeight);
                return new Rectangle(
                    emptyBoundsWithMargin.X - margin.Left,
                    emptyBoundsWithMargin.Y - margin.Top,
                    emptyBoundsWithMargin.Width + margin.Horizontal,
                    emptyBoundsWithMargin.Height + margin.Vertical
                );
            }
        }

        protected override int SiblingCount
        {
            get { return this.ToolboxInternal.VisibleCategoryCount; }
        }

        protected override IToolboxMemberSettings Settings
        {
            get
            {
                // Returns null while the category is not attached to a toolbox.
                if (Toolbox != null)
                    return Toolbox.CategorySettings;

                return null;
            }
        }

        protected override Image ImageInternal
        {
            get
            {
                Image img = null;

                if (Toolbox != null && Toolbox.Settings.AllowCategoriesToCollapse && ToolboxInternal.AutoCollapseMode == false)
                {
                    // Shows the minus box while expanded and the plus box while collapsed.
                    img = IsExpanded ? Res.MinusBox : Res.PlusBox;
                }

                return img;
            }
        }

        protected List<IToolboxItem> ItemsInternal
        {
            get { return items; }
        }

        #region Indexers

        public IToolboxItem this[string id]
        {
            get
            {
                // Linear search by ID. With duplicate IDs the first match wins, and null is
                // returned when nothing matches.
                foreach (IToolboxItem i in items)
                {
                    if (i.ID == id)
                    {
                        return i;
                    }
                }
                return null;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The header is drawn regardless of Visible. The items or the empty message are drawn only
        /// when the category is visible, expanded and attached to a toolbox. The empty message uses
        /// the item settings' drawing info, not the category's.
        /// </summary>
        public void Draw(Graphics g)
        {
            IToolboxDrawingInfo drawingInfo = GetDrawingInfo();
            DrawBackground(g, drawingInfo);
            DrawBorder(g, drawingInfo);
            DrawTextAndImage(g, drawingInfo);

            // draw items
            if (Visible && this.IsExpanded && this.Toolbox != null)
            {
                if (this.VisibleItemCount > 0)
                {
                    foreach (var item in items)
                    {
                        // Converted to RectangleF so it can be tested against
                        // Graphics.VisibleClipBounds, and items outside the clip region are
                        // skipped.
                        RectangleF rect = new RectangleF(item.Bounds.Left, item.Bounds.Top, item.Bounds.Width, item.Bounds.Height);
                        if (rect.IntersectsWith(g.VisibleClipBounds))
                        {
                            item.Draw(g);
                        }
                    }
                }
                else
                {
                    DrawEmptyMessage(g, Toolbox.ItemSettings.DrawingInfo);
                }
            }
        }

        public override void Delete()
        {
            // Deletes the whole category through the toolbox, passing true.
            ToolboxInternal.Delete(this, true);
        }

        public void Delete(IToolboxItem item)
        {
            this.Delete(item, false);
        }

        public void Delete(IToolboxItem item, bool suppressPrompt)
        {
            if (Toolbox == null)
            {
                return;
            }

            // Returns without change when confirmation is enabled, not suppressed, and the user
            // declines.
            if ((Toolbox.ItemSettings.ConfirmDelete && !suppressPrompt && ToolboxInternal.ConfirmItemDelete(item) == false))
            {
                return;
            }

            IToolboxMember nextMember = null;
            // The next selection is chosen before removal, while the navigator still sees the
            // item. If the navigator returns the item itself, the previous member is used instead.
            if (item == Toolbox.SelectedMember)
            {
                nextMember = ToolboxInternal.Navigator.GetNext(false);
                if (nextMember == item)
                {
                    nextMember = ToolboxInternal.Navigator.GetPrevious(false);
                }
            }

            items.Remove(item);
            OnItemRemoved(item);
            // OnItemRemoved runs before Dispose, so subclasses receive an item that has not yet
            // been disposed.
            item.Dispose();

            // When the deleted item was not selected, nextMember is still null here, so the
            // selection is set to null.
            ToolboxInternal.SelectedMember = nextMember;

            ToolboxInternal.UpdateLayout();
            ToolboxInternal.MarkLayoutDirty();
        }

        /// <summary>
        /// Two categories count as the same when their names are equal. Inside one category, a
        /// forward move is shifted down by one because removing the item closes the gap. For
        /// example, moving from index 2 to index 5 inserts at 4.
        /// </summary>
        public void Move(ToolboxItem item, ToolboxCategory category, int index)
        {
            int oldIndex = items.IndexOf(item);

            // take into account the item being moved out from our item list
            if (oldIndex < index && item.Category == category.Name)
            {
                index--;
            }

            // moving inside the same category
            if (item.Category == category.Name)
            {
                // Remove followed by Insert at the adjusted index. The layout is updated before
                // OnItemMoved fires.
                items.Remove(item);
                items.Insert(index, item);

                ToolboxInternal.UpdateLayout();
                OnItemMoved(item, oldIndex, index);
            }
            else
            // moving to a different category
            {
                // Leaving this category fires no OnItemRemoved here. The target category's AddItem
                // fires its own OnItemAdded, may sort, and updates the layout.
                items.Remove(item);
                item.Category = category.Name;
                category.AddItem(item, index);
            }

            ToolboxInternal.MarkLayoutDirty();
        }

        public override void MoveUp()
        {
            ToolboxInternal.MoveUpOrDown(this, true);
        }

        public override void MoveDown()
        {
            ToolboxInternal.MoveUpOrDown(this, false);
        }

        /// <summary>
        /// Rejects null or empty names and names already used by another category, using
        /// case-sensitive string equality. A category may keep its own name. Toolbox must not be
        /// null here.
        /// </summary>
        public override bool ValidateName(string newName, out string validationError)
        {
            if (String.IsNullOrEmpty(newName))
            {
                validationError = Res.Validation_ToolboxCategory_CannotBeBlank;
                return false;
            }

            var categories = Toolbox.Categories;
            foreach (var category in categories)
            {
                if (category.Name == newName && category != this)
                {
                    validationError = Res.Validation_ToolboxCategory_MustBeUnique;
                    return false;
                }
            }

            validationError = null;
            return true;
        }

        /// <summary>
        /// A negative index appends. An index past the end is clamped, so with 3 items an index of
        /// 10 becomes 3. OnItemAdded receives the negative index unchanged, or the clamped value.
        /// </summary>
        public void AddItem(IToolboxItem item, int index)
        {
            if (index < 0)
            {
                items.Add(item);
            }
            else
            {
                if (index > items.Count)
                {
                    index = items.Count;
                }

                items.Insert(index, item);
            }

            OnItemAdded(item, index);

            // automatically sort?
            if (Toolbox.Settings.AutomaticItemSorting)
            {
                // Sorting runs after OnItemAdded, so the index the callback received may no longer
                // be the item's final position.
                Toolbox.SortItems(this);
            }

            ToolboxInternal.UpdateLayout();
            ToolboxInternal.MarkLayoutDirty();
        }

        /// <summary>
        /// Only -1 appends. Any other value goes straight to InsertRange, which throws if it lies
        /// outside 0..Count. No OnItemAdded callback is raised for these items.
        /// </summary>
        public virtual void AddItems(IToolboxItem[] items, int index)
        {
            if (index == -1)
            {
                this.items.AddRange(items);
            }
            else
            {
                this.items.InsertRange(index, items);
            }

            // automatically sort?
            if (Toolbox.Settings.AutomaticItemSorting)
            {
                Toolbox.SortItems(this);
            }

            ToolboxInternal.UpdateLayout();
            ToolboxInternal.MarkLayoutDirty();
        }

        public int IndexOf(IToolboxItem item)
        {
            return items.IndexOf(item);
        }

        public void Sort(IComparer<IToolboxItem> comparer)
        {
            // List.Sort is not stable, so items that compare equal may change their relative
            // order.
            items.Sort(comparer);

            ToolboxInternal.UpdateLayout();
            ToolboxInternal.MarkLayoutDirty();
        }

        public bool MoveUpOrDown(IToolboxItem item, bool moveUp)
        {
            // cannot move item up or down
            if (item == null || (!item.CanMoveUp && moveUp) || (!item.CanMoveDown && !moveUp))
                return false;

            // Relies on item.Index being the item's position in this list, and on CanMoveUp or
            // CanMoveDown keeping newIndex inside the list.
            int oldIndex = item.Index;
            int newIndex = oldIndex + (moveUp ? -1 : 1);

            items.Remove(item);
            items.Insert(newIndex, item);

            OnItemMoved(item, oldIndex, newIndex);

            ToolboxInternal.UpdateLayout();
            ToolboxInternal.MarkLayoutDirty();
            return true;
        }

        public override void Dispose()
        {
            // dispose of our items
            if (this.items.Count > 0)
            {
                // Iterates over a snapshot because removing from the list during a foreach over it
                // would throw. The items are disposed before the base class is.
                foreach (var item in this.items.ToArray())
                {
                    items.Remove(item);
                    item.Dispose();
                }
            }

            base.Dispose();
        }

        public override string ToString()
        {
            // For example, "Tools (3 items)". The count includes hidden items.
            return String.Format("{0} ({1} items)", this.Name, this.ItemCount);
        }

        #endregion

        #region Protected Methods

        protected virtual void DrawEmptyMessage(Graphics g, IToolboxDrawingInfo drawingInfo)
        {
            // Draws nothing when there is no drawing info, no toolbox, or the message is null or
            // empty.
            if (drawingInfo != null && Toolbox != null && !String.IsNullOrEmpty(this.Toolbox.Settings.EmptyCategoryMessage))
            {
                TextRenderer.DrawText(g, Toolbox.Settings.EmptyCategoryMessage, drawingInfo.Font, EmptyBounds, drawingInfo.TextColor, ToolboxInternal.EmptyCategoryFlags);
            }
        }

        #region Events

        protected override void OnNameChanged(string oldName, string newName)
        {
            base.OnNameChanged(oldName, newName);

            // let our items know about our new name
            foreach (ToolboxItem item in items)
            {
                // Items store their category as a name string, and Move compares by that name, so
                // every item is updated to the new name.
                item.Category = newName;
            }

            // automatically reposition us?
            if (Toolbox.Settings.AutomaticCategorySorting)
            {
                Toolbox.SortCategories();
            }
        }

        protected override void OnVisibleChanged()
        {
            base.OnVisibleChanged();

            // let our items know that we have been hidden or shown
            foreach (ToolboxItem item in items)
            {
                // Lets each item react when its category is hidden or shown.
                item.NotifyCategoryVisibleChanged();
            }
        }

        /// <summary>
        /// Empty hooks for subclasses. Moving an item between categories reaches only the target's
        /// OnItemAdded.
        /// </summary>
        protected virtual void OnItemAdded(IToolboxItem item, int index)
        {
        }

        protected virtual void OnItemMoved(IToolboxItem item, int oldIndex, int newIndex)
        {
        }

        protected virtual void OnItemRemoved(IToolboxItem item)
        {
        }

        protected override void OnBoundsChanged(Rectangle oldBounds, Rectangle newBounds)
        {
            base.OnBoundsChanged(oldBounds, newBounds);

            // if did not remove width check if tooltip needed
            if (newBounds.Width > 0)
            {
                IToolboxDrawingInfo drawingInfo = GetDrawingInfo();
                Padding padding = this.Padding;
                int textableWidth = newBounds.Width - padding.Horizontal - (this.ImageInternal != null ? Settings.ImageTextSpace + this.ImageInternal.Width : 0);
                System.Drawing.Size textSize = TextRenderer.MeasureText(Name, GetFont(drawingInfo), new Size(int.MaxValue, int.MaxValue), drawingInfo.TextFormatFlags);
                // The name is measured without a width limit and compared with the width left
                // after padding and any glyph. For example, width 200 minus 5 padding minus a
                // 9-pixel image and 4 pixels of spacing leaves 182, so a name 190 pixels wide
                // needs a tooltip.
                NeedsToolTip = textSize.Width > textableWidth;
            }
        }

        #endregion

        #endregion
    }
}
