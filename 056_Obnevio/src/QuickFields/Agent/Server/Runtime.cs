using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Server
{
    #region Enums

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Runtime")]
    public enum LoggingLevel
    {
        [EnumMember]
        Critical = 0,
        [EnumMember]
        Low = 1,
        [EnumMember]
        Medium = 3,
        [EnumMember]
        High = 5,
        [EnumMember]
        DiagnosticError = 6,
        [EnumMember]
        Diagnostic = 7,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Runtime")]
    public enum InstanceStatus
    {
        [EnumMember]
        None,
        [EnumMember]
        Running,
        [EnumMember]
        Queued,
        [EnumMember]
        Completed,
        [EnumMember]
        Killed,
        [EnumMember]
        Error,
        [EnumMember]
        Inactive,
        [EnumMember]
        NotFound,
        [EnumMember]
        Invalid,
    }

    #endregion Enums
}
