/*
 * Hosts files for this node in a temp directory and moves them between nodes in chunks. Hosted
 * files and their links to jobs by node role live in one FileHostData. The FileHostDataManager
 * built in the constructor shares that same instance and is started and stopped with the service.
 * A pull opens a read session on a file already registered here. A push writes into a fresh temp
 * path and registers that path only when its session is closed. Files can also be hosted from a
 * stream, from an existing path, or fetched from another node through a pooled client, and are
 * then tied to jobs.
 */
using Obnevio.DistributedComputingCluster.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Communication;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    public class BufferedFileHostService : SubService, IBufferedFileHost, IDisposable
    {
        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(BufferedFileHostService));

        public BufferedFileHostService(ITempDirectory tempDirectory)
        {
            ArgumentContract.AssertNotNull(tempDirectory);
            this.TempDirectory = tempDirectory;
            // The same FileHostData instance is handed to the manager, so the manager and this
            // service work on one shared set of files and job links.
            this.fileHostData = new FileHostData();
            this.fileHostDataManager = new FileHostDataManager(fileHostData);
        }

        public ITempDirectory TempDirectory { get; private set; }

        public void AssociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId)
        {
            ArgumentContract.AssertNotInvalid(  jobId);
            ArgumentContract.AssertNotInvalid(  hostedFileId);

            fileHostData.AssociateJobWithFile(jobId, nodeRole, hostedFileId);
        }

        public void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId)
        {
            ArgumentContract.AssertNotInvalid(  jobId);
            ArgumentContract.AssertNotInvalid(  hostedFileId);

            fileHostData.DisassociateJobWithFile(jobId, nodeRole, hostedFileId);
            // Cleanup takes its own write lock after the disassociation has released its lock, so
            // another thread may act on the data between the two steps.
            fileHostData.CleanupUnusedFiles();
        }

        public void DisassociateJobWithAllFiles(JobId jobId, NodeRole nodeRole)
        {
            ArgumentContract.AssertNotInvalid(  jobId);

            fileHostData.DisassociateJobWithAllFiles(jobId, nodeRole);
            fileHostData.CleanupUnusedFiles();
        }

        FileTransferId IBufferedFileHost.CreatePullFileTransferSession(HostedFileId hostedFileId)
        {
            ArgumentContract.AssertNotInvalid(  hostedFileId);

            string filePath = null;
            // Pulling needs the file already registered locally; an unknown id throws
            // ArgumentException before any stream is opened.
            if (fileHostData.TryGetFilePath(hostedFileId, out filePath) == false)
                throw new System.ArgumentException(string.Format("Do not have a file associated with, {0}.", hostedFileId));

            return fileTransferSessions.CreatePullFileTransferSession(hostedFileId, filePath);
        }

        FileChunk IBufferedFileHost.PullFileChunk(FileTransferId fileTransferId, long chunkOffset)
        {
            ArgumentContract.AssertNotInvalid(  fileTransferId);

            // chunkOffset is a chunk index, not a byte position, and must equal the session's next
            // expected index, starting at 0.
            return fileTransferSessions.PullFileChunk(fileTransferId, chunkOffset);
        }

        void IBufferedFileHost.ClosePullFileTransferSession(FileTransferId fileTransferId)
        {
            ArgumentContract.AssertNotInvalid(  fileTransferId);

            // Closing an id that is already gone is ignored, for example after the last pull hit
            // end of file and the session closed itself.
            fileTransferSessions.CloseFileTransferSession(fileTransferId);
        }

        FileTransferId IBufferedFileHost.CreatePushFileTransferSession(HostedFileId hostedFileId)
        {
            ArgumentContract.AssertNotInvalid(  hostedFileId);

            // Each push gets a new temp path, so pushing the same HostedFileId twice writes two
            // separate files.
            string filePath = TempDirectory.GetTempFilePath(hostedFileId.FileExtension);

            var fileTransferId = fileTransferSessions.CreatePushFileTransferSession(hostedFileId, filePath);
            // The id becomes visible to lookups only when the push session is closed, so a
            // reader cannot find a file that is not yet complete.
            lock (pendingPushFiles)
                pendingPushFiles[fileTransferId] = Tuple.Create(filePath, hostedFileId);
            return fileTransferId;
        }

        void IBufferedFileHost.PushFileChunk(FileTransferId fileTransferId, FileChunk fileChunk)
        {
            ArgumentContract.AssertNotInvalid(fileTransferId);
            ArgumentContract.AssertNotNull(fileChunk);

            // Chunks are appended at the stream's current position in call order, so the sender
            // must push them in sequence.
            fileTransferSessions.PushFileChunk(fileTransferId, fileChunk);
        }

        void IBufferedFileHost.ClosePushFileTransferSession(FileTransferId fileTransferId)
        {
            ArgumentContract.AssertNotInvalid(  fileTransferId);

            // The stream is closed first, so the file is complete on disk before it is registered
            // and becomes findable.
            fileTransferSessions.CloseFileTransferSession(fileTransferId);

            Tuple<string, HostedFileId> pending;
            bool found;
            lock (pendingPushFiles)
            {
                // Removing the entry under the lock means only one close call finds it, so the
                // file is registered at most once. An id with no pending entry, such as a pull
                // session id, registers nothing.
                found = pendingPushFiles.TryGetValue(fileTransferId, out pending);
                if (found)
                    pendingPushFiles.Remove(fileTransferId);
            }
            if (found)
                fileHostData.Add(pending.Item1, pending.Item2);
        }

        public bool HostFileAndAssociateWithJobs(HostedFileId hostedFileId,
                                                 Stream stream,
                                                 List<JobId> jobIds,
                                                 NodeRole nodeRole)
        {
            ArgumentContract.AssertNotInvalid(  hostedFileId);
            ArgumentContract.AssertNotNull(stream);
            ArgumentContract.AssertNotNull(jobIds);
            ArgumentContract.AssertThatCollectionDoesNotContainAnInvalidItem(jobIds);

            ///////////////////////
            //Save file to disk. //
            ///////////////////////
            string path = this.TempDirectory.GetTempFilePath(hostedFileId.FileExtension);
            try
            {
                FileHostUtilities.SaveStreamToFile(stream, path);
            }
            catch (Exception e)
            {
                // A save failure is logged and reported as false, and the file is never
                // registered.
                logWriter.WriteGeneralException("HostFileAndAssociateWithJobs", e);
                return false;
            }

            ///////////////////
            //Add file info. //
            ///////////////////
            fileHostData.AddFileAndAssociateWithJobs(path, hostedFileId, jobIds, nodeRole);
            return true;
        }
        public HostedFileId HostFile(string filePath)
        {
            ArgumentContract.AssertNotNullOrWhitespace(filePath);

            // The file is hosted at its given path under a newly created unique id, with no copy
            // into the temp directory.
            var fileId = HostedFileId.CreateUniqueHostedFileID(filePath);
            HostFile(filePath, fileId);
            return fileId;
        }

        public void HostFile(string filePath, HostedFileId fileId)
        {
            ArgumentContract.AssertNotNullOrWhitespace(filePath);
            ArgumentContract.AssertNotInvalid(  fileId);

            fileHostData.Add(filePath, fileId);
        }

        /// <summary>
        /// Hosts the file and associates it with the job.
        /// </summary>
        /// <param name="hostedFileId">The hosted file id.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="jobId">The job.</param>
        /// <param name="nodeRole">The node role.</param>
        /// <returns>True if the stream was hosted, false otherwise.</returns>        
        public bool HostFileAndAssociateWithJob(HostedFileId hostedFileId, Stream stream, JobId jobId, NodeRole nodeRole)
        {
            ArgumentContract.AssertNotInvalid(  hostedFileId);
            ArgumentContract.AssertNotNull(stream);
            ArgumentContract.AssertNotInvalid(  jobId);

            ///////////////////////
            //Save file to disk. //
            ///////////////////////
            string path = this.TempDirectory.GetTempFilePath(hostedFileId.FileExtension);
            try
            {
                FileHostUtilities.SaveStreamToFile(stream, path);
            }
            catch (Exception e)
            {
                this.logWriter.WriteGeneralException("HostFileAndAssociateWithJob", e);
                return false;
            }

            ///////////////////
            //Add file info. //
            ///////////////////
            fileHostData.AddFileAndAssociateWithJob(path, hostedFileId, jobId, nodeRole);
            return true;
        }

        public bool TryGetFileAndAssociateItWithJobs(NodeAddress nodeAddress, HostedFileId hostedFileId, List<JobId> jobIds, NodeRole nodeRole, out string path)
        {
            ArgumentContract.AssertNotInvalid(  nodeAddress);
            ArgumentContract.AssertNotInvalid(  hostedFileId);
            ArgumentContract.AssertNotNull(jobIds);
            ArgumentContract.AssertThatCollectionDoesNotContainAnInvalidItem(jobIds);

            //////////////////////////////////
            //If file is local, just use it //
            //////////////////////////////////
            if (fileHostData.TryGetFilePath(hostedFileId, out path) == true)
            {
                fileHostData.AssociateJobWithFile(jobIds, nodeRole, hostedFileId);
                return true;
            }

            /////////////////////////////
            //Get file from other node //
            /////////////////////////////
            IDpsCommunication dpsCommunication = DpsCommunicationMultiNodeClientCache.Instance.Take(nodeAddress);
            IBufferedFileHost client = dpsCommunication;
            try
            {
                return TryGetFileFromOtherNodeAndAssociateItWithJobs(client, hostedFileId, jobIds, nodeRole, out path);
            }
            finally
            {
                DpsCommunicationMultiNodeClientCache.Instance.Add(nodeAddress, dpsCommunication);
            }
        }

        private bool TryGetFileFromOtherNodeAndAssociateItWithJobs(IBufferedFileHost client, HostedFileId hostedFileId, List<JobId> jobIds, NodeRole nodeRole, out string path)
        {
            // The fetched bytes go into a new temp file. On failure the method returns false and
            // does not register the path, but path still holds that temp location.
            path = this.TempDirectory.GetTempFilePath(hostedFileId.FileExtension);

            try
            {
                // Disposing the stream before registering means the file has been closed on disk
                // by the time other callers can find it.
                using (FileStream fileStream = File.Create(path))
                {
                    FileHostUtilities.GetFile(client, hostedFileId, fileStream);
                }
            }
            catch (Exception e)
            {
                logWriter.WriteGeneralException("HostFileAndAssociateWithJobs", e);
                return false;
            }

            fileHostData.AddFileAndAssociateWithJobs(path, hostedFileId, jobIds, nodeRole);

            return true;
        }

        protected override void OnStart()
        {
            // Starting the service starts the manager over the shared data, and OnStop stops it.
            if (this.fileHostDataManager != null)
                this.fileHostDataManager.Start();
        }

        protected override void OnStop()
        {
            if (this.fileHostDataManager != null)
                this.fileHostDataManager.Stop();
        }

        public void Dispose()
        {
            this.DisposeManagedResources();
        }

        protected void DisposeManagedResources()
        {
            // Disposal releases only the manager.
            if (this.fileHostDataManager != null)
                this.fileHostDataManager.Dispose();
        }

        //////////////////////////////////////
        // Private members and types.      //
        //////////////////////////////////////
        readonly FileHostData fileHostData;
        FileHostDataManager fileHostDataManager;
        /// <summary>
        /// Holds the open pull and push sessions; the collection does its own locking.
        /// </summary>
        FileTransferSessionCollection fileTransferSessions = new FileTransferSessionCollection();
        /// <summary>
        /// Maps a push session id to the temp path and hosted id it will be registered under on
        /// close. Access is guarded by locking the dictionary itself.
        /// </summary>
        readonly Dictionary<FileTransferId, Tuple<string, HostedFileId>> pendingPushFiles = new Dictionary<FileTransferId, Tuple<string, HostedFileId>>();
    }
}
