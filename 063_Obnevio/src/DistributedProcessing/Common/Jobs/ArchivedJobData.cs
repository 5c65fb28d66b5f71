/*
 * Data contract holding what is kept for an archived job: its id, status and output, the client
 * application, host and user names, its description, performance figures and start time.
 */
namespace Obnevio.DistributedProcessing.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ArchivedJobData
    {
        [DataMember]
        public JobId JobId { get; set; }

        [DataMember]
        public JobStatus JobStatus { get; set; }

        [DataMember]
        public ModuleData JobOutput { get; set; }

        [DataMember]
        public string ClientApplicationName { get; set; }

        [DataMember]
        public string JobDescription { get; set; }

        [DataMember]
        public string ClientApplicationHostName { get; set; }

        [DataMember]
        public string ClientUserName { get; set; }

        [DataMember]
        public JobPerformanceInfo JobPerformanceInfo { get; set; }

        [DataMember]
        public DateTime JobStartTime { get; set; }
    }
}
