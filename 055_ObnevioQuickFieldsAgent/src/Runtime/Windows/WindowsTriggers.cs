// Stand-in for the triggers of Windows Task Scheduler 1.0 tasks (see ScheduledTasks.cs): the trigger data
// the agent sets and the fire times they give. Times are local, as the Task Scheduler keeps them.
using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Runtime.Windows
{
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public abstract class WindowsTrigger
    {
        [DataMember] public DateTime BeginDate { get; set; } = DateTime.Today;
        [DataMember] public DateTime? EndDate { get; set; }
        [DataMember] public bool Disabled { get; set; }
        [DataMember] public bool KillAtDurationEnd { get; set; }

        /// <summary>
        /// With IntervalMinutes: the task repeats every IntervalMinutes for DurationMinutes after each start.
        /// </summary>
        [DataMember] public int DurationMinutes { get; set; }
        [DataMember] public int IntervalMinutes { get; set; }
        [DataMember] protected int StartHour { get; set; }
        [DataMember] protected int StartMinute { get; set; }

        /// <summary>
        /// Whether the trigger starts the task on that day.
        /// </summary>
        protected abstract bool FiresOn(DateTime day);

        /// <summary>
        /// How many days to look ahead for the next fire time.
        /// </summary>
        protected virtual int SearchDays
        {
            get { return 800; }
        }

        /// <summary>
        /// The first fire time after <paramref name="after"/>; null when none is left before the end date.
        /// </summary>
        public DateTime? NextRunAfter(DateTime after)
        {
            DateTime day = after.Date > this.BeginDate.Date ? after.Date : this.BeginDate.Date;
            for (int i = 0; i <= this.SearchDays; i++, day = day.AddDays(1))
            {
                if (this.EndDate != null && day > this.EndDate.Value.Date)
                {
                    return null;
                }
                if (!this.FiresOn(day))
                {
                    continue;
                }
                DateTime start = day.AddHours(this.StartHour).AddMinutes(this.StartMinute);
                DateTime last = this.IntervalMinutes > 0 && this.DurationMinutes > 0 ? start.AddMinutes(this.DurationMinutes) : start;
                for (DateTime time = start; time <= last; time = time.AddMinutes(Math.Max(this.IntervalMinutes, 1)))
                {
                    if (time > after && (this.EndDate == null || time <= this.EndDate.Value))
                    {
                        return time;
                    }
                    if (this.IntervalMinutes <= 0)
                    {
                        break;
                    }
                }
            }
            return null;
        }
    }

    [DataContract(Namespace = "urn:obnevio:tasks")]
    public abstract class StartableWindowsTrigger : WindowsTrigger
    {
        public void SetStartTime(ushort hour, ushort minute)
        {
            this.StartHour = hour;
            this.StartMinute = minute;
        }
    }

    /// <summary>
    /// Starts the task once, on BeginDate at the start time.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public class RunOnceWindowsTrigger : StartableWindowsTrigger
    {
        protected override bool FiresOn(DateTime day)
        {
            return day == this.BeginDate.Date;
        }
    }

    /// <summary>
    /// Starts the task every DaysInterval days from BeginDate.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public class DailyWindowsTrigger : StartableWindowsTrigger
    {
        [DataMember] public short DaysInterval { get; set; } = 1;

        protected override bool FiresOn(DateTime day)
        {
            int interval = Math.Max((int)this.DaysInterval, 1);
            return (day - this.BeginDate.Date).Days % interval == 0;
        }
    }

    /// <summary>
    /// Starts the task on the given week days, every WeeksInterval weeks counted from the week of BeginDate.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public class WeeklyWindowsTrigger : StartableWindowsTrigger
    {
        public WeeklyWindowsTrigger(DaysOfTheWeek weekDays)
        {
            this.WeekDays = weekDays;
            this.WeeksInterval = 1;
        }

        [DataMember] public DaysOfTheWeek WeekDays { get; set; }
        [DataMember] public short WeeksInterval { get; set; }

        protected override bool FiresOn(DateTime day)
        {
            if (((int)this.WeekDays & (1 << (int)day.DayOfWeek)) == 0)
            {
                return false;
            }
            DateTime firstWeek = this.BeginDate.Date.AddDays(-(int)this.BeginDate.DayOfWeek);
            int weeks = (day - firstWeek).Days / 7;
            return weeks % Math.Max((int)this.WeeksInterval, 1) == 0;
        }
    }

    /// <summary>
    /// Starts the task on the given days of the given months.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public class MonthlyWindowsTrigger : StartableWindowsTrigger
    {
        public MonthlyWindowsTrigger(int[] days)
        {
            this.Days = days;
            this.Months = MonthsOfTheYear.AllMonths;
        }

        [DataMember] public int[] Days { get; set; }
        [DataMember] public MonthsOfTheYear Months { get; set; }

        protected override bool FiresOn(DateTime day)
        {
            return ((int)this.Months & (1 << (day.Month - 1))) != 0 && Array.IndexOf(this.Days, day.Day) >= 0;
        }
    }

    /// <summary>
    /// Starts the task on the given week days of one week (first to fourth, or last) of the given months.
    /// </summary>
    [DataContract(Namespace = "urn:obnevio:tasks")]
    public class MonthlyWindowsDOWTrigger : StartableWindowsTrigger
    {
        public MonthlyWindowsDOWTrigger(DaysOfTheWeek weekDays, WhichWeek whichWeek)
        {
            this.WeekDays = weekDays;
            this.WhichWeek = whichWeek;
            this.Months = MonthsOfTheYear.AllMonths;
        }

        [DataMember] public DaysOfTheWeek WeekDays { get; set; }
        [DataMember] public WhichWeek WhichWeek { get; set; }
        [DataMember] public MonthsOfTheYear Months { get; set; }

        protected override bool FiresOn(DateTime day)
        {
            if (((int)this.Months & (1 << (day.Month - 1))) == 0 || ((int)this.WeekDays & (1 << (int)day.DayOfWeek)) == 0)
            {
                return false;
            }
            if (this.WhichWeek == WhichWeek.LastWeek)
            {
                return day.AddDays(7).Month != day.Month;
            }
            return (day.Day - 1) / 7 + 1 == (int)this.WhichWeek;
        }
    }
}
