using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides additional methods to format a number using an Obnevio Fields pattern.
    /// </summary>
    public static class CustomNumberFormatter
    {
        /// <summary> Formats a number according to a given Obnevio Fields pattern and a CultureInfo object. </summary>
        /// <param name="input">The input number to format.</param>
        /// <param name="pattern">A Obnevio Fields pattern.</param>
        /// <param name="locale">A CultureInfo object specifying the number format to use.</param>
        public static string FormatNumber(object input, string pattern, CultureInfo locale)
        {
            RegionInfo region = null;
            try
            {
                // RegionInfo throws for neutral or custom cultures without a region. Those fall
                // back to the "XXX" currency.
                region = new RegionInfo(locale.LCID);
            }
            catch (Exception)
            {
                // The locale has no matching region, use a region with an unknown currency instead
                region = new InvariantRegionInfo();
            }

            // Pattern is just a currency mark, format it directly
            if (pattern == "¤")
            {
                if (input is Decimal)
                {
                    return ((decimal)input).ToString("C", locale);
                }
                else
                {
                    return ((double)input).ToString("C", locale);
                }
            }

            // Pattern is two or three '¤'. Use currency symbol (e.g. XXX) instead of concatenating currency and the pattern.
            if (pattern == "¤¤")
            {
                var modifiedLocale = (CultureInfo)locale.Clone();
                // The culture is cloned because the currency symbol must be changed on a copy and
                // the caller's locale left untouched.
                modifiedLocale.NumberFormat.CurrencySymbol = region.ISOCurrencySymbol;

                if (input is Decimal)
                {
                    return ((decimal)input).ToString("C", modifiedLocale);
                }
                else
                {
                    return ((double)input).ToString("C", modifiedLocale);
                }
            }

            if (pattern == "¤¤¤")
            {
                var modifiedLocale = (CultureInfo)locale.Clone();
                modifiedLocale.NumberFormat.CurrencySymbol = region.CurrencyNativeName + " ";

                if (input is Decimal)
                {
                    return ((decimal)input).ToString("C", modifiedLocale);
                }
                else
                {
                    return ((double)input).ToString("C", modifiedLocale);
                }
            }

            // Now, the pattern contains a currency mark as part of it. Check for the pattern from left and right one at a time.
            string currencyLeft = "";
            string currencyRight = "";
            // Longer markers are checked first, so "¤¤¤" is never taken as "¤" followed by a
            // pattern. Extra '¤' after three are dropped.
            if (pattern.StartsWith("¤¤¤"))
            {
                pattern = pattern.Substring(3);
                currencyLeft = region.CurrencyNativeName + " ";
                while (pattern.StartsWith("¤"))
                {
                    pattern = pattern.Substring(1);
                }
            }
            else if (pattern.StartsWith("¤¤"))
            {
                pattern = pattern.Substring(2);
                currencyLeft = region.ISOCurrencySymbol + " ";
            }
            else if (pattern.StartsWith("¤"))
            {
                pattern = pattern.Substring(1);
                currencyLeft = region.CurrencySymbol;
            }
            if (pattern.EndsWith("¤¤¤"))
            {
                pattern = pattern.Substring(0, pattern.Length - 3);
                currencyRight = region.CurrencyNativeName;
                while (pattern.EndsWith("¤"))
                {
                    pattern = pattern.Substring(0, pattern.Length - 1);
                }
            }
            else if (pattern.EndsWith("¤¤"))
            {
                pattern = pattern.Substring(0, pattern.Length - 2);
                currencyRight = region.ISOCurrencySymbol;
            }
            else if (pattern.EndsWith("¤"))
            {
                pattern = pattern.Substring(0, pattern.Length - 1);
                currencyRight = region.CurrencySymbol;
            }

            //Workaround for bug in languages which .Net does not put a space between the currency symbol and the number when LEFT
            bool useCurrency = !string.IsNullOrEmpty(currencyLeft) || !string.IsNullOrEmpty(currencyRight);
            // The number is formatted with a "C"-style left symbol and no space, so the check
            // below can find the symbol and replace it.
            string tmp = FormatNumberWithoutCurrencyMark(input, pattern, locale, useCurrency);
            if (useCurrency)
            {
                if (!string.IsNullOrEmpty(currencyLeft))
                {
                    // Only the first occurrence of the symbol is replaced, which keeps any other
                    // text in the output unchanged.
                    if (tmp.StartsWith(region.CurrencySymbol) || tmp.StartsWith("-" + region.CurrencySymbol))
                    {
                        Regex ePattern = new Regex(Regex.Escape(region.CurrencySymbol));
                        tmp = ePattern.Replace(tmp, currencyLeft, 1);
                    }
                    else if (tmp.StartsWith("-"))
                    {
                        // When no symbol is present, the currency goes after the minus sign,
                        // giving "-€5" rather than "€-5".
                        tmp = tmp.Insert(1, currencyLeft);
                    }
                    else
                    {
                        tmp = currencyLeft + tmp;
                    }
                }

                if (!string.IsNullOrEmpty(currencyRight))
                    tmp += (currencyRight);
            }
            return tmp;
        }

        /// <summary>Formats a number according to a given Obnevio Fields pattern and a CultureInfo object. </summary>
        /// <param name="input">The input number to format.</param>
        /// <param name="pattern">A Obnevio Fields pattern.</param>
        /// <param name="locale">A CultureInfo object specifying the number format to use.</param>
        private static string FormatNumberWithoutCurrencyMark(object input, string pattern, CultureInfo locale, bool useCurrency = false)
        {
            // Currency mark position: Left with no space
            CultureInfo modifiedLocale = (CultureInfo)locale.Clone();
            // Pattern 0 puts the symbol on the left with no space, and negative pattern 1 gives
            // "-$n". The replacement in FormatNumber expects this layout.
            modifiedLocale.NumberFormat.CurrencyPositivePattern = 0;
            modifiedLocale.NumberFormat.CurrencyNegativePattern = 1;

            // If the pattern is empty, output the number with no format
            if (string.IsNullOrEmpty(pattern))
            {
                if (input is Decimal)
                    return ((decimal)input).ToString(useCurrency ? "C" : "", modifiedLocale);
                else
                    return ((double)input).ToString(useCurrency ? "C" : "", modifiedLocale);
            }

            // Check to see if the pattern is a round pattern.
            long roundToPlace;
            // A pure integer pattern is a rounding unit. A pattern of 0 falls through to the other
            // checks.
            if (long.TryParse(pattern, out roundToPlace))
            {
                // The pattern is a negative number. Do nothing if the pattern is negative.
                // (this is a bug in Obnevio Fields, it does not do any rounding when the pattern is negative)
                if (roundToPlace < 0)
                {
                    if (input is Decimal)
                        return ((decimal)input).ToString(useCurrency ? "C" : "", modifiedLocale);
                    else
                        return ((double)input).ToString(useCurrency ? "C" : "", modifiedLocale);
                }

                // The pattern is a positive number. Round to the nearest multiple of it.
                if (roundToPlace > 0)
                {
                    if (input is Decimal)
                    {
                        // Rounds to the nearest multiple using banker's rounding. For example,
                        // 1250 with pattern 100 gives 12.5, which rounds to 12, so the result is
                        // 1200.
                        decimal tmp = Math.Round(((decimal)input) / roundToPlace) * roundToPlace;
                        return tmp.ToString(useCurrency ? "C" : "", modifiedLocale);
                    }
                    else
                    {
                        double tmp = Math.Round(((double)input) / roundToPlace) * roundToPlace;
                        return tmp.ToString(useCurrency ? "C" : "", modifiedLocale);
                    }
                }
            }

            // Check to see if the pattern is a significant figure pattern
            if (pattern.StartsWith("@"))
            {
                // Check if the pattern is valid
                bool isPatternValid = true;
                int i = 0;
                int numInt = 0;
                int numDecimal = 0;
                bool appeardAfterDot = false;
                // The pattern must be '@' characters followed by '#' characters. Any other
                // character, or an '@' after a '#', makes it fall through to .NET formatting.
                for (; i < pattern.Length; ++i)
                {
                    if (pattern[i] == '@' && appeardAfterDot == false)
                    {
                        ++numInt;
                    }
                    else if (pattern[i] == '#')
                    {
                        ++numDecimal;
                        appeardAfterDot = true;
                    }
                    else
                    {
                        isPatternValid = false;
                        break;
                    }
                }

                // If the pattern is valid, use ToString() to format it
                if (isPatternValid == true)
                {
                    int significantDigits = numInt;
                    // The total of '@' and '#' sets the G precision, and the '@' count sets the
                    // minimum number of digits shown. For example, "@@#" formats 1.5 as G3 and
                    // then pads to 2 significant digits.
                    int decimalPlaces = numInt + numDecimal;

                    string output;
                    if (input is Decimal)
                        output = Decimal.Parse(((decimal)input).ToString(String.Format("G{0}", decimalPlaces), modifiedLocale), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, modifiedLocale).ToString(locale);
                    else
                        output = Double.Parse(((double)input).ToString(String.Format("G{0}", decimalPlaces), modifiedLocale), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, modifiedLocale).ToString(locale);

                    // Loop over the result to find how many significant digits it has
                    i = 0;
                    bool outputHasDecimalSeparator = false;
                    bool significantDigitsStarted = false; // Digits that are appear after the significant digits indicate the start of significant digits
                    int outputSignificantDigits = 0;
                    string decimalSeparator = locale.NumberFormat.NumberDecimalSeparator;
                    for (; i < output.Length; ++i)
                    {
                        if (output[i] >= '0' && output[i] <= '9')
                        {
                            // Leading zeros before the first nonzero digit are not counted. For
                            // example, 0.05 counts 1 digit.
                            if (output[i] > '0')
                                significantDigitsStarted = true;

                            if (significantDigitsStarted == true)
                                outputSignificantDigits++;
                        }
                        else if (string.CompareOrdinal(output, i, decimalSeparator, 0, decimalSeparator.Length) == 0)
                        {
                            outputHasDecimalSeparator = true;
                        }
                    }

                    // Pad with zeros
                    if (outputSignificantDigits < significantDigits)
                    {
                        // A decimal separator is added before the padding, so 5 with "@@@" becomes
                        // "5.00".
                        if (outputHasDecimalSeparator == false)
                            output += (useCurrency ? locale.NumberFormat.CurrencyDecimalSeparator : locale.NumberFormat.NumberDecimalSeparator);

                        StringBuilder tmp = new StringBuilder();
                        tmp.Append(output);
                        for (int j = 0; j < (significantDigits - outputSignificantDigits); ++j)
                            tmp.Append('0');

                        output = tmp.ToString();
                    }

                    return output;
                }
            }

            // Check to see if the pattern is a currency pattern, remove the currency mark and retry.
            // The currency mark was handled in the calling function.
            if (pattern.StartsWith("*"))
                pattern = pattern.Substring(1);

            // Use the built-in number formatting code of .NET
            string tmp2;
            if (input is Decimal)
                tmp2 = ((decimal)input).ToString(pattern, useCurrency ? modifiedLocale : locale);
            else
                tmp2 = ((double)input).ToString(pattern, useCurrency ? modifiedLocale : locale);

            // Handle the case when the pattern is a negative number.
            // The built-in .NET formatting code puts parenthesis around a negative number pattern.
            if (tmp2 == pattern)
            {
                return tmp2 + (input ?? "");
            }
            else if (tmp2 == ("-" + pattern))
            {
                if (input is decimal && (decimal)input < 0)
                    return (tmp2 + Math.Abs((decimal)input));
                else if ((double)input < 0)
                    return (tmp2 + Math.Abs((double)input));
                else
                    return tmp2;
            }
            else
                return tmp2;
        }

        /// <summary>A RegionInfo object that uses Invariant culture settings.</summary>
        private class InvariantRegionInfo : RegionInfo
        {
            /// <summary>
            /// Uses the region for LCID 1033 and overrides every currency name with "XXX".
            /// </summary>
            public InvariantRegionInfo()
                : base(1033)
            { }

            /// <summary>Gets the name of the region in English. </summary>
            /// <returns>"XXX", the ISO 4217 currency name for indicating an unknown or invalid currency.</returns>
            public override string CurrencyEnglishName
            {
                get
                {
                    return "XXX";
                }
            }

            /// <summary>Gets the native name of the currency used in the region.</summary>
            /// <returns>"XXX", the ISO 4217 currency name for indicating an unknown or invalid currency.</returns>
            public override string CurrencyNativeName
            {
                get
                {
                    return "XXX";
                }
            }

            /// <summary>Gets the symbol used to represent the currency.</summary>
            /// <returns>"XXX", the ISO 4217 currency name for indicating an unknown or invalid currency.</returns>
            public override string CurrencySymbol
            {
                get
                {
                    return "XXX";
                }
            }

            /// <summary>Gets the ISO 4217 three-character name for indicating an unknown or invalid currency.</summary>
            /// <returns>"XXX", the ISO 4217 currency name for indicating an unknown or invalid currency.</returns>
            public override string ISOCurrencySymbol
            {
                get
                {
                    return "XXX";
                }
            }
        }
    }
}
