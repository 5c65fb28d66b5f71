/*
 * Holds a node's reply about its scheduler location: whether the given address was set, the
 * scheduler address the node now holds, and whether the node is itself a scheduler.
 */
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
  [DataContract]
  public class SetSchedulerLocationResponse
  {
    public SetSchedulerLocationResponse() { }

    public SetSchedulerLocationResponse(bool schedulerLocationSetToGivenAddress, NodeAddress currentNodeSchedulerAddress, bool nodeIsAScheduler)
    {
      SchedulerLocationSetToGivenAddress = schedulerLocationSetToGivenAddress;
      CurrentNodeSchedulerAddress = currentNodeSchedulerAddress;
      NodeIsAScheduler = nodeIsAScheduler;
    }

    [DataMember]
    public bool SchedulerLocationSetToGivenAddress { get; set; }

    [DataMember]
    public NodeAddress CurrentNodeSchedulerAddress { get; set; }

    [DataMember]
    public bool NodeIsAScheduler { get; set; }
  }
}
