using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Server
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AgentItemBrowseType", Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum AgentItemBrowseType : int
    {
        [EnumMember]
        Folder = 0,

        [EnumMember]
        Session = 1,

        [EnumMember]
        LogicalDrive = 2,

        [EnumMember]
        RecentSession = 3,

        [EnumMember]
        RecentSessions = 4,

        [EnumMember]
        MyComputer = 5,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "AsyncOperationStatus", Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum AsyncOperationStatus : int
    {
        [EnumMember]
        NotStarted = 0,

        [EnumMember]
        Running = 1,

        [EnumMember]
        RunningProgressAvailable = 2,

        [EnumMember]
        Finished = 3,

        [EnumMember]
        Canceled = 4,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CurrentScheduleAction", Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum CurrentScheduleAction : int
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Disable = 1,

        [EnumMember]
        Execute = 2,

        [EnumMember]
        Terminate = 3,

        [EnumMember]
        RemoveFromQueue = 4,

        [EnumMember]
        MoveDown = 5,

        [EnumMember]
        MoveUp = 6,

        [EnumMember]
        Enable = 7,

        [EnumMember]
        Stop = 8,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Name = "DaysOfTheWeek", Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public enum DaysOfTheWeek : short
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Sunday = 1,

        [EnumMember]
        Monday = 2,

        [EnumMember]
        Tuesday = 4,

        [EnumMember]
        Wednesday = 8,

        [EnumMember]
        Thursday = 16,

        [EnumMember]
        Friday = 32,

        [EnumMember]
        Saturday = 64,
    }
}
