/*
 * Builds the general settings model for putting a document into the repository. The model covers
 * the parent folder, volume, classification level and the index, page and text generation options,
 * plus whether each option is visible and enabled. The constructor checks the connector and stores
 * the operation type. Initialize then queries rights, levels, volumes and connector info once and
 * caches flags that OperationVisible and OperationEnabled read.
 * UpdateGeneralFromParentEntryFullPath normalizes a chosen path and hands it to
 * SetGeneralInfoParentEntryPath, which looks the entry up and rewrites the parent fields of
 * EntryGeneralInfo. GetCandidateName asks the connector for a suggested name only for imports into
 * a known parent.
 */
namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    using Base;
    using Connector;
    using Connector.LFSOWrapper;
    using DocModel;
    using Metadata.ComponentModel;
    using Metadata.Services;
    using RepositoryAccess;
    using Resource.Error;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Obnevio.WebAccess.ClientLib;
    using AppUI = UI.LFMessageBoxUtil;

    /// <summary>
    /// General service from plugins.
    /// </summary>
    public sealed class OutlookPluginGeneralService : IGeneralService
    {
        /// <summary>
        /// True only for Import, so the parent folder can be changed only during an import.
        /// </summary>
        private bool parentFolderEnabled;

        /// <summary>
        /// SetGeneralInfoParentEntryPath writes this, but Initialize overwrites it afterwards from
        /// levelsVisible.
        /// </summary>
        private bool levelsEnabled;

        private bool levelsVisible;

        private bool volumeSelectionVisible;

        /// <summary>
        /// The constructor replaces this default with its argument.
        /// </summary>
        private NameConflictOperationType operationType = NameConflictOperationType.Import;

        private bool generateTextVisible;

        private bool generateTextEnabled;

        private bool generatePagesVisible;

        private bool generatePagesEnabled;

        private bool indexPagesEnabled;

        private bool indexPagesVisible;

        /// <summary>
        /// Filled by Initialize; GetWritableVolumes reloads it only if it is null.
        /// </summary>
        private List<ObnevioVolume> volumes;

        private List<ObnevioClassificationLevel> levels;

        private IOPConnector connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookPluginGeneralService" /> class.
        /// </summary>
        /// <param name="connector">Obnevio Connector.</param>
        /// <param name="parentEntry">Parent entry path..</param>
        /// <param name="volumeId">Volume Id..</param>
        /// <param name="volumeDisplayName">Volume name.</param>
        /// <param name="enableIndexPages">If enable index pages for automatically index.</param>
        /// <param name="indexPages">Index pages.</param>
        /// <param name="generalLFPages">If general pages.</param>
        /// <param name="generalText">If general text.</param>
        /// <param name="clsLevel">The classification level.</param>
        /// <param name="operationType">The operation type.</param>
        /// <param name="fileType">The file type.</param>
        public OutlookPluginGeneralService(IOPConnector connector, CommonEntry parentEntry, int volumeId, string volumeDisplayName, bool enableIndexPages, bool indexPages, bool generalLFPages, bool generalText,
            int clsLevel, NameConflictOperationType operationType, ImportFileType fileType)
        {
            if (connector == null)
            {
                throw ER.NewArgumentNullException("connector");
            }

            this.connector = connector;
            // Must be set before Initialize, which reads it for parentFolderEnabled.
            this.operationType = operationType;
            this.Initialize(parentEntry, volumeId, volumeDisplayName, enableIndexPages, indexPages, generalLFPages, generalText, clsLevel, fileType);
        }

        /// <summary>
        /// Gets Document name.
        /// </summary>
        public string DocumentName { get; } = string.Empty;

        /// <summary>
        /// Gets obnevio import information.
        /// </summary>
        public ObnevioGeneral EntryGeneralInfo { get; private set; }

        private void Initialize(CommonEntry parentEntry, int volumeId, string volumeDisplayName, bool enableIndexPages, bool indexPages, bool generalLFPages, bool generalText,
            int clsLevel, ImportFileType fileType)
        {
            var hasAnnotationRight = this.connector.HasFeatureRight(CommonFeatureRights.AnnotationRights);
            // A repository adapter that is not web counts as a work session, which index pages
            // require.
            var isWorkSession = !this.connector.RepositoryAdapter.IsWeb;

            this.EntryGeneralInfo = new ObnevioGeneral();
            // For an id of zero or below, ParentCanCreateDocument keeps ObnevioGeneral's default
            // here.
            if (parentEntry.Id > 0)
            {
                this.EntryGeneralInfo.ParentCanCreateDocument = parentEntry.HasRight(CommonEntryRights.CreateDocument);
            }

            this.EntryGeneralInfo.ParentEntryId = parentEntry.Id;
            if (parentEntry.Volume != null)
            {
                this.EntryGeneralInfo.ParentVolumeName = parentEntry.Volume.Name;
            }

            this.EntryGeneralInfo.ParentClassificationLevel = parentEntry.ClassificationLevel;
            this.EntryGeneralInfo.ParentEntryIsFolder = true;

            // Resolves the path against the repository. If it differs from the stored path, this
            // can overwrite the parent id, rights, volume name and level set just above.
            this.SetGeneralInfoParentEntryPath(parentEntry.Path);

            this.EntryGeneralInfo.ClassificationLevel.Level = clsLevel;
            this.EntryGeneralInfo.GenerateLFPages = generalLFPages;

            this.parentFolderEnabled = this.operationType == NameConflictOperationType.Import;

            this.levels = new List<ObnevioClassificationLevel>();
            var wLevels = this.connector.GetClassificationLevels();
            foreach (var level in wLevels)
            {
                this.levels.Add(new ObnevioClassificationLevel(level.ID, level.Name));
            }

            // Visible only if the repository has at least one level and the user holds the
            // classification management privilege. The next line replaces whatever
            // SetGeneralInfoParentEntryPath computed for levelsEnabled.
            this.levelsVisible = (this.levels.Count > 0)
                    && this.connector.HasPrivilege(CommonPrivileges.ClassificationManagement);
            this.levelsEnabled = this.levelsVisible;

            // An id of zero or below keeps the default volume id.
            if (volumeId > 0)
            {
                ((ObnevioItem)this.EntryGeneralInfo.Volume).Id = volumeId;
            }

            if (!string.IsNullOrEmpty(volumeDisplayName))
            {
                this.EntryGeneralInfo.Volume.DisplayName = volumeDisplayName;
            }

            this.volumes = new List<ObnevioVolume>();

            var wVolumes = this.connector.GetWritableVolumes();
            foreach (var volume in wVolumes)
            {
                this.volumes.Add(new ObnevioVolume(volume.Id, volume.Name, volume.DisplayName));
                // When a writable volume matches the chosen id, its Name becomes both Name and
                // DisplayName, replacing the caller's volumeDisplayName.
                if (volume.Id == ((ObnevioItem)this.EntryGeneralInfo.Volume).Id)
                {
                    ((ObnevioItem)this.EntryGeneralInfo.Volume).Name = volume.Name;
                    this.EntryGeneralInfo.Volume.DisplayName = volume.Name;
                }
            }

            this.volumeSelectionVisible = !this.connector.GetConnectorInfo().HideVolumeSelection;

            // Index pages need annotation rights, a non-web session and the caller's flag; being
            // visible also needs the connector not to hide the option.
            this.indexPagesEnabled = hasAnnotationRight && isWorkSession && enableIndexPages;
            this.indexPagesVisible = this.indexPagesEnabled && hasAnnotationRight && isWorkSession
                && !this.connector.GetConnectorInfo().HideIndexPage;

            var ocrEngineProgId = this.connector.GetOptions().OCREngineProgId;
            // The OCR engine is checked only for image imports; other file types need only
            // annotation rights.
            this.generateTextEnabled = hasAnnotationRight && (fileType == ImportFileType.Image ? App.Instance.IsOcrEngineAvailable(ocrEngineProgId) : true);
            this.generateTextVisible = this.generateTextEnabled && !this.connector.GetConnectorInfo().HideGenerateText;

            // Page generation is offered only for Excel imports.
            this.generatePagesEnabled = hasAnnotationRight && fileType == ImportFileType.Excel;
            this.generatePagesVisible = this.generatePagesEnabled && !this.connector.GetConnectorInfo().HideGeneratePages;

            // IndexPages is taken as given, while GenerateText is cleared when text generation is
            // not enabled, e.g. an image import with no OCR engine available.
            this.EntryGeneralInfo.IndexPages = indexPages;
            this.EntryGeneralInfo.GenerateText = generalText && this.generateTextEnabled;
        }

        private void SetGeneralInfoParentEntryPath(string newPath)
        {
            // An empty path stands for the root "\".
            if (string.IsNullOrEmpty(newPath))
            {
                newPath = "\\";
            }

            this.EntryGeneralInfo.ParentEntryChanged = false;
            // The comparison ignores case. A path equal to the stored one skips the lookup and
            // leaves every field as it was, with ParentEntryChanged reading false.
            if (!string.Equals(newPath, this.EntryGeneralInfo.ParentEntryPath, StringComparison.OrdinalIgnoreCase))
            {
                this.EntryGeneralInfo.ParentEntryChanged = true;
                this.EntryGeneralInfo.ParentEntryPath = newPath;

                // Classification stays disabled unless the path resolves to an ordinary folder
                // below.
                this.levelsEnabled = false;

                try
                {
                    var entry = this.connector.GetEntry(newPath);
                    if (entry.EntryType == CommonEntryType.Folder)
                    {
                        var singleEntry = this.connector.GetSingleEntry(entry.Id);
                        // A record series may take folders but not documents; ParentEntryId and
                        // the volume name keep their previous values.
                        if (singleEntry.IsRecordSeries)
                        {
                            this.EntryGeneralInfo.ParentCanCreateDocument = false;
                            this.EntryGeneralInfo.ParentCanCreateFolder = true;
                            this.EntryGeneralInfo.ParentEntryIsFolder = true;
                        }
                        else
                        {
                            this.levelsEnabled = true;
                            this.EntryGeneralInfo.ParentEntryId = entry.Id;
                            this.EntryGeneralInfo.ParentCanCreateDocument = entry.HasRight(CommonEntryRights.CreateDocument);
                            this.EntryGeneralInfo.ParentCanCreateFolder = true;
                            this.EntryGeneralInfo.ParentEntryIsFolder = true;
                            this.EntryGeneralInfo.ParentVolumeName = entry.Volume.Name;
                            this.EntryGeneralInfo.ParentClassificationLevel = entry.ClassificationLevel;
                        }
                    }
                    else
                    {
                        // An entry that is not a folder yields id -1, permissive create flags and
                        // ParentEntryIsFolder false.
                        this.EntryGeneralInfo.ParentEntryId = -1;
                        this.EntryGeneralInfo.ParentCanCreateDocument = true;
                        this.EntryGeneralInfo.ParentCanCreateFolder = true;
                        this.EntryGeneralInfo.ParentEntryIsFolder = false;
                    }
                }
                catch (Exception ex)
                {
                    var repositoryEx = ex as ObnevioRepositoryException;
                    // Only the low 16 bits of ErrorCode are compared, so 0x00012329 matches 9001
                    // (0x2329) too. This case sets id -1 with permissive flags and returns without
                    // showing anything.
                    if (repositoryEx != null && (repositoryEx.ErrorCode & 0xffff) == 9001)
                    {
                        this.EntryGeneralInfo.ParentEntryId = -1;
                        this.EntryGeneralInfo.ParentCanCreateDocument = true;
                        this.EntryGeneralInfo.ParentCanCreateFolder = true;
                        this.EntryGeneralInfo.ParentEntryIsFolder = true;
                        return;
                    }

                    // Other errors are shown to the user. The new path stays stored,
                    // ParentEntryChanged stays true and levels stay disabled.
                    AppUI.ShowException(ex);
                }
            }
        }

        /// <inheritDoc />
        public bool OperationVisible(GeneralOperation operation)
        {
            switch (operation)
            {
                case GeneralOperation.ClassificationLevel:
                    return this.levelsVisible;
                case GeneralOperation.GenerateText:
                    return this.generateTextVisible;
                case GeneralOperation.GeneratePages:
                    return this.generatePagesVisible;
                case GeneralOperation.IndexPages:
                    return this.indexPagesVisible;
                case GeneralOperation.VolumeSelection:
                    return this.volumeSelectionVisible;
                case GeneralOperation.ParentFolder:
                // ParentFolder, Default and any unlisted operation are visible.
                case GeneralOperation.Default:
                default:
                    return true;
            }
        }

        /// <inheritDoc />
        public bool OperationEnabled(GeneralOperation operation)
        {
            switch (operation)
            {
                case GeneralOperation.ClassificationLevel:
                    return this.levelsEnabled;
                case GeneralOperation.GenerateText:
                    return this.generateTextEnabled;
                case GeneralOperation.GeneratePages:
                    return this.generatePagesEnabled;
                case GeneralOperation.IndexPages:
                    return this.indexPagesEnabled;
                case GeneralOperation.ParentFolder:
                    return this.parentFolderEnabled;
                case GeneralOperation.Default:
                // Default and unlisted operations are enabled only for imports.
                default:
                    return this.operationType == NameConflictOperationType.Import;
            }
        }

        /// <inheritDoc />
        public string GetParentEntryFullPath(string parentEntryPath)
        {
            // The argument only chooses the separator; the stored ParentEntryPath is appended
            // either way. With display name "Repo" and stored "\A", an argument starting with a
            // backslash gives "Repo\A", and any other argument gives "Repo\\A".
            if (string.IsNullOrEmpty(parentEntryPath) || !parentEntryPath.StartsWith("\\"))
            {
                return this.connector.RepositoryAdapter.DisplayName + "\\" + this.EntryGeneralInfo.ParentEntryPath;
            }
            else
            {
                return this.connector.RepositoryAdapter.DisplayName + this.EntryGeneralInfo.ParentEntryPath;
            }
        }

        /// <inheritDoc />
        public ICollection<ObnevioClassificationLevel> GetAvailableClassificationLevels(int parentLevel)
        {
            var results = new List<ObnevioClassificationLevel>();
            foreach (var level in this.levels)
            {
                // Keeps levels at or below parentLevel; e.g. parent 2 keeps levels 1 and 2 and
                // drops 3.
                if (level.Level <= parentLevel)
                {
                    results.Add(level);
                }
            }

            return results;
        }

        /// <inheritDoc />
        public ICollection<ObnevioVolume> GetWritableVolumes()
        {
            // Initialize already fills the list, so the connector is queried here only if it is
            // null.
            if (this.volumes == null)
            {
                this.volumes = new List<ObnevioVolume>();
                var writeVolumes = this.connector.GetWritableVolumes();
                foreach (var volume in writeVolumes)
                {
                    this.volumes.Add(new ObnevioVolume(volume.Id, volume.Name, volume.DisplayName));
                }
            }

            return this.volumes;
        }

        /// <inheritDoc />
        public IEnumerable<ObnevioEntryItem> GetSubEntries(int entryId)
        {
            var entries = this.connector.GetEntryListing(entryId);
            // Select is deferred, so entries are converted each time the result is enumerated.
            return entries.Select(entry => new ObnevioEntryItem(entry.Id, entry.DisplayName, entry.Path, entry.Extension, entry.Template, entry.IsWeb, entry.IsRoot,
            entry.IsShortcut, entry.IsFolder, entry.IsRecordSeries, entry.IsRecordFolder, entry.TemplateColor, entry.ClassificationLevel, entry.VolumeName));
        }

        /// <inheritDoc />
        public ObnevioGeneral UpdateGeneralFromParentEntryFullPath(string parentEntryFullPath)
        {
            var oringalParentEntryPath = this.EntryGeneralInfo.ParentEntryPath;
            var entryParentPath = string.Empty;
            var repositoryDisplayName = this.connector.RepositoryAdapter.DisplayName;
            // With empty input the target is the root. If the root is already stored, the empty
            // string is passed instead, which SetGeneralInfoParentEntryPath turns into "\" as
            // well.
            if (string.IsNullOrEmpty(parentEntryFullPath))
            {
                if (oringalParentEntryPath != "\\")
                {
                    entryParentPath = "\\";
                }
            }
            else
            {
                // Strips a leading repository display name, then trailing backslashes, then
                // ensures a leading one. "Repo\A\B\" becomes "\A\B", "A" becomes "\A", and "Repo\"
                // becomes "\".
                if (parentEntryFullPath.StartsWith(repositoryDisplayName))
                {
                    entryParentPath = parentEntryFullPath.Substring(repositoryDisplayName.Length);
                }
                else
                {
                    entryParentPath = parentEntryFullPath;
                }

                entryParentPath = entryParentPath.TrimEnd('\\');
                if (!entryParentPath.StartsWith("\\"))
                {
                    entryParentPath = "\\" + entryParentPath;
                }
            }

            this.SetGeneralInfoParentEntryPath(entryParentPath);
            return this.EntryGeneralInfo;
        }

        public string GetCandidateName(string curName)
        {
            string newName;
            // Asks for a suggestion only for imports into a parent with a positive id. If the
            // connector call fails, the current name is kept.
            if (this.operationType == NameConflictOperationType.Import && this.EntryGeneralInfo.ParentEntryId > 0)
            {
                try
                {
                    newName = this.connector.GetSuggestedNameById(this.EntryGeneralInfo.ParentEntryId, curName);
                }
                catch
                {
                    newName = curName;
                }
            }
            else
            {
                return curName;
            }

            return newName;
        }
    }
}
