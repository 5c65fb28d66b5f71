using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>A check box column whose cells hold a bool: false until checked, never null.</summary>
    public class DataGridViewLfCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        /// <summary>
        /// false makes the column two-state, so a cell holds only true or false.
        /// </summary>
        public DataGridViewLfCheckBoxColumn() : base(false)
        {
            CellTemplate = new DataGridViewLfCheckBoxCell();
            ValueType = typeof(bool);
        }

        class DataGridViewLfCheckBoxCell : DataGridViewCheckBoxCell
        {
            public DataGridViewLfCheckBoxCell() : base(false)
            {
                FalseValue = false;
                TrueValue = true;
            }

            public override object DefaultNewRowValue { get { return false; } }

            protected override object GetValue(int rowIndex)
            {
                // A cell with no stored value reads as false, so the column never hands out null.
                return base.GetValue(rowIndex) ?? false;
            }
        }
    }
}
