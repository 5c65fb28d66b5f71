/*
 * Service contract for submitting jobs and reading their data, with a duplex callback for job
 * completion. Each operation name carries the interface prefix, so it stays distinct from
 * same-named operations such as Ping on the scheduler and module host contracts. Changing a Name
 * changes what existing clients must call.
 */
using System.ServiceModel;

using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Modules;
using Obnevio.DistributedProcessing.Common.Jobs;
using Obnevio.DistributedComputingCluster.Common;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// The callback contract makes this duplex: clients supply an IJobSourceCallback implementation
    /// that the service can call back on.
    /// </summary>
    [ServiceContract(
        CallbackContract = typeof(IJobSourceCallback))]
    public interface IJobSource
    {
        [OperationContract(Name = "IJobSource.AddJob")]
        [FaultContract(typeof(DpsFault))]
        JobId AddJob(SerializableJobArgs e);

        [OperationContract(Name = "IJobSource.GetData")]
        [FaultContract(typeof(DpsFault))]
        JobData GetData(JobId jobId);

        [OperationContract(Name = "IJobSource.ClearJob")]
        [FaultContract(typeof(DpsFault))]
        void ClearJob(JobId jobId);

        [OperationContract(Name = "IJobSource.JobDone")]
        [FaultContract(typeof(DpsFault))]
        bool JobDone(JobId jobId, InternalJobData internalJobData, bool skipCallerCheck);

        [OperationContract(Name = "IJobSource.Ping")]
        [FaultContract(typeof(DpsFault))]
        void Ping();

        [OperationContract(Name = "IJobSource.SetSchedulerLocation")]
        [FaultContract(typeof(DpsFault))]
        SetSchedulerLocationResponse SetSchedulerLocation(NodeAddress schedulerNodeAddress, bool overridePreviouslyRegisteredScheduler);

        [OperationContract(Name = "IJobSource.GetVersion")]
        [FaultContract(typeof(DpsFault))]
        NodeVersion GetVersion();

        [OperationContract(Name = "IJobSource.Subscribe")]
        [FaultContract(typeof(DpsFault))]
        void Subscribe();

        [OperationContract(Name = "IJobSource.Unsubscribe")]
        [FaultContract(typeof(DpsFault))]
        void Unsubscribe();

        [OperationContract(Name = "IJobSource.GetClientNodeInfo")]
        [FaultContract(typeof(DpsFault))]
        DpsClientNodeInfo GetClientNodeInfo();

        [OperationContract(Name = "IJobSource.CheckWhetherModuleIsAvailable")]
        [FaultContract(typeof(DpsFault))]
        ModuleAvailability CheckWhetherModuleIsAvailable(ModuleType moduleType);
    }

    [ServiceContract]
    public interface IJobSourceCallback
    {
        /// <summary>
        /// One-way, so the service does not wait for the client to process the notification;
        /// one-way operations must return void and cannot declare fault contracts.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnJobDone(JobDoneArgs jobDoneArgs);
    }
}
