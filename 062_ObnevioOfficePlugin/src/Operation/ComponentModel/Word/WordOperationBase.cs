/*
 * Connects one Word application instance to the plugin's task provider and document monitor, so
 * Word actions and provider requests drive each other. The constructor subscribes private handlers
 * to the task provider's events (open, close, save, compare, property and version updates) and to
 * the monitor's save and schedule callbacks. Those handlers turn requests into Word interop calls,
 * and the Word event wrappers log exceptions instead of letting them reach Word. The docCollection
 * field maps Word documents to DocIdentity objects and is shared by almost every member. Each
 * Handle and Can method looks up the active document there and then asks the task provider.
 * Derived classes supply the abstract save, compare, format and UI members, and disposal releases
 * the providers before the COM application.
 */
namespace Obnevio.OfficePlugin.Operation.ComponentModel.Word
{
    using Obnevio.OfficePlugin.Base;
    using Obnevio.OfficePlugin.Base.Utility;
    using Obnevio.OfficePlugin.Common.ComponentModel;
    using Obnevio.OfficePlugin.Common.Event;
    using Obnevio.OfficePlugin.Operation;
    using Obnevio.OfficePlugin.Resource.Properties;
    using Obnevio.OfficePlugin.UI;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Word;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Common operation class.
    /// </summary>
    internal abstract partial class WordOperationBase : IEventHandlerRegister, IMonitorHost, ISaverProxy, IDisposable
    {
        #region Data Members
        /// <summary>
        /// Show command passed to ShowWindowAsync in OpenDocument so that a document activated
        /// there is shown maximized.
        /// </summary>
        private const int SwShowMaximized = 3;
        /// <summary>
        /// EscapeInvalidChar puts a backslash before each of these characters before a property
        /// name is written inside the quoted argument of a DOCPROPERTY field code: the straight
        /// double quote, the backslash and the two curly double quotes.
        /// </summary>
        private static readonly List<char> InvalidCharList = new List<char>() { '\"', '\\', '“', '”' };
        /// <summary>
        /// COM reference to the hosting Word application; the Dispose pattern releases it with
        /// Marshal.ReleaseComObject and sets it to null, so nothing may use it after disposal.
        /// </summary>
        protected Microsoft.Office.Interop.Word.Application application;
        /// <summary>
        /// Lookup between Word Document objects and their DocIdentity; a document missing from it
        /// makes TryGetWordDocumentId fail, and most commands then do nothing for that document.
        /// Dispose(true) sets it to null.
        /// </summary>
        protected WordDocumentCollection docCollection = new WordDocumentCollection();

        /// <summary>
        /// Created in the constructor with this instance as its host. Its checksum is reset from
        /// GetMonitorInfo after a document opens and after every BeforeSaveToLF request; it is null
        /// after Dispose(true), which the silent-mode methods check for.
        /// </summary>
        protected DocumentMonitorProvider monitorProvider;
        /// <summary>
        /// Raises the requests this class handles (open, close, save, compare, token and version
        /// updates), and answers every Can and Handle query about the active document.
        /// </summary>
        protected OfficePluginTaskProvider taskProvider = new OfficePluginTaskProvider();

        /// <summary>
        /// Names of Obnevio properties found in DOCPROPERTY fields during a refresh.
        /// UpdateDocumentRange appends to it, and may add the same name more than once. The refresh
        /// branch of TaskProvider_UpdateCustomProperty empties it first and afterwards deletes
        /// every Obnevio property not listed. The version path also appends, so names pile up until
        /// the next reset.
        /// </summary>
        private List<string> usedTokens = new List<string> { };
        #endregion

        #region Constructors
        /// <summary>
        /// Setup happens in this order: reject a null application, enable visual styles, store the
        /// application, turn off background save, close leftover documents when started by the web
        /// access monitor, then subscribe to task events and create the monitor. A null application
        /// throws ArgumentNullException before any Word setting is changed.
        /// </summary>
        protected WordOperationBase(Microsoft.Office.Interop.Word.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // Explicitly enable visual styles since the XP mode loss them:
            // http://word.mvps.org/FAQs/MacrosVBA/XPSPPlusXPMode.htm
            System.Windows.Forms.Application.EnableVisualStyles();
            this.application = application;

            //disable auto save
            application.Options.BackgroundSave = false;

            // Close all the word documents in web-access process;
            try
            {
                // GetParentProcess can throw; the outer catch swallows that, so construction goes
                // on without closing any documents.
                Process parentProcess = SystemMethod.ParentProcessUtilities.GetParentProcess();
                // Only when the parent process has exactly this name are the documents already
                // open in Word closed. Started any other way, Word keeps its documents.
                if (parentProcess.ProcessName == "Obnevio.OfficePlugin.WebAccess.Monitor")
                {
                    try
                    {
                        // Marking the active document as saved keeps the Close call below from
                        // treating its edits as pending. When Word has no document, ActiveDocument
                        // throws and the inner catch moves on to the close.
                        Microsoft.Office.Interop.Word.Document currentActiveWordDocument = application.ActiveDocument;
                        currentActiveWordDocument.Saved = true;
                        currentActiveWordDocument.Activate();
                    }
                    catch
                    {
                        //There is no document in Word.
                    }
                    // Closes every open document with Word's default close options.
                    application.Documents.Close(Missing.Value, Missing.Value, Missing.Value);
                }
            }
            catch
            {
                // Instance process execution get exception when calling ParentProcessUtilities.GetParentProcess
            }

            // Each handler below runs when the task provider raises the matching event; the
            // provider decides when documents are opened, closed, saved locally, compared or have
            // their properties refreshed.
            this.taskProvider.OpenDocument += this.TaskProvider_OpenDocument;
            this.taskProvider.CloseDocument += this.TaskProvider_CloseDocument;
            this.taskProvider.BeforeSaveToLF += this.TaskProvider_BeforeSaveToLF;
            this.taskProvider.SaveAsLocalFile += this.TaskProvider_SaveAsLocalFile;
            this.taskProvider.CompareDocument += this.TaskProvider_CompareDocument;
            this.taskProvider.UpdateCustomProperty += this.TaskProvider_UpdateCustomProperty;
            this.taskProvider.UpdateVersion += this.TaskProvider_UpdateVersion;
            this.taskProvider.OpenDocumentInNewWindow += this.TaskProvider_OpenDocumentInNewWindow;
            this.taskProvider.UpdateToken += this.TaskProvider_UpdateToken;

            // monitor events.
            this.monitorProvider = new DocumentMonitorProvider(this);
            // AfterSave and AfterSaveAs first inform the task provider and then refresh the UI.
            // Schedule goes through the virtual OnMonitorProviderSchedule so that subclasses can
            // change it.
            this.monitorProvider.AfterSave += new MonitorHandler(this.MonitorProvider_AfterSave);
            this.monitorProvider.AfterSaveAs += new MonitorHandler(this.MonitorProvider_AfterSaveAs);
            this.monitorProvider.Schedule += new MonitorHandler(this.MonitorProvider_Schedule);
        }

        #endregion Constructors

        #region EventHandler
        /// <summary>
        /// Shows Word's Save As dialog and, if the user confirms, saves the document named by
        /// e.DocId to the chosen path. Show returns 0 on cancel, and then nothing is saved.
        /// </summary>
        private void TaskProvider_SaveAsLocalFile(object sender, SaveAsLocalFileEventArgs e)
        {
            var dialog = application.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
            var dialogResult = dialog.Show();
            if (dialogResult != 0)
            {
                // The dialog is Save As, so the first selected item is the single target path.
                string localFile = dialog.SelectedItems.Item(1);
                var doc = this.docCollection.GetWordDocument(e.DocId);
                var missing = System.Reflection.Missing.Value;
                // An unknown extension makes GetFileFormatByExtension return null, and the format
                // is then left as Missing so Word picks it; for example "report.xyz" is saved with
                // no explicit format.
                object fileFormat = GetFileFormatByExtension(System.IO.Path.GetExtension(localFile));
                if (fileFormat == null)
                {
                    fileFormat = missing;
                }

                object fileName = localFile;
                object addToRecentFiles = false;
                // The arguments follow Document.SaveAs order: file name, format, then defaults,
                // except the fifth (AddToRecentFiles), which is false so the local copy does not
                // show up in Word's recent list.
                doc.SaveAs(ref fileName, ref fileFormat, ref missing, ref missing, ref addToRecentFiles, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }
        }

        /// <summary>
        /// Either inserts a new DOCPROPERTY field for one property, or refreshes every field bound
        /// to the given definitions and removes Obnevio properties that no field references any
        /// more.
        /// </summary>
        private void TaskProvider_UpdateCustomProperty(object sender, CustomPropertyEventArgs e)
        {
            // A request without definitions is ignored in both modes.
            if (e.Defintions == null)
            {
                return;
            }

            var doc = this.docCollection.GetWordDocument(e.DocId);
            // Insert mode uses only the first definition; First throws InvalidOperationException
            // if the sequence is empty.
            if (e.InsertMode)
            {
                var definition = e.Defintions.First();
                if (null != definition)
                {
                    // The property is created or updated before the field is inserted, so the
                    // field's Update call below finds a value to show.
                    this.UpdateCustomDocumentProperty(doc, definition.InvariableName, definition.Value);
                    object wdFieldDocProperty = WdFieldType.wdFieldDocProperty;
                    object preserveFormatting = true;
                    object missing = System.Reflection.Missing.Value;
                    Fields fields = doc.Fields;
                    // The field is placed at the current selection of the active window.
                    Range cursorPosition = application.ActiveWindow.Selection.Range;
                    // Creates a DOCPROPERTY field with preserved formatting; its code is replaced
                    // on the next line.
                    Field myCustomField = fields.Add(cursorPosition, ref wdFieldDocProperty, ref missing, ref preserveFormatting);
                    // Example: the name Obnevio"X becomes the code DOCPROPERTY "Obnevio\"X", so
                    // the quote in the name does not end the argument early.
                    myCustomField.Code.Text = "DOCPROPERTY \"" + this.EscapeInvalidChar(definition.InvariableName) + "\"";
                    // Makes the new field show the property value at once.
                    myCustomField.Update();
                }
            }
            else
            {
                // If the custom properties cannot be read as a DocumentProperties collection,
                // nothing is refreshed or deleted.
                var properties = doc.CustomDocumentProperties as DocumentProperties;
                if (null == properties)
                {
                    return;
                }

                // Refresh only when at least one Obnevio-prefixed property already in the
                // document differs from its incoming definition. If nothing differs, or no
                // definition matches an existing property, leave fields and properties untouched.
                bool isChanged = false;
                foreach (DocumentProperty existingProperty in properties)
                {
                    if (isChanged)
                    {
                        break;
                    }

                    if (existingProperty.Name.StartsWith("Obnevio"))
                    {
                        foreach (CustomPropertyDefinition definition in e.Defintions)
                        {
                            if (isChanged)
                            {
                                break;
                            }

                            if (definition.InvariableName == existingProperty.Name)
                            {
                                // An empty existing value against a supplied value counts as a
                                // change.
                                if (null == existingProperty.Value && null != definition.Value)
                                {
                                    isChanged = true;
                                    break;
                                }

                                // Matching string forms make this definition unchanged. Break
                                // leaves only the inner loop, so the outer loop goes on with the
                                // next property. Example: existing ObnevioA="1" and ObnevioB="2"
                                // against definitions A="1" and B="3": A matches and is skipped, B
                                // differs, and isChanged stops both loops.
                                if (existingProperty.Value.ToString() == definition.Value)
                                {
                                    break;
                                }

                                isChanged = true;
                                break;
                            }
                        }
                    }
                }

                if (isChanged == false)
                {
                    // this option will change all field within the properties.
                    return;
                }

                // Start a fresh record of referenced names for this refresh. Every
                // Obnevio-prefixed property whose name is not added to it during the walk below
                // is deleted afterwards.
                this.usedTokens = new List<string> { };
                // Header and footer fields are not part of a section's main Range, so each
                // section's three headers, three footers and body are walked one by one.
                foreach (Section section in doc.Sections)
                {
                    this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e.Defintions);
                    this.UpdateDocumentRange(doc, section.Range, e.Defintions);
                }

                // The collection is 1-based and deleting an item shifts the ones after it, so the
                // loop counts down. With three properties it checks 3, then 2, then 1, and no
                // index is skipped.
                for (int i = properties.Count; i >= 1; i--)
                {
                    var item = properties[i];
                    // Deletion also covers Obnevio properties whose field is still in the document
                    // but whose name is not among the incoming definitions, because only matched
                    // names are added to usedTokens.
                    if (item.Name.StartsWith("Obnevio") && !this.usedTokens.Contains(item.Name))
                    {
                        item.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a copy of the input with a backslash before each character in InvalidCharList;
        /// for example a\b becomes a\\b. The capacity is only a starting size and grows as escapes
        /// are added. A null input throws at input.Length.
        /// </summary>
        private string EscapeInvalidChar(string input)
        {
            StringBuilder escapedString = new StringBuilder(input.Length);
            foreach (char c in input)
            {
                if (InvalidCharList.Contains(c))
                {
                    escapedString.Append(string.Format(@"\{0}", c));
                }
                else
                {
                    escapedString.Append(c);
                }
            }

            return escapedString.ToString();
        }

        /// <summary>
        /// Refreshes the DOCPROPERTY fields bound to the given definitions, but only when
        /// e.UpdateVersion is set and the document already has a property named like the first
        /// definition (compared without case). Unlike the custom-property refresh, it neither
        /// resets usedTokens nor deletes properties.
        /// </summary>
        private void TaskProvider_UpdateVersion(object sender, CustomPropertyEventArgs e)
        {
            if (e.Defintions == null)
            {
                return;
            }

            var doc = this.docCollection.GetWordDocument(e.DocId);

            if (e.UpdateVersion == false)
            {
                return;
            }

            var properties = doc.CustomDocumentProperties as DocumentProperties;
            if (null == properties)
            {
                return;
            }

            bool versionFound = false;
            foreach (DocumentProperty custom in properties)
            {
                // The first definition is taken as the version property; an empty definition
                // sequence makes First throw here.
                if (string.Compare(custom.Name, e.Defintions.First().InvariableName, true) == 0)
                {
                    versionFound = true;
                    break;
                }
            }

            if (versionFound == false)
            {
                return;
            }

            // Walks the same seven stories per section as the custom-property refresh, with every
            // definition, not only the version one.
            foreach (Section section in doc.Sections)
            {
                this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterFirstPage].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterEvenPages].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range, e.Defintions);
                this.UpdateDocumentRange(doc, section.Range, e.Defintions);
            }
        }

        /// <summary>
        ///  Refresh custom properties
        /// </summary>
        private void TaskProvider_UpdateToken(object sender, BeforeSaveToLFEventArgs e)
        {
            // Hands a full refresh to the task provider, but only for documents with at least one
            // Obnevio-prefixed custom property; a null DocId or an unreadable property collection
            // returns at once.
            if (null == e.DocId)
            {
                return;
            }

            var doc = this.docCollection.GetWordDocument(e.DocId);
            var properties = doc.CustomDocumentProperties as DocumentProperties;
            if (null == properties)
            {
                return;
            }

            // The loop stops on the iteration after the first Obnevio-prefixed property is seen.
            // One such property is enough to trigger a full refresh.
            bool found = false;
            foreach (DocumentProperty custom in properties)
            {
                if (found)
                {
                    break;
                }

                if (custom.Name.StartsWith("Obnevio"))
                {
                    found = true;
                }
            }

            if (found == false)
            {
                return;
            }

            // Always refresh whole document if there are obnevio properties inside. WPS-39679
            this.taskProvider.RefreshCustomProperty(e.DocId);
        }

        /// <summary>
        /// For each DOCPROPERTY field with code text, finds the first definition whose text
        /// DOCPROPERTY "name" appears in the code, records the name in usedTokens, writes the value
        /// to the property and updates the field. The search is case-sensitive and includes the
        /// closing quote, so a field reading DOCPROPERTY "ObnevioTitle" \* MERGEFORMAT matches
        /// ObnevioTitle but not ObnevioTit.
        /// </summary>
        private void UpdateDocumentRange(Microsoft.Office.Interop.Word._Document doc, Microsoft.Office.Interop.Word.Range range, IEnumerable<CustomPropertyDefinition> definitions)
        {
            foreach (Microsoft.Office.Interop.Word.Field field in range.Fields)
            {
                // Other field types and empty codes are skipped entirely.
                if (field.Type == WdFieldType.wdFieldDocProperty && string.IsNullOrEmpty(field.Code.Text) == false)
                {
                    bool textUpdated = false;
                    foreach (var definition in definitions)
                    {
                        if (field.Code.Text.Contains("DOCPROPERTY \"" + definition.InvariableName + "\""))
                        {
                            // Recording the name here is what spares the property from deletion at
                            // the end of the custom-property refresh.
                            usedTokens.Add(definition.InvariableName);
                            this.UpdateCustomDocumentProperty(doc, definition.InvariableName, definition.Value);
                            textUpdated = true;
                            break;
                        }
                    }

                    if (textUpdated)
                    {
                        //Do not update unrelated property
                        field.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the named custom property (matched without case) to value, or adds it as a string
        /// property not linked to content when none matches. An equal value, or two nulls, returns
        /// without writing. If the document has no readable custom property collection, it throws
        /// an Exception with the resource message.
        /// </summary>
        private void UpdateCustomDocumentProperty(Microsoft.Office.Interop.Word._Document doc, string name, string value)
        {
            var properties = doc.CustomDocumentProperties as DocumentProperties;
            if (null != properties)
            {
                bool isExists = false;
                foreach (DocumentProperty custom in properties)
                {
                    if (string.Compare(custom.Name, name, true) == 0)
                    {
                        if (null == custom.Value && null == value)
                        {
                            return;
                        }

                        // Compared by string form, so a property set through this method never
                        // gets written again with the same text.
                        if (custom.Value.ToString() == value)
                        {
                            return;
                        }

                        custom.Value = value;
                        isExists = true;
                        break;
                    }
                }

                if (!isExists)
                {
                    // Only reached when no existing name matched; the new property takes the name
                    // exactly as passed in.
                    properties.Add(name, false, MsoDocProperties.msoPropertyTypeString, value, System.Reflection.Missing.Value);
                }
            }
            else
            {
                throw new Exception(string.Format(Resources.CustomProperty_CouldNotAdd, name));
            }
        }

        /// <summary>
        /// The finalizer runs Dispose(false), which releases only the COM application; the managed
        /// providers and the document collection are left alone on this path.
        /// </summary>
        ~WordOperationBase()
        {
            Dispose(false);
        }

        private void MonitorProvider_AfterSaveAs(DocIdentity docId, string fullPath)
        {
            // The provider is told about the new path before the UI refresh, so the refresh reads
            // the provider's updated state.
            this.taskProvider.AfterSaveAs(docId, fullPath);
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSaveAs", this.ApplicationCaption);
            this.OnUpdateWordUI();
        }

        private void MonitorProvider_Schedule(DocIdentity docId, string fullPath)
        {
            // Kept thin so that derived classes can override OnMonitorProviderSchedule instead of
            // this private handler.
            OnMonitorProviderSchedule(docId, fullPath);
        }

        private void MonitorProvider_AfterSave(DocIdentity docId, string fullPath)
        {
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", "AfterSave", this.ApplicationCaption);
            // The supported save types go with the notification so the provider can offer or match
            // a format for the saved file.
            this.taskProvider.AfterSave(docId, fullPath, this.GetSupportedSaveTypes(), true);
            this.OnUpdateWordUI();
        }

        private void TaskProvider_CompareDocument(object sender, CompareDocumentsEventArgs e)
        {
            // The base, modified and diff paths are passed to the subclass's comparison in that
            // order.
            this.CompareVersionChanges(e.BaseFile, e.ModifiedFile, e.DiffFile);
        }

        #endregion EventHandler

        #region GUI Impact methods

        private void TaskProvider_CloseDocument(object sender, DocIdentityEventArgs e)
        {
            var doc = this.docCollection.GetWordDocument(e.DocId);
            object saveChanges = false;

            // saveChanges is false, so edits in the document are dropped when the provider closes
            // it.
            doc.Close(ref saveChanges, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
        }

        private void TaskProvider_OpenDocument(object sender, DocIdentityEventArgs e)
        {
            object filename = e.NewPath;
            // Opens the path with all other Open options left to Word; the new document is not
            // kept here.
            this.application.Documents.Open(ref filename, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value);
        }

        private void TaskProvider_OpenDocumentInNewWindow(object sender, DocIdentityEventArgs e)
        {
            this.OpenDocumentInNewWindow(e.NewPath);
        }

        /// <summary>
        /// Prepares the document named by e.DocId for storage and writes results back into e. The
        /// order is: report unsaved state, extract text, refresh tokens, set the version, then
        /// discard or save locally, copy to DocDestination and report the final extension. The
        /// finally block resets the monitor checksum even when a step throws, so later monitor
        /// checks compare against the state after this request.
        /// </summary>
        private void TaskProvider_BeforeSaveToLF(object sender, BeforeSaveToLFEventArgs e)
        {
            try
            {
                var doc = this.docCollection.GetWordDocument(e.DocId);

                if (null != doc)
                {
                    // Starts as true when Word holds unsaved edits; it may be replaced by the
                    // local save's own report below.
                    e.HasChanges = doc.Saved == false;
                    string finalSavedname = string.Empty;

                    // Let's first extract text so when needed (as in Annotations for PDF) we can complete the value with the latest annotations
                    if (e.ExtractText && false == string.IsNullOrEmpty(e.TextDestination))
                    {
                        // Text is taken before any save or discard, from the document as it is
                        // now.
                        this.ExtractText(doc, e.TextDestination);
                    }

                    if (e.AutoUpdateToken)
                    {
                        // The token refresh and the version step act on the active document,
                        // looked up again, not on doc.
                        this.HandleRefreshCustomProperty();
                    }

                    if (e.UseNextVersionNumber)
                    {
                        this.HandleAddVersionForNewVersion(e.DontCheckIn);
                    }

                    // Discarding takes priority: an extra save is never done when DiscardChange is
                    // set.
                    if (e.DiscardChange)
                    {
                        this.DiscardWordDocumentChanges(doc);
                    }
                    else if (e.ExtraSave)
                    {
                        bool hasChanges;

                        // During initialization the document is saved locally only if Word reports
                        // no unsaved edits. The returned name and hasChanges are ignored, so the
                        // copy below uses doc.FullName and e.HasChanges keeps its first value.
                        if (e.DocumentInitialization)
                        {
                            if (doc.Saved == true)
                            {
                                this.SaveDocumentLocally(doc, e.SaveName, e.SaveAsExtension, out hasChanges);
                            }
                        }
                        else
                        {
                            // Outside initialization the saved file's name becomes the source for
                            // the copy, and the save's change report replaces e.HasChanges.
                            finalSavedname = this.SaveDocumentLocally(doc, e.SaveName, e.SaveAsExtension, out hasChanges);
                            e.HasChanges = hasChanges;
                        }
                    }

                    // Covers a discard, no extra save, a skipped initialization save or an empty
                    // name returned by SaveDocumentLocally.
                    if (string.IsNullOrEmpty(finalSavedname))
                    {
                        finalSavedname = doc.FullName;
                    }

                    if (!string.IsNullOrEmpty(e.DocDestination))
                    {
                        // The destination copy is made only when the caller asked for one.
                        IOUtil.CopyFile(finalSavedname, e.DocDestination, false);
                    }

                    // Reports the extension of the file actually used, for example ".docx" for
                    // C:\work\a.docx, which may differ from the extension that was requested.
                    e.SaveAsExtension = System.IO.Path.GetExtension(finalSavedname);
                }
            }
            finally
            {
                this.monitorProvider.ResetMonitorChecksum(GetMonitorInfo());
            }
        }

        /// <summary>
        /// After the subclass has processed a newly opened document, the monitor checksum is reset
        /// to the active document. Any exception is logged so it never returns to Word.
        /// </summary>
        private void WordDocumentOpen(Microsoft.Office.Interop.Word.Document doc)
        {
            try
            {
                this.WordDocumentOpenCore(doc);
                this.monitorProvider.ResetMonitorChecksum(GetMonitorInfo());
            }
            catch (Exception ex)
            {
                // Fail Safe:  It is improtant to catch exception here to prevent exception from being propagated
                // to the native process code that had triggered this event.  Without exception catch,
                // the program would be left in an unreliable status.
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// handle save event from word application.
        /// (save event triggered by user's saveAs operation was not setted on docCollection.)
        /// </summary>
        private void WordDocumentBeforeSave(Microsoft.Office.Interop.Word.Document doc, ref bool SaveAsUI, ref bool Cancel)
        {
            // Only non-dialog saves of tracked documents are changed, and only when
            // InnerSaveContext is false. A Save As dialog, or a document unknown to docCollection,
            // passes through unchanged.
            EventLogger.TraceDebug("Document saved occurs");
            DocIdentity docId;
            if (!SaveAsUI && this.docCollection.TryGetWordDocumentId(doc, out docId))
            {
                if (!docId.InnerSaveContext)
                {
                    // Managed save occcurs.  must tell there's change yet to be saved.
                    // Reason to mark PendingSave = true: The save is initiated by the user on the UI, therefore
                    // check has to be delayed after the save action has completed, so the monitor can be consulted
                    // to obtain a fresh file path for save.
                    // We must force a check, even if WdLG did not return Dirty = true due to this is the first save.
                    docId.HasChangesFromLastSuccessSave = true;
                    docId.PendingSave = true;
                }
            }
        }

        /// <summary>
        /// If an earlier handler already cancelled the close, the subclass is not called at all.
        /// </summary>
        private void WordDocumentBeforeClose(Microsoft.Office.Interop.Word.Document doc, ref bool cancel)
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
                // Fail Safe:  It is improtant to catch exception here to prevent exception from being propagated
                // to the native process code that had triggered this event.  Without exception catch,
                // the program would be left in an unreliable status.
                EventLogger.LogException(ex);
            }
        }

        private void WordWindowActivate(Microsoft.Office.Interop.Word.Document doc, Microsoft.Office.Interop.Word.Window wn)
        {
            try
            {
                // Exceptions from the subclass are logged and not rethrown, the same as the open
                // and close wrappers.
                this.WordWindowActivateCore(doc, wn);
            }
            catch (Exception ex)
            {
                // Fail Safe:  It is importrant to catch exception here to prevent exception from being propagated
                // to the native process code that had triggered this event.  Without exception catch,
                // the program would be left in an unreliable status.
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Does nothing when the provider's Schedule returns false. Otherwise the UI is refreshed,
        /// or, if the identity is marked PendingClose, the current active document is closed (and
        /// Word too when no document remains).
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

        /// <summary>
        /// return the index of the save type matching the document's extension
        /// </summary>
        /// <returns>the matching index, or 0 when none matches</returns>
        private int GetDefaultSaveTypeIndex(string fullPath)
        {
            // choose the default saved type depends on the type of the saved document.
            string fileExtension = System.IO.Path.GetExtension(fullPath);
            // Returns the position of the first supported save type whose extension equals the
            // path's extension, ignoring case. A path without an extension uses the default save
            // extension. Example: with types [.docx, .doc], "a.DOC" gives 1, while ".rtf" finds no
            // match and gives 0, the same as the first entry.
            var saveTypes = this.GetSupportedSaveTypes();
            if (string.IsNullOrEmpty(fileExtension))
            {
                fileExtension = this.GetDefaultSaveExtension();
            }

            int index = 0;
            foreach (var t in saveTypes)
            {
                if (string.Compare(t.Extension, fileExtension, true) == 0)
                {
                    return index;
                }

                index++;
            }

            return 0;
        }
        #endregion GUI Impact methods

        #region Event handler sample

        /// <summary>
        /// Checks in the active document when the provider allows it, with FilterIndex set from its
        /// current extension. Afterwards the UI is refreshed if the document is tracked and not
        /// PendingClose. Otherwise (untracked, or pending close) the document is closed, which may
        /// also close Word.
        /// </summary>
        protected virtual void HandleCheckInToLF()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    if (this.taskProvider.CanBeCheckedIn(docId))
                    {
                        int selectedSaveTypeIndex = this.GetDefaultSaveTypeIndex(doc.FullName);
                        docId.FilterIndex = selectedSaveTypeIndex;
                        this.taskProvider.CheckInOfficeDoc(docId, doc.FullName, this.GetSupportedSaveTypes());
                    }
                }

                if (null != docId && !docId.PendingClose)
                {
                    this.OnUpdateWordUI();
                }
                else
                {
                    this.CloseDocument(doc);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                // docId is still null if the failure came before or during the lookup, and the
                // provider is then told about the error without an identity.
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The UI is refreshed whether or not the document is tracked or the check-out was allowed;
        /// errors are logged and reported to the provider.
        /// </summary>
        protected virtual void HandleCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    if (this.taskProvider.CanBeCheckedOut(docId))
                    {
                        this.taskProvider.CheckOutOfficeDoc(docId, doc.FullName);
                    }
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        protected virtual void HandleLFMetadata()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    if (this.taskProvider.CanMetadataBeModified(docId))
                    {
                        // The active window handle is passed on as the owner of the metadata
                        // dialog.
                        IntPtr parent = this.GetActiveWindowHandle();
                        this.taskProvider.ShowLFMetadata(parent, docId, doc.FullName);
                    }
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Unlike the other commands, editing the version comment is not followed by a UI refresh.
        /// </summary>
        protected virtual void HandleLFVersionComments()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    if (this.taskProvider.CanVersionCommentBeEdited(docId))
                    {
                        this.taskProvider.ShowVersionComment(docId);
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// For a tracked document the provider allows to be saved as new, FilterIndex is set from
        /// the current extension and the provider gets the path and the full list of save types.
        /// </summary>
        protected virtual void HandleSaveAsNewLFDoc()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewDocument(docId))
                {
                    // if webaccess return id to null, and can be saved as new document, plug-in should create new doc identity and open.
                    int selectedSaveTypeIndex = this.GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = selectedSaveTypeIndex;
                    this.taskProvider.SaveAsNewLFDoc(docId, doc.FullName, this.GetSupportedSaveTypes());
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Same flow as HandleSaveAsNewLFDoc, but gated by CanBeSavedAsNewInLinkGroup and sent to
        /// SaveAsNewInEvsaTroGroup.
        /// </summary>
        protected virtual void HandleSaveAsNewInEvsaTroGroup()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewInLinkGroup(docId))
                {
                    // if webaccess return id to null, and can be saved as new document, plug-in should create new doc identity and open.
                    int selectedSaveTypeIndex = this.GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = selectedSaveTypeIndex;
                    this.taskProvider.SaveAsNewInEvsaTroGroup(docId, doc.FullName, this.GetSupportedSaveTypes());
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// No save type index is computed here; the provider receives only the identity.
        /// </summary>
        protected virtual void HandleSaveAsNewLFVersion()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanBeSavedAsNewVersion(docId))
                {
                    this.taskProvider.SaveAsNewLFVersion(docId);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// No permission check comes first: any tracked document is sent to SaveAsNewToLF, with
        /// false for its last argument.
        /// </summary>
        protected virtual void HandleSaveToLF()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();

                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    int selectedSaveTypeIndex = this.GetDefaultSaveTypeIndex(doc.FullName);
                    docId.FilterIndex = selectedSaveTypeIndex;
                    this.taskProvider.SaveAsNewToLF(docId, doc.FullName, this.GetSupportedSaveTypes(), false);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Undoing a check-out runs only when the provider allows it; the UI is refreshed
        /// afterwards either way.
        /// </summary>
        protected virtual void HandleUndoCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
                if (this.docCollection.TryGetWordDocumentId(doc, out docId) && this.taskProvider.CanCheckOutBeUndone(docId))
                {
                    this.taskProvider.UndoCheckOutOfficeDoc(docId, doc.FullName);
                }

                this.OnUpdateWordUI();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        protected virtual void HandleAboutInformation()
        {
            // Stays empty when there is no tracked active document or the lookup throws; ShowAbout
            // is called outside the try, so the About box is shown in every case.
            string addinInfo = string.Empty;
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    addinInfo = this.taskProvider.GetAdditionalInformation(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }

            ((PluginTaskProviderBase)this.taskProvider).ShowAbout(addinInfo);
        }

        /// <summary>
        /// Errors in this and the next two handlers are only logged and not reported to the
        /// provider.
        /// </summary>
        protected virtual void HandleCustomProperty(string customPropertyId)
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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

        protected virtual void HandleRefreshCustomProperty()
        {
            try
            {
                // Also called from TaskProvider_BeforeSaveToLF when AutoUpdateToken is set, and
                // then works on the active document.
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    this.taskProvider.RefreshCustomProperty(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        protected virtual void HandleAddVersionForNewVersion(bool dontCheckIn)
        {
            try
            {
                // Also called from TaskProvider_BeforeSaveToLF when UseNextVersionNumber is set,
                // with the request's DontCheckIn flag.
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
                DocIdentity docId;
                if (this.docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    this.taskProvider.HandleAddVersionForNewVersion(docId, dontCheckIn);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Empty default; derived classes may override it.
        /// </summary>
        protected virtual void HandleDebugInformation()
        {
        }

        /// <summary>
        /// Every Can and Is query below returns false when there is no active document, when it is
        /// not tracked, or when the lookup throws; only a tracked document is put to the provider.
        /// </summary>
        protected virtual bool CanCurrentDocBeCheckedIn()
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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

        protected virtual bool CanCurrentDocBeSavedAsNewVersion()
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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

        protected virtual bool IsCurrentDocFromObnevio()
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
        /// Both this and CanInsertCustomProperty are true exactly for documents the provider
        /// reports as Obnevio documents.
        /// </summary>
        protected virtual bool CanUpdateCustomProperty()
        {
            try
            {
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
                Microsoft.Office.Interop.Word.Document doc = this.GetActiveDocument();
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
        #endregion Event handler sample

        #region Dispose Pattern
        /// <summary>
        /// Managed members are disposed and set to null only when disposing is true; the COM
        /// application is released on both paths. Setting each to null makes a second call skip
        /// what was already released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.docCollection != null)
                {
                    this.docCollection.Dispose();
                    this.docCollection = null;
                }

                if (null != this.taskProvider)
                {
                    this.taskProvider.Dispose();
                    this.taskProvider = null;
                }

                if (null != this.monitorProvider)
                {
                    this.monitorProvider.Dispose();
                    this.monitorProvider = null;
                }
            }

            if (null != this.application)
            {
                Marshal.ReleaseComObject(this.application);
                this.application = null;
            }
        }
        #endregion Dispose Pattern

        #region Helper methods

        /// <summary>
        /// Application caption. It would like "Word unknown version".
        /// </summary>
        protected virtual string ApplicationCaption
        {
            get
            {
                // Default caption for trace messages from the monitor handlers; derived classes
                // override it.
                return "Word unknown version";
            }
        }

        // FindWindow method cannot resolve window which is not top-level
        // For E_2517 workaround
        protected IntPtr GetWindowHandleFromCaptain(string captain)
        {
            // Looks up a top-level window with the class name OpusApp whose title is the caption
            // followed by " - Microsoft Word". A window that is not found, or an exception (which
            // is logged), gives IntPtr.Zero.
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
            // Returns the active window of the calling thread through SystemMethod, used as the
            // owner handle for dialogs.
            return SystemMethod.GetActiveWindow();
        }

        protected virtual Microsoft.Office.Interop.Word.Document GetActiveDocument()
        {
            try
            {
                // ActiveDocument throws when Word has no open document; that case returns null,
                // and callers' lookups then fail.
                return this.application.ActiveDocument;
            }
            catch
            {
                // no doc
            }

            return null;
        }

        protected void CloseDocument(Microsoft.Office.Interop.Word.Document doc)
        {
            if (doc != null)
            {
                // A null doc skips the close but still reaches the check below.
                doc.Close(Missing.Value, Missing.Value, Missing.Value);
            }

            // When no documents remain, Alt+F4 is sent to the foreground window to close Word.
            if (application.Documents.Count == 0)
            {
                System.Windows.Forms.SendKeys.SendWait("%{F4}");
            }
        }

        protected object GetFileFormatByExtension(string extension)
        {
            List<KeyValuePair<string, object>> supportedFormats = GetSupportedFileFormats();
            // Keys are matched to the extension including its dot, ignoring case. With no match,
            // Find returns a default KeyValuePair whose Value is null, which
            // TaskProvider_SaveAsLocalFile turns into Missing.
            return supportedFormats.Find(format => string.Compare(format.Key, extension, true) == 0).Value;
        }

        protected void DiscardWordDocumentChanges(Microsoft.Office.Interop.Word.Document docObject)
        {
            // Mark the document as saved so its pending changes are not kept.
            docObject.Saved = true;
        }

        protected bool IsWordDocumentChanged(Microsoft.Office.Interop.Word.Document docObject)
        {
            return !docObject.Saved;
        }

        protected void ExtractText(Microsoft.Office.Interop.Word.Document doc, string textPath)
        {
            // True when the document had unsaved edits before extraction; a clean document is
            // marked saved again at the end, so extraction alone does not make it look edited.
            bool changesSavedBeforeExtraction = !doc.Saved;

            try
            {
                object missing = Type.Missing;
                object wdGoToPage = WdGoToItem.wdGoToPage;
                object wdGoToNext = WdGoToDirection.wdGoToNext;
                object count = -1;
                object what = "\\page";

                // Overwrites textPath with UTF-16 text. Pages are separated by form feeds, and an
                // empty page adds a single form feed of its own.
                using (StreamWriter fileText = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    Range wdRange = doc.Content;
                    int totalPage = doc.ComputeStatistics(WdStatistic.wdStatisticPages, System.Reflection.Missing.Value);
                    // Goes to the first page; the GoTo on the next line with the "\page" name then
                    // gives the whole range of that page.
                    Range pageOneRange = doc.GoTo(ref wdGoToPage, ref wdGoToNext, ref missing, ref missing);
                    Range currentRange = pageOneRange.GoTo(ref count, ref missing, ref missing, ref what);

                    // Each page's range is compared with the next page's range. Example with three
                    // pages where page 2 has the same range as page 3: page 1 writes its text and
                    // a form feed, page 2 writes only a form feed, page 3 writes its text with no
                    // form feed after it, giving text1, two form feeds, text3.
                    for (int pageNumber = 1; pageNumber <= totalPage; pageNumber++)
                    {
                        Range nextRange = null;

                        // The last page has no next page, so nextRange stays null there and its
                        // text is written without a separator.
                        if (pageNumber < totalPage)
                        {
                            object obj = pageNumber + 1;
                            pageOneRange = doc.GoTo(ref wdGoToPage, ref wdGoToNext, ref obj, ref missing);
                            nextRange = pageOneRange.GoTo(ref count, ref missing, ref missing, ref what);

                            if (currentRange.Start == nextRange.Start && currentRange.End == nextRange.End)
                            {
                                // It is an empty page, by convention a \f is used to indicated an empty page in a text file.
                                fileText.Write('\f');
                                currentRange = nextRange;
                                continue;
                            }
                        }

                        string pageContent = currentRange.Text;
                        fileText.Write(pageContent);
                        if (pageNumber != totalPage)
                        {
                            fileText.Write('\f');
                        }

                        currentRange = nextRange;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part way through is only traced; the text file may be left incomplete.
                EventLogger.TraceDebug(ex);
            }

            // Not change the saved flag if there is othing changed in word application.
            if (!changesSavedBeforeExtraction)
            {
                doc.Saved = true;
            }
        }

        /// <summary>
        /// Opens docPath separately, read-only, hidden, without adding it to recent files and
        /// without the encoding dialog, then writes its pages to textPath like the other overload.
        /// The finally block always closes the document without saving, releases its COM reference
        /// and restores Word's alert level.
        /// </summary>
        protected void ExtractText(string docPath, string textPath)
        {
            Microsoft.Office.Interop.Word.Document doc = null;
            object filename = docPath;
            object missing = Type.Missing;
            object trueValue = true;
            object doNotSaveChangeWhenClose = false;
            // Saved before the try so that the finally block can restore it even when opening
            // fails.
            WdAlertLevel previousActiveStat = this.application.DisplayAlerts;
            try
            {
                doc = this.application.Documents.Open(
                        ref filename, ref doNotSaveChangeWhenClose, ref trueValue, ref doNotSaveChangeWhenClose, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref doNotSaveChangeWhenClose, ref missing,
                        ref missing, ref trueValue, ref missing);

                // Disable Word Alert while auto submit extracted text.
                this.application.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                object wdGoToPage = WdGoToItem.wdGoToPage;
                object wdGoToNext = WdGoToDirection.wdGoToNext;
                object count = -1;
                object what = "\\page";

                using (StreamWriter fileText = new StreamWriter(textPath, false, Encoding.Unicode))
                {
                    Range wdRange = doc.Content;
                    int totalPage = doc.ComputeStatistics(WdStatistic.wdStatisticPages, System.Reflection.Missing.Value);
                    Range pageOneRange = doc.GoTo(ref wdGoToPage, ref wdGoToNext, ref missing, ref missing);
                    Range currentRange = pageOneRange.GoTo(ref count, ref missing, ref missing, ref what);

                    for (int pageNumber = 1; pageNumber <= totalPage; pageNumber++)
                    {
                        Range nextRange = null;

                        if (pageNumber < totalPage)
                        {
                            object obj = pageNumber + 1;
                            pageOneRange = doc.GoTo(ref wdGoToPage, ref wdGoToNext, ref obj, ref missing);
                            nextRange = pageOneRange.GoTo(ref count, ref missing, ref missing, ref what);

                            if (currentRange.Start == nextRange.Start && currentRange.End == nextRange.End)
                            {
                                // It is an empty page, by convention a \f is used to indicated an empty page in a text file.
                                fileText.Write('\f');
                                currentRange = nextRange;
                                continue;
                            }
                        }

                        string pageContent = currentRange.Text;
                        fileText.Write(pageContent);
                        if (pageNumber != totalPage)
                        {
                            fileText.Write('\f');
                        }

                        currentRange = nextRange;
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            finally
            {
                if (null != doc)
                {
                    doc.Close(ref doNotSaveChangeWhenClose, ref missing, ref missing);
                    Marshal.ReleaseComObject(doc);
                }

                this.application.DisplayAlerts = previousActiveStat;
            }
        }
        #endregion Helper methods

        #region Implement IMonitorHost

        /// <summary>
        /// Returns the active document's identity and full path when it is tracked, otherwise null;
        /// a lookup failure is traced and also gives null.
        /// </summary>
        public MonitorInfo GetMonitorInfo()
        {
            string fullPath = null;
            DocIdentity docId = null;
            try
            {
                var doc = GetActiveDocument();
                if (docCollection.TryGetWordDocumentId(doc, out docId))
                {
                    fullPath = doc.FullName;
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
                FullPath = fullPath,
            };
        }

        #endregion Implement IMonitorHost

        #region Implement ISaverProxy

        /// <summary>
        /// Closes every open document, unregisters the Word event handlers, disposes the shared
        /// TempFileManager, then disposes the managed members and releases the application. The
        /// close step only traces its own failure, so the rest always runs.
        /// </summary>
        public void Dispose()
        {
            try
            {
                application.Documents.Close(Missing.Value, Missing.Value, Missing.Value);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            this.UnregisterEventHandlers();
            TempFileManager.Instance.Dispose();
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string OpenDocument(string path, bool activate)
        {
            // Returns null without opening anything when the path is empty or no file exists
            // there.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            Microsoft.Office.Interop.Word.Document doc;
            object filename = path;
            doc = this.application.Documents.Open(ref filename, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value);

            // Activation needs the top-level window found from the new window's caption; if no
            // handle is found, the document stays open but is not brought forward.
            if (activate)
            {
                IntPtr hwnd = GetWindowHandleFromCaptain(doc.ActiveWindow.Caption);
                if (hwnd != IntPtr.Zero)
                {
                    SystemMethod.BringWindowToTop(hwnd);
                    SystemMethod.SetForegroundWindow(hwnd);
                    SystemMethod.ShowWindowAsync(hwnd, SwShowMaximized);
                }
            }

            // The input path is returned, not the document's FullName.
            return path;
        }

        public string GetSupportedFilter()
        {
            // Built only from the open types the subclass supports.
            return DocumentSaveType.Format(this.GetSupportedOpenTypes());
        }

        public void EnterSilentMode()
        {
            // The flag is kept on the monitor; after disposal both silent-mode calls do nothing.
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = true;
            }
        }

        public void LeaveSilentMode()
        {
            if (this.monitorProvider != null)
            {
                this.monitorProvider.SilentMode = false;
            }
        }

        /// <summary>
        /// Try close application.
        /// </summary>
        public void TryCloseApplication()
        {
            // Same condition as the end of CloseDocument: Alt+F4 is sent only when Word has no
            // documents left.
            if (application.Documents.Count == 0)
            {
                System.Windows.Forms.SendKeys.SendWait("%{F4}");
            }
        }

        #region abstract methods
        /// <summary>
        /// Saves doc locally and returns the resulting file name; TaskProvider_BeforeSaveToLF
        /// copies that file and reports its extension, and an empty return makes it fall back to
        /// doc.FullName.
        /// </summary>
        protected abstract string SaveDocumentLocally(Microsoft.Office.Interop.Word.Document doc, string saveName, string saveAsExtension, out bool hasChanges);

        protected abstract void CompareVersionChanges(string prevVersion, string curVersion, string diffPath);

        protected abstract void OpenDocumentInNewWindow(string path);

        public abstract List<DocumentSaveType> GetSupportedOpenTypes();

        /// <summary>
        /// The order of this list fixes the indices GetDefaultSaveTypeIndex returns and FilterIndex
        /// stores.
        /// </summary>
        protected abstract List<DocumentSaveType> GetSupportedSaveTypes();

        /// <summary>
        /// Used only when a document path has no extension.
        /// </summary>
        protected abstract string GetDefaultSaveExtension();

        /// <summary>
        /// Each key is a dotted extension compared without case, and each value is passed as the
        /// FileFormat argument of Document.SaveAs.
        /// </summary>
        protected abstract List<KeyValuePair<string, object>> GetSupportedFileFormats();

        protected abstract void WordDocumentOpenCore(Microsoft.Office.Interop.Word.Document doc);

        protected abstract void WordDocumentBeforeCloseCore(Microsoft.Office.Interop.Word.Document doc, ref bool cancel);

        protected abstract void WordWindowActivateCore(Microsoft.Office.Interop.Word.Document doc, Microsoft.Office.Interop.Word.Window wn);

        /// <summary>
        /// Called after most commands and monitor notifications to refresh the plugin's controls.
        /// </summary>
        protected abstract void OnUpdateWordUI();
        #endregion
        #endregion
    }
}
