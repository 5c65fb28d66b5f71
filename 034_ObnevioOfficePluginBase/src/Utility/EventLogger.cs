using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// The add-ins' log. Events (exceptions, warnings, information) are written when the
    /// EventLogLevel of the logging options lets them through; debug traces only when tracing is
    /// on. Initialize adds the rolling trace file under TraceLogPath when tracing is on.
    /// </summary>
    public static class EventLogger
    {
        private static readonly object SyncRoot = new object();
        private static ILoggingOptions loggingOptions;
        private static OfficePluginTraceListener traceListener;

        /// <summary>
        /// The options read from the current user's registry key on first use.
        /// </summary>
        public static ILoggingOptions LoggingOptions
        {
            get
            {
                if (loggingOptions == null)
                {
                    lock (SyncRoot)
                    {
                        if (loggingOptions == null)
                        {
                            loggingOptions = new OfficePluginLoggingOptions();
                        }
                    }
                }
                return loggingOptions;
            }
        }

        /// <summary>
        /// File name of the host program without its extension, e.g. WINWORD; empty when it
        /// cannot be read.
        /// </summary>
        public static string MainModuleAppName
        {
            get
            {
                try
                {
                    using (Process current = Process.GetCurrentProcess())
                    {
                        return Path.GetFileNameWithoutExtension(current.MainModule.FileName);
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads the options again and, when tracing is on, sends the trace to
        /// TraceLogPath\{MainModuleAppName}.log.
        /// </summary>
        public static void Initialize()
        {
            lock (SyncRoot)
            {
                loggingOptions = new OfficePluginLoggingOptions();
                if (traceListener != null)
                {
                    Trace.Listeners.Remove(traceListener);
                    traceListener.Dispose();
                    traceListener = null;
                }
                if (loggingOptions.TraceEnabled)
                {
                    string appName = MainModuleAppName;
                    string fileName = Path.Combine(loggingOptions.TraceLogPath, (string.IsNullOrEmpty(appName) ? "OfficePlugin" : appName) + ".log");
                    traceListener = new OfficePluginTraceListener(fileName);
                    Trace.Listeners.Add(traceListener);
                    Trace.AutoFlush = true;
                }
            }
        }

        public static void LogException(Exception ex)
        {
            if (ex != null)
            {
                WriteEvent(LogLevel.Critical, TraceEventType.Error, ex.ToString());
            }
        }

        public static void LogWarning(string message)
        {
            WriteEvent(LogLevel.Important, TraceEventType.Warning, message);
        }

        public static void LogInformation(string message)
        {
            WriteEvent(LogLevel.Informational, TraceEventType.Information, message);
        }

        public static void LogInformation(string format, params object[] args)
        {
            LogInformation(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void TraceDebug(string message, params object[] args)
        {
            if (LoggingOptions.TraceEnabled)
            {
                Write(TraceEventType.Verbose, (args != null && args.Length > 0) ? string.Format(CultureInfo.InvariantCulture, message, args) : message);
            }
        }

        public static void TraceDebug(Exception ex)
        {
            if (ex != null)
            {
                TraceDebug(ex.ToString());
            }
        }

        private static void WriteEvent(LogLevel level, TraceEventType type, string message)
        {
            // An event goes out when the configured level is at least its own, or when tracing
            // is on.
            if (LoggingOptions.EventLogLevel >= level || LoggingOptions.TraceEnabled)
            {
                Write(type, message);
            }
        }

        private static void Write(TraceEventType type, string message)
        {
            try
            {
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, type, message));
            }
            catch (Exception)
            {
                // logging never breaks the caller
            }
        }
    }
}
