/*
 * Forwards IModuleHost operations to one module host process, identified by the
 * ModuleHostProcessAddress given at construction. Each call takes a client for that address from a
 * shared ModuleHostMultiProcessClientCache and invokes the same operation on it. A finally block
 * then adds the client back under the same address, so it returns to the cache whether the remote
 * call succeeds or throws. There is no retry and no in-process shortcut: an exception from the
 * remote call reaches the caller after the client has been returned.
 */
using Obnevio.DistributedComputingCluster.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public  class ModuleHostClient : IModuleHost
    {
        /// <summary>
        /// Shared across clients and keyed by process address; Take and Add must be paired in each
        /// call, or a client checked out here is never handed back.
        /// </summary>
        private ModuleHostMultiProcessClientCache clientCache;
        /// <summary>
        /// Fixed key for every Take and Add in this instance, so one ModuleHostClient always talks
        /// to the same process.
        /// </summary>
        private ModuleHostProcessAddress moduleHostProcessAddress;

        
        public ModuleHostClient( ModuleHostMultiProcessClientCache clientCache, ModuleHostProcessAddress moduleHostProcessAddress)
        {
            this.clientCache = clientCache;
            this.moduleHostProcessAddress = moduleHostProcessAddress;
        }

        public void ScheduleForTaskExecution(SerializableTask task)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.ScheduleForTaskExecution(task);
            }
            finally
            {
                // Add uses the address the client was taken under, keeping each client filed under
                // the process it belongs to.
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// A round trip with no payload; a failure surfaces as the remote call's exception after
        /// the client is returned.
        /// </summary>
        public void Ping()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.Ping();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        public System.Collections.Generic.List<TaskType> GetSupportedExecutorTaskTypes()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                // The return inside try still runs the finally, so the client is back in the cache
                // before the caller sees the list.
                return moduleHostClient.GetSupportedExecutorTaskTypes();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }


        public ModuleHostTaskStatusCollection GetTaskStatuses()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                return moduleHostClient.GetTaskStatuses();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Fetches one finished task by its TaskId from the module host process.
        /// </summary>
        public SerializableTask GetCompletedTask(TaskId taskId)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                return moduleHostClient.GetCompletedTask(taskId);
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Removal is by explicit task ids; RemoveTasksOfJobs selects by job instead.
        /// </summary>
        public void RemoveTasks(System.Collections.Generic.List<TaskId> taskIds)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.RemoveTasks(taskIds);
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// The count is forwarded as given, with no range check on this side.
        /// </summary>
        public void SetMaxConcurrentTaskCount(int maxConcurrentTaskCount)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.SetMaxConcurrentTaskCount(maxConcurrentTaskCount);
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        public void EnableTaskExecution()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.EnableTaskExecution();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Same take/call/add pattern; nothing is returned, unlike the variant below that also
        /// reports waiting tasks.
        /// </summary>
        public void DisableTaskExecution()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.DisableTaskExecution();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Returns List&lt;TaskId&gt;, the same type RemoveAllWaitingTasksAndEnableTaskExecution
        /// takes, so these ids can be passed to that call.
        /// </summary>
        public System.Collections.Generic.List<TaskId> DisableTaskExecutionAndGetAllWaitingTasks()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                return moduleHostClient.DisableTaskExecutionAndGetAllWaitingTasks();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Takes an explicit id list from the caller rather than reading the module host's waiting
        /// set on this side.
        /// </summary>
        public void RemoveAllWaitingTasksAndEnableTaskExecution(System.Collections.Generic.List<TaskId> taskIds)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.RemoveAllWaitingTasksAndEnableTaskExecution(taskIds);
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Filters by job ids instead of task ids; compare RemoveTasks above.
        /// </summary>
        public void RemoveTasksOfJobs(System.Collections.Generic.List<JobId> jobIds)
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.RemoveTasksOfJobs(jobIds);
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Takes no ids; the whole selection happens in the module host process.
        /// </summary>
        public void RemoveAllTasks()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.RemoveAllTasks();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }

        /// <summary>
        /// Even after Shutdown, the client is added back to the cache for this address like any
        /// other call.
        /// </summary>
        public void Shutdown()
        {
            IModuleHost client = this.clientCache.Take(moduleHostProcessAddress);
            IModuleHost moduleHostClient = (IModuleHost)client;

            try
            {
                moduleHostClient.Shutdown();
            }
            finally
            {
                this.clientCache.Add(this.moduleHostProcessAddress, client);
            }
        }
    }
}
