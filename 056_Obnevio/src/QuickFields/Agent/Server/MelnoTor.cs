using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Server
{
    #region Enums

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum ScheduleOptionFlags
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        ScanPages = 1,
        [EnumMember]
        StoreDocuments = 2,
        [EnumMember]
        SendsEmail = 16,
        [EnumMember]
        SendEmailOnErrors = 32,
        [EnumMember]
        SendEmailIfInactive = 64,
        [EnumMember]
        StartTask = 256,
        [EnumMember]
        StartTaskIfError = 512,
        [EnumMember]
        StartTaskIfInactive = 1024,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum ScheduleStatus
    {
        [EnumMember]
        NeverRun = 0,
        [EnumMember]
        Active = 1,
        [EnumMember]
        Running = 2,
        [EnumMember]
        Unlinked = 3,
        [EnumMember]
        Disabled = 4,
        [EnumMember]
        Expired = 5,
        [EnumMember]
        UnlinkedTask = 6,
        [EnumMember]
        Finished = 7,
        [EnumMember]
        Queued = 8,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum LastRunStatusCode
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Success = 1,
        [EnumMember]
        Error = 2,
        [EnumMember]
        Inactive = 4,
        [EnumMember]
        Killed = 8,
        [EnumMember]
        Unstored = 16,
        [EnumMember]
        Unidentified = 32,
        [EnumMember]
        ProcessingError = 64,
        [EnumMember]
        StorageError = 128,
        [EnumMember]
        NoLogError = 256,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum OutputLogPart
    {
        [EnumMember]
        Log,
        [EnumMember]
        Summary,
        [EnumMember]
        Errors,
        [EnumMember]
        Monitor,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public enum InstanceDetailsFlags
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        HasLog = 1,
        [EnumMember]
        HasMonitor = 2,
        [EnumMember]
        HasError = 4,
        [EnumMember]
        HasSummary = 8,
        [EnumMember]
        HasResults = 16,
    }

    #endregion Enums
}
