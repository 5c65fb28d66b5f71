// The add-ins' task provider: the document model and the metadata dialog call it, and it hands
// the work that needs the Office application (opening, closing, comparing, saving documents) to
// the add-in through its events. The add-ins' ribbon commands call it with the document's
// identity: it keeps the repository document (OPArtifact) of each open Office document and runs
// the command through it, asking the user with the plug-in's dialogs. Its callers are in this
// assembly (OfficePluginTaskContext, OPArtifact) and in the Word, PowerPoint and Excel add-ins,
// which create it and subscribe to the events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.CustomProperty;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.UI;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public class OfficePluginTaskProvider : PluginTaskProviderBase, IDisposable
    {
        /// <summary>Open a document (NewPath) in the Office application.</summary>
        public event EventHandler<DocIdentityEventArgs> OpenDocument;

        /// <summary>Open a document (NewPath) in a new window of the Office application.</summary>
        public event EventHandler<DocIdentityEventArgs> OpenDocumentInNewWindow;

        /// <summary>Close the document of DocId.</summary>
        public event EventHandler<DocIdentityEventArgs> CloseDocument;

        /// <summary>Compare two files into a third with the Office application.</summary>
        public event EventHandler<CompareDocumentsEventArgs> CompareDocument;

        /// <summary>
        /// Writes the metadata committed for a document to the repository: the template, fields
        /// and tags that changed (all of them for a new document).
        /// </summary>
        public static bool MetadataCommitted(CommitMetadataArgs args)
        {
            if (args == null || args.Connector == null || args.Metadata == null || args.EntryId <= 0)
                return true;
            args.Connector.SetEntryMetadata(args.EntryId, ForCommit(args.Metadata));
            return true;
        }

        /// <summary>The write options for the parts of the metadata that changed (all of them for a new entry).</summary>
        private static CommonMetadataValue ForCommit(CommonMetadataValue value)
        {
            bool all = !value.FromExistEntry;
            if (all || (value.Options & CommonMetadataOptions.TemplateChanged) != 0)
                value.Options |= CommonMetadataOptions.Template;
            if (all || (value.Options & CommonMetadataOptions.FieldsChanged) != 0)
                value.Options |= CommonMetadataOptions.Fields;
            if (all || (value.Options & CommonMetadataOptions.TagValuesChanged) != 0)
                value.Options |= CommonMetadataOptions.Tags;
            return value;
        }

        /// <summary>Comparing needs an add-in that compares (one subscribed to CompareDocument).</summary>
        public bool IsCompareSupported()
        {
            return CompareDocument != null;
        }

        public void Compare(string baseFile, string modifiedFile, string diffFile)
        {
            EventHandler<CompareDocumentsEventArgs> handler = CompareDocument;
            if (handler != null)
                handler(this, new CompareDocumentsEventArgs { BaseFile = baseFile, ModifiedFile = modifiedFile, DiffFile = diffFile });
        }

        public void Open(string path, bool newWindow)
        {
            EventHandler<DocIdentityEventArgs> handler = newWindow ? OpenDocumentInNewWindow : OpenDocument;
            if (handler != null)
                handler(this, new DocIdentityEventArgs { NewPath = path });
        }

        public void Close(DocIdentity docId)
        {
            EventHandler<DocIdentityEventArgs> handler = CloseDocument;
            if (handler != null)
                handler(this, new DocIdentityEventArgs { DocId = docId });
        }

        /// <summary>Asks the add-in to save the document (and close it after): it saves documents marked pending.</summary>
        public void SaveOfficeDoc(DocIdentity docId, bool close)
        {
            docId.PendingSave = true;
            docId.PendingClose = close;
        }

        /// <summary>Whether the metadata in the dialog differs from the document's.</summary>
        public bool HasChanges(DocIdentity docId, OfficePluginMetadataService metadataService, MetadataProperty metadataProperty)
        {
            CommonMetadataValue value = metadataService.GetUpdatedMetadataValue(metadataProperty.TemplateFields, metadataProperty.Tags);
            return (value.Options & (CommonMetadataOptions.TemplateChanged | CommonMetadataOptions.FieldsChanged | CommonMetadataOptions.TagValuesChanged)) != 0;
        }

        /// <summary>
        /// Writes the metadata of the dialog to the document's entry when it changed; the service
        /// then holds it as the document's metadata.
        /// </summary>
        public bool CommitMetadataValue(DocIdentity docId, OfficePluginMetadataService metadataService, MetadataProperty metadataProperty)
        {
            CommonMetadataValue value = metadataService.GetUpdatedMetadataValue(metadataProperty.TemplateFields, metadataProperty.Tags);
            if (metadataService.EntryId > 0 && metadataService.Connector != null)
                metadataService.Connector.SetEntryMetadata(metadataService.EntryId, ForCommit(value));
            metadataService.UpdateMetadataValue(value);
            if (docId != null)
                docId.HasMetadataChanges = false;
            return true;
        }

        /// <summary>
        /// Save the document (DocId) in the format SaveAsExtension and copy it to DocDestination
        /// (its text to TextDestination); the add-in gives back the extension it saved with and
        /// whether the document had changes.
        /// </summary>
        public event EventHandler<BeforeSaveToLFEventArgs> BeforeSaveToLF;

        /// <summary>Insert a token (InsertMode) into the document, or update the tokens it holds.</summary>
        public event EventHandler<CustomPropertyEventArgs> UpdateCustomProperty;

        /// <summary>The repository document of each open Office document.</summary>
        private readonly DocumentStateProvider states = new DocumentStateProvider();

        #region Documents

        /// <summary>
        /// An Office document was opened: its repository document is looked up from its path (an
        /// offline one for a local file). A document already known keeps its identity.
        /// </summary>
        public DocIdentity OpenOfficeDoc(DocIdentity docId, string fullPath, bool readOnly)
        {
            if (docId != null && states.Contains(docId))
                return docId;
            OPArtifact artifact = OPArtifactFactory.FromLocalDoc(fullPath, readOnly);
            return states.CreateDocIdentity(artifact, fullPath);
        }

        /// <summary>
        /// An Office document is closing. Changes to a repository document are first saved the way
        /// the user chooses (false cancels the close); then the document is let go, checked in when
        /// it was checked out to be checked in on close.
        /// </summary>
        public bool CloseOfficeDoc(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, bool hasChanges)
        {
            if (docId == null || !states.Contains(docId))
                return true;
            OPArtifact artifact = states[docId];
            if (artifact.State.IsObnevioDoc && (hasChanges || docId.HasChangesFromOpen))
            {
                SupportedOperationOptions options = artifact.GetOperationOptions(true);
                OperationType operation = AskOperation(docId, options.AllOperations, options.Default);
                if (operation == OperationType.None)
                    return false;
                RunOperation(docId, operation, fullPath, saveTypes, false);
                artifact = states[docId];
            }
            bool? checkIn = artifact.GetCloseOptions().CheckInOnClose ? true : (bool?)null;
            artifact.Dispose(true, checkIn);
            states.RemoveOnly(docId);
            return true;
        }

        /// <summary>The document was saved in the Office application: its local copy now differs from the repository.</summary>
        public void AfterSave(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, bool silent = false)
        {
            if (docId == null)
                return;
            docId.HasChangesFromOpen = true;
            docId.DocumentUnsaved = false;
        }

        /// <summary>
        /// The document was saved under another path: it is now the file at that path (a local
        /// file unless the path names a repository document), and its former repository document is let go.
        /// </summary>
        public void AfterSaveAs(DocIdentity docId, string fullPath)
        {
            if (docId == null || !states.Contains(docId))
                return;
            OPArtifact former = states[docId];
            states[docId] = OPArtifactFactory.FromLocalDoc(fullPath, false);
            former.Dispose(true, null);
        }

        /// <summary>
        /// Runs the task the document was opened with (save as, check in, or the warning that it is
        /// read-only or checked out by another user); true when there was one.
        /// </summary>
        public bool Schedule(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes)
        {
            if (docId == null || !states.Contains(docId))
                return false;
            ScheduleTask task = states[docId].PendingObject;
            ScheduleTaskType type = task.Type;
            task.Type = ScheduleTaskType.None;
            switch (type)
            {
                case ScheduleTaskType.SaveAs:
                    SaveAsNewLFDoc(docId, fullPath, saveTypes);
                    return true;
                case ScheduleTaskType.CheckIn:
                    CheckInOfficeDoc(docId, fullPath, saveTypes);
                    return true;
                case ScheduleTaskType.ForceReadOnly:
                    MessageBoxUtil.ShowWarning(Resources.Warning_Document_ReadOnly, Resources.WARNING_CAPTAIN);
                    return true;
                case ScheduleTaskType.CheckOutByOthers:
                    MessageBoxUtil.ShowWarning(Resources.Warning_CheckoutBy_Other, Resources.WARNING_CAPTAIN);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>A command on the document failed: the user is told why.</summary>
        public void OnObnevioErrorOccur(DocIdentity docId, Exception e)
        {
            LFMessageBoxUtil.ShowException(SystemMethod.GetForegroundWin32Window(), e);
        }

        /// <summary>The version of the repository connection of the document (empty for a local file).</summary>
        public string GetAdditionalInformation(DocIdentity docId)
        {
            return docId == null || !states.Contains(docId) ? string.Empty : states[docId].GetInformation();
        }

        #endregion

        #region What the commands may do

        private OPArtifactStatus StateOf(DocIdentity docId)
        {
            return docId != null && states.Contains(docId) ? states[docId].State : OPArtifactStatus.CreateOfflineStatus();
        }

        public bool IsObnevioDoc(DocIdentity docId) { return StateOf(docId).IsObnevioDoc; }

        public bool CanBeCheckedIn(DocIdentity docId) { return StateOf(docId).CanCheckin; }

        public bool CanBeCheckedOut(DocIdentity docId) { return StateOf(docId).CanCheckout; }

        public bool CanCheckOutBeUndone(DocIdentity docId) { return StateOf(docId).CanUndoCheckout; }

        public bool CanBeSavedAsNewDocument(DocIdentity docId) { return StateOf(docId).CanSaveAsNewDocument; }

        public bool CanBeSavedAsNewInLinkGroup(DocIdentity docId) { return StateOf(docId).CanSaveAsLinkGroup; }

        public bool CanBeSavedAsOverwrite(DocIdentity docId) { return StateOf(docId).CanOverwrite; }

        public bool CanBeSavedAsNewVersion(DocIdentity docId) { return StateOf(docId).CanSaveAsNewVersion; }

        public bool CanMetadataBeModified(DocIdentity docId) { return StateOf(docId).CanEditMetadata; }

        /// <summary>The comment is shown when it may be read, and may be changed when it may be edited.</summary>
        public bool CanVersionCommentBeEdited(DocIdentity docId)
        {
            OPArtifactStatus state = StateOf(docId);
            return state.CanViewVersionComment || state.CanEditVersionComment;
        }

        #endregion

        #region Saving

        /// <summary>
        /// The save-to-repository command: a local document is saved as a new repository
        /// document; a repository document is saved the way the user chooses (asked always with
        /// promptOptions, else only when there is a choice).
        /// </summary>
        public void SaveAsNewToLF(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, bool promptOptions)
        {
            if (!IsObnevioDoc(docId))
            {
                SaveAsNewLFDoc(docId, fullPath, saveTypes);
                return;
            }
            SupportedOperationOptions options = states[docId].GetOperationOptions(false);
            OperationType operation = !promptOptions && options.AllOperations.Length == 1 ? options.AllOperations[0]
                : AskOperation(docId, options.AllOperations, options.Default);
            RunOperation(docId, operation, fullPath, saveTypes, false);
        }

        /// <summary>Saves the document as a new repository document, where and as what the user chooses.</summary>
        public void SaveAsNewLFDoc(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes)
        {
            OPArtifact artifact = states[docId];
            Replace(docId, artifact, artifact.SaveNewDocument(
                args => AskNewDocument(docId, fullPath, saveTypes, args),
                args => SaveDocumentTo(docId, args)));
        }

        /// <summary>Saves the document as a new repository document in the link group of this one.</summary>
        public void SaveAsNewInEvsaTroGroup(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes)
        {
            OPArtifact artifact = states[docId];
            Replace(docId, artifact, artifact.SaveAsLinkGroup(
                args => AskNewDocument(docId, fullPath, saveTypes, args),
                args => SaveDocumentTo(docId, args)));
        }

        /// <summary>Saves the document over its repository document.</summary>
        public void Overwrite(DocIdentity docId)
        {
            OPArtifact artifact = states[docId];
            Replace(docId, artifact, artifact.Save(args =>
            {
                BeforeSaveToLFEventArgs e = OnBeforeSaveToLF(docId, args.LocalPath, args.ExtractText ? args.TextLocalPath : null, args.Extension, null);
                args.Extension = ExtensionOf(e, args.Extension);
                return true;
            }));
        }

        /// <summary>Saves the document as a new version of its repository document (the user gives the comment).</summary>
        public void SaveAsNewLFVersion(DocIdentity docId)
        {
            SaveAsNewVersion(docId, false);
        }

        private void SaveAsNewVersion(DocIdentity docId, bool checkIn)
        {
            OPArtifact artifact = states[docId];
            bool initialVersion = !artifact.State.IsVersioned;
            Replace(docId, artifact, artifact.SaveAsNewVersion(
                args =>
                {
                    args.IsCheckIn = checkIn;
                    return AskVersionComment(docId, args, initialVersion);
                },
                args =>
                {
                    BeforeSaveToLFEventArgs e = OnBeforeSaveToLF(docId, args.LocalPath, args.ExtractText ? args.TextPath : null, args.Extension, null);
                    args.HasChanges = e.HasChanges || docId.HasChangesFromOpen;
                    args.Extension = ExtensionOf(e, args.Extension);
                    return true;
                }));
        }

        private void RunOperation(DocIdentity docId, OperationType operation, string fullPath, List<DocumentSaveType> saveTypes, bool checkIn)
        {
            switch (operation)
            {
                case OperationType.Overwrite:
                    Overwrite(docId);
                    break;
                case OperationType.SaveAsNewVersion:
                    SaveAsNewVersion(docId, checkIn);
                    break;
                case OperationType.SaveAsNewDocument:
                    SaveAsNewLFDoc(docId, fullPath, saveTypes);
                    break;
                case OperationType.SaveAsLinkGroup:
                    SaveAsNewInEvsaTroGroup(docId, fullPath, saveTypes);
                    break;
            }
        }

        /// <summary>The import step of a new document: the add-in saves the document to the new document's local path.</summary>
        private bool SaveDocumentTo(DocIdentity docId, SaveAsDocumentArgs args)
        {
            BeforeSaveToLFEventArgs e = OnBeforeSaveToLF(docId, args.LocalPath, args.TextPath, args.Properties.Extension, args.Name);
            args.Properties.Extension = ExtensionOf(e, args.Properties.Extension);
            args.Properties.IsModified = e.HasChanges;
            return true;
        }

        private BeforeSaveToLFEventArgs OnBeforeSaveToLF(DocIdentity docId, string docDestination, string textDestination, string extension, string saveName)
        {
            BeforeSaveToLFEventArgs e = new BeforeSaveToLFEventArgs
            {
                DocId = docId,
                DocDestination = docDestination,
                TextDestination = textDestination ?? string.Empty,
                ExtractText = !string.IsNullOrEmpty(textDestination),
                SaveAsExtension = string.IsNullOrEmpty(extension) ? string.Empty : "." + extension.TrimStart('.'),
                SaveName = saveName ?? string.Empty,
            };
            EventHandler<BeforeSaveToLFEventArgs> handler = BeforeSaveToLF;
            if (handler != null)
                handler(this, e);
            return e;
        }

        /// <summary>The extension (without the dot) the add-in saved with, else the one asked for.</summary>
        private static string ExtensionOf(BeforeSaveToLFEventArgs e, string asked)
        {
            return string.IsNullOrEmpty(e.SaveAsExtension) ? asked : e.SaveAsExtension.TrimStart('.');
        }

        private void Replace(DocIdentity docId, OPArtifact former, OPArtifact artifact)
        {
            if (artifact == null || object.ReferenceEquals(former, artifact))
                return;
            states[docId] = artifact;
            if (artifact.State.IsObnevioDoc)
                docId.HasChangesFromOpen = false;
        }

        #endregion

        #region Check-out and check-in

        /// <summary>
        /// Checks the repository document out to the folder the user chooses; when that is not
        /// where the document is, it is saved there and opened from there.
        /// </summary>
        public void CheckOutOfficeDoc(DocIdentity docId, string fullPath)
        {
            OPArtifact artifact = states[docId];
            string localPath = null;
            OPArtifact result = artifact.CheckOut(args =>
            {
                if (!AskCheckOut(docId, fullPath, args))
                    return false;
                localPath = args.LocalFullPath;
                if (!string.Equals(Path.GetFullPath(localPath), Path.GetFullPath(fullPath), StringComparison.OrdinalIgnoreCase))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                    OnBeforeSaveToLF(docId, localPath, null, Path.GetExtension(localPath), Path.GetFileNameWithoutExtension(localPath));
                }
                return true;
            });
            if (localPath == null || object.ReferenceEquals(result, artifact))
                return;
            if (string.Equals(Path.GetFullPath(localPath), Path.GetFullPath(fullPath), StringComparison.OrdinalIgnoreCase))
            {
                Replace(docId, artifact, result);
                return;
            }
            Reopen(docId, result, localPath);
        }

        /// <summary>
        /// Checks the document in: its changes are first saved the way the user chooses (a new
        /// version for a versioned document), then the check-out ends. When the repository's
        /// settings delete the local copy on check-in, the add-in closes the document (PendingClose).
        /// </summary>
        public void CheckInOfficeDoc(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes)
        {
            OPArtifact artifact = states[docId];
            SupportedCheckinOptions options = artifact.GetCheckinOptions();
            if (options.HasLocalChanges || docId.HasChangesFromOpen)
            {
                OperationType operation = options.AlwaysSaveNewVersion
                    ? OperationType.SaveAsNewVersion
                    : AskOperation(docId, options.AllOperations, options.Default);
                if (operation == OperationType.None)
                    return;
                RunOperation(docId, operation, fullPath, saveTypes, true);
                artifact = states[docId];
            }
            bool close = artifact.Connector != null && artifact.Connector.GetOptions().AlwaysDeleteOnCheckin;
            Replace(docId, artifact, artifact.CheckIn(args =>
            {
                args.CloseDocument = close;
                return true;
            }));
            docId.PendingClose = close;
        }

        /// <summary>
        /// Undoes the check-out when the user confirms: the repository's copy is downloaded and
        /// opened in place of the document, whose changes are dropped.
        /// </summary>
        public void UndoCheckOutOfficeDoc(DocIdentity docId, string fullPath)
        {
            OPArtifact artifact = states[docId];
            string localPath = null;
            OPArtifact result = artifact.UndoCheckout(args =>
            {
                if (!AskUndoCheckOut(docId, args))
                    return false;
                localPath = args.NewLocalPath = Path.Combine(IOUtil.OP_LocalApplicationDataPath, Guid.NewGuid().ToString("N"), artifact.GetLocalFileName());
                return true;
            });
            if (localPath == null)
                return;
            Reopen(docId, result, localPath);
        }

        /// <summary>The Office document is replaced by the file at localPath, opened as the given repository document.</summary>
        private void Reopen(DocIdentity docId, OPArtifact artifact, string localPath)
        {
            artifact.Persistent(localPath);
            states.RemoveOnly(docId);
            Close(docId);
            Open(localPath, false);
        }

        #endregion

        #region Metadata, version comment and tokens

        public void ShowLFMetadata(int hwnd, DocIdentity docId, string fullPath)
        {
            ShowLFMetadata(new IntPtr(hwnd), docId, fullPath);
        }

        /// <summary>Shows the metadata of the repository document in the metadata dialog and commits what the user changes.</summary>
        public void ShowLFMetadata(IntPtr hwnd, DocIdentity docId, string fullPath)
        {
            OPArtifact artifact = states[docId];
            Replace(docId, artifact, artifact.EditMetadata(args =>
            {
                int parentId = args.Entry.Parent == null ? 0 : args.Entry.Parent.Id;
                OfficePluginMetadataService service = new OfficePluginMetadataService(args.Connector, args.MetadataValue, parentId, args.Entry.Id);
                MetadataProperty property = new MetadataProperty
                {
                    DocumentName = args.Entry.Name,
                    TemplateFields = service.EntryTemplateField,
                    Tags = service.EntryTags,
                };
                if (!EditMetadata(hwnd, property, service))
                    return false;
                if (args.MetadataFromLocal)
                {
                    artifact.CommitMetadata(service.GetUpdatedMetadataValue(property.TemplateFields, property.Tags));
                    return true;
                }
                using (OfficePluginTaskContext context = new OfficePluginTaskContext(this, docId, service, property))
                    return context.SaveMetadata();
            }));
        }

        /// <summary>The metadata dialog on the document's fields and tags; true when the user accepts it.</summary>
        protected virtual bool EditMetadata(IntPtr hwnd, MetadataProperty property, OfficePluginMetadataService service)
        {
            MetadataPropertyDesigner designer = new MetadataPropertyDesigner(property, ObnevioMetadataPages.Fields | ObnevioMetadataPages.Tags, ObnevioMetadataPage.TEMPLATEFIELDS, false);
            designer.AddService(typeof(Obnevio.Metadata.Services.IMetadataService), service);
            designer.AddService(typeof(Obnevio.Metadata.Services.ITokensService), new OfficePluginTokenService(false));
            using (MetadataDialog dialog = new MetadataDialog(null, designer, string.Empty))
            {
                dialog.Load += (sender, e) => MetadataDialogLoad(dialog, "MetadataDialogPosition");
                dialog.FormClosing += (sender, e) => MetadataDialogClosing(dialog, "MetadataDialogPosition");
                return dialog.ShowDialog(hwnd == IntPtr.Zero ? null : new SystemMethod.OPWindowOwner(hwnd)) == DialogResult.OK;
            }
        }

        /// <summary>Shows the version comment of the document; a comment the user may edit is saved.</summary>
        public void ShowVersionComment(DocIdentity docId)
        {
            OPArtifact artifact = states[docId];
            Replace(docId, artifact, artifact.EditVersionComment(args => AskComment(docId, args)));
        }

        /// <summary>The tokens (custom properties) the document may hold; none for a local file.</summary>
        public IEnumerable<CustomPropertyDefinition> GetAvailableCustomProperties(DocIdentity docId, bool builtInOnly)
        {
            if (!IsObnevioDoc(docId))
                return new CustomPropertyDefinition[0];
            return states[docId].CustomPropertyContext.GetAllDefinitions(builtInOnly);
        }

        /// <summary>Inserts the token with this id (with none, the one the user chooses) and its value into the document.</summary>
        public void InsertCustomProperty(DocIdentity docId, string customPropertyId)
        {
            if (!IsObnevioDoc(docId))
                return;
            ICustomPropertyContext context = states[docId].CustomPropertyContext;
            CustomPropertyDefinition definition = customPropertyId == null
                ? AskCustomProperty(context.GetAllDefinitions(false).ToList())
                : context.GetDefinition(customPropertyId);
            if (definition == null)
                return;
            definition.Value = context.GetValue(definition.Id, CustomPropertyValueOptions.None);
            OnUpdateCustomProperty(new CustomPropertyEventArgs { DocId = docId, InsertMode = true, Handler = key => definition });
        }

        /// <summary>Updates the values of the tokens the document holds from its repository document.</summary>
        public void RefreshCustomProperty(DocIdentity docId, bool promptWarning)
        {
            if (!IsObnevioDoc(docId))
                return;
            ICustomPropertyContext context = states[docId].CustomPropertyContext;
            RetrieveCustomPropertyDefintionCache cache = new RetrieveCustomPropertyDefintionCache(name =>
            {
                CustomPropertyDefinition definition = context.GetDefintionFromInvarabileName(name);
                if (definition != null)
                    definition.Value = context.GetValue(definition.Id, CustomPropertyValueOptions.None);
                return definition;
            });
            OnUpdateCustomProperty(new CustomPropertyEventArgs { DocId = docId, PromptWarningIfNeed = promptWarning, Handler = cache.RetrieveCustomPropertyDefintion });
        }

        private void OnUpdateCustomProperty(CustomPropertyEventArgs e)
        {
            EventHandler<CustomPropertyEventArgs> handler = UpdateCustomProperty;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Questions to the user

        /// <summary>What to do with the document's changes; None when the user cancels.</summary>
        protected virtual OperationType AskOperation(DocIdentity docId, OperationType[] operations, int defaultIndex)
        {
            if (operations == null || operations.Length == 0)
                return OperationType.None;
            using (CheckInOptionsDialog dialog = new CheckInOptionsDialog(operations.ToList(), defaultIndex))
                return dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) == DialogResult.OK ? dialog.Operation : OperationType.None;
        }

        /// <summary>Where (repository, folder), under which name and in which format a new document is saved.</summary>
        protected virtual bool AskNewDocument(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, SaveAsDocumentArgs args)
        {
            using (SaveToLFNewDialog dialog = new SaveToLFNewDialog())
            {
                dialog.Filters = saveTypes.Select(t => new FileTypeFilter { Description = t.Description, Extension = t.Extension.TrimStart('.'), Tag = t }).ToArray();
                dialog.FilterIndex = docId.FilterIndex;
                dialog.FilePath = fullPath;
                dialog.FileName = string.IsNullOrEmpty(args.Name) ? Path.GetFileNameWithoutExtension(fullPath) : args.Name;
                dialog.IsObnevioDoc = IsObnevioDoc(docId);
                dialog.InitConnector = args.Connection;
                dialog.InitPath = args.Parent;
                dialog.MetadataValue = args.MetadataValue;
                // Save asks for the new document's template, fields and tags in the metadata dialog.
                dialog.ShowMetadata += (sender, e) =>
                {
                    OfficePluginMetadataService service = new OfficePluginMetadataService(e.Connector, e.Metadata ?? new CommonMetadataValue(), (IMessageParser)null);
                    MetadataProperty property = new MetadataProperty { DocumentName = dialog.FileName, TemplateFields = service.EntryTemplateField, Tags = service.EntryTags };
                    e.Cancel = !EditMetadata(dialog.Handle, property, service);
                    if (!e.Cancel)
                        e.Metadata = service.GetUpdatedMetadataValue(property.TemplateFields, property.Tags);
                };
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK)
                    return false;
                docId.FilterIndex = dialog.FilterIndex;
                args.Connection = dialog.CurrentConnector;
                args.Parent = dialog.CurrentPath;
                args.Name = dialog.FileName;
                args.Volume = dialog.Volume;
                if (dialog.ClassificationLevel >= 0)
                    args.Properties.ClassificationLevel = dialog.ClassificationLevel;
                args.Properties.Extension = dialog.Filters[dialog.FilterIndex].Extension;
                args.MetadataValue = dialog.MetadataValue;
                args.DocSig = dialog.DocSignature;
                return true;
            }
        }

        /// <summary>The comment (and label) of the new version.</summary>
        protected virtual bool AskVersionComment(DocIdentity docId, SaveAsVersionArgs args, bool initialVersion)
        {
            using (VersioningCommentDialog dialog = new VersioningCommentDialog(args.Comment, !args.CanEditLabel, initialVersion))
            {
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK)
                    return false;
                args.Comment = dialog.Comment;
                args.Label = dialog.Label;
                return true;
            }
        }

        /// <summary>The check-out folder (LocalFullPath, the document's file in it) and comment.</summary>
        protected virtual bool AskCheckOut(DocIdentity docId, string fullPath, CheckOutArgs args)
        {
            using (CheckOutDialog dialog = new CheckOutDialog())
            {
                dialog.DefaultPath = args.CheckOutPath;
                dialog.SubPath = Path.Combine(args.SubFolderPath ?? string.Empty, Path.GetFileName(fullPath));
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK)
                    return false;
                args.Comment = dialog.Comment;
                args.LocalFullPath = Path.Combine(dialog.DefaultPath, dialog.SubPath);
                return true;
            }
        }

        /// <summary>Whether the user drops the document's changes and undoes the check-out.</summary>
        protected virtual bool AskUndoCheckOut(DocIdentity docId, UndoCheckoutArgs args)
        {
            return MessageBoxUtil.Show(Resources.Confirm_LocalCopy_Updated_UndoCheckout, Resources.RES12029, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>Shows the version comment; true when an editable comment was changed and accepted.</summary>
        protected virtual bool AskComment(DocIdentity docId, EditCommentArgs args)
        {
            using (CommentDialog dialog = new CommentDialog(null, 255, !args.CanEdit) { Comment = args.Comment })
            {
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK || !args.CanEdit)
                    return false;
                args.Comment = dialog.Comment;
                return true;
            }
        }

        /// <summary>The token the user chooses to insert; null when cancelled.</summary>
        protected virtual CustomPropertyDefinition AskCustomProperty(List<CustomPropertyDefinition> definitions)
        {
            using (ChooseCustomPropertyDialog dialog = new ChooseCustomPropertyDialog { CustomProperties = definitions })
            {
                if (dialog.ShowDialog(SystemMethod.GetForegroundWin32Window()) != DialogResult.OK || dialog.SelectedIndex < 0)
                    return null;
                return definitions[dialog.SelectedIndex];
            }
        }

        #endregion

        public void Dispose()
        {
            OpenDocument = null;
            OpenDocumentInNewWindow = null;
            CloseDocument = null;
            CompareDocument = null;
            BeforeSaveToLF = null;
            UpdateCustomProperty = null;
            states.Dispose();
        }
    }
}
