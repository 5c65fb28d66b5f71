// Calendar of the repository connection: the client's
// calendar type and the conversion of date/time text into a server's calendar, locale and time zone.
using System;
using System.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel.LFSO92
{
    public class LfCalendar
    {
        static LfCalendar current = new LfCalendar();

        /// <summary>The calendar of this client; "gregorian" unless the culture uses another.</summary>
        public static LfCalendar CurrentLfCalendar
        {
            get { return current; }
            set { current = value; }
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

    /// <summary>The calendar of a repository connection of version 9 and later.</summary>
    public class Lfso90Calendar : LfCalendar
    {
    }
}
