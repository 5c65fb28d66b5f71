/*
 * A header check box that sits over the header cell of one check-box column and checks or clears
 * the whole column. Its constructor adds it to the grid's controls and subscribes to
 * CellValueChanged and CellPainting, and each repaint of that header cell moves and resizes the
 * box to fit. A running count of checked rows, updated on each cell change, checks the header when
 * every row is checked and clears it otherwise. Checking the header by hand writes its state to
 * every row. The dataGridViewValueChanged flag keeps these two paths from setting each other off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class DataGridViewHeaderCheckBox : CheckBox
    {
        private const int DataGridViewBorderSize = 1;

        /// <summary>
        /// True while a cell change is updating Checked, so OnCheckedChanged does not write the
        /// header's state back over every row.
        /// </summary>
        private bool dataGridViewValueChanged;
        private int totalDataGridViewRow;
        /// <summary>
        /// A running count of checked rows in the target column: each cell change raises or lowers
        /// it by one, and writing all rows from the header resets it to the total or to 0.
        /// </summary>
        private int checkedDataGridViewRow;
        private int targetColumnIndex;
        private DataGridView host;

        protected DataGridViewHeaderCheckBox()
        {

        }

        public DataGridViewHeaderCheckBox(DataGridView host, string headerText, int targetColumnIndex)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            // The target column must be a DataGridViewCheckBoxColumn; any other column type is
            // refused with a NotSupportedException that names that type.
            if (host.Columns[targetColumnIndex] == null || !(host.Columns[targetColumnIndex] is DataGridViewCheckBoxColumn))
            {
                throw new NotSupportedException(host.Columns[targetColumnIndex].GetType().ToString());
            }

            this.Padding = new Padding(0);
            this.Text = headerText;
            this.targetColumnIndex = targetColumnIndex;
            this.host = host;
            // The row total is taken here and taken again from the grid whenever the rows are counted.
            this.totalDataGridViewRow = this.host.RowCount;

            this.host.Controls.Add(this);
            this.host.CellValueChanged += new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            this.host.CellPainting += new DataGridViewCellPaintingEventHandler(DataGridView_CellPainting);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);

            if (!dataGridViewValueChanged)
            {
                // Detached while the rows are written, so the per-cell handler does not adjust the
                // count for each row; the count is set in one step afterwards.
                host.CellValueChanged -= new DataGridViewCellEventHandler(DataGridView_CellValueChanged);

                foreach (DataGridViewRow row in host.Rows)
                {
                    ((DataGridViewCheckBoxCell)row.Cells[targetColumnIndex]).Value = this.Checked;
                }

                totalDataGridViewRow = host.RowCount;
                checkedDataGridViewRow = this.Checked ? totalDataGridViewRow : 0;
                // RefreshEdit makes a cell that is being edited show the new value.
                host.RefreshEdit();

                host.CellValueChanged += new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            }
        }

        private void SetLocation()
        {
            Rectangle rect = host.GetCellDisplayRectangle(targetColumnIndex, -1, true);
            // The header cell has row index -1. The box is placed 1 pixel in from each edge, so an
            // 80 by 22 header gives a 78 by 20 box.
            this.Location = new Point(rect.Location.X + DataGridViewBorderSize, rect.Location.Y + DataGridViewBorderSize);
            this.Size = new Size(rect.Width - DataGridViewBorderSize*2, rect.Height - DataGridViewBorderSize*2);
        }

        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == targetColumnIndex)
            {
                dataGridViewValueChanged = true;
                totalDataGridViewRow = host.RowCount;

                // Example with 3 rows, 2 of them checked: checking the third raises the count to
                // 3, which equals the total, so the header becomes checked. Clearing one row then
                // drops the count to 2 and clears the header without touching the rows.
                if ((bool)((DataGridViewCheckBoxCell)host[e.ColumnIndex, e.RowIndex]).Value && checkedDataGridViewRow < totalDataGridViewRow)
                {
                    checkedDataGridViewRow += 1;
                }
                else if (checkedDataGridViewRow > 0)
                {
                    checkedDataGridViewRow -= 1;
                }

                if (checkedDataGridViewRow < totalDataGridViewRow)
                {
                    this.Checked = false;
                }
                else if (checkedDataGridViewRow == totalDataGridViewRow)
                {
                    this.Checked = true;
                }

                dataGridViewValueChanged = false;
            }
        }

        private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1 && e.ColumnIndex == targetColumnIndex)
            {
                SetLocation();
            }
        }
    }
}
