using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Provides a hub so tools can edit Revision items within the context of Quick Fields.
    /// </summary>
    /// <remarks>
    /// This class acts as a bridge between the old tree system used in Quick Fields and the new tree system used in 
    /// Batch Processor. Quick Fields previously only supported one tree, but revisions have been moved to a new tree
    /// to make their copy and drag and drop functionality more streamlined. This class is directly used as the 
    /// ISessionTreeManager for Batch Processor. It includes two trees that it passes the inputs to.
    /// </remarks>
    internal class QFSessionTreeView : ISessionTreeManager
    {
        public ISessionTree RevisionTree
        {
            get
            {
                // When the Batch Processor has no revision tree yet, a fresh no-op tree is
                // returned so callers never need a null check; each call creates a new instance.
                ISessionTree tree = BPManager.Instance.RevisionTree;
                if (tree == null)
                {
                    tree = new DefaultTree();
                }
                return tree;
            }
        }
        
        public ISessionTree ConfigurationTree
        {
            get
            {
                // Same fallback as RevisionTree: a missing session tree becomes a no-op tree whose
                // edits are silently dropped.
                ISessionTree tree = BPManager.Instance.SessionTree;
                if (tree == null)
                {
                    tree = new DefaultTree();
                }
                return tree;
            }
        }
        
        public ISessionItem SelectedItem
        {
            get { return BPManager.Instance.CurrentItem; }
            set
            {
                //Both trees can select items, this is to ensure only one is selected at a time
                ISessionTree currentTree = (lastSelectedItem == null) ? null : GetItemTree(lastSelectedItem);
                ISessionTree newTree = GetItemTree(value);
                lastSelectedItem = value;
                // When both trees are fallback trees they are distinct instances, so this equality
                // fails even though neither tree holds a real selection.
                if (currentTree == newTree)
                {
                    // If value and lastSelectedItem are both null, currentTree is null and this
                    // line throws a NullReferenceException.
                    currentTree.SelectedItem = value;
                }
                else
                {
                    //Deselects the other tree
                    if (RevisionTree != newTree)
                    {
                        RevisionTree.SelectedItem = null;
                    }

                    if (ConfigurationTree != newTree)
                    {
                        ConfigurationTree.SelectedItem = null;
                    }

                    newTree.SelectedItem = value;
                }
            }
        }

        public bool IsEditingItem
        {
            get { return ConfigurationTree.IsEditingItem || RevisionTree.IsEditingItem; }
        }

        public bool IsDraggingItem
        {
            get { return ConfigurationTree.IsDraggingItem || RevisionTree.IsDraggingItem; }
        }

        public void SetSession(ISession session)
        {
            ConfigurationTree.SetSession(session);
            RevisionTree.SetSession(session);
        }

        public void AddItem(ISessionItem parent, ISessionItem sessionItem)
        {
            GetItemTree(sessionItem).AddItem(parent, sessionItem);
        }

        public void RemoveItem(ISessionItem sessionItem)
        {
            GetItemTree(sessionItem).RemoveItem(sessionItem);
        }

        public void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index)
        {
            GetItemTree(sessionItem).InsertItem(parent, sessionItem, index);
        }

        public void MoveItem(ISessionItem childItem, ISessionItem newParent, int index)
        {
            GetItemTree(childItem).MoveItem(childItem, newParent, index);
        }

        public void UpdateItem(ISessionItem sessionItem)
        {
            GetItemTree(sessionItem).UpdateItem(sessionItem);
        }

        public void RenameItem(ISessionItem sessionItem)
        {
            GetItemTree(sessionItem).RenameItem(sessionItem);
        }

        public void ChangeItem(ISessionItem sessionItem, ISessionItem newItem)
        {
            GetItemTree(sessionItem).ChangeItem(sessionItem, newItem);
        }

        public void SuspendUpdate()
        {
            ConfigurationTree.SuspendUpdate();
            RevisionTree.SuspendUpdate();
        }

        public void ResumeUpdate()
        {
            ConfigurationTree.ResumeUpdate();
            RevisionTree.ResumeUpdate();
        }

        /// <summary>
        /// Gets the tree that contains the session item.
        /// </summary>
        /// <param name="sessionItem">Session item to capture.</param>
        /// <returns>Tree containing the given session item.</returns>
        public ISessionTree GetItemTree(ISessionItem sessionItem)
        {
            // Routing rule: any IRevisionItem goes to the revision tree and everything else,
            // including null, goes to the configuration tree.
            var revItem = sessionItem as IRevisionItem;
            if (revItem != null)
            {
                return RevisionTree;
            }
            else
            {
                return ConfigurationTree;
            }
        }

        public ISessionItem FindItem(string key)
        {
            ISessionItem item = ConfigurationTree.FindItem(key);

            // Some plugins may search for revision keys before one has been loaded, or out of context
            if (item == null && QFManager.CurrentSession.DocumentManager != null)
            {
                item = QFManager.CurrentSession.DocumentManager.FindItem(key);
            }

            return item;
        }

        public ISessionItem FindConfigurationItem(string key)
        {
            ISessionItem item = ConfigurationTree.FindItem(key);
            return item;
        }

        public ISessionItem FindRevisionItem(string key)
        {
            ISessionItem item = null;
            if (QFManager.CurrentSession.DocumentManager != null)
            {
                item = QFManager.CurrentSession.DocumentManager.FindItem(key);
            }
            return item;
        }

        private class DefaultTree : ISessionTree
        {
            public ISessionItem SelectedItem
            {
                get { return BPManager.Instance.CurrentItem; }
                // Setting the selection is ignored, so the getter keeps reporting BPManager's
                // current item.
                set { }
            }
            public bool IsEditingItem { get { return false; } }
            public bool IsDraggingItem { get { return false; } }

            public void SetSession(ISession session) { }

            public void AddItem(ISessionItem parent, ISessionItem sessionItem) { }

            public void RemoveItem(ISessionItem sessionItem) { }

            public void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index) { }

            public void MoveItem(ISessionItem childItem, ISessionItem newParent, int index) { }

            public void UpdateItem(ISessionItem sessionItem) { }

            public void RenameItem(ISessionItem sessionItem) { }

            public void ChangeItem(ISessionItem sessionItem, ISessionItem newItem) { }

            public void SuspendUpdate() { }

            public void ResumeUpdate() { }

            public ISessionItem FindItem(string itemKey) { return null; }
        }

        private ISessionItem lastSelectedItem;
    }
}
