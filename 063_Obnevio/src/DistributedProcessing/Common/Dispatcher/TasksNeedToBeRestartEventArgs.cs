/*
 * Event data listing the task ids to restart. The constructor copies them into a new list, and a
 * null sequence throws.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Dispatcher
{
  public class TasksNeedToBeRestartEventArgs : EventArgs
  {
    public TasksNeedToBeRestartEventArgs(IEnumerable<TaskId> taskIds)
    {
      TaskIds = new List<TaskId>(taskIds);
    }

    public List<TaskId> TaskIds { get; set; }
  }
}
