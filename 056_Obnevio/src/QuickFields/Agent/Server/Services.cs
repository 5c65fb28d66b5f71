using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;


namespace Obnevio.QuickFields.Agent.Server
{
    #region Enums

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum ServicePropertyCode
    {
        [EnumMember]
        AvailableLanguages = 1,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum ServiceFaultCode
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        FailedToCreateCriticalDirectory = 800,
        [EnumMember]
        FailedToSerializeItem = 801,
        [EnumMember]
        FailedToDeleteItem = 802,
        [EnumMember]
        FailedToOpenItem = 803,
        [EnumMember]
        ActionNotSupported = 804,
        [EnumMember]
        ActionNotImplemented = 805,
        [EnumMember]
        TransferError = 806,
        [EnumMember]
        TransferIncomplete = 807,
        [EnumMember]
        GenericServiceError = 808,
        [EnumMember]
        PortInUse = 809,
        [EnumMember]
        NotLicensed = 810,
        [EnumMember]
        LicenseExpired = 811,
        [EnumMember]
        LicenseNotFound = 812,
        [EnumMember]
        LicenseInvalid = 813,
        [EnumMember]
        LicenseUnknown = 814,
        [EnumMember]
        LicenseGracePeriod= 815,
        [EnumMember]
        LicenseNotInitialized = 816,
        [EnumMember]
        LicenseUnknownCode = 817,
        [EnumMember]
        QuickFieldsNotFound = 820,
        [EnumMember]
        QuickFieldsMonitorNotFound = 821,
        [EnumMember]
        SessionDeleteSchedulesExist = 900,
        [EnumMember]
        SessionDeleteUnknown = 901,
        [EnumMember]
        FailedToSyncSchedule = 902,
        [EnumMember]
        SessionAlreadyExists = 903,
        [EnumMember]
        TransactionAccessDenied1 = 904,
        [EnumMember]
        TransactionAccessDenied2 = 905,
        [EnumMember]
        TransactionNotFound = 906,
        [EnumMember]
        StartupError = 907,
        [EnumMember]
        ScheduleNameInUse = 908,
        [EnumMember]
        RemoteConfigurationDisabled = 909,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum ItemTransferCategory
    {
        [EnumMember]
        Schedule,
        [EnumMember]
        SessionReference,
        [EnumMember]
        ResultLog,
        [EnumMember]
        OutputLog,
        [EnumMember]
        ScheduleSnapshot,
        [EnumMember]
        Settings,
        [EnumMember]
        InstanceDetails,
        [EnumMember]
        SessionSchedules,
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public enum SessionReferenceTransactionStatus
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Busy = 1,
        [EnumMember]
        PasswordRequired = 2,
        [EnumMember]
        Completed = 4,
        [EnumMember]
        ReadingSession = 8,
        [EnumMember]
        SessionNotFound = 16,
        [EnumMember]
        SessionDetailsAvailable = 32,
        [EnumMember]
        ReferenceNameInUse = 64,
        [EnumMember]
        TransactionAlreadyInProgress = 128,
        [EnumMember]
        Started = 256,
        [EnumMember]
        TooManyImports = 512,
        [EnumMember]
        ReferenceNameInvalid = 1024,
    }

    #endregion Enums
}
