namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Handles the log events raised by <see cref="ILogger.OnLog"/>.
    /// </summary>
    public delegate void OnLogEventHandler(object sender, OnLogEventArgs e);

    /// <summary>
    /// Logging used by the monitor, the web service client and the windows.
    /// </summary>
    public interface ILogger
    {
        event OnLogEventHandler OnLog;

        void LogDebug(string message);

        void LogInfo(string message);

        void LogWarning(string message);

        void LogError(string message);

        void Log(LogLevel level, string message);
    }
}
