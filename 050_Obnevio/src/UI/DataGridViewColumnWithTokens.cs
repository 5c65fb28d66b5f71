/*
 * A grid column built on a DataGridViewCellWithTokens template, so the cells it creates use the
 * token cell and its editor. Setting CellTemplate accepts null and throws ArgumentException for a
 * cell whose type fails the check.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class DataGridViewColumnWithTokens : DataGridViewColumn
    {
        public DataGridViewColumnWithTokens() : base(new DataGridViewCellWithTokens()) { }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                if(value != null && !value.GetType().IsAssignableFrom(typeof(DataGridViewCellWithTokens)))
                {
                    throw new ArgumentException("Must be a DataGridViewCellWithTokens");
                }
                base.CellTemplate = value;
            }
        }
    }
}
