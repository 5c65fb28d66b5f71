/*
 * Writes log messages to a daily log file under the user's local application data folder and
 * raises OnLog for each message so a form can display it. Calls from other threads are marshalled
 * onto the main form's thread before anything is written. Before opening the listener, the
 * constructor creates the folder and deletes this application's log files that are older than
 * three days. Debug messages reach only the event, not the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using MicrosoftVBaseLogger = Microsoft.VisualBasic.Logging.Log;
using MicrosoftVBaseFileLogTraceListener = Microsoft.VisualBasic.Logging.FileLogTraceListener;
using MicrosoftVBaseLogFileCreationScheduleOption = Microsoft.VisualBasic.Logging.LogFileCreationScheduleOption;
using MicrosoftVBaseLogFileLocation = Microsoft.VisualBasic.Logging.LogFileLocation;
using Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Logging logic.
    /// </summary>
    public class Logger : ILogger
    {
        /// <summary>
        /// The logs directory.
        /// </summary>
        public static readonly string LogsDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"Obnevio\LFOfficePlugin\Logs");

        /// <summary>
        /// Only Log writes through this listener, and only after the thread check.
        /// </summary>
        private readonly MicrosoftVBaseFileLogTraceListener _FileLogger;

        /// <summary>
        /// The onLog handler.
        /// </summary>
        public event OnLogEventHandler OnLog;

        private int _currentProcessId;

        /// <summary>
        /// Constructs a new LoggingLogic object.
        /// </summary>
        public Logger(MainForm mainForm)
        {
            _mainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));
            var applicationName = Program.ApplicationName;
            // Program.ApplicationName must be non-null, because it is both the log file base name
            // and the prefix used to choose which old files to delete.
            _logBaseFileName = applicationName ?? throw new ArgumentNullException(nameof(applicationName));

            // The folder must exist before old files are scanned and before the listener writes
            // into its custom location.
            Directory.CreateDirectory(LogsDirectory);

            // Delete old log files
            DeleteOldLogFiles(LogsDirectory, _logBaseFileName, TimeSpan.FromDays(3));

            _FileLogger = new MicrosoftVBaseFileLogTraceListener
            {
                Name = _logBaseFileName,
                Location = MicrosoftVBaseLogFileLocation.Custom,
                CustomLocation = LogsDirectory,
                BaseFileName = _logBaseFileName,
                TraceOutputOptions = TraceOptions.DateTime,
                Append = true,
                AutoFlush = true,
                LogFileCreationSchedule = MicrosoftVBaseLogFileCreationScheduleOption.Daily
            };
        }

        private static void DeleteOldLogFiles(string directory, string logBaseFileName, TimeSpan maxAge)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(directory);
            // Only the top level of the folder is scanned. A file qualifies when its name starts
            // with the base name and its creation time is older than maxAge; with three days, a
            // file created four days ago is deleted and one created two days ago stays.
            foreach (FileInfo fileInfo in directoryInfo.GetFiles())
            {
                try
                {
                    if (fileInfo.Name.StartsWith(logBaseFileName) && DateTime.UtcNow - fileInfo.CreationTimeUtc > maxAge)
                    {
                        fileInfo.Delete();
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one file is traced and the loop moves on to the next, so one
                    // undeletable file does not stop cleanup of the rest.
                    Trace.WriteLine($"Failed to delete log file {fileInfo}: {ex.Message}");
                    // Ignore exceptions
                }
            }
        }


        /// <summary>
        /// Logs(only to the file) debug message.
        /// </summary>
        /// <param name="message">Log message.</param>
        public void LogDebug(string message)
        {
            Log(LogLevel.DEBUG, message);
        }

        /// <summary>
        /// Logs error message
        /// </summary>
        /// <param name="message">Log message.</param>
        public void LogError(string message)
        {
            Log(LogLevel.ERROR, message);
        }

        /// <summary>
        /// Logs information message.
        /// </summary>
        /// <param name="message">Log message.</param>
        public void LogInfo(string message)
        {
            Log(LogLevel.INFO, message);
        }

        /// <summary>
        /// Logs warning message.
        /// </summary>
        /// <param name="message">Message to log.</param>
        public void LogWarning(string message)
        {
            Log(LogLevel.WARN, message);
        }
        private MainForm _mainForm;
        private readonly string _logBaseFileName;

        /// <summary>
        /// Logs global module message.
        /// </summary>
        /// <param name="level">Log level.</param>
        /// <param name="message">Message to log.</param>
        public void Log(LogLevel level, string message)
        {
            // Invoke is synchronous: a background caller waits until the UI thread has re-run Log,
            // where InvokeRequired is false, so the file write and the event happen there.
            if (_mainForm.InvokeRequired)
            {
                _mainForm.Invoke(new Action(() => Log(level, message)));
                return;
            }

            // DEBUG messages are kept out of the file but are still raised through OnLog.
            if (level != LogLevel.DEBUG)
            {
                // hh gives a 12-hour local clock time with no date, so 14:05:09 is written as
                // 02:05:09.
                _FileLogger.WriteLine($"{DateTime.Now:hh:mm:ss} - {level}: {message}");
            }
            // OnLogEventArgs replaces a null message with a placeholder, so handlers receive
            // non-null text.
            OnLog?.Invoke(this, new OnLogEventArgs(level, message));
        }
    }
}
