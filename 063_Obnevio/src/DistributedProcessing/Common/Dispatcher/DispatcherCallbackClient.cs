/*
 * Sends TaskComplete for a node either directly or over WCF. The direct path is taken when that
 * node's in-process target has been registered through the static setter; otherwise a pooled
 * client is borrowed from the shared multi-node client cache.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using System;

namespace Obnevio.DistributedProcessing.Common.Dispatcher
{
  /// <summary>
  /// This class implements IDispatcherCallback, but it does so by calling across a WCF boundary. 
  /// </summary>
  public class DispatcherCallbackClient : IDispatcherCallback
  {
    /// <summary>
    /// Static, so a single registration applies to every instance in the process.
    /// </summary>
    private static IDispatcherCallback inProcessMasterToWorker;
    private static NodeId inProcessMasterToWorkerNodeId;

    private NodeAddress nodeAddress;

    /// <summary>
    /// This is false if nothing is registered or the registered node id is empty. Otherwise it is
    /// true only when this client's node id equals the registered one.
    /// </summary>
    private bool MasterToWorkerIsInTheSameProcess
    {
      get
      {
        if (inProcessMasterToWorker == null || inProcessMasterToWorkerNodeId.IsEmpty())
          return false;
        return this.nodeAddress.NodeId.Equals(inProcessMasterToWorkerNodeId);
      }
    }

    public DispatcherCallbackClient(NodeAddress nodeAddress)
    {
      this.nodeAddress = nodeAddress;
    }

    public static void SetInProcessMasterToWorker(NodeId inProcessMasterToWorkerNodeId, IDispatcherCallback inProcessMasterToWorker)
    {
      DispatcherCallbackClient.inProcessMasterToWorker = inProcessMasterToWorker;
      DispatcherCallbackClient.inProcessMasterToWorkerNodeId = inProcessMasterToWorkerNodeId;
    }

    public void TaskComplete(SerializableTask task)
    {
      if (this.MasterToWorkerIsInTheSameProcess)
        DispatcherCallbackClient.inProcessMasterToWorker.TaskComplete(task);
      else
      {
        // The client is returned to the cache in the finally block, so it goes back even when the
        // remote call throws.
        IDpsCommunication client = DpsCommunicationMultiNodeClientCache.Instance.Take(this.nodeAddress);
        IDispatcherCallback iDispatcherCallback = client;
        try
        {
          iDispatcherCallback.TaskComplete(task);
        }
        finally
        {
          DpsCommunicationMultiNodeClientCache.Instance.Add(this.nodeAddress, client);
        }
      }
    }
  }
}
