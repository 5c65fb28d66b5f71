namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Abstracted version of TreeNode that allows creating users to create more custom node types.
	/// </summary>
	public interface ITreeNode
	{
		/// <summary>
		/// Expands the TreeNode.
		/// </summary>
		void Expand();
			
		/// <summary>
		/// Collapses the TreeNode.
		/// </summary>
		void Collapse();		
		
		/// <summary>
		/// Gets a value indicating whether the tree node's label is in edit mode.
		/// </summary>
		bool IsEditing
		{
			// This member has only a getter: it reports edit mode but cannot start or end it.
			get;
		}
	}	
}
