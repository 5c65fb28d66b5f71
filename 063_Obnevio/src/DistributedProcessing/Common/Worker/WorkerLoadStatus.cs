/*
 * Describes a worker's capacity as a data contract: the task types it can take on, its concurrent
 * task count and policy, and its current and maximum waiting queue sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  [DataContract]
  public class WorkerLoadStatus
  {
    private HashSet<TaskType> taskTypesThatWorkerCanTakeOn = new HashSet<TaskType>();

    public WorkerLoadStatus() { }

    public WorkerLoadStatus(HashSet<TaskType> taskTypesThatWorkerCanTakeOn, Admin.MaxConcurrentTaskCountPolicy maxConcurrentTaskCountPolicy, int maxConcurrentTaskCount, int currentWaitingQueueSize, int maxWaitingQueueSize)
    {
      // The given set is stored rather than copied. ToString reads its Count, so it must not be
      // null.
      this.taskTypesThatWorkerCanTakeOn = taskTypesThatWorkerCanTakeOn;
      this.MaxConcurrentTaskCountPolicy = maxConcurrentTaskCountPolicy;
      this.MaxConcurrentTaskCount = maxConcurrentTaskCount;
      this.CurrentWaitingQueueSize = currentWaitingQueueSize;
      this.MaxWaitingQueueSize = maxWaitingQueueSize;
    }

    [DataMember]
    public HashSet<TaskType> TaskTypesThatWorkerCanTakeOn
    {
      get { return taskTypesThatWorkerCanTakeOn; }
      set { taskTypesThatWorkerCanTakeOn = value; }
    }

    [DataMember]
    public MaxConcurrentTaskCountPolicy MaxConcurrentTaskCountPolicy { get; set; }

    [DataMember]
    public int MaxConcurrentTaskCount { get; set; }

    [DataMember]
    public int CurrentWaitingQueueSize { get; set; }

    [DataMember]
    public int MaxWaitingQueueSize { get; set; }

    public override string ToString()
    {
      // CurrentWaitingQueueSize is left out of this text.
      return string.Format("WorkerLoadStatus (MaxConcurrentTaskCount: {0}, this.MaxConcurrentTaskCountPolicy: {1}, MaxWaitingQueueSize: {2}, TaskTypesThatWorkerCanTakeOn.Count: {3})"
        , this.MaxConcurrentTaskCount, this.MaxConcurrentTaskCountPolicy, this.MaxWaitingQueueSize, this.TaskTypesThatWorkerCanTakeOn.Count);
    }

  }
}
