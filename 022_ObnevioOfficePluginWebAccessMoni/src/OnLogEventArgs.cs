using System;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// The onLog event.
    /// </summary>
    public class OnLogEventArgs : EventArgs
    {
        /// <summary>
        /// A null message is replaced with "&lt;null&gt;", so handlers can rely on Message never
        /// being null.
        /// </summary>
        internal OnLogEventArgs(LogLevel level, string message)
        {
            Level = level;
            Message = message ?? "<null>";
        }

        /// <summary>
        /// The log level of the log.
        /// </summary>
        public LogLevel Level { get; private set; }

        /// <summary>
        /// Log message to be logged.
        /// </summary>
        public string Message { get; private set; }
    }
}
