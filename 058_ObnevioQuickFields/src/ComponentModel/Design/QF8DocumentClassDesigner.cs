/*
 * Designer for a document class item in the session editor. It limits delete, copy and cut by a
 * license feature, and it serves token lists, field rules, folder browsing and volume changes to
 * edit controls through explicit interface implementations. It also handles pasting, deleting and
 * reselection. Property edits go through OnPropertyChanged, which marks the session modified and
 * records undo entries keyed by the item's Key; the static handlers registered in
 * RegisterUndoEvents look the item up again and restore the stored old value. The change-template
 * dialog and OnPropertyChanged share the static prevFieldValues map: the dialog snapshots field
 * values before applying its changes, and a later "Template" property change turns that snapshot
 * into one undo transaction and empties it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.Viewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Designer class
    /// Designers are associated with the object they represent
    /// By associating them through attributes you can create new versions and not
    /// break existing functionality
    /// </summary>
    [System.ComponentModel.Designer(typeof(QFFieldSelectionHandler), typeof(Obnevio.BatchProcessor.ComponentModel.Design.FieldSelectionExtender))]
    [System.ComponentModel.Designer(typeof(QFDocumentClassTagsDesigner), typeof(Obnevio.BatchProcessor.UI.ITagEditControlDesigner))]
    [System.ComponentModel.Designer(typeof(ZoomFieldAnnotationExtender), typeof(Obnevio.BatchProcessor.IItemAnnotationExtender))]
    public class QF8DocumentClassDesigner :
        BPTypedItemDesigner<QF8DocumentClass>, IItemDelayLoadService,
        IFieldItemDesigner, IFieldVerbDesigner,
        IItemDataStore, ICompositeItemDesigner, ISupportChangeTemplateDialog,
        BatchProcessor.UI.DocumentNameControl.IDesigner, BatchProcessor.UI.FolderPathEditControl.IDesigner,
        BatchProcessor.UI.VolumeItemEditControl.IDesigner, BatchProcessor.UI.FieldsEditControl2.IDesigner,
        Obnevio.ComponentModel.IEditPanelControlDesigner
    {
        #region Private Member Variables

        /// <summary>
        /// Static, so one snapshot map is shared by every instance of this designer.
        /// ShowChangeTemplateDialog clears and refills it just before applying dialog changes, and
        /// the "Template" branch of OnPropertyChanged drains it into undo entries and clears it
        /// again.
        /// </summary>
        private static Dictionary<Obnevio.BatchProcessor.ComponentModel.FieldProperties, object[]> prevFieldValues =
            new Dictionary<Obnevio.BatchProcessor.ComponentModel.FieldProperties, object[]>();
        /// <summary>
        /// Undo action key. RegisterUndoEvents registers a handler under this exact string and
        /// OnPropertyChanged adds entries under it, so the two uses must stay identical or undo
        /// entries would find no handler.
        /// </summary>
        const string DocumentClassPropertyChanged = "Document Class Property Changed";
        /// <summary>
        /// Undo action key for document-properties changes, covering the per-field entries made
        /// after a template change. It is paired with its handler in RegisterUndoEvents the same
        /// way as the constant above.
        /// </summary>
        const string DocumentPropertiesPropertyChanged = "Document Properties Property Changed";
        /// <summary>
        /// One static theme instance is returned by CustomTheme for every document class designer.
        /// </summary>
        private static QFDocumentPropertiesTheme theme = new QFDocumentPropertiesTheme();

        #endregion
        #region Constructors

        public QF8DocumentClassDesigner()
            : base()
        {
            // Registers this designer as its own delay-load service, so requests made through the
            // service reach GetDelayLoadedData below.
            this.AddService(typeof(IItemDelayLoadService), this);
        }

        #endregion

        #region BPItemDesigner overriden members

        /// <summary>
        /// Returning true lets the base designer use CustomTheme instead of its default theme.
        /// </summary>
        public override bool SupportCustomTheme
        {
            get
            {
                return true;
            }
        }

        public override BatchProcessor.ComponentModel.Design.BPTheme CustomTheme
        {
            get
            {
                return theme;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // The base value is stored first. Then, when a session is open, the item is marked
                // modified so the enabled change is saved; with no session only the flag changes.
                base.Enabled = value;
                if (BatchProcessor.BPManager.Instance.CurrentSession != null)
                    BatchProcessor.BPManager.Instance.CurrentSession.MarkModified(this.Item);
            }
        }

        public override bool SupportsSampleImageViewing
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether item can be deleted
        /// </summary>
        protected override bool CanDeleteItem(BatchProcessor.DeleteItemOptions deleteOptions)
        {
            // The base rules decide first, and a base refusal is never overridden. If the base
            // allows deletion and either the "Document Classification" feature is missing or the
            // options demand MustAllow, deletion is allowed only for an item that is
            // AlwaysDisabled. Example: base true, feature present, MustAllow false gives true;
            // base true, feature missing, AlwaysDisabled false gives false.
            bool canDelete = base.CanDeleteItem(deleteOptions);
            if (canDelete && (!QFLicenseManager.HasFeature("Document Classification") || deleteOptions.MustAllow))
                canDelete = this.Item.AlwaysDisabled;
            return canDelete;
        }

        /// <summary>
        /// Gets whether item can be copied
        /// </summary>
        public override bool CanCopy()
        {
            // Without the "Document Classification" license feature, copying is refused before the
            // base rules are consulted.
            if (!QFLicenseManager.HasFeature("Document Classification"))
                return false;
            return base.CanCopy();
        }

        /// <summary>
        /// Gets whether item can be cut
        /// </summary>
        public override bool CanCut()
        {
            // Cutting uses the same license gate as copying.
            if (!QFLicenseManager.HasFeature("Document Classification"))
                return false;
            return base.CanCut();
        }

        public bool CanShowChangeTemplateDialog
        {
            get
            {
                // The dialog may be shown only to operators who hold the ManageMetadata right.
                return QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManageMetadata);
            }
        }

        #endregion

        #region IFieldVerbDesigner Members

        BatchProcessor.ComponentModel.Design.FieldVerbCollection IFieldVerbDesigner.Verbs
        {
            // Each access builds a new helper through FieldVerbHelper, so verbs always reflect the
            // item's current state.
            get { return this.FieldVerbHelper.Verbs; }
        }

        IDictionary<string, Image> IFieldVerbDesigner.VerbImages
        {
            get { return this.FieldVerbHelper.VerbImages; }
        }

        #endregion

        #region IItemDataStore Members

        IDataStore IItemDataStore.DataStore
        {
            // The document class is looked up through the manager. The result is null if it is not
            // found or is not a QFDocumentClass, and otherwise it is that class's DataCache.
            get { return (BatchProcessor.BPManager.Instance.FindDocumentClass(this.Item) as QFDocumentClass)?.DataCache; }
        }

        #endregion

        #region IFolderPathControlDesigner Members

        //IFolderPathControlDesigner
        bool BatchProcessor.UI.FolderPathEditControl.IDesigner.ShowTokenList
        {
            get { return true; }
        }

        //IFolderPathControlDesigner
        bool BatchProcessor.UI.FolderPathEditControl.IDesigner.SupportsValidate
        {
            // The folder path control is told not to validate, which matches its Validate
            // implementation further down throwing a not-supported exception.
            get { return false; }
        }

        //IFolderPathControlDesigner
        bool BatchProcessor.UI.FolderPathEditControl.IDesigner.FolderPathReadOnly
        {
            get { return false; }
        }

        //IFolderPathControlDesigner
        bool BatchProcessor.UI.FolderPathEditControl.IDesigner.CanBrowseForFolder
        {
            get
            {
                return true;
            }
        }

        //IFolderPathControlDesigner
        BatchProcessor.ComponentModel.ConnectionInfo BatchProcessor.UI.FolderPathEditControl.IDesigner.ConnectionInfo
        {
            // The folder path control uses the item's own connection settings when it browses.
            get { return this.Item.ConnectionInfo; }
        }

        #endregion

        #region IVolumeControlDesigner Members

        //IVolumeItemEditControlDesigner
        bool BatchProcessor.UI.VolumeItemEditControl.IDesigner.VolumeReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IDocumentNameControlDesigner Members

        //IDocumentNameControlDesigner
        bool BatchProcessor.UI.DocumentNameControl.IDesigner.ShowTokenList
        {
            get { return true; }
        }

        //IDocumentNameControlDesigner
        bool BatchProcessor.UI.DocumentNameControl.IDesigner.SupportsValidate
        {
            // Document names are validated, through the DocumentNameControl Validate
            // implementation below.
            get { return true; }
        }

        //IDocumentNameControlDesigner
        bool BatchProcessor.UI.DocumentNameControl.IDesigner.DocumentNameReadOnly
        {
            get { return false; }
        }

        #endregion

        #region Session Tree Members

        protected override bool ExpandOnChildNodeInsert
        {
            // A newly created class always expands when a child node is inserted. Existing classes
            // expand unless the CollapseDocumentClasses setting is on.
            get { return this.Item.IsNewItem || !QFSettings.Current.CollapseDocumentClasses; }
        }

        #endregion

        #region Item Viewer Members

        protected override BatchProcessor.ISessionItem DefaultViewerItem
        {
            get
            {
                // The user's sample image choice is remembered per item in the
                // UserSelectedSampleImage map. On first access the entry is seeded with the item's
                // default sample image, and later accesses return whatever has been stored there.
                BatchProcessor.ISessionItem sampleImageItem = this.Item;
                if (sampleImageItem != null)
                {
                    // SampleCheck runs against the item's current sample images before the map is
                    // read.
                    SampleCheck(sampleImageItem, this.Item.SampleImages);
                    if (!UserSelectedSampleImage.ContainsKey(sampleImageItem))
                        UserSelectedSampleImage[sampleImageItem] = this.Item.SampleImages.DefaultSampleImage;
                    return UserSelectedSampleImage[sampleImageItem];
                }
                return this.Item.SampleImages.DefaultSampleImage;
            }
        }

        #endregion

        #region Public / Internal / Protected Properties
        /// <summary>
        /// A new helper is created on every access instead of being cached, so the verbs are
        /// rebuilt from the current item and designer each time.
        /// </summary>
        protected virtual BatchProcessor.ComponentModel.Design.FieldVerbHelper FieldVerbHelper
        {
            get
            {
                return BatchProcessor.ComponentModel.Design.FieldVerbHelper.Create(this.Item, this);
            }
        }
        protected virtual BatchProcessor.IZoneViewer ZoneViewer
        {
            get
            {
                // Returns null when there is no item viewer, when it has no view designer, or when
                // that designer offers no zone viewer service.
                if (BatchProcessor.BPManager.Instance.ItemViewer != null)
                {
                    Obnevio.UI.Viewer.ViewItemDesigner vd = BatchProcessor.BPManager.Instance.ItemViewer.ViewDesigner;
                    if (vd != null)
                    {
                        return vd.GetService(typeof(BatchProcessor.IZoneViewer)) as BatchProcessor.IZoneViewer;
                    }
                }
                return null;
            }
        }
        private IUndo<string> UndoManager
        {
            get
            {
                // The undo manager belongs to the current session and is indexed per item. Null is
                // returned if the item, the session or the session's undo manager is missing, and
                // every caller in this designer checks for null before using it.
                if (this.Item != null && BatchProcessor.BPManager.Instance.CurrentSession != null && BatchProcessor.BPManager.Instance.CurrentSession.UndoManager != null)
                {
                    return BatchProcessor.BPManager.Instance.CurrentSession.UndoManager[this.Item];
                }
                return null;
            }
        }
        #endregion

        #region ICompositeItemDesigner Members

        /// <summary>
        /// The composite-child notifications are deliberately empty here. Derived designers may
        /// override them.
        /// </summary>
        public virtual void OnChildAdded(BatchProcessor.ISessionItem child)
        {
        }

        public virtual void OnChildRemoved(BatchProcessor.ISessionItem child, int previousIndex)
        {
        }

        public virtual void OnChildMoved(BatchProcessor.ISessionItem child, int previousIndex)
        {
        }

        public virtual void OnChildMoved(BatchProcessor.ISessionItem child, BatchProcessor.ISessionItem previousParent, int previousIndex)
        {
        }

        #endregion

        #region IFieldItemDesigner Members

        /// <summary>
        /// Every field offers the token list, whichever field is passed.
        /// </summary>
        public bool ShowTokenList(FieldProperties field)
        {
            //show token list for all fields
            return true;
        }

        public bool HasFieldMenu(FieldProperties field)
        {
            return false;
        }

        public LfMenu GetFieldMenu(FieldProperties field)
        {
            return null;
        }

        public BPFieldDesign GetFieldDesign(FieldProperties field)
        {
            // Field design data comes from the item's document properties, not from the field
            // itself.
            return this.Item.DocumentProperties.Fields.GetFieldDesign(field);
        }

        #endregion

        #region ISupportChangeTemplateDialog Members

        public DialogResult ShowChangeTemplateDialog()
        {
            // With no tab name, the dialog opens on its default tab.
            return this.ShowChangeTemplateDialog(null);
        }

        public DialogResult ShowChangeTemplateDialog(string tabName)
        {
            //show the dialog
            using (ChangeTemplateHelper helper = new ChangeMetadataHelper(this.Item.Fields as QFFields, this.Item, tabName, this.Item, this))
            {
                // Nothing below runs unless the user confirms with OK.
                if (helper.ShowDialog(Obnevio.BatchProcessor.BPManager.Instance.MainForm) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Before the dialog's changes are applied, the current value of every stored
                    // field name is copied into the shared map, so the "Template" undo branch of
                    // OnPropertyChanged can later restore them. Names that no longer resolve to a
                    // field are skipped.
                    prevFieldValues.Clear();
                    foreach (string fieldName in this.Item.Fields.FieldValueStore.FieldNames)
                    {
                        FieldProperties field = this.Item.Fields.FindField(fieldName);
                        object[] prevValue = this.Item.Fields.GetFieldValue(fieldName);
                        if (field != null)
                        {
                            prevFieldValues[field] = prevValue;
                        }
                    }
                    //apply whatever the dialog is suppose to change
                    helper.ApplyDialogChanges();
                    //mark session as changed.
                    BatchProcessor.BPManager.Instance.CurrentSession.MarkModified(this.Item);
                    // After the changes are applied, the session is marked modified, the item is
                    // updated for "Template" and redisplayed, and the wait cursor is reset.
                    BatchProcessor.BPManager.Instance.ItemProcessor.UpdateItem(this.Item, "Template");
                    this.ViewItem();
                    Cursor.Current = Cursors.Default;
                }
            }
            return DialogResult.OK;
        }

        #endregion

        #region IFieldsEditControlDesigner Members

        List<BatchProcessor.ComponentModel.Token> BatchProcessor.UI.FieldsEditControl2.IDesigner.GetTokens()
        {
            // The fields edit control gets the widest token set, including post-processing and the
            // Parent token.
            return GetTokens(true, true);
        }

        #endregion

        #region IDocumentNameControlDesigner Members

        string BatchProcessor.UI.DocumentNameControl.IDesigner.Instructions
        {
            get
            {
                return Resources.DocumentClassDocumentNameInstructions;
            }
        }

        List<TokenListMenuItem> BatchProcessor.UI.DocumentNameControl.IDesigner.GetTokenList()
        {
            // Positional arguments: includeFields and includePostProcessing are true, and
            // includeParentToken keeps its default of false, so field tokens appear but Parent
            // does not.
            return GetTokenList(true, true);
        }

        BatchProcessor.ISessionItem BatchProcessor.UI.DocumentNameControl.IDesigner.GetTokenParent(TokenParserMatch tokenInfo)
        {
            return GetTokenParent(tokenInfo);
        }

        bool BatchProcessor.UI.DocumentNameControl.IDesigner.Validate(string name, List<string> validationErrors)
        {
            string error;
            // Document names follow the generic document naming rule. The error text returned by
            // that rule is reported to the control.
            if (!BatchProcessor.ComponentModel.Document.ValidateName(name, out error))
            {
                validationErrors.Add(error);
                return false;
            }
            return true;
        }

        #endregion

        #region IFolderPathControl Members

        List<TokenListMenuItem> BatchProcessor.UI.FolderPathEditControl.IDesigner.GetTokenList()
        {
            return GetTokenList(true, true);
        }

        BatchProcessor.ISessionItem BatchProcessor.UI.FolderPathEditControl.IDesigner.GetTokenParent(TokenParserMatch tokenInfo)
        {
            return this.GetTokenParent(tokenInfo);
        }

        bool BatchProcessor.UI.FolderPathEditControl.IDesigner.Validate(string name, List<string> validationErrors)
        {
            // Folder path validation is unsupported here, which matches SupportsValidate returning
            // false for this control.
            throw ER.NewNotSupportedException();
        }

        string BatchProcessor.UI.FolderPathEditControl.IDesigner.BrowseForFolder(string currentPath)
        {
            try
            {
                // Browsing uses the item's connection factory, connection info and current folder
                // path. The currentPath argument is used only as the fallback return value.
                return BatchProcessor.ComponentModel.ObnevioDocumentClassHelper.BrowseForFolder(this.Item.ConnectionFactory, this.Item.ConnectionInfo, this.Item.FolderPath);
            }
            catch (Obnevio.BatchProcessor.LFSOException ex)
            {
                // On a connection-layer error, the message is shown and the error is reported. For
                // a login failure on a profile that requires login, the profile is marked as
                // having no usable login data.
                BatchProcessor.BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
                if (ex.IsLoginException && this.Item.ConnectionProfile.RequireLogin)
                {
                    this.Item.ConnectionProfile.LoginInformationAvailable = false;
                }
            }
            catch (Exception ex)
            {
                BatchProcessor.BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
            }
            // Reached only after an exception, so the control keeps the path it already had.
            return currentPath;
        }

        #endregion

        #region IVolumeControl Members

        BatchProcessor.ComponentModel.VolumeProperties BatchProcessor.UI.VolumeItemEditControl.IDesigner.ChangeVolume()
        {
            try
            {
                // The old reference is kept so the session is marked modified only when
                // ChangeVolume returned a value that differs from it by !=.
                BatchProcessor.ComponentModel.VolumeProperties oldValue = this.Item.Volume;
                this.Item.Volume = BatchProcessor.ComponentModel.ObnevioDocumentClassHelper.ChangeVolume(this.Item, this.Item.Volume);
                if (oldValue != this.Item.Volume)
                {
                    BatchProcessor.BPManager.Instance.CurrentSession.MarkModified(this.Item);
                }
            }
            catch (Obnevio.BatchProcessor.LFSOException ex)
            {
                // Errors are handled as in BrowseForFolder, including clearing login availability
                // after a login failure.
                BatchProcessor.BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
                if (ex.IsLoginException && this.Item.ConnectionProfile.RequireLogin)
                {
                    this.Item.ConnectionProfile.LoginInformationAvailable = false;
                }
            }
            catch (Exception ex)
            {
                BatchProcessor.BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
            }
            // If the helper threw, the assignment never happened, so the unchanged volume is
            // returned.
            return this.Item.Volume;
        }

        #endregion

        #region BPItemDesigner<DocumentClass> Members

        public override bool ProcessPastedItem(BatchProcessor.ISessionItem originalItem, ref BatchProcessor.ISessionItem newItem, BatchProcessor.ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
        {
            // Only copies are adjusted. Cut or drag-moved classes keep their names, ids and
            // process names.
            BatchProcessor.ComponentModel.DocumentClass newDocClass = newItem as BatchProcessor.ComponentModel.DocumentClass;
            if (fromCopy)
            {
                //when copying a document class we have to make sure the name is unique.                
                newDocClass.Name = DocumentClassDesigner.GetUniqueName(newDocClass.Name, true);
                //we want the session manager to assign a new Id because there could be other document classes that have the
                //same id.
                newDocClass.DocumentClassId = 0;
                QFManager.CurrentSession.ClassManager.AssignId(newDocClass);
                //iterate thru all the identification processes and make sure they are unique.
                foreach (var process in newDocClass.Identifications)
                {
                    // A process is renamed only when its type declares
                    // ProcessNameValidationAttribute with CheckAllDocClasses set, that is, when
                    // its name must be unique across all document classes. Other processes keep
                    // their copied names.
                    if (ProcessChecksAllDocClasses(process.GetType()))
                    {
                        process.Name = ProcessDesigner.GetUniqueName(process.Name, true, process, process.GetType());
                    }
                }
                //iterate thru all the image processes and make sure they are unique.
                foreach (var process in newDocClass.ImageProcesses)
                {
                    if (ProcessChecksAllDocClasses(process.GetType()))
                    {
                        process.Name = ProcessDesigner.GetUniqueName(process.Name, true, process, process.GetType());
                    }
                }
                //iterate thru all the post processes and make sure they are unique.
                foreach (var process in newDocClass.PostProcesses)
                {
                    if (ProcessChecksAllDocClasses(process.GetType()))
                    {
                        process.Name = ProcessDesigner.GetUniqueName(process.Name, true, process, process.GetType());
                    }
                }
            }
            return base.ProcessPastedItem(originalItem, ref newItem, targetItem, index, fromCopy, fromDrag, ref hasChanged);
        }

        private static bool ProcessChecksAllDocClasses(Type type)
        {
            // The first ProcessNameValidationAttribute found decides the answer. A type without
            // that attribute returns false, so its processes are never renamed on copy.
            foreach (Attribute attr in Attribute.GetCustomAttributes(type) )
            {
                if (attr is ProcessNameValidationAttribute)
                {
                    return ((ProcessNameValidationAttribute)attr).CheckAllDocClasses;
                }
            }
            return false;
        }

        #endregion
        #region IFieldNotifier Members

        public Keys NotifyFieldKeyUp(FieldNotification fieldNotification, object[] currentValue, Keys keyHit)
        {
            // Key presses pass through unchanged.
            return keyHit;
        }

        public void NotifyFieldChanged(FieldNotification fieldNotification, object[] oldValue, object[] fieldValue)
        {
        }

        public void NotifyFieldSelected(FieldNotification fieldNotification, object[] fieldValue)
        {
            IQFSessionProcessor sessionProcessor = QFManager.Instance.SessionProcessor;
            // Selection is forwarded to the session processor with this item and designer. Its
            // return value decides whether the field notification refreshes its values.
            fieldNotification.RefreshValues = sessionProcessor.NotifyRevisionPropertySelected(this.Item, null, fieldValue, this, fieldNotification.Value);
        }
        #endregion
        #region BatchProcessor.ComponentModel.Design.IFieldItemDesigner Members

        bool IFieldItemDesigner.IsFieldReadOnly(FieldProperties field)
        {
            // Checks run in order. A field whose design is effectively read-only is always
            // read-only. If sending replaces existing documents, the field must hold ReadWrite
            // rights; otherwise Write rights are enough.
            BPFieldDesign fieldInfo = this.Item.DocumentProperties.Fields.GetFieldDesign(field);
            if (field == null || fieldInfo.IsReadOnlyEffective)
                return true;
            if (this.Item.SendingDocumentOptions.ReplaceExisting)
                return !field.HasRight(FieldSecurity.ReadWrite);
            return !field.HasRight(FieldSecurity.Write);
        }

        bool IFieldItemDesigner.IsFieldHidden(FieldProperties field)
        {
            BPFieldDesign fieldInfo = this.Item.DocumentProperties.Fields.GetFieldDesign(field);
            // In Administrator display mode hidden fields are shown so they can be unhidden,
            // unless the HideMetadataFromAdminInConfiguration setting overrides this. Example:
            // hidden field, admin mode, setting off gives false (visible); same field, setting on
            // gives true (hidden).
            bool forceShowMetadata = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator; //So user can unhide them in admin mode
            bool hideMetadataFromAdmin = QFSettings.Current.HideMetadataFromAdminInConfiguration;
            return fieldInfo.IsHiddenEffective && (!forceShowMetadata || hideMetadataFromAdmin); //Hide field if effectively hidden and either admin can't see it or admin is not allowed
        }

        IList<FieldProperties> IFieldItemDesigner.SortFields(IEnumerable<FieldProperties> fields)
        {
            // For QFFields the incoming list is ignored. Fields are taken from the item as usable,
            // printable and not hidden, in display order. Any other field collection keeps the
            // incoming order.
            QFFields qfFields = this.Item.Fields as QFFields;
            if (qfFields != null)
                return qfFields.GetFields(GetFieldOptions.UsablePrintableNotHidden, SortFieldMethods.DisplayOrder);
            return new List<FieldProperties>(fields);
        }

        #endregion
        #region IItemDelayLoadService Members

        object IItemDelayLoadService.GetDelayLoadedData(object requestData)
        {
            // Only the "Template" request is answered, with the available templates. Any other
            // request returns null.
            if ((string)requestData == "Template")
                return TemplateDesignHelper.GetTemplates();
            return null;
        }

        #endregion

        #region Event Handlers

        protected override void OnAfterSelected(BatchProcessor.SelectItemOptions selectOptions)
        {
            base.OnAfterSelected(selectOptions);
            // With an image viewer open, only its current file is switched to the default sample
            // image. Without one, the whole item is shown through ViewItem.
            if (BatchProcessor.BPManager.Instance.ImageViewer != null)
            {
                BatchProcessor.BPManager.Instance.ImageViewer.CurrentImageFile = this.Item.SampleImages.DefaultSampleImage.ImageFile;
            }
            else
            {
                this.ViewItem();
            }
        }

        protected override bool ShowItemAnnotations(bool clearOnFirst)
        {
            // Each revision process that can annotate adds its annotations. clearOnFirst is
            // honoured only for the first set, and later sets are added to it.
            var item = this.Item as  QF8DocumentClass;
            if (item != null)
            {
                foreach (var process in item.RevisionProcesses)
                {
                    var annotator = process as BatchProcessor.IItemAnnotationExtender;
                    if (annotator != null)
                    {
                        BatchProcessor.ComponentModel.BPAnnotationCollection annotations = annotator.RequestAnnotations(this.Item, this);
                        BatchProcessor.BPManager.Instance.AnnotationManager.SetAnnotationCollection(annotations, clearOnFirst);
                        clearOnFirst = false;
                    }
                }
            }
            // The base receives false if any revision annotations were set, so it does not wipe
            // them.
            return base.ShowItemAnnotations(clearOnFirst);
        }

        protected override bool OnDeleteItem(BatchProcessor.DeleteItemOptions deleteOptions)
        {
            if (this.Item == null)
                return false;
            // A class that still has documents in the session cannot be deleted; an error box is
            // shown and false is returned.
            if (QFManager.CurrentSession.DocumentManager.HasDocumentOfClass(this.Item))
            {
                BatchProcessor.BPManager.ShowErrorBox(ER.NewInvalidOperationException(ER.CouldNotDeleteDocumentClass, new object[] { this.Item.Name }).Message);
                return false;
            }
            BatchProcessor.ComponentModel.ClassManager cm = BatchProcessor.BPManager.Instance.CurrentSession.ClassManager;
            if (cm != null)
            {
                // The index is captured before removal because IndexOf would no longer find the
                // item afterwards.
                int docClassIndex = cm.IndexOf(this.Item);
                cm.Remove(this.Item);
                if (BatchProcessor.BPManager.Instance.CurrentItem == this.Item)
                {
                    // When the deleted class was selected, the next selection is the suggested
                    // item if one was given. Otherwise the class now at the same index is chosen,
                    // or the last one if the deleted class was last. Example: classes at 0..2,
                    // delete index 2, count becomes 2, 2 >= 2, so cm[1] is selected. If no classes
                    // remain, the class manager itself is selected.
                    if (docClassIndex != -1 && cm.Count != 0)
                    {
                        if (deleteOptions.SuggestedSelection == null)
                        {
                            if (docClassIndex >= cm.Count)
                                BatchProcessor.BPManager.SelectItem(cm[cm.Count - 1]);
                            else
                                BatchProcessor.BPManager.SelectItem(cm[docClassIndex]);
                        }
                        else
                        {
                            BatchProcessor.BPManager.SelectItem(deleteOptions.SuggestedSelection);
                        }
                    }
                    else
                    {
                        if (deleteOptions.SuggestedSelection == null)
                        {
                            BatchProcessor.BPManager.SelectItem(cm);
                        }
                        else
                        {
                            BatchProcessor.BPManager.SelectItem(deleteOptions.SuggestedSelection);
                        }
                    }
                }
            }
            // The base deletion runs after the removal and reselection above.
            return base.OnDeleteItem(deleteOptions);
        }

        protected override void OnAfterItemDeleted(BatchProcessor.DeleteItemOptions deleteOptions)
        {
            // The class's profile is removed from the session's profile collection before the base
            // post-delete steps run.
            QFManager.CurrentSession.ProfileCollection.RemoveProfile(this.Item.Profile);
            base.OnAfterItemDeleted(deleteOptions);
        }

        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            base.OnBeforeGenerateContextMenuStrip(menu);

            // Adds a "Clear" submenu with the clear-fields and clear-tags actions, referenced by
            // their action ids. Rank 25 sets its position relative to the ranks of the other menu
            // items.
            LfMenuItem clearMenu = new LfMenuItem();
            clearMenu.Text = Resources.DocumentClass_Submenu_Clear;
            LfMenu clearSubmenu = new LfMenu();

            clearMenu.Menu = clearSubmenu;
            clearSubmenu.Items.Add("Action.ClearFields");
            clearSubmenu.Items.Add("Action.ClearTags");
            clearMenu.Rank = 25;
            menu.Items.Add(clearMenu);
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Every property change marks the session modified, whether or not undo is available.
            BatchProcessor.BPManager.Instance.CurrentSession.MarkModified(this.Item);
            if (this.UndoManager != null)
            {
                // Document-class properties, as listed in IsDocClassProperty, get a single undo
                // entry holding the old value, and then the base handler runs.
                if (this.IsDocClassProperty(propertyName))
                {
                    this.UndoManager.Add<DocumentClassPropertyChangedUndoData>(DocumentClassPropertyChanged, new DocumentClassPropertyChangedUndoData(this.Item, propertyName, oldValue));
                    base.OnPropertyChanged(propertyName, oldValue, newValue);
                }
                else
                {
                    // All other properties are grouped in one undo transaction, so a template
                    // change restores every snapshotted field value in a single undo step.
                    // EndTransaction sits in finally so a failing Add cannot leave the transaction
                    // open.
                    UndoManager.BeginTransaction();
                    try
                    {
                        if (propertyName == "Template")
                        {
                            // Each entry snapshotted by ShowChangeTemplateDialog becomes a
                            // "Fields" undo entry holding a field and its earlier value. The map
                            // is then cleared so the same values are not recorded again by a later
                            // template change.
                            foreach (var kvp in prevFieldValues)
                            {
                                UndoManager.Add<DocumentPropertiesPropertyChangedUndoData>(DocumentPropertiesPropertyChanged,
                                         new DocumentPropertiesPropertyChangedUndoData(this.Item, "Fields", new Pair<BatchProcessor.ComponentModel.FieldProperties, object[]>(kvp.Key, kvp.Value)));
                            }
                            prevFieldValues.Clear();
                        }
                        if (propertyName != "Template")
                        {
                            UndoManager.Add<DocumentPropertiesPropertyChangedUndoData>(DocumentPropertiesPropertyChanged, new DocumentPropertiesPropertyChangedUndoData(this.Item, propertyName, oldValue));
                        }
                    }
                    finally
                    {
                        UndoManager.EndTransaction();
                    }
                    // This branch does not call the base handler. It refreshes the item through
                    // the item processor, and only while this item is current.
                    if (this.IsCurrentItem)
                    {
                        BatchProcessor.BPManager.Instance.ItemProcessor.UpdateItem(this.Item, propertyName);
                    }
                }
            }
            else
            {
                // With no undo manager available, the change goes straight to the base handler.
                base.OnPropertyChanged(propertyName, oldValue, newValue);
            }
        }

        protected override bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            string error;
            // Only "Name" is validated, using the document-class naming rule. Every other property
            // is accepted.
            if (property == "Name" && !DocumentClassDesigner.ValidateName(newValue as string, out error))
            {
                validationErrors.Add(error);
                return false;
            }
            return true;
        }

        protected override bool CanPasteItem(BatchProcessor.SessionItemType sessionItemType, BatchProcessor.ISessionItem clipboardItem)
        {
            // Only process collections, processes and document classes may be pasted here, and
            // even those still depend on the base rules. Anything else is refused.
            switch (sessionItemType)
            {
                case BatchProcessor.SessionItemType.ProcessCollection:
                case BatchProcessor.SessionItemType.Process:
                case BatchProcessor.SessionItemType.DocumentClass:
                    return base.CanPasteItem(sessionItemType, clipboardItem);
            }
            return false;
        }
        #endregion

        #region Private Methods

        protected virtual bool IsDocClassProperty(string propertyName)
        {
            // These names are recorded as document-class undo data. Any other property name is
            // treated as a document-properties change in OnPropertyChanged.
            return propertyName == "DocClassName" ||
                propertyName == "DocumentLength" ||
                propertyName == "Count" ||
                propertyName == "SendingDocumentOptions" ||
                propertyName == "SendingPageOptions" ||
                propertyName == "UpdatingMetadataOptions" ||
                propertyName == "ProfileId";
        }

        #endregion

        #region Undo/Redo Support

        protected override void RegisterUndoEvents()
        {
            base.RegisterUndoEvents();

            // Handlers are registered only when a per-item undo manager exists. The keys match
            // those used in OnPropertyChanged.
            if (this.UndoManager != null)
            {
                UndoHandler<DocumentClassPropertyChangedUndoData> dcChanged = new UndoHandler<DocumentClassPropertyChangedUndoData>(UndoDocumentClassPropertyChanged);
                this.UndoManager.Register<DocumentClassPropertyChangedUndoData>(DocumentClassPropertyChanged, dcChanged);

                UndoHandler<DocumentPropertiesPropertyChangedUndoData> dpChanged = new UndoHandler<DocumentPropertiesPropertyChangedUndoData>(UndoDocumentPropertiesPropertyChanged);
                this.UndoManager.Register<DocumentPropertiesPropertyChangedUndoData>(DocumentPropertiesPropertyChanged, dpChanged);
            }

        }

        private static void UndoDocumentPropertiesPropertyChanged(DocumentPropertiesPropertyChangedUndoData data)
        {
            // The item is found again by key. If it is not found, no property is restored and only
            // the viewer is reloaded.
            var documentProperties = data.DocumentProperties;
            bool shouldSpecifyData = true;
            if (documentProperties != null)
            {
                if (data.PropertyName == "DocumentName")
                {
                    documentProperties.DocumentName = (string)data.Data;
                }
                else if (data.PropertyName == "FolderPath")
                {
                    documentProperties.FolderPath = (string)data.Data;
                }
                else if (data.PropertyName == "Template")
                {
                    documentProperties.Template = (BatchProcessor.ComponentModel.TemplateProperties)data.Data;
                }
                else if (data.PropertyName == "Fields")
                {
                    // A "Fields" entry holds a field and its earlier value. That single field is
                    // restored and the whole field collection is reloaded in the viewer, so the
                    // generic reload below is skipped.
                    var fieldValue = (Pair<BatchProcessor.ComponentModel.FieldProperties, object[]>)data.Data;
                    documentProperties.Fields.SetFieldValue(fieldValue.First, fieldValue.Second);
                    BatchProcessor.BPManager.Instance.PropertyViewer.Load("Fields", documentProperties.Fields);
                    shouldSpecifyData = false;
                }
                else if (data.PropertyName == "Volume")
                {
                    documentProperties.Volume = (BatchProcessor.ComponentModel.VolumeProperties)data.Data;
                }
                else if (data.PropertyName == "Tags")
                {
                    // A "Tags" entry holds a tag, a flag and a string that are passed back to
                    // SetTagValue. As with fields, the whole tag collection is reloaded instead of
                    // the generic reload.
                    var tagValue = (Obnevio.Collections.Tuple<BatchProcessor.ComponentModel.TagProperties, bool, string>)data.Data;
                    documentProperties.Tags.SetTagValue(tagValue.First, tagValue.Second, tagValue.Third);
                    BatchProcessor.BPManager.Instance.PropertyViewer.Load("Tags", documentProperties.Tags);
                    shouldSpecifyData = false;
                }
            }

            if (shouldSpecifyData)
            {
                // For every other property name, the viewer is reloaded with the property name and
                // the stored old value.
                BatchProcessor.BPManager.Instance.PropertyViewer.Load(data.PropertyName, data.Data);
            }
        }

        private static void UndoDocumentClassPropertyChanged(DocumentClassPropertyChangedUndoData data)
        {
            // Each recognised name is restored from the stored old value with a cast to that
            // property's type. A name with no branch here changes nothing.
            QF8DocumentClass documentClass = data.DocumentClass;
            if (data.PropertyName == "DocClassName")
            {
                documentClass.DocClassName = (string)data.Data;
            }
            else if (data.PropertyName == "DocumentLength")
            {
                documentClass.DocumentLength = (int)data.Data;
            }
            else if (data.PropertyName == "Count")
            {
                documentClass.Count = (string)data.Data;
            }
            else if (data.PropertyName == "SendingDocumentOptions")
            {
                documentClass.SendingDocumentOptions = (BatchProcessor.ComponentModel.SendingDocumentOptions)data.Data;
            }
            else if (data.PropertyName == "SendingPageOptions")
            {
                // The "SendingPageOptions" name restores UpdatePageOptions, and
                // "UpdatingMetadataOptions" below restores MetadataUpdateOptions.
                documentClass.UpdatePageOptions = (BatchProcessor.ComponentModel.UpdatePageOptions)data.Data;
            }
            else if (data.PropertyName == "UpdatingMetadataOptions")
            {
                documentClass.MetadataUpdateOptions = (BatchProcessor.ComponentModel.MetadataUpdateOptions)data.Data;
            }
        }

        /// <summary>
        /// Undo payload for document-class properties. It keeps the item's Key instead of the item,
        /// so the class is resolved through the item finder each time the entry is replayed.
        /// </summary>
        private class DocumentClassPropertyChangedUndoData
        {
            string documentClassKey;
            string propertyName;
            object data;

            public DocumentClassPropertyChangedUndoData(QF8DocumentClass documentClass, string propertyName, object data)
            {
                documentClassKey = documentClass.Key;
                this.propertyName = propertyName;
                this.data = data;
            }

            public QF8DocumentClass DocumentClass
            {
                get
                {
                    // Resolves the key on every access. The result is null if no item has that key
                    // or it is not a QF8DocumentClass.
                    return BatchProcessor.BPManager.Instance.ItemFinder.FindItem(documentClassKey) as QF8DocumentClass;
                }
            }

            public string PropertyName
            {
                get { return propertyName; }
            }

            public object Data
            {
                get { return data; }
            }
        }

        /// <summary>
        /// Undo payload for document-properties changes. Like the class above, it stores the key
        /// and resolves the item on demand.
        /// </summary>
        private class DocumentPropertiesPropertyChangedUndoData
        {
            string documentPropertiesKey;
            string propertyName;
            object data;

            public DocumentPropertiesPropertyChangedUndoData(QF8DocumentClass documentProperties, string propertyName, object data)
            {
                documentPropertiesKey = documentProperties.Key;
                this.propertyName = propertyName;
                this.data = data;
            }

            public QFDocumentProperties DocumentProperties
            {
                get
                {
                    // The direct cast throws if the key resolves to an item of another type.
                    return ((QF8DocumentClass)BatchProcessor.BPManager.Instance.ItemFinder.FindItem(documentPropertiesKey)).DocumentProperties;
                }
            }

            public string PropertyName
            {
                get { return propertyName; }
            }

            public object Data
            {
                get { return data; }
            }
        }

        #endregion

        #region Tokens and tokenlist

        /// <summary>
        /// Retrieves a list of available tokens
        /// </summary>
        public List<BatchProcessor.ComponentModel.Token> GetTokens(bool includePostProcessing = false, bool includeParentToken = false)
        {
            // Tokens are added in this order: session tokens for the item, Username, ID, Count,
            // optionally Parent, identification tokens, image-process tokens, and optionally
            // post-processing tokens.
            List<BatchProcessor.ComponentModel.Token> ret = new List<BatchProcessor.ComponentModel.Token>();

            BatchProcessor.ComponentModel.Session currentSession = BatchProcessor.BPManager.Instance.CurrentSession as BatchProcessor.ComponentModel.Session;
            ret.AddRange(currentSession.GetItemAvailableTokens(this.Item));

            ret.Add(new BatchProcessor.ComponentModel.Token("Username", BatchProcessor.ComponentModel.TokenType.Username, this.Item,
                string.Empty, Resources.UserNameToken));
            ret.Add(new BatchProcessor.ComponentModel.Token("ID", BatchProcessor.ComponentModel.TokenType.ID, this.Item,
                string.Empty, Resources.IdToken));
            ret.Add(new BatchProcessor.ComponentModel.Token(Resources.CountToken, BatchProcessor.ComponentModel.TokenType.Count, this.Item));
            if (includeParentToken)
            {
                ret.Add(new BatchProcessor.ComponentModel.Token("Parent", BatchProcessor.ComponentModel.TokenType.Parent, this.Item,
                    string.Empty, Resources.ParentTokenName));
            }
            ret.AddRange(this.Item.Identifications.GetAvailableTokens());
            foreach (BatchProcessor.ComponentModel.Token token in this.Item.ImageProcesses.GetAvailableTokens())
            {
                // The page token from image processes is left out of this list.
                if (token.Name != Resources.PageToken)
                    ret.Add(token);
            }
            if (includePostProcessing)
                ret.AddRange(this.Item.PostProcesses.GetAvailableTokens());
            return ret;
        }

        public List<TokenListMenuItem> GetTokenList(bool includeFields = false, bool includePostProcessing = false, bool includeParentToken = false)
        {
            List<TokenListMenuItem> ret = new List<TokenListMenuItem>();
            //add category tokens
            BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(this.GetTokens(includePostProcessing, includeParentToken), ret);
            //fields
            if (includeFields)
            {
                IList<BatchProcessor.ComponentModel.FieldProperties> categoryFields = this.Item.TemplateFields;
                // The Fields submenu is added only when the template has at least one field.
                if (categoryFields != null && categoryFields.Count > 0)
                {
                    List<TokenListMenuItem> fieldMenu = new List<TokenListMenuItem>();
                    TokenListMenuItem item = new TokenListMenuItem(Resources.FieldsSubmenuName, null, "Fields");
                    //build token name and add to the token list.
                    foreach (BatchProcessor.ComponentModel.FieldProperties field in categoryFields)
                    {
                        // Example: a field named "Total" gets the value
                        // "<DynamicFieldsTokenFormat>.Total". GetTokenParent builds the same
                        // string to recognise it.
                        string tokenValue = string.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, field.Name);
                        fieldMenu.Add(new TokenListMenuItem(field.Name, tokenValue, field.IsMultiValued));
                    }
                    item.SubMenu = fieldMenu;
                    ret.Add(item);
                }
            }
            return ret;
        }

        private BatchProcessor.ISessionItem GetTokenParent(TokenParserMatch tokenInfo)
        {
            //tokens could be a category token, other token...
            //
            //let's first loop thru tokens.
            List<BatchProcessor.ComponentModel.Token> list = new List<BatchProcessor.ComponentModel.Token>();

            BatchProcessor.ComponentModel.Session currentSession = BatchProcessor.BPManager.Instance.CurrentSession as BatchProcessor.ComponentModel.Session;
            // This list differs from GetTokens: it has no Username, ID, Count or Parent tokens,
            // and it keeps image-process page tokens.
            list.AddRange(currentSession.GetItemAvailableTokens(this.Item));
            list.AddRange(this.Item.Identifications.GetAvailableTokens());
            list.AddRange(this.Item.ImageProcesses.GetAvailableTokens());
            list.AddRange(this.Item.PostProcesses.GetAvailableTokens());
            foreach (BatchProcessor.ComponentModel.Token token in list)
            {
                // The first token whose name matches decides the parent; later matches are
                // ignored.
                if (token.Name == tokenInfo.TokenName)
                {
                    return token.Parent;
                }
            }
            if (this.Item.TemplateFields != null)
            {
                foreach (BatchProcessor.ComponentModel.FieldProperties field in this.Item.TemplateFields)
                {
                    //build token name to compare with.
                    string tokenValue = string.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, field.Name);
                    // A template field token resolves to this document class. If nothing matches,
                    // the result is null.
                    if (tokenInfo.TokenName == tokenValue)
                    {
                        return this.Item;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
