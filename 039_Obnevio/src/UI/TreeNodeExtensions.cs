/*
 * Reads a tree node's expanded state straight from the native tree view with an item query that
 * asks only for state bits.
 */
namespace Obnevio.UI
{
    using Obnevio.Security;

    /// <summary>
    /// Utility methods for manipulating TreeNodes.
    /// </summary>
    public static class TreeNodeExtensions
    {
        public static bool IsExpanded(this System.Windows.Forms.TreeNode node)
        {
            if (node.TreeView != null)
            {
                var tvItem = new WinAPI.TV_ITEM();
                tvItem.hItem = node.Handle;
                tvItem.mask = 8; // TVIF_STATE
                WinAPI.SendMessage(node.TreeView.Handle, 4414 /* TVM_GETITEM */, 0, ref tvItem);
                return (tvItem.state & 32 /* TVIS_EXPANDED */) == 32;
            }
            // A node outside any tree has no native item to query.
            return node.IsExpanded;
        }
    }
}
