using System;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.UI.Design.DragDrop.Designers
{
    /// <summary>
    /// Base drag and drop designer for <see cref="BatchProcessorConfiguration"/>
    /// and <see cref="ClassManager"/>.
    /// </summary>
    public abstract class ConfigurationItemDragDropDesigner<T> : DragDropDesigner where T : class, ISessionItem
    {
        /// <summary>
        /// Gets the drag drop item.
        /// </summary>
        protected virtual T DragDropSessionItem
        {
            get
            {
                return this.DragDropItem as T;
            }
        }

        /// <summary>
        /// Handles the move/copy using the drag and drop <see cref="BatchProcessorConfiguration"/>
        /// as the drop target so that proper duplication occurs. 
        /// </summary>
        /// <param name="draggedItem">The item being dragged.</param>
        /// <param name="index">The index of the item being copied into.</param>
        /// <param name="copy">Whether or not the operation is a copy</param>
        protected virtual void HandleDrag(ISessionItem draggedItem, int index, bool copy)
        {
            // Uses this designer's own item as the drop target.
            HandleDrag(draggedItem, this.DragDropSessionItem, index, copy);
        }

        /// <summary>
        /// Handles the move/copy using the <paramref name="dropTarget"/>
        /// so that proper duplication occurs. 
        /// </summary>
        /// <param name="draggedItem">The item being dragged.</param>
        /// <param name="dropTarget">The item that will receive the drop.</param>
        /// <param name="index">The index of the item being copied into.</param>
        /// <param name="copy">Whether or not the operation is a copy</param>
        protected virtual void HandleDrag(ISessionItem draggedItem, ISessionItem dropTarget, int index, bool copy)
        {
            if (copy)
            {
                DoCopy(draggedItem, dropTarget, index);
            }
            else
            {
                DoMove(draggedItem, dropTarget, index);
            }
        }
        /// <summary>
        /// Performs a copy.
        /// </summary>
        /// <param name="draggedItem">The item being dragged.</param>
        /// <param name="target">Where the item was dropped.</param>
        /// <param name="index">Index of the paste</param>
        protected virtual void DoCopy(ISessionItem draggedItem, ISessionItem target, int index)
        {
            // The third argument separates copy (true) from move (false); the same paste path
            // duplicates copied items properly.
            BPClipboard.PasteItem(target, draggedItem, true, true, index);
        }
        /// <summary>
        /// Performs a move.
        /// </summary>
        /// <param name="draggedItem">The item being dragged.</param>
        /// <param name="target">The destination of the move.</param>
        /// <param name="index">The index of where the item being moved will be pasted.</param>
        private void DoMove(ISessionItem draggedItem, ISessionItem target, int index)
        {
            BPClipboard.PasteItem(target, draggedItem, false, true, index);
        }
    }
}
