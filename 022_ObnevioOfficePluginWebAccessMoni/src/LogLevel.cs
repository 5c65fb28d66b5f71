namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Level of a log entry; DEBUG entries are not written to the log file.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }
}
