using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information needed to preform a check in operation
    /// </summary>
    public sealed class CheckinArgs
    {
        /// <summary>
        /// The connector used to perform the check in operation
        /// </summary>
        public IOPConnector Connector { get; set; }

        /// <summary>
        /// Close the document after check in or not
        /// </summary>
        public bool CloseDocument { get; set; }

        /// <summary>
        /// Should local changes be lost
        /// </summary>
        public bool ShouldDiscardChanges { get; set; }
    }
}
