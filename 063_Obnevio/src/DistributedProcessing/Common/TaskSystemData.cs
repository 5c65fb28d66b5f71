/*
 * Holds a task's system data as a data contract: job priority, the addresses of the job source,
 * scheduler and worker, the module license, the runtime in milliseconds, and a map from hosted
 * file ids to node addresses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Obnevio.DistributedProcessing.Common.Modules;
namespace Obnevio.DistributedProcessing.Common
{
  [DataContract]
  public class TaskSystemData : IReadOnlyTaskSystemData
  {
    public TaskSystemData()
    {
      ModuleLicense = new ModuleLicense();
      HostedFileIDToNodeAddress = new Dictionary<HostedFileId, NodeAddress>();
    }

    [DataMember]
    public Dictionary<HostedFileId, NodeAddress> HostedFileIDToNodeAddress { get; set; }
    [DataMember]
    public int JobPriority { get; set; }
    [DataMember]
    public NodeAddress JobSourceAddress { get; set; }
    [DataMember]
    public ModuleLicense ModuleLicense { get; set; }
    [DataMember]
    public NodeAddress SchedulerAddress { get; set; }
    [DataMember]
    public long TaskExecutionRuntimeInMilliseconds { get; set; }
    [DataMember]
    public NodeAddress WorkerAddress { get; set; }
  }
}
