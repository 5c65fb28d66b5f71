/*
 * LfNumericUpDown is a NumericUpDown with its own edit context menu; it implements
 * ISupportEditMenu by forwarding each edit action to the inner TextBox. While UseCustomContextMenu
 * is on, a dummy ContextMenuStrip is assigned whose Opening is always cancelled, so no
 * ContextMenuStrip menu opens from there. The real menu is instead shown from OnMouseUp on a right
 * click, or from the Apps key, through OnShowCustomContextMenu. That menu is built on first use,
 * and its items are identified only by their resource text. On Opening, each item is enabled from
 * the matching Can method, and ItemClicked runs the matching action. The inner TextBox and the
 * button control are found by scanning Controls and then cached, and key handling adds Ctrl+A,
 * Ctrl+Z and Ctrl+Y and blocks arrow keys while the buttons are disabled.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.Properties;

namespace Obnevio.UI
{
    [NotLocalizable()]
    public class LfNumericUpDown : NumericUpDown, ISupportEditMenu
    {
        /// <summary>
        /// Starts false so that the constructor's assignment of true counts as a change and runs
        /// the setter's branch.
        /// </summary>
        private bool useCustomContextMenu;
        private ContextMenuStrip customContextMenu;
        /// <summary>
        /// Created on first use by DummyContextMenu and disposed in Dispose.
        /// </summary>
        private ContextMenuStrip dummyContextMenu;

        /// <summary>
        /// Both children are found on first access by scanning Controls and then reused.
        /// </summary>
        private TextBox upDownEdit;
        private Control upDownButtons;

        #region "construction"

        public LfNumericUpDown()
        {
            // Runs the setter with the field still false, so the dummy menu is installed from
            // construction. This makes the effective default true, matching the attribute.
            this.UseCustomContextMenu = true;
        }

        #endregion

        #region "properties"

        [DefaultValue(true)]
        public bool UseCustomContextMenu
        {
            get { return useCustomContextMenu; }
            set
            {
                if (useCustomContextMenu != value)
                {
                    useCustomContextMenu = value;
                    if (useCustomContextMenu)
                    {
                        // add a dummy context menu to prevent the parent from handling the context menu popping event
                        this.ContextMenuStrip = this.DummyContextMenu;
                    }
                    else
                    {
                        // remove from dummy context menu
                        this.ContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        /// The getter builds the default menu on first read: Undo, Cut, Copy, Paste, Delete and
        /// Select All, with separators, and the handlers attached. The setter moves both handlers
        /// from the old menu to the new one, so only the current menu drives this control.
        /// Assigning null makes the next read build a fresh default menu.
        /// </summary>
        [DefaultValue(null)]
        public ContextMenuStrip CustomContextMenu
        {
            get
            {
                if (customContextMenu == null)
                {
                    customContextMenu = new RtlContextMenu();
                    customContextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
                    customContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

                    // allow override of images for all context menu items to help prevent clipping
                    if (!this.UseIconsOnCustomContextMenu)
                    {
                        // Item texts here must equal the resource strings compared in
                        // OnCustomContextMenuOpening and OnCustomContextMenuItemClicked, or those
                        // items are neither enabled nor handled.
                        customContextMenu.Items.Add(Resources.Undo);
                        customContextMenu.Items.Add(new ToolStripSeparator());
                        customContextMenu.Items.Add(Resources.Cut);
                        customContextMenu.Items.Add(Resources.Copy);
                        customContextMenu.Items.Add(Resources.Paste);
                        customContextMenu.Items.Add(Resources.Delete);
                    }
                    else
                    {
                        // Each icon is loaded at 16x16 and converted to a bitmap that the item
                        // keeps; the Icon itself is disposed right after.
                        using (Icon icon = new Icon(Resources.UndoIcon, new Size(16, 16)))
                        {
                            customContextMenu.Items.Add(Resources.Undo, icon.ToBitmap());
                        }
                        customContextMenu.Items.Add(new ToolStripSeparator());

                        using (Icon icon = new Icon(Resources.CutIcon, new Size(16, 16)))
                        {
                            customContextMenu.Items.Add(Resources.Cut, icon.ToBitmap());
                        }

                        using (Icon icon = new Icon(Resources.CopyIcon, new Size(16, 16)))
                        {
                            customContextMenu.Items.Add(Resources.Copy, icon.ToBitmap());
                        }

                        using (Icon icon = new Icon(Resources.PasteIcon, new Size(16, 16)))
                        {
                            customContextMenu.Items.Add(Resources.Paste, icon.ToBitmap());
                        }

                        using (Icon icon = new Icon(Resources.DeleteIcon, new Size(16, 16)))
                        {
                            customContextMenu.Items.Add(Resources.Delete, icon.ToBitmap());
                        }
                    }

                    // Both branches end with a separator and Select All.
                    customContextMenu.Items.Add(new ToolStripSeparator());
                    customContextMenu.Items.Add(Resources.SelectAll);

                    // The image margin is shown only when icons are used, so text-only menus have
                    // no empty left column.
                    customContextMenu.ShowImageMargin = this.UseIconsOnCustomContextMenu;
                }

                return customContextMenu;
            }
            set
            {
                // Reassigning the same menu does nothing, which keeps its handlers from being
                // attached twice.
                if (customContextMenu != value)
                {
                    if (customContextMenu != null)
                    {
                        customContextMenu.Opening -= new CancelEventHandler(ContextMenuStrip_Opening);
                        customContextMenu.ItemClicked -= new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);
                    }

                    customContextMenu = value;

                    if (customContextMenu != null)
                    {
                        customContextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
                        customContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);
                    }
                }
            }
        }

        /// <summary>
        /// Clamps the value into the range before assigning, because NumericUpDown.Value throws for
        /// out-of-range values. Example: with Minimum 0 and Maximum 100, 150 becomes 100 and -5
        /// becomes 0.
        /// </summary>
        public void SetValue(decimal value)
        {
            if (value < this.Minimum)
            {
                this.Value = this.Minimum;
            }
            else if (value > this.Maximum)
            {
                this.Value = this.Maximum;
            }
            else
            {
                this.Value = value;
            }
        }

        /// <summary>
        /// This and the next two properties forward straight to the inner TextBox and are hidden
        /// from the designer and from serialization.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get { return this.UpDownEdit.SelectedText; }
            set { this.UpDownEdit.SelectedText = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get { return this.UpDownEdit.SelectionStart; }
            set { this.UpDownEdit.SelectionStart = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get { return this.UpDownEdit.SelectionLength; }
            set { this.UpDownEdit.SelectionLength = value; }
        }

        /// <summary>
        /// Returns the first TextBox among the child controls. While none is found, it returns null
        /// and scans again on the next call.
        /// </summary>
        public TextBox UpDownEdit
        {
            get
            {
                if (upDownEdit == null)
                {
                    foreach (Control control in this.Controls)
                    {
                        if (control is TextBox)
                        {
                            upDownEdit = (TextBox)control;
                            break;
                        }
                    }
                }
                return upDownEdit;
            }
        }

        /// <summary>
        /// Returns the first child that is not a TextBox and caches it; ProcessCmdKey reads its
        /// Enabled state.
        /// </summary>
        public Control UpDownButtons
        {
            get
            {
                if (upDownButtons == null)
                {
                    foreach (Control control in this.Controls)
                    {
                        if (!(control is TextBox))
                        {
                            upDownButtons = control;
                            break;
                        }
                    }
                }
                return upDownButtons;
            }
        }

        #endregion

        #region "internal properties"

        // use descendant's discretion
        protected virtual bool UseIconsOnCustomContextMenu
        {
            get { return false; }
        }

        /// <summary>
        /// While UseCustomContextMenu is on, this is the menu assigned to ContextMenuStrip; its
        /// Opening handler always cancels, so it never appears.
        /// </summary>
        [Browsable(false)]
        private ContextMenuStrip DummyContextMenu
        {
            get
            {
                if (dummyContextMenu == null)
                {
                    dummyContextMenu = new ContextMenuStrip();
                    dummyContextMenu.Opening += new CancelEventHandler(DummyContextMenu_Opening);
                }
                return dummyContextMenu;
            }
        }

        #endregion

        #region "interface - edit menu"

        public bool CanUndo()
        {
            return this.UpDownEdit != null ? this.UpDownEdit.CanUndo : false;
        }

        public bool CanRedo()
        {
            return false;
        }

        /// <summary>
        /// False when the control is read-only, when there is no inner TextBox, or when the
        /// selection is empty.
        /// </summary>
        public bool CanCut()
        {
            return this.ReadOnly ? false : this.UpDownEdit != null ? !string.IsNullOrEmpty(this.UpDownEdit.SelectedText) : false;
        }

        public bool CanCopy()
        {
            return this.UpDownEdit != null ? !string.IsNullOrEmpty(this.UpDownEdit.SelectedText) : false;
        }

        /// <summary>
        /// Only checks that the clipboard holds text, not that the text is numeric.
        /// </summary>
        public bool CanPaste()
        {
            return this.ReadOnly ? false : Clipboard.ContainsText();
        }

        /// <summary>
        /// With no selection, Delete removes the character after the caret, so it is allowed when
        /// the control is not read-only and the caret is before the end. Example: with text "123",
        /// caret 1 gives true and caret 3 gives false. With a selection, it follows CanCut.
        /// </summary>
        public bool CanDelete()
        {
            if (this.UpDownEdit != null && this.UpDownEdit.SelectionLength == 0)
            {
                return this.ReadOnly ? false : this.UpDownEdit.SelectionStart < this.UpDownEdit.Text.Length;
            }
            return this.CanCut();
        }

        /// <summary>
        /// False when the whole text is already selected. Example: "123" with start 0 and length 3
        /// gives false, and start 1 with length 0 gives true.
        /// </summary>
        public bool CanSelectAll()
        {
            return this.UpDownEdit != null ? this.UpDownEdit.SelectionStart != 0 || this.UpDownEdit.SelectionLength != this.UpDownEdit.Text.Length : false;
        }

        public void Undo()
        {
            this.UpDownEdit.Undo();
        }

        /// <summary>
        /// Matches CanRedo, which always returns false.
        /// </summary>
        public void Redo()
        {
            throw ER.NewNotSupportedException();
        }

        public void Cut()
        {
            this.UpDownEdit.Cut();
        }

        public void Copy()
        {
            this.UpDownEdit.Copy();
        }

        public void Paste()
        {
            this.UpDownEdit.Paste();
        }

        /// <summary>
        /// With no selection, exactly one character after the caret is selected first. Example:
        /// "123" with the caret at 1 selects "2", and WM_CLEAR leaves "13".
        /// </summary>
        public void Delete()
        {
            // use wm_clear to ensure undo is disabled after delete
            // must select a character before deleting, otherwise the delete key would be ignored
            if (this.SelectionLength == 0)
            {
                this.SelectionLength = 1;
            }
            WinAPI.SendMessage(this.UpDownEdit.Handle, WinAPI.WM.CLEAR, IntPtr.Zero, IntPtr.Zero);
        }

        public void SelectAll()
        {
            this.UpDownEdit.SelectAll();
        }

        #endregion

        #region "delegate"

        /// <summary>
        /// Lets other code pass a wheel event to this control, which then applies NumericUpDown's
        /// own wheel handling.
        /// </summary>
        public void MouseWheelScroll(MouseEventArgs e)
        {
            this.OnMouseWheel(e);
        }

        #endregion

        #region "virtual methods"

        /// <summary>
        /// Separators are skipped because they are not ToolStripMenuItems. Items whose text matches
        /// no resource string keep their Enabled state, so a subclass adding items can override
        /// this and call the base.
        /// </summary>
        protected virtual void OnCustomContextMenuOpening(ContextMenuStrip menu, CancelEventArgs e)
        {
            foreach (object item in menu.Items)
            {
                if (item is ToolStripMenuItem)
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)item;

                    if (menuItem.Text == Resources.Undo)
                    {
                        menuItem.Enabled = this.CanUndo();
                    }
                    else if (menuItem.Text == Resources.Cut)
                    {
                        menuItem.Enabled = this.CanCut();
                    }
                    else if (menuItem.Text == Resources.Copy)
                    {
                        menuItem.Enabled = this.CanCopy();
                    }
                    else if (menuItem.Text == Resources.Paste)
                    {
                        menuItem.Enabled = this.CanPaste();
                    }
                    else if (menuItem.Text == Resources.Delete)
                    {
                        menuItem.Enabled = this.CanDelete();
                    }
                    else if (menuItem.Text == Resources.SelectAll)
                    {
                        menuItem.Enabled = this.CanSelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches by the clicked item's text; a click on an item that matches no resource
        /// string does nothing here.
        /// </summary>
        protected virtual void OnCustomContextMenuItemClicked(ContextMenuStrip menu, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text == Resources.Undo)
            {
                this.Undo();
            }
            else if (e.ClickedItem.Text == Resources.Cut)
            {
                this.Cut();
            }
            else if (e.ClickedItem.Text == Resources.Copy)
            {
                this.Copy();
            }
            else if (e.ClickedItem.Text == Resources.Paste)
            {
                this.Paste();
            }
            else if (e.ClickedItem.Text == Resources.Delete)
            {
                this.Delete();
            }
            else if (e.ClickedItem.Text == Resources.SelectAll)
            {
                this.SelectAll();
            }
        }

        /// <summary>
        /// The location is relative to this control, as passed from OnMouseUp or ProcessDialogKey.
        /// </summary>
        protected virtual void OnShowCustomContextMenu(Point location)
        {
            this.CustomContextMenu.Show(this, location);
        }

        #endregion

        #region "events"

        /// <summary>
        /// The base runs first, so MouseUp subscribers see the event before the menu opens.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // show the context menu
            if (e.Button == MouseButtons.Right && this.UseCustomContextMenu)
            {
                // ensure focus
                this.Focus();

                // Focus comes first, so the edit actions and Can checks act on this control's text
                // box.
                this.OnShowCustomContextMenu(e.Location);
            }
        }

        /// <summary>
        /// Returning true marks the key as handled, so the base never sees it. Ctrl+Z and Ctrl+Y
        /// both call Undo.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // shortcut for select all
            if (keyData == (Keys.A | Keys.Control))
            {
                this.SelectAll();
                return true;
            }

            // shortcut for undo & redo
            if (keyData == (Keys.Z | Keys.Control) || keyData == (Keys.Y | Keys.Control))
            {
                this.Undo();
                return true;
            }

            // While the button control is disabled, Up and Down are swallowed, so the keyboard
            // can't step the value either.
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                if (!this.UpDownButtons.Enabled)
                {
                    return true;
                }
            }

            // perform the default behaviour
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The Apps key opens the menu at the control's center, for example (60, 10) for a 120x20
        /// control. The key is still passed to the base, and its result is returned.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // show our context menu
            if (keyData == Keys.Apps && this.UseCustomContextMenu)
            {
                this.OnShowCustomContextMenu(new Point(this.Width / 2, this.Height / 2));
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The menus this control holds are disposed only when disposing is true; this includes a
        /// menu assigned through the CustomContextMenu setter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base
            base.Dispose(disposing);

            if (disposing)
            {
                if (this.customContextMenu != null)
                {
                    this.customContextMenu.Dispose();
                }

                if (this.dummyContextMenu != null)
                {
                    this.dummyContextMenu.Dispose();
                }
            }
        }

        #endregion

        #region "private delegates"

        /// <summary>
        /// Both relays cast the sender, so the virtual handlers receive the menu that raised the
        /// event.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            this.OnCustomContextMenuOpening(sender as ContextMenuStrip, e);
        }

        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.OnCustomContextMenuItemClicked(sender as ContextMenuStrip, e);
        }

        /// <summary>
        /// Cancelling keeps this empty menu from opening.
        /// </summary>
        private void DummyContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // prevent displaying the parent's cms
            e.Cancel = true;
        }

        #endregion
    }
}
