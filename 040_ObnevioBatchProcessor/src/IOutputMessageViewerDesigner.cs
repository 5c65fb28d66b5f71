using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides methods for an OutputMessageViewer's backend controller.
    /// </summary>
    public interface IOutputMessageViewerDesigner
    {
        /// <summary>
        /// Performs design-time behavior when a message is activated.
        /// </summary>
        /// <param name="message">The message.</param>
        void HandleMessageActivated(OutputMessage message);
    }
}
