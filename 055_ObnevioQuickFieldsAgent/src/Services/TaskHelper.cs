/*
 * Starts named tasks on demand by turning them into task schedules that are saved, synchronized
 * and executed at once. A lock object per task name is kept in a static dictionary guarded by a
 * reader-writer lock. It serializes concurrent starts of the same name while different names can
 * proceed in parallel. GetInstanceStatus later derives an instance's state from its monitor and
 * error log files.
 */
using System;
using System.IO;

using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime;
using System.Threading;
using System.Collections.Generic;

namespace Obnevio.QuickFields.Agent.Services
{
	public static class TaskHelper
	{
        static ReaderWriterLockSlim taskLock = new ReaderWriterLockSlim();
        static Dictionary<string, object> taskLocks = new Dictionary<string, object>();
        
		/// <summary>
		/// Unless MustBeNewInstance is set, returns the id of a running instance whose schedule
		/// name matches, ignoring case. Otherwise it creates or reuses a task schedule and returns
		/// options.InstanceId, which also goes into AdditionalParameters.
		/// </summary>
		public static string PerformTask (TaskOptions options)
		{
            object taskLock = null;
            
            // Create our lock for this task
            TaskHelper.taskLock.EnterUpgradeableReadLock();
            try {
                if (taskLocks.TryGetValue(options.TaskName, out taskLock) == false) {
                    TaskHelper.taskLock.EnterWriteLock();
                    try
                    {
                        if (taskLocks.TryGetValue(options.TaskName, out taskLock) == false) {
                            taskLock = new object();
                            taskLocks[options.TaskName] = taskLock;
                        }
                    }
                    finally {
						TaskHelper.taskLock.ExitWriteLock();
					}
                }
            }
            finally
            {
                TaskHelper.taskLock.ExitUpgradeableReadLock();
            }
            // Lock the task for the duration of this method call
            lock (taskLock) {
                // If the schedule is already running then
                // return its instance id.
                if (!options.MustBeNewInstance) {
                    foreach (ScheduleInstance instance in AgentApplication.Instance.GetScheduleInstances(false)) {
						if (string.Equals(instance.ScheduleName, options.TaskName, StringComparison.OrdinalIgnoreCase)) {
							return instance.InstanceId;
						}
					}
                }

                // Since the schedule isn't currently running, we are free to create a new one.

                // Create or retrieve the schedule
                Schedule schedule = ScheduleProvider.GetSchedule(options.TaskName, false);
                // A schedule that is not a task already uses this name.
                bool isNew = false;
                // A new schedule gets the task name and isNew is set for the sync call. An
                // existing task schedule is reused and its settings are overwritten.
                if (schedule == null) {
                    schedule = new Schedule();
                    schedule.Name = options.TaskName;
                    isNew = true;
                } else if (schedule.IsTask == false) {
                    throw ServiceFault.Generate(ServiceFaultCode.ScheduleNameInUse, schedule.Name, null);
                }
                // Create a new trigger
                RunOnceTrigger trigger = new RunOnceTrigger(DateTime.Now.AddSeconds(30));
                trigger.Disabled = true;

                schedule.Priority = options.SchedulePriority;
                schedule.Options = options.OptionFlags;
                schedule.IsTask = true;
                schedule.Trigger = trigger;

                schedule.SessionReferenceName = options.SessionReferenceId;

                // Save the schedule
                ScheduleSynch9000.Save(schedule);

                // Set the additional parameters to tell the agent that the schedule is task.
                schedule.AdditionalParameters = string.Format(" i:{0} ", options.InstanceId);
                // isNew tells the sync whether this schedule was created in this call.
                ScheduleSynch9000.SyncSchedule(schedule, isNew);
                ScheduleSynch9000.Execute(schedule);

                // Return the instance
                return options.InstanceId;
            }
		}
        
        /// <summary>
        /// Removes the lock object for a task name and logs any error instead of throwing it. A
        /// later PerformTask for that name creates a fresh lock object.
        /// </summary>
        internal static void DeleteTaskLock(string taskName)
        {
            try {
                taskLock.EnterWriteLock();
                try {
                    taskLocks.Remove(taskName);
                }
                finally {
                    taskLock.ExitWriteLock();
                }
            }
            catch (Exception ex) { AgentLogger.WriteDiagnosticError(ex); }
        }
		
		/// <summary>
		/// Checks in order: cancelled, then succeeded, both from the monitor file. Next, a missing
		/// monitor file means Deleted, and an error log over 10 bytes means Failed; anything else
		/// is Active. For example, a monitor file with neither flag and a 500-byte error log gives
		/// Failed.
		/// </summary>
		internal static InstanceStatus GetInstanceStatus (string taskName, string instanceId)
		{
			FileInfo monitorFile = OutputLogReferenceProvider.GetOutputLogFile (taskName, instanceId, OutputLogPart.Monitor);
			FileInfo errorLogFile = OutputLogReferenceProvider.GetOutputLogFile (taskName, instanceId, OutputLogPart.Error);
			
			bool cancelled;
			bool succeeded;
			ErrorAnalyzer.ParseMonitorFile (monitorFile, true, true, out cancelled, out succeeded);
			
			if (cancelled) {
				return InstanceStatus.Cancelled;
			} else if (succeeded) {
				return Runtime.InstanceStatus.Finished;
			} else if (monitorFile.Exists == false) {
				return Runtime.InstanceStatus.Deleted;
			} else if (errorLogFile.Exists && errorLogFile.Length > 10) {
				return InstanceStatus.Failed;
			}
			
			return Runtime.InstanceStatus.Active;
		}
	}
}
