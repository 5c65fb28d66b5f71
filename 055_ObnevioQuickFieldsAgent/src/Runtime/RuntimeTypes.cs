using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// The state of one run of a schedule (a QuickFields.exe process started by the agent). The wire names are
    /// the console's (Obnevio.QuickFields.Agent.Console, Server/Runtime.cs).
    /// </summary>
    [DataContract]
    public enum InstanceStatus
    {
        [EnumMember(Value = "Running")] Active = 0,
        [EnumMember(Value = "Completed")] Succeeded,
        [EnumMember(Value = "Error")] Failed,
        [EnumMember(Value = "Killed")] Cancelled,
        [EnumMember(Value = "Inactive")] Finished,
        [EnumMember(Value = "NotFound")] Deleted,
    }

    /// <summary>
    /// How much the agent logs (Settings.Logging): messages up to this level are written.
    /// </summary>
    [DataContract]
    public enum LoggingLevel
    {
        [EnumMember] Critical = 0,
        [EnumMember] Low = 1,
        [EnumMember] Medium = 3,
        [EnumMember] High = 5,
        [EnumMember] DiagnosticError = 6,
        [EnumMember] Diagnostic = 7,
    }

    /// <summary>
    /// The kind of a message written through AgentLogger.
    /// </summary>
    public enum LoggingMessageType
    {
        FatalError,
        Error,
        Warning,
        GeneralWarning,
        Informational,
        Diagnostic,
        DiagnosticDetail,
    }

    /// <summary>
    /// Whether a processor is running a schedule instance.
    /// </summary>
    public enum ProcessorStatus
    {
        Idle,
        RunningProcess,
    }

    /// <summary>
    /// A destination of the agent's log messages.
    /// </summary>
    public interface IAgentLogger
    {
        void LogMessage(string message, LoggingMessageType messageType, int eventId, int category);

        bool AlwaysLogMessageOfType(LoggingMessageType messageType);
    }

    /// <summary>
    /// A host of one of the agent's services, started and stopped with the agent.
    /// </summary>
    public interface IAgentCommunicationService
    {
        void Start(object agentApplication, IServiceProvider provider);

        void Stop(object agentApplication, IServiceProvider provider);
    }

    /// <summary>
    /// Runs schedule instances one at a time.
    /// </summary>
    public interface IAgentProcessor
    {
        string Id { get; }
        ProcessorStatus Status { get; }
        bool PendingDestruction { get; set; }
        ScheduleInstance CurrentInstance { get; }
        ScheduleInstance LastInstance { get; }
        string ApplicationPath { get; set; }
        ScheduleInstance GetInstance(string instanceId);
        void RunInstance(ScheduleInstance instance);
        void Refresh(TimeSpan inactivityTimer);
    }

    /// <summary>
    /// A list of items that a generic transfer hands out in pages.
    /// </summary>
    public interface IItemReader
    {
        int Count { get; }
        object GetObjectAtIndex(int index);
        void SaveItemsToFile(string file);
    }

    /// <summary>
    /// Makes a reader over the current items of one category.
    /// </summary>
    public interface IItemReaderProvider
    {
        IItemReader CreateReader();
    }
}
