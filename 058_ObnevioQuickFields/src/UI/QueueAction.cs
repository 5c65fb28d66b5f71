using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Indicates the action to perform on a document in a queue.
    /// </summary>
    public enum QueueAction
    {
        /// <summary>
        /// Do nothing.
        /// </summary>
        None = 0,
        /// <summary>
        /// Remove the document from the queue.
        /// </summary>
        Remove,
        /// <summary>
        /// Process the document.
        /// </summary>
        Process,
        /// <summary>
        /// Continue looking for an action to perform on the document.
        /// </summary>
        Resume
    }
}
