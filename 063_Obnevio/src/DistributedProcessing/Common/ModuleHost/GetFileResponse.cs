/*
 * Serializable reply to StartGetFileOperation and WaitOnGetFileOperation. It carries an
 * AsyncOperationId to wait on or end, two status flags for completion and failure, and a file
 * path.
 */
using Obnevio.DistributedProcessing.Common.Utilities;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [DataContract]
    public class GetFileResponse
    {
        [DataMember]
        public AsyncOperationId AsyncOperationId
        {
            get;
            set;
        }

        [DataMember]
        public bool OperationComplete
        {
            get;
            set;
        }

        [DataMember]
        public bool OperationFailed
        {
            get;
            set;
        }

        [DataMember]
        public string FilePath
        {
            get;
            set;
        }
    }
}
