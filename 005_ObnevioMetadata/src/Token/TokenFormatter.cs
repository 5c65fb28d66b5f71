using System;
using System.Linq;

namespace Obnevio.Metadata.Token
{
    /// <summary>
    /// Provides the formatting when rendering tokens.
    /// </summary>
    public class TokenFormatter
    {
        private static TokenFormatter defaultFormatter;

        /// <summary>
        /// Gets or sets the default instance of <see cref="TokenFormatter"/>.
        /// </summary>
        public static TokenFormatter DefaultFormatter { 
            get 
            {
                // Lazy creation is not thread-safe, so two threads may each build an instance,
                // though either one is usable. Setting null makes the next get create a fresh
                // default.
                if (defaultFormatter == null)
                {
                    defaultFormatter = new TokenFormatter();
                }
                return defaultFormatter;
            }
            set
            {
                defaultFormatter = value;
            }
        }

        /// <summary>
        /// Gets or sets an additional format provider.
        /// </summary>
        public static IFormatProvider AdditionalProvider { get; set; }

        /// <summary>
        /// Returns a formatted value given an unformatted value and its corresponding format.
        /// </summary>
        /// <param name="parserMatch">The instance of <see cref="TokenParserMatch"/> when formatting.</param>
        /// <param name="value">The unformatted value.</param>
        /// <param name="format">The format of the unformatted value.</param>
        /// <param name="formattedValue">The output formatted value.</param>
        /// <returns>True if <paramref name="formattedValue"/> was changed; otherwise false.</returns>
        public virtual bool TryFormatValue(TokenParserMatch parserMatch, object value, string format, out string formattedValue)
        {
            formattedValue = String.Empty;

            bool valueHasBeenFormatted = false;

            decimal numericValue;
            DateTime dateTimeValue;
            // Dates are tried before numbers, except for a string that reads as a plain number in
            // the current culture (no group separators, so a date such as 15.05.2024 is not one),
            // which is formatted as a number.
            if (!(value is string && Decimal.TryParse((string)value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out numericValue))
                && ConvertToDateTimeValue(value, out dateTimeValue))
            {
                valueHasBeenFormatted = TryFormatDateTimeValue(parserMatch, dateTimeValue, format, out formattedValue);
            }
            else if (ConvertToNumericValue(value, out numericValue))
            {
                valueHasBeenFormatted = TryFormatNumericValue(parserMatch, numericValue, format, out formattedValue);
            }

            // The last-chance hook runs only when neither conversion applied or the typed
            // formatter returned false. It also covers values such as null or reference types that
            // convert to neither.
            if (!valueHasBeenFormatted &&
                TryFormatValueLastChance(parserMatch, value, format, out formattedValue))
            {
                valueHasBeenFormatted = true;
            }
            return valueHasBeenFormatted;
        }

        /// <summary>
        /// Formats <paramref name="value"/> using <paramref name="format"/>.
        /// </summary>
        /// <param name="parserMatch">The <see cref="TokenParserMatch"/> object performing the formatting.</param>
        /// <param name="value">The numeric value to format</param>
        /// <param name="format">The format to use for the numeric value</param>
        /// <param name="formattedValue">The output formatted value.</param>
        /// <returns>True if the formatted value was changed; otherwise false.</returns>
        protected virtual bool TryFormatNumericValue(TokenParserMatch parserMatch, decimal value, string format, out string formattedValue)
        {
            try
            {
                // The standard "D" format, for example "D5", takes the integer path.
                // Decimal.ToInt32 truncates toward zero (3.9 becomes 3) and throws
                // OverflowException outside the Int32 range, which the catch below turns into
                // false.
                if (System.Text.RegularExpressions.Regex.IsMatch(format, @"^D\d*$"))
                {
                    formattedValue = Decimal.ToInt32(value).ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                    return true;
                }

                // Same integer path for a format containing "H" that has no decimal point, such as
                // "#H"; a format with fraction digits, such as "0.00 HKD", keeps them. The check is
                // case-sensitive, so "d" and "h" fall through to decimal formatting.
                if (format.Contains("H") && !format.Contains("."))
                {
                    formattedValue = Decimal.ToInt32(value).ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                    return true;
                }

                // A null format throws here, as it does in the Contains checks above, and that
                // exception is caught and reported as not formatted.
                formattedValue = value.ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                return true;
            }
            catch (Exception exception)
            {
                formattedValue = string.Empty;
                BaseProject.TraceDebugError(exception);
                return false;
            }
        }

        /// <summary>
        /// Converts <paramref name="value"/> to a decimal.
        /// </summary>
        /// <param name="value">The value to convert to decimal.</param>
        /// <param name="numericValue">The output decimal value.</param>
        /// <returns><paramref name="value"/> successfully converted to decimal.</returns>
        protected virtual bool ConvertToNumericValue(object value, out decimal numericValue)
        {
            // Any value type goes through Convert.ToDecimal, including bool (true becomes 1) and
            // char, which throws InvalidCastException and is then reported as not numeric. An
            // OverflowException from double or float values out of decimal range, or NaN, is
            // reported the same way.
            if (value is ValueType)
            {
                try
                {
                    numericValue = Convert.ToDecimal((ValueType)value);
                    return true;
                }
                catch (InvalidCastException exception)
                {
                    BaseProject.TraceDebugError(exception);
                }
                catch (OverflowException exception)
                {
                    BaseProject.TraceDebugError(exception);
                }
            }
            else if (value is string)
            {
                // This parse uses the current culture, so "1,5" is read differently depending on
                // the thread culture.
                return Decimal.TryParse((string)value, out numericValue);
            }

            numericValue = 0.0M;
            return false;
        }

        /// <summary>
        /// Converts <paramref name="value"/> to a <see cref="DateTime"/>
        /// </summary>
        /// <param name="value">The value to convert to <see cref="DateTime"/>.</param>
        /// <param name="dateTimeValue">The output <see cref="DateTime"/>.</param>
        /// <returns><paramref name="value"/> successfully converted to a <see cref="DateTime"/>.</returns>

        protected virtual bool ConvertToDateTimeValue(object value, out DateTime dateTimeValue)
        {
            if (value is DateTime)
            {
                dateTimeValue = (DateTime)value;
                return true;
            }

            string dateTimeString = value as string;
            if (dateTimeString != null)
            {
                // Parsers are tried from strictest to loosest. First the exact current-culture
                // short date plus long time, then time only. With NoCurrentDateDefault a time-only
                // string gets the date 0001-01-01 instead of today.
                string dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                if (DateTime.TryParseExact(dateTimeString, dateFormat, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                {
                    return true;
                }

                dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                if (DateTime.TryParseExact(dateTimeString, dateFormat, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                {
                    return true;
                }

                // Both the current-culture TryParse calls give the same result, so a string
                // rejected by the first is also rejected by the second. Only the invariant-culture
                // attempt adds new accepted inputs.
                if (DateTime.TryParse(dateTimeString, out dateTimeValue))
                {
                    return true;
                }

                if (DateTime.TryParse(dateTimeString, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dateTimeValue))
                {
                    return true;
                }

                if (DateTime.TryParse(dateTimeString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTimeValue))
                {
                    return true;
                }
            }

            // Non-string reference types and null are never treated as dates.
            dateTimeValue = new DateTime();
            return false;
        }

        /// <summary>
        /// Formats a <paramref name="dateTime"/> value using <paramref name="format"/>.
        /// </summary>
        /// <param name="parserMatch">The <see cref="TokenParserMatch"/> object performing the formatting.</param>
        /// <param name="dateTime">The <see cref="DateTime"/> value to format.</param>
        /// <param name="format">The format to use when formatting.</param>
        /// <param name="formattedValue">The output formatted value.</param>
        /// <returns>True if the formatted value was changed; otherwise false.</returns>
        protected virtual bool TryFormatDateTimeValue(TokenParserMatch parserMatch, DateTime dateTime, string format, out string formattedValue)
        {
            try
            {
                formattedValue = dateTime.ToString(format, GetDateTimeFormatProvider(parserMatch, dateTime, format));
                return true;
            }
            catch (FormatException exception)
            {
                // A format that is not a date format, such as "Q", is reported as not formatted.
                formattedValue = string.Empty;
                BaseProject.TraceDebugError(exception);
                return false;
            }
        }

        /// <summary>
        /// Formats any value as a last chance.
        /// </summary>
        /// <param name="parserMatch">The <see cref="TokenParserMatch"/> object performing the formatting.</param>
        /// <param name="value">The value to format.</param>
        /// <param name="format">The format to use when formatting.</param>
        /// <param name="formattedValue">The output formatted value.</param>
        /// <returns>True if the formatted value was changed; otherwise false.</returns>
        protected virtual bool TryFormatValueLastChance(TokenParserMatch parserMatch, object value, string format, out string formattedValue)
        {
            formattedValue = String.Empty;
            return false;
        }

        /// <summary>
        /// Gets the <see cref="IFormatProvider"/> to use when formatting dates.
        /// </summary>
        /// <param name="parserMatch">The <see cref="TokenParserMatch"/> object performing the formatting.</param>
        /// <param name="dateTime">The <see cref="DateTime"/> value to format.</param>
        /// <param name="format">The format to use when formatting.</param>
        /// <returns>The <see cref="IFormatProvider"/> to use when formatting dates.</returns>
        protected virtual IFormatProvider GetDateTimeFormatProvider(TokenParserMatch parserMatch, DateTime dateTime, string format)
        {
            // Null makes ToString use the current culture. Override this to supply a culture per
            // match.
            return null;
        }
        /// <summary>
        /// Gets the <see cref="IFormatProvider"/> to use when formatting numbers.
        /// </summary>
        /// <param name="parserMatch">The <see cref="TokenParserMatch"/> object performing the formatting.</param>
        /// <param name="value">The decimal value to format.</param>
        /// <param name="format">The format to use when formatting.</param>
        /// <returns>The <see cref="IFormatProvider"/> to use when formatting numbers.</returns>
        protected virtual IFormatProvider GetNumericFormatProvider(TokenParserMatch parserMatch, decimal value, string format)
        {
            // Null means the current culture is used for numbers. Override this per match or
            // value.
            return null;
        }
    }
}
