/*
 * The editing control the grid places over a DataGridViewCellWithTokens during an edit. A
 * borderless text box serves as the token control's input, with the token button and the token
 * dialog item switched on. The grid moves the value in and out through
 * EditingControlFormattedValue, which maps straight to the text box text. Each text change sets
 * the changed flag and tells the grid that the current cell is dirty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace Obnevio.UI
{
    public class DataGridViewControlWithTokens : ControlWithTokens, IDataGridViewEditingControl
    {
        private DataGridView host;
        private bool valueChanged;
        private SelneDorBox uxTextbox;
        private int rowIndex = -1;
        
        public DataGridViewControlWithTokens()
        {
            // This chained assignment sets both ShowTokenDialogItem and ShowTokenButton to true.
            this.ShowTokenDialogItem =
            this.ShowTokenButton = true;
            // A 3-pixel left pad, the same inset the cell uses for its painted text.
            this.Padding = new Padding(3, 0, 0, 0);
            
            uxTextbox = new SelneDorBox();
            uxTextbox.BorderStyle = BorderStyle.None;
            // The handler is attached before the box becomes InputControl, so every later change
            // to the text marks the cell dirty.
            uxTextbox.TextChanged += new EventHandler(Textbox_TextChanged);

            InputControl = uxTextbox;
        }

        #region IDataGridViewEditingControl Members

        public DataGridView EditingControlDataGridView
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

        public Cursor EditingPanelCursor
        {
            get
            {
                return this.Cursor;
            }
        }

        /// <summary>
        /// Always false, and the setter drops any value given, so the grid does not move the editor
        /// when its value changes.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Home, End and the arrow keys are kept by the editor so they move the caret within
            // the text; any other key goes to the editor only when the grid does not want it.
            if (((keyData & Keys.Home) == Keys.Home) || ((keyData & Keys.End) == Keys.End) || ((keyData & Keys.Left) == Keys.Left) || ((keyData & Keys.Right) == Keys.Right) || ((keyData & Keys.Up) == Keys.Up) || ((keyData & Keys.Down) == Keys.Down))
            {
                return true;
            }

            return !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        /// <summary>
        /// selectAll comes from BeginEdit. False, as with F2 or a click on the cell's button, leaves
        /// the text unselected; the cell opens the token picker itself after a button click.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
            {
                uxTextbox.SelectAll();
                uxTextbox.Focus();
            }
            else
            {
                uxTextbox.Focus();
                return;
            }
            
        }
        /// <summary>
        /// Only the text box's font and colors follow the cell style; alignment and padding stay as
        /// they are.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.uxTextbox.Font = dataGridViewCellStyle.Font;
            this.uxTextbox.ForeColor = dataGridViewCellStyle.ForeColor;
            this.uxTextbox.BackColor = dataGridViewCellStyle.BackColor;
        }
        #endregion

        private void Textbox_TextChanged(object sender, EventArgs e)
        {
            // The grid reads this flag through EditingControlValueChanged, and
            // NotifyCurrentCellDirty tells the grid the cell now holds an uncommitted edit.
            valueChanged = true;
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
