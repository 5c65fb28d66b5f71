/*
 * Runs a helper process that takes a URL argument, parses it into web-service arguments, and then
 * either compares two versions of a repository document or passes the URL to an Office proxy. For
 * a comparison, both versions are exported to temporary files through a connector. A progress
 * dialog runs on its own thread until the Office step takes over, and then Word, PowerPoint or the
 * spreadsheet tool produces a diff file that is opened for the user. The dialog and its thread sit
 * in static fields shared by CompareDocument, StartUIThread and EndUIThread, and only the first
 * EndUIThread call after a start does any work. Two COM error codes from a busy Office are retried
 * before an error is shown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.IO;

using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility; 
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.Operation;
using Resources = Obnevio.OfficePlugin.Resource.Properties.Resources;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Static-only entry class; all of its state is the progress dialog and the thread that shows
    /// it.
    /// </summary>
    internal sealed class MonitorApp
    {
        private MonitorApp() { }

        /// <summary>
        /// Thread that runs the modal progress dialog; EndUIThread joins it once the dialog is
        /// closed.
        /// </summary>
        private static System.Threading.Thread _uiThread;
        /// <summary>
        /// Dialog shown by _uiThread; EndUIThread swaps it out for null so that only one caller can
        /// close it.
        /// </summary>
        private static OpeningDiffDialog _infoDlg;

        /// <summary>
        /// A single-threaded apartment is needed for the WinForms dialogs and for the COM calls
        /// made into Office.
        /// </summary>
        [STAThread()]
        internal static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // With no argument the process exits at once; only args[0] is ever read.
            if (args.Length > 0)
            {
                // Allows up to 15 attempts in total: each retried COM failure lowers this by one,
                // so the 15th such failure takes it from 1 to 0 and shows the timeout message.
                // With one-second sleeps this is about 15 seconds of waiting.
                int timesRemaining = 15;
                while (true)
                {
                    try
                    {
                        WebServiceArguments webServiceArguments = WebServiceArguments.ProcessUrl(args[0]);

                        // A URL that doesn't parse ends the process quietly, without retrying.
                        if (webServiceArguments == null) 
                        {
                            break;
                        }

                        switch (webServiceArguments.Operation)
                        {
                            case "diff":
                                OfficeUtil.GetWordPath(); //to initialize the word enviroment; it can fix a problem that we can't attach the external program
                                MonitorApp.CompareDocument(webServiceArguments);
                                break;
                            default:
                                // Any other operation is handed to a proxy for the named
                                // application, which gets the raw URL rather than the parsed
                                // arguments.
                                OfficeProxy proxy = OfficeProxy.Create(webServiceArguments.Application);
                                proxy.DoWork(args[0]);
                                break;
                        }
                        // Leaves the retry loop after one successful pass.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Only the two COM codes checked below are retried; any other exception,
                        // COM or not, is shown once and ends the loop.
                        if(typeof(System.Runtime.InteropServices.COMException).IsInstanceOfType(ex))
                        {
                            System.Runtime.InteropServices.COMException COMEx = (System.Runtime.InteropServices.COMException) ex;
                            if (COMEx.ErrorCode == -2147418111 || COMEx.ErrorCode == -2147023170)
                            {
                                Thread.Sleep(1000);
                                timesRemaining -= 1;
                                if (timesRemaining > 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    // Out of attempts: shows a resource message instead of the raw
                                    // COM exception.
                                    LFMessageBoxUtil.ShowException(new Exception(Resources.Error_Office_Response_InTime));
                                    break;
                                }
                            }
                        }
                        LFMessageBoxUtil.ShowException(ex);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the file read-only if it isn't already, then opens it through the shell's file
        /// association. A file that doesn't exist is ignored.
        /// </summary>
        private static void OpenDocument(string filePath)
        {
            if (LongFile.Exists(filePath))
            {
                FileAttributes attributes = LongFile.GetAttributes(filePath);
                if ((attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    LongFile.SetAttributes(filePath, attributes | FileAttributes.ReadOnly);
                }
                System.Diagnostics.Process MyWord = new System.Diagnostics.Process();
                MyWord.StartInfo.FileName = filePath;
                MyWord.Start();
            }
        }


        /// <summary>
        /// Before any export, fails early if the requested tool is missing: for "excel", a missing
        /// or empty spreadsheet path throws the not-supported error. It then shows the progress
        /// dialog, exports Version1 and Version2 to temp files, and builds the diff path. Next it
        /// dispatches on args.Application; an application other than word, ppt or excel exports
        /// both files but runs no comparison. The temp exports are always deleted in finally.
        /// </summary>
        public static void CompareDocument( WebServiceArguments args)
        {
            string prevVersion = null;
            string curVersion = null;
            string diffPath = null;
            // Becomes true only after the compare method returns. Each compare method deletes its
            // own diff file, so finally removes diffPath only when the run failed before that
            // point.
            bool diffPathNeedClean = false;
            try
            {
                if (args.Application == "ppt")
                {
                    double FileVersion = OfficeUtil.GetFileVersion(OfficeUtil.GetPPTPath());
                }
                else if (args.Application == "excel")
                {
                    string spreadSheetPath = OfficeUtil.GetSpreadSheetPath();
                    if (String.IsNullOrEmpty(spreadSheetPath) || !LongFile.Exists(spreadSheetPath))
                    {
                        throw new Exception(Resources.Error_ExcelDiff_Not_Supported);
                    }
                }

                // The dialog is created before the thread starts, so StartUIThread reads a
                // non-null field unless EndUIThread has already run.
                _infoDlg = new OpeningDiffDialog();
                _uiThread = new Thread(new ThreadStart(StartUIThread));
                _uiThread.Start();

                string curVersionComment = Resources.ExportingDocumentVersion;

                App app = App.Instance;

                RepositoryAdapter repositoryAdapter = new RepositoryAdapter { WAURL = args.Url, Name = args.Repository, SharingKey = args.SharingKey };
                IOPConnector connector = app.CreateConnector(repositoryAdapter);

               
                CommonEntry entry = connector.GetEntry(args.EntryId);

                //export the previous version
                CommonDocumentVersion prevversion1 = connector.GetDocumentVersion(args.EntryId, args.Version1);
                // A version without an extension is treated as not found. The early EndUIThread is
                // harmless because the call in finally then finds the field already null and does
                // nothing.
                if (String.IsNullOrEmpty(prevversion1.Extension))
                {
                    EndUIThread();
                    throw new Exception(Resources.Error_VersionNotFound);
                }
                // Temp name is the entry name with this version's extension, cut down by
                // GetShortName with a limit of 50.
                prevVersion = IOUtil.GetTempFilePath(IOUtil.GetShortName(GetFileWithExtension(entry.Name, prevversion1.Extension), 50));
                connector.ExportDocumentVersion(args.EntryId, args.Version1, prevVersion);

                //export the new version
                CommonDocumentVersion prevversion2 = connector.GetDocumentVersion(args.EntryId, args.Version2);
                if (String.IsNullOrEmpty(prevversion2.Extension))
                {
                    EndUIThread();
                    throw new Exception(Resources.Error_VersionNotFound);
                }
                curVersion = IOUtil.GetTempFilePath(IOUtil.GetShortName(GetFileWithExtension(entry.Name, prevversion2.Extension), 50));
                connector.ExportDocumentVersion(args.EntryId, args.Version2, curVersion);
                               
                // The diff name joins a resource text formatted with both version numbers, a dash,
                // and the shortened entry name. It takes the extension of Version2, the file that
                // the comparison is run against.
                diffPath = IOUtil.GetTempFilePath(GetFileWithExtension(string.Format(Resources.RES13600, args.Version1, args.Version2) + "-" + IOUtil.GetShortName(entry.Name, 50), prevversion2.Extension));

                if (args.Application == "word")
                {
                    CompareWordDocument(prevVersion, curVersion, diffPath);
                }
                else if (args.Application == "ppt")
                {
                    ComparePowerpointDocument(prevVersion, curVersion, diffPath);
                }
                else if (args.Application == "excel")
                {
                    CompareExcelDocument(prevVersion, curVersion, diffPath);
                }

                diffPathNeedClean = true;
            }
            finally
            {
                // Each temp export is deleted whether the comparison succeeded or threw.
                EndUIThread();
                IOUtil.DeleteFileWithFolder(prevVersion);
                IOUtil.DeleteFileWithFolder(curVersion);
                if (!diffPathNeedClean)
                {
                    IOUtil.DeleteFileWithFolder(diffPath);
                }
                IOUtil.WaitForFinalize();
            }
        }

        /// <summary>
        /// Runs on _uiThread. It reads the field once into a local, so a concurrent EndUIThread
        /// that clears the field doesn't affect it. The dialog is modal to the current foreground
        /// window and is disposed once it closes.
        /// </summary>
        private static void StartUIThread()
        {
            OpeningDiffDialog dlg = _infoDlg;
            if (dlg != null)
            {
                dlg.ShowDialog(SystemMethod.GetForegroundWin32Window());
                dlg.Dispose();
            }
        }

        private static void EndUIThread()
        {
            // The atomic swap means only the first caller gets the dialog; any later or concurrent
            // call sees null and returns at once.
            OpeningDiffDialog dlg = Interlocked.Exchange(ref _infoDlg, null);
            Thread uiThread = _uiThread;
            if (dlg != null && uiThread != null)
            {
                // Invoke needs a window handle, so this polls every 10 ms until the dialog has
                // one. It stops early if the thread has already ended.
                while (!dlg.IsHandleCreated && uiThread.IsAlive)
                {
                    Thread.Sleep(10);
                }
                if (uiThread.IsAlive && dlg.IsHandleCreated)
                {
                    // The dialog is closed on its own thread, which ends ShowDialog; Join then
                    // waits for the dispose in StartUIThread.
                    dlg.Invoke(new MethodInvoker(dlg.Close));
                }
                uiThread.Join();
            }
        }

        /// <summary>
        /// Exports the entry's electronic document to a temp file named from the entry name and
        /// extension, and returns that path.
        /// </summary>
        private static string ExportDocument(WebServiceArguments args)
        {
            string filePath = null;

            App app = App.Instance;
            RepositoryAdapter repositoryAdapter = new RepositoryAdapter { WAURL = args.Url, Name = args.Repository, SharingKey = args.SharingKey };
            IOPConnector connector = app.CreateConnector(repositoryAdapter);
            CommonEntry entry = connector.GetEntry(args.EntryId);

            filePath = IOUtil.GetTempFilePath(GetFileWithExtension(entry.Name, entry.Extension));
            connector.ExportEdoc(args.EntryId, filePath);

            return filePath;
         }

        /// <summary>
        /// Cleans illegal characters from the name and adds the extension only when the name
        /// doesn't already end with it, accepting the extension with or without a leading dot. For
        /// example, ("Report", "docx") gives "Report.docx" and ("Report.docx", ".docx") also gives
        /// "Report.docx". An empty extension returns the cleaned name unchanged.
        /// </summary>
        private static string GetFileWithExtension(string fileName,string extension)
        {
            string file;
            string cleanFileName = IOUtil.RemoveIllegalFileNameChar(fileName);
            if (string.IsNullOrEmpty(extension))
            {
                file = cleanFileName;
            }
            else
            {
                if (extension.StartsWith("."))
                {
                    file = (cleanFileName.EndsWith(extension)) ? cleanFileName : cleanFileName + extension;
                }
                else
                {
                    string newExtension = "." + extension;
                    file = (cleanFileName.EndsWith(newExtension)) ? cleanFileName : cleanFileName + newExtension;
                }
            }
            return file;
        }

        /// <summary>
        /// Drives Word through late-bound COM, so every call passes System.Reflection.Missing for
        /// the arguments it skips. It opens both versions, runs Compare on the current one against
        /// the previous one, and saves the result. When either file is signed, it compares and
        /// saves in the doc format instead. Finally it opens the result and blocks until that file
        /// no longer exists.
        /// </summary>
        private static void CompareWordDocument(string prevVersion,string curVersion,string diffPath)
        {
            string prevVersionInWord = prevVersion;
            string curVersionInWord = curVersion;
            string diffPathInWord = diffPath;

            object application = null;
            object oMissing = System.Reflection.Missing.Value;
            object readOnly = false;
            bool closeCurVersion = false;
            object curVersionConv = null;
            object prevVersionConv = null;
            const int Word_Doc_File_Format = 0;

            try
            {
                //create a Word application instance
                application = Microsoft.VisualBasic.Interaction.CreateObject("Word.Application", "");

                var documents = application.GetType().InvokeMember("Documents", System.Reflection.BindingFlags.GetProperty, null, application, null);
                // The current version is opened first; Compare is later called on this document,
                // with the previous version as its argument.
                object document = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, documents, new object[] { curVersionInWord, oMissing, oMissing, readOnly, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });

                object originalDocument = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, documents, new object[] { prevVersionInWord, oMissing, oMissing, readOnly, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });

                int fileFormat = (int)document.GetType().InvokeMember("SaveFormat", System.Reflection.BindingFlags.GetProperty, null, document, null);
                object documentSignatures = document.GetType().InvokeMember("Signatures", System.Reflection.BindingFlags.GetProperty, null, document, null);
                object originalSignatures = originalDocument.GetType().InvokeMember("Signatures", System.Reflection.BindingFlags.GetProperty, null, originalDocument, null);
                // Signatures on either document switch both files to doc-format copies. This needs
                // a dot in both paths so that the extension can be replaced.
                if ((Convert.ToInt32(documentSignatures.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, documentSignatures, null)) > 0
                    || Convert.ToInt32(originalSignatures.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, originalSignatures, null)) > 0)
                    && curVersion.IndexOf(".") != -1 && prevVersion.IndexOf(".") != -1)
                {
                    // For example, "C:\tmp\Report.docx" becomes "C:\tmp\Report_conv.doc"; the diff
                    // path likewise swaps its extension for ".doc".
                    curVersionConv = curVersion.Substring(0, curVersion.LastIndexOf(".")) + "_conv.doc";
                    prevVersionConv = prevVersion.Substring(0, prevVersion.LastIndexOf(".")) + "_conv.doc";

                    document.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, document, new object[] { curVersionConv, Word_Doc_File_Format, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing ,oMissing,oMissing,oMissing,oMissing});
                    originalDocument.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, originalDocument, new object[] { prevVersionConv, Word_Doc_File_Format, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });

                    diffPathInWord = diffPath.Substring(0, diffPath.LastIndexOf(".")) + ".doc";
                    closeCurVersion = true;
                }
                originalDocument.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, originalDocument, new object[] { readOnly, oMissing, oMissing });
                // In the signed case the open document is still the original file, so it is closed
                // and the converted copy is opened in its place for the comparison.
                if (closeCurVersion)
                {
                    document.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, document, new object[] { readOnly, oMissing, oMissing });

                    document = documents.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, documents, new object[] { curVersionConv, oMissing, oMissing, readOnly, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });
                }

                string Author = "";
                int Target = 1; //revisions are merged into the current document
                object DetectFormatChanges=true; //option to detect formatting changes
                // Save format for the result: the doc-format constant when converted copies were
                // compared, otherwise left to Word's default.
                object Compare = closeCurVersion ? Word_Doc_File_Format : oMissing;
                bool AddToRecentFiles = true;
                bool IgnoreAllComparisonWarnings = true;

                document.GetType().InvokeMember("Compare", System.Reflection.BindingFlags.InvokeMethod, null, document, new object[] { closeCurVersion ? (string)prevVersionConv : prevVersion, Author, Target, oMissing, DetectFormatChanges, oMissing, AddToRecentFiles, IgnoreAllComparisonWarnings });
                document.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, document, new object[] { diffPathInWord, Compare, oMissing, oMissing, readOnly, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing });
                document.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, document, new object[] { readOnly, oMissing, oMissing });
            }
            finally
            {
                if (application != null)
                {
                    // Quits this Word instance and releases it. The forced collection afterwards
                    // clears any COM wrappers still held by the late-bound calls.
                    application.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, application, new object[] { readOnly, oMissing, oMissing });
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(application);
                }  
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
           
            // The dialog is closed before the result opens, so it doesn't sit over the Word
            // window.
            EndUIThread();

            var ps = new ProcessStartInfo();
            ps.WindowStyle = ProcessWindowStyle.Maximized;
            ps.FileName = diffPathInWord;
            System.Diagnostics.Process.Start(ps);
            // Waits 20 seconds after launching the result, then retries deletion every half
            // second. The method returns only once the file no longer exists.
            Thread.Sleep(20000);
            while (LongFile.Exists(diffPathInWord))
            {
                IOUtil.DeleteFileWithFolder(diffPathInWord);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// PowerPoint has no compare, so the previous version is copied to diffPath and the current
        /// version is merged into that copy. The copy is then saved in place and left open in the
        /// created PowerPoint instance.
        /// </summary>
        private static void ComparePowerpointDocument(string prevVersion, string curVersion, string diffPath)
        {
            object curVersionMerge = curVersion;
            object diffPathFileSave = diffPath;
            double powerpointVersion = OfficeUtil.GetFileVersion(OfficeUtil.GetPPTPath());
            LongFile.Copy(prevVersion, diffPath); //Use the old document as a container to merge the old-new diffs
            //Powerpoint doesn't have a compare feature
            object objApp_late = Microsoft.VisualBasic.Interaction.CreateObject("Powerpoint.Application", "");

            // The dialog is closed once PowerPoint has been created and before the merge shows
            // anything.
            EndUIThread();

            object oPreviousVerision = objApp_late.GetType().InvokeMember("Presentations", System.Reflection.BindingFlags.GetProperty, null, objApp_late, null);
            object objFileSave = oPreviousVerision.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, oPreviousVerision, new object[] { diffPathFileSave });
            objFileSave.GetType().InvokeMember("Merge", System.Reflection.BindingFlags.InvokeMethod, null, objFileSave, new object[] { curVersionMerge });

            // Revisions are auto-accepted only when the PowerPoint version number is above 13 and
            // the presentation reports that it is in merge mode.
            if (powerpointVersion > 13)
            {
                if ((bool)objFileSave.GetType().InvokeMember("InMergeMode", System.Reflection.BindingFlags.GetProperty, null, objFileSave, null))//auto accept all the revision anyway
                {
                    objFileSave.GetType().InvokeMember("AcceptAll", System.Reflection.BindingFlags.InvokeMethod, null, objFileSave, null);
                }
            }
            objFileSave.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, objFileSave, null);
            Thread.Sleep(3000);
            // Retries deletion every half second, so the method returns only after the merged file
            // is gone.
            while (LongFile.Exists(diffPath))
            {
                IOUtil.DeleteFileWithFolder(diffPath);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Closes the dialog first, because the spreadsheet tool runs the comparison itself. A
        /// false result throws the same not-supported error as the missing-tool check.
        /// </summary>
        private static void CompareExcelDocument(string prevVersion, string curVersion, string diffPath)
        {
            
            EndUIThread();
            if(!OfficeUtil.CompareWithSpreadSheet(prevVersion,curVersion, diffPath))
            {
                throw new Exception(Resources.Error_ExcelDiff_Not_Supported);
            }
            Thread.Sleep(3000);
            // Like the other compare methods, this returns only once the diff file no longer
            // exists.
            while (LongFile.Exists(diffPath))
            {
                IOUtil.DeleteFileWithFolder(diffPath);
                Thread.Sleep(500);
            }
        }
    }
}
