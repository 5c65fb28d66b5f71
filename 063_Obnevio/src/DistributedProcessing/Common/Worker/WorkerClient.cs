/*
 * Implements IWorker for one worker node address, sending every call through RunWcfOperation. If a
 * worker for the same node id was registered in this process with SetInProcessWorker, calls go
 * straight to that worker while a thread-static flag marks them as in-process. Otherwise a client
 * is taken from DpsCommunicationMultiNodeClientCache and returned to it after the call.
 * RemoveTasks sends its ids in batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.DistributedComputingCluster.Common.Worker;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Utilities;


namespace Obnevio.DistributedProcessing.Common.Worker
{
  public class WorkerClient : IWorker
  {
    /// <summary>
    /// Each operation is a lambda over an IWorker, so the same call can target either the
    /// in-process worker or a cached remote client.
    /// </summary>
    protected delegate void WcfAction(IWorker client);
    protected delegate TOperationResponse WcfFunc<TOperationResponse>(IWorker client);

    public WorkerClient(NodeAddress workerNodeAddress)
    {
      this.nodeAddress = workerNodeAddress;
    }

    private const int MaxElementsPerList = 100;

    private NodeAddress nodeAddress;

    #region Support for inprocess workers
    /// <summary>
    /// ThreadStatic gives each thread its own flag, so an in-process call on one thread never shows
    /// on another.
    /// </summary>
    [ThreadStatic]
    private static bool callOriginatedInProcess;   // When true, the last WCF call on this thread was not actually done over WCF but instead through direct calls since server was in the same process

    public static bool CallOriginatedInProcess
    {
      get { return WorkerClient.callOriginatedInProcess; }
      private set { WorkerClient.callOriginatedInProcess = value; }
    }
    private bool WorkerIsInTheSameProcess
    {
      // All three checks must hold: a worker is registered, the registered node id is not empty,
      // and that id equals this client's node id.
      get { return inProcessWorker != null && !inProcessWorkerNodeId.IsEmpty() && nodeAddress.NodeId.Equals(inProcessWorkerNodeId); }
    }
    private static IWorker inProcessWorker;
    private static NodeId inProcessWorkerNodeId;

    /// <summary>
    /// Static, so one registration applies to every WorkerClient in the process; a later call
    /// replaces the earlier worker and id.
    /// </summary>
    public static void SetInProcessWorker(NodeId workerNodeId, IWorker inProcessWorker)
    {
      WorkerClient.inProcessWorker = inProcessWorker;
      inProcessWorkerNodeId = workerNodeId;
    }
    #endregion Support for inprocess workers

    #region IWorker Members
    public WorkerLoadStatus DoTask(SerializableTask task)
    {
      return RunWcfOperation(client => client.DoTask(task));
    }

    public WorkerLoadStatus DoTasks(List<SerializableTask> tasks)
    {
      return RunWcfOperation(client => client.DoTasks(tasks));
    }

    public SerializableTask GetTask(TaskId taskId)
    {
      return RunWcfOperation(client => client.GetTask(taskId));
    }

    public WorkerDataSnapshot GetWorkerDataSnapshot()
    {
      return RunWcfOperation(client => client.GetWorkerDataSnapshot());
    }

    public void Ping()
    {
      RunWcfOperation(client => client.Ping());
    }

    /// <summary>
    /// Sends a set of files to this worker, to be used to restore the worker to a good state.
    /// </summary>
    /// <param name="filesToJobsMapping">File Ids to job ids</param>
    public bool ReceiveBackupFiles(Dictionary<HostedFileId, List<JobId>> filesToJobsMapping, NodeAddress senderNodeAddress)
    {
      return RunWcfOperation(client => client.ReceiveBackupFiles(filesToJobsMapping, senderNodeAddress));
    }

    public CancelledTasks RemoveAllTasks()
    {
      return RunWcfOperation(client => client.RemoveAllTasks());
    }

    public WorkerLoadStatus RemoveTasks(List<TaskId> tasksToBeRemoved)
    {
      // Sends at most 100 ids per call, so 250 ids make calls of 100, 100 and 50. Only the last
      // call's load status is returned, and an empty list makes no call and returns null.
      var splitList = ListUtil.SplitList(tasksToBeRemoved, MaxElementsPerList);
      WorkerLoadStatus worker = null;
      foreach (var taskList in splitList)
      {
        worker = RunWcfOperation(client => client.RemoveTasks(taskList));
      }
      return worker;
    }

    public WorkerLoadStatus RemoveTasksOfJobs(List<JobId> jobIds)
    {
      return RunWcfOperation(client => client.RemoveTasksOfJobs(jobIds));
    }


    public void SetMaxConcurrentTaskCount(MaxConcurrentTaskCountPolicy maxConcurrentTaskCount)
    {
      RunWcfOperation(client => client.SetMaxConcurrentTaskCount(maxConcurrentTaskCount));
    }

    #endregion

    #region Private methods

    protected void RunWcfOperation(WcfAction wcfOperation)
    {
      // Wraps the action as a function returning null, so both overloads share one dispatch path.
      WcfFunc<object> wraperFunc = (IWorker client) => { wcfOperation(client); return null; };
      RunWcfOperation(wraperFunc);
    }

    protected TOperationResponse RunWcfOperation<TOperationResponse>(WcfFunc<TOperationResponse> wcfOperation)
    {
      if (WorkerIsInTheSameProcess)
      {
        try
        {
          CallOriginatedInProcess = true;
          return wcfOperation(inProcessWorker);
        }
        finally
        {
          // Cleared in finally so the flag is reset even when the in-process call throws.
          CallOriginatedInProcess = false;
        }
      }
      else
      {
        var client = DpsCommunicationMultiNodeClientCache.Instance.Take(nodeAddress);
        try
        {
          return wcfOperation(client);
        }
        finally
        {
          // The client goes back to the cache in finally, even when the operation throws.
          DpsCommunicationMultiNodeClientCache.Instance.Add(nodeAddress, client);
        }
      }
    }

    #endregion Private methods
  }
}
