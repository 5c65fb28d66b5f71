/*
 * Event data that carries the task that completed; the task is set once in the constructor.
 */
using System;

namespace Obnevio.DistributedProcessing.Common.Dispatcher
{
	public class TaskDoneEventArgs : EventArgs
	{
        public TaskDoneEventArgs(SerializableTask task)
		{
            this.SerializableTask = task;
		}

        public SerializableTask SerializableTask { get; private set; }

	}
}
