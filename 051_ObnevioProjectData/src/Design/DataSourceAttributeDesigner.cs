/*
 * Adapts a DataSourceDesignerAttribute into a DataSourceDesigner. The constructor copies the
 * attribute's other-options dialog name into the base setter, and the overrides below read
 * location and authentication needs from the stored attribute instead of the base defaults.
 */
using System;


namespace Obnevio.Project.Data.Design
{
    public class DataSourceAttributeDesigner : DataSourceDesigner
    {
        private DataSourceDesignerAttribute attribute;

        public DataSourceAttributeDesigner(DataSourceDesignerAttribute attribute)
        {
            // A null attribute makes the next line throw.
            this.attribute = attribute;
            this.OtherOptionsTypeString = attribute.OtherOptionsDialog;
        }

        public override LocationType LocationSetupRequired
        {
            get
            {
                return attribute.LocationType;
            }
        }

        public override bool RequiresAuthentication
        {
            get
            {
                return attribute.RequiresAuthentication;
            }
        }

        public DataSourceDesignerAttribute Attribute
        {
            get
            {
                return attribute;
            }
        }
    }
}
