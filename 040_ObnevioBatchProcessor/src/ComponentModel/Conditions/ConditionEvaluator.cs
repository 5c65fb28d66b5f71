using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
	/// <summary>
	/// Provides static methods to evaluate conditions in workflows and transforms.
	/// </summary>
	public static class ConditionEvaluator
	{
		/// <summary>
		/// Evaluates the string value using the comparison operator.
		/// </summary>
		/// <param name="value">The string encapsulated in a <see cref="TypeValuePair"/>.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns><see langword="true"/> if string matches condition(s) given; otherwise <see langword="false"/>.</returns>
		public static bool EvaluateString(string value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateString(value, op, ConditionModifiers.None, conditionValue);
		}

		/// <summary>
		/// Evaluates the string value using the comparison operator and <see cref="ConditionModifiers"/>.
		/// </summary>
		/// <param name="value">The string encapsulated in a <see cref="TypeValuePair"/>.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="modifiers">Case sensitive or insensitive.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns><see langword="true"/> if one of the values in <paramref name="conditionValue"/> matches the parameter 
		/// <paramref name="value"/>; otherwise <see langword="false"/>.</returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateString(string value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			// Pads the caller's list in place to at least two items, so the caller sees the added
			// empty strings afterwards. This lets the pair and single paths index items 0 and 1
			// without a bounds check. A null list is not replaced here, unlike the numeric and
			// date overloads, so Count throws on null.
			while (conditionValue.Count < 2)
			{
				conditionValue.Add(string.Empty);
			}
			switch (op)
			{
				case ConditionOperator.None:
				case ConditionOperator.Custom:
					return true;
				case ConditionOperator.Equal:
				case ConditionOperator.NotEqual:
				case ConditionOperator.GreaterThan:
				case ConditionOperator.GreaterThanEqual:
				case ConditionOperator.LessThan:
				case ConditionOperator.LessThanEqual:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
				case ConditionOperator.StartsWith:
				case ConditionOperator.EndsWith:
				case ConditionOperator.MatchRegex:
				case ConditionOperator.DoesNotMatchRegex:
					return EvaluateSingleString(value, op, modifiers, conditionValue);
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return EvaluatePairString(value, op, modifiers, conditionValue);
				case ConditionOperator.In:
				case ConditionOperator.NotIn:
					return EvaluateListString(value, op, modifiers, conditionValue);
				case ConditionOperator.IsEmpty:
				case ConditionOperator.IsNotEmpty:
					if (string.IsNullOrEmpty(value))
					{
						return op == ConditionOperator.IsEmpty;
					}
					else
					{
						return op == ConditionOperator.IsNotEmpty;
					}
				default:
					throw ER.NewInvalidOperationException(ER.UnknownConditionOperator, op);
			}
		}

		private static bool EvaluateSingleString(string value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			// Case-insensitive is the default. Only an explicit CaseSensitive flag turns it off,
			// so ConditionModifiers.None means ignore case.
			bool caseInsensitive = ((modifiers & ConditionModifiers.CaseSensitive) != ConditionModifiers.CaseSensitive);
			string strValue = conditionValue[0] as string;
			// Null on either side only supports Equal and NotEqual, by reference-style string
			// equality. Every other operator returns false, including NotContains and
			// DoesNotMatchRegex, which would otherwise be the negation.
			if (strValue == null || value == null)
			{
				if (op == ConditionOperator.Equal)
				{
					return strValue == value;
				}
				return op == ConditionOperator.NotEqual && strValue != value;
			}

			CultureInfo cultureInfo = CultureInfo.CurrentCulture;
			switch (op)
			{
				case ConditionOperator.Equal:
					{
						return value.Equals(strValue, (caseInsensitive) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
					}
				case ConditionOperator.NotEqual:
					{
						return !value.Equals(strValue, (caseInsensitive) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
					}
				case ConditionOperator.GreaterThan:
					{
						if (caseInsensitive)
						{
							// Lower-casing both sides with the current culture before CompareTo
							// gives a culture-aware, case-blind ordering. For example, "apple" and
							// "APPLE" compare equal.
							return (value.ToLower(cultureInfo).CompareTo(strValue.ToLower(cultureInfo)) > 0);
						}
						return (value.CompareTo(strValue) > 0);
					}
				case ConditionOperator.GreaterThanEqual:
					{
						if (caseInsensitive)
						{
							return (value.ToLower(cultureInfo).CompareTo(strValue.ToLower(cultureInfo)) >= 0);
						}
						return (value.CompareTo(strValue) >= 0);
					}
				case ConditionOperator.LessThan:
					{
						if (caseInsensitive)
						{
							return (value.ToLower(cultureInfo).CompareTo(strValue.ToLower(cultureInfo)) < 0);
						}
						return (value.CompareTo(strValue) < 0);
					}
				case ConditionOperator.LessThanEqual:
					{
						if (caseInsensitive)
						{
							return (value.ToLower(cultureInfo).CompareTo(strValue.ToLower(cultureInfo)) <= 0);
						}
						return (value.CompareTo(strValue) <= 0);
					}
				case ConditionOperator.Contains:
					{
						if (caseInsensitive)
						{
							return value.ToLower(cultureInfo).Contains(strValue.ToLower(cultureInfo));
						}
						return value.Contains(strValue);
					}
				case ConditionOperator.NotContains:
					{
						if (caseInsensitive)
						{
							return !value.ToLower(cultureInfo).Contains(strValue.ToLower(cultureInfo));
						}
						return !value.Contains(strValue);
					}
				case ConditionOperator.StartsWith:
					{
						// The bool argument is ignoreCase, so passing caseInsensitive directly
						// matches the meaning used above.
						return value.StartsWith(strValue, caseInsensitive, cultureInfo);
					}
				case ConditionOperator.EndsWith:
					{
						return value.EndsWith(strValue, caseInsensitive, cultureInfo);
					}
				case ConditionOperator.MatchRegex:
					{
						// RegExUtility takes a case-sensitivity flag, hence the negation. With the
						// default modifiers the match ignores case.
						return RegExUtility.IsMatch(value, strValue, !caseInsensitive);
					}
				case ConditionOperator.DoesNotMatchRegex:
					{
						return !RegExUtility.IsMatch(value, strValue, !caseInsensitive);
					}
				default:
					return false;
			}
		}

		private static bool EvaluatePairString(string value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			List<object> value1ConditionValue = new List<object>();
			// Calling ToString throws if an item is null. Non-string items, such as numbers, are
			// turned into text here so the decimal parse and the string comparisons below can read
			// them.
			value1ConditionValue.Add(conditionValue[0].ToString());

			List<object> value2ConditionValue = new List<object>();
			value2ConditionValue.Add(conditionValue[1].ToString());


			CultureInfo cultureInfo = CultureInfo.CurrentCulture;
			decimal valueDecimal = default(decimal);
			// These starting values are overwritten by TryParse whether it succeeds or fails, so
			// they never serve as open bounds.
			decimal value1Decimal = Decimal.MinValue;
			decimal value2Decimal = Decimal.MaxValue;
			// if string are numeric
			if (decimal.TryParse(value, out valueDecimal)
				&& decimal.TryParse(value1ConditionValue[0] as string, out value1Decimal)
				&& decimal.TryParse(value2ConditionValue[0] as string, out value2Decimal))
			{
				// Replaces the caller's list contents with the two parsed decimals. After this
				// call the caller's list no longer holds the original strings.
				conditionValue.Clear();
				conditionValue.Add(value1Decimal);
				conditionValue.Add(value2Decimal);
				return EvaluatePairValue(valueDecimal, op, modifiers, conditionValue);
			}
			switch (op)
			{
				case ConditionOperator.Between:
					{
						// Between is inclusive at both ends. With the padding in the public
						// method, a missing upper bound is an empty string, so only a value of ""
						// or null passes the upper check.
						return ((EvaluateSingleString(value, ConditionOperator.GreaterThanEqual, modifiers, value1ConditionValue)
							&& EvaluateSingleString(value, ConditionOperator.LessThanEqual, modifiers, value2ConditionValue)));
					}
				case ConditionOperator.NotBetween:
					{
						return (!EvaluateSingleString(value, ConditionOperator.GreaterThanEqual, modifiers, value1ConditionValue)
							|| !EvaluateSingleString(value, ConditionOperator.LessThanEqual, modifiers, value2ConditionValue));
					}
				default:
					return false;
			}
		}

		private static bool EvaluateListString(string value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			bool caseInsensitive = ((modifiers & ConditionModifiers.CaseSensitive) != ConditionModifiers.CaseSensitive);
			List<string> stringValues = new List<string>(conditionValue.Count);
			CultureInfo cultureInfo = CultureInfo.CurrentCulture;
			// Only string items are kept. Numbers, nulls and other objects in the list are dropped
			// silently, so In never matches them.
			foreach (object pair in conditionValue)
			{
				string str = pair as string;
				if (str != null)
				{
					if (caseInsensitive)
					{
						stringValues.Add(str.ToLower(cultureInfo));
					}
					else
					{
						stringValues.Add(str);
					}
				}
			}

			// This can only be reached when no item is a string. The padding in EvaluateString
			// adds empty strings, so an originally empty list still contains "" and In then
			// matches an empty value.
			if (stringValues.Count == 0)
			{
				return op == ConditionOperator.NotIn;
			}

			// Lower-cases the value only when the list was lower-cased too, so both sides are in
			// the same case form. A null value stays null and can only match a null entry, which
			// is never added.
			if (caseInsensitive && (value != null))
			{
				value = value.ToLower(cultureInfo);
			}
			
			switch (op)
			{
				case ConditionOperator.In:
					return stringValues.Contains(value);
				case ConditionOperator.NotIn:
					return !stringValues.Contains(value);
				default:
					return false;
			}
		}

		/// <summary>
		/// Evaluates the value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if one of the objects in <paramref name="conditionValue" /> matches the parameter <paramref name="value"/>; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateValue(decimal value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateValue(value, op, ConditionModifiers.None, conditionValue);
		}

		/// <summary>
		/// Evaluates the value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="modifiers">Not used for numeric comparison. Included for overload completeness.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		///   <see langword="true"/> if one of the objects in <paramref name="conditionValue" /> matches the parameter <paramref name="value"/>; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateValue(decimal value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			// A null list becomes an empty one. This list is local, so the padding below does not
			// reach the caller. Otherwise the caller's list is padded in place.
			if (conditionValue == null)
			{
				conditionValue = new List<object>();
			}
			while (conditionValue.Count < 2)
			{
				// Pads with zero, so a missing bound or operand compares against 0. For example,
				// Between with one bound 5 checks 5 <= value <= 0, which no value satisfies.
				conditionValue.Add(decimal.Zero);
			}
			switch (op)
			{
				case ConditionOperator.None:
				case ConditionOperator.Custom:
					return true;
				case ConditionOperator.Equal:
				case ConditionOperator.NotEqual:
				case ConditionOperator.GreaterThan:
				case ConditionOperator.GreaterThanEqual:
				case ConditionOperator.LessThan:
				case ConditionOperator.LessThanEqual:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
				case ConditionOperator.StartsWith:
				case ConditionOperator.EndsWith:
					// MatchRegex and DoesNotMatchRegex are not listed for decimals, so they fall
					// to the default branch and throw.
					return EvaluateSingleValue(value, op, modifiers, conditionValue);
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return EvaluatePairValue(value, op, modifiers, conditionValue);
				case ConditionOperator.In:
				case ConditionOperator.NotIn:
					return EvaluateListValue(value, op, modifiers, conditionValue);
				case ConditionOperator.IsEmpty:
				case ConditionOperator.IsNotEmpty:
					// Zero counts as empty for decimals, so a real value of 0 is reported as
					// IsEmpty.
					if (value == decimal.Zero)
					{
						return op == ConditionOperator.IsEmpty;
					}
					else
					{
						return op == ConditionOperator.IsNotEmpty;
					}
				default:
					throw ER.NewInvalidOperationException(ER.UnknownConditionOperator, op);
			}
		}

		private static bool EvaluateSingleValue(decimal value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			// Convert.ToDecimal parses strings with the current culture and throws FormatException
			// or InvalidCastException on input it cannot convert. A null item becomes 0.
			decimal decimalValue = Convert.ToDecimal(conditionValue[0]);
			switch (op)
			{
				case ConditionOperator.Equal:
					{
						return value == decimalValue;
					}
				case ConditionOperator.NotEqual:
					{
						return value != decimalValue;
					}
				case ConditionOperator.GreaterThan:
					{
						return value > decimalValue;
					}
				case ConditionOperator.GreaterThanEqual:
					{
						return value >= decimalValue;
					}
				case ConditionOperator.LessThan:
					{
						return value < decimalValue;
					}
				case ConditionOperator.LessThanEqual:
					{
						return value <= decimalValue;
					}
				case ConditionOperator.Contains:
					{
						// Text operators compare the default current-culture text of both numbers.
						// For example, 1234.5 contains 34, and 1.50m keeps its trailing zero as
						// "1.50", so it does not end with "5".
						return value.ToString().Contains(decimalValue.ToString());
					}
				case ConditionOperator.NotContains:
					{
						return !value.ToString().Contains(decimalValue.ToString());
					}
				case ConditionOperator.StartsWith:
					{
						return value.ToString().StartsWith(decimalValue.ToString());
					}
				case ConditionOperator.EndsWith:
					{
						return value.ToString().EndsWith(decimalValue.ToString());
					}
				default:
					return false;
			}
		}

		private static bool EvaluatePairValue(decimal value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			decimal value1 = Decimal.MaxValue;
			decimal value2 = Decimal.MaxValue;
			value1 = Convert.ToDecimal(conditionValue[0]);
			value2 = Convert.ToDecimal(conditionValue[1]);
			switch (op)
			{
				case ConditionOperator.Between:
					{
						return (value >= value1 && value <= value2);
					}
				case ConditionOperator.NotBetween:
					{
						return (value < value1 || value > value2);
					}
				default:
					return false;
			}
		}

		private static bool EvaluateListValue(decimal value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			List<decimal> valuesToEvaluate = new List<decimal>();
			foreach (object pair in conditionValue)
			{
				// Every item, including the padding zeros, joins the list. So an In list given
				// only 7 still matches a value of 0. An item that does not convert throws and
				// aborts the whole check.
				valuesToEvaluate.Add(Convert.ToDecimal(pair));
			}

			// This cannot be true after the padding in EvaluateValue, which guarantees at least
			// two items.
			if (valuesToEvaluate.Count == 0)
			{
				return op == ConditionOperator.NotIn;
			}

			switch (op)
			{
				case ConditionOperator.In:
					{
						return valuesToEvaluate.Contains(value);
					}
				case ConditionOperator.NotIn:
					{
						return !valuesToEvaluate.Contains(value);
					}
				default:
					return false;
			}
		}

		/// <summary>
		/// Evaluates the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue">The condition value.
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement operator: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if one of the objects in <paramref name="conditionValue" /> matches the parameter <paramref name="value"/>; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateDouble(double value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateDouble(value, op, ConditionModifiers.None, conditionValue);
		}

		/// <summary>
		/// Evaluates the double.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="modifiers">Not used for numeric comparison. Included for overload completeness.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items.
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateDouble(double value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			if (conditionValue == null)
			{
				conditionValue = new List<object>();
			}
			while (conditionValue.Count < 2)
			{
				// Pads with double.Epsilon, the smallest positive double, instead of zero. A
				// missing operand is therefore just above 0, so Equal against a missing value is
				// false for 0.
				conditionValue.Add(double.Epsilon);
			}
			switch (op)
			{
				case ConditionOperator.None:
				case ConditionOperator.Custom:
					return true;
				case ConditionOperator.Equal:
				case ConditionOperator.NotEqual:
				case ConditionOperator.GreaterThan:
				case ConditionOperator.GreaterThanEqual:
				case ConditionOperator.LessThan:
				case ConditionOperator.LessThanEqual:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
				case ConditionOperator.StartsWith:
				case ConditionOperator.EndsWith:
					return EvaluateSingleDouble(value, op, modifiers, conditionValue);
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return EvaluatePairDouble(value, op, modifiers, conditionValue);
				case ConditionOperator.In:
				case ConditionOperator.NotIn:
					return EvaluateListDouble(value, op, modifiers, conditionValue);
				case ConditionOperator.IsEmpty:
				case ConditionOperator.IsNotEmpty:
					// Zero, including negative zero, counts as empty. NaN is not zero and reports
					// IsNotEmpty.
					if (value == 0)
					{
						return op == ConditionOperator.IsEmpty;
					}
					else
					{
						return op == ConditionOperator.IsNotEmpty;
					}
				case ConditionOperator.MatchRegex:
					{
						// Both the value and the pattern use current-culture text. For example,
						// 1.5 may render as "1,5" under a culture that uses a comma, so patterns
						// must expect that separator.
						return RegExUtility.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), (modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive);
					}
				case ConditionOperator.DoesNotMatchRegex:
					{
						return !RegExUtility.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), (modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive);
					}
				default:
					throw ER.NewInvalidOperationException(ER.UnknownConditionOperator, op);
			}
		}

		private static bool EvaluateSingleDouble(double value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			double doubleValue = Convert.ToDouble(conditionValue[0]);
			switch (op)
			{
				case ConditionOperator.Equal:
					{
						// Exact floating equality. A value such as 0.1 + 0.2 does not equal 0.3
						// here.
						return value == doubleValue;
					}
				case ConditionOperator.NotEqual:
					{
						return value != doubleValue;
					}
				case ConditionOperator.GreaterThan:
					{
						return value > doubleValue;
					}
				case ConditionOperator.GreaterThanEqual:
					{
						return value >= doubleValue;
					}
				case ConditionOperator.LessThan:
					{
						return value < doubleValue;
					}
				case ConditionOperator.LessThanEqual:
					{
						return value <= doubleValue;
					}
				case ConditionOperator.Contains:
					{
						return value.ToString().Contains(doubleValue.ToString()); ;
					}
				case ConditionOperator.NotContains:
					{
						return !value.ToString().Contains(doubleValue.ToString()); ;
					}
				case ConditionOperator.StartsWith:
					{
						return value.ToString().StartsWith(doubleValue.ToString());
					}
				case ConditionOperator.EndsWith:
					{
						return value.ToString().EndsWith(doubleValue.ToString()); 
					}
				default:
					return false;
			}
		}

		private static bool EvaluatePairDouble(double value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			double value1 = Double.MinValue;
			double value2 = Double.MaxValue;
			value1 = Convert.ToDouble(conditionValue[0]);
			value2 = Convert.ToDouble(conditionValue[1]);
			switch (op)
			{
				case ConditionOperator.Between:
					{
						return (value >= value1 && value <= value2);
					}
				case ConditionOperator.NotBetween:
					{
						return (value < value1 || value > value2);
					}
				default:
					return false;
			}
		}

		private static bool EvaluateListDouble(double value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			List<double> valuesToEvaluate = new List<double>();
			foreach (object pair in conditionValue)
			{
				// The padding epsilons are part of this list, so In also matches a value equal to
				// double.Epsilon.
				valuesToEvaluate.Add(Convert.ToDouble(pair));
			}

			if (valuesToEvaluate.Count == 0)
			{
				return op == ConditionOperator.NotIn;
			}

			switch (op)
			{
				case ConditionOperator.In:
					{
						// Contains uses double.Equals, under which NaN matches NaN, unlike the ==
						// used by Equal.
						return valuesToEvaluate.Contains(value);
					}
				case ConditionOperator.NotIn:
					{
						return !valuesToEvaluate.Contains(value);
					}
				default:
					return false;
			}
		}

		/// <summary>
		/// Evaluates the float.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateFloat(float value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateFloat(value, op, ConditionModifiers.None, conditionValue);
		}

		/// <summary>
		/// Evaluates the float.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="modifiers">Not used for numeric comparison. Included for overload completeness.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateFloat(float value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue)
		{
			if (conditionValue == null)
			{
				conditionValue = new List<object>();
			}
			while (conditionValue.Count < 2)
			{
				// The padding here is float.Epsilon, the smallest positive float, with the same
				// effect as the double overload.
				conditionValue.Add(float.Epsilon);
			}
			switch (op)
			{
				case ConditionOperator.None:
				case ConditionOperator.Custom:
					return true;
				case ConditionOperator.Equal:
				case ConditionOperator.NotEqual:
				case ConditionOperator.GreaterThan:
				case ConditionOperator.GreaterThanEqual:
				case ConditionOperator.LessThan:
				case ConditionOperator.LessThanEqual:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
				case ConditionOperator.StartsWith:
				case ConditionOperator.EndsWith:
					// The modifiers are boxed to object only to fit the helper signatures. The
					// helpers never read them.
					return EvaluateSingleFloat(value, op, (object)modifiers, conditionValue);
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return EvaluatePairFloat(value, op, (object)modifiers, conditionValue);
				case ConditionOperator.In:
				case ConditionOperator.NotIn:
					return EvaluateListFloat(value, op, (object)modifiers, conditionValue);
				case ConditionOperator.IsEmpty:
				case ConditionOperator.IsNotEmpty:
					if (value == 0)
						return op == ConditionOperator.IsEmpty;
					else
						return op == ConditionOperator.IsNotEmpty;

				case ConditionOperator.MatchRegex:
					// This uses Regex directly rather than RegExUtility. The option is IgnoreCase
					// unless the CaseSensitive flag is set, so the default None ignores case, as in
					// the string, double and date-time overloads.
					return Regex.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), ((modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));
				case ConditionOperator.DoesNotMatchRegex:
					return !Regex.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), ((modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));

				default:
					throw ER.NewInvalidOperationException(ER.UnknownConditionOperator, op);
			}
		}

		private static bool EvaluateSingleFloat(float value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			// Convert.ToSingle rounds a double or decimal item to float precision before
			// comparing. For example, 0.1 as a double becomes 0.1f, which is equal to a float
			// value of 0.1f.
			float floatValue = Convert.ToSingle(conditionValue[0]);
			switch (op)
			{
				case ConditionOperator.Equal:
					{
						return value == floatValue;
					}
				case ConditionOperator.NotEqual:
					{
						return value != floatValue;
					}
				case ConditionOperator.GreaterThan:
					{
						return value > floatValue;
					}
				case ConditionOperator.GreaterThanEqual:
					{
						return value >= floatValue;
					}
				case ConditionOperator.LessThan:
					{
						return value < floatValue;
					}
				case ConditionOperator.LessThanEqual:
					{
						return value <= floatValue;
					}
				case ConditionOperator.Contains:
					{
						return value.ToString().Contains(floatValue.ToString());
					}
				case ConditionOperator.NotContains:
					{
						return !value.ToString().Contains(floatValue.ToString());
					}
				case ConditionOperator.StartsWith:
					{
						return value.ToString().StartsWith(floatValue.ToString());
					}
				case ConditionOperator.EndsWith:
					{
						return value.ToString().EndsWith(floatValue.ToString());
					}
				default:
					return false;
			}
		}

		private static bool EvaluatePairFloat(float value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			float value1 = Single.MinValue;
			float value2 = Single.MaxValue;
			value1 = Convert.ToSingle(conditionValue[0]);
			value2 = Convert.ToSingle(conditionValue[1]);
			switch (op)
			{
				case ConditionOperator.Between:
					{
						return (value >= value1 && value <= value2);
					}
				case ConditionOperator.NotBetween:
					{
						return (value < value1 || value > value2);
					}
				default:
					return false;
			}
		}

		private static bool EvaluateListFloat(float value, ConditionOperator op, object modifiers, List<object> conditionValue)
		{
			List<float> valuesToEvaluate = new List<float>();
			foreach (object pair in conditionValue)
			{
				valuesToEvaluate.Add(Convert.ToSingle(pair));
			}

			if (valuesToEvaluate.Count == 0)
			{
				return op == ConditionOperator.NotIn;
			}

			switch (op)
			{
				case ConditionOperator.In:
					{
						return valuesToEvaluate.Contains(value);
					}
				case ConditionOperator.NotIn:
					{
						return !valuesToEvaluate.Contains(value);
					}
				default:
					return false;
			}
		}

		/// <summary>
		/// Evaluates the date.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateDate(DateTime value, ConditionOperator op, List<object> conditionValue)
		{
			// Date, Time and DateTime differ only in the token type. It trims both sides in
			// single-value comparisons and Between, but not in In.
			return EvaluateDateTime(value, op, ConditionModifiers.None, conditionValue, TokenType.Date);
		}
		
		/// <summary>
		/// Evaluates the time.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateTime(DateTime value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateDateTime(value, op, ConditionModifiers.None, conditionValue, TokenType.Time);
		}

		/// <summary>
		/// Evaluates the date and time.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateDateTime(DateTime value, ConditionOperator op, List<object> conditionValue)
		{
			return EvaluateDateTime(value, op, ConditionModifiers.None, conditionValue, TokenType.DateTime);
		}
		
		/// <summary>
		/// Evaluates the date and time.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="op">Operator for how the value will be evaluated.</param>
		/// <param name="modifiers">Not used for numeric comparison. Included for overload completeness.</param>
		/// <param name="conditionValue"> 
		/// List of objects that will be used based the <see cref="ConditionOperator"/>. 
		/// For zero arguement: list should have zero items
		/// For single arguement operators: only first item is used if there is more than one item in the list.
		/// For pair arguement <ie. <see cref="ConditionOperator.Between"/>: the first and second items are used if 
		/// there are more than two items in the list. 
		/// For list arguement <ie. <see cref="ConditionOperator.In"/>: any more than two items are used if 
		/// the list contains more. 
		/// </param>
		/// <returns>
		/// 	<see langword="true"/> if <paramref name="value"/> matches the condition specified by <paramref name="op"/> and <paramref name="conditionValue" />; otherwise <see langword="false"/>.
		///   </returns>
		/// <exception cref="System.InvalidOperationException">Thrown if <paramref name="op"/> is not an operator defined
		/// in <see cref="ConditionOperator"/>.</exception>
		public static bool EvaluateDateTime(DateTime value, ConditionOperator op, ConditionModifiers modifiers, List<object> conditionValue, TokenType tokenType = TokenType.DateTime)
		{
			if (conditionValue == null)
			{
				conditionValue = new List<object>();
			}
			while (conditionValue.Count < 2)
			{
				// Pads with DateTime.Now, captured separately on each pass of the loop, so the two
				// padded items can differ by a few ticks. A missing bound therefore means "now" at
				// the moment of the call.
				conditionValue.Add(DateTime.Now);
			}
			switch (op)
			{
				case ConditionOperator.None:
				case ConditionOperator.Custom:
					return true;
				case ConditionOperator.Equal:
				case ConditionOperator.NotEqual:
				case ConditionOperator.GreaterThan:
				case ConditionOperator.GreaterThanEqual:
				case ConditionOperator.LessThan:
				case ConditionOperator.LessThanEqual:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
				case ConditionOperator.StartsWith:
				case ConditionOperator.EndsWith:
					return EvaluateSingleDateTime(value, op, modifiers, conditionValue, tokenType);
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return EvaluatePairDateTime(value, op, modifiers, conditionValue, tokenType);
				case ConditionOperator.In:
				case ConditionOperator.NotIn:
					return EvaluateListDateTime(value, op, modifiers, conditionValue, tokenType);
				case ConditionOperator.IsEmpty:
				case ConditionOperator.IsNotEmpty:
					{
						// Only default(DateTime), midnight of 1 January 0001, counts as empty.
						if (value == new DateTime())
						{
							return (op == ConditionOperator.IsEmpty);
						}
						return (op == ConditionOperator.IsNotEmpty);
					}
				case ConditionOperator.MatchRegex:
					{
						// The value is rendered with the current culture's default date and time
						// pattern, so a pattern must fit that culture's format.
						return RegExUtility.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), (modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive);
					}
				case ConditionOperator.DoesNotMatchRegex:
					{
						return !RegExUtility.IsMatch(value.ToString(), Convert.ToString(conditionValue[0]), (modifiers & ConditionModifiers.CaseSensitive) == ConditionModifiers.CaseSensitive);
					}
				default:
					throw ER.NewInvalidOperationException(ER.UnknownConditionOperator, op);
			}
		}

		private static bool EvaluateSingleDateTime(DateTime value, ConditionOperator op, object modifiers, List<object> conditionValue, TokenType tokenType = TokenType.DateTime)
		{
			// Strings are parsed with the current culture. A null item becomes DateTime.MinValue.
			DateTime dateTimeValue = Convert.ToDateTime(conditionValue[0]);
			DateTime valueToCompare = value;

			if (tokenType == TokenType.Date)
			{
				// only compare the date.
				valueToCompare = new DateTime(valueToCompare.Year, valueToCompare.Month, valueToCompare.Day, 0, 0, 0);
				// Drops the time of day on both sides, and constructing a new DateTime resets Kind
				// to Unspecified. For example, 5 March 14:30 equals 5 March 08:00 under Date.
				dateTimeValue = new DateTime(dateTimeValue.Year, dateTimeValue.Month, dateTimeValue.Day, 0, 0, 0);
			}
			else if (tokenType == TokenType.Time)
			{
				// only compare the time, use dummy date.
				valueToCompare = new DateTime(1970, 1, 1, valueToCompare.Hour, valueToCompare.Minute, valueToCompare.Second);
				// Keeps hours, minutes and seconds on a fixed date, so milliseconds are dropped.
				// For example, 10:15:30.900 equals 10:15:30.100 under Time.
				dateTimeValue = new DateTime(1970, 1, 1, dateTimeValue.Hour, dateTimeValue.Minute, dateTimeValue.Second);
			}

			switch (op)
			{
				case ConditionOperator.Equal:
					{
						return valueToCompare == dateTimeValue;
					}
				case ConditionOperator.NotEqual:
					{
						return valueToCompare != dateTimeValue;
					}
				case ConditionOperator.GreaterThan:
					{
						return valueToCompare > dateTimeValue;
					}
				case ConditionOperator.GreaterThanEqual:
					{
						return valueToCompare >= dateTimeValue;
					}
				case ConditionOperator.LessThan:
					{
						return valueToCompare < dateTimeValue;
					}
				case ConditionOperator.LessThanEqual:
					{
						return valueToCompare <= dateTimeValue;
					}
				case ConditionOperator.Contains:
					{
						// The text operators run on the trimmed values but use the full default
						// format. Under Date, both sides therefore render with a midnight time
						// part.
						return valueToCompare.ToString().Contains(dateTimeValue.ToString());
					}
				case ConditionOperator.NotContains:
					{
						return !valueToCompare.ToString().Contains(dateTimeValue.ToString());
					}
				case ConditionOperator.StartsWith:
					{
						return valueToCompare.ToString().StartsWith(dateTimeValue.ToString());
					}
				case ConditionOperator.EndsWith:
					{
						return valueToCompare.ToString().EndsWith(dateTimeValue.ToString());
					}
				default:
					return false;
			}
		}

		private static bool EvaluatePairDateTime(DateTime value, ConditionOperator op, object modifiers, List<object> conditionValue, TokenType tokenType = TokenType.DateTime)
		{
			DateTime value1 = DateTime.MinValue;
			DateTime value2 = DateTime.MaxValue;

			value1 = Convert.ToDateTime(conditionValue[0]);
			value2 = Convert.ToDateTime(conditionValue[1]);

			if (tokenType == TokenType.Date)
			{
				value = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0);
				value1 = new DateTime(value1.Year, value1.Month, value1.Day, 0, 0, 0);
				value2 = new DateTime(value2.Year, value2.Month, value2.Day, 0, 0, 0);
			}
			else if (tokenType == TokenType.Time)
			{
				value = new DateTime(1970, 1, 1, value.Hour, value.Minute, value.Second);
				value1 = new DateTime(1970, 1, 1, value1.Hour, value1.Minute, value1.Second);
				value2 = new DateTime(1970, 1, 1, value2.Hour, value2.Minute, value2.Second);
			}

			switch (op)
			{
				case ConditionOperator.Between:
					{
						// As in the single-value path, the token type is applied above. Date
						// ranges compare whole days, so a Date bound of 5 March includes later
						// times on 5 March.
						return (value >= value1 && value <= value2);
					}
				case ConditionOperator.NotBetween:
					{
						return (value < value1 || value > value2);
					}
				default:
					return false;
			}
		}

		private static bool EvaluateListDateTime(DateTime value, ConditionOperator op, object modifiers, List<object> conditionValue, TokenType tokenType = TokenType.DateTime)
		{
			List<DateTime> valuesToEvaluate = new List<DateTime>();
			foreach (object pair in conditionValue)
			{
				// Membership uses exact DateTime equality on full ticks, without any date or time
				// trimming. The padded DateTime.Now entries are part of the list.
				valuesToEvaluate.Add(Convert.ToDateTime(pair));
			}

			// This is unreachable after the padding in EvaluateDateTime, which always adds at
			// least two items.
			if (valuesToEvaluate.Count == 0)
			{
				return op == ConditionOperator.NotIn;
			}
			
			switch (op)
			{
				case ConditionOperator.In:
					{
						return valuesToEvaluate.Contains(value);
					}
				case ConditionOperator.NotIn:
					{
						return !valuesToEvaluate.Contains(value);
					}
				default:
					return false;
			}
		}

	}
}
