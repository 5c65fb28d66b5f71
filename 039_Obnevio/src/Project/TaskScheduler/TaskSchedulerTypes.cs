using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// How a schedule trigger repeats; the names are stored in the trigger XML.
    /// </summary>
    public enum TriggerType
    {
        None,
        RunOnce,
        RunDaily,
        RunWeekly,
        RunMonthly,
        RunMonthlyDOW
    }

    /// <summary>
    /// Days of the week as the Task Scheduler trigger data holds them (one bit a day).
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
        None = 0,
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40,
        Weekdays = Monday | Tuesday | Wednesday | Thursday | Friday,
        Weekends = Sunday | Saturday,
        AllDays = Weekdays | Weekends
    }

    /// <summary>
    /// Months of the year as the Task Scheduler trigger data holds them (one bit a month).
    /// </summary>
    [Flags]
    public enum MonthsOfTheYear : short
    {
        None = 0,
        January = 0x0001,
        February = 0x0002,
        March = 0x0004,
        April = 0x0008,
        May = 0x0010,
        June = 0x0020,
        July = 0x0040,
        August = 0x0080,
        September = 0x0100,
        October = 0x0200,
        November = 0x0400,
        December = 0x0800,
        AllMonths = 0x0FFF
    }

    /// <summary>
    /// The kinds of Task Scheduler 1.0 triggers (TASK_TRIGGER_TYPE).
    /// </summary>
    public enum TaskTriggerType
    {
        TIME_TRIGGER_ONCE = 0,
        TIME_TRIGGER_DAILY = 1,
        TIME_TRIGGER_WEEKLY = 2,
        TIME_TRIGGER_MONTHLYDATE = 3,
        TIME_TRIGGER_MONTHLYDOW = 4,
        EVENT_TRIGGER_ON_IDLE = 5,
        EVENT_TRIGGER_AT_SYSTEMSTART = 6,
        EVENT_TRIGGER_AT_LOGON = 7
    }

    /// <summary>
    /// The Task Scheduler 1.0 trigger structure (TASK_TRIGGER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TaskTrigger
    {
        public ushort TriggerSize;
        public ushort Reserved1;
        public ushort BeginYear;
        public ushort BeginMonth;
        public ushort BeginDay;
        public ushort EndYear;
        public ushort EndMonth;
        public ushort EndDay;
        public ushort StartHour;
        public ushort StartMinute;
        public uint MinutesDuration;
        public uint MinutesInterval;
        public uint Flags;
        public TaskTriggerType Type;
        public TriggerTypeData Data;
        public ushort Reserved2;
        public ushort RandomMinutesInterval;
    }

    /// <summary>
    /// A trigger of a Task Scheduler 1.0 work item (ITaskTrigger of mstask).
    /// </summary>
    [ComImport]
    [Guid("148BD52B-A2AB-11CE-B11F-00AA00530503")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITaskTrigger
    {
        void SetTrigger([In] ref TaskTrigger trigger);

        void GetTrigger([In, Out] ref TaskTrigger trigger);

        void GetTriggerString(out IntPtr trigger);
    }

    /// <summary>
    /// A Task Scheduler 1.0 trigger: its TASK_TRIGGER data and, once bound to a scheduled work
    /// item, the ITaskTrigger that each change is written through.
    /// </summary>
    public abstract class WindowsTrigger
    {
        internal TaskTrigger TaskTrigger;
        private ITaskTrigger iTaskTrigger;

        protected WindowsTrigger()
        {
            TaskTrigger = new TaskTrigger();
            TaskTrigger.TriggerSize = (ushort)Marshal.SizeOf(typeof(TaskTrigger));
            DateTime now = DateTime.Now;
            TaskTrigger.BeginYear = (ushort)now.Year;
            TaskTrigger.BeginMonth = (ushort)now.Month;
            TaskTrigger.BeginDay = (ushort)now.Day;
        }

        internal WindowsTrigger(ITaskTrigger trigger)
        {
            iTaskTrigger = trigger;
            TaskTrigger = new TaskTrigger();
            TaskTrigger.TriggerSize = (ushort)Marshal.SizeOf(typeof(TaskTrigger));
            iTaskTrigger.GetTrigger(ref TaskTrigger);
        }

        /// <summary>
        /// Writes the trigger data to the bound work item; an unbound trigger only keeps it.
        /// </summary>
        protected void SyncTrigger()
        {
            if (iTaskTrigger != null)
            {
                iTaskTrigger.SetTrigger(ref TaskTrigger);
            }
        }
    }

    /// <summary>
    /// A Task Scheduler 1.0 trigger that starts at a time of day.
    /// </summary>
    public abstract class StartableWindowsTrigger : WindowsTrigger
    {
        protected StartableWindowsTrigger()
        {
        }

        internal StartableWindowsTrigger(ITaskTrigger trigger)
            : base(trigger)
        {
        }

        /// <summary>
        /// The hour of the day the trigger starts at.
        /// </summary>
        public short StartHour
        {
            get { return (short)TaskTrigger.StartHour; }
            set
            {
                TaskTrigger.StartHour = (ushort)value;
                SyncTrigger();
            }
        }

        /// <summary>
        /// The minute of the hour the trigger starts at.
        /// </summary>
        public short StartMinute
        {
            get { return (short)TaskTrigger.StartMinute; }
            set
            {
                TaskTrigger.StartMinute = (ushort)value;
                SyncTrigger();
            }
        }

        public void SetStartTime(ushort hour, ushort minute)
        {
            TaskTrigger.StartHour = hour;
            TaskTrigger.StartMinute = minute;
            SyncTrigger();
        }
    }

    /// <summary>
    /// Days of the week of a timer segment.
    /// </summary>
    [Flags]
    public enum TimerDays
    {
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    /// <summary>
    /// A part of a timer: on the given days, from StartAt to EndAt, every Interval.
    /// </summary>
    [Serializable]
    public class TimerSegment
    {
        public TimeSpan StartAt { get; set; }

        public TimeSpan EndAt { get; set; }

        public TimerDays DaysOfTheWeek { get; set; }

        public TimeSpan Interval { get; set; }
    }

    /// <summary>
    /// What a timer command is run with: the timer that fired and the caller's state.
    /// </summary>
    public class TimerActionContext
    {
        public ITimer Timer { get; set; }

        public object UserState { get; set; }
    }

    /// <summary>
    /// The results of one run of a timer command, as the persistence service records them.
    /// </summary>
    [Serializable]
    public class TimerResultData
    {
        private readonly Dictionary<string, object> results = new Dictionary<string, object>();

        public IDictionary<string, object> Results
        {
            get { return results; }
        }
    }
}
