using System;
using System.Diagnostics;
using System.Globalization;

namespace Obnevio.BatchProcessor.Scanning.Logging
{
    /// <summary>
    /// The log of the capture and processing jobs: writes each entry, with its level and the
    /// operation it came from, to the trace listeners (the LogWriter file listener among them).
    /// </summary>
    public class ScanningLogger
    {
        private static ScanningLogger current = new ScanningLogger();

        /// <summary>
        /// The logger of the process; a host may put its own in place.
        /// </summary>
        public static ScanningLogger Current
        {
            get { return current; }
            set { current = value ?? new ScanningLogger(); }
        }

        public virtual void Debug(string message)
        {
            Write("Debug", message, null);
        }

        public virtual void Debug(string message, string operation)
        {
            Write("Debug", message, operation);
        }

        public virtual void Trace(string message, string operation)
        {
            Write("Trace", message, operation);
        }

        public virtual void Info(string message)
        {
            Write("Info", message, null);
        }

        public virtual void Warning(string message)
        {
            Write("Warning", message, null);
        }

        public virtual void Error(string message)
        {
            Write("Error", message, null);
        }

        /// <summary>
        /// Logs the error with its inner errors and stack.
        /// </summary>
        public virtual void HandleError(Exception error)
        {
            if (error != null)
            {
                Write("Error", error.ToString(), error.TargetSite != null ? error.TargetSite.Name : null);
            }
        }

        /// <summary>
        /// Logs the error with the message that explains it.
        /// </summary>
        public virtual void HandleError(Exception error, string message)
        {
            Write("Error", error == null ? message : message + Environment.NewLine + error, null);
        }

        protected virtual void Write(string level, string message, string operation)
        {
            string line = string.IsNullOrEmpty(operation)
                ? string.Format(CultureInfo.InvariantCulture, "{0:u} [{1}] {2}", DateTime.Now, level, message)
                : string.Format(CultureInfo.InvariantCulture, "{0:u} [{1}] {2}: {3}", DateTime.Now, level, operation, message);
            System.Diagnostics.Trace.WriteLine(line);
        }
    }
}
