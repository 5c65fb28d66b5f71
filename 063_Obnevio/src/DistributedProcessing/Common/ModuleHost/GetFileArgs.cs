/*
 * Serializable arguments for asking a module host callback to fetch a hosted file. They name the
 * file, the node expected to hold it, the scheduler node's address and a job id.
 */
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [DataContract]
    public class GetFileArgs
    {
        [DataMember]
        public HostedFileId FileId
        {
            get;
            set;
        }

        [DataMember]
        public NodeAddress AddressOfNodeThatShouldHaveFile
        {
            get;
            set;
        }

        [DataMember]
        public NodeAddress SchedulerNodeAddress
        {
            get;
            set;
        }

        [DataMember]
        public JobId JobId
        {
            get;
            set;
        }
    }
}
