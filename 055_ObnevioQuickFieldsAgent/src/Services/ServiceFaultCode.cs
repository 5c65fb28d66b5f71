/*
 * Numeric codes carried in service faults, set explicitly so each number keeps its meaning on the
 * wire. They fall in two bands: 800 to 821 for service, transfer, license and installation
 * failures, and 900 to 910 for session, schedule and transaction failures.
 */
using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    [Serializable]
    [DataContract]
    public enum ServiceFaultCode
    {
        /// <summary>
        /// None is 0, which is also the value a fault code field holds when nothing assigns it.
        /// </summary>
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
        /// <summary>
        /// The license codes run from 810 to 817; 818 and 819 are not assigned, and the next codes
        /// start at 820.
        /// </summary>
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
        LicenseGracePeriod = 815,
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
        [EnumMember]
        ScheduleNameInvalid = 910
    }
}
