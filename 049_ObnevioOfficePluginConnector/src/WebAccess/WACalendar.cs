using System;
using System.Globalization;
using System.Text;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.RepositoryAccess;
namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    /// <summary>
    /// Formats and converts dates and numbers using the repository's locale, time zone and calendar
    /// type, compared against a local OfflineLocale.
    /// </summary>
    public class WACalendar : ObnevioCalendar
    {
        /// <summary>
        /// Gets the locale of server
        /// </summary>
        private OfflineLocale Locale
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a reference to the named DateTime formats
        /// </summary>
        private LfDateTimeFormatInfo Formats
        {
            get;
            set;
        }

        /// <summary>
        /// Gets locale of the server's repository
        /// </summary>
        private string LocaleName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets timezone id of the server's repository
        /// </summary>
        private string TimeZoneId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets calendar type of the server's repository
        /// </summary>
        private string CalendarType
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes locale of the Server Calendar
        /// </summary>
        /// <param name="localeName">locale of the repository</param>
        /// <param name="timeZoneId"> of the repository</param>
        /// <param name="calendarType">of the repository</param>
        public WACalendar(string localeName, string timeZoneId, string calendarType)
        {
            if (localeName == null)
            {
                // The reported parameter name is "locale", not "localeName".
                throw new ArgumentNullException("locale");
            }
            if (timeZoneId == null)
            {
                throw new ArgumentNullException(nameof(timeZoneId));
            }
            if (calendarType == null)
            {
                throw new ArgumentNullException(nameof(calendarType));
            }
            LocaleName = localeName;
            TimeZoneId = timeZoneId;
            CalendarType = calendarType;
            // The parameterless OfflineLocale is the local side of every comparison; Formats is
            // taken from its culture, not from the server's LocaleName.
            Locale = new OfflineLocale();
            Formats = LfDateTimeFormatInfo.GetUserOverride(new CultureInfo(Locale.LocaleName));
        }

        /// <summary>
        /// Converts DateTime value to the local time of the repository it gets from
        /// </summary>
        /// <param name="dateTime">specifies the date time that need to convert to local</param>
        /// <returns>converted DateTime instance</returns>
        public override DateTime GetLocalTime(DateTime dateTime)
        {
            return Locale.ToLocalTime(dateTime);
        }

        /// <summary>
        /// Determines if the the local calendar is the same as the remote calendar
        /// </summary>
        /// <returns>true, if locale and calendar type are same; false, otherwise</returns>
        public override bool IsSameCalendar()
        {
            // All three settings must match without regard to case; the string converters below
            // check only locale and calendar type, not the time zone.
            return (string.Compare(Locale.LocaleName, LocaleName, ignoreCase: true) == 0
                && string.Compare(Locale.CalendarType, CalendarType, ignoreCase: true) == 0
                && string.Compare(Locale.TimeZoneId, TimeZoneId, ignoreCase: true) == 0);
        }

        /// <summary>
        /// Converts the date string to the local date string.
        /// </summary>
        /// <param name="date">date string for conversion.</param>
        /// <returns>converted date string.</returns>
        public override string ConvertDateString(string date)
        {
            try
            {
                // When locale and calendar already match, the input is returned untouched, with no
                // parsing.
                if (string.Compare(Locale.LocaleName, LocaleName, ignoreCase: true) == 0
                    && string.Compare(Locale.CalendarType, CalendarType, ignoreCase: true) == 0)
                {
                    return date;
                }
                // The input is parsed with the current culture, then formatted in the repository's
                // locale; any failure returns the input unchanged.
                if (DateTimeUtility.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime result))
                {
                    // A temporary OfflineLocale built from the server settings is disposed after
                    // formatting; the calendar type must be set before Format is called.
                    using (OfflineLocale offlineLocale = new OfflineLocale(LocaleName, TimeZoneId))
                    {
                        offlineLocale.CalendarType = CalendarType;
                        return offlineLocale.Format(result, LocaleFormat.DotNetShortDatePattern);
                    }
                }
            }
            catch (Exception)
            {
            }
            return date;
        }

        /// <summary>
        /// Converts the date time string to the local date time string.
        /// </summary>
        /// <param name="dateTime">date time string for conversion.</param>
        /// <returns>converted date time string.</returns>
        public override string ConvertDateTimeString(string dateTime)
        {
            try
            {
                if (string.Compare(Locale.LocaleName, LocaleName, ignoreCase: true) == 0
                    && string.Compare(Locale.CalendarType, CalendarType, ignoreCase: true) == 0)
                {
                    return dateTime;
                }
                if (DateTimeUtility.TryParse(dateTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime result))
                {
                    using (OfflineLocale offlineLocale = new OfflineLocale(LocaleName, TimeZoneId))
                    {
                        offlineLocale.CalendarType = CalendarType;
                        return offlineLocale.Format(result, LocaleFormat.DotNetShortDateTimePattern);
                    }
                }
            }
            catch (Exception)
            {
            }
            return dateTime;
        }

        /// <summary>
        /// Converts the time string to the local time string.
        /// </summary>
        /// <param name="time">time string for conversion.</param>
        /// <returns>converted time string.</returns>
        public override string ConvertTimeString(string time)
        {
            try
            {
                if (string.Compare(Locale.LocaleName, LocaleName, ignoreCase: true) == 0
                    && string.Compare(Locale.CalendarType, CalendarType, ignoreCase: true) == 0)
                {
                    return time;
                }
                if (DateTimeUtility.TryParse(time, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime result))
                {
                    using (OfflineLocale offlineLocale = new OfflineLocale(LocaleName, TimeZoneId))
                    {
                        offlineLocale.CalendarType = CalendarType;
                        return offlineLocale.Format(result, LocaleFormat.DotNetShortTimePattern);
                    }
                }
            }
            catch (Exception)
            {
            }
            return time;
        }

        /// <summary>
        /// Get the date mask string of the server
        /// </summary>
        /// <returns>Gets the .NET Framework equivalent DateTime mask string.</returns>
        public override string GetDateMask()
        {
            return DateTimeUtility.MakeDateMask(Formats.ShortDatePattern);
        }

        /// <summary>
        /// Get date string with LT5.1 Locale Date format from standard .NET DateTime object
        /// </summary>
        /// <param name="date">should be converted to string</param>
        /// <returns>a string with LT5.1 Locale Date format</returns>
        public override string GetDateAsString(DateTime? date)
        {
            // A missing date is treated as the current local time rather than producing an empty
            // string.
            if (!date.HasValue)
            {
                date = DateTime.Now;
            }
            return Locale.Format(date, LocaleFormat.DotNetShortDatePattern);
        }

        /// <summary>
        /// Get date string with LT5.1 Locale Date format in specific style (short,medium, long or custom) from standard .NET DateTime object
        /// </summary>
        /// <param name="date">should be converted to string</param>
        /// <param name="fieldFormat">the style of the LT5.1 Date format</param>
        /// <param name="formatPattern">the DateTime format pattern for custom date format</param>
        /// <returns>a string with LT5.1 Locale Date format in specific style</returns>
        public override string GetDateAsString(DateTime? date, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if (!date.HasValue)
            {
                date = DateTime.Now;
            }
            // Medium maps to the long date pattern; a custom pattern applies only when it is
            // non-empty, and everything else uses the short date pattern.
            if (fieldFormat == ObnevioFieldFormat.GeneralDateMedium)
            {
                return Locale.Format(date, LocaleFormat.LongDatePattern);
            }
            if (fieldFormat == ObnevioFieldFormat.DateCustom && !string.IsNullOrEmpty(formatPattern))
            {
                return Locale.FormatCustom(date, formatPattern);
            }
            return Locale.Format(date, LocaleFormat.DotNetShortDatePattern);
        }

        /// <summary>
        /// Get the date time mask string of the server
        /// </summary>
        /// <returns>Gets the DateTime mask string.</returns>
        public override string GetDateTimeMask()
        {
            return DateTimeUtility.MakeDateTimeMask(Formats.ShortDateTimePattern);
        }

        /// <summary>
        /// Get date and time string with LT5.1 Locale Date and Time format from standard .NET DateTime object
        /// </summary>
        /// <param name="dateTime">should be converted to string</param>
        /// <returns>a string with LT5.1 Local Date and Time format</returns>
        public override string GetDateTimeAsString(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                dateTime = DateTime.Now;
            }
            return Locale.Format(dateTime, LocaleFormat.DotNetShortDateTimePattern);
        }

        /// <summary>
        /// Get date and time string with LT5.1 Locale Date and Time format in specific style (short,medium, long or custom) from standard .NET DateTime object
        /// </summary>
        /// <param name="dateTime">should be converted to string</param>
        /// <param name="fieldFormat">the style of the LT5.1 Date and Time format</param>
        /// <param name="formatPattern">the DateTime format pattern for custom Date and Time format</param>
        /// <returns>a string with LT5.1 Locale Date and Time format in specific style</returns>
        public override string GetDateTimeAsString(DateTime? dateTime, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if (!dateTime.HasValue)
            {
                dateTime = DateTime.Now;
            }
            if (fieldFormat == ObnevioFieldFormat.DateTimeMedium)
            {
                return Locale.Format(dateTime, LocaleFormat.LongDateTimePattern);
            }
            if (fieldFormat == ObnevioFieldFormat.DateCustom && !string.IsNullOrEmpty(formatPattern))
            {
                return Locale.FormatCustom(dateTime, formatPattern);
            }
            return Locale.Format(dateTime, LocaleFormat.DotNetShortDateTimePattern);
        }

        /// <summary>
        /// Get the time mask string of the server
        /// </summary>
        /// <returns>Gets the .NET Framework equivalent time mask</returns>
        public override string GetTimeMask()
        {
            return DateTimeUtility.MakeTimeMask(Formats.LongTimePattern);
        }

        /// <summary>
        /// Get time string with LT5.1 Locale time format in specific style from standard .NET DateTime object
        /// </summary>
        /// <param name="time">should be converted to string</param>
        /// <param name="fieldFormat">the style of the LT5.1 time</param>
        /// <param name="formatPattern">the DateTime format pattern for time</param>
        /// <returns>a string with LT5.1 Locale Time format in speicific style</returns>
        public override string GetTimeAsString(DateTime? time, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if (!time.HasValue)
            {
                time = DateTime.Now;
            }
            if (fieldFormat == ObnevioFieldFormat.TimeLong)
            {
                // Long time uses the current culture's ToLongTimeString, not the repository's
                // Locale.
                return time.Value.ToLongTimeString();
            }
            // The custom branch checks DateCustom, the same value the date and date-time methods
            // use.
            if (fieldFormat == ObnevioFieldFormat.DateCustom && !string.IsNullOrEmpty(formatPattern))
            {
                return Locale.FormatCustom(time, formatPattern);
            }
            return Locale.Format(time, LocaleFormat.DotNetShortTimePattern);
        }

        /// <summary>
        /// Gets the formatted string representation of a decimal value
        /// </summary>
        /// <returns>formatted string of decimal value</returns>
        public override string GetDecimalAsString(decimal decimalValue, ObnevioFieldFormat fieldFormat, string formatPattern, string currency)
        {
            // A custom pattern wins over currency; currency needs a non-empty code, and any other
            // format falls back to plain Decimal unless it is Percent or Scientific.
            if (fieldFormat == ObnevioFieldFormat.DecimalCustom && !string.IsNullOrEmpty(formatPattern))
            {
                return Locale.FormatCustom(decimalValue, formatPattern);
            }
            if (fieldFormat == ObnevioFieldFormat.DecimalCurrency && !string.IsNullOrEmpty(currency))
            {
                return Locale.FormatCurrency(decimalValue, currency);
            }
            LocaleFormat format = LocaleFormat.Decimal;
            if (fieldFormat == ObnevioFieldFormat.DecimalPercent)
            {
                format = LocaleFormat.Percent;
            }
            else if (fieldFormat == ObnevioFieldFormat.DecimalScientific)
            {
                format = LocaleFormat.Scientific;
            }
            return Locale.Format(decimalValue, format);
        }

        /// <summary>
        /// An utility class to parse datetime format info on Web Access server
        /// </summary>
        private class LfDateTimeFormatInfo
        {
            public string ShortDatePattern
            {
                get;
                set;
            }

            public string LongDatePattern
            {
                get;
                set;
            }

            public string ShortDateTimePattern
            {
                get;
                set;
            }

            public string LongDateTimePattern
            {
                get;
                set;
            }

            public string ShortTimePattern
            {
                get;
                set;
            }

            public string LongTimePattern
            {
                get;
                set;
            }

            public static LfDateTimeFormatInfo GetUserOverride(int lcid)
            {
                return GetUserOverride(new CultureInfo(lcid));
            }

            public static LfDateTimeFormatInfo GetUserOverride(CultureInfo ci)
            {
                if (ci == null)
                {
                    throw new ArgumentNullException(nameof(ci));
                }
                LfDateTimeFormatInfo lfDateTimeFormatInfo = new LfDateTimeFormatInfo();
                DateTimeFormatInfo dateTimeFormat = ci.DateTimeFormat;
                string shortDate = FromWinDatePattern(dateTimeFormat.ShortDatePattern);
                string longDate = FromWinDatePattern(dateTimeFormat.LongDatePattern);
                string longTime = FromWinTimePattern(dateTimeFormat.LongTimePattern);
                string shortTime = FromWinTimePattern(dateTimeFormat.ShortTimePattern);
                // A combined pattern is built only when both of its parts exist; the short
                // date-time pattern joins the short date with the long time, e.g. "M/d/yyyy" and
                // "h:mm:ss a" give "M/d/yyyy h:mm:ss a".
                if (!string.IsNullOrEmpty(shortDate))
                {
                    lfDateTimeFormatInfo.ShortDatePattern = shortDate;
                    if (!string.IsNullOrEmpty(longTime))
                    {
                        lfDateTimeFormatInfo.ShortDateTimePattern = shortDate + " " + longTime;
                    }
                }
                if (!string.IsNullOrEmpty(longDate))
                {
                    lfDateTimeFormatInfo.LongDatePattern = longDate;
                    if (!string.IsNullOrEmpty(longTime))
                    {
                        lfDateTimeFormatInfo.LongDateTimePattern = longDate + " " + longTime;
                    }
                }
                if (!string.IsNullOrEmpty(longTime))
                {
                    lfDateTimeFormatInfo.LongTimePattern = longTime;
                }
                if (!string.IsNullOrEmpty(shortTime))
                {
                    lfDateTimeFormatInfo.ShortTimePattern = shortTime;
                }
                return lfDateTimeFormatInfo;
            }

            public static string FromWinTimePattern(string pattern)
            {
                if (string.IsNullOrEmpty(pattern))
                {
                    return null;
                }
                StringBuilder stringBuilder = new StringBuilder(pattern);
                // "tt" must be replaced before "t", so that "tt" becomes one "a" rather than "aa".
                return stringBuilder.Replace("tt", "a").Replace("t", "a")
                    .ToString();
            }

            public static string FromWinDatePattern(string pattern)
            {
                if (string.IsNullOrEmpty(pattern))
                {
                    return null;
                }
                StringBuilder stringBuilder = new StringBuilder(pattern);
                // Longer runs are replaced first, so "dddd" becomes "EEEE" before a shorter rule
                // can split it; day-name runs become E and D becomes d.
                return stringBuilder.Replace("DDDD", "EEEE").Replace("Dddd", "EEEE").Replace("dddd", "EEEE")
                    .Replace("DDD", "EEE")
                    .Replace("Ddd", "EEE")
                    .Replace("ddd", "EEE")
                    .Replace("DD", "dd")
                    .Replace("Dd", "dd")
                    .Replace("D", "d")
                    .Replace("gg", "G")
                    .ToString();
            }
        }
    }
}
