using System;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information needed to render the Edit Field Values dialog
    /// </summary>
    public sealed class EditMetadataArgs : EventArgs
    {
        /// <summary>
        /// Constructs an instance of this class
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="connector"></param>
        /// <param name="metadataValue"></param>
        /// <param name="localMetadata"></param>
        public EditMetadataArgs(Obnevio.WebAccess.ClientLib.CommonEntry entry,
                                IOPConnector connector,
                                Obnevio.WebAccess.ClientLib.CommonMetadataValue metadataValue,
                                bool localMetadata)
        {
            // The four values are set here and nowhere else, since every setter is private. None
            // is checked for null, so a null argument comes back as null from its property.
            this.Entry = entry;
            this.Connector = connector;
            this.MetadataValue = metadataValue;
            this.MetadataFromLocal = localMetadata;
        }

        /// <summary>
        /// The entry that will have its metadata edited
        /// </summary>
        public Obnevio.WebAccess.ClientLib.CommonEntry Entry { get; private set; }

        /// <summary>
        /// The connector used to perform operations on the metadata
        /// </summary>
        public IOPConnector Connector { get; private set; }

        /// <summary>
        /// The common metadata value
        /// </summary>
        public Obnevio.WebAccess.ClientLib.CommonMetadataValue MetadataValue { get; private set; }

        /// <summary>
        /// Indicates if the local metadata should be used
        /// </summary>
        public bool MetadataFromLocal { get; private set; }
    }
}
