using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// Arguments for Undo Check-out operation.
    /// </summary>
    public sealed class UndoCheckoutArgs
    {
        /// <summary>
        /// Default constructor for UndoCheckoutArgs.
        /// </summary>
        public UndoCheckoutArgs() { }

        /// <summary>
        /// Connector that contains information about the document.
        /// </summary>
        public IOPConnector Connector { get; set; }

        /// <summary>
        /// File system path to the local copy of the document.
        /// </summary>
        public string NewLocalPath { get; set; }

        /// <summary>
        /// Original File system path to the created local copy.
        /// </summary>
        public string LocalCopy { get; set; }

        /// <summary>
        /// Indicates whether the document has an associated local copy.
        /// </summary>
        public bool HasLocalCopy { get; set; }

        /// <summary>
        /// Whether to close the document after undo-check out.
        /// </summary>
        public bool CloseDocument { get; set; }
    }
}
