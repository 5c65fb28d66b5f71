using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// Provides the interface to script messages.
    /// </summary>
    public interface IScriptMessage
    {
        /// <summary>
        /// Executes this script message.
        /// </summary>
        void Execute();

        /// <summary>
        /// Returns the unique identifier of this message relative to
        /// the script containing this message.
        /// </summary>
        string MessageId { get; }
    }
}
