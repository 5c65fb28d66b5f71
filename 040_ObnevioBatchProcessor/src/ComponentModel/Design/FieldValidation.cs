/*
 * Checks the values entered for an indexing field against the field's type and settings, and adds
 * one FieldValidationError per problem to the caller's list. ValidateField first handles missing
 * values and the Required rule. It then walks each value and branches on the field type: list
 * membership, regex or length for text, parse and year checks for dates, range checks for whole
 * numbers, and a parse plus a sign and point scan for decimals. Empty values and values that look
 * like tokens are skipped. The static FieldFactory, PerformListFieldContentsValidation and
 * SpecialTokenList are shared by all instances and decide which checks run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Class used at design time to validate the value of a given 
    /// indexing field.
    /// </summary>
    public class FieldValidation : IFieldValidator
    {
        /// <summary>
        /// Shared by every validator. While it is null, regex-constrained text fields get no masked
        /// check and fall through to the length check instead.
        /// </summary>
        public static IFieldFactory FieldFactory = null;
        /// <summary>
        /// Global switch for list membership checks; when false, List fields get no content
        /// validation at all.
        /// </summary>
        public static bool PerformListFieldContentsValidation = true;

        /// <summary>
        /// Names (in lower case, invariant culture) of the tokens a value may consist of without the
        /// token syntax; such a value is taken as a token and not validated.
        /// </summary>
        public static readonly List<string> SpecialTokenList = new List<string>();

        /// <summary>
        /// Returns true only when the errors list is empty afterwards, so errors already in the
        /// list when it is called also make it return false; the missing-value case is the
        /// exception and returns !IsRequired. Each element of value is cast to string, so a
        /// non-null element of any other type throws InvalidCastException. listValues is keyed by
        /// value index and replaces the field's own list for that index.
        /// </summary>
        public bool ValidateField(FieldProperties field, object[] value, List<FieldValidationError> errors, Dictionary<int, IReadOnlyList<string>> listValues = null)
        {
            // Binary fields are never checked; the result only reports errors added earlier.
            if ((field.Type == FieldType.Binary)) { return errors.Count == 0; }

            // [SI35894] Passing in a null or empty array of field values causes a FieldValidationError condition
            if ((value == null) || (value.Length == 0) || (field.GroupId == 0 && AreAllEmpty(value)) ||
                (field.GroupId > 0 && AreSomeEmpty(value)))
            {
                // A grouped field (GroupId above zero) counts as missing if any one value is
                // empty, an ungrouped one only if all are; for example, {"a", ""} is missing for a
                // grouped field but not for an ungrouped one.
                if (field.IsRequired)
                {
                    // A missing required value gets a single error at index 0, whatever the array
                    // length.
                    FieldValidationError error = default;
                    error.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                    error.Index = 0;
                    error.Message = ER.GetValidationError(950);
                    errors.Add(error);
                }
                // Returns without looking at the errors list, so an optional field with no values
                // passes even if earlier errors are present.
                return !field.IsRequired;
            }
            // i tracks the position of the current value, so each error and the listValues lookup
            // name the right index.
            int i = -1;
            foreach (string stringValue in value) // It is possible to have a multi-value with a length of 1 
            {
                ++i;
                // Empty values and values holding a token, such as "%(Name)", are skipped without
                // any type check.
                if (string.IsNullOrEmpty(stringValue))
                {
                    continue;
                }
                else if (HasToken(stringValue))
                    continue;

                if ((field.Type == FieldType.String) || (field.Type == FieldType.List))
                {
                    if (field.Type == FieldType.List)
                    {
                        // List contents are checked only when the global switch is on, the field
                        // is not a form field or is a parent form field, the value differs
                        // (ignoring case) from a string default, and the value is not whitespace
                        // alone.
                        if (PerformListFieldContentsValidation && (!field.IsFormField || field.IsParentFormField) && (!(field.DefaultValue is string) || !string.Equals((string)field.DefaultValue, stringValue, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(stringValue.Trim()))
                        {
                            IReadOnlyList<string> listValue = null;
                            // TryGetValue leaves listValue null when the index has no entry, which
                            // sends ContainsValue to the field's own list.
                            if (listValues != null) listValues.TryGetValue(i, out listValue);
                            // Only ungrouped fields that are not form fields report error 951,
                            // with the value as its argument.
                            if (!field.IsFormField && field.GroupId <= 0 && !string.IsNullOrEmpty(stringValue) && !this.ContainsValue(field, listValue, stringValue))
                            {
                                Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                                fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                                fieldValidationError.Index = i;
                                fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(951, new object[1]
                                {
                  stringValue
                                });
                                errors.Add(fieldValidationError);
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(field.Regex) && Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation.FieldFactory != null)
                    {
                        // The masked check through the shared factory runs only when a regex is
                        // set. Its message shows the regex itself (952) unless a custom RegexError
                        // text is set (953).
                        if (!Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation.FieldFactory.ValidateMaskedField(field, stringValue))
                        {
                            Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                            fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                            fieldValidationError.Index = i;
                            if (string.IsNullOrEmpty(field.RegexError))
                                fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(952, new object[1]
                                {
                    field.Regex
                                });
                            else
                                fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(953, new object[1]
                                {
                    field.RegexError
                                });
                            errors.Add(fieldValidationError);
                        }
                    }
                    else if (field.Size < stringValue.Length)
                    {
                        // The length limit applies only when no regex check ran. The message gives
                        // the excess, so Size 10 and a 12-character value report 2.
                        Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                        fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                        fieldValidationError.Index = i;
                        fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(954, new object[1]
                        {
              (stringValue.Length - field.Size)
                        });
                        errors.Add(fieldValidationError);
                    }
                }
                else if (field.Type == FieldType.Date || field.Type == FieldType.DateTime || field.Type == FieldType.Time)
                {
                    // Date, DateTime and Time values must parse in the current culture; otherwise
                    // error 955 is added.
                    DateTime result;
                    if (DateTimeUtility.TryParse(stringValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                    {
                        if (field.Type == FieldType.Date || field.Type == FieldType.DateTime)
                        {
                            // Years before 1753 are rejected for Date and DateTime only when the
                            // application culture uses the Gregorian calendar; Time values skip
                            // this check.
                            Type type = Obnevio.BatchProcessor.BPManager.Instance.CurrentCulture.Calendar.GetType();
                            if (result.Year < 1753 && type == typeof(GregorianCalendar))
                            {
                                Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                                fieldValidationError.Index = i;
                                fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                                // With the Gregorian calendar confirmed above,
                                // GetCalendarErrorCode gives 956 here.
                                int calendarErrorCode = this.GetCalendarErrorCode();
                                fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(calendarErrorCode);
                                errors.Add(fieldValidationError);
                            }
                        }
                    }
                    else
                    {
                        Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                        fieldValidationError.Index = i;
                        fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                        fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(955);
                        errors.Add(fieldValidationError);
                    }
                }
                else if (field.Type == FieldType.Long || field.Type == FieldType.Short)
                {
                    // A value made only of digits that overflows long, such as twenty nines, is
                    // set to long.MaxValue for Long or int.MaxValue for Short. The range checks
                    // below then reject it, rather than the format check.
                    long result = 0;
                    bool parsed = long.TryParse(stringValue, out result);
                    bool allDigits = true;
                    if (!parsed)
                    {
                        for (int index = 0; index < stringValue.Length & allDigits; ++index)
                            allDigits = char.IsDigit(stringValue[index]);
                    }
                    if (!parsed & allDigits)
                    {
                        if (field.Type == FieldType.Long)
                            result = long.MaxValue;
                        else
                            result = int.MaxValue;
                    }
                    // Anything else that fails to parse, such as "12a" or "1.5", is format error
                    // 961.
                    if (!parsed && !allDigits)
                    {
                        Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                        fieldValidationError.Index = i;
                        fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                        fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(961);
                        errors.Add(fieldValidationError);
                    }
                    else
                    {
                        // Short accepts 0 to 64999 and Long accepts 0 to 3999999999; for example,
                        // -5 or 65000 on a Short field gives 962.
                        if (field.Type == FieldType.Short && (result > 64999L || result < 0L))
                        {
                            Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                            fieldValidationError.Index = i;
                            fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                            fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(962);
                            errors.Add(fieldValidationError);
                            continue;
                        }
                        if (field.Type == FieldType.Long && (result > 3999999999L || result < 0L))
                        {
                            Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                            fieldValidationError.Index = i;
                            fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                            fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(963);
                            errors.Add(fieldValidationError);
                            continue;
                        }
                    }
                }
                else if (field.Type == FieldType.Numeric)
                {
                    // decimal.TryParse uses the current culture, so the accepted separators follow
                    // it; a failed parse is error 961.
                    decimal result = Decimal.Zero;
                    if (!decimal.TryParse(stringValue, out result))
                    {
                        Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                        fieldValidationError.Index = i;
                        fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                        fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(961);
                        errors.Add(fieldValidationError);
                    }
                    else
                    {
                        // digitCount counts digits, fractionDigits counts digits after the point and stays
                        // -1 until a point is seen, and minusSeen records a minus sign.
                        int digitCount = 0;
                        int fractionDigits = -1;
                        bool minusSeen = false;
                        // After a successful parse, the scan adds error 961 at a second '.' and
                        // stops, and adds one 961 error for each '-' after the first.
                        foreach (char c in stringValue)
                        {
                            if (char.IsDigit(c))
                            {
                                ++digitCount;
                                if (fractionDigits > -1)
                                    ++fractionDigits;
                            }
                            else if (c == '.')
                            {
                                if (fractionDigits != -1)
                                {
                                    Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                                    fieldValidationError.Index = i;
                                    fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                                    fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(961);
                                    errors.Add(fieldValidationError);
                                    break;
                                }
                                fractionDigits = 0;
                            }
                            else if (c == '-')
                            {
                                if (minusSeen)
                                {
                                    Obnevio.ComponentModel.FieldValidationError fieldValidationError = default;
                                    fieldValidationError.Index = i;
                                    fieldValidationError.Field = ((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name;
                                    fieldValidationError.Message = Obnevio.BatchProcessor.ER.GetValidationError(961);
                                    errors.Add(fieldValidationError);
                                }
                                else
                                    minusSeen = true;
                            }
                        }
                    }
                }
            }
            return errors.Count == 0;
        }

        /// <summary>
        /// Compares case-insensitively against the index's own list when one was given, so an empty
        /// given list matches nothing; otherwise defers to the field's ContainsValue.
        /// </summary>
        private bool ContainsValue(FieldProperties field, IReadOnlyList<string> listValues, string stringValue)
        {
            if (listValues == null)
            {
                return field.ContainsValue(stringValue);
            }
            foreach (string value in listValues)
            {
                if (string.Equals(value, stringValue, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the application culture's calendar to a calendar-specific message code: Hijri gives
        /// 957, UmAlQura gives 958, and Gregorian or any other calendar gives 956.
        /// </summary>
        private int GetCalendarErrorCode()
        {
            Type type = Obnevio.BatchProcessor.BPManager.Instance.CurrentCulture.Calendar.GetType();

            if (type == typeof(GregorianCalendar))
            {
                return 956;
            }
            else if (type == typeof(HijriCalendar))
            {
                return 957;
            }
            else if (type == typeof(UmAlQuraCalendar))
            {
                return 958;
            }
            return 956; // default to GregorianCalendar error
        }

        /// <summary>
        /// A value is a token when, trimmed and lowered with the invariant culture, it equals an
        /// entry of SpecialTokenList, so entries must be stored in lower case. It is also a token
        /// when it contains "%(" followed somewhere later by ")", as in "Invoice %(Date)".
        /// </summary>
        private bool HasToken(string stringValue)
        {
            if (string.IsNullOrEmpty(stringValue))
                return false;

            if (SpecialTokenList.Contains(stringValue.Trim().ToLowerInvariant()))
                return true;

            return Regex.IsMatch(stringValue, ".*\\%\\(.*\\)"); //match any value string which has token pattern in it
        }
        /// <summary>
        /// True for an empty array and when every element is null or empty; the loop stops at the
        /// first non-empty element.
        /// </summary>
        private bool AreAllEmpty(object[] stringValues)
        {
            bool result = true;
            for (int i = 0; i < stringValues.Length && result; result = (result && string.IsNullOrEmpty((string)stringValues[i])), i++)
                ;
            return result;
        }
        /// <summary>
        /// True as soon as one element is null or empty; false for an empty array.
        /// </summary>
        private bool AreSomeEmpty(object[] stringValues)
        {
            for (int i = 0; i < stringValues.Length; i++)
            {
                if (string.IsNullOrEmpty((string)stringValues[i]))
                    return true;
            }
            return false;
        }
    }
}
