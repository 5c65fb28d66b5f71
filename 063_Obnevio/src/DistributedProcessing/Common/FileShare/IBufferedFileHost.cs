using System.Runtime.Serialization;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    /// <summary>
    /// Moves hosted files between nodes in chunks: a pull session reads a hosted file from this
    /// node, a push session writes one to it.
    /// </summary>
    [ServiceContract]
    public interface IBufferedFileHost
    {
        [OperationContract(Name = "IBufferedFileHost.CreatePullFileTransferSession")]
        [FaultContract(typeof(DpsFault))]
        FileTransferId CreatePullFileTransferSession(HostedFileId hostedFileId);

        [OperationContract(Name = "IBufferedFileHost.PullFileChunk")]
        [FaultContract(typeof(DpsFault))]
        FileChunk PullFileChunk(FileTransferId fileTransferId, long chunkOffset);

        [OperationContract(Name = "IBufferedFileHost.ClosePullFileTransferSession")]
        [FaultContract(typeof(DpsFault))]
        void ClosePullFileTransferSession(FileTransferId fileTransferId);

        [OperationContract(Name = "IBufferedFileHost.CreatePushFileTransferSession")]
        [FaultContract(typeof(DpsFault))]
        FileTransferId CreatePushFileTransferSession(HostedFileId hostedFileId);

        [OperationContract(Name = "IBufferedFileHost.PushFileChunk")]
        [FaultContract(typeof(DpsFault))]
        void PushFileChunk(FileTransferId fileTransferId, FileChunk fileChunk);

        [OperationContract(Name = "IBufferedFileHost.ClosePushFileTransferSession")]
        [FaultContract(typeof(DpsFault))]
        void ClosePushFileTransferSession(FileTransferId fileTransferId);
    }

    /// <summary>
    /// One chunk of a transfer; only the first NumDataBytes bytes of Data are file content.
    /// </summary>
    [DataContract]
    public class FileChunk
    {
        [DataMember]
        public FileTransferId FileTransferId { get; set; }

        [DataMember]
        public long ChunkOffset { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public int NumDataBytes { get; set; }

        [DataMember]
        public bool EndOfFileReached { get; set; }
    }
}
