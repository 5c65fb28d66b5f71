using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A context menu processor for Text images.
    /// </summary>
    public class TextContextMenu : ItemContextMenuDesigner
    {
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
            // This processor only handles the "Text" menu; all other keys are left to other
            // processors.
            if (contextMenuKey != "Text")
            {
                return;
            }

            // Revision items get no sample image submenu, and the submenu is also left out when it
            // would be empty.
            if (!(sessionItem is IRevisionItem))
            {
                LfMenu sampleImageMenu = SampleImagesToolbarButton.CreateSampleImageMenu(sessionItem, itemDesigner);
                if (sampleImageMenu != null && sampleImageMenu.Items.Count > 0)
                {
                    LfMenuItem sampleImageMenuItem = new LfMenuItem();
                    sampleImageMenuItem.Menu = sampleImageMenu;
                    sampleImageMenuItem.Text = Resources.SampleImagesSubMenu;
                    contextMenu.Items.Add(sampleImageMenuItem);
                }
            }
        }
    }
}
