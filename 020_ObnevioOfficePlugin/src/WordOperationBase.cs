/*
 * Connects a running Word application to the plugin's task provider and document monitor. The
 * constructor routes task-provider requests (open, close, compare, before-save, custom-property
 * updates) and monitor notifications (after save, after save-as, schedule) to handlers that act on
 * Word documents. Ribbon actions and enable-state queries follow one pattern: take the active
 * document, look up its DocIdentity in docCollection, ask taskProvider whether the action is
 * allowed, delegate to it, and refresh the UI through OnUpdateWordUI. Derived classes supply
 * saving, comparing, opening in a new window and the Word event bodies through abstract members.
 * DocProperty fields for "Obnevio" custom properties are inserted, refreshed and pruned, with
 * usedTokens shared between the field walk and the pruning loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.UI;
using Word = Microsoft.Office.Interop.Word;

namespace Obnevio.OfficePlugin
{
    internal abstract partial class WordOperationBase : IEventHandlerRegister, IMonitorHost, ILfDocumentSaver, IDisposable
    {
        /// <summary>
        /// Returns the path of the file it saved. TaskProvider_BeforeSaveToLF uses that path as the
        /// file to copy, falls back to doc.FullName when it is null or empty, and copies hasChanges
        /// into e.HasChanges outside document initialization.
        /// </summary>
        protected abstract string SaveDocumentLocally(Word.Document doc, string saveName, string saveAsExtension, out bool hasChanges);

        /// <summary>
        /// Called from TaskProvider_CompareDocument with the base, modified and diff file paths
        /// exactly as the task provider supplies them.
        /// </summary>
        protected abstract void CompareVersionChanges(string prevVersion, string curVersion, string diffPath);

        /// <summary>
        /// Invoked through the lambda subscribed in the constructor, which passes only e.NewPath
        /// from the task provider's request.
        /// </summary>
        protected abstract void OpenDocumentInNewWindow(string path);

        /// <summary>
        /// The order of this list defines the indices that GetDefaultSaveTypeIndex returns and
        /// stores in docId.FilterIndex. The same list is passed to the task provider on check-in,
        /// save and schedule.
        /// </summary>
        protected abstract List<DocumentSaveType> GetSupportedSaveTypes();

        /// <summary>
        /// Used by GetDefaultSaveTypeIndex only when the document's path has no extension.
        /// </summary>
        protected abstract string GetDefaultSaveExtension();

        /// <summary>
        /// Pairs an extension key with a file-format object; GetFileFormatByExtension matches the
        /// keys without regard to case.
        /// </summary>
        protected abstract List<KeyValuePair<string, object>> GetSupportedFileFormats();

        /// <summary>
        /// Body of WordDocumentOpen. If it throws, the wrapper logs the exception and the monitor
        /// checksum is not reset.
        /// </summary>
        protected abstract void WordDocumentOpenCore(Word.Document doc);

        /// <summary>
        /// Reached only when no earlier handler has already set cancel; setting cancel here is
        /// passed back to Word through the ref parameter.
        /// </summary>
        protected abstract void WordDocumentBeforeCloseCore(Word.Document doc, ref bool cancel);

        /// <summary>
        /// Any exception thrown here is logged by WordWindowActivate and does not propagate.
        /// </summary>
        protected abstract void WordWindowActivateCore(Word.Document doc, Word.Window wn);

        /// <summary>
        /// Called after most actions and monitor events, so enable states computed by the Can*
        /// queries are refreshed after each state change.
        /// </summary>
        protected abstract void OnUpdateWordUI();

        /// <summary>
        /// Feeds GetSupportedFilter, which formats this list through DocumentSaveType.Format.
        /// </summary>
        public abstract List<DocumentSaveType> GetSupportedOpenTypes();

        /// <summary>
        /// Appears only in the trace messages of the monitor handlers here; derived classes can
        /// override it to name their Word version.
        /// </summary>
        protected virtual string ApplicationCaption
        {
            get
            {
                return "Word unknown version";
            }
        }

        #region static variables

        /// <summary>
        /// The list of invalid characters for word fields.
        /// </summary>
        private static readonly List<char> InvalidCharList = new List<char>() { '"', '\\', '“', '”' };

        #endregion static variables

        #region Member variables

        /// <summary>
        /// COM reference to Word. Dispose(bool) releases it with Marshal.ReleaseComObject and sets
        /// it to null, so members that dereference it must not run after disposal.
        /// </summary>
        protected Word.Application application;

        /// <summary>
        /// Maps Word documents to DocIdentity objects. Every action and query skips its work when
        /// TryGetWordDocumentId fails for the active document.
        /// </summary>
        protected WordDocumentCollection docCollection = new WordDocumentCollection();
        /// <summary>
        /// Its events are subscribed in the constructor; Dispose(true) disposes it and sets the
        /// field to null.
        /// </summary>
        protected OfficePluginTaskProvider taskProvider = new OfficePluginTaskProvider();

        /// <summary>
        /// Created in the constructor with this instance as its host; EnterSilentMode and
        /// LeaveSilentMode check it for null because Dispose(true) clears it.
        /// </summary>
        protected DocumentMonitorProvider monitorProvider;

        /// <summary>
        /// Names recorded by UpdateDocumentRange during one refresh. The pruning loop keeps an
        /// "Obnevio" property only if its exact name (case-sensitive List.Contains) is in this
        /// list.
        /// </summary>
        private List<string> usedTokens = new List<string>();

        #endregion Member variables

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WordOperationBase"/> class.
        /// </summary>
        /// <param name="application">The Word application object.</param>
        /// <exception cref="System.ArgumentNullException">Application cannot be null.</exception>
        protected WordOperationBase(Word.Application application)
        {
            // Checked before anything else, so no visual-style setup or event wiring happens for a
            // null application.
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // Enables visual styles so that Windows Forms dialogs shown later, such as
            // DontAskmeAgainDialog, are drawn with the system theme.
            System.Windows.Forms.Application.EnableVisualStyles();
            this.application = application;

            try
            {
                // When the parent process is the one named
                // "Obnevio.OfficePlugin.WebAccess.Monitor", the active document is marked saved
                // and every open document is closed. The outer catch swallows any failure,
                // including a failed parent lookup, so construction and event wiring still go
                // ahead.
                Process process = SystemMethod.ParentProcessUtilities.GetParentProcess();
                if (process.ProcessName == "Obnevio.OfficePlugin.WebAccess.Monitor")
                {
                    try
                    {
                        // ActiveDocument throws when no document is open; the inner catch lets
                        // Documents.Close still run in that case.
                        Word.Document adDoc = this.application.ActiveDocument;
                        adDoc.Saved = true;
                        adDoc.Activate();
                    }
                    catch { }
                    Word.Documents adDocs = this.application.Documents;
                    // The interop Close signature takes ref object parameters, so three
                    // Type.Missing boxes leave SaveChanges, OriginalFormat and RouteDocument at
                    // Word's defaults.
                    object unused = Type.Missing;
                    object o = Type.Missing;
                    object o1 = Type.Missing;
                    adDocs.Close(ref unused, ref o, ref o1);
                }
            }
            catch { }

            // Subscribes the task-provider handlers. The open-in-new-window request is forwarded
            // through a lambda to the abstract OpenDocumentInNewWindow.
            this.taskProvider.OpenDocument += new EventHandler<DocIdentityEventArgs>(this.TaskProvider_OpenDocument);
            this.taskProvider.CloseDocument += new EventHandler<DocIdentityEventArgs>(this.TaskProvider_CloseDocument);
            this.taskProvider.BeforeSaveToLF += new EventHandler<BeforeSaveToLFEventArgs>(this.TaskProvider_BeforeSaveToLF);
            this.taskProvider.CompareDocument += new EventHandler<CompareDocumentsEventArgs>(this.TaskProvider_CompareDocument);
            this.taskProvider.UpdateCustomProperty += new EventHandler<CustomPropertyEventArgs>(this.TaskProvider_UpdateCustomProperty);
            this.taskProvider.OpenDocumentInNewWindow += (object sender, DocIdentityEventArgs e) =>
            {
                OpenDocumentInNewWindow(e.NewPath);
            };
            // The monitor provider receives this instance as its host, and its three notifications
            // are routed to the private handlers below.
            this.monitorProvider = new DocumentMonitorProvider(this);
            this.monitorProvider.AfterSave += new MonitorHandler(this.MonitorProvider_AfterSave);
            this.monitorProvider.AfterSaveAs += new MonitorHandler(this.MonitorProvider_AfterSaveAs);
            this.monitorProvider.Schedule += new MonitorHandler(this.MonitorProvider_Schedule);
        }

        #endregion constructors

        #region finializeRegion

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the <see cref="WordOperationBase"/>
        /// is reclaimed by garbage collection.
        /// </summary>
        ~WordOperationBase()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            this.Dispose(false);
        }

        #endregion finializeRegion

        #region helper functions

        /// <summary>
        /// Works in two modes. Insert mode asks the handler for one definition, stores the property
        /// and places a DocProperty field at the selection. Refresh mode runs only if some
        /// "Obnevio" property would change: it optionally warns the user, re-reads every
        /// DocProperty field in headers, footers and body, and deletes "Obnevio" properties that no
        /// field used. The method returns early when the event has no handler or the document is
        /// not tracked.
        /// </summary>
        private void TaskProvider_UpdateCustomProperty(object sender, CustomPropertyEventArgs e)
        {
            if (e.Handler == null)
            {
                return;
            }

            var doc = this.docCollection.GetWordDocument(e.DocId);
            if (doc == null)
            {
                return;
            }

            if (e.InsertMode)
            {
                // In insert mode the handler is called with a null name; a null result means
                // nothing is inserted.
                CustomPropertyDefinition definition = e.Handler(null);
                if (definition != null)
                {
                    // The property is written before the field is added, so that field.Update can
                    // read the new value for the field result.
                    UpdateCustomDocumentProperty(doc, definition.InvariableName, definition.Value);

                    // The field is added at the selection of application.ActiveWindow, and its
                    // code becomes DOCPROPERTY plus the escaped name in quotes; for example, the
                    // name a"b yields DOCPROPERTY "a\"b".
                    object fieldType = Word.WdFieldType.wdFieldDocProperty;
                    object preserveFormatting = true;
                    object missingObj = System.Reflection.Missing.Value;
                    // get reference to Wrd fields collection
                    Word.Fields docFields = doc.Fields;
                    // get a range that points to the current selection
                    Word.Range range = this.application.ActiveWindow.Selection.Range;

                    // Add a DocProperty field at the position of the range
                    Word.Field field = docFields.Add(range, ref fieldType, ref missingObj, ref preserveFormatting);

                    // a wrd field has two sections – Code and Result.  Result
                    // section contains the result of the field and is not usually
                    // exposed to the user.  Code section contains the field’s description.
                    // the label “DocProperty” is specific to the kind of field this is.
                    // The rest of the code can be generalized as "<Field’s type> 
                    // \<flags – in quotes> "<Field’s value>"
                    field.Code.Text = "DOCPROPERTY \"" + EscapeInvalidChar(definition.InvariableName) + "\"";

                    // update updates the Result section using the Code section.  see how
                    // Result section of the field changes to reflect its Code section.
                    field.Update();
                }
            }
            else
            {
                // Refresh mode. If CustomDocumentProperties cannot be cast to DocumentProperties,
                // nothing is refreshed or deleted.
                Microsoft.Office.Core.DocumentProperties customProperties = doc.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
                if (customProperties == null)
                {
                    return;
                }
                bool exists = false;
                // A pre-check finds whether refreshing would change any "Obnevio" property. If
                // nothing would change, the method returns before prompting, walking fields or
                // deleting properties. The loop stops at the first difference.
                foreach (Microsoft.Office.Core.DocumentProperty docProp in customProperties)
                {
                    if (exists)
                    {
                        break;
                    }
                    // Only names that start with "Obnevio" are compared. A property counts as
                    // changed when the handler returns null while the stored value is non-empty,
                    // or when the handler's value differs from the stored value's string form.
                    if (docProp.Name.StartsWith("Obnevio"))
                    {
                        CustomPropertyDefinition handledDef = e.Handler(docProp.Name);
                        if (handledDef == null)
                        {
                            if (docProp.Value != null && docProp.Value.ToString() != string.Empty)
                            {
                                exists = true;
                            }
                        }
                        else
                        {
                            if (docProp.Value == null && handledDef.Value != null)
                            {
                                exists = true;
                            }
                            else if (docProp.Value.ToString() != handledDef.Value)
                            {
                                exists = true;
                            }
                        }
                    }
                }
                if (!exists)
                {
                    return;
                }
                // The warning is shown only when the event asks for it and the PromptUpdateTokens
                // option is not "1". The refresh continues however the dialog is dismissed;
                // ticking "don't ask me again" stores "1" so later refreshes skip the dialog.
                if (e.PromptWarningIfNeed)
                {
                    var value = RegistryUtil.GetOfficePluginProfileOptionsValue("PromptUpdateTokens");
                    if (value != "1")
                    {
                        using (DontAskmeAgainDialog promptAutoRefreshTokenDialog = new DontAskmeAgainDialog(Resource.Properties.Resources.WARNING_CAPTAIN, Resource.Properties.Resources.Warning_AutoRefresh_Token, MessageBoxIcon.Warning))
                        {
                            promptAutoRefreshTokenDialog.ShowDialog();
                            if (promptAutoRefreshTokenDialog.DontAskMeAgain)
                            {
                                RegistryUtil.SetOfficePluginProfileOptionsValue("PromptUpdateTokens", "1");
                            }
                        }
                    }
                }
                // Cleared at the start of each refresh, so names recorded by an earlier refresh
                // cannot keep a property from being deleted.
                usedTokens = new List<string>();
                // Each section's even-page, first-page and primary headers and footers are scanned
                // along with the body range, so a field in any of them marks its property as used.
                foreach (Word.Section section in doc.Sections)
                {
                    UpdateDocumentRange(doc, section.Headers[Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e);
                    UpdateDocumentRange(doc, section.Headers[Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e);
                    UpdateDocumentRange(doc, section.Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e);

                    UpdateDocumentRange(doc, section.Footers[Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e);
                    UpdateDocumentRange(doc, section.Footers[Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e);
                    UpdateDocumentRange(doc, section.Footers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e);

                    UpdateDocumentRange(doc, section.Range, e);
                }

                // Walks backwards over the 1-based COM collection, because Delete shifts the later
                // indices. A "Obnevio" property is removed only if no field found in any header,
                // footer or body range recorded its name in usedTokens.
                for (int i = customProperties.Count; i >= 1; i--)
                {
                    // COM collections are 1-based, so indexing runs from Count down to 1.
                    Microsoft.Office.Core.DocumentProperty current = customProperties[i];
                    if (current.Name.StartsWith("Obnevio") && !usedTokens.Contains(current.Name))
                    {
                        current.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Puts a backslash before each character in InvalidCharList (straight double quote,
        /// backslash and the two curly quotes). For example, C:\x "y" becomes C:\\x \"y\". A null
        /// input throws when input.Length is read.
        /// </summary>
        private string EscapeInvalidChar(string input)
        {
            // Escape characters with a backslash where needed
            System.Text.StringBuilder sb = new System.Text.StringBuilder(input.Length);
            foreach (char c in input)
            {
                if (InvalidCharList.Contains(c))
                {
                    sb.Append(string.Format("\\{0}", c));
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Refreshes every DocProperty field in one range. The quoted name is passed to the
        /// handler; a returned definition is recorded in usedTokens, written to the document
        /// properties, and the field is updated. When no definition comes back but the code has the
        /// exact form DOCPROPERTY "Obnevio Field: ...", that property is kept with an empty value.
        /// All other DocProperty fields are left as they are.
        /// </summary>
        private void UpdateDocumentRange(Word._Document doc, Word.Range range, CustomPropertyEventArgs e)
        {
            foreach (Word.Field field in range.Fields)
            {
                // 85 = Microsoft.Office.Interop.Word.WdFieldType.wdFieldDocProperty
                if (field.Type == Word.WdFieldType.wdFieldDocProperty && !string.IsNullOrEmpty(field.Code.Text))
                {
                    bool isUpdated = false;
                    // Takes the name between DOCPROPERTY " and the next quote. Example:
                    // DOCPROPERTY "Obnevio Field: Title" yields Obnevio Field: Title. The marker
                    // string is 13 characters long, so i = index + 13.
                    int index = field.Code.Text.IndexOf("DOCPROPERTY \"");
                    if (index != -1)
                    {
                        int i = index + "DOCPROPERTY \"".Length;
                        // j is the first quote after the opening quote, so the name is the text
                        // between the two quotes; with no closing quote the handler is not called.
                        int j = field.Code.Text.IndexOf('\"', i);
                        if (j != -1)
                        {
                            CustomPropertyDefinition definition = e.Handler(field.Code.Text.Substring(i, j - i));
                            if (definition != null)
                            {
                                // The definition's InvariableName is recorded, not the name parsed
                                // from the code, because the pruning loop matches usedTokens
                                // against property names.
                                usedTokens.Add(definition.InvariableName);
                                UpdateCustomDocumentProperty(doc, definition.InvariableName, definition.Value);
                                isUpdated = true;
                            }
                        }
                    }

                    if (isUpdated)
                    {
                        field.Update();
                    }
                    else if (field.Code.Text.StartsWith("DOCPROPERTY \"Obnevio Field: ") && field.Code.Text.EndsWith("\""))
                    {
                        int i = "DOCPROPERTY \"".Length;
                        string tokenName = field.Code.Text.Substring(i, field.Code.Text.Length - i - 1);
                        usedTokens.Add(tokenName);
                        UpdateCustomDocumentProperty(doc, tokenName, "");
                        field.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Sets a string custom property. It looks up the name without regard to case and returns
        /// without writing when the stored value already matches. Otherwise it assigns the new
        /// value to the existing property, or adds a new string property when none matches. It
        /// throws with the CustomProperty_CouldNotAdd resource message when the properties
        /// collection cannot be cast.
        /// </summary>
        private void UpdateCustomDocumentProperty(Word._Document doc, string name, string value)
        {
            Microsoft.Office.Core.DocumentProperties customProperties = doc.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
            if (customProperties != null)
            {
                bool exists = false;
                foreach (Microsoft.Office.Core.DocumentProperty docProp in customProperties)
                {
                    if (string.Compare(docProp.Name, name, true) == 0)
                    {
                        // Both values null counts as unchanged, so no write happens.
                        if (docProp.Value == null && value == null)
                        {
                            return;
                        }

                        if (docProp.Value.ToString() == value)
                        {
                            return;
                        }

                        // Only the first matching property is updated, because the loop breaks
                        // here.
                        docProp.Value = value;
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    // Adds an unlinked (LinkToContent false) property of string type holding
                    // value.
                    customProperties.Add(name, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, value, Type.Missing);
                }
            }
            else
            {
                throw new Exception(string.Format(Obnevio.OfficePlugin.Resource.Properties.Resources.CustomProperty_CouldNotAdd, name));
            }
        }

        #endregion helper functions

        #region MonitorProvider handler

        /// <summary>
        /// The task provider is told about the save-as before the UI is refreshed, so the refreshed
        /// enable states reflect the new path.
        /// </summary>
        private void MonitorProvider_AfterSaveAs(DocIdentity docId, string fullPath)
        {
            this.taskProvider.AfterSaveAs(docId, fullPath);
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSaveAs", this.ApplicationCaption);
            this.OnUpdateWordUI();
        }

        /// <summary>
        /// Routed through the overridable OnMonitorProviderSchedule so derived classes can change
        /// how scheduled saves are handled.
        /// </summary>
        private void MonitorProvider_Schedule(DocIdentity docId, string fullPath)
        {
            this.OnMonitorProviderSchedule(docId, fullPath);
        }

        /// <summary>
        /// Passes the current supported save types with each notification, so save types computed
        /// by the derived class at that moment are used.
        /// </summary>
        private void MonitorProvider_AfterSave(DocIdentity docId, string fullPath)
        {
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSave", this.ApplicationCaption);
            this.taskProvider.AfterSave(docId, fullPath, this.GetSupportedSaveTypes(), true);
            this.OnUpdateWordUI();
        }

        #endregion MonitorProvider handler

        #region TaskProvider event handler

        /// <summary>
        /// The file paths are passed through unchanged; the work is done by the derived class.
        /// </summary>
        private void TaskProvider_CompareDocument(object sender, CompareDocumentsEventArgs e)
        {
            this.CompareVersionChanges(e.BaseFile, e.ModifiedFile, e.DiffFile);
        }

        /// <summary>
        /// Closes the tracked document with SaveChanges false, so any unsaved edits are dropped.
        /// </summary>
        private void TaskProvider_CloseDocument(object sender, DocIdentityEventArgs e)
        {
            Word._Document doc = this.docCollection.GetWordDocument(e.DocId);
            object save = false;
            doc.Close(ref save, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// The path is converted with LongPath.ToShortPathName before Word opens it, and the opened
        /// document is added to Word's recent-files list.
        /// </summary>
        private void TaskProvider_OpenDocument(object sender, DocIdentityEventArgs e)
        {
            object dObj = LongPath.ToShortPathName(e.NewPath);
            var docs = application.Documents;
            object doc = docs.Open(
                ref dObj, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            object docToAdd = doc;
            var recentDocs = application.RecentFiles;
            recentDocs.Add(ref docToAdd, Type.Missing);
        }

        /// <summary>
        /// Prepares a tracked document before it is saved to LF. It reports whether the document
        /// has unsaved changes, can extract its text, and then either discards changes or saves it
        /// locally. It copies the resulting file to DocDestination and reports the file's extension
        /// back. The finally block resets the monitor checksum even when an exception propagates,
        /// so the monitor's baseline matches the state this handler left.
        /// </summary>
        private void TaskProvider_BeforeSaveToLF(object sender, BeforeSaveToLFEventArgs e)
        {
            try
            {
                Word.Document doc = this.docCollection.GetWordDocument(e.DocId);
                if (doc != null)
                {
                    // Captured before any discard or save changes the Saved flag.
                    e.HasChanges = !doc.Saved;
                    string docPath = string.Empty;
                    // Text is extracted before any discard or save, so it reflects the document's
                    // current content.
                    if (e.ExtractText && !string.IsNullOrEmpty(e.TextDestination))
                    {
                        this.ExtractText(doc, e.TextDestination);
                    }
                    if (e.DiscardChange)
                    {
                        // Only sets Saved to true; the document's content is not reverted.
                        this.DiscardWordDocumentChanges(doc);
                    }
                    else if (e.ExtraSave)
                    {
                        bool hasChanges;
                        // During document initialization a local save happens only when the
                        // document has no unsaved changes. Its returned path and hasChanges are
                        // ignored, so docPath stays empty and e.HasChanges keeps the !Saved value.
                        if (e.DocumentInitialization)
                        {
                            if (doc.Saved)
                            {
                                this.SaveDocumentLocally(doc, e.SaveName, e.SaveAsExtension, out hasChanges);
                            }
                        }
                        else
                        {
                            // Outside initialization, the saved file's path becomes the file to
                            // copy and hasChanges replaces the earlier value.
                            docPath = this.SaveDocumentLocally(doc, e.SaveName, e.SaveAsExtension, out hasChanges);
                            e.HasChanges = hasChanges;
                        }
                    }
                    // Used when no local save returned a path, for example after a discard or when
                    // ExtraSave is false.
                    if (string.IsNullOrEmpty(docPath))
                    {
                        docPath = doc.FullName;
                    }
                    if (!string.IsNullOrEmpty(e.DocDestination))
                    {
                        // Copies the file used above to e.DocDestination; the third argument is
                        // false.
                        IOUtil.CopyFile(docPath, e.DocDestination, false);
                    }
                    // Reports the extension of the file actually used, which may differ from the
                    // requested SaveAsExtension when the local save picked another format.
                    e.SaveAsExtension = LongPath.GetExtension(docPath);
                }
            }
            finally
            {
                this.monitorProvider.ResetMonitorChecksum(this.GetMonitorInfo());
            }
        }

        #endregion TaskProvider event handler

        #region Application event handler

        /// <summary>
        /// Wraps the derived open logic so exceptions are logged instead of escaping into Word's
        /// event call. The checksum reset comes after the core, so the monitor's baseline includes
        /// any changes the core made.
        /// </summary>
        private void WordDocumentOpen(Word.Document doc)
        {
            try
            {
                this.WordDocumentOpenCore(doc);
                this.monitorProvider.ResetMonitorChecksum(this.GetMonitorInfo());
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// For plain saves (SaveAsUI false) of tracked documents whose InnerSaveContext is not set,
        /// marks the identity as changed since the last successful save and as pending a save.
        /// Cancel is never set, so Word's save goes ahead.
        /// </summary>
        private void WordDocumentBeforeSave(Word.Document doc, ref bool SaveAsUI, ref bool Cancel)
        {
            EventLogger.TraceDebug("Document saved occurs");
            try
            {
                if (!SaveAsUI)
                {
                    DocIdentity docId;
                    if (this.docCollection.TryGetWordDocumentId(doc, out docId) && !docId.InnerSaveContext)
                    {
                        docId.HasChangesFromLastSuccessSave = true;
                        docId.PendingSave = true;
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        private void WordDocumentBeforeClose(Word.Document doc, ref bool cancel)
        {
            try
            {
                // A cancel already set by another handler is respected, and the derived close
                // logic is skipped.
                if (cancel)
                {
                    return;
                }
                this.WordDocumentBeforeCloseCore(doc, ref cancel);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Exceptions from the derived activation logic are logged and not passed on to Word.
        /// </summary>
        private void WordWindowActivate(Word.Document doc, Word.Window wn)
        {
            try
            {
                this.WordWindowActivateCore(doc, wn);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        #endregion Application event handler

        #region Actions Subroutines

        /// <summary>
        /// Only when taskProvider.Schedule returns true: if the identity is not pending close the
        /// UI is refreshed; otherwise the current active document is closed, which also closes Word
        /// when no documents remain.
        /// </summary>
        protected virtual void OnMonitorProviderSchedule(DocIdentity docId, string fullPath)
        {
            if (this.taskProvider.Schedule(docId, fullPath, this.GetSupportedSaveTypes()))
            {
                if (!docId.PendingClose)
                {
                    this.OnUpdateWordUI();
                }
                else
                {
                    this.CloseDocument(this.GetActiveDocument());
                }
            }
        }

        #region custom action

        /// <summary>
        /// Gets the index of the default save type.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <returns>The default type index.</returns>
        private int GetDefaultSaveTypeIndex(string fullPath)
        {
            // Returns the position of the first save type whose Extension equals the path's
            // extension, ignoring case, and 0 when none matches. For example, with types for docx,
            // doc and pdf and a path ending in the same form of "doc", the result is 1. A path
            // with no extension uses GetDefaultSaveExtension.
            string extension = LongPath.GetExtension(fullPath);
            List<DocumentSaveType> currentSaveTypes = this.GetSupportedSaveTypes();
            if (string.IsNullOrEmpty(extension))
            {
                extension = this.GetDefaultSaveExtension();
            }
            int index = 0;
            foreach (DocumentSaveType st in currentSaveTypes)
            {
                if (string.Compare(st.Extension, extension, true) == 0)
                {
                    return index;
                }
                index++;
            }
            return 0;
        }

        #endregion custom action

        /// <summary>
        /// Check-in runs only for a tracked document the provider allows. Afterwards the UI is
        /// refreshed unless docId is null or marked PendingClose; in those cases the document is
        /// closed instead. Errors are logged and reported through OnObnevioErrorOccur, possibly
        /// with a null docId.
        /// </summary>
        protected virtual void HandleCheckInToLF()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeCheckedIn(docId))
                {
                    // FilterIndex is set before check-in, so the provider gets the index of the
                    // save type that matches the current file.
                    int defaultTypeIndex = GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.taskProvider.CheckInOfficeDoc(docId, doc.FullName, this.GetSupportedSaveTypes());
                }
                if (docId != null && !docId.PendingClose)
                {
                    this.OnUpdateWordUI();
                }
                else
                {
                    // Also reached when the active document is untracked (docId null);
                    // CloseDocument ignores a null doc but still closes Word when no documents
                    // remain.
                    CloseDocument(doc);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The UI is refreshed even when check-out is not allowed or the document is untracked.
        /// </summary>
        protected virtual void HandleCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeCheckedOut(docId))
                {
                    this.taskProvider.CheckOutOfficeDoc(docId, doc.FullName);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Passes the handle from GetActiveWindow to ShowLFMetadata together with the identity and
        /// the document path.
        /// </summary>
        protected virtual void HandleLFMetadata()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanMetadataBeModified(docId))
                {
                    var handle = this.GetActiveWindowHandle();
                    this.taskProvider.ShowLFMetadata(handle, docId, doc.FullName);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Unlike the other actions, this does not call OnUpdateWordUI afterwards.
        /// </summary>
        protected virtual void HandleLFVersionComments()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanVersionCommentBeEdited(docId))
                {
                    this.taskProvider.ShowVersionComment(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Sets FilterIndex from the current extension before saving as a new document, like
        /// check-in does.
        /// </summary>
        protected virtual void HandleSaveAsNewLFDoc()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewDocument(docId))
                {
                    int defaultTypeIndex = GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.taskProvider.SaveAsNewLFDoc(docId, doc.FullName, this.GetSupportedSaveTypes());
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Guarded by CanBeSavedAsNewInLinkGroup, and sets FilterIndex before the save in the same
        /// way.
        /// </summary>
        protected virtual void HandleSaveAsNewInEvsaTroGroup()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewInLinkGroup(docId))
                {
                    int defaultTypeIndex = GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.taskProvider.SaveAsNewInEvsaTroGroup(docId, doc.FullName, this.GetSupportedSaveTypes());
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Overwrite receives only the identity, with no path or save types.
        /// </summary>
        protected virtual void HandleOverwrite()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsOverwrite(docId))
                {
                    this.taskProvider.Overwrite(docId);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Like overwrite, the new-version save receives only the identity.
        /// </summary>
        protected virtual void HandleSaveAsNewLFVersion()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewVersion(docId))
                {
                    this.taskProvider.SaveAsNewLFVersion(docId);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// No Can* check is made: any tracked document is passed on, with false as the last
        /// argument.
        /// </summary>
        protected virtual void HandleSaveToLF()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    int defaultTypeIndex = GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.taskProvider.SaveAsNewToLF(docId, doc.FullName, this.GetSupportedSaveTypes(), false);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Undo of check-out passes the document's current full path along with the identity.
        /// </summary>
        protected virtual void HandleUndoCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanCheckOutBeUndone(docId))
                {
                    this.taskProvider.UndoCheckOutOfficeDoc(docId, doc.FullName);
                }
                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// info stays empty when the document is untracked or the lookup throws. ShowAbout is
        /// called outside the try, so the About box is still requested in those cases.
        /// </summary>
        protected virtual void HandleAboutInformation()
        {
            string info = string.Empty;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    info = this.taskProvider.GetAdditionalInformation(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            ((PluginTaskProviderBase)this.taskProvider).ShowAbout(info);
        }

        /// <summary>
        /// Exceptions are only logged here; OnObnevioErrorOccur is not called.
        /// </summary>
        protected virtual void HandleCustomProperty(string customPropertyId)
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    this.taskProvider.InsertCustomProperty(docId, customPropertyId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Passes false as the second argument to RefreshCustomProperty.
        /// </summary>
        protected virtual void HandleRefreshCustomProperty()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    this.taskProvider.RefreshCustomProperty(docId, false);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Does nothing by default; derived classes may override.
        /// </summary>
        protected virtual void HandleDebugInformation()
        {

        }

        #endregion Actions Subroutines

        #region Queries

        /// <summary>
        /// Each query below returns false when there is no active document, the document is
        /// untracked, or an exception is thrown and logged; otherwise it returns the task
        /// provider's answer for that action.
        /// </summary>
        protected virtual bool CanCurrentDocBeCheckedIn()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeCheckedIn(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocBeCheckedOut()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeCheckedOut(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocBeSavedAsNewDocument()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeSavedAsNewDocument(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocBeSavedAsNewInLinkGroup()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeSavedAsNewInLinkGroup(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocBeOverritten()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeSavedAsOverwrite(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocBeSavedAsNewVersion()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanBeSavedAsNewVersion(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocCheckOutBeUndone()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanCheckOutBeUndone(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocMetadataBeModified()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanMetadataBeModified(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanCurrentDocVersionCommentBeEdited()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.CanVersionCommentBeEdited(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// CanUpdateCustomProperty and CanInsertCustomProperty return the same IsObnevioDoc answer
        /// as this query.
        /// </summary>
        protected virtual bool IsCurrentDocFromObnevio()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Enabled exactly when the active document is an Obnevio document.
        /// </summary>
        protected virtual bool CanUpdateCustomProperty()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        protected virtual bool CanInsertCustomProperty()
        {
            try
            {
                Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    return this.taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        #endregion Queries

        #region Dispose

        /// <summary>
        /// Managed providers are disposed and set to null only when disposing is true. The COM
        /// application reference is released on both paths, including finalization. Setting each
        /// field to null makes a second call skip work already done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Dispose the Doc collection.
                if (this.docCollection != null)
                {
                    this.docCollection.Dispose();
                    this.docCollection = null;
                }

                if (this.taskProvider != null)
                {
                    this.taskProvider.Dispose();
                    this.taskProvider = null;
                }

                if (this.monitorProvider != null)
                {
                    this.monitorProvider.Dispose();
                    this.monitorProvider = null;
                }
            }

            // Release unmanaged resources.
            if (this.application != null)
            {
                // Releases this wrapper's reference to the Word COM object; the field is cleared
                // so the release is not repeated.
                Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
        }

        #endregion Dispose

        #region Utility functions

        /// <summary>
        /// Finds a top-level window by class "OpusApp" and the title caption + " - Microsoft Word";
        /// for example, the caption Report.docx gives the title Report.docx - Microsoft Word. It
        /// returns IntPtr.Zero when the call throws.
        /// </summary>
        protected IntPtr GetWindowHandleFromCaptain(string captain)
        {
            try
            {
                return SystemMethod.FindWindow("OpusApp", captain + " - Microsoft Word");
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return IntPtr.Zero;
        }

        protected IntPtr GetActiveWindowHandle()
        {
            return SystemMethod.GetActiveWindow();
        }

        /// <summary>
        /// Any exception from ActiveDocument, such as when no document is open, yields null;
        /// callers pass that null on to TryGetWordDocumentId.
        /// </summary>
        protected virtual Word.Document GetActiveDocument()
        {
            try
            {
                return this.application.ActiveDocument;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Closes doc with Word's default save behaviour. If no documents remain afterwards, it
        /// sends Alt+F4 (SendKeys "%" is Alt) and waits for the keystroke to be processed, which
        /// closes the window that has focus.
        /// </summary>
        protected void CloseDocument(Word.Document doc)
        {
            if (doc != null)
            {
                object saveFlag = Type.Missing;
                object index = Type.Missing;
                object direction = Type.Missing;
                doc.Close(ref saveFlag, ref index, ref direction);
            }
            if (this.application.Documents.Count == 0)
            {
                SendKeys.SendWait("%{F4}");
            }
        }

        /// <summary>
        /// List.Find returns a default KeyValuePair when no key matches, so the result is null for
        /// an unknown extension.
        /// </summary>
        protected object GetFileFormatByExtension(string extension)
        {
            List<KeyValuePair<string, object>> types = GetSupportedFileFormats();
            return types.Find((KeyValuePair<string, object> format) => { return string.Compare(format.Key, extension, true) == 0; }).Value;
        }

        /// <summary>
        /// Only clears the dirty flag; the document's content is kept.
        /// </summary>
        protected void DiscardWordDocumentChanges(Word.Document docObject)
        {
            docObject.Saved = true;
        }

        protected bool IsWordDocumentChanged(Word.Document docObject)
        {
            return !docObject.Saved;
        }

        /// <summary>
        /// Writes the text of each page to textPath as UTF-16 (Encoding.Unicode), separating pages
        /// with a form feed. Errors are only traced, and a partly written file may remain. The
        /// document's Saved flag is set back to true afterwards if it was true before, so
        /// extraction does not leave the document marked as changed.
        /// </summary>
        protected void ExtractText(Word.Document doc, string textPath)
        {
            bool docChanged = !doc.Saved;
            try
            {
                object unused = Type.Missing;
                object goToPage = Word.WdGoToItem.wdGoToPage;
                object goToAbsolute = Word.WdGoToDirection.wdGoToAbsolute;
                object goToBookmark = Word.WdGoToItem.wdGoToBookmark;
                object wdCountField = "\\page";
                using (StreamWriter writer = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    // The page count decides how many page ranges are read and how many separators
                    // are written.
                    int pageCount = doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages);
                    Word.Range startRange = doc.GoTo(ref goToPage, ref goToAbsolute, ref unused);
                    Word.Range endRange;
                    // The predefined "\page" bookmark expands the range to the whole page that
                    // contains the position GoTo reached.
                    startRange = startRange.GoTo(ref goToBookmark, ref unused, ref unused, ref wdCountField);
                    for (int page = 1; page <= pageCount; page++)
                    {
                        Word.Range nextStartRange = null;
                        // For every page except the last, the next page's range is found first. If
                        // it equals the current range, GoTo could not move forward; a form feed is
                        // written without text and the loop continues.
                        if (page < pageCount)
                        {
                            object nextPage = page + 1;
                            endRange = doc.GoTo(ref goToPage, ref goToAbsolute, ref nextPage, ref unused);
                            nextStartRange = endRange.GoTo(ref goToBookmark, ref unused, ref unused, ref wdCountField);
                            if (startRange.Start == nextStartRange.Start && startRange.End == nextStartRange.End)
                            {
                                writer.Write('\f');
                                startRange = nextStartRange;
                                continue;
                            }
                        }

                        // On a normal run with pageCount 3, pages 1 and 2 are each followed by a
                        // form feed and page 3 is not, giving two separators.
                        string text = startRange.Text;
                        writer.Write(text);
                        if (page != pageCount)
                        {
                            writer.Write('\f');
                        }
                        // On the last page nextStartRange is still null, but the loop ends before
                        // that null is used.
                        startRange = nextStartRange;
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            // Only restored when the document had no unsaved changes before extraction; a document
            // that was already dirty stays dirty.
            if (!docChanged)
            {
                doc.Saved = true;
            }
        }

        /// <summary>
        /// Opens docPath read-only, hidden, not added to recent files, with no conversion or
        /// encoding prompts, then extracts its text with the same page walk as the overload above.
        /// The finally block closes the document without saving, releases its COM reference and
        /// restores DisplayAlerts.
        /// </summary>
        protected void ExtractText(string docPath, string textPath)
        {
            Word.Document doc = null;
            object dObj = docPath;
            object missingObj = Type.Missing;
            object trueObj = true;
            object falseObj = false;
            // Saved before Open and restored in finally; alerts are turned off only after Open
            // returns, for the rest of the extraction.
            Word.WdAlertLevel alertLevel = this.application.DisplayAlerts;
            try
            {
                doc = application.Documents.Open(ref dObj, ref falseObj, ref trueObj, ref falseObj,
                                                 ref missingObj, ref missingObj, ref missingObj, ref missingObj,
                                                 ref missingObj, ref missingObj, ref missingObj, ref falseObj,
                                                 ref missingObj, ref missingObj, ref trueObj, ref missingObj);
                application.DisplayAlerts = Word.WdAlertLevel.wdAlertsNone;
                object goToPage = Word.WdGoToItem.wdGoToPage;
                object goToAbsolute = Word.WdGoToDirection.wdGoToAbsolute;
                object goToBookmark = Word.WdGoToItem.wdGoToBookmark;
                object wdCountField = "\\page";
                using (StreamWriter writer = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    int pageCount = doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages);
                    Word.Range startRange = doc.GoTo(ref goToPage, ref goToAbsolute, ref missingObj, ref missingObj);
                    Word.Range endRange;
                    startRange = startRange.GoTo(ref goToBookmark, ref missingObj, ref missingObj, ref wdCountField);
                    for (int page = 1; page <= pageCount; page++)
                    {
                        Word.Range nextStartRange = null;
                        if (page < pageCount)
                        {
                            object nextPage = page + 1;
                            endRange = doc.GoTo(ref goToPage, ref goToAbsolute, ref nextPage, ref missingObj);
                            nextStartRange = endRange.GoTo(ref goToBookmark, ref missingObj, ref missingObj, ref wdCountField);
                            if (startRange.Start == nextStartRange.Start && startRange.End == nextStartRange.End)
                            {
                                writer.Write('\f');
                                startRange = nextStartRange;
                                continue;
                            }
                        }

                        string text = startRange.Text;
                        writer.Write(text);
                        if (page != pageCount)
                        {
                            writer.Write('\f');
                        }
                        startRange = nextStartRange;
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            finally
            {
                // doc stays null when Open fails, so only a document that was actually opened is
                // closed and released.
                if (doc != null)
                {
                    doc.Close(ref falseObj, ref missingObj, ref missingObj);
                    Marshal.ReleaseComObject(doc);
                }
                application.DisplayAlerts = alertLevel;
            }
        }

        #endregion Utility functions

        /// <summary>
        /// Describes the active tracked document for the monitor, using doc.FullName as its path.
        /// It returns null when there is no active document, the document is untracked, or the
        /// lookup throws.
        /// </summary>
        public MonitorInfo GetMonitorInfo()
        {
            string filePath = null;
            DocIdentity docId = null;
            try
            {
                Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    filePath = doc.FullName;
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            if (docId == null)
            {
                return null;
            }
            return new MonitorInfo()
            {
                DocumentId = docId,
                FullPath = filePath,
            };
        }

        /// <summary>
        /// Closes all open documents (failures are only traced), unregisters Word event handlers,
        /// disposes the shared TempFileManager instance, and then runs Dispose(true).
        /// GC.SuppressFinalize comes last, so the finalizer's Dispose(false) does not run again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.application.Documents.Close();
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            this.UnregisterEventHandlers();
            TempFileManager.Instance.Dispose();
            this.Dispose(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns null without opening anything when path is empty or the file does not exist.
        /// Otherwise it opens the short-path form, adds the document to the recent files, and
        /// returns the original path. When activate is true it finds the document's Word window by
        /// caption and brings it to the foreground; nothing more happens if the window is not
        /// found.
        /// </summary>
        public string OpenDocument(string path, bool activate)
        {
            if (string.IsNullOrEmpty(path) || !LongFile.Exists(path))
            {
                return null;
            }
            object docPath = LongPath.ToShortPathName(path);
            var docs = application.Documents;
            Word.Document docObj = docs.Open(ref docPath, Missing.Value, Missing.Value, Missing.Value,
                                             Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                             Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                             Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            var recentDocs = application.RecentFiles;
            recentDocs.Add(docObj, Missing.Value);
            if (activate)
            {
                IntPtr handle = this.GetWindowHandleFromCaptain(docObj.ActiveWindow.Caption);
                if (handle != IntPtr.Zero)
                {
                    SystemMethod.BringWindowToTop(handle);
                    SystemMethod.SetForegroundWindow(handle);
                    // Shows the window with command 3 asynchronously after moving it to the top
                    // and into the foreground.
                    SystemMethod.ShowWindowAsync(handle, 3);
                }
            }
            return path;
        }

        /// <summary>
        /// Builds the open-dialog filter string from the derived class's open types.
        /// </summary>
        public string GetSupportedFilter()
        {
            return DocumentSaveType.Format(this.GetSupportedOpenTypes());
        }

        /// <summary>
        /// Sets the monitor's SilentMode flag; this does nothing after Dispose has cleared
        /// monitorProvider.
        /// </summary>
        public void EnterSilentMode()
        {
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = true;
            }
        }

        /// <summary>
        /// Clears the flag set by EnterSilentMode under the same null check.
        /// </summary>
        public void LeaveSilentMode()
        {
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = false;
            }
        }


        /// <summary>
        /// Same closing step as the end of CloseDocument: Alt+F4 is sent only when Word has no open
        /// documents.
        /// </summary>
        public void TryCloseApplication()
        {
            if (this.application.Documents.Count == 0)
            {
                SendKeys.SendWait("%{F4}");
            }
        }
    }
}
