namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents the ISupportEditMenu interface.
    /// </summary>
    public interface ISupportEditMenu //published interface
    {
        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanUndo();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanRedo();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanCut();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanCopy();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanPaste();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanDelete();

        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>True if this instance is enable. Otherwise false.</returns>
        bool CanSelectAll();

        /// <summary>
        /// Undo operation.
        /// </summary>
        void Undo();

        /// <summary>
        /// Redo operation.
        /// </summary>
        void Redo();

        /// <summary>
        /// Cut operation.
        /// </summary>
        void Cut();

        /// <summary>
        /// Copy operation.
        /// </summary>
        void Copy();

        /// <summary>
        /// Paste operation.
        /// </summary>
        void Paste();

        /// <summary>
        /// Delete operation.
        /// </summary>
        void Delete();

        /// <summary>
        /// Select all operation.
        /// </summary>
        void SelectAll();
    } //interface ISupportEditMenu
} //namespace Obnevio.ComponentModel
