namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// One entry of the link group of the current entry, with the version it is linked at.
    /// </summary>
    public class ObnevioLinkGroupInfo
    {
        /// <summary>
        /// Gets or sets the entry in the link group.
        /// </summary>
        public ObnevioEntryItem EntryItem { get; set; }

        /// <summary>
        /// Gets or sets the version of the entry in the group.
        /// </summary>
        public int VersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the comment of the group link.
        /// </summary>
        public string Comments { get; set; } = string.Empty;
    }
}
