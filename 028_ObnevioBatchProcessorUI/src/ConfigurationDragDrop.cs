/*
 * Restricts drag and drop in the configuration tree to moving process groups and document classes,
 * and carries out each move through the shared item processor instead of the tree's own node move.
 * The constructor attaches three handlers to the tree, and Cleanup must be given the same tree to
 * detach them. A drag passes three checks in turn: the start check decides which nodes may be
 * picked up, the drag-over check decides which node pairs may accept a drop, and the completion
 * handler dispatches on the target's type. Each helper checks the dragged item's type again before
 * it moves and selects anything.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using System;

namespace Obnevio.BatchProcessor.UI
{
    class ConfigurationDragDrop
    {
        public ConfigurationDragDrop(DragDropTreeView tree)
        {
            tree.DragOverNewNode += new TreeViewDragAllowEventHandler(tree_DragOverNewNode);
            tree.DragStart += new TreeViewDragItemStartEventHandler(tree_DragStart);
            tree.DragComplete += new TreeViewDragCompleteEventHandler(tree_DragComplete);
        }

        public void Cleanup(DragDropTreeView tree)
        {
            if (tree != null)
            {
                // Removing a newly built delegate still detaches the handler, because delegates
                // compare equal when their target and method match.
                tree.DragOverNewNode -= new TreeViewDragAllowEventHandler(tree_DragOverNewNode);
                tree.DragStart -= new TreeViewDragItemStartEventHandler(tree_DragStart);
                tree.DragComplete -= new TreeViewDragCompleteEventHandler(tree_DragComplete);
            }
        }

        private void tree_DragStart(object sender, TreeViewDragItemStartEventArgs e)
        {
            // Refused by default, so a node whose Tag is not an ISessionItem can never be dragged.
            e.AllowDrag = false;
            var sessionItem = e.Node.Tag as ISessionItem;
            if (sessionItem != null)
            {
                e.AllowDrag = sessionItem.ItemType == SessionItemType.DocumentClass || sessionItem.ItemType == SessionItemType.ProcessGroup;
            }
        }

        private void tree_DragOverNewNode(object sender, TreeViewDragAllowEventArgs e)
        {
            DragDropTreeView dragTreeView = sender as DragDropTreeView;
            e.AllowDrag = false;
            var sourceSessionItem = e.SourceNode != null ? e.SourceNode.Tag as ISessionItem : null;
            var targetSessionItem = e.TargetNode != null ? e.TargetNode.Tag as ISessionItem : null;
            if (sourceSessionItem != null && targetSessionItem != null )
            {
                // The cursor is switched to Move whenever both nodes carry session items, even if
                // the drop is then refused.
                if (dragTreeView.DragCursorType != DragDropTreeView.DragCursorTypes.Move)
                {
                    dragTreeView.DragCursorType = DragDropTreeView.DragCursorTypes.Move;
                }
                // Only two pairings are accepted: a process group onto a process group or process
                // collection, and a document class onto a document class or class manager; any
                // other source type leaves the drop refused.
                if (sourceSessionItem.ItemType == SessionItemType.ProcessGroup)
                {
                    e.AllowDrag = targetSessionItem.ItemType == SessionItemType.ProcessGroup ||
                        targetSessionItem.ItemType == SessionItemType.ProcessCollection;
                }
                else if (sourceSessionItem.ItemType == SessionItemType.DocumentClass)
                {
                    e.AllowDrag = targetSessionItem.ItemType == SessionItemType.DocumentClass ||
                        targetSessionItem.ItemType == SessionItemType.ClassManager;
                }
            }
        }

        private void tree_DragComplete(object sender, TreeViewDragCompleteEventArgs e)
        {
            // The tree's own node move is turned off, so the tree changes only as a result of the
            // item processor's MoveItem.
            e.PerformDefaultAction = false;
            var sourceSessionItem = e.SourceNode.Tag as ISessionItem;
            var targetSessionItem = e.TargetNode.Tag as ISessionItem;
            if (sourceSessionItem != null && targetSessionItem != null)
            {
                // A target type with no case here is ignored, and nothing moves.
                switch (targetSessionItem.ItemType)
                {
                    case SessionItemType.DocumentClass:
                        this.DoDocumentClassDrag(sourceSessionItem, targetSessionItem as DocumentClass);
                        break;
                    case SessionItemType.ClassManager:
                        this.DoClassManagerDrag(sourceSessionItem, targetSessionItem as ClassManager);
                        break;
                    case SessionItemType.ProcessCollection:
                        this.DoProcessCollectionDrag(sourceSessionItem, targetSessionItem as ProcessList);
                        break;
                    case SessionItemType.ProcessGroup:
                        this.DoProcessDrag(sourceSessionItem, targetSessionItem as ProcessProxy);
                        break;
                }
            }
        }

        private void DoProcessDrag(ISessionItem draggedItem, ProcessProxy processProxy)
        {
            // Dropping onto a sibling group inserts the dragged group at that sibling's index in
            // the shared parent list; for example, a target at index 2 gives MoveItem(dragged,
            // parentList, 2).
            if (draggedItem.ItemType == SessionItemType.ProcessGroup)
            {
                BPManager.Instance.ItemProcessor.MoveItem(draggedItem, processProxy.Parent, ((ProcessList)processProxy.Parent).IndexOf(processProxy));
                // The target is selected first and the dragged item last.
                BPManager.Instance.ItemProcessor.SelectItem(processProxy);
                BPManager.Instance.ItemProcessor.SelectItem(draggedItem);
            }
        }

        private void DoProcessCollectionDrag(ISessionItem draggedItem, ProcessList processList)
        {
            if (draggedItem.ItemType == SessionItemType.ProcessGroup)
            {
                // Passes -1 as the index, unlike the sibling drops, which pass the target's
                // position.
                BPManager.Instance.ItemProcessor.MoveItem(draggedItem, processList, -1);
                BPManager.Instance.ItemProcessor.SelectItem(draggedItem);
                BPManager.Instance.ItemProcessor.UpdateItem(draggedItem);
            }
        }

        private void DoClassManagerDrag(ISessionItem draggedItem, ClassManager classManager)
        {
            if (draggedItem.ItemType == SessionItemType.DocumentClass)
            {
                BPManager.Instance.ItemProcessor.MoveItem(draggedItem, classManager, -1);
                BPManager.Instance.ItemProcessor.SelectItem(draggedItem);
            }
        }

        private void DoDocumentClassDrag(ISessionItem draggedItem, DocumentClass documentClass)
        {
            if (draggedItem.ItemType == SessionItemType.DocumentClass)
            {
                // The parent is cast to ClassManager to find the target's index, so the dragged
                // class is placed at that document class's position.
                BPManager.Instance.ItemProcessor.MoveItem(draggedItem, documentClass.Parent, ((ClassManager)documentClass.Parent).IndexOf(documentClass));
                BPManager.Instance.ItemProcessor.SelectItem(draggedItem);
            }
        }
    }
}
