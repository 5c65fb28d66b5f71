/*
 * Evaluates chains of token functions on a token value and keeps one shared, lock-guarded cache of
 * function definitions. TryGetFunctionDefinition builds a definition from the attributes on a
 * TokenFunction enum value and caches it, and TokenFunctionMatch.GetDefinition reads it back
 * through that method. TryRunFunction takes the functions of a TokenParserMatch in order and feeds
 * each one's Result into the next, routing each through an evaluator from GetEvaluator or through
 * the switch in TryFunctionate. Most built-in functions accept either a single value or an
 * ICollection and return a Text or Multivalue result. Virtual hooks let a subclass resolve tokens
 * inside arguments and supply custom or encoding behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Security;
using Obnevio.Project.Tokens;
using Obnevio.UI;
using Obnevio.Properties;

namespace Obnevio
{
	public class TokenFunctionator
	{
		/// <summary>
		/// Static, so one cache serves every instance and thread; every read and write locks on
		/// this dictionary. Only SetKnownTokenFunctionDefinitions stores into it, and it stores
		/// only non-null definitions.
		/// </summary>
		static Dictionary<string, TokenFunctionDefinition> knownFunctions = new Dictionary<string, TokenFunctionDefinition>();

		/// <summary>
		/// Selects the text transform in OperateString; the TokenFunction cases in TryFunctionate
		/// map one to one onto these values.
		/// </summary>
		private enum StringOp
		{
			//String operations
			ToUpper, ToLower, Trim, EncodeXML, EncodeURI, EncodeURL, ToTitle
		}

		/// <summary>
		/// Checks if a function call is known and can be used
		/// </summary>
		/// <param name="functionName">The function name</param>
		/// <param name="functionDefinition">Stores a reference to the function definition</param>
		/// <returns>Returns true if the function is known, false otherwise</returns>
		public static bool TryGetFunctionDefinition(string functionName, out TokenFunctionDefinition functionDefinition)
		{
			// The lock covers only the cache lookup. Two callers may both miss, both build a
			// definition, and both store it; the last store wins.
			lock (knownFunctions)
			{
				if (IsKnownFunction(functionName))
				{
					functionDefinition = knownFunctions[functionName];
					return true;
				}
			}
			//if function is not already defined take the details from the parser function match
			functionDefinition = new TokenFunctionDefinition();

			//Try getting function as enum type
			if (Enum.TryParse<TokenFunction>(functionName, true, out TokenFunction functionEnum))
			{
				// Enum.TryParse ignores case, so "toupper" and "ToUpper" both land here and are
				// cached under the exact spelling that was passed in.
				functionDefinition.TokenFunctionType = functionEnum;
				functionDefinition.DisplayName = AttributeHelper.GetDisplayName<TokenFunction>(functionEnum);
				functionDefinition.Description = AttributeHelper.GetDescription<TokenFunction>(functionEnum);

				// A function counts as taking arguments only if its enum value carries
				// HasTokenFunctionArguments; the argument counts and description come from that
				// same attribute.
				var functionEnumProperties = AttributeHelper.GetEnumValueAttribute<HasTokenFunctionArguments>(functionEnum);
				functionDefinition.UsesArguments = functionEnumProperties != null;
				if (functionEnumProperties != null)
				{
					functionDefinition.ArgumentDescription = functionEnumProperties.ArgumentDescription;
					functionDefinition.MaxArgumentCount = functionEnumProperties.MaxArgs;
					functionDefinition.RequiredArgumentCount = functionEnumProperties.RequiredArgs;
				}

				functionDefinition.MultiToSingleValueOperation = AttributeHelper.GetEnumValueAttribute<MultiToSingleTokenFunctionAttribute>(functionEnum) != null;
				functionDefinition.SingleToMultiValueOperation = AttributeHelper.GetEnumValueAttribute<SingleToMultiTokenFunctionAttribute>(functionEnum) != null;
				// A single-to-multi function is always treated as multi-value as well, even
				// without MultiValueTokenOperationAttribute.
				functionDefinition.MultiValueOperation = functionDefinition.SingleToMultiValueOperation || AttributeHelper.GetEnumValueAttribute<MultiValueTokenOperationAttribute>(functionEnum) != null;
				var browsableAttribute = AttributeHelper.GetEnumValueAttribute<BrowsableAttribute>(functionEnum);
				// Only an explicit [Browsable(false)] hides a built-in function; a value with no
				// attribute stays visible.
				functionDefinition.Hidden = browsableAttribute != null && !browsableAttribute.Browsable;
				// Only definitions that parsed as enum values are cached. Unknown names get the
				// default definition below on every call.
				SetKnownTokenFunctionDefinitions(functionName, functionDefinition);
				return true;
			}
			
			//defaults
			functionDefinition.TokenFunctionType = TokenFunction.Custom;
			// Unknown names still return a usable Custom definition, hidden, with the name as its
			// display text and description, so callers can read the out value even when the method
			// returns false.
			functionDefinition.Hidden = true;
			functionDefinition.DisplayName = functionName;
			functionDefinition.Description = functionName;
			return false;
		}

		/// <summary>
		/// Passing null removes any cached definition under that name instead of storing null,
		/// which keeps the cache free of null entries.
		/// </summary>
		public static void SetKnownTokenFunctionDefinitions(string functionName, TokenFunctionDefinition definition)
		{
			lock (knownFunctions)
			{
				if (definition != null)
				{
					knownFunctions[functionName] = definition;
				}
				else if(knownFunctions.ContainsKey(functionName))
				{
					knownFunctions.Remove(functionName);
				}
			}
		}
			
		/// <summary>
		/// Checks if a function call is known and can be used
		/// </summary>
		/// <param name="functionName">The function name</param>
		/// <returns>Returns true if the function is known, false otherwise</returns>
		public static bool IsKnownFunction(string functionName)
		{
			lock (knownFunctions)
			{
				return knownFunctions.ContainsKey(functionName);
			}
		}

		/// <summary>
		/// True as soon as any function in the chain reduces many values to one. Each GetDefinition
		/// call can build and cache a definition as a side effect.
		/// </summary>
		public static bool IsMultiToSingle(TokenParserMatch match)
		{
			foreach (TokenFunctionMatch funcMatch in match.TokenFunctions)
			{
				if (funcMatch.GetDefinition().MultiToSingleValueOperation)
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsMultivalueOperation(TokenParserMatch match)
		{
			// A multi-to-single function anywhere in the chain takes priority, so a match such as
			// Split then Count reports false here even though Split is multi-valued.
			if (IsMultiToSingle(match))
			{
				return false;
			}

			foreach (TokenFunctionMatch funcMatch in match.TokenFunctions)
			{
				if (funcMatch.GetDefinition().MultiValueOperation)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Runs the chain left to right. For Trim then ToUpper on " ab ", Trim gives "ab" and
		/// ToUpper receives that, giving "AB". With no functions the result just wraps tokenValue.
		/// </summary>
		public virtual TokenFunctionResult TryRunFunction(TokenParserMatch parserMatch, object tokenValue)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			result.Result = tokenValue;
			foreach (TokenFunctionMatch function in parserMatch.TokenFunctions)
			{
				TokenFunctionEvaluator evaluator = GetEvaluator(function);
				if (evaluator == null)
				{
					// Each step replaces result, so the caller gets only the final step's result
					// object, including its ResultType and Errors.
					result = this.TryFunctionate(parserMatch, function, result.Result);
				}
				else
				{
					result = evaluator.Evaluate(parserMatch, function, result.Result);
				}
			}
			return result;
		}

		/// <summary>
		/// Base behaviour adds the raw argument text as one item; a subclass can expand tokens into
		/// several values. argumentIndex is not used here; Remove and RemoveAt pass 0 and Sum and
		/// Avg pass -1.
		/// </summary>
		protected internal virtual void ResolveTokensToExpandedValue(int argumentIndex, string parameterValue, TokenFunctionMatch function, List<object> valueList)
		{
			valueList.Add(parameterValue);
		}

		/// <summary>
		/// Base behaviour returns the text unchanged; SplitFunction calls this only when the
		/// delimiter contains tokens.
		/// </summary>
		protected internal virtual string ResolveTokensToText(string parameterValue)
		{
			return parameterValue;
		}

		protected virtual TokenFunctionEvaluator GetEvaluator(TokenFunctionMatch tokenFunction)
		{
			switch (tokenFunction.Function)
			{
				// Sum and Avg always get an evaluator here, so the Sum and Avg cases in
				// TryFunctionate run only if a subclass overrides this method.
				case TokenFunction.Sum:
				case TokenFunction.Avg:
					return new SumOrAverageFunctionEvaluator(this);
			}

			if(tokenFunction.Function == TokenFunction.Custom)
			{
				TokenFunctionDefinition definition = tokenFunction.GetDefinition();
				if(definition != null)
				{
					// A Custom definition with no CustomEvaluator returns null, and TryRunFunction
					// then falls back to TryFunctionate, which calls CustomFunction.
					return definition.CustomEvaluator;
				}
			}
			return null;
		}

		/// <summary>
		/// Pass-through in the base class; the value is wrapped unchanged.
		/// </summary>
		protected virtual TokenFunctionResult LFQLEncodeCheck(TokenParserMatch token, TokenFunctionMatch function, object valueToFunctionate)
		{
			return new TokenFunctionResult(valueToFunctionate);
		}

		/// <summary>
		/// Pass-through in the base class; the function name is ignored and the value returned as
		/// is.
		/// </summary>
		protected virtual TokenFunctionResult CustomFunction(string functionName, object valueToFunctionate)
		{
			return new TokenFunctionResult(valueToFunctionate);
		}


		protected TokenFunctionResult SplitFunction(TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			// With no delimiter argument the input passes through unsplit.
			if (functionMatch.Arguments.Count == 0)
			{
				result.Result = valueToFunctionate;
				return result;
			}

			string delimiterString = functionMatch.Arguments[0].ParameterString;
			if (TokenParser.HasTokens(delimiterString))
			{
				delimiterString = this.ResolveTokensToText(delimiterString);
			}
			// A keyword such as "#tab#" becomes a control character; any other text is used
			// literally as the delimiter.
			string[] delimiters = ProcessForControlCharachters(delimiterString);

			// Each element is split and all the pieces go into one flat list. ["a,b","c"] split on
			// "," gives ["a","b","c"].
			if (valueToFunctionate is ICollection)
			{
				List<string> splits = new List<string>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					if (element is string)
					{
						// StringSplitOptions.None keeps empty pieces, so "a,,b" gives ["a","","b"]
						// and RemoveEmptyItems can drop them later.
						splits.AddRange(((string)element).Split(delimiters, StringSplitOptions.None));
					}
					else
					{
						splits.AddRange(Convert.ToString(element).Split(delimiters, StringSplitOptions.None));
					}
				}
				result.Result = splits;
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				return result;
			}

			// Null becomes an empty string, so the split yields one empty item instead of
			// throwing.
			if (valueToFunctionate == null)
			{
				valueToFunctionate = string.Empty;
			}

			// A scalar input yields a string array, and ResultType is not set on this path.
			result.Result = Convert.ToString(valueToFunctionate).Split(delimiters, StringSplitOptions.None);
			return result;
		}

		private string[] ProcessForControlCharachters(string parameterString)
		{
			if (parameterString == null)
			{
				parameterString = string.Empty;
			}

			if (!string.IsNullOrEmpty(parameterString))
			{
				// Matching is case-insensitive because of ToUpperInvariant. The source string
				// "#\\R#" is the literal text #\R#, so a user writes #\r# or #cr#.
				string parameterStringCaps = parameterString.ToUpperInvariant();
				if (parameterStringCaps == "#CR#" || parameterStringCaps == "#\\R#")
				{
					return new string[] { "\r" };
				}

				if (parameterStringCaps == "#NL#" || parameterStringCaps == "#LF#" || parameterStringCaps == "#\\N#")
				{
					return new string[] { "\n" };
				}

				if (parameterStringCaps == "#CRNL#" || parameterStringCaps == "#CRLF#" || parameterStringCaps == "#\\R\\N#")
				{
					return new string[] { "\r\n" };
				}

				if (parameterStringCaps == "#NLCR#" || parameterStringCaps == "#LFCR#" || parameterStringCaps == "#\\N\\R#")
				{
					return new string[] { "\n\r" };
				}

				if (parameterStringCaps == "#TAB#" || parameterStringCaps == "#\\T#")
				{
					return new string[] { "\t" };
				}

				// Three separators are returned. Environment.NewLine comes first, so where it is
				// "\r\n" a CRLF pair is consumed as one separator at that position, and lone "\n"
				// or "\r" still split.
				if(parameterStringCaps == "#NEWLINE#")
				{
					return new string[] { Environment.NewLine, "\n", "\r"};
				}
			}

			// Null was already turned into an empty string above, so the result is never an array
			// holding null.
			return new string[] { parameterString };
		}

		private TokenFunctionResult TryFunctionate(TokenParserMatch parserMatch, TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			try
			{
				switch (functionMatch.Function)
				{
					//Will functionate a string or array
					case TokenFunction.StringLength:
					// StrLength and StringLength are aliases for the same handler, as are Length
					// and Count below.
					case TokenFunction.StrLength:
						return this.StringLengthFunction(valueToFunctionate);

					//Will return array length of a array, or length of string
					case TokenFunction.Length:
					case TokenFunction.Count:
						return this.LengthFunction(valueToFunctionate);

					case TokenFunction.Trim:
						return this.StringOperationFunction(valueToFunctionate, StringOp.Trim);

					case TokenFunction.ToLower:
						return this.StringOperationFunction(valueToFunctionate, StringOp.ToLower);

					case TokenFunction.ToUpper:
						return this.StringOperationFunction(valueToFunctionate, StringOp.ToUpper);

					case TokenFunction.EncodeXML:
						return this.StringOperationFunction(valueToFunctionate, StringOp.EncodeXML);

					case TokenFunction.EncodeURI:
						return this.StringOperationFunction(valueToFunctionate, StringOp.EncodeURI);

					case TokenFunction.EncodeURL:
						return this.StringOperationFunction(valueToFunctionate, StringOp.EncodeURL);

					case TokenFunction.ToTitleCase:
						return this.StringOperationFunction(valueToFunctionate, StringOp.ToTitle);

					case TokenFunction.Split:
						return this.SplitFunction(functionMatch, valueToFunctionate);

					case TokenFunction.RemoveText:
						return this.RemoveTextFunction(functionMatch, valueToFunctionate);

					case TokenFunction.SortAscending:
						return this.SortFunction(valueToFunctionate, true);

					case TokenFunction.SortDescending:
						return this.SortFunction(valueToFunctionate, false);

					case TokenFunction.Min:
						return this.MinMaxFunction(valueToFunctionate, true);

					case TokenFunction.Max:
						return this.MinMaxFunction(valueToFunctionate, false);

					case TokenFunction.Sum:
					case TokenFunction.Avg:
						// Reached only when GetEvaluator is overridden, since the base
						// GetEvaluator always gives Sum and Avg an evaluator.
						return this.SumOrAvgFunction(valueToFunctionate, functionMatch);

					case TokenFunction.Custom:
						return this.CustomFunction(functionMatch.FunctionName, valueToFunctionate);

					case TokenFunction.RemoveDuplicates:
						return this.RemoveDupes(valueToFunctionate);

					case TokenFunction.RemoveEmptyItems:
						return this.RemoveEmpties(valueToFunctionate);

					case TokenFunction.Remove:
						return this.RemoveIfMatches(functionMatch, valueToFunctionate);

					case TokenFunction.RemoveAt:
						return this.RemoveAtIndex(functionMatch, valueToFunctionate);

					case TokenFunction.LFQLEncodeCheck:
						return this.LFQLEncodeCheck(parserMatch, functionMatch, valueToFunctionate);

					case TokenFunction.EscapeSearchPhrase:
					case TokenFunction.EscapeSearchName:
						return EscapeSearchString(parserMatch, functionMatch, valueToFunctionate);

					// Enum values with no case here return the input unchanged, with the
					// unknown-function error attached.
					default:
						var unknownFunctionResult = new TokenFunctionResult(valueToFunctionate);
						unknownFunctionResult.Errors.Add(Resources.UnknownTokenFunction);
						return unknownFunctionResult;
				}
			}
			catch (Exception ex)
			{
				// Any exception from a handler is logged and turned into the same error result,
				// carrying the untransformed input, so one failing step does not stop the chain in
				// TryRunFunction.
				ExceptionHandler.DiagnosticException(ex);
				var unknownFunctionResult = new TokenFunctionResult(valueToFunctionate);
				unknownFunctionResult.Errors.Add(Resources.UnknownTokenFunction);
				return unknownFunctionResult;
			}
		}

		private TokenFunctionResult EscapeSearchString(TokenParserMatch parserMatch, TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			// EscapeSearchName selects the stricter object-name escaping; EscapeSearchPhrase uses
			// phrase escaping.
			bool isObjectName = functionMatch.Function == TokenFunction.EscapeSearchName;
			if (valueToFunctionate is string)
			{
				string stringToEscape = Convert.ToString(valueToFunctionate);
				result.Result = this.EscapeSearchString(stringToEscape, isObjectName);
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
				return result;
			}

			if (valueToFunctionate is ICollection)
			{
				List<string> escapedStrings = new List<string>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					// Convert.ToString turns null elements into empty strings, so every element
					// yields an entry.
					string stringToEscape = Convert.ToString(element);
					escapedStrings.Add(this.EscapeSearchString(stringToEscape, isObjectName));
				}
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = escapedStrings;
				return result;

			}
			// Values that are neither a string nor a collection, including null, come back in a
			// result whose Result was never assigned here.
			return result;
		}

		private string EscapeSearchString(string stringToEscape, bool isObjectName)
		{
			StringBuilder resultString = new StringBuilder();
			char[] phraseChars = stringToEscape.ToCharArray();
			char backslashChar = '\\';
			foreach (char c in phraseChars)
			{
				// Object-name mode puts a backslash before " * ? [ \ and ]. For example a[1]*
				// becomes a\[1\]\*.
				if (isObjectName)
				{
					switch (c)
					{
						case '"': // quote
							resultString.Append(backslashChar);
							break;
						case '*': // asterisk
						case '?': // questionmark
						case '[': // left square bracket
						case '\\': // backslash
						case ']': // right square bracket
							resultString.Append(backslashChar);
							break;
					}
				}
				else
				{
					// Phrase mode doubles a quote and puts a backslash before [ and \. So say "hi"
					// [x] becomes say ""hi"" \[x], and ] is left as is.
					switch (c)
					{
						case '"': // quote
							resultString.Append(c);
							break;
						case '[': // left square bracket
						case '\\': //backslash
							resultString.Append(backslashChar);
							break;
					}
				}
				// The original character is always appended after any prefix added above.
				resultString.Append(c);
			}
			return resultString.ToString();
		}

		private TokenFunctionResult RemoveAtIndex(TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			result.Result = valueToFunctionate;
			// Anything other than exactly one non-null argument leaves the value unchanged.
			if (functionMatch.Arguments.Count != 1)
			{
				return result;
			}
			
			if (functionMatch.Arguments[0].ParameterString == null)
			{
				return result;
			}

			string parameterString = functionMatch.Arguments[0].ParameterString;
			List<string> substringStrings = new List<string>();

			// Token arguments can expand to several index strings, so one argument can remove
			// several positions.
			if (TokenParser.HasTokens(parameterString))
			{
				List<object> expandedValueList = new List<object>();
				this.ResolveTokensToExpandedValue(0, parameterString, functionMatch, expandedValueList);
				foreach (object substring in expandedValueList)
				{
					substringStrings.Add(Convert.ToString(substring));
				}
			}
			else
			{
				substringStrings.Add(parameterString);							
			}

			// Strings are not indexed into; a string input is returned unchanged as Text.
			if (valueToFunctionate is string)
			{
				result.Result = valueToFunctionate;
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
				return result;
			}
			else if (valueToFunctionate is ICollection)
			{
				// Indexes are collected into a set before the collection is walked, so earlier
				// removals never shift later positions, and the same index given twice removes one
				// item.
				HashSet<int> indexToRemoveSet = new HashSet<int>();
				ICollection valueCollection = ((ICollection)valueToFunctionate);
				foreach (string stringToRemove in substringStrings)
				{
					int indexToRemove;
					// Entries that are not integers are skipped without an error.
					if (int.TryParse(stringToRemove, out indexToRemove))
					{
						indexToRemove = TransformIndex(indexToRemove, valueCollection.Count);
						indexToRemoveSet.Add(indexToRemove);
					}
				}

				List<object> newValueList = new List<object>();
				int currentIndex = 0;
				foreach(object element in valueCollection)
				{
					if (!indexToRemoveSet.Contains(currentIndex))
					{
						newValueList.Add(element);
					}
					currentIndex++;
				}
				
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = newValueList;
				return result;
			}
			return result;
		}

		/// <summary>
		/// Converts a 1-based index, or a negative index counted from the end, into a 0-based
		/// position clamped into range. With 5 items: 2 gives 1, -1 gives 4, 0 gives 0 (the first
		/// item, like 1), 10 gives 4, and -10 gives 0.
		/// </summary>
		private int TransformIndex(int index, int listItemCount)
		{
			int fixedIndex;
			if (index < 0) //indexing from end of list (add negative number will give positive index)
			{
				fixedIndex = index + listItemCount;
			}
			else //indexing from begining of list
			{
				fixedIndex = index - 1;
			}
			
			fixedIndex = Math.Min(fixedIndex, listItemCount - 1);
			// On an empty list Min gives -1 and Max lifts it to 0. No element has that position,
			// so nothing is removed.
			fixedIndex = Math.Max(0,fixedIndex);
			return fixedIndex;
		}
	
		private TokenFunctionResult RemoveIfMatches(TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			// Anything other than exactly one argument returns the input unchanged.
			if (functionMatch.Arguments.Count != 1)
			{
				result.Result = valueToFunctionate;
				return result;
			}
			
			if (functionMatch.Arguments[0].ParameterString == null)
			{
				return result;
			}

			string parameterString = functionMatch.Arguments[0].ParameterString;
			// Matching is exact and case-sensitive on whole values, and a token argument may
			// expand to several values to remove.
			HashSet<string> substringsToRemove = new HashSet<string>();

			if (TokenParser.HasTokens(parameterString))
			{
				List<object> expandedValueList = new List<object>();
				this.ResolveTokensToExpandedValue(0, parameterString, functionMatch, expandedValueList);
				foreach (object substring in expandedValueList)
				{
					substringsToRemove.Add(Convert.ToString(substring));
				}
			}
			else
			{
				substringsToRemove.Add(parameterString);
			}

			if (valueToFunctionate is ICollection)
			{
				List<object> newValueList = new List<object>();
				foreach(object valueElement in (ICollection)valueToFunctionate)
				{
					// Elements are compared by their Convert.ToString form. ["a","b","a"] with
					// Remove(a) gives ["b"], and a number 5 is removed by the argument "5".
					if(!substringsToRemove.Contains(Convert.ToString(valueElement)))
					{
						newValueList.Add(valueElement);
					}
				}
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = newValueList;
				return result;
			}
			else if (valueToFunctionate is IConvertible)
			{
				string resultString = ((IConvertible)valueToFunctionate).ToString();
				result.Result = substringsToRemove.Contains(resultString) ? string.Empty : valueToFunctionate;
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
				return result;
			}

			return result;		
		}
		
		private TokenFunctionResult RemoveTextFunction(TokenFunctionMatch functionMatch, object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult();
			// Anything other than exactly one argument returns the input unchanged.
			if (functionMatch.Arguments.Count != 1)
			{
				result.Result = valueToFunctionate;
				return result;
			}
			string textToRemove = functionMatch.Arguments[0].ParameterString;

			if (valueToFunctionate is string)
			{
				// Removes every occurrence of the argument inside the text: "a-b-c" with "-" gives
				// "abc". string.Replace throws on a null or empty argument, and TryFunctionate
				// turns that into an error result.
				result.Result = Convert.ToString(valueToFunctionate).Replace(textToRemove, string.Empty);
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
				return result;
			}
			else if (valueToFunctionate is ICollection)
			{
				List<string> replaceList = new List<string>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					if (element is string)
					{
						replaceList.Add(((string)element).Replace(textToRemove, string.Empty));
					}
					else
					{
						replaceList.Add(Convert.ToString(element).Replace(textToRemove, string.Empty));
					}
				}
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = replaceList;
				return result;
			}
			return result;
		}

		/// <summary>
		/// Counts characters, unlike LengthFunction, which counts items. Non-string values are
		/// measured by their ToString text, so 12345 gives 5.
		/// </summary>
		private TokenFunctionResult StringLengthFunction(object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is string)
			{
				result.Result = ((string)valueToFunctionate).Length;
			}
			else if (valueToFunctionate is ICollection)
			{
				// A collection yields one length per element. ["ab","cde"] gives [2,3].
				List<object> lengthList = new List<object>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					lengthList.Add(element.ToString().Length);
				}
				result.Result = lengthList;
			}
			else if (valueToFunctionate is int || valueToFunctionate is short || valueToFunctionate is long)
			{
				result.Result = valueToFunctionate.ToString().Length;
			}
			else
			{
				result.Result = valueToFunctionate.ToString().Length;
			}
			return result;
		}

		/// <summary>
		/// Counts items, not characters: a collection gives its Count and any other value, a string
		/// included, gives 1. "hello" gives 1 here but 5 under StrLength.
		/// </summary>
		private TokenFunctionResult LengthFunction(object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is ICollection)
			{
				result.Result = ((ICollection)valueToFunctionate).Count;
			}
			else
			{
				result.Result = 1;
			}
			return result;
		}

		private TokenFunctionResult SortFunction(object valueToFunctionate, bool ascending)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is ICollection)
			{
				// The cast needs the collection to also be an IEnumerable<object>, such as a list
				// of strings or other reference types. Otherwise it throws and TryFunctionate
				// reports an error. ResultType is not set on this path.
				List<object> values = new List<object>((IEnumerable<object>)valueToFunctionate);
				values.Sort(new GenericComparer(ascending));
				result.Result = values;
			}
			return result;
		}

		private TokenFunctionResult MinMaxFunction(object valueToFunctionate, bool min)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is ICollection)
			{
				List<object> values = new List<object>((IEnumerable<object>)valueToFunctionate);
				// An empty collection is returned as is rather than giving no value.
				if (values.Count == 0)
				{
					return result;
				}
				object bestValue = values[0];
				// The comparer gets the same flag SortFunction passes for ascending order, so Min
				// keeps whichever value would sort first and Max whichever would sort last.
				GenericComparer comparer = new GenericComparer(min); //if we want min, order ascending.
				for(int index = 1; index < values.Count; index++)
				{
					object currentValue = values[index];
					// Only a result of exactly -1 replaces the current best, so among equal values
					// the earliest one is kept.
					if(comparer.Compare(currentValue, bestValue) == -1) //give preference to  first value if they are the same. "The the first occurrence of the minimum element"
					{
						bestValue = currentValue;
					}
				}

				result.Result = bestValue;
			}
			return result;
		}

		private TokenFunctionResult SumOrAvgFunction(object valueToFunctionate, TokenFunctionMatch functionMatch)
		{
			bool sumFunction = functionMatch.Function == TokenFunction.Sum ;
			
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			int divisor = 0;
			double sumTotal = 0;
			List<object> elements = new List<object>();
			//get the elements to sum or average
			{
				// A single value is summed as a one-item list.
				if (!(valueToFunctionate is ICollection))
				{
					elements.Add(valueToFunctionate);
				}
				else
				{
					foreach (object element in (ICollection)valueToFunctionate)
					{
						elements.Add(element);
					}
				}

				if (functionMatch.HasArguments)
				{
					foreach (TokenFunctionParameter arg in functionMatch.Arguments)
					{
						// Arguments are added as extra items, so in the base class Sum(5) over
						// [1,2] gives 8.
						ResolveTokensToExpandedValue(-1, arg.ParameterString, functionMatch, elements);
					}
				}
			}

			foreach (object element in elements)
			{
				double elementAsDouble;
				string elementString = Convert.ToString(element);
				// Nulls are skipped before parsing and are not counted toward the average.
				if (element == null)
				{
					continue;
				}
				else if (double.TryParse(elementString, NumberStyles.Float, CultureInfo.CurrentCulture, out elementAsDouble) || double.TryParse(elementString, NumberStyles.Any, CultureInfo.InvariantCulture, out elementAsDouble) || double.TryParse(elementString, out elementAsDouble))
				{
					sumTotal += elementAsDouble;
					divisor++;
				}
			}
			
			// With no numeric items the result is 0.0 for both Sum and Avg rather than a division
			// by zero.
			if (divisor == 0)
			{
				result.Result = 0d;
			}
			else
			{
				result.Result = sumFunction ? sumTotal : (sumTotal / divisor);
			}
			return result;
		}

		private TokenFunctionResult StringOperationFunction(object valueToFunctionate, StringOp op)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is string)
			{
				result.Result = this.OperateString((string)valueToFunctionate, op);
				result.ResultType = TokenFunctionResult.FunctionResultType.Text; 
				return result;
			}
			else if (valueToFunctionate is ICollection)
			{
				// Non-string elements are transformed through their ToString text, so the output
				// list holds only strings.
				List<object> operationResult = new List<object>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					if (element is string)
					{
						operationResult.Add(this.OperateString((string)element, op));
					}
					else
					{
						operationResult.Add(this.OperateString(element.ToString(), op));
					}
				}
				result.Result = operationResult;
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue; 
				return result;
			}
			else
			{
				string functionString = valueToFunctionate.ToString();
				result.Result = this.OperateString(functionString, op);
				result.ResultType = TokenFunctionResult.FunctionResultType.Text; 
				return result;
			}
		}


		private string OperateString(string theString, StringOp theOperation)
		{
			switch (theOperation)
			{
				//Operate with String.method
				case StringOp.Trim:     
					return theString.Trim();
				
				case StringOp.ToUpper:  
					// ToUpper and ToLower without arguments use the current culture's casing
					// rules.
					return theString.ToUpper();
				
				case StringOp.ToLower:  
					return theString.ToLower();
				
				case StringOp.ToTitle:
					// Uses the current thread's culture. "hello world" becomes "Hello World", and
					// words that are entirely upper case are left as they are.
					return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(theString);

				case StringOp.EncodeXML:
					// Replaces < > & " and ' with their XML entities.
					return SecurityElement.Escape(theString);

				case StringOp.EncodeURI:
					// EscapeUriString keeps reserved characters such as / and ? while
					// EscapeDataString below encodes them: "a b/c" gives "a%20b/c" here and
					// "a%20b%2Fc" there.
					return Uri.EscapeUriString(theString);

				case StringOp.EncodeURL:
					return Uri.EscapeDataString(theString);

				default:               
					//nothing
					return theString;   
			}
		}
				
		private TokenFunctionResult RemoveDupes(object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is ICollection)
			{
				// Uses the default equality of each element, so the first occurrence is kept in
				// order and a string "1" and an int 1 count as different values.
				HashSet<object> dupesSet = new HashSet<object>();
				List<object> resultList = new List<object>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					if (!dupesSet.Contains(element))
					{
						resultList.Add(element);
						dupesSet.Add(element);
					}
				}
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = resultList;
			}
			else
			{
				// A single value passes through unchanged and is marked as Text.
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
			}
			return result;
		}

		private TokenFunctionResult RemoveEmpties(object valueToFunctionate)
		{
			TokenFunctionResult result = new TokenFunctionResult(valueToFunctionate);
			if (valueToFunctionate is ICollection)
			{
				List<object> resultList = new List<object>();
				foreach (object element in (ICollection)valueToFunctionate)
				{
					// Drops nulls and elements whose text is empty; whitespace-only elements such
					// as " " are kept.
					if (element != null && !string.IsNullOrEmpty(element.ToString()))
					{
						resultList.Add(element);
					}
				}
				result.ResultType = TokenFunctionResult.FunctionResultType.Multivalue;
				result.Result = resultList;
			}
			else
			{
				result.ResultType = TokenFunctionResult.FunctionResultType.Text;
			}
			return result;
		}
	}
}
