/*
 * Defines the time-of-day part shared by run-once, daily, weekly and monthly triggers, and the XML
 * form each of them is saved to and loaded from. StartableTrigger keeps a start hour and minute
 * beside the begin date held by Trigger. On writing, it puts begin date, end date and start time
 * into child elements converted to UTC; on reading, it takes them back in the same order and
 * converts them to local time. The subclasses that add schedule fields write them as attributes or
 * extra elements after calling the base method, so elements keep the order the reader expects.
 * Each subclass overrides SetTriggerType so the trigger keeps its kind; only MonthlyTrigger lets
 * it change, and then only between its two monthly types.
 */
using System;
using System.Xml;
using Obnevio.Serialization;
using System.Globalization;

namespace Obnevio.Project.TaskScheduler
{
    [Serializable]
    public abstract class StartableTrigger : Trigger
    {
        /// <summary>
        /// Hour and minute of day for the start, with -1 meaning not set; together with BeginDate
        /// from the base class they make StartDateTime.
        /// </summary>
        private Int32 startHour = -1;
        private Int32 startMinute = -1;

        protected StartableTrigger(TriggerType type)
            : base(type)
        { }

        public Int32 StartHour
        {
            get { return startHour; }
            set { startHour = value; }
        }
        public Int32 StartMinute
        {
            get { return startMinute; }
            set { startMinute = value; }
        }
        /// <summary>
        /// Combines the begin date with StartHour and StartMinute as local time with zero seconds;
        /// while either is still -1, the DateTime constructor throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime StartDateTime
        {
            get
            {
                return new DateTime(BeginDate.Year, BeginDate.Month, BeginDate.Day, StartHour, StartMinute, 0, DateTimeKind.Local);
            }
        }
        /// <summary>
        /// Stores the given hour and minute as they are, with no range check.
        /// </summary>
        protected void SetStartTime(int hour, int minute)
        {
            startHour = hour;
            startMinute = minute;
        }
        /// <summary>
        /// Takes only the hour and minute of the value; its date and seconds are ignored, so
        /// callers set BeginDate separately.
        /// </summary>
        protected void SetStartTime(DateTime dateTime)
        {
            startMinute = dateTime.Minute;
            startHour = dateTime.Hour;
        }
        /// <summary>
        /// Writes the BeginDate, EndDate and StartTime elements in that order, which
        /// OnReadXmlElements relies on. Dates are stored as UTC, so a start at 01:30 on the first
        /// of a month in a UTC+2 zone is saved with the last day of the previous month, hour 23 and
        /// minute 30.
        /// </summary>
        protected override void OnWriteXmlElements(XmlWriter writer)
        {
            // These stay -1 unless a start date exists, so StartTime is written as -1 when there
            // is no begin date, even if a start time was set.
            Int32 hour = -1;
            Int32 minute = -1;

            writer.WriteStartElement("BeginDate");
            if (HasStartDate)
            {
                DateTime dt = StartDateTime.ToUniversalTime();
                // Display uses the invariant short date pattern, giving month/day/year text; the
                // reader never reads it back.
                writer.WriteAttributeString("Display", dt.ToString(DateTimeFormatInfo.InvariantInfo.ShortDatePattern));
                XmlUtility.WriteAttributeString(writer, "Year", dt.Year);
                XmlUtility.WriteAttributeString(writer, "Month", dt.Month);
                XmlUtility.WriteAttributeString(writer, "Day", dt.Day);
                hour = dt.Hour;
                minute = dt.Minute;
            }
            else
            {
                // A missing date is written as -1 in each part, the same value the reader uses as
                // its default.
                XmlUtility.WriteAttributeString(writer, "Year", -1);
                XmlUtility.WriteAttributeString(writer, "Month", -1);
                XmlUtility.WriteAttributeString(writer, "Day", -1);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("EndDate");
            // Duration is written whether or not an end date exists.
            XmlUtility.WriteAttributeString(writer, "Duration", EndDuration);
            if (HasEndDate)
            {
                // The end date is converted to UTC on its own and keeps its own hour and minute,
                // separate from the start time.
                DateTime dt = EndDate.ToUniversalTime();
                writer.WriteAttributeString("Display", dt.ToString(DateTimeFormatInfo.InvariantInfo.ShortDatePattern));
                XmlUtility.WriteAttributeString(writer, "Year", dt.Year);
                XmlUtility.WriteAttributeString(writer, "Month", dt.Month);
                XmlUtility.WriteAttributeString(writer, "Day", dt.Day);
                XmlUtility.WriteAttributeString(writer, "Hour", dt.Hour);
                XmlUtility.WriteAttributeString(writer, "Minute", dt.Minute);
            }
            else
            {
                XmlUtility.WriteAttributeString(writer, "Year", -1);
                XmlUtility.WriteAttributeString(writer, "Month", -1);
                XmlUtility.WriteAttributeString(writer, "Day", -1);
                XmlUtility.WriteAttributeString(writer, "Hour", -1);
                XmlUtility.WriteAttributeString(writer, "Minute", -1);
            }
            writer.WriteEndElement();

            // Carries the UTC hour and minute taken from the converted begin date above, not the
            // stored local start time.
            writer.WriteStartElement("StartTime");
            XmlUtility.WriteAttributeString(writer, "Hour", hour);
            XmlUtility.WriteAttributeString(writer, "Minute", minute);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each element is handled only if the reader is positioned on it, after which Read moves
        /// on to the next one; an element that comes in a different order from how it was written
        /// is not picked up. Absent attributes fall back to -1, or to 0 for Duration.
        /// </summary>
        protected override void OnReadXmlElements(XmlReader reader)
        {
            if (reader.Name == "BeginDate")
            {
                BeginYear = XmlUtility.GetAttributeAsInt32(reader, "Year", -1);
                BeginMonth = XmlUtility.GetAttributeAsInt32(reader, "Month", -1);
                BeginDay = XmlUtility.GetAttributeAsInt32(reader, "Day", -1);
                reader.Read();
            }
            if (reader.Name == "EndDate")
            {
                EndDuration = XmlUtility.GetAttributeAsInt32(reader, "Duration", 0);
                EndYear = XmlUtility.GetAttributeAsInt32(reader, "Year", -1);
                EndMonth = XmlUtility.GetAttributeAsInt32(reader, "Month", -1);
                EndDay = XmlUtility.GetAttributeAsInt32(reader, "Day", -1);
                EndHour = XmlUtility.GetAttributeAsInt32(reader, "Hour", -1);
                EndMinute = XmlUtility.GetAttributeAsInt32(reader, "Minute", -1);
                reader.Read();
            }
            if (reader.Name == "StartTime")
            {
                StartHour = XmlUtility.GetAttributeAsInt32(reader, "Hour", -1);
                StartMinute = XmlUtility.GetAttributeAsInt32(reader, "Minute", -1);
                reader.Read();
            }
            // Turns the UTC values back into local time, reversing the conversion done in
            // OnWriteXmlElements.
            try
            {
                // only do conversion if we have a valid start date
                if (HasStartDate)
                {
                    DateTime dt = new DateTime(BeginYear, BeginMonth, BeginDay, StartHour, StartMinute, 0, DateTimeKind.Utc).ToLocalTime();
                    BeginYear = dt.Year;
                    BeginMonth = dt.Month;
                    BeginDay = dt.Day;
                    StartHour = dt.Hour;
                    StartMinute = dt.Minute;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // An impossible combination, such as a start hour of -1 or day 31 in a 30-day
                // month, makes the DateTime constructor throw; the whole begin date and start time
                // then become -1, so no partial value remains.
                BeginYear = -1;
                BeginMonth = -1;
                BeginDay = -1;
                StartHour = -1;
                StartMinute = -1;
            }

            try
            {
                // only do conversion if we have a valid end date
                if (HasEndDate)
                {
                    DateTime dt = new DateTime(EndYear, EndMonth, EndDay, EndHour, EndMinute, 0, DateTimeKind.Utc).ToLocalTime();
                    EndYear = dt.Year;
                    EndMonth = dt.Month;
                    EndDay = dt.Day;
                    EndHour = dt.Hour;
                    EndMinute = dt.Minute;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // The end date is cleared the same way, independently of the begin date.
                EndYear = -1;
                EndMonth = -1;
                EndDay = -1;
                EndHour = -1;
                EndMinute = -1;
            }

        }
    }

    [Serializable]
    public class RunOnceTrigger : StartableTrigger
    {
        public RunOnceTrigger()
            : base(TriggerType.RunOnce)
        { }

        public RunOnceTrigger(DateTime runDateTime)
            : base(TriggerType.RunOnce)
        {
            // The date part becomes BeginDate and the hour and minute become the start time;
            // seconds and smaller parts are dropped.
            BeginDate = runDateTime;
            SetStartTime(runDateTime);
        }

        /// <summary>
        /// Ignores every requested type, so the trigger keeps the RunOnce type given by its
        /// constructors.
        /// </summary>
        public override void SetTriggerType(TriggerType type)
        {
            return;  // calling this is not allowed.
        }
    }

    [Serializable]
    public class DailyTrigger : StartableTrigger
    {
        /// <summary>
        /// IsEveryDay compares against this value; any other interval counts as not every day,
        /// including 0 from the parameterless constructor and -1 after reading an element without
        /// DaysInterval.
        /// </summary>
        private const int RunEveryDay = 1;
        private Int32 daysInterval;

        public DailyTrigger()
            : base(TriggerType.RunDaily)
        { }

        public DailyTrigger(DateTime startDate)
            : base(TriggerType.RunDaily)
        {
            BeginDate = startDate;
            SetStartTime(startDate);
        }

        /// <summary>
        /// The Int16 arguments are cast to ushort before being stored, so a negative value wraps;
        /// for example, -1 becomes 65535.
        /// </summary>
        public DailyTrigger(Int16 hour, Int16 minutes, Int16 daysInterval)
            : base(TriggerType.RunDaily)
        {
            SetStartTime((ushort)hour, (ushort)minutes);
            DaysInterval = (ushort)daysInterval;
        }

        public DailyTrigger(Int16 hour, Int16 minutes)
            : this(hour, minutes, 1)
        { }

        public Int32 DaysInterval
        {
            get { return daysInterval; }
            set { daysInterval = value; }
        }

        public Boolean IsEveryDay
        {
            get { return daysInterval == RunEveryDay; }
        }

        /// <summary>
        /// An element without a DaysInterval attribute loads as -1, not 1.
        /// </summary>
        protected override void OnReadXmlAttributes(XmlReader reader)
        {
            base.OnReadXmlAttributes(reader);

            // older schemas did not include days interval
            daysInterval = XmlUtility.GetAttributeAsInt32(reader, "DaysInterval", -1);
        }
        protected override void OnWriteXmlAttributes(XmlWriter writer)
        {
            base.OnWriteXmlAttributes(writer);
            XmlUtility.WriteAttributeString(writer, "DaysInterval", daysInterval);
        }

        public override void SetTriggerType(TriggerType type)
        {
            return;  // trigger type must be run daily
        }
    }
    [Serializable]
    public class WeeklyTrigger : StartableTrigger
    {
        private DaysOfTheWeek daysOfWeek;
        /// <summary>
        /// Stored and serialized on its own; nothing in this class derives it from WeekDays or
        /// checks it against WeekDays.
        /// </summary>
        private Boolean isWeekdays;
        /// <summary>
        /// Stays -1 until a constructor, the property or the WeeksInterval attribute on reading
        /// sets it.
        /// </summary>
        private Int32 weeklyInterval = -1;

        public WeeklyTrigger()
            : base(TriggerType.RunWeekly)
        { }

        public WeeklyTrigger(Int16 hour, Int16 minutes, DaysOfTheWeek daysOfTheWeek, Int16 weeksInterval)
            : base(TriggerType.RunWeekly)
        {
            SetStartTime((ushort)hour, (ushort)minutes);
            WeeksInterval = (ushort)weeksInterval;
            WeekDays = daysOfTheWeek;
        }
        public WeeklyTrigger(Int16 hour, Int16 minutes, DaysOfTheWeek daysOfTheWeek)
            : this(hour, minutes, daysOfTheWeek, 1)
        { }

        public Int32 WeeksInterval
        {
            get { return weeklyInterval; }
            set { weeklyInterval = value; }
        }
        public DaysOfTheWeek WeekDays
        {
            get { return daysOfWeek; }
            set { daysOfWeek = value; }
        }
        public Boolean IsWeekdays
        {
            get { return isWeekdays; }
            set { isWeekdays = value; }
        }

        protected override void OnReadXmlAttributes(XmlReader reader)
        {
            base.OnReadXmlAttributes(reader);
            weeklyInterval = XmlUtility.GetAttributeAsInt32(reader, "WeeksInterval", -1);
            isWeekdays = XmlUtility.GetAttributeAsBoolean(reader, "IsWeekdays", false);
        }
        protected override void OnWriteXmlAttributes(XmlWriter writer)
        {
            base.OnWriteXmlAttributes(writer);
            XmlUtility.WriteAttributeString(writer, "WeeksInterval", weeklyInterval);
            // Written with Boolean.ToString, giving True or False, and read back with false as the
            // default.
            writer.WriteAttributeString("IsWeekdays", isWeekdays.ToString());
        }
        /// <summary>
        /// WeekDays is written after the base elements because OnReadXmlElements reads the base
        /// elements first and only then looks for WeekDays.
        /// </summary>
        protected override void OnWriteXmlElements(XmlWriter writer)
        {
            base.OnWriteXmlElements(writer);
            XmlUtility.WriteElementString(writer, "WeekDays", daysOfWeek);
        }
        protected override void OnReadXmlElements(XmlReader reader)
        {
            base.OnReadXmlElements(reader);
            daysOfWeek = XmlUtility.ReadElementContentAsEnum<DaysOfTheWeek>(reader, "WeekDays", DaysOfTheWeek.None);

        }
        public override void SetTriggerType(TriggerType type)
        {
            return; // cannot set trigger type anymore
        }
    }

    [Serializable]
    public class MonthlyTrigger : StartableTrigger
    {
        /// <summary>
        /// -1 means no day of month; the day-of-week fields are serialized next to it whichever
        /// monthly type is active.
        /// </summary>
        private Int32 dayOfMonth = -1;
        private WhichWeek whichWeek;
        private DaysOfTheWeek dayOfWeek;
        private MonthsOfTheYear monthsOfTheYear;

        public MonthlyTrigger()
            : base(TriggerType.RunMonthly)
        { }

        public int DayOfMonth
        {
            get { return dayOfMonth; }
            set { dayOfMonth = value; }
        }
        public WhichWeek WhichWeeks
        {
            get { return whichWeek; }
            set { whichWeek = value; }
        }
        public DaysOfTheWeek DayOfWeek
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }
        public MonthsOfTheYear Months
        {
            get { return monthsOfTheYear; }
            set { monthsOfTheYear = value; }
        }
        protected override void OnWriteXmlAttributes(XmlWriter writer)
        {
            base.OnWriteXmlAttributes(writer);
            XmlUtility.WriteAttributeString(writer, "DayOfMonth", dayOfMonth);
            // DayOfWeek and WhichWeek are written by enum name through ToString, not as numbers.
            writer.WriteAttributeString("DayOfWeek", dayOfWeek.ToString());
            writer.WriteAttributeString("WhichWeek", whichWeek.ToString());
        }
        /// <summary>
        /// Months goes after the base elements, matching the read order in OnReadXmlElements.
        /// </summary>
        protected override void OnWriteXmlElements(XmlWriter writer)
        {
            base.OnWriteXmlElements(writer);
            XmlUtility.WriteElementString(writer, "Months", monthsOfTheYear);
        }
        protected override void OnReadXmlAttributes(XmlReader reader)
        {
            base.OnReadXmlAttributes(reader);
            dayOfMonth = XmlUtility.GetAttributeAsInt32(reader, "DayOfMonth", -1);
            dayOfWeek = XmlUtility.GetAttributeAsEnum<DaysOfTheWeek>(reader, "DayOfWeek", DaysOfTheWeek.None);
            whichWeek = XmlUtility.GetAttributeAsEnum<WhichWeek>(reader, "WhichWeek", DaysOfTheWeek.None);
        }
        protected override void OnReadXmlElements(XmlReader reader)
        {
            base.OnReadXmlElements(reader);
            monthsOfTheYear = XmlUtility.ReadElementContentAsEnum<MonthsOfTheYear>(reader, "Months", MonthsOfTheYear.None);
        }
        /// <summary>
        /// Only switches between RunMonthly and RunMonthlyDOW; asking for the current type or any
        /// other type leaves the trigger unchanged.
        /// </summary>
        public override void SetTriggerType(TriggerType type)
        {
            if (this.TriggerType != type)
            {
                if (type == TriggerType.RunMonthly || type == TriggerType.RunMonthlyDOW)
                    base.SetTriggerType(type);
                else
                    return;
            }
        }
    }
}
