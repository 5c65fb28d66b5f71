/*
 * A WinForms TreeNode that exposes Expand, Collapse and IsEditing through ITreeNode, forwarding
 * each to the TreeNode member of the same name.
 */
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class SessionTreeNode: TreeNode, ITreeNode
	{
		#region Constructors
		public SessionTreeNode()
		{
		}
		#endregion

		#region ITreeNode Members

		void ITreeNode.Expand()
		{
			this.Expand();
		}

		void ITreeNode.Collapse()
		{
			this.Collapse();
		}

		bool ITreeNode.IsEditing
		{
			get { return this.IsEditing; }
		}

		#endregion
	}
}
