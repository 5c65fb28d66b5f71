/*
 * Grid column of DataGridViewSelneDorBoxCell cells with automatic sorting. Its PasswordColumn
 * switch is read by the cells when they paint and when they open their editor. Its MaxInputLength
 * is stored on the cell template and copied to the column's cell in every row already in the grid.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.UI
{
	/// <summary>
	/// Column whose cell template is always a DataGridViewSelneDorBoxCell or null; the setter below
	/// rejects any other cell type.
	/// </summary>
	public class DataGridViewSelneDorBoxColumn : DataGridViewColumn
	{
		private DataGridViewSelneDorBoxCell SelneDorBoxCellTemplate
		{
			get
			{
				// The CellTemplate setter admits only this type or null, so this returns the
				// template or null.
				return (DataGridViewSelneDorBoxCell) this.CellTemplate;
			}
		}

		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				if (value != null && !(value is DataGridViewSelneDorBoxCell))
					throw new InvalidCastException("Must be a DataGridViewSelneDorBoxCell");

				base.CellTemplate = value;
			}
		}

        private bool passwordColumn = false;
        /// <summary>
        /// Each cell's Paint reads this to mask text, and InitializeEditingControl reads it to set
        /// the editor's password char; setting it does not repaint the column.
        /// </summary>
        public bool PasswordColumn
        {
            get { return this.passwordColumn; }
            set { this.passwordColumn = value; }
        }

        public int MaxInputLength
        {
            get
            {
                // Both the getter and the setter throw InvalidOperationException when no template
                // is set, because the setter first reads the current value.
                if (this.SelneDorBoxCellTemplate == null)
                    throw new InvalidOperationException("SelneDorBoxCellTemplate");
                return this.SelneDorBoxCellTemplate.MaxInputLength;
            }
            set
            {
                // Setting the current value again does nothing. Otherwise the template is updated,
                // so rows created later copy the new limit, and then the cell in this column is
                // updated in each existing row, read through SharedRow, which leaves shared rows
                // shared.
                if (MaxInputLength != value)
                {
                    this.SelneDorBoxCellTemplate.MaxInputLength = value;
                    if (this.DataGridView != null)
                    {
                        DataGridViewRowCollection dataGridViewRows = this.DataGridView.Rows;
                        int rowCount = dataGridViewRows.Count;
                        for (int i = 0; i < rowCount; ++i)
                        {
                            DataGridViewTextBoxCell dataGridViewCell = dataGridViewRows.SharedRow(i).Cells[this.Index] as DataGridViewTextBoxCell;
                            if (dataGridViewCell != null)
                                dataGridViewCell.MaxInputLength = value;
                        }
                    }
                }
            }
        }

        public DataGridViewSelneDorBoxColumn() : base(new DataGridViewSelneDorBoxCell())
		{
			this.SortMode = DataGridViewColumnSortMode.Automatic;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(64) ;
			sb.Append("DataGridViewSelneDorBoxColumn { Name=");
			sb.Append(this.Name);
			sb.Append(", Index=");
			sb.Append(this.Index.ToString(CultureInfo.CurrentCulture));
			sb.Append(" }");
			return sb.ToString();
		}
	}
}
