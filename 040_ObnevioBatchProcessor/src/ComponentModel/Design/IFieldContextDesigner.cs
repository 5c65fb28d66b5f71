namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// For designers that control whether masks are shown for field values.
    /// </summary>
    public interface IFieldContextDesigner
    {
        /// <summary>
        /// Whether a mask may be shown for the value at this index of the field.
        /// </summary>
        bool CanShowMaskForIndex(string fieldName, int index);

        /// <summary>
        /// Sets whether a mask may be shown for the value at this index of the field.
        /// </summary>
        void SetCanShowMaskForIndex(string fieldName, int index, bool canShow);
    }

    /// <summary>
    /// For objects that need cleaning up when removed from the undo history.
    /// </summary>
    public interface IUndoCleanup
    {
        /// <summary>
        /// Releases what the object holds when it leaves the undo history.
        /// </summary>
        void Cleanup();
    }
}
