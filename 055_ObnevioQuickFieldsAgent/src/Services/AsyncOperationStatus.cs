using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Lists the states of an asynchronous operation.
    /// </summary>
    [DataContract]
    public enum AsyncOperationStatus
    {
        /// <summary>
        /// Running means progress is not known yet; RunningProgressAvailable means it can be read.
        /// </summary>
        [EnumMember]
        NotStarted = 0,
        [EnumMember]
        Running = 1,
        [EnumMember]
        RunningProgressAvailable = 2,
        [EnumMember]
        Finished = 3,
        [EnumMember]
        Canceled = 4
    }
}
