// The date and time formatting of the masked fields (a renamed copy stands in Obnevio.Metadata), with the
// struct-based and culture-default forms the masked field of this assembly calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Obnevio
{
    /// <summary>
    /// A collection of utility functions for handling DateTime inputs.
    /// </summary>
    public static class DateTimeUtility
    {
        /// <summary>
        /// Gets a string representing the AM designator in the current culture.
        /// No 8 bit representation exists in .NET
        /// </summary>
        /// <summary>
        /// A date as the masked field writes it, after the reserved prefix.
        /// </summary>
        public static String DateToAscii(DateStruct date, string reserved)
        {
            return (reserved ?? string.Empty) + DateToAscii(new DateTime(date.Year, date.Month, date.Day));
        }

        /// <summary>
        /// A date and time (or, with timeOnly, the time) as the masked field writes it, after
        /// the reserved prefix; timeFormatOverride replaces the time pattern, and without
        /// includeSeconds the seconds are left out.
        /// </summary>
        public static String DateTimeToAscii(DateTimeStruct dateTime, string reserved, string timeFormatOverride, bool timeOnly, bool includeSeconds)
        {
            DateTime value = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            string text;
            if (!string.IsNullOrEmpty(timeFormatOverride))
            {
                string time = value.ToString(timeFormatOverride);
                text = timeOnly ? time : DateToAscii(value) + " " + time;
            }
            else
            {
                text = timeOnly ? TimeToAscii(value) : DateTimeToAscii(value);
                if (!includeSeconds)
                {
                    text = RemoveSeconds(text, value);
                }
            }
            return (reserved ?? string.Empty) + text;
        }

        /// <summary>
        /// The mask of a date in the current culture.
        /// </summary>
        public static String MakeDateMask()
        {
            return MakeDateMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
        }

        /// <summary>
        /// The mask of a time in the current culture, with or without the seconds.
        /// </summary>
        public static String MakeTimeMask(bool includeSeconds)
        {
            return MakeTimeMask(TimePattern(includeSeconds));
        }

        /// <summary>
        /// The mask of a date and time in the current culture, with or without the seconds.
        /// </summary>
        public static String MakeDateTimeMask(bool includeSeconds)
        {
            return MakeDateTimeMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + TimePattern(includeSeconds));
        }

        /// <summary>
        /// Writes a date and time text again in the masked field's form; text that is no date
        /// and time is returned as it is.
        /// </summary>
        public static String FormatDateTime(string text, bool includeSeconds)
        {
            DateTime value;
            if (TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
            {
                string result = DateTimeToAscii(value);
                return includeSeconds ? result : RemoveSeconds(result, value);
            }
            return text;
        }

        /// <summary>
        /// Writes a date text again in the masked field's form; text that is no date is
        /// returned as it is.
        /// </summary>
        public static String FormatDate(string text)
        {
            DateTime value;
            if (TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
            {
                return DateToAscii(value);
            }
            return text;
        }

        private static string TimePattern(bool includeSeconds)
        {
            return includeSeconds ? DateTimeFormatInfo.CurrentInfo.LongTimePattern : DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
        }

        private static string RemoveSeconds(string text, DateTime value)
        {
            string seconds = DateTimeFormatInfo.CurrentInfo.TimeSeparator + value.ToString("ss");
            int index = text.LastIndexOf(seconds, StringComparison.Ordinal);
            return index < 0 ? text : text.Remove(index, seconds.Length);
        }

        public static string AMFormat
        {
            get { return DateTimeFormatInfo.CurrentInfo.AMDesignator; }
        }

        /// <summary>
        /// Gets a string representing the PM designator in the current culture.
        /// No 8 bit representation exists in .NET
        /// </summary>
        public static string PMFormat
        {
            get { return DateTimeFormatInfo.CurrentInfo.PMDesignator; }
        }

        /// <summary>
        /// Whether a DateTime field should be forced to be left-to-right regardless of the overall UI direction.
        /// </summary>
        /// <remarks>DateTime fields are very odd because they look at Unicode character mappings
        /// and not Windows WS_EX_RTLREADING - they always assume a mapping is right-to-left if it's direction
        /// is right-to-left. Because of this, we have to do a dance using ASCII characters to fix the field.</remarks>
        private static bool ShouldForceLtoR()
        {
            // True only when the UI language is left-to-right while the formatting culture is
            // right-to-left; in that case the RTL marks below are not added.
            return !CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft && CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
        }

        // Replaces native numerals with ASCII numbers.
        private static string ReplaceNativeNumerals(string dateTime, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(dateTime))
            {
                return dateTime;
            }

            // strip the entity added by ascii conversions
            string ltorDateTime;
            if (culture.TextInfo.IsRightToLeft)
            {
                // U+200F is the right-to-left mark that the RTL formatting in this class inserts.
                ltorDateTime = dateTime.Replace("\u200F", string.Empty);
            }
            else
            {
                ltorDateTime = dateTime;
            }

            // Strip out characters in ltorDateTime that are part of a native number
            // into their respective ascii representation.
            List<string> nativeDigits = new List<string>(culture.NumberFormat.NativeDigits);

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < ltorDateTime.Length; i++)
            {
                string charStr = ltorDateTime[i].ToString();
                int replaceChar = nativeDigits.IndexOf(charStr);
                if (replaceChar >= 0)
                {
                    string asciiNum = replaceChar.ToString(CultureInfo.InvariantCulture);
                    result.Append(asciiNum);
                }
                else
                {
                    result.Append(charStr);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Converts a date to its ascii representation.
        /// </summary>
        /// <param name="date">The date to convert.</param>
        /// <returns>Ascii representation of date.</returns>
        public static String DateToAscii(DateTime date)
        {
            string pattern = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

            char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];

            bool rtl = false;
            if (!ShouldForceLtoR())
            {
                rtl = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            }

            if (rtl)
            {
                // The pattern gets a leading RTL mark, and another before each date separator
                // below, because DateTime fields decide direction from Unicode characters and
                // ignore the window's reading order.
                pattern = "\u200F" + pattern;
            }

            if (!pattern.Contains("dd"))
            {
                pattern = pattern.Replace("d", "dd");
            }

            if (!pattern.Contains("MM"))
            {
                pattern = pattern.Replace("M", "MM");
            }

            if (!pattern.Contains("yyyy"))
            {
                pattern = pattern.Replace("yy", "yyyy");
            }

            if (rtl)
            {
                // Done after the widening so that the inserted marks are not affected by the
                // replacements above.
                pattern = pattern.Replace(dateSeparator.ToString(), "\u200F" + dateSeparator);
            }

            return date.ToString(pattern);
        }

        /// <summary>
        /// Converts a DateTime to its ascii representation.
        /// </summary>
        /// <param name="dateTime">The DateTime to convert.</param>
        /// <returns>Ascii representation of dateTime.</returns>
        public static String DateTimeToAscii(DateTime dateTime)
        {
            // Time parts are widened the same way. A checks-then-replace on "h" is skipped
            // whenever "hh" already appears, so mixed patterns keep their original widths.
            string pattern = DateTimeFormatInfo.CurrentInfo.ShortDatePattern
                + ' '
                + DateTimeFormatInfo.CurrentInfo.LongTimePattern;

            char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];

            bool rtl = false;
            if (!ShouldForceLtoR())
            {
                rtl = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            }

            if (rtl)
            {
                pattern = "\u200F" + pattern;
            }

            if (!pattern.Contains("dd"))
            {
                pattern = pattern.Replace("d", "dd");
            }

            if (!pattern.Contains("MM"))
            {
                pattern = pattern.Replace("M", "MM");
            }

            if (!pattern.Contains("yyyy"))
            {
                pattern = pattern.Replace("yy", "yyyy");
            }

            if (!pattern.Contains("mm"))
            {
                pattern = pattern.Replace("m", "mm");
            }

            if (!pattern.Contains("hh"))
            {
                pattern = pattern.Replace("h", "hh");
            }

            if (!pattern.Contains("HH"))
            {
                pattern = pattern.Replace("H", "HH");
            }

            if (!pattern.Contains("tt"))
            {
                // Turns a single "t" into "tt" so the full AM/PM designator is written, matching
                // the width the masks reserve for it.
                pattern = pattern.Replace("t", "tt");
            }

            if (!pattern.Contains("ss"))
            {
                pattern = pattern.Replace("s", "ss");
            }

            if (rtl)
            {
                pattern = pattern.Replace(dateSeparator.ToString(), "\u200F" + dateSeparator);
            }

            return dateTime.ToString(pattern);
        }

        /// <summary>
        /// Converts a time to its ascii representation.
        /// </summary>
        /// <param name="time">The time to convert.</param>
        /// <returns>Ascii representation of time.</returns>
        public static String TimeToAscii(DateTime time)
        {
            // Same time widening as DateTimeToAscii, without any RTL marks.
            string pattern = DateTimeFormatInfo.CurrentInfo.LongTimePattern;

            if (!pattern.Contains("mm"))
            {
                pattern = pattern.Replace("m", "mm");
            }
            
            if (!pattern.Contains("hh"))
            {
                pattern = pattern.Replace("h", "hh");
            }

            if (!pattern.Contains("HH"))
            {
                pattern = pattern.Replace("H", "HH");
            }

            if (!pattern.Contains("tt"))
            {
                pattern = pattern.Replace("t", "tt");
            }

            if (!pattern.Contains("ss"))
            {
                pattern = pattern.Replace("s", "ss");
            }

            return time.ToString(pattern);
        }

        /// <summary>
        /// Converts the specified native-formatted date and time string to an equivalent ASCII-formatted DateTime.
        /// </summary>
        /// <param name="dateTimeString">A string containing a date and time to convert.</param>
        /// <param name="culture">altCECulture</param>
        /// <param name="styles">Normally this should be None, but you can specify other options here if needed.</param>
        /// <param name="dt">When this method returns, contains the DateTime value equivalent to the date and time
        /// contained in an ASCII-formatted string if the conversion succeeded or MinValue if the conversion failed.</param>
        /// <returns>True if value was converted to an ASCII-formatted DateTime successfully; otherwise, false.</returns>
        public static bool TryParse(String dateTimeString, CultureInfo culture, DateTimeStyles styles, out DateTime dt)
        {
            // Native digits and RTL marks are removed before parsing; dt is MinValue when parsing
            // fails.
            return DateTime.TryParse(ReplaceNativeNumerals(dateTimeString, culture), culture, styles, out dt);
        }

        /// <summary>
        /// Takes a DateTime value and returns the date part of it, without the time
        /// </summary>
        /// <param name="inputDateTime">The DateTime value from which to extract the date</param>
        /// <returns>The Date part</returns>
        public static String ExtractDatePart(String inputDateTime)
        {
            if (string.IsNullOrEmpty(inputDateTime))
            {
                return string.Empty;
            }

            // Assumes the input was written in the current short date pattern with two-digit
            // fields, so the date occupies exactly the mask's length, RTL mark included. Shorter
            // input gives an empty string.
            string dateMask = MakeDateMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
            if (inputDateTime.Length < dateMask.Length)
            {
                return string.Empty;
            }

            return inputDateTime.Substring(0, dateMask.Length);
        }

        // Returns the time portion of a DateTime field (regardless of the localized short date format)
        /// <summary>
        /// Takes a DateTime value and returns the time part of it, without the Date
        /// </summary>
        /// <param name="inputDateTime">The DateTime value from which to extract the time</param>
        /// <returns>The Time part</returns>
        public static String ExtractTimePart(String inputDateTime)
        {
            if (string.IsNullOrEmpty(inputDateTime))
            {
                return string.Empty;
            }
            
            const string DateSeparatorPosition = " "; //There is always a space between date and time ".
            // The time starts after the date mask plus one space. Example: mask "##/##/####" has
            // length 10, so the time begins at index 11.
            int startTimePosition = MakeDateMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern).Length + DateSeparatorPosition.Length;
            if (inputDateTime.Length < startTimePosition)
            {
                return string.Empty;
            }

            return inputDateTime.Substring(startTimePosition, inputDateTime.Length - startTimePosition);
        }

        /// <summary>
        /// Makes an input mask out of a given date pattern.
        /// </summary>
        /// <remarks>
        /// Input masks are pretty cool. They can assit the user by setting the default
        /// value to a complex pattern's lowest possible value (for example this converts
        /// '00/00/0000' into '05/15/2005' for the default date format of dd/mm/yyyy.)
        /// </remarks>
        /// <param name="datePattern">The date pattern</param>
        /// <returns>The input mask</returns>
        public static String MakeDateMask(String datePattern)
        {
            StringBuilder mask = new StringBuilder();
            // Upper-casing lets "mm" and "MM" both map to "##", so the same code handles both date
            // and time letters.
            string udatepattern = datePattern.ToUpper(CultureInfo.InvariantCulture);
            char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];

            bool rtl = false;
            if (!ShouldForceLtoR())
            {
                rtl = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            }

            if (rtl)
            {
                // Mirrors the leading RTL mark added in DateToAscii so that the mask and the
                // formatted text have the same length.
                mask.Append("\u200F");
            }

            for (int pos = 0; pos != udatepattern.Length; )
            {
                char currentChar = udatepattern[pos];
                switch (currentChar)
                {
                    case 'D':
                    case 'M':
                        mask.Append("##");
                        // Skips the whole run of one letter, so "d" and "dd" each give "##" and
                        // "yy" and "yyyy" each give "####". Example: "dd/MM/yyyy" gives
                        // "##/##/####".
                        for (; pos != udatepattern.Length && udatepattern[pos] == currentChar; pos++) ;
                        break;
                    case 'Y':
                        mask.Append("####");
                        for (; pos != udatepattern.Length && udatepattern[pos] == currentChar; pos++) ;
                        break;
                    case '!': // valid, ignored input
                    case '#': // valid input that is converted to uppercase
                    case '&': // valid input that is not case-sensitive
                    case '?': // valid optional input
                    case '@': // valid input that is converted to lowercase
                        // A mask metacharacter in the pattern is written with a leading ";" so it
                        // is not taken as a mask placeholder.
                        mask.AppendFormat(";{0}", currentChar);
                        pos++;
                        break;
                    default:
                        if (rtl && dateSeparator == currentChar)
                        {
                            mask.AppendFormat("\u200F{0}", currentChar);
                        }
                        else
                        {
                            mask.AppendFormat("{0}", currentChar);
                        }
                        
                        pos++;
                        break;
                }
            }

            return mask.ToString();
        }

        // Makes an input mask out of a given time pattern
        /// <summary>
        /// Makes an input mask out of a given time pattern.
        /// </summary>
        /// <remarks>
        /// Input masks are pretty cool. They can assit the user by setting the default
        /// value to a complex pattern's lowest possible value (for example this converts
        /// '00/00/0000' into '05/15/2005' for the default date format of dd/mm/yyyy.)
        /// </remarks>
        /// <param name="timePattern">The time pattern</param>
        /// <returns>The input mask</returns>
        public static String MakeTimeMask(String timePattern)
        {
            // Example: "h:mm:ss tt" with AM and PM designators of length 2 gives "##:##:## ??". No
            // RTL marks are added here.
            StringBuilder mask = new StringBuilder();
            string utimepattern = timePattern.ToUpper(CultureInfo.InvariantCulture);

            for (int pos = 0; pos != utimepattern.Length; )
            {
                char curChar = utimepattern[pos];
                switch (curChar)
                {
                    case 'H':
                    case 'M':
                    case 'S':
                        mask.Append("##");
                        for (; pos != utimepattern.Length && utimepattern[pos] == curChar; pos++) ;
                        break;

                    case 'A':
                    case 'T':
                        string am = AMFormat;
                        string pm = PMFormat;

                        // One "?" per character of the longer of the AM and PM designators, so
                        // either one fits. An empty designator gives no placeholders.
                        for (int i = 0; i < Math.Max(am.Length, pm.Length); i++)
                        {
                            mask.Append('?');
                        }

                        for (; pos != utimepattern.Length && utimepattern[pos] == curChar; pos++) ;
                        break;

                    case ' ':
                        mask.Append(" ");
                        pos++;
                        break;
                    case '!': // valid, ignored input
                    case '#': // valid input that is converted to uppercase
                    case '&': // valid input that is not case-sensitive
                    case '?': // valid optional input
                    case '@': // valid input that is converted to lowercase
                        mask.AppendFormat(";{0}", curChar);
                        pos++;
                        break;

                    default:
                        mask.AppendFormat("{0}", curChar);
                        pos++;
                        break;
                }
            }
            return mask.ToString();
        }

        /// <summary>
        /// Makes an input mask out of a given datetime pattern.
        /// </summary>
        /// <remarks>
        /// Input masks are pretty cool. They can assit the user by setting the default
        /// value to a complex pattern's lowest possible value (for example this converts
        /// '00/00/0000' into '05/15/2005' for the default date format of dd/mm/yyyy.)
        /// time portion of the pattern is ignored
        /// </remarks>
        /// <param name="dateTimePattern">The datetime pattern</param>
        /// <returns>The input mask</returns>
        public static String MakeDateTimeMask(String dateTimePattern)
        {
            // Unlike MakeDateMask, no leading RTL mark is written, so the result is one character
            // shorter in right-to-left cultures.
            StringBuilder mask = new StringBuilder();

            string udatetimepattern = dateTimePattern.ToUpper(CultureInfo.InvariantCulture);

            char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];
            bool rtl = false;
            if (!ShouldForceLtoR())
            {
                rtl = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            }

            for (int pos = 0; pos != udatetimepattern.Length; )
            {
                char curChar = udatetimepattern[pos];
                switch (curChar)
                {
                    case 'D':
                    case 'H':
                    // After upper-casing, month and minute both read as "M" and map to "##" alike.
                    case 'M':
                    case 'S':
                        mask.Append("##");
                        for (; pos != udatetimepattern.Length && udatetimepattern[pos] == curChar; pos++) ;
                        break;
                    case 'Y':
                        mask.Append("####");
                        for (; pos != udatetimepattern.Length && udatetimepattern[pos] == curChar; pos++) ;
                        break;
                    case 'A':
                    case 'T':
                        string am = AMFormat;
                        string pm = PMFormat;

                        for (int i = 0; i < Math.Max(am.Length, pm.Length); i++)
                        {
                            mask.Append('?');
                        }

                        for (; pos != udatetimepattern.Length && udatetimepattern[pos] == curChar; pos++) ;
                        break;
                    case '!': // valid, ignored input
                    case '#': // valid input that is converted to uppercase
                    case '&': // valid input that is not case-sensitive
                    case '?': // valid optional input
                    case '@': // valid input that is converted to lowercase
                        mask.AppendFormat(";{0}", curChar);
                        pos++;
                        break;
                    default:
                        if (rtl && dateSeparator == curChar)
                        {
                            mask.AppendFormat("\u200F{0}", curChar);
                        }
                        else
                        {
                            mask.AppendFormat("{0}", curChar);
                        }

                        pos++;
                        break;
                }
            }
            return mask.ToString();
        }
    }

    /// <summary>
    /// A calendar date in the masked field's parts.
    /// </summary>
    public struct DateStruct
    {
        public short Year;
        public byte Month;
        public byte Day;
    }

    /// <summary>
    /// A calendar date and time of day in the masked field's parts.
    /// </summary>
    public struct DateTimeStruct
    {
        public short Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
    }
}
