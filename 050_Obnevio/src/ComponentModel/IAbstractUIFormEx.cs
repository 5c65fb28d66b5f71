using System;
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Lets listeners follow document closing on a UIForm, including batch closes.
    /// </summary>
    public interface IAbstractUIFormEx
    {
        /// <summary>
        /// Raised prior to documents being closed.
        /// </summary>
        /// <remarks>
        /// Uses <b>null</b> for sender, and an <b>EventArgs</b>. This event is raised for all the opened documents when the UIForm
        /// is closed, and only for the select documents when they're closed to free memory.
        /// </remarks>
        event EventHandler<EventArgs<IBackendItem>> WindowClosed;

        /// <summary>
        /// Raised when closing documents has finished.
        /// </summary>
        /// <remarks> Raised after all the selected documents have been closed</remarks>
        event EventHandler FinishedClosingDocuments;

        /// <summary>
        /// Gets true if the UIForm is closing multiple documents, and false otherwise.
        /// </summary>
        bool IsClosingMultipleDocuments { get; }
    }
}
