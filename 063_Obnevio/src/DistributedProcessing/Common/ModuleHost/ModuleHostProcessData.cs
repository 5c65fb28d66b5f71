using System.Diagnostics;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    /// <summary>
    /// Data of the module process
    /// </summary>
    internal class ModuleHostProcessData
    {
        public ModuleHostProcessData(ModuleHostProcessId id)
        {
            Id = id;
        }

        /// <summary>
        /// Number that represents a specific process
        /// </summary>
        public ModuleHostProcessId Id { get; set; }

        /// <summary>
        /// Set if the module process is running.  Otherwise, not set.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// Set if the module process is running.
        /// </summary>
        public Process Process { get; set; }

        public ModuleHostProcessAddress Address { get; set; }

        private HashSet<TaskType> supportedExecutorTaskTypes = new HashSet<TaskType>();
        private object supportedExecutorTaskTypesLock = new object();

        /// <summary>
        /// The lock is taken on the set being replaced, so a caller that locks the new set does not
        /// exclude one still holding the old one. Readers get either the old or the new set whole,
        /// never one half-filled.
        /// </summary>
        public void SetSupportedExecutorTaskTypes(IEnumerable<TaskType> supportedExecutorTaskTypes)
        {
            lock (this.supportedExecutorTaskTypes)
            {
                this.supportedExecutorTaskTypes = new HashSet<TaskType>(supportedExecutorTaskTypes);
            }
        }

        /// <summary>
        /// Returns a copy so callers can enumerate it without holding the lock.
        /// </summary>
        public HashSet<TaskType> GetSupportedExecutorTaskTypes()
        {
            lock (supportedExecutorTaskTypes)
            {
                return new HashSet<TaskType>(supportedExecutorTaskTypes);
            }
        }

        /// <summary>
        /// A process that is not running can do no task, even if its last known types match.
        /// </summary>
        public bool CanDoTask(TaskType taskType)
        {
            lock (supportedExecutorTaskTypes)
            {
                return IsRunning && supportedExecutorTaskTypes.Contains(taskType);
            }
        }
    }
}
