/*
 * Selects the kind of item that the agent service's transfer, delete and naming operations act on.
 * Values are set explicitly, so each number stays tied to its member.
 */
using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    [Serializable]
    [DataContract]
    public enum ItemTransferCategory
    {
        [EnumMember]
        Schedule = 0,
        [EnumMember]
        SessionReference = 1,
        [EnumMember]
        ResultLog = 2,
        [EnumMember]
        OutputLog = 3,
        [EnumMember]
        ScheduleSnapshot = 4,
        [EnumMember]
        Settings = 5,
        [EnumMember]
        InstanceDetails = 6,
        [EnumMember]
        SessionSchedules = 7,
    }
}
