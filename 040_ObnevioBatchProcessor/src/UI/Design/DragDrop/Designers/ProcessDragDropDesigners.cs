using System;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.UI.Design.DragDrop.Designers
{
    /// <summary>
    /// <see cref="IDragDropDesigner"/> for a <see cref="ProcessList"/>.
    /// </summary>
    public class ProcessListDragDropDesigner : ProcessItemDragDropDesigner<ProcessList>
    {
        /// <summary>
        /// Determines if a <see cref="ProcessProxy"/> can be dropped onto a <see cref="ProcessList"/>.
        /// </summary>
        /// <param name="sourceItem"></param>
        /// <returns></returns>
        public override bool AllowDragDrop(object sourceItem)
        {
            ProcessProxy process = sourceItem as ProcessProxy;

            if (process == null || process.Parent == null)
            {
                return false;
            }

            // A process nested under a non-conditional parent process cannot be moved to a
            // top-level list; the null checks repeat those above.
            if (process != null && process.Parent != null && process.Parent.ItemType == SessionItemType.Process && !(process.Parent as ProcessProxy).IsConditional)
            {
                return false;
            }

            ProcessList target = DragDropSessionItem;
            return CanDropProcess(target, process);
        }

        /// <summary>
        /// Drops the process <paramref name="draggedItem"/> onto the <see cref="ProcessList"/>.
        /// </summary>
        /// <param name="draggedItem">The new item to add.</param>
        /// <param name="copyItem">Whether or not the item is being copied.</param>

        public override void HandleDragDrop(object draggedItem, bool copyItem)
        {
            ISessionItem sessionItem = draggedItem as ISessionItem;

            if (sessionItem != null && sessionItem.ItemType == SessionItemType.Process)
            {
                if (CanDropProcess(DragDropSessionItem, sessionItem as ProcessProxy))
                {
                    // CanDropProcess is checked again here because the drop can arrive without a
                    // preceding AllowDragDrop.
                    HandleDrag(sessionItem, -1, copyItem);
                }
            }
        }

        /// <summary>
        /// Refer to <see cref="ProcessList"/>.
        /// </summary>
        public ProcessListDragDropDesigner() : base()
        {
        }
    }

    /// <summary>
    /// <see cref="IDragDropDesigner"/> for a <see cref="ProcessProxy"/>.
    /// </summary>
    /// <remarks>
    /// If the process is a child element of a <see cref="CompositeProcess"/>, 
    /// all operations should be relative to that <see cref="CompositeProcess"/>. 
    /// Otherwise, it should be handled by <see cref="ProcessListDragDropDesigner"/>.
    /// </remarks>
    public class ProcessDragDropDesigner : ProcessItemDragDropDesigner<ProcessProxy>
    {
        /// <summary>
        /// Refer to <see cref="ProcessProxy"/>.
        /// </summary>
        public override bool AllowDrag
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Handles drag over and allows dropping a <see cref="ProcessProxy"/> before or after
        /// a <see cref="ProcessProxy"/> in a <see cref="ProcessList"/> or button in 
        /// a <see cref="CompositeProcess"/>.
        /// </summary>
        /// <param name="sourceItem">The item being dragged over.</param>
        public override bool AllowDragDrop(object sourceItem)
        {
            // refer to ClipboardManager.CanCopyOrCut, ClipboardManager.PasteItem, and
            // ProcessItemDragDropDesigner<T>.IDragDropDesigner.AllowDragDrop for how this works
            ProcessProxy sourceProcess = sourceItem as ProcessProxy;
            ProcessProxy thisProcess = DragDropSessionItem;

            // drop process included in CompositeProcess
            if (sourceProcess != null && sourceProcess.IsConditional && thisProcess != null)
            {
                // A conditional process can be dropped on another conditional process but not on
                // itself.
                if (thisProcess.IsConditional && sourceProcess != thisProcess)
                {
                    return true; // if both source and target are inside a CompositeProcess
                    // do not check for same process list => call AllowDragDrop directly without calling FindProcessList
                }
                else if (thisProcess.Parent is ProcessProxy && (thisProcess.Parent as ProcessProxy).IsConditional)
                {
                    return false; // if source is inside a CompositeProcess but target is inside a ButtonProcess included in the CompositeProcess
                    // do not check for same process list => call AllowDragDrop directly without calling FindProcessList
                }
            }
            if (sourceProcess == null || sourceProcess.Parent == null)
            {
                return false;
            }
            // Children of a non-conditional parent process can only be reordered among their
            // siblings.
            if (sourceProcess != null && sourceProcess.Parent != null && sourceProcess.Parent.ItemType == SessionItemType.Process && !(sourceProcess.Parent as ProcessProxy).IsConditional && thisProcess != null)
            {
                //both sourceProcess and thisProcess have a common parent
                return thisProcess.Parent == sourceProcess.Parent;
            }

            //find the process list for the drop target
            ProcessList sourceParent = FindProcessList();

            bool canDragDrop = CanDropProcess(sourceParent, sourceProcess);

            // A conditional target accepts a drop only while it is enabled.
            if (canDragDrop && thisProcess != null && thisProcess.IsConditional)
            {
                //both sourceProcess and thisProcess are _not_ inside CompositeProcess
                return thisProcess.Enabled;
            }

            return canDragDrop;
        }

        /// <summary>
        /// Places the <paramref name="draggedItem"/> at the position of
        /// the <see cref="ProcessProxy"/> in a <see cref="ProcessList"/> or button in 
        /// a <see cref="CompositeProcess"/>.
        /// </summary>
        /// <param name="draggedItem">The item being placed over the <see cref="ProcessProxy"/>.</param>
        /// <param name="copyItem">Whether or not the item is being copied.</param>
        public override void HandleDragDrop(object draggedItem, bool copyItem)
        {
            ISessionItem sessionItem = draggedItem as ISessionItem;
            if (sessionItem != null && sessionItem.ItemType == SessionItemType.Process)
            {
                // refer to ClipboardManager.CanCopyOrCut, ClipboardManager.PasteItem, and
                // ProcessItemDragDropDesigner<T>.IDragDropDesigner.AllowDragDrop for how this works
                ICompositeTreeItem sourceParent = null;

                ProcessProxy draggedParent = draggedItem as ProcessProxy;

                if (DragDropSessionItem != null && DragDropSessionItem.IsConditional)
                {
                    // A non-conditional process dropped on a conditional target goes inside it; a
                    // conditional one goes beside it in the target's parent.
                    if (draggedParent == null || !draggedParent.IsConditional)
                    {
                        sourceParent = DragDropSessionItem as ICompositeTreeItem;
                    }
                    else
                    {
                        sourceParent = DragDropSessionItem.Parent as ICompositeTreeItem;
                    }
                }
                else
                {
                    // Throws if DragDropSessionItem is null, since only the conditional branch
                    // checks it.
                    sourceParent = DragDropSessionItem.Parent as ICompositeTreeItem;
                }

                if (sourceParent != null)
                {
                    ProcessList newProcessList = FindProcessList();
                    if (CanDropProcess(newProcessList, sessionItem as ProcessProxy))
                    {
                        // Inserting at the target's own index places the dragged process at the
                        // target's position within that container.
                        int indexOf = sourceParent.IndexOf(DragDropSessionItem);
                        HandleDrag(sessionItem, sourceParent, indexOf, copyItem);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the root <see cref="ProcessList"/> for <see cref="DragDropSessionItem"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="ProcessList"/> can be the parameter to <see cref="HandleDragDrop(object, bool)"/> if most 
        /// of the time the parent is a <see cref="ProcessList"/> and only in a few instances (i.e. child of <see cref="CompositeProcess"/>)
        /// is there a different type than <see cref="ProcessList"/> as the parent.
        /// </remarks>
        protected virtual ProcessList FindProcessList()
        {
            ISessionItem parent = DragDropSessionItem;
            while (parent != null)
            {
                ProcessList processList = parent as ProcessList;
                // The parent == self check ends the loop at a root that is its own parent; a
                // non-list root returns null.
                if (processList == null && parent != parent.Parent)
                {
                    parent = parent.Parent;
                    continue;
                }

                return processList;
            }

            return null;
        }
    }
}
