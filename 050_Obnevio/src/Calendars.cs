using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;

namespace Obnevio
{
    /// <summary>
    /// Contains methods to manage the calendars
    /// </summary>
    public static class Calendars
    {
        /// <summary>
        /// The supported calendars.
        /// </summary>
        public enum SupportedCalendars
        {
            /// <summary>
            /// Gregorian calendar in US. The value is 0.
            /// </summary>
            Default = 0,

            /// <summary>
            /// Gregorian calendar in US. The value is 0.
            /// </summary>
            Gregorian = 0,

            /// <summary>
            /// Hijri Calendar. The value is 1.
            /// </summary>
            Hijri = 1,

            /// <summary>
            /// UmAlQura Calendar. The value is 2.
            /// </summary>
            UmAlQura = 2,

            /// <summary>
            /// Julian Calendar. The value is 3.
            /// </summary>
            Julian = 3,

            /// <summary>
            /// Hebrew Calendar. The value is 4.
            /// </summary>
            Hebrew = 4,

            /// <summary>
            /// Japanese Calendar. The value is 5.
            /// </summary>
            Japanese = 5,

            /// <summary>
            /// Korean Calendar. The value is 6.
            /// </summary>
            Korean = 6,

            /// <summary>
            /// Persian Calendar. The value is 7.
            /// </summary>
            Persian = 7,

            /// <summary>
            /// Taiwan Calendar. The value is 8.
            /// </summary>
            Taiwan = 8,

            /// <summary>
            /// ThaiBuddhist Calendar. The value is 9.
            /// </summary>
            ThaiBuddist = 9,

            /// <summary>
            /// Japanese luni-solar Calendar. The value is 10.
            /// </summary>
            JapaneseLuniSolar = 10,

            /// <summary>
            /// Korean luni-solar Calendar. The value is 11.
            /// </summary>
            KoreanLuniSolar = 11,

            /// <summary>
            /// Taiwan luni-solar Calendar. The value is 12.
            /// </summary>
            TaiwanLuniSolar = 12,

            /// <summary>
            /// Chinese luni-solar Calendar. The value is 13.
            /// </summary>
            ChineseLuniSolar = 13,

            /// <summary>
            /// Custom Calendar. The value is 1000.
            /// </summary>
            Custom = 1000
        }
        /// <summary>
        /// Default and Gregorian share the value 0, so ToString() gives one name for both. That
        /// single string is the key used in every dictionary, and both enum names resolve to the
        /// same entry.
        /// </summary>
        private static string currentCalendarType = SupportedCalendars.Default.ToString();
        private static Calendar defaultCalendar = new GregorianCalendar();
        private static Calendar currentCalendar;
        /// <summary>
        /// This initializer reads defaultCalendar, so it must stay below that field. Static field
        /// initializers run in textual order, and moving it above would pass a null calendar.
        /// </summary>
        private static CultureInfo lfCulture = new CalendarCultureInfo("en-US",defaultCalendar);
        private static Dictionary<string, Calendar> calendarCache = new Dictionary<string, Calendar>();
        private static Dictionary<string, string> calendarNames = new Dictionary<string, string>();
        private static Dictionary<string, bool> calendarAvailable = new Dictionary<string, bool>();
        static Calendars()
        {
            currentCalendar = defaultCalendar;
            BuildCache();
        }

        /// <summary>
        /// The collection of all registered calendars.
        /// </summary>
        public static IEnumerable<string> AllCalendars
        {
            get
            {
                // Keys also include custom calendars added through SetCalendar, not just enum
                // names.
                BuildCache();
                return calendarCache.Keys;
            }
        }
        /// <summary>
        /// The culture used in the current project.
        /// </summary>
        public static CultureInfo Culture
        {
            get
            {
                return lfCulture;
            }
        }


        /// <summary>
        /// Indicates the current calendar type used.
        /// The value could be references against Obnevio.Calendars.SupportedCalendars.
        /// </summary>
        public static string CurrentCalendarType
        {
            get
            {
                return currentCalendarType;
            }
            set
            {
                SetCurrentCalendarType(value);
            }
        }

        /// <summary>
        /// Gets the current calendar type.
        /// </summary>
        /// <returns>One of supported calendars.</returns>
        public static SupportedCalendars GetCurrentCalendarType()
        {
            SupportedCalendars type = SupportedCalendars.Default;
            string value = currentCalendarType;
            try
            {
                // Enum.Parse also accepts numeric text, so "5" maps to Japanese. Any name not in
                // the enum, such as a custom calendar key, throws and is reported as Custom.
                type = (SupportedCalendars)Enum.Parse(typeof(SupportedCalendars), value);
            }
            catch (ArgumentException)
            {
                type = SupportedCalendars.Custom;
            }
            return type;

        }

        /// <summary>
        /// Sets the current calendar type.
        /// </summary>
        public static void SetCurrentCalendarType(SupportedCalendars type)
        {
            // This goes through the property setter so the private string overload runs and
            // CalendarChanged is raised.
            Obnevio.Calendars.CurrentCalendarType = type.ToString();
        }
        /// <summary>
        /// Gets the currently used calendar. The type of the calendar is indicated by the CurrentCalendarType.
        /// </summary>
        public static Calendar CurrentCalendar
        {
            get
            {
                return currentCalendar;
            }
        }
        /// <summary>
        /// Sets the current calendar type by its ID.
        /// </summary>
        /// <param name="value"></param>
        private static void SetCurrentCalendarType(string value)
        {
            // Setting the same string again does nothing and raises no event.
            if (value != currentCalendarType)
            {
                string oldType = currentCalendarType;
                // An unknown key falls back to the default calendar, but the key itself is still
                // stored as the current type. The calendar is assigned before the type so handlers
                // see both values updated.
                currentCalendar = GetCalendar(value);
                currentCalendarType = value;
                OnCalendarChanged(oldType,currentCalendarType);
            }
        }
        /// <summary>
        /// The recursion ends because BuildCache registers every enum name. Keys are never removed,
        /// so the second lookup finds the key.
        /// </summary>
        private static Calendar GetCurrentCalendar(SupportedCalendars value)
        {
            string key = value.ToString();
            if (calendarCache.ContainsKey(key))
            {
                return calendarCache[key];
            }
            else
            {
                BuildCache();
                return GetCurrentCalendar(value);
            }
        }

        /// <summary>
        /// Gets a calendar instance with the specified type.
        /// </summary>
        /// <param name="key">The supported calendar desired.</param>
        /// <returns>Instance of the desired calendar on success; returns the default calendar if the calendar is not found.</returns>
        public static Calendar GetCalendar(SupportedCalendars key)
        {
            return GetCalendar(key.ToString());
        }

        /// <summary>
        /// Gets a calendar instance with the specified type.
        /// </summary>
        /// <param name="key">The string identifier of the calendar desired.</param>
        /// <returns>Instance of the desired calendar on success; returns the default calendar if the calendar is not found.</returns>
        public static Calendar GetCalendar(string key)
        {
            // Availability is not checked here; an unavailable calendar is still returned.
            if (calendarCache.ContainsKey(key))
            {
                return calendarCache[key];
            }
            else
            {
                return defaultCalendar;
            }
        }

        /// <summary>
        /// Sets the instance of calendar for specific type.
        /// </summary>
        /// <param name="key">The identifier of the calendar to set.</param>
        /// <param name="calendar">Instance to set.</param>
        public static void SetCalendar(string key, Calendar calendar)
        {
            // This adds or replaces the instance only. The name and availability entries are left
            // as they are, so a new custom key reports unavailable until SetCalendarAvailable is
            // called.
            calendarCache[key] = calendar;
        }

        /// <summary>
        /// Sets the instance of the calendar for specific type.
        /// </summary>
        /// <param name="key">The supported calendar to set.</param>
        /// <param name="calendar">Instance to set.</param>
        public static void SetCalendar(SupportedCalendars key, Calendar calendar)
        {
            SetCalendar(key.ToString(), calendar);
        }


        /// <summary>
        /// Builds the cache of calendars, displayed names, and availability.
        /// </summary>
        private static void BuildCache()
        {
            if (!initialCacheBuilt)
            {
                Type type = typeof(SupportedCalendars);
                foreach (SupportedCalendars value in Enum.GetValues(type))
                {
                    string fieldName = value.ToString();
                    // Custom and Default have no case of their own, so they receive the shared
                    // defaultCalendar instance.
                    calendarCache[fieldName] = CreateDefaultCalendar(value);
                    calendarAvailable[fieldName] = true;
                    calendarNames[fieldName] = fieldName;

                    FieldInfo fieldInfo = type.GetField(fieldName);
                    // Attributes are read from the field whose name ToString returned, so for
                    // value 0 only that field's DisplayName and Browsable are used.
                    object[] attributes = fieldInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    if (attributes.Length > 0)
                    {
                        calendarNames[fieldName] = (attributes[0] as DisplayNameAttribute).DisplayName;
                    }

                    attributes = fieldInfo.GetCustomAttributes(typeof(BrowsableAttribute), true);
                    if (attributes.Length > 0)
                    {
                        calendarAvailable[fieldName] = (attributes[0] as BrowsableAttribute).Browsable;
                    }
                }
                // Once this flag is set, later calls rebuild nothing, and names or availability
                // set afterwards are kept.
                initialCacheBuilt = true;
            }
        }

        /// <summary>
        /// States whether a calendar identified by key is available.
        /// </summary>
        /// <param name="key">The supported calendar to check.</param>
        /// <returns>True if the calendar is available; otherwise false.</returns>
        public static bool IsCalendarAvailable(SupportedCalendars key)
        {
            return IsCalendarAvaliable(key.ToString());
        }
        /// <summary>
        /// States whether a calendar identified by key is available.
        /// </summary>
        /// <param name="key">The string identifier of the calendar to check.</param>
        /// <returns>True if the calendar is available; otherwise false.</returns>
        public static bool IsCalendarAvaliable(string key)
        {
            return calendarAvailable.ContainsKey(key) && calendarAvailable[key];
        }

        /// <summary>
        /// Specify whether a calendar identified by key is available.
        /// </summary>
        /// <param name="key">The supported calendar to set.</param>
        /// <param name="available">True if the calendar is available; otherwise false.</param>
        public static void SetCalendarAvailable(SupportedCalendars key, bool available)
        {
            SetCalendarAvailable(key.ToString(), available);
        }
        /// <summary>
        /// Specify whether a calendar identified by key is available.
        /// </summary>
        /// <param name="key">The string identifier of the calendar to set.</param>
        /// <param name="available">True if the calendar is available; otherwise false.</param>
        public static void SetCalendarAvailable(string key, bool available)
        {
            // A key can only become available once it is registered in calendarCache, so
            // SetCalendar must come first.
            calendarAvailable[key] = available && calendarCache.ContainsKey(key);
        }

        /// <summary>
        /// Gets the displayed name of the calendar.
        /// </summary>
        /// <param name="key">The supported calendar.</param>
        /// <returns>The displayed name.</returns>
        public static string GetCalendarName(SupportedCalendars key)
        {
            return GetCalendarName(key.ToString());
        }

        /// <summary>
        /// Gets the displayed name of the calendar.
        /// </summary>
        /// <param name="key">The string identifier of the calendar.</param>
        /// <returns>The displayed name.</returns>
        public static string GetCalendarName(string key)
        {
            if (calendarNames.ContainsKey(key))
            {
                return calendarNames[key];
            }
            else
            {
                // An unnamed key is displayed as the key itself.
                return key;
            }
        }

        /// <summary>
        /// Sets the displayed name of the calendar.
        /// </summary>
        /// <param name="key">The string identifier of the calendar.</param>
        /// <param name="name">The displayed name.</param>
        public static void SetCalendarName(string key, string name)
        {
            calendarNames[key] = name;
        }

        /// <summary>
        /// Sets the displayed name of the calendar.
        /// </summary>
        /// <param name="key">The supported calendar.</param>
        /// <param name="name">The displayed name.</param>
        public static void SetCalendarName(SupportedCalendars key, string name)
        {
            SetCalendarName(key.ToString(), name);
        }


        private static Calendar CreateDefaultCalendar(SupportedCalendars value)
        {
            switch (value)
            {
                case SupportedCalendars.Hijri:
                    return new HijriCalendar();
                case SupportedCalendars.UmAlQura:
                    return new UmAlQuraCalendar();
                case SupportedCalendars.Julian:
                    return new JulianCalendar();
                case SupportedCalendars.Hebrew:
                    return new HebrewCalendar();
                case SupportedCalendars.Japanese:
                    return new JapaneseCalendar();
                case SupportedCalendars.Korean:
                    return new KoreanCalendar();
                case SupportedCalendars.Persian:
                    return new PersianCalendar();
                case SupportedCalendars.Taiwan:
                    return new TaiwanCalendar();
                case SupportedCalendars.ThaiBuddist:
                    return new ThaiBuddhistCalendar();
                case SupportedCalendars.JapaneseLuniSolar:
                    return new JapaneseLunisolarCalendar();
                case SupportedCalendars.KoreanLuniSolar:
                    return new KoreanLunisolarCalendar();
                case SupportedCalendars.TaiwanLuniSolar:
                    return new TaiwanLunisolarCalendar();
                case SupportedCalendars.ChineseLuniSolar:
                    return new ChineseLunisolarCalendar();
                default:
                    return defaultCalendar;

            }
        }
        /// <summary>
        /// Although declared here, this initializer still runs before the static constructor body,
        /// so BuildCache sees false on its first call.
        /// </summary>
        private static bool initialCacheBuilt = false;
        /// <summary>
        /// Raised when the current calendar is changed.
        /// </summary>
        public static event EventHandler<ChangedEventArgs<string>> CalendarChanged;

        private static void OnCalendarChanged(string oldType, string newType )
        {
            if (CalendarChanged != null)
            {
                // The sender is the new current calendar, not a Calendars instance, because the
                // class is static.
                CalendarChanged(CurrentCalendar, new ChangedEventArgs<string>(oldType, newType));
            }
        }

        /// <summary>
        /// Convert the date time string from a calendar identified with $convertFromType to another one with the $convertToType.
        /// </summary>
        /// <param name="date">The date time value to convert.</param>
        /// <param name="convertFromType">The current calendar type of the date time.  References against Obnevio.Calendars.SupportedCalendars could be applied.</param>
        /// <param name="convertToType">The calendar type of the converted date time. References against Obnevio.Calendars.SupportedCalendars could be applied.</param>
        /// <returns>The formatted date time value.</returns>
        public static string ConvertDateString(string date, string convertFromType, Calendars.SupportedCalendars convertToType)
        {
            return ConvertDateString(date, convertFromType, convertToType.ToString());
        }

        /// <summary>
        /// Convert the date time string from a calendar identified with $convertFromType to another one with the $convertToType.
        /// </summary>
        /// <param name="date">The date time value to convert.</param>
        /// <param name="convertFromType">The current calendar type of the date time. References against Obnevio.Calendars.SupportedCalendars could be applied.</param>
        /// <param name="convertToType">The calendar type of the converted date time.</param>
        /// <returns>The formatted date time value.</returns>
        public static string ConvertDateString(string date, Calendars.SupportedCalendars convertFromType, string convertToType)
        {
            return ConvertDateString(date, convertFromType.ToString(), convertToType);
        }

        /// <summary>
        /// Convert the date time string from a calendar identified with $convertFromType to another one with the $convertToType.
        /// </summary>
        /// <param name="date">The date time value to convert.</param>
        /// <param name="convertFromType">The current calendar type of the date time. Reference against Obnevio.Calendars.SupportedCalendars could be applied.</param>
        /// <param name="convertToType">The calendar type of the converted date time.Reference against Obnevio.Calendars.SupportedCalendars could be applied.</param>
        /// <returns>The formatted date time value.</returns>
        public static string ConvertDateString(string date, Calendars.SupportedCalendars convertFromType, Calendars.SupportedCalendars convertToType)
        {
            return ConvertDateString(date, convertFromType.ToString(), convertToType.ToString());
        }

        /// <summary>
        /// Convert the date time string from a calendar identified with $convertFromType to another one with the $convertToType.
        /// </summary>
        /// <param name="date">The date time value to convert.</param>
        /// <param name="convertFromType">The current calendar type of the date time.</param>
        /// <param name="convertToType">The calendar type of the converted date time.</param>
        /// <returns>The formatted date time value.</returns>
        public static string ConvertDateString(string date, string convertFromType, string convertToType)
        {
            // When both types are equal, no calendar math is done; the value is only re-parsed and
            // formatted in the project culture. Unparseable input is returned as given.
            if (convertFromType == convertToType)
            {
                DateTime Result;
                if (DateTime.TryParse(date, lfCulture, DateTimeStyles.None, out Result))
                {
                    if (Result.Hour == 0 && Result.Minute == 0 && Result.Second == 0 && Result.Millisecond == 0)
                    {
                        return Result.ToString(Obnevio.Calendars.Culture.DateTimeFormat.ShortDatePattern, Obnevio.Calendars.Culture);
                    }
                    else
                    {
                        return Result.ToString(Obnevio.Calendars.Culture);
                    }
                }
                else
                {
                    return date;
                }
            }
            Calendar convertFrom = GetCalendar(convertFromType);
            Calendar convertTo = GetCalendar(convertToType);
            return ConvertDateString(date, convertFrom, convertTo);
        }
        /// <summary>
        /// Gets the now string of the current calendar.
        /// </summary>
        /// <returns>The DateTime for now in current calendar.</returns>
        public static DateTime CurrentCalendarNow
        {
            get
            {
                DateTime now;
                // Now is written in the default calendar, converted, and parsed back with the
                // project format. If that round trip fails, the plain Gregorian now is returned
                // instead.
                if (DateTime.TryParse(ConvertDateString(DateTime.Now.ToString(lfCulture), defaultCalendar, CurrentCalendar),Obnevio.Calendars.Culture.DateTimeFormat, DateTimeStyles.None, out now))
                {
                    return now;
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Gets the now string of the calendar identified by the key.
        /// </summary>
        /// <param name="key">The ID for the calendar to get.</param>
        /// <returns>The DateTime for now on target calendar.</returns>
        public static DateTime GetNow(string key)
        {
            Calendar calendar = GetCalendar(key);
            // GetCalendar falls back to the default calendar, so this is null only if null was
            // stored through SetCalendar.
            if (calendar != null)
            {
                // Unlike CurrentCalendarNow, this uses Parse, so a converted string that cannot be
                // read back throws.
                return DateTime.Parse(ConvertDateString(DateTime.Now.ToString(lfCulture), defaultCalendar, calendar), lfCulture);
            }
            else
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Gets the DateTime of now on the calendar indicated by key
        /// </summary>
        /// <param name="calendar">The Obnevio.Calendars.SupportedCalendars for the calendar to get.</param>
        /// <returns>The DateTime for now on target calendar.</returns>
        public static DateTime GetNow(Calendars.SupportedCalendars calendar)
        {
            return GetNow(calendar.ToString());
        }


        /// <summary>
        /// Convert the DateTime value from a calendar to another one.
        /// </summary>
        /// <param name="value">The DateTime value to convert.</param>
        /// <param name="convertFromCalendar">The current calendar of this DateTime instance.</param>
        /// <param name="convertToCalendar">The calendar used to convert this DateTime instance.</param>
        /// <returns>The converted string representing the converted DateTime value.</returns>
        public static string ConvertDateString(string value, Calendar convertFromCalendar, Calendar convertToCalendar)
        {
            try
            {
                DateTime date;
                int fromMonth;
                int fromDay;
                if (TryParseCalendarDate(value, convertFromCalendar, out date, out fromMonth, out fromDay))
                {
                    // The input is parsed through lfCulture's Gregorian calendar. Its year, month
                    // and day numbers are then read as components of the source calendar, which
                    // gives the real instant.
                    date=convertFromCalendar.ToDateTime(date.Year, fromMonth, fromDay, date.Hour, date.Minute, date.Second, date.Millisecond);

                    // The instant is broken back into the target calendar's own year, month, day
                    // and time numbers.
                    int year = convertToCalendar.GetYear(date);

                    int month = convertToCalendar.GetMonth(date);

                    int day = convertToCalendar.GetDayOfMonth(date);

                    int hour = convertToCalendar.GetHour(date);

                    int minute = convertToCalendar.GetMinute(date);

                    int second = convertToCalendar.GetSecond(date);

                    double milisecond = convertToCalendar.GetMilliseconds(date);
                    // The target calendar's year and time are stored in a Gregorian DateTime only
                    // so they can be formatted. For example, Gregorian 2024-03-21 to Persian yields
                    // 1403, 1, 1, which is held as DateTime(1403, 1, 1). The month and day are
                    // written into the pattern as literal text, so numbers a Gregorian DateTime
                    // cannot hold, such as month 13, are still kept.
                    date=new DateTime(year, 1, 1, hour, minute, second, (int)milisecond);
                    string datePattern = Obnevio.Calendars.Culture.DateTimeFormat.ShortDatePattern.Replace("MM", "'" + month.ToString("00") + "'").Replace("dd", "'" + day.ToString("00") + "'");
                    // Midnight is treated as "date only", so a real 00:00:00.000 time is dropped
                    // from the output.
                    if (date.Hour == 0 && date.Minute == 0 && date.Second == 0 && date.Millisecond == 0)
                    {
                        return date.ToString(datePattern, Obnevio.Calendars.Culture);
                    }
                    else
                    {
                        return date.ToString(datePattern + " " + Obnevio.Calendars.Culture.DateTimeFormat.LongTimePattern, Obnevio.Calendars.Culture);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown and then rethrown, so callers still see the exception. An
                // unparseable input does not throw; it is returned unchanged.
                Project.BaseProject.ShowErrorMessage(ex, true);
                throw;
            }
            // Reached only when the input did not parse.
            return value;
        }
        /// <summary>
        /// Parses a date text in lfCulture's format and gives its month and day numbers as written.
        /// A date of the calendar whose month or day the Gregorian calendar lacks, such as day 30
        /// of month 2 or month 13, is parsed with 01 in their place, the way ConvertDateString
        /// writes them as literal text; numbers the calendar lacks too do not parse.
        /// </summary>
        private static bool TryParseCalendarDate(string value, Calendar calendar, out DateTime date, out int month, out int day)
        {
            month = 0;
            day = 0;
            if (DateTime.TryParse(value, lfCulture, DateTimeStyles.None, out date))
            {
                month = date.Month;
                day = date.Day;
                return true;
            }
            if (value == null)
            {
                return false;
            }
            string separator = lfCulture.DateTimeFormat.DateSeparator;
            string[] fields = lfCulture.DateTimeFormat.ShortDatePattern.Split(new string[] { separator, "/" }, StringSplitOptions.None);
            string[] parts = value.Trim().Split(new string[] { separator }, fields.Length, StringSplitOptions.None);
            for (int i = 0; i < fields.Length && i < parts.Length; i++)
            {
                // The last field may be followed by the time.
                string number = parts[i].Split(' ')[0];
                int n;
                if ((fields[i].StartsWith("M") || fields[i].StartsWith("d")) && int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out n))
                {
                    if (fields[i].StartsWith("M"))
                    {
                        month = n;
                    }
                    else
                    {
                        day = n;
                    }
                    parts[i] = "01" + parts[i].Substring(number.Length);
                }
            }
            return month > 0 && day > 0 && DateTime.TryParse(string.Join(separator, parts), lfCulture, DateTimeStyles.None, out date)
                && month <= calendar.GetMonthsInYear(date.Year) && day <= calendar.GetDaysInMonth(date.Year, month);
        }
        /// <summary>
        /// Formats the time part based on the culture indicated
        /// </summary>
        /// <param name="value">The date time value to format</param>
        /// <returns>The formatted date time value indicating time only</returns>
        public static object FormatTimeString(string value)
        {

            try
            {
                DateTime date;
                // This parse uses the thread's current culture, not lfCulture.
                if (DateTime.TryParse(value, out date))
                {
                    return date.ToString(Obnevio.Calendars.Culture.DateTimeFormat.ShortTimePattern, Obnevio.Calendars.Culture);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed, and the original value is returned.
                Project.BaseProject.ShowErrorMessage(ex, true);

            }
            return value;

        }
        /// <summary>
        /// Convert the DateTime value from a culture to another one.
        /// </summary>
        /// <param name="value">The DateTime value to convert.</param>
        /// <param name="convertFromCulture">The current culture of this DateTime instance.</param>
        /// <param name="convertToCulture">The culture used to convert this DateTime instance.</param>
        /// <returns>The converted string representing the converted DateTime value.</returns>
        public static string ConvertDateString(string value, CultureInfo convertFromCulture, CultureInfo convertToCulture)
        {
            try
            {
                DateTime date;
                // Midnight values are written with the target culture's short date pattern only.
                if (DateTime.TryParse(value, convertFromCulture,DateTimeStyles.None, out date))
                {
                    if (date.Hour == 0 && date.Minute == 0 && date.Second == 0 && date.Millisecond == 0)
                    {
                        return date.ToString(convertToCulture.DateTimeFormat.ShortDatePattern, convertToCulture);
                    }
                    else
                    {
                        return date.ToString(convertToCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                Project.BaseProject.ShowErrorMessage(ex, true);
            }
            return value;
        }
        /// <summary>
        /// A CultureInfo with features of specific calendar applied.
        /// </summary>
        private class CalendarCultureInfo : CultureInfo
        {
            private Calendar calendar;
            /// <summary>
            /// Construct the CalendarCultureInfo.
            /// </summary>
            /// <param name="name">The culture identifier.</param>
            /// <param name="calendar">The Calendar instance used in the CalendarCultureInfo.</param>
            public CalendarCultureInfo(string name, Calendar calendar)
                : base(name, true)
            {

                this.calendar = calendar;
                // This must be a calendar the en-US culture accepts. The DateTimeFormat setter
                // throws for a calendar that is not among the culture's optional calendars.
                DateTimeFormat.Calendar = calendar;
                // The widened patterns give fixed-width fields. For example, "M/d/yyyy" becomes
                // "MM/dd/yyyy", so dates like "03/05/2024" parse back consistently.
                DateTimeFormat.ShortDatePattern = FixPattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                DateTimeFormat.ShortTimePattern = FixTimePattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                DateTimeFormat.AMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
                DateTimeFormat.PMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
                DateTimeFormat.TimeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
                DateTimeFormat.DateSeparator = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
                // Any setter that throws leaves the remaining properties at their en-US values,
                // and construction still succeeds.
                try
                {
                    DateTimeFormat.AbbreviatedDayNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
                    DateTimeFormat.AbbreviatedMonthGenitiveNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthGenitiveNames;
                    DateTimeFormat.AbbreviatedMonthNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames;
                    DateTimeFormat.CalendarWeekRule = CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule;
                    DateTimeFormat.DayNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
                    DateTimeFormat.FirstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    DateTimeFormat.FullDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                    DateTimeFormat.LongDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
                    DateTimeFormat.LongTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                    DateTimeFormat.MonthDayPattern = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
                    DateTimeFormat.MonthGenitiveNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthGenitiveNames;
                    DateTimeFormat.MonthNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
                    DateTimeFormat.ShortestDayNames = CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames;
                    DateTimeFormat.YearMonthPattern = CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                }
                catch (Exception)
                {
                }
            }
            protected string FixTimePattern(string pattern)
            {
                // Replace changes every occurrence. For example, "H:m" becomes "HH:mm", while
                // "h:mm tt" is left as it is because it already contains "mm".
                if(pattern.Contains("h") && !pattern.Contains("hh")){
                    pattern=pattern.Replace("h", "hh");
                }
                if (pattern.Contains("H") && !pattern.Contains("HH"))
                {
                    pattern = pattern.Replace("H", "HH");
                }
                if (pattern.Contains("m") && !pattern.Contains("mm"))
                {
                    pattern = pattern.Replace("m", "mm");
                }
                if (pattern.Contains("s") && !pattern.Contains("ss"))
                {
                    pattern = pattern.Replace("s", "ss");
                }
                return pattern;
            }
            protected string FixPattern(string pattern)
            {
                // Each check skips patterns that already hold the wide form. For example, "dddd"
                // contains "dd" and "MMM" contains "MM", so neither is touched.
                if (pattern.Contains("YY") && !pattern.Contains("YYYY"))
                {
                    pattern = pattern.Replace("YY", "YYYY");
                }
                if (pattern.Contains("yy") && !pattern.Contains("yyyy"))
                {
                    pattern = pattern.Replace("yy", "yyyy");
                }
                if (pattern.Contains("M") && !pattern.Contains("MM"))
                {
                    pattern = pattern.Replace("M", "MM");
                }
                if (pattern.Contains("d") && !pattern.Contains("dd"))
                {
                    pattern = pattern.Replace("d", "dd");
                }
                return pattern;
            }

            /// <summary>
            /// Returns the calendar given at construction rather than the base culture's default.
            /// </summary>
            public override Calendar Calendar
            {
                get
                {
                    return calendar;
                }
            }
        }
    }
}
