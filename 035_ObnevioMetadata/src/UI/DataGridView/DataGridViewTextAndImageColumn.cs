/*
 * Text box column whose cells are DataGridViewTextAndImageCell instances: the constructor installs
 * one as the template, and the template setter refuses any other cell type.
 */
namespace Obnevio.Metadata.UI.DataGridView
{
    using System.Windows.Forms;
    using Obnevio.Metadata.UI.Error;
    
    public class DataGridViewTextAndImageColumn : DataGridViewTextBoxColumn
    {
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a DataGridViewTextAndImageCell.
                if ((value != null) && !(value is DataGridViewTextAndImageCell))
                {
                    // Null is still passed through to the base setter; only a non-null cell of
                    // another type throws.
                    throw ER.NewInvalidOperationException();
                }
                base.CellTemplate = value;
            }
        }

        public DataGridViewTextAndImageColumn() : base()
        {
            this.CellTemplate = new DataGridViewTextAndImageCell();
        }
    }
}
