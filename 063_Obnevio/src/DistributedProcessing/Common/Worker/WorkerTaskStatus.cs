/*
 * Lists the states a task can have on a worker for data contract exchange, each serialized by
 * member name rather than by its int value.
 */
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Worker
{
    [DataContract]
    public enum WorkerTaskStatus : int
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        WaitingToBeSentToModuleProcess,
        [EnumMember]
        OnModuleProcess,
        [EnumMember]
        ImpededAndWaitingToBeRetrievedByScheduler,
        [EnumMember]
        CompletedAndWaitingToBeRetrievedByScheduler,
        [EnumMember]
        CompletedAndWaitingToBeRemoved,
        [EnumMember]
        CompletedAndSendingToScheduler
    }
}
