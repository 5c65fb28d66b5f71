/*
 * Carries a worker's load status, a status for each task id, and its supported executor task
 * types. Only Items is created empty; the other two start null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  [DataContract]
  public class WorkerTaskStatuses
  {
    public WorkerTaskStatuses()
    {
      Items = new Dictionary<TaskId, WorkerTaskStatus>();
    }

    [DataMember]
    public WorkerLoadStatus WorkerLoadStatus { get; set; }

    [DataMember]
    public Dictionary<TaskId, WorkerTaskStatus> Items { get; set; }

    [DataMember]
    public List<TaskType> SupportedExecutorTaskTypes { get; set; }
  }
}
