using System;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents settings to be used with the <see cref="SnapshotDriver"/>.
    /// </summary>
    [Serializable()]
    public class SnapshotDriverSettings
    {
        public SnapshotDriverSettings()
        {
            // Repository mode is the default, with the root folder as the path.
            Mode = SnapshotDriverWorkMode.BatchAndRepository;
            FolderPath = @"\";
            ProfileLocation = SnapshotProfileLocation.CurrentUser;
            // An empty profile name is sent as-is to the capture process.
            ProfileName = "";
        }

        /// <summary>
        /// Gets or sets an indicator mainly used for UI interactions.
        /// </summary>
        public SnapshotDriverWorkMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the file name to use for the next document captured.
        /// </summary>
        /// <remarks>
        /// If left null (Visual Basic users: Nothing), Snapshot will use its default generation logic when needed.
        /// </remarks>
        public string DocumentName { get; set; }

        /// <summary>
        /// Gets or sets the folder path where captured documents will be stored.
        /// </summary>
        /// <remarks>
        /// If left blank (Visual Basic users: String.Empty) due to not being set by client code, the document will be captured into the root folder of the repository and a Snapshot error may occur.
        /// </remarks>
        public string FolderPath { get; set; }

        /// <summary>
        /// Gets or sets property values to be applied to the document's metadata.
        /// </summary>
        /// <remarks>
        /// Integer fields of various size will remain as Int32 values when assigned to a Obnevio document, regardless of configuration settings.
        /// </remarks>
        public SnapshotMetadata Metadata { get; set; }

        /// <summary>
        /// Gets or sets the output directory where captured documents will be stored.
        /// </summary>
        public string OutputDirectory { get; set; }

        /// <summary>
        /// Gets or sets the name of a Snapshot profile to be used for the next document captured.
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SnapshotProfileLocation"/> value for the Snapshot profile used for the next document captured.
        /// </summary>
        /// <remarks>
        /// This is typically important in the case that Obnevio Business Processes were deployed as a local workstation machine.
        /// </remarks>
        public SnapshotProfileLocation ProfileLocation { get; set; }
    }
}
