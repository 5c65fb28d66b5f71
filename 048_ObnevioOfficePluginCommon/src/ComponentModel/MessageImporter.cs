/*
 * Imports an email message file as a new document and, depending on the user's choices, also
 * imports its attachments and distribution list as separate linked documents. PrepareImport parses
 * the message through MessageParser and derives the names from its subject. PreAddAsNewDocument
 * shows the metadata dialog unless apply-all is active, creates the document, copies the chosen
 * settings back onto the importer, and builds child importers for separated attachments plus an
 * optional distribution-list importer. DoImport saves the message without the attachments marked
 * for removal, imports it, then runs each child with a link back to the new entry. Dispose passes
 * any cancellation to the children before disposing them.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.WebAccess.ClientLib;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public sealed class MessageImporter : OutlookImporter
    {
        /// <summary>
        /// Child importers for attachments the user marked as separate files; filled in
        /// PreAddAsNewDocument, run in DoImport with a link to the message entry, and disposed in
        /// Dispose.
        /// </summary>
        private List<IOutlookImporter> attachmentImporters = new List<IOutlookImporter>();
        /// <summary>
        /// Names of attachments whose LeaveInMsg was cleared in the dialog; DoImport hands them to
        /// the parser so the saved message file leaves them out.
        /// </summary>
        private List<string> deleteAttachments = new List<string>();
        /// <summary>
        /// Imports the message's distribution list as a text document; stays null unless
        /// FileDistributionList is set when PreAddAsNewDocument reaches its last step.
        /// </summary>
        private OutlookImporter disListImporter;

        public MessageImporter(IOPConnector connector, CommonEntry parentEntry) : base(connector, parentEntry)
        {
        }

        /// <summary>
        /// Fixed at .msg and the setter ignores assigned values, so PrepareImport always appends
        /// this extension to the subject to form Name.
        /// </summary>
        public override string Extension
        {
            get
            {
                return ".msg";
            }
            set
            {
                //discard
            }
        }

        /// <summary>
        /// Fixed MIME type for a message file; assignments are ignored.
        /// </summary>
        public override string MimeType
        {
            get
            {
                return "application/msoutlook";
            }
            set
            {
                //discard
            }
        }

        /// <summary>
        /// Always reports a normal file import and ignores assignments, whereas the
        /// distribution-list importer is set to a text file type.
        /// </summary>
        public override ImportFileType FileType
        {
            get
            {
                return ImportFileType.Normal;
            }
            set
            {
                //discard
            }
        }

        /// <summary>
        /// Parser of the message being imported; it must be set before PrepareImport, which calls
        /// DoParser on it, and its subject, attachment and file-path results drive every later
        /// step.
        /// </summary>
        public IMessageParser MessageParser { get; set; }

        /// <summary>
        /// Gathers a child importer's error under one error for this message: the first non-null
        /// error creates the parent, named after Name, and each later one is appended, so two
        /// failing attachments give one error with two sub-errors. A null error is ignored.
        /// </summary>
        private void AddError(ImportError error)
        {
            if (error != null)
            {
                if (Error == null)
                {
                    Error = new ImportError
                    {
                        ItemName = Name
                    };
                }
                Error.SubErrors.Add(error);
            }
        }

        /// <summary>
        /// Runs the metadata step for the message and prepares its follow-up imports; once
        /// Cancelled is set the method returns early, and children are created only after the
        /// message document has been created.
        /// </summary>
        protected override void PreAddAsNewDocument()
        {
            // A stand-alone message not covered by apply-all starts with empty fields and tags and
            // the parent folder's classification level, instead of values left from a previous
            // import.
            if (!ImportWithMessage && !MetadataApplyAll)
            {
                FieldValues.Clear();
                TagValues.Clear();
                ClassificationLevel = ParentEntry.ClassificationLevel;
            }

            MetadataValue = new CommonMetadataValue
            {
                Options = CommonMetadataOptions.None,
                EmptyTemplate = string.IsNullOrEmpty(Template),
                TemplateName = Template,
                FieldValues = FieldValues,
                TagValues = TagValues
            };

            // The three services feed the dialog's pages; general and metadata are also read after
            // the dialog to create the document and commit its metadata, and token goes to both
            // CreateNewDocument and CommitMetadata.
            OutlookPluginGeneralService general = new OutlookPluginGeneralService(Connector, ParentEntry, VolumeId, VolumeDisplayName, EnableIndexPages, IndexPages, GenerateLFPages, GenerateText, ClassificationLevel, OperationType, FileType);
            OfficePluginMetadataService metadata = new OfficePluginMetadataService(Connector, MetadataValue, MessageParser);
            OfficePluginTokenService token = new OfficePluginTokenService(false);
            MetadataProperty = new MetadataProperty()
            {
                DocumentName = SuggestName,
                General = general.EntryGeneralInfo,
                TemplateFields = metadata.EntryTemplateField,
                Tags = metadata.EntryTags,
                Distribution = new Obnevio.Metadata.ComponentModel.ObnevioDistribution()
                {
                    FileDistribution = FileDistributionList,
                    LinkToMessage = DistributionListLinkToMessage,
                    LinkTypes = LinkTypes,
                    LinkType = DistributionListLinkType
                }
            };
            // Signature values are copied one by one into a new ObnevioSignature, so edits made
            // in the dialog reach Signature only through the assignment after the dialog.
            if (LoadSignature)
            {
                MetadataProperty.Signature = new ObnevioSignature();
                MetadataProperty.Signature.SignOnImport = Signature.SignOnImport;
                MetadataProperty.Signature.SignatureInfo.Certificate = Signature.SignatureInfo.Certificate;
                MetadataProperty.Signature.SignatureInfo.ImageData = Signature.SignatureInfo.ImageData;
                MetadataProperty.Signature.SignatureInfo.Reason = Signature.SignatureInfo.Reason;
            }

            // Attachments without a name are skipped, and the mail-item data is set only if at
            // least one named attachment remains; later code checks MailItem for null because of
            // this.
            if (MessageParser.HasAttachment)
            {
                List<ObnevioAttachment> attachments = new List<ObnevioAttachment>();
                foreach (AttachmentItem item in MessageParser.Attachments)
                {
                    if (!string.IsNullOrEmpty(item.Name))
                    {
                        // Each entry starts from the saved defaults for leaving the attachment in
                        // the message and for separating it, passed along with the parser's
                        // CanBeDeleted and CanBeSeparated flags.
                        attachments.Add(new ObnevioAttachment(item.Name, item.CanBeDeleted, item.CanBeSeparated, Opts.AttachmentLeaveInMessage, Opts.AttachmentSeparated));
                    }
                }
                if (attachments.Count > 0)
                {
                    MetadataProperty.MailItem = new ObnevioMailItem()
                    {
                        Attachments = attachments,
                        AutoApply = AttachmentsMetadataApplyAll,
                        LinkToMessage = MailItemLinkToMessage,
                        LinkTypes = LinkTypes,
                        LinkType = MailItemLinkType
                    };
                }
            }

            // With apply-all active the dialog is skipped and the values this importer already
            // holds are used unchanged.
            if (!MetadataApplyAll)
            {
                // Pages form a flag set: five are always shown, Signature is added when
                // LoadSignature is on and MailItem when the parser reports attachments;
                // GetStartingPage picks the page to open from that set.
                ObnevioMetadataPages pages = ObnevioMetadataPages.General | ObnevioMetadataPages.Fields | ObnevioMetadataPages.Tags | ObnevioMetadataPages.Distribution | ObnevioMetadataPages.ClassificationLevel;
                if (LoadSignature)
                {
                    pages |= ObnevioMetadataPages.Signature;
                }
                if (MessageParser.HasAttachment)
                {
                    pages |= ObnevioMetadataPages.MailItem;
                }
                ObnevioMetadataPage startingPage = GetStartingPage(pages);
                MetadataPropertyDesigner property = new MetadataPropertyDesigner(MetadataProperty, pages, startingPage, true);
                property.AddService(typeof(Obnevio.Metadata.Services.IGeneralService), general);
                property.AddService(typeof(Obnevio.Metadata.Services.ITokensService), token);
                property.AddService(typeof(Obnevio.Metadata.Services.IMetadataService), metadata);
                // The dialog stays on top, its commit, load and closing handlers run while it is
                // open, and any result other than OK marks the import cancelled before a document
                // exists.
                using (MetadataDialog dialog = new MetadataDialog(null, property, string.Empty, ShowMetadataApplyAll))
                {
                    dialog.TopMost = true;
                    dialog.MetadataCommitted += (eArgs) => CommitNewDocumentMetadata();
                    dialog.Load += MetadataDialog_Load;
                    dialog.FormClosing += MetadataDialog_Closing;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        Cancelled = true;
                        return;
                    }
                    // Only a top-level message takes the dialog's apply-all choice; when imported
                    // along with another message the caller's setting stays.
                    if (!ImportWithMessage)
                    {
                        MetadataApplyAll = dialog.MetadataApplyAll;
                    }
                }
                // The page the user finished on is remembered for the next dialog.
                SetStartingPage(property.SelectedPage);
            }

            // Both branches create the document in the folder chosen on the General page; a
            // top-level import also makes that folder the new ParentEntry, which the child
            // importers below receive, and saves it as the recent import folder when it differs
            // ignoring case.
            if (!ImportWithMessage)
            {
                string path = MetadataProperty.General.ParentEntryPath;
                if (!string.Equals(path, Opts.RecentImportFolder, StringComparison.OrdinalIgnoreCase))
                {
                    Opts.RecentImportFolder = path;
                    ParentEntry = new CommonEntry { Path = path };
                }
                else
                {
                    ParentEntry = new CommonEntry { Path = path };
                }
                CreateNewDocument(ParentEntry, token);
            }
            else
            {
                string path = MetadataProperty.General.ParentEntryPath;
                CommonEntry destination = new CommonEntry { Path = path };
                CreateNewDocument(destination, token);
            }

            // The dialog's field and tag edits become a new MetadataValue that is committed, then
            // every chosen setting is copied back onto this importer so later imports under
            // apply-all and the child importers reuse them.
            MetadataValue = metadata.GetUpdatedMetadataValue(MetadataProperty.TemplateFields, MetadataProperty.Tags);
            CommitMetadata(metadata, token);
            VolumeId = MetadataProperty.General.Volume.Id;
            VolumeDisplayName = MetadataProperty.General.Volume.DisplayName;
            IndexPages = MetadataProperty.General.IndexPages;
            GenerateLFPages = MetadataProperty.General.GenerateLFPages;
            GenerateText = MetadataProperty.General.GenerateText;
            ClassificationLevel = MetadataProperty.General.ClassificationLevel.Level;
            Template = MetadataValue.TemplateName;
            FieldValues = MetadataValue.FieldValues;
            TagValues = MetadataValue.TagValues;
            FileDistributionList = MetadataProperty.Distribution.FileDistribution;
            DistributionListLinkToMessage = MetadataProperty.Distribution.LinkToMessage;
            DistributionListLinkType = MetadataProperty.Distribution.LinkType;
            if (LoadSignature)
            {
                Signature = MetadataProperty.Signature;
            }
            // A cancel from the progress display after the document was created still stops the
            // attachment and distribution-list steps.
            if (Progress != null && Progress.Cancelled)
            {
                Cancelled = true;
            }

            if (Cancelled)
            {
                return;
            }

            if (MessageParser.HasAttachment && MetadataProperty.MailItem != null)
            {
                // Reads MailItem only when the parser reports attachments and at least one
                // attachment has a name.
                AttachmentsMetadataApplyAll = MetadataProperty.MailItem.AutoApply;
                MailItemLinkToMessage = MetadataProperty.MailItem.LinkToMessage;
                MailItemLinkType = MetadataProperty.MailItem.LinkType;
                Opts.AutoApplyEmailFields = AttachmentsMetadataApplyAll;
                Opts.MailItemLinkToMessage = MailItemLinkToMessage;
                // Stores the entry from Opts.EmailLinkTypes whose name equals the chosen one,
                // compared case-sensitively; with no match the saved EmailLinkType stays as it
                // was.
                foreach (CommonLinkType linkType in Opts.EmailLinkTypes)
                {
                    if (string.Equals(linkType.Name, MailItemLinkType.Name))
                    {
                        Opts.EmailLinkType = linkType;
                        break;
                    }
                }
                // One pass sorts the attachments: a cleared LeaveInMsg adds the name to
                // deleteAttachments for DoImport, and SeparatedFile adds it to the list the parser
                // turns into attachment parsers. An attachment can land in both lists.
                List<string> separatedAttachments = new List<string>();
                foreach (ObnevioAttachment attachment in MetadataProperty.MailItem.Attachments)
                {
                    if (!attachment.LeaveInMsg)
                    {
                        deleteAttachments.Add(attachment.Name);
                    }
                    if (attachment.SeparatedFile)
                    {
                        separatedAttachments.Add(attachment.Name);
                    }
                }

                foreach (IAttachmentParser parser in MessageParser.GetSeparatedAttachments(separatedAttachments))
                {
                    // Each child gets this message's settings and the shared dialog handlers; it
                    // is added to attachmentImporters before its own PrepareImport, so Dispose
                    // reaches it even if a cancel follows.
                    AttachmentImporter importer = new AttachmentImporter(Connector, ParentEntry);
                    attachmentImporters.Add(importer);
                    importer.MetadataDialog_Load = MetadataDialog_Load;
                    importer.MetadataDialog_Closing = MetadataDialog_Closing;
                    importer.OutlookItem_Imported = OutlookItem_Imported;
                    importer.ClientProcessId = ClientProcessId;
                    importer.AttachmentParser = parser;
                    importer.ImportWithMessage = true;
                    importer.EnableIndexPages = EnableIndexPages;
                    importer.TypeFilter = TypeFilter;
                    importer.LinkTypes = LinkTypes;
                    importer.NameConflictHasBeenResolvedOnce = NameConflictHasBeenResolvedOnce;
                    // Name conflicts in children are settled with apply-all, without offering that
                    // choice to the user.
                    importer.NameConflictApplyAll = true;
                    importer.ShowNameConflictApplyAll = false;
                    // The child skips its metadata dialog when attachment apply-all is on,
                    // attachments were already shown once, or this message used apply-all;
                    // ShowMetadataApplyAll is off so the child cannot change that.
                    importer.MetadataApplyAll = AttachmentsMetadataApplyAll || AttachmentsHasBeenShownOnce || MetadataApplyAll;
                    importer.ShowMetadataApplyAll = false;
                    importer.VolumeId = VolumeId;
                    importer.VolumeDisplayName = VolumeDisplayName;
                    importer.IndexPages = IndexPages;
                    importer.GenerateLFPages = GenerateLFPages;
                    importer.GenerateText = GenerateText;
                    importer.ClassificationLevel = ClassificationLevel;
                    importer.Template = Template;
                    importer.EmailTemplate = Template;
                    importer.FieldValues = FieldValues;
                    importer.TagValues = TagValues;
                    importer.AttachmentsHasBeenShownOnce = AttachmentsHasBeenShownOnce;
                    importer.AttachmentsMetadataApplyAll = AttachmentsMetadataApplyAll;
                    importer.MailItemLinkToMessage = MailItemLinkToMessage;
                    importer.MailItemLinkType = MailItemLinkType;
                    importer.FileDistributionList = FileDistributionList;
                    importer.DistributionListLinkToMessage = DistributionListLinkToMessage;
                    importer.DistributionListLinkType = DistributionListLinkType;
                    importer.Signature = Signature;
                    importer.Progress = Progress;
                    importer.PrepareImport();

                    if (importer.Cancelled)
                    {
                        Cancelled = true;
                    }

                    //This check duplicates the check that is called before the metadata dialog opens
                    if (Progress != null && Progress.Cancelled)
                    {
                        Cancelled = true;
                    }

                    // A cancel from the child or from the progress display stops creating further
                    // children; those already created stay in the list.
                    if (Cancelled)
                    {
                        break;
                    }
                }
                if (MetadataApplyAll && !AttachmentsMetadataApplyAll && !AttachmentsHasBeenShownOnce)
                {
                    //If the user has just chosen metadata apply all and is not using the email metadata apply all, don't show it again while importing the attachments
                    AttachmentsHasBeenShownOnce = true;
                }
            }

            //This check duplicates the check that is called before the metadata dialog opens
            if (Progress != null && Progress.Cancelled)
            {
                Cancelled = true;
            }

            if (Cancelled)
            {
                return;
            }

            // The distribution-list text file is imported with apply-all and conflict handling
            // forced on, so no dialog is shown, and it takes this message's metadata.
            if (FileDistributionList)
            {
                disListImporter = new OutlookImporter(Connector, ParentEntry);
                disListImporter.ImportWithMessage = true;
                disListImporter.NameConflictHasBeenResolvedOnce = true;
                disListImporter.NameConflictApplyAll = true;
                disListImporter.ShowNameConflictApplyAll = false;
                disListImporter.MetadataApplyAll = true;
                disListImporter.ShowMetadataApplyAll = false;
                disListImporter.VolumeId = VolumeId;
                disListImporter.VolumeDisplayName = VolumeDisplayName;
                disListImporter.IndexPages = IndexPages;
                disListImporter.GenerateLFPages = GenerateLFPages;
                disListImporter.GenerateText = GenerateText;
                disListImporter.ClassificationLevel = ClassificationLevel;
                disListImporter.Template = Template;
                disListImporter.FieldValues = FieldValues;
                disListImporter.TagValues = TagValues;
                disListImporter.Extension = ".txt";
                disListImporter.FileType = ImportFileType.TxtFile;
                disListImporter.Path = MessageParser.MailDistributionListFilePath;
                // Name always ends with .txt, while SuggestName gets the extension only when
                // KeepExtension is on.
                disListImporter.SuggestName = string.Format(Resources.DISTRIBUTION_LIST_NAME_FORMATTER, EntryName);
                disListImporter.Name = disListImporter.SuggestName + disListImporter.Extension;
                if (Opts.KeepExtension)
                {
                    disListImporter.SuggestName += disListImporter.Extension;
                }
                disListImporter.Signature = Signature;
                disListImporter.Progress = Progress;
                disListImporter.PrepareImport();

                if (disListImporter.Cancelled)
                {
                    Cancelled = true;
                }

                //This check duplicates the check that is called before the metadata dialog opens
                if (Progress != null && Progress.Cancelled)
                {
                    Cancelled = true;
                }
            }
        }

        /// <summary>
        /// Children are disposed first, each told about a cancel beforehand; the list is cleared
        /// and disListImporter set to null so a second call disposes nothing twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (IOutlookImporter importer in attachmentImporters)
            {
                if (Cancelled)
                {
                    importer.Cancelled = Cancelled;
                }
                importer.Dispose();
            }
            attachmentImporters.Clear();

            if (disListImporter != null)
            {
                if (Cancelled)
                {
                    disListImporter.Cancelled = Cancelled;
                }
                disListImporter.Dispose();
                disListImporter = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Parses the message first because the names come from its subject. For a subject Invoice
        /// with KeepExtension on and autonaming off, Name and SuggestName both become Invoice.msg;
        /// with autonaming on and a DefaultDocName set, SuggestName becomes that name plus the
        /// extension. The base preparation then runs with these names.
        /// </summary>
        public override void PrepareImport()
        {
            MessageParser.DoParser();
            Name = MessageParser.MailSubject + Extension;
            SuggestName = MessageParser.MailSubject;
            if (Opts.AutonameEmails && !string.IsNullOrEmpty(Opts.DefaultDocName))
            {
                SuggestName = Opts.DefaultDocName;
            }
            if (Opts.KeepExtension)
            {
                SuggestName += Extension;
            }
            base.PrepareImport();
        }

        /// <summary>
        /// Adds the children's steps only when OperationType is None, the same condition under
        /// which DoImport runs them; before PreAddAsNewDocument no children exist. Example: base 3,
        /// two attachments with 2 each and a distribution list with 1 give 8.
        /// </summary>
        public override int GetImportStepCount()
        {
            int totalStepCount = base.GetImportStepCount();
            if (OperationType == NameConflictOperationType.None)
            {
                foreach (IOutlookImporter importer in attachmentImporters)
                {
                    totalStepCount += importer.GetImportStepCount();
                }
                if (disListImporter != null)
                {
                    totalStepCount += disListImporter.GetImportStepCount();
                }
            }

            return totalStepCount;
        }

        /// <summary>
        /// Replaces Path with a saved copy of the message that leaves out deleteAttachments, and
        /// sets TxtPath from the parser, before the base import uses them.
        /// </summary>
        public override void DoImport()
        {
            Path = MessageParser.SaveMessageFileWithoutDeleteAttachments(deleteAttachments);
            TxtPath = MessageParser.MailTextFilePath;
            base.DoImport();
            // Children run after the message import and each receives a link built from EntryId.
            // Once one child cancels, the rest are only marked cancelled, and the errors of all of
            // them are gathered through AddError.
            if (OperationType == NameConflictOperationType.None)
            {
                foreach (IOutlookImporter importer in attachmentImporters)
                {
                    if (Cancelled)
                    {
                        importer.Cancelled = Cancelled;
                    }
                    else
                    {
                        importer.LinkParameter = new ImporterLink(MailItemLinkToMessage, EntryId, MailItemLinkType);
                        importer.DoImport();
                        Cancelled = importer.Cancelled;
                    }
                    AddError(importer.Error);
                }
                if (disListImporter != null)
                {
                    if (Cancelled)
                    {
                        disListImporter.Cancelled = Cancelled;
                    }
                    else
                    {
                        disListImporter.LinkParameter = new ImporterLink(DistributionListLinkToMessage, EntryId, DistributionListLinkType);
                        disListImporter.DoImport();
                        Cancelled = disListImporter.Cancelled;
                    }
                    AddError(disListImporter.Error);
                }
            }
        }
    }
}
