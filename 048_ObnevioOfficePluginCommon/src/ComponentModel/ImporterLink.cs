using Obnevio.Metadata.ComponentModel;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// A class that provide information on whether the current document needs to be linked to another document as well as 
    /// the type of the link, and the id of the entry it is linked to.
    /// </summary>
    public class ImporterLink
    {
        /// <summary>
        /// Whether the document needs to be linked to another Obnevio document.
        /// </summary>
        public bool NeedsLink
        {
            // All setters are private, so a link's settings are fixed once it is constructed.
            get;
            private set;
        }

        /// <summary>
        /// The Obnevio Entry ID that entry should be linked to.
        /// </summary>
        public int LinkEntryId
        {
            get;
            private set;
        }

        /// <summary>
        /// The type of link between the two entries.
        /// </summary>
        public ObnevioLinkType LinkType
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates a new instance of thie class.
        /// </summary>
        public ImporterLink()
            : this(false, -1, null)
        {
        }

        /// <summary>
        /// Creates a new instance of thie class.
        /// </summary>
        /// <param name="needsLink">Whether the entry needs to be linked to another entry in the repository.</param>
        /// <param name="entryId">The entry Id of the entry to link to.</param>
        /// <param name="type">The type of link to use.</param>
        public ImporterLink(bool needsLink, int entryId, ObnevioLinkType type)
        {
            // The parameterless constructor passes false, -1 and a null type. In that state
            // LinkEntryId and LinkType hold no usable link, so NeedsLink is the flag to test
            // first.
            NeedsLink = needsLink;
            LinkEntryId = entryId;
            LinkType = type;
        }
    }
}
