using System;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common;

namespace Obnevio.DistributedComputingCluster.Common.Node
{
    /// <summary>
    /// This response is sent back to a worker when the worker
    /// calls RegisterScheduler on a node.
    /// </summary>
    [DataContract]
    public class RegisterSchedulerResponse
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterSchedulerResponse( Boolean schedulerLocationSetToGivenAddress,
            NodeAddress currentNodeSchedulerAddress,
            Boolean nodeIsAScheduler )
        {
            // No parameterless constructor is needed, because DataContractSerializer creates the
            // object without running a constructor and then sets the members.
            SchedulerLocationSetToGivenAddress = schedulerLocationSetToGivenAddress;
            // This is set whether or not the given address was taken, so a refused caller can see
            // which scheduler the node has.
            CurrentNodeSchedulerAddress = currentNodeSchedulerAddress;
            NodeIsAScheduler = nodeIsAScheduler;
        }

        /// <summary>
        /// This will be true if RegisterWorker can be called and
        /// the current scheduler address at the node is set to the 
        /// given scheduler address.  This will be false if RegisterWorker
        /// was called with overridePreviouslyRegisteredScheduler set to false and
        /// the scheduler address was different than the current one the
        /// node has.
        /// </summary>
        [DataMember]
        public Boolean SchedulerLocationSetToGivenAddress { get; set; }

        /// <summary>
        /// The current scheduler address at the node.  This address
        /// can be the same ones that was given to this response.
        /// </summary>
        [DataMember]
        public NodeAddress CurrentNodeSchedulerAddress { get; set; }

        /// <summary>
        /// The worker's node is running as a scheduler if this is true.  If this
        /// is true, then the worker should NOT register itself with the 
        /// node's scheduler.  It should instead perform a local-call registration.
        /// </summary>
        [DataMember]
        public Boolean NodeIsAScheduler { get; set; }
    }
}
