/*
 * Connects a running Word application to the plugin's task provider and document monitor. The
 * constructor subscribes private handlers to TaskProvider requests (open, close, compare,
 * save-to-LF, custom property refresh) and to the monitor's save and schedule events. Each handler
 * finds the matching Word document through docCollection, which maps Word documents to DocIdentity
 * objects. The menu handlers all follow one path: take the active document, map it to a
 * DocIdentity, ask TaskProvider whether the action is allowed, run it, call OnUpdateWordUI, and
 * report any exception. Derived classes supply the Word-specific parts, such as local saving,
 * comparison, file formats and UI refresh, through abstract members.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.Resource.Properties;

using RegistryUtil = Obnevio.OfficePlugin.Connector.RegistryUtil;
namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// This is the operation base class for word application, it handles the word window, document
    /// and menu operation(new, save, save as etc) to plugin integration.
    /// </summary>
    internal abstract partial class WordOperationBase : IEventHandlerRegister, IMonitorHost, ILfDocumentSaver, IDisposable
    {
        /// <summary>
        /// Used only as the application name in the debug traces of the monitor handlers; the base
        /// returns a generic label and derived classes can override it.
        /// </summary>
        protected virtual string ApplicationCaption
        {
            get { return "Word unknown version"; }
        }

        /// <summary>
        /// Hold the application object instance, child classed can use it to perform detail operation
        /// </summary>
        protected Microsoft.Office.Interop.Word.Application application;

        /// <summary>
        /// hold the document collection
        /// </summary>
        protected WordDocumentCollection docCollection = new WordDocumentCollection();

        /// <summary>
        /// Handle responses to all the tasks provider by client and menu command.
        /// </summary>
        protected OfficePluginTaskProvider TaskProvider = new OfficePluginTaskProvider();

        /// <summary>
        /// Do handle the event raised from document monitor, we pass a interface(IMonitorHost) to the document monitor
        /// so it can communicate MonitorInfo between this document monitor and host.
        /// </summary>
        protected DocumentMonitorProvider monitorProvider;

        /// <summary>
        /// Collects the property names that fields referenced during one refresh pass; it is
        /// replaced with an empty list before each pass and read by the deletion loop that follows.
        /// </summary>
        private List<string> usedTokens = new List<string>();

        // define the invalid char, a warning dialog need to be show if the token containing invalid chars
        private static readonly List<char> _InvalidCharList = new List<char>() { '"', '\\', '“', '”' };

        /// <summary>
        /// Throws for a null application. When the parent process has the monitor's name, it marks
        /// the active document as saved and then closes every document. The steps run in this
        /// order: visual styles, store the application, close documents if needed, subscribe to
        /// task events, create the monitor. An exception from the parent-process lookup or from the
        /// close is swallowed, so construction continues.
        /// </summary>
        protected WordOperationBase(Microsoft.Office.Interop.Word.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // This runs before any WinForms control is created, so later dialogs such as
            // DontAskmeAgainDialog use themed styles.
            System.Windows.Forms.Application.EnableVisualStyles();

            this.application = application;

            try
            {
                // close the documents of a Word instance started by the monitor process
                if (SystemMethod.ParentProcessUtilities.GetParentProcess().ProcessName == "Obnevio.OfficePlugin.WebAccess.Monitor")
                {
                    try
                    {
                        Document activeDocument = application.ActiveDocument;
                        // Setting Saved to true on the active document stops Word from asking to
                        // save it when Documents.Close runs below with default options.
                        activeDocument.Saved = true;
                        activeDocument.Activate();
                    }
                    catch { }

                    // Type.Missing is passed by reference for each optional COM argument so Word
                    // uses its default SaveChanges, format and routing behaviour.
                    object closeOptional = Type.Missing;
                    application.Documents.Close(ref closeOptional, ref closeOptional, ref closeOptional);
                }
            }
            catch { }

            // Each TaskProvider request is routed to a private handler below; these handlers run
            // whatever the task provider raises for any tracked document.
            this.TaskProvider.OpenDocument += new EventHandler<DocIdentityEventArgs>(TaskProvider_OpenDocument);
            this.TaskProvider.CloseDocument += new EventHandler<DocIdentityEventArgs>(TaskProvider_CloseDocument);
            this.TaskProvider.BeforeSaveToLF += new EventHandler<BeforeSaveToLFEventArgs>(TaskProvider_BeforeSaveToLF);
            this.TaskProvider.CompareDocument += new EventHandler<CompareDocumentsEventArgs>(TaskProvider_CompareDocument);
            this.TaskProvider.UpdateCustomProperty += new EventHandler<CustomPropertyEventArgs>(TaskProvider_UpdateCustomProperty);
            this.TaskProvider.OpenDocumentInNewWindow += new EventHandler<DocIdentityEventArgs>(TaskProvider_OpenDocumentInNewWindow);

            // The provider receives this host before its events are subscribed.
            this.monitorProvider = new DocumentMonitorProvider(this);
            this.monitorProvider.AfterSave += new MonitorHandler(MonitorProvider_AfterSave);
            this.monitorProvider.AfterSaveAs += new MonitorHandler(MonitorProvider_AfterSaveAs);
            this.monitorProvider.Schedule += new MonitorHandler(MonitorProvider_Schedule);
        }

        /// <summary>
        /// Runs Dispose(false), which skips the managed members and only releases the COM
        /// application reference; the public Dispose suppresses this finalizer.
        /// </summary>
        ~WordOperationBase()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Works in two modes. In insert mode, the handler supplies one definition: the property is
        /// written, then a DOCPROPERTY field that refers to it is added at the selection. In
        /// refresh mode, the prefixed properties are first compared with the handler's current
        /// values. The method returns early when nothing differs; otherwise it may warn, then
        /// rewrites fields in every header, footer and section body. Finally it deletes prefixed
        /// properties that no field used in this pass. It does nothing when Handler is null or the
        /// DocId maps to no document.
        /// </summary>
        private void TaskProvider_UpdateCustomProperty(object sender, CustomPropertyEventArgs e)
        {
            if (e.Handler == null)
                return;

            _Document document = this.docCollection.GetWordDocument(e.DocId);
            if (document == null)
                return;

            if (e.InsertMode == true)
            {
                // In insert mode, Handler is called with null rather than a token name, and it
                // returns the definition to insert.
                CustomPropertyDefinition property = e.Handler(null);

                if (property != null)
                {
                    // Add custom document property first
                    this.UpdateCustomDocumentProperty(document, property.InvariableName, property.Value);

                    // Add custom field then.
                    object doc_type_field = WdFieldType.wdFieldDocProperty;
                    object lockfield = true;
                    object missingValue = System.Reflection.Missing.Value;
                    // The field is placed at the Selection of the application's active window;
                    // lockfield true is passed as the PreserveFormatting argument.
                    Field field = document.Fields.Add(this.application.ActiveWindow.Selection.Range,
                                                      ref doc_type_field,
                                                      ref missingValue,
                                                      ref lockfield);
                    // The whole field code is replaced and then evaluated by Update; for example,
                    // the name A"B becomes DOCPROPERTY "A\"B".
                    field.Code.Text = "DOCPROPERTY \"" + EscapeInvalidChar(property.InvariableName) + "\"";
                    field.Update();

                }
            }
            else
            {
                // prompt warning first
                Microsoft.Office.Core.DocumentProperties properties = document.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
                // In refresh mode, a document without a custom property collection is left
                // untouched, without an error.
                if (properties == null)
                {
                    return;
                }

                // Becomes true at the first differing prefixed property; the next iteration then
                // breaks out, so the rest are not compared.
                bool valueChanged = false;
                foreach (Microsoft.Office.Core.DocumentProperty prop in properties)
                {
                    if (valueChanged)
                    {
                        break;
                    }

                    // Only properties whose names start with the plugin prefix take part; all
                    // others are ignored here and in the deletion loop below.
                    if (prop.Name.StartsWith("Obnevio"))
                    {
                        CustomPropertyDefinition definition = e.Handler(prop.Name);
                        if (definition == null)
                        {
                            // A token the handler no longer defines counts as a change only when
                            // its stored value is non-empty; an empty or null value does not.
                            if (prop.Value != null && prop.Value.ToString() != "")
                            {
                                valueChanged = true;
                            }
                        }
                        else
                        {
                            // Stored values are compared by their string form; for example, stored
                            // "Draft" against a definition of "Final" counts as a change.
                            if (prop.Value == null && definition.Value != null)
                            {
                                valueChanged = true;
                            }
                            else if (prop.Value.ToString() != definition.Value)
                            {
                                valueChanged = true;
                            }
                        }
                    }
                }

                // Do some optimize, return if no changes
                if (!valueChanged)
                {
                    return;
                }

                // Now prompt warning
                if (e.PromptWarningIfNeed)
                {
                    // The dialog is skipped once this registry option reads "1", which is written
                    // when the user ticks the don't-ask option. The dialog result is not checked,
                    // so the refresh continues after it closes.
                    if (RegistryUtil.GetOfficePluginProfileOptionsValue("PromptUpdateTokens") != "1")
                    {
                        using (DontAskmeAgainDialog dlg = new DontAskmeAgainDialog(
                            Resources.WARNING_CAPTAIN,
                            Resources.Warning_AutoRefresh_Token,
                            MessageBoxIcon.Warning,
                            DontAskFlag.None))
                        {
                            dlg.ShowDialog();

                            if (dlg.DontAskMeAgain)
                            {
                                RegistryUtil.SetOfficePluginProfileOptionsValue("PromptUpdateTokens", "1");
                            }
                        }
                    }
                }

                // A fresh list ensures that the deletion below keeps only the names referenced
                // during this refresh.
                usedTokens = new List<string>();

                // loop the section body first
                foreach (Microsoft.Office.Interop.Word.Section section in document.Sections)
                {
                    UpdateDocumentRange(document, section.Headers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e);
                    UpdateDocumentRange(document, section.Headers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e);
                    UpdateDocumentRange(document, section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e);
                    UpdateDocumentRange(document, section.Footers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e);
                    UpdateDocumentRange(document, section.Footers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e);
                    UpdateDocumentRange(document, section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e);

                    // update the setcion body text
                    UpdateDocumentRange(document, section.Range, e);
                }

                // Deleting from a 1-based COM collection while walking forward would shift later
                // items onto indices already visited, so the loop runs from Count down to 1. Only
                // properties whose name starts with "Obnevio" and that no field referenced during
                // this refresh are removed.
                for (int i = properties.Count; i >= 1; i--)
                {
                    Microsoft.Office.Core.DocumentProperty property = properties[i];
                    if (property.Name.StartsWith("Obnevio") && !usedTokens.Contains(property.Name))
                    {
                        property.Delete();
                    }
                }

            }
        }

        /// <summary>
        /// Copies the input and puts a backslash before each character in _InvalidCharList; for
        /// example, the input a\b becomes a\\b. A null input throws at input.Length.
        /// </summary>
        string EscapeInvalidChar(string input)
        {
            StringBuilder builder = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                if (_InvalidCharList.Contains(c))
                {
                    builder.Append(string.Format(@"\{0}", c));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// For each DOCPROPERTY field with non-empty code, the quoted token is parsed and passed to
        /// Handler. When a definition comes back, its name is recorded, its value is written and
        /// the field is updated. Otherwise, a field whose code has the plugin's Field prefix and
        /// ends in a quote is kept: its name is recorded and the property is set to an empty
        /// string. Fields of other types are skipped.
        /// </summary>
        void UpdateDocumentRange(_Document doc, Microsoft.Office.Interop.Word.Range range, CustomPropertyEventArgs e)
        {
            foreach (Field field in range.Fields)
            {
                // Fields of other types, and DOCPROPERTY fields with empty code text, are not
                // touched.
                if (field.Type == WdFieldType.wdFieldDocProperty && !string.IsNullOrEmpty(field.Code.Text))
                {
                    bool fieldUpdated = false;
                    // Token parsing example: for the code text DOCPROPERTY "Obnevio Author" \*
                    // MERGEFORMAT, index is 0, start is 13 (the length of the prefix with its
                    // opening quote), end is the next quote, and the token is Obnevio Author.
                    int index = field.Code.Text.IndexOf(@"DOCPROPERTY """);
                    if (index != -1)
                    {
                        int start = index + @"DOCPROPERTY """.Length;
                        // The search for the closing quote starts after the opening quote. If
                        // there is no closing quote, fieldUpdated stays false and only the
                        // fallback branch below can apply.
                        int end = field.Code.Text.IndexOf('"', start);
                        if (end != -1)
                        {
                            string token = field.Code.Text.Substring(start, end - start);
                            CustomPropertyDefinition property = e.Handler(token);

                            if (property != null)
                            {
                                // The recorded name is InvariableName, not the parsed token, so if
                                // the two differ, the deletion loop can remove a prefixed property
                                // that has the token's own name.
                                this.usedTokens.Add(property.InvariableName);
                                this.UpdateCustomDocumentProperty(doc, property.InvariableName, property.Value);
                                fieldUpdated = true;
                            }
                        }
                    }

                    if (fieldUpdated)
                    {
                        // Update re-evaluates the field so it shows the property value just
                        // written.
                        field.Update();
                    }
                    else if (field.Code.Text.StartsWith(@"DOCPROPERTY ""Obnevio Field: ")
                             && field.Code.Text.EndsWith(@""""))
                    {
                        int start = @"DOCPROPERTY """.Length;
                        // The token is everything between the opening quote and the final quote;
                        // for the code DOCPROPERTY "X Field: Y", the start is 13 and the token is
                        // X Field: Y.
                        string token = field.Code.Text.Substring(start, field.Code.Text.Length - start - 1);
                        this.usedTokens.Add(token);
                        // The property is kept with an empty value and recorded as used, so the
                        // deletion loop leaves it in place.
                        this.UpdateCustomDocumentProperty(doc, token, string.Empty);
                        field.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the property by a case-insensitive name match. It returns when both values are
        /// null or when their string forms already match. It assigns the new value in place when
        /// they differ, and otherwise adds a new string property. Throws with a resource message
        /// when the document exposes no custom property collection.
        /// </summary>
        void UpdateCustomDocumentProperty(_Document doc, string name, string value)
        {
            Microsoft.Office.Core.DocumentProperties properties = doc.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
            if (properties != null)
            {
                bool addProperty = true;
                foreach (Microsoft.Office.Core.DocumentProperty prop in properties)
                {
                    if (string.Compare(prop.Name, name, true) == 0)
                    {
                        if (prop.Value == null && value == null)
                        {
                            return;
                        }

                        // The existing value is compared by its string form, so a stored 5 and the
                        // string "5" count as equal and no write happens.
                        if (prop.Value.ToString() == value)
                        {
                            return;
                        }

                        prop.Value = value;
                        addProperty = false;
                        break;
                    }
                }

                if (addProperty)
                {
                    // A new property is always added as a string that is not linked to content,
                    // with no link source.
                    properties.Add(name,
                        false,
                        Office.MsoDocProperties.msoPropertyTypeString, value,
                        Type.Missing);
                }
            }
            else
            {
                throw new Exception(string.Format(Resources.CustomProperty_CouldNotAdd, name));
            }
        }

        /// <summary>
        /// The task provider is told about the new path first, then the event is traced, then the
        /// UI is refreshed, so the refresh sees the provider's updated state.
        /// </summary>
        void MonitorProvider_AfterSaveAs(DocIdentity docId, string fullPath)
        {
            this.TaskProvider.AfterSaveAs(docId, fullPath);

            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.",
                "AfterSaveAs",
                this.ApplicationCaption);

            this.OnUpdateWordUI();
        }

        /// <summary>
        /// Delegated to a virtual method so derived classes can change what happens on a scheduled
        /// monitor event.
        /// </summary>
        void MonitorProvider_Schedule(DocIdentity docId, string fullPath)
        {
            this.OnMonitorProviderSchedule(docId, fullPath);
        }

        /// <summary>
        /// Passes the supported save types along with the saved path so the task provider can
        /// handle the saved file; the UI is refreshed afterwards.
        /// </summary>
        void MonitorProvider_AfterSave(DocIdentity docId, string fullPath)
        {
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.",
                "AfterSave",
                this.ApplicationCaption);

            this.TaskProvider.AfterSave(docId, fullPath, this.GetSupportedSaveTypes());

            this.OnUpdateWordUI();
        }

        void TaskProvider_CompareDocument(object sender, CompareDocumentsEventArgs e)
        {
            this.CompareVersionChanges(e.BaseFile, e.ModifiedFile, e.DiffFile);
        }

        /// <summary>
        /// Closes the mapped document with SaveChanges set to false, so any unsaved edits are
        /// discarded without a prompt.
        /// </summary>
        void TaskProvider_CloseDocument(object sender, DocIdentityEventArgs e)
        {
            _Document wordDocument = this.docCollection.GetWordDocument(e.DocId);

            object optional = Type.Missing;
            object saveChanges = false;
            wordDocument.Close(ref saveChanges, ref optional, ref optional);
        }

        /// <summary>
        /// Opens NewPath with default Word options and adds the opened document to Word's recent
        /// files list.
        /// </summary>
        void TaskProvider_OpenDocument(object sender, DocIdentityEventArgs e)
        {
            object openPath = e.NewPath;
            object missing = Type.Missing;
            object documentObj = this.application.Documents.Open(ref openPath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            this.application.RecentFiles.Add(ref documentObj, ref missing);
        }

        void TaskProvider_OpenDocumentInNewWindow(object sender, DocIdentityEventArgs e)
        {
            this.OpenDocumentInNewWindow(e.NewPath);
        }

        /// <summary>
        /// Fills in the event arguments for a save to LF. HasChanges comes from the Saved flag, and
        /// text is extracted before any discard or save. Then the changes are either discarded or
        /// saved locally. When the args request initialization, the local save runs only if the
        /// document has no pending changes, and its results are ignored. Otherwise, the saved path
        /// and hasChanges replace the earlier values. The chosen path, or FullName when there is
        /// none, is copied to DocDestination, and its extension is reported back. The monitor
        /// checksum is reset even when the document is unknown or a step throws.
        /// </summary>
        void TaskProvider_BeforeSaveToLF(object sender, BeforeSaveToLFEventArgs e)
        {
            try
            {
                Document wordDoc = this.docCollection.GetWordDocument(e.DocId);
                if (wordDoc != null)
                {
                    // HasChanges is read before any discard or save, so it reflects the document's
                    // state when the request arrived.
                    e.HasChanges = this.IsWordDocumentChanged(wordDoc);
                    string path = string.Empty;

                    if (e.ExtractText && !string.IsNullOrEmpty(e.TextDestination))
                    {
                        this.ExtractText(wordDoc, e.TextDestination);
                    }

                    if (e.DiscardChange)
                    {
                        this.DiscardWordDocumentChanges(wordDoc);
                    }
                    else if (e.ExtraSave)
                    {
                        bool hasChanges;

                        // save document locally before handle by client
                        if (e.DocumentInitialization)
                        {
                            // During initialization, a document that already has unsaved edits is
                            // not saved here, and path stays empty.
                            if (wordDoc.Saved)
                                this.SaveDocumentLocally(wordDoc, e.SaveName, e.SaveAsExtension, out hasChanges);
                        }
                        else
                        {
                            path = this.SaveDocumentLocally(wordDoc, e.SaveName, e.SaveAsExtension, out hasChanges);
                            e.HasChanges = hasChanges;
                        }
                    }

                    // When no local save produced a path, the document's current file is used for
                    // the copy and for the extension.
                    if (string.IsNullOrEmpty(path))
                    {
                        path = wordDoc.FullName;
                    }

                    if (!string.IsNullOrEmpty(e.DocDestination))
                    {
                        IOUtil.CopyFile(path, e.DocDestination, false);
                    }

                    e.SaveAsExtension = LongPath.GetExtension(path);
                }
            }
            finally
            {
                // after save to lf, reset the monitor checksum
                this.monitorProvider.ResetMonitorChecksum(this.GetMonitorInfo());
            }
        }

        /// <summary>
        /// Runs the derived open logic and then resets the monitor checksum for the active
        /// document. Exceptions are logged rather than passed back to Word's event.
        /// </summary>
        void WordDocumentOpen(Document doc)
        {
            try
            {
                this.WordDocumentOpenCore(doc);

                monitorProvider.ResetMonitorChecksum(this.GetMonitorInfo());
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Marks a tracked document as having pending changes, but only for a plain Save without
        /// the Save As dialog, not an autosave, and not inside the plugin's own save context. The
        /// save itself is never cancelled here.
        /// </summary>
        void WordDocumentBeforeSave(Document doc, ref bool SaveAsUI, ref bool Cancel)
        {
            EventLogger.TraceDebug("Document saved occurs");

            try
            {
                // document will be saved manually by UI 
                DocIdentity ident;
                if (!SaveAsUI && // if Word Save
                    !doc.IsInAutosave &&// if Word Autosave
                    this.docCollection.TryGetWordDocumentId(doc, out ident) &&// if framework plugin
                    !ident.InnerSaveContext)
                {
                    ident.HasChangesFromLastSuccessSave = true;
                    ident.PendingSave = true;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Does nothing when an earlier handler has already cancelled the close; otherwise it
        /// defers to the derived class, which may set cancel itself.
        /// </summary>
        void WordDocumentBeforeClose(Document doc, ref bool cancel)
        {
            try
            {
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
        /// Forwards window activation to the derived class and logs any exception instead of
        /// raising it into Word.
        /// </summary>
        void WordWindowActivate(Document doc, Window wn)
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

        /// <summary>
        /// Acts only when TaskProvider.Schedule returns true. It then refreshes the UI, or, when
        /// the identity is marked PendingClose, closes the currently active document, which is not
        /// looked up from docId.
        /// </summary>
        protected virtual void OnMonitorProviderSchedule(DocIdentity docId, string fullPath)
        {
            // The event should be raised on GUI Thread already.
            if (this.TaskProvider.Schedule(docId, fullPath, this.GetSupportedSaveTypes()))
            {
                // close the document if the doc need to be close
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

        #region Basic Behaivor

        /// <summary>
        /// Derived classes save the document to a local file and return its path, reporting through
        /// hasChanges; BeforeSaveToLF uses both.
        /// </summary>
        abstract protected string SaveDocumentLocally(Document doc, string saveName, 
            string saveAsExtension,
            out bool hasChanges);

        abstract protected void CompareVersionChanges(string prevVersion, string curVersion, string diffPath);

        abstract protected void OpenDocumentInNewWindow(string path);
        abstract protected List<DocumentSaveType> GetSupportedSaveTypes();

        abstract protected string GetDefaultSaveExtension();

        abstract protected List<KeyValuePair<string, object>> GetSupportedFileFormats();

        /// <summary>
        /// Finds the position of the path's extension in GetSupportedSaveTypes, ignoring case, and
        /// uses GetDefaultSaveExtension when the path has none. For example, with types whose
        /// extensions are listed as docx, doc, pdf in that order, a path ending in DOC gives 1.
        /// When no type matches, it returns 0, the first entry.
        /// </summary>
        int GetDefaultSaveTypeIndex(string fullPath)
        {
            string ext = LongPath.GetExtension(fullPath);
            List<DocumentSaveType> saveTypes = GetSupportedSaveTypes();

            if (string.IsNullOrEmpty(ext))
            {
                ext = this.GetDefaultSaveExtension();
            }

            int index = 0;
            foreach (DocumentSaveType saveType in saveTypes)
            {
                if (string.Compare(saveType.Extension, ext, true) == 0)
                {
                    return index;
                }

                ++index;
            }

            return 0;
        }

        /// <summary>
        /// Checks in the active document when it is tracked and TaskProvider allows it, after first
        /// setting FilterIndex from the file's extension. It then refreshes the UI and returns when
        /// docId is set and not PendingClose; in every other case, including a null docId, it
        /// closes the active document. Errors are logged and reported with whatever docId was
        /// found.
        /// </summary>
        virtual protected void HandleCheckInToLF()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeCheckedIn(docId))
                {
                    int defaultTypeIndex = this.GetDefaultSaveTypeIndex(activeDocument.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.TaskProvider.CheckInOfficeDoc(docId, activeDocument.FullName,
                        this.GetSupportedSaveTypes());
                }

                // if the current document is not LF document or not required to be closed automatically
                if (docId != null && !docId.PendingClose)
                {
                    this.OnUpdateWordUI();
                    return;
                }

                this.CloseDocument(activeDocument);
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);

                this.TaskProvider.OnObnevioErrorOccur(docId, e);
            }
        }

        /// <summary>
        /// Checks out the active document when it is tracked and allowed, and always refreshes the
        /// UI afterwards unless an exception occurs.
        /// </summary>
        virtual protected void HandleCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeCheckedOut(docId))
                {
                    this.TaskProvider.CheckOutOfficeDoc(docId, activeDocument.FullName);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);

                this.TaskProvider.OnObnevioErrorOccur(docId, e);
            }
        }

        /// <summary>
        /// The metadata dialog is given the handle of the calling thread's active window, which
        /// serves as its owner.
        /// </summary>
        virtual protected void HandleLFMetadata()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanMetadataBeModified(docId))
                {
                    IntPtr handle = this.GetActiveWindowHandle();
                    this.TaskProvider.ShowLFMetadata(handle, docId, activeDocument.FullName);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);

                this.TaskProvider.OnObnevioErrorOccur(docId, e);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one does not refresh the UI after showing the version
        /// comment.
        /// </summary>
        virtual protected void HandleLFVersionComments()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanVersionCommentBeEdited(docId))
                {
                    this.TaskProvider.ShowVersionComment(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);

                this.TaskProvider.OnObnevioErrorOccur(docId, e);
            }
        }

        /// <summary>
        /// Like check-in, FilterIndex is set from the file's extension before the task provider
        /// receives the supported save types.
        /// </summary>
        virtual protected void HandleSaveAsNewLFDoc()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeSavedAsNewDocument(docId))
                {
                    int defaultTypeIndex = this.GetDefaultSaveTypeIndex(activeDocument.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.TaskProvider.SaveAsNewLFDoc(docId, activeDocument.FullName, this.GetSupportedSaveTypes());
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                this.TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Uses the same FilterIndex setup as HandleSaveAsNewLFDoc, but for the EvsaTro group save.
        /// </summary>
        virtual protected void HandleSaveAsNewInEvsaTroGroup()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeSavedAsNewInLinkGroup(docId))
                {
                    int defaultTypeIndex = this.GetDefaultSaveTypeIndex(activeDocument.FullName);
                    docId.FilterIndex = defaultTypeIndex;
                    this.TaskProvider.SaveAsNewInEvsaTroGroup(docId,
                        activeDocument.FullName,
                        this.GetSupportedSaveTypes());
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                this.TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Overwrite needs no format index; the UI is refreshed whether or not the overwrite was
        /// allowed.
        /// </summary>
        virtual protected void HandleOverwrite()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeSavedAsOverwrite(docId))
                {
                    this.TaskProvider.Overwrite(docId);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                this.TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        virtual protected void HandleSaveAsNewLFVersion()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && this.TaskProvider.CanBeSavedAsNewVersion(docId))
                {
                    this.TaskProvider.SaveAsNewLFVersion(docId);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                this.TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Needs no permission query beyond the document being tracked. It updates FilterIndex and
        /// calls SaveAsNewToLF with false as its last argument.
        /// </summary>
        virtual protected void HandleSaveToLF()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    // update the file format
                    int defaultTypeIndex = this.GetDefaultSaveTypeIndex(activeDocument.FullName);
                    docId.FilterIndex = defaultTypeIndex;

                    this.TaskProvider.SaveAsNewToLF(docId, activeDocument.FullName,
                        this.GetSupportedSaveTypes(), false);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                this.TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Undoes a checkout only when the task provider permits it, then refreshes the UI.
        /// </summary>
        virtual protected void HandleUndoCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId)
                    && TaskProvider.CanCheckOutBeUndone(docId))
                {
                    TaskProvider.UndoCheckOutOfficeDoc(docId, activeDocument.FullName);
                }

                OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);

                TaskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The about box is always shown; when the lookup fails or the document is untracked, the
        /// additional information is an empty string.
        /// </summary>
        virtual protected void HandleAboutInformation()
        {
            string additionInformation = string.Empty;
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    additionInformation = TaskProvider.GetAdditionalInformation(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }

            TaskProvider.ShowAbout(additionInformation);
        }

        /// <summary>
        /// Passes the chosen property id to the task provider for the active tracked document;
        /// untracked documents are ignored.
        /// </summary>
        virtual protected void HandleCustomProperty(string customPropertyId)
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    TaskProvider.InsertCustomProperty(docId, customPropertyId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Asks the task provider to refresh custom properties of the active tracked document,
        /// passing false as its second argument.
        /// </summary>
        virtual protected void HandleRefreshCustomProperty()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    TaskProvider.RefreshCustomProperty(docId, false);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Empty hook that derived classes can override.
        /// </summary>
        virtual protected void HandleDebugInformation()
        {
        }

        /// <summary>
        /// Each Can* query below follows the same path: it returns false when there is no active
        /// document, when the document is untracked, or when an exception is logged; otherwise it
        /// returns the task provider's answer.
        /// </summary>
        virtual protected bool CanCurrentDocBeCheckedIn()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeCheckedIn(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocBeCheckedOut()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeCheckedOut(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocBeSavedAsNewDocument()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeSavedAsNewDocument(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocBeSavedAsNewInLinkGroup()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeSavedAsNewInLinkGroup(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocBeOverritten()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeSavedAsOverwrite(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocBeSavedAsNewVersion()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanBeSavedAsNewVersion(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocCheckOutBeUndone()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanCheckOutBeUndone(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocMetadataBeModified()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanMetadataBeModified(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool CanCurrentDocVersionCommentBeEdited()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.CanVersionCommentBeEdited(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        virtual protected bool IsCurrentDocFromObnevio()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        /// <summary>
        /// Uses the same task provider test as IsCurrentDocFromObnevio, so both give the same
        /// answer for the same document.
        /// </summary>
        virtual protected bool CanUpdateCustomProperty()
        {
            try
            {
                Document activeDocument = this.GetActiveDocument();
                DocIdentity docId = null;
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        /// <summary>
        /// Same test as the method above; inserting and refreshing custom properties are enabled
        /// under identical conditions.
        /// </summary>
        virtual protected bool CanInsertCustomProperty()
        {
            try
            {
                Document activeDocument = GetActiveDocument();
                DocIdentity docId = null;
                if (docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    return TaskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogException(e);
            }
            return false;
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Managed members are disposed only when disposing is true; the COM application is
        /// released on both paths. Every member is checked for null and then set to null, so a
        /// second call does nothing.
        /// </summary>
        virtual protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.docCollection != null)
                {
                    this.docCollection.Dispose();
                    this.docCollection = null;
                }

                if (this.TaskProvider != null)
                {
                    this.TaskProvider.Dispose();
                    this.TaskProvider = null;
                }

                if (this.monitorProvider != null)
                {
                    this.monitorProvider.Dispose();
                    this.monitorProvider = null;
                }
            }

            // Release native resources
            if (this.application != null)
            {
                // ReleaseComObject lowers the runtime wrapper's reference count for the Word
                // application; the field is then cleared so it is not released again.
                if (Marshal.IsComObject(this.application)) Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
        }

        /// <summary>
        /// Find the window handle of word application
        /// </summary>
        /// <param name="captain">The active document's window captain</param>
        /// <returns></returns>
        protected IntPtr GetWindowHandleFromCaptain(string captain)
        {
            try
            {
                return SystemMethod.FindWindow("OpusApp", captain + " - Microsoft Word");
            }
            catch (System.Exception ex)
            {
                EventLogger.LogException(ex);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Get the active window handle
        /// </summary>
        /// <returns></returns>
        protected IntPtr GetActiveWindowHandle()
        {
            // GetActiveWindow returns the active window attached to the calling thread's message
            // queue, not necessarily Word's document window.
            return SystemMethod.GetActiveWindow();
        }

        /// <summary>
        /// Get document of the active window
        /// </summary>
        /// <returns></returns>
        virtual protected Document GetActiveDocument()
        {
            // Reading ActiveDocument throws when no document is open; that case and any other
            // failure return null.
            try
            {
                return this.application.ActiveDocument;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Closes the given document with default options, so Word may still prompt about unsaved
        /// changes. When no documents remain open, it sends Alt+F4 to the foreground window and
        /// waits for the keystroke to be processed.
        /// </summary>
        protected void CloseDocument(Document doc)
        {
            if (doc != null)
            {
                object optional = Type.Missing;
                doc.Close(ref optional, ref optional, ref optional);
            }

            // force close the application, if all
            // documents was closed.
            if (this.application.Documents.Count == 0)
            {
                // alternate,  not good at closing document window
                //  intercept the key strokes, it's
                // the only 'legitimate' inter-process communication
                // mechanism there, since the operation executed on
                // GUI thread already.
                SendKeys.SendWait("%{F4}");
            }
        }

        /// <summary>
        /// Looks up the format whose key matches the extension, ignoring case. When none matches,
        /// Find returns a default pair, so the result is null.
        /// </summary>
        protected Object GetFileFormatByExtension(string extension)
        {
            return this.GetSupportedFileFormats().Find(delegate(KeyValuePair<string, Object> format)
            { return (string.Compare(format.Key, extension, true) == 0); }).Value;
        }


        /// <summary>
        /// Only marks the document as saved, so Word will not prompt; the edits stay in the open
        /// document.
        /// </summary>
        protected void DiscardWordDocumentChanges(Document docObject)
        {
            docObject.Saved = true;
        }

        protected bool IsWordDocumentChanged(Document docObject)
        {
            return !docObject.Saved;
        }

        /// <summary>
        /// Writes the document's text to textPath in UTF-16, page by page, with a form feed between
        /// pages and none after the last. Each page range comes from jumping to the page and then
        /// to the built-in \page bookmark. For 3 pages, it writes page 1, a form feed, page 2, a
        /// form feed, then page 3. Any exception is traced and ends the extraction, leaving
        /// whatever was already written.
        /// </summary>
        protected void ExtractText(Document doc, string textPath)
        {
            // backup the save status
            bool nessesaryToSaveDocInit = !doc.Saved;

            try
            {
                //Get the range of document
                object optionalValue = Type.Missing;
                object start = WdGoToItem.wdGoToPage;
                object next = WdGoToDirection.wdGoToAbsolute;
                object first = WdGoToItem.wdGoToBookmark;
                object findString = @"\page";

                using (StreamWriter textFile = new StreamWriter(textPath, false, System.Text.Encoding.Unicode))
                {
                    int pageTotal = doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, ref optionalValue);
                    // The first page's range is taken before the loop; each iteration fetches the
                    // next page's range so the two can be compared.
                    Microsoft.Office.Interop.Word.Range currRange = doc.GoTo((object)start, (object)next, optionalValue).GoTo((object)first, ref optionalValue, ref optionalValue, findString);

                    for (int i = 1; i <= pageTotal; i++)
                    {
                        Microsoft.Office.Interop.Word.Range newRange = null;

                        if (i < pageTotal)
                        {
                            newRange = doc.GoTo((object)start, (object)next, i + 1).GoTo((object)first, ref optionalValue, ref optionalValue, findString);
                            // When the next page resolves to the same range as the current one,
                            // only a form feed is written for this page, and its text is not
                            // repeated.
                            if (currRange.Start == newRange.Start && currRange.End == newRange.End)
                            {
                                textFile.Write('\f');
                                currRange = newRange;
                                continue;
                            }
                        }

                        string currText = currRange.Text;
                        textFile.Write(currText);

                        if (i != pageTotal)
                        {
                            textFile.Write('\f');
                        }

                        // On the last page, newRange is still null; the loop ends before it is
                        // used.
                        currRange = newRange;
                    }
                }
            }
            catch (Exception ex)
            {
                // any thing wrong will ommit the text extraction            
                EventLogger.TraceDebug(ex);
            }

            // restore the document saving status
            if (!nessesaryToSaveDocInit)
            {
                doc.Saved = true;
            }
        }

        /// <summary>
        /// Opens the file with conversion confirmation off, read-only, not added to recent files,
        /// invisible and without the encoding dialog. It then turns alerts off and extracts pages
        /// the same way as the overload above. Whether or not it succeeds, the document is closed
        /// without saving, its COM reference is released, and the earlier alert level is restored.
        /// </summary>
        protected void ExtractText(string docPath, string textPath)
        {
            _Document document = null;

            // open document
            object filename = docPath;
            object nullValue = Type.Missing;
            object trueValue = true;
            object falseValue = false;
            // The current alert level is saved before the try block so the finally block can
            // restore it.
            WdAlertLevel warnLevel = this.application.DisplayAlerts;
            try
            {
                document = this.application.Documents.Open(
                    ref filename, ref falseValue, ref trueValue, ref falseValue, ref nullValue,
                    ref nullValue, ref nullValue, ref nullValue, ref nullValue, ref nullValue,
                    ref nullValue, ref falseValue, ref nullValue, ref nullValue, ref trueValue, ref nullValue);

                // Alerts are turned off only after Open returns, so messages raised while opening
                // still use the earlier level.
                this.application.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                //Get the range of document
                object optionalValue = Type.Missing;
                object start = WdGoToItem.wdGoToPage;
                object next = WdGoToDirection.wdGoToAbsolute;
                object first = WdGoToItem.wdGoToBookmark;
                object findString = @"\page";

                using (StreamWriter textFile = new StreamWriter(textPath, false, System.Text.Encoding.Unicode))
                {
                    int pageTotal = document.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, ref optionalValue);
                    Microsoft.Office.Interop.Word.Range currRange = document.GoTo(
                        (object)start, (object)next, optionalValue).GoTo(
                        (object)first, ref optionalValue, ref optionalValue, findString);

                    for (int i = 1; i <= pageTotal; i++)
                    {
                        Microsoft.Office.Interop.Word.Range newRange = null;

                        if (i < pageTotal)
                        {
                            newRange = document.GoTo(
                                (object)start, (object)next, i + 1).GoTo(
                                (object)first, ref optionalValue, ref optionalValue, findString);

                            // Identical consecutive page ranges produce only a separator, as in
                            // the overload above.
                            if (currRange.Start == newRange.Start && currRange.End == newRange.End)
                            {
                                textFile.Write('\f');
                                currRange = newRange;
                                continue;
                            }
                        }

                        string currText = currRange.Text;
                        textFile.Write(currText);

                        if (i != pageTotal)
                        {
                            textFile.Write('\f');
                        }

                        currRange = newRange;
                    }
                }
            }
            catch (Exception ex)
            {
                // any thing wrong will ommit the text extraction            
                EventLogger.TraceDebug(ex);
            }
            finally
            {
                if (document != null)
                {
                    // Close the document
                    document.Close(ref falseValue, ref nullValue, ref nullValue);

                    // Releasing the wrapper right after Close frees the reference to the hidden
                    // document that was opened for extraction.
                    if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
                }

                this.application.DisplayAlerts = warnLevel;
            }
        }
        #endregion

        #region IMonitorHost Members

        /// <summary>
        /// Called back by the monitor. Returns null when there is no active document, when it is
        /// untracked, or when the lookup throws; otherwise it pairs the DocIdentity with the
        /// document's full path.
        /// </summary>
        public MonitorInfo GetMonitorInfo()
        {
            string activeFullPath = null;
            DocIdentity docId = null;
            try
            {
                Document activeDocument = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(activeDocument, out docId))
                {
                    activeFullPath = activeDocument.FullName;
                }
            }
            catch (System.Exception ex)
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
                FullPath = activeFullPath
            };
        }
        #endregion

        #region Operation Members
        /// <summary>
        /// Closes all documents with default options first, logging any failure, then unregisters
        /// event handlers, disposes the shared temp-file manager, disposes members and the COM
        /// reference, and suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // This runs before Dispose(true) clears the application reference, so the
                // documents can still be reached.
                this.application.Documents.Close(Type.Missing, Type.Missing, Type.Missing);
            }
            catch (System.Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            this.UnregisterEventHandlers();
            TempFileManager.Instance.Dispose();
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns null for an empty path or a file that does not exist. Otherwise it opens the
        /// file, adds it to recent files, and returns the same path string.
        /// </summary>
        public string OpenDocument(string path, bool activate)
        {
            if (string.IsNullOrEmpty(path) || !LongFile.Exists(path))
            {
                return null;
            }

            // open doc
            Microsoft.Office.Interop.Word.Documents documents = this.application.Documents;
            object openPath = path;
            object missing = Type.Missing;
            _Document doc = documents.Open(ref openPath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            object documentObj = doc;
            this.application.RecentFiles.Add(ref documentObj, ref missing);

            // activate document
            if (activate)
            {
                // The window is found through its caption; when no handle is found, the document
                // stays open but is not brought forward.
                IntPtr handle = GetWindowHandleFromCaptain(doc.ActiveWindow.Caption);
                if (handle != IntPtr.Zero)
                {
                    SystemMethod.BringWindowToTop(handle);
                    SystemMethod.SetForegroundWindow(handle);

                    // Show command 3 is passed after the window is moved to the top and made the
                    // foreground window.
                    SystemMethod.ShowWindowAsync(handle, 3);
                }
            }

            return path;
        }

        /// <summary>
        /// Load all supported file types from descendant's
        /// definition.
        /// </summary>
        /// <returns></returns>
        public string GetSupportedFilter()
        {
            // The filter comes from the derived class's open types, not from its save types.
            return DocumentSaveType.Format(this.GetSupportedOpenTypes());
        }      

        public abstract List<DocumentSaveType> GetSupportedOpenTypes();

        /// <summary>
        /// Enter silent mode. Sub classes can derive this function to do more operations,
        /// just call this function finally.
        /// </summary>
        public void EnterSilentMode()
        {
            // Switches the monitor's silent flag. After disposal the monitor is null, and the call
            // does nothing.
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = true;
            }
        }

        /// <summary>
        /// Leave silent mode. Sub classes can derive this function to do more operations,
        /// just call this function finally.
        /// </summary>
        public void LeaveSilentMode()
        {
            // Clears the monitor's silent flag, with the same null check as EnterSilentMode.
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = false;
            }
        }

        /// <summary>
        /// Called by WordDocumentOpen before the monitor checksum is reset; exceptions it throws
        /// are logged there.
        /// </summary>
        abstract protected void WordDocumentOpenCore(Document doc);

        /// <summary>
        /// Called only when no earlier handler has cancelled the close; the implementation can set
        /// cancel itself.
        /// </summary>
        abstract protected void WordDocumentBeforeCloseCore(Document doc, ref bool cancel);

        abstract protected void WordWindowActivateCore(Document doc, Window wn);

        /// <summary>
        /// Called after most commands and monitor events to refresh the plugin's Word UI.
        /// </summary>
        abstract protected void OnUpdateWordUI();

        /// <summary>
        /// Close word application manually by client
        /// </summary>
        public void TryCloseApplication()
        {
            // close the application, if all
            // documents was closed.
            if (this.application.Documents.Count == 0)
            {
                // alternate,  not good at closing document window
                //  intercept the key strokes, it's
                // the only 'legitimate' inter-process communication
                // mechanism there, since the operation executed on
                // GUI thread already.
                SendKeys.SendWait("%{F4}");
            }
        }
        #endregion
    }
}
