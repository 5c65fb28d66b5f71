using System;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Lets a designer change the tree view's right-click menu for a session item before the menu
    /// is shown.
    /// </summary>
    public abstract class ItemContextMenuDesigner
    {
        /// <summary>
        /// ItemDesigner gets a chance to change the right click menu for the ISessionItem item
        /// </summary>
        /// <param name="sessionItem">ISessionItem item the context menu applies to</param>
        /// <param name="itemDesigner">The current ItemDesigner</param>
        /// <param name="contextMenu">Context menu of the TreeView</param>
        /// <param name="contextMenuKey">The Key given to the contextmenu used to choose the corresponding menu in the Designer</param>
        /// <param name="contextItem">Object being rightclicked</param>
        public abstract void ProcessContextMenu(ISessionItem sessionItem, BPItemDesigner itemDesigner, LfMenu contextMenu, string contextMenuKey, object contextItem);
    }
}
