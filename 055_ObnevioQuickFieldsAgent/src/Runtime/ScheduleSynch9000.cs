using System;
using System.Xml;
using System.IO;
using System.Text;
using Obnevio.QuickFields.Agent.Runtime.Windows;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Services;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Reflection;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// Extension helpers that keep each cached schedule file under Schedules and its task-scheduler
    /// task in step. The task is always found by the name GetTaskName builds, so a schedule and its
    /// task are paired by schedule name alone.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class ScheduleSynch9000
    {
        #region Schedule Management Methods

        /// <summary>
        /// Saves a schedule to disk
        /// </summary>
        internal static bool Save(this Schedule schedule)
        {
            // The schedule file path is the base directory plus Schedules plus the schedule name
            // with ".xml". UnlinkSchedule rebuilds the same path to delete the file, so the two
            // must change together.
            string scheduleDirectory = Path.Combine(AppInfo.BaseDirectory, "Schedules");

            // Try to create the schedules directory if it is missing
            if (!Directory.Exists(scheduleDirectory))
            {
                // Only IOException is turned into a fault here. Any other exception from
                // CreateDirectory passes up unchanged.
                try
                {
                    Directory.CreateDirectory(scheduleDirectory);
                }
                catch (IOException ex)
                {
                    ServiceFault fault = new ServiceFault(ServiceFaultCode.FailedToCreateCriticalDirectory);
                    fault.Trace = scheduleDirectory;
                    fault.Throw(ex);
                }
            }

            // Save the schedules out to disk
            try
            {
                // The variable is reused and now holds the file path, so a serialization fault
                // reports the file rather than the directory.
                scheduleDirectory = Path.Combine(scheduleDirectory, schedule.Name + ".xml");
                // The writer overwrites any existing file of the same name. A name repeated across
                // schedules therefore replaces the earlier file.
                using (XmlTextWriter writer = new XmlTextWriter(scheduleDirectory, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    schedule.WriteXml(writer);
                }
            }
            catch (Exception ex)
            {
                ServiceFault fault = new ServiceFault(ServiceFaultCode.FailedToSerializeItem);
                fault.Trace = scheduleDirectory;
                fault.Throw(ex);
            }

            // Done
            return true;
        }

        /// <summary>
        /// Synch a schedule from cache to the task scheduler
        /// </summary>
        internal static string SyncSchedule(this Schedule schedule, bool isNewSchedule)
        {
            // OpenTask is called with false here, unlike Execute, Disable and Enable. That second
            // argument is the only difference between these calls.
            string taskName = schedule.GetTaskName();

            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                // Attempt to open the task
                using (Task task = tasks.OpenTask(taskName, false))
                {
                    // Did the open succeed?
                    if (task != null)
                    {
                        // An existing task is rewritten only when this is not a new schedule. For
                        // a new schedule whose task already exists, the existing task is returned
                        // untouched.
                        if (!isNewSchedule)
                        {
                            WindowsTrigger winTrigger = CreateTrigger(schedule.Trigger);
                            // The triggers are cleared before the rebuilt one is added, so the
                            // task always keeps exactly one trigger. GetScheduleStatus, Disable
                            // and Enable read only Triggers[0].
                            task.Triggers.Clear();
                            task.Triggers.Add(winTrigger);

                            StringBuilder buffer = new StringBuilder();
                            // The argument string must match the one built for a new task below.
                            // For example, schedule "A" with session "S" and culture "en-US"
                            // gives: sc:"A" ss:"S" ci:"en-US"
                            buffer.AppendFormat("{0}:\"{1}\" ", "sc", schedule.Name);
                            buffer.AppendFormat("{0}:\"{1}\" ", "ss", schedule.SessionReferenceName);
                            buffer.AppendFormat("{0}:\"{1}\" ", "ci", AgentApplication.Instance.CultureName);
                            if (!string.IsNullOrEmpty(schedule.AdditionalParameters))
                            {
                                buffer.Append(schedule.AdditionalParameters);
                            }

                            // TrimEnd removes the trailing space left after the last quoted
                            // argument when there are no additional parameters.
                            task.Parameters = buffer.ToString().TrimEnd();
                            task.Save();
                        }
                        // This return leaves before the create branch, so an existing task is
                        // never created a second time.
                        return task.Name;
                    }
                }

                // The open failed - create a new task
                using (Task task = tasks.CreateTask(taskName))
                {
                    // CreateTask can give null. In that case the method returns an empty string
                    // rather than throwing.
                    if (task != null)
                    {
                        // Set the appropriate roles
                        task.SetAccountInformation(string.Empty, null);

                        // The task launches the monitor executable with the working directory set
                        // to the folder of the entry assembly.
                        task.ApplicationName = AgentApplication.Instance.MonitorFilePath;
                        task.WorkingDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

                        // Create the args to pass to the agent
                        StringBuilder buffer = new StringBuilder();
                        buffer.AppendFormat("{0}:\"{1}\" ", "sc", schedule.Name);
                        buffer.AppendFormat("{0}:\"{1}\" ", "ss", schedule.SessionReferenceName);
                        buffer.AppendFormat("{0}:\"{1}\" ", "ci", AgentApplication.Instance.CultureName);
                        if (!string.IsNullOrEmpty(schedule.AdditionalParameters))
                        {
                            buffer.Append(schedule.AdditionalParameters);
                        }
                        task.Parameters = buffer.ToString().TrimEnd();

                        // Visiiblity
                        task.Hidden = AgentApplication.Instance.CurrentSettings.HideTasks;

                        // Store the trigger
                        WindowsTrigger winTrigger = CreateTrigger(schedule.Trigger);
                        // A new task gets one trigger, which keeps the single-trigger rule the
                        // other methods depend on.
                        task.Triggers.Add(winTrigger);

                        // Save the task
                        task.Save();

                        return task.Name;
                    }
                    else
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Immediately executes a schedule
        /// </summary>
        internal static void Execute(this Schedule schedule)
        {
            // Build the task name
            string taskName = schedule.GetTaskName();

            // Locate the task object
            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                // If no task exists, this throws a FailedToOpenItem fault naming the schedule,
                // instead of returning quietly.
                using (Task task = tasks.OpenTask(taskName))
                {
                    if (task == null)
                    {
                        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, schedule.Name);
                    }

                    task.Run();
                }
            }
        }

        /// <summary>
        /// Builds the task name for a schedule
        /// </summary>
        internal static string GetTaskName(this Schedule schedule)
        {
            // The task name is "QFA8_" followed by the schedule name. For example, schedule
            // "Nightly" gives "QFA8_Nightly".
            return string.Format("QFA8_{0}", schedule.Name);
        }

        /// <summary>
        /// Immediately disables a schedule
        /// </summary>
        internal static void Disable(this Schedule schedule)
        {
            // Build the task name
            string taskName = schedule.GetTaskName();

            // Locate the task object
            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                using (Task task = tasks.OpenTask(taskName))
                {
                    if (task == null)
                    {
                        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, schedule.Name);
                    }

                    // A task with no triggers is left as it is, and the cached schedule is not
                    // changed either.
                    if (task.Triggers.Count > 0)
                    {
                        // Disable the task
                        schedule.Trigger.Disabled = true;

                        // Refresh the cache
                        schedule.Save();

                        // Disable
                        task.Disabled = true;
                        // The cached file is saved before the task, so if the task save fails, the
                        // file already shows the trigger as disabled.
                        task.Triggers[0].Disabled = true;
                        task.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Immediately enables a schedule
        /// </summary>
        internal static void Enable(this Schedule schedule)
        {
            // Build the task name 
            string taskName = schedule.GetTaskName();

            // Locate the task object
            using (ScheduledTasks tasks = new ScheduledTasks())
            {
                using (Task task = tasks.OpenTask(taskName))
                {
                    if (task == null)
                    {
                        throw ServiceFault.Generate(ServiceFaultCode.FailedToOpenItem, schedule.Name);
                    }

                    // Enable mirrors Disable: a task with no triggers is skipped, and the cache is
                    // saved before the task.
                    if (task.Triggers.Count > 0)
                    {
                        // Enable the task
                        schedule.Trigger.Disabled = false;

                        // Refresh the cache
                        schedule.Save();

                        // Enable
                        task.Disabled = false;
                        task.Triggers[0].Disabled = false;
                        task.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Unlinks and deletes a schedule from the file system cache and task scheduler
        /// </summary>
        internal static bool UnlinkSchedule(this Schedule schedule)
        {
            // Defaults to a full delete, which also removes the schedule file and its logs.
            return UnlinkSchedule(schedule, true);
        }

        /// <summary>
        /// Unlinks and deletes a schedule from the file system cache and task scheduler
        /// </summary>
        internal static bool UnlinkSchedule(this Schedule schedule, bool fullDelete)
        {
            // A null schedule returns false and touches nothing.
            if (schedule == null)
            {
                return false;
            }

            string taskName = schedule.GetTaskName();

            // The task is deleted on every call, whether or not fullDelete is set.
            new ScheduledTasks().DeleteTask(taskName);

            // The task lock is removed only for schedules flagged IsTask.
            if (schedule.IsTask)
            {
                TaskHelper.DeleteTaskLock(schedule.Name);
            }

            // Are we fully removing the schedule?
            if (fullDelete)
            {
                // Fully remove the schedule, including its dependent files

                // Remove the cached schedule file
                string scheduleFile = AppInfo.BaseDirectory;
                scheduleFile = Path.Combine(scheduleFile, "Schedules");
                scheduleFile = Path.Combine(scheduleFile, schedule.Name + ".xml");
                try
                {
                    // An IOException while deleting the file is only logged, so unlinking still
                    // goes on to queue the log clean-up.
                    File.Delete(scheduleFile);
                }
                catch (IOException ex)
                {
                    // Exceptions other than IOException are not caught here and propagate to the
                    // caller.
                    AgentLogger.WriteException(ex);
                }

                // Queue the removal of it's log files
                return ThreadPool.QueueUserWorkItem(new WaitCallback(CleanLogs), schedule.Name);
            }
            else
            {
                // A partial unlink keeps the cached file and the logs, and always reports success.
                return true;
            }
        }

        /// <summary>
        /// Maps an arbitrary combination of schedule, session and task information to a single schedule status value
        /// </summary>
        internal static ScheduleStatus GetScheduleStatus(this Schedule schedule, Task task, SessionReference session, LastRunData lastRun)
        {
            // The checks run in priority order, and the first match wins. For example, a running
            // schedule whose trigger is disabled still reports Running.
            if (schedule == null) return ScheduleStatus.Unregistered;

            // Is there an actual windows schedule task?
            if (task == null) return ScheduleStatus.Incomplete;

            // Does it have a ref to a valid session?
            if (session == null || !File.Exists(session.SessionFilePath))
            {
                // A session reference that exists but points at a missing session file is treated
                // the same as having no reference.
                return ScheduleStatus.SessionMissing;
            }

            // Is it currently running?
            if (AgentApplication.Instance.IsScheduleRunning(schedule))
            {
                return ScheduleStatus.Running;
            }

            // If nothing prevents us from running (task is running or session is incomplete), then check if it's queued up to run;
            if (AgentApplication.Instance.IsScheduleQueued(schedule))
            {
                return ScheduleStatus.Pending;
            }

            // Grab the first task trigger - there should only be one
            WindowsTrigger trigger = task.Triggers.Count > 0 ? task.Triggers[0] : null;

            // Is it disabled?
            if ((schedule.Trigger != null && schedule.Trigger.Disabled) ||
                (trigger != null && trigger.Disabled))
            {
                // The schedule counts as disabled if either the cached trigger or the task trigger
                // is disabled.
                return ScheduleStatus.Disabled;
            }

            // Has the end date passed?
            if (schedule.Trigger != null && schedule.Trigger.HasEndDate && schedule.Trigger.EndDate + TimeSpan.FromDays(1) < DateTime.UtcNow)
            {
                // A full day of grace is added to the end date. For example, an end date of the
                // 10th expires only once the UTC time passes the 11th at the end date's time of
                // day.
                return ScheduleStatus.Expired;
            }

            // Are there no future runtimes scheduled?
            if (task.NextRunTime == null)
            {
                // Is it previously run?
                if (task.MostRecentRunTime == null)
                {
                    // Is there nothing scheduled?
                    return ScheduleStatus.Unregistered;
                }
                else
                {
                    // A task with no next run but with a past run is Stopped. One that has never
                    // run is Unregistered.
                    return ScheduleStatus.Stopped;
                }
            }

            // Active
            return ScheduleStatus.Active;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Helper method to build a windows trigger from a generic one
        /// </summary>
        private static WindowsTrigger CreateTrigger(Trigger trigger)
        {
            // Monthly and MonthlyDOW both cast to MonthlyTrigger. The trigger type passed along
            // chooses between day-of-month and day-of-week.
            switch (trigger.TriggerType)
            {
                case TriggerType.RunOnce:
                    return CreateRunOnceTrigger((RunOnceTrigger)trigger);
                case TriggerType.RunDaily:
                    return CreateRunDailyTrigger((DailyTrigger)trigger);
                case TriggerType.RunWeekly:
                    return CreateRunWeeklyTrigger((WeeklyTrigger)trigger);
                case TriggerType.RunMonthly:
                case TriggerType.RunMonthlyDOW:
                    return CreateRunMonthlyTrigger((MonthlyTrigger)trigger, trigger.TriggerType);
            }

            // Any other trigger type throws here. This happens before any task changes are made in
            // SyncSchedule.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a WindowsMonthlyTrigger trigger from a quickfields monthly trigger
        /// </summary>
        private static WindowsTrigger CreateRunMonthlyTrigger(MonthlyTrigger monthlyTrigger, TriggerType triggerType)
        {
            if (triggerType == TriggerType.RunMonthly)
            {
                // Only one day of month is passed to the Windows trigger.
                MonthlyWindowsTrigger winTrigger = new MonthlyWindowsTrigger(new int[] { monthlyTrigger.DayOfMonth });
                winTrigger.Months = monthlyTrigger.Months;
                SetCommonProperties(monthlyTrigger, winTrigger);
                return winTrigger;
            }
            else
            {
                MonthlyWindowsDOWTrigger winTrigger = new MonthlyWindowsDOWTrigger(monthlyTrigger.DayOfWeek, monthlyTrigger.WhichWeeks);
                winTrigger.Months = monthlyTrigger.Months;
                SetCommonProperties(monthlyTrigger, winTrigger);
                return winTrigger;
            }
        }

        /// <summary>
        /// Creates a WeeklyWindowsTrigger from a quickfields weekly trigger
        /// </summary>
        private static WindowsTrigger CreateRunWeeklyTrigger(WeeklyTrigger weeklyTrigger)
        {
            WeeklyWindowsTrigger winTrigger = new WeeklyWindowsTrigger(weeklyTrigger.WeekDays);
            // The interval is cast to short, so values outside the short range will not keep their
            // value.
            winTrigger.WeeksInterval = (short)weeklyTrigger.WeeksInterval;
            SetCommonProperties(weeklyTrigger, winTrigger);
            return winTrigger;
        }

        // Helper method to build weekday runs
        private static WindowsTrigger CreateWeekdayTrigger(DailyTrigger dailyTrigger)
        {
            WeeklyWindowsTrigger winTrigger = new WeeklyWindowsTrigger(DaysOfTheWeek.Weekdays);
            winTrigger.WeeksInterval = 0;
            SetCommonProperties(dailyTrigger, winTrigger);
            return winTrigger;
        }

        /// <summary>
        /// Creates a DailyWindowsTrigger from a quickfields daily trigger
        /// </summary>
        private static WindowsTrigger CreateRunDailyTrigger(DailyTrigger dailyTrigger)
        {
            DailyWindowsTrigger winTrigger = new DailyWindowsTrigger();
            // The day interval is cast to short in the same way as the weekly interval.
            winTrigger.DaysInterval = (short)dailyTrigger.DaysInterval;
            SetCommonProperties(dailyTrigger, winTrigger);
            return winTrigger;
        }

        /// <summary>
        /// Creates a RunOnceWindowsTrigger from a quickfields once trigger
        /// </summary>
        private static WindowsTrigger CreateRunOnceTrigger(RunOnceTrigger runOnceTrigger)
        {
            RunOnceWindowsTrigger winTrigger = new RunOnceWindowsTrigger();
            SetCommonProperties(runOnceTrigger, winTrigger);
            return winTrigger;
        }

        /// <summary>
        /// Sets common traigger properties for a trigger
        /// </summary>
        private static void SetCommonProperties(Trigger trigger, WindowsTrigger windowsTrigger)
        {
            // Build the start date
            ushort startHour = 0;
            ushort startMinute = 0;
            DateTime beginDate = trigger.BeginDate;

            // Start time
            if (trigger is StartableTrigger)
            {
                // The begin date is rebuilt from its date part plus the start hour and minute. Its
                // Kind is Unspecified, so ToLocalTime treats it as UTC.
                DateTime localBeginDate = new DateTime(beginDate.Year, beginDate.Month, beginDate.Day, ((StartableTrigger)trigger).StartHour, ((StartableTrigger)trigger).StartMinute, 0);

                // IMPORTANT
                // Task Scheduler 2 context API only wants local dates
                // Always use Task.EndTime and Task.NextRunTime and save local times
                localBeginDate = localBeginDate.ToLocalTime();
                // The date, hour and minute are taken after the local conversion, so the run can
                // move to the day before or after. For example, 23:30 UTC at UTC+2 becomes 01:30
                // on the next day.
                beginDate = localBeginDate.Date;
                startHour = (ushort)localBeginDate.Hour;
                startMinute = (ushort)localBeginDate.Minute;
            }

            // Triggers that are not startable keep the begin date unchanged and get no start time.
            windowsTrigger.BeginDate = beginDate;
            if (windowsTrigger is StartableWindowsTrigger)
            {
                ((StartableWindowsTrigger)windowsTrigger).SetStartTime(startHour, startMinute);
            }

            // Recurrences
            windowsTrigger.KillAtDurationEnd = trigger.KillAtDurationEnd;
            windowsTrigger.Disabled = trigger.Disabled;
            // Negative duration or interval values are skipped, so the Windows trigger keeps its
            // own default for them.
            if (trigger.DurationMinutes >= 0) windowsTrigger.DurationMinutes = trigger.DurationMinutes;
            if (trigger.IntervalMinutes >= 0) windowsTrigger.IntervalMinutes = trigger.IntervalMinutes;

            // End date
            if (trigger.HasEndDate)
            {
                // IMPORTANT
                // Task Scheduler 2 context API only wants local dates
                // Always use Task.EndTime and Task.NextRunTime and save local times
                windowsTrigger.EndDate = trigger.EndDate.ToLocalTime();
            }
        }

         /// <summary>
        /// Threadpool callback to clean logs
        /// </summary>
        private static void CleanLogs(object state)
        {
            // Everything is caught here because this runs on a thread-pool thread, where an
            // unhandled exception would end the process.
            try
            {
                LogCleaner cleaner = new LogCleaner();
                cleaner.CleanAll((string)state);
            }
            catch (Exception ex)
            {
                AgentLogger.WriteDiagnosticError(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// Class to clean up log files
    /// </summary>
    public class LogCleaner
    {
        #region Private Members

        /// <summary>
        /// Files written before this UTC cutoff are removed by Clean. With the default of
        /// DateTime.MinValue, Clean removes nothing.
        /// </summary>
        DateTime cutoffDate;

        #endregion

        #region Constructor

        /// <summary>
        /// Clean up constructor
        /// </summary>
        public LogCleaner()
            : this(DateTime.MinValue)
        {
        }

        /// <summary>
        /// Clean up constructor
        /// </summary>
        public LogCleaner(DateTime cutoffDate)
        {
            this.cutoffDate = cutoffDate;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Deletes the old logging files
        /// </summary>
        public int Clean()
        {
            int cleans = 0;

            // result histories
            DirectoryInfo sessionResults = new DirectoryInfo(Path.Combine(AppInfo.BaseDirectory, "SessionResults"));
            FileInfo[] logs = null;
            if (sessionResults.Exists)
            {
                // This search goes into subfolders, so each schedule's own results folder is
                // included.
                logs = sessionResults.GetFiles("*.xml", SearchOption.AllDirectories);
                cleans += this.CleanFiles(logs);
            }

            // session logs
            sessionResults = new DirectoryInfo(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"));
            if (sessionResults.Exists)
            {
                // Four separate searches are made, one for each log extension. Files with other
                // extensions are kept.
                logs = sessionResults.GetFiles("*.log", SearchOption.AllDirectories);
                cleans += this.CleanFiles(logs);
                logs = sessionResults.GetFiles("*.summary", SearchOption.AllDirectories);
                cleans += this.CleanFiles(logs);
                logs = sessionResults.GetFiles("*.error", SearchOption.AllDirectories);
                cleans += this.CleanFiles(logs);
                logs = sessionResults.GetFiles("*.monitor", SearchOption.AllDirectories);
                cleans += this.CleanFiles(logs);
            }

            return cleans;
        }

        /// <summary>
        /// Permanently cleans files for a given schedule
        /// </summary>
        public void CleanAll(string scheduleName)
        {
            AgentLogger.WriteInformation(Resources.CleanScheduleLogs, scheduleName);

            int removedCount = 0;

            // Results
            DirectoryInfo es = new DirectoryInfo(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionResults"), scheduleName));
            FileInfo[] logs = null;
            if (es.Exists)
            {
                // Only files directly in the folder are deleted. If a subfolder remains, the
                // folder delete fails, and that failure is ignored.
                logs = es.GetFiles();
                removedCount = this.CleanFiles(logs, true);
                try { es.Delete(); }
                catch { }
            }

            // Logs
            es = new DirectoryInfo(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), scheduleName));
            if (es.Exists)
            {
                logs = es.GetFiles();
                removedCount += this.CleanFiles(logs, true);
                try { es.Delete(); }
                catch { }
            }

            // Snapshots
            string snapFile = Path.Combine(Path.Combine(AppInfo.BaseDirectory, "Snapshots"), scheduleName + ".xml");
            if (File.Exists(snapFile))
            {
                try { File.Delete(snapFile); }
                catch { }
            }

            // The count covers results and logs only. A deleted snapshot file is not counted.
            if (removedCount > 0)
            {
                AgentLogger.WriteInformation(Resources.LogFilesRemoved, removedCount, scheduleName);
            }
            else
            {
                // When nothing was removed, the message is logged at diagnostic level only.
                AgentLogger.WriteDiagnostic(Resources.LogFilesRemoved, removedCount, scheduleName);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Cleans a given FileInfo list
        /// </summary>
        private int CleanFiles(FileInfo[] files)
        {
            return this.CleanFiles(files, false);
        }

        /// <summary>
        /// Cleans a given FileInfo list
        /// </summary>
        private int CleanFiles(FileInfo[] files, bool deleteAll)
        {
            int cleans = 0;
            foreach (FileInfo info in files)
            {
                // With deleteAll set, the cutoff is ignored. Each failed delete is logged and left
                // out of the count.
                if (deleteAll || info.LastWriteTimeUtc < this.cutoffDate)
                {
                    try
                    {
                        info.Delete();
                        cleans++;
                    }
                    catch (Exception ex)
                    {
                        AgentLogger.WriteDiagnosticError(ex);
                    }
                }
            }
            return cleans;
        }

        #endregion
    }
}
