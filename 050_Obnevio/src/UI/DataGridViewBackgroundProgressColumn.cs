/*
 * Grid column whose cells are DataGridViewBackgroundProgressCell, created from a template of that
 * type in the constructor.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class DataGridViewBackgroundProgressColumn : DataGridViewColumn
    {

        public DataGridViewBackgroundProgressColumn()
            : base(new DataGridViewBackgroundProgressCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes through. Otherwise the cell's runtime type must be
                // DataGridViewBackgroundProgressCell or one of its base types, so a subclass of
                // the progress cell throws ArgumentException.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(DataGridViewBackgroundProgressCell)))
                {
                    throw new System.ArgumentException("Must be a DataGridViewBackgroundProgressCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
