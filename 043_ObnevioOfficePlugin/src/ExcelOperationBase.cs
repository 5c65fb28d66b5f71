/*
 * Connects an Excel Application COM object to the plugin's document task layer. A task provider
 * raises requests such as open, close, save to LF, compare and update custom property, and this
 * class carries them out on Excel workbooks. A document monitor created with this object as its
 * host reports saves and schedules, which are passed back to the task provider. The Handle and
 * CanCurrent members resolve the active workbook to a DocIdentity through the shared workbook
 * collection, then instruct or query the task provider, and they log failures instead of throwing.
 * Derived classes supply saving, file formats, comparison and the bodies of the Excel event
 * handlers through the abstract members.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Serves as the IMonitorHost for its own DocumentMonitorProvider through GetMonitorInfo, and
    /// as the document saver that task-provider events call into.
    /// </summary>
    abstract class ExcelOperationBase : IMonitorHost, ILfDocumentSaver, IDisposable
    {
        #region Constants
        /// <summary>
        /// The constructor compares the parent process name with this value, and on a match it
        /// closes the workbooks Excel opened at startup.
        /// </summary>
        private const string OBNEVIO_OFFICEPLUGIN_WEBACCESS_MONITOR = "Obnevio.OfficePlugin.WebAccess.Monitor";
        private const string EXCEL_UNKNOWN_VERSION = "Excel unknown version";
        /// <summary>
        /// SendKeys notation, in which % stands for Alt and ^ stands for Ctrl.
        /// </summary>
        private const string KEY_ALT_F4 = "%{F4}";
        private const string KEY_CTRL_V = "^v";
        private const string AFTER_SAVE_AS = "AfterSaveAs";
        private const string AFTER_SAVE = "AfterSave";
        private const string WORKSHEET_MENU_BAR = "Worksheet Menu Bar";
        private const string O_MAIN = "OMain";
        private const string XL_MAIN = "XLMain";
        /// <summary>
        /// Window class searched for by GetMonitorInfo; while any window of this class exists, no
        /// monitor info is produced.
        /// </summary>
        private const string BOSA_SDM_XL9 = "bosa_sdm_XL9";
        /// <summary>
        /// Win32 ShowWindow command value passed to ShowWindowAsync so that the Excel window is
        /// maximized.
        /// </summary>
        private const int SW_SHOWMAXIMIZED = 3;
        #endregion

        #region Fields
        /// <summary>
        /// The Excel instance this object drives; Dispose(bool) drops every COM reference to it and
        /// then sets it to null.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Application application;
        /// <summary>
        /// Maps Excel workbooks to DocIdentity values; every handler and query resolves the active
        /// workbook through it.
        /// </summary>
        protected ExcelWorkbookCollection workBookCollection = new ExcelWorkbookCollection();
        /// <summary>
        /// Created at field initialization so the constructor can subscribe to its events before
        /// anything else runs.
        /// </summary>
        protected OfficePluginTaskProvider taskProvider = new OfficePluginTaskProvider();
        /// <summary>
        /// Created at the end of the constructor; EnterSilentMode and LeaveSilentMode toggle its
        /// SilentMode flag.
        /// </summary>
        protected DocumentMonitorProvider monitorProvider;
        #endregion

        #region Abstract methods
        /// <summary>
        /// Reached only through the CompareDocument event, which is subscribed only when the
        /// spreadsheet dependency file exists.
        /// </summary>
        protected abstract void CompareVersionChanges(string prevVersion, string curVersion, string diffPath);
        /// <summary>
        /// Returns the path that was written and reports through hasChanges; an empty return makes
        /// TaskProvider_BeforeSaveToLF fall back to the workbook's FullName.
        /// </summary>
        protected abstract string SaveWorkbookLocally(Workbook workBook, string saveName, string saveAsExtension, out bool hasChanges);
        /// <summary>
        /// Order matters: GetDefaultSaveTypeIndex returns a position in this list, and that
        /// position becomes DocIdentity.FilterIndex.
        /// </summary>
        protected abstract List<DocumentSaveType> GetSupportedSaveTypes();
        protected abstract string GetDefaultSaveExtension();
        /// <summary>
        /// Each Key is an extension that GetFileFormatByExtension compares without regard to case;
        /// the Value is the format object it returns.
        /// </summary>
        protected abstract List<KeyValuePair<string, object>> GetSupportedFileFormats(); 
        protected abstract void ExcelWorkbookOpenCore(Workbook workBook);
        protected abstract void ExcelWorkbookBeforeCloseCore(Workbook workBook, ref bool cancel);
        protected abstract void ExcelWindowActivateCore(Workbook workBook, Window wn);
        protected abstract void OnChangeSaveDestination();
        public abstract List<DocumentSaveType> GetSupportedOpenTypes(); 
        #endregion

        #region Abstract properties
        /// <summary>
        /// Appears only in the trace messages written by the monitor event handlers.
        /// </summary>
        protected virtual string ApplicationCaption
        {
            get { return EXCEL_UNKNOWN_VERSION; }
        }
        #endregion

        #region Constructors and destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelOperationBase"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        protected ExcelOperationBase(Microsoft.Office.Interop.Excel.Application application)
        {
            // Turns on visual styles for the Windows Forms UI shown in this process; it must run
            // before any controls are created for it to take effect.
            System.Windows.Forms.Application.EnableVisualStyles();

            this.application = application ?? throw new ArgumentNullException(nameof(application));

            // The parent-process check and the startup cleanup only trace their failures, for
            // example when there is no active workbook, so construction always goes on to
            // subscribe to events.
            try
            {
                Process parent = Obnevio.OfficePlugin.Base.Utility.SystemMethod.ParentProcessUtilities.GetParentProcess();

                if (parent.ProcessName == OBNEVIO_OFFICEPLUGIN_WEBACCESS_MONITOR)
                {
                    _Workbook currentWorkbook = null;
                    try
                    {
                        // ActiveWorkbook can be null when nothing is open; the next line then
                        // throws, the empty catch swallows it, and Workbooks.Close still runs.
                        currentWorkbook = application.ActiveWorkbook;
                        currentWorkbook.Saved = true;
                        currentWorkbook.Activate();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (null != currentWorkbook)
                        {
                            // Releases only the reference taken in this block, not the
                            // application.
                            if (System.Runtime.InteropServices.Marshal.IsComObject(currentWorkbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(currentWorkbook);
                        }
                    }
                    // Marking the active workbook Saved beforehand keeps Excel from asking to save
                    // it during this close.
                    application.Workbooks.Close();
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            taskProvider.OpenDocument += TaskProvider_OpenDocument;
            taskProvider.CloseDocument += TaskProvider_CloseDocument;
            taskProvider.BeforeSaveToLF += TaskProvider_BeforeSaveToLF;
            taskProvider.OpenDocumentInNewWindow += TaskProvider_OpenDocumentInNewWindow;
            taskProvider.UpdateCustomProperty += TaskProvider_UpdateCustomProperty;
            // CompareDocument is wired only when GetSpreadSheetPath returns a non-empty path to an
            // existing file; otherwise compare requests never reach CompareVersionChanges.
            string dependencyAssembly = OfficeUtil.GetSpreadSheetPath();
            bool isPspdfkitPresent = !string.IsNullOrEmpty(dependencyAssembly) && LongFile.Exists(dependencyAssembly);
            if (isPspdfkitPresent)
            {
                taskProvider.CompareDocument += TaskProvider_CompareDocument;
            }
            // Constructed after the task provider handlers are attached; it receives this object
            // as host so it can call GetMonitorInfo.
            monitorProvider = new DocumentMonitorProvider(this);
            monitorProvider.AfterSave += MonitorProvider_AfterSave;
            monitorProvider.AfterSaveAs += MonitorProvider_AfterSaveAs;
            monitorProvider.Schedule += MonitorProvider_Schedule;
        }

        private void TaskProvider_CompareDocument(object sender, CompareDocumentsEventArgs e)
        {
            // Passes the base, modified and diff file paths in that order to the derived
            // comparison.
            CompareVersionChanges(e.BaseFile, e.ModifiedFile, e.DiffFile);
        }
        /// <summary>
        /// Finalizes an instance of the <see cref="ExcelOperationBase"/> class.
        /// </summary>
        ~ExcelOperationBase()
        {
            // Passing false skips the managed providers and only releases the application COM
            // reference.
            Dispose(false);
        }
        #endregion

        #region TaskProvider events
        /// <summary>
        /// e.Handler is invoked with null to produce the property definition. Nothing happens
        /// unless InsertMode is set and the value is non-empty. The property is then stored on the
        /// workbook, and its value is pasted at the current Excel selection through the clipboard
        /// and Ctrl+V.
        /// </summary>
        private void TaskProvider_UpdateCustomProperty(object sender, CustomPropertyEventArgs e)
        {
            if (null == e.Handler)
            {
                return;
            }

            Workbook workBook = workBookCollection.GetExcelWorkbook(e.DocId);

            if (e.InsertMode)
            {
                CustomPropertyDefinition customPropertyDefinition = e.Handler(null);

                if (null != customPropertyDefinition && !string.IsNullOrEmpty(customPropertyDefinition.Value))
                {
                    UpdateCustomDocumentProperty(workBook, customPropertyDefinition.InvariableName, customPropertyDefinition.Value);

                    // Replaces the user's clipboard contents; the empty-value check above matters
                    // because Clipboard.SetText throws on an empty string.
                    Clipboard.SetText(customPropertyDefinition.Value);
                    // The paste works only if Excel has keyboard focus when the keystrokes arrive.
                    application.SendKeys(KEY_CTRL_V);
                }
            }
        }
        /// <summary>
        /// Looks for an existing property whose name matches without regard to case and overwrites
        /// its value. The isNewProperty flag is set when such a match is found, and a new string
        /// property that is not linked to content is added only while it stays false.
        /// </summary>
        private void UpdateCustomDocumentProperty(Workbook doc, string name, string value)
        {
            DocumentProperties properties = doc.CustomDocumentProperties as DocumentProperties;
            if (null != properties)
            {
                bool isNewProperty = false;
                foreach (DocumentProperty property in properties)
                {
                    if (string.Compare(property.Name, name, true) == 0)
                    {
                        property.Value = value;
                        isNewProperty = true;
                        break;
                    }
                }

                if (!isNewProperty)
                {
                    properties.Add(name, false, MsoDocProperties.msoPropertyTypeString, value);
                }
            }
            else
            {
                // Raised when CustomDocumentProperties does not cast to DocumentProperties, with
                // the property name formatted into the resource message.
                throw new Exception(string.Format(Obnevio.OfficePlugin.Resource.Properties.Resources.CustomProperty_CouldNotAdd, name));
            }
        }

        /// <summary>
        /// Tells the task provider the new path first, so that OnChangeSaveDestination refreshes
        /// against the updated state.
        /// </summary>
        private void MonitorProvider_AfterSaveAs(DocIdentity docId, string fullPath)
        {
            taskProvider.AfterSaveAs(docId, fullPath);
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", AFTER_SAVE_AS, ApplicationCaption);
            OnChangeSaveDestination();
        }
        private void MonitorProvider_Schedule(DocIdentity docId, string fullPath)
        {
            // The task provider reports whether an upload is pending for this document.
            bool pendingUpload = taskProvider.Schedule(docId, fullPath, this.GetSupportedSaveTypes());
            if (pendingUpload)
            {
                if (!docId.PendingClose)
                {
                    OnChangeSaveDestination();
                }
                else
                {
                    // Closes whichever workbook is active at this moment; CloseWorkbook also sends
                    // Alt+F4 when this leaves no workbooks open.
                    this.CloseWorkbook(this.GetActiveWorkbook());
                }
            }
        }
        private void MonitorProvider_AfterSave(DocIdentity docId, string fullPath)
        {
            EventLogger.TraceDebug("Event '{0}' of MonitorProvider occurs in {1}.", AFTER_SAVE, ApplicationCaption);
            
            Workbook workbook = workBookCollection.GetExcelWorkbook(docId);
            // Turns alerts back on after ExcelWorkbookBeforeSave switched them off for repository
            // documents.
            workbook.Application.DisplayAlerts = true;
            taskProvider.AfterSave(docId, fullPath, this.GetSupportedSaveTypes(), true);
            OnChangeSaveDestination();
        }
        private void TaskProvider_CloseDocument(object sender, DocIdentityEventArgs e)
        {
            Workbook workBook = workBookCollection.GetExcelWorkbook(e.DocId);
            // Passing false as SaveChanges discards any unsaved edits without a prompt.
            object SaveChanges = false;
            workBook.Close(SaveChanges, System.Type.Missing, System.Type.Missing);
        }
        /// <summary>
        /// Starts a separate, visible Excel instance and opens the long-path form there. The path
        /// is added to this instance's recent files, and the new instance's wrapper is fully
        /// released. The forced collection and wait then let the released wrappers finalize.
        /// </summary>
        private void TaskProvider_OpenDocumentInNewWindow(object sender, DocIdentityEventArgs e)
        {
            Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.ApplicationClass();
            app.Visible = true;

            string path = LongPath.ToLongPathName(e.NewPath);
            app.Workbooks.Open(path, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
            application.RecentFiles.Add(path);
            if (System.Runtime.InteropServices.Marshal.IsComObject(app)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(app);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        
        private void TaskProvider_OpenDocument(object sender, DocIdentityEventArgs e)
        {
            // This instance opens the short-path form, unlike the new-window handler, and the
            // short form is also what goes into RecentFiles.
            string path = LongPath.ToShortPathName(e.NewPath);
            application.Workbooks.Open(path, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
            application.RecentFiles.Add(path);
        }

        /// <summary>
        /// Works in this order: record whether there are unsaved changes, optionally extract text,
        /// then discard or save locally, pick the path to copy, copy it to DocDestination and
        /// report its extension back in e.
        /// </summary>
        private void TaskProvider_BeforeSaveToLF(object sender, BeforeSaveToLFEventArgs e)
        {
            try
            {
                Workbook workBook = workBookCollection.GetExcelWorkbook(e.DocId);
                if (null != workBook)
                {
                    // Record whether current document has changes.
                    e.HasChanges = !workBook.Saved;

                    // Extract text from document, and save to specific file.
                    if (e.ExtractText && !string.IsNullOrEmpty(e.TextDestination))
                    {
                        ExtractText(workBook, e.TextDestination);
                    }

                    // Then handle save to LF
                    string savedPath = string.Empty;
                    // Discarding only sets the Saved flag, so savedPath stays empty and the last
                    // file written to disk is what gets copied.
                    if (e.DiscardChange)
                    {
                        DiscardExcelWorkbookChanges(workBook);
                    }
                    else if (e.ExtraSave)
                    {
                        // At least once local changes are saved
                        if (e.DocumentInitialization)
                        {
                            // During initialization, a workbook with no unsaved changes is still
                            // saved once locally. Its returned path is ignored, so FullName is
                            // used, and e.HasChanges keeps the false value set above.
                            if (workBook.Saved)
                            {
                                bool hasChanges;
                                SaveWorkbookLocally(workBook, e.SaveName, e.SaveAsExtension, out hasChanges);
                            }
                        }
                        else
                        {
                            bool hasChanges;
                            // Outside initialization, every extra save writes the file, and the
                            // derived class's hasChanges replaces the value taken from Saved.
                            savedPath = SaveWorkbookLocally(workBook, e.SaveName, e.SaveAsExtension, out hasChanges);
                            e.HasChanges = hasChanges;
                        }
                    }
                    if (string.IsNullOrEmpty(savedPath))
                    {
                        // Also covers the case where neither discard nor extra save applies.
                        savedPath = workBook.FullName;
                    }

                    if (!string.IsNullOrEmpty(e.DocDestination))
                    {
                        IOUtil.CopyFile(savedPath, e.DocDestination, false);
                    }

                    // Update variables by return values.
                    e.SaveAsExtension = LongPath.GetExtension(savedPath);
                }
            }
            finally
            {
                // Runs whether or not the steps above threw; GetMonitorInfo returns null when the
                // active workbook is not tracked.
                monitorProvider.ResetMonitorChecksum(GetMonitorInfo());
            }
        }
        #endregion

        /// <summary>
        /// True only for a tracked active workbook that the task provider reports as one of its
        /// documents; an exception is logged and gives false.
        /// </summary>
        protected virtual bool CanInsertCustomProperty()
        {
            try
            {
                // May be null when no workbook is active; the null is passed on to
                // TryGetExcelWorkbookId.
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Hands the chosen property id to the task provider for the tracked active workbook;
        /// errors are logged only.
        /// </summary>
        protected virtual void HandleCustomProperty(string customPropertyId)
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    taskProvider.InsertCustomProperty(docId, customPropertyId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        protected virtual void HandleCheckInToLF()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = this.GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanBeCheckedIn(docId))
                {
                    // FilterIndex is set from the workbook's extension before check-in, so the
                    // save-type list starts on the matching format.
                    int defaultFilterIndex = this.GetDefaultSaveTypeIndex(workBook.FullName);
                    docId.FilterIndex = defaultFilterIndex;
                    taskProvider.CheckInOfficeDoc(docId, workBook.FullName, this.GetSupportedSaveTypes());
                }

                //Close document unless it is known and no pending close is set!
                if (docId != null && !docId.PendingClose)
                {
                    OnChangeSaveDestination();
                }
                else
                {
                    // Also reached when the lookup left docId null. CloseWorkbook does nothing to
                    // a null workbook, but it still sends Alt+F4 when no workbooks remain.
                    this.CloseWorkbook(workBook);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                // docId is still null here if the failure happened before or during the lookup.
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Checks the document out when allowed, and refreshes the save destination in either case.
        /// </summary>
        protected virtual void HandleCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanBeCheckedOut(docId))
                {
                    taskProvider.CheckOutOfficeDoc(docId, workBook.FullName);
                }

                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The metadata dialog gets Excel's main window handle as its parent.
        /// </summary>
        protected virtual void HandleLFMetadata()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanMetadataBeModified(docId))
                {
                    taskProvider.ShowLFMetadata(application.Hwnd, docId, workBook.FullName);
                }

                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Unlike the other handlers, it does not call OnChangeSaveDestination afterwards.
        /// </summary>
        protected virtual void HandleLFVersionComments()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanVersionCommentBeEdited(docId))
                {
                    taskProvider.ShowVersionComment(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Same flow as check-in: set FilterIndex from the extension, save through the task
        /// provider when allowed, then refresh.
        /// </summary>
        protected virtual void HandleSaveAsNewLFDoc()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = this.GetActiveWorkbook();
                if (this.workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && this.taskProvider.CanBeSavedAsNewDocument(docId))
                {
                    int defaultFilterIndex = this.GetDefaultSaveTypeIndex(workBook.FullName);
                    docId.FilterIndex = defaultFilterIndex;
                    this.taskProvider.SaveAsNewLFDoc(docId, workBook.FullName, this.GetSupportedSaveTypes());
                }
                this.OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Returns the position of the first supported save type whose Extension matches the file's
        /// extension, ignoring case. A path without an extension uses GetDefaultSaveExtension
        /// instead. For types listed A, B, C where only C matches, the result is 2; with no match
        /// the result is 0, so the first type acts as the fallback.
        /// </summary>
        private int GetDefaultSaveTypeIndex(string fullPath)
        {
            //Get default save type index by extension.
            string extension = LongPath.GetExtension(fullPath);
            List<DocumentSaveType> supportsTypes = this.GetSupportedSaveTypes();
            if (string.IsNullOrEmpty(extension))
            {
                extension = this.GetDefaultSaveExtension();
            }

            int index = 0;
            foreach (DocumentSaveType saveType in supportsTypes)
            {
                if (string.Compare(saveType.Extension, extension, true) == 0)
                {
                    return index;
                }
                index++;
            }
            return 0;
        }

        /// <summary>
        /// Checks CanBeSavedAsNewInLinkGroup, then saves through SaveAsNewInEvsaTroGroup with a
        /// FilterIndex derived from the extension.
        /// </summary>
        protected virtual void HandleSaveAsNewInEvsaTroGroup()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = this.GetActiveWorkbook();
                if (this.workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && this.taskProvider.CanBeSavedAsNewInLinkGroup(docId))
                {
                    int defaultFilterIndex = this.GetDefaultSaveTypeIndex(workBook.FullName);
                    docId.FilterIndex = defaultFilterIndex;
                    this.taskProvider.SaveAsNewInEvsaTroGroup(docId, workBook.FullName, this.GetSupportedSaveTypes());
                }
                this.OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                this.taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Overwrites without setting a FilterIndex, because only the document id is passed on.
        /// </summary>
        protected virtual void HandleOverwrite()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanBeSavedAsOverwrite(docId))
                {
                    taskProvider.Overwrite(docId);
                }
                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Saves a new version through the task provider when allowed, then refreshes the
        /// destination.
        /// </summary>
        protected virtual void HandleSaveAsNewLFVersion()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanBeSavedAsNewVersion(docId))
                {
                    taskProvider.SaveAsNewLFVersion(docId);
                }
                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The only save handler with no Can check first: any tracked workbook is sent to
        /// SaveAsNewToLF.
        /// </summary>
        protected virtual void HandleSaveToLF()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = this.GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    int defaultFilterIndex = this.GetDefaultSaveTypeIndex(workBook.FullName);
                    docId.FilterIndex = defaultFilterIndex;
                    taskProvider.SaveAsNewToLF(docId, workBook.FullName, this.GetSupportedSaveTypes(), false);
                }
                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// Undoes the check-out when allowed, then refreshes regardless.
        /// </summary>
        protected virtual void HandleUndoCheckOutFromLF()
        {
            DocIdentity docId = null;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true) && taskProvider.CanCheckOutBeUndone(docId))
                {
                    taskProvider.UndoCheckOutOfficeDoc(docId, workBook.FullName);
                }

                OnChangeSaveDestination();
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
                taskProvider.OnObnevioErrorOccur(docId, ex);
            }
        }

        /// <summary>
        /// The About dialog is always shown, with empty additional information when the workbook
        /// lookup fails or throws.
        /// </summary>
        protected virtual void HandleAboutInformation()
        {
            string moreInformation = string.Empty;
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    moreInformation = taskProvider.GetAdditionalInformation(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            ((PluginTaskProviderBase)taskProvider).ShowAbout(moreInformation);
        }

        /// <summary>
        /// Does nothing here; derived classes can override it.
        /// </summary>
        protected virtual void HandleDebugInformation()
        {
        }
        /// <summary>
        /// Determines whether the current document can be checked out.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the current document can be checked out; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanCurrentDocBeCheckedOut()
        {
            try
            {
                // Every CanCurrent query below follows this pattern: resolve the active workbook,
                // ask the task provider, and return false when the workbook is untracked or
                // anything throws.
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeCheckedOut(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Check-in availability for the active workbook, with false on failure.
        /// </summary>
        protected virtual bool CanCurrentDocBeCheckedIn()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeCheckedIn(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        

        /// <summary>
        /// Availability of saving the active workbook as a new document.
        /// </summary>
        protected virtual bool CanCurrentDocBeSavedAsNewDocument()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeSavedAsNewDocument(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Availability of saving into a link group, which HandleSaveAsNewInEvsaTroGroup also
        /// checks.
        /// </summary>
        protected virtual bool CanCurrentDocBeSavedAsNewInLinkGroup()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeSavedAsNewInLinkGroup(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the current document can be overwritten.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the current document can be overwritten; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanCurrentBeOverwritten()
        {
            // Not virtual, unlike the other queries, so derived classes cannot change it.
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeSavedAsOverwrite(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Availability of saving a new version, matching HandleSaveAsNewLFVersion.
        /// </summary>
        protected virtual bool CanCurrentDocBeSavedAsNewVersion()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanBeSavedAsNewVersion(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Whether the active workbook's check-out can be undone.
        /// </summary>
        protected virtual bool CanCurrentDocCheckOutBeUndone()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanCheckOutBeUndone(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Whether metadata may be edited, matching HandleLFMetadata.
        /// </summary>
        protected virtual bool CanCurrentDocMetadataBeModified()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanMetadataBeModified(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Whether version comments may be edited.
        /// </summary>
        protected virtual bool CanCurrentDocVersionCommentBeEdited()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.CanVersionCommentBeEdited(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Also called by ExcelWorkbookBeforeClose and ExcelWorkbookBeforeSave; note that it
        /// inspects the active workbook, not the workbook passed to those events.
        /// </summary>
        protected virtual bool IsCurrentDocFromObnevio()
        {
            try
            {
                Workbook workBook = GetActiveWorkbook();
                DocIdentity docId;
                if (workBookCollection.TryGetExcelWorkbookId(workBook, out docId, true))
                {
                    return taskProvider.IsObnevioDoc(docId);
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return false;
        }
        /// <summary>
        /// The managed providers are disposed and nulled only when disposing is true, so a second
        /// call skips them. The application reference is released on both paths, after which it is
        /// set to null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != workBookCollection)
                {
                    workBookCollection.Dispose();
                    workBookCollection = null;
                }

                if (null != taskProvider)
                {
                    taskProvider.Dispose();
                    taskProvider = null;
                }

                if (null != monitorProvider)
                {
                    monitorProvider.Dispose();
                    monitorProvider = null;
                }
            }

            if (null != application)
            {
                // The empty body is intended: ReleaseComObject returns the remaining count, so the
                // loop repeats until the wrapper's count reaches 0.
                do
                {
                } while (System.Runtime.InteropServices.Marshal.IsComObject(application) && System.Runtime.InteropServices.Marshal.ReleaseComObject(application) > 0);

                // Forces finalization so the released wrappers let go of Excel right away.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                application = null;
            }
        }

        /// <summary>
        /// Searches the menu bar recursively for the button with control id 18. Only a control that
        /// is found and disabled gives false; a missing control counts as interactive.
        /// </summary>
        protected bool IsInteractive()
        {
            // This menu option is disabled by Excel when the application is running a macro.
            if (application.CommandBars[WORKSHEET_MENU_BAR].FindControl(
                    MsoControlType.msoControlButton, 18, Recursive: true) is CommandBarControl commandControl
                    && !commandControl.Enabled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps the derived handler so that an exception is logged and never propagates back into
        /// the Excel event source.
        /// </summary>
        protected void ExcelWorkbookOpen(Workbook workBook)
        {
            try
            {
                ExcelWorkbookOpenCore(workBook);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        protected void ExcelWorkbookBeforeClose(Workbook workBook, ref bool cancel)
        {
            try
            {
                // An earlier handler that already cancelled the close makes this one skip all
                // work.
                if (cancel) return;
                // Read before the derived handler runs, so the later alerts decision uses the
                // state from before the close logic.
                bool isObnevioDoc = IsCurrentDocFromObnevio();
                ExcelWorkbookBeforeCloseCore(workBook, ref cancel);

                if (!isObnevioDoc)
                {
                    // Restores alerts for documents that are not from the repository after the
                    // derived handler has run.
                    workBook.Application.DisplayAlerts = true;
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        protected void ExcelWorkbookBeforeSave(Workbook oWB, bool SaveUI, ref bool Cancel)
        {   
            // Clears the silent mode that ExcelWorkbookBeforePrint sets.
            LeaveSilentMode();
    

            if (IsCurrentDocFromObnevio())
            {
                // Alerts stay off until MonitorProvider_AfterSave turns them back on.
                oWB.Application.DisplayAlerts = false;
            }

            DocIdentity docId;
            // SaveUI is false for a plain Save without the Save As dialog; such saves are flagged
            // as changes unless the save was started internally.
            if (!SaveUI && workBookCollection.TryGetExcelWorkbookId(oWB, out docId, true))
            {
                if (!docId.InnerSaveContext)
                    docId.HasChangesFromLastSuccessSave = true;
            }
        }

        protected void ExcelWindowActivate(Workbook workBook, Window wn)
        {
            try
            {
                // Window activation is the other point, besides a save, where the silent mode set
                // for printing ends.
                LeaveSilentMode();
                ExcelWindowActivateCore(workBook, wn);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        protected void ExcelWorkbookBeforePrint(Workbook workBook, ref bool Cancel)
        {
            // Printing puts the monitor into silent mode until the next window activation or save.
            EnterSilentMode();
        }

        protected IntPtr GetActiveWindowHandle()
        {
            try
            {
                //Excel standard 2003, 2007 Windows name is "XLMAIN".
                //But Maybe there are some third-part tool or extended Excel are main Windows name is "OMAIN".
                IntPtr hWin = SystemMethod.FindWindow(O_MAIN, application.Caption);

                if (hWin != IntPtr.Zero)
                {
                    return hWin;
                }

                return SystemMethod.FindWindow(XL_MAIN, application.Caption);
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Gets the active workbook.
        /// </summary>
        /// <returns>Return the active workbook.</returns>
        protected Workbook GetActiveWorkbook()
        {
            // COM errors produce null, and ActiveWorkbook itself is null when nothing is open, so
            // callers must accept null.
            try
            {
                return application.ActiveWorkbook;
            }
            catch (Exception)
            {
                return null;
            }
        }
        protected void CloseWorkbook(Workbook workBook)
        {
            if (null != workBook)
            {
                // Close with no arguments follows Excel's own handling of unsaved changes, which
                // may prompt the user.
                workBook.Close();
            }

            if (application.Workbooks.Count == 0)
            {
                // SendWait delivers Alt+F4 to the foreground window, which closes Excel once its
                // last workbook is gone.
                SendKeys.SendWait(KEY_ALT_F4);
            }
        }

        protected object GetFileFormatByExtension(string extension)
        {
            List<KeyValuePair<string, object>> formats = GetSupportedFileFormats();
            // When no key matches, Find returns a default pair whose Value is null, and that null
            // is returned.
            return formats.Find(format => string.Compare(format.Key, extension, true) == 0).Value;            
        }

        protected void DiscardExcelWorkbookChanges(Workbook workBook)
        {
            // Only clears the dirty flag; the file on disk is unchanged, and Excel no longer
            // prompts to save.
            workBook.Saved = true;
        }
        /// <summary>
        /// Writes the text of every worksheet's used range as UTF-16, replacing any existing file,
        /// with each non-empty row on its own line. A whole row that converts to a single value is
        /// written as it is. Otherwise each non-empty cell is written followed by a space.
        /// </summary>
        protected void ExtractText(Workbook copyDoc, string textPath)
        {
            using (StreamWriter sw = new StreamWriter(textPath, false, System.Text.Encoding.Unicode))
            {
                int sheetsCount = copyDoc.Worksheets.Count;
                for (int i = 1; i <= sheetsCount; i++)
                {
                    Worksheet worksheet = copyDoc.Worksheets[i] as Worksheet;
                    Range usedRange = worksheet.UsedRange;

                    Range rows = usedRange.Rows;
                    int rowIndex = 1;
                    int emptyCount = 0;
                    // emptyCount drops to 0 after a written row and rises by 1 at the end of each
                    // pass, so a sheet stops once about 1000 empty rows follow in a row; from the
                    // start with no text, the break comes at the 1002nd row.
                    while (rowIndex <= rows.Count)
                    {
                        if (emptyCount > 1000)
                        {
                            break;
                        }
                        Range row = rows[rowIndex, System.Type.Missing] as Range;
                        Range cells = row.Cells;
                        // A multi-cell row yields object[,], which is not IConvertible, so this
                        // gives null and the cell loop below handles it.
                        string strCell = ConvertCellValue(cells.Value2);
                        if (!string.IsNullOrEmpty(strCell))
                        {
                            sw.WriteLine(strCell);
                            emptyCount = 0;
                        }
                        else
                        {
                            object[,] objCells = cells.Value2 as object[,];
                            if (null != objCells)
                            {
                                long cellRowIndex;
                                long cellColumnIndex;
                                // Excel returns these arrays 1-based, which is why both loops
                                // start at 1 and run up to the upper bounds.
                                cellRowIndex = objCells.GetUpperBound(0);
                                cellColumnIndex = objCells.GetUpperBound(1);
                                bool has = false;
                                for (long i2 = 1; i2 <= cellRowIndex; i2++)
                                {
                                    for (long i3 = 1; i3 <= cellColumnIndex; i3++)
                                    {
                                        //list the range value
                                        string value = ConvertCellValue(objCells[i2, i3]);
                                        if (!string.IsNullOrEmpty(value))
                                        {
                                            sw.Write(value);
                                            sw.Write(" ");
                                            has = true;
                                        }
                                    }
                                }

                                if (has)
                                {
                                    sw.WriteLine();
                                    emptyCount = 0;
                                }
                            }
                        }
                        rowIndex++;
                        emptyCount++;
                    }
                }
            }
        }

        private string ConvertCellValue(object cell)
        {
            // Only IConvertible values such as strings, numbers, booleans and dates are converted,
            // using the current culture; null, arrays and other objects give null.
            IConvertible cellValue = cell as IConvertible;
            if (null != cellValue)
            {
                string value = Convert.ToString(cell);
                if (!string.IsNullOrEmpty(value))
                {
                    // Form feeds and line breaks become spaces so a multi-line cell stays on one
                    // output line; a whitespace-only value trims to empty, and callers treat that
                    // as empty.
                    return value.Replace('\f', ' ').Replace('\r', ' ').Replace('\n', ' ').Trim();
                }
            }
            return null;
        }

        protected bool IsExcelWorkbookChanged(Workbook workBook)
        {
            return !workBook.Saved;
        }

        #region IMonitorHost
        public MonitorInfo GetMonitorInfo()
        {
            // With a null title, FindWindow matches any window of this class; while one exists, no
            // monitor info is returned.
            IntPtr wordHwnd = SystemMethod.FindWindow(BOSA_SDM_XL9, null);
            if (wordHwnd != IntPtr.Zero)
            {
                return null;
            }

            string fullPath = null;
            DocIdentity docId = null;
            Workbook workbook = null;
            try
            {
                workbook = GetActiveWorkbook();
                if (workBookCollection.TryGetExcelWorkbookId(workbook, out docId, true))
                {
                    fullPath = workbook.FullName;
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            finally
            {
                if (workbook != null)
                { 
                    // Releases the reference taken from ActiveWorkbook; FullName has already been
                    // read into fullPath.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(workbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook); 
                    workbook = null; 
                } 
            }

            // The result depends on docId being non-null, not on the return value of
            // TryGetExcelWorkbookId.
            if (null == docId)
            {
                return null;
            }

            return new MonitorInfo() { DocumentId = docId, FullPath = fullPath };
        }
        #endregion

        #region IExcelOperation
        public void Dispose()
        {
            // Alerts are turned off so that closing all workbooks raises no prompts.
            bool prevValue = application.DisplayAlerts;
            
            try
            {
                application.DisplayAlerts = false;
                application.Workbooks.Close();
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            // Disposes the shared temp-file manager instance before this object's own resources
            // are released.
            TempFileManager.Instance.Dispose();
            Dispose(true);
            // The finalizer is suppressed because Dispose(true) has already released the
            // application reference.
            GC.SuppressFinalize(this);
        }

        public string OpenDocument(string path, bool activate)
        {
            // Returns null, without touching Excel, for an empty path or a file that does not
            // exist.
            if (string.IsNullOrEmpty(path) || !LongFile.Exists(path))
            {
                return null;
            }
            string fileToOpen = LongPath.ToShortPathName(path);
            foreach (_Workbook book in application.Workbooks)
            {
                // An already open workbook is compared using the original path; it is activated
                // and brought forward whatever the activate flag says.
                if (LongPath.AreTheSamePath(book.FullName, path))
                {
                    book.Activate();                        

                    IntPtr hwnd = new IntPtr(application.Hwnd);
                    if (hwnd != IntPtr.Zero)
                    {
                        // Maximizes Excel's main window without waiting, then asks for it to
                        // become the foreground window.
                        SystemMethod.ShowWindowAsync(hwnd, SW_SHOWMAXIMIZED);
                        SystemMethod.SetForegroundWindow(hwnd);
                    }
                    return path;
                }
            }

            object Missing = System.Type.Missing;
            object ReadOnly = true;
            // The variable named ReadOnly fills the Editable and AddToMru positions of
            // Workbooks.Open, while the ReadOnly position itself is left Missing; the short path
            // is what gets opened.
            _Workbook wb = application.Workbooks.Open(fileToOpen,
                Missing, Missing, Missing, Missing, Missing, Missing, Missing,
                Missing, ReadOnly, Missing, Missing, ReadOnly, Missing, Missing);
            if (activate)
            {
                wb.Activate();

                IntPtr hwnd = new IntPtr(application.Hwnd);
                if (hwnd != IntPtr.Zero)
                {
                    SystemMethod.ShowWindowAsync(hwnd, SW_SHOWMAXIMIZED);
                    SystemMethod.SetForegroundWindow(hwnd);
                }
            }
            // Returns the caller's original path, not the short form that was opened.
            return path;
        }

        public string GetSupportedFilter()
        {
            // Builds the open-dialog filter from the types the derived class can open.
            return DocumentSaveType.Format(GetSupportedOpenTypes());
        }

        public void EnterSilentMode()
        {
            // The null check matters because Dispose(true) sets monitorProvider to null.
            if (null != monitorProvider)
            {
                monitorProvider.SilentMode = true;
            }
        }

        public void LeaveSilentMode()
        {
            if (null != monitorProvider)
            {
                monitorProvider.SilentMode = false;
            }
        }

        public void TryCloseApplication()
        {
            // Like CloseWorkbook, it sends Alt+F4 to the foreground window only when no workbooks
            // remain open.
            if (application.Workbooks.Count == 0)
            {
                SendKeys.SendWait(KEY_ALT_F4);
            }
        }
        #endregion
    }

}
