using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information needed to commit the metadata of a document to a Obnevio system
    /// </summary>
    public sealed class CommitMetadataArgs
    {
        /// <summary>
        /// The connector used to perform the commit metadata operation
        /// </summary>
        public IOPConnector Connector { get; set; }

        /// <summary>
        /// The entry id of the document that will have its metadata subbmited to Obnevio
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// The metadata that is to be commited
        /// </summary>
        public Obnevio.WebAccess.ClientLib.CommonMetadataValue Metadata { get; set; }
    }
}
