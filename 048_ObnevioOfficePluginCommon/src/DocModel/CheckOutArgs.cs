using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information needed to preform a checkout operation
    /// </summary>
    public sealed class CheckOutArgs
    {
        /// <summary>
        /// Conenctor to be used to perform checkout operation
        /// </summary>
        public IOPConnector Connector { get; set; }

        /// <summary>
        /// The path in the repository to check the a document out to
        /// </summary>
        public string CheckOutPath { get; set; }

        /// <summary>
        /// The full path to the local document
        /// </summary>
        public string LocalFullPath { get; set; }

        /// <summary>
        /// The version comment for the checkout
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Location of the file downloaded for a check out embeded in Office Document
        /// </summary>
        public string SubFolderPath { get; set; }

        /// <summary>
        /// If the CheckOutPath is need to kept same or under user's control. 
        /// </summary>
        public bool DontBrowserPath { get; set; }

        /// <summary>
        /// Used for open.
        /// </summary>
        public bool AutoCheckoutCheckIn { get; set; }

        /// <summary>
        /// Used for plock relevant type check-in
        /// </summary>
        public bool IgnorePlockError { get; set; }
    }
}
