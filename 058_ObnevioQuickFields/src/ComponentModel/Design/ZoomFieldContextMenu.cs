/*
 * Builds the context menu for a zoom field zone in a QuickFields document class designer. When the
 * zone's field name matches a field of the current document class, the menu gets a zoom field
 * submenu built from that field's design. If no field matches, the base zone menu is generated,
 * and if the current item is not a QFDocumentClass, nothing is added.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    class ZoomFieldContextMenu : ZoneContextMenu
    {
        private ZoomField field;

        public ZoomFieldContextMenu(object context, ZoneCollection collection, ZoomField field, ZoneDesigner designer)
            : base(context, collection, field, designer)
        {
            this.field = field;
        }

        protected override void OnGenerateContextMenu(LfMenu menu)
        {
            var document = BPManager.Instance.CurrentItem as QFDocumentClass;
            if (document == null) { return; }
            foreach (FieldProperties item in document.DocumentProperties.Fields.Fields)
            {
                // Fields are matched by Name. The first match ends the method, so the base zone
                // entries are not added for a matched field.
                if (field.FieldName == item.Name)
                {
                    LfMenuItem zoomFieldMenuItem = new LfMenuItem();
                    zoomFieldMenuItem.Menu = new LfMenu();
                    BPFieldDesign design = document.DocumentProperties.Fields.GetFieldDesign(item);
                    ZoomFieldsMenuButton.CreateZoomFieldSubmenu(field, zoomFieldMenuItem.Menu, design);
                    zoomFieldMenuItem.Text = Resources.ZoomFieldSubMenu;
                    menu.Items.Add(zoomFieldMenuItem);
                    return;
                }
            }
            
            base.OnGenerateContextMenu(menu);
        }
    }

}
