using System;
using System.Diagnostics;

namespace Obnevio.WebtoolsAgent.CommonUtil
{
    /// <summary>
    /// The agent's log: every message goes to the trace listeners with its time and level.
    /// </summary>
    public static class Logger
    {
        public static void LogInfoMessage(string message)
        {
            Write("Info", message);
        }

        public static void LogErrorMessage(string message)
        {
            Write("Error", message);
        }

        public static void LogDebugMessage(string message)
        {
            Write("Debug", message);
        }

        public static void LogException(Exception ex)
        {
            Write("Error", ex.ToString());
        }

        private static void Write(string level, string message)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
        }
    }
}
