namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// One entry linked to the current entry, with the link's type and comment.
    /// </summary>
    public class ObnevioEntryLinkInfo
    {
        /// <summary>
        /// Gets or sets the linked entry.
        /// </summary>
        public ObnevioEntryItem EntryItem { get; set; }

        /// <summary>
        /// Gets or sets the name of the relationship seen from the current entry.
        /// </summary>
        public string RelationshipType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the relationship seen from the linked entry.
        /// </summary>
        public string ReverseRelationship { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the link's comment.
        /// </summary>
        public string Comments { get; set; } = string.Empty;
    }
}
