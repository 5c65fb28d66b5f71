/*
 * Formats dates, times and decimals for the plugin through a repository session locale, using date
 * and time patterns taken from the current thread's culture. The constructor reads the session
 * locale and builds a pattern set once, so later culture changes are not picked up. The pattern
 * set converts Windows pattern tokens into the repository's tokens by plain text replacement. Each
 * formatting method picks a pattern from the requested field format, falls back to the short
 * pattern, and uses the current time when no value is given. The conversion methods return their
 * input unchanged.
 */
using Obnevio.RepositoryAccess;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;

using System;
using System.Text;
using System.Threading;


namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    /// <summary>
    /// This class is a thin wrapper for System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.
    /// </summary>
    [System.CLSCompliant(false)]
    public class LFSOCalendar : ObnevioCalendar
    {

        /// <summary>
        /// Captured once from the session in the constructor; every formatting call and
        /// GetLocalTime go through it.
        /// </summary>
        private ISessionLocale Locale { get; set; }
        private LfDateTimeFormatInfo Formats { get; set; }

        /// <summary>
        /// Both properties are set here, so a calendar cannot be built without a session.
        /// </summary>
        public LFSOCalendar(ISession lfdb)
        {
            if (lfdb == null)
                throw new ArgumentNullException("");

            this.Locale = lfdb.GetSessionLocale();
            this.Formats = LfDateTimeFormatInfo.GetUserOverride();
        }

        /// <summary>
        /// This class serves as a thin wrapper around Obnevio Calendar. It's only member was 
        /// supposed to be an instance of ISessionLocale, however, accessing the property of 
        /// ISessionLocale triggers an exception saying "Session object has been disposed".
        /// This member class remembers the value of the ISessionLocale (the .NET FormatInfo equivalent)
        /// and caches it in its member.
        /// </summary>
        private class LfDateTimeFormatInfo
        {
            public string ShortDatePattern { get; set; }
            public string LongDatePattern { get; set; }
            public string ShortDateTimePattern { get; set; }
            public string LongDateTimePattern { get; set; }
            public string ShortTimePattern { get; set; }
            public string LongTimePattern { get; set; }

            /// <summary>
            /// This method builds the lf date pattern based on the user's OS settings.  
            /// </summary>
            /// <returns></returns>
            public static LfDateTimeFormatInfo GetUserOverride()
            {
                // The current thread's culture at call time supplies the Windows patterns.
                System.Globalization.CultureInfo winDateFormat = System.Threading.Thread.CurrentThread.CurrentCulture;

                LfDateTimeFormatInfo lfDateTimeFormatInfo = new LfDateTimeFormatInfo();

                System.Globalization.DateTimeFormatInfo winDateTimeFormatInfo = winDateFormat.DateTimeFormat;
                string shortDatePattern = FromWinDatePattern(winDateTimeFormatInfo.ShortDatePattern);
                string longDatePattern = FromWinDatePattern(winDateTimeFormatInfo.LongDatePattern);
                string longTimePattern = FromWinTimePattern(winDateTimeFormatInfo.LongTimePattern);
                string shortTimePattern = FromWinTimePattern(winDateTimeFormatInfo.ShortTimePattern);

                // Each property is set only when its converted pattern is non-empty; otherwise it
                // stays null.
                if (!string.IsNullOrEmpty(shortDatePattern))
                {
                    lfDateTimeFormatInfo.ShortDatePattern = shortDatePattern;
                    if (!string.IsNullOrEmpty(longTimePattern))
                    {
                        // The short date-time pattern joins the short date with the long time
                        // pattern, and it is set only when both are present. Example: "M/d/yyyy"
                        // and "h:mm:ss tt" give "M/d/yyyy h:mm:ss a".
                        lfDateTimeFormatInfo.ShortDateTimePattern = shortDatePattern + " " + longTimePattern;
                    }
                }

                if (!string.IsNullOrEmpty(longDatePattern))
                {
                    lfDateTimeFormatInfo.LongDatePattern = longDatePattern;
                    if (!string.IsNullOrEmpty(longTimePattern))
                    {
                        lfDateTimeFormatInfo.LongDateTimePattern = longDatePattern + " " + longTimePattern;
                    }
                }

                if (!string.IsNullOrEmpty(longTimePattern))
                {
                    lfDateTimeFormatInfo.LongTimePattern = longTimePattern;
                }

                if (!string.IsNullOrEmpty(shortTimePattern))
                {
                    lfDateTimeFormatInfo.ShortTimePattern = shortTimePattern;
                }

                return lfDateTimeFormatInfo;
            }

            /// <summary>
            /// Returns null for a null or empty pattern. "tt" is replaced before "t" so a
            /// two-letter marker becomes one "a" instead of "aa": "h:mm tt" becomes "h:mm a".
            /// </summary>
            public static string FromWinTimePattern(string pattern)
            {
                if (string.IsNullOrEmpty(pattern))
                    return null;

                StringBuilder sb = new StringBuilder(pattern);
                return sb.Replace("tt", "a") // in lf a stands for "am/pm", AM/PM is represented by "tt" in win7
                    .Replace("t", "a") // tt vs t
                    .ToString();
            }
            /// <summary>
            /// Returns null for a null or empty pattern. Longer tokens are replaced before shorter
            /// ones so that "D" does not split them: "dddd, MMMM dd, yyyy" becomes "EEEE, MMMM dd,
            /// yyyy", and "ddd" becomes "EEE".
            /// </summary>
            public static string FromWinDatePattern(string pattern)
            {
                if (string.IsNullOrEmpty(pattern))
                    return null;

                StringBuilder sb = new StringBuilder(pattern);
                return sb.Replace("DDDD", "EEEE") // replace DDDD/Ddd/dddd with EEEE
                    .Replace("Dddd", "EEEE")
                    .Replace("dddd", "EEEE")
                    .Replace("DDD", "EEE") // replace DDD/Ddd/ddd with EEE
                    .Replace("Ddd", "EEE")
                    .Replace("ddd", "EEE")
                    .Replace("DD", "dd") // replace DD/Dd with dd
                    .Replace("Dd", "dd")
                    .Replace("D", "d") // replace D with d
                    .Replace("gg", "G") // in lf G stands for "AD/BC", "AD/BC" is represented by "gg" in win7
                    .ToString();
            }
        }



        /// <summary>
        /// The session calendar is treated as the same as the local one, which is why the Convert
        /// methods below return their input.
        /// </summary>
        public override bool IsSameCalendar()
        {
            return true;
        }

        public override string ConvertDateString(string date)
        {
            return date; // there is no conversion required
        }

        public override string ConvertDateTimeString(string dateTime)
        {
            return dateTime; // there is no conversion required
        }

        public override string ConvertTimeString(string time)
        {
            return time; // there is no conversion required
        }

        public override DateTime GetLocalTime(DateTime dateTime)
        {
            return Locale.ToLocalTime(dateTime);
        }

        /// <summary>
        /// The mask comes from the converted short date pattern and so follows the thread culture
        /// captured at construction.
        /// </summary>
        public override string GetDateMask()
        {
            return DateTimeUtility.MakeDateMask(Formats.ShortDatePattern);
        }

        /// <summary>
        /// A null date is replaced by the current local time before formatting.
        /// </summary>
        public override string GetDateAsString(Nullable<DateTime> date)
        {
            if (date == null)
                date = DateTime.Now;
            return Locale.FormatCustom(date, Formats.ShortDatePattern);
        }

        public override string GetDateAsString(Nullable<DateTime> date, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if(date == null)
                date = DateTime.Now;

            // DateLong uses the long pattern. Custom uses the caller's pattern only when it is
            // non-empty, so Custom with an empty pattern falls through to the short pattern, as
            // does every other format.
            if (fieldFormat == ObnevioFieldFormat.DateLong)
                return Locale.FormatCustom(date, Formats.LongDatePattern);
            else if (fieldFormat == ObnevioFieldFormat.Custom && !string.IsNullOrEmpty(formatPattern))
                return Locale.FormatCustom(date, formatPattern);

            return Locale.FormatCustom(date, Formats.ShortDatePattern);
        }

        /// <summary>
        /// Built from the combined short date and long time pattern, which is null when either part
        /// was missing.
        /// </summary>
        public override string GetDateTimeMask()
        {
            return DateTimeUtility.MakeDateTimeMask(Formats.ShortDateTimePattern);
        }


        public override string GetDateTimeAsString(Nullable<DateTime> dateTime)
        {
            if (dateTime == null)
                dateTime = DateTime.Now;
            return Locale.FormatCustom(dateTime, Formats.ShortDateTimePattern);
        }

        public override string GetDateTimeAsString(Nullable<DateTime> dateTime, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if (dateTime == null)
                dateTime = DateTime.Now;

            // Same selection as the date overload, but keyed on DateTimeLong.
            if (fieldFormat == ObnevioFieldFormat.DateTimeLong)
                return Locale.FormatCustom(dateTime, Formats.LongDateTimePattern);
            else if (fieldFormat == ObnevioFieldFormat.Custom && !string.IsNullOrEmpty(formatPattern))
                return Locale.FormatCustom(dateTime, formatPattern);

            return Locale.FormatCustom(dateTime, Formats.ShortDateTimePattern);
        }

        /// <summary>
        /// The time mask uses the long time pattern, while GetTimeAsString defaults to the short
        /// one.
        /// </summary>
        public override string GetTimeMask()
        {
            return DateTimeUtility.MakeTimeMask(Formats.LongTimePattern);
        }

        public override string GetTimeAsString(Nullable<DateTime> time, ObnevioFieldFormat fieldFormat, string formatPattern)
        {
            if (time == null)
                time = DateTime.Now;

            // TimeLong uses the long time pattern, Custom uses a non-empty caller pattern, and
            // anything else uses the short time pattern.
            if (fieldFormat == ObnevioFieldFormat.TimeLong)
                return Locale.FormatCustom(time, Formats.LongTimePattern);
            else if (fieldFormat == ObnevioFieldFormat.Custom && !string.IsNullOrEmpty(formatPattern))
                return Locale.FormatCustom(time, formatPattern);

            return Locale.FormatCustom(time, Formats.ShortTimePattern);
        }

        /// <summary>
        /// Precedence: a non-empty custom pattern first, then currency when a currency is given,
        /// then a locale number format chosen from the field format.
        /// </summary>
        public override string GetDecimalAsString(decimal decimalValue, ObnevioFieldFormat fieldFormat, string formatPattern, string currency)
        {
            if (fieldFormat == ObnevioFieldFormat.Custom && !string.IsNullOrEmpty(formatPattern))
                return Locale.FormatCustom(decimalValue, formatPattern);
            else if (fieldFormat == ObnevioFieldFormat.DecimalCurrency && !string.IsNullOrEmpty(currency))
                return Locale.FormatCurrency(decimalValue, currency);

            // Formats without a case below, including DecimalCurrency with an empty currency, use
            // plain Double formatting.
            LocaleFormat format = LocaleFormat.Double;
            switch (fieldFormat)
            {
                case ObnevioFieldFormat.DecimalPercent:
                    {
                        format = LocaleFormat.DoublePercent;
                    }
                    break;
                case ObnevioFieldFormat.DecimalThousands:
                    {
                        format = LocaleFormat.DoubleThousands;
                    }
                    break;
            }
            return Locale.Format(decimalValue, format);
        }
    }
}
