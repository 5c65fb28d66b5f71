using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Represents a trigger specific to schedule a task to run once at a given time.
    /// </summary>
    public class RunOnceWindowsTrigger : StartableWindowsTrigger
    {
        #region Constructors

        /// <summary>
        /// The base constructor supplies TaskTrigger. Only the type is set here, so the begin date
        /// and start time keep the base defaults.
        /// </summary>
        public RunOnceWindowsTrigger()
            : base()
        {
            TaskTrigger.Type = TaskTriggerType.TIME_TRIGGER_ONCE;
        }

        public RunOnceWindowsTrigger(DateTime runDateTime)
            : base()
        {
            // DateTime components always fit in ushort. The trigger type is set last, after the
            // date and time fields.
            TaskTrigger.BeginYear = (ushort)runDateTime.Year;
            TaskTrigger.BeginMonth = (ushort)runDateTime.Month;
            TaskTrigger.BeginDay = (ushort)runDateTime.Day;
            SetStartTime((ushort)runDateTime.Hour, (ushort)runDateTime.Minute);
            TaskTrigger.Type = TaskTriggerType.TIME_TRIGGER_ONCE;
        }
        /// <summary>
        /// Wraps an existing native trigger and keeps its type and fields as they are; no type is
        /// forced here.
        /// </summary>
        internal RunOnceWindowsTrigger(ITaskTrigger trigger)
            : base(trigger)
        { }
        #endregion
    }
    /// <summary>
    /// Represents a trigger specific to schedule a task to run daily at a given time.
    /// </summary>
    public class DailyWindowsTrigger : StartableWindowsTrigger
    {
        #region Constructors

        public DailyWindowsTrigger()
            : base()
        {
            TaskTrigger.Type = TaskTriggerType.TIME_TRIGGER_DAILY;
        }
        internal DailyWindowsTrigger(ITaskTrigger trigger)
            : base(trigger)
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the number of days a task will wait until running again.
        /// </summary>
        public Int16 DaysInterval
        {
            // The interval is read straight from the native trigger data, not cached in this
            // object.
            get { return (Int16)TaskTrigger.Data.daily.DaysInterval; }
            set
            {
                TaskTrigger.Data.daily.DaysInterval = (ushort)value;
                // Each setter calls SyncTrigger after changing its field, while the constructors
                // write the data directly without it.
                SyncTrigger();
            }
        }
        #endregion
    }
    /// <summary>
    /// Represents a trigger specific to schedule a task to run weekly at a given time.
    /// </summary>
    public class WeeklyWindowsTrigger : StartableWindowsTrigger
    {
        #region Constructors

        /// <summary>
        /// Fields are written directly during construction; SyncTrigger is not called here.
        /// </summary>
        public WeeklyWindowsTrigger(DaysOfTheWeek daysOfTheWeek, Int16 weeksInterval)
            : base()
        {
            TaskTrigger.Type = TaskTriggerType.TIME_TRIGGER_WEEKLY;
            TaskTrigger.Data.weekly.WeeksInterval = (ushort)weeksInterval;
            TaskTrigger.Data.weekly.DaysOfTheWeek = (ushort)daysOfTheWeek;
        }

        /// <summary>
        /// An interval of 1 runs the task every week on the given days.
        /// </summary>
        public WeeklyWindowsTrigger(DaysOfTheWeek daysOfTheWeek)
            : this(daysOfTheWeek, 1)
        { }

        internal WeeklyWindowsTrigger(ITaskTrigger trigger)
            : base(trigger)
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the number of weeks a task will wait until running again.
        /// </summary>
        public Int16 WeeksInterval
        {
            get { return (Int16)TaskTrigger.Data.weekly.WeeksInterval; }
            set
            {
                TaskTrigger.Data.weekly.WeeksInterval = (ushort)value;
                SyncTrigger();
            }
        }
        /// <summary>
        /// Gets or sets the days a task will run on.
        /// </summary>
        public DaysOfTheWeek WeekDays
        {
            get { return (DaysOfTheWeek)TaskTrigger.Data.weekly.DaysOfTheWeek; }
            set
            {
                TaskTrigger.Data.weekly.DaysOfTheWeek = (ushort)value;
                SyncTrigger();
            }
        }
        #endregion
    }
    /// <summary>
    /// Represents a trigger specific to schedule a task to run monthly by days of the week at a given time.
    /// </summary>
    public class MonthlyWindowsDOWTrigger : StartableWindowsTrigger
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MonthlyWindowsDOWTrigger class.
        /// </summary>
        /// <param name="daysOfTheWeek">Days the task will run on.</param>
        /// <param name="whichWeeks">The weeks of the month the task will run on.</param>
        /// <param name="months">The months the task will run on.</param>
        public MonthlyWindowsDOWTrigger(DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks, MonthsOfTheYear months)
            : base()
        {
            // The type is set before the monthly-by-weekday fields, as in the other constructors.
            TaskTrigger.Type = TaskTriggerType.TIME_TRIGGER_MONTHLYDOW;
            TaskTrigger.Data.monthlyDOW.WhichWeek = (ushort)whichWeeks;
            TaskTrigger.Data.monthlyDOW.DaysOfTheWeek = (ushort)daysOfTheWeek;
            TaskTrigger.Data.monthlyDOW.Months = (ushort)months;
        }
        /// <summary>
        /// Initializes a new instance of the MonthlyWindowsDOWTrigger class 
        /// using the default constructor with all months of the year selected.
        /// </summary>
        /// <param name="daysOfTheWeek">Days the task will run on.</param>
        /// <param name="whichWeeks">The weeks of the month the task will run on.</param>
        public MonthlyWindowsDOWTrigger(DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks)
            : this(daysOfTheWeek, whichWeeks, MonthsOfTheYear.AllMonths)
        { }

        internal MonthlyWindowsDOWTrigger(ITaskTrigger trigger)
            : base(trigger)
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the weeks the task will run on.
        /// </summary>
        public Int16 WhichWeeks
        {
            // Exposed as Int16 rather than WhichWeek; the getter returns the raw stored flags.
            get { return (Int16)TaskTrigger.Data.monthlyDOW.WhichWeek; }
            set
            {
                TaskTrigger.Data.monthlyDOW.WhichWeek = (ushort)value;
                SyncTrigger();
            }
        }
        /// <summary>
        /// Gets or sets the days the task will run on.
        /// </summary>
        public DaysOfTheWeek WeekDays
        {
            get { return (DaysOfTheWeek)TaskTrigger.Data.monthlyDOW.DaysOfTheWeek; }
            set
            {
                TaskTrigger.Data.monthlyDOW.DaysOfTheWeek = (ushort)value;
                SyncTrigger();
            }
        }
        /// <summary>
        /// Gets or sets the months the task will run on.
        /// </summary>
        public MonthsOfTheYear Months
        {
            get { return (MonthsOfTheYear)TaskTrigger.Data.monthlyDOW.Months; }
            set
            {
                TaskTrigger.Data.monthlyDOW.Months = (ushort)value;
                SyncTrigger();
            }
        }
        #endregion
    }
}
