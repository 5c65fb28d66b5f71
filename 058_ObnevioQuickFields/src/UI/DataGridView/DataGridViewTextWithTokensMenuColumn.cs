using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.DataGridView
{
    /// <summary>
    /// Implements a DataGridViewColumn that hosts DataGridViewControlWithTokensMenuCell cells.
    /// </summary>
    public class DataGridViewTextWithTokensMenuColumn : DataGridViewColumn
    {
        /// <summary>
        /// Initializes a new instance of the DataGridViewTextWithTokensMenuColumn class.
        /// </summary>
        public DataGridViewTextWithTokensMenuColumn()
            : base(new DataGridViewControlWithTokensMenuCell())
        {
        }

        /// <summary>
        /// Gets or sets a value determines the template of the cell by derived DataGridViewCell.
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // IsAssignableFrom is tested from the given type, so only
                // DataGridViewControlWithTokensMenuCell or its base types pass, not subclasses.
                // Null is still allowed.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(DataGridViewControlWithTokensMenuCell)))
                {
                    throw new ArgumentException("Must be a DataGridViewControlWithTokensMenuCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
