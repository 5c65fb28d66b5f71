using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Event parameters for event that occurs after the drag operation completes without
    /// being cancelled.
    /// </summary>
    public class TreeViewDragCompleteEventArgs : EventArgs
    {
        // Fields
        private DragDropEffects m_Effect;
        private IDataObject m_DataObject;
        /// <summary>
        /// Specifies if the drag operation should be completed by the default action.
        /// 
        /// If set to false, the application must complete the drag action.
        /// </summary>
        private bool m_bDoDefault = true;
        /// <summary>
        /// Null until the raiser fills it in; no property here checks for null.
        /// </summary>
        private TreeNode m_targetNode;
        private TreeNode m_sourceNode;

        /// <summary>
        /// Gets or Sets the Source Node that is dragged
        /// </summary>
        public TreeNode SourceNode
        {
            get { return this.m_sourceNode; }
            set { this.m_sourceNode = value; }
        }

        /// <summary>
        /// Gets or Sets the Target Node that the source node will be attached to
        /// </summary>
        public TreeNode TargetNode
        {
            get { return this.m_targetNode; }
            set { this.m_targetNode = value; }
        }

        /// <summary>
        /// Indicates whether the standard drag complete action should take place or not
        /// </summary>
        public bool PerformDefaultAction
        {
            get { return m_bDoDefault; }
            set { m_bDoDefault = value; }
        }

        /// <summary>
        /// Gets or sets the data associated with the drag.
        /// </summary>
        public IDataObject DataObject
        {
            get { return m_DataObject; }
            set { m_DataObject = value; }
        }

        /// <summary>
        /// Gets or sets which drag operation should be performed.
        /// </summary>
        public DragDropEffects Effect
        {
            get { return m_Effect; }
            set { m_Effect = value; }
        }
    } 

    /// <summary>
    /// Carries the node being dragged and the node to select if the move is cancelled.
    /// </summary>
    public class TreeViewDragItemEventArgs : EventArgs
    {
        // Fields
        private TreeNode _node;
        /// <summary>
        /// Gets or sets the tree node being dragged.
        /// </summary>
        public TreeNode Node
        {
            get { return _node; }
            set { _node = value; }
        }
    
        /// <summary>
        /// Get or Set the node in which to select on a cancelled sort event.
        /// </summary>
        public TreeNode TargetNodeWhenCancelled
        {
            // Stays null until someone assigns it, so readers must allow for no fallback
            // selection.
            get;
            set;
        }
    }

    /// <summary>
    /// Event parameters for the event that happens when the tree item is tried to
    /// be dragged, before a drag occurs. 
    /// 
    /// Used to determine whether the tree item should be allowed to be dragged.
    /// 
    /// </summary>
    public class TreeViewDragItemStartEventArgs : EventArgs
    {
        private TreeNode m_node;
        /// <summary>
        /// Left at the C# default of false unless the raiser or a handler sets it, so nothing here
        /// permits a drag by default.
        /// </summary>
        private bool m_bAllowDrag;

        /// <summary>
        /// Source node that is to be dragged
        /// </summary>
        public TreeNode Node
        {
            get { return this.m_node; }
            set { this.m_node = value; }
        }

        /// <summary>
        /// Gets or sets whether the standard drag action should take place.
        /// </summary>
        public bool AllowDrag
        {
            get { return this.m_bAllowDrag; }
            set { this.m_bAllowDrag = value; }
        }
    }

    /// <summary>
    /// Unlike TreeViewDragItemStartEventArgs, AllowDrag starts as true here, so a handler that
    /// leaves it alone lets the drag continue.
    /// </summary>
    public class TreeViewDragAllowEventArgs : EventArgs
    {
        private bool m_bAllowDrag = true;
        private IDataObject m_DataObject;
        private TreeNode m_targetNode;
        private TreeNode m_sourceNode;

        /// <summary>
        /// If set to false, the drag operation will be cancelled.
        /// </summary>
        public bool AllowDrag
        {
            get { return this.m_bAllowDrag; }
            set { this.m_bAllowDrag = value; }
        }

        /// <summary>
        /// Gets or sets the source node that is being dragged
        /// </summary>
        public TreeNode SourceNode
        {
            get { return this.m_sourceNode; }
            set { this.m_sourceNode = value; }
        }

        /// <summary>
        /// Gets or sets the target node that the source node will be moved to
        /// </summary>
        public TreeNode TargetNode
        {
            get { return this.m_targetNode; }
            set { this.m_targetNode = value; }
        }

        /// <summary>
        /// Gets or sets the data associated with the drag.
        /// </summary>
        public IDataObject DataObject
        {
            get { return this.m_DataObject; }
            set { this.m_DataObject = value; }
        }
        
    }
}
