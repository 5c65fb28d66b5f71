using System;
using System.Globalization;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Created on demand as a shared instance; the setter lets a subclass replace the default.
    /// </summary>
    class TokenFormatter
    {
        #region Static Fields

        private static TokenFormatter defaultFormatter = null;
        private static IFormatProvider additionalProvider = null;

        #endregion Static Fields

        #region Static Properties

        internal static TokenFormatter DefaultFormatter
        {
            get
            {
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

        internal static IFormatProvider AdditionalProvider
        {
            get { return TokenFormatter.additionalProvider; }
            set { TokenFormatter.additionalProvider = value; }
        }

        #endregion Static Properties

        #region Methods

        public virtual bool TryFormatValue(
            TokenParserMatch parserMatch,
            object value,
            string format,
            out string formattedValue
        )
        {
            bool result = false;
            formattedValue = string.Empty;

            // Get the formatted value.
            decimal numericValue;
            DateTime dateTimeValue;
            // A string that reads as a plain number in the current culture (no group separators,
            // so a date such as 15.05.2024 is not one) is formatted as a number; any other value
            // that parses as a date takes the date path.
            if (!(value is string && decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out numericValue))
                && ConvertToDateTimeValue(value, out dateTimeValue))
            {
                result = TryFormatDateTimeValue(parserMatch, dateTimeValue, format, out formattedValue);
            }
            else if (ConvertToNumericValue(value, out numericValue))
            {
                result = TryFormatNumericValue(parserMatch, numericValue, format, out formattedValue);
            }

            // Fall back on the user to format the value.
            if (!result)
            {
                result = TryFormatValueLastChance(parserMatch, value, format, out formattedValue);
            }

            return result;
        }

        protected virtual bool TryFormatNumericValue(
            TokenParserMatch parserMatch,
            decimal value,
            string format,
            out string formattedValue
        )
        {
            try
            {
                // The D format and H formats without a decimal point need an integer, so the value
                // is converted to Int32 first. A fraction is truncated, and a value out of range
                // throws, which the catch turns into false.
                if (System.Text.RegularExpressions.Regex.IsMatch(format, @"^D\d*$"))
                {
                    formattedValue = decimal.ToInt32(value).ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                }
                else if (format.Contains("H") && !format.Contains("."))
                {
                    formattedValue = decimal.ToInt32(value).ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                }
                else
                {
                    formattedValue = value.ToString(format, GetNumericFormatProvider(parserMatch, value, format));
                }
                
                return true;
            }
            catch
            {
                formattedValue = string.Empty;
                return false;
            }
        }

        protected virtual bool ConvertToNumericValue(
            object value,
            out decimal numericValue
        )
        {
            // Boxed numbers, enums and similar types go through Convert.ToDecimal. An invalid cast
            // or an overflow means the value is not converted.
            if (value is ValueType)
            {
                try
                {
                    numericValue = Convert.ToDecimal(value);
                    return true;
                }
                catch (InvalidCastException)
                {
                } // Fall through to return false.
                catch (OverflowException)
                {
                } // Fall through to return false.

            }
            else if (value is string)
            {
                return decimal.TryParse((string)value, out numericValue);
            }

            // If we get here, could not convert to decimal.
            numericValue = 0;
            return false;
        }

        protected virtual bool ConvertToDateTimeValue(
            object value,
            out DateTime dateTimeValue
        )
        {
            if (value is DateTime)
            {
                dateTimeValue = (DateTime)value;
                return true;
            }

            if (value is string)
            {
                var stringValue = (string)value;

                // try .NET format Date & Time
                var formatString = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                // The exact current-culture patterns come first. NoCurrentDateDefault makes a
                // time-only value fall on 0001-01-01 instead of today.
                if (DateTime.TryParseExact(stringValue, formatString, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                {
                    return true;
                }

                // try .NET format Time
                formatString = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                if (DateTime.TryParseExact(stringValue, formatString, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                {
                    return true;
                }

                // try to parse value with current culture
                if (DateTime.TryParse(stringValue, out dateTimeValue))
                {
                    return true;
                }

                // try current culture
                if (DateTime.TryParse(stringValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTimeValue))
                {
                    return true;
                }

                // try invariant culture
                if (DateTime.TryParse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                {
                    return true;
                }
            }

            // If we get here, could not convert to DateTime.
            dateTimeValue = default(DateTime);
            return false;
        }

        protected virtual bool TryFormatDateTimeValue(
            TokenParserMatch parserMatch,
            DateTime dateTime,
            string format,
            out string formattedValue
        )
        {
            // A null provider makes ToString use the current culture. A format that is not a date
            // format, such as "Q", is reported as not formatted.
            try
            {
                formattedValue = dateTime.ToString(format, GetDateTimeFormatProvider(parserMatch, dateTime, format));
                return true;
            }
            catch (FormatException)
            {
                formattedValue = string.Empty;
                return false;
            }
        }

        protected virtual bool TryFormatValueLastChance(
            TokenParserMatch parserMatch,
            object value,
            string format,
            out string formattedValue
        )
        {
            formattedValue = string.Empty;
            // The default gives up; a subclass can override this to handle values that are neither
            // dates nor numbers.
            return false;
        }

        protected virtual IFormatProvider GetDateTimeFormatProvider(
            TokenParserMatch parserMatch,
            DateTime dateTime,
            string format
        )
        {
            return null;
        }

        protected virtual IFormatProvider GetNumericFormatProvider(
            TokenParserMatch parserMatch,
            decimal value,
            string format
        )
        {
            return null;
        }

        #endregion Methods
    }
}
