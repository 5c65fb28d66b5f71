/*
 * Serializable set of task-execution settings for a module host. It holds a flag for whether tasks
 * should run, a concurrent-task-count policy and two integer limits, each a plain data member.
 */
using Obnevio.DistributedProcessing.Common.Admin;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [DataContract]
    public class ModuleHostExecutionOptions
    {
        [DataMember]
        public bool ShouldRunTaskExecution
        {
            get;
            set;
        }

        [DataMember]
        public MaxConcurrentTaskCountPolicy MaxConcurrentTaskExecutionCount
        {
            get;
            set;
        }

        [DataMember]
        public int MaxJobPriorityOptions
        {
            get;
            set;
        }

        [DataMember]
        public int MaxNumberOfTasksToExecute
        {
            get;
            set;
        }
    }
}
