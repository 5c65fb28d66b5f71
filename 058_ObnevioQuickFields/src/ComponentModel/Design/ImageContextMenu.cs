/*
 * Fills the context menu whose key is "Image" and leaves every other menu untouched. It always
 * adds zoom, copy and paste entries by identifier, followed by an image submenu of rotate and fit
 * commands. After that it adds up to two submenus built elsewhere, one of sample images and one of
 * zoom fields. A single separator goes before whichever of these is added first.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A context menu processor for Image images.
    /// </summary>
    public class ImageContextMenu : ItemContextMenuDesigner
    {
        #region Methods

        /// <summary>
        /// Processes the QF image context menu.
        /// </summary>
        /// <param name="sessionItem">The current item.</param>
        /// <param name="itemDesigner">The designer for the item.</param>
        /// <param name="contextMenu">The context menu to process.</param>
        /// <param name="contextMenuKey">The identifier of the context menu to process.</param>
        /// <param name="contextItem">The current context item.</param>
        public override void ProcessContextMenu(ISessionItem sessionItem, BPItemDesigner itemDesigner, LfMenu contextMenu, string contextMenuKey, object contextItem)
        {
            // Several context menu designers can see the same request, so each one acts only on
            // its own key.
            if (contextMenuKey != "Image")
            {
                return;
            }

            // Entries are added as identifier strings, and the menu resolves them itself.
            contextMenu.Items.Add("Image.ZoomIn");
            contextMenu.Items.Add("Image.ZoomOut");
            contextMenu.Items.AddSeparator();
            contextMenu.Items.Add("Image.CopyText");
            contextMenu.Items.Add("Edit.PasteZone");
            contextMenu.Items.AddSeparator();
            // Rotation and fit commands are grouped under one submenu instead of sitting in the
            // top-level menu.
            LfMenuItem imageMenu = new LfMenuItem();
            imageMenu.Text = Resources.ImageSubMenu;
            imageMenu.Menu = new LfMenu();
            imageMenu.Menu.Items.Add("Image.Rotate90");
            imageMenu.Menu.Items.Add("Image.Rotate270");
            imageMenu.Menu.Items.Add("Image.Rotate180");
            imageMenu.Menu.Items.AddSeparator();
            imageMenu.Menu.Items.Add("Image.ZoomFitHeight");
            imageMenu.Menu.Items.Add("Image.ZoomFitWidth");
            imageMenu.Menu.Items.Add("Image.ZoomFitWindow");
            contextMenu.Items.Add(imageMenu);

            // This flag is shared by both optional submenus so that at most one separator is added
            // before them, even when both appear.
            bool firstSeparatorAdded = false;
            // Revision items never get the sample-image submenu.
            if (!(sessionItem is IRevisionItem))
            {
                LfMenu sampleImageMenu = SampleImagesToolbarButton.CreateSampleImageMenu(sessionItem, itemDesigner);
                // Both a null menu and an empty menu are skipped, so no separator appears without
                // a submenu after it.
                if (sampleImageMenu != null && sampleImageMenu.Items.Count > 0)
                {
                    if (!firstSeparatorAdded)
                    {
                        contextMenu.Items.AddSeparator();
                        firstSeparatorAdded = true;
                    }

                    LfMenuItem sampleImageMenuItem = new LfMenuItem();
                    sampleImageMenuItem.Menu = sampleImageMenu;
                    sampleImageMenuItem.Text = Resources.SampleImagesSubMenu;
                    contextMenu.Items.Add(sampleImageMenuItem);
                }
            }

            // Only a null result is skipped here, so the zoom-field submenu is added whatever its
            // item count.
            LfMenu zoomFieldMenu = ZoomFieldsMenuButton.CreateZoomFieldMenu(sessionItem, itemDesigner);
            if (zoomFieldMenu != null)
            {
                // If the sample-image submenu was already added, its separator is reused and no
                // second one is inserted.
                if (!firstSeparatorAdded)
                {
                    contextMenu.Items.AddSeparator();
                    firstSeparatorAdded = true;
                }

                LfMenuItem zoomFieldMenuItem = new LfMenuItem();
                zoomFieldMenuItem.Menu = zoomFieldMenu;
                zoomFieldMenuItem.Text = Resources.ZoomFieldsSubMenu;
                contextMenu.Items.Add(zoomFieldMenuItem);
            }
        }

        #endregion
    }
}
