/*
 * A combo box that exposes cut, copy, paste, delete and select all both through ISupportEditMenu
 * and through an optional context menu built here, and that inserts tokens into its edit text.
 * Every edit command is sent as a window message to the control's own handle, so the native edit
 * part does the work and uses the system clipboard. Selection start and length are saved after
 * each key-up and mouse-up, and InsertToken replaces that saved range rather than the live
 * selection, so later selection changes do not move where a token lands. While the suggestion list
 * is dropped down, a text change closes it and keeps the typed text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.Metadata.Error;

namespace Obnevio.Metadata.UI
{
    public class LfComboBox : ComboBox, IInsertToken, ISupportEditMenu
    {
        bool useRtlContextMenu;
        /// <summary>
        /// Selection captured on the last key-up or mouse-up; InsertToken writes into this range
        /// and then refreshes it.
        /// </summary>
        int internalSelectedStart;
        int internalSelectedLength;

        public LfComboBox()
            : base()
        {
        }

        public bool UseRtlContextMenu
        {
            get { return useRtlContextMenu; }
            set
            {
                if (this.useRtlContextMenu != value)
                {
                    this.useRtlContextMenu = value;
                    if (this.useRtlContextMenu)
                    {
                        // A menu is built only when none is assigned; an already assigned menu is
                        // kept as it is and gets no handlers from here.
                        if (ContextMenuStrip == null)
                        {
                            ContextMenuStrip = new RtlContextMenu();
                            ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
                            ContextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);

                            // Items are created from resource strings alone, and the Opening and
                            // ItemClicked handlers recognize them only by comparing item text with
                            // the same resources.
                            ContextMenuStrip.Items.Add(Metadata.Properties.Resources.Cut);
                            ContextMenuStrip.Items.Add(Metadata.Properties.Resources.Copy);
                            ContextMenuStrip.Items.Add(Metadata.Properties.Resources.Paste);
                            ContextMenuStrip.Items.Add(Metadata.Properties.Resources.Delete);
                            // The separator is not a ToolStripMenuItem, so the Opening handler
                            // skips it.
                            ContextMenuStrip.Items.Add(new ToolStripSeparator());
                            ContextMenuStrip.Items.Add(Metadata.Properties.Resources.SelectAll);
                        }
                    }
                    else
                    {
                        if (ContextMenuStrip != null)
                        {
                            // Items are cleared and both handlers detached before the reference is
                            // dropped.
                            ContextMenuStrip.Items.Clear();
                            ContextMenuStrip.Opening -= new CancelEventHandler(ContextMenuStrip_Opening);
                            ContextMenuStrip.ItemClicked -= new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);
                            ContextMenuStrip = null;
                        }
                    }
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            this.internalSelectedStart = this.SelectionStart;
            this.internalSelectedLength = this.SelectionLength;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.internalSelectedStart = this.SelectionStart;
            this.internalSelectedLength = this.SelectionLength;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if ((DropDownStyle == ComboBoxStyle.DropDown)
                && DroppedDown)
            {
                if ((AutoCompleteMode == AutoCompleteMode.Suggest)
                   || (AutoCompleteMode == AutoCompleteMode.SuggestAppend))
                {
                    // The typed value is saved before the list is closed and written back
                    // afterwards, so closing the list cannot replace what the user typed; the
                    // caret then goes after its last character.
                    string text = Text;
                    DroppedDown = false;
                    Text = text;
                    Select(Text.Length, 0);
                }
            }
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem tsitem in ContextMenuStrip.Items)
            {
                if (tsitem is ToolStripMenuItem)
                {
                    if (tsitem.Text == Metadata.Properties.Resources.Cut)
                        tsitem.Enabled = CanCut();
                    else if (tsitem.Text == Metadata.Properties.Resources.Copy)
                        tsitem.Enabled = CanCopy();
                    else if (tsitem.Text == Metadata.Properties.Resources.Paste)
                        tsitem.Enabled = CanPaste();
                    else if (tsitem.Text == Metadata.Properties.Resources.Delete)
                        tsitem.Enabled = CanDelete();
                    else if (tsitem.Text == Metadata.Properties.Resources.SelectAll)
                        tsitem.Enabled = CanSelectAll();
                }
            }
        }

        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text == Metadata.Properties.Resources.Cut)
                Cut();
            else if (e.ClickedItem.Text == Metadata.Properties.Resources.Copy)
                Copy();
            else if (e.ClickedItem.Text == Metadata.Properties.Resources.Paste)
                Paste();
            else if (e.ClickedItem.Text == Metadata.Properties.Resources.Delete)
                Delete();
            else if (e.ClickedItem.Text == Metadata.Properties.Resources.SelectAll)
                SelectAll();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl + A = Select All;
            if (keyData == (Keys.A | Keys.Control))
            {
                this.SelectAll();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        #region ISupportEditMenu Members

        /// <summary>
        /// Undo and redo always report false here and the matching methods throw, so callers must
        /// check these first.
        /// </summary>
        public bool CanUndo()
        {
            //LfComboBox doesn't support Undo
            return false;
        }

        public bool CanRedo()
        {
            //LfComboBox doesn't support Redo
            return false;
        }

        public bool CanCut()
        {
            return !string.IsNullOrEmpty(this.SelectedText);
        }

        public bool CanCopy()
        {
            return !string.IsNullOrEmpty(this.SelectedText);
        }

        public bool CanPaste()
        {
            return Clipboard.ContainsText();
        }

        public bool CanDelete()
        {
            // With no selection, delete removes the character after the caret, which needs the
            // caret before the end: for "abc" with the caret at 3 this returns false.
            if (this.SelectionLength == 0)
                return this.SelectionStart < this.Text.Length;
            else
                return CanCut();
        }

        public bool CanSelectAll()
        {
            // Offered unless the whole text is already selected; for empty text, start 0 and
            // length 0 match Text.Length, so it is disabled.
            return this.SelectionStart != 0 || this.SelectionLength != this.Text.Length;
        }

        public void Undo()
        {
            //LfComboBox doesn't support undo
            throw ER.NewNotSupportedException();
        }

        public void Redo()
        {
            //LfComboBox doesn't support redo
            throw ER.NewNotSupportedException();
        }

        public void Cut()
        {
            WinAPI.SendMessage(Handle, WM.CUT, IntPtr.Zero, IntPtr.Zero);
        }

        public void Copy()
        {
            WinAPI.SendMessage(Handle, WM.COPY, IntPtr.Zero, IntPtr.Zero);
        }

        public void Paste()
        {
            WinAPI.SendMessage(Handle, WM.PASTE, IntPtr.Zero, IntPtr.Zero);
        }

        public void Delete()
        {
            // An empty selection is widened to the next character so that WM.CLEAR, which deletes
            // the selection, acts like the Delete key.
            if (this.SelectionLength == 0)
                this.SelectionLength = 1;
            WinAPI.SendMessage(Handle, WM.CLEAR, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Explicit interface member routing the menu command to the control's own SelectAll.
        /// </summary>
        void ISupportEditMenu.SelectAll()
        {
            this.SelectAll();
        }

        #endregion

        #region IInsertToken Members

        /// <summary>
        /// Always true: this control takes token insertion itself.
        /// </summary>
        public bool HandleTokenInsert
        {
            get { return true; }
        }

        public void InsertToken(string token)
        {
            // The saved range is restored before replacing it, e.g. saved start 2 and length 3 in
            // "abcdefg" with token "X" gives "abXfg"; the selection the control reports afterwards
            // is saved so the next token goes where this one ended.
            this.SelectionStart = this.internalSelectedStart;
            this.SelectionLength = this.internalSelectedLength;
            this.SelectedText = token;
            this.internalSelectedStart = this.SelectionStart;
            this.internalSelectedLength = this.SelectionLength;
        }


        #endregion
    }
}
