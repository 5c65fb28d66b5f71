using System;
using System.Linq;
using System.Windows.Forms;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI;
using static Obnevio.UI.TokenTextBox;

namespace Obnevio.QuickFields.UI.DataGridView
{
    /// <summary>
    /// Defines the control that is used to edit the cell value
    /// </summary>
    public class DataGridViewTextWithTokensMenuEditingControl : ControlWithTokens, IDataGridViewEditingControl
    {
        private System.Windows.Forms.DataGridView host;
        private int rowIndex = -1;
        private bool valueChanged;
        private TokenTextBoxWithoutBorder uxTextbox;

        /// <summary>
        /// Initializes a new instance of the DataGridViewTextWithTokensMenuEditingControl class.
        /// </summary>
        public DataGridViewTextWithTokensMenuEditingControl()
        {
            //Control Settings
            this.Padding = new Padding(3, 0, 0, 0);
            // The cell paints its own 20 pixel button in the same place, so the painted cell and
            // the live editor look alike.
            this.ShowTokenButton = true;
            this.AutoSizeHeight = true;

            // Called when the control's text box width is smaller than the token button width
            // to center these two in the middle rather than uses the preset margins.
            this.UseCustomMarginsOnInputControl = true;

            TokenResolver tokenResolver = new TokenResolver();
            // Line breaks in resolved tokens become spaces, which keeps the single-line rule that
            // CheckText enforces.
            tokenResolver.ConvertStringNewLinesToSpaces = true;

            // Creates the token text box
            uxTextbox = new TokenTextBoxWithoutBorder();
            uxTextbox.Margin = new Padding(3, 4, 0, 0);
            uxTextbox.TokenResolver = tokenResolver;
            uxTextbox.TextChanged += new EventHandler(Textbox_TextChanged);
            uxTextbox.ResolveTokens += new EventHandler<ResolveTokensEventArgs>(Textbox_ResolveTokens);
            uxTextbox.SupportsGoToDefinition = false;

            // Sets the token text box to be the input control
            InputControl = uxTextbox;
        }

        /// <summary>
        /// Gets or sets the System.Windows.Forms.DataGridView that this cell is currently in.
        /// </summary>
        /// <returns>
        /// A DataGridView that provides the layout.  A return value of a null indicates
        /// that the cell is not currently located in a DataGridView.
        /// </returns>
        public System.Windows.Forms.DataGridView EditingControlDataGridView
        {
            get
            {
                return host;
            }
            set
            {
                host = value;
            }
        }

        /// <summary>
        /// Left empty so size changes do not run the base layout; the grid positions the editor.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the mouse cursor that is displayed when the mouse pointer is over the editing panel portion of the cell.
        /// </summary>
        /// <returns>
        /// A System.Windows.Forms.Cursor that represents the mouse pointer that appears when the pointer is over the editing panel area of the cell.
        /// </returns>
        public Cursor EditingPanelCursor
        {
            get
            {
                return Cursor;
            }
        }

        /// <summary>
        /// Gets or sets the formatted value of the cell being edited.
        /// </summary>
        /// <returns>
        /// An System.Object that represents the cell's contents in the display.
        /// </returns>
        public object EditingControlFormattedValue
        {
            get
            {
                return uxTextbox.Text;
            }
            set
            {
                uxTextbox.Text = (string)value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the cell being edited.
        /// </summary>
        /// <returns>
        /// The index of the cell being edited.
        /// </returns>
        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editing control's value has changed.
        /// </summary>
        /// <returns>
        /// true if the value of the editing control has changed; otherwise, false.
        /// </returns>
        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the System.Windows.Forms.DataGridViewCell
        /// should be repositioned when its System.Windows.Forms.DataGridViewCell.EditControlFormattedValue
        /// value changes.
        /// </summary>
        /// <returns>
        /// true if the cell should be repositioned when its System.Windows.Forms.DataGridViewCell.EditControlFormattedValue
        /// changes; otherwise, false.
        /// </returns>
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Determines whether custom Win32 messages directed to the grid are to wait until
        /// normal Windows Forms processing of the message is complete.
        /// </summary>
        /// <param name="keyData"></param>
        /// <param name="dataGridViewWantsInputKey"></param>
        /// <returns></returns>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Modifiers are removed, so Shift+Home and Ctrl+Right are treated like their plain
            // keys.
            Keys keys = keyData & Keys.KeyCode;
            switch (keys)
            {
                case Keys.Home:
                case Keys.End:
                    return true;

                case Keys.Right:
                    // The left-to-right branch checks this control's RightToLeft, but the
                    // right-to-left branch checks the text box's RightToLeft.
                    if ((RightToLeft == RightToLeft.No && (uxTextbox.SelectionLength != 0 || uxTextbox.SelectionStart != uxTextbox.Text.Length))
                        || (uxTextbox.RightToLeft == RightToLeft.Yes && (uxTextbox.SelectionLength != 0 || uxTextbox.SelectionStart != 0)))
                    {
                        // Keeps the arrow in the text box while a selection exists or the caret is
                        // not at the end it moves toward; at that end the grid gets the key and
                        // moves to the next cell.
                        return true;
                    }
                    break;

                case Keys.Left:
                    if ((RightToLeft == RightToLeft.No && (uxTextbox.SelectionLength != 0 || uxTextbox.SelectionStart != 0))
                        || (RightToLeft == RightToLeft.Yes && (uxTextbox.SelectionLength != 0 || uxTextbox.SelectionStart != uxTextbox.Text.Length)))
                    {
                        return true;
                    }
                    break;

                case Keys.Up:
                    // The Up and Down checks look for CRLF, which CheckText removes, so with
                    // single-line text they always fall through.
                    if (uxTextbox.Text.IndexOf("\r\n") >= 0 && ((uxTextbox.SelectionStart + uxTextbox.SelectionLength) >= uxTextbox.Text.IndexOf("\r\n")))
                    {
                        return true;
                    }
                    break;

                case Keys.Down:
                    int firstBreak = uxTextbox.SelectionStart + uxTextbox.SelectionLength;
                    if (uxTextbox.Text.IndexOf("\r\n", firstBreak) != -1)
                    {
                        return true;
                    }
                    break;
            }

            // Any other key stays in the editor unless the grid wants it.
            return !dataGridViewWantsInputKey;
        }

        /// <summary>
        /// To ensure the token button could still be pop the token menu using the Ctrl+Space keyboard shortcut.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+Space opens the token menu even when the text box has focus, the same as
            // clicking the button.
            if (keyData == (Keys.Control | Keys.Space))
            {
                this.TokenButton.PerformClick();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Retrieves the formatted value of the cell.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>
        /// An System.Object that represents the formatted value of the cell.
        /// </returns>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        /// <summary>
        /// Prepares the currently selected cell for editing.
        /// At this time, the text box will be selected, and the focus will in it.
        /// </summary>
        /// <param name="selectAll"></param>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // selectAll is ignored, so the text is always fully selected when editing starts.
            uxTextbox.SelectAll();
            uxTextbox.Focus();
        }

        /// <summary>
        /// Applies the System.Windows.Forms.DataGridViewCellStyle to the editing control.
        /// </summary>
        /// <param name="dataGridViewCellStyle"></param>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            uxTextbox.Font = dataGridViewCellStyle.Font;
            uxTextbox.ForeColor = dataGridViewCellStyle.ForeColor;
            uxTextbox.BackColor = dataGridViewCellStyle.BackColor;

            // In the base library this is missing for visual styles.
            if(!Application.RenderWithVisualStyles){
                this.TokenButton.BackColor = System.Drawing.SystemColors.Control;
            }
        }

        /// <summary>
        /// When the text inside the token text box changed, set the valueChanged to TRUE
        /// and notify the cell dirty.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_TextChanged(object sender, EventArgs e)
        {
            valueChanged = true;
            // Let the DataGridView know about the value change.
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }

        /// <summary>
        /// Finds all the available tokens and puts them into e.Tokens
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_ResolveTokens(object sender, ResolveTokensEventArgs e)
        {
            // The text box resolves tokens against the full token list of this control.
            e.Tokens = this.AllTokens;
        }

        /// <summary>
        /// Implements a token text box that doesn't have a border
        /// </summary>
        private class TokenTextBoxWithoutBorder : TokenTextBox
        {
            /// <summary>
            /// Initializes a new instance of the TokenTextBoxWithoutBorder class.
            /// </summary>
            public TokenTextBoxWithoutBorder()
            {
                this.AllowDrop = true;
                this.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                this.BorderStyle = BorderStyle.None;
                // Multiline is set so the box fits the row height; CheckText still keeps only the
                // first line.
                this.Multiline = true;
                this.Height = 16;
                this.SupportsGoToDefinition = false;
                this.SupportsTokenEditor = true;
                this.TabIndex = 0;
                this.UseInternalContextMenu = true;
                this.WordWrap = false;
            }

            /// <summary>
            /// Gets or sets the current text in the Obnevio.UI.TokenTextBox.TokenTextBox.
            /// </summary>
            public override string Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    base.Text = CheckText(value);
                }
            }

            /// <summary>
            /// Called when the text has changed, make sure it has the correct value.
            /// </summary>
            /// <param name="e"></param>
            protected override void OnTextChanged(System.EventArgs e)
            {
                base.OnTextChanged(e);
                string text = CheckText(this.Text);
                if (text != this.Text)
                {
                    // Setting Text again raises this handler once more, but CheckText has nothing
                    // left to change, so it stops there.
                    this.Text = text;
                }
            }

            /// <summary>
            /// Trucate everything from the first \r or \n
            /// </summary>
            /// <param name="text">the string to check</param>
            /// <returns>the modified text</returns>
            private string CheckText(string text)
            {
                int newLine = text.IndexOf('\n');
                int returnLine = text.IndexOf('\r');
                if (newLine >= 0 || returnLine >= 0)
                {
                    if (newLine >= 0 && returnLine >= 0)
                    {
                        // Cuts at the first break of either kind: "ab\r\ncd" gives "ab", and
                        // "ab\ncd\re" gives "ab".
                        return text.Substring(0, Math.Min(newLine, returnLine));
                    }
                    // Only one kind is present here, and Max picks it over the -1 of the other:
                    // "ab\ncd" gives "ab".
                    return text.Substring(0, Math.Max(newLine, returnLine));
                }

                return text;
            }
        }
    }
}
