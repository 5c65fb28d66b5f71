/*
 * Keeps open file streams for chunked transfers, keyed by a unique transfer id. A pull session
 * opens an existing file and hands it out in 1 MB chunks, one chunk index at a time. A push
 * session creates a file and appends the chunks it receives. A reader-writer lock guards the
 * dictionary: create and close take the write lock, while reading or writing a chunk takes the
 * read lock plus the session's own lock. Different sessions can therefore transfer at the same
 * time, while each session's stream is used by one thread at a time.
 */
using Obnevio.DistributedProcessing.Common.Utilities;
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    class FileTransferSession
    {
        public System.IO.FileStream FileStream { get; set; }
        public FileTransferId FileTransferId { get; set; }
        public HostedFileId HostedFileId { get; set; }
        public DateTime TimeLastUsed { get; set; }

        /// <summary>
        /// Index of the next chunk a pull must ask for, counted in chunks, not bytes. It starts at
        /// 0 and goes up by one per pull.
        /// </summary>
        public int NextChunkToBeProcessedOffset { get; set; }
        /// <summary>
        /// Per-session lock, held while the stream is read or written, so concurrent calls on one
        /// session cannot interleave.
        /// </summary>
        public object ObjectLock { get { return objectLock; } }
        object objectLock = new object();
    }

    class FileTransferSessionCollection
    {
        //////////////////////////////
        // Public interface.        //
        //////////////////////////////
        public FileTransferId CreatePullFileTransferSession(HostedFileId hostedFileId, string filePath)
        {
            // The file is opened before an id exists or the lock is taken, so a missing file
            // throws and nothing is stored.
            System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath);
            var fileTransferId = FileTransferId.CreateUnique(hostedFileId);

            var fileTransferSession = new FileTransferSession() { 
                FileStream = fileStream, 
                FileTransferId = fileTransferId, 
                HostedFileId = hostedFileId, 
                TimeLastUsed = DateTime.Now 
            };

            fileTransferSessionsLock.EnterWriteLock();
            try
            {
                //NOTE: This obviously avoids an adding conflict.
                fileTransferSessions[fileTransferId] = fileTransferSession;
            }
            finally
            {
                fileTransferSessionsLock.ExitWriteLock();
            }

            return fileTransferId;
        }

        public FileTransferId CreatePushFileTransferSession(HostedFileId hostedFileId, string filePath)
        {
            // File.Create makes the file, or truncates it if it already exists at filePath.
            System.IO.FileStream fileStream = System.IO.File.Create(filePath);
            var fileTransferId = FileTransferId.CreateUnique(hostedFileId);

            var fileTransferSession = new FileTransferSession()
            {
                FileStream = fileStream,
                FileTransferId = fileTransferId,
                HostedFileId = hostedFileId,
                TimeLastUsed = DateTime.Now
            };

            fileTransferSessionsLock.EnterWriteLock();
            try
            {
                //NOTE: This obviously avoids an adding conflict.
                fileTransferSessions[fileTransferId] = fileTransferSession;
            }
            finally
            {
                fileTransferSessionsLock.ExitWriteLock();
            }

            return fileTransferId;
        }

        public FileChunk PullFileChunk(FileTransferId fileTransferId, long chunkOffset)
        {            
            // A full 1 MB buffer is returned on every call; only the first NumDataBytes bytes are
            // file data.
            byte[] chunkData = new byte[maxBytesInChunkData];
            int bytesRead = 0;

            fileTransferSessionsLock.EnterReadLock();
            try
            {
                if (fileTransferSessions.ContainsKey(fileTransferId) == false)
                    throw new System.ArgumentException(string.Format("File transfer session, {0}, could not be found.", fileTransferId));

                var fileTransferSession = fileTransferSessions[fileTransferId];
                lock (fileTransferSession.ObjectLock)
                {
                    // Chunks must be pulled strictly in order. With 2.5 MB of data, indexes 0 and
                    // 1 return 1048576 bytes each, index 2 returns 524288, and index 3 reads 0
                    // bytes. Asking for any index other than the expected one throws
                    // InvalidOperationException.
                    if (chunkOffset != fileTransferSession.NextChunkToBeProcessedOffset)
                        throw new InvalidOperationException(string.Format("Trying to get file chunk {0}, when currently at chunk {1}.", chunkOffset, fileTransferSession.NextChunkToBeProcessedOffset));

                    bytesRead = fileTransferSession.FileStream.Read(chunkData, 0, maxBytesInChunkData);
                    fileTransferSession.TimeLastUsed = DateTime.Now;
                    // The index advances even when the read returned 0 bytes.
                    fileTransferSession.NextChunkToBeProcessedOffset++;
                }
            }
            finally
            {
                fileTransferSessionsLock.ExitReadLock();
            }

            // A zero-byte read marks end of file, and the chunk is flagged EndOfFileReached. The
            // session is closed here, after the read lock is released, because the write lock
            // cannot be taken while the read lock is held. Later pulls on this id throw
            // ArgumentException.
            if (bytesRead == 0)
                this.CloseFileTransferSession(fileTransferId);

            return new FileChunk()
                {
                    ChunkOffset = chunkOffset,
                    Data = chunkData,
                    FileTransferId = fileTransferId,
                    NumDataBytes = bytesRead,
                    EndOfFileReached = bytesRead == 0
                };
        }

        public void PushFileChunk(FileTransferId fileTransferId, FileChunk fileChunk)
        {
            fileTransferSessionsLock.EnterReadLock();
            try
            {
                if (fileTransferSessions.ContainsKey(fileTransferId) == false)
                    throw new System.ArgumentException(string.Format("File transfer session, {0}, could not be found.", fileTransferId));

                var fileTransferSession = fileTransferSessions[fileTransferId];
                lock (fileTransferSession.ObjectLock)
                {
                    // Only NumDataBytes bytes of the chunk's buffer are written, appended at the
                    // current position. ChunkOffset is not consulted, so chunks land in call
                    // order.
                    fileTransferSession.FileStream.Write(fileChunk.Data, 0, fileChunk.NumDataBytes);
                    fileTransferSession.TimeLastUsed = DateTime.Now;
                }
            }
            finally
            {
                fileTransferSessionsLock.ExitReadLock();
            }
        }

        public void CloseFileTransferSession(FileTransferId fileTransferId)
        {
            FileTransferSession fileTransferSession = null;
            fileTransferSessionsLock.EnterWriteLock();
            try
            {
                //NOTE: This check obviously avoids a removal conflict.
                if (fileTransferSessions.ContainsKey(fileTransferId) == false)
                    return;

                fileTransferSession = fileTransferSessions[fileTransferId];
                fileTransferSessions.Remove(fileTransferId);
            }
            finally
            {
                fileTransferSessionsLock.ExitWriteLock();
            }

            // The stream is closed after the write lock is released, so closing the file does not
            // hold up other sessions.
            if (fileTransferSession != null)
                fileTransferSession.FileStream.Close();
        }

        //////////////////////////////
        // Private members.         //
        //////////////////////////////
        int maxBytesInChunkData = 1024 * 1024; //1 MB
        /// <summary>
        /// Maps transfer ids to open sessions of both kinds, guarded by fileTransferSessionsLock.
        /// </summary>
        Dictionary<FileTransferId, FileTransferSession> fileTransferSessions = new Dictionary<FileTransferId, FileTransferSession>();
        System.Threading.ReaderWriterLockSlim fileTransferSessionsLock = new System.Threading.ReaderWriterLockSlim();
    }
}
