using Obnevio.DistributedComputingCluster.Common.Worker;
using Obnevio.DistributedProcessing.Common.Admin;
using System.Collections.Generic;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.Worker
{
    /// <summary>
    /// Represents an internal service ran on a worker machine in the DCC.
    /// </summary>
    [ServiceContract]
    public interface IWorker
    {
        /// <summary>
        /// Kicks off the execution of a task.
        /// </summary>
        /// <param name="task">Task to be executed.</param>
        /// <returns>Status of the load on the worker.</returns>
        [OperationContract(Name = "IWorker.DoTask")]
        [FaultContract(typeof(DpsFault))]
        WorkerLoadStatus DoTask(SerializableTask task);

        /// <summary>
        /// Kicks off the execution of a group of tasks.
        /// </summary>
        /// <param name="tasks">List of tasks to be executed.</param>
        /// <returns>Status of the load on the worker.</returns>
        [OperationContract(Name = "IWorker.DoTasks")]
        [FaultContract(typeof(DpsFault))]
        WorkerLoadStatus DoTasks(List<SerializableTask> tasks);

        /// <summary>
        /// Retrieves the <see cref="WorkerDataSnapshot"/> of this worker
        /// </summary>
        /// <returns> Worker data snapshot of this worker</returns>
        [OperationContract(Name = "IWorker.GetWorkerDataSnapshot")]
        [FaultContract(typeof(DpsFault))]
        WorkerDataSnapshot GetWorkerDataSnapshot();

        /// <summary>
        /// Retrieve the serializable task.
        /// </summary>
        /// <param name="taskId">Specified task id.</param>
        /// <returns>The serializable task including the status.</returns>
        [OperationContract(Name = "IWorker.GetTask")]
        [FaultContract(typeof(DpsFault))]
        SerializableTask GetTask(TaskId taskId);

        /// <summary>
        /// Heartbeat to be used by scheduler to monitor workers status periodically.
        /// </summary>
        [OperationContract(Name = "IWorker.Ping")]
        [FaultContract(typeof(DpsFault))]
        void Ping();

        /// <summary>
        /// Names of files required by tasks to be executed on this worker.
        /// The worker will perform health check of files in its backup queue and report back the status.
        /// </summary>
        /// <param name="filesToJobsMapping">A dictionary with file name as key. The corresponding value contains a list of Ids of jobs that own tasks requiring that file.</param>
        /// <param name="senderNodeAddress">The address of the node that sent files.</param>
        /// <returns>Status of file transmission.</returns>
        [OperationContract(Name = "IWorker.ReceiveBackupFiles")]
        [FaultContract(typeof(DpsFault))]
        bool ReceiveBackupFiles(Dictionary<HostedFileId, List<JobId>> filesToJobsMapping, NodeAddress senderNodeAddress);

        /// <summary>
        /// The worker will remove tasks specified in the parameter.
        /// </summary>
        /// <param name="tasksToBeRemoved">Task to be removed.</param>
        /// <returns>WorkerLoadStatus of the worker that received the call.</returns>
        [OperationContract(Name = "IWorker.RemoveTasks")]
        [FaultContract(typeof(DpsFault))]
        WorkerLoadStatus RemoveTasks(List<TaskId> tasksToBeRemoved);

        /// <summary>
        /// The worker will remove tasks of the jobs whose Id matching the parameter.
        /// </summary>
        /// <param name="jobIdsOfTasksToBeRemoved">Id of jobs whose tasks need to be removed.</param>
        /// <returns>WorkerLoadStatus of the worker that received the call.</returns>
        [OperationContract(Name = "IWorker.RemoveTasksOfJobs")]
        [FaultContract(typeof(DpsFault))]
        WorkerLoadStatus RemoveTasksOfJobs(List<JobId> jobIdsOfTasksToBeRemoved);

        /// <summary>
        /// Removes all tasks. Returns the statuses of removed tasks.
        /// </summary>
        [OperationContract(Name = "IWorker.RemoveAllTasks")]
        [FaultContract(typeof(DpsFault))]
        CancelledTasks RemoveAllTasks();

        /// <summary>
        /// Updates the max number of concurrent tasks on this worker according to policy sent from the Admin.
        /// </summary>
        /// <param name="maxConcurrentTaskCount">Policy describing how to calculate max number of concurrent tasks.</param>
        [OperationContract(Name = "IWorker.SetMaxConcurrentTaskCount")]
        [FaultContract(typeof(DpsFault))]
        void SetMaxConcurrentTaskCount(MaxConcurrentTaskCountPolicy maxConcurrentTaskCount);
    }
}
