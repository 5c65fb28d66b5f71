using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;


namespace Obnevio.QuickFields.Agent.Server
{
    #region Component Model

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public enum MonthsOfTheYear : short
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        January = 1,
        [EnumMember]
        February = 2,
        [EnumMember]
        March = 4,
        [EnumMember]
        April = 8,
        [EnumMember]
        May = 16,
        [EnumMember]
        June = 32,
        [EnumMember]
        July = 64,
        [EnumMember]
        August = 128,
        [EnumMember]
        September = 256,
        [EnumMember]
        October = 512,
        [EnumMember]
        November = 1024,
        [EnumMember]
        December = 2048,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public enum TriggerType
    {
        [EnumMember]
        RunOnce,
        [EnumMember]
        RunDaily,
        [EnumMember]
        RunWeekly,
        [EnumMember]
        RunMonthly,
        [EnumMember]
        RunMonthlyDOW,
        [EnumMember]
        OnIdle,
        [EnumMember]
        OnSystemStart,
        [EnumMember]
        OnLogon,
        [EnumMember]
        None = 1000
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.Project.TaskScheduler")]
    public enum WhichWeek : short
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        FirstWeek = 1,
        [EnumMember]
        SecondWeek = 2,
        [EnumMember]
        ThirdWeek = 3,
        [EnumMember]
        FourthWeek = 4,
        [EnumMember]
        LastWeek = 5,
    }

    #endregion
}
