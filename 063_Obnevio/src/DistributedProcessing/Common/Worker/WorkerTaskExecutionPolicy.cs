/*
 * Carries, as a data contract, whether a worker runs tasks and its policy for the maximum number
 * of concurrent tasks.
 */
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  [DataContract]
  public class WorkerTaskExecutionPolicy
  {
    [DataMember]
    public bool RunTasks { get; set; }

    [DataMember]
    public MaxConcurrentTaskCountPolicy MaxConcurrentTaskCount { get; set; }

    public WorkerTaskExecutionPolicy() { }
  }
}
