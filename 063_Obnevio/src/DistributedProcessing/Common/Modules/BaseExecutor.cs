/*
 * Base for task executors. CreateNewExecutor builds a fresh instance of the concrete subclass and
 * gives it the temp directory, the module host callback client and the license, which the later
 * helpers rely on. The helpers check a task's type, cast its module data, and publish or fetch
 * files through the callback client. Fetching a file starts an asynchronous operation and polls it
 * until the callback reports it complete.
 */
using System;
using System.IO;
using Obnevio.DistributedComputingCluster.Common.Modules;
using Obnevio.DistributedProcessing.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.DistributedProcessing.Common.Node;
using Obnevio.DistributedProcessing.Common.Scheduler;
using Obnevio.DistributedProcessing.Common.Utilities;
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public abstract class BaseExecutor : ModuleTaskOperation, ITaskExecutor
    {
        protected ITempDirectory TempDirectory { get; set; }
        protected IModuleHostCallback ModuleHostCallbackClient { get; set; }

        public ITaskExecutor CreateNewExecutor(ITempDirectory tempDirectory, IModuleHostCallback moduleHostCallbackClient, ModuleLicense moduleLicense)
        {
            // Activator requires the subclass to have a public parameterless constructor. The
            // callback client is set only here, so helpers called on an instance created any other
            // way have no callback client to use.
            BaseExecutor newExecutor = (BaseExecutor)(Activator.CreateInstance(GetType()));
            newExecutor.ModuleHostCallbackClient = moduleHostCallbackClient;
            newExecutor.TempDirectory = tempDirectory;
            newExecutor.ModuleLicense = moduleLicense;
            return newExecutor;
        }

        /// <summary>
        /// Overrides should call this first so that a task of another type is rejected before any
        /// work is done.
        /// </summary>
        public virtual void Execute(ref RunningTask task)
        {
            VerifyTaskTypes(task);
        }
      
        protected void VerifyTaskTypes(RunningTask task)
        {
            // TaskType is compared with Equals. A mismatch throws ArgumentException naming this
            // executor's type description.
            if (!task.TaskType.Equals(this.TaskType))
            {
                throw new ArgumentException("Given task is not a " + this.TaskType.Desc);
            }
        }

        /// <summary>
        /// Returns false when the callback hands back an invalid id. The id is still passed out
        /// either way.
        /// </summary>
        protected bool HostOutputFile(string filePath, JobId jobId, out  HostedFileId fileId)
        {
            fileId = ModuleHostCallbackClient.HostOutputFile(filePath, jobId);
            return !fileId.IsInvalid;
        }


        protected T GetModuleDataFromTask<T>(RunningTask task) where T : class
        {
            // The `as` cast yields null for data of the wrong type or for null data, and that case
            // throws InvalidCastException rather than returning null.
            T moduleSpecificData = task.TaskData as T;
            if (moduleSpecificData == null && task != null)
            {
                throw new InvalidCastException("Could not convert given task module data to " + typeof(T));
            }
            return moduleSpecificData;
        }

        [Obsolete("Use GetHostedFile instead.")]
        protected bool GetFileFromNode(RunningTask task, HostedFileId fileId, out string filePath)
        {
            if (fileId.IsInvalid)
            {
                throw new ArgumentException("Given fileId was empty.");
            }

            // When the task's map has no node for this file, the empty node address is sent
            // instead.
            GetFileArgs getFileArgs = new GetFileArgs()
            {
                AddressOfNodeThatShouldHaveFile = task.SystemData.HostedFileIDToNodeAddress.ContainsKey(fileId) ? task.SystemData.HostedFileIDToNodeAddress[fileId] : NodeAddress.Empty,
                FileId = fileId,
                JobId = task.Id.JobId,
                SchedulerNodeAddress = task.SystemData.SchedulerAddress
            };
            GetFileResponse getFileResponse = ModuleHostCallbackClient.StartGetFileOperation(getFileArgs);

            // Polls with WaitOnGetFileOperation, using the id from the first response, until a
            // response reports completion. There is no limit on iterations, so the loop ends only
            // when the operation is reported complete or a call throws.
            while (!getFileResponse.OperationComplete)
            {
                getFileResponse = ModuleHostCallbackClient.WaitOnGetFileOperation(getFileResponse.AsyncOperationId);
            }

            // A failed operation comes back as false with a null path, whereas GetHostedFile
            // throws an exception instead.
            if (getFileResponse.OperationFailed)
            {
                filePath = null;
                return false;
            }

            filePath = getFileResponse.FilePath;
            return true;
        }

        protected void HostOutputFile(string filePath, HostedFileId fileId)
        {
        }

        protected HostedFileId HostOutputFile(string filePath)
        {
            return ModuleHostCallbackClient.HostOutputFile(filePath, this.task.Id.JobId);
        }

        protected string GetHostedFile(HostedFileId fileId)
        {
            ArgumentContract.AssertNotInvalid(fileId);
            GetFileArgs getFileArgs = new GetFileArgs()
            {
                AddressOfNodeThatShouldHaveFile = task.SystemData.HostedFileIDToNodeAddress.ContainsKey(fileId) ? task.SystemData.HostedFileIDToNodeAddress[fileId] : NodeAddress.Empty,
                FileId = fileId,
                JobId = task.Id.JobId,
                SchedulerNodeAddress = task.SystemData.SchedulerAddress
            };

            GetFileResponse getFileResponse = ModuleHostCallbackClient.StartGetFileOperation(getFileArgs);
            while (!getFileResponse.OperationComplete)
            {
                getFileResponse = ModuleHostCallbackClient.WaitOnGetFileOperation(getFileResponse.AsyncOperationId);
            }

            // Failure throws IOException naming the id, so callers get a path only from an
            // operation that completed without failing.
            if (getFileResponse.OperationFailed)
            {
                throw new IOException(string.Format("Retrieving file with hosted file ID, {0}, failed.", fileId));
            }
            return getFileResponse.FilePath;
        }

        protected void DisassociateJobWithFile(JobId jobId, NodeRole nodeRole, HostedFileId hostedFileId)
        {
            ModuleHostCallbackClient.DisassociateJobWithFile(jobId, nodeRole, hostedFileId);
        }

        /// <summary>
        /// Asks the scheduler up to three times, using a new client for each try. An exception is
        /// logged and the next try follows at once. A null result comes either from three failed
        /// tries or from the scheduler's own answer.
        /// </summary>
        private NodeAddress? GetAddressOfNodeTheFileIsOnFromScheduler(NodeAddress schedulerAddress, HostedFileId fileId)
        {
            const int MaxGetAddressFromSchedulerTries = 3;
            int tries;
            SchedulerClient schedulerClient;
            NodeAddress? nodeAddress;
            for (tries = 0; tries < MaxGetAddressFromSchedulerTries; tries++)
            {
                schedulerClient = new SchedulerClient(schedulerAddress);
                try
                {
                    nodeAddress = schedulerClient.GetAddressOfNodeThatHasFile(fileId);
                }
                catch (Exception ex)
                {
                    logWriter.WriteTaskException("GetAddressOfNodeTheFileIsOnFromScheduler", ex, null, null, TaskType);
                    continue;
                }
                return nodeAddress;
            }
            return null;
        }
    }
}
