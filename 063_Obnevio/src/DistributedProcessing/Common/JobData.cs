/*
 * Defines the data contracts that carry a job between client, job source and scheduler: what a
 * client submits, the status and output it gets back, the notice sent when a job ends, and what a
 * client learns about the node it talks to. The types hold data only; apart from seeding defaults
 * in constructors and field initializers, they have no logic. The data contract serializer reads
 * and writes them as XML, so each member without DataMember or EnumMember never crosses the wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Jobs;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// The contract serializer writes these values by member name, not by number, so renaming a
    /// member breaks exchange with peers that still use the old name.
    /// </summary>
    [DataContract]
    public enum JobStatus
    {
        [EnumMember]
        Waiting = 0,
        [EnumMember]
        Running = 1,
        [EnumMember]
        Completed = 2,
        [EnumMember]
        Failed = 3,
        [EnumMember]
        Cancelled = 4,
    }

    /// <summary>
    /// Timing of a job as the scheduler saw it.
    /// </summary>
    [DataContract]
    public class JobPerformanceInfo
    {
        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime EndTime { get; set; }

        [DataMember]
        public int NumberOfTasks { get; set; }
    }

    /// <summary>
    /// What a job source hands back to its client: the job's output and status.
    /// </summary>
    [DataContract]
    public class JobData
    {
        public JobData()
        {
        }

        public JobData(JobId jobId, ModuleData jobOutput, JobStatus jobStatus, JobPerformanceInfo jobPerformanceInfo)
        {
            this.JobId = jobId;
            this.JobOutput = jobOutput;
            this.JobStatus = jobStatus;
            this.JobPerformanceInfo = jobPerformanceInfo;
        }

        [DataMember]
        public JobId JobId { get; set; }

        [DataMember]
        public ModuleData JobOutput { get; set; }

        [DataMember]
        public JobStatus JobStatus { get; set; }

        [DataMember]
        public JobPerformanceInfo JobPerformanceInfo { get; set; }
    }

    /// <summary>
    /// A job as a client submits it: the module and task type that start it, its input data and
    /// its configuration.
    /// </summary>
    [DataContract]
    public class SerializableJobArgs
    {
        public SerializableJobArgs()
        {
            // Only a new SerializableJobArgs gets this default. The data contract serializer
            // creates objects without calling their constructors, so a deserialized instance has a
            // JobConfig only if the data carried one.
            this.JobConfig = new JobConfig();
        }

        [DataMember]
        public ModuleType ModuleType { get; set; }

        [DataMember]
        public TaskType InitialTaskType { get; set; }

        [DataMember]
        public ModuleData JobInput { get; set; }

        [DataMember]
        public JobConfig JobConfig { get; set; }

        [DataMember]
        public int JobPriority { get; set; }

        [DataMember]
        public string ClientApplicationName { get; set; }
    }

    /// <summary>
    /// Sent to subscribers when a job has finished.
    /// </summary>
    [DataContract]
    public class JobDoneArgs
    {
        public JobDoneArgs()
        {
        }

        public JobDoneArgs(JobId jobId, JobStatus jobStatus)
        {
            this.JobId = jobId;
            this.JobStatus = jobStatus;
        }

        [DataMember]
        public JobId JobId { get; set; }

        [DataMember]
        public JobStatus JobStatus { get; set; }
    }

    [DataContract]
    public class NodeVersion
    {
        public NodeVersion()
        {
        }

        public NodeVersion(Version version)
        {
            // Stores the version as text, for example new Version(2, 1) becomes "2.1". A null
            // version throws here.
            this.Version = version.ToString();
        }

        [DataMember]
        public string Version { get; set; }
    }

    /// <summary>
    /// Which node a client is talking to and which scheduler it uses.
    /// </summary>
    [DataContract]
    public class DpsClientNodeInfo
    {
        [DataMember]
        public NodeAddress NodeAddress { get; set; }

        [DataMember]
        public NodeAddress SchedulerAddress { get; set; }

        [DataMember]
        public NodeVersion NodeVersion { get; set; }
    }

    [DataContract]
    public enum ModuleAvailability
    {
        /// <summary>
        /// NotLicensed is a separate value from NotAvailable, so callers can tell a module that is
        /// missing from one the licence does not cover.
        /// </summary>
        [EnumMember]
        NotAvailable = 0,
        [EnumMember]
        Available = 1,
        [EnumMember]
        NotLicensed = 2,
    }

    [DataContract]
    public class GetJobDataItemsResponse
    {
        /// <summary>
        /// The initializer runs only when the object is built in code. After deserialization the
        /// dictionary is null if the XML lacked JobDataItems.
        /// </summary>
        private Dictionary<JobId, JobData> jobDataItems = new Dictionary<JobId, JobData>();

        [DataMember]
        public Dictionary<JobId, JobData> JobDataItems
        {
            get { return jobDataItems; }
            set { jobDataItems = value; }
        }
    }
}
