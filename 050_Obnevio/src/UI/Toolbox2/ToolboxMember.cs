using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Obnevio.Project.Feedback;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Base for toolbox categories and items: holds name, visibility and bounds, draws the member
    /// in its state, and runs in-place renaming. A member always has a toolbox until Dispose clears
    /// it; most members dereference it without a null check.
    /// </summary>
    public abstract class ToolboxMember : IToolboxMember, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// TextBox used for renaming (in-place editing).
        /// </summary>
        protected internal static SelneDorBox RenamingTextBox
        {
            get
            {
                // Created on first use and shared by every member, so only one member can be
                // edited at a time. BeginEdit attaches it to the toolbox and EndEdit detaches it,
                // rather than each member owning its own.
                if (renamingTextBox == null)
                {
                    renamingTextBox = new SelneDorBox();
                    renamingTextBox.BorderStyle = BorderStyle.None;
                }
                return renamingTextBox;
            }
        }
        private static SelneDorBox renamingTextBox = null;

        /// <summary>
        /// Button used to indicate validation errors during in-place editing.
        /// </summary>
        protected internal static FlatButton RenamingValidationIndicator
        {
            get
            {
                if (renamingValidationIndicator == null)
                {
                    renamingValidationIndicator = new FlatButton();
                    renamingValidationIndicator.StretchImage = false;
                    // Reading RenamingTextBox here can create the shared textbox first, so the
                    // indicator's background always matches the textbox it sits beside.
                    renamingValidationIndicator.BackColor = RenamingTextBox.BackColor;
                    renamingValidationIndicator.Image = Obnevio.Resource.ValidationErrorMini;
                }
                return renamingValidationIndicator;
            }
        }
        private static FlatButton renamingValidationIndicator = null;

        /// <summary>
        /// ContextMenu that displays when the user clicks the RenamingValidationIndicator button.
        /// </summary>
        protected internal static ContextMenuStrip RenamingValidationMenu
        {
            get
            {
                if (renamingValidationMenu == null)
                {
                    // Items are found later by position: index 0 shows the validation error and
                    // index 1 cancels the edit, so keep this order.
                    renamingValidationMenu = new ThemedContextMenuStrip();
                    renamingValidationMenu.ShowImageMargin = false;
                    renamingValidationMenu.ShowCheckMargin = false;
                    renamingValidationMenu.Closed += new ToolStripDropDownClosedEventHandler(RenamingValidationMenu_Closed);
                    // Text starts empty and is filled on every text change during editing.
                    renamingValidationMenu.Items.Add(new ToolStripMenuItem(string.Empty, null, new System.EventHandler(RenamingValidationMenu_ErrorItemClicked), "uxErrorItem"));
                    renamingValidationMenu.Items.Add(new ToolStripMenuItem(string.Empty, null, new System.EventHandler(RenamingValidationMenu_CancelItemClicked), "uxCancelItem"));
                }

                return renamingValidationMenu;
            }
        }
        private static ContextMenuStrip renamingValidationMenu = null;

        private string name = string.Empty;
        private string description = string.Empty;

        private bool isEditing = false;
        private Rectangle bounds = Rectangle.Empty;
        private Toolbox toolbox = null;
        private bool visible = true;

        /// <summary>
        /// Set while EndEdit runs, so the LostFocus handlers, fired when the controls are removed
        /// and focus moves, do not re-enter EndEdit.
        /// </summary>
        private bool endingEdit = false;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of ToolboxMember.
        /// </summary>
        public ToolboxMember(Toolbox toolbox, string name, string description)
        {
            if (toolbox == null)
            {
                throw new ArgumentNullException("toolbox");
            }

            // Name and description are stored as given, so a null argument replaces the
            // empty-string default.
            this.toolbox = toolbox;
            this.name = name;
            this.description = description;
        }

        #endregion

        #region IToolboxMember Members

        /// <summary>
        /// Gets the index of the item in the toolbox.
        /// </summary>
        /// <returns>The item's index.</returns>
        public abstract int Index { get; }

        /// <summary>
        /// Gets the index of the item in the toolbox, relative to the view
        /// (takes into account the actual value of sibling visible properties).
        /// </summary>
        /// <returns>The item's visible index.</returns>
        public abstract int VisibleIndex { get; }

        /// <summary>
        /// Gets or sets the item's name.
        /// </summary>
        /// <remarks>Default is an empty string.</remarks>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    string oldValue = name;
                    name = value;
                    OnNameChanged(oldValue, value);
                    // Repaints the old bounds only; a change in text width is left to the layout
                    // pass.
                    ToolboxInternal.Invalidate(Bounds);
                }
            }
        }

        /// <summary>
        /// Gets or sets the item description.
        /// </summary>
        /// <remarks>Default is an empty string.</remarks>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toolbox member is allowed to "paste"
        /// a member, based upon the settings of the item within the toolbox and the
        /// current clipboard state.
        /// </summary>
        public virtual bool CanPaste
        {
            get
            {
                // Both creation and reordering open paste: a cut-paste only moves an item, so
                // reordering alone is enough.
                if (Settings != null && (Settings.AllowCreation || Settings.AllowReordering))
                {
                    return ClipboardHasValidData();
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toolbox member is allowed to "delete",
        /// based upon the settings of the item within the toolbox.
        /// </summary>
        public virtual bool CanDelete
        {
            get
            {
                return Settings != null && Settings.AllowDeletion;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toolbox member is allowed to "rename",
        /// based upon the settings of the item within the toolbox.
        /// </summary>
        public virtual bool CanRename
        {
            get
            {
                return Settings != null && Settings.AllowRenaming;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toolbox member is allowed to "move up"
        /// one position, within its siblings, based upon the settings of the
        /// item within the toolbox.
        /// </summary>
        public virtual bool CanMoveUp
        {
            get
            {
                // VisibleIndex counts only visible siblings, so hidden members do not block moving
                // to the first or last visible slot.
                return Settings != null && Settings.AllowReordering && VisibleIndex > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toolbox member is allowed to "move down"
        /// one position, within its siblings, based upon the settings of the
        /// item within the toolbox.
        /// </summary>
        public virtual bool CanMoveDown
        {
            get
            {
                return Settings != null && Settings.AllowReordering && VisibleIndex < SiblingCount - 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is currently the "hot",
        /// (ie under the mouse and/or keyboard) item within the toolbox.
        /// </summary>
        public virtual bool IsHot
        {
            get
            {
                return Toolbox != null && (Toolbox.HotMember == this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is currently the "selected"
        /// item within the toolbox.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return Toolbox != null && Toolbox.SelectedMember == this;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the item is currently in the "edit" mode.
        /// </summary>
        public virtual bool IsEditing
        {
            get
            {
                return isEditing;
            }
            protected set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    ToolboxInternal.Invalidate(Bounds);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bounds of the member.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                if (!Visible)
                {
                    // Hidden members report empty bounds, so invalidation, drawing and edit
                    // placement all become no-ops for them.
                    return Rectangle.Empty;
                }
                return bounds;
            }
            set
            {
                if (bounds != value)
                {
                    Rectangle oldValue = bounds;
                    bounds = value;
                    OnBoundsChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets the Toolbox that the present instance belongs to.
        /// </summary>
        public IToolbox Toolbox
        {
            get
            {
                return toolbox;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the member is visible.
        /// </summary>
        /// <remarks>Default is true.</remarks>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnVisibleChanged();

                    // Hiding the selected member moves selection to the first member the navigator
                    // returns, so the selection never rests on a hidden member.
                    if (!visible && this.Toolbox.SelectedMember == this)
                    {
                        ToolboxInternal.SelectedMember = ToolboxInternal.Navigator.GetAbsoluteFirst();
                    }
                }
            }
        }

        /// <summary>
        /// Performs a paste operation, replacing the existing selection with the clipboard
        /// item. Does nothing, or is disabled in the Toolbox's context menu, if there is
        /// no item currently in the clipboard (based on the result of 'CanPaste' and the
        /// not empty result from ToolboxBase.'ClipboardItemId').
        /// </summary>
        public void Paste()
        {
            if (!string.IsNullOrEmpty(ToolboxInternal.ClipboardItemID))
            {
                // The result is not null-checked; CanPaste's ClipboardHasValidData is the check
                // that the clipboard ID still resolves.
                IToolboxItem clipboardItem = Toolbox.FindItem(ToolboxInternal.ClipboardItemID);
                string categoryName = clipboardItem.Category;
                // -1 is passed through as the insert index when pasting onto a category rather
                // than after an item.
                int itemIndex = -1;

                // If the selected item is a category, we paste this item into that category.
                if (Toolbox.SelectedMember is IToolboxCategory)
                {
                    categoryName = ((IToolboxCategory)Toolbox.SelectedMember).Name;
                }
                else if (Toolbox.SelectedMember is IToolboxItem)
                {
                    // If the selected item is an item, we paste next to that item in the
                    // same category.
                    categoryName = ((IToolboxItem)Toolbox.SelectedMember).Category;
                    // Pasting onto an item inserts just after it, e.g. selected item at index 2
                    // gives itemIndex 3.
                    itemIndex = ((IToolboxItem)Toolbox.SelectedMember).Index + 1;
                }

                if (ToolboxInternal.WasCut)
                {
                    // If we are pasting into the same category, we're just reordering (or doing
                    // nothing at all if we're trying to move to the same poisition).
                    // Otherwise it's a legit cut/paste, we need to remove it from the original
                    ToolboxInternal.WasCut = false;
                    // Toolbox members are cast to the concrete category and item types, which Move
                    // needs; other implementations fail here.
                    ToolboxCategory originalCategory = (ToolboxCategory)Toolbox[clipboardItem.Category];
                    ToolboxCategory newCategory = (ToolboxCategory)Toolbox[categoryName];
                    originalCategory.Move((ToolboxItem)clipboardItem, newCategory, itemIndex);

                    // If we don't allow item creation, then since this is a cut operation,
                    // we can't repaste a second time.
                    if (!Settings.AllowCreation)
                    {
                        // Clearing the ID disables a second paste, which would otherwise act as a
                        // copy and create an item.
                        ToolboxInternal.ClipboardItemID = string.Empty;
                    }

                    // Select the moved item.
                    ToolboxInternal.SelectedMember = clipboardItem;
                }
                else
                {
                    // Copy operation: add a new item based on the clipboard item.
                    IToolboxItem item = Toolbox.AddItem(
                        clipboardItem.Name,
                        clipboardItem.DataKey,
                        clipboardItem.Description,
                        categoryName,
                        clipboardItem.ImageKey,
                        itemIndex);

                    // Call the paste event.
                    ToolboxInternal.OnToolboxItemCopied(clipboardItem, item);

                    // Select the pasted item.
                    ToolboxInternal.SelectedMember = item;
                }
            }
        }

        /// <summary>
        /// Performs an in-place edit, if supported, and changes the current state
        /// of the item to be "editing" so that custom 'EndEdit' logic can be performed.
        /// </summary>
        public void BeginEdit()
        {
            // Set first so the invalidation repaints this row as an edit area, and
            // DrawTextAndImage skips the text under the textbox.
            IsEditing = true;

            // Position the textbox and its child button.
            Padding padding = Padding;
            RenamingTextBox.Font = GetDrawingInfo().Font;

            // Always 0; it makes the width below end at the right padding.
            int imageTextSpace = 0;
            int imageWidth = ImageInternal != null ? ImageInternal.Width + Settings.ImageTextSpace : 0;

            // Worked example: Bounds.X 0, padding 2, 16px image plus ImageTextSpace 3, gives left
            // = 0 + 2 + 19 + 3 = 24.
            int left = Bounds.X + padding.Left + imageWidth + 3; // 3 pixels right, slightly aligns with the non-editing text
            // Width is taken from Bounds.Width, not Bounds.Right, so it assumes the row starts
            // near x = 0.
            int width = Bounds.Width - left - padding.Right - imageTextSpace;

            // Since the canvas is so small, it's ok to do this to make the code very clean.
            if (ToolboxInternal.RightToLeft == RightToLeft.Yes)
            {
                // Mirrors the textbox so it ends just left of the image, which is drawn against
                // the right edge in right-to-left layout.
                left = Bounds.Right - imageWidth - width - padding.Right - 4;
            }

            // Start editing:
            RenamingTextBox.LostFocus += new System.EventHandler(RenamingTextBox_LostFocus);
            RenamingTextBox.TextChanged += new EventHandler(RenamingTextBox_TextChanged);
            // Assigned after TextChanged is attached, so validation runs on the starting name and
            // the menu texts are filled.
            RenamingTextBox.Text = Name;
            RenamingTextBox.Bounds = new Rectangle(
                left,
                Bounds.Y + padding.Top + TextFontOffset,
                width,
                Bounds.Height - padding.Vertical);
            RenamingTextBox.SelectAll();

            // Validation icon
            int size = Bounds.Height - 2;
            int indicatorLeft = (int)ToolboxInternal.RightToLeft == (int)RightToLeft.No ?
                Bounds.Right - size - 1 :
                Bounds.Left + 1;
            RenamingValidationIndicator.Bounds = new Rectangle(indicatorLeft, Bounds.Y + 1, size, size);
            RenamingValidationIndicator.Anchor =
                (AnchorStyles)((int)ToolboxInternal.RightToLeft == (int)RightToLeft.No ?
                    AnchorStyles.Top | AnchorStyles.Right :
                    AnchorStyles.Top | AnchorStyles.Left);
            RenamingValidationIndicator.Click += new System.EventHandler(RenamingValidationIndicator_Click);
            RenamingValidationIndicator.LostFocus += new System.EventHandler(RenamingValidationIndicator_LostFocus);
            // Hidden until the text fails validation; TextChanged then shows it and narrows the
            // textbox.
            RenamingValidationIndicator.Visible = false;

            // Lets the static Cancel handler find which member is being edited.
            RenamingValidationMenu.Tag = this;

            // Rows move when the toolbox scrolls, so the child controls must be moved with them;
            // see ScrollBar_ValueChanged.
            ToolboxInternal.ScrollBar.ValueChanged += new System.EventHandler(ScrollBar_ValueChanged);

            ToolboxInternal.Controls.Add(RenamingTextBox);
            ToolboxInternal.Controls.Add(RenamingValidationIndicator);
            // Focus is set after the textbox is attached to the toolbox, since a control cannot
            // take focus before it is parented.
            RenamingTextBox.BringToFront();
            RenamingTextBox.Focus();
            RenamingValidationIndicator.BringToFront();
        }

        /// <summary>
        /// When the menu closes by clicking away or pressing Escape, focus goes back to the textbox
        /// so editing continues. Item clicks and Close calls handle focus themselves.
        /// </summary>
        private static void RenamingValidationMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled &&
                e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {
                RenamingTextBox.Focus();
            }
        }

        private static void RenamingValidationMenu_ErrorItemClicked(object sender, EventArgs e)
        {
            RenamingTextBox.Focus();
        }

        /// <summary>
        /// Static because the menu is shared; Tag names the member being edited and is null outside
        /// an edit.
        /// </summary>
        private static void RenamingValidationMenu_CancelItemClicked(object sender, EventArgs e)
        {
            if (RenamingValidationMenu.Tag is ToolboxMember)
            {
                ((ToolboxMember)RenamingValidationMenu.Tag).EndEdit(true);
            }
        }

        /// <summary>
        /// Focus moving between the textbox and its indicator keeps the edit open; focus leaving
        /// both commits it.
        /// </summary>
        private void RenamingTextBox_LostFocus(object sender, EventArgs e)
        {
            if (!endingEdit && !RenamingValidationIndicator.Focused)
            {
                EndEdit(false);
            }
        }

        private void RenamingValidationIndicator_LostFocus(object sender, EventArgs e)
        {
            if (!endingEdit && !RenamingTextBox.Focused)
            {
                EndEdit(false);
            }
        }

        /// <summary>
        /// Runs on every keystroke so the indicator and the error text stay current.
        /// </summary>
        private void RenamingTextBox_TextChanged(object sender, System.EventArgs e)
        {
            string validationError;
            bool valid = ValidateName(RenamingTextBox.Text, out validationError);

            RenamingValidationMenu.Items[0].Text = validationError;
            RenamingValidationMenu.Items[1].Text = this is IToolboxItem ?
                Obnevio.Resource.Validation_ToolboxItem_Cancel :
                Obnevio.Resource.Validation_ToolboxCategory_Cancel;

            if (valid)
            {
                if (RenamingValidationIndicator.Visible)
                {
                    RenamingValidationIndicator.Visible = false;
                    if (ToolboxInternal.RightToLeft == RightToLeft.Yes)
                    {
                        // The indicator and its 6px gap are taken from or given back to the
                        // textbox on the indicator's side. In right-to-left layout that is the
                        // left edge, so Left shifts as well as Width.
                        RenamingTextBox.Left = RenamingTextBox.Left - (RenamingValidationIndicator.Width + 6);
                    }
                    RenamingTextBox.Width += RenamingValidationIndicator.Width + 6;
                    ToolboxInternal.Invalidate(Bounds);
                }
            }
            else
            {
                if (!RenamingValidationIndicator.Visible)
                {
                    // Guarded by the indicator's current visibility so space is taken or returned
                    // once per state change, not on every keystroke.
                    RenamingTextBox.Width -= (RenamingValidationIndicator.Width + 6);
                    if (ToolboxInternal.RightToLeft == RightToLeft.Yes)
                    {
                        RenamingTextBox.Left = RenamingTextBox.Left + (RenamingValidationIndicator.Width + 6);
                    }
                    RenamingValidationIndicator.Visible = true;
                }
            }
        }

        private void RenamingValidationIndicator_Click(object sender, EventArgs e)
        {
            // In right-to-left layout the menu opens from the indicator's right edge so it lines
            // up with the indicator.
            RenamingValidationMenu.Show(
                RenamingValidationIndicator,
                ToolboxInternal.RightToLeft == RightToLeft.Yes ? RenamingValidationIndicator.Width : 0,
                RenamingValidationIndicator.Height);
        }

        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (IsEditing)
            {
                // Same vertical placement as in BeginEdit, using Bounds updated for the new scroll
                // offset.
                RenamingTextBox.Top = Bounds.Y + Padding.Top + TextFontOffset;
                RenamingValidationIndicator.Top = Bounds.Y + 1;
            }
        }

        /// <summary>
        /// Ends an in-place edit, and possibly applies the text box value from the edit to the
        /// item's "Name" property. This also changes the current state of the item from being
        /// "editing" to "non-editing" so that custom editing logic can be performed to any
        /// properties and data within the item.
        /// </summary>
        /// <param name="cancel">True if the edit operation should be cancelled, forcing 'Name' to remain
        /// the same. False will apply the text box value to the 'Name' property.</param>
        public void EndEdit(bool cancel)
        {
            // Makes repeat calls harmless; removing the controls below moves focus and can fire
            // LostFocus again.
            if (!IsEditing)
            {
                return;
            }
            endingEdit = true;
            if (!cancel)
            {
                string newName = RenamingTextBox.Text;

                string validationError;
                // An invalid name on commit is discarded silently and the old name stays.
                if (ValidateName(newName, out validationError))
                {
                    Name = newName;

                    // Command tracking.
                    CommandTracker.RecordCommand("ToolboxItem.Renamed", "UIElement", null);
                }
            }

            ToolboxInternal.ScrollBar.ValueChanged -= new System.EventHandler(ScrollBar_ValueChanged);
            ToolboxInternal.Controls.Remove(RenamingTextBox);
            ToolboxInternal.Controls.Remove(RenamingValidationIndicator);
            // Focus goes to the toolbox after the controls are removed, so the LostFocus events
            // that fire here meet endingEdit still true.
            ToolboxInternal.Focus();

            // Remove event handlers:
            RenamingValidationIndicator.Click -= new System.EventHandler(RenamingValidationIndicator_Click);
            RenamingValidationIndicator.LostFocus -= new System.EventHandler(RenamingValidationIndicator_LostFocus);
            RenamingValidationIndicator.Visible = false;
            RenamingValidationMenu.Tag = null;
            RenamingValidationMenu.Close();

            RenamingTextBox.LostFocus -= new System.EventHandler(RenamingTextBox_LostFocus);
            RenamingTextBox.TextChanged -= new EventHandler(RenamingTextBox_TextChanged);
            // Cleared so the next edit starts empty and the shared textbox keeps no font of this
            // member.
            RenamingTextBox.Text = null;
            RenamingTextBox.Font = null;

            // Cleared only after all teardown, so IsEditing stays true until the very end and
            // repeat calls return early until then.
            IsEditing = false;
            endingEdit = false;
            // The new name can change row sizes, so layout is marked dirty to recompute them.
            ToolboxInternal.MarkLayoutDirty();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the class of any resources used.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the toolbox reference is released; the shared static editing controls and
            // cached brushes stay alive.
            toolbox = null;
        }

        #endregion

        #region Abstract Convenience Properties and Methods

        /// <summary>
        /// Gets the bounds of the member including any margin property set within the selected or default
        /// settings instance (IToolboxMemberSettings).
        /// </summary>
        protected internal abstract System.Drawing.Rectangle BoundsWithMargin { get; }

        /// <summary>
        /// Gets the number of items within the context of where this instance resides in the "family tree
        /// of elements" of the toolbox. For a "leaf" item inside of a category, this is the parent item's
        /// visible children (ie how many siblings, including "this" instance, exist under the parent).
        /// </summary>
        protected abstract int SiblingCount { get; }

        /// <summary>
        /// Gets the appropriate IToolboxMemberSettings within the toolbox based upon the "type" of member
        /// this instance actually is (ie category, data item, seperator, etc..). This does not have any
        /// context for hot/selected, and simply return the settings instance any instance of the same type
        /// as this instance.
        /// </summary>
        protected abstract IToolboxMemberSettings Settings { get; }

        /// <summary>
        /// Gets the image used to draw the item, if any.
        /// </summary>
        protected abstract System.Drawing.Image ImageInternal { get; }

        /// <summary>
        /// Deletes the member.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Moves the member up one position, if possible.
        /// </summary>
        public abstract void MoveUp();

        /// <summary>
        /// Moves the member down one position, if possible.
        /// </summary>
        public abstract void MoveDown();

        /// <summary>
        /// Handles validating a member's name during runtime, when in-place editing the name.
        /// </summary>
        /// <param name="newName">The proposed name of the member.</param>
        /// <param name="validationError">A message indicating why the name change did not pass validation.</param>
        /// <returns>True if the proposed name change is valid; otherwise false.</returns>
        public abstract bool ValidateName(string newName, out string validationError);

        #endregion

        /// <summary>
        /// Gets the Toolbox that the present instance belongs to for internal-use only.
        /// </summary>
        protected Toolbox ToolboxInternal
        {
            get
            {
                return toolbox;
            }
        }

        /// <summary>
        /// Gets the image offset (if any) for text vertical align center coorection.
        /// </summary>
        protected int ImageFontOffset
        {
            get
            {
                IToolboxDrawingInfo drawingInfo = GetDrawingInfo();
                // Centres a short image against taller text, e.g. font 20 and image 16 gives an
                // offset of 2.
                if (ImageInternal != null && drawingInfo.Font.Height > ImageInternal.Height)
                {
                    return (drawingInfo.Font.Height - ImageInternal.Height) / 2;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the text offset (if any) for image vertical align center coorection.
        /// </summary>
        protected int TextFontOffset
        {
            get
            {
                IToolboxDrawingInfo drawingInfo = GetDrawingInfo();
                // The reverse of ImageFontOffset: image 16 and font 12 shifts the text down 2.
                if (ImageInternal != null && drawingInfo.Font.Height < ImageInternal.Height)
                {
                    return (ImageInternal.Height - drawingInfo.Font.Height) / 2;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the drawing padding for this instance.
        /// </summary>
        protected virtual Padding Padding
        {
            get
            {
                return Settings.Padding;
            }
        }

        /// <summary>
        /// The clipboard holds only an item ID, so an item deleted after cut or copy no longer
        /// counts as pasteable.
        /// </summary>
        protected virtual bool ClipboardHasValidData()
        {
            return !string.IsNullOrEmpty(ToolboxInternal.ClipboardItemID)
                && Toolbox.FindItem(ToolboxInternal.ClipboardItemID) != null;
        }

        /// <summary>
        /// Keyed by color and kept for the life of the process, shared by all members.
        /// </summary>
        private static Dictionary<Color, SolidBrush> cachedBrushes = new Dictionary<Color, SolidBrush>();
        private static Dictionary<Color, Pen> cachedPens = new Dictionary<Color, Pen>();

        /// <summary>
        /// Gets the appropriate font that should be used for display (aware of underline settings).
        /// </summary>
        protected System.Drawing.Font GetFont(IToolboxDrawingInfo drawingInfo)
        {
            if (Toolbox.Settings.ShowItemsAsLinks)
            {
                // AlwaysUnderline uses the hot font and NeverUnderline the normal font, whatever
                // state is passed in. Other link behaviors keep the state's font.
                if (Toolbox.Settings.LinkBehavior == LinkBehavior.AlwaysUnderline)
                {
                    return this.Settings.HotDrawingInfo.Font;
                }
                else if (Toolbox.Settings.LinkBehavior == LinkBehavior.NeverUnderline)
                {
                    return this.Settings.DrawingInfo.Font;
                }
            }
            return drawingInfo.Font;
        }

        /// <summary>
        /// Gets the drawing info depending on whether the item is "hot" or "selected".
        /// </summary>
        /// <returns></returns>
        protected IToolboxDrawingInfo GetDrawingInfo()
        {
            IToolboxMemberSettings settings = Settings;

            if (settings != null)
            {
                // Selected wins over hot; when both apply the combined info is used.
                if (IsSelected)
                {
                    if (IsHot)
                    {
                        return settings.SelectedAndHotDrawingInfo;
                    }
                    else
                    {
                        return settings.SelectedDrawingInfo;
                    }
                }
                else if (IsHot)
                {
                    return settings.HotDrawingInfo;
                }
                else
                {
                    return settings.DrawingInfo;
                }
            }
            // Null when there are no settings; drawing methods return early on a null info, but
            // BeginEdit and the font offsets read Font without a check.
            return null;
        }

        /// <summary>
        /// Renders the background into the Graphics object.
        /// </summary>
        /// <param name="g">Graphics to render the backround into.</param>
        /// <param name="drawingInfo">Drawing information determining how to draw the background.</param>
        protected virtual void DrawBackground(Graphics g, IToolboxDrawingInfo drawingInfo)
        {
            if (!Visible)
            {
                return;
            }
            if (Bounds.Height == 0 || Bounds.Width == 0 || drawingInfo == null)
            {
                return;
            }

            if (IsEditing)
            {
                // The area belongs to the renaming textbox while editing.
                g.FillRectangle(SystemBrushes.Window, Bounds);
            }
            else
            {
                if (drawingInfo.UseGradient)
                {
                    // The gradient rectangle starts one pixel above Bounds and is one pixel
                    // taller, so the gradient is spread over slightly more than the filled area.
                    using (LinearGradientBrush brush = new LinearGradientBrush(
                        new Rectangle(Bounds.X, Bounds.Y - 1, Bounds.Width, Bounds.Height + 1),
                        drawingInfo.BackgroundColor,
                        drawingInfo.GradientColor,
                        drawingInfo.GradientMode))
                    {
                        g.FillRectangle(brush, Bounds);
                    }
                }
                else
                {
                    // The brush is not disposed here because it is shared through the cache.
                    if (!cachedBrushes.ContainsKey(drawingInfo.BackgroundColor))
                    {
                        cachedBrushes.Add(drawingInfo.BackgroundColor, new SolidBrush(drawingInfo.BackgroundColor));
                    }
                    g.FillRectangle(cachedBrushes[drawingInfo.BackgroundColor], Bounds);
                }
            }
        }

        /// <summary>
        /// Renders the border into the Graphics object.
        /// </summary>
        /// <param name="g">Graphics to render the border into.</param>
        /// <param name="drawingInfo">Drawing information determining how to draw the border.</param>
        protected virtual void DrawBorder(Graphics g, IToolboxDrawingInfo drawingInfo)
        {
            if (!Visible)
            {
                return;
            }

            // draw the border, if enabled
            if (drawingInfo != null && drawingInfo.DrawBorder)
            {
                if (!cachedPens.ContainsKey(drawingInfo.BorderColor))
                {
                    cachedPens.Add(drawingInfo.BorderColor, new Pen(drawingInfo.BorderColor));
                }
                g.DrawRectangle(
                    cachedPens[drawingInfo.BorderColor],
                    Bounds.X,
                    Bounds.Y,
                    // Decrement Width and Height so the border stays inside the bounds.
                    Bounds.Width - 1,
                    Bounds.Height - 1);
            }
        }

        /// <summary>
        /// Renders the text and image into the Graphics object.
        /// </summary>
        /// <param name="g">Graphics to render the text and image into.</param>
        /// <param name="drawingInfo">Drawing information determining how to draw the text and image.</param>
        protected virtual void DrawTextAndImage(Graphics g, IToolboxDrawingInfo drawingInfo)
        {
            if (!Visible)
            {
                return;
            }

            if (drawingInfo == null)
            {
                return;
            }

            Padding padding = Padding;
            Rectangle textBounds = new Rectangle(
                Bounds.X + padding.Left,
                Bounds.Y + padding.Top,
                Bounds.Width - padding.Horizontal,
                Bounds.Height - padding.Vertical);

            // Only an item that has been cut and not yet pasted is drawn greyed; copied items draw
            // normally.
            bool isDisabled = this is IToolboxItem ?
                ((IToolboxItem)this).ID == ToolboxInternal.ClipboardItemID && ToolboxInternal.WasCut :
                false;

            // draw the image, if any
            Image image = ImageInternal;

            if (image != null)
            {
                int imageLeft;
                int textLeft;
                if (ToolboxInternal.RightToLeft == RightToLeft.Yes)
                {
                    // Relative to Bounds.X, which is added below: the image sits against the right
                    // padding and the text starts at the left padding.
                    imageLeft = Bounds.Width - padding.Right - image.Width;
                    textLeft = padding.Left;
                }
                else
                {
                    imageLeft = padding.Left;
                    textLeft = padding.Left + image.Width + Settings.ImageTextSpace;
                }

                Rectangle imageBounds = new Rectangle(Bounds.X + imageLeft, Bounds.Y + padding.Top + ImageFontOffset,
                    image.Width, image.Height);

                // The text box is as tall as the font, not the row, and the image offset is
                // matched by TextFontOffset.
                textBounds = new Rectangle(Bounds.X + textLeft, Bounds.Y + padding.Top + TextFontOffset,
                    Bounds.Width - padding.Horizontal - Settings.ImageTextSpace - image.Width, drawingInfo.Font.Height);

                if (isDisabled)
                {
                    ControlPaint.DrawImageDisabled(g, image, imageBounds.X, imageBounds.Y, drawingInfo.BackgroundColor);
                }
                else
                {
                    g.DrawImage(image, imageBounds);
                }
            }

            if (!IsEditing)
            {
                // draw the text
                Color textColor = isDisabled ? SystemColors.GrayText : drawingInfo.TextColor;

                TextRenderer.DrawText(
                    g,
                    Name,
                    GetFont(drawingInfo),
                    textBounds,
                    textColor,
                    drawingInfo.TextFormatFlags);

                // draw the focus rectangle, if enabled
                Size textExtent = TextRenderer.MeasureText(g, Name, GetFont(drawingInfo), textBounds.Size, drawingInfo.TextFormatFlags);
                if (drawingInfo.DrawFocusRectangle && ToolboxInternal.ContainsFocus)
                {
                    Bounds focusBounds = new Bounds(
                        textBounds.X,
                        textBounds.Y - 1,
                        textExtent.Width,
                        textExtent.Height + 2);

                    if (ToolboxInternal.RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left layout the text ends at the right edge of its box, so
                        // the focus rectangle is aligned to that edge.
                        focusBounds.X = textBounds.Right - textExtent.Width;
                    }
                    DrawingUtil.DrawFocusRectangle(g, focusBounds.Rectangle, Color.Black, true);
                }
            }
        }

        /// <summary>
        /// Handles any additional logic when the member's name changes.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        protected virtual void OnNameChanged(string oldName, string newName)
        {
        }

        /// <summary>
        /// Handles any additional logic when the member's visibility changes.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
        }

        /// <summary>
        /// Handles any additional logic when the member's bounds change.
        /// </summary>
        /// <param name="oldBounds"></param>
        /// <param name="newBounds"></param>
        protected virtual void OnBoundsChanged(Rectangle oldBounds, Rectangle newBounds)
        {
        }
    }
}
