namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the commands that can be performed on a version.
    /// </summary>
    public enum ObnevioVersionCommand //published enum
    {
        /// <summary>
        /// Open the version.
        /// </summary>
        Open = 0,
        /// <summary>
        /// Open the version pages.
        /// </summary>
        OpenPages = 1,
        /// <summary>
        /// Open the version electronic file.
        /// </summary>
        OpenElectFile = 2,
        /// <summary>
        /// Open the version fields.
        /// </summary>
        OpenFields = 3,
        /// <summary>
        /// Compare versions.
        /// </summary>
        Compare = 4,
        /// <summary>
        /// Edit the comment and label.
        /// </summary>
        EditCommentLabel = 5,
        /// <summary>
        /// Upload a new version.
        /// </summary>
        UploadNewVersion = 6,
        /// <summary>
        /// Copy the version.
        /// </summary>
        CopyVersion = 7,
        /// <summary>
        /// Delete the version.
        /// </summary>
        DeleteVersion = 8,
        /// <summary>
        /// Export the version.
        /// </summary>
        Export = 9,
        /// <summary>
        /// Export the version image.
        /// </summary>
        ExportImage = 10,
        /// <summary>
        /// Export the version text.
        /// </summary>
        ExportText = 11,
        /// <summary>
        /// Export the version electronic file.
        /// </summary>
        ExportElectFile = 12,
        /// <summary>
        /// Revert to the version.
        /// </summary>
        Revert = 13,
        /// <summary>
        /// Digital signature.
        /// </summary>
        DigitalSignature = 14,
        /// <summary>
        /// Sign the version.
        /// </summary>
        Sign = 15,
        /// <summary>
        /// View the version signatures.
        /// </summary>
        ViewSignatures = 16,
        /// <summary>
        /// Attach a shortcut.
        /// </summary>
        AttachShortcut = 17,
        /// <summary>
        /// Attach an electronic file.
        /// </summary>
        AttachElectFile = 18,
        // Names the metadata UI uses for the same commands.
        OpenVersion = Open,
        OpenVersionPages = OpenPages,
        OpenVersionEdoc = OpenElectFile,
        OpenVersionFields = OpenFields,
        CompareVersions = Compare,
        EditVersionDetails = EditCommentLabel,
        ExportVersion = Export,
        ExportVersionImages = ExportImage,
        ExportVersionText = ExportText,
        ExportVersionEdoc = ExportElectFile,
        RevertToVersion = Revert,
        EditVersionSigntures = DigitalSignature,
        SignVersion = Sign,
        ViewVersionSigntures = ViewSignatures,
        AttachVersionAsShortcuts = AttachShortcut,
        AttachVersionAsEelectronicFile = AttachElectFile,
        /// <summary>
        /// Attach the versions' electronic files as they are (same as AttachElectFile).
        /// </summary>
        AttachCurrentVersion = AttachElectFile,
        /// <summary>
        /// Attach the versions in their preferred (display) format.
        /// </summary>
        AttachPrefferedVersion = 19
    } //ObnevioVersionCommand
} //Obnevio.Metadata.ComponentModel
