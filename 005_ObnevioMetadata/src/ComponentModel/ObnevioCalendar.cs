/*
 * Declares the abstract date, time and number formatting contract that the metadata UI calls
 * through the shared static CurrentLfCalendar. It also builds a private culture that mirrors the
 * current culture, with a fixed calendar and zero-padded short patterns. A concrete subclass
 * supplies the conversions. Its base constructor creates a CalendarCultureInfo from whatever
 * CultureInfo.CurrentCulture is at that moment, so a culture change after construction is not
 * picked up. Callers must assign CurrentLfCalendar before any Get*AsString call, since nothing
 * here gives it a value.
 */
using System;
using System.Globalization;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// A wrapper of a CultureInfo instance and a Calendar
    /// instance.  It is used to facilitate the conversion of 
    /// datetime values between a client machine and a server machine 
    /// without the need of reference to either Obnevio.Client.dll or 
    /// Obnevio.EnterpriseClient.dll. The conversion works even if the 
    /// client machine is located in a different time zone. The driving
    /// forces behind the design of this calendar are the Metadata UI 
    /// takes a passed-in LFCalendar instance to indicate which calendar
    /// to be used during the conversion, and repository class objects 
    /// return their creation time as Universal Time. 
    /// </summary>
    public abstract class ObnevioCalendar
    {
        /// <summary>
        /// Process-wide and settable by any caller; it starts null, and ObnevioCertificateDetails
        /// and ObnevioSignatureInfo dereference it without a check.
        /// </summary>
        public static ObnevioCalendar CurrentLfCalendar { get; set; }

        public abstract bool IsSameCalendar();
        public abstract string ConvertDateTimeString(string dateTime);
        public abstract string ConvertDateString(string date);
        public abstract string ConvertTimeString(string time);

        public abstract DateTime GetLocalTime(DateTime dateTime);

        public abstract string GetDateMask();
        /// <summary>
        /// The DateTime? parameters let callers pass a plain DateTime, which converts implicitly.
        /// </summary>
        public abstract string GetDateAsString(DateTime? date);
        public abstract string GetDateAsString(DateTime? date,
                                                ObnevioFieldFormat fieldFormat,
                                                string formatPattern);

        public abstract string GetDateTimeMask();
        public abstract string GetDateTimeAsString(DateTime? dateTime);
        public abstract string GetDateTimeAsString(DateTime? dateTime,
                                                    ObnevioFieldFormat fieldFormat,
                                                    string formatPattern);


        public abstract string GetTimeMask();
        public abstract string GetTimeAsString(DateTime? dateTime,
                                                ObnevioFieldFormat fieldFormat,
                                                string formatPattern);

        public abstract string GetDecimalAsString(decimal decimalValue,
                                                    ObnevioFieldFormat fieldFormat,
                                                    string formatPattern,
                                                    string currency);


        //The locale of the passed-in LFCalendar. 
        private CultureInfo lfCulture;
        
        public ObnevioCalendar()
        {
            lfCulture = new CalendarCultureInfo();
        }

        /// <summary>
        /// A wrapper of calendar
        /// </summary>
        protected class CalendarCultureInfo : CultureInfo
        {
            /// <summary>
            /// Captured once from the current culture and returned by the Calendar override, so the
            /// calendar this culture reports stays the one in effect at construction.
            /// </summary>
            Calendar calendar;
            public CalendarCultureInfo()
            : base(CultureInfo.CurrentCulture.Name, true)
            {
                // The same calendar is assigned to DateTimeFormat below so that formatting and the
                // Calendar property agree.
                calendar = CultureInfo.CurrentCulture.Calendar;

                this.DateTimeFormat.Calendar = calendar;
                // Short patterns are widened so each date and time part prints with a fixed width;
                // see FixPattern and FixTimePattern for the rules.
                this.DateTimeFormat.ShortDatePattern = FixPattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                this.DateTimeFormat.ShortTimePattern = FixTimePattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);

                // These four are assigned outside the try block, so a failure here propagates to
                // the caller of the constructor.
                this.DateTimeFormat.AMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
                this.DateTimeFormat.PMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
                this.DateTimeFormat.TimeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
                this.DateTimeFormat.DateSeparator = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
                // Inside the try, an exception stops copying at the failing assignment. The
                // properties after it keep the values the base constructor produced, and the error
                // is only traced.
                try
                {

                    this.DateTimeFormat.AbbreviatedDayNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
                    this.DateTimeFormat.AbbreviatedMonthGenitiveNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthGenitiveNames;
                    this.DateTimeFormat.AbbreviatedMonthNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames;
                    
                    this.DateTimeFormat.CalendarWeekRule = CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule;
                    
                    this.DateTimeFormat.DayNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
                    this.DateTimeFormat.FirstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    this.DateTimeFormat.FullDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                   
                    this.DateTimeFormat.LongDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
                    this.DateTimeFormat.LongTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                    this.DateTimeFormat.MonthDayPattern = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
                    this.DateTimeFormat.MonthGenitiveNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthGenitiveNames;
                    this.DateTimeFormat.MonthNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
                    this.DateTimeFormat.ShortestDayNames = CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames;
                    this.DateTimeFormat.YearMonthPattern = CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                }
                catch (Exception ex)
                {
                    BaseProject.TraceDebugError(ex);
                }

            }

            /// <summary>
            /// Overrides the base calendar so anything reading this culture's Calendar gets the
            /// captured one.
            /// </summary>
            public override Calendar Calendar
            {
                get
                {
                    return calendar;
                }
            }

            /// <summary>
            /// Each rule looks at the whole pattern: a single letter is doubled everywhere only
            /// when no doubled form exists anywhere in it. For example, "h:mm tt" has an "h" but no
            /// "hh", so it becomes "hh:mm tt"; "m" is left alone because "mm" is already there. A
            /// pattern mixing "H" and "HH" keeps its lone "H" unchanged.
            /// </summary>
            protected string FixTimePattern(string pattern)
            {
                if (pattern.Contains("h") && !pattern.Contains("hh"))
                {
                    pattern = pattern.Replace("h", "hh");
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

            /// <summary>
            /// Two-digit years become four-digit, and month and day become two digits, using the
            /// same whole-pattern test as FixTimePattern. For example, "d.M.yy" turns into
            /// "d.M.yyyy", then "d.MM.yyyy", then "dd.MM.yyyy". The four rules touch different
            /// letters, so their order does not change the result.
            /// </summary>
            protected string FixPattern(string pattern)
            {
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

        }
    }
}
