/*
 * Tracks hosted files by id: each file's path, and which (job, node role) pairs are using it.
 * CleanupUnusedFiles deletes files that nobody uses. A newly added file counts as in use for
 * NewUnassociatedFileTimeout, unless a job is associated with it first. Once any job has been
 * associated, the file stays in use only while at least one (job, role) pair remains on it, so
 * removing the last pair makes it deletable at the next cleanup. Removal deletes the file from
 * disk and forgets all three records for the id.
 */
using Obnevio.DistributedComputingCluster.Common.FileShare;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    /// <summary>
    /// This class must only be accessed by a single thread and it is doesn't handle things like out of order calls.
    /// </summary>
    class SingleThreadFileHostData
    {
        /// <summary>
        /// The default timeout for unassociated files is 5 minutes.
        /// </summary>
        public SingleThreadFileHostData() : this(new TimeSpan(0, 5, 0))
        { }
        /// <summary>
        /// A file id is known exactly when it is a key here; Contains checks only this map.
        /// </summary>
        private Dictionary<HostedFileId, string> idToPaths = new Dictionary<HostedFileId, string>();
        private Dictionary<HostedFileId, HashSet<FileUsageId>> fileUsage = new Dictionary<HostedFileId, HashSet<FileUsageId>>();
        /// <summary>
        /// Holds only files that have never been associated. An entry is removed on the first
        /// association and is never added back.
        /// </summary>
        private Dictionary<HostedFileId, DateTime> creationTimesOfNewUnassociatedFiles = new Dictionary<HostedFileId, DateTime>();
        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(SingleThreadFileHostData));

        public TimeSpan NewUnassociatedFileTimeout { get; set; }

        public SingleThreadFileHostData(TimeSpan newUnassociatedFileTimeout)
        {
            this.NewUnassociatedFileTimeout = newUnassociatedFileTimeout;
        }

        /// <summary>
        /// A duplicate id throws. The file starts with an empty usage set and a creation time of
        /// now.
        /// </summary>
        public void Add(string path, HostedFileId fileId)
        {
            ArgumentContract.AssertNotNullOrWhitespace(path);
            ArgumentContract.AssertNotInvalid(fileId);

            if (this.Contains(fileId))
            {
                throw new ArgumentException(string.Format("An entry for the given fileId, {0}, already exists.", fileId));
            }

            this.creationTimesOfNewUnassociatedFiles[fileId] = DateTime.Now;
            this.fileUsage[fileId] = new HashSet<FileUsageId>();
            this.idToPaths[fileId] = path;
        }

        /// <summary>
        /// Unknown ids throw. Adding the same job and role twice has no extra effect, because
        /// usages are kept in a set.
        /// </summary>
        public void AssociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId)
        {
            ArgumentContract.AssertNotInvalid(jobId);
            ArgumentContract.AssertNotInvalid(hostedFileId);

            if (!this.Contains(hostedFileId))
            {
                throw new ArgumentException("Given hostedFileID, " + hostedFileId + ", was not found.");
            }

            this.creationTimesOfNewUnassociatedFiles.Remove(hostedFileId);
            this.fileUsage[hostedFileId].Add(new FileUsageId(jobId, nodeRole));
        }

        /// <summary>
        /// Unknown file ids, and pairs that are not present, are ignored without error.
        /// </summary>
        public void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileID)
        {
            if (!this.Contains(hostedFileID))
            {
                return;
            }

            this.fileUsage[hostedFileID].Remove(new FileUsageId(jobId, nodeRole));
        }

        public void DisassociateJobWithAllFiles(JobId jobId, NodeRole nodeRole)
        {
            var fileUsageID = new FileUsageId(jobId, nodeRole);
            // Collects the ids of files whose usage set contains this job and role, then removes
            // that pair from each of them.
            foreach (var fileId in fileUsage.Keys.Cast<HostedFileId>().Select(fileId => new { fileId, fileUsageIDs = this.fileUsage[fileId] }).Where(a => a.fileUsageIDs.Contains(fileUsageID)).Select(a => a.fileId).ToList())
            {
                this.DisassociateJobWithFile(jobId, nodeRole, fileId);
            }
        }

        public void CleanupUnusedFiles()
        {
            // GetUnusedFiles returns a list copy, so Remove can change the dictionaries while this
            // loop runs.
            foreach (var fileId in this.GetUnusedFiles())
            {
                this.Remove(fileId);
            }
        }

        public bool TryGetFilePath(HostedFileId fileId, out string path)
        {
            return this.idToPaths.TryGetValue(fileId, out path);
        }

        /// <summary>
        /// If deleting from disk fails, the error is logged and the id is still forgotten, so the
        /// file can remain on disk untracked.
        /// </summary>
        private void Remove(HostedFileId fileId)
        {
            string path = idToPaths[fileId];
            try
            {
                System.IO.File.Delete(path);
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException("Remove", ex, null, 0, null);
            }
            this.idToPaths.Remove(fileId);
            this.fileUsage.Remove(fileId);
            this.creationTimesOfNewUnassociatedFiles.Remove(fileId);
        }

        private List<HostedFileId> GetUnusedFiles()
        {
            return this.idToPaths.Keys.Cast<HostedFileId>().Where(fileId => !this.IsFileInUse(fileId)).ToList();
        }

        /// <summary>
        /// Example with the default 5-minute timeout: a file added 4 minutes ago with no job is
        /// still in use; at 5 minutes or later it is unused. For an associated file, the result is
        /// whether its usage set is non-empty.
        /// </summary>
        private bool IsFileInUse(HostedFileId fileId)
        {
            if (!this.Contains(fileId))
            {
                return false;
            }

            DateTime creationTimeOfNewUnassociatedFile;
            if (this.creationTimesOfNewUnassociatedFiles.TryGetValue(fileId, out creationTimeOfNewUnassociatedFile))
            {
                return DateTime.Now - this.creationTimesOfNewUnassociatedFiles[fileId] < this.NewUnassociatedFileTimeout;
            }

            return this.fileUsage[fileId].Count > 0;
        }

        private bool Contains(HostedFileId fileId)
        {
            return this.idToPaths.ContainsKey(fileId);
        }
    }
}
