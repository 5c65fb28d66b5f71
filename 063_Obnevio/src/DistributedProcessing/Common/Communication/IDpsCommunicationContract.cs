using System.ServiceModel;
using Obnevio.DistributedProcessing.Common.Dispatcher;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Scheduler;
using Obnevio.DistributedProcessing.Common.Worker;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    /// <summary>
    /// The one endpoint every node serves: the job source, scheduler, worker, node, file host and
    /// dispatcher callback contracts together, so one pooled channel to a node reaches each of them.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IDpsCommunicationCallback))]
    public interface IDpsCommunication : IJobSource, IScheduler, IWorker, INode, IBufferedFileHost, IDispatcherCallback
    {
    }

    /// <summary>
    /// What a node calls back on the clients subscribed to it.
    /// </summary>
    [ServiceContract]
    public interface IDpsCommunicationCallback : IJobSourceCallback, IDpsClientCallbackWcfService
    {
    }

    /// <summary>
    /// Callback of a client application that submitted jobs through its local node.
    /// </summary>
    [ServiceContract]
    public interface IDpsClientCallbackWcfService
    {
        [OperationContract(Name = "IDpsClientCallbackWcfService.OnJobDone", IsOneWay = true)]
        void OnJobDone(JobDoneArgs jobDoneArgs);
    }
}
