/*
 * Gives callers an IJobSource that forwards every call to a job source node through the base
 * CachedClientWrapper. The constructor hands the base the node address, the shared
 * DpsCommunicationMultiNodeClientCache instance, and the current in-process job source with its
 * node id. Each interface method wraps the same call on an IJobSource in a delegate and passes it
 * to RunWcfOperation along with the operation's name.
 */
using Obnevio.DistributedComputingCluster.Common.Communication;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Jobs;

namespace Obnevio.DistributedProcessing.Common.JobSource
{
    public class JobSourceClient : CachedClientWrapper<IJobSource>, IJobSource
    {
        /// <summary>
        /// Static, so one in-process job source is shared by every client; it stays null until
        /// SetInProcessJobSource is called.
        /// </summary>
        private static IJobSource inProcessJobSource = null;
        private static NodeId inProcessJobSourceNodeId = NodeId.Empty;

        public JobSourceClient(NodeAddress nodeAddress)
            : base(nodeAddress, DpsCommunicationMultiNodeClientCache.Instance, inProcessJobSource, inProcessJobSourceNodeId)
        {
        }

        /// <summary>
        /// Must run before constructing the clients that should see the in-process job source,
        /// because the constructor reads these static fields only once, when passing them to the
        /// base.
        /// </summary>
        public static void SetInProcessJobSource(NodeId jobSourceNodeId, IJobSource inProcessJobSource)
        {
            JobSourceClient.inProcessJobSource = inProcessJobSource;
            JobSourceClient.inProcessJobSourceNodeId = jobSourceNodeId;
        }

        #region IJobSource Members
        public JobId AddJob(SerializableJobArgs jobArgs)
        {
            return RunWcfOperation(jobSource => jobSource.AddJob(jobArgs), "AddJob");
        }

        public JobData GetData(JobId jobId)
        {
            return RunWcfOperation(jobSource => jobSource.GetData(jobId), "GetData");
        }

        public void ClearJob(JobId jobId)
        {
            RunWcfOperation(jobSource =>
                {
                    jobSource.ClearJob(jobId);
                }, "ClearJob");
        }

        public bool JobDone(JobId jobId, InternalJobData jobData, bool skipCallerCheck)
        {
            return RunWcfOperation(jobSource => jobSource.JobDone(jobId, jobData, skipCallerCheck), "JobDone");
        }

        /// <summary>
        /// Still forwards like the other members; the Obsolete attribute only flags uses of it.
        /// </summary>
        [System.Obsolete("Use INode.RegisterScheduler instead")]
        public SetSchedulerLocationResponse SetSchedulerLocation(NodeAddress address, bool overridePreviouslyRegisteredScheduler)
        {
            return RunWcfOperation(jobSource => jobSource.SetSchedulerLocation(address, overridePreviouslyRegisteredScheduler), "SetSchedulerLocation");
        }

        public void Ping()
        {
            RunWcfOperation(jobSource => { jobSource.Ping(); }, "Ping");
        }

        public void Subscribe()
        {
            RunWcfOperation(jobSource => { jobSource.Subscribe(); }, "Subscribe");
        }

        public void Unsubscribe()
        {
            RunWcfOperation(jobSource => { jobSource.Unsubscribe(); }, "Unsubscribe");
        }

        public NodeVersion GetVersion()
        {
            return RunWcfOperation(jobSource => jobSource.GetVersion(), "GetVersion");
        }

        public DpsClientNodeInfo GetClientNodeInfo()
        {
            return RunWcfOperation(jobSource => jobSource.GetClientNodeInfo(), "GetClientNodeInfo");
        }

        public ModuleAvailability CheckWhetherModuleIsAvailable(ModuleType moduleType)
        {
            return RunWcfOperation(jobSource => jobSource.CheckWhetherModuleIsAvailable(moduleType), "CheckWhetherModuleIsAvailable");
        }
        #endregion
    }
}
