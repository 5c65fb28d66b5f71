/*
 * Data contract with system bookkeeping for a job: which node hosts each of its files, the job
 * source's address, its priority and when it was last updated.
 */
namespace Obnevio.DistributedProcessing.Common.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class JobSystemData
    {
        private Dictionary<HostedFileId, NodeAddress> hostedFileIDToNodeAddress = new Dictionary<HostedFileId, NodeAddress>();
        /// <summary>
        /// Starts at DateTime.MinValue until a value is assigned or deserialized.
        /// </summary>
        private DateTime lastUpdated = DateTime.MinValue;

        [DataMember]
        public DateTime LastUpdated
        {
            get { return this.lastUpdated; }
            set { this.lastUpdated = value; }
        }

        [DataMember]
        public Dictionary<HostedFileId, NodeAddress> HostedFileIDToNodeAddress
        {
            get { return this.hostedFileIDToNodeAddress; }
            set { this.hostedFileIDToNodeAddress = value; }
        }

        [DataMember]
        public NodeAddress JobSourceNodeAddress { get; set; }

        [DataMember]
        public int JobPriority { get; set; }
    }
}
