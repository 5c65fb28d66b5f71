/*
 * Event data that carries the list of task types that can now be done. The constructor and the
 * setter store the given list reference itself, so the field's initial empty list is replaced.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Dispatcher
{
  public class InstalledExecutorTaskTypesChangedEventArgs : EventArgs
  {
    private List<TaskType> doableTaskTypes = new List<TaskType>();

    public InstalledExecutorTaskTypesChangedEventArgs(List<TaskType> doableTaskTypes)
    {
      this.DoableTaskTypes = doableTaskTypes;
    }

    public List<TaskType> DoableTaskTypes
    {
      get
      {
        return this.doableTaskTypes;
      }
      set
      {
        this.doableTaskTypes = value;
      }
    }
  }
}
