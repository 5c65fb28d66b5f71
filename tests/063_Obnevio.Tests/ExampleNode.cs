// Example node service: plays the cluster's node program (not in the repository) for the tests.
// It serves the node's one WCF endpoint: node administration through the part's own Node class,
// the file share through its BufferedFileHostService, and a small in-memory job source and worker.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedComputingCluster.Common.Worker;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Jobs;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Worker;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    /// <summary>
    /// One instance serves every call and calls may run at once. Each dictionary is therefore
    /// guarded by a lock on itself.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ExampleNode : IDpsCommunication
    {
        private readonly INode node;
        private readonly IBufferedFileHost fileHost;
        private readonly Dictionary<JobId, JobData> jobs = new Dictionary<JobId, JobData>();
        private readonly Dictionary<TaskId, SerializableTask> tasks = new Dictionary<TaskId, SerializableTask>();
        private readonly SessionId sessionId = SessionId.CreateNew();
        /// <summary>
        /// Changed only under the jobs lock. Job numbers start at 1, and every job shares this
        /// node's session id and group 1.
        /// </summary>
        private int lastJobNo;

        public ExampleNode(INode node, BufferedFileHostService fileHost)
        {
            this.node = node;
            this.fileHost = fileHost;
        }

        public JobId AddJob(SerializableJobArgs e)
        {
            lock (jobs)
            {
                var jobId = new JobId(++lastJobNo, sessionId, new JobGroupId(1));
                // Stored as Waiting with its start time; nothing here advances the status.
                jobs[jobId] = new JobData(jobId, e.JobInput, JobStatus.Waiting, new JobPerformanceInfo { StartTime = DateTime.Now });
                return jobId;
            }
        }

        public JobData GetData(JobId jobId)
        {
            lock (jobs)
            {
                JobData data;
                // An unknown id becomes a typed DpsFault so the WCF caller receives a fault it can
                // read, not a generic one.
                if (!jobs.TryGetValue(jobId, out data))
                    throw new FaultException<DpsFault>(new DpsFault(DpsErrorCode.UnknownError, "No job " + jobId), "No job " + jobId);
                return data;
            }
        }

        /// <summary>
        /// Removing an unknown id does nothing.
        /// </summary>
        public void ClearJob(JobId jobId) { lock (jobs) jobs.Remove(jobId); }
        public void Ping() { }

        public WorkerLoadStatus DoTask(SerializableTask task)
        {
            // A task with an id already held replaces the earlier one.
            lock (tasks) tasks[task.Id] = task;
            return new WorkerLoadStatus(new HashSet<TaskType> { task.TaskType }, new MaxConcurrentTaskCountPolicy(), 1, tasks.Count, 10);
        }

        /// <summary>
        /// An unknown id throws KeyNotFoundException.
        /// </summary>
        public SerializableTask GetTask(TaskId taskId) { lock (tasks) return tasks[taskId]; }

        // Node administration and file share: the part's own classes.
        public NodeAddress GetNodeAddress() => node.GetNodeAddress();
        public NodeAddress GetRegisteredSchedulerAddress() => node.GetRegisteredSchedulerAddress();
        public void AddRoleToPrincipals(AuthorizationRole role, List<string> sids) => node.AddRoleToPrincipals(role, sids);
        public void RemoveRoleFromPrincipals(AuthorizationRole role, List<string> sids) => node.RemoveRoleFromPrincipals(role, sids);
        public void SetNodeServiceSettings(NodeComminicationSettingsChanges serviceSettings) => node.SetNodeServiceSettings(serviceSettings);
        public RegisterSchedulerResponse RegisterScheduler(RegisterSchedulerArgs registerSchedulerArgs) => node.RegisterScheduler(registerSchedulerArgs);
        public void DumpDebugState() => node.DumpDebugState();
        public FileTransferId CreatePullFileTransferSession(HostedFileId hostedFileId) => fileHost.CreatePullFileTransferSession(hostedFileId);
        public FileChunk PullFileChunk(FileTransferId fileTransferId, long chunkOffset) => fileHost.PullFileChunk(fileTransferId, chunkOffset);
        public void ClosePullFileTransferSession(FileTransferId fileTransferId) => fileHost.ClosePullFileTransferSession(fileTransferId);
        public FileTransferId CreatePushFileTransferSession(HostedFileId hostedFileId) => fileHost.CreatePushFileTransferSession(hostedFileId);
        public void PushFileChunk(FileTransferId fileTransferId, FileChunk fileChunk) => fileHost.PushFileChunk(fileTransferId, fileChunk);
        public void ClosePushFileTransferSession(FileTransferId fileTransferId) => fileHost.ClosePushFileTransferSession(fileTransferId);

        // The rest of the node's work is not part of these examples.
        public bool JobDone(JobId jobId, InternalJobData internalJobData, bool skipCallerCheck) => throw new NotSupportedException();
        public SetSchedulerLocationResponse SetSchedulerLocation(NodeAddress schedulerNodeAddress, bool overridePreviouslyRegisteredScheduler) => throw new NotSupportedException();
        public NodeVersion GetVersion() => throw new NotSupportedException();
        public void Subscribe() => throw new NotSupportedException();
        public void Unsubscribe() => throw new NotSupportedException();
        public DpsClientNodeInfo GetClientNodeInfo() => throw new NotSupportedException();
        public ModuleAvailability CheckWhetherModuleIsAvailable(ModuleType moduleType) => throw new NotSupportedException();
        /// <summary>
        /// Only the overload without a source node address is served.
        /// </summary>
        public JobId AddJob(SerializableJobArgs jobArgs, NodeAddress jobSourceNodeAddress) => throw new NotSupportedException();
        public InternalJobData GetInternalData(JobId jobId) => throw new NotSupportedException();
        public NodeAddress? GetAddressOfNodeThatHasFile(HostedFileId hostedFileID) => throw new NotSupportedException();
        public GetJobDataItemsResponse GetJobDataItems(List<JobId> jobIds) => throw new NotSupportedException();
        public bool TryGetJobDataFromArchive(JobId jobId, out ArchivedJobData archivedJobData) => throw new NotSupportedException();
        public WorkerLoadStatus DoTasks(List<SerializableTask> tasks) => throw new NotSupportedException();
        public WorkerDataSnapshot GetWorkerDataSnapshot() => throw new NotSupportedException();
        public bool ReceiveBackupFiles(Dictionary<HostedFileId, List<JobId>> filesToJobsMapping, NodeAddress senderNodeAddress) => throw new NotSupportedException();
        public WorkerLoadStatus RemoveTasks(List<TaskId> tasksToBeRemoved) => throw new NotSupportedException();
        public WorkerLoadStatus RemoveTasksOfJobs(List<JobId> jobIdsOfTasksToBeRemoved) => throw new NotSupportedException();
        public CancelledTasks RemoveAllTasks() => throw new NotSupportedException();
        public void SetMaxConcurrentTaskCount(MaxConcurrentTaskCountPolicy maxConcurrentTaskCount) => throw new NotSupportedException();
        public void TaskComplete(SerializableTask task) => throw new NotSupportedException();
    }
}
