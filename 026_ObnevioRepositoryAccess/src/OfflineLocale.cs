/*
 * Formats, parses and converts times for a culture and time zone held locally instead of fetched
 * from a server session. The constructor resolves a culture name and an Olson time zone ID into a
 * CultureInfo and a TimeZoneInfo, using LocaleData's Olson/Windows ID mapping, and derives a
 * calendar name, a currency code and the language code stored in TokenSpelling. Format,
 * FormatCurrency, FormatCustom and Parse all read the one culture field, which FormatCurrency may
 * replace with a writable clone before temporarily changing its currency symbol. FormatCustom
 * rewrites CLDR date patterns into .NET patterns, and Clone copies state through a private
 * constructor.
 */
using System;
using System.Globalization;
using System.Text;

using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   Describes a locale which is not associated with a remote server session.
    /// </summary>
    public sealed class OfflineLocale : MarshalByRefObject, ILfLocale, ICloneable, IDisposable
    {
        /// <summary>
        /// Culture used by every format and parse call. It is read-only when it comes from
        /// GetCultureInfo, and writable once LocaleName assigns a new CultureInfo or FormatCurrency
        /// clones it.
        /// </summary>
        private CultureInfo locale;
        /// <summary>
        /// Time zone used by ToLocalTime and ToUniversalTime. Every path that assigns it also
        /// assigns olsonTzid, so the two describe the same zone.
        /// </summary>
        private TimeZoneInfo tz;
        /// <summary>
        /// Olson form of the zone ID, returned by TimeZoneId. For the machine's local zone it comes
        /// from mapping the Windows ID back through LocaleData.
        /// </summary>
        private string olsonTzid;

        /// <summary>
        /// CLDR-style calendar name, derived once in the constructor from the culture's calendar
        /// type.
        /// </summary>
        private string calendarType;
        /// <summary>
        /// Currency code looked up from the region part of the culture name. It stays null when the
        /// name has no hyphen.
        /// </summary>
        private string currency;


        /// <summary>
        ///   Default constructor.
        /// </summary>
        public OfflineLocale()
            : this(null, null)
        {
        }

        /// <summary>
        ///   Constructs an offline locale for the specified locale name and time zone.
        /// </summary>
        /// <param name="localeName">A locale name such as "en-US".</param>
        /// <param name="tzid">An Olson time zone ID such as "America/New_York".</param>
        /// <exception cref="ArgumentException">
        ///   <para><paramref name="localeName"/> is incorrectly formatted.
        ///   -or-
        ///   <paramref name="tzid"/> is not a recognized time zone ID.</para>
        /// </exception>
        public OfflineLocale(string localeName, string tzid)
        {
            // A null or empty name falls back to the thread's current culture.
            if (String.IsNullOrEmpty(localeName))
            {
                localeName = CultureInfo.CurrentCulture.Name;
            }
            else
            {
                // Underscore-separated names are normalized to the hyphenated form .NET expects,
                // so "en_US" becomes "en-US".
                localeName = localeName.Replace('_', '-');
            }
            // GetCultureInfo returns a cached read-only instance and throws
            // CultureNotFoundException, an ArgumentException, for names it cannot resolve. The
            // read-only state is why FormatCurrency clones the culture before editing it.
            locale = CultureInfo.GetCultureInfo(localeName);

            if (String.IsNullOrEmpty(tzid))
            {
                tz = TimeZoneInfo.Local;
                // The Windows ID of the local zone is mapped back so that TimeZoneId reports the
                // Olson form, not the Windows one.
                olsonTzid = LocaleData.GetOlsonTzidFromWindows(tz.Id);
            }
            else
            {
                // FindSystemTimeZoneById needs the Windows ID, so the Olson ID is translated
                // first. A null result means LocaleData has no mapping, and it is reported as
                // ArgumentException before any system lookup.
                string windowsTzid = LocaleData.GetWindowsTzidFromOlson(tzid);
                if (windowsTzid == null)
                {
                    throw new ArgumentException("Unrecognized time zone ID.", "tzid");
                }
                tz = TimeZoneInfo.FindSystemTimeZoneById(windowsTzid);
                // The caller's Olson ID is kept as given instead of being derived back from the
                // Windows zone.
                olsonTzid = tzid;
            }

            // Maps the culture's calendar type to a CLDR calendar identifier. For example, a
            // culture whose calendar is ThaiBuddhistCalendar yields "buddhist".
            Type calType = locale.Calendar.GetType();
            if (calType == typeof(GregorianCalendar))
            {
                calendarType = "gregorian";
            }
            else if (calType == typeof(UmAlQuraCalendar))
            {
                calendarType = "islamic-saudi";
            }
            else if (calType == typeof(HijriCalendar))
            {
                calendarType = "islamic-civil";
            }
            else if (calType == typeof(JapaneseCalendar))
            {
                calendarType = "japanese";
            }
            else if (calType == typeof(TaiwanCalendar))
            {
                calendarType = "roc";
            }
            else if (calType == typeof(ThaiBuddhistCalendar))
            {
                calendarType = "buddhist";
            }
            else if (calType == typeof(HebrewCalendar))
            {
                calendarType = "hebrew";
            }
            else if (calType == typeof(PersianCalendar))
            {
                calendarType = "persian";
            }
            else if (calType == typeof(ChineseLunisolarCalendar))
            {
                calendarType = "chinese";
            }
            else if (calType == typeof(KoreanLunisolarCalendar))
            {
                calendarType = "dangi";
            }
            else
            {
                // Calendar types not listed above, such as lunisolar calendars other than Chinese
                // and Korean, are reported as gregorian.
                calendarType = "gregorian";
            }

            // Only the language part is kept, e.g. "de" for "de-AT".
            TokenSpelling = locale.TwoLetterISOLanguageName;

            // The region is taken as the two characters after the last hyphen: "zh-Hans-CN" gives
            // "CN" and "en-US" gives "US". A neutral name like "fr" has no hyphen and leaves
            // currency null.
            int i = locale.Name.LastIndexOf('-');
            if (i != -1)
            {
                currency = LocaleData.GetCurrencyCodeFromCountry(locale.Name.Substring(i + 1, 2));
            }
        }

        /// <exception cref="ArgumentException">
        ///   <paramref name="value"/> is not a recognized calendar type.
        /// </exception>
        public string CalendarType
        {
            // Fixed at construction; changing LocaleName does not recompute it.
            get { return calendarType; }
            set
            {
                // Null is rejected; assigning the value already held leaves the object unchanged.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (value != calendarType)
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <exception cref="ArgumentException">
        ///   <paramref name="value"/> is not a recognized currency code.
        /// </exception>
        public string Currency
        {
            // Derived from the culture's region in the constructor. FormatCurrency compares a
            // requested code against it to decide whether a symbol swap is needed.
            get { return currency; }
            set
            {
                // As with CalendarType, null is rejected and the current code is accepted without
                // change.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (value != currency)
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <exception cref="ArgumentException">
        ///   <paramref name="value"/> is not a correctly formatted locale name.
        /// </exception>
        public string LocaleName
        {
            // Name of the current culture, including a writable clone made by FormatCurrency,
            // which keeps the same name.
            get { return locale.Name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Equal names are skipped, so the existing culture instance, cloned or not, is
                // kept.
                if (value != locale.Name)
                {
                    // The constructor throws CultureNotFoundException for unknown names before the
                    // field is replaced, so a failed assignment keeps the old culture. Only the
                    // culture changes; calendarType, currency and TokenSpelling keep their
                    // constructor values.
                    CultureInfo newLocale = new CultureInfo(value);
                    locale = newLocale;
                }
            }
        }

        /// <exception cref="ArgumentException">
        ///   <paramref name="value"/> is not a recognized time zone ID.
        /// </exception>
        public string TimeZoneId
        {
            // Returns the Olson ID, not the Windows ID that tz carries.
            get { return olsonTzid; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (value != olsonTzid)
                {
                    // After the null check this branch only sees an empty value, which resets to
                    // the machine's local zone the same way the constructor does.
                    if (String.IsNullOrEmpty(value))
                    {
                        tz = TimeZoneInfo.Local;
                        olsonTzid = LocaleData.GetOlsonTzidFromWindows(tz.Id);
                        return;
                    }

                    // The new zone is looked up into a local variable first, so a failing lookup
                    // leaves both tz and olsonTzid unchanged.
                    TimeZoneInfo newTimeZone = TimeZoneInfo.FindSystemTimeZoneById(
                        LocaleData.GetWindowsTzidFromOlson(value));
                    tz = newTimeZone;
                    olsonTzid = value;
                }
            }
        }

        /// <summary>
        /// Set to the two-letter language code in the constructor and copied by Clone; nothing else
        /// in this class reads it.
        /// </summary>
        public string TokenSpelling { get; set; }


        /// <inheritdoc />
        public object Clone()
        {
            // Copies state through the private constructor, which shares read-only cultures and
            // the TimeZoneInfo but clones a writable culture.
            return new OfflineLocale(this);
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }

        #region Format Functions

        /// <inheritdoc />
        /// <exception cref="ArgumentException">
        ///   <paramref name="localeFormat"/> is not valid for the specified data type.
        /// </exception>
        public string Format(object value, LocaleFormat localeFormat)
        {
            // Null is rejected up front because every branch below either converts the value or
            // calls GetType on it.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The four date formats go through Convert.ToDateTime with the culture, so DateTime
            // values pass through and strings are parsed. The standard d, D, g and f patterns then
            // apply.
            if (localeFormat == LocaleFormat.ShortDate)
            {
                return Convert.ToDateTime(value, locale).ToString("d", locale);
            }
            if (localeFormat == LocaleFormat.LongDate)
            {
                return Convert.ToDateTime(value, locale).ToString("D", locale);
            }
            if (localeFormat == LocaleFormat.ShortDateTime)
            {
                return Convert.ToDateTime(value, locale).ToString("g", locale);
            }
            if (localeFormat == LocaleFormat.LongDateTime)
            {
                return Convert.ToDateTime(value, locale).ToString("f", locale);
            }

            // The exact runtime type selects a cast branch below; anything unmatched falls back to
            // a Convert call with the culture.
            Type dataType = value.GetType();
            if (localeFormat == LocaleFormat.ShortTime)
            {
                // DateTimeOffset is formatted directly so its own clock time and offset are used.
                if (dataType == typeof(DateTimeOffset))
                {
                    return ((DateTimeOffset)value).ToString("t", locale);
                }

                DateTime dt;
                if (dataType == typeof(DateTime))
                {
                    dt = (DateTime)value;
                }
                else if (dataType == typeof(TimeOfDay))
                {
                    // TimeOfDay is turned into a DateTime through ToDateTime(DateTime.Now) so that
                    // the standard "t" pattern can apply.
                    dt = ((TimeOfDay)value).ToDateTime(DateTime.Now);
                }
                else
                {
                    dt = Convert.ToDateTime(value, locale);
                }
                return dt.ToString("t", locale);
            }
            if (localeFormat == LocaleFormat.LongTime)
            {
                // Same type dispatch as ShortTime, using the long time pattern "T".
                if (dataType == typeof(DateTimeOffset))
                {
                    return ((DateTimeOffset)value).ToString("T", locale);
                }

                DateTime dt;
                if (dataType == typeof(DateTime))
                {
                    dt = (DateTime)value;
                }
                else if (dataType == typeof(TimeOfDay))
                {
                    dt = ((TimeOfDay)value).ToDateTime(DateTime.Now);
                }
                else
                {
                    dt = Convert.ToDateTime(value, locale);
                }
                return dt.ToString("T", locale);
            }

            if (localeFormat == LocaleFormat.GeneralNumber)
            {
                if (dataType == typeof(int))
                {
                    return ((int)value).ToString("g", locale);
                }
                if (dataType == typeof(long))
                {
                    return ((long)value).ToString("g", locale);
                }
                if (dataType == typeof(short))
                {
                    return ((short)value).ToString("g", locale);
                }
                if (dataType == typeof(uint))
                {
                    return ((uint)value).ToString("g", locale);
                }
                if (dataType == typeof(ulong))
                {
                    return ((ulong)value).ToString("g", locale);
                }
                if (dataType == typeof(ushort))
                {
                    return ((ushort)value).ToString("g", locale);
                }
                if (dataType == typeof(double))
                {
                    return ((double)value).ToString("g", locale);
                }
                if (dataType == typeof(float))
                {
                    return ((float)value).ToString("g", locale);
                }
                if (dataType == typeof(decimal))
                {
                    return ((decimal)value).ToString("g", locale);
                }
                if (dataType == typeof(byte))
                {
                    return ((byte)value).ToString("g", locale);
                }

                return Convert.ToDouble(value, locale).ToString("g", locale);
            }

            // Precision is fixed per type: 13 fraction digits for double, 5 for float, 14 for
            // decimal, and the default 6 otherwise. Trailing zeros are trimmed below.
            if (localeFormat == LocaleFormat.Scientific)
            {
                string strValNoZeroes;
                if (dataType == typeof(double))
                {
                    strValNoZeroes = ((double)value).ToString("E13", locale);
                }
                else if (dataType == typeof(float))
                {
                    strValNoZeroes = ((float)value).ToString("E5", locale);
                }
                else if (dataType == typeof(decimal))
                {
                    strValNoZeroes = ((decimal)value).ToString("E14", locale);
                }
                else
                {
                    strValNoZeroes = Convert.ToDouble(value, locale).ToString("E", locale);
                }

                // Trims zeros before the exponent marker and drops a separator left dangling, then
                // rewrites the exponent without sign padding. For a double 1234.5,
                // "1.2345000000000E+003" becomes "1.2345E3", and 2.0 becomes "2E0".
                int i = strValNoZeroes.IndexOf('E');
                int j = i;
                while (strValNoZeroes[j - 1] == '0')
                {
                    j--;
                }
                // Removes the separator when all fraction digits were zeros, so the mantissa never
                // ends in a bare separator.
                if (strValNoZeroes[j - 1] == locale.NumberFormat.NumberDecimalSeparator[0])
                {
                    j--;
                }
                // Int32.Parse accepts the leading sign and zeros, so "+003" gives 3 and "-005"
                // gives -5.
                int exponent = Int32.Parse(strValNoZeroes.Substring(i + 1), locale);
                return strValNoZeroes.Substring(0, j) + "E" + exponent.ToString(locale);
            }

            if (localeFormat == LocaleFormat.Percent)
            {
                // The value is not multiplied by 100: 12.5 is shown as 12.5 with a percent symbol.
                // This matches Parse, which returns the number without the symbol.
                double dVal = Convert.ToDouble(value, locale);
                bool isNegative = dVal < 0;
                // The sign is set aside so that trimming works on the absolute value and the
                // culture's negative pattern decides where the sign goes.
                dVal = Math.Abs(dVal);

                // Five fixed fraction digits are written and then trimmed. For example, 12.5 gives
                // "12.50000" and then "12.5", and 3 gives "3.00000", then "3.", then "3".
                string strVal = dVal.ToString("F5", locale);
                int j = strVal.Length;
                while (j > 0 && strVal[j - 1] == '0')
                {
                    j--;
                }
                if (strVal[j - 1] == locale.NumberFormat.PercentDecimalSeparator[0])
                {
                    j--;
                }
                if (j != strVal.Length)
                {
                    strVal = strVal.Substring(0, j);
                }

                if (!isNegative)
                {
                    // PercentPositivePattern 1 is "n%", 2 is "%n" and 3 is "% n"; pattern 0 and
                    // any unlisted value give "n %". For 12.5 under pattern 1 the result is
                    // "12.5%".
                    switch (locale.NumberFormat.PercentPositivePattern)
                    {
                    case 1:
                        return strVal + locale.NumberFormat.PercentSymbol;
                    case 2:
                        return locale.NumberFormat.PercentSymbol + strVal;
                    case 3:
                        return locale.NumberFormat.PercentSymbol + " " + strVal;
                    default:
                        return strVal + " " + locale.NumberFormat.PercentSymbol;
                    }
                }
                else
                {
                    // Builds each .NET PercentNegativePattern layout by hand from the trimmed
                    // digits; for example, -3 under pattern 1 yields "-3%". Pattern 0 and unknown
                    // values give "-n %".
                    switch (locale.NumberFormat.PercentNegativePattern)
                    {
                    case 0:
                        return locale.NumberFormat.NegativeSign + strVal + " " + locale.NumberFormat.PercentSymbol;
                    case 1:
                        return locale.NumberFormat.NegativeSign + strVal + locale.NumberFormat.PercentSymbol;
                    case 2:
                        return locale.NumberFormat.NegativeSign + locale.NumberFormat.PercentSymbol + strVal;
                    case 3:
                        return locale.NumberFormat.PercentSymbol + locale.NumberFormat.NegativeSign + strVal;
                    case 4:
                        return locale.NumberFormat.PercentSymbol + strVal + locale.NumberFormat.NegativeSign;
                    case 5:
                        return strVal + locale.NumberFormat.NegativeSign + locale.NumberFormat.PercentSymbol;
                    case 6:
                        return strVal + locale.NumberFormat.PercentSymbol + locale.NumberFormat.NegativeSign;
                    case 7:
                        return locale.NumberFormat.NegativeSign + locale.NumberFormat.PercentSymbol + " " + strVal;
                    case 8:
                        return strVal + " " + locale.NumberFormat.PercentSymbol + locale.NumberFormat.NegativeSign;
                    case 9:
                        return locale.NumberFormat.PercentSymbol + " " + strVal + locale.NumberFormat.NegativeSign;
                    case 10:
                        return locale.NumberFormat.PercentSymbol + " " + locale.NumberFormat.NegativeSign + strVal;
                    case 11:
                        return strVal + locale.NumberFormat.NegativeSign + " " + locale.NumberFormat.PercentSymbol;
                    default:
                        return locale.NumberFormat.NegativeSign + strVal + " " + locale.NumberFormat.PercentSymbol;
                    }
                }
            }

            if (localeFormat == LocaleFormat.Currency)
            {
                // A null currency skips the symbol swap, so this uses the culture's own symbol.
                return FormatCurrency(value, null);
            }

            // Reached for any LocaleFormat value not handled above.
            throw new ArgumentException("Unrecognized or unsupported LocaleFormat value", "localeFormat");
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">
        ///   <para><paramref name="value"/> is not an object returned from <see cref="Parse"/> using a currency format.</para>
        ///   <para>-or-</para>
        ///   <para><paramref name="currency"/> is not a recognized currency code.</para>
        /// </exception>
        /// <exception cref="FormatException">
        ///   <paramref name="currency"/> is not a correctly formatted currency name.
        /// </exception>
        public string FormatCurrency(object value, string currency)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // A non-null value marks that the symbol was swapped and must be restored in the
            // finally block.
            string oldCurrencySymbol = null;
            // A code equal to this locale's Currency, or the word "LOCALE", keeps the culture's
            // symbol. Any other code is written literally as the symbol, so "EUR" under en-US
            // gives "EUR1,234.50" for 1234.5.
            if (currency != null && currency != Currency && currency != "LOCALE")
            {
                // Cultures from GetCultureInfo are read-only, and setting their NumberFormat
                // throws, so the field is replaced by a writable clone. The clone stays in place
                // afterwards, and later calls edit it directly.
                if (locale.IsReadOnly)
                {
                    locale = (CultureInfo)locale.Clone();
                }
                oldCurrencySymbol = locale.NumberFormat.CurrencySymbol;
                locale.NumberFormat.CurrencySymbol = currency;
            }

            try
            {
                // Same exact-type dispatch as Format. Unmatched types go through
                // Convert.ToDecimal, so numeric strings are parsed with the culture.
                Type dataType = value.GetType();
                if (dataType == typeof(int))
                {
                    return ((int)value).ToString("c", locale);
                }
                if (dataType == typeof(long))
                {
                    return ((long)value).ToString("c", locale);
                }
                if (dataType == typeof(short))
                {
                    return ((short)value).ToString("c", locale);
                }
                if (dataType == typeof(uint))
                {
                    return ((uint)value).ToString("c", locale);
                }
                if (dataType == typeof(ulong))
                {
                    return ((ulong)value).ToString("c", locale);
                }
                if (dataType == typeof(ushort))
                {
                    return ((ushort)value).ToString("c", locale);
                }
                if (dataType == typeof(double))
                {
                    return ((double)value).ToString("c", locale);
                }
                if (dataType == typeof(float))
                {
                    return ((float)value).ToString("c", locale);
                }
                if (dataType == typeof(decimal))
                {
                    return ((decimal)value).ToString("c", locale);
                }
                if (dataType == typeof(byte))
                {
                    return ((byte)value).ToString("c", locale);
                }

                return Convert.ToDecimal(value, locale).ToString("c", locale);
            }
            finally
            {
                // Restores the symbol even when formatting throws, so the culture that other calls
                // read does not keep the swapped symbol.
                if (oldCurrencySymbol != null)
                {
                    locale.NumberFormat.CurrencySymbol = oldCurrencySymbol;
                }
            }
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">
        ///   <paramref name="pattern"/> is <see langword="null"/>
        ///   -or-
        ///   <paramref name="value"/> is not a recognized numeric or date/time value
        /// </exception>
        /// <exception cref="FormatException">
        ///   <paramref name="pattern"/> is not a valid format pattern.
        /// </exception>
        public string FormatCustom(object value, string pattern)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }
            // An empty pattern returns an empty string before the type check, so even unsupported
            // value types do not throw here.
            if (pattern.Length == 0)
            {
                return "";
            }

            Type dataType = value.GetType();
            if (dataType == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;
                // UTC values are first shifted into this locale's zone; Local and Unspecified
                // values are formatted as they are.
                if (dt.Kind == DateTimeKind.Utc)
                {
                    dt = ToLocalTime(dt);
                }

                // The pattern is CLDR syntax and is rewritten into a .NET custom pattern, e.g.
                // "h:mm a" becomes "h\:mm tt".
                string dotNetPattern = ConvertCldrDatePatternToDotNet(pattern);
                return dt.ToString(dotNetPattern, locale);
            }
            if (dataType == typeof(DateTimeOffset))
            {
                string dotNetPattern = ConvertCldrDatePatternToDotNet(pattern);
                // DateTimeOffset keeps its own offset; no zone conversion is applied.
                return ((DateTimeOffset)value).ToString(dotNetPattern, locale);
            }
            if (dataType == typeof(TimeOfDay))
            {
                string dotNetPattern = ConvertCldrDatePatternToDotNet(pattern);
                return ((TimeOfDay)value).ToDateTime(DateTime.Now).ToString(dotNetPattern, locale);
            }

            // For numbers, the CLDR currency sign ¤ is replaced by the culture's symbol, and the
            // rest of the pattern is used as a .NET numeric format string unchanged.
            pattern = pattern.Replace("¤", locale.NumberFormat.CurrencySymbol);
            if (dataType == typeof(int))
            {
                return ((int)value).ToString(pattern, locale);
            }
            if (dataType == typeof(long))
            {
                return ((long)value).ToString(pattern, locale);
            }
            if (dataType == typeof(short))
            {
                return ((short)value).ToString(pattern, locale);
            }
            if (dataType == typeof(uint))
            {
                return ((uint)value).ToString(pattern, locale);
            }
            if (dataType == typeof(ulong))
            {
                return ((ulong)value).ToString(pattern, locale);
            }
            if (dataType == typeof(ushort))
            {
                return ((ushort)value).ToString(pattern, locale);
            }
            if (dataType == typeof(double))
            {
                return ((double)value).ToString(pattern, locale);
            }
            if (dataType == typeof(float))
            {
                return ((float)value).ToString(pattern, locale);
            }
            if (dataType == typeof(decimal))
            {
                return ((decimal)value).ToString(pattern, locale);
            }
            if (dataType == typeof(byte))
            {
                return ((byte)value).ToString(pattern, locale);
            }

            // Types outside the date and numeric lists are rejected, e.g. a string value.
            throw new ArgumentException("Unsupported data type.", "value");
        }

        /// <inheritdoc />
        /// <exception cref="ArgumentException">
        ///   <paramref name="format"/> does not represent a numeric, date/time, or currency format
        /// </exception>
        /// <exception cref="FormatException">
        ///   <paramref name="strVal"/> is not correctly formatted as the specified data type.
        /// </exception>
        public object Parse(string strVal, LocaleFormat format)
        {
            if (strVal == null)
            {
                throw new ArgumentNullException("strVal");
            }

            switch (format)
            {
            case LocaleFormat.ShortDate:
            case LocaleFormat.LongDate:
            case LocaleFormat.ShortDateTime:
            case LocaleFormat.LongDateTime:
                // The specific pattern is not enforced: all four date formats parse the text the
                // same way, using the culture's date conventions.
                return DateTime.Parse(strVal, locale);

            case LocaleFormat.ShortTime:
            case LocaleFormat.LongTime:
                // Time formats return a TimeOfDay built from the parsed DateTime; the parser also
                // accepts a date part in the text.
                return TimeOfDay.FromDateTime(DateTime.Parse(strVal, locale));

            case LocaleFormat.GeneralNumber:
                // Number style allows group separators and a sign but no exponent. Scientific uses
                // Float instead, so "1.2345E3" parses to 1234.5.
                return Double.Parse(strVal, NumberStyles.Number, locale);
            case LocaleFormat.Scientific:
                return Double.Parse(strVal, NumberStyles.Float, locale);
            case LocaleFormat.Percent:
                // Only the '%' character is stripped and the value is not divided by 100, so "12.5
                // %" returns 12.5, the inverse of Format's Percent branch. Float allows the
                // trailing space left behind.
                return Double.Parse(strVal.Replace("%", ""), NumberStyles.Float, locale);
            case LocaleFormat.Currency:
                // Currency style accepts the culture's currency symbol and grouping; the result is
                // a double, not a decimal.
                return Double.Parse(strVal, NumberStyles.Currency, locale);

            default:
                throw new ArgumentException("Unrecognized or unsupported LocaleFormat value", "localeFormat");
            }
        }

        #endregion

        #region Date and Time Functions

        /// <inheritdoc />
        public TimeOfDay ToLocalTime(TimeOfDay time)
        {
            // Passes DateTime.UtcNow to ToDateTime, so the conversion uses the zone's offset in
            // force at the current moment.
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(time.ToDateTime(DateTime.UtcNow), tz);
            return TimeOfDay.FromDateTime(localTime);
        }

        /// <inheritdoc />
        public DateTime ToLocalTime(DateTime dateTime)
        {
            // ConvertTimeFromUtc throws for a Local kind, so Local values are returned as they
            // are; Unspecified values are treated as UTC.
            if (dateTime.Kind == DateTimeKind.Local)
            {
                return dateTime;
            }

            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, tz);
        }

        /// <inheritdoc />
        public TimeOfDay ToUniversalTime(TimeOfDay time)
        {
            // Passes the machine's local clock (DateTime.Now) to ToDateTime, then treats the
            // result as wall time in tz.
            DateTime universalTime = TimeZoneInfo.ConvertTimeToUtc(time.ToDateTime(DateTime.Now), tz);
            return TimeOfDay.FromDateTime(universalTime);
        }

        /// <inheritdoc />
        public DateTime ToUniversalTime(DateTime dateTime)
        {
            // Utc values are returned unchanged; other kinds are treated as wall time in this
            // locale's zone.
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime;
            }

            return TimeZoneInfo.ConvertTimeToUtc(dateTime, tz);
        }

        #endregion

        /// <summary>
        /// Walks the CLDR pattern one character at a time. Letters with a direct .NET equivalent
        /// are copied one by one, so run lengths carry over ("yyyy" stays "yyyy"), and everything
        /// else is escaped so .NET treats it as literal text.
        /// </summary>
        internal static string ConvertCldrDatePatternToDotNet(string cldr)
        {
            if (String.IsNullOrEmpty(cldr))
            {
                // Null or empty input comes back unchanged.
                return cldr;
            }

            StringBuilder dotNet = new StringBuilder(cldr.Length);
            for (int i = 0; i < cldr.Length; i++)
            {
                switch (cldr[i])
                {
                // Any run of 'a' maps to a single "tt" AM/PM designator.
                case 'a':
                    while (i + 1 < cldr.Length && cldr[i + 1] == 'a')
                    {
                        i++;
                    }
                    dotNet.Append("tt");
                    break;

                case 'H':
                    dotNet.Append('H');
                    break;

                case 'h':
                    dotNet.Append('h');
                    break;

                case 'm':
                    dotNet.Append('m');
                    break;

                case 's':
                    dotNet.Append('s');
                    break;

                case 'y':
                    dotNet.Append('y');
                    break;

                // 'L' and 'M' both map to 'M', so "LLLL" becomes "MMMM".
                case 'L':
                case 'M':
                    dotNet.Append('M');
                    break;

                case 'G':
                    // Era maps to .NET's 'g'.
                    dotNet.Append('g');
                    break;

                // One to three 'E' become "ddd", and a fourth adds a 'd': "EEEE" consumes three
                // extra characters and yields "dddd". A fifth 'E' starts a new run.
                case 'E':
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'E')
                    {
                        i++;
                    }
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'E')
                    {
                        i++;
                    }
                    dotNet.Append("ddd");
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'E')
                    {
                        i++;
                        dotNet.Append('d');
                    }
                    break;

                // 'c' runs are handled exactly like 'E' runs.
                case 'c':
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'c')
                    {
                        i++;
                    }
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'c')
                    {
                        i++;
                    }
                    dotNet.Append("ddd");
                    if (i + 1 < cldr.Length && cldr[i + 1] == 'c')
                    {
                        i++;
                        dotNet.Append('d');
                    }
                    break;

                case 'd':
                    dotNet.Append('d');
                    break;

                // Every zone run, 'z' here or 'v' below, collapses to a single 'K', .NET's time
                // zone information specifier.
                case 'z':
                    while (i + 1 < cldr.Length && cldr[i + 1] == 'z')
                    {
                        i++;
                    }
                    dotNet.Append('K');
                    break;

                case 'v':
                    while (i + 1 < cldr.Length && cldr[i + 1] == 'v')
                    {
                        i++;
                    }
                    dotNet.Append('K');
                    break;

                // These separators are copied without escaping.
                case ',':
                case '-':
                case '.':
                    dotNet.Append(cldr[i]);
                    break;

                // A doubled quote becomes an escaped literal quote. A quote that is the last
                // character, or that has no closing partner, is also emitted as an escaped quote.
                case '\'':
                    if (i + 1 < cldr.Length && cldr[i + 1] == '\'')
                    {
                        dotNet.Append("\\\'");
                        i++;
                        break;
                    }
                    if (i + 1 == cldr.Length)
                    {
                        dotNet.Append("\\\'");
                        break;
                    }

                    // A quoted run is copied together with both quotes, since .NET custom patterns
                    // also treat '...' as literal text; i then jumps to the closing quote.
                    int end = cldr.IndexOf('\'', i + 1);
                    if (end != -1)
                    {
                        dotNet.Append(cldr, i, end - i + 1);
                        i = end;
                    }
                    else
                    {
                        dotNet.Append("\\\'");
                    }
                    break;

                default:
                    // Other non-whitespace characters are backslash-escaped, so ':' and '/' become
                    // literals instead of the culture's time and date separators. Whitespace is
                    // copied as is.
                    if (!Char.IsWhiteSpace(cldr[i]))
                    {
                        dotNet.Append('\\');
                    }
                    dotNet.Append(cldr[i]);
                    break;
                }
            }

            // A single-character result would be read as a .NET standard format, so it is prefixed
            // with '%'. "d" becomes "%d", the day of the month, instead of the short date pattern.
            if (dotNet.Length == 1)
            {
                dotNet.Insert(0, '%');
            }

            return dotNet.ToString();
        }

        /// <summary>
        /// Used by Clone. A read-only culture is shared because it cannot change, while a writable
        /// one from LocaleName or FormatCurrency is cloned so that symbol swaps on one copy do not
        /// reach the other.
        /// </summary>
        private OfflineLocale(OfflineLocale other)
        {
            if (other.locale.IsReadOnly)
            {
                locale = other.locale;
            }
            else
            {
                locale = (CultureInfo)other.locale.Clone();
            }

            tz = other.tz;
            olsonTzid = other.olsonTzid;

            calendarType = other.calendarType;
            currency = other.currency;

            TokenSpelling = other.TokenSpelling;
        }
    }
}
