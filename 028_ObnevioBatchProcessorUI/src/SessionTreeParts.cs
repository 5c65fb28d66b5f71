using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// What the tree viewers ask of the session tree beside its node building: the previous selection, finding a
    /// node by key and starting an in-place rename.
    /// </summary>
    public partial class SessionTree
    {
        private ISessionItem previousSelectedTreeItem;

        /// <summary>The item that was selected before the current selection.</summary>
        public ISessionItem PreviousSelectedTreeItem
        {
            get { return this.previousSelectedTreeItem; }
        }

        /// <summary>Gets the node shown for the item with the key, or null.</summary>
        public TreeNode FindTreeNode(string key)
        {
            TreeNode node;
            return key != null && this._keyMapping.TryGetValue(key, out node) ? node : null;
        }

        /// <summary>Starts the in-place rename of the item's node; the designer renames the item when it ends.</summary>
        public void RenameItem(ISessionItem item)
        {
            TreeNode node = this.FindTreeNode(item.Key);
            if (node != null)
            {
                this.LabelEdit = true;
                node.BeginEdit();
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (!e.Cancel)
                this.previousSelectedTreeItem = this.SelectedTreeItem;
        }
    }

    /// <summary>
    /// The revision tree's selection style and drag state, as its viewer reports them.
    /// </summary>
    public partial class RevisionTree
    {
        /// <summary>How the tree's selection shows: as the selection of the focused control, or not.</summary>
        public enum SelectionStyles
        {
            Inactive,
            ControlSelected
        }

        /// <summary>The selection shows as the control's own while the tree has the focus.</summary>
        public SelectionStyles SelectionStyle
        {
            get { return this.axSessionTree1.ContainsFocus ? SelectionStyles.ControlSelected : SelectionStyles.Inactive; }
        }

        /// <summary>Whether a page is being dragged out of the tree.</summary>
        public bool IsDraggingItem
        {
            get { return this.dragDropHandler.IsDragging; }
        }
    }
}
