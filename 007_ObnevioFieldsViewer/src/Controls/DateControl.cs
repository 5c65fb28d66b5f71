using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
  /// <summary>   Structure for holding date data. </summary>

  public struct DateStruct
  {
    /// <summary>   Gets or sets the day. </summary>
    ///
    /// <value> The day. </value>

    public byte Day { get; set; }
    /// <summary>   Gets or sets the month. </summary>
    ///
    /// <value> The month. </value>

    public byte Month { get; set; }
    /// <summary>   Gets or sets the year. </summary>
    ///
    /// <value> The year. </value>

    public short Year { get; set; }
  }

  /// <summary>   Structure for holding datetime data. </summary>

  public struct DateTimeStruct
  {
    /// <summary>   Gets or sets the day. </summary>
    ///
    /// <value> The day. </value>

    public byte Day { get; set; }

    /// <summary>   Gets or sets the month. </summary>
    ///
    /// <value> The month. </value>

    public byte Month { get; set; }

    /// <summary>   Gets or sets the year. </summary>
    ///
    /// <value> The year. </value>

    public short Year { get; set; }

    /// <summary>   Gets or sets the hour. </summary>
    ///
    /// <value> The hour. </value>

    public byte Hour { get; set; }

    /// <summary>   Gets or sets the minute. </summary>
    ///
    /// <value> The minute. </value>

    public byte Minute { get; set; }

    /// <summary>   Gets or sets the second. </summary>
    ///
    /// <value> The second. </value>

    public byte Second { get; set; }
  }

  /// <summary>   Date time utility. </summary>

  static internal class DateTimeUtility
  {
    /// <summary>   Date to ascii. </summary>
    ///
    /// <param name="date">     The date. </param>
    ///
    /// <returns>   Date as a string. </returns>

    internal static string DateToAscii(DateTime date)
    {
      // The short date pattern is widened so that day and month always have two digits and the
      // year has four. With a "d/M/yy" pattern, 5 March 2024 becomes "05/03/2024".
      string format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
      bool isRightToLeft = false;
      // Only the first character of the culture's date separator is used to insert the
      // right-to-left marks.
      char currentDateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];

      // When the UI culture is left-to-right but the format culture is right-to-left, no RTL marks
      // are added; ShouldForceLtoR covers that case.
      if (!ShouldForceLtoR())
      {
        isRightToLeft = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
      }

      if (isRightToLeft)
      {
        //add a right-to-left marker to the beginning of the format. This is to render special characters correctly
        format = "\u200F" + format;
      }

      if (!format.Contains("dd"))
      {
        // Replace works on every occurrence. This is only applied when "dd" is absent, so "d"
        // never turns into "dddd".
        format = format.Replace("d", "dd");
      }
      if (!format.Contains("MM"))
      {
        format = format.Replace("M", "MM");
      }
      if (!format.Contains("yyyy"))
      {
        //.NET coverts the Year portion of all dates to 4 digits (i.e.: when "\u200Fyy\u200F:mm:ss" -> "\u200Fyyyy\u200F:mm:ss"), so update the year pattern
        format = format.Replace("yy", "yyyy");
      }

      if (isRightToLeft)
      {
        //.NET does not consider a date separator to be "special character", so we need to manually add a right-to-left marker to the date separator
        format = format.Replace(currentDateSeparator.ToString(), "\u200F" + currentDateSeparator);
      }

      return date.ToString(format);
    }

    /// <summary>   Date time to ascii. </summary>
    ///
    /// <param name="dateTime"> The date time. </param>
    ///
    /// <returns>   DateTime as a string. </returns>

    internal static string DateTimeToAscii(DateTime dateTime)
    {
      // This is the date and time version of DateToAscii: the date part is widened in the same
      // way, and every time field is padded to two characters, including the AM/PM field "t"
      // becoming "tt".
      string format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
      bool isRightToLeft = false;
      char currentDateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];

      if (!ShouldForceLtoR())
      {
        isRightToLeft = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
      }

      if (isRightToLeft)
      {
        //add a right-to-left marker to the beginning of the format. This is to render special characters correctly
        format = "\u200F" + format;
      }

      if (!format.Contains("dd"))
      {
        format = format.Replace("d", "dd");
      }
      if (!format.Contains("MM"))
      {
        format = format.Replace("M", "MM");
      }
      if (!format.Contains("yyyy"))
      {
        //.NET coverts the Year portion of all dates to 4 digits (i.e.: when "\u200Fyy\u200F:mm:ss" -> "\u200Fyyyy\u200F:mm:ss"), so update the year pattern
        format = format.Replace("yy", "yyyy");
      }
      if (!format.Contains("mm"))
      {
        format = format.Replace("m", "mm");
      }
      // The "hh" and "HH" checks are made separately, so a 12-hour pattern and a 24-hour pattern
      // are each padded, whichever one the culture uses.
      if (!format.Contains("hh"))
      {
        format = format.Replace("h", "hh");
      }
      if (!format.Contains("HH"))
      {
        format = format.Replace("H", "HH");
      }
      if (!format.Contains("tt"))
      {
        format = format.Replace("t", "tt");
      }
      if (!format.Contains("ss"))
      {
        format = format.Replace("s", "ss");
      }

      if (isRightToLeft)
      {
        //.NET does not consider a date separator to be "special character", so we need to manually add a right-to-left marker to the date separator
        format = format.Replace(currentDateSeparator.ToString(), "\u200F" + currentDateSeparator);
      }

      return dateTime.ToString(format);
    }

    /// <summary>   Time to ascii. </summary>
    ///
    /// <param name="time"> The time. </param>
    ///
    /// <returns>   Time as a string. </returns>

    internal static string TimeToAscii(DateTime time)
    {
      // Unlike the date formats, no right-to-left marks are added to the time format.
      string format = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;

      if (!format.Contains("mm"))
      {
        format = format.Replace("m", "mm");
      }
      if (!format.Contains("hh"))
      {
        format = format.Replace("h", "hh");
      }
      if (!format.Contains("HH"))
      {
        format = format.Replace("H", "HH");
      }
      if (!format.Contains("tt"))
      {
        format = format.Replace("t", "tt");
      }
      if (!format.Contains("ss"))
      {
        format = format.Replace("s", "ss");
      }

      return time.ToString(format);
    }

    /// <summary>   Date to ascii. </summary>
    ///
    /// <param name="date">     The date. </param>
    /// <param name="reserved">   The reserved. </param>
    ///
    /// <returns>   Date as a string. </returns>

    internal static string DateToAscii(DateStruct date, string reserved)
    {
      // The output starts with the reserved text, and the date fields follow it in the order the
      // culture's pattern gives.
      StringBuilder res = new StringBuilder(reserved);
      string dayFormat = "{0:D2}";
      string yearFormat = "{0:D4}";
      // The pattern is uppercased, so 'M' here covers both month and minute; only the date pattern
      // is scanned, so month is the only match.
      string format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern.ToUpper(CultureInfo.InvariantCulture);

      // An all-zero date prints spaces for each field instead of zeros. The day and month are two
      // spaces wide and the year is four, the same widths as the digits.
      if (IsDateEmpty(date))
      {
        dayFormat = "  ";
        yearFormat = "    ";
      }

      int i = 0;
      while (i != format.Length)
      {
        switch (format[i])
        {
          case 'D':
            // A run of any length of the same letter produces one field. Month uses the same
            // two-digit dayFormat as day.
            res.AppendFormat(CultureInfo.InvariantCulture, dayFormat, (int)date.Day);
            for (; i != format.Length && format[i] == 'D'; ++i)
              ;
            break;
          case 'M':
            res.AppendFormat(CultureInfo.InvariantCulture, dayFormat, (int)date.Month);
            for (; i != format.Length && format[i] == 'M'; ++i)
              ;
            break;
          case 'Y':
            res.AppendFormat(CultureInfo.InvariantCulture, yearFormat, (int)date.Year);
            for (; i != format.Length && format[i] == 'Y'; ++i)
              ;
            break;
          default:
            res.Append(format[i]);
            ++i;
            break;
        }
      }
      return res.ToString();
    }

    /// <summary>   Date time to ascii. </summary>
    ///
    /// <param name="dateTime">       The date time. </param>
    /// <param name="reserved">       The reserved. </param>
    /// <param name="timeFormat">     The time format. </param>
    /// <param name="returnTimeOnly"> True to return time only. </param>
    ///
    /// <returns>   DateTime as a string. </returns>

    internal static string DateTimeToAscii(DateTimeStruct dateTime, string reserved, string timeFormat, bool returnTimeOnly)
    {
      StringBuilder res = new StringBuilder(reserved);
      int i = 0;

      if (!returnTimeOnly)
      {
        DateStruct dt = new DateStruct();
        dt.Day = dateTime.Day;
        dt.Month = dateTime.Month;
        dt.Year = dateTime.Year;
        // The date text is built without reserved, since reserved already starts res.
        res.Append(DateToAscii(dt, string.Empty));
        res.Append(" ");
      }

      string format = string.Empty;
      if (timeFormat != null && timeFormat.Length != 0)
      {
        format = timeFormat;
      }
      // A null, empty or NUL-started timeFormat falls back to the culture's short time pattern.
      if (format.Length == 0 || format[0] == '\0')
      {
        format = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
      }

      format = format.ToUpper(CultureInfo.InvariantCulture);

      if (IsDateTimeEmpty(dateTime))
      {
        // An all-zero value prints blanks in place of the time fields. Each H run becomes two
        // spaces; each M, S or T character becomes one space.
        for (i = 0; i != format.Length; ++i)
        {
          if (format[i] == 'H')
          {
            // This reads format[i + 1] without a bounds check, so a pattern ending in a single 'H'
            // throws IndexOutOfRangeException.
            if (format[i + 1] == 'H')
            {
              ++i;
            }
            res.Append(' ');
            res.Append(' ');
          }
          else if (format[i] == 'M' || format[i] == 'S' || format[i] == 'T')
          {
            res.Append(' ');
          }
          else
          {
            res.Append(format[i]);
          }
        }
      }
      else
      {
        string minutesFormat = "{0}";
        Boolean am = true;
        Boolean twelveHourFormat = format.Contains("T");
        int hourToPrint = dateTime.Hour;
        // For patterns with AM/PM, hours are converted to 12-hour form: 0 becomes 12 AM, 13
        // becomes 1 PM and 12 becomes 12 PM.
        if (twelveHourFormat)
        {
          am = hourToPrint < 12;
          if (!am)
          {
            hourToPrint -= 12;
          }
          if ((hourToPrint == 0) && twelveHourFormat)
          {
            hourToPrint = 12;
          }
        }
        i = 0;
        while (i != format.Length)
        {
          switch (format[i])
          {
            case 'H':
              while (i != format.Length && format[i] == 'H')
              {
                // A single H prints the hour without padding, while two or more H characters pad
                // it to two digits. The variable name aside, only the hour uses this format.
                minutesFormat = "{0:D2}";
                ++i;
              }
              res.AppendFormat(minutesFormat, hourToPrint);
              break;
            case 'M':
              res.AppendFormat("{0:D2}", (int)dateTime.Minute);
              while (i != format.Length && format[i] == 'M')
              {
                ++i;
              }
              break;
            case 'S':
              res.AppendFormat("{0:D2}", (int)dateTime.Second);
              while (i != format.Length && format[i] == 'S')
              {
                ++i;
              }
              break;
            case 'T':
              {
                string amPmString = am ? DateTimeFormatInfo.CurrentInfo.AMDesignator : DateTimeFormatInfo.CurrentInfo.PMDesignator;
                // The designator is passed as a composite format string, so a designator
                // containing braces would throw a FormatException.
                res.AppendFormat(amPmString, Array.Empty<object>());
                while (i != format.Length && format[i] == 'T')
                {
                  ++i;
                }
                break;
              }
            default:
              res.Append(format[i]);
              ++i;
              break;
          }
        }
      }
      return res.ToString();
    }

    /// <summary>   Attempts to parse a DateTime from the given string. </summary>
    ///
    /// <param name="dateTimeString">     The date time. </param>
    /// <param name="culture">            The current culture. </param>
    /// <param name="styles">             A bitwise combination of the enumeration values that
    ///                                   indicates the style elements that can be present in s for the parse
    ///                                   operation to succeed and that defines how to interpret the parsed date
    ///                                   in the current culture. </param>
    /// <param name="dt">                 When this method returns, contains
    ///                                   the System.DateTime value equivalent to the date and time contained
    ///                                   in s, if the conversion succeeded, or MinValue if the conversion
    ///                                   failed. The conversion fails if the s parameter is null, is an empty
    ///                                   string (""), or does not contain a valid string representation of a
    ///                                   date and time. This parameter is passed uninitialized. </param>
    ///
    /// <returns>   True if it succeeds, false if it fails. </returns>
    [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "File solution does not target .NET Standard")]
    internal static bool TryParse(string dateTimeString, CultureInfo culture, DateTimeStyles styles, out DateTime dt)
    {
      // Native digits are turned into invariant digits before parsing, so DateTime.TryParse sees
      // ASCII digits.
      return DateTime.TryParse(ReplaceNativeNumerals(dateTimeString, culture), culture, styles, out dt);
    }

    /// <summary>
    /// Replaces all numerals which are not "invariant" with the invariant equivialent.
    /// Returns a string indentical to the given string, but with all numbers being represented with the invariant
    /// format (Hindu Arabic Numerals).
    /// </summary>
    ///
    /// <param name="dateTime"> The date time. </param>
    /// <param name="culture">  The culture. </param>
    ///
    /// <returns>   The new numerals. </returns>
    private static string ReplaceNativeNumerals(string dateTime, CultureInfo culture)
    {
      if (string.IsNullOrEmpty(dateTime))
      {
        return dateTime;
      }

      // Formatted right-to-left dates contain the "right-to-left mark" unicode character.
      string unicodeCleaned;
      // For right-to-left cultures the RLM characters written by the formatters above are removed,
      // so the parser does not meet them.
      if (culture.TextInfo.IsRightToLeft)
      {
        // In this function, when the culture is RTL, remove the right-to-left mark always.
        unicodeCleaned = dateTime.Replace("\u200F", string.Empty);
      }
      else
      {
        // In this function, when the culture is LTR, assume that the right-to-left mark is a date delimiter that needs to be preserved.
        unicodeCleaned = dateTime;
      }

      System.Collections.Generic.List<string> currentNumerals = new System.Collections.Generic.List<string>(culture.NumberFormat.NativeDigits);
      StringBuilder replacedString = new StringBuilder();
      for (int i = 0; i < unicodeCleaned.Length; i++)
      {
        string charAsString = unicodeCleaned[i].ToString();
        // The position in NativeDigits is the digit value; position 3 becomes "3". Characters that
        // are not native digits, including ASCII digits, are copied unchanged.
        int indexOfChar = currentNumerals.IndexOf(charAsString);

        if (indexOfChar >= 0)
        {
          string newChar = indexOfChar.ToString(CultureInfo.InvariantCulture);
          replacedString.Append(newChar);
        }
        else
        {
          replacedString.Append(charAsString);
        }
      }

      return replacedString.ToString();
    }

    /// <summary>   Query if 'date' is date empty. </summary>
    ///
    /// <param name="date"> The date. </param>
    ///
    /// <returns>   True if date empty, false if not. </returns>

    internal static bool IsDateEmpty(DateStruct date)
    {
      // All-zero fields mark an unset date; this is not a valid calendar date.
      return (date.Day == 0 && date.Month == 0 && date.Year == 0);
    }

    /// <summary>   Query if 'date' is date time empty. </summary>
    ///
    /// <param name="date"> The date. </param>
    ///
    /// <returns>   True if date time empty, false if not. </returns>

    internal static bool IsDateTimeEmpty(DateTimeStruct date)
    {
      return (date.Day == 0 && date.Month == 0 && date.Year == 0 && date.Hour == 0 && date.Minute == 0 && date.Second == 0);
    }

    /// <summary>   Makes date mask. </summary>
    ///
    /// <param name="datePattern">  The date pattern. </param>
    ///
    /// <returns>   The date mask. </returns>

    internal static string MakeDateMask(string datePattern)
    {
      StringBuilder res = new StringBuilder();
      // The mask uses masked-text-box codes: '#' for a digit and '?' for a letter. A literal that
      // clashes with a mask code is escaped with a leading ';'. For the pattern "d/M/yyyy" the
      // mask is "##/##/####".
      string format = datePattern.ToUpper(CultureInfo.InvariantCulture);
      char c;
      char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];
      bool right_to_left = false;

      if (!ShouldForceLtoR())
      {
        right_to_left = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
      }

      if (right_to_left)
      {
        res.Append('\u200F');
      }

      int i = 0;
      while (i != format.Length)
      {
        c = format[i];
        switch (c)
        {
          case 'D':
          case 'M':
            res.Append("##");
            // A run of the same letter, such as "dd", "MMM" or "yy", is collapsed into one
            // fixed-width field.
            for (; i != format.Length && format[i] == c; ++i)
              ;
            break;
          case 'Y':
            res.Append("####");
            for (; i != format.Length && format[i] == c; ++i)
              ;
            break;
          case '!':
          case '#':
          case '&':
          case '?':
          case '@':
            res.AppendFormat(";{0}", c);
            ++i;
            break;
          default:
            if (right_to_left && dateSeparator == c)
            {
              res.AppendFormat("\u200F{0}", c);
            }
            else
            {
              res.AppendFormat("{0}", c);
            }
            ++i;
            break;
        }
      }

      return res.ToString();
    }

    /// <summary>   Query if we should force left to right. </summary>
    ///
    /// <returns>   True if it succeeds, false if it fails. </returns>

    private static bool ShouldForceLtoR()
    {
      // This is true only when the format culture is right-to-left but the UI culture is not. The
      // output then stays left-to-right, with no RLM characters added.
      return !CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft && CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
    }

    /// <summary>   Makes time mask. </summary>
    ///
    /// <param name="timePattern">  The time pattern. </param>
    ///
    /// <returns>   The time mask. </returns>

    internal static string MakeTimeMask(string timePattern)
    {
      StringBuilder res = new StringBuilder();
      string format = timePattern.ToUpper(CultureInfo.InvariantCulture);
      int i = 0;

      while (i != format.Length)
      {
        char c = format[i];
        switch (c)
        {
          case 'H':
          case 'M':
          case 'S':
            res.Append("##");
            while (i != format.Length && format[i] == c)
            {
              ++i;
            }
            break;
          case 'A':
          case 'T':
            {
              String amFormat = AMFormat;
              string pmFormat = PMFormat;
              // The AM/PM field is as wide as the longer of the two designators, so either one
              // fits in it.
              int amPmMaxLength = Math.Max(amFormat.Length, pmFormat.Length);
              for (int j = 0; j < amPmMaxLength; ++j)
              {
                res.Append('?');
              }
              while (i != format.Length && format[i] == c)
              {
                ++i;
              }
              break;
            }
          case ' ':
            res.Append(" ");
            ++i;
            break;
          case '!':
          case '#':
          case '&':
          case '?':
          case '@':
            res.AppendFormat(";{0}", c);
            ++i;
            break;
          default:
            res.AppendFormat("{0}", c);
            ++i;
            break;
        }
      }

      return res.ToString();
    }

    /// <summary>   Makes date time mask. </summary>
    ///
    /// <param name="datePattern">  The date pattern. </param>
    /// <param name="timePattern">  The time pattern. </param>
    ///
    /// <returns>   The date time mask. </returns>

    internal static string MakeDateTimeMask(string datePattern, string timePattern)
    {
      StringBuilder res = new StringBuilder(MakeDateMask(datePattern));
      res.Append(' ');
      res.Append(MakeTimeMask(timePattern));
      return res.ToString();
    }

    /// <summary>   Makes date time mask. </summary>
    ///
    /// <param name="dateTimePattern">  The date time pattern. </param>
    ///
    /// <returns>   The date time mask. </returns>

    internal static string MakeDateTimeMask(string dateTimePattern)
    {
      StringBuilder res = new StringBuilder();
      // This builds one mask from a combined pattern. Because the pattern is uppercased, 'M'
      // cannot tell month from minute, and either one gives a two-digit field.
      string format = dateTimePattern.ToUpper(CultureInfo.InvariantCulture);
      char c;
      char dateSeparator = DateTimeFormatInfo.CurrentInfo.DateSeparator[0];
      bool right_to_left = false;
      if (!ShouldForceLtoR())
      {
        right_to_left = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
      }

      if (right_to_left)
      {
        res.Append('\u200F');
      }

      int i = 0;
      while (i != format.Length)
      {
        c = format[i];
        switch (c)
        {
          case 'D':
          case 'H':
          case 'M':
          case 'S':
            res.Append("##");
            for (; i != format.Length && format[i] == c; ++i)
              ;
            break;
          case 'Y':
            res.Append("####");
            for (; i != format.Length && format[i] == c; ++i)
              ;
            break;
          case 'A':
          case 'T':
            {
              String amFormat = AMFormat;
              string pmFormat = PMFormat;
              int amPmMaxLength = Math.Max(amFormat.Length, pmFormat.Length);
              for (int j = 0; j < amPmMaxLength; ++j)
              {
                res.Append('?');
              }
              while (i != format.Length && format[i] == c)
              {
                ++i;
              }
              break;
            }
          case '!':
          case '#':
          case '&':
          case '?':
          case '@':
            res.AppendFormat(";{0}", c);
            ++i;
            break;
          default:
            if (right_to_left && dateSeparator == c)
            {
              res.AppendFormat("\u200F{0}", c);
            }
            else
            {
              res.AppendFormat("{0}", c);
            }
            ++i;
            break;
        }
      }

      return res.ToString();
    }

    /// <summary>   Makes date mask. </summary>
    ///
    /// <returns>   The date mask. </returns>

    internal static string MakeDateMask()
    {
      return MakeDateMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
    }

    /// <summary>   Makes date time mask. </summary>
    ///
    /// <returns>   The date time mask. </returns>

    internal static string MakeDateTimeMask()
    {
      return MakeDateTimeMask(DateTimeFormatInfo.CurrentInfo.ShortDatePattern, DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
    }

    /// <summary>   Makes time mask. </summary>
    ///
    /// <returns>   The time mask. </returns>

    internal static string MakeTimeMask()
    {
      return MakeTimeMask(DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
    }

    /// <summary>   Gets the am format. </summary>
    ///
    /// <value> The am format. </value>

    internal static String AMFormat
    {
      get
      {
        return DateTimeFormatInfo.CurrentInfo.AMDesignator;
      }
    }

    /// <summary>   Gets the pm format. </summary>
    ///
    /// <value> The pm format. </value>

    internal static string PMFormat
    {
      get
      {
        return DateTimeFormatInfo.CurrentInfo.PMDesignator;
      }
    }
  }
}
