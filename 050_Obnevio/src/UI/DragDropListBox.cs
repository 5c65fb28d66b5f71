using Obnevio.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a drag and drop list box.
    /// </summary>
    public abstract class DragDropListBox : LfListBox, ISupportEditMenu
    {
        /// <summary>
        /// The gap between the text and image of each item.
        /// </summary>
        private int textImageGap = 0;

        /// <summary>
        /// Backs the <see cref="BackgroundBrush"/> property.
        /// </summary>
        private SolidBrush backgroundBrush;

        /// <summary>
        /// Controls whether the list box orients vertically or horizontally.
        /// </summary>
        private bool horizontalLayout = false;

        /// <summary>
        /// Contains indices of items marked by the last cut operation.
        /// </summary>
        private List<int> cutItemIndices;

        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem uxCut;
        private ToolStripMenuItem uxCopy;
        private ToolStripMenuItem uxPaste;
        private ToolStripMenuItem uxDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem uxHorizontalLayout;
        private ContextMenuStrip uxContextMenu;

        /// <summary>
        /// Defines the rectangle in which the drag cursor may be moved without initiating a drag.
        /// </summary>
        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;

        /// <summary>
        /// Defines the item currently being pointed to by the drag cursor.
        /// </summary>
        private int dragDropTargetIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropListBox"/> class.
        /// </summary>
        public DragDropListBox()
        {
            InitializeComponent();
            // Double buffering cuts flicker from owner drawing and the frequent repaints during a
            // drag.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Whether the Delete key deletes the selected items here; when not, the key goes on to the
        /// list's container.
        /// </summary>
        [DefaultValue(true)]
        public bool ShouldHandleDelete { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the list box orients vertically or horizontally.
        /// </summary>
        /// <value>
        /// <c>true</c> if the list box should orient horizontally; otherwise, <c>false</c>.
        /// </value>
        public bool HorizontalLayout
        {
            get { return horizontalLayout; }
            set
            {
                if (horizontalLayout != value)
                {
                    horizontalLayout = value;
                    // Horizontal layout is produced by switching the list to multi-column with a
                    // horizontal scrollbar.
                    HorizontalScrollbar = value;
                    if (value)
                    {
                        DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                    }
                    MultiColumn = value;
                    if (!value)
                    {
                        DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the <see cref="Cut"/> command was issued the last time the clipboard
        /// contents were updated.
        /// </summary>
        protected bool WasCut
        {
            // The cut state is defined by whether the index list exists at all, not by its
            // contents; an empty list still counts as cut.
            get { return cutItemIndices != null; }
            set
            {
                // Only false has an effect. Setting true is ignored, and cut state can only begin
                // in Cut().
                if (!value)
                {
                    if (cutItemIndices != null)
                    {
                        // Repaints each previously cut item before the list is dropped, so that
                        // its hatched overlay is erased.
                        foreach (var index in cutItemIndices)
                        {
                            if (index < Items.Count)
                                Invalidate(GetItemRectangle(index));
                        }
                    }
                    cutItemIndices = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the gap between the item image and text.
        /// </summary>
        /// <value>
        /// The gap between the item image and text.
        /// </value>
        protected int TextImageGap
        {
            get { return textImageGap; }
            set
            {
                if (textImageGap != value)
                {
                    textImageGap = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="SolidBrush"/> to paint the control's background.
        /// </summary>
        /// <value>
        /// The <see cref="SolidBrush"/> to paint the control's background.
        /// </value>
        protected SolidBrush BackgroundBrush
        {
            get
            {
                // Creates the brush again when BackColor changes, so the cached brush always
                // matches the current colour. It is disposed in Dispose.
                if (backgroundBrush == null)
                {
                    backgroundBrush = new SolidBrush(BackColor);
                }
                else if (backgroundBrush.Color != BackColor)
                {
                    backgroundBrush.Dispose();
                    backgroundBrush = new SolidBrush(BackColor);
                }
                return backgroundBrush;
            }
        }

        /// <summary>
        /// Gets the text format flags for the primary item text.
        /// </summary>
        /// <value>
        /// The text format flags for the primary item text.
        /// </value>
        protected TextFormatFlags TextFormatFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                // With right-to-left layout, text is right-aligned and uses RTL reading order.
                if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                return flags;
            }
        }

        /// <summary>
        /// Gets the text format flags for the secondary description text.
        /// </summary>
        /// <value>
        /// The text format flags for the secondary description text.
        /// </value>
        protected TextFormatFlags DescriptionFormatFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
                if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                return flags;
            }
        }

        /// <summary>
        /// Gets the description of the specified item.
        /// </summary>
        /// <param name="item">The item to return the description of.</param>
        /// <returns>The description of the specified item.</returns>
        protected abstract string GetItemDescription(object item);

        /// <summary>
        /// Gets the image used when rendering the specified item.
        /// </summary>
        /// <param name="item">The item to return the image of.</param>
        /// <returns>The image used when rendering the specified item.</returns>
        protected abstract Image GetItemImage(object item);

        /// <summary>
        /// Gets whether the specified item is to be rendered enabled.
        /// </summary>
        /// <param name="item">The item to return whether it is to be rendered enabled.</param>
        /// <returns><c>true</c> if the specified item is to be rendered enabled; otherwise, <c>false</c>.</returns>
        protected abstract bool GetItemEnabled(object item);

        /// <summary>
        /// Returns a key that can be used to recreate the specified item.
        /// </summary>
        /// <param name="item">The item for which the key is to be returned.</param>
        /// <returns>A key that can be used to recreate the specified item.</returns>
        protected abstract string GetItemKey(object item);

        /// <summary>
        /// Gets an item from the specified key.
        /// </summary>
        /// <param name="key">The key from which to retrieve an item.</param>
        /// <returns>The item corresponding to the specified key.</returns>
        protected abstract object GetItemFromKey(string key);

        /// <summary>
        /// Copies the specified item.
        /// </summary>
        /// <param name="item">The item to copy.</param>
        /// <returns>A copy of the specified item.</returns>
        protected abstract object Copy(object item);

        #region ISupportEditMenu

        /// <summary>
        /// Gets whether the most recent change to the control contents can be undone.
        /// </summary>
        /// <returns><c>true</c> if the most recent change to the control contents can be undone; otherwise, <c>false</c>.</returns>
        bool ISupportEditMenu.CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Gets whether the most recent undo operation can be redone.
        /// </summary>
        /// <returns><c>true</c> if the most recent undo operation can be redone; otherwise, <c>false</c>.</returns>
        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Undoes the most recent change to the control, if possible.
        /// </summary>
        void ISupportEditMenu.Undo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Redoes the most recent undo operation, if possible.
        /// </summary>
        void ISupportEditMenu.Redo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets whether the currently selected text in the control can be cut to the <see cref="Clipboard"/>.
        /// </summary>
        /// <returns><c>true</c> if the currently selected text in the control can be cut to the <see cref="Clipboard"/>; otherwise, false.</returns>
        public bool CanCut()
        {
            // Cutting is allowed only when the selection can be both copied and deleted.
            return CanCopy() && CanDelete();
        }

        /// <summary>
        /// Gets whether the currently selected text in the control can be copied to the <see cref="Clipboard"/>.
        /// </summary>
        /// <returns><c>true</c> if the currently selected text in the control can be copied to the <see cref="Clipboard"/>; otherwise, false.</returns>
        public bool CanCopy()
        {
            // Copying needs at least one selected item, and every selected item must pass
            // CanCopy(object).
            var canCopy = SelectedItems.Count > 0;
            foreach (object item in SelectedItems)
            {
                canCopy &= CanCopy(item);
            }
            return canCopy;
        }

        /// <summary>
        /// Gets whether the clipboard content can be pasted into the control.
        /// </summary>
        /// <returns><c>true</c> if the clipboard content can be pasted into the control; otherwise, <c>false</c>.</returns>
        public virtual bool CanPaste()
        {
            IDataObject data = Clipboard.GetDataObject();
            // Paste is only offered for a non-empty string[] key array on the clipboard, which is
            // the format written by Copy and by drag.
            if (data.GetDataPresent(typeof(string[])))
            {
                string[] keys = data.GetData(typeof(string[])) as string[];
                if (keys != null && keys.Length > 0)
                {
                    bool canPaste = true;
                    foreach (string key in keys)
                    {
                        // Every key must resolve to an item that passes CanPaste. The default
                        // CanPaste rejects null, so a key that GetItemFromKey cannot resolve
                        // disables paste.
                        canPaste &= CanPaste(GetItemFromKey(key));
                    }
                    return canPaste;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether the currently selected text in the control can be deleted.
        /// </summary>
        /// <returns><c>true</c> if the currently selected text in the control can be deleted; otherwise, false.</returns>
        public virtual bool CanDelete()
        {
            // An empty selection cannot be deleted, and one refused item blocks the whole
            // deletion.
            bool canDelete = SelectedItems.Count > 0;
            foreach (object item in SelectedItems)
            {
                canDelete &= CanDelete(item);
            }
            return canDelete;
        }

        /// <summary>
        /// Gets whether all text in the control can be selected.
        /// </summary>
        /// <returns><c>true</c> if all text in the control can be selected; otherwise, false.</returns>
        public virtual bool CanSelectAll()
        {
            return true;
        }

        /// <summary>
        /// Moves the selected text to the <see cref="Clipboard"/>.
        /// </summary>
        public virtual void Cut()
        {
            Copy();
            // Copy() clears any earlier cut state through WasCut, so the new index list must be
            // built after that call.
            cutItemIndices = new List<int>();
            foreach (int index in SelectedIndices)
            {
                cutItemIndices.Add(index);
                Invalidate(GetItemRectangle(index));
            }
        }

        /// <summary>
        /// Copies the selected text to the <see cref="Clipboard"/>.
        /// </summary>
        public virtual void Copy()
        {
            // Only keys are placed on the clipboard; items are rebuilt with GetItemFromKey when
            // pasted.
            string[] keys = new string[SelectedItems.Count];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = GetItemKey(SelectedItems[i]);
            }

            DataObject data = new DataObject();
            data.SetData(typeof(string[]), keys);
            Clipboard.SetDataObject(data);

            WasCut = false;
        }

        /// <summary>
        /// Inserts clipboard text at the current selection, replacing any selected text.
        /// </summary>
        public virtual void Paste()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(typeof(string[])))
            {
                string[] keys = data.GetData(typeof(string[])) as string[];
                if (keys != null && keys.Length > 0)
                {
                    object[] newItems = new object[keys.Length];
                    for (int i = 0; i < newItems.Length; i++)
                    {
                        newItems[i] = GetItemFromKey(keys[i]);
                    }

                    // Pasted items go just after the first selected item. With nothing selected,
                    // -1 appends them to the end.
                    int index = SelectedIndex >= 0 ? SelectedIndex + 1 : -1;
                    // A paste after Cut moves the items and ends the cut state, so a second paste
                    // inserts copies instead.
                    if (WasCut)
                    {
                        // Moving relies on GetItemFromKey returning the same instance that is in
                        // the list; MoveItems removes and locates items by reference or equality.
                        MoveItems(newItems, index);
                        WasCut = false;
                    }
                    else
                    {
                        CopyItems(newItems, index);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all selected text.
        /// </summary>
        public virtual void Delete()
        {
            // Takes a snapshot of the selection first, because removing items changes
            // SelectedItems while it is being enumerated.
            var items = new ArrayList(SelectedItems);
            foreach (var item in items)
            {
                Items.Remove(item);
            }        
            // Receives the removed items after all removals are done.
            OnItemsDeleted(items.ToArray());
        }

        /// <summary>
        /// Selects all text contained in the control.
        /// </summary>
        public new void SelectAll()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                SetSelected(i, true);
            }
        }

        #endregion ISupportEditMenu

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // Sets a box of the system drag size, centred on the press point. Movement inside
                // this box does not start a drag.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click changes the selection before the context menu opens, so the menu
                // commands act on the clicked item.
                int index = IndexFromPoint(e.Location);

                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    // Shift selects the range between the current selection and the clicked item.
                    // Ctrl+Shift first clears the existing selection.
                    int start = Math.Min(SelectedIndex, index);
                    int end = Math.Max(SelectedIndex, index);

                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        ClearSelected();
                    }

                    for (int iterator = start; iterator <= end; iterator++)
                    {
                        // The clicked index is skipped here because setting SelectedIndex below
                        // selects it.
                        if (index != iterator && iterator >= 0)
                        {
                            SetSelected(iterator, true);
                        }
                    }
                }
                else if ((Control.ModifierKeys & Keys.Control) != Keys.Control && index != SelectedIndex)
                {
                    ClearSelected();
                }

                // If the click is below the last item, IndexFromPoint may return -1, and assigning
                // that value clears the selection.
                SelectedIndex = index;
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A drag may begin only when every selected item passes CanDrag.
            bool canDrag = SelectedItems.Count > 0;
            foreach (object item in SelectedItems)
            {
                canDrag &= CanDrag(item);
            }

            if (canDrag)
            {
                //If the mouse moves outside the rectangle, start the drag.
                if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    //Remove the rectangle, as dragging doesn't stop if they move the mouse back.
                    dragBoxFromMouseDown = Rectangle.Empty;

                    //Store the selected items in a data object to move between windows.
                    DataObject data = new DataObject();
                    string[] keys = new string[SelectedItems.Count];
                    for (int i = 0; i < keys.Length; i++)
                    {
                        keys[i] = GetItemKey(SelectedItems[i]);
                    }
                    data.SetData(typeof(string[]), keys);
                    // DoDragDrop blocks until the drop completes, so OnDragOver and OnDragDrop run
                    // during this call.
                    DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                // Clears the drag box so that a later mouse move without a press does not start a
                // drag.
                dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        /// <inheritdoc/>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            object[] sources;
            object target;
            GetDragSourceAndTarget(e, out sources, out target);

            // Bit value 8 in KeyState means the Ctrl key is down; holding Ctrl switches the drop
            // to copy.
            bool isCtrlKeyDown = (e.KeyState & 8) == 8;
            if (isCtrlKeyDown)
            {
                //Copy mode
                bool canPaste = sources != null && sources.Length > 0;
                // Null sources, meaning the data holds no key array, produce an empty loop, and
                // the effect becomes None.
                foreach (object source in sources ?? new object[0])
                {
                    canPaste &= IsDragCopyAllowed(source, target);
                }
                e.Effect = canPaste ? DragDropEffects.Copy : DragDropEffects.None;
            }
            else
            {
                //Move mode
                bool canDrag = sources != null && sources.Length > 0;
                foreach (object source in sources ?? new object[0])
                {
                    canDrag &= IsDragMoveAllowed(source, target);
                }
                e.Effect = canDrag ? DragDropEffects.Move : DragDropEffects.None;
            }
        }

        /// <inheritdoc/>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            object[] sources;
            object target;
            GetDragSourceAndTarget(e, out sources, out target);

            if (sources == null || sources.Length == 0)
            {
                return;
            }

            // Dropping onto an item inserts before it. Dropping on empty space gives -1, which
            // appends.
            int index = target != null ? Items.IndexOf(target) : -1;
            if (e.Effect == DragDropEffects.Move)
            {
                //Move mode. Target may be null meaning that the items are to be dropped at the end of the list.
                MoveItems(sources, index);
            }
            else if (e.Effect == DragDropEffects.Copy)
            {
                //Copy mode. Target may be null meaning that the items are to be dropped at the end of the list.
                CopyItems(sources, index);
            }

            // Clears the drop highlight. The rows already moved or copied are repainted by the
            // list changes.
            dragDropTargetIndex = -1;
        }

        /// <inheritdoc/>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            if (dragDropTargetIndex >= 0)
            {
                // Gets the rectangle before the index is reset, then repaints it so the highlight
                // is removed.
                Rectangle rectangle = GetItemRectangle(dragDropTargetIndex);

                dragDropTargetIndex = -1;

                Invalidate(rectangle);
                // Update() paints at once, because the message loop is busy while a drag is in
                // progress.
                Update();
            }
        }

        /// <inheritdoc/>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            if (e.Index >= 0 && e.Index < Items.Count) //Ensure index is valid
            {
                object item = Items[e.Index];
                // The current drop target is drawn as selected, which gives the drag highlight.
                bool selected = e.Index == dragDropTargetIndex || ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
                // cutItemIndices holds positions, not items, so a later insert or remove can shift
                // the hatch onto different items.
                bool cut = cutItemIndices != null && cutItemIndices.Contains(e.Index);
                bool enabled = GetItemEnabled(item);


                //Draw the background for the item.
                Brush bkgBrush = selected ? SystemBrushes.Highlight : BackgroundBrush;
                e.Graphics.FillRectangle(bkgBrush, e.Bounds);


                //Prepare colors for foreground text.
                Color primaryTextColor =
                    !enabled ? SystemColors.GrayText :
                    selected ? SystemColors.HighlightText :
                    ForeColor;
                // Description text uses fixed greys: light on the highlight and dark otherwise.
                Color secondaryTextColor = selected ? Color.FromArgb(223, 223, 223) : Color.FromArgb(96, 96, 96);


                //Obtain text for the item
                string primaryText = GetItemText(item);
                string description = GetItemDescription(item);


                //Prepare image for the item, if it exists.
                Image image = GetItemImage(item);
                // Fixed margin of 2 pixels between the item edge and the image, also taken from
                // the text width.
                int fixedSpacingWidth = 2;

                Rectangle imageBounds = Rectangle.Empty;
                if (image != null)
                {
                    // Centres the image vertically within the first ItemHeight pixels only; any
                    // description goes below that band.
                    imageBounds = new Rectangle(e.Bounds.X + fixedSpacingWidth, e.Bounds.Y + (ItemHeight - image.Height) / 2, image.Width, image.Height);
                }

                //Prepare description text, if it exists.
                Rectangle descriptionBounds = Rectangle.Empty;
                if (!string.IsNullOrEmpty(description))
                {
                    // The description fills the space under the primary text band, starting 1
                    // pixel above that band's bottom edge. Its height is the extra height added in
                    // OnMeasureItem.
                    descriptionBounds = new Rectangle(
                        e.Bounds.X + imageBounds.Right + TextImageGap,
                        e.Bounds.Y + ItemHeight - 1,
                        e.Bounds.Width - imageBounds.Width - TextImageGap - fixedSpacingWidth,
                        e.Bounds.Height - ItemHeight);
                }

                // With no image, imageBounds is empty, so the text begins TextImageGap after
                // e.Bounds.X plus 0.
                Rectangle textBounds = new Rectangle(
                    e.Bounds.X + imageBounds.Right + TextImageGap,
                    e.Bounds.Y,
                    e.Bounds.Width - imageBounds.Width - TextImageGap - fixedSpacingWidth,
                    ItemHeight);

                //If the list box's orientation is RTL, reverse the left and right placements of the image and text
                if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
                {
                    // The image moves to the right edge while keeping its size and vertical
                    // position. Text keeps its width but moves to the left edge.
                    imageBounds = new Rectangle(e.Bounds.Right - imageBounds.Width - fixedSpacingWidth, imageBounds.Y, imageBounds.Width, imageBounds.Height);
                    textBounds = new Rectangle(e.Bounds.X, textBounds.Y, textBounds.Width, textBounds.Height);
                    descriptionBounds = new Rectangle(e.Bounds.X, descriptionBounds.Y, descriptionBounds.Width, descriptionBounds.Height);
                }

                //Draw the item primary text.
                TextRenderer.DrawText(e.Graphics, primaryText, e.Font, textBounds, primaryTextColor, TextFormatFlags);

                //Draw the item image.
                if (image != null)
                {
                    if (!enabled)
                    {
                        ControlPaint.DrawImageDisabled(e.Graphics, image, imageBounds.X, imageBounds.Y, BackColor);
                    }
                    else
                    {
                        e.Graphics.DrawImage(image, imageBounds);
                    }

                    if (cut)
                    {
                        // Apply a hatched overlay to image entries for cut items.
                        using (Brush overlayBrush = new HatchBrush(HatchStyle.Percent50, ((SolidBrush)bkgBrush).Color, Color.Transparent))
                        {
                            e.Graphics.FillRectangle(overlayBrush, imageBounds);
                        }
                    }
                }

                //Draw the item description, if it exists.
                if (!string.IsNullOrEmpty(description))
                {
                    TextRenderer.DrawText(e.Graphics, description, e.Font, descriptionBounds, secondaryTextColor, DescriptionFormatFlags);
                }


                //Draw the item's focus rectangle.
                e.DrawFocusRectangle();
            }
        }

        /// <inheritdoc/>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            //Make all items take on the list box's width.
            e.ItemWidth = ClientSize.Width;

            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return; //Invalid item index
            }

            var item = Items[e.Index];

            //Handle description height, if any
            var description = GetItemDescription(item);
            if (!string.IsNullOrEmpty(description))
            {
                var image = GetItemImage(item);

                // The description wrap width leaves room for the image and TextImageGap, matching
                // the layout used in OnDrawItem.
                int descriptionWidth = image != null ?
                    e.ItemWidth - image.Width - TextImageGap :
                    e.ItemWidth;
                Size descriptionSize
                    = TextRenderer.MeasureText(e.Graphics, description, Font, new Size(descriptionWidth, int.MaxValue), DescriptionFormatFlags);

                // Adds the wrapped description height to the base item height. For example, a
                // 16-pixel base with two lines of 13 pixels gives 42.
                e.ItemHeight += descriptionSize.Height;
            }
        }

        /// <inheritdoc/>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Edit shortcuts are always consumed, even when the command is not available, so they
            // are not passed on to the base handling.
            if (keyData == (Keys.X | Keys.Control))
            {
                if (CanCut())
                {
                    Cut();
                }
                return true;
            }
            else if (keyData == (Keys.C | Keys.Control))
            {
                if (CanCopy())
                {
                    Copy();
                }
                return true;
            }
            else if (keyData == (Keys.V | Keys.Control))
            {
                if (CanPaste())
                {
                    Paste();
                }
                return true;
            }
            else if (keyData == Keys.Delete && ShouldHandleDelete)
            {
                if (CanDelete())
                {
                    Delete();
                }
                return true;
            }
            else if (keyData == (Keys.A | Keys.Control))
            {
                if (CanSelectAll())
                {
                    SelectAll();
                }
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Returns whether the specified item is allowed to be dragged.
        /// </summary>
        /// <param name="item">An item to check.</param>
        /// <returns><c>true</c> if the specified item is allowed to be dragged; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// This method may be overridden in a derived class to define whether the specified
        /// item can be dragged. This method returns <c>true</c> by default.
        /// </remarks>
        protected virtual bool CanDrag(object item)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the specified items can be dragged and copied to the specified target.
        /// </summary>
        /// <param name="source">An item from which to drag and copy.</param>
        /// <param name="target">An item to which to drop and paste.  May be <c>null</c> in which
        /// the item should be appended to the end of the list.</param>
        /// <returns><c>true</c> if the specified items can be dragged and copied; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// This method may be overridden in a derived class to define whether the specified
        /// items can be dragged and copied. This method returns <c>true</c> by default.
        /// </remarks>
        protected virtual bool IsDragCopyAllowed(object source, object target)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the specified items can be dragged and moved to the specified target.
        /// </summary>
        /// <param name="source">An item from which to drag and move.</param>
        /// <param name="target">An item to which to drop and paste.  May be <c>null</c> in which
        /// the item should be appended to the end of the list.</param>
        /// <returns><c>true</c> if the specified items can be dragged and moved; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// This method may be overridden in a derived class to define whether the specified
        /// items can be dragged and moved.  This method returns <c>true</c> by default.
        /// </remarks>
        protected virtual bool IsDragMoveAllowed(object source, object target)
        {
            // A target item that is also being dragged is refused, so an item cannot be moved onto
            // itself.
            if (source == target)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves items at the specified index location.
        /// </summary>
        /// <param name="items">An array of items.</param>
        /// <param name="index">The index at where to move the items.
        /// May be -1 to move the items to the very end of the list.</param>
        protected void MoveItems(object[] items, int index)
        {
            // An index outside the list is treated as -1, meaning the items are appended to the
            // end after removal.
            if (index < 0 || index >= Items.Count)
            {
                index = -1;
            }

            foreach (var item in items)
            {
                // Adjusts the insertion index for each moved item that sits above it, because
                // removing that item shifts later items up by one. Example: items A B C D, moving
                // A and B to index 3 (before D) gives index 1 after the adjustments, so D ends up
                // last, as intended.
                if (Items.IndexOf(item) < index)
                {
                    --index;
                }
                Items.Remove(item);
            }

            // After removal, -1 still means append; otherwise items are inserted in order starting
            // at the adjusted index, so their relative order follows the array order.
            if (index == -1)
            {
                Items.AddRange(items);
            }
            else
            {
                for (int i = 0; i < items.Length; i++)
                {
                    Items.Insert(index + i, items[i]);
                }
            }

            // Runs after every insert has completed, so the default override can look up each
            // item's new index.
            OnItemsMoved(items);
        }

        /// <summary>
        /// Called after a Move operation completes.
        /// </summary>
        /// <param name="items">The array of items that were moved.</param>
        /// <remarks>By default, this method will highlight all of the items that were created in the list.</remarks>
        protected virtual void OnItemsMoved(object[] items)
        {
            ClearSelected();
            for (int i = 0; i < items.Length; i++)
            {
                // Selection is found by IndexOf, so if the same object appears more than once,
                // only its first occurrence is selected.
                SetSelected(Items.IndexOf(items[i]), true);
            }
        }

        /// <summary>
        /// Copies the specified items at the index location.
        /// </summary>
        /// <param name="sources">An array of items.</param>
        /// <param name="index">The index at where to paste the item.
        /// May be -1 to paste the item to the very end of the list.</param>
        protected void CopyItems(object[] sources, int index)
        {
            // Every source is copied through Copy(object) before anything is inserted. With no
            // sources, the method does nothing and the callback is not raised.
            object[] copies = new object[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                copies[i] = Copy(sources[i]);
            }

            if (copies.Length > 0)
            {
                if (index < 0 || index >= Items.Count)
                {
                    index = -1;
                }

                if (index == -1)
                {
                    Items.AddRange(copies);
                }
                else
                {
                    for (int i = 0; i < copies.Length; i++)
                    {
                        Items.Insert(index + i, copies[i]);
                    }
                }

                OnItemsCopied(sources, copies);
            }
        }

        /// <summary>
        /// Called after a Copy operation completes.
        /// </summary>
        /// <param name="sources">The array of items that were copied.</param>
        /// <param name="copies">The array of items that were created through the copy operation.</param>
        /// <remarks>By default, this method will highlight all of the items that were created in the list.</remarks>
        protected virtual void OnItemsCopied(object[] sources, object[] copies)
        {
            ClearSelected();
            for (int i = 0; i < copies.Length; i++)
            {
                SetSelected(Items.IndexOf(copies[i]), true);
            }
        }

        /// <summary>
        /// Called after a Delete operation completes.
        /// </summary>
        /// <param name="items">The items that were deleted.</param>
        protected virtual void OnItemsDeleted(object[] items)
        {
            // After a delete, selection moves to the first item, if there is one.
            if (Items.Count > 0)
            {
                SetSelected(0, true);
            }
        }

        /// <summary>
        /// Returns whether the specified item can be copied.
        /// </summary>
        /// <param name="item">An item.</param>
        /// <returns><c>true</c> if the specified item can be copied; otherwise <c>false</c>.</returns>
        protected virtual bool CanCopy(object item)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the specified item can be deleted.
        /// </summary>
        /// <param name="item">An item.</param>
        /// <returns><c>true</c> if the specified item can be deleted; otherwise <c>false</c>.</returns>
        protected virtual bool CanDelete(object item)
        {
            return true;
        }

        /// <summary>
        /// Returns whether the specified target is a valid destination for paste operations.
        /// </summary>
        /// <param name="target">The target.  Null indicates that the items will be appended
        /// to the end of the list.</param>
        /// <returns><c>true</c> if the target is valid; otherwise, <c>false</c>.</returns>
        protected virtual bool CanPaste(object target)
        {
            // Null is refused, which disables pasting wherever a key does not resolve to an item.
            if (target == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the drag source and drop target.
        /// </summary>
        /// <param name="e">The drag event argument.</param>
        /// <param name="sources">An array of sources. Possibly null.</param>
        /// <param name="target">The target. Possibly null.</param>
        private void GetDragSourceAndTarget(DragEventArgs e, out object[] sources, out object target)
        {
            Point p = PointToClient(new Point(e.X, e.Y));
            int index = IndexFromPoint(p);
            // Over empty space, the target is null.
            target = index >= 0 && index < Items.Count ? Items[index] : null;

            // Repaints only when the hovered item changes, clearing the old highlight and drawing
            // the new one.
            if (dragDropTargetIndex != index)
            {
                Rectangle r1 = dragDropTargetIndex >= 0 && dragDropTargetIndex < Items.Count ? GetItemRectangle(dragDropTargetIndex) : Rectangle.Empty;
                Rectangle r2 = index >= 0 && index < Items.Count ? GetItemRectangle(index) : Rectangle.Empty;
                dragDropTargetIndex = index;

                Invalidate(r1);
                Invalidate(r2);
                Update();
            }

            sources = null;
            if (e.Data.GetDataPresent(typeof(string[])))
            {
                string[] keys = e.Data.GetData(typeof(string[])) as string[];
                // Assumes the string[] data is not null; each key is resolved through
                // GetItemFromKey.
                sources = new object[keys.Length];
                for (int i = 0; i < sources.Length; i++)
                {
                    sources[i] = GetItemFromKey(keys[i]);
                }
            }
        }

        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Menu states are worked out when the menu opens, so they reflect the selection set by
            // the right click.
            uxCut.Enabled = CanCut();
            uxCopy.Enabled = CanCopy();
            uxPaste.Enabled = CanPaste();
            uxDelete.Enabled = CanDelete();
            uxHorizontalLayout.Checked = HorizontalLayout;
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == uxCut)
            {
                Cut();
            }
            else if (e.ClickedItem == uxCopy)
            {
                Copy();
            }
            else if (e.ClickedItem == uxPaste)
            {
                Paste();
            }
            else if (e.ClickedItem == uxDelete)
            {
                Delete();
            }
            else if (e.ClickedItem == uxHorizontalLayout)
            {
                HorizontalLayout = !HorizontalLayout;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="DragDropListBox"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Disposes the cached GDI brush created by BackgroundBrush.
                if (backgroundBrush != null)
                {
                    backgroundBrush.Dispose();
                    backgroundBrush = null;
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DragDropListBox));
            this.uxContextMenu = new ThemedContextMenuStrip(this.components);
            this.uxCut = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.uxPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxHorizontalLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxCut,
            this.uxCopy,
            this.uxPaste,
            this.uxDelete,
            this.toolStripSeparator1,
            this.uxHorizontalLayout});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            this.uxCut.Name = "uxCut";
            resources.ApplyResources(this.uxCut, "uxCut");
            this.uxCopy.Name = "uxCopy";
            resources.ApplyResources(this.uxCopy, "uxCopy");
            this.uxPaste.Name = "uxPaste";
            resources.ApplyResources(this.uxPaste, "uxPaste");
            this.uxDelete.Name = "uxDelete";
            resources.ApplyResources(this.uxDelete, "uxDelete");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.uxHorizontalLayout.Name = "uxHorizontalLayout";
            resources.ApplyResources(this.uxHorizontalLayout, "uxHorizontalLayout");
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.ContextMenuStrip = this.uxContextMenu;
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
