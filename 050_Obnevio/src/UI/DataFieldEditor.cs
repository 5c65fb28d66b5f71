/*
 * Presents a byte array as a grid of hex cells, sixteen per row, in a dialog with OK, Cancel,
 * Clear and Help buttons. A caller sets MaxSize first, which rounds it up to a multiple of 16 and
 * rebuilds the rows. It then sets Data, which writes each byte into its cell. Reading Data parses
 * the cells back and trims the result after the last filled one. Typing is capped at two
 * characters per cell, checked as hex on validation and filtered per key through a shared list,
 * while ReadOnly greys the grid and disables Clear.
 */
namespace Obnevio.UI
{
    using Obnevio.ComponentModel;
    using Obnevio.Project;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    public class DataFieldEditor : Form, IReadOnly
    {
        private IContainer components;
        /// <summary>
        /// Grid capacity in bytes; once set through MaxSize it is a multiple of 16, so every row is
        /// full.
        /// </summary>
        private int maxSize;
        private Button uxOk;
        private Button uxCancel;
        private DataGridView uxData;
        private Button uxClear;
        private bool readOnly = false;
        private string helpTopic = "Data Field Editor";
        /// <summary>
        /// Built on first use by KeysAllowed and shared by all instances.
        /// </summary>
        private static List<Keys> keysAllowed;
        private DataGridViewTextBoxColumn Byte0;
        private DataGridViewTextBoxColumn Byte1;
        private DataGridViewTextBoxColumn Byte2;
        private DataGridViewTextBoxColumn Byte3;
        private DataGridViewTextBoxColumn Byte4;
        private DataGridViewTextBoxColumn Byte5;
        private DataGridViewTextBoxColumn Byte6;
        private DataGridViewTextBoxColumn Byte7;
        private DataGridViewTextBoxColumn Byte8;
        private DataGridViewTextBoxColumn Byte9;
        private DataGridViewTextBoxColumn ByteA;
        private DataGridViewTextBoxColumn ByteB;
        private DataGridViewTextBoxColumn ByteC;
        private DataGridViewTextBoxColumn ByteD;
        private DataGridViewTextBoxColumn ByteE;
        private DataGridViewTextBoxColumn ByteF;
        private Button uxHelp;

        public DataFieldEditor()
        {
            this.InitializeComponent();
            // One template shared by every column caps typing at two characters, the width of one
            // hex byte.
            DataGridViewTextBoxCell cellTemplate = new DataGridViewTextBoxCell();
            cellTemplate.MaxInputLength = 2;
            for (int i = 0; i < this.uxData.ColumnCount; i++)
            {
                this.uxData.Columns[i].CellTemplate = cellTemplate;
            }
        }

        public int MaxSize
        {
            get
            {
                return this.maxSize;
            }
            set
            {
                if (this.maxSize != value)
                {
                    // Padding up to the next multiple of 16: for 20, (16 - 4) % 16 = 12 gives 32;
                    // for 32, (16 - 0) % 16 = 0 leaves 32.
                    int rows = (0x10 - (value % 0x10)) % 0x10;
                    this.maxSize = rows + value;
                    // Rebuilding the rows drops all cell contents, so Data has to be set after
                    // MaxSize.
                    this.UpdateDataGrid();
                }
            }
        }

        /// <summary>
        /// Reading parses the grid on every call; writing only fills rows that MaxSize has already
        /// built.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.GetDataGridData();
            }
            set
            {
                this.SetDataGridData(value);
            }
        }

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
                    this.uxClear.Enabled = !this.ReadOnly;
                    this.uxData.ReadOnly = this.ReadOnly;
                    this.uxData.DefaultCellStyle.BackColor = this.ReadOnly ? Color.FromArgb(240, 240, 240): SystemColors.Window;
                }
            }
        }

        /// <summary>
        /// Keys let through while editing or while the grid has focus: hex digits from the top row
        /// and keypad, Enter, Backspace, Delete, Left, Right, Escape and Ctrl with A, C, V or X.
        /// Shift is masked off before the lookup, so Shift+A counts as A.
        /// </summary>
        private static List<Keys> KeysAllowed
        {
            get
            {
                if (keysAllowed == null)
                {
                    keysAllowed = new List<Keys>();
                    keysAllowed.Add(Keys.D0);
                    keysAllowed.Add(Keys.D1);
                    keysAllowed.Add(Keys.D2);
                    keysAllowed.Add(Keys.D3);
                    keysAllowed.Add(Keys.D4);
                    keysAllowed.Add(Keys.D5);
                    keysAllowed.Add(Keys.D6);
                    keysAllowed.Add(Keys.D7);
                    keysAllowed.Add(Keys.D8);
                    keysAllowed.Add(Keys.D9);
                    keysAllowed.Add(Keys.NumPad0);
                    keysAllowed.Add(Keys.NumPad1);
                    keysAllowed.Add(Keys.NumPad2);
                    keysAllowed.Add(Keys.NumPad3);
                    keysAllowed.Add(Keys.NumPad4);
                    keysAllowed.Add(Keys.NumPad5);
                    keysAllowed.Add(Keys.NumPad6);
                    keysAllowed.Add(Keys.NumPad7);
                    keysAllowed.Add(Keys.NumPad8);
                    keysAllowed.Add(Keys.NumPad9);
                    keysAllowed.Add(Keys.A);
                    keysAllowed.Add(Keys.B);
                    keysAllowed.Add(Keys.C);
                    keysAllowed.Add(Keys.D);
                    keysAllowed.Add(Keys.E);
                    keysAllowed.Add(Keys.F);
                    keysAllowed.Add(Keys.Enter);
                    keysAllowed.Add(Keys.Back);
                    keysAllowed.Add(Keys.Delete);
                    keysAllowed.Add(Keys.Left);
                    keysAllowed.Add(Keys.Right);
                    keysAllowed.Add(Keys.Escape);
                    keysAllowed.Add(Keys.A | Keys.Control);
                    keysAllowed.Add(Keys.C | Keys.Control);
                    keysAllowed.Add(Keys.V | Keys.Control);
                    keysAllowed.Add(Keys.X | Keys.Control);
                }
                return keysAllowed;
            }
        }

        /// <summary>
        /// Parses each cell as hex into a buffer of maxSize bytes, remembering the index of the
        /// last cell that parsed, then copies the buffer up to that index. Empty or unparsable
        /// cells are zero inside the result but do not extend it: "ff" in cell 0 and "1" in cell 5
        /// give {0xff, 0, 0, 0, 0, 1}.
        /// </summary>
        private byte[] GetDataGridData()
        {
            int columns = 0x10;
            byte[] data = new byte[this.maxSize];
            int dataIndex = -1;
            for (int rowIndex = 0; rowIndex < this.uxData.Rows.Count; rowIndex++)
            {
                DataGridViewRow row = this.uxData.Rows[rowIndex];
                for (int colIndex = 0; colIndex < row.Cells.Count; colIndex++)
                {
                    // Flat byte index of the cell: row 2, column 3 gives 35.
                    int i = (rowIndex * columns) + colIndex;
                    if (!string.IsNullOrEmpty((string) row.Cells[colIndex].Value))
                    {
                        byte value = 0;
                        if (byte.TryParse((string) row.Cells[colIndex].Value, NumberStyles.HexNumber, null, out value))
                        {
                            data[i] = value;
                            dataIndex = i;
                        }
                    }
                }
            }
            // With no valid cell dataIndex stays -1 and the result is an empty array.
            byte[] output = new byte[dataIndex + 1];
            for (int i = 0; i <= dataIndex; i++)
            {
                output[i] = data[i];
            }
            return output;
        }

        /// <summary>
        /// Writes each byte as lowercase hex without padding, 10 as "a" and 5 as "5", at row i /
        /// 16, column i % 16. Cells past the end of value keep their contents, a null value changes
        /// nothing, and value must fit within the rows MaxSize built.
        /// </summary>
        private void SetDataGridData(byte[] value)
        {
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    string hex = Convert.ToString(value[i], 16);
                    this.uxData.Rows[i / 0x10].Cells[i % 0x10].Value = hex;
                }
            }
        }

        /// <summary>
        /// Rebuilds one row per 16 bytes of maxSize and labels each row header with its starting
        /// offset in hex.
        /// </summary>
        private void UpdateDataGrid()
        {
            this.uxData.Rows.Clear();
            int rowCount = this.maxSize / 0x10;
            // AddCopies copies row 0, so one row has to exist before the rest are copied from it.
            this.uxData.Rows.Add();
            if (rowCount > 1)
            {
                this.uxData.Rows.AddCopies(0, rowCount - 1);
            }
            for (int i = 0; i < rowCount; i++)
            {
                // Row 1 is labelled "10", row 2 "20", row 16 "100".
                this.uxData.Rows[i].HeaderCell.Value = Convert.ToString((int) (i * 0x10), 0x10);
            }
        }

        private void uxClear_Click(object sender, EventArgs e)
        {
            this.ClearCells();
        }

        /// <summary>
        /// Empty strings are treated by GetDataGridData as absent cells.
        /// </summary>
        private void ClearCells()
        {
            for (int row = 0; row < this.uxData.Rows.Count; row++)
            {
                for (int col = 0; col < this.uxData.Rows[row].Cells.Count; col++)
                {
                    this.uxData[col, row].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// A non-hex entry gets an error text but the edit is kept, so GetDataGridData later skips
        /// that cell; only an exception from the parse cancels the edit. An empty entry clears any
        /// error.
        /// </summary>
        private void ValidateCell(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.FormattedValue as string))
            {
                try
                {
                    byte value;
                    if (!byte.TryParse(e.FormattedValue as string, NumberStyles.HexNumber, null, out value))
                    {
                        this.uxData[e.ColumnIndex, e.RowIndex].ErrorText = Obnevio.Resource.InvalidValue;
                    }
                    else
                    {
                        this.uxData[e.ColumnIndex, e.RowIndex].ErrorText = string.Empty;
                    }
                }
                catch
                {
                    this.uxData[e.ColumnIndex, e.RowIndex].ErrorText = Obnevio.Resource.InvalidValue;
                    e.Cancel = true;
                }
            }
            else
            {
                this.uxData[e.ColumnIndex, e.RowIndex].ErrorText = string.Empty;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete outside edit mode clears value and error text of every selected cell and
            // consumes the key.
            if ((keyData == Keys.Delete) && ((this.uxData.SelectedCells.Count > 0) && !uxData.IsCurrentCellInEditMode))
            {
                foreach (DataGridViewCell c in this.uxData.SelectedCells)
                {
                    c.Value = null;
                    c.ErrorText = null;
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// While a cell is edited, keys outside KeysAllowed are swallowed and Escape ends the edit
        /// through EndEdit, returning true so it never reaches the form's CancelButton. When the
        /// grid has focus but is not editing, disallowed keys are swallowed too; all other keys go
        /// to the base handler.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (uxData.IsCurrentCellInEditMode)
            {
                if (!DataFieldEditor.KeysAllowed.Contains(keyData & ~Keys.Shift))
                {
                    return true;
                }
                
                if (keyData == Keys.Escape)
                {
                    uxData.EndEdit();
                    return true;
                }
            }
            else if (this.uxData.ContainsFocus && !DataFieldEditor.KeysAllowed.Contains(keyData & ~Keys.Shift))
            {
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Set before the base call so the request is not passed on to a parent control.
            hevent.Handled = true;
            this.ShowHelp(false);
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// fromButton chooses HelpEventSource.Button for the Help button and HelpRequested for F1,
        /// passed with helpTopic to DordaRio.ShowHelp.
        /// </summary>
        private void ShowHelp(bool fromButton)
        {
            DordaRio.ShowHelp(this, HelpNavigator.Topic, this.helpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.HelpRequested);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// uxOk and uxCancel become the form's Accept and Cancel buttons, the grid forbids adding,
        /// deleting and resizing rows, columns are not sortable, and CellValidating is wired to
        /// ValidateCell.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFieldEditor));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxData = new System.Windows.Forms.DataGridView();
            this.Byte0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Byte9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteD = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ByteF = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxClear = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxData)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxData
            // 
            this.uxData.AllowUserToAddRows = false;
            this.uxData.AllowUserToDeleteRows = false;
            this.uxData.AllowUserToResizeColumns = false;
            this.uxData.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxData, "uxData");
            this.uxData.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.uxData.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.uxData.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.uxData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Byte0,
            this.Byte1,
            this.Byte2,
            this.Byte3,
            this.Byte4,
            this.Byte5,
            this.Byte6,
            this.Byte7,
            this.Byte8,
            this.Byte9,
            this.ByteA,
            this.ByteB,
            this.ByteC,
            this.ByteD,
            this.ByteE,
            this.ByteF});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxData.DefaultCellStyle = dataGridViewCellStyle2;
            this.uxData.Name = "uxData";
            this.uxData.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.uxData.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.uxData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.uxData.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.uxData.ShowEditingIcon = false;
            this.uxData.ShowRowErrors = false;
            this.uxData.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ValidateCell);
            // 
            // Byte0
            // 
            resources.ApplyResources(this.Byte0, "Byte0");
            this.Byte0.Name = "Byte0";
            this.Byte0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte1
            // 
            resources.ApplyResources(this.Byte1, "Byte1");
            this.Byte1.Name = "Byte1";
            this.Byte1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte2
            // 
            resources.ApplyResources(this.Byte2, "Byte2");
            this.Byte2.Name = "Byte2";
            this.Byte2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte3
            // 
            resources.ApplyResources(this.Byte3, "Byte3");
            this.Byte3.Name = "Byte3";
            this.Byte3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte4
            // 
            resources.ApplyResources(this.Byte4, "Byte4");
            this.Byte4.Name = "Byte4";
            this.Byte4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte5
            // 
            resources.ApplyResources(this.Byte5, "Byte5");
            this.Byte5.Name = "Byte5";
            this.Byte5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte6
            // 
            resources.ApplyResources(this.Byte6, "Byte6");
            this.Byte6.Name = "Byte6";
            this.Byte6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte7
            // 
            resources.ApplyResources(this.Byte7, "Byte7");
            this.Byte7.Name = "Byte7";
            this.Byte7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte8
            // 
            resources.ApplyResources(this.Byte8, "Byte8");
            this.Byte8.Name = "Byte8";
            this.Byte8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Byte9
            // 
            resources.ApplyResources(this.Byte9, "Byte9");
            this.Byte9.Name = "Byte9";
            this.Byte9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteA
            // 
            resources.ApplyResources(this.ByteA, "ByteA");
            this.ByteA.Name = "ByteA";
            this.ByteA.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteB
            // 
            resources.ApplyResources(this.ByteB, "ByteB");
            this.ByteB.Name = "ByteB";
            this.ByteB.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteC
            // 
            resources.ApplyResources(this.ByteC, "ByteC");
            this.ByteC.Name = "ByteC";
            this.ByteC.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteD
            // 
            resources.ApplyResources(this.ByteD, "ByteD");
            this.ByteD.Name = "ByteD";
            this.ByteD.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteE
            // 
            resources.ApplyResources(this.ByteE, "ByteE");
            this.ByteE.Name = "ByteE";
            this.ByteE.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ByteF
            // 
            resources.ApplyResources(this.ByteF, "ByteF");
            this.ByteF.Name = "ByteF";
            this.ByteF.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // uxClear
            // 
            resources.ApplyResources(this.uxClear, "uxClear");
            this.uxClear.Name = "uxClear";
            this.uxClear.UseVisualStyleBackColor = true;
            this.uxClear.Click += new System.EventHandler(this.uxClear_Click);
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // DataFieldEditor
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxClear);
            this.Controls.Add(this.uxData);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataFieldEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxData)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
