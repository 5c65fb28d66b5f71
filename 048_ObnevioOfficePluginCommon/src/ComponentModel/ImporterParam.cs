using System;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// The parameters of the import process.
    /// </summary>
    public class ImporterParam
    {
        /// <summary>
        /// The error that occurred during import.
        /// </summary>
        public ImportError Error { get; set; }

        /// <summary>
        /// Whether the import has been cancelled.
        /// </summary>
        public bool Cancelled { get; set; }

        /// <summary>
        /// The repository connection.
        /// </summary>
        public IOPConnector Connector { get; set; }

        /// <summary>
        /// The path of the parent folder in the repository.
        /// </summary>
        public string ParentEntryPath { get; set; }

        /// <summary>
        /// Whether page indexing can be enabled.
        /// </summary>
        public bool EnableIndexPages { get; set; }

        /// <summary>
        /// The link types available in the repository.
        /// </summary>
        public IList<ObnevioLinkType> LinkTypes { get; set; }

        /// <summary>
        /// The filter of file types.
        /// </summary>
        public string TypeFilter { get; set; }

        /// <summary>
        /// Whether a name conflict has been resolved once.
        /// </summary>
        public bool NameConflictHasBeenResolvedOnce { get; set; }

        /// <summary>
        /// Whether the name conflict resolution applies to all items.
        /// </summary>
        public bool NameConflictApplyAll { get; set; }

        /// <summary>
        /// Whether to show the apply all option for name conflicts.
        /// </summary>
        public bool ShowNameConflictApplyAll { get; set; }

        /// <summary>
        /// The operation used to resolve name conflicts.
        /// </summary>
        public NameConflictOperationType OperationType { get; set; }

        /// <summary>
        /// Whether the metadata applies to all items.
        /// </summary>
        public bool MetadataApplyAll { get; set; }

        /// <summary>
        /// Whether to show the apply all option for metadata.
        /// </summary>
        public bool ShowMetadataApplyAll { get; set; }

        /// <summary>
        /// The id of the volume.
        /// </summary>
        public int VolumeId { get; set; }

        /// <summary>
        /// The display name of the volume.
        /// </summary>
        public string VolumeDisplayName { get; set; }

        /// <summary>
        /// Whether to index the pages.
        /// </summary>
        public bool IndexPages { get; set; }

        /// <summary>
        /// Whether to generate pages.
        /// </summary>
        public bool GenerateLFPages { get; set; }

        /// <summary>
        /// Whether to generate text.
        /// </summary>
        public bool GenerateText { get; set; }

        /// <summary>
        /// The classification level.
        /// </summary>
        public int ClassificationLevel { get; set; }

        /// <summary>
        /// The template name.
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// The template name used for emails.
        /// </summary>
        public string EmailTemplate { get; set; }

        /// <summary>
        /// The field values.
        /// </summary>
        public IDictionary<string, object[]> FieldValues { get; set; }

        /// <summary>
        /// The tag values.
        /// </summary>
        public IDictionary<string, string> TagValues { get; set; }

        /// <summary>
        /// Whether the attachments have been shown once.
        /// </summary>
        public bool AttachmentsHasBeenShownOnce { get; set; }

        /// <summary>
        /// Whether the attachment metadata applies to all items.
        /// </summary>
        public bool AttachmentsMetadataApplyAll { get; set; }

        /// <summary>
        /// Whether to link the mail item to the message.
        /// </summary>
        public bool MailItemLinkToMessage { get; set; }

        /// <summary>
        /// The link type used for the mail item.
        /// </summary>
        public ObnevioLinkType MailItemLinkType { get; set; }

        /// <summary>
        /// Whether to file the distribution list.
        /// </summary>
        public bool FileDistributionList { get; set; }

        /// <summary>
        /// Whether to link the distribution list to the message.
        /// </summary>
        public bool DistributionListLinkToMessage { get; set; }

        /// <summary>
        /// The link type used for the distribution list.
        /// </summary>
        public ObnevioLinkType DistributionListLinkType { get; set; }

        /// <summary>
        /// The version comment.
        /// </summary>
        public string VersionComment { get; set; }

        /// <summary>
        /// The version label.
        /// </summary>
        public string VersionLabel { get; set; }

        /// <summary>
        /// Whether to use the default import signature.
        /// </summary>
        public bool UseDefaultImportSignature { get; set; }

        /// <summary>
        /// The signature.
        /// </summary>
        public ObnevioSignature Signature { get; set; }

        /// <summary>
        /// The email import flags.
        /// </summary>
        public EmailImportFlags ImportFlags { get; set; }

        /// <summary>
        /// Initializes a new instance of the ImporterParam class.
        /// </summary>
        public ImporterParam()
        {
            // Every property gets an explicit default here. Strings start empty rather than null,
            // while the connector, error, link type list, dictionaries and link types start null.
            this.Error = null;
            this.Cancelled = false;
            this.Connector = null;
            this.ParentEntryPath = String.Empty;
            this.LinkTypes = null;
            this.EnableIndexPages = false;
            this.TypeFilter = String.Empty;
            this.NameConflictHasBeenResolvedOnce = false;
            this.NameConflictApplyAll = false;
            this.ShowNameConflictApplyAll = false;
            // Name conflicts are resolved by adding a suffix unless a caller chooses another
            // operation.
            this.OperationType = NameConflictOperationType.Suffix;
            this.MetadataApplyAll = false;
            this.ShowMetadataApplyAll = false;
            // VolumeId and ClassificationLevel both default to -1 rather than 0.
            this.VolumeId = -1;
            this.VolumeDisplayName = String.Empty;
            this.IndexPages = false;
            this.GenerateLFPages = false;
            this.GenerateText = false;
            this.ClassificationLevel = -1;
            this.Template = String.Empty;
            this.EmailTemplate = String.Empty;
            this.FieldValues = null;
            this.TagValues = null;
            this.AttachmentsHasBeenShownOnce = false;
            this.AttachmentsMetadataApplyAll = false;
            this.MailItemLinkToMessage = false;
            // Link types start null; the matching LinkToMessage flags are what say whether a link
            // is wanted.
            this.MailItemLinkType = null;
            this.FileDistributionList = false;
            this.DistributionListLinkToMessage = false;
            this.DistributionListLinkType = null;
            this.VersionComment = String.Empty;
            VersionLabel = String.Empty;
            this.UseDefaultImportSignature = false;
            this.ImportFlags = EmailImportFlags.None;
            // Signature is the only object created fresh, so a new instance never starts with a
            // null Signature.
            this.Signature = new ObnevioSignature();
        }

        /// <summary>
        /// Makes a copy of this instance.
        /// </summary>
        /// <returns>The new copy of the properties.</returns>
        public ImporterParam Copy()
        {
            // Defaults are applied by the constructor first and every property is then
            // overwritten. A property added to the class but not listed here silently keeps its
            // default in copies.
            var copy = new ImporterParam();
            // Error and Cancelled are copied too, so a copy taken after a failure or a cancel
            // carries that state forward.
            copy.Error = this.Error;
            copy.Cancelled = this.Cancelled;
            // The copy is shallow: the connector, link type list, field and tag dictionaries, link
            // types and error are the same objects as in the original. Changing their contents
            // through the copy changes the original as well.
            copy.Connector = this.Connector;
            copy.ParentEntryPath = this.ParentEntryPath;
            copy.EnableIndexPages = this.EnableIndexPages;
            copy.LinkTypes = this.LinkTypes;
            copy.TypeFilter = this.TypeFilter;
            copy.NameConflictHasBeenResolvedOnce = this.NameConflictHasBeenResolvedOnce;
            copy.NameConflictApplyAll = this.NameConflictApplyAll;
            copy.ShowNameConflictApplyAll = this.ShowNameConflictApplyAll;
            copy.OperationType = this.OperationType;
            copy.MetadataApplyAll = this.MetadataApplyAll;
            copy.ShowMetadataApplyAll = this.ShowMetadataApplyAll;
            copy.VolumeId = this.VolumeId;
            copy.VolumeDisplayName = this.VolumeDisplayName;
            copy.IndexPages = this.IndexPages;
            copy.GenerateLFPages = this.GenerateLFPages;
            copy.GenerateText = this.GenerateText;
            copy.ClassificationLevel = this.ClassificationLevel;
            copy.Template = this.Template;
            copy.EmailTemplate = this.EmailTemplate;
            copy.FieldValues = this.FieldValues;
            copy.TagValues = this.TagValues;
            copy.AttachmentsHasBeenShownOnce = this.AttachmentsHasBeenShownOnce;
            copy.AttachmentsMetadataApplyAll = this.AttachmentsMetadataApplyAll;
            copy.MailItemLinkToMessage = this.MailItemLinkToMessage;
            copy.MailItemLinkType = this.MailItemLinkType;
            copy.FileDistributionList = this.FileDistributionList;
            copy.DistributionListLinkToMessage = this.DistributionListLinkToMessage;
            copy.DistributionListLinkType = this.DistributionListLinkType;
            copy.VersionComment = this.VersionComment;
            copy.VersionLabel = this.VersionLabel;
            copy.UseDefaultImportSignature = this.UseDefaultImportSignature;
            copy.ImportFlags = this.ImportFlags;
            copy.Signature = this.Signature;
            return copy;
        }
    }
}
