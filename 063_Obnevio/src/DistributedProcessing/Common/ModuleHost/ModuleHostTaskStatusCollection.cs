/*
 * Serializable map from task id to module host task status. Items creates an empty dictionary the
 * first time it is read while unset, so neither callers nor deserialized instances see null.
 * Assigning null returns it to that lazily created state.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    [DataContract]
    public class ModuleHostTaskStatusCollection
    {
        private Dictionary<TaskId, ModuleHostTaskStatus> taskStatuses;

        [DataMember]
        public Dictionary<TaskId, ModuleHostTaskStatus> Items
        {
            get
            {
                if (taskStatuses == null)
                {
                    taskStatuses = new Dictionary<TaskId, ModuleHostTaskStatus>();
                }
                return taskStatuses;
            }
            set
            {
                taskStatuses = value;
            }
        }
    }
}
