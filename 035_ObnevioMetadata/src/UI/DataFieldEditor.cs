/*
 * Edits a byte array as a grid of hex cells, sixteen bytes per row. Setting MaxSize rounds the
 * size up to a whole number of rows and rebuilds the grid with offset headers. Setting Data writes
 * bytes into existing cells, and reading Data turns the cells back into bytes, stopping at the
 * last non-empty cell. MaxSize must be set before Data, because SetDataGridData writes into rows
 * that UpdateDataGrid has already created. Cell validation and ProcessDialogKey together keep
 * edits to hex text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// A dialog for entering binary data as hex
    /// </summary>
    public partial class DataFieldEditor : FormWithLocalizer
    {
        /// <summary>
        /// Capacity in bytes; after the MaxSize setter it is a multiple of 16, and it stays zero
        /// until MaxSize is set.
        /// </summary>
        int maxSize;

        /// <summary>
        /// The keys that can be pressed inside dataGridView
        /// </summary>
        private static List<Keys> keysAllowed;

        /// <summary>
        /// Built on first read and then shared by every instance; ProcessDialogKey checks keys
        /// against it.
        /// </summary>
        private static List<Keys> KeysAllowed
        {
            get
            {
                if (keysAllowed == null)
                {
                    keysAllowed = new List<Keys>();
                    // Add digits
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

                    // Add hex characters
                    keysAllowed.Add(Keys.A);
                    keysAllowed.Add(Keys.B);
                    keysAllowed.Add(Keys.C);
                    keysAllowed.Add(Keys.D);
                    keysAllowed.Add(Keys.E);
                    keysAllowed.Add(Keys.F);

                    // Add other util keys
                    keysAllowed.Add(Keys.Return);
                    keysAllowed.Add(Keys.Back);
                    keysAllowed.Add(Keys.Delete);

                    // Arrow keys
                    keysAllowed.Add(Keys.Left);
                    keysAllowed.Add(Keys.Right);
                    keysAllowed.Add(Keys.Escape);

                    // These entries carry the Control modifier. ProcessDialogKey strips only
                    // Shift, so Ctrl+Shift+C matches Ctrl+C, but Alt combinations never match.
                    keysAllowed.Add(Keys.Control | Keys.A);
                    keysAllowed.Add(Keys.Control | Keys.C);
                    keysAllowed.Add(Keys.Control | Keys.V);
                    keysAllowed.Add(Keys.Control | Keys.X);
                }
                return keysAllowed;
            }

        }
        /// <summary>
        /// Creates an instance of the DataFieldEditor
        /// </summary>
        public DataFieldEditor()
        {
            InitializeComponent();

            // A single template serves all sixteen columns; a MaxInputLength of 2 limits each cell
            // to the two hex digits of one byte.
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.MaxInputLength = 2;

            for (int i = 0; i < dataGridView1.ColumnCount; i++)
            {
                dataGridView1.Columns[i].CellTemplate = cell;
            }            
        }

        /// <summary>
        /// Sets the maximum size of the data
        /// </summary>
        public int MaxSize
        {
            get
            {
                return maxSize;
            }
            set
            {
                if (maxSize != value)
                {
                    // Ensure that row has full number of columns
                    int numBytesPerRow = value % 16;
                    maxSize = (numBytesPerRow == 0 ? 0 : 16 - numBytesPerRow) + value;

                    UpdateDataGrid();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data
        /// </summary>
        public Byte[] Data
        {
            get
            {
                return GetDataGridData();
            }
            set
            {
                SetDataGridData(value);
            }
        }

        /// <summary>
        /// Byte position is row * 16 + column. Empty cells before the last filled one read as zero:
        /// if only cells 0 and 2 hold values, the result has three bytes with a zero in the middle.
        /// If no cell is filled, lastBytePos stays -1 and an empty array is returned.
        /// </summary>
        private Byte[] GetDataGridData()
        {
            int numBytesPerRow = 16;
            byte[] temp = new byte[maxSize];
            int lastBytePos = -1;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                DataGridViewRow row = dataGridView1.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    int pos = (i * numBytesPerRow) + j;
                    if (!string.IsNullOrEmpty((string)(row.Cells[j].Value)))
                    {
                        lastBytePos = pos;
                        // Cell text has already passed ValidateCell, which checks that it parses
                        // as base-16 into a byte.
                        byte b = Convert.ToByte((string)(row.Cells[j].Value), 16);
                        temp[pos] = b;
                    }
                }
            }
            Byte[] retVal = new Byte[lastBytePos + 1];
            for (int i = 0; i <= lastBytePos; i++)
            {
                retVal[i] = temp[i];
            }
            return retVal;
        }

        /// <summary>
        /// Byte i goes to row i / 16, column i % 16; for example, i = 17 lands in row 1, column 1.
        /// Bytes are written as lowercase hex without padding, so 10 shows as "a". A null value
        /// leaves the cells as they are, and no cell is cleared first.
        /// </summary>
        private void SetDataGridData(Byte[] value)
        {
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    string currentValue = Convert.ToString(value[i], 16);
                    dataGridView1.Rows[i / 16].Cells[i % 16].Value = currentValue;
                }
            }
        }

        private void UpdateDataGrid()
        {
            dataGridView1.Rows.Clear();

            // One row is always added, even when numRows is 0. AddCopies clones row 0 for the
            // remaining rows. Each header shows the row's starting offset in hex, so row 2 shows
            // "20".
            int numRows = maxSize / 16;
            dataGridView1.Rows.Add();
            if (numRows > 1)
            {
                dataGridView1.Rows.AddCopies(0, numRows - 1);
            }

            for (int i = 0; i < numRows; i++)
            {
                dataGridView1.Rows[i].HeaderCell.Value = Convert.ToString((i * 16), 16);
            }
        }

        private void uxClear_Click(object sender, EventArgs e)
        {
            ClearCells();
        }

        private void ClearCells()
        {
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                for (int j = 0; j < dataGridView1.Rows[i].Cells.Count; j++)
                {
                    dataGridView1[j, i].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// An empty cell is accepted and reads back as no byte. Other text must parse as a base-16
        /// byte; otherwise the message is shown and e.Cancel keeps the user in the cell.
        /// </summary>
        private void ValidateCell(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.FormattedValue as string))
            {
                try
                {
                    Byte b = Convert.ToByte(e.FormattedValue as string, 16);
                }
                catch (Exception ex)
                {
                    RtlMessageBox.ShowError(FindForm(), ex.Message);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// While a cell is being edited, a key whose code, with Shift masked off, is not in
        /// KeysAllowed is reported as handled and goes no further. Masking Shift lets Shift+A match
        /// A.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (dataGridView1.IsCurrentCellInEditMode && !KeysAllowed.Contains(keyData & ~Keys.Shift))
            {
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
