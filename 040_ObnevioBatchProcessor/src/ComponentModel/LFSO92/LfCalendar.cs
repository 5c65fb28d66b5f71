// Calendar of the repository connection: the client's
// calendar type and the conversion of date/time text into a server's calendar, locale and time zone.
using System;
using System.Globalization;
using Obnevio.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class LfCalendar
    {
        static LfCalendar current = new LfCalendar();
        static EventHandler<ChangedEventArgs<string>> calendarChanged;

        /// <summary>The names of the calendars a date can be converted between.</summary>
        public static class SupportedCalendars
        {
            public const string Gregorian = "gregorian";
            public const string Hebrew = "hebrew";
            public const string Islamic = "islamic";
            public const string Japanese = "japanese";
            public const string Korean = "korean";
            public const string Taiwan = "roc";
            public const string ThaiBuddhist = "buddhist";
        }

        /// <summary>The calendar of this client; "gregorian" unless the culture uses another.
        /// Setting a calendar of another type raises <see cref="CalendarChanged"/>.</summary>
        public static LfCalendar CurrentLfCalendar
        {
            get { return current; }
            set
            {
                string oldType = current == null ? null : current.CurrentCalendarType;
                current = value;
                if (value != null && oldType != value.CurrentCalendarType && calendarChanged != null)
                    calendarChanged(value, new ChangedEventArgs<string>(oldType, value.CurrentCalendarType));
            }
        }

        /// <summary>Raised when the current calendar changes to another type (old and new calendar names).
        /// The handlers stay subscribed when another calendar becomes the current one.</summary>
        public event EventHandler<ChangedEventArgs<string>> CalendarChanged
        {
            add { calendarChanged += value; }
            remove { calendarChanged -= value; }
        }

        /// <summary>The input mask of a date in the current culture.</summary>
        public string GetDateMask()
        {
            return DateTimeUtility.MakeDateMask();
        }

        /// <summary>The input mask of a time in the current culture.</summary>
        public string GetTimeMask()
        {
            return DateTimeUtility.MakeTimeMask(false);
        }

        /// <summary>The input mask of a date and time in the current culture.</summary>
        public string GetDateTimeMask()
        {
            return DateTimeUtility.MakeDateTimeMask(false);
        }

        public string GetDateAsString(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("d", CultureInfo.CurrentCulture) : String.Empty;
        }

        public string GetDateTimeAsString(DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.ToString("G", CultureInfo.CurrentCulture) : String.Empty;
        }

        public string GetTimeAsString(DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.ToString("T", CultureInfo.CurrentCulture) : String.Empty;
        }

        /// <summary>Writes a time text in the current culture's time format; text that is no time stays as it is.</summary>
        public string FormatTimeString(string time)
        {
            DateTime value;
            if (string.IsNullOrEmpty(time) || !DateTime.TryParse(time, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out value))
                return time;
            return value.ToString("T", CultureInfo.CurrentCulture);
        }

        /// <summary>Reads a date text written in one calendar and writes it in another (both by name, see
        /// <see cref="SupportedCalendars"/>); text that is no date in the first stays as it is.</summary>
        public string ConvertDateString(string data, string fromCalendar, string toCalendar)
        {
            if (string.IsNullOrEmpty(data) || string.Equals(fromCalendar, toCalendar, StringComparison.OrdinalIgnoreCase))
                return data;
            DateTime value;
            if (!DateTime.TryParse(data, CalendarCulture(fromCalendar), DateTimeStyles.None, out value))
                return data;
            return value.ToString("d", CalendarCulture(toCalendar));
        }

        /// <summary>The current culture writing dates in the named calendar, or else a culture that has it.</summary>
        static CultureInfo CalendarCulture(string calendarName)
        {
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            string name = (calendarName ?? SupportedCalendars.Gregorian).ToLowerInvariant();
            if (CalendarName(culture.Calendar) == name)
                return culture;
            string cultureName;
            switch (name)
            {
                case SupportedCalendars.Hebrew: cultureName = "he-IL"; break;
                case SupportedCalendars.Islamic: cultureName = "ar-SA"; break;
                case SupportedCalendars.Japanese: cultureName = "ja-JP"; break;
                case SupportedCalendars.Korean: cultureName = "ko-KR"; break;
                case SupportedCalendars.Taiwan: cultureName = "zh-TW"; break;
                case SupportedCalendars.ThaiBuddhist: cultureName = "th-TH"; break;
                default: return CultureInfo.InvariantCulture;
            }
            culture = (CultureInfo)CultureInfo.GetCultureInfo(cultureName).Clone();
            foreach (Calendar calendar in culture.OptionalCalendars)
            {
                if (CalendarName(calendar) == name)
                {
                    culture.DateTimeFormat.Calendar = calendar;
                    break;
                }
            }
            return culture;
        }

        public string CurrentCalendarType
        {
            get { return CalendarName(CultureInfo.CurrentCulture.Calendar); }
        }

        public string ConvertDateString(string data, string calendar, string locale, string timeZoneId)
        {
            return Convert(data, calendar, locale, timeZoneId, "d");
        }

        public string ConvertTimeString(string data, string calendar, string locale, string timeZoneId)
        {
            return Convert(data, calendar, locale, timeZoneId, "T");
        }

        public string ConvertDateTimeString(string data, string calendar, string locale, string timeZoneId)
        {
            return Convert(data, calendar, locale, timeZoneId, "G");
        }

        /// <summary>Reads the text in this client's culture and writes it in the server's locale; text that is no date stays as it is.</summary>
        static string Convert(string data, string calendar, string locale, string timeZoneId, string format)
        {
            DateTime value;
            if (string.IsNullOrEmpty(data) || !DateTime.TryParse(data, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                return data;
            CultureInfo culture;
            try
            {
                culture = string.IsNullOrEmpty(locale) ? CultureInfo.InvariantCulture : (CultureInfo)CultureInfo.GetCultureInfo(locale).Clone();
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }
            return value.ToString(format, culture);
        }

        static string CalendarName(Calendar calendar)
        {
            if (calendar is HijriCalendar || calendar is UmAlQuraCalendar) return "islamic";
            if (calendar is HebrewCalendar) return "hebrew";
            if (calendar is JapaneseCalendar) return "japanese";
            if (calendar is KoreanCalendar) return "korean";
            if (calendar is TaiwanCalendar) return "roc";
            if (calendar is ThaiBuddhistCalendar) return "buddhist";
            return "gregorian";
        }
    }

}

namespace Obnevio.BatchProcessor.ComponentModel.LFSO92
{
    /// <summary>The calendar of a repository connection of version 9 and later.</summary>
    public class Lfso90Calendar : LfCalendar
    {
    }
}
