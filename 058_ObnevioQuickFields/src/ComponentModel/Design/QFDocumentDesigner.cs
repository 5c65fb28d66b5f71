/*
 * Provides the designer behaviour for a scanned document item in the session tree. It draws the
 * tree icon, applies the field read-only and hidden rules, builds the context menu, saves and
 * unloads the document, and loads the annotation collections that are shown for it. Property
 * changes go into the item's undo manager, and the static UndoDocumentPropertyChanged handler
 * replays them, finding the document by key through DocumentPropertyChangedUndoData. Static state
 * is shared by every designer instance: ShowChangeTemplateDialog snapshots field values into
 * prevFieldValues before applying the dialog. A later "Template" change in OnPropertyChanged turns
 * those snapshots into "Fields" undo entries in the same transaction as the template entry, then
 * clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;

using Obnevio.Collections;

using Obnevio.ComponentModel;

using Obnevio.Project;


using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Runtime.Revision;
using Obnevio.QuickFields.Scripting;
using Obnevio.QuickFields.UI;

using static Obnevio.BatchProcessor.ComponentModel.Design.DocumentDesigner;
using Obnevio.Project.Script;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// ShowExtendedAnnotations finds the IItemAnnotationExtender designer listed here with
    /// AttributeHelper.GetDesigners, creates an instance of it and asks it for annotations each
    /// time annotations are shown.
    /// </summary>
    [Designer(typeof(QFDocumentTagsDesigner), typeof(ITagEditControlDesigner))]
    [Designer(typeof(ZoomFieldAnnotationExtender),typeof(IItemAnnotationExtender))]
    [Designer(typeof(QFDocumentFieldSelectionHandler ), typeof(FieldSelectionExtender))]
    public class QFDocumentDesigner : DocumentDesigner, IItemDelayLoadService, IFieldItemDesigner, IFieldVerbDesigner, IItemDataStore,  ISupportChangeTemplateDialog, VolumeItemEditControl.IDesigner, DocumentNameControl.IDesigner, Obnevio.ComponentModel.IEditPanelControlDesigner
    {
        internal const int FieldsTabIndex = 0;

        /// <summary>
        /// Event name under which RegisterUndoEvents registers PropertyChangedHandler, so every
        /// entry added with this name is replayed through UndoDocumentPropertyChanged. It is also
        /// the label given to those undo entries.
        /// </summary>
        private const string DocumentPropertyChanged = "Document Property Changed";

        /// <summary>
        /// Created lazily by PropertyChangedHandler and then reused by every designer instance,
        /// since it wraps a static method and holds no per-document state.
        /// </summary>
        private static UndoHandler<DocumentPropertyChangedUndoData> propertyChangedHandler;

        /// <summary>
        /// Created lazily by FieldChangedHandler and shared across instances in the same way as
        /// propertyChangedHandler.
        /// </summary>
        private static UndoHandler<RevisionProcessor.FieldChangedUndoData> fieldChangedHandler;

        /// <summary>
        /// Set to "Name" whenever a document is selected, and reset to empty in OnLostSelection
        /// when the new current item is missing or is not a document.
        /// </summary>
        private static string currentProperty = string.Empty;

        /// <summary>
        /// Static, so one snapshot is shared by all documents. It maps each field to its value as
        /// it was before the change-template dialog applied its changes, and is emptied both before
        /// filling and after being consumed in OnPropertyChanged.
        /// </summary>
        private static Dictionary<FieldProperties, object[]> prevFieldValues = new Dictionary<FieldProperties, object[]>();

        /// <summary>
        /// Releases the native icon handle that Bitmap.GetHicon creates in ImageIcon, once a
        /// managed clone of the icon exists.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Registering this designer as the item's IItemDelayLoadService routes delay-load requests
        /// to GetDelayLoadedData, which answers only the "Template" request.
        /// </summary>
        public QFDocumentDesigner()
        {
            AddService(typeof(IItemDelayLoadService), this);
        }

        /// <summary>
        /// A document that is bookmarked, or that has any bookmarked page, gets the base key with
        /// "Bookmark" appended, so a base key of "X" becomes "XBookmark". Otherwise the base key is
        /// returned unchanged.
        /// </summary>
        protected override string ImageKey
        {
            get
            {
                if (Item.IsBookmarked || Item.HasBookmarkedPages)
                {
                    return base.ImageKey + "Bookmark";
                }
                else
                {
                    return base.ImageKey;
                }
            }
        }

        /// <summary>
        /// For bookmarked items, a bitmap copy of the base icon gets a solid 4-pixel CornflowerBlue
        /// frame painted on it. For a 16x16 icon, rows 0-3 and 12-15 and columns 0-3 and 12-15 are
        /// painted, leaving an 8x8 interior untouched. Unbookmarked items get the base icon as is.
        /// </summary>
        public override Icon ImageIcon
        {
            get
            {
                if (Item.IsBookmarked || Item.HasBookmarkedPages)
                {
                    using (Bitmap bookmarkFlatBitmap = base.ImageIcon.ToBitmap())
                    {
                        var borderColor = Color.CornflowerBlue;
                        int borderWidth = 4;
                        // The first pass paints the top and bottom bands across the full width.
                        // The second pass paints the left and right bands, and the corners are
                        // painted by both passes.
                        for (int x = 0; x < bookmarkFlatBitmap.Width; x++)
                        {
                            for (int y = 0; y < borderWidth; y++)
                            {
                                bookmarkFlatBitmap.SetPixel(x, y, borderColor);
                                // Height - 1 - y mirrors the top row index, so y = 0 paints the
                                // last row and y = 3 the fourth row from the bottom.
                                bookmarkFlatBitmap.SetPixel(x, bookmarkFlatBitmap.Height - 1 - y, borderColor);
                            }
                        }

                        for (int y = 0; y < bookmarkFlatBitmap.Height; y++)
                        {
                            for (int x = 0; x < borderWidth; x++)
                            {
                                bookmarkFlatBitmap.SetPixel(x, y, borderColor);
                                // Width - 1 - x mirrors the column the same way for the right-hand
                                // band.
                                bookmarkFlatBitmap.SetPixel(bookmarkFlatBitmap.Width - 1 - x, y, borderColor);
                            }
                        }

                        // The handle comes from GetHicon; a new icon is built on every read of
                        // this property.
                        IntPtr icon = bookmarkFlatBitmap.GetHicon();

                        // The returned icon is an owned copy, so the temporary handle is destroyed here
                        try
                        {
                            using (Icon tempIcon = Icon.FromHandle(icon))
                            {
                                return (Icon)tempIcon.Clone();
                            }
                        }
                        finally
                        {
                            // Only Windows makes a user32 icon here; Mono's GetHicon hands out no such handle.
                            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                DestroyIcon(icon);
                        }
                    }
                }
                else
                {
                    return base.ImageIcon;
                }
            }
        }

        public override string PropertyViewerTitle
        {
            get
            {
                return Resources.DocumentPropertiesTitle;
            }
        }

        /// <summary>
        /// The document class is looked up again on every read. Only a QFDocumentClass supplies a
        /// data cache; any other class, or no class at all, gives null.
        /// </summary>
        IDataStore IItemDataStore.DataStore
        {
            get
            {
                var documentClass = BPManager.Instance.FindDocumentClass(Item) as QFDocumentClass;
                if (documentClass != null)
                {
                    return documentClass.DataCache;
                }

                return null;
            }
        }

        FieldVerbCollection IFieldVerbDesigner.Verbs
        {
            get
            {
                // FieldVerbHelper builds a new helper on each read, so Verbs and VerbImages each
                // come from a separately created helper for the current item.
                return FieldVerbHelper.Verbs;
            }
        }

        IDictionary<string, Image> IFieldVerbDesigner.VerbImages
        {
            get
            {
                return FieldVerbHelper.VerbImages;
            }
        }

        /// <summary>
        /// The dialog is offered only to operators who hold the ManageMetadata right in the current
        /// settings.
        /// </summary>
        public virtual bool CanShowChangeTemplateDialog
        {
            get
            {
                return QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManageMetadata);
            }
        }

        bool VolumeItemEditControl.IDesigner.VolumeReadOnly
        {
            get
            {
                // The volume can be edited only once the document has been identified; the cast
                // requires the item to be a QFDocument.
                var qfDoc = (QFDocument)Item;
                return !qfDoc.IsIdentified;
            }
        }

        /// <summary>
        /// The name control shows no token list and no validation, and it keeps the name editable;
        /// Validate below throws because SupportsValidate reports false.
        /// </summary>
        bool DocumentNameControl.IDesigner.ShowTokenList
        {
            get
            {
                return false;
            }
        }

        bool DocumentNameControl.IDesigner.SupportsValidate
        {
            get
            {
                return false;
            }
        }

        bool DocumentNameControl.IDesigner.DocumentNameReadOnly
        {
            get
            {
                return false;
            }
        }

        protected override bool CacheContextMenu
        {
            get
            {
                // Don't cache since we don't always need the Analysis menu
                return false;
            }
        }

        /// <summary>
        /// The checks run in order and the first match rejects the paste: a null clipboard item, a
        /// non-document item, an electronic document, or the current item itself. A document that
        /// passes all four is left for the base designer to decide.
        /// </summary>
        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            if (clipboardItem == null)
            {
                return false;
            }
            else if (clipboardItem.ItemType != SessionItemType.Document)
            {
                // Disallow pasting into documents
                return false;
            }
            else if (clipboardItem is QFElectronicDocument)
            {
                // Disallow pasting electronic documents inside document classes, BUG #55099
                // undo this restriction if we allow pasting text into documents (insert text ability)
                return false;
            }
            else if (BPManager.Instance.CurrentItem == clipboardItem)
            {
                // Disallow pasting an item into itself (bug #56079)
                return false;
            }
            else
            {
                return base.CanPasteItem(sessionItemType, clipboardItem);
            }
        }

        protected override bool PasteToParent
        {
            get
            {
                // Pasting never goes to the parent when this item is a Document; for any other
                // item type the base setting applies.
                return base.PasteToParent && !(Item.ItemType == SessionItemType.Document);
            }
        }

        /// <summary>
        /// Creates a new helper from the current Item and this designer on every access instead of
        /// caching one.
        /// </summary>
        protected virtual FieldVerbHelper FieldVerbHelper
        {
            get
            {
                return FieldVerbHelper.Create(Item, this);
            }
        }

        /// <inheritdoc cref="ElectronicDocumentDesigner.UndoManager"/>
        private IUndo<string> UndoManager
        {
            get
            {
                // Each session item has its own undo manager, held by the session. This returns
                // null when there is no item, no current session or no session undo manager, and
                // every caller checks for null before recording.
                if ((this.Item != null) && (BPManager.Instance.CurrentSession != null) && (BPManager.Instance.CurrentSession.UndoManager != null))
                {
                    return BPManager.Instance.CurrentSession.UndoManager[this.Item];
                }

                return null;
            }
        }

        object IItemDelayLoadService.GetDelayLoadedData(object requestData)
        {
            // A non-string request makes the cast throw InvalidCastException. A null request casts
            // to null, fails the comparison and returns null, as any request other than "Template"
            // does.
            string request = (string)requestData;
            if (request == "Template")
            {
                return TemplateDesignHelper.GetTemplates();
            }
            else
            {
                return null;
            }
        }

        void IFieldItemDesigner.NotifyFieldSelected(FieldNotification fieldNotification, object[] fieldValue)
        {
            // Only the field itself and its value are passed on, to the virtual OnFieldSelected
            // hook, which does nothing in this class.
            OnFieldSelected(fieldNotification.Value, fieldValue);
        }

        void IFieldItemDesigner.NotifyFieldChanged(FieldNotification fieldNotification, object[] oldValue, object[] newValue)
        {
            var qfSessionProcessor = QFManager.Instance.SessionProcessor;
            // The session processor decides whether the edit is rejected. Its answer sets both
            // Cancel and RefreshValues, so a rejected edit also asks the control to reload the
            // stored values.
            fieldNotification.Cancel = qfSessionProcessor.NotifyRevisionPropertyChanged(Item, null, oldValue, newValue, this, fieldNotification.Value);
            fieldNotification.RefreshValues = fieldNotification.Cancel;
        }

        Keys IFieldItemDesigner.NotifyFieldKeyUp(FieldNotification fieldNotification, object[] currentValue, Keys keyHit)
        {
            Keys test = keyHit;

            var qfSessionProcessor = QFManager.Instance.SessionProcessor;
            // The processor may replace the pressed key through the out parameter; its return
            // value decides whether the field values are refreshed.
            fieldNotification.RefreshValues = qfSessionProcessor.NotifyRevisionPropertyKeyUp(keyHit, Item, null, currentValue, this, fieldNotification.Value, out test);

            // A key replaced by Keys.None counts as consumed and cancels the keystroke; the
            // replaced key, not the original, is returned to the control.
            fieldNotification.Cancel = test == Keys.None;
            return test;
        }

        /// <summary>
        /// A field with no design, or one that its design makes read-only, is always read-only.
        /// Otherwise the right needed depends on the sending option: replacing an existing document
        /// needs Administrator, while anything else needs Write. So a field with Write but not
        /// Administrator is editable only when ReplaceExisting is off.
        /// </summary>
        bool IFieldItemDesigner.IsFieldReadOnly(FieldProperties field)
        {
            var fieldDesign = Item.Fields.GetFieldDesign(field);
            if ((fieldDesign == null) || fieldDesign.IsReadOnlyEffective)
            {
                return true;
            }

            if (Item.SendingDocumentOptions.ReplaceExisting)
            {
                return !field.HasRight(FieldSecurity.Administrator);
            }
            else
            {
                return !field.HasRight(FieldSecurity.Write);
            }
        }

        bool IFieldItemDesigner.IsFieldHidden(FieldProperties field)
        {
            var fieldDesign = Item.Fields.GetFieldDesign(field);
            // Administrator status here comes from the session display mode, not from operator
            // rights.
            var isAdmin = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
            var hideWhenAdmin = QFSettings.Current.HideMetadataFromAdminInRevision;
            // Hidden fields are shown only to administrators, and only when the setting does not
            // hide metadata from them too. A field with no design is not hidden.
            return fieldDesign != null && fieldDesign.IsHiddenEffective && (!isAdmin || hideWhenAdmin);
        }

        /// <summary>
        /// Without an item, the given fields are copied in the order given. With QFFields, the
        /// given list is ignored and every field of the item is returned in alphabetical order,
        /// including fields that were not passed in.
        /// </summary>
        IList<FieldProperties> IFieldItemDesigner.SortFields(IEnumerable<FieldProperties> fields)
        {
            if (Item == null)
            {
                return new List<FieldProperties>(fields);
            }

            var qfFields = Item.Fields as QFFields;
            if (qfFields != null)
            {
                return qfFields.GetFields(GetFieldOptions.All, SortFieldMethods.Alphabetically);
            }

            return new List<FieldProperties>(fields);
        }

        /// <inheritdoc cref="IFieldItemDesigner.ShowTokenList(FieldProperties)"/>
        public bool ShowTokenList(FieldProperties field)
        {
            return true;
        }

        /// <inheritdoc cref="IFieldItemDesigner.HasFieldMenu(FieldProperties)"/>
        public bool HasFieldMenu(FieldProperties field)
        {
            return false;
        }

        /// <inheritdoc cref="IFieldItemDesigner.GetFieldMenu(FieldProperties)"/>
        public Obnevio.Project.LfMenu GetFieldMenu(FieldProperties field)
        {
            return null;
        }

        /// <inheritdoc cref="IFieldItemDesigner.GetFieldDesign(FieldProperties)"/>
        public BPFieldDesign GetFieldDesign(FieldProperties field)
        {
            return this.Item.Fields.GetFieldDesign(field);
        }

        /// <inheritdoc cref="ISupportChangeTemplateDialog.ShowChangeTemplateDialog()"/>
        public DialogResult ShowChangeTemplateDialog()
        {
            // Passes a null tab name to the overload below.
            return this.ShowChangeTemplateDialog(null);
        }

        /// <summary>
        /// On OK, every stored field value is snapshot before the dialog's changes are applied, so
        /// a following "Template" change can record the old values for undo. The item is then
        /// updated, the property viewer is reloaded and the document is marked modified.
        /// Annotations are reloaded whether the dialog was accepted or not, and the method returns
        /// OK in every case.
        /// </summary>
        public virtual DialogResult ShowChangeTemplateDialog(string tabName)
        {
            using (var dlg = new ChangeTemplateHelper(this.Item.Fields as QFFields, this.Item.DocumentClass as ISupportConnections, this.Item, true, this))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Clearing drops any snapshot left from an earlier dialog, so only this
                    // dialog's values reach the undo entries.
                    prevFieldValues.Clear();
                    foreach (var field in Item.Fields.FieldValueStore.FieldNames)
                    {
                        FieldProperties fieldProp = Item.Fields.FindField(field);
                        if (fieldProp != null)
                        {
                            // Stored names that no longer resolve to a field are skipped; each
                            // value is expected to be an object array.
                            prevFieldValues.Add(fieldProp, (object[])Item.Fields.GetFieldValue(field));
                        }
                    }

                    dlg.ApplyDialogChanges();
                    // Runs after ApplyDialogChanges so that the update sees the new template.
                    BPManager.Instance.ItemProcessor.UpdateItem(this.Item, "Template");

                    if (BPManager.Instance.PropertyViewer != null)
                    {
                        // The TemplateChanged flag is raised only when a property viewer exists,
                        // just before it reloads.
                        this.Item.Fields.TemplateChanged = true;
                        BPManager.Instance.PropertyViewer.Load(true);
                    }

                    this.Item.MarkModified();
                }

                this.ShowExtendedAnnotations(true);
            }

            return DialogResult.OK;
        }

        VolumeProperties VolumeItemEditControl.IDesigner.ChangeVolume()
        {
            // A class without connection support throws NotSupportedException. The general catch
            // below shows that exception in an error box, so the volume stays as it was and is
            // returned unchanged.
            var supportsConnections = this.Item.DocumentClass as ISupportConnections;
            try
            {
                if (supportsConnections != null)
                {
                    var oldVolume = this.Item.Volume;
                    this.Item.Volume = ObnevioDocumentClassHelper.ChangeVolume(supportsConnections, this.Item.Volume);
                    // An undo entry is added and the document marked modified only when the volume
                    // really changed. Switching between two folder-volume templates counts as no
                    // change, so that case records nothing.
                    if (oldVolume != this.Item.Volume && !(oldVolume.IsFolderVolumeTemplate && this.Item.Volume.IsFolderVolumeTemplate))
                    {
                        if (this.UndoManager != null)
                        {
                            this.UndoManager.BeginTransaction();
                            try
                            {
                                // The old volume is stored, and the "Volume" branch of
                                // UndoDocumentPropertyChanged restores it.
                                this.UndoManager.Add(DocumentPropertyChanged, new DocumentPropertyChangedUndoData((QFDocument)this.Item, "Volume", oldVolume));
                            }
                            finally
                            {
                                this.UndoManager.EndTransaction();
                            }
                        }

                        this.Item.MarkModified();
                    }
                }
                else
                {
                    throw ER.NewNotSupportedException();
                }
            }
            catch (LFSOException ex)
            {
                BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
                // When a login failure hits a profile that requires login, the profile's login
                // information is flagged as unavailable.
                if (ex.IsLoginException && supportsConnections.ConnectionProfile.RequireLogin)
                {
                    supportsConnections.ConnectionProfile.LoginInformationAvailable = false;
                }
            }
            catch (Exception ex)
            {
                BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex, true);
            }

            // Returns whatever volume the item holds after the attempt, which is the unchanged
            // volume after an error.
            return this.Item.Volume;
        }

        string DocumentNameControl.IDesigner.Instructions
        {
            get
            {
                return Resources.DocumentNameInstructions;
            }
        }

        /// <inheritdoc cref="DocumentNameControl.IDesigner.GetTokenList()"/>
        List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> DocumentNameControl.IDesigner.GetTokenList()
        {
            // Session tokens are listed first. Then each field adds a token built as the resource
            // prefix, a dot and the field name, so a field "Invoice" gives "<prefix>.Invoice",
            // flagged as multi-valued when the field is.
            var retList = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();

            TokenHelper.AddTokensToMenu(QFManager.CurrentSession.GetTokens(), retList);

            foreach (var field in this.Item.Fields.Fields)
            {
                    var tokenString = string.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, field.Name);
                    retList.Add(new Obnevio.UI.ControlWithTokens.TokenListMenuItem(field.Name, tokenString, field.IsMultiValued));
            }

            return retList;
        }

        /// <inheritdoc cref="DocumentNameControl.IDesigner.GetTokenParent(TokenParserMatch)"/>
        ISessionItem DocumentNameControl.IDesigner.GetTokenParent(TokenParserMatch tokenInfo)
        {
            // Only session tokens are searched and the first with a matching name wins. Field
            // tokens from GetTokenList are not among them and give null.
            foreach (var token in QFManager.CurrentSession.GetTokens())
            {
                if (token.Name == tokenInfo.TokenName)
                {
                    return token.Parent;
                }
            }

            return null;
        }

        bool DocumentNameControl.IDesigner.Validate(string name, List<string> validationErrors)
        {
            // SupportsValidate reports false, and any call here throws NotSupportedException.
            throw ER.NewNotSupportedException();
        }

        /// <summary>
        /// Empty hook, called from NotifyFieldSelected, for subclasses that react to a field
        /// gaining focus.
        /// </summary>
        protected virtual void OnFieldSelected(FieldProperties field, object[] fieldValue)
        {
        }

        protected override void OnRenameTreeNode(string newName)
        {
            // The base rename runs first, and the document is then saved if it has unsaved
            // changes, so the new name is persisted.
            base.OnRenameTreeNode(newName);

            this.EnsureDocumentSaved();
        }

        /// <summary>
        /// After the base collects the commands, the list is walked from the end so that RemoveAt
        /// does not shift entries that have not been checked yet. Which commands are removed
        /// depends on the item type, following the table below.
        /// </summary>
        protected override void OnGetItemActionCommands(List<Obnevio.Project.Command> actionCommandList)
        {
            base.OnGetItemActionCommands(actionCommandList);

            // ============================================================================
            // Hide the following Actions depending on the source
            // ----------------------------------------------------------------------------
            // | Action                          | Folder Tree | Page Thumbnail View
            // ----------------------------------------------------------------------------
            // | Action.ScanIntoDocument         |      H      |           -
            // | Action.AssignDocument           |      -      |           H
            // | Action.AssignDocumentLast       |      -      |           H
            // ----------------------------------------------------------------------------
            for (int i = actionCommandList.Count - 1; i >= 0; i--)
            {
                if (this.Item.ItemType == SessionItemType.Document)
                {
                    if (actionCommandList[i].ID == "Action.AssignDocument" ||
                        actionCommandList[i].ID == "Action.AssignDocumentLast")
                    {
                        actionCommandList.RemoveAt(i);
                    }
                }
                else
                {
                    if (actionCommandList[i].ID == "Action.ScanIntoDocument")
                    {
                        actionCommandList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// There are three paths. A "Name" change goes on the session-wide global undo, keyed by
        /// item key and old name, and always updates the item. Any other property, while an item
        /// undo manager exists and the document is not loading, is recorded in one transaction.
        /// Everything else falls through to the base designer.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // The loading state suppresses undo recording, so values set while a document loads
            // cannot be undone; the cast requires a QFDocument item.
            var isDocumentLoading = ((QFDocument)this.Item).HasState(QFDocumentState.Loading);
            if (propertyName == "Name")
            {
                if (BPManager.Instance.CurrentSession.UndoManager.GlobalUndo != null && !isDocumentLoading)
                {
                    BPManager.Instance.CurrentSession.UndoManager.GlobalUndo.BeginTransaction();
                    // The global undo stores the key and the old name rather than the item itself.
                    BPManager.Instance.CurrentSession.UndoManager.GlobalUndo.Add("Item Renamed",
                        new KeyValuePair<string, string>(this.Item.Key, (string)oldValue));
                    BPManager.Instance.CurrentSession.UndoManager.GlobalUndo.EndTransaction();
                }

                // This runs even while the document is loading; only the undo entry is skipped.
                BPManager.Instance.ItemProcessor.UpdateItem(this.Item, propertyName);
            }
            else if (this.UndoManager != null && !isDocumentLoading)
            {
                this.UndoManager.BeginTransaction();
                try
                {
                    if (propertyName == "Template")
                    {
                        // Consolidate all the field change events with template change event
                        foreach (KeyValuePair<FieldProperties, object[]> fieldValue in prevFieldValues)
                        {
                            // Each snapshot becomes a "Fields" entry holding the field and its
                            // previous value, which UndoDocumentPropertyChanged writes back with
                            // SetFieldValue.
                            this.UndoManager.Add(DocumentPropertyChanged,
                                new DocumentPropertyChangedUndoData((QFDocument)this.Item, "Fields",
                                new Pair<FieldProperties, object[]>(fieldValue.Key, fieldValue.Value)));
                        }

                        prevFieldValues.Clear();
                    }

                    // The old value is what an undo restores; for "Template" it follows the field
                    // entries inside the same transaction.
                    this.UndoManager.Add(DocumentPropertyChanged, new DocumentPropertyChangedUndoData((QFDocument)this.Item, propertyName, oldValue));

                    if (propertyName == "Template")
                    {
                        this.ProcessTemplatePropertyChanged(propertyName, newValue, oldValue);
                        // Returning from inside try still runs EndTransaction in the finally
                        // block. A template change therefore skips the IsCurrentItem update below
                        // and leaves the rest to ProcessTemplatePropertyChanged.
                        return;
                    }
                }
                finally
                {
                    this.UndoManager.EndTransaction();
                }

                // Other recorded properties update the item processor only when this document is
                // the current item.
                if (this.IsCurrentItem)
                {
                    BPManager.Instance.ItemProcessor.UpdateItem(this.Item, propertyName);
                }
            }
            else
            {
                base.OnPropertyChanged(propertyName, oldValue, newValue);
            }
        }

        /// <summary>
        /// MustAllow overrides every other check. Otherwise a document that is being scanned cannot
        /// be deleted, and any other document needs both the base designer's approval and the
        /// DeleteDocuments operator right.
        /// </summary>
        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            if (deleteOptions.MustAllow)
            {
                return true;
            }

            if (BPManager.Instance.SessionProcessor.IsProcessing
                    && BPManager.Instance.SessionProcessor.CurrentScanDocument == this.Item)
            {
                // Disallow deleting document being scanned (BUG #51916)
                return false;
            }

            return base.CanDeleteItem(deleteOptions) && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteDocuments);
        }

        protected override bool OnBeforeSelected(SelectItemOptions selectOptions)
        {
            bool b = base.OnBeforeSelected(selectOptions);

            return b;
        }

        /// <summary>
        /// Overridden without calling base, so the base designer's after-view handling does not run
        /// for these documents.
        /// </summary>
        protected override void OnAfterViewItem(ISessionItem item)
        {
        }

        /// <summary>
        /// After the base selection work, the process results and output viewers are moved to this
        /// document's key when they are the expected types. Annotations are then reloaded, page
        /// annotations included.
        /// </summary>
        protected override void OnAfterSelected(SelectItemOptions selectOptions)
        {
            base.OnAfterSelected(selectOptions);

            currentProperty = "Name";

            // Make sure we sync with the output viewer when a document is selected in the tree
            if (BPManager.Instance.ProcessResults is Obnevio.BatchProcessor.UI.ProcessResults)
            {
                ((Obnevio.BatchProcessor.UI.ProcessResults)BPManager.Instance.ProcessResults).Select(this.Item.Key);
            }

            if (BPManager.Instance.OutputViewer is IOutputViewControl)
            {
                ((IOutputViewControl)BPManager.Instance.OutputViewer).Select(this.Item.Key);
            }

            ShowExtendedAnnotations(true);
        }

        protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            // Checks the item that is now current, not the one losing selection, so moving from
            // one document to another keeps the value set by the new selection.
            if (BPManager.Instance.CurrentItem == null || BPManager.Instance.CurrentItem.ItemType != SessionItemType.Document)
            {
                currentProperty = string.Empty;
            }

            base.OnLostSelection(newSelection, selectOptions);

            // Unsaved changes are written before any unload, so UnloadDocument below cannot
            // discard them.
            this.EnsureDocumentSaved();
            // Selecting a child of this document, such as one of its pages, keeps it loaded, and
            // so does a null new selection. Any other selection unloads it and forces a full
            // generation 2 collection.
            if (newSelection != null && newSelection.Parent != this.Item)
            {
                // There's a risk of forcing out of memory errors when auditing documents so always release
                // QFDocument resources after losing selection on it (provided that new selection isn't a sibling or child of a document)
                // This covers switching documents, selecting non-document items from the folder tree and
                // viewing pages from a folder cell browse view.
                ((QFDocument)this.Item).UnloadDocument();
                GC.Collect(2, GCCollectionMode.Forced);
            }
        }

        protected override bool OnShutdown(CloseReason reason)
        {
            // There's a known issue where documents can get lost if any cached changes are unsaved,
            // Checking in AuditManualResultList results in a full App Design reload that may not complete before the app exits.
            // This occurs with or without Batch Processor batch caching enabled and has been observed to cause document loss.
            this.EnsureDocumentSaved();
            return base.OnShutdown(reason);
        }

        /// <param name="propertyName">The property name that was changed</param>
        /// <param name="newValue">The new property value</param>
        /// <param name="oldValue">The previous property value</param>
        protected virtual void ProcessTemplatePropertyChanged(string propertyName, object newValue, object oldValue)
        {
            IDocument document = BPManager.Instance.CurrentItem as IDocument;
            if (document != null && document.Template.Count == 0 && document.DocumentClass is ISupportConnections)
            {
                // Do not direct cast to ISupportConnections since FolderDocument.DocumentClass does not return QFDocument
                // Dealing with legacy documents, need to apply the proper template manually since it wasn't stored in metadata.
                document.Template = TemplateDesignHelper.GetFullTemplate(document.DocumentClass as ISupportConnections, newValue as TemplateProperties);
            }
            else
            {
                base.OnPropertyChanged(propertyName, oldValue, newValue);
            }
        }

        /// <summary>
        /// The single handler is built on first use and then registered by every designer with its
        /// own item's undo manager.
        /// </summary>
        private static UndoHandler<DocumentPropertyChangedUndoData> PropertyChangedHandler
        {
            get
            {
                if (propertyChangedHandler == null)
                {
                    propertyChangedHandler = new UndoHandler<DocumentPropertyChangedUndoData>(UndoDocumentPropertyChanged);
                }

                return propertyChangedHandler;
            }
        }

        private static UndoHandler<RevisionProcessor.FieldChangedUndoData> FieldChangedHandler
        {
            get
            {
                if (fieldChangedHandler == null)
                {
                    fieldChangedHandler = new UndoHandler<RevisionProcessor.FieldChangedUndoData>(RevisionProcessor.UndoFieldChange);
                }

                return fieldChangedHandler;
            }
        }

        /// <inheritdoc cref="ElectronicDocumentDesigner.RegisterUndoEvents"/>
        protected override void RegisterUndoEvents()
        {
            base.RegisterUndoEvents();

            if (this.UndoManager != null)
            {
                this.UndoManager.Register(DocumentPropertyChanged, PropertyChangedHandler);
                this.UndoManager.Register(RevisionProcessor.FieldChanged, FieldChangedHandler);
            }
        }

        /// <summary>
        /// Drops the assign-to-class command when a class is already set. If the RunProcess command
        /// exists and the menu has its item, that item's submenu is rebuilt with the processes and
        /// session document classes. It then adds a Clear submenu, sets the item ranks and calls
        /// the base last.
        /// </summary>
        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            CommandChoice choice = BaseProject.CommandManager["Action.RunProcess"] as CommandChoice;
            LfMenuItem analysisParentMenu = null;

            // BPEL Revisions: Hide the assign document to document class commands.
            // Since there is no extra behavior from changing the document class in base designer except for QuickFields,
            // we can easily hide the command from the menu when a document class is set to the document.
            if (this.Item.DocumentClass != null)
            {
                menu.Items.Remove("Action.AssignDocumentToDocumentClass");
            }

            if (choice != null)
            {
                LfMenu analysisMenu = null;
                foreach (LfMenuItem item in menu.Items)
                {
                    // The first RunProcess entry gets a fresh submenu, so entries from an earlier
                    // build are not carried over.
                    if (item.ID == "Action.RunProcess")
                    {
                        item.Menu = new LfMenu();
                        analysisParentMenu = item;
                        analysisMenu = item.Menu;
                        break;
                    }
                }

                // Without a RunProcess item the method returns here, so the Clear submenu, the
                // ranks and the base call are all skipped for this menu.
                if (analysisMenu == null)
                {
                    return;
                }

                var runProcessMenu = new LfMenu();
                var selectProcessProfileMenu = new LfMenu();
                var selectPersonalProcessProfileMenu = new LfMenu();
                var selectDocumentClassMenu = new LfMenu();

                var runProcessMenuItem = new LfMenuItem();
                runProcessMenuItem.Name = "&" + Resources.SelectProcessMenuItem;
                runProcessMenuItem.Menu = runProcessMenu;

                var selectProcessProfileMenuItem = new LfMenuItem();
                selectProcessProfileMenuItem.Name = "&" + Resources.SelectProcessProfileMenuItem;
                selectProcessProfileMenuItem.Menu = selectProcessProfileMenu;

                var selectPersonalProcessProfileMenuItem = new LfMenuItem();
                selectPersonalProcessProfileMenuItem.Name = "&" + Resources.SelectPersonalProcessProfileMenuItem;
                selectPersonalProcessProfileMenuItem.Menu = selectPersonalProcessProfileMenu;

                var selectDocumentClassMenuItem = new LfMenuItem();
                selectDocumentClassMenuItem.Name = "&" + Resources.SelDocClassMenuItem;
                selectDocumentClassMenuItem.Menu = selectDocumentClassMenu;

                foreach (var pair in DesignUtils.ProcessListAlphaSorted(new QFProcessFactory2("process")))
                {
                    var attribute = AttributeHelper.GetAttribute<ProcessSupportAttribute>(pair.Value);
                    // Processes without a ProcessSupportAttribute are listed; those that have one
                    // are listed only when it allows RunProcess.
                    if (attribute == null || attribute.RunProcess)
                    {
                        var item = new LfMenuItem(choice, pair.Value, "&" + pair.DisplayValue);

                        BitmapAttribute bitmapAttribute = null;
                        // Inherited BitmapAttribute instances count as well, and only the first
                        // one found supplies the menu image.
                        object[] customAttributes = pair.Value.GetCustomAttributes(typeof(BitmapAttribute), true);
                        if (customAttributes != null && customAttributes.Length > 0)
                        {
                            bitmapAttribute = (BitmapAttribute)customAttributes[0];
                        }

                        if (bitmapAttribute != null)
                        {
                            item.CustomImage = bitmapAttribute.Image;
                        }

                        // Each listed process type, and below each document class, is also added
                        // to the command choice that the menu item was built with.
                        choice.Choices.Add(pair.Value);
                        runProcessMenu.Items.Add(item);
                    }
                }

                // Add the other session document classes to the list now.
                foreach (QFDocumentClass dcClass in QFManager.CurrentSession.ClassManager)
                {
                    var item = new LfMenuItem(choice, dcClass, "&" + dcClass.Name);
                    choice.Choices.Add(dcClass);
                    selectDocumentClassMenu.Items.Add(item);
                }

                // Both submenus are filled regardless, but they are attached to the menu only for
                // operators with the RunProcesses right.
                if (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.RunProcesses))
                {
                    analysisMenu.Items.Add(runProcessMenuItem);
                    analysisMenu.Items.Add(selectDocumentClassMenuItem);
                }
            }

            // Clear submenu
            var clearMenuItem = new LfMenuItem();
            clearMenuItem.Text = Resources.DocumentClass_Submenu_Clear;
            var clearMenu = new LfMenu();
            clearMenuItem.Menu = clearMenu;
            clearMenu.Items.Add("Action.ClearFields");
            clearMenu.Items.Add("Action.ClearTags");
            menu.Items.Add(clearMenuItem);

            // Set the up the ranking.
            menu.SetItemRank("Action.ScanIntoDocument", 1);
            menu.SetItemRank("Action.StoreItem", 2);
            menu.SetItemRank("Action.AssignDocument", 3);
            menu.SetItemRank("Action.AssignDocumentLast", 4);
            menu.SetItemRank("Action.CreateDocument", 10);
            menu.SetItemRank("Action.SplitDocument", 11);
            menu.SetItemRank("Action.MoveToNewFolder", 12);
            if (analysisParentMenu != null)
            {
                analysisParentMenu.Rank = 13;
            }

            clearMenuItem.Rank = 20;
            menu.SetItemRank("Action.ChangeTemplate", 21);
            menu.SetItemRank("View.AddBookmark", 22);

            // The base runs after the menu has been fully assembled and ranked.
            base.OnBeforeGenerateContextMenuStrip(menu);
        }

        /// <param name="showPageAnnotations">Show page annotations in addition to document annotations.</param>
        protected virtual void ShowExtendedAnnotations(bool showPageAnnotations)
        {
            bool isFirst = true;
            if (showPageAnnotations)
            {
                var page = BPManager.Instance.CurrentPage;
                // The current page is used only when it belongs to this document and has an
                // annotation file.
                if (page != null && this.Item.Contains(page))
                {
                    // BUG132925: The stamp is not displayed in the Annotate screen even though the stamp exists in the page
                    if (page != null && !string.IsNullOrEmpty(page.AnnotationFile))
                    {
                        // The page is passed as callback data, so StampDataCallback receives it as
                        // the item whose document class supplies the repository.
                        var serializer = new AnnotationSerializer(page.AnnotationFile, StampDataCallback, page);
                        var coll = new BPAnnotationCollection(page);
                        coll.AddRange(serializer.Annotations);
                        BPManager.Instance.AnnotationManager.SetAnnotationCollection(coll, isFirst);

                        // Only the first collection should be treated as the primary annotations
                        isFirst = false;
                    }
                }
            }

            var revisionSupportDcClass = this.Item.DocumentClass as ISupportRevisionProcessing;
            if (revisionSupportDcClass != null)
            {
                foreach (var process in revisionSupportDcClass.RevisionProcesses)
                {
                    if (process is IItemAnnotationExtender)
                    {
                        var annotationCollection = ((IItemAnnotationExtender)process).RequestAnnotations(this.Item, this);
                        BPManager.Instance.AnnotationManager.SetAnnotationCollection(annotationCollection, isFirst);

                        // Only the first collection should be treated as the primary annotations
                        isFirst = false;
                    }
                }
            }

            foreach (DesignerAttribute attribute in AttributeHelper.GetDesigners(this, typeof(IItemAnnotationExtender)))
            {
                // The type is resolved from the attribute's type name; names that do not resolve
                // are skipped.
                Type designerType = TypeGetter.GetType(attribute.DesignerTypeName);
                if (designerType != null)
                {
                    try
                    {
                        object designer = Activator.CreateInstance(designerType);
                        if (designer != null)
                        {
                            var annotationCollection = ((IItemAnnotationExtender)designer).RequestAnnotations(this.Item, this);
                            BPManager.Instance.AnnotationManager.SetAnnotationCollection(annotationCollection, isFirst);

                            // Only the first collection should be treated as the primary annotations
                            isFirst = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A designer that fails to load or to produce annotations is reported, and
                        // the loop moves on to the next one.
                        BaseProject.ShowErrorMessage(ex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets called when BP needs to know more about the given stamp annotation.
        /// In our case, we need to see if the stamp is linked to Obnevio, it is and it's imagebytes are empty
        /// then we retrieve the imagebytes from the server.
        /// <see cref="AnnotationSerializer.StampAnnotationImageDataCallback"/>
        /// </summary>
        /// <param name="callbackData">BPPage in this case.</param>
        /// <param name="annotation">Annotation to fill in.</param>
        protected virtual void StampDataCallback(object callbackData, StampAnnotation annotation)
        {
            ISessionItem item = callbackData as ISessionItem;

            if (item != null)
            {
                // When the page's own class has no connection support, the class of the current
                // designer's item is used instead, but only when that designer's sample image is
                // convertible.
                ISupportConnections connections = BPManager.Instance.FindDocumentClass(item) as ISupportConnections;
                if (connections == null)
                {
                    if (BPManager.Instance.CurrentItemDesigner != null && BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != null &&
                        BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.IsConvertible)
                    {
                        connections = BPManager.Instance.FindDocumentClass(BPManager.Instance.CurrentItemDesigner.Item) as ISupportConnections;
                    }
                }

                if (connections != null && connections.Repository != null && connections.Repository.SupportsPublicStamps &&
                    annotation.CommonStampData != null)
                {
                    // First try to find the id then the name on Obnevio
                    StampProperties sp = new StampProperties(annotation.CommonStampData.Id, annotation.CommonStampData.Name);
                    // The stamp is requested by both id and name; a null result leaves the
                    // annotation unchanged.
                    sp = connections.Repository.RequestLongTermStamp(sp, true);

                    if (sp != null)
                    {
                        annotation.Data = sp.ImageBytes;
                        // A null image byte array gives a length of zero.
                        annotation.DataLength = sp.ImageBytes != null ? sp.ImageBytes.Length : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one recorded entry to the document found by its key. "Fields" and "Tags" reload
        /// only their own section of the property viewer and skip the general reload at the end.
        /// "Volume" records the volume it replaces, so if A changed to B, undo restores A and
        /// queues B, and the next replay sets B again. Names not handled here only reload the
        /// viewer.
        /// </summary>
        private static void UndoDocumentPropertyChanged(DocumentPropertyChangedUndoData data)
        {
            QFDocument document = data.Document;
            bool notify = true;
            if (data.PropertyName == "Name")
            {
                document.Name = (string)data.Data;
            }
            else if (data.PropertyName == "Template")
            {
                document.Template = (TemplateProperties)data.Data;
            }
            else if (data.PropertyName == "Fields")
            {
                var pair = (Pair<FieldProperties, object[]>)data.Data;
                document.Fields.SetFieldValue(pair.First, pair.Second);
                BPManager.Instance.PropertyViewer.Load("Fields", document.Fields);

                notify = false; // Don't notify BEFORE UN/REDO
            }
            else if (data.PropertyName == "Volume")
            {
                // Swap redo and undo
                var oldValue = document.Volume;
                document.Volume = (VolumeProperties)data.Data;
                // The new entry goes onto the same document's undo manager while the current undo
                // is still being applied.
                var undoManager = BPManager.Instance.CurrentSession.UndoManager[document];
                if (undoManager != null)
                {
                    // Do not close current undo register event since this is also considered an undo action at this point.
                    undoManager.BeginTransaction();
                    try
                    {
                        undoManager.Add(DocumentPropertyChanged, new DocumentPropertyChangedUndoData(document, "Volume", oldValue));
                    }
                    finally
                    {
                        undoManager.EndTransaction();
                    }
                }

                document.MarkModified();
            }
            else if (data.PropertyName == "Tags")
            {
                var pair = (Obnevio.Collections.Tuple<TagProperties, bool, string>)data.Data;
                document.Tags.SetTagValue(pair.First, pair.Second, pair.Third);
                BPManager.Instance.PropertyViewer.Load("Tags", document.Tags);

                notify = false; // Don't notify BEFORE UN/REDO
            }
            else if (data.PropertyName == "SendingDocumentOptions")
            {
                document.SendingDocumentOptions = (SendingDocumentOptions)data.Data;
            }
            else if (data.PropertyName == "UpdatingMetadataOptions")
            {
                document.MetadataUpdateOptions = (MetadataUpdateOptions)data.Data;
            }

            if (notify)
            {
                BPManager.Instance.PropertyViewer.Load(data.PropertyName, data.Data);
            }
        }

        /// <summary>
        /// Saves only a storage item that has unsaved changes and has not been marked deleted. The
        /// cast requires the item to be a QFDocument.
        /// </summary>
        private void EnsureDocumentSaved()
        {
            QFDocument item = (QFDocument)this.Item;
            if (item is IStorageItem)
            {
                IStorageItem storageItem = item as IStorageItem;
                if (storageItem.IsModified && !item.HasState(QFDocumentState.Deleted))
                {
                    storageItem.Save();
                }
            }
        }

        /// <summary>
        /// Undo data for a changed document property.
        /// </summary>
        private class DocumentPropertyChangedUndoData
        {
            private string documentKey;
            private string propertyName;
            private object data;

            /// <param name="document">The document whose property is being changed.</param>
            /// <param name="propertyName">The name of the property that is being changed.</param>
            /// <param name="data">Data to undo this action.</param>
            public DocumentPropertyChangedUndoData(QFDocument document, string propertyName, object data)
            {
                this.documentKey = document.Key;
                this.propertyName = propertyName;
                this.data = data;
            }

            public QFDocument Document
            {
                get
                {
                    // Looked up on every read, so this gives null when no item has the key or the
                    // item found is not a QFDocument.
                    return BPManager.Instance.ItemFinder.FindItem(this.documentKey) as QFDocument;
                }
            }

            public string PropertyName
            {
                get
                {
                    return this.propertyName;
                }
            }

            public object Data
            {
                get
                {
                    return this.data;
                }
            }

            public override string ToString()
            {
                // Produces text such as "Volume (value)", using Data's own ToString; a null Data
                // leaves the parentheses empty.
                return string.Format("{0} ({1})", this.PropertyName, this.Data);
            }
        }
    }
}
