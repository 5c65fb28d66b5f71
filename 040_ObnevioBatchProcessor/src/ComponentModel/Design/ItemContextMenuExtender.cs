using System.Linq;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Provides a base class to allow creating of additional item context menu items into the BPManager.
    /// </summary>
    public abstract class ItemContextMenuExtender
    {
        /// <summary>
        /// Method called whenever an item's context menu is required. Allows external item designers to add additional items into the menu.
        /// </summary>
        /// <param name="contextMenu">The context menu to add items to. This object returns items that you recieved from the same context with other extenders.</param>
        /// <param name="context"></param>
        public abstract void ProcessItemContextMenu(ISessionItem ownerItem, BPItemDesigner itemDesigner, LfMenu contextMenu, object context);

        /// <summary>
        /// Method called whenever an item's mouse hover action menu is required. Allows external item designers to add additional items into the menu.
        /// </summary>
        /// <param name="actionMenu">The action menu to add items to. This object returns items that you recieved from the same context with other extenders.</param>
        /// <param name="context"></param>
        public abstract void ProcessItemActionMenu(ISessionItem ownerItem, BPItemDesigner itemDesigner, LfMenu actionMenu, object context);
    }
}
