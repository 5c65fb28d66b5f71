using System;
using System.Diagnostics;

namespace Obnevio.BatchProcessor.Scanning.Logging
{
    /// <summary>
    /// Diagnostic log of the scanning and processing code. Messages go to the trace listeners;
    /// errors are also kept as <see cref="LastError"/>.
    /// </summary>
    public class ScanningLogger
    {
        static ScanningLogger current = new ScanningLogger();

        public static ScanningLogger Current
        {
            get { return current; }
            // A null assignment installs a plain logger, so Current is never null.
            set { current = value ?? new ScanningLogger(); }
        }

        public Exception LastError { get; private set; }

        public virtual void Trace(string message, params object[] args)
        {
            Write("Trace", message, args);
        }

        public virtual void Debug(string message, params object[] args)
        {
            Write("Debug", message, args);
        }

        public virtual void Info(string message, params object[] args)
        {
            Write("Info", message, args);
        }

        public virtual void Warning(string message, params object[] args)
        {
            Write("Warning", message, args);
        }

        public virtual void Error(string message, params object[] args)
        {
            Write("Error", message, args);
        }

        public virtual void HandleError(Exception error)
        {
            LastError = error;
            // The exception is passed as an argument to "{0}", so braces in its text are not
            // parsed as a format string.
            Write("Error", "{0}", new object[] { error });
        }

        protected virtual void Write(string level, string message, object[] args)
        {
            // Without arguments the message is written as is, braces included; with arguments, a
            // malformed format string throws FormatException.
            string text = args != null && args.Length > 0 ? String.Format(message, args) : message;
            // The level becomes the category of the trace line.
            System.Diagnostics.Trace.WriteLine(text, level);
        }
    }
}
