// The importers' common part (MessageImporter, AttachmentImporter; the distribution list is
// imported by it directly): the settings an import is
// made with, the document it creates in the repository (name, volume, security level, template,
// fields and tags), the file it imports into it, the link to the item it came with, progress and
// errors. IOutlookImporter and the two importers use these members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.UI;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    [CLSCompliant(false)]
    public class OutlookImporter : IOutlookImporter
    {
        /// <summary>The metadata page the dialog opened on last, for the next dialog.</summary>
        private static ObnevioMetadataPage startingPage = ObnevioMetadataPage.GENERAL;

        public OutlookImporter(IOPConnector connector, CommonEntry parentEntry)
        {
            Connector = connector;
            ParentEntry = parentEntry;
            FieldValues = new Dictionary<string, object[]>();
            TagValues = new Dictionary<string, string>();
            LinkTypes = new List<ObnevioLinkType>();
            Signature = new ObnevioSignature();
            OperationType = NameConflictOperationType.None;
            ClassificationLevel = parentEntry == null ? 0 : parentEntry.ClassificationLevel;
        }

        public IOPConnector Connector { get; set; }

        public CommonEntry ParentEntry { get; set; }

        public bool Cancelled { get; set; }

        public ImportError Error { get; set; }

        public string Name { get; set; }

        public IList<ObnevioLinkType> LinkTypes { get; set; }

        public bool EnableIndexPages { get; set; }

        public string TypeFilter { get; set; }

        public bool NameConflictHasBeenResolvedOnce { get; set; }

        public bool NameConflictApplyAll { get; set; }

        public bool ShowNameConflictApplyAll { get; set; }

        public NameConflictOperationType OperationType { get; set; }

        public bool MetadataApplyAll { get; set; }

        public bool ShowMetadataApplyAll { get; set; }

        public int VolumeId { get; set; }

        public string VolumeDisplayName { get; set; }

        public bool IndexPages { get; set; }

        public bool GenerateLFPages { get; set; }

        public bool GenerateText { get; set; }

        public int ClassificationLevel { get; set; }

        public string Template { get; set; }

        public IDictionary<string, Object[]> FieldValues { get; set; }

        public IDictionary<string, string> TagValues { get; set; }

        public bool AttachmentsHasBeenShownOnce { get; set; }

        public bool AttachmentsMetadataApplyAll { get; set; }

        public bool MailItemLinkToMessage { get; set; }

        public ObnevioLinkType MailItemLinkType { get; set; }

        public bool FileDistributionList { get; set; }

        public bool DistributionListLinkToMessage { get; set; }

        public ObnevioLinkType DistributionListLinkType { get; set; }

        public string VersionComment { get; set; }

        public string VersionLabel { get; set; }

        public ObnevioSignature Signature { get; set; }

        public bool ImportWithMessage { get; set; }

        public string EntryName { get; set; }

        public int EntryId { get; set; }

        public string SuggestName { get; set; }

        public string Path { get; set; }

        public string TxtPath { get; set; }

        public virtual string Extension { get; set; }

        public virtual string MimeType { get; set; }

        public virtual ImportFileType FileType { get; set; }

        public MetadataProperty MetadataProperty { get; set; }

        public ImporterLink LinkParameter { get; set; }

        public IUpdateImportProgress Progress { get; set; }

        /// <summary>Template, field and tag values of the new document, as the metadata dialog left them.</summary>
        protected CommonMetadataValue MetadataValue { get; set; }

        /// <summary>The connector's options (import folder, e-mail settings, naming).</summary>
        protected OPConnectorOptions Opts
        {
            get { return Connector.GetOptions(); }
        }

        /// <summary>Whether the signature page is offered: the repository signs documents.</summary>
        protected bool LoadSignature
        {
            get { return Connector.HasServerFeature(CommonServerFeature.DigitalSignture); }
        }

        public EventHandler MetadataDialog_Load { get; set; }

        public FormClosingEventHandler MetadataDialog_Closing { get; set; }

        /// <summary>Raised when an item has been imported.</summary>
        public EventHandler<OutlookItemImpirtedEventArgs> OutlookItem_Imported { get; set; }

        /// <summary>The process (Outlook) the import is made for; handed on with OutlookItem_Imported.</summary>
        public int? ClientProcessId { get; set; }

        /// <summary>The page the metadata dialog opens on: the last one used when offered, else the general page.</summary>
        protected static ObnevioMetadataPage GetStartingPage(ObnevioMetadataPages pages)
        {
            ObnevioMetadataPages last;
            if (Enum.TryParse("PAGE_" + startingPage, out last) && (pages & last) == last)
                return startingPage;
            return ObnevioMetadataPage.GENERAL;
        }

        protected static void SetStartingPage(ObnevioMetadataPage page)
        {
            if (page != ObnevioMetadataPage.UNKNOWN)
                startingPage = page;
        }

        /// <summary>
        /// The metadata dialog committed its values: once the document exists, they go to it
        /// (before that, CommitMetadata takes them after the document is created).
        /// </summary>
        protected bool CommitNewDocumentMetadata()
        {
            if (EntryId > 0 && MetadataValue != null)
                Connector.SetEntryMetadata(EntryId, WithOptions(MetadataValue));
            return true;
        }

        /// <summary>
        /// Creates the document in the folder: the name from the dialog (tokens substituted), or
        /// the suggested name, made unique unless the name conflict is to be a new version or an
        /// overwrite of the document of that name, which is then used.
        /// </summary>
        protected void CreateNewDocument(CommonEntry parent, OfficePluginTokenService token)
        {
            CommonEntry folder = Connector.GetEntry(parent.Path);
            string name = MetadataProperty != null && !string.IsNullOrEmpty(MetadataProperty.DocumentName) ? MetadataProperty.DocumentName : SuggestName;
            name = Obnevio.OfficePlugin.Base.Utility.IOUtil.RemoveIllegalFileNameChar(string.IsNullOrEmpty(name) ? Name : name);
            if (OperationType == NameConflictOperationType.AddAsNewVersion || OperationType == NameConflictOperationType.Overwrite)
            {
                string path = folder.Path.TrimEnd('\\') + "\\" + name;
                CommonEntry existing = null;
                try
                {
                    existing = Connector.GetEntry(path);
                }
                catch (Exception)
                {
                    // no document of that name: a new one is created below
                }
                if (existing != null)
                {
                    EntryId = existing.Id;
                    EntryName = existing.Name;
                    return;
                }
            }
            CommonEntry created = Connector.CreateEntry(new CommonEntry
            {
                Name = name,
                EntryType = CommonEntryType.Document,
                Parent = folder,
                ClassificationLevel = ClassificationLevel,
                Volume = VolumeId > 0 ? new CommonVolume { Id = VolumeId, Name = VolumeDisplayName } : null,
            }, CommonCreateEntryOptions.AutoRename);
            EntryId = created.Id;
            EntryName = created.Name;
            ParentEntry = folder;
        }

        /// <summary>Sets the template, field and tag values the dialog gave on the new document.</summary>
        protected void CommitMetadata(OfficePluginMetadataService metadata, OfficePluginTokenService token)
        {
            if (EntryId <= 0 || MetadataValue == null)
                return;
            MetadataValue.FieldValues = metadata.ResolveCustomTokens(MetadataValue.FieldValues);
            Connector.SetEntryMetadata(EntryId, WithOptions(MetadataValue));
        }

        private static CommonMetadataValue WithOptions(CommonMetadataValue value)
        {
            value.Options |= CommonMetadataOptions.Template | CommonMetadataOptions.Field | CommonMetadataOptions.Tag;
            return value;
        }

        /// <summary>
        /// Creates the document a file (an attachment) is imported into: the metadata dialog
        /// (general, fields, tags) asks where and with which metadata, unless the choices apply to
        /// all items; then the document is created in the folder chosen and its metadata set.
        /// E-mails override this with their own dialog.
        /// </summary>
        protected virtual void PreAddAsNewDocument()
        {
            MetadataValue = new CommonMetadataValue
            {
                Options = CommonMetadataOptions.None,
                EmptyTemplate = string.IsNullOrEmpty(Template),
                TemplateName = Template,
                FieldValues = FieldValues,
                TagValues = TagValues
            };
            OutlookPluginGeneralService general = new OutlookPluginGeneralService(Connector, ParentEntry, VolumeId, VolumeDisplayName, EnableIndexPages, IndexPages, GenerateLFPages, GenerateText, ClassificationLevel, OperationType, FileType);
            OfficePluginMetadataService metadata = new OfficePluginMetadataService(Connector, MetadataValue, (IMessageParser)null);
            OfficePluginTokenService token = new OfficePluginTokenService(false);
            MetadataProperty = new MetadataProperty
            {
                DocumentName = SuggestName,
                General = general.EntryGeneralInfo,
                TemplateFields = metadata.EntryTemplateField,
                Tags = metadata.EntryTags,
            };
            if (!MetadataApplyAll)
            {
                ObnevioMetadataPages pages = ObnevioMetadataPages.General | ObnevioMetadataPages.Fields | ObnevioMetadataPages.Tags | ObnevioMetadataPages.ClassificationLevel;
                MetadataPropertyDesigner property = new MetadataPropertyDesigner(MetadataProperty, pages, GetStartingPage(pages), true);
                property.AddService(typeof(Obnevio.Metadata.Services.IGeneralService), general);
                property.AddService(typeof(Obnevio.Metadata.Services.ITokensService), token);
                property.AddService(typeof(Obnevio.Metadata.Services.IMetadataService), metadata);
                using (MetadataDialog dialog = new MetadataDialog(null, property, string.Empty, ShowMetadataApplyAll))
                {
                    dialog.TopMost = true;
                    dialog.Load += MetadataDialog_Load;
                    dialog.FormClosing += MetadataDialog_Closing;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        Cancelled = true;
                        return;
                    }
                    MetadataApplyAll = dialog.MetadataApplyAll;
                }
                SetStartingPage(property.SelectedPage);
            }
            CreateNewDocument(new CommonEntry { Path = MetadataProperty.General.ParentEntryPath }, token);
            MetadataValue = metadata.GetUpdatedMetadataValue(MetadataProperty.TemplateFields, MetadataProperty.Tags);
            CommitMetadata(metadata, token);
            VolumeId = MetadataProperty.General.Volume.Id;
            VolumeDisplayName = MetadataProperty.General.Volume.DisplayName;
            ClassificationLevel = MetadataProperty.General.ClassificationLevel.Level;
            Template = MetadataValue.TemplateName;
            FieldValues = MetadataValue.FieldValues;
            TagValues = MetadataValue.TagValues;
        }

        /// <summary>Asks for the new document's metadata and creates it, unless the import was cancelled.</summary>
        public virtual void PrepareImport()
        {
            if (!Cancelled)
                PreAddAsNewDocument();
        }

        public virtual int GetImportStepCount()
        {
            return 1;
        }

        /// <summary>
        /// Imports the file into the document created (its text too, when there is some), links
        /// it to the item it came with, and reports progress; a failure becomes Error.
        /// </summary>
        public virtual void DoImport()
        {
            if (Cancelled || EntryId <= 0)
                return;
            if (Progress != null)
            {
                if (Progress.Cancelled)
                {
                    Cancelled = true;
                    return;
                }
                Progress.BeforeImportDocument();
                Progress.UpdateStepTitle(EntryName ?? Name);
            }
            try
            {
                if (!string.IsNullOrEmpty(Path))
                    Connector.ImportDocument(EntryId, FileType, Path);
                if (!string.IsNullOrEmpty(TxtPath) && FileType != ImportFileType.IMPORT_FILE_TYPE_TXT)
                    Connector.ImportDocument(EntryId, ImportFileType.IMPORT_FILE_TYPE_TXT, TxtPath);
                if (!string.IsNullOrEmpty(VersionComment) || !string.IsNullOrEmpty(VersionLabel))
                    Connector.Checkin(EntryId, new CommonNewVersionOptions { Comment = VersionComment, Label = VersionLabel });
                if (LinkParameter != null && LinkParameter.NeedsLink && LinkParameter.LinkType != null)
                    Connector.CreateEntryLink(EntryId, LinkParameter.LinkEntryId, LinkParameter.LinkType.Id, false);
                if (OutlookItem_Imported != null)
                    OutlookItem_Imported(this, new OutlookItemImpirtedEventArgs { ClientProcessId = ClientProcessId });
            }
            catch (Exception ex)
            {
                Error = new ImportError { ItemId = Guid.NewGuid(), ItemName = EntryName ?? Name, Exception = ex };
                if (Progress != null)
                    Progress.ReportError(Error, Error.ItemId);
            }
            finally
            {
                if (Progress != null)
                    Progress.AfterImportDocument();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
