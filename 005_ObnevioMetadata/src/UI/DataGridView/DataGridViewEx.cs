namespace Obnevio.Metadata.UI.DataGridView
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The grid of the metadata pages: a DataGridView that keeps its sort settings and the
    /// column that keyboard navigation starts on.
    /// </summary>
    public class DataGridViewEx : System.Windows.Forms.DataGridView
    {
        /// <summary>
        /// Gets or sets the column the current cell moves to when the grid gets the focus.
        /// </summary>
        public int ColumnIndexForNavigation { get; set; }

        public DataGridViewColumn CustomSortColumn { get; set; }

        public bool CustomSortDescending { get; set; }

        public DataGridViewColumn CustomSecondarySortColumn { get; set; }

        public bool CustomSecondarySortDescending { get; set; }

        public SortOrder DefaultCustomSortOrder { get; set; }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            // The focus lands on the navigation column of the current row.
            if (this.CurrentCell != null && this.ColumnIndexForNavigation >= 0 && this.ColumnIndexForNavigation < this.ColumnCount
                && this.CurrentCell.ColumnIndex != this.ColumnIndexForNavigation
                && this.Columns[this.ColumnIndexForNavigation].Visible)
            {
                this.CurrentCell = this.Rows[this.CurrentCell.RowIndex].Cells[this.ColumnIndexForNavigation];
            }
        }
    }

    /// <summary>
    /// A check box column whose cells can be disabled.
    /// </summary>
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
        {
            this.CellTemplate = new DataGridViewDisableCheckBoxCell();
        }
    }

    /// <summary>
    /// A check box cell that, when not Enabled, is drawn greyed and does not change.
    /// </summary>
    public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        private bool enabled = true;

        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                this.enabled = value;
                this.ReadOnly = !value;
            }
        }

        public override object Clone()
        {
            DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)base.Clone();
            cell.enabled = this.enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);
            Size size = new Size(13, 13);
            Point location = new Point(cellBounds.X + (cellBounds.Width - size.Width) / 2, cellBounds.Y + (cellBounds.Height - size.Height) / 2);
            bool isChecked = value is bool && (bool)value;
            ControlPaint.DrawCheckBox(graphics, new Rectangle(location, size), ButtonState.Inactive | (isChecked ? ButtonState.Checked : ButtonState.Normal));
        }
    }
}
