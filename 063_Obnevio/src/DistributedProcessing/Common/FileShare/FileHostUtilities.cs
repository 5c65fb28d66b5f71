using System.IO;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    public static class FileHostUtilities
    {
        public static void SaveStreamToFile(Stream stream, string path)
        {
            using (FileStream fileStream = File.Create(path))
            {
                stream.CopyTo(fileStream);
            }
        }

        /// <summary>
        /// Pulls a hosted file chunk by chunk, in order, until the host reports the end of the
        /// file, and writes it to the given stream. The host closes the session at the end of the
        /// file; it is closed here too when the transfer breaks off.
        /// </summary>
        public static void GetFile(IBufferedFileHost client, HostedFileId hostedFileId, Stream destination)
        {
            FileTransferId fileTransferId = client.CreatePullFileTransferSession(hostedFileId);
            bool endOfFileReached = false;
            try
            {
                for (long chunkOffset = 0; !endOfFileReached; chunkOffset++)
                {
                    FileChunk fileChunk = client.PullFileChunk(fileTransferId, chunkOffset);
                    destination.Write(fileChunk.Data, 0, fileChunk.NumDataBytes);
                    endOfFileReached = fileChunk.EndOfFileReached;
                }
            }
            finally
            {
                if (!endOfFileReached)
                {
                    client.ClosePullFileTransferSession(fileTransferId);
                }
            }
        }
    }
}
