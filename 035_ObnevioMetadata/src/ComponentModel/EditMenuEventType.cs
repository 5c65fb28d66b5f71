namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the edit menu events that can be forwarded from the form to the UNC or text control.
    /// </summary>
    public enum EditMenuEventType
    {
        /// <summary>
        /// Default state
        /// </summary>
        None,
        /// <summary>
        /// Cut
        /// </summary>
        Cut,
        /// <summary>
        /// Copy
        /// </summary>
        Copy,
        /// <summary>
        /// Paste
        /// </summary>
        Paste,
        /// <summary>
        /// Select All
        /// </summary>
        SelectAll,
        /// <summary>
        /// Delete
        /// </summary>
        Delete,
        /// <summary>
        /// Undo
        /// </summary>
        Undo,
        /// <summary>
        /// Redo
        /// </summary>
        Redo,
        /// <summary>
        /// Indicates the action for the control has been handled by a separate control.
        /// </summary>
        Custom
    }
}
