/*
 * Data contract carrying a job's id, output, status, performance info and JobSystemData, as sent
 * with JobDone.
 */
namespace Obnevio.DistributedProcessing.Common.Jobs
{
    using System.Runtime.Serialization;

    [DataContract]
    public class InternalJobData
    {
        public InternalJobData(JobId jobId, ModuleData jobOutput, JobStatus jobStatus, JobSystemData jobSystemData, JobPerformanceInfo jobPerformanceInfo)
        {
            this.JobId = jobId;
            this.JobOutput = jobOutput;
            this.JobStatus = jobStatus;
            this.JobSystemData = jobSystemData;
            this.JobPerformanceInfo = jobPerformanceInfo;
        }

        [DataMember]
        public ModuleData JobOutput { get; set; }

        [DataMember]
        public JobStatus JobStatus { get; set; }

        [DataMember]
        public JobPerformanceInfo JobPerformanceInfo { get; set; }

        [DataMember]
        public JobSystemData JobSystemData { get; set; }

        [DataMember]
        public JobId JobId { get; set; }

        /// <summary>
        /// Builds a JobData from the id, output, status and performance info, leaving out
        /// JobSystemData.
        /// </summary>
        public JobData GetJobData()
        {
            return new JobData(this.JobId, this.JobOutput, this.JobStatus, this.JobPerformanceInfo);
        }
    }
}
