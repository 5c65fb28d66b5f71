/*
 * Imports a single Outlook attachment into the repository, taking one of two paths depending on
 * whether the attachment parser reports an embedded message. For an embedded message, every stage
 * goes to a nested MessageImporter: PrepareImport copies this importer's settings into it, runs
 * its preparation, and copies the user's choices back. For any other attachment, the code works
 * out a name and an import file type from the extension and the type filter, then hands over to
 * the base importer. The expected call order is PrepareImport, then GetImportStepCount and
 * DoImport, then Dispose, and AttachmentParser must be set before any of them.
 */
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Import outlook attachment into the repository.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Reviewed. Disable class coupling warning.")]
    public sealed class AttachmentImporter : OutlookImporter
    {
        /// <summary>
        /// Get or set OutlookAttachment parser object.
        /// </summary>
        public IAttachmentParser AttachmentParser { get; set; }

        /// <summary>
        /// Get or set email template id.
        /// </summary>
        public string EmailTemplate { get; set; }

        /// <summary>
        /// Created only by PrepareImport when the attachment is an embedded message and cleared by
        /// Dispose, so on that path GetImportStepCount and DoImport depend on PrepareImport having
        /// run first.
        /// </summary>
        private MessageImporter embeddedMsgImporter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachmentImporter"/> class.
        /// </summary>
        /// <param name="connector">An OPConnect object.</param>
        /// <param name="parentEntry">A common entry.</param>
        public AttachmentImporter(IOPConnector connector, CommonEntry parentEntry) : base(connector, parentEntry)
        {
        }

        /// <summary>
        /// Get the import file type from the specific extension.
        /// </summary>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="strFilter">The file type filter.</param>
        /// <returns>The LFSOWrapper ImportFileType.</returns>
        private ImportFileType GetFileType(string fileExtension, string strFilter)
        {
            // Stays ImportAsNormal for a null or empty extension or one that matches nothing
            // below, and PrepareImport then decides between image and attachment.
            ImportFileType result = ImportFileType.ImportAsNormal;
            if (!string.IsNullOrEmpty(fileExtension))
            {
                // Extensions are compared with their leading dot and ignoring case, so ".LFB"
                // matches. The fixed types are tested before the type filter, so listing "pdf" in
                // the filter still yields ImportAsPDF.
                if (string.Equals(fileExtension, ".lfb", StringComparison.OrdinalIgnoreCase))
                {
                    result = ImportFileType.ImportAsLFB;
                }
                else if (string.Equals(fileExtension, ".msg", StringComparison.OrdinalIgnoreCase))
                {
                    result = ImportFileType.ImportAsMSG;
                }
                else if (string.Equals(fileExtension, ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    result = ImportFileType.ImportAsPDF;
                }
                else if (this.IsConvertableFile(fileExtension, strFilter))
                {
                    result = ImportFileType.ImportAsOfficeDocument;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets or sets the MIME type
        /// </summary>
        public override string MimeType
        {
            // Derived from the parser's extension on every read, and the setter keeps nothing, so
            // the value always follows the current attachment.
            get { return MimeTypeHelper.GetMimeType(this.AttachmentParser.Extension); }
            set { }
        }

        /// <summary>
        /// Check to see if the file extension is one that should be converted to PDF.
        /// </summary>
        /// <param name="fileExtension">The file extension</param>
        /// <param name="strFilter">The type filter.</param>
        /// <returns>true if the file extension is found.</returns>
        private bool IsConvertableFile(string fileExtension, string strFilter)
        {
            // Strips any number of leading dots, so "..docx" becomes "docx", because filter
            // entries are written without dots.
            while (!string.IsNullOrEmpty(fileExtension) && fileExtension[0] == '.')
                fileExtension = fileExtension.Substring(1);

            // Splits on commas and drops empty entries, so "doc,,docx" gives "doc" and "docx".
            // Entries are not trimmed, which means "doc, docx" yields " docx" and that does not
            // match "docx".
            string[] strExtensions = strFilter.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);

            foreach (string strExt in strExtensions)
                if (string.Equals(strExt, fileExtension, StringComparison.OrdinalIgnoreCase))
                    return true;

            return false;
        }
        
        /// <summary>
        /// Dispose all resource allocated by the importer.
        /// </summary>
        /// <param name="disposing">Dispose resources.</param>
        protected override void Dispose(bool disposing)
        {
            // On the embedded-message path only the nested importer is disposed and the base
            // Dispose is not called, since only the plain path ran the base preparation.
            if (this.AttachmentParser.EmbeddedMSG)
            {
                if (this.embeddedMsgImporter != null)
                {
                    this.embeddedMsgImporter.Dispose();
                    this.embeddedMsgImporter = null;
                }
            }
            else
            {
                base.Dispose(disposing);
            }

            // The parser is disposed here only when ImportWithMessage is set; otherwise it is left
            // undisposed by this importer.
            if (this.ImportWithMessage)
            {
                this.AttachmentParser.Dispose();
                this.AttachmentParser = null;
            }
        }

        /// <summary>
        /// Intialize the importer, load initial data.
        /// </summary>
        public override void PrepareImport()
        {
            // Set before the branch because both paths use the parser's stored file, and the plain
            // path tests it for being an image.
            this.Path = this.AttachmentParser.StorePath;

            if (this.AttachmentParser.EmbeddedMSG)
            {
                // The nested importer shares the connector and the parent entry, and receives the
                // same dialog and import handlers so its events reach the same listeners.
                this.embeddedMsgImporter = new MessageImporter(Connector, this.ParentEntry);
                this.embeddedMsgImporter.MetadataDialog_Load = this.MetadataDialog_Load;
                this.embeddedMsgImporter.MetadataDialog_Closing = this.MetadataDialog_Closing;
                this.embeddedMsgImporter.OutlookItem_Imported = this.OutlookItem_Imported;

                this.embeddedMsgImporter.ClientProcessId = this.ClientProcessId;

                // The nested importer reads the embedded message through the attachment parser's
                // own message parser.
                this.embeddedMsgImporter.MessageParser = this.AttachmentParser.EmbeddedMSGParser;
                this.embeddedMsgImporter.ImportWithMessage = this.ImportWithMessage;
                this.embeddedMsgImporter.EnableIndexPages = this.EnableIndexPages;
                this.embeddedMsgImporter.TypeFilter = this.TypeFilter;
                this.embeddedMsgImporter.LinkTypes = this.LinkTypes;

                // Earlier name-conflict and apply-all answers are passed down so a batch does not
                // ask the user again for the nested message.
                this.embeddedMsgImporter.NameConflictHasBeenResolvedOnce = this.NameConflictHasBeenResolvedOnce;
                this.embeddedMsgImporter.NameConflictApplyAll = this.NameConflictApplyAll;
                this.embeddedMsgImporter.ShowNameConflictApplyAll = this.ShowNameConflictApplyAll;
                this.embeddedMsgImporter.OperationType = this.OperationType;

                this.embeddedMsgImporter.MetadataApplyAll = this.MetadataApplyAll;
                this.embeddedMsgImporter.ShowMetadataApplyAll = this.ShowMetadataApplyAll;
                this.embeddedMsgImporter.VolumeId = this.VolumeId;
                this.embeddedMsgImporter.VolumeDisplayName = this.VolumeDisplayName;

                this.embeddedMsgImporter.IndexPages = this.IndexPages;

                this.embeddedMsgImporter.GenerateLFPages = this.GenerateLFPages;
                this.embeddedMsgImporter.GenerateText = this.GenerateText;
                this.embeddedMsgImporter.ClassificationLevel = this.ClassificationLevel;

                // The nested message starts from the email template and switches to this
                // importer's Template only when metadata is applied to all.
                this.embeddedMsgImporter.Template = this.EmailTemplate;

                // Override the email template with specific template if metadata option is Apply All
                // template = emailtemplate ([Default]) or
                // template = specific template (If it's from choosen existing document).
                if (this.embeddedMsgImporter.MetadataApplyAll)
                {
                    this.embeddedMsgImporter.Template = this.Template;
                }

                this.embeddedMsgImporter.FieldValues = this.FieldValues;
                this.embeddedMsgImporter.TagValues = this.TagValues;
                this.embeddedMsgImporter.AttachmentsHasBeenShownOnce = this.AttachmentsHasBeenShownOnce;
                this.embeddedMsgImporter.AttachmentsMetadataApplyAll = this.AttachmentsMetadataApplyAll;
                this.embeddedMsgImporter.MailItemLinkToMessage = this.MailItemLinkToMessage;
                this.embeddedMsgImporter.MailItemLinkType = this.MailItemLinkType;
                this.embeddedMsgImporter.FileDistributionList = this.FileDistributionList;
                this.embeddedMsgImporter.DistributionListLinkToMessage = this.DistributionListLinkToMessage;
                this.embeddedMsgImporter.DistributionListLinkType = this.DistributionListLinkType;
                this.embeddedMsgImporter.Signature = this.Signature;
                this.embeddedMsgImporter.Progress = this.Progress;

                // The nested preparation may show dialogs, and the user can cancel there.
                this.embeddedMsgImporter.PrepareImport();

                // Cancelled is mirrored so the caller sees a cancel made inside the nested
                // importer.
                this.Cancelled = this.embeddedMsgImporter.Cancelled;

                // Choices are copied back only when not cancelled, so a cancelled dialog leaves
                // this importer's settings as they were.
                if (!this.Cancelled)
                {
                    // The nested importer may have picked a different destination, so the parent
                    // entry is taken back from it.
                    this.ParentEntry = this.embeddedMsgImporter.ParentEntry;
                    this.NameConflictHasBeenResolvedOnce = this.embeddedMsgImporter.NameConflictHasBeenResolvedOnce;
                    this.NameConflictApplyAll = this.embeddedMsgImporter.NameConflictApplyAll;
                    this.ShowNameConflictApplyAll = this.embeddedMsgImporter.ShowNameConflictApplyAll;
                    this.OperationType = this.embeddedMsgImporter.OperationType;

                    this.MetadataApplyAll = this.embeddedMsgImporter.MetadataApplyAll;
                    this.ShowMetadataApplyAll = this.embeddedMsgImporter.ShowMetadataApplyAll;

                    this.VolumeId = this.embeddedMsgImporter.VolumeId;
                    this.VolumeDisplayName = this.embeddedMsgImporter.VolumeDisplayName;

                    this.IndexPages = this.embeddedMsgImporter.IndexPages;

                    this.GenerateLFPages = this.embeddedMsgImporter.GenerateLFPages;
                    this.GenerateText = this.embeddedMsgImporter.GenerateText;
                    this.ClassificationLevel = this.embeddedMsgImporter.ClassificationLevel;

                    // Template is copied back only under apply-all, while EmailTemplate always
                    // takes the nested choice so the next embedded message starts from it.
                    // VersionComment and VersionLabel are only read back and are never passed in.
                    if (this.MetadataApplyAll)
                    {
                        this.Template = this.embeddedMsgImporter.Template;
                    }

                    this.EmailTemplate = this.embeddedMsgImporter.Template;
                    this.FieldValues = this.embeddedMsgImporter.FieldValues;
                    this.TagValues = this.embeddedMsgImporter.TagValues;
                    this.AttachmentsHasBeenShownOnce = this.embeddedMsgImporter.AttachmentsHasBeenShownOnce;
                    this.AttachmentsMetadataApplyAll = this.embeddedMsgImporter.AttachmentsMetadataApplyAll;
                    this.MailItemLinkToMessage = this.embeddedMsgImporter.MailItemLinkToMessage;
                    this.MailItemLinkType = this.embeddedMsgImporter.MailItemLinkType;
                    this.FileDistributionList = this.embeddedMsgImporter.FileDistributionList;
                    this.DistributionListLinkToMessage = this.embeddedMsgImporter.DistributionListLinkToMessage;
                    this.DistributionListLinkType = this.embeddedMsgImporter.DistributionListLinkType;
                    this.VersionComment = this.embeddedMsgImporter.VersionComment;
                    this.VersionLabel = this.embeddedMsgImporter.VersionLabel;
                    this.Signature = this.embeddedMsgImporter.Signature;
                }
            }
            else
            {
                // Name carries the extension while SuggestName does not: a parser name "report"
                // with ".docx" gives Name "report.docx" and SuggestName "report".
                this.Name = this.AttachmentParser.Name + this.AttachmentParser.Extension;
                this.SuggestName = this.AttachmentParser.Name;
                this.Extension = this.AttachmentParser.Extension;
                // When emails are auto-named and a default name exists, that name replaces the
                // attachment's own name as the suggestion.
                if (Opts.AutonameEmails && !string.IsNullOrEmpty(Opts.DefaultDocName))
                    this.SuggestName = Opts.DefaultDocName;
                // Uses TypeFilter to decide whether the extension is convertible, for example
                // "doc,docx".
                this.FileType = this.GetFileType(this.Extension, this.TypeFilter);
                // A file with no special type is stored as an image if the application sees it as
                // an image, and otherwise as a plain attachment; a convertible file keeps its type.
                if (this.FileType == ImportFileType.ImportAsNormal)
                {
                    this.FileType = App.Instance.IsAnImageFile(this.Path) ? ImportFileType.ImportAsImage : ImportFileType.ImportAsAttachment;
                }

                // The extension is appended for every type except office documents. With
                // KeepExtension set, "photo" plus ".png" suggests "photo.png", while a
                // filter-matched "report.docx" stays "report".
                if (this.FileType != ImportFileType.ImportAsOfficeDocument && Opts.KeepExtension)
                {
                    this.SuggestName += this.Extension;
                }

                // Runs only after Name, SuggestName, Extension and FileType are set, so the base
                // preparation works with the resolved values.
                base.PrepareImport();
            }
        }

        /// <summary>
        /// Get the number of steps the importer will use to import a file into the repository
        /// to drive the progress dialog's steps.
        /// </summary>
        public override int GetImportStepCount()
        {
            // On the embedded path the progress steps come from the nested importer, which must
            // already exist from PrepareImport.
            if (this.AttachmentParser.EmbeddedMSG)
            {
                return this.embeddedMsgImporter.GetImportStepCount();
            }
            else
            {
                return base.GetImportStepCount();
            }
        }

        /// <summary>
        /// Perform import.
        /// </summary>
        public override void DoImport()
        {
            if (this.AttachmentParser.EmbeddedMSG)
            {
                // LinkParameter is not among the values copied in PrepareImport, so it is handed
                // over just before the import.
                this.embeddedMsgImporter.LinkParameter = this.LinkParameter;
                this.embeddedMsgImporter.DoImport();
                // The nested error is copied back so callers can read the outcome from this
                // importer on both paths.
                this.Error = this.embeddedMsgImporter.Error;
            }
            else
            {
                base.DoImport();
            }
        }
    }
}
