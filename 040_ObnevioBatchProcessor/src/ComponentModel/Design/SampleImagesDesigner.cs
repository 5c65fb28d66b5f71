using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Sample Images Designer
    /// </summary>
    public class SampleImagesDesigner : BPItemDesigner
    {
        /// <summary>
        /// Handles a Node When Updated
        /// </summary>
        /// <param name="node">The updated node.</param>
        protected override void OnUpdateNode(ITreeNode node)
        {
            base.OnUpdateNode(node);

            // The node must be a TreeNode; any other ITreeNode leaves treeNode null and the next
            // line throws NullReferenceException.
            TreeNode treeNode = node as TreeNode;
            // Layout is suspended so updating several children does not relayout the tree once per
            // child.
            if (treeNode.TreeView != null) { treeNode.TreeView.SuspendLayout(); }

            foreach (TreeNode childNode in treeNode.Nodes)
            {
                // Children whose Tag is not an ISessionItem are skipped.
                ISessionItem innerItem = childNode.Tag as ISessionItem;
                if (innerItem != null) { BPManager.Instance.ItemProcessor.UpdateItem(innerItem); }
            }

            if (treeNode.TreeView != null) { treeNode.TreeView.ResumeLayout(); }
        }


        /// <summary>
        /// Returns is they can paste a sample image node
        /// </summary>
        /// <param name="sessionItemType">The type of the item to paste.</param>
        /// <param name="iSessionItem">The item to paste.</param>
        /// <returns>True if the item is a sample image; false otherwise.</returns>
        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem iSessionItem)
        {
            // Only non-null sample image items can be pasted here.
            if (sessionItemType == SessionItemType.SampleImage && iSessionItem != null){return true;}
            return false;
        }


        /// <summary>
        /// Returns if property wizards are aloud
        /// </summary>
        protected override bool AllowPropertyWizard
        {
            get { return false; }
        }
    }
}
