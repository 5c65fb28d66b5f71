using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Interface that defines the interaction between a tree node and its designer.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This interface defines the minimal set of methods that a tree node designer needs to 
	/// implement. Users that derive from the BaseTreeNodeDesigner class will already have most of
	/// this functionality implemented for them.
	/// </para>
	/// </remarks>
	public interface ITreeNodeDesigner
	{
		/// <summary>
		/// Creates the tree node that represents the designed item in a TreeView.
		/// </summary>
		TreeNode CreateTreeNode();
		
		/// <summary>
		/// Updates the information shown by the tree node in a TreeView.
		/// </summary>
		/// <param name="node">The tree node in a TreeView that shows information about a tree node 
		/// </param>
		void UpdateNode(ITreeNode node);	
		
		/// <summary>
		/// Called when a node is created as a child of another node.
		/// </summary>
		/// <param name="parent">The parent node</param>
		/// <param name="child">The created child node</param>
		void ChildAdded(ITreeNode parent, ITreeNode child);
		
		/// <summary>
		/// Called immediately after a tree node was removed from a parent tree node
		/// </summary>
		/// <param name="parent">The parent node that child was removed from </param>
		/// <param name="child">The node that was removed</param>
		void ChildRemoved(ITreeNode parent, ITreeNode child);
	
		/// <summary>
		/// Called when a TreeView fires a TreeView.BeforeSelect event, TreeView.AfterSelect event,
		/// TreeView.BeforeExpand event, or TreeView.BeforeCollapse event
		/// </summary>
		/// <param name="node">The node whose selection is changing </param>
		/// <param name="method">A TreeViewAction that indicates what caused the event to fire</param>
		/// <seealso cref="Obnevio.BatchProcessor"/>
		void ProcessTreeViewAction(ITreeNode node, TreeViewAction method);
		
		/// <summary>
		/// Called when a mouse button is released over the TreeView control.
		/// </summary>
		/// <param name="ctl">The control that the mouse button is released over</param>
		/// <param name="buttons">A bitwise combination of the MouseButtons values indicating which 
		/// mouse buttons were pressed.</param>
		/// <param name="x">The current horizontal position of the mouse inside the control.</param>
		/// <param name="y">The current vertical position of the mouse inside the control.</param>
		void ProcessTreeViewMouseUp(Control ctl, MouseButtons buttons, int x, int y);

		/// <summary>
		/// Renames the specified node
		/// </summary>
		/// <param name="newName">The tree node's new name</param>
		void RenameNode(string newName);
		
		/// <summary>
		/// Called when a Key is pressed while ITreeNode is in the LabelEdit state.
		/// </summary>
		/// <param name="node">The node that is in the label edit state</param>
		/// <param name="key">The key that was pressed</param>
		/// <returns>True if the TreeView should continue to process the KeyDown event; otherwise,
		/// False.
		/// </returns>
		bool ProcessTreeNodeKey(ITreeNode node, System.Windows.Forms.Keys key);
	}
}
