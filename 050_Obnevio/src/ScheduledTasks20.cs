using System;
using System.Runtime.InteropServices;
using System.Reflection;
using TaskScheduler;


namespace Obnevio
{
    public class ScheduledTasks20 : IDisposable
    {
        TaskScheduler.TaskScheduler taskScheduler = null;
        ITaskService taskService = null;
        ITaskFolder rootFolder = null;

        public ScheduledTasks20()
        {
            // Creates the Task Scheduler 2.0 service object from its CLSID; Connect must be called
            // before RootFolder or GetTask can be used.
            taskScheduler = (TaskScheduler.TaskScheduler)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("0F87369F-A4E5-4CFC-BD3E-73E6154572DD")));
            taskService = taskScheduler as ITaskService;
        }

        public void Dispose()
        {
            if (rootFolder != null)
                Marshal.ReleaseComObject(rootFolder);
            rootFolder = null;

            // taskService is the same COM object as taskScheduler, so only one release is made for
            // both.
            if (taskScheduler != null)
                Marshal.ReleaseComObject(taskScheduler);

            taskScheduler = null;
            taskService = null;
        }

        public void Connect()
        {
            // Missing values connect to the local machine as the current user.
            taskService.Connect(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            // Every task this class reads is looked up in the root folder "\".
            rootFolder = taskService.GetFolder("\\");
        }

        public IRegisteredTask GetTask(string taskName)
        {
            return rootFolder.GetTask(taskName);
        }

        public ITaskFolder RootFolder
        {
            get
            {
                return rootFolder;
            }
        }
    }


    public class Task20 : IDisposable
    {
        IRegisteredTask task;
        ITaskDefinition taskDef;
        ITrigger trigger;
        IAction action;
        IExecAction execAction; // Action that Task Scheduler will execute.

        /// <summary>
        /// taskName is not used here; the name is supplied when Save or Update registers the
        /// definition.
        /// </summary>
        public Task20(ITaskService taskService, string taskName)
        {
            taskDef = taskService.NewTask(0);
            trigger = null;
            action = null;
            execAction = null;
        }

        public Task20(IRegisteredTask task)
        {
            this.task = task;
            taskDef = task.Definition;
            int numTriggers = taskDef.Triggers.Count;
            if (numTriggers > 0)
                trigger = taskDef.Triggers[1];
            int numActions = taskDef.Actions.Count;
            if (numActions > 0)
                action = taskDef.Actions[1];
            // Null when the first action is not an exec action, in which case the path, directory
            // and argument setters cannot be used.
            execAction = action as IExecAction;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// References are released in reverse order of dependence and each field is nulled, so
        /// calling Close again, or Dispose after it, does nothing more.
        /// </summary>
        public void Close()
        {
            if (execAction != null)
            {
                Marshal.ReleaseComObject(execAction);
                execAction = null;
            }
            if (action != null)
            {
                Marshal.ReleaseComObject(action);
                action = null;
            }

            if (trigger != null)
            {
                Marshal.ReleaseComObject(trigger);
                trigger = null;
            }
            if (taskDef != null)
            {
                Marshal.ReleaseComObject(taskDef);
                taskDef = null;
            }
            if (task != null)
            {
                Marshal.ReleaseComObject(task);
                task = null;
            }
        }

        public void SetTrigger(Project.TaskScheduler.Trigger trigger)
        {
            switch (trigger.TriggerType)
            {
                case Project.TaskScheduler.TriggerType.RunOnce:
                    CreateRunOnceTrigger((Project.TaskScheduler.RunOnceTrigger)trigger);
                    break;
                case Project.TaskScheduler.TriggerType.RunDaily:
                    CreateRunDailyTrigger((Project.TaskScheduler.DailyTrigger)trigger);
                    break;
                case Project.TaskScheduler.TriggerType.RunWeekly:
                    CreateRunWeeklyTrigger((Project.TaskScheduler.WeeklyTrigger)trigger);
                    break;
                case Project.TaskScheduler.TriggerType.RunMonthly:
                case Project.TaskScheduler.TriggerType.RunMonthlyDOW:
                    CreateRunMonthlyTrigger((Project.TaskScheduler.MonthlyTrigger)trigger, trigger.TriggerType);
                    break;
            }
        }

        /// <summary>
        /// The new trigger replaces the field without releasing the previous COM reference.
        /// </summary>
        void CreateTrigger(_TASK_TRIGGER_TYPE2 triggerType)
        {
            // Every existing trigger is removed first, so a task holds at most the one trigger
            // this class manages.
            taskDef.Triggers.Clear();
            this.trigger = taskDef.Triggers.Create(triggerType);
        }

        void CreateRunMonthlyTrigger(Project.TaskScheduler.MonthlyTrigger monthlyTrigger, Project.TaskScheduler.TriggerType triggerType)
        {
            if (triggerType == Project.TaskScheduler.TriggerType.RunMonthly)
            {
                CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_MONTHLY);
                // DaysOfMonth is a bitmask with bit 0 for day 1, so day 5 gives 1 << 4 = 16;
                // subtraction binds tighter than the shift, so this is 1 << (DayOfMonth - 1).
                int day = 1 << monthlyTrigger.DayOfMonth - 1;
                (trigger as IMonthlyTrigger).DaysOfMonth = day;
                (trigger as IMonthlyTrigger).MonthsOfYear = (Int16)monthlyTrigger.Months;
                SetCommonProperties(monthlyTrigger);
            }
            else
            {
                CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_MONTHLYDOW);
                (trigger as IMonthlyDOWTrigger).DaysOfWeek = (Int16)monthlyTrigger.DayOfWeek;
                (trigger as IMonthlyDOWTrigger).MonthsOfYear = (Int16)monthlyTrigger.Months;
                // Week values not in the mapping become None.
                Project.TaskScheduler.WhichWeek20 week = WeekConversion(monthlyTrigger.WhichWeeks);
                (trigger as IMonthlyDOWTrigger).WeeksOfMonth = (Int16)week;
                SetCommonProperties(monthlyTrigger);
            }
        }

        Project.TaskScheduler.WhichWeek20 WeekConversion(Project.TaskScheduler.WhichWeek weeks10)
        {
            switch (weeks10)
            {
                case Project.TaskScheduler.WhichWeek.FirstWeek:
                    return Project.TaskScheduler.WhichWeek20.FirstWeek;
                case Project.TaskScheduler.WhichWeek.SecondWeek:
                    return Project.TaskScheduler.WhichWeek20.SecondWeek;
                case Project.TaskScheduler.WhichWeek.ThirdWeek:
                    return Project.TaskScheduler.WhichWeek20.ThirdWeek;
                case Project.TaskScheduler.WhichWeek.FourthWeek:
                    return Project.TaskScheduler.WhichWeek20.FourthWeek;
                case Project.TaskScheduler.WhichWeek.LastWeek:
                    return Project.TaskScheduler.WhichWeek20.LastWeek;
                default:
                    return Project.TaskScheduler.WhichWeek20.None;
            }
        }

        void CreateRunWeeklyTrigger(Project.TaskScheduler.WeeklyTrigger weeklyTrigger)
        {
            CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY);
            (trigger as IWeeklyTrigger).WeeksInterval = (Int16)(weeklyTrigger.WeeksInterval);
            (trigger as IWeeklyTrigger).DaysOfWeek = (Int16)weeklyTrigger.WeekDays;
            SetCommonProperties(weeklyTrigger);
        }
        
        void CreateWeekdayTrigger(Project.TaskScheduler.DailyTrigger dailyTrigger)
        {
            CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY);
            (trigger as IWeeklyTrigger).DaysOfWeek = 62;
            (trigger as IWeeklyTrigger).WeeksInterval = 0;
            SetCommonProperties(dailyTrigger);
        }

        void CreateRunDailyTrigger(Project.TaskScheduler.DailyTrigger dailyTrigger)
        {
            CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY);
            (trigger as IDailyTrigger).DaysInterval = (Int16)dailyTrigger.DaysInterval;
            SetCommonProperties(dailyTrigger);
        }

        void CreateRunOnceTrigger(Project.TaskScheduler.RunOnceTrigger runOnceTrigger)
        {
            CreateTrigger(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_TIME);
            SetCommonProperties(runOnceTrigger);
        }

        void SetCommonProperties(Project.TaskScheduler.Trigger lftrigger)
        {
            string startBoundary = string.Empty;
            if (lftrigger is Project.TaskScheduler.StartableTrigger)
            {
                // Builds a local time in the form yyyy-MM-ddTHH:mm:ss, e.g. 2024, month 3, day 7,
                // 9:05 gives "2024-03-07T09:05:00"; seconds are always zero.
                startBoundary = lftrigger.BeginDate.Year.ToString() + "-" +
                        string.Format("{0:00}", lftrigger.BeginDate.Month) + "-" +
                        string.Format("{0:00}", lftrigger.BeginDate.Day) + "T" +
                        string.Format("{0:00}", (lftrigger as Project.TaskScheduler.StartableTrigger).StartHour) + ":" +
                        string.Format("{0:00}", (lftrigger as Project.TaskScheduler.StartableTrigger).StartMinute) +
                        ":00";
            }
            // Triggers that are not StartableTrigger get an empty start boundary.
            trigger.StartBoundary = startBoundary;
            IRepetitionPattern repet = trigger.Repetition;
            repet.StopAtDurationEnd = lftrigger.KillAtDurationEnd;
            // The trigger's enabled state is also copied to the whole task's settings, so
            // disabling the trigger disables the task.
            trigger.Enabled = !lftrigger.Disabled;
            SetEnabled(trigger.Enabled);
            // A negative DurationMinutes leaves the duration as it was on the newly created
            // trigger; zero gives "PT0M".
            if (lftrigger.DurationMinutes >= 0)
                repet.Duration = "PT" + lftrigger.DurationMinutes.ToString() + "M";
            // The interval check compares against DurationMinutes even when that value is negative
            // and no duration was written.
            if (lftrigger.IntervalMinutes >= 0)
            {
                // When the interval would exceed the duration, the duration is reused as the
                // interval so the pattern keeps interval no longer than duration; with
                // DurationMinutes 30 and IntervalMinutes 60 both become "PT30M".
                if (lftrigger.IntervalMinutes > lftrigger.DurationMinutes) // Interval must be less than or equal to duration
                    repet.Interval = repet.Duration;
                else
                    repet.Interval = "PT" + lftrigger.IntervalMinutes.ToString() + "M";
            }
            // The end time uses TimeOfDay.ToString(), giving hh:mm:ss, plus fractional seconds
            // when the time has any.
            if (lftrigger.HasEndDate)
                trigger.EndBoundary = lftrigger.EndDate.Year.ToString() + "-" +
                        string.Format("{0:00}", lftrigger.EndDate.Month) + "-" +
                        string.Format("{0:00}", lftrigger.EndDate.Day) + "T" +
                        lftrigger.EndDate.TimeOfDay.ToString();
        }

        public void SetAction(_TASK_ACTION_TYPE actionType)
        {
            // Adds an action to the definition without clearing existing ones, so repeated calls
            // add more actions; only the latest is kept in the fields.
            action = taskDef.Actions.Create(actionType);
            execAction = action as IExecAction;
        }

        public void SetExecutionPath(string path)
        {
            execAction.Path = path;
        }

        public void SetWorkingDirectory(string path) 
        {
            execAction.WorkingDirectory = path;
        }

        public void SetArguments(string arguments)
        {
            execAction.Arguments = arguments;
        }

        public void SetHidden(bool hidden)
        {
            taskDef.Settings.Hidden = hidden;
        }

        public void SetEnabled(bool enabled)
        {
            taskDef.Settings.Enabled = enabled;
        }

        public void SetHandlerAction(string comGuid, string data)
        {
            IComHandlerAction comHandlerAction = null;
            // Acts on the action created by SetAction, which must have been a COM handler action.
            comHandlerAction = action as IComHandlerAction;
            comHandlerAction.ClassId = comGuid;
            comHandlerAction.Data = data;
            // Releasing this cast also releases the reference held in action, because both fields
            // point to the same runtime wrapper.
            Marshal.ReleaseComObject(comHandlerAction);
            comHandlerAction = null;
            action = null;
        }

        public void SetPrincipal(_TASK_LOGON_TYPE logonType)
        {
            taskDef.Principal.LogonType = logonType;
            taskDef.Principal.RunLevel = _TASK_RUNLEVEL.TASK_RUNLEVEL_HIGHEST;
            // Principal Id and UserId are fixed, so every task runs as System at the highest run
            // level.
            taskDef.Principal.Id = "Author";
            taskDef.Principal.UserId = "System"; // System
        }

        public void SetDescription(string description)
        {
            taskDef.RegistrationInfo.Description = description;
        }

        public void Save(string taskName, ITaskFolder folder)
        {
            // TASK_CREATE_OR_UPDATE registers a new task or replaces one with the same name; the
            // password is null and the logon type comes from the principal.
            task = folder.RegisterTaskDefinition(taskName, taskDef, (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, null, null, taskDef.Principal.LogonType, System.Reflection.Missing.Value);
        }

        public void Update(string taskName, ITaskFolder folder)
        {
            // TASK_UPDATE only succeeds when a task with this name is already registered.
            task = folder.RegisterTaskDefinition(taskName, taskDef, (int)_TASK_CREATION.TASK_UPDATE, null, null, taskDef.Principal.LogonType, System.Reflection.Missing.Value);
        }

        public void Delete(string taskName, ITaskFolder folder)
        {
            folder.DeleteTask(taskName, 0);
        }
    }
}
