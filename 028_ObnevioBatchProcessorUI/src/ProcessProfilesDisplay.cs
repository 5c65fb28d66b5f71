/*
 * A WinForms user control shows the session's process-profile tree in a SessionTree and serves the
 * session-tree viewer calls by moving each one onto the control's UI thread before passing it to
 * that tree. Initialize binds the tree to the session's process-profiles root. A timer that ticks
 * every 500 ms hides the tree's selection highlight whenever the manager's current item lies
 * outside that root. A companion drag-drop helper is hooked to the tree in the constructor and
 * unhooked when the window handle is destroyed. It limits which items may be dragged and where
 * they may land, and turns a finished drop into a clipboard paste that either copies or moves the
 * item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    public partial class ProcessProfilesDisplay : BackendUserControl, ISessionTreeViewer
    {
        #region Fields
        /// <summary>
        /// Created once in the constructor and kept so that OnHandleDestroyed can detach the same
        /// handler's event subscriptions from the tree.
        /// </summary>
        readonly ProcessProfileDragDrop profilesDragDropHandler;
        private System.ComponentModel.IContainer components;
        protected SessionTree uxProfilesTree;
        private System.Windows.Forms.Timer uxRefreshTimer;
        #endregion

        /// <summary>
        /// The parameterless constructor uses "ProcessProfiles" as the control's key.
        /// </summary>
        public ProcessProfilesDisplay()
            : this("ProcessProfiles")
        {
        }

        public ProcessProfilesDisplay(string key)
        {
            // This must run before the drag-drop handler is built, because the handler subscribes
            // to events on uxProfilesTree, which is null until InitializeComponent creates it.
            InitializeComponent();

            Key = key;
            profilesDragDropHandler = new ProcessProfileDragDrop(uxProfilesTree);
        }

        #region Properties
        public ISessionItem SelectedItem
        {
            get
            {
                return uxProfilesTree.SelectedTreeItem;
            }
            set
            {
                // The setter goes through SelectItem, so assigning from a worker thread is
                // marshalled to the UI thread like the other tree operations.
                SelectItem(value);
            }
        }

        public ISessionItem PreviousSelectedTreeItem
        {
            get
            {
                return uxProfilesTree.PreviousSelectedTreeItem;
            }
        }

        public bool IsEditingItem
        {
            get
            {
                // This reads through GetIsEditingItem, which marshals the read to the UI thread
                // when needed.
                return GetIsEditingItem();
            }
        }

        public bool IsDraggingItem
        {
            get
            {
                return uxProfilesTree.IsDraggingItem;
            }
        }
        #endregion

        #region Methods
        public void Initialize(object sender, IServiceProvider provider)
        {
            ISession session = sender as ISession;
            if (session != null)
            {
                // The root is cleared before the session's profiles root is assigned. A sender
                // that is not an ISession leaves the tree unchanged.
                uxProfilesTree.RootItem = null;
                uxProfilesTree.RootItem = session.ProcessProfilesRoot;
            }
        }

        public void SetSession(ISession session)
        {
        }

        #region ISessionTree members
        public void AddItem(ISessionItem parent, ISessionItem sessionItem)
        {
            // Like most members below, this re-invokes itself on the UI thread with the same
            // arguments and then returns. Invoke blocks the calling thread until the UI thread has
            // run the call.
            if (this.InvokeRequired)
            {
                this.Invoke(new AddItemInvokeDelegate(AddItem), new object[] { parent, sessionItem });
                return;
            }

            uxProfilesTree.AddItem(parent, sessionItem);
        }

        public void RemoveItem(ISessionItem sessionItem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ItemInvokeDelegate(RemoveItem), new object[] { sessionItem });
                return;
            }
            // When the removed item is the current selection, a neighbour or the parent is
            // selected first, so the selection does not stay on the node being removed.
            if (uxProfilesTree.SelectedTreeItem == sessionItem)
            {
                SelectNextItem(sessionItem);
            }
            uxProfilesTree.RemoveItem(sessionItem);
        }

        public void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InsertItemInvokeDelegate(InsertItem), new object[] { parent, sessionItem, index });
                return;
            }

            uxProfilesTree.InsertItem(parent, sessionItem, index);
        }

        public void MoveItem(ISessionItem childItem, ISessionItem newParent, int index)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MoveItemInvokeDelegate(MoveItem), new object[] { childItem, newParent, index });
                return;
            }

            uxProfilesTree.MoveItem(childItem, newParent, index);
        }

        public void UpdateItem(ISessionItem sessionItem)
        {
            if (this.InvokeRequired)
            {
                // Unlike the other members, this uses BeginInvoke, so a background caller returns
                // at once and the update runs later on the UI thread.
                this.BeginInvoke(new ItemInvokeDelegate(UpdateItem), new object[] { sessionItem });
                return;
            }

            uxProfilesTree.Update(sessionItem);
        }

        public void RenameItem(ISessionItem sessionItem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ItemInvokeDelegate(RenameItem), new object[] { sessionItem });
                return;
            }

            uxProfilesTree.RenameItem(sessionItem);
        }

        public void ChangeItem(ISessionItem sessionItem, ISessionItem newItem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangeItemInvokeDelegate(ChangeItem), new object[] { sessionItem, newItem });
                return;
            }

            uxProfilesTree.ChangeItem(sessionItem, newItem);
        }

        public void SelectItem(ISessionItem sessionItem)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ItemInvokeDelegate(SelectItem), new object[] { sessionItem });
                return;
            }

            uxProfilesTree.SelectedTreeItem = sessionItem;
        }

        public bool GetIsEditingItem()
        {
            if (this.InvokeRequired)
            {
                // Invoke returns the delegate's result as an object, which is unboxed here to the
                // bool computed on the UI thread.
                return (bool)this.Invoke(new IsEditingDelegate(GetIsEditingItem));
            }
            return uxProfilesTree.IsEditingItem;
        }

        public ISessionItem FindItem(string itemKey)
        {
            // Unlike its neighbours, this lookup is not marshalled, so it reads the tree on
            // whatever thread calls it.
            return uxProfilesTree.FindItem(itemKey);
        }

        public void SuspendUpdate()
        {
            // This pauses layout of the tree only. Each call is meant to be paired with
            // ResumeUpdate.
            this.uxProfilesTree.SuspendLayout();
        }

        public void ResumeUpdate()
        {
            this.uxProfilesTree.ResumeLayout();
        }

        public object GetControlProperty(string propertyName, object defaultValue)
        {
            // The property name is ignored, and the caller's default is always returned.
            return defaultValue;
        }
        #endregion
        #endregion

        #region Event Handlers
        private void HandleRefreshTimerTicked(object sender, EventArgs e)
        {
            ISessionItem selectedItem = BPManager.Instance.CurrentItem;
            // The highlight stays visible only while the current item has a ProcessProfilesRoot
            // ancestor. With no current item, or with one in another part of the session,
            // HideSelection becomes true.
            this.uxProfilesTree.HideSelection = selectedItem == null || !BPManager.Instance.HasAncestorOfType(selectedItem, SessionItemType.ProcessProfilesRoot);
        }

        /// <summary>
        /// Picks the node to select when a node is removed. It takes the next sibling, or the
        /// previous sibling if the node is last, or the parent if the node is an only child. For
        /// example, with three children, removing index 2 selects index 1 and removing index 0
        /// selects index 1. If the node is not found, nothing changes.
        /// </summary>
        private void SelectNextItem(ISessionItem sessionItem)
        {
            TreeNode node = this.uxProfilesTree.FindTreeNode(sessionItem.Key);
            if (node != null)
            {
                TreeNode nodeToSelect = null;

                if (node.Parent.Nodes.Count > 1)
                {
                    if (node.Index == node.Parent.Nodes.Count - 1)
                    {
                        nodeToSelect = (TreeNode)node.Parent.Nodes[node.Index - 1];
                    }
                    else
                    {
                        nodeToSelect = (TreeNode)node.Parent.Nodes[node.Index + 1];
                    }

                }
                else
                {
                    nodeToSelect = node.Parent;
                }
                // Tree nodes carry their session item in Tag, and selection is set through the
                // item rather than the node.
                this.uxProfilesTree.SelectedTreeItem = nodeToSelect.Tag as ISessionItem;
            }
        }
        #endregion

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // This detaches the drag-drop event handlers from the tree as its window goes away.
            if (profilesDragDropHandler != null)
                profilesDragDropHandler.Cleanup(uxProfilesTree);
            base.OnHandleDestroyed(e);
		}

        protected override void Dispose(bool disposing)
        {
            // The components container owns the refresh timer, so disposing it also disposes the
            // timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessProfilesDisplay));
            this.uxProfilesTree = new SessionTree();
            this.uxRefreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // uxProfilesTree
            // 
            this.uxProfilesTree.AllowDrop = true;
            this.uxProfilesTree.AllowedDragActions = DragDropEffects.Copy | DragDropEffects.Move;
            this.uxProfilesTree.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.uxProfilesTree, "uxProfilesTree");
            this.uxProfilesTree.DragCursor = null;
            this.uxProfilesTree.DragCursorType = DragDropTreeView.DragCursorTypes.UseDragImage;
            this.uxProfilesTree.DragDropFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.uxProfilesTree.DragIconIndex = -1;
            this.uxProfilesTree.DragIconKey = null;
            this.uxProfilesTree.DragNodeOpacity = 0.3;
            this.uxProfilesTree.DragOverNodeBackColor = SystemColors.Highlight;
            this.uxProfilesTree.DragOverNodeForeColor = SystemColors.HighlightText;
            this.uxProfilesTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.uxProfilesTree.HideSelection = false;
            this.uxProfilesTree.ItemHeight = 17;
            this.uxProfilesTree.Name = "uxProfilesTree";
            this.uxProfilesTree.RootItem = null;
            this.uxProfilesTree.SelectedTreeItem = null;
            this.uxProfilesTree.ShowNodeToolTips = true;
            // 
            // uxRefreshTimer
            // 
            this.uxRefreshTimer.Enabled = true;
            this.uxRefreshTimer.Interval = 500;
            this.uxRefreshTimer.Tick += new EventHandler(this.HandleRefreshTimerTicked);
            // 
            // ProcessProfilesDisplay
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxProfilesTree);
            this.Name = "ProcessProfilesDisplay";
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Holds the drag rules for the profiles tree. It decides on drag start and while hovering
    /// whether a drag or drop is allowed, and on completion it turns the drop into a BPClipboard
    /// paste.
    /// </summary>
    internal class ProcessProfileDragDrop
    {
        public ProcessProfileDragDrop(DragDropTreeView tree)
        {
            // Cleanup removes these handlers with new delegate instances. This works because
            // delegate equality compares the target object and the method.
            tree.DragOverNewNode += new TreeViewDragAllowEventHandler(tree_DragOverNewNode);
            tree.DragStart += new TreeViewDragItemStartEventHandler(tree_DragStart);
            tree.DragComplete += new TreeViewDragCompleteEventHandler(tree_DragComplete);
        }

        public void Cleanup(DragDropTreeView tree)
        {
            if (tree != null)
            {
                tree.DragOverNewNode -= new TreeViewDragAllowEventHandler(tree_DragOverNewNode);
                tree.DragStart -= new TreeViewDragItemStartEventHandler(tree_DragStart);
                tree.DragComplete -= new TreeViewDragCompleteEventHandler(tree_DragComplete);
            }
        }

        private void tree_DragStart(object sender, TreeViewDragItemStartEventArgs e)
        {
            // A drag is refused by default and is allowed only for nodes whose item is a
            // ComponentProfile or a Process.
            e.AllowDrag = false;

            ISessionItem draggedItem = e.Node.Tag as ISessionItem;
            if (draggedItem != null)
            {
                e.AllowDrag = (draggedItem.ItemType == SessionItemType.ComponentProfile ||
                    (draggedItem.ItemType == SessionItemType.Process));
            }
        }

        private void tree_DragOverNewNode(object sender, TreeViewDragAllowEventArgs e)
        {
            DragDropTreeView tree = sender as DragDropTreeView;

            e.AllowDrag = false;
            ISessionItem draggedItem = e.SourceNode != null ? e.SourceNode.Tag as ISessionItem : null;
            ISessionItem target = e.TargetNode != null ? e.TargetNode.Tag as ISessionItem : null;
            if (draggedItem != null && target != null)
            {
                // Once both a dragged item and a target item are known, the tree is switched to
                // the standard cursor in place of the drag image.
                if (tree.DragCursorType != DragDropTreeView.DragCursorTypes.UseStandardCursor)
                {
                    tree.DragCursorType = DragDropTreeView.DragCursorTypes.UseStandardCursor;
                }
                // A process may be dropped only when it currently sits under a component profile,
                // and only onto another process or a component profile.
                if (draggedItem.ItemType == SessionItemType.Process)
                {
                    ISessionItem parentProfile = draggedItem.Parent;
                    e.AllowDrag = (parentProfile != null)
                    && (parentProfile.ItemType == SessionItemType.ComponentProfile)
                    && (target.ItemType == SessionItemType.Process || target.ItemType == SessionItemType.ComponentProfile);

                }
                else if (draggedItem.ItemType == SessionItemType.ComponentProfile)
                {
                    // A component profile may be dropped only onto a local or remote profiles
                    // container. It is refused if that container already holds a profile with the
                    // same Name. For example, dragging "Default" onto a container that has
                    // "Default" is refused.
                    e.AllowDrag = target.ItemType == SessionItemType.LocalProcessProfile || target.ItemType == SessionItemType.RemoteProcessProfile;
                    if (e.AllowDrag)
                    {
                        ProcessProfilesBase profiles = target as ProcessProfilesBase;
                        ProcessProfile profile = draggedItem as ProcessProfile;
                        if (profiles != null && profile != null)
                        {
                            foreach (ProcessProfile childProfile in profiles)
                            {
                                if (childProfile.Name == profile.Name)
                                {
                                    e.AllowDrag = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }


        }

        private void tree_DragComplete(object sender, TreeViewDragCompleteEventArgs e)
        {
            // The tree's own node move is turned off, so the drop takes effect only through the
            // clipboard paste below.
            e.PerformDefaultAction = false;

            ISessionItem draggedItem = e.SourceNode.Tag as ISessionItem;
            ISessionItem target = e.TargetNode.Tag as ISessionItem;

            if (draggedItem != null && target != null)
            {
                if (e.Effect == DragDropEffects.Move || e.Effect == DragDropEffects.Copy)
                {
                    // A Copy effect pastes a copy, and a Move effect pastes as a move. Any other
                    // effect does nothing.
                    bool copy = (e.Effect == DragDropEffects.Copy);

                    // The target's type picks the handler. Process and ComponentProfile targets
                    // take a dragged process, and the local and remote profile containers take a
                    // dragged profile.
                    switch (target.ItemType)
                    {
                        case SessionItemType.Process:
                            DoProcessDrag(draggedItem, target as ProcessProxy, copy);
                            break;
                        case SessionItemType.ComponentProfile:
                            DoProcessDrag(draggedItem, target as ProcessProfile, copy);
                            break;
                        case SessionItemType.LocalProcessProfile:
                        case SessionItemType.RemoteProcessProfile:
                            DoProcessProfileDrag(draggedItem, target as ProcessProfilesBase, copy);
                            break;
                    }
                }
            }
        }

        private void DoProcessDrag(ISessionItem draggedItem, ProcessProxy processProxy, bool copy)
        {
            if (draggedItem.ItemType == SessionItemType.Process)
            {
                ISessionItem parent = processProxy.Parent;
                // A process dropped onto another process is pasted into that process's parent
                // profile at the target's position. For example, dropping onto the third process
                // gives index 2.
                int index = (parent as ProcessProfile).IndexOf(processProxy);
                this.HandleDrag(draggedItem, parent, index, copy);
            }
        }

        private void DoProcessDrag(ISessionItem draggedItem, ProcessProfile profile, bool copy)
        {
            if (draggedItem.ItemType == SessionItemType.Process)
            {
                // When a profile is the target, the index is the dragged process's own position as
                // reported by that profile's IndexOf.
                int index = profile.IndexOf(draggedItem as ProcessProxy);

                this.HandleDrag(draggedItem, profile, index, copy);
            }
        }

        private void DoProcessProfileDrag(ISessionItem draggedItem, ProcessProfilesBase profiles, bool copy)
        {
            if (draggedItem.ItemType == SessionItemType.ComponentProfile)
            {
                // A profile dropped onto a container is pasted with -1 as the index rather than a
                // position.
                int index = -1;
                ISessionItem target = profiles;

                this.HandleDrag(draggedItem, target, index, copy);
            }
        }

        /// <summary>
        /// Chooses copy or move. Both paths end in the same BPClipboard.PasteItem call with the
        /// same target and index.
        /// </summary>
        private void HandleDrag(ISessionItem draggedItem, ISessionItem target, int index, bool copy)
        {
            if (copy)
            {
                this.DoCopy(draggedItem, target, index);
            }
            else
            {
                this.DoMove(draggedItem, target, index);
            }
        }

        private void DoCopy(ISessionItem draggedItem, ISessionItem target, int index)
        {
            // DoCopy and DoMove differ only in PasteItem's third argument, which is true here and
            // false for a move. The fourth argument is true in both.
            BPClipboard.PasteItem(target, draggedItem, true, true, index);
        }

        private void DoMove(ISessionItem draggedItem, ISessionItem target, int index)
        {
            BPClipboard.PasteItem(target, draggedItem, false, true, index);
        }
    }
}
