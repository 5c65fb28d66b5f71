using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Worker;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedComputingCluster.Common.Worker
{
    /// <summary>
    /// This object allows a worker to communicate
    /// its internal information to its creator.
    /// </summary>
    [DataContract]
    public class WorkerDataSnapshot
    {
        /// <summary>
        /// Empty constructor for serialization.
        /// </summary>
        public WorkerDataSnapshot()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WorkerDataSnapshot( IDictionary<TaskId, WorkerTaskStatus> workerTaskStatuses,
            NodeAdminPerformanceInfo nodeAdminPerformanceInfo, DateTime serviceStartupDate,
            WorkerLoadStatus workerLoadStatus )
        {
            WorkerLoadStatus = workerLoadStatus;
            NodeAdminPerformanceInfo = nodeAdminPerformanceInfo;
            ServiceStartupDate = serviceStartupDate;
            // Copies the dictionary so that later changes by the caller do not alter the snapshot;
            // the status objects themselves are shared. A null dictionary throws
            // ArgumentNullException. The parameterless constructor leaves this property null.
            WorkerTaskStatuses = new Dictionary<TaskId, WorkerTaskStatus>( workerTaskStatuses );
        }

        /// <summary>
        /// A snapshot of current CPU and memory usage at the node.
        /// </summary>
        [DataMember]
        public NodeAdminPerformanceInfo NodeAdminPerformanceInfo { get; set; }

        /// <summary>
        /// Gets or sets the service startup date.
        /// </summary>
        [DataMember]
        public DateTime ServiceStartupDate { get; set; }

        /// <summary>
        /// Information about which tasks are currently being run.
        /// </summary>
        [DataMember]
        public Dictionary<TaskId, WorkerTaskStatus> WorkerTaskStatuses { get; set; }

        [DataMember]
        public WorkerLoadStatus WorkerLoadStatus { get; set; }

        public override string ToString()
        {
            return new DebugSerializer().Serialize( this );
        }
    }
}
