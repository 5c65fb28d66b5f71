namespace Obnevio
{
    using System;

    /// <summary>
    /// Stores a single holiday, and provides helper methods for holidays.
    /// </summary>
    public class Holiday
    {
        /// <summary>
        /// The name of the holiday.
        /// </summary>
        private string name;

        /// <summary>
        /// A value indicating whether the holiday is an official holiday,
        /// or user added.
        /// </summary>
        private bool official;

        /// <summary>
        /// The duration of the holiday
        /// </summary>
        private int duration;

        /// <summary>
        /// A value indicating whether activities should be
        /// scheduled during this holiday.
        /// </summary>
        private bool ignore;

        /// <summary>
        /// The action to take when the holiday lands on a weekend.
        /// </summary>
        private WeekendAction weekendAction;

        /// <summary>
        /// The type that indicates how the holiday is defined.
        /// </summary>
        private StartType startType;

        /// <summary>
        /// The day of the month that the holiday will occur on.
        /// </summary>
        private int dayOfMonth;

        /// <summary>
        /// The month that the holiday will occur on.
        /// </summary>
        private int month;

        /// <summary>
        /// The day of the week that the holiday will occur on.
        /// </summary>
        private DayOfWeek dayOfWeek;

        /// <summary>
        /// If applicable, the week of the month that the holiday will
        /// occur on.
        /// </summary>
        private int weekOfMonth;

        /// <summary>
        /// If the holiday is tied to another holiday, this is the name
        /// of the holiday that this one is tied to.
        /// </summary>
        private string tiedToWhich;

        /// <summary>
        /// If the holiday is tied to another holiday, this indicates
        /// whether it occurs before or after.
        /// </summary>
        private bool tieMoveForward;

        /// <summary>
        /// If the holiday is tied to another holiday, this indicates the
        /// day of the week it should be tied to.
        /// </summary>
        private DayOfWeek tiedDayOfWeek;

        /// <summary>
        /// If the holiday is on an exact date, this is the date that the
        /// holiday occurs on.
        /// </summary>
        private DateTime date;

        /// <summary>
        /// A value indicating whether this is a custom scheduling
        /// formula, as opposed to a predefined one.
        /// </summary>
        private bool isCustomFormula;

        /// <summary>
        /// A stored legacy-style custom scheduling formula.
        /// </summary>
        private string customFormula;

        /// <summary>
        /// Gets or sets the name of the holiday.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Name is the identity used by Equals and GetHashCode. Changing it while the
                // holiday is in a hash set or is a dictionary key leaves it filed under the old
                // hash.
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a custom
        /// scheduling formula, as opposed to a predefined one.
        /// </summary>
        public bool IsCustomFormula
        {
            get
            {
                return this.isCustomFormula;
            }

            set
            {
                // No constructor sets this, so it is false unless assigned.
                this.isCustomFormula = value;
            }
        }

        /// <summary>
        /// Gets or sets a stored legacy-style custom scheduling formula.
        /// </summary>
        public string CustomFormula
        {
            get
            {
                return this.customFormula;
            }

            set
            {
                // No constructor sets this, so it stays null unless assigned.
                this.customFormula = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this holiday is
        /// official or an extendable user configuration.
        /// </summary>
        public bool Official
        {
            get
            {
                return this.official;
            }

            set
            {
                this.official = value;
            }
        }

        /// <summary>
        /// Gets or sets the duration of the holiday.
        /// </summary>
        public int Duration
        {
            get
            {
                return this.duration;
            }

            set
            {
                // Stored as given; no range is enforced, so zero or negative values are kept.
                this.duration = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether activities should
        /// be scheduled during this holiday.
        /// </summary>
        public bool Ignore
        {
            get
            {
                return this.ignore;
            }

            set
            {
                this.ignore = value;
            }
        }

        /// <summary>
        /// Gets or sets the action to take when the holiday
        /// lands on a weekend.
        /// </summary>
        public WeekendAction WeekendAction
        {
            get
            {
                return this.weekendAction;
            }

            set
            {
                this.weekendAction = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this holiday is
        /// defined in terms of a specified day of the month on a
        /// certain month of the year.
        /// </summary>
        public StartType StartType
        {
            get
            {
                return this.startType;
            }

            set
            {
                // StartType decides which pattern fields apply; the constructors fill the others
                // with placeholders.
                this.startType = value;
            }
        }

        /// <summary>
        /// Gets or sets the day of the month that the holiday will
        /// occur on.
        /// </summary>
        public int DayOfMonth
        {
            get
            {
                // A stored 0 reads as day 1. The weekday, tied and exact-date constructors store
                // 0, so their DayOfMonth reads 1 even though it is not used.
                if (this.dayOfMonth == 0)
                {
                    return 1;
                }
                else
                {
                    return this.dayOfMonth;
                }
            }

            set
            {
                // The raw value is kept, so setting 0 and reading it back gives 1.
                this.dayOfMonth = value;
            }
        }

        /// <summary>
        /// Gets or sets the month that the holiday will occur on.
        /// </summary>
        public int Month
        {
            get
            {
                return this.month;
            }

            set
            {
                // No range check; the constructors store 0 here for tied and exact-date holidays.
                this.month = value;
            }
        }

        /// <summary>
        /// Gets or sets the day of the week that the holiday will
        /// occur on.
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get
            {
                return this.dayOfWeek;
            }

            set
            {
                // Sunday is also the placeholder value, so a stored Sunday alone does not show
                // whether this field applies; check StartType.
                this.dayOfWeek = value;
            }
        }

        /// <summary>
        /// Gets or sets the week of the month that the holiday will
        /// occur on.
        /// </summary>
        public int WeekOfMonth
        {
            get
            {
                // The constructors leave this 0 for every StartType except OnOneDayOfWeekInMonth.
                return this.weekOfMonth;
            }

            set
            {
                this.weekOfMonth = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the holiday that this one is tied
        /// to.
        /// </summary>
        public string TiedToWhich
        {
            get
            {
                return this.tiedToWhich;
            }

            set
            {
                // Null unless the holiday was built as BeforeOrAfterOtherHoliday. The tie is made
                // by name, the same key Equals compares.
                this.tiedToWhich = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this holiday occurs
        /// before or after the holiday that it is tied to.
        /// </summary>
        /// <remarks>
        /// If this is <c>true</c>, the holiday occurs after the
        /// (if applicable, converted due to weekends) tied holiday.
        /// If it is <c>false</c>, it occurs before it.
        /// </remarks>
        public bool TieMoveForward
        {
            get
            {
                return this.tieMoveForward;
            }

            set
            {
                // The constructors take this as the tieDirection parameter.
                this.tieMoveForward = value;
            }
        }

        /// <summary>
        /// Gets or sets the day of the week of the holiday that the
        /// holiday is tied to.
        /// </summary>
        public DayOfWeek TiedDayOfWeek
        {
            get
            {
                return this.tiedDayOfWeek;
            }

            set
            {
                this.tiedDayOfWeek = value;
            }
        }

        /// <summary>
        /// Gets or sets the date that the holiday occurs on, if it is
        /// defined as an exact date rather than a pattern.
        /// </summary>
        public DateTime Date
        {
            get
            {
                // An unset date reads as new DateTime(), that is DateTime.MinValue.
                return this.date;
            }

            set
            {
                this.date = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        public Holiday()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        /// <param name="name">The name of the holiday.</param>
        /// <param name="official">A value indicating whether the holiday is official or added by a user.</param>
        /// <param name="duration">The duration of the holiday.</param>
        /// <param name="ignore">A value indicating whether activities should be ignored for this holiday.</param>
        /// <param name="weekendAction">The action to take on weekends for this holiday.</param>
        /// <param name="dayOfMonth">The day of the month that the holiday will occur on, before possible adjustment for weekends.</param>
        /// <param name="month">The month that the holiday will occur on.</param>
        public Holiday(string name, bool official, int duration, bool ignore, WeekendAction weekendAction, int dayOfMonth, int month) : this(name, official, duration, ignore, weekendAction, StartType.OnOneDayOfMonth, dayOfMonth, month, DayOfWeek.Sunday, 0, null, false, DayOfWeek.Sunday, new DateTime())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        /// <param name="name">The name of the holiday.</param>
        /// <param name="official">A value indicating whether the holiday is official or added by a user.</param>
        /// <param name="duration">The duration of the holiday.</param>
        /// <param name="ignore">A value indicating whether activities should be ignored for this holiday.</param>
        /// <param name="weekendAction">The action to take on weekends for this holiday.</param>
        /// <param name="dayOfWeek">The day of the week that this holiday occurs on.</param>
        /// <param name="month">The month that the holiday will occur on.</param>
        /// <param name="weekOfMonth">The day of the week, in the given month, of the holiday.</param>
        public Holiday(string name, bool official, int duration, bool ignore, WeekendAction weekendAction, DayOfWeek dayOfWeek, int month, int weekOfMonth) : this(name, official, duration, ignore, weekendAction, StartType.OnOneDayOfWeekInMonth, 0, month, dayOfWeek, weekOfMonth, null, false, DayOfWeek.Sunday, new DateTime())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        /// <param name="name">The name of the holiday.</param>
        /// <param name="official">A value indicating whether the holiday is official or added by a user.</param>
        /// <param name="duration">The duration of the holiday.</param>
        /// <param name="ignore">A value indicating whether activities should be ignored for this holiday.</param>
        /// <param name="weekendAction">The action to take on weekends for this holiday.</param>
        /// <param name="tiedToWhich">The name of the holiday that this holiday is tied to.</param>
        /// <param name="tieDirection">A value indicating whether to schedule this holiday before or after the tied holiday.</param>
        /// <param name="tiedDayOfWeek">The day of the week that this holiday should be tied to.</param>
        public Holiday(string name, bool official, int duration, bool ignore, WeekendAction weekendAction, string tiedToWhich, bool tieDirection, DayOfWeek tiedDayOfWeek) : this(name, official, duration, ignore, weekendAction, StartType.BeforeOrAfterOtherHoliday, 0, 0, DayOfWeek.Sunday, 0, tiedToWhich, tieDirection, tiedDayOfWeek, new DateTime())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        /// <param name="name">The name of the holiday.</param>
        /// <param name="official">A value indicating whether the holiday is official or added by a user.</param>
        /// <param name="duration">The duration of the holiday.</param>
        /// <param name="ignore">A value indicating whether activities should be ignored for this holiday.</param>
        /// <param name="weekendAction">The action to take on weekends for this holiday.</param>
        /// <param name="date">The date that the holiday will occur on.</param>
        public Holiday(string name, bool official, int duration, bool ignore, WeekendAction weekendAction, DateTime date) : this(name, official, duration, ignore, weekendAction, StartType.OnExactDate, 0, 0, DayOfWeek.Sunday, 0, null, false, DayOfWeek.Sunday, date)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>Holiday</c> class.
        /// </summary>
        /// <param name="name">The name of the holiday.</param>
        /// <param name="official">A value indicating whether the holiday is official or added by a user.</param>
        /// <param name="duration">The duration of the holiday.</param>
        /// <param name="ignore">A value indicating whether activities should be ignored for this holiday.</param>
        /// <param name="weekendAction">The action to take on weekends for this holiday.</param>
        /// <param name="startType">The type of this holiday instance, indicating how it is defined.</param>
        /// <param name="dayOfMonth">The day of the month that the holiday will occur on, before possible adjustment for weekends.</param>
        /// <param name="month">The month that the holiday will occur on.</param>
        /// <param name="dayOfWeek">The day of the week that this holiday occurs on.</param>
        /// <param name="weekOfMonth">The day of the week, in the given month, of the holiday.</param>
        /// <param name="tiedToWhich">The name of the holiday that this holiday is tied to.</param>
        /// <param name="tieDirection">A value indicating whether to schedule this holiday before or after the tied holiday.</param>
        /// <param name="tiedDayOfWeek">The day of the week that this holiday should be tied to.</param>
        /// <param name="date">The date that the holiday will occur on.</param>
        public Holiday(string name, bool official, int duration, bool ignore, WeekendAction weekendAction, StartType startType, int dayOfMonth, int month, DayOfWeek dayOfWeek, int weekOfMonth, string tiedToWhich, bool tieDirection, DayOfWeek tiedDayOfWeek, DateTime date)
        {
            // Each specialised constructor passes placeholders for the fields its StartType does
            // not use: Sunday for days of the week, 0 for numbers, false for the tie direction,
            // null for the tied name and DateTime.MinValue for the date. For example, dayOfMonth
            // 25 and month 12 store OnOneDayOfMonth, 25, 12, Sunday, 0, null, false, Sunday and
            // MinValue.
            this.name = name;
            this.official = official;
            this.duration = duration;
            this.ignore = ignore;
            this.weekendAction = weekendAction;
            this.startType = startType;
            this.dayOfMonth = dayOfMonth;
            this.month = month;
            this.dayOfWeek = dayOfWeek;
            this.weekOfMonth = weekOfMonth;
            this.tiedToWhich = tiedToWhich;
            // tieDirection maps to tieMoveForward: true places the holiday after the tied one,
            // false before it.
            this.tieMoveForward = tieDirection;
            this.tiedDayOfWeek = tiedDayOfWeek;
            this.date = date;
        }

        /// <summary>
        /// Determines whether this holiday instance is equal to the named holiday.
        /// </summary>
        /// <param name="obj">The holiday object to compare against this one.</param>
        /// <returns>A value indicating whether the objects are equal.</returns>
        public override bool Equals(object obj)
        {
            Holiday holiday = obj as Holiday;
            // Only names are compared. Two holidays with the same name but different dates or
            // rules are equal, and two with null names are also equal.
            return holiday != null && this.Name == holiday.Name;
        }

        /// <summary>
        /// Gets a hash code for this holiday instance.
        /// </summary>
        /// <returns>A hash code.</returns>
        public override int GetHashCode()
        {
            // Hashes the same field Equals compares, so equal holidays hash alike; a null name
            // hashes to 0.
            return this.name == null ? 0 : this.name.GetHashCode();
        }

        /// <summary>
        /// Gets a string representation of this holiday instance.
        /// </summary>
        /// <returns>A string representation.</returns>
        public override string ToString()
        {
            // Returns null when no name was set.
            return this.name;
        }
    }
}
