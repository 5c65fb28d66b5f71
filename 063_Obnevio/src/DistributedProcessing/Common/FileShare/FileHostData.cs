/*
 * Serializes access to one SingleThreadFileHostData, the record of hosted file paths and their job
 * links, with a reader-writer lock. Path lookups take the read lock, so several can run at once.
 * Every change takes the write lock. The combined add-and-associate methods do both steps under a
 * single acquisition, so no reader sees a file registered without its jobs.
 */
using System.Collections.Generic;
using Obnevio.DistributedProcessing.Common.Node;
using System.Threading;

namespace Obnevio.DistributedProcessing.Common.FileShare
{
    /// <summary>
    /// A thread-safe version of SingleThreadFileHostData that wraps its functionality in reader-writer locks.
    /// </summary>
    class FileHostData
    {
        public FileHostData()
        {
            data = new SingleThreadFileHostData();
        }

        public void Add(string path, HostedFileId fileId)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.Add(path, fileId);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        public void AssociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileID)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.AssociateJobWithFile(jobId, nodeRole, hostedFileID);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// All jobs are linked under one write lock, so readers see either none or all of them; an
        /// empty sequence changes nothing.
        /// </summary>
        public void AssociateJobWithFile(IEnumerable<JobId> jobIds, NodeRole nodeRole, HostedFileId hostedFileID)
        {
            dataLock.EnterWriteLock();
            try
            {
                foreach (JobId jobId in jobIds)
                    data.AssociateJobWithFile(jobId, nodeRole, hostedFileID);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Add and the job link share one lock hold, which makes the pair atomic to other callers.
        /// </summary>
        public void AddFileAndAssociateWithJob(string path, HostedFileId hostedFileID, JobId jobId, NodeRole nodeRole)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.Add(path, hostedFileID);
                data.AssociateJobWithFile(jobId, nodeRole, hostedFileID);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Same pattern as the single-job form, with every job in the list linked before the lock
        /// is released.
        /// </summary>
        public void AddFileAndAssociateWithJobs(string path, HostedFileId hostedFileID, List<JobId> jobIds, NodeRole nodeRole)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.Add(path, hostedFileID);
                foreach (var jobId in jobIds)
                    data.AssociateJobWithFile(jobId, nodeRole, hostedFileID);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        public void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileID)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.DisassociateJobWithFile(jobId, nodeRole, hostedFileID);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        public void DisassociateJobWithAllFiles(JobId jobId, NodeRole nodeRole)
        {
            dataLock.EnterWriteLock();
            try
            {
                data.DisassociateJobWithAllFiles(jobId, nodeRole);
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Takes its own write lock, so when it is called after a disassociation, other operations
        /// may run between the two.
        /// </summary>
        public void CleanupUnusedFiles()
        {
            dataLock.EnterWriteLock();
            try
            {
                data.CleanupUnusedFiles();
            }
            finally
            {
                dataLock.ExitWriteLock();
            }
        }

        public bool TryGetFilePath(HostedFileId fileId, out string path)
        {
            dataLock.EnterReadLock();
            try
            {
                // The out value is set by the wrapped lookup inside the read lock, and the finally
                // block releases the lock even if the lookup throws.
                return data.TryGetFilePath(fileId, out path);
            }
            finally
            {
                dataLock.ExitReadLock();
            }
        }

        //////////////////////////////////////
        // Private members.                 //
        //////////////////////////////////////    
        SingleThreadFileHostData data;
        /// <summary>
        /// Created with the default no-recursion policy, so a thread holding this lock must not
        /// call back into the wrapper; doing so throws LockRecursionException.
        /// </summary>
        ReaderWriterLockSlim dataLock = new ReaderWriterLockSlim();
    }
}
