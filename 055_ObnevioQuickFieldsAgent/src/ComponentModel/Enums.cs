using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.ComponentModel
{
    /// <summary>
    /// (The wire names are the console's: Obnevio.QuickFields.Agent.Console, Server/MelnoTor.cs.)
    /// The state of a schedule as the console shows it, worked out by ScheduleSynch9000.GetScheduleStatus.
    /// </summary>
    [DataContract]
    public enum ScheduleStatus
    {
        [EnumMember(Value = "NeverRun")] Unregistered = 0,
        [EnumMember] Active = 1,
        [EnumMember] Running = 2,
        [EnumMember(Value = "Queued")] Pending = 3,
        [EnumMember] WaitingInQueue = 4,
        [EnumMember] Disabled = 5,
        [EnumMember] Expired = 6,
        [EnumMember(Value = "Finished")] Stopped = 7,
        [EnumMember(Value = "Unlinked")] SessionMissing = 8,
        [EnumMember(Value = "UnlinkedTask")] Incomplete = 9,
    }

    /// <summary>
    /// What a schedule does besides running its session.
    /// </summary>
    [Flags]
    [DataContract]
    public enum ScheduleOptionFlags
    {
        [EnumMember] None = 0,
        [EnumMember] ScanPages = 1,
        [EnumMember] StoreDocuments = 2,
        [EnumMember] SendsEmail = 16,
        [EnumMember] SendEmailOnErrors = 32,
        [EnumMember] SendEmailIfInactive = 64,
        [EnumMember] StartTask = 256,
        [EnumMember] StartTaskIfError = 512,
        [EnumMember] StartTaskIfInactive = 1024,
    }

    /// <summary>
    /// How the last run of a schedule ended.
    /// </summary>
    [Flags]
    [DataContract]
    public enum LastRunStatusCode
    {
        [EnumMember(Value = "None")] NotRun = 0,
        [EnumMember] Success = 1,
        [EnumMember] Error = 2,
        [EnumMember] Inactive = 4,
        [EnumMember] Killed = 8,
        [EnumMember] Unstored = 16,
        [EnumMember] Unidentified = 32,
        [EnumMember] ProcessingError = 64,
        [EnumMember] StorageError = 128,
        [EnumMember] NoLogError = 256,
    }

    /// <summary>
    /// The files that one run of a schedule leaves in SessionLogs.
    /// </summary>
    [DataContract]
    public enum OutputLogPart
    {
        [EnumMember] NotDefined = 0,
        [EnumMember(Value = "Log")] Complete,
        [EnumMember] Summary,
        [EnumMember(Value = "Errors")] Error,
        [EnumMember] Monitor,
        [EnumMember] MonitorLog,
        [EnumMember] ExceptionLog,
    }

    /// <summary>
    /// Which files one run of a schedule has.
    /// </summary>
    [Flags]
    [DataContract]
    public enum InstanceDetailsFlags
    {
        [EnumMember] None = 0,
        [EnumMember] HasLog = 1,
        [EnumMember] HasMonitor = 2,
        [EnumMember] HasError = 4,
        [EnumMember] HasSummary = 8,
        [EnumMember] HasResults = 16,
    }

    /// <summary>
    /// The kind of an item that OpenBrowseStream lists.
    /// </summary>
    [DataContract]
    public enum AgentItemBrowseType
    {
        [EnumMember] Folder = 0,
        [EnumMember] Session = 1,
        [EnumMember] LogicalDrive = 2,
        [EnumMember] RecentSession = 3,
        [EnumMember] RecentSessions = 4,
        [EnumMember] MyComputer = 5,
    }
}
