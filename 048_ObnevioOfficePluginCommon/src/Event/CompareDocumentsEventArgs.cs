using System;

namespace Obnevio.OfficePlugin.Common.Event
{
    /// <summary>
    /// Event arguments used to compare two documents
    /// </summary>
    public sealed class CompareDocumentsEventArgs : EventArgs
    {
        /// <summary>
        /// The base file
        /// </summary>
        public string BaseFile { get; set; }

        /// <summary>
        /// The modified file
        /// </summary>
        public string ModifiedFile { get; set; }

        /// <summary>
        /// The differentiated file
        /// </summary>
        public string DiffFile { get; set; }
    }
}
