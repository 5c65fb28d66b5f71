using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Obnevio
{
    /// <summary>
    /// The default formatter that is used when content parsers specify an output format such as "#,##0.00". 
    /// </summary>
    public class TokenFormatter
    {
        /// <summary>
        /// There is a special case for formats, the special formats are processed by specialized formatters in their own classes.
        /// </summary>
        private static HashSet<string> specialFormats = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Format for displaying the content parser results as HTML encoded output.
        /// </summary>
        public const string HTMLEncodeFormat = "HTML";

        private static TokenFormatter defaultFormatter;

        private static System.IFormatProvider additionalProvider;

        /// <summary>
        /// If this property is set then all content parsers using the DefaultFormatter will have their results formatted by this content formatter.
        /// </summary>
        public static TokenFormatter DefaultFormatter
        {
            get
            {
                if (defaultFormatter == null)
                {
                    defaultFormatter = new TokenFormatter();
                }

                return defaultFormatter;
            }
            set { defaultFormatter = value; }
        }

        /// <summary>
        /// A user may wish to set a custom Supplemental Culture Format Provider to use instead of the normal format providers.
        /// </summary>
        public static System.IFormatProvider AdditionalProvider
        {
            get { return additionalProvider; }
            set { additionalProvider = value; }
        }

        /// <summary>
        /// Most operations, such as Replace, Match, Split, Left, Right, etc. are considered "Formats".
        /// These aren't formatting an output string, but they are applied in the same way as a format.
        /// </summary>
        public static HashSet<string> SpecialFormats
        {
            get { return specialFormats; }
        }

        /// <summary>
        /// If a format is applied to an output, this method is called to apply that formatting.
        /// This method implements the typical formatting section and invokes the formatter's formatting algorithm.
        /// </summary>
        /// <param name="parserMatch">This should be a reference to the Content Parser that is requesting result formatting.</param>
        /// <param name="value">The raw value before formatting.</param>
        /// <param name="format">The format to apply.</param>
        /// <param name="formattedValue">Output: the formatted value. If formatting fails, then the formattedValue will be set to String.Empty</param>
        /// <returns>Returns true if the value is formatted successfully, otherwise false.</returns>
        public virtual bool TryFormatValue(TokenParserMatch parserMatch, object value, string format, out string formattedValue)
        {
            bool valueFormatted = false;
            formattedValue = String.Empty;

            // First check if the format is one of the special formats and return false if so, exit early whenever possible to avoid exceptions.
            if (specialFormats.Contains(format))
            {
                // Format is a special format handled by a different parser.
                return false;
            }

            try
            {
                // Both conversions always run, so a value can count as numeric and as a date at
                // once, for example a string that both Decimal.TryParse and DateTime.TryParse
                // accept.
                decimal numericValue = 0.0M;
                bool isNumeric = ConvertToNumericValue(value, out numericValue);

                DateTime dateTime = DateTime.Now;
                bool isDateTime = ConvertToDateTimeValue(value, out dateTime);

                if (isNumeric && !isDateTime)
                {
                    valueFormatted = this.TryFormatNumericValue(parserMatch, numericValue, format, out formattedValue);
                }
                else if (isDateTime && !isNumeric)
                {
                    valueFormatted = this.TryFormatDateTimeValue(parserMatch, dateTime, format, out formattedValue);
                }
                else if (isDateTime && isNumeric)
                {
                    String numericFormatted, dateformatted;
                    bool numericAttempt = this.TryFormatNumericValue(parserMatch, numericValue, format, out numericFormatted);
                    bool dateAttempt = this.TryFormatDateTimeValue(parserMatch, dateTime, format, out dateformatted);

                    if (dateAttempt && numericAttempt)
                    {
                        valueFormatted = true;

                        /* 
                         * If we can parse the numericFormatted value, or the value from the date, then we can render it as such
                         */
                        decimal parseNumeric;
                        // When both attempts succeed, the numeric text wins if it still parses as
                        // a number under the current culture; otherwise the date text is used if
                        // it parses as a date, and failing both the value counts as unformatted.
                        if (decimal.TryParse(numericFormatted, NumberStyles.Any, CultureInfo.CurrentCulture, out parseNumeric))
                            formattedValue = numericFormatted;
                        else
                        {
                            DateTime parseDateTime;
                            if (DateTime.TryParse(dateformatted, out parseDateTime))
                                formattedValue = dateformatted;
                            else
                            {
                                valueFormatted = false;
                                formattedValue = String.Empty;
                            }
                        }
                    }
                    else if (numericAttempt)
                    {
                        valueFormatted = true;
                        formattedValue = numericFormatted;
                    }
                    else if (dateAttempt)
                    {
                        valueFormatted = true;
                        formattedValue = dateformatted;
                    }
                    else
                    {
                        valueFormatted = false;
                        formattedValue = String.Empty;
                    }
                }

                // Any value left unformatted, including one that is neither numeric nor a date,
                // such as null or a non-numeric object, gets a final chance through the
                // overridable hook.
                if (!valueFormatted)
                {
                    valueFormatted = this.TryFormatValueLastChance(parserMatch, value, format, out formattedValue);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and swallowed so that a bad format never escapes to the
                // caller; the out value keeps whatever was assigned before the throw.
                ExceptionHandler.DiagnosticException(ex);

                return false;
            }

            return valueFormatted;
        }

        /// <summary>
        /// Step 1 of TryFormat: explicitly try to convert from value to numericValue using implicit conversion rules (Will not parse strings).
        /// </summary>
        /// <param name="value">The value to attempt to convert from.</param>
        /// <param name="numericValue">The output, the numericValue.</param>
        /// <returns>True if the conversion was successful, otherwise false.</returns>
        protected virtual bool ConvertToNumericValue(object value, out decimal numericValue)
        {
            // First try to catch any ValueTypes that are numeric with standard safe casting.
            if (value is ValueType)
            {
                try
                {
                    // Convert.ToDecimal turns a bool into 1 or 0 and can throw OverflowException
                    // for very large doubles; only InvalidCastException is caught here, so other
                    // exceptions propagate to TryFormatValue.
                    numericValue = System.Convert.ToDecimal(value);
                    return true;
                }
                catch (InvalidCastException)
                {
                }
            }

            // If the value is a string such as "1.00" then let's also format us some?
            if (value is string)
            {
                // The parse uses the current culture, so "1,5" is read differently depending on
                // where the code runs.
                return Decimal.TryParse((string)value, out numericValue);
            }

            numericValue = 0.0M;
            return false;
        }

        /// <summary>
        /// Step 2 of TryFormat: explicitly try to convert from value to dateTime using implicit conversions. (Will attempt to parse strings).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dateTimeValue"></param>
        /// <returns></returns>
        protected virtual bool ConvertToDateTimeValue(object value, out DateTime dateTimeValue)
        {
            // Explicitly try to cast as a datetime first
            if (value is DateTime)
            {
                dateTimeValue = (DateTime)value;
                return true;
            }

            // If the value is a string such as "10/22/2010 5:10:23 PM" then let's also format us some DateTime for output?
            if (value is string)
            {
                String date = (string)value;

                // Exact patterns are tried before the lenient parses so that text in the current
                // culture's own short date and long time layout is read with that layout rather
                // than guessed.
                string shortDateTime = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                                       CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                // NoCurrentDateDefault makes a time-only match fall on 0001-01-01 instead of
                // today's date.
                if (DateTime.TryParseExact(date, shortDateTime, CultureInfo.CurrentCulture,
                        DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                    return true;

                var longTime = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                if (DateTime.TryParseExact(date, longTime, CultureInfo.CurrentCulture,
                        DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                    return true;

                if (DateTime.TryParse(date, out dateTimeValue))
                    return true;

                if (DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTimeValue))
                    return true;

                // The invariant culture goes last as a fallback for text written in the
                // culture-neutral layout, such as "10/22/2010 5:10:23 PM" on a machine whose
                // culture orders day before month.
                if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                    return true;
            }

            dateTimeValue = default(DateTime);
            return false;
        }

        /// <summary>
        /// Step 3 of TryFormat: Try to format the value as a numeric.
        /// </summary>
        /// <param name="parserMatch"></param>
        /// <param name="value"></param>
        /// <param name="format"></param>
        /// <param name="formattedValue"></param>
        /// <returns></returns>
        protected virtual bool TryFormatNumericValue(TokenParserMatch parserMatch, decimal value, string format, out string formattedValue)
        {
            try
            {
                // Handle the standard D format, and # and 0 formats with an H and no decimal point in it, as being representative of Int32 and don't format any further digits with 
                // the normal numeric format provider.
                if (Regex.IsMatch(format, @"^D\d*$"))
                {
                    formattedValue = decimal.ToInt32(value).ToString(format, this.GetNumericFormatProvider(parserMatch, value, format));
                    return true;
                }
                else if (format.Contains("H") && !format.Contains("."))
                {
                    formattedValue = decimal.ToInt32(value).ToString(format, this.GetNumericFormatProvider(parserMatch, value, format));
                    return true;
                }
                else
                {
                    // A null provider from GetNumericFormatProvider makes ToString fall back to
                    // the current culture.
                    formattedValue = value.ToString(format, this.GetNumericFormatProvider(parserMatch, value, format));
                    return true;
                }
            }
            catch
            {
                formattedValue = String.Empty;
                return false;
            }
        }

        /// <summary>
        /// Step 3 of TryFormat: Try to format the value as a DateTime.
        /// </summary>
        /// <param name="parserMatch"></param>
        /// <param name="value"></param>
        /// <param name="format"></param>
        /// <param name="formattedValue"></param>
        /// <returns></returns>
        protected virtual bool TryFormatDateTimeValue(TokenParserMatch parserMatch, DateTime dateTime, string format, out string formattedValue)
        {
            try
            {
                // "epoch" is matched case-insensitively and yields milliseconds since 1970-01-01
                // UTC, for example 1970-01-01 00:00:01 UTC gives 1000.
                if (String.Equals(format, "epoch", StringComparison.OrdinalIgnoreCase))
                {
                    // epoch format is a special format for converting a DateTime to Epoch time format
                    formattedValue = EpochTimeConverter.DateTimeToEpoch(dateTime).ToString();
                }
                else
                {
                    // Any FormatException from an invalid pattern is caught below and reported as
                    // a failed format rather than thrown.
                    formattedValue = dateTime.ToString(format, this.GetDateTimeFormatProvider(parserMatch, dateTime, format));
                }
                return true; 
            }
            catch
            {
                formattedValue = String.Empty;
                return false;
            }
        }

        /// <summary>
        /// Step 3 of TryFormat: Last chance format, the value has been returned with no successful conversion+formatting, use this formatting method to try to format the value one last time.
        /// </summary>
        /// <param name="parserMatch"></param>
        /// <param name="value"></param>
        /// <param name="format"></param>
        /// <param name="formattedValue"></param>
        /// <returns></returns>
        protected virtual bool TryFormatValueLastChance(TokenParserMatch parserMatch, Object value, string format, out string formattedValue)
        {
            // The base implementation always fails; subclasses override it to handle values that
            // neither numeric nor date formatting could render.
            formattedValue = String.Empty;
            return false;
        }

        /// <summary>
        /// Returns the IFormatProvider to use when a DateTime object is formatted.
        /// </summary>
        /// <param name="dateTime">The DateTime that is being formatted.</param>
        /// <param name="format">The format being used to format the value.</param>
        /// <returns>An IFormatProvider to use when formatting the DateTime object.</returns>
        protected virtual IFormatProvider GetDateTimeFormatProvider(TokenParserMatch parserMatch, DateTime dateTime, string format)
        {
            // Special cases for if the format needs to specialize these operations.
            return null;
        }

        /// <summary>
        /// Returns the IFormatProvider to use when a numeric object is formatted.
        /// </summary>
        /// <param name="value">The value that is being formatted.</param>
        /// <param name="format">The format being used to format the value.</param>
        /// <returns>An IFormatProvider to use when formatting the numeric object.</returns>
        protected virtual IFormatProvider GetNumericFormatProvider(TokenParserMatch parserMatch, Decimal value, string format)
        {
            // Special cases for if the format needs to specialize these operations.

            return null;
        }

        #region EpochTimeConverter class
        /// <summary>
        /// Converts between DateTime and Unix epoch time measured in milliseconds rather than
        /// seconds.
        /// </summary>
        static class EpochTimeConverter
        {

            public static readonly DateTime EpochZero = 
                new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            public static DateTime EpochToDateTimeUtc(long epochMilliseconds)
            {
                return EpochZero.AddMilliseconds(epochMilliseconds);
            }

            public static long DateTimeToEpoch(DateTime dateTime)
            {
                DateTime utc = dateTime;
                // Values of Local or Unspecified kind go through ToUniversalTime, which treats
                // Unspecified as local time before shifting it to UTC.
                if (dateTime.Kind != DateTimeKind.Utc)
                    utc = dateTime.ToUniversalTime();

                // The millisecond difference is rounded to the nearest whole number; a date before
                // 1970 gives a negative result.
                return Convert.ToInt64((utc - EpochZero).TotalMilliseconds);
            }
        }
        #endregion
    }
}
