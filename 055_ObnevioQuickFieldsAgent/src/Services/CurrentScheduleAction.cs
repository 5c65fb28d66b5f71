/*
 * Actions a client can request on a schedule through PerformScheduleAction. No values are given,
 * so None is 0 and each later member is one higher in declaration order; for example, Stop is 8.
 */
using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Lists the possible user actions on the current schedules.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum CurrentScheduleAction
    {
        [EnumMember]
        None,
        [EnumMember]
        Disable,
        [EnumMember]
        Execute,
        [EnumMember]
        Terminate,
        [EnumMember]
        RemoveFromQueue,
        [EnumMember]
        MoveDown,
        [EnumMember]
        MoveUp,
        [EnumMember]
        Enable,
        [EnumMember]
        Stop
    }
}
