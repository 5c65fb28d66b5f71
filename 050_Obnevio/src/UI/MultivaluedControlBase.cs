namespace Obnevio.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Base class for a scrolling container that supports the input of a variable number of typed (<typeparamref name="T"/>) values.
    /// </summary>
    /// <typeparam name="T">The type that represents one value.</typeparam>
    public class MultivaluedControlBase<T> : RtlUserControl where T : class
    {
        private int itemSpacing = 4;
        private bool loadingValues;
        private MultivaluedItemBase<T> draggedItem;
        private bool readOnly;
        private bool leaveSpaceForHiddenDeleteButton;
        private bool autoSizeHeight;
        private bool allowReordering = true;
        private bool hasControlLeftMargin = true;
        private int previousHeight;
        private bool clearingItems;
        private bool hideMoveButtons;
        private bool automaticallyAddNewRow = true;
        private bool isFrozen;
        private IContainer components;
        private ContextMenuStrip uxValidationMenu;
        private ToolStripMenuItem uxValidationMenuItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultivaluedControlBase&lt;T&gt;"/> class.
        /// </summary>
        public MultivaluedControlBase()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Fires when a item was changed or added
        /// </summary>
        public event EventHandler ItemAdded;

        /// <summary>
        /// Event will be fired when item was added
        /// </summary>
        public event EventHandler<AddedItemEventArgs<T>> ItemAddedEx;

        /// <summary>
        /// Event will be fired when an item was removed.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<T>> ItemRemoved;

        /// <summary>
        /// Event will be fired when items were reordered.
        /// </summary>
        public event EventHandler ItemsReordered;

        /// <summary>
        /// Event will be fired when item text was changed.
        /// </summary>
        public event EventHandler ItemTextChanged;

        /// <summary>
        /// Event will be fired when item value was changed
        /// </summary>
        public event EventHandler<ChangedEventArgs<T>> ItemValueChanged;

        /// <summary>
        /// Event that fires when the height of the control changes.
        /// </summary>
        public event EventHandler<Obnevio.ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Gets or sets an array which contains the current values.
        /// </summary>
        /// <value>Array of values.  The value of rows without valid values are null.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public T[] Values
        {
            get
            {
                List<T> values = new List<T>();

                for (int i = 0; i < this.Controls.Count; i++)
                {
                    MultivaluedItemBase<T> item = (MultivaluedItemBase<T>)this.Controls[i];

                    // do not include last item in getter if it is not modified
                    if (!(this.AutomaticallyAddNewRow && i == this.Controls.Count - 1 && this.IsItemValueDefault(item)))
                    {
                        values.Add(item.Value);
                    }
                }

                return values.ToArray();
            }

            set
            {
                // Set before clearing so Delete skips layout and ItemRemoved for each old row, and
                // so CheckForDefaultItem and UpdateLayout stay idle until every value is loaded.
                this.loadingValues = true;
                this.SuspendLayout();

                this.ClearItems();

                if (value != null && value.Length != 0)
                {
                    foreach (T v in value)
                    {
                        // An index of -1 appends, so rows keep the order of the array.
                        this.CreateNewItem(v, -1);
                    }
                }

                if (this.AutomaticallyAddNewRow)
                {
                    // In read-only mode a blank row is added only when there are no values, so the
                    // control never shows an empty list area; with values present no blank row is
                    // shown.
                    if (!this.ReadOnly || value == null || value.Length == 0)
                    {
                        this.CreateNewItem(null, -1);
                    }
                }

                // Cleared before UpdateLayout, which does nothing while loading; the single layout
                // pass here sets tab order, move flags and the new-row marker for all rows.
                this.loadingValues = false;

                this.UpdateLayout();
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    foreach (object obj in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)obj).ReadOnly = this.readOnly;
                    }

                    // Turning read-only off may need a fresh blank row at the end, which
                    // CheckForDefaultItem adds only if the last row holds a value.
                    if (!this.readOnly)
                    {
                        this.CheckForDefaultItem();
                    }
                    else if (this.Controls.Count > 1)
                    {
                        // in readonly mode, we should never have an automatically created default row,
                        // as it will be empty
                        MultivaluedItemBase<T> editableRow = (MultivaluedItemBase<T>)this.Controls[this.Controls.Count - 1];
                        if (editableRow.IsNewRow)
                        {
                            this.Delete(editableRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the items in this control may be resequenced.
        /// </summary>
        public bool AllowReordering
        {
            get
            {
                return this.allowReordering;
            }

            set
            {
                if (this.allowReordering != value)
                {
                    this.allowReordering = value;
                    foreach (object obj in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)obj).AllowReordering = value;
                    }
                }
            }
        }

        /// <summary>
        /// Pushed to every existing row; rows created later copy it in CreateNewItem.
        /// </summary>
        public bool HideMoveButtons
        {
            get
            {
                return this.hideMoveButtons;
            }
            set
            {
                if (this.hideMoveButtons != value)
                {
                    this.hideMoveButtons = value;
                    foreach (object control in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)control).HideMoveButtons = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the control will make room for the delete button that will appear on the 
        /// upper-right hand corner of the items when the control gets the focus.
        /// </summary>
        public bool LeaveSpaceForHiddenDeleteButton
        {
            get
            {
                return this.leaveSpaceForHiddenDeleteButton;
            }

            set
            {
                if (this.leaveSpaceForHiddenDeleteButton != value)
                {
                    this.leaveSpaceForHiddenDeleteButton = value;
                    foreach (object obj in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)obj).LeaveSpaceForHiddenDeleteButton = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that there's a left margin applied to the user control.
        /// </summary>
        public bool HasControlLeftMargin
        {
            get
            {
                return this.hasControlLeftMargin;
            }

            set
            {
                if (this.hasControlLeftMargin != value)
                {
                    this.hasControlLeftMargin = value;
                    foreach (object obj in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)obj).HasControlLeftMargin = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the height of the control should automatically adjust to fit
        /// all the items in the control.
        /// </summary>
        public bool AutoSizeHeight
        {
            get
            {
                return this.autoSizeHeight;
            }

            set
            {
                if (this.autoSizeHeight != value)
                {
                    this.autoSizeHeight = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Enter key should wrap from the last item to the first item.  Else, Enter will
        /// do nothing when the last item is selected.
        /// </summary>
        public bool WrapEnterKeyNavigation { get; set; }

        /// <summary>
        /// Gets the first item.
        /// </summary>
        public MultivaluedItemBase<T> FirstItem
        {
            get
            {
                if (this.Controls.Count > 0)
                {
                    return (MultivaluedItemBase<T>)this.Controls[0];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the last item.
        /// </summary>
        public MultivaluedItemBase<T> LastItem
        {
            get
            {
                if (this.Controls.Count > 0)
                {
                    return (MultivaluedItemBase<T>)this.Controls[this.Controls.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Counts the automatic blank row as well, unlike the Values getter.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.Controls.Count;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether a new-row-item will automatically be created for free-form input of new items when there are no items or when a value is in the new-row-item.
        /// </summary>
        public bool AutomaticallyAddNewRow
        {
            get
            {
                return this.automaticallyAddNewRow;
            }

            set
            {
                if (this.automaticallyAddNewRow != value)
                {
                    this.automaticallyAddNewRow = value;
                    // Switching on appends a blank row only if the last row holds a value and the
                    // control is not loading, read-only or frozen.
                    if (this.automaticallyAddNewRow)
                    {
                        this.CheckForDefaultItem();
                    }
                    else
                    {
                        // delete last item if it has default value since we removed default item capabilities
                        if (this.Controls.Count > 0)
                        {
                            MultivaluedItemBase<T> lastItem = (MultivaluedItemBase<T>)this.Controls[this.Controls.Count - 1];
                            if (this.IsItemValueDefault(lastItem))
                            {
                                this.Delete(lastItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control will become read-only.
        /// </summary>
        public bool IsFrozen
        {
            get
            {
                return this.isFrozen;
            }

            set
            {
                if (this.isFrozen != value)
                {
                    this.isFrozen = value;
                    foreach (object obj in this.Controls)
                    {
                        ((MultivaluedItemBase<T>)obj).IsFrozen = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the spacing between the items.
        /// </summary>
        public int ItemSpacing
        {
            get
            {
                return this.itemSpacing;
            }

            set
            {
                if (this.itemSpacing != value)
                {
                    this.itemSpacing = value;
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the items are being cleared from this control.
        /// </summary>
        protected bool ClearingItems
        {
            get
            {
                return this.clearingItems;
            }
        }

        /// <summary>
        /// Moves an item one position down in the list of items.
        /// </summary>
        /// <param name="item">The item to move.</param>
        public void MoveDown(MultivaluedItemBase<T> item)
        {
            int index = this.Controls.IndexOf(item);
            // IndexOf gives -1 for an item not in this control, which passes this test and then
            // reaches SetChildIndex.
            if (index < this.Controls.Count - 1)
            {
                this.OnBeforeItemMoved(item, index + 1);
                this.Controls.SetChildIndex(item, index + 1);
                this.UpdateLayout();
                this.OnItemsReordered();
                // Moving the blank row up can leave a valued row last, so a new blank row may be
                // needed.
                this.CheckForDefaultItem();
            }
        }

        /// <summary>
        /// Moves an item one position up in the list of items.
        /// </summary>
        /// <param name="item">The item to move.</param>
        public void MoveUp(MultivaluedItemBase<T> item)
        {
            int index = this.Controls.IndexOf(item);
            if (index > 0)
            {
                this.OnBeforeItemMoved(item, index - 1);
                this.Controls.SetChildIndex(item, index - 1);
                this.UpdateLayout();
                this.OnItemsReordered();
                this.CheckForDefaultItem();
            }
        }

        /// <summary>
        /// Moves and item to a specified index within the list od items.
        /// </summary>
        /// <param name="item">The item to move.</param>
        /// <param name="newIndex">The new index of the item in the list of items.</param>
        public void MoveToIndex(MultivaluedItemBase<T> item, int newIndex)
        {
            // newIndex is not range-checked here; SetChildIndex decides what an out-of-range index
            // does.
            if (this.Controls.IndexOf(item) != newIndex)
            {
                this.OnBeforeItemMoved(item, newIndex);
                this.Controls.SetChildIndex(item, newIndex);
                this.UpdateLayout();
                this.OnItemsReordered();
                this.CheckForDefaultItem();
            }
        }

        /// <summary>
        /// Sum of row heights plus ItemSpacing between rows only: three rows of 20 with spacing 4
        /// give 20*3 + 4*2 = 68. The top offset of 3 used when reordering is allowed is not
        /// included.
        /// </summary>
        public virtual int GetSuggestedHeight()
        {
            int suggestedHeight = 0;

            for (int i = 0; i < this.Controls.Count; i++)
            {
                MultivaluedItemBase<T> item = (MultivaluedItemBase<T>)this.Controls[i];

                suggestedHeight += item.Height;

                // Don't add spacer if this is the last item (space below isn't counting).
                if (i != this.Controls.Count - 1)
                {
                    suggestedHeight += this.ItemSpacing;
                }
            }

            return suggestedHeight;
        }

        public virtual MultivaluedItemBase<T> AddNew(T value, int index = -1)
        {
            var newItem = this.CreateNewItem(value, index);

            // OnItemAdded runs after CreateNewItem, so ItemAddedEx carries the item with its value
            // already set.
            this.OnItemAdded(newItem, index);
            this.UpdateLayout();

            return newItem;
        }

        /// <summary>
        /// Deletes an item.
        /// </summary>
        /// <param name="item">The item to delete.</param>
        public virtual void Delete(MultivaluedItemBase<T> item)
        {
            // Runs while the item is still a child, so overrides can read its index and value.
            this.OnBeforeItemRemoved(item);

            // While ClearItems runs, focus is not moved because every sibling is about to be
            // deleted as well.
            if (!this.clearingItems && this.IsItemSelected(item))
            {
                // The previous row is tried first, then the following one; with wrap off
                // GetNextItem gives null at either end.
                MultivaluedItemBase<T> newItem = this.GetNextItem(item, false, false);
                if (newItem == null)
                {
                    // if there is no previous item, try selecting the next item
                    newItem = this.GetNextItem(item, false, true);
                }

                this.SelectItem(newItem);
            }
            else if (item.ContainsFocus)
            {
                // if no item is selected, at least give focus to a sibling item if it contains focus
                MultivaluedItemBase<T> newItem = this.GetNextItem(item, false, false);
                if (newItem == null)
                {
                    // if there is no previous item, try selecting the next item
                    newItem = this.GetNextItem(item, false, true);
                }

                if (newItem != null)
                {
                    newItem.Focus();
                }
            }

            // remove event handlers to the multivalued item that's being deleted
            item.MouseMove -= this.Item_MouseMove;
            if (item.ValueControl is IValueControl<T>)
            {
                ((IValueControl<T>)item.ValueControl).ValueCommitted -= this.ValueControl_ValueCommitted;
                ((IValueControl<T>)item.ValueControl).ValueModified -= this.ValueControl_ValueModified;
                ((IValueControl<T>)item.ValueControl).KeyPressed -= this.ValueControl_KeyPressed;
                ((IValueControl<T>)item.ValueControl).Parent = null;
            }

            this.Controls.Remove(item);

            // During a Values load the layout and ItemRemoved notifications are skipped; the
            // setter lays out once at the end.
            if (!this.loadingValues)
            {
                this.UpdateLayout();
                this.OnItemRemoved(item);
            }

            // Disposed last, after ItemRemoved, so handlers can still read item.Value.
            item.Dispose();
        }

        public void ClearItems()
        {
            this.clearingItems = true;
            foreach (MultivaluedItemBase<T> item in
                new ArrayList(this.Controls))
            {
                this.Delete(item);
            }

            this.clearingItems = false;
        }

        /// <summary>
        /// Revalidates the specified row or all rows.
        /// </summary>
        /// <param name="item">The row to validate; if <see langword="null"/>, then revalidates all rows.</param>
        public void RefreshValidation(MultivaluedItemBase<T> item = null)
        {
            if (item == null)
            {
                this.ValidateAll();
            }
            else
            {
                this.Validate(item);
            }
        }

        public void ShowError(MultivaluedItemBase<T> item, Rectangle errorButtonBounds)
        {
            this.uxValidationMenuItem.Text = item.ValidationError;
            // The menu opens under the error button's leading edge: its left side in left-to-right
            // layout, its right side otherwise.
            var x = this.RightToLeft == RightToLeft.No ? errorButtonBounds.Left : errorButtonBounds.Right;
            var y = errorButtonBounds.Bottom;
            this.uxValidationMenu.Show(item, x, y);
        }

        public bool IsDragMoveInProgress()
        {
            return this.draggedItem != null;
        }

        public void StartDragMove(MultivaluedItemBase<T> item)
        {
            this.draggedItem = item;
            this.Invalidate();
        }

        public void EndDragMove(Point point, bool cancel)
        {
            if (cancel == false)
            {
                // A drop index is a gap between rows: index i means before row i, Count means
                // after the last row, and -1 means no valid drop.
                int dropIndex = this.GetDropIndex(point.Y);

                int draggedIndex = this.Controls.IndexOf(this.draggedItem);

                // if the drop index is valid, and the original index of the dragged item is not the same index
                // or the item before the drop index, then move the item to the new position
                if ((dropIndex >= 0) && (dropIndex != draggedIndex) && ((draggedIndex > dropIndex) || (draggedIndex != dropIndex - 1)))
                {
                    if (draggedIndex < dropIndex)
                    {
                        // Once the row is taken out, every later gap shifts up by one: dragging
                        // index 1 to gap 4 puts the row at child index 3.
                        dropIndex--;
                    }

                    this.OnBeforeItemMoved(this.draggedItem, dropIndex);
                    this.Controls.SetChildIndex(this.draggedItem, dropIndex);
                    this.UpdateLayout();
                    this.OnItemsReordered();
                    this.CheckForDefaultItem();
                }
            }

            // Cleared even when cancelled, so IsDragMoveInProgress turns false and the repaint
            // removes the drop indicator.
            this.draggedItem = null;
            this.Invalidate();
        }

        public virtual void SelectNextItem(MultivaluedItemBase<T> origin, bool wrap, bool previous)
        {
            MultivaluedItemBase<T> item = this.GetNextItem(origin, wrap, previous);
            this.SelectItem(item);
        }

        public virtual MultivaluedItemBase<T> GetNextItem(MultivaluedItemBase<T> origin, bool wrap, bool previous)
        {
            // The index of origin is not checked; an origin that is not a child gives -1.
            int indexOfOrigin = this.Controls.IndexOf(origin);
            int numItems = this.Controls.Count;
            int indexOfItemToSelect = -1;
            if (previous)
            {
                // Wrapping only happens when asked; otherwise the first row has no previous row
                // and the last row has no next row, and null is returned.
                if (indexOfOrigin == 0)
                {
                    if (wrap)
                    {
                        indexOfItemToSelect = numItems - 1;
                    }
                }
                else
                {
                    indexOfItemToSelect = indexOfOrigin - 1;
                }
            }
            else
            {
                if (indexOfOrigin == numItems - 1)
                {
                    if (wrap)
                    {
                        indexOfItemToSelect = 0;
                    }
                }
                else
                {
                    indexOfItemToSelect = indexOfOrigin + 1;
                }
            }

            if (indexOfItemToSelect != -1)
            {
                return (MultivaluedItemBase<T>)this.Controls[indexOfItemToSelect];
            }

            return null;
        }

        protected virtual void SelectItem(MultivaluedItemBase<T> item)
        {
            if (item != null)
            {
                item.ValueControl.Focus();
            }
        }

        protected virtual bool IsItemSelected(MultivaluedItemBase<T> item)
        {
            return item != null && item.ContainsFocus;
        }

        /// <summary>
        /// While dragging, a repaint on mouse move, enter and leave keeps the drop indicator under
        /// the cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.IsDragMoveInProgress())
            {
                this.Invalidate();
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.IsDragMoveInProgress())
            {
                this.Invalidate();
            }
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.IsDragMoveInProgress())
            {
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.IsDragMoveInProgress())
            {
                // The cursor is read from the screen, so the indicator follows the mouse even when
                // the events come from a child row.
                Point mouseCursor = this.PointToClient(Cursor.Position);
                int index = this.GetDropIndex(mouseCursor.Y);
                if (index >= 0)
                {
                    if (index < this.Controls.Count)
                    {
                        // A 2-pixel bar drawn 3 pixels above the target row, inside the 3-pixel
                        // top margin UpdateLayout leaves when reordering is allowed.
                        e.Graphics.FillRectangle(Brushes.DarkGray, 0, this.Controls[index].Top - 3, this.Width, 2);
                    }
                    else if (index == this.Controls.Count)
                    {
                        // Index Count marks the gap after the last row, so the bar goes just under
                        // it.
                        e.Graphics.FillRectangle(Brushes.DarkGray, 0, this.Controls[index - 1].Bottom + 1, this.Width, 2);
                    }
                }
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            // previousHeight is updated after the event so the handlers get both the old and the
            // new height.
            if (this.previousHeight != this.Height)
            {
                this.OnHeightChanged();
                this.previousHeight = this.Height;
            }
        }

        protected virtual void OnHeightChanged()
        {
            this.HeightChanged?.Invoke(this, new Obnevio.ChangedEventArgs<int>(this.previousHeight, this.Height));
        }

        protected virtual Control CreateValueControl()
        {
            // Returns null by default; CreateNewItem reads its Height, so subclasses have to
            // override this.
            return null;
        }

        protected virtual MultivaluedItemBase<T> CreateMultivaluedItem()
        {
            return new MultivaluedItemBase<T>();
        }

        protected virtual MultivaluedItemBase<T> CreateNewItem(T value, int index = -1)
        {
            var newItem = this.CreateMultivaluedItem();
            newItem.ValueControl = this.CreateValueControl();
            // The value control is attached before Value is set, so the item can pass the value on
            // to it.
            newItem.Value = value;

            newItem.ReadOnly = this.ReadOnly;
            newItem.IsFrozen = this.IsFrozen;
            newItem.AllowReordering = this.AllowReordering;
            newItem.HideMoveButtons = this.HideMoveButtons;
            newItem.LeaveSpaceForHiddenDeleteButton = this.LeaveSpaceForHiddenDeleteButton;
            newItem.HasControlLeftMargin = this.HasControlLeftMargin;
            newItem.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            // The item takes the client width and is anchored left and right, so it stretches with
            // the container; its height matches its value control.
            newItem.Width = this.ClientSize.Width;
            newItem.Height = newItem.ValueControl.Height;

            newItem.MouseMove += this.Item_MouseMove;
            if (newItem.ValueControl is IValueControl<T>)
            {
                ((IValueControl<T>)newItem.ValueControl).Parent = newItem;
                ((IValueControl<T>)newItem.ValueControl).ValueCommitted += this.ValueControl_ValueCommitted;
                ((IValueControl<T>)newItem.ValueControl).ValueModified += this.ValueControl_ValueModified;

                ((IValueControl<T>)newItem.ValueControl).KeyPressed += this.ValueControl_KeyPressed;
            }

            this.Controls.Add(newItem);
            if (index != -1)
            {
                // The item is appended first and then moved, because SetChildIndex works only on a
                // control that is already a child.
                this.Controls.SetChildIndex(newItem, index);
            }

            // Each new row is validated at once, so a loaded value shows any error straight away.
            this.Validate(newItem);

            this.UpdateLayout();
            return newItem;
        }

        protected virtual void Validate(MultivaluedItemBase<T> item)
        {
            // The base accepts every value; subclasses override this to set an error text.
            item.ValidationError = string.Empty;
        }

        protected virtual void ValidateAll()
        {
            foreach (MultivaluedItemBase<T> item in this.Controls)
            {
                this.Validate(item);
            }
        }

        /// <summary>
        ///A method that is called when the item is about to be moved.
        /// </summary>
        /// <param name="item">The item that is about to be moved.</param>
        /// <param name="proposedIndex">The proposed index of the item.</param>
        protected virtual void OnBeforeItemMoved(MultivaluedItemBase<T> item, int proposedIndex)
        {
        }

        protected virtual void OnItemsReordered()
        {
            if (this.ItemsReordered != null)
            {
                this.ItemsReordered(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method is called when an item is added.
        /// </summary>
        [Obsolete("Use OnItemAdded that takes the item that was added.")]
        protected virtual void OnItemAdded()
        {
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Method that is called when an item is added.
        /// </summary>
        /// <param name="item">Newly added item in the control.</param>
        /// <param name="index">Index where the item is added.</param>
        protected virtual void OnItemAdded(MultivaluedItemBase<T> item, int index)
        {
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, System.EventArgs.Empty);
            }

            if (this.ItemAddedEx != null)
            {
                // Item holds the value at the time the event fires, Control the row that holds it.
                var args = new AddedItemEventArgs<T>(item.Value, item);

                this.ItemAddedEx(this, args);
            }
        }

        /// <summary>
        /// A method that is called when an item is about to be removed.
        /// </summary>
        /// <param name="item">The item that is about be removed.</param>
        protected virtual void OnBeforeItemRemoved(MultivaluedItemBase<T> item)
        {
        }

        /// <summary>
        /// A method that is called when an item was removed.
        /// </summary>
        /// <param name="item">The item that was removed.</param>
        protected virtual void OnItemRemoved(MultivaluedItemBase<T> item)
        {
            if (this.ItemRemoved != null)
            {
                this.ItemRemoved(this, new Obnevio.EventArgs<T>(item.Value));
            }
        }

        /// <summary>
        /// Fires when an item value is changed, typically when an item loses input focus and a new value has been entered.
        /// </summary>
        /// <param name="sender">The value control that raised the event.</param>
        /// <param name="e">An instance of <see cref="ChangedEventArgs{T}"/> containing the old and new versions of the value.</param>
        protected virtual void OnItemValueChanged(object sender, ChangedEventArgs<T> e)
        {
            if (this.ItemValueChanged != null)
            {
                this.ItemValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Fires when the user has modified the value of an item, typically as the result of pressing a key or selecting a value.
        /// </summary>
        /// <param name="sender">The value control that raised the event.</param>
        /// <param name="e"><see cref="EventArgs"/>.<see cref="EventArgs.Empty"/>.</param>
        protected virtual void OnItemTextChanged(object sender, EventArgs e)
        {
            if (this.ItemTextChanged != null)
            {
                this.ItemTextChanged(sender, e);
            }
        }

        /// <summary>
        /// Gets the index of the item closest to the screen position specified.
        /// </summary>
        /// <param name="y">The y-coordinate to calculate the drop index for.</param>
        /// <returns>The index of the item closest to the specified screen position.</returns>
        protected int GetDropIndex(int y)
        {
            // Starts at -1 so y = 0 falls in the first row's band.
            int minY = -1;

            if (y < 0)
            {
                y = 0;
            }
            else if (y > this.Height)
            {
                y = this.Height;
            }

            // Loops to Count inclusive to test the gap after the last row. Each band ends at the
            // middle of a row: a point in a row's upper half selects the gap above it, and one in
            // its lower half the gap below.
            for (int i = 0; i <= this.Controls.Count; i++)
            {
                if (i < this.Controls.Count)
                {
                    int maxY = this.Controls[i].Top + (this.Controls[i].Height / 2);
                    if (y > minY && y <= maxY)
                    {
                        minY = maxY;
                        return i;
                    }

                    minY = maxY;
                }
                else
                {
                    if (y > minY)
                    {
                        if (((MultivaluedItemBase<T>)this.Controls[i - 1]).IsNewRow)
                        {
                            // don't allow dropping below new row because items that are dropped below new row will still show new row in front...
                            return -1;
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Updates the layout of the controls on this control.
        /// </summary>
        protected void UpdateLayout()
        {
            if (!this.loadingValues)
            {
                // determine whether to show a new item
                bool showNew = false;

                if (this.Controls.Count > 0 && this.AutomaticallyAddNewRow)
                {
                    var item = (MultivaluedItemBase<T>)this.Controls[this.Controls.Count - 1];
                    showNew = this.IsItemValueDefault(item);
                }

                // With reordering allowed the first row starts 3 pixels down, making room for the
                // drop indicator above it.
                int top = this.AllowReordering ? 3 /* accommodate the indicator */ : 0;

                // offset by margin to account for scrollbar scroll
                int vVal = this.VerticalScroll.Visible ? this.VerticalScroll.Value : 0;
                var oldTops = new Dictionary<Control, int>();

                for (int i = 0; i < this.Controls.Count; i++)
                {
                    var item = (MultivaluedItemBase<T>)this.Controls[i];
                    oldTops[item] = top - vVal;

                    item.TabIndex = i;
                    item.CanMoveUp = i > 0;
                    // The blank row cannot be moved below, so the row above it has no move-down
                    // either: with showNew and 4 rows, only rows 0 and 1 can move down.
                    item.CanMoveDown = i < this.Controls.Count - (showNew ? 2 : 1); // -1 because last row is the new row
                    top += item.Height;
                    if (i < this.Controls.Count - 1)
                    {
                        top += this.ItemSpacing;
                        item.IsNewRow = false;
                    }
                    else
                    {
                        item.IsNewRow = showNew;
                        // The blank row may move up; the last valued row may move up only when no
                        // blank row is added automatically.
                        item.CanMoveUp = showNew || (!this.AutomaticallyAddNewRow && i > 0);
                    }
                }

                // When the control shrinks, rows are moved before the height drops, and when it
                // grows, the height is set first, so rows are never placed outside the current
                // client area.
                bool reverseMove = this.Height > top;
                if (reverseMove)
                {
                    this.SuspendLayout();
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        var item = (MultivaluedItemBase<T>)this.Controls[i];
                        item.Top = oldTops[item];
                    }

                    this.ResumeLayout(true);
                }

                if (this.AutoSizeHeight)
                {
                    // Bottom margin of 3 matches the top margin, so the indicator can also be
                    // drawn under the last row.
                    this.Height = top + (this.AllowReordering ? 3 : 0);
                }

                if (!reverseMove)
                {
                    this.SuspendLayout();
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        var item = (MultivaluedItemBase<T>)this.Controls[i];
                        item.Top = oldTops[item];
                    }

                    this.ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// Checks to see if the item is blank, i.e. if the underlying object does not have a value.
        /// </summary>
        /// <param name="item">Item to check.</param>
        /// <returns><see langword="true"/> if the item has a default value.</returns>
        protected virtual bool IsItemValueDefault(MultivaluedItemBase<T> item)
        {
            // Subclasses whose empty value is not null override this; the blank-row logic in
            // UpdateLayout, CheckForDefaultItem and the Values getter all depends on it.
            return item.Value == null;
        }

        /// <summary>
        /// Adds a default item if the last item does not have a default value.
        /// </summary>
        protected void CheckForDefaultItem()
        {
            // An empty control gets no blank row here; the Values setter adds the first one.
            if (this.Controls.Count > 0 && !this.loadingValues && !this.ReadOnly && this.AutomaticallyAddNewRow && !this.IsFrozen)
            {
                MultivaluedItemBase<T> item = (MultivaluedItemBase<T>)this.Controls[this.Controls.Count - 1];
                if (!this.IsItemValueDefault(item))
                {
                    MultivaluedItemBase<T> newItem = this.CreateNewItem(null, -1);
                    this.OnItemAdded(newItem, -1);
                    // The new blank row is scrolled into view so typing in the last row does not
                    // hide the next input row.
                    this.ScrollControlIntoView(newItem);
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                this.draggedItem = null;
                // Rows are deleted one by one so their handlers are detached and each one is
                // disposed.
                this.ClearItems();
            }

            base.Dispose(disposing);
        }

        private void Item_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsDragMoveInProgress())
            {
                this.Invalidate();
            }
        }

        private void ValueControl_ValueCommitted(object sender, ChangedEventArgs<T> e)
        {
            // commit
            this.OnItemValueChanged(sender, e);

            // revalidate
            if (!((Control)sender).IsDisposed)
            {
                Control parent = ((Control)sender).Parent;

                // need to check for null because we can't guarantee the parent lifetime due to our control movement
                if (parent != null)
                {
                    this.Validate((MultivaluedItemBase<T>)parent);
                }
            }
        }

        private void ValueControl_ValueModified(object sender, EventArgs e)
        {
            // Typing into the blank row gives it a value, so a new blank row is added at once,
            // before the text-changed notification.
            this.CheckForDefaultItem();
            this.OnItemTextChanged(sender, e);
        }

        private void ValueControl_KeyPressed(object sender, KeyEventArgs e)
        {
            // Keys already handled by the value control are not used for navigation.
            if (e.Handled)
            {
                return;
            }

            MultivaluedItemBase<T> origin = ((IValueControl<T>)sender).Parent;
            int indexOfOrigin = this.Controls.IndexOf(origin);
            int numItems = this.Controls.Count;

            if (e.KeyData == Keys.Enter)
            {
                // Enter on the last row moves to the first only when wrapping is on; otherwise it
                // stays unhandled and reaches the form, for example its default button.
                if (this.WrapEnterKeyNavigation || indexOfOrigin < numItems - 1)
                {
                    MultivaluedItemBase<T> item = this.GetNextItem(origin, true, false);
                    this.SelectItem(item);
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else if (e.KeyData == (Keys.Shift | Keys.Enter))
            {
                // Shift+Enter on the first row goes to the last only when wrapping is on.
                if (this.WrapEnterKeyNavigation || indexOfOrigin > 0)
                {
                    MultivaluedItemBase<T> item = this.GetNextItem(origin, true, true);
                    this.SelectItem(item);
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.uxValidationMenu = new ThemedContextMenuStrip(this.components);
            this.uxValidationMenuItem = new ToolStripMenuItem();
            this.uxValidationMenu.SuspendLayout();
            this.SuspendLayout();

            // uxValidationMenu
            this.uxValidationMenu.Items.AddRange(new ToolStripItem[] {
            this.uxValidationMenuItem});
            this.uxValidationMenu.Name = "uxValidationMenu";
            this.uxValidationMenu.ShowImageMargin = false;
            this.uxValidationMenu.Size = new Size(137, 48);

            // uxValidationMenuItem
            this.uxValidationMenuItem.Name = "uxValidationMenuItem";
            this.uxValidationMenuItem.Size = new Size(161, 22);
            this.uxValidationMenuItem.Text = "[error goes here]";

            // this
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "MultivaluedControl";
            this.Size = new Size(278, 118);
            this.uxValidationMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public interface IValueControl<Y>
            where Y : class
        {
            /// <summary>
            /// Fires when the control has committed a new and valid value.
            /// </summary>
            event EventHandler<ChangedEventArgs<Y>> ValueCommitted;

            /// <summary>
            /// Fires when the user modifies the value in a way that invalidates
            /// existing validation.
            /// </summary>
            event EventHandler ValueModified;

            /// <summary>
            /// Raised by the value control for keys, so the container can move between rows with
            /// Enter and Shift+Enter.
            /// </summary>
            event KeyEventHandler KeyPressed;

            /// <summary>
            /// Gets or sets the value of the item.
            /// </summary>
            Y Value
            {
                get;
                set;
            }

            /// <summary>
            /// Set by the container to the row holding the value control, and cleared on delete.
            /// </summary>
            MultivaluedItemBase<Y> Parent { get; set; }
        }
    }
}
