using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The session tree pane: the session's configuration (document classes, processes and the rest
    /// its items show) in a <see cref="SessionTree"/>, with the configuration tree's drag rules.
    /// </summary>
    public class SessionTreeViewer : BackendUserControl, ISessionTreeViewer
    {
        private readonly SessionTree uxSessionTree;
        private readonly ConfigurationDragDrop dragDropHandler;
        private int treeSplitterDistance;
        private TreeToggleState toggleState = TreeToggleState.Configuration;
        private EventHandler<Obnevio.EventArgs<Control>> stoleFocus;

        public SessionTreeViewer()
            : this("SessionTreeView")
        {
        }

        public SessionTreeViewer(string key)
        {
            uxSessionTree = new SessionTree();
            uxSessionTree.Name = "uxSessionTree";
            uxSessionTree.Dock = DockStyle.Fill;
            // Without AllowDrop the tree receives no drop events for the drag handler built below.
            uxSessionTree.AllowDrop = true;
            uxSessionTree.GotFocus += SessionTree_GotFocus;
            Controls.Add(uxSessionTree);
            BackColor = SystemColors.Window;
            Name = "SessionTreeViewer";
            Key = key;
            // Built last, once the tree is configured and added; Dispose hands the same tree back
            // to its Cleanup.
            dragDropHandler = new ConfigurationDragDrop(uxSessionTree);
        }

        /// <summary>The item that was selected before the current selection.</summary>
        public ISessionItem PreviousSelectedTreeItem
        {
            get { return uxSessionTree.PreviousSelectedTreeItem; }
        }

        /// <summary>
        /// While set, the tree taking the focus raises no <see cref="StoleFocus"/>, so a selection made
        /// in code can finish before the focus moves.
        /// </summary>
        public bool SuspendFocusingEvents { get; set; }

        public ISessionItem SelectedItem
        {
            get { return uxSessionTree.SelectedTreeItem; }
            // Setting goes through SelectItem, so it is marshalled to the UI thread, and an item
            // not in the tree leaves the selection unchanged.
            set { SelectItem(value); }
        }

        public bool IsEditingItem
        {
            get
            {
                if (InvokeRequired)
                {
                    // Editing state is read on the UI thread; a call from another thread waits for
                    // the answer.
                    return (bool)Invoke(new IsEditingDelegate(() => uxSessionTree.IsEditingItem));
                }
                return uxSessionTree.IsEditingItem;
            }
        }

        public bool IsDraggingItem
        {
            get { return uxSessionTree.IsDraggingItem; }
        }

        /// <summary>The session tree has no splitter of its own; the distance is kept for the session's layout.</summary>
        public int TreeSplitterDistance
        {
            get { return treeSplitterDistance; }
            set { treeSplitterDistance = value; }
        }

        /// <summary>The view the session's tree toggle shows; this viewer is the configuration view.</summary>
        public TreeToggleState ToggleState
        {
            get { return toggleState; }
            set { toggleState = value; }
        }

        /// <summary>Raised when the session tree takes the focus, unless focusing events are suspended.</summary>
        public event EventHandler<Obnevio.EventArgs<Control>> StoleFocus
        {
            add { stoleFocus += value; }
            remove { stoleFocus -= value; }
        }

        /// <summary>Shows the session's items; null empties the tree.</summary>
        public void SetSession(ISession session)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the call. The same
                // pattern guards every item call that changes the tree.
                Invoke(new Action<ISession>(SetSession), session);
                return;
            }
            // The root passes through null before the new session is set, so setting the session
            // that is already shown still goes from an empty tree to the session, not from the
            // session to itself.
            uxSessionTree.RootItem = null;
            uxSessionTree.RootItem = session;
        }

        public void AddItem(ISessionItem parent, ISessionItem sessionItem)
        {
            if (InvokeRequired)
            {
                Invoke(new AddItemInvokeDelegate(AddItem), new object[] { parent, sessionItem });
                return;
            }
            uxSessionTree.AddItem(parent, sessionItem);
        }

        public void RemoveItem(ISessionItem sessionItem)
        {
            if (InvokeRequired)
            {
                Invoke(new ItemInvokeDelegate(RemoveItem), new object[] { sessionItem });
                return;
            }
            uxSessionTree.RemoveItem(sessionItem);
        }

        public void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index)
        {
            if (InvokeRequired)
            {
                Invoke(new InsertItemInvokeDelegate(InsertItem), new object[] { parent, sessionItem, index });
                return;
            }
            uxSessionTree.InsertItem(parent, sessionItem, index);
        }

        public void MoveItem(ISessionItem childItem, ISessionItem newParent, int index)
        {
            if (InvokeRequired)
            {
                Invoke(new MoveItemInvokeDelegate(MoveItem), new object[] { childItem, newParent, index });
                return;
            }
            uxSessionTree.MoveItem(childItem, newParent, index);
        }

        public void UpdateItem(ISessionItem sessionItem)
        {
            if (InvokeRequired)
            {
                // Unlike the other item calls, this one is queued with BeginInvoke. A worker
                // thread does not wait for the update, which may run after the caller has gone on.
                BeginInvoke(new ItemInvokeDelegate(UpdateItem), new object[] { sessionItem });
                return;
            }
            uxSessionTree.Update(sessionItem);
        }

        public void RenameItem(ISessionItem sessionItem)
        {
            if (InvokeRequired)
            {
                Invoke(new ItemInvokeDelegate(RenameItem), new object[] { sessionItem });
                return;
            }
            uxSessionTree.RenameItem(sessionItem);
        }

        public void ChangeItem(ISessionItem sessionItem, ISessionItem newItem)
        {
            if (InvokeRequired)
            {
                Invoke(new ChangeItemInvokeDelegate(ChangeItem), new object[] { sessionItem, newItem });
                return;
            }
            uxSessionTree.ChangeItem(sessionItem, newItem);
        }

        public void SelectItem(ISessionItem sessionItem)
        {
            if (InvokeRequired)
            {
                Invoke(new ItemInvokeDelegate(SelectItem), new object[] { sessionItem });
                return;
            }
            // An item the tree does not show leaves the selection as it is.
            if (sessionItem == null || uxSessionTree.IsItem(sessionItem))
            {
                uxSessionTree.SelectedTreeItem = sessionItem;
            }
        }

        public ISessionItem FindItem(string itemKey)
        {
            return uxSessionTree.FindItem(itemKey);
        }

        /// <summary>
        /// Pair each call with ResumeUpdate; the two pass straight to the tree's BeginUpdate and
        /// EndUpdate.
        /// </summary>
        public void SuspendUpdate()
        {
            uxSessionTree.BeginUpdate();
        }

        public void ResumeUpdate()
        {
            uxSessionTree.EndUpdate();
        }

        public object GetControlProperty(string propertyName, object defaultValue)
        {
            // Only this name is answered; any other property name gets back the caller's default.
            if (propertyName == "IsControlSelected")
            {
                return uxSessionTree.Focused;
            }
            return defaultValue;
        }

        private void SessionTree_GotFocus(object sender, EventArgs e)
        {
            if (!SuspendFocusingEvents && stoleFocus != null)
            {
                stoleFocus(this, new Obnevio.EventArgs<Control>(uxSessionTree));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The drag handler is detached from the tree before base disposal disposes the
                // child controls, while the tree still exists.
                dragDropHandler.Cleanup(uxSessionTree);
            }
            base.Dispose(disposing);
        }
    }
}
