/*
 * Client-side IScheduler that calls a scheduler in the same process directly, or sends the call
 * over a WCF client borrowed from the shared
 * DpsCommunicationMultiNodeClientCache.SchedulerInstance. The choice is made on every call, from
 * the static in-process fields set by SetInProcessScheduler and the NodeId of the address given at
 * construction. Remote calls take a client for that address, cast it to IScheduler and add it back
 * in finally, so it returns to the cache even if the call throws.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Jobs;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Scheduler
{
    public class SchedulerClient : IScheduler
    {
        /// <summary>
        /// Shared by every SchedulerClient in the process; both fields must be set for the direct
        /// path to be taken.
        /// </summary>
        static private IScheduler inProcessScheduler = null;
        static private NodeId inProcessSchedulerNodeId = NodeId.Empty;
        private NodeAddress nodeAddress;
        /// <summary>
        /// Example: after SetInProcessScheduler(X, s), a client whose address has NodeId X calls s
        /// directly, while one for Y goes remote; a null scheduler or an empty id sends every call
        /// remote.
        /// </summary>
        private bool SchedulerIsInTheSameProcess
        {
            get
            {
                if (inProcessScheduler != null && !inProcessSchedulerNodeId.IsEmpty())
                {
                    return this.nodeAddress.NodeId.Equals(inProcessSchedulerNodeId);
                }
                return false;
            }
        }

        public SchedulerClient(NodeAddress schedulerNodeAddress)
        {
            this.nodeAddress = schedulerNodeAddress;
        }




        /// <summary>
        /// The pair is read on each call rather than captured, so it also affects SchedulerClient
        /// instances created earlier.
        /// </summary>
        static public void SetInProcessScheduler( NodeId schedulerNodeId, IScheduler inProcessScheduler )
        {
            SchedulerClient.inProcessScheduler = inProcessScheduler;
            SchedulerClient.inProcessSchedulerNodeId = schedulerNodeId;
        }

        public JobId AddJob(SerializableJobArgs jobArgs, NodeAddress jobSourceNodeAddress)
        {
            // The direct path skips the cache entirely, so no client is taken or added.
            if (SchedulerIsInTheSameProcess)
            {
                return inProcessScheduler.AddJob(jobArgs, jobSourceNodeAddress);
            }

            // Take and Add use the same nodeAddress, so the client goes back under the key it came
            // from.
            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            // The cached client must also implement IScheduler for this cast to succeed.
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.AddJob(jobArgs, jobSourceNodeAddress);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public InternalJobData GetInternalData(JobId jobId)
        {
            if (SchedulerIsInTheSameProcess)
            {
                return inProcessScheduler.GetInternalData(jobId);
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.GetInternalData(jobId);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public void ClearJob(JobId jobId)
        {
            if (SchedulerIsInTheSameProcess)
            {
                inProcessScheduler.ClearJob(jobId);
                return;
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                scheduler.ClearJob(jobId);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        /// <summary>
        /// The nullable address is returned as produced, on either path.
        /// </summary>
        public NodeAddress? GetAddressOfNodeThatHasFile(HostedFileId hostedFileID)
        {
            if( SchedulerIsInTheSameProcess)
            {
                return inProcessScheduler.GetAddressOfNodeThatHasFile(hostedFileID);
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.GetAddressOfNodeThatHasFile(hostedFileID);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public void Ping()
        {
            if (SchedulerIsInTheSameProcess)
            {
                // In the same process, Ping returns at once without calling the local scheduler.
                return;
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                scheduler.Ping();
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public ModuleAvailability CheckWhetherModuleIsAvailable(ModuleType moduleType)
        {
            if ( SchedulerIsInTheSameProcess )
            {
                return inProcessScheduler.CheckWhetherModuleIsAvailable(moduleType); 
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.CheckWhetherModuleIsAvailable(moduleType);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public GetJobDataItemsResponse GetJobDataItems(List<JobId> jobIds)
        {
            if (SchedulerIsInTheSameProcess)
            {
                // The direct path returns the local scheduler's response as is, with no
                // serialization step.
                return inProcessScheduler.GetJobDataItems(jobIds);
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.GetJobDataItems(jobIds);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }

        public bool TryGetJobDataFromArchive(JobId jobId, out ArchivedJobData archivedJobData)
        {
            if (SchedulerIsInTheSameProcess)
            {
                // The out value is assigned by whichever scheduler answers; on the remote path it
                // comes back through the WCF proxy.
                return inProcessScheduler.TryGetJobDataFromArchive(jobId,out archivedJobData);
            }

            IDpsCommunication client = DpsCommunicationMultiNodeClientCache.SchedulerInstance.Take(nodeAddress);
            IScheduler scheduler = (IScheduler)client;

            try
            {
                return scheduler.TryGetJobDataFromArchive(jobId, out archivedJobData);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.SchedulerInstance.Add(nodeAddress, client);
            }
        }
    }
}
