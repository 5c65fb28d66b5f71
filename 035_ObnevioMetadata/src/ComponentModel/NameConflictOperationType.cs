namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the possible actions to be taken when a name conflict during the rename operation occurs.
    /// </summary>
    public enum NameConflictOperationType
    {
        /// <summary>
        /// Create a new document with the conflicting name.
        /// </summary>
        [SRDisplayName("NameConflictOperationType_AddAsNewDocument")]
        AddAsNewDocument = 1,
        /// <summary>
        /// Add a new version to the conflicting entry with the edited document.
        /// </summary>
        [SRDisplayName("NameConflictOperationType_AddAsNewVersion")]
        AddAsNewVersion = 2,
        /// <summary>
        /// Overwrite the contents of the conflicting entry with the editing document.
        /// </summary>
        [SRDisplayName("NameConflictOperationType_Overwrite")]
        Overwrite = 3,
        // No conflict (yet): a new document, also named as a new import or one whose name is made free by a suffix
        // (its folder and volume are chosen, an e-mail's attachments are imported with it), unlike a new version or
        // an overwrite of the conflicting entry.
        None = 0,
        Import = None,
        Suffix = None
    }
}
