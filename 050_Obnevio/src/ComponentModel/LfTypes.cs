namespace Obnevio.ComponentModel
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>Contains miscellaneous types.</summary>
    [Obsolete( "Use Obnevio.DateTimeUtility" )]
    public class LfTypes
    {
        /// <summary>
        /// Converts a date to an ascii string for a UIFormat.
        /// </summary>
        /// <param name="date">The date to convert.</param>
        /// <param name="reserved">A prefix to add before the data.</param>
        /// <returns>
        /// A string representation.
        /// </returns>
        public static string DateToAscii(LfDate date, string reserved)
        {
            // The prefix starts the result, so every returned string begins with it.
            string str = reserved;

            string fmt = "{0:D2}";
            string fmt2 = "{0:D4}";

            // Upper-casing the culture pattern makes "d" and "dd" both match 'D', so each run of
            // one letter becomes a single field.
            string fmt3 = DateTimeFormatInfo.CurrentInfo.ShortDatePattern.ToUpper();

            // An empty date renders as blanks of the same widths, so the text still lines up with
            // the mask.
            if (IsDateEmpty(date))
            {
                fmt = "  ";
                fmt2 = "    ";
            }

            int nChar = 0;
            while (nChar != fmt3.Length)
            {
                switch (fmt3[nChar])
                {
                    // A run of D's emits one two-digit day, for example "d/M/yyyy" with 3 Mar 2024
                    // gives "03/03/2024".
                    case 'D':
                        {
                            str += string.Format(fmt, (int)date.byDay);

                            while (nChar != fmt3.Length && fmt3[nChar] == 'D')
                                nChar++;
                        }
                        break;
                    case 'M':
                        {
                            str += string.Format(fmt, (int)date.byMonth);

                            while (nChar != fmt3.Length && fmt3[nChar] == 'M')
                                nChar++;
                        }
                        break;
                    // The year is always four digits, even when the pattern uses "yy".
                    case 'Y':
                        {
                            str += string.Format(fmt2, (int)date.wYear);
                            while (nChar != fmt3.Length && fmt3[nChar] == 'Y')
                                nChar++;
                        }
                        break;
                    // Any other character, such as a separator, is copied through unchanged.
                    default:
                        str += fmt3[nChar];
                        nChar++;
                        break;
                }
            }

            return str;
        }

        /// <summary>
        /// Converts a DateTime to an ascii string for a UIFormat.
        /// </summary>
        /// <param name="DateTime">The DateTime object to convert.</param>
        /// <param name="reserved">A prefix to put before the string.</param>
        /// <param name="TimeFormat">Time format.</param>
        /// <param name="ReturnTimeOnly">True to return just the time component.</param>
        /// <returns>
        /// A string representation.
        /// </returns>
        public static string DateTimeToAscii(LfDateTime DateTime, string reserved, string TimeFormat, bool ReturnTimeOnly)
        {
            // The prefix is added here only, so it appears once in the output.
            StringBuilder str = new StringBuilder(reserved);
            int nChar = 0;

            if (ReturnTimeOnly == false)
            {
                // append date
                LfDate date;
                date.byDay = DateTime.byDay;
                date.byMonth = DateTime.byMonth;
                date.wYear = DateTime.wYear;
                str.Append(DateToAscii(date, string.Empty));
                str.Append(" ");
            }

            // get TimeFormat
            string tf = string.Empty;
            if (!(TimeFormat == null || TimeFormat.Length == 0))
                tf = TimeFormat;

            // The check on a NUL first character lets a zero-filled buffer fall back to the
            // culture's short time pattern.
            if (tf.Length == 0 || tf[0] == 0)
            {
                // use default
                tf = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
            }

            // After upper-casing, 'M' means minutes in this pattern and 'T' marks the AM/PM
            // designator.
            tf = tf.ToUpper();

            // An all-zero value renders as spaces so the field looks blank; the lookahead after
            // 'H' indexes past the end if the pattern ends in a single 'H'.
            if (IsDateTimeEmpty(DateTime))
            {
                for (nChar = 0; nChar != tf.Length; nChar++)
                {
                    if (tf[nChar] == 'H')
                    {
                        if (tf[nChar + 1] == 'H')
                            nChar++;
                        str.Append(' ');
                        str.Append(' ');
                    }
                    else if (tf[nChar] == 'M' || tf[nChar] == 'S' || tf[nChar] == 'T')
                        str.Append(' ');
                    else
                        str.Append(tf[nChar]);

                }
                return str.ToString();
            }

            // handle the time here
            string fmt = "{0}";
            bool am = true;
            // Twelve-hour mode is used only when the pattern has a designator; otherwise the hour
            // is printed as 0–23.
            bool addAMPM = tf.Contains("T");
            int valueHour = DateTime.byHour;
            if (addAMPM)
            {
                // Converts to twelve-hour time, for example 0 becomes 12 AM, 13 becomes 1 PM and
                // 12 stays 12 PM.
                am = (valueHour < 12);
                if (!am)
                    valueHour -= 12;

                if (valueHour == 0 && addAMPM)
                    valueHour = 12;
            }

            nChar = 0;
            while (nChar != tf.Length)
            {
                switch (tf[nChar])
                {
                    // A single 'H' prints without padding while "HH" pads to two digits, so 9
                    // prints as "9" or "09".
                    case 'H':
                        while (nChar != tf.Length && tf[nChar] == 'H')
                        {
                            fmt = "{0:D2}";
                            nChar++;
                        }

                        str.AppendFormat(fmt, valueHour);
                        break;
                    case 'M':
                        str.AppendFormat("{0:D2}", DateTime.byMinute);
                        for (; nChar != tf.Length && tf[nChar] == 'M'; nChar++) ;
                        break;
                    case 'S':
                        str.AppendFormat("{0:D2}", DateTime.bySecond);
                        for (; nChar != tf.Length && tf[nChar] == 'S'; nChar++) ;
                        break;
                    case 'T':
                        string s;
                        if (am)
                            s = DateTimeFormatInfo.CurrentInfo.AMDesignator;
                        else
                            s = DateTimeFormatInfo.CurrentInfo.PMDesignator;
                        // The designator is passed as a format string, so a designator containing
                        // braces would be read as a placeholder.
                        str.AppendFormat(s);
                        for (; nChar != tf.Length && tf[nChar] == 'T'; nChar++) ;
                        break;
                    default:
                        str.Append(tf[nChar]);
                        nChar++;
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Tests whether a date object is empty.
        /// </summary>
        /// <param name="date">The date object to test</param>
        /// <returns>
        /// True, if the date object is empty
        /// </returns>
        public static bool IsDateEmpty(LfDate date)
        {
            // Only all three parts at zero count as empty; a partly filled date is formatted
            // normally.
            return (date.byDay == 0 && date.byMonth == 0 && date.wYear == 0);
        }

        /// <summary>
        /// Tests whether a DateTime object is empty.
        /// </summary>
        /// <param name="date">The DateTime object to test.</param>
        /// <returns>
        /// True, if the object is empty.
        /// </returns>
        public static bool IsDateTimeEmpty(LfDateTime date)
        {
            // A value at midnight with an all-zero date is still treated as empty.
            return (date.byDay == 0 && date.byMonth == 0 && date.wYear == 0 && date.byHour == 0 && date.byMinute == 0 && date.bySecond == 0);
        }

        /// <summary>
        /// Returns the Microsoft Mask for the date
        /// </summary>
        /// <returns>
        /// The mask.
        /// </returns>
        public static string MakeDateMask()
        {
            // Builds a MaskedTextBox mask from the culture's short date pattern: '#' marks a
            // required digit.
            StringBuilder str = new StringBuilder(); ;

            // take the short day format and build it
            string fmt5 = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

            fmt5 = fmt5.ToUpper();

            char c;

            int nChar = 0;
            while (nChar != fmt5.Length)
            {
                c = fmt5[nChar];
                switch (c)
                {
                    case 'D':
                    case 'M':
                        // Day and month always take two digit slots and the year four, matching
                        // the widths DateToAscii writes.
                        str.Append("##");
                        while (nChar != fmt5.Length && fmt5[nChar] == c)
                            nChar++;
                        break;
                    case 'Y':
                        str.Append("####");
                        while (nChar != fmt5.Length && fmt5[nChar] == c)
                            nChar++;
                        break;
                    // These characters have meaning in a mask, so a literal occurrence in the
                    // pattern is written with the escape prefix the mask uses.
                    case '!':
                    case '#':
                    case '&':
                    case '?':
                    case '@':
                        str.AppendFormat(";{0}", c);
                        nChar++;
                        break;
                    default:
                        str.AppendFormat("{0}", c);
                        nChar++;
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Returns the Microsoft Mask for the DateTimeBox
        /// </summary>
        /// <returns>
        /// The mask.
        /// </returns>
        public static string MakeDateTimeMask()
        {
            // The date-time mask is the date mask, a space, then the time mask, the same order
            // DateTimeToAscii writes.
            StringBuilder str = new StringBuilder(MakeDateMask());

            str.Append(' ');

            // take the short time format and build it
            string s = DateTimeFormatInfo.CurrentInfo.ShortTimePattern.ToUpper();

            int nChar = 0;
            while (nChar != s.Length)
            {
                char c = s[nChar];
                switch (c)
                {
                    case 'H':
                    case 'M':
                    case 'S':
                        str.Append("##");
                        while (nChar != s.Length && s[nChar] == c)
                            nChar++;
                        break;
                    // The designator takes as many letter slots as the longer of the AM and PM
                    // strings, for example 2 for "AM"/"PM".
                    case 'T':
                        {
                            string fmt = GetAMFormat();
                            string s2 = GetPMFormat();

                            int amount = Math.Max(fmt.Length, s2.Length);
                            for (int n = 0; n < amount; n++)
                                str.Append('?');

                            while (nChar != s.Length && s[nChar] == c) nChar++;
                        }
                        break;
                    case ' ':
                        str.Append(" ");
                        nChar++;
                        break;
                    case '!':
                    case '#':
                    case '&':
                    case '?':
                    case '@':
                        str.AppendFormat(";{0}", c);
                        nChar++;
                        break;
                    default:
                        str.AppendFormat("{0}", c);
                        nChar++;
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Returns the Microsoft Mask for the time
        /// </summary>
        /// <returns>
        /// The mask.
        /// </returns>
        public static string MakeTimeMask()
        {
            StringBuilder str = new StringBuilder();

            // take the short time format and build it
            string fmt5 = DateTimeFormatInfo.CurrentInfo.ShortTimePattern.ToUpper();

            int nChar = 0;
            while (nChar != fmt5.Length)
            {
                char c = fmt5[nChar];
                switch (c)
                {
                    case 'H':
                    case 'M':
                    case 'S':
                        str.Append("##");
                        while (nChar != fmt5.Length && fmt5[nChar] == c)
                            nChar++;
                        break;
                    // The time-only mask drops the designator entirely, so it holds only hours,
                    // minutes and seconds.
                    case 'T':
                        while (nChar != fmt5.Length && fmt5[nChar] == c)
                            nChar++;
                        break;
                    case ' ':
                        str.Append(" ");
                        nChar++;
                        break;
                    case '!':
                    case '#':
                    case '&':
                    case '?':
                    case '@':
                        str.AppendFormat(";{0}", c);
                        nChar++;
                        break;
                    default:
                        str.AppendFormat("{0}", c);
                        nChar++;
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Gets the AM format for the time.
        /// </summary>
        /// <returns>
        /// The AM format.
        /// </returns>
        public static string GetAMFormat()
        {
            return DateTimeFormatInfo.CurrentInfo.AMDesignator;
        }

        /// <summary>
        /// Gets the PM format for the time.
        /// </summary>
        /// <returns>
        /// The PM format.
        /// </returns>
        public static string GetPMFormat()
        {
            return DateTimeFormatInfo.CurrentInfo.PMDesignator;
        }
    }
}
