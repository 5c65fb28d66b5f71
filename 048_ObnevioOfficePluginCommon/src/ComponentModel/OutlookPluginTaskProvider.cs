// The Outlook add-in's task provider: it imports saved e-mails and their attachments into the
// repository through the importers of this assembly, and hands the repository documents the user
// picks to the add-in to attach to the message being written. Its caller, the Outlook add-in's
// OutlookOperationBase, creates it, subscribes to its events and passes each item with the
// settings of the whole import (ImporterParam).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    [CLSCompliant(false)]
    public class OutlookPluginTaskProvider : PluginTaskProviderBase, IDisposable
    {
        /// <summary>Attach the chosen repository documents to the message in its own window.</summary>
        public event EventHandler<AttachDocumentEventArgs> AttachDocument;

        /// <summary>Attach the chosen repository documents to the reply written in the reading pane.</summary>
        public event EventHandler<AttachDocumentEventArgs> InlineAttachDocument;

        /// <summary>Let the user pick an Outlook folder (for the e-mail archive profiles).</summary>
        public event EventHandler<PickupOutlookFolderArgs> PickupOutlookFolder;

        /// <summary>
        /// Imports the saved e-mail (with its attachments and distribution list as the settings
        /// say) into the folder of param. The settings the user chose to apply to all items, the
        /// error and the cancellation come back in the returned copy, for the next item.
        /// </summary>
        public ImporterParam SaveMailItemToLF(ImporterParam param, IMessageParser messageParser, IUpdateImportProgress dialog, int? clientProcessId)
        {
            MessageImporter importer = new MessageImporter(param.Connector, GetParent(param));
            importer.MessageParser = messageParser;
            return Import(importer, param, dialog, clientProcessId);
        }

        /// <summary>Imports one attachment of the message the same way (an attached e-mail as an e-mail).</summary>
        public ImporterParam SaveAttachmentToLF(ImporterParam param, IAttachmentParser attachmentParser, IMessageParser messageParser, IUpdateImportProgress dialog, int? clientProcessId)
        {
            AttachmentImporter importer = new AttachmentImporter(param.Connector, GetParent(param));
            importer.AttachmentParser = attachmentParser;
            importer.EmailTemplate = param.EmailTemplate;
            return Import(importer, param, dialog, clientProcessId);
        }

        private static CommonEntry GetParent(ImporterParam param)
        {
            string path = string.IsNullOrEmpty(param.ParentEntryPath) ? "\\" : param.ParentEntryPath;
            try
            {
                return param.Connector.GetEntry(path);
            }
            catch (Obnevio.RepositoryAccess.ObnevioRepositoryException ex) when ((ex.ErrorCode & 0xffff) == 9001)
            {
                // a folder not there (the last one archived to, since removed): the import dialog takes it as a path not
                // made yet, which the user can change; an import without the dialog reports it as the item's error
                return new CommonEntry { Path = path };
            }
        }

        private ImporterParam Import(OutlookImporter importer, ImporterParam param, IUpdateImportProgress dialog, int? clientProcessId)
        {
            ImporterParam result = param.Copy();
            result.Error = null;
            using (importer)
            {
                importer.LinkTypes = param.LinkTypes ?? importer.LinkTypes;
                importer.EnableIndexPages = param.EnableIndexPages;
                importer.TypeFilter = param.TypeFilter;
                importer.NameConflictHasBeenResolvedOnce = param.NameConflictHasBeenResolvedOnce;
                importer.NameConflictApplyAll = param.NameConflictApplyAll;
                importer.ShowNameConflictApplyAll = param.ShowNameConflictApplyAll;
                importer.OperationType = param.OperationType;
                importer.MetadataApplyAll = param.MetadataApplyAll;
                importer.ShowMetadataApplyAll = param.ShowMetadataApplyAll;
                importer.VolumeId = param.VolumeId;
                importer.VolumeDisplayName = param.VolumeDisplayName;
                importer.IndexPages = param.IndexPages;
                importer.GenerateLFPages = param.GenerateLFPages;
                importer.GenerateText = param.GenerateText;
                importer.ClassificationLevel = param.ClassificationLevel;
                importer.Template = param.Template;
                if (param.FieldValues != null)
                    importer.FieldValues = param.FieldValues;
                if (param.TagValues != null)
                    importer.TagValues = param.TagValues;
                importer.AttachmentsHasBeenShownOnce = param.AttachmentsHasBeenShownOnce;
                importer.AttachmentsMetadataApplyAll = param.AttachmentsMetadataApplyAll;
                importer.MailItemLinkToMessage = param.MailItemLinkToMessage;
                importer.MailItemLinkType = param.MailItemLinkType;
                importer.FileDistributionList = param.FileDistributionList;
                importer.DistributionListLinkToMessage = param.DistributionListLinkToMessage;
                importer.DistributionListLinkType = param.DistributionListLinkType;
                importer.VersionComment = param.VersionComment;
                importer.VersionLabel = param.VersionLabel;
                importer.Signature = param.Signature;
                importer.Progress = dialog;
                importer.ClientProcessId = clientProcessId;
                importer.MetadataDialog_Load = (sender, e) => MetadataDialogLoad((Obnevio.Metadata.UI.MetadataDialog)sender, "ImportMetadataDialogPosition");
                importer.MetadataDialog_Closing = (sender, e) => MetadataDialogClosing((Obnevio.Metadata.UI.MetadataDialog)sender, "ImportMetadataDialogPosition");
                try
                {
                    importer.PrepareImport();
                    if (!importer.Cancelled)
                        importer.DoImport();
                }
                catch (Exception ex)
                {
                    EventLogger.LogException(ex);
                    importer.Error = new ImportError { ItemId = Guid.NewGuid(), ItemName = importer.Name, Exception = ex };
                }
                result.Error = importer.Error;
                result.Cancelled = importer.Cancelled;
                result.NameConflictHasBeenResolvedOnce = importer.NameConflictHasBeenResolvedOnce;
                result.NameConflictApplyAll = importer.NameConflictApplyAll;
                result.OperationType = importer.OperationType;
                result.MetadataApplyAll = importer.MetadataApplyAll;
                result.VolumeId = importer.VolumeId;
                result.VolumeDisplayName = importer.VolumeDisplayName;
                result.IndexPages = importer.IndexPages;
                result.GenerateLFPages = importer.GenerateLFPages;
                result.GenerateText = importer.GenerateText;
                result.ClassificationLevel = importer.ClassificationLevel;
                result.Template = importer.Template;
                result.FieldValues = importer.FieldValues;
                result.TagValues = importer.TagValues;
                result.AttachmentsHasBeenShownOnce = importer.AttachmentsHasBeenShownOnce;
                result.AttachmentsMetadataApplyAll = importer.AttachmentsMetadataApplyAll;
                result.MailItemLinkToMessage = importer.MailItemLinkToMessage;
                result.MailItemLinkType = importer.MailItemLinkType;
                result.DistributionListLinkToMessage = importer.DistributionListLinkToMessage;
                result.DistributionListLinkType = importer.DistributionListLinkType;
                result.Signature = importer.Signature;
            }
            return result;
        }

        /// <summary>The attach-documents command on a message in its own window.</summary>
        public void HandleAttachLfDocument()
        {
            Attach(AttachDocument);
        }

        /// <summary>The attach-documents command on a reply in the reading pane.</summary>
        public void HandleInlineAttachLfDocument()
        {
            Attach(InlineAttachDocument);
        }

        private void Attach(EventHandler<AttachDocumentEventArgs> handler)
        {
            AttachDocumentEventArgs e = new AttachDocumentEventArgs();
            if (handler == null || !AskDocumentsToAttach(e))
                return;
            handler(this, e);
            if (e.Success)
                MessageBoxUtil.ShowMessage(e.SelectedEntries.Length == 1 ? Resources.AttachDialog_Selected_Entry_Attached
                    : string.Format(Resources.AttachDialog_Selected_Entries_Attached, e.SelectedEntries.Length), Resources.Attach_Repository_Title);
        }

        /// <summary>
        /// The repository (signed in) and its documents the user picks to attach, as electronic
        /// files or shortcuts.
        /// </summary>
        protected virtual bool AskDocumentsToAttach(AttachDocumentEventArgs e)
        {
            using (RepositoryDialogWrapper repository = new RepositoryDialogWrapper())
            {
                if (!repository.ShowDialog())
                    return false;
                e.Connector = repository.Connector;
            }
            using (AttachDialog dialog = new AttachDialog(e.Connector))
            {
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK)
                    return false;
                e.SelectedEntries = dialog.SelectedItems.Select(item => new AttachmentDocument { EntryId = item.Id, Name = item.DisplayName, Extension = item.Extension }).ToArray();
                e.Format = dialog.Format;
                return e.SelectedEntries.Length > 0;
            }
        }

        public void Dispose()
        {
            AttachDocument = null;
            InlineAttachDocument = null;
            PickupOutlookFolder = null;
        }
    }
}
