using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Tree view component that's RTL friendly.
    /// </summary>
    [NotLocalizable]
    public class RtlTreeView : TreeView, ISupportEditMenu, ISuspendDrawing
    {
        private const int WmEraseBackground = 0x0014;
        private const int WmPaint = 0x000F;

        /*
         * Drag drop vars
         */
        private TreeNode dragDropTarget = null;

        private bool isCut = false;
        private TreeNode copiedNode = null;

        /*
         * Hot tracking vars
         */
        private TreeNode hotNode = null;
        private bool hotTracking = false;

        // Set to > 0 to temporarily turn off drawing and call Invalidate()
        // whenever it reaches 0 again.This is meant to prevent a swarm
        // of invdividual node redraws when we're doing a large update to
        // the tree.
        private int suspendDrawing = 0;

        /*
         * Automatically collapse mode vars
         */
        private bool autoCollapseMode = false;

        // Used to allow editing only when we want to
        private bool preventEdit = true;

        // Used to disable all nodes in the tree
        private List<TreeNode> disabledNodes = new List<TreeNode>();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RtlTreeView()
        {
            this.InitializeComponent();

            // Mirror the layout when RightToLeft is turned on
            this.RightToLeftLayout = true;

            // Setup drag/drop
            this.AllowDrop = true;

            // Setup editing
            this.LabelEdit = true;

            // Keep the selection visible when the tree loses focus
            this.HideSelection = false;

            // Make it so we can draw our own nodes
            this.DrawMode = TreeViewDrawMode.OwnerDrawText;

            // 
            // ImageList
            // 
            this.ImageList = new ImageList();
            this.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.ImageList.ImageSize = new Size(16, 16);
        }

        /// <summary>
        /// Auto collapses the sibling nodes when a node is selected.
        /// </summary>
        [Category("Behavior")]
        public bool AutoCollapseMode
        {
            get
            {
                return this.autoCollapseMode;
            }

            set
            {
                this.autoCollapseMode = value;
            }
        }

        /// <summary>
        /// Whether or not to highlight nodes as the mouse passes over them.
        /// </summary>
        [Category("Behavior")]
        public bool HotTracking
        {
            get
            {
                return this.hotTracking;
            }

            set
            {
                this.hotTracking = value;
            }
        }

        /// <summary>
        /// Node that's drawn as "hot" due to the mouse hovering over it.
        /// </summary>
        protected TreeNode HotNode
        {
            get
            {
                return this.hotNode;
            }

            set
            {
                if (this.hotNode != value)
                {
                    TreeNode prevHotNode = this.hotNode;

                    this.hotNode = value;
                    this.Cursor = this.hotNode != null ? Cursors.Hand : Cursors.Default;

                    // Force painting of the hot nodes
                    if (prevHotNode != null)
                    {
                        Rectangle nodeBounds = prevHotNode.Bounds;
                        this.Invalidate(new Rectangle(nodeBounds.X, nodeBounds.Y + this.Font.Height, nodeBounds.Width, nodeBounds.Height - this.Font.Height));
                    }

                    if (this.hotNode != null)
                    {
                        Rectangle nodeBounds = this.hotNode.Bounds;
                        this.Invalidate(new Rectangle(nodeBounds.X, nodeBounds.Y + this.Font.Height, nodeBounds.Width, nodeBounds.Height - this.Font.Height));
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets whether or not the copied node is a cut node.
        /// </summary>
        protected bool IsCut
        {
            get
            {
                return this.isCut;
            }

            set
            {
                if (this.isCut != value)
                {
                    this.isCut = value;

                    if (this.copiedNode != null)
                    {
                        if (this.isCut)
                        {
                            this.DisableNode(this.copiedNode);
                        }
                        else
                        {
                            this.EnableNode(this.copiedNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether or not the selected node is being edited.
        /// </summary>
        protected bool IsEditing
        {
            get
            {
                return this.SelectedNode != null && this.SelectedNode.IsEditing;
            }
        }

        #region Public methods
        /// <summary>
        /// Starts editing the selected node.
        /// </summary>
        public void Rename()
        {
            TreeNode nodeToBeRenamed = this.SelectedNode;
            if (nodeToBeRenamed != null)
            {
                // Allow editing
                this.preventEdit = false;

                nodeToBeRenamed.BeginEdit();
            }
        }

        /// <summary>
        /// Suspends drawing of the TreeView so that lengthy TreeView changes
        /// (such as when a TreeNode.UnFilter is performed) are shown all at once,
        /// rather than looking like the tree is flopping around.
        /// </summary>
        public void SuspendDrawing()
        {
            this.suspendDrawing++;
        }

        /// <summary>
        /// Turns drawing the tree back on.
        /// </summary>
        public void ResumeDrawing()
        {
            this.suspendDrawing--;

            if (this.suspendDrawing <= 0)
            {
                this.suspendDrawing = 0;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets all of the nodes in the tree in the order they'd be visually 
        /// displayed in the tree.
        /// </summary>
        /// <param name="includeHiddenNodes">
        /// Whether or not to consider hidden children of closed tree nodes as part 
        /// of the collection.
        /// </param>
        /// <returns>A collection of nodes.</returns>
        public ReadOnlyCollection<TreeNode> GetAllNodes(bool includeHiddenNodes)
        {
            // First, take all the nodes and add them to the stack
            Stack<TreeNode> nodeStack = new Stack<TreeNode>();
            foreach (TreeNode node in this.Nodes)
            {
                nodeStack.Push(node);
            }

            List<TreeNode> nodes = new List<TreeNode>();

            while (nodeStack.Count > 0)
            {
                // Pop the node and add it to the final list
                TreeNode node = nodeStack.Pop();
                nodes.Add(node);

                // Iterate through all of its children in case they need to be added
                if (node.IsExpanded || includeHiddenNodes)
                {
                    for (int c = node.Nodes.Count - 1; c >= 0; c--)
                    {
                        nodeStack.Push(node.Nodes[c]);
                    }
                }
            }
            
            return nodes.AsReadOnly();
        }

        /// <summary>
        /// Calculates the preferred size of the tree.
        /// </summary>
        /// <param name="includeHiddenNodes">
        /// Whether or not to consider hidden nodes in the size calculation.
        /// </param>
        /// <returns>The preferred size of the tree.</returns>
        public virtual Size GetPreferredSize(bool includeHiddenNodes)
        {
            ReadOnlyCollection<TreeNode> nodes = this.GetAllNodes(includeHiddenNodes);

            int width = 0;
            int height = 0;

            foreach (TreeNode node in nodes)
            {
                Rectangle bounds = node.Bounds;

                width = Math.Max(width, this.RightToLeft == RightToLeft.No ? bounds.Right : this.Width - bounds.Left);
                height = Math.Max(height, bounds.Bottom);
            }

            return new Size(width, height);
        }
        #endregion Public methods

        #region Overrides
        /********************************************************************************
         * ISupportEdit overrides 
         * -----------------------------------------
         * These overrides allow this control to participate with the programwide copy,
         * paste, cute, delete, rename.
         * 
         * They may seem confusing because we indicated above the only the CanCut, 
         * CanCopy, CanPaste, CanDelete and CanRename are needed.  But because those 
         * methods need to be overridden in the inheriting classes, we provide these 
         * alternative virtual ones as a convenience for override of a central one.
         * 
         #*********************************************************************************/
        bool ISupportEditMenu.CanUndo()
        {
            return (false);
        }

        bool ISupportEditMenu.CanRedo()
        {
            return (false);
        }

        /// <summary>Checks whether cut operation is enabled for this control.</summary>
        /// <returns>true if cut operation is allowed for this control.</returns>
        public virtual bool CanCut()
        {
            return true;
        }

        /// <summary>Checks whether copy operation is enabled for this control.</summary>
        /// <returns>true if copy operation is allowed for this control.</returns>
        public virtual bool CanCopy()
        {
            return false;
        }

        /// <summary>Checks whether paste operation is enabled for this control.</summary>
        public virtual bool CanPaste()
        {
            // if we've previous made a copy or cut operation, then we have something
            // to paste and so can paste
            if (this.copiedNode != null)
            {
                if (this.IsCut)
                {
                    return this.IsDragMoveAllowed(this.copiedNode, this.SelectedNode);
                }
                else
                {
                    return this.IsDragCopyAllowed(this.copiedNode, this.SelectedNode);
                }
            }

            return false;
        }

        /// <summary>Checks whether delete operation is enabled for this control.</summary>
        public virtual bool CanDelete()
        {
            return true;
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            return false;
        }

        /// <summary>Checks whether rename operation is enabled for this control.</summary>
        /// <returns>true if rename operation is allowed for this control.</returns>
        public virtual bool CanRename()
        {
            return true;
        }

        void ISupportEditMenu.Undo()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Redo()
        {
            throw new NotSupportedException();
        }

        /// <summary>Marks the selected node to be moved by the next paste.</summary>
        public virtual void Cut()
        {
            if (this.copiedNode != null && this.IsCut)
            {
                this.IsCut = false;
            }

            this.copiedNode = this.SelectedNode;
            this.IsCut = true;
        }

        /// <summary>Marks the selected node to be copied by the next paste.</summary>
        public virtual void Copy()
        {
            if (this.copiedNode != null && this.IsCut)
            {
                this.IsCut = false;
            }

            this.copiedNode = this.SelectedNode;
            this.IsCut = false;
        }

        /// <summary>Moves or copies the marked node into the selected node.</summary>
        public virtual void Paste()
        {
            if (this.IsCut)
            {
                this.MoveTreeNode(this.copiedNode, this.SelectedNode, -1);

                // Got it cut-ed, so don't paste it multiple times
                this.IsCut = false;
            }
            else
            {
                this.CopyTreeNode(this.copiedNode, this.SelectedNode, -1);
            }
        }

        public virtual void Delete()
        {
            this.DeleteTreeNode(this.SelectedNode);
        }

        void ISupportEditMenu.SelectAll()
        {
            throw new NotSupportedException();
        }

        protected virtual bool ShouldHotTrack(TreeNode node)
        {
            return true;
        }

        /********************************************************************************
         * Overrides
         * --------------------------------
         * TreeView overrides to provide additional functionaliy beyond that of the
         * normal TreeView control.
         * 
         #*********************************************************************************/
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.HotTracking)
            {
                TreeNode node = this.GetNodeAt(e.Location);
                if (node != null)
                {
                    /*
                     * Adjust the bounds used to check if we're hovering over one 
                     * of the nodes
                     */
                    Rectangle adjustedBounds = new Rectangle(
                        node.Bounds.X - 16 - 2,
                        node.Bounds.Y,
                        node.Bounds.Width + 16 + 2,
                        node.Bounds.Height);

                    this.HotNode = adjustedBounds.Contains(e.Location) 
                        && this.ShouldHotTrack(node) 
                        ? node : null;
                }
                else
                {
                    this.HotNode = null;
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // If the mouse leaves the tree view, remove all hot tracking
            if (this.HotTracking)
            {
                this.HotNode = null;
            }
        }

        protected sealed override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);

            if (this.CanDrag(e.Item as TreeNode))
            {
                this.SelectedNode = e.Item as TreeNode;

                DataObject data = new DataObject();
                data.SetData(typeof(TreeNode), e.Item);
                this.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeNode node = this.GetNodeAt(p);
            TreeNode source = null;

            /*
             * Figure out if we need to invalidate a few rectangles to force
             * the painting of the drag/drop drawing
             */
            if (this.dragDropTarget != node)
            {
                // --- Point to invalid rectangles that. We'll need to force a redraw
                //     of them to properly paint our drag/drop arrows ---
                Rectangle originalInvalidateRect = this.dragDropTarget != null ? this.dragDropTarget.Bounds : Rectangle.Empty;
                originalInvalidateRect.Inflate(1, 1);

                Rectangle newInvalidateRect = node != null ? node.Bounds : Rectangle.Empty;
                newInvalidateRect.Inflate(1, 1);

                this.dragDropTarget = node;

                // --- Invalidate our rectangles ---
                this.Invalidate(originalInvalidateRect);
                this.Invalidate(newInvalidateRect);
                this.Update();
            }
            
            /*
             * Now, let's figure out if we should allow a drop and what kind: 
             *      1. We're dragging from inside the tree or outside
             *      2. We're over a valid target for a drop or not
             *      3. We're copying or moving
             */

            // Get the source node	
            if (drgevent.Data.GetDataPresent(typeof(TreeNode)))
            {
                source = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
            }

            if (node == null)
            {
                drgevent.Effect = DragDropEffects.None;
            }
            else
            {
                bool isDragCopy = (drgevent.KeyState & 8) == 8;
                drgevent.Effect = this.GetDragEffect(source, node, isDragCopy);
            }
        }

        protected sealed override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);

            if (this.dragDropTarget != null)
            {
                Rectangle invalidateRect = this.dragDropTarget.Bounds;
                invalidateRect.Inflate(1, 1);
                this.dragDropTarget = null;

                // Invalidate the rect where the drag/drop marker was painted and repaint it
                this.Invalidate(invalidateRect);
                this.Update();
            }
        }

        protected sealed override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            if (this.dragDropTarget != null)
            {
                Rectangle invalidateRect = this.dragDropTarget.Bounds;
                invalidateRect.Inflate(1, 1);
                this.dragDropTarget = null;

                // Invalidate the rect where the drag/drop marker was painted and repaint it
                this.Invalidate(invalidateRect);
                this.Update();
            }

            // Get the source node	
            TreeNode source = null;
            if (drgevent.Data.GetDataPresent(typeof(TreeNode)))
            {
                source = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
            }

            Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeNode target = this.GetNodeAt(p);
            if (source == null ||
                target == null)
            {
                return;
            }

            if (drgevent.Effect == DragDropEffects.Move)
            {
                int index = -1;

                // If we're not dragging and dropping onto a composite node,
                // then make the index equal to the index of the target node
                // so that we put the source node BEFORE the target node
                if (!this.IsComposite(target) &&
                    target.Parent != null)
                {
                    index = target.Index;
                    target = target.Parent;
                }
                this.MoveTreeNode(source, target, index);
            }
            else if (drgevent.Effect == DragDropEffects.Copy)
            {
                int index = -1;

                // If we're not dragging and dropping onto a composite node,
                // then make the index equal to the index of the target node
                // so that we put the source node BEFORE the target node
                if (!this.IsComposite(target) &&
                    target.Parent != null)
                {
                    index = target.Index;
                    target = target.Parent;
                }
                this.CopyTreeNode(source, target, index);
            }
        }

        protected sealed override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            e.CancelEdit = this.preventEdit;

            base.OnBeforeLabelEdit(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // If the user isn't currently editing, and they've hit the delete key
            // then allow the tree to delete this node
            if (!this.IsEditing)
            {
                if (keyData == Keys.F2)
                {
                    if (this.CanRename())
                    {
                        this.Rename();
                    }

                    return true;
                }
                else if (keyData == Keys.Delete)
                {
                    if (this.CanDelete())
                    {
                        this.Delete();
                    }

                    return true;
                }
                else if (keyData == (Keys.Control | Keys.X))
                {
                    if (this.CanCut())
                    {
                        this.Cut();
                    }

                    return true;
                }
                else if (keyData == (Keys.Control | Keys.C))
                {
                    if (this.CanCopy())
                    {
                        this.Copy();
                    }

                    return true;
                }
                else if (keyData == (Keys.Control | Keys.V))
                {
                    if (this.CanPaste())
                    {
                        this.Paste();
                    }

                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // Prevent editing until we want to do another edit
            this.preventEdit = true;

            base.OnAfterLabelEdit(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            // If we're in auto collpase mode, then we need to collapse
            // all the other nodes AFTER we select this node (yes we process 
            // collapses and expansions that may result from a select)
            if (this.AutoCollapseMode)
            {
                // Expand myself first
                e.Node.Expand();

                // Collapse my siblings next
                if (e.Node.Parent != null)
                {
                    foreach (TreeNode sibling in e.Node.Parent.Nodes)
                    {
                        if (sibling != e.Node)
                        {
                            sibling.Collapse();
                        }
                    }
                }
                else
                {
                    foreach (TreeNode sibling in this.Nodes)
                    {
                        if (sibling != e.Node)
                        {
                            sibling.Collapse();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default drawing method, we've turned on OwnerText drawing so we need to
        /// draw the caption each time the control is redrawn.
        /// </summary>
        /// <param name="e"></param>
        protected sealed override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);

            // If the bound height is 0, then the items have been paged off the top
            // and while it may not be ncessary, it's probably safest to skip drawing.
            if (e.Bounds.Height == 0)
            {
                return;
            }

            /*
             * Should we draw the tree node at all?
             */
            if (!this.Visible ||
                this.suspendDrawing > 0)
            {
                return;
            }

            bool isDragOver = e.Node == this.dragDropTarget && this.SelectedNode != e.Node;
            bool isSelected =
                this.Enabled &&
                ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected || isDragOver);

            bool isNodeDisabled = this.ShowNodeDisabled(e.Node);
            bool isHot = this.HotTracking && this.HotNode == e.Node;

            Rectangle bounds = this.RightToLeft == RightToLeft.No ?
                e.Bounds :
                new Rectangle(
                    this.ClientSize.Width - e.Bounds.Left - e.Bounds.Width - 1,
                    e.Bounds.Y,
                    e.Bounds.Width,
                    e.Bounds.Height);

            /*
             * Should we draw under edit?  
             */
            if (!e.Node.IsEditing)
            {
                // Paint the node caption with its background
                TextFormatFlags flags =
                    TextFormatFlags.HorizontalCenter | // RTL Layout, use HorizontalCenter instead of Left
                    TextFormatFlags.NoClipping |
                    TextFormatFlags.NoPrefix |
                    TextFormatFlags.SingleLine |
                    TextFormatFlags.VerticalCenter;

                // Fix text position issue due to missing TextFormatFlags.NoPadding
                flags |= TextFormatFlags.NoPadding;

                if (this.RightToLeft == RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                Color backgroundColor = this.BackColor;
                Color textColor = this.ForeColor;

                if (isNodeDisabled)
                {
                    if (isSelected)
                    {
                        textColor = Color.FromArgb(150, 150, 150);
                        backgroundColor = Color.FromArgb(235, 235, 235);
                    }
                    else
                    {
                        textColor = Color.FromArgb(SystemColors.GrayText.ToArgb());
                    }
                }
                // Not disabled 
                else
                {
                    if (isSelected)
                    {
                        backgroundColor = Color.FromArgb(SystemColors.Highlight.ToArgb());
                        textColor = Color.FromArgb(SystemColors.HighlightText.ToArgb());
                    }
                }

                using (Brush backgroundBrush = new SolidBrush(backgroundColor))
                {
                    // Only fill the background within the specified region
                    e.Graphics.FillRectangle(backgroundBrush, bounds);
                }

                // Draw the text
                // Note: when we're doing a DragDrop operation, this
                //        control draws off of its client rectangle but the DoDrawDrag
                //        paints all over our client rectangle, so that when we type text
                //        in the label when we're doing a drag drop, the "pasted" text
                //        shows up where the DrawDrag is...
                //        
                //          This may either be a .NET bug, or it may be as intended since
                //          they have a central class that controls all the drawing and if
                //          it sees a DragDrop operation it probably blasts all over the 
                //          client area.
                if (isHot)
                {
                    using (Font f = new Font(this.Font, FontStyle.Underline))
                    {
                        TextRenderer.DrawText(
                        e.Graphics,
                        e.Node.Text,
                        f,
                        e.Bounds,
                        textColor,
                        backgroundColor,
                        flags);
                    }
                }
                else
                {
                    TextRenderer.DrawText(
                        e.Graphics,
                        e.Node.Text,
                        this.Font,
                        e.Bounds,
                        textColor,
                        backgroundColor,
                        flags);
                }

                // Since windows doesn't paint focus rects for focused items inside the 
                // treeview if it loses focus, or if the treeview isn't full with nodes, 
                // we'll add this focus code so that we can selected nodes when we lose 
                // focus and if they're not wide enough to fill the width of the tree
                // [We don't want to have this
                // focus rect drawn when we're doing a drag over the item.  Previously,
                // when we were drag/dropping a folder over itself, we would paint both 
                // the focus rect and the drag/drop target rect]
                //
                // We need to adjust the rectangle by 1 pixel to avoid the focus rect
                // from overlapping previously drawn rects.
                //
                Rectangle focusRect = new Rectangle(bounds.X, e.Bounds.Y, e.Bounds.Width + 1, e.Bounds.Height);

                if (this.ContainsFocus && isSelected && !isDragOver)
                {
                    DrawingUtil.DrawFocusRectangle(
                        e.Graphics,
                        focusRect,
                        isNodeDisabled ? SystemColors.GrayText : SystemColors.WindowText,
                        SystemColors.Window,
                        false);
                }
                else
                {
                    // This will paint a pixel to the right of the bound and a pixel below the
                    // bound so that the next node, if space is available, is cleared with a
                    // window background color.
                    e.Graphics.DrawRectangle(SystemPens.Window, focusRect.X, focusRect.Y, focusRect.Width - 1, focusRect.Height - 1);
                }
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Turn off double buffering since we're draw owner draw the selected
            // items in our own rectangle.
            if (m.Msg == WmEraseBackground)
            {
                m.Msg = 0;

                // Don't pass this off to the base class, it erases our rectangle
                // otherwise
                return;
            }
            // Stop any updates to the tree while we're supsend drawing.
            else if (m.Msg == WmPaint && this.suspendDrawing > 0)
            {
                // We'll paint the tree ourselves with our own rectangle while we're
                // suspending drawing.
                using (Graphics g = this.CreateGraphics())
                {
                    g.FillRectangle(SystemBrushes.Window, 0, 0, this.Width, this.Height);
                }

                m.Msg = 0;

                return;
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        #endregion Overrides

        /********************************************************************************
         * Drag drop methods
         * ---------------------------
         * Drag drop methods.
         * 
         **********************************************************************************/
        #region Drag drop methods

        /// <summary>
        /// Gets whether or not dragging the specified node is allowed.
        /// </summary>
        /// <param name="node">Node to drag.</param>
        /// <returns>Returns true if the drag is allowed.</returns>
        protected virtual bool CanDrag(TreeNode node)
        {
            return true;
        }

        /// <summary>
        /// Default method to determine what drag effect should be shown to the user.
        /// </summary>
        /// <param name="source">Node to be dragged/dropped.</param>
        /// <param name="target">Node target that we are hovering the mouse/drag/drop 
        /// pointer over.</param>
        /// <param name="isDragCopy">Whether or not a drag copy is being done.</param>
        /// <returns>The drag drop effects that should be shown to the user.</returns>
        protected virtual DragDropEffects GetDragEffect(TreeNode source, TreeNode target, bool isDragCopy)
        {
            if (isDragCopy)
            {
                if (this.IsDragCopyAllowed(source, target))
                {
                    return DragDropEffects.Copy;
                }
                else
                {
                    return DragDropEffects.None;
                }
            }
            else
            {
                if (this.IsDragMoveAllowed(source, target))
                {
                    return DragDropEffects.Move;
                }
                else
                {
                    return DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified node can be dropped over the target
        /// node as a drag/drop copy.
        /// </summary>
        /// <param name="source">Node to be dragged/dropped.</param>
        /// <param name="target">Node target that we are hovering the mouse/drag/drop 
        /// pointer over.</param>
        /// <returns>Returns true if the copy would complete successfully.</returns>
        protected virtual bool IsDragCopyAllowed(TreeNode source, TreeNode target)
        {
            // By default, it's always acceptable to do a copy operation
            return true;
        }

        /// <summary>
        /// Determines whether the specified node can be dropped over the target
        /// node as a drag/drop move.
        /// </summary>
        /// <param name="source">Node to be dragged/dropped.</param>
        /// <param name="target">Node target that we are hovering the mouse/drag/drop 
        /// pointer over.</param>
        /// <returns>Returns false if dropping the source node on the destination node 
        /// would cause a circular reference, otherwise true.</returns>
        protected virtual bool IsDragMoveAllowed(TreeNode source, TreeNode target)
        {
            // Determine if the two nodes are the same
            if (source == target)
            {
                return false;
            }

            // Determine if the drag/drop is a parent onto a child node (even a grandparent onto a grandchild)
            if (this.IsAncestor(source, target))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether or not the specified node is composite or not.
        /// This is used to determine whether or not a drag/drop asking us to
        /// insert a node before another node or if the drag/drop is asking us
        /// to drop the node into the node.
        /// </summary>
        /// <param name="node">Node to test for composite-ness.</param>
        /// <returns>Returns true if a drag/drop should insert into this node.
        /// Returns false any drag/drop should insert before this node
        /// into its parent node.</returns>
        protected virtual bool IsComposite(TreeNode node)
        {
            return true;
        }

        /// <summary>
        /// Virtual method for adding the tree node to its parent.  This method isn't
        /// called from any non-virtual parent methods, but rather is a convenient
        /// location to put code to add the specified child node to its parent.  Implement
        /// this method so that the tree works smoothly with a hook into your data structure.
        /// This method may be called by any number of other methods if it's implemented.
        /// <remarks>This method is called identically for cuts and copies of tree nodes.</remarks>
        /// </summary>
        /// <param name="node">Node to add to its parent</param>
        /// <param name="parent">Parent node to add the node to.</param>
        protected virtual void AddTreeNode(TreeNode node, TreeNode parent, int index)
        {
        }

        /// <summary>
        /// Virtual method for deleting this tree node. This method isn't
        /// called from any non-virtual parent methods, but rather is a convenient
        /// location to put code to delete the specified child node.  Implement
        /// this method so that the tree works smoothly with a hook into your data structure.
        /// This method may be called by any number of other methods if it's implemented.
        /// </summary>
        /// <param name="node">Node to delete.</param>
        protected virtual void DeleteTreeNode(TreeNode node)
        {
        }

        /// <summary>
        /// Virtual method for moving the specified node to its new parent.  This method isn't
        /// called from any non-virtual parent methods, but rather is a convenient
        /// location to put code to move the specified child node to its new parent.  Implement
        /// this method so that the tree works smoothly with a hook into your data structure.
        /// This method may be called by any number of other methods if it's implemented.
        /// <remarks>This method is called exclusively for cuts and drag drops of tree nodes.</remarks>
        /// </summary>
        /// <param name="node">Node to move to its new parent</param>
        /// <param name="parent">Parent node to move the node to.</param>
        protected virtual void MoveTreeNode(TreeNode node, TreeNode parent, int index)
        {
        }

        /// <summary>
        /// Virtual method for copying the node to its new parent.  This method isn't
        /// called from any non-virtual parent methods, but rather is a convenient
        /// location to put code to copy the specified child node to its new parent.
        /// Implement this method so that the tree works smoothly with a hook into 
        /// your data structure.
        /// This method may be called by any number of other methods if it's implemented.
        /// <remarks>This method is called exclusively for copies of tree nodes.</remarks>
        /// </summary>
        /// <param name="sourceNode">Source node that we'll copy to the parent.</param>
        /// <param name="parent">Parent node to copy the source node to.</param>
        /// <param name="index">Node index to insert the node at or -1 to add it to the end.</param>
        protected virtual void CopyTreeNode(TreeNode sourceNode, TreeNode parent, int index)
        {
        }
        #endregion Drag drop methods

        /********************************************************************************
         * Norm/Gray methods
         * ------------------------------
         * Methods for showing nodes as normal and gray
         * 
         #*********************************************************************************/
        #region Norm/Gray methods

        /// <summary>
        /// Draws the node gray.
        /// </summary>
        /// <param name="node">The <see cref="TreeNode"/>
        /// that should be gray.</param>
        protected virtual void DisableNode(TreeNode node)
        {
            // Using a convention of "[Disabled] ", we mark the strings in the icon keys
            // to indicate which nodes are disabled.  This allows our ShowDisabled test to 
            // acheive a bit more speed and allows us to skip changing booleans

            // Set the disabled node images
            if (!node.ImageKey.StartsWith("[Disabled] "))
            {
                string prevKey = node.ImageKey;
                node.ImageKey = "[Disabled] " + node.ImageKey;
                this.EnsureImageExists(node, prevKey, node.ImageKey);
            }

            if (!node.StateImageKey.StartsWith("[Disabled] "))
            {
                string prevKey = node.StateImageKey;
                node.StateImageKey = "[Disabled] " + node.StateImageKey;
                this.EnsureImageExists(node, prevKey, node.StateImageKey);
            }

            if (!node.SelectedImageKey.StartsWith("[Disabled] "))
            {
                string prevKey = node.SelectedImageKey;
                node.SelectedImageKey = "[Disabled] " + node.SelectedImageKey;
                this.EnsureImageExists(node, prevKey, node.SelectedImageKey);
            }

            // Set the disabled node
            if (!this.disabledNodes.Contains(node))
            {
                this.disabledNodes.Add(node);
            }
        }

        /// <summary>
        /// Draws the node normal.
        /// </summary>
        /// <param name="node">The <see cref="TreeNode"/>
        /// that should be normal.</param>
        protected virtual void EnableNode(TreeNode node)
        {
            // Set the node image back to normal
            if (node.ImageKey.StartsWith("[Disabled] "))
            {
                node.ImageKey = node.ImageKey.Remove(0, ("[Disabled] ").Length);
            }

            if (node.StateImageKey.StartsWith("[Disabled] "))
            {
                node.StateImageKey = node.StateImageKey.Remove(0, ("[Disabled] ").Length);
            }

            if (node.SelectedImageKey.StartsWith("[Disabled] "))
            {
                node.SelectedImageKey = node.SelectedImageKey.Remove(0, ("[Disabled] ").Length);
            }

            // Remove it from the disabled node list
            this.disabledNodes.Remove(node);
        }

        /// <summary>
        /// Method for whether or not this node should be drawn as disabled.
        /// </summary>
        /// <param name="node">Node to get the show disabled state for.</param>
        /// <returns>Returns true to show a node disabled (painted gray) or false 
        /// to show it enabled (painted normal black).</returns>
        protected virtual bool ShowNodeDisabled(TreeNode node)
        {
            if (node == null)
            {
                return false;
            }

            return this.IsNodeDisabled(node);
        }

        /// <summary>
        /// Gets whether or not the specified node is disabled.
        /// </summary>
        /// <param name="node">Node to test to see if it's disabled.</param>
        /// <returns>Returns true if the node is disabled.</returns>
        protected virtual bool IsNodeDisabled(TreeNode node)
        {
            return this.disabledNodes.Contains(node);
        }
        #endregion Norm/Gray methods

        /********************************************************************************
         * Add move and remove node methods
         * --------------------
         * Add move and remove node methods
         * 
         #*********************************************************************************/
        #region Add move and remove node methods

        protected void AddNode(TreeNode node, TreeNode parent, int index)
        {
            if (parent != null)
            {
                if (index == -1)
                {
                    parent.Nodes.Add(node);
                }
                else
                {
                    parent.Nodes.Insert(index, node);
                }
            }
            else
            {
                if (index == -1)
                {
                    this.Nodes.Add(node);
                }
                else
                {
                    this.Nodes.Insert(index, node);
                }
            }
        }

        protected void MoveNode(TreeNode node, TreeNode parent, int index)
        {
            this.RemoveNode(node);
            this.AddNode(node, parent, index);
        }

        protected void RemoveNode(TreeNode node)
        {
            if (node.Parent == null)
            {
                this.Nodes.Remove(node);
            }
            else
            {
                node.Parent.Nodes.Remove(node);
            }
        }
        #endregion Add move and remove node methods

        /********************************************************************************
         * DND Helpers
         * --------------------------------------
         * Helper methods for DND
         * 
         #*********************************************************************************/
        #region DND Helpers
        /// <summary>
        /// Determine if the specified descedent node is a child or grandchild or ...
        /// node of the specified ancestor node.
        /// </summary>
        /// <param name="ancestor">Ancestor node to test if it's an ancestor.</param>
        /// <param name="descendent">Descendent node to test if it's a descendent
        /// from the ancestor.</param>
        /// <returns>Returns true if the descendent is only a child or grandchild or
        /// even greated-grandchild or ... of the ancestor.</returns>
        private bool IsAncestor(TreeNode ancestor, TreeNode descendent)
        {
            if (ancestor == descendent || descendent == null)
            {
                return false;
            }

            TreeNode parent = descendent.Parent;
            while (parent != null)
            {
                if (parent == ancestor)
                {
                    return true;
                }

                parent = parent.Parent;
            }

            return false;
        }

        private void EnsureImageExists(TreeNode node, string oldImageKey, string newImageKey)
        {
            if (this.ImageList.Images.ContainsKey(oldImageKey) && !this.ImageList.Images.ContainsKey(newImageKey))
            {
                Image renderedFolderImage = new Bitmap(this.ImageList.ImageSize.Width, this.ImageList.ImageSize.Height);

                using (Graphics g = Graphics.FromImage(renderedFolderImage))
                {
                    ControlPaint.DrawImageDisabled(g, this.ImageList.Images[oldImageKey], 0, 0, this.BackColor);
                }

                // This disabled image can be used by other nodes as well so make sure it exists
                this.ImageList.Images.Add(newImageKey, renderedFolderImage);
            }
        }
        #endregion DND Helpers

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
