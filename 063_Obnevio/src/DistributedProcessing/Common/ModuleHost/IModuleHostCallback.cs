/*
 * Callback contract for reporting finished tasks, fetching files and hosting output files. File
 * fetching runs in three calls keyed by an AsyncOperationId: start, wait for the response, then
 * end. With no Name values set, each operation is named after its method.
 */
using System.ServiceModel;

using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Utilities;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [ServiceContract]
    public interface IModuleHostCallback
    {
        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        void TaskComplete(SerializableTask task);

        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        GetFileResponse StartGetFileOperation(GetFileArgs getFileArgs);

        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        GetFileResponse WaitOnGetFileOperation(AsyncOperationId asyncOperationId);

        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        void EndGetFileOperation(AsyncOperationId asyncOperationId);

        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        HostedFileId HostOutputFile(string filePath, JobId jobId);

        /// <summary>
        /// The trailing underscore keeps this operation's name distinct from HostOutputFile; this
        /// variant takes the hosted file id from the caller instead of returning one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        void HostOutputFile_(string filePath, JobId jobId, HostedFileId hostedFileId);

        [OperationContract]
        [FaultContract(typeof(DpsFault))]
        void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId);
    }
}
