using Obnevio.Metadata.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Defines general operations.
    /// </summary>
    public enum GeneralOperation
    {
        /// <summary>
        /// Edit document name operation.
        /// </summary>
        EditDocumentName,

        /// <summary>
        /// Edit parent folder operation.
        /// </summary>
        EditParentFolder,

        /// <summary>
        /// Edit volume operation.
        /// </summary>
        EditVolume,

        /// <summary>
        /// Edit classification operation.
        /// </summary>
        EditClassification,

        /// <summary>
        /// Edit generate text operation.
        /// </summary>
        EditGenerateText,

        /// <summary>
        /// Edit generate pages operation.
        /// </summary>
        EditGeneratePages,

        /// <summary>
        /// Edit index pages operation.
        /// </summary>
        EditIndexPages,
        // Names the metadata UI uses for the same operations.
        ChangeEntryName = EditDocumentName,
        FolderPath = EditParentFolder,
        Volume = EditVolume,
        ClassificationLevel = EditClassification,
        GenerateText = EditGenerateText,
        GenerateLFPages = EditGeneratePages,
        IndexPages = EditIndexPages,
        ParentFolder = EditParentFolder,
        VolumeSelection = EditVolume,
        GeneratePages = EditGeneratePages,
        /// <summary>
        /// Any other part of the general page.
        /// </summary>
        Default = 7
    }

    /// <summary>
    /// The IGeneralService interface.
    /// </summary>
    public interface IGeneralService
    {
        /// <summary>
        /// Returns whether one of the operations(add, edit, move, etc...) is visible for client.
        /// </summary>
        /// <param name="operation">The general operation to determine.</param>
        /// <returns>An indication operation is visible.</returns>
        bool OperationVisible(GeneralOperation operation);

        /// <summary>
        /// Returns whether one of the operations(add, edit, move, etc...) is enabled for client.
        /// </summary>
        /// <param name="operation">The operation to check.</param>
        /// <returns>An indication operation is enabled.</returns>
        bool OperationEnabled(GeneralOperation operation);

        /// <summary>
        /// Returns parent entry full path.
        /// </summary>
        /// <param name="parentEntryPath">parent entry path.</param>
        /// <returns>parent entry full path.</returns>
        string GetParentEntryFullPath(string parentEntryPath);

        /// <summary>
        /// Gets the available classification levels.
        /// </summary>
        /// <param name="parentLevel">Parent level.</param>
        /// <returns>The available classification levels.</returns>
        System.Collections.Generic.ICollection<ObnevioClassificationLevel> GetAvailableClassificationLevels(int parentLevel);

        /// <summary>
        /// Gets the writable volumes.
        /// </summary>
        /// <returns>The writable volumes.</returns>
        System.Collections.Generic.ICollection<ObnevioVolume> GetWritableVolumes();

        /// <summary>
        /// Returns all entries in the folder.
        /// </summary>
        /// <param name="entryId">Parent entry id.</param>
        /// <returns>All entries in the folder.</returns>
        IEnumerable<ObnevioEntryItem> GetSubEntries(int entryId);

        /// <summary>
        /// Updates general part from parent entry full path.
        /// </summary>
        /// <param name="parentEntryFullPath">parent entry full path.</param>
        /// <returns>ObnevioGeneral based on updated parent entry information.</returns>
        ObnevioGeneral UpdateGeneralFromParentEntryFullPath(string parentEntryFullPath);

        /// <summary>
        /// Gets candidate name for the specified name.
        /// </summary>
        /// <param name="curName">The current name.</param>
        /// <returns>A candidate name for the specified name.</returns>
        string GetCandidateName(string curName);
    }
}
