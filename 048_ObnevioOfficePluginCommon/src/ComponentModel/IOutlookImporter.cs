using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.Base;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Defines a method that updates a UI component on a timer.
    /// </summary>
    public interface IUIMonitorHost
    {
        /// <summary>
        /// Called by the host each time its timer fires, so it should return quickly and not block
        /// the UI thread.
        /// </summary>
        void UpdateUI();
    }

    /// <summary>
    /// Receives the identity of the monitored document together with the full local path of its
    /// file.
    /// </summary>
    public delegate void MonitorHandler(DocIdentity docId, string fullPath);
    /// <summary>
    /// This interface load data from the context and contact the importer to import and save entries
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IOutlookImporter : IDisposable
    {
        #region server connection and parent info

        /// <summary>
        /// The server connection that imports go through; it must be set before PrepareImport or
        /// DoImport runs.
        /// </summary>
        IOPConnector Connector { get; set; }

        /// <summary>
        /// The parent folder under which imports will be made
        /// </summary>
        CommonEntry ParentEntry { get; set; }

        /// <summary>
        /// Whether we have had the users okay to create all copies or abort.
        /// </summary>
        bool Cancelled { get; set; }

        /// <summary>
        /// The overall status of the import.
        /// </summary>
        ImportError Error { get; set; }

        /// <summary>
        /// The name of the item we are currently importing.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// A list of the link types that are available 
        /// </summary>
        IList<ObnevioLinkType> LinkTypes { get; set; }
        /// <summary>
        /// A flag to indicate whether do index page for importing email
        /// </summary>
        bool EnableIndexPages { get; set; }

        /// <summary>
        /// What magic strings to strip from Outlook
        /// </summary>
        string TypeFilter { get; set; }

        /// <summary>
        /// Have we asked for a duplicate name 
        /// </summary>
        bool NameConflictHasBeenResolvedOnce { get; set; }

        /// <summary>
        /// Should we apply this resolution to all future import conflicts
        /// </summary>
        bool NameConflictApplyAll { get; set; }

        /// <summary>
        /// Should we show apply all choice in the UI
        /// </summary>
        bool ShowNameConflictApplyAll { get; set; }

        /// <summary>
        /// Name conflict operation type
        /// </summary>
        NameConflictOperationType OperationType { get; set; }
        /// <summary>
        /// Whether we have had the users apply metadata mapping to all attachment in current email
        /// </summary>
        bool MetadataApplyAll { get; set; }

        /// <summary>
        /// true if we should show apply all choice in metadata UI
        /// </summary>
        bool ShowMetadataApplyAll { get; set; }

        /// <summary>
        /// The id of the ODMA volume to import into
        /// </summary>
        int VolumeId { get; set; }

        /// <summary>
        /// The friendly name of the destination volume.
        /// </summary>
        string VolumeDisplayName { get; set; }

        /// <summary>
        /// Separate from EnableIndexPages; each property is a flag of its own and neither sets the
        /// other.
        /// </summary>
        bool IndexPages { get; set; }

        /// <summary>
        /// Generation choices for the imported entry, one for pages and one for text; each can be
        /// set without the other.
        /// </summary>
        bool GenerateLFPages { get; set; }
        bool GenerateText { get; set; }

        /// <summary>
        /// Applied to the entry created by this import.
        /// </summary>
        int ClassificationLevel { get; set; }
        string Template { get; set; }

        /// <summary>
        /// The fields and values to apply to the imported entries.
        /// </summary>
        IDictionary<string, Object[]> FieldValues { get; set; }
        /// <summary>
        /// Tag names mapped to their values, kept apart from the field values in FieldValues.
        /// </summary>
        IDictionary<string, string> TagValues { get; set; }

        /// <summary>
        /// Set once the attachments prompt has appeared, so later items in the same import need not
        /// show it again.
        /// </summary>
        bool AttachmentsHasBeenShownOnce { get; set; }

        /// <summary>
        /// When true, the metadata chosen for one attachment is applied to the remaining
        /// attachments without asking again.
        /// </summary>
        bool AttachmentsMetadataApplyAll { get; set; }
        #endregion

        #region Advanced settings
        /// <summary>
        /// Should we link the attachments to the email record
        /// </summary>
        bool MailItemLinkToMessage { get; set; }
        /// <summary>
        /// The link type to use when linking attachments
        /// </summary>
        ObnevioLinkType MailItemLinkType { get; set; }

        /// <summary>
        /// should distribution lists be Microsoft Outlook 'Distribution List' items?
        /// </summary>
        bool FileDistributionList { get; set; }

        /// <summary>
        /// should the distribution list be linked to the email
        /// </summary>
        bool DistributionListLinkToMessage { get; set; }

        /// <summary>
        /// the link type to use when linking attachments
        /// </summary>
        ObnevioLinkType DistributionListLinkType { get; set; }

        /// <summary>
        /// Text stored with the version that the import creates.
        /// </summary>
        string VersionComment { get; set; }
        string VersionLabel { get; set; }

        /// <summary>
        /// Signature settings for the imported entry.
        /// </summary>
        ObnevioSignature Signature { get; set; }
        #endregion

        /// <summary>
        /// Whether the attachments are imported together with their message rather than on their
        /// own.
        /// </summary>
        bool ImportWithMessage { get; set; }

        /// <summary>
        /// The friendly name of the imported entries.
        /// </summary>
        string EntryName { get; set; }

        /// <summary>
        /// The ID of the imported entry
        /// </summary>
        int EntryId { get; set; }

        /// <summary>
        /// A proposed entry name, which can differ from Name and EntryName when a name conflict has
        /// to be resolved.
        /// </summary>
        string SuggestName { get; set; }

        /// <summary>
        /// The absolute path to the file to be imported.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// Path to a text file that goes with the file at Path.
        /// </summary>
        string TxtPath { get; set; }

        /// <summary>
        /// The extension of the file (pdf, tif, etc.)
        /// </summary>
        string Extension { get; set; }

        /// <summary>
        /// MIME type of the file being imported, kept beside Extension.
        /// </summary>
        string MimeType { get; set; }

        /// <summary>
        /// The file type of the import
        /// </summary>
        ImportFileType FileType { get; set; }

        /// <summary>
        /// Payload for remembering which form metadata has been applied to
        /// </summary>
        MetadataProperty MetadataProperty { get; set; }

        /// <summary>
        /// Link details for the entry being imported.
        /// </summary>
        ImporterLink LinkParameter { get; set; }

        /// <summary>
        /// Receives progress updates; GetImportStepCount gives the total number of steps to expect.
        /// </summary>
        IUpdateImportProgress Progress { get; set; }

        /// <summary>
        /// Do any necessary work before starting the import
        /// </summary>
        void PrepareImport();

        /// <summary>
        /// Tally the number of steps needed to import this file
        /// </summary>
        int GetImportStepCount();

        /// <summary>
        /// Import this file to the previously established context
        /// </summary>
        void DoImport();
    }
}
