namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Levels of the events that are logged; the values are the numbers stored in the registry
    /// (EventLogLevel), each the top of the range that reads back as that level.
    /// </summary>
    public enum LogLevel
    {
        None = 0,
        Critical = 1,
        Important = 5,
        Informational = 10,
        Debug = 20
    }

    /// <summary>
    /// The logging settings of the add-ins: trace file on or off, where it is written, and the
    /// level of the events that are logged.
    /// </summary>
    public interface ILoggingOptions
    {
        string TraceLogPath { get; }

        bool TraceEnabled { get; set; }

        LogLevel EventLogLevel { get; set; }
    }
}
