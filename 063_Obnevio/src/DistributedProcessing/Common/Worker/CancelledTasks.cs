/*
 * Lists cancelled task ids as a data contract; the list constructor copies the given ids, so later
 * changes to the caller's list are not seen.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Worker
{
  [DataContract]
  public class CancelledTasks
  {
    private List<TaskId> cancelledTaskIDs = new List<TaskId>();
    public CancelledTasks() { }
    public CancelledTasks(List<TaskId> taskIds)
    {
      cancelledTaskIDs = new List<TaskId>(taskIds);
    }
    [DataMember]
    public List<TaskId> CancelledTaskIDs
    {
      get { return cancelledTaskIDs; }
      set { cancelledTaskIDs = value; }
    }
  }
}
