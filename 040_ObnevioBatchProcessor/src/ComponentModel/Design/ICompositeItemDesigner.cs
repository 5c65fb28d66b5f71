namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Designers for composite items should implement this interface
    /// </summary>
    public interface ICompositeItemDesigner
    {
        /// <summary>
        /// Called after a child item has been added to the composite.
        /// </summary>
        void OnChildAdded(ISessionItem child);
        /// <summary>
        /// The previous index is the position the child held before it was removed.
        /// </summary>
        void OnChildRemoved(ISessionItem child, int previousIndex);
        /// <summary>
        /// Called when a child moves within the same parent; the previous index is its old
        /// position.
        /// </summary>
        void OnChildMoved(ISessionItem child, int previousIndex);
        /// <summary>
        /// Called when a child moves from another parent, with its old parent and old index.
        /// </summary>
        void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex);
    }
}
