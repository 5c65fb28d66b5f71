/*
 * Validates the string values entered for one field, appending a FieldValidationError with the
 * field name, value index and a localized message from ER to a caller-owned list for each problem
 * found. ValidateField first handles the empty and required case, then walks each value and picks
 * checks by field type: list membership, string mask or length, date parse and year floor, integer
 * parse and range, or decimal digit limits, with an optional mask check through the shared static
 * FieldValidator. The culture given to the constructor only decides the calendar used by the date
 * checks. The result is true when this call added no errors.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Token;
using Obnevio.Metadata.UI.Error;

namespace Obnevio.Metadata.ComponentModel
{
    public sealed class FieldValidation
    {
        /// <summary>
        /// Shared by every instance and set from outside; when it is null, all mask checks are
        /// skipped and string fields fall back to the length check.
        /// </summary>
        public static IFieldValidator FieldValidator;

        /// <summary>
        /// Defaults to the current thread's UI culture captured at construction; the constructor
        /// replaces it only when given a non-null culture.
        /// </summary>
        CultureInfo lfCultureInfo = Thread.CurrentThread.CurrentUICulture;

        public FieldValidation(CultureInfo lfCultureInfo)
        {
            if (lfCultureInfo != null)
            {
                this.lfCultureInfo = lfCultureInfo;
            }
        }

        /// <summary>
        /// Maps the calendar type of lfCultureInfo to an out-of-range message code, falling back to
        /// the Gregorian code for any other calendar. From ValidateField it is only reached when
        /// the calendar is Gregorian, so that call yields the Gregorian code.
        /// </summary>
        private int GetCalendarErrorCode()
        {
            Type t = lfCultureInfo.Calendar.GetType();
            if (t == typeof(GregorianCalendar))
            {
                return ((int)EntryValidationErrors.DateOutOfRangeGregorian);
            }
            else if (t == typeof(HijriCalendar))
            {
                return ((int)EntryValidationErrors.DateOutOfRangeHijri);

            }
            else if (t == typeof(UmAlQuraCalendar))
            {
                return ((int)EntryValidationErrors.DateOutOfRangeUmAlQura);

            }
            else
            {
                return ((int)EntryValidationErrors.DateOutOfRangeGregorian);
            }
        }

        /// <summary>
        /// Returns true for an empty array and stops at the first non-empty entry; entries must be
        /// strings or null, since each one is cast to string.
        /// </summary>
        private bool AreAllEmpty(object[] stringValues)
        {
            bool areEmpty = true;
            for (int i = 0; i < stringValues.Length && areEmpty; i++)
            {
                areEmpty = areEmpty && string.IsNullOrEmpty((string)stringValues[i]);
            }
            return areEmpty;
        }

        /// <summary>
        /// Checks the value against the field's constraints and adds a corresponding FieldValidationError containing
        /// the field name to the input list if appropriate.
        /// </summary>
        /// <param name="errors">A list of FieldValidationError instances representing the 
        /// validation errors associated with the field. This list could contain information 
        /// for multiple fields, so the desired field can be retrieved using the Field member 
        /// of each FieldValidationError instance.</param>
        /// <param name="performListFieldValidation">Tells whether or not a warning should be raised if the value isn't in the lookup list for a lookup field.</param>
        public bool ValidateField(ObnevioField field, object[] value, List<FieldValidationError> errors, bool performListFieldValidation)
        {
            // Remembered so the result reflects only errors added by this call, since the list may
            // already hold errors for other fields.
            int initialErrorCount = errors.Count;
            // Weblink fields get no validation at all and always return true.
            if (field.Type != ObnevioFieldType.WeblinkFieldType)
            {
                object[] values = value;

                // Null, zero-length and all-null-or-empty arrays count as empty; a required field
                // then gets one NoEmptyFields error at index 0, and the method returns without
                // examining any value.
                if (values == null || values.Length == 0 || this.AreAllEmpty(values))
                {
                    if (field.IsRequired)
                    {
                        FieldValidationError fve = new FieldValidationError();
                        fve.Field = field.Name;
                        fve.Index = 0;
                        fve.Message = ER.GetValidationError((int)EntryValidationErrors.NoEmptyFields);
                        errors.Add(fve);
                    }

                    return (!field.IsRequired);
                }

                //if it has just tokens then it should be okay

                int validationErrorIndex = -1;
                // The foreach casts each entry to string, so the array is expected to hold strings
                // or nulls.
                foreach (string strNextValue in values)
                {
                    // Incremented before any check so the first value is index 0 and each error
                    // records the position of its value in the array, even when earlier values
                    // were skipped.
                    validationErrorIndex++;
                    // Marks where this value's errors start; the mask checks below run only when
                    // no error was added for this value yet.
                    int valueErrorStart = errors.Count;
                    // Null entries and values for which TokenParser.HasTokens is true are accepted
                    // without checks; an empty entry does pass this test and reaches the type
                    // branches.
                    if (strNextValue != null && !TokenParser.HasTokens(strNextValue))
                    {
                        if (field.Type == ObnevioFieldType.StringFieldType || field.Type == ObnevioFieldType.ListFieldType)
                        {
                            if (field.Type == ObnevioFieldType.ListFieldType)
                            {
                                // A list value errors only when list checks are requested, the
                                // field was originally a list field, the value is not blank, it
                                // differs from the default ignoring case, and it is missing from
                                // the list values; e.g. default Open with value open raises
                                // nothing.
                                if (performListFieldValidation
                                    && (field.DefaultValue == null || field.DefaultValue == null ||
                                        !string.Equals(field.DefaultValue, strNextValue, StringComparison.OrdinalIgnoreCase)) // overlook case difference in default value / field value for list fields
                                    && !string.IsNullOrEmpty(strNextValue.Trim()) && !string.IsNullOrEmpty(strNextValue) &&
                                    field.OriginalType == ObnevioFieldType.ListFieldType &&
                                    !field.ListValuesContainsValue(strNextValue))
                                {
                                    FieldValidationError fve = new FieldValidationError();
                                    fve.Field = field.Name;
                                    fve.Index = validationErrorIndex;
                                    fve.Message = ER.GetValidationError((int)EntryValidationErrors.ListValueDoesntExist, strNextValue);
                                    errors.Add(fve);
                                }
                            }
                            else
                            {
                                // Only validate string constraints (Length/Masking) if text is not a List
                                if (!string.IsNullOrEmpty(field.Regex) && FieldValidator != null)
                                {
                                    // Masking and length are alternatives: with a regex and a
                                    // validator present the mask decides, otherwise Size caps the
                                    // length, so a masked string is never length-checked here.
                                    if (!FieldValidator.ValidateMaskedString(field, strNextValue))
                                    {
                                        FieldValidationError fve = new FieldValidationError();
                                        fve.Field = field.Name;
                                        fve.Index = validationErrorIndex;
                                        // A custom RegexError message wins over the generic one
                                        // that quotes the regex itself.
                                        if (string.IsNullOrEmpty(field.RegexError))
                                        {
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString, field.Regex);
                                        }
                                        else
                                        {
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString_2, field.RegexError);
                                        }
                                        errors.Add(fve);
                                    }
                                }
                                else if (field.Size < strNextValue.Length)
                                {
                                    // The message gets the excess, e.g. Size 10 with a
                                    // 14-character value reports 4.
                                    FieldValidationError fve = new FieldValidationError();
                                    fve.Field = field.Name;
                                    fve.Index = validationErrorIndex;
                                    fve.Message = ER.GetValidationError((int)EntryValidationErrors.FieldTooLarge, strNextValue.Length - field.Size);
                                    errors.Add(fve);
                                }
                            }
                        }
                        else if (field.Type == ObnevioFieldType.DateFieldType || field.Type == ObnevioFieldType.TimeFieldType ||
                                 field.Type == ObnevioFieldType.DateTimeFieldType)
                        {

                            DateTime date;
                            // Parsed with the thread's current culture, whereas the year test
                            // below looks at the calendar of lfCultureInfo.
                            bool bRet = DateTimeUtility.TryParse(strNextValue, CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out date);
                            if (bRet)
                            {
                                if (field.Type == ObnevioFieldType.DateFieldType || field.Type == ObnevioFieldType.DateTimeFieldType)
                                {
                                    Type calType = lfCultureInfo.Calendar.GetType();
                                    // Time fields skip the year test; Date and DateTime values
                                    // under a Gregorian calendar must have a year of at least
                                    // 1753.
                                    if (date.Year < 1753 && calType == typeof(GregorianCalendar))   // 1753 is a magic number from the fields app.
                                    {
                                        FieldValidationError fve = new FieldValidationError();
                                        fve.Index = validationErrorIndex;
                                        fve.Field = field.Name;
                                        int nCode = GetCalendarErrorCode();
                                        fve.Message = ER.GetValidationError(nCode);
                                        errors.Add(fve);
                                    }
                                }
                            }
                            else
                            {
                                // Any value DateTimeUtility cannot parse gets InvalidDate, for all
                                // three date-like field types.
                                FieldValidationError fve = new FieldValidationError();
                                fve.Index = validationErrorIndex; ;
                                fve.Field = field.Name;
                                fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidDate);
                                errors.Add(fve);
                            }
                        }
                        else if (field.Type == ObnevioFieldType.LongIntegerFieldType ||
                                 field.Type == ObnevioFieldType.ShortIntegerFieldType)
                        {
                            // An empty entry in a multi-value array reaches here and is accepted
                            // without error.
                            if (!string.IsNullOrEmpty(strNextValue))
                            {
                                long result = 0;

                                // try parse the string using the current culture
                                bool bRet = long.TryParse(strNextValue, out result);

                                // The first parse uses the default integer style; the fallbacks
                                // also allow surrounding white space and group separators, first
                                // in the current culture and then in the invariant one, e.g. "
                                // 1,234 " fails the first parse but passes the invariant fallback.
                                if (!bRet)
                                {
                                    // try parsing the string allowing surrounding white space and group separators.
                                    NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands;
                                    bRet = long.TryParse(strNextValue, style, CultureInfo.CurrentCulture, out result);
                                    if (!bRet)
                                    {
                                        bRet = long.TryParse(strNextValue, style, CultureInfo.InvariantCulture, out result);
                                    }
                                }

                                // try parsing just the digits
                                bool isDigits = true;
                                // Only runs when every parse failed; isDigits stays true when the
                                // whole string is digits, which is then treated as a number too
                                // large for long.
                                if (!bRet)
                                {
                                    for (int i = 0; i < strNextValue.Length && isDigits; i++)
                                    {
                                        isDigits = char.IsDigit(strNextValue[i]);
                                    }
                                }

                                // if it's all digits then it's out of range.
                                if (!bRet && isDigits)
                                {
                                    // Substitutes a value above each field's upper limit so the
                                    // range check below reports out of range rather than invalid,
                                    // e.g. a 25-digit string in a long field becomes
                                    // long.MaxValue, which exceeds 3999999999.
                                    if (field.Type == ObnevioFieldType.LongIntegerFieldType)
                                    {
                                        result = long.MaxValue;
                                    }
                                    else
                                    {
                                        result = int.MaxValue;
                                    }
                                }

                                // couldn't parse at all
                                if (!bRet && !isDigits)
                                {
                                    // Uses the InvalidIntegerValue message; the range checks sit
                                    // in the else branch and the mask guard sees this error, so
                                    // nothing more is reported for this value.
                                    FieldValidationError fve = new FieldValidationError();
                                    fve.Index = validationErrorIndex;
                                    fve.Field = field.Name;
                                    fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidIntegerValue);
                                    errors.Add(fve);
                                }
                                else
                                {
                                    if (field.Type == ObnevioFieldType.ShortIntegerFieldType)
                                    {
                                        // Short integer fields accept 0 to 64999 inclusive.
                                        if (result > 64999 || result < 0)
                                        {
                                            FieldValidationError fve = new FieldValidationError();
                                            fve.Index = validationErrorIndex;
                                            fve.Field = field.Name;
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ValueOutOfShortIntegerRange);
                                            errors.Add(fve);
                                        }
                                    }

                                    if (field.Type == ObnevioFieldType.LongIntegerFieldType)
                                    {
                                        // Long integer fields accept 0 to 3999999999 inclusive, so
                                        // negative numbers always fail.
                                        if (result > 3999999999 || result < 0)
                                        {
                                            FieldValidationError fve = new FieldValidationError();
                                            fve.Index = validationErrorIndex;
                                            fve.Field = field.Name;
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ValueOutOfLongIntegerRange);
                                            errors.Add(fve);
                                        }
                                    }
                                }

                                // Validate numeric masking
                                if (errors.Count == valueErrorStart && !string.IsNullOrEmpty(field.Regex) && FieldValidator != null && !FieldValidator.ValidateMaskedNumber(field.Regex, strNextValue))
                                {
                                    // Runs only for a value that passed every earlier check, so
                                    // one integer value gets at most one of the parse, range or
                                    // mask errors.
                                    FieldValidationError fve = new FieldValidationError();
                                    fve.Field = field.Name;
                                    fve.Index = validationErrorIndex;
                                    if (string.IsNullOrEmpty(field.RegexError))
                                    {
                                        fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString, field.Regex);
                                    }
                                    else
                                    {
                                        fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString_2, field.RegexError);
                                    }
                                    errors.Add(fve);
                                }
                            }
                        }
                        else if (field.Type == ObnevioFieldType.NumericFieldType)
                        {

                            if (!string.IsNullOrEmpty(strNextValue))
                            {
                                decimal result = 0;

                                // try parse the string using the current culture
                                bool bRet = decimal.TryParse(strNextValue, out result);

                                // Mirrors the integer fallbacks with NumberStyles.Number, which
                                // allows a sign, a decimal point, group separators and surrounding
                                // white space.
                                if (!bRet)
                                {
                                    // try to only parse the string as a number
                                    bRet = decimal.TryParse(strNextValue, NumberStyles.Number, CultureInfo.CurrentCulture, out result);
                                    if (!bRet)
                                    {
                                        bRet = decimal.TryParse(strNextValue, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
                                    }
                                }

                                // couldn't parse at all
                                if (!bRet)
                                {
                                    // Numeric fields reuse the integer error message when parsing
                                    // fails.
                                    FieldValidationError fve = new FieldValidationError();
                                    fve.Index = validationErrorIndex;
                                    fve.Field = field.Name;
                                    fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidIntegerValue);
                                    errors.Add(fve);
                                }
                                else
                                {
                                    // don't allow more than 13 digits before the decimal separator, 5 digits after it or 18 digits in total.
                                    int totalNumericChars = 0; // 1-18
                                    // -1 means no decimal separator seen yet, so a separator
                                    // followed by no digits still records 0 and a second separator
                                    // can be detected.
                                    int decimalDigits = -1; // 0-5
                                    int preDecimalDigits = 0; // 1-13
                                    bool foundNegativeSign = false;
                                    var numberDecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                                    var numberNegativeSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
                                    var numberGroupSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                                    // Only the first character of each culture symbol is compared,
                                    // with fixed fallbacks when the culture gives an empty string.
                                    char decimalSeparator = numberDecimalSeparator.Length > 0 ? numberDecimalSeparator[0] : '.';
                                    char negativeSign = numberNegativeSign.Length > 0 ? numberNegativeSign[0] : '-';
                                    char groupSeparator = numberGroupSeparator.Length > 0 ? numberGroupSeparator[0] : ',';

                                    // Counts digits on either side of the separator in the raw
                                    // text; e.g. with comma groups and a dot separator, 1,234.50
                                    // gives 4 before, 2 after and 6 in total.
                                    foreach (char c in strNextValue)
                                    {
                                        if (char.IsDigit(c))
                                        {
                                            totalNumericChars += 1;
                                            if (decimalDigits > -1)
                                            {
                                                decimalDigits += 1;
                                            }
                                            else
                                            {
                                                preDecimalDigits += 1;
                                            }
                                        }
                                        else if (c == decimalSeparator)
                                        {
                                            // can't be more than one.
                                            if (decimalDigits != -1)
                                            { // can be '0', therefor need '-1'
                                                // A second separator adds an error and ends the
                                                // scan, so the digit counts stop there.
                                                FieldValidationError fve = new FieldValidationError();
                                                fve.Index = validationErrorIndex;
                                                fve.Field = field.Name;
                                                fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidIntegerValue);
                                                errors.Add(fve);
                                                break;
                                            }
                                            decimalDigits = 0;
                                        }
                                        else if (c == negativeSign)
                                        {
                                            // can't be more than one.
                                            if (foundNegativeSign)
                                            {
                                                // A repeated sign adds an error but the scan
                                                // continues; where the sign sits is not checked
                                                // here.
                                                FieldValidationError fve = new FieldValidationError();
                                                fve.Index = validationErrorIndex;
                                                fve.Field = field.Name;
                                                fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidIntegerValue);
                                                errors.Add(fve);
                                            }
                                            foundNegativeSign = true;
                                        }
                                        else if (c == groupSeparator)
                                        {
                                            // OK!
                                        }
                                        else
                                        {
                                            // Any other character, such as white space that the
                                            // parse allowed, adds an error, one per character.
                                            FieldValidationError fve = new FieldValidationError();
                                            fve.Index = validationErrorIndex;
                                            fve.Field = field.Name;
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidIntegerValue);
                                            errors.Add(fve);
                                        }
                                    }

                                    // Length limits are checked even after character errors; e.g.
                                    // 14 digits before the separator fails, as does 19 digits in
                                    // total. Too many integer or total digits takes precedence, so
                                    // the decimal-digit message appears only when those limits
                                    // pass.
                                    if (totalNumericChars > 18 || preDecimalDigits > 13)
                                    {
                                        FieldValidationError fve = new FieldValidationError();
                                        fve.Index = validationErrorIndex;
                                        fve.Field = field.Name;
                                        fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidNumericValueDigitLength);
                                        errors.Add(fve);
                                    }
                                    else if (decimalDigits > 5)
                                    {
                                        // E.g. 1.123456 has 6 decimal digits and fails.
                                        FieldValidationError fve = new FieldValidationError();
                                        fve.Index = validationErrorIndex;
                                        fve.Field = field.Name;
                                        fve.Message = ER.GetValidationError((int)EntryValidationErrors.InvalidNumericValueDecimalDigitLength);
                                        errors.Add(fve);
                                    }

                                    // Validate numeric masking
                                    if (errors.Count == valueErrorStart && !string.IsNullOrEmpty(field.Regex) && FieldValidator != null && !FieldValidator.ValidateMaskedNumber(field.Regex, strNextValue))
                                    {
                                        // As with integers, the mask runs only when this value has
                                        // no error yet.
                                        FieldValidationError fve = new FieldValidationError();
                                        fve.Field = field.Name;
                                        fve.Index = validationErrorIndex;
                                        if (string.IsNullOrEmpty(field.RegexError))
                                        {
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString, field.Regex);
                                        }
                                        else
                                        {
                                            fve.Message = ER.GetValidationError((int)EntryValidationErrors.ErrorOnMaskString_2, field.RegexError);
                                        }
                                        errors.Add(fve);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // True only when this call added no errors; the list keeps everything that was
            // appended.
            return (errors.Count == initialErrorCount);
        }
    }
}
