/*
 * Scheduler service contract for adding, reading and clearing jobs, locating the node that hosts a
 * file, checking module availability and reading job data, live or archived. A separate callback
 * contract pushes job data changes.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Obnevio.DistributedProcessing.Common.Jobs;

namespace Obnevio.DistributedProcessing.Common.Scheduler
{
    [ServiceContract]
    public interface IScheduler
    {
        [OperationContract(Name = "IScheduler.AddJob")]
        [FaultContract(typeof(DpsFault))]
        JobId AddJob(SerializableJobArgs jobArgs, NodeAddress jobSourceNodeAddress);

        [OperationContract(Name = "IScheduler.GetInternalData")]
        [FaultContract(typeof(DpsFault))]
        InternalJobData GetInternalData(JobId jobId);

        [OperationContract(Name = "IScheduler.ClearJob")]
        [FaultContract(typeof(DpsFault))]
        void ClearJob(JobId jobId);

        [OperationContract(Name = "IScheduler.Ping")]
        [FaultContract(typeof(DpsFault))]
        void Ping();

        /// <summary>
        /// Returns a nullable NodeAddress, so callers must handle a result with no address.
        /// </summary>
        [OperationContract(Name = "IScheduler.GetAddressOfNodeThatHasFile")]
        [FaultContract(typeof(DpsFault))]
        NodeAddress? GetAddressOfNodeThatHasFile(HostedFileId hostedFileID);

        [OperationContract(Name = "IScheduler.CheckWhetherModuleIsAvailable")]
        [FaultContract(typeof(DpsFault))]
        ModuleAvailability CheckWhetherModuleIsAvailable(ModuleType moduleType);

        [OperationContract(Name = "IScheduler.GetJobDataItems")]
        [FaultContract(typeof(DpsFault))]
        GetJobDataItemsResponse GetJobDataItems(List<JobId> jobIds);

        /// <summary>
        /// Try pattern over the wire: the bool reports success and the out parameter carries the
        /// archived data back in the reply.
        /// </summary>
        [OperationContract(Name = "IScheduler.TryGetJobDataFromArchive")]
        [FaultContract(typeof(DpsFault))]
        bool TryGetJobDataFromArchive(JobId jobId, out ArchivedJobData archivedJobData);
    }

    [ServiceContract]
    public interface ISchedulerCallback
    {
        /// <summary>
        /// Unlike the other operations, this one keys the job by a plain int and sets no Name or
        /// fault contract. It is request-reply, so the caller waits for the client.
        /// </summary>
        [OperationContract]
        void DataChanged(int jobId, JobData jobData);
    }
}
