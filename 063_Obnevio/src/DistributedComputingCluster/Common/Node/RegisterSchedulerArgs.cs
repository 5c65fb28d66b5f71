using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.InternalCommon.Licensing;
using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedComputingCluster.Common.Node
{
    /// <summary>
    /// Arguments that are passed to a schedulers RegisterWorker method.
    /// </summary>
    [DataContract]
    public class RegisterSchedulerArgs
    {
        /// <summary>
        /// Empty constructor for serialization
        /// </summary>
        public RegisterSchedulerArgs()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterSchedulerArgs( NodeAddress schedulerNodeAddress, Boolean overridePreviouslyRegisteredScheduler, WorkerLicense workerLicense )
        {
            // Carries the worker license along with the scheduler address.
            SchedulerNodeAddress = schedulerNodeAddress;
            OverridePreviouslyRegisteredScheduler = overridePreviouslyRegisteredScheduler;
            WorkerLicense = workerLicense;
        }

        /// <summary>
        /// Members serialize under their property names, so renaming one breaks compatibility with
        /// nodes that still use the old names.
        /// </summary>
        [DataMember]
        public NodeAddress SchedulerNodeAddress { get; set; }

        //If false, will return with error if the scheduler 
        //location that the worker has is different 
        //than the one given.  If set to true, will override 
        //whatever the scheduler node address is currently set
        //at these circumstances.
        [DataMember]
        public Boolean OverridePreviouslyRegisteredScheduler { get; set; }

        [DataMember]
        public WorkerLicense WorkerLicense { get; set; }

        public override string ToString()
        {
            return new DebugSerializer().Serialize( this );
        }
    }
}
