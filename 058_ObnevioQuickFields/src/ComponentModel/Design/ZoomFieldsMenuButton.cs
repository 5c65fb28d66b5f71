/*
 * Supplies a dynamic submenu that lists each field of the current QuickFields document class with
 * commands to create, enable, edit or delete its zoom field. The menu is rebuilt from BPManager's
 * current item each time it opens, and the command is enabled only while that item is a
 * QFDocumentClass. Each entry carries the field's design as user data and routes to
 * HandleZoomItemClicked. That handler picks the action by command key, opens the configuration
 * dialog for Create and Edit, then marks the item modified and refreshes the designer and property
 * viewer.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.QuickFields.UI;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class ZoomFieldsMenuButton
    {
        /// <summary>
        /// These keys are the command IDs passed to CreateDynamicMenuItem and matched in
        /// HandleZoomItemClicked's switch, so both places must use the same values.
        /// </summary>
        private const string CreateKey = "Create";
        private const string EnabledKey = "Enabled";
        private const string DeleteKey = "Delete";
        private const string EditKey = "Edit";
        /// <summary>
        /// Its menu is replaced on every opening, so it holds no lasting entries.
        /// </summary>
        private LfDynamicSubMenuItem menuItem = new LfDynamicSubMenuItem();

        public ZoomFieldsMenuButton()
        {
            // Both handlers are attached here, before the item is ever shown.
            menuItem.Command.Update += HandleCommandUpdate;
            menuItem.MenuOpening += HandleMenuOpening;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Menu is passed off to dynamic sub menu")]
        public static LfMenu CreateZoomFieldMenu(ISessionItem sessionItem, BPItemDesigner itemDesigner)
        {
            QFDocumentClass documentClass = sessionItem as QFDocumentClass;

            // Returns null for any item that is not a QuickFields document class, including a null
            // item.
            if (documentClass == null)
            {
                return null;
            }

            LfMenu menu = new LfMenu();
            // The ampersand makes the field name's first character the mnemonic; for example, a
            // field named Amount becomes "&Amount", with accelerator A.
            string headerFormat = "&{0}";

            foreach (Obnevio.BatchProcessor.ComponentModel.FieldProperties field in documentClass.DocumentProperties.Fields.Fields)
            {
                LfMenuItem fieldMenu = new LfMenuItem();
                Obnevio.BatchProcessor.ComponentModel.Design.BPFieldDesign fieldDesign = documentClass.DocumentProperties.Fields.GetFieldDesign(field);

                fieldMenu.Text = string.Format(headerFormat, field.Name);
                fieldMenu.Menu = new LfMenu();
                menu.Items.Add(fieldMenu);

                // A field without a zoom field gets only a Create entry; a field with one gets the
                // Enabled, Edit and Delete submenu.
                ZoomField zoomField = field.GetZoomField(documentClass.DocumentProperties.Fields);
                if (zoomField == null)
                {
                    LfMenuItem subItem = LfMenuItem.CreateDynamicMenuItem(Resources.Command_ZoomFieldCreate_Name, Resources.Command_ZoomFieldCreate_Desc, null, fieldDesign, CreateKey, HandleZoomItemClicked);
                    fieldMenu.Menu.Items.Add(subItem);
                }
                else
                {
                    CreateZoomFieldSubmenu(zoomField, fieldMenu.Menu, fieldDesign);
                }
            }

            return menu;
        }

        public static void CreateZoomFieldSubmenu(ZoomField zoomField, LfMenu fieldMenu, BPFieldDesign design)
        {
            // All three entries carry the same design, so the handler can find the field whichever
            // entry is clicked.
            LfMenuItem enabledSubItem = LfMenuItem.CreateDynamicMenuItem(Resources.Command_ZoomFieldEnabled_Name, Resources.Command_ZoomFieldEnabled_Desc, null, design, EnabledKey, HandleZoomItemClicked);
            LfMenuItem editSubItem = LfMenuItem.CreateDynamicMenuItem(Resources.Command_ZoomFieldEdit_Name, Resources.Command_ZoomFieldEdit_Desc, null, design, EditKey, HandleZoomItemClicked);
            LfMenuItem deleteSubItem = LfMenuItem.CreateDynamicMenuItem(Resources.Command_ZoomFieldDelete_Name, Resources.Command_ZoomFieldDelete_Desc, null, design, DeleteKey, HandleZoomItemClicked);
            
            // The Enabled entry shows a check mark that mirrors the zoom field's Enabled flag.
            enabledSubItem.Checked = zoomField.Enabled;

            fieldMenu.Items.Add(enabledSubItem);
            fieldMenu.Items.AddSeparator(); // Separate configuration options
            fieldMenu.Items.Add(editSubItem);
            fieldMenu.Items.Add(deleteSubItem);
        }

        private static void HandleZoomItemClicked(object sender, CommandClickedArgs args)
        {
            BPFieldDesign design = args.UserData as BPFieldDesign;
            var field = design.DesignedField;
            bool updateViewer = false;

            if (field != null)
            {
                // The zoom field is looked up again with the design itself as the context item.
                ZoomField zoomField = field.GetZoomField(design);
                bool needsToConfigure = false;
                switch (args.Command.ID)
                {
                    case EnabledKey:
                        {
                            if (zoomField != null)
                            {
                                // Toggling Enabled marks the open designer's item modified, or
                                // else the current item.
                                zoomField.Enabled = !zoomField.Enabled;

                                // Update the designer if open
                                if (BPManager.Instance.CurrentItemDesigner != null)
                                {
                                    BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
                                }
                                else if (BPManager.Instance.CurrentItem != null)
                                {
                                    BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItem);
                                }
                            }
                        }
                        break;
                    case DeleteKey:
                        {
                            // A delete sets updateViewer so the property viewer's Fields reflect
                            // the removal.
                            field.DeleteZoomField(design);
                            updateViewer = true;
                        }
                        break;
                    case EditKey:
                        {
                            needsToConfigure = true;
                        }
                        break;
                    case CreateKey:
                        {
                            needsToConfigure = true;
                            // The new zoom field is named after the field and uses the preferred
                            // default region and page CurrentPageZoom (-1). It is attached before
                            // configuring, so the dialog edits the stored object.
                            zoomField = new ZoomField(field.Name);
                            field.SetZoomField(zoomField, design);
                            updateViewer = true;
                        }
                        break;
                }

                if (needsToConfigure)
                {
                    // On confirmation the item is marked modified. On cancel the viewer is not
                    // refreshed, and a zoom field that was just created is detached again, so a
                    // cancelled Create leaves the field without one.
                    if (ConfigureZoomFieldDialog.ConfigureZoomField(zoomField, BPManager.Instance.MainForm))
                    {
                        if (BPManager.Instance.CurrentItemDesigner != null)
                        {
                            BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
                        }
                        else if (BPManager.Instance.CurrentItem != null)
                        {
                            BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItem);
                        }
                    }
                    else
                    {
                        updateViewer = false;

                        if (args.Command.ID == CreateKey)
                        {
                            field.SetZoomField(null, design);
                        }
                    }
                }

                // Update the Item Designer, if it is open
                if (BPManager.Instance.CurrentItemDesigner != null)
                {
                    // The item designer is redrawn after every command, including a cancelled one.
                    BPManager.Instance.CurrentItemDesigner.ViewItem();
                }

                // Update the Designer's PropertyViewer, if it is open so the QuickFields Tab is in sync with the field zoom designer
                if (updateViewer && BPManager.Instance.PropertyViewer != null)
                {
                    BPManager.Instance.PropertyViewer.RefreshValues("Fields");
                }
            }
        }

        private void HandleMenuOpening(object sender, CancelEventArgs e)
        {
            // Rebuilding on each opening keeps the entries in line with the current item's fields
            // and zoom fields; a null menu is assigned when the item is not a document class.
            LfMenu menu = CreateZoomFieldMenu(BPManager.Instance.CurrentItem, BPManager.Instance.CurrentItemDesigner);
            menuItem.Menu = menu;
        }

        private void HandleCommandUpdate(object sender, CommandUpdateArgs args)
        {
            QFDocumentClass itemToShow = BPManager.Instance.CurrentItem as QFDocumentClass;
            // Disables the command unless the current item is a QuickFields document class.
            args.Enabled = itemToShow != null;
        }
    }
}
