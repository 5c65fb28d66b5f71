/*
 * Runs a Quick Fields session silently from command-line options and reports the outcome to files.
 * OnRun sets up the processors and silent message boxes. It then either validates a session into a
 * log, or opens the session and runs agent processing, scheduled storing, or both. Store counts
 * are summed in local variables and passed to WriteResultFile, which overwrites an XML result file
 * with zero counts before processing and again with the totals afterwards. Output messages go two
 * ways: errors and warnings go to AgentErrorLogger, and information lines go to an appending
 * summary file guarded by streamLock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;
using Obnevio.BatchProcessor.UI;
using System.IO;
using System.Xml;
using Obnevio.UI;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using Microsoft.VisualBasic;
using Obnevio.QuickFields.Connection;
namespace Obnevio.QuickFields
{
    /// <summary>
    /// Overrides the base application's initialize and run hooks; the virtual members let a
    /// subclass replace manager setup, session opening or processing.
    /// </summary>
    public class QFApplicationUnattended : QFApplicationBase
    {
        /// <summary>
        /// Appending UTF-8 writer for the summary file; opened by InitializeManagers only when a
        /// summary file is given, otherwise null, and set back to null by Cleanup.
        /// </summary>
        StreamWriter summaryStream;
        /// <summary>
        /// Taken around each summary line written by WriteOutputMessage, so concurrent callers
        /// cannot interleave text in summaryStream.
        /// </summary>
        private object streamLock = new object();

        /// <summary>
        /// Exception used to hand an output message to AgentErrorLogger; the message type is stored
        /// in Data["Type"] so it travels with the exception.
        /// </summary>
        public class UnattendedScanningError : Exception
        {
            /// <summary>
            /// Takes the exception text and the type from an existing OutputMessage.
            /// </summary>
            public UnattendedScanningError(OutputMessage message) : base(message.Message)
            {
                Data["Type"] = message.Type;

            }
            /// <summary>
            /// Form used by WriteOutputMessage, which has only the text and type.
            /// </summary>
            public UnattendedScanningError(String message, OutputMessageType type) : base(message)
            {
                Data["Type"] = type;
            }
        }

        /// <summary>
        /// IsSilent is set before the base initialization is called, so silent mode is already in
        /// effect while the base sets itself up.
        /// </summary>
        protected override bool OnInitializeApplication()
        {
            this.IsSilent = true;
            return base.OnInitializeApplication();
        }

        /// <summary>
        /// Marks the application as running and picks validation mode or normal processing. It
        /// reports any exception through ShowErrorMessage instead of letting it escape. The finally
        /// block disposes a file-based output viewer, clears IsRunning and closes the summary file.
        /// </summary>
        protected override void OnRun()
        {
            IsRunning = true;
            try
            {
                // Runs before either branch, so message boxes are already silenced and the summary
                // file is open when validation or session opening begins.
                InitializeManagers();
                // Validation mode replaces normal processing: no session is opened through
                // BPManager and no result file is written.
                if(CommandLine.AgentSessionValidate)
                {
                    ValidateSession();
                }
                else if (InitializeSession())
                {
                    // The output log writer is created only after the session opened, and it
                    // routes messages to WriteOutputMessage.
                    if (!string.IsNullOrEmpty(CommandLine.OutputFile))
                    {
                        BPManager.Instance.OutputViewer = OutputLogWriter.Create(this.CommandLine.OutputFile, WriteOutputMessage);
                    }
                    StartProcessing();
                }
            }
            catch (Exception e)
            {
                // Reached by exceptions from manager setup, validation, or session opening that
                // InitializeSession rethrows.
                Obnevio.Project.BaseProject.ShowErrorMessage(e);
            }
            finally
            {
                // Only an output viewer that is a FileStream is disposed here; other viewer types
                // are left as they are.
                if(BPManager.Instance.OutputViewer is FileStream)
                    ((FileStream)BPManager.Instance.OutputViewer).Dispose();
                IsRunning = false;
                // Called after IsRunning is cleared, so the summary writer is closed on every exit
                // path from OnRun.
                Cleanup();
            }
        }

        /// <summary>
        /// Does nothing when no validation log path is given. Otherwise it creates the log's folder
        /// if needed and writes the validator's output to that log. Validate runs only when the
        /// session opens for validation.
        /// </summary>
        private void ValidateSession()
        {
            if (!String.IsNullOrEmpty(CommandLine.AgentSessionValidateLog))
            {
                string path = Path.GetDirectoryName(CommandLine.AgentSessionValidateLog);
                // An empty directory part means a bare file name in the current folder, which
                // needs no folder to be created.
                if(!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path); // create the directory
                    }
                    catch (IOException e)
                    {
                        // A failure to create the folder is reported but not rethrown; opening the
                        // log file below then runs anyway.
                        Obnevio.Project.BaseProject.ShowErrorMessage(e);
                    }
                }
                CommandLineArgs args = this.CommandLine;
                // FileMode.Create replaces any earlier log, and FileShare.Read lets other
                // processes read the log while it is being written.
                using(FileStream writer = new FileStream(args.AgentSessionValidateLog, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                using (AgentSessionValidator sessionValidator = new AgentSessionValidator(writer))
                {
                    if (sessionValidator.OpenSessionForValidation(CommandLine.SessionToOpen))
                    {
                        sessionValidator.Validate();
                    }
                }
            }
        }

        /// <summary>
        /// Closing and nulling the writer makes a second call harmless, and it stops
        /// WriteOutputMessage from writing information lines afterwards.
        /// </summary>
        private void Cleanup()
        {
            if (summaryStream != null)
            {
                summaryStream.Close();
                summaryStream = null;
            }
        }

        /// <summary>
        /// Installs the Quick Fields session factory and processors on the BPManager singleton. It
        /// routes every message box to RecordMessageBoxMessage and opens the summary file when one
        /// is given.
        /// </summary>
        protected virtual void InitializeManagers()
        {
            BPManager.Instance.SessionFactory = new QFSessionFactory();
            BPManager.Instance.SessionProcessor = new QFSessionProcessor();
            BPManager.Instance.ItemProcessor = new QFItemProcessor();
            RtlMessageBox.EngageSilentMode(RecordMessageBoxMessage);
            if (!string.IsNullOrEmpty(CommandLine.SummaryFile))
            {
                string path = Path.GetDirectoryName(CommandLine.SummaryFile);
                // Path.GetDirectoryName returns an empty string for a bare file name, and
                // Directory.Exists("") is false, so an empty path is skipped explicitly before
                // CreateDirectory.
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Append mode keeps the lines of earlier runs in the same summary file; AutoFlush
                // puts each line on disk as soon as it is written.
                summaryStream = new StreamWriter(CommandLine.SummaryFile, true, UTF8Encoding.UTF8);
                summaryStream.AutoFlush = true;
            }
        }

        /// <summary>
        /// Writes an initial result file with zero counts and equal start and end times. It then
        /// runs unattended processing and scheduled storing as the command line asks, summing their
        /// store counts. Last it writes the final result file, saves the session if allowed, and
        /// closes it.
        /// </summary>
        protected virtual void StartProcessing()
        {
            int storedFromScan = 0;
            int unstoredFromScan = 0;
            int errorsFromScan = 0;
            int warningsFromScan = 0;
            DateTime startTime = DateTime.Now;
            WriteResultFile(QFManager.CurrentSession,QFManager.CurrentSession.Name, storedFromScan, unstoredFromScan, errorsFromScan, warningsFromScan, startTime,startTime);
            // Stays empty unless agent processing finds a current engine; the save step at the end
            // depends on it.
            string selectedEngine = string.Empty;
            
            // Agent processing runs only with the licensed feature; without it an error is
            // reported and the rest of this method still runs.
            if (CommandLine.UnattendedProcessing)
            {
                // New method for agent process
                try
                {
                    //check if the machine has agent feature:
                    //if it does, then processing the session
                    //otherwise, do nothing
                    if (QFLicenseManager.HasFeature("Quick Fields Agent"))
                    {
                        // The engine's start error is cleared so that only a failure raised during
                        // this run ends the wait below early.
                        Obnevio.BatchProcessor.ComponentModel.EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
                        if (engine != null)
                        {
                            engine.EngineStartError = null;
                            selectedEngine = engine.Name;
                        }
                        BPManager.Instance.SessionProcessor.StartProcessing();
                        //wait for long enough to make sure the agent process starts engine if the engine needs to be started
                        int engineStartupTimeout = BaseProject.Settings.ApplicationOptions.GetSetting<int>("AgentStartupTimeout", 10);
                        // With the default setting of 10, the deadline is 10 seconds from now;
                        // polling every 100 ms gives at most about 100 checks before giving up.
                        DateTime timeOut = (DateTime)DateTime.Now.AddSeconds(engineStartupTimeout);
                        bool processingStarted = false;
                        // Polls until processing is seen, the deadline passes, or the engine
                        // records a start error, whichever happens first.
                        do
                        {
                            Thread.Sleep(100);
                            processingStarted = BPManager.Instance.SessionProcessor.IsProcessing;
                            if (!processingStarted)
                            {
                                ScanningStats stats = BPManager.Instance.SessionProcessor.ScanningStats;
                                // An EndTime different from StartTime counts as processing having
                                // taken place, even when IsProcessing already reads false again.
                                processingStarted = stats != null && stats.EndTime != stats.StartTime;
                            }
                            if (timeOut <= DateTime.Now || processingStarted)
                                break;
                            if (engine != null && engine.EngineStartError != null)
                                break;
                        } while (true);
                        // Waits for processing to finish, pumping the Windows message queue on
                        // this thread between polls; if the wait above ran out without processing,
                        // this loop ends at once.
                        while (BPManager.Instance.SessionProcessor.IsProcessing)
                        {
                            Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();
                        }
                        // Storing stats are read once, after processing has ended, and replace the
                        // zero starting values.
                        storedFromScan = BPManager.Instance.SessionProcessor.StoringStats.TotalDocumentsStored;
                        unstoredFromScan = BPManager.Instance.SessionProcessor.StoringStats.TotalFailedDocuments;
                        errorsFromScan = BPManager.Instance.SessionProcessor.StoringStats.ErrorCount;
                        warningsFromScan += BPManager.Instance.SessionProcessor.StoringStats.WarningCount;
                    }
                    else
                    {
                        BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(106), true);
                    }
                }
                catch (Exception e)
                {
                    BaseProject.ShowErrorMessage(e, true);
                }
            }

            // Scheduled storing can run in the same invocation as unattended processing; its
            // counts are added to any already gathered.
            if (CommandLine.ScheduledStoring)
            {
                // The session's DocumentManager is cast to QFDocumentRevision; the variable is
                // null when there is no current session.
                Obnevio.QuickFields.ComponentModel.QFDocumentRevision document = QFManager.CurrentSession != null ? (Obnevio.QuickFields.ComponentModel.QFDocumentRevision)QFManager.CurrentSession.DocumentManager : null;
                if (document != null)
                {
                    SessionProcessor processor = (SessionProcessor)BPManager.Instance.SessionProcessor;
                    try
                    {
                        // A failure here is reported, but the stats are still added and
                        // unidentified documents are still attempted.
                        processor.StoreItem(document);
                    }
                    catch (Exception e)
                    {
                        BaseProject.ShowErrorMessage(e, true);
                    }
                    // StoringStats is read after each StoreItem call and added to the running
                    // totals.
                    storedFromScan += BPManager.Instance.SessionProcessor.StoringStats.TotalDocumentsStored;
                    unstoredFromScan += BPManager.Instance.SessionProcessor.StoringStats.TotalFailedDocuments;
                    errorsFromScan += BPManager.Instance.SessionProcessor.StoringStats.ErrorCount;
                    warningsFromScan += BPManager.Instance.SessionProcessor.StoringStats.WarningCount;
                    try
                    {
                        // Unidentified documents are stored only when there are any; their own try
                        // block keeps a failure here from skipping the final result file.
                        if (document.UnidentifiedDocuments.Count > 0)
                        {
                            processor.StoreItem(document.UnidentifiedDocuments);
                            storedFromScan += BPManager.Instance.SessionProcessor.StoringStats.TotalDocumentsStored;
                            unstoredFromScan += BPManager.Instance.SessionProcessor.StoringStats.TotalFailedDocuments;
                            errorsFromScan += BPManager.Instance.SessionProcessor.StoringStats.ErrorCount;
                            warningsFromScan += BPManager.Instance.SessionProcessor.StoringStats.WarningCount;
                        }
                    }
                    catch (Exception e)
                    {
                        BaseProject.ShowErrorMessage(e, true);
                    }
                }
            }
            // Overwrites the initial result file with the totals and the real end time.
            WriteResultFile(QFManager.CurrentSession,QFManager.CurrentSession.Name, storedFromScan, unstoredFromScan, errorsFromScan, warningsFromScan, startTime, DateTime.Now);
            if (QFManager.CurrentSession != null)
            {
                try
                {
                    // The session is saved only when it was modified and its current engine has
                    // the same name, ignoring case, as the engine chosen at the start. With no
                    // engine chosen it is never saved here. Save errors are swallowed so the
                    // session is still closed.
                    if (QFManager.CurrentSession.IsModified)
                    {
                        string engineName = QFManager.CurrentSession.EngineManager.CurrentEngineName;
                        if (!string.IsNullOrEmpty(selectedEngine) && string.Equals(engineName, selectedEngine, StringComparison.OrdinalIgnoreCase))
                        {
                            ((QFSessionProcessor)BPManager.Instance.SessionProcessor).SaveSessionSafe();
                        }
                    }
                }
                catch
                {
                }
                ((QFSessionProcessor)BPManager.Instance.SessionProcessor).CloseCurrentSession(false);
            }
        }

        /// <summary>
        /// Reports each command-line usage error, then opens the requested session in Operator
        /// display mode. It returns true only when BPManager has a current session afterwards. On
        /// an exception it writes a zero-count result file with an empty name and rethrows. On any
        /// other failure it writes a zero-count result file too.
        /// </summary>
        protected virtual bool InitializeSession()
        {
            bool sessionOpenSucceeded = false;
            ISession session = null;
            // The command line's faults (CommandLineParser) go to the error file, as this run's other errors.
            if ((CommandLine.UsageError & CommandLineUsageError.NoSessionSpecified) != 0)
                BaseProject.ShowErrorMessage(new ArgumentException(Resources.NoSessionFile), true);
            // The usage flags are tested bit by bit and independently, so both errors are reported
            // when both are set.
            if ((CommandLine.UsageError & CommandLineUsageError.SessionFileNotFound) != 0)
                BaseProject.ShowErrorMessage(new FileNotFoundException(Resources.SessionNotFound + ": " + CommandLine.SessionToOpen, CommandLine.SessionToOpen), true);
            try
            {
                // With no session path nothing is opened, and the method returns false after
                // writing the zero-count result file.
                if (!string.IsNullOrEmpty(CommandLine.SessionToOpen))
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters["DisplayMode"] = SessionDisplayMode.Operator;
                    session = BPManager.Instance.OpenNewSession(CommandLine.SessionToOpen, parameters);
                    // Success is judged by BPManager's current session, not by the value
                    // OpenNewSession returned.
                    sessionOpenSucceeded = BPManager.Instance.CurrentSession != null;
                }
            }
            catch (Exception)
            {
                int storedFromScan = 0;
                int unstoredFromScan = 0;
                int errorsFromScan = 0;
                int warningsFromScan = 0;
                DateTime startTime = DateTime.Now;
                // A null session makes WriteSummaryXml write zeros for the invalid and remaining
                // counts.
                WriteResultFile(null, String.Empty, storedFromScan, unstoredFromScan, errorsFromScan, warningsFromScan, startTime, startTime);
                // Rethrowing keeps the original stack trace; OnRun's catch block reports the
                // exception.
                throw;
            }
            if (sessionOpenSucceeded == false)
            {
                int storedFromScan = 0;
                int unstoredFromScan = 0;
                int errorsFromScan = 0;
                int warningsFromScan = 0;
                DateTime startTime = DateTime.Now;
                // Uses the returned session's name when OpenNewSession returned one even though no
                // current session was set.
                WriteResultFile(null, session != null ? session.Name : String.Empty, storedFromScan, unstoredFromScan, errorsFromScan, warningsFromScan, startTime, startTime);
            }
            return sessionOpenSucceeded;
        }

        /// <summary>
        /// Stands in for message boxes in silent mode. The text is added as a warning to the output
        /// viewer when one exists, and is dropped otherwise. OK is returned so the caller carries
        /// on as if the user had confirmed.
        /// </summary>
        protected virtual DialogResult RecordMessageBoxMessage(IWin32Window window, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
			if(BPManager.Instance.OutputViewer != null)
                BPManager.Instance.OutputViewer.AddMessage(new OutputMessage(text, OutputMessageType.Warning));
            return DialogResult.OK;
        }

        /// <summary>
        /// Errors and warnings are wrapped in UnattendedScanningError for AgentErrorLogger.
        /// Information lines go to the summary file only while it is open, and any other type is
        /// ignored.
        /// </summary>
        protected virtual void WriteOutputMessage(string message, OutputMessageType type)
        {
            if (type == OutputMessageType.Error || type == OutputMessageType.Warning)
            {
                AgentErrorLogger.WriteError(new UnattendedScanningError(message, type));
            }
            else if (type == OutputMessageType.Information && summaryStream != null)
            {
                lock (streamLock)
                {
                    this.summaryStream.WriteLine(message);
                }
            }
        }
        /// <summary>
        /// Does nothing without a result file path. Each call recreates the file, so it holds only
        /// the latest summary. Any failure is shown with ShowErrorBox and not rethrown, so
        /// processing is never stopped by the result file.
        /// </summary>
        private void WriteResultFile(ISession currentSession, string sessionName, int storedFromScan, int unstoredFromScan, int errorsFromScan, int warningsFromScan, DateTime startTime, DateTime endTime)
        {
            if (!string.IsNullOrEmpty(this.CommandLine.ResultFile))
            {
                try
                {
                    using (var fs = new FileStream(this.CommandLine.ResultFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        // The result file is written as indented UTF-8 XML.
                        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                        xmlWriterSettings.Encoding = System.Text.Encoding.UTF8;
                        xmlWriterSettings.Indent = true;
                        using (XmlWriter writer = XmlWriter.Create(fs, xmlWriterSettings))
                        {
                            WriteSummaryXml(writer, currentSession, sessionName, storedFromScan, unstoredFromScan, errorsFromScan, warningsFromScan, startTime, endTime);
                        }

                    }
                }
                catch (Exception e)
                {
                    BPManager.ShowErrorBox(e.Message);
                }
            }
        }

        /// <summary>
        /// Writes one ProcessingSummary element of Item children, with the same item names in the
        /// same order in every branch. Which values are real and which are zero depends on whether
        /// the processor's scanning and storing stats exist.
        /// </summary>
        private void WriteSummaryXml(XmlWriter writer, ISession session, string sessionName, int storedFromScan, int unstoredFromScan, int errorsFromScan, int warningsFromScan, DateTime startTime, DateTime endTime)
        {
            try
            {
                // The scanning and storing stats are read from the processor at call time rather
                // than passed in.
                ScanningStats scanningStats = BPManager.Instance.SessionProcessor.ScanningStats;
                StoringStats storingStats = BPManager.Instance.SessionProcessor.StoringStats;
                writer.WriteStartElement("ProcessingSummary");
                if (scanningStats != null && storingStats != null)
                {
                    
                    // The times are converted to UTC before formatting. Duration is the tick
                    // difference in 100 ns units; for example, 2.5 seconds apart gives "25000000".
                    startTime = startTime.ToUniversalTime();
                    endTime = endTime.ToUniversalTime();
                    string duration = (endTime.Ticks-startTime.Ticks).ToString(CultureInfo.InvariantCulture);
                    string storedFromScanStr = storedFromScan.ToString(CultureInfo.InvariantCulture);
                    string unstoredFromScanStr = unstoredFromScan.ToString(CultureInfo.InvariantCulture);
                    string errorsFromScanStr = errorsFromScan.ToString(CultureInfo.InvariantCulture);
                    string warningsFromScanStr = warningsFromScan.ToString(CultureInfo.InvariantCulture);
                    WriteItemXml(writer, "Name", sessionName);
                    // Invariant-culture date formatting keeps the file the same on machines with
                    // any locale.
                    WriteItemXml(writer, "Start Time", startTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "End Time", endTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "Duration", duration);
                    // Scanning counts come from ScanningStats, while the storage counts below come
                    // from the totals passed in by the caller.
                    WriteItemXml(writer, "Documents Created", scanningStats.TotalDocs.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Pages Created", scanningStats.TotalPages.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Unidentified Documents", scanningStats.TotalUnidentifiedDocuments.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Processing Errors", scanningStats.ErrorCount.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Processing Warnings", scanningStats.WarningCount.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Stored Documents", storedFromScanStr);
                    WriteItemXml(writer, "Unstored Documents", unstoredFromScanStr);
                    WriteItemXml(writer, "Storage Errors", errorsFromScanStr);
                    WriteItemXml(writer, "Storage Warnings", warningsFromScanStr);
                    WriteItemXml(writer, "PPM", scanningStats.PagesPerMinute.ToString(CultureInfo.InvariantCulture));
                    if (session != null)
                    {
                        // The session stats are refreshed first, so the remaining counts reflect
                        // the session's contents at the moment of writing.
                        session.DocumentManager.Stats.Refresh();
                        WriteItemXml(writer, "Invalid Documents", session.DocumentManager.Stats.TotalInvalidDocuments.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", session.DocumentManager.Stats.TotalPages.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", session.DocumentManager.Stats.TotalDocuments.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Without a session the invalid and remaining counts are written as 0.
                        WriteItemXml(writer, "Invalid Documents", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", 0.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else if (storingStats != null) //Scanning stats are NULL. Use storingstats and zero out the scanning stats
                {
                    startTime = startTime.ToUniversalTime();
                    endTime = endTime.ToUniversalTime();
                    string duration = (endTime.Ticks - startTime.Ticks).ToString(CultureInfo.InvariantCulture);
                    string storedFromScanStr = storedFromScan.ToString(CultureInfo.InvariantCulture);
                    string unstoredFromScanStr = unstoredFromScan.ToString(CultureInfo.InvariantCulture);
                    string errorsFromScanStr = errorsFromScan.ToString(CultureInfo.InvariantCulture);
                    string warningsFromScanStr = warningsFromScan.ToString(CultureInfo.InvariantCulture);
                    WriteItemXml(writer, "Name", sessionName);
                    WriteItemXml(writer, "Start Time", startTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "End Time", endTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "Duration", duration);
                    WriteItemXml(writer, "Documents Created", 0.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Pages Created", 0.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Unidentified Documents", 0.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Processing Errors", 0.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Processing Warnings", 0.ToString(CultureInfo.InvariantCulture));
                    WriteItemXml(writer, "Stored Documents", storedFromScanStr);
                    WriteItemXml(writer, "Unstored Documents", unstoredFromScanStr);
                    WriteItemXml(writer, "Storage Errors", errorsFromScanStr);
                    WriteItemXml(writer, "Storage Warnings", warningsFromScanStr);
                    WriteItemXml(writer, "PPM", 0.ToString(CultureInfo.InvariantCulture));
                    if (session != null)
                    {
                        session.DocumentManager.Stats.Refresh();
                        WriteItemXml(writer, "Invalid Documents", session.DocumentManager.Stats.TotalInvalidDocuments.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", session.DocumentManager.Stats.TotalPages.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", session.DocumentManager.Stats.TotalDocuments.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        WriteItemXml(writer, "Invalid Documents", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", 0.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    // With neither stats object every count is written as 0, including the storage
                    // totals passed in; only the name, times and session counts are real.
                    startTime = startTime.ToUniversalTime();
                    endTime = endTime.ToUniversalTime();
                    string duration = (endTime.Ticks - startTime.Ticks).ToString(CultureInfo.InvariantCulture);
                    WriteItemXml(writer, "Name", sessionName);
                    WriteItemXml(writer, "Start Time", startTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "End Time", endTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    WriteItemXml(writer, "Duration", duration);
                    WriteItemXml(writer, "Documents Created", "0" );
                    WriteItemXml(writer, "Pages Created", "0" );
                    WriteItemXml(writer, "Unidentified Documents", "0");
                    WriteItemXml(writer, "Processing Errors", "0");
                    WriteItemXml(writer, "Processing Warnings", "0");
                    WriteItemXml(writer, "Stored Documents", "0" );
                    WriteItemXml(writer, "Unstored Documents", "0" );
                    WriteItemXml(writer, "Storage Errors", "0");
                    WriteItemXml(writer, "Storage Warnings", "0");
                    WriteItemXml(writer, "PPM", "0");

                    if (session != null)
                    {
                        session.DocumentManager.Stats.Refresh();
                        WriteItemXml(writer, "Invalid Documents", session.DocumentManager.Stats.TotalInvalidDocuments.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", session.DocumentManager.Stats.TotalPages.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", session.DocumentManager.Stats.TotalDocuments.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        WriteItemXml(writer, "Invalid Documents", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Pages", 0.ToString(CultureInfo.InvariantCulture));
                        WriteItemXml(writer, "Remaining Documents", 0.ToString(CultureInfo.InvariantCulture));
                    }
                }
                // Closes ProcessingSummary; an exception inside this method is reported and not
                // rethrown to WriteResultFile.
                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e,true);
            }
        }

        /// <summary>
        /// Writes one empty Item element with Name and Value attributes; XmlWriter escapes special
        /// characters in both values.
        /// </summary>
        private void WriteItemXml(XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement("Item");
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Value", value);
            writer.WriteEndElement();
        }
    }
}
