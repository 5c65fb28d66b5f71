using Obnevio.QuickFields.Agent.ComponentModel;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// IAgentService2 is the service interface for requesting the queue to execute a schedule.
    /// </summary>
    [ServiceContract]
    public interface IAgentService2
    {
        /// <summary>
        /// Asks the service to queue a run of the named schedule for the given instance id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool QueueSchedule(string scheduleName, string instanceId);
    }
}
