using System;

namespace Obnevio
{
    /// <summary>
    /// Options used to create an XDateTime object.
    /// </summary>
    public enum XDateTimeType
    {
        /// <summary>
        /// This XDateTime object represents a Calendar DateTime.
        /// </summary>
        Calendar = 0,

        /// <summary>
        /// This XDateTime object represents a Business DateTime.
        /// </summary>
        Business = 1,
    }

    /// <summary>
    /// The weekend action that is used to create a <see cref="XBusinessDateTime"/>.
    /// </summary>
    public enum WeekendAction
    {
        /// <summary>
        /// Ignore holidays, skip to the next day no matter what.
        /// </summary>
        IgnoreHoliday = 0,
        /// <summary>
        /// If the day is a holiday, move to the next business day.
        /// </summary>
        MoveToNextBusinessDay,
        /// <summary>
        /// If the day is a holiday, move to the last business day
        /// </summary>
        MoveToLastBusinessDay,
    }

    /// <summary>
    /// The initial type of schedule before any advanced filters are applied. This
    /// determines what UI is presented to the user.
    /// </summary>
    public enum StartType
    {
        /// <summary>
        /// Only the first member has an explicit value and the rest follow implicitly, so
        /// OnExactDate is 3 and Weekends is 4. Inserting a member in the middle renumbers
        /// everything after it.
        /// </summary>
        OnOneDayOfMonth = 0,
        OnOneDayOfWeekInMonth,
        BeforeOrAfterOtherHoliday,
        OnExactDate,
        Weekends
    }
}
