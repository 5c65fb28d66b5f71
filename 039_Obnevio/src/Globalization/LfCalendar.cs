using System;
using System.Globalization;

namespace Obnevio.Globalization
{
    /// <summary>
    /// The calendar dates are entered and shown in: the calendar of the current culture.
    /// </summary>
    public static class LfCalendar
    {
        public static Calendar CurrentCalendar
        {
            get { return CultureInfo.CurrentCulture.Calendar; }
        }

        /// <summary>
        /// The current local date and time.
        /// </summary>
        public static DateTime CurrentCalendarNow
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// The date part of a date and time text written by the masked field.
        /// </summary>
        public static string ExtractDatePart(string text)
        {
            return DateTimeUtility.ExtractDatePart(text);
        }

        /// <summary>
        /// The time part of a date and time text written by the masked field.
        /// </summary>
        public static string ExtractTimePart(string text)
        {
            return DateTimeUtility.ExtractTimePart(text);
        }

        /// <summary>
        /// A date and time text written again in the masked field's form; other text as it is.
        /// </summary>
        public static string FormatDateTime(string text, bool includeSeconds)
        {
            return DateTimeUtility.FormatDateTime(text, includeSeconds);
        }

        /// <summary>
        /// A date text written again in the masked field's form; other text as it is.
        /// </summary>
        public static string FormatDate(string text)
        {
            return DateTimeUtility.FormatDate(text);
        }

        /// <summary>
        /// The input mask of a date in the current culture.
        /// </summary>
        public static string GetDateMask()
        {
            return DateTimeUtility.MakeDateMask();
        }

        /// <summary>
        /// The input mask of a time in the current culture.
        /// </summary>
        public static string GetTimeMask()
        {
            return DateTimeUtility.MakeTimeMask(false);
        }

        /// <summary>
        /// The input mask of a date and time in the current culture.
        /// </summary>
        public static string GetDateTimeMask()
        {
            return DateTimeUtility.MakeDateTimeMask(false);
        }
    }
}
