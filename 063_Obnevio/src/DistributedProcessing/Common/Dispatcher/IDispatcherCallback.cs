/*
 * Service contract for reporting a finished task back, with faults carried as DpsFault.
 */
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.Dispatcher
{
    [ServiceContract]
    public interface IDispatcherCallback
    {
        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        void TaskComplete(SerializableTask task);
    }
}
