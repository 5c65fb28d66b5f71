/*
 * Holds one token found in a text: its name, the spans of its index, binding, regular-expression,
 * function and format parts, flags for which parts are present, and any parse error. TokenResolver
 * reads IsIndexed, IndexText, IsAllIndex, IsAllIndexJoinChar, IsFormatted, FormatText, IsRegExp
 * and RegExpText to pick and shape a token's value. It uses StartIndex and EndIndex to splice that
 * value into the source text. SetIndexTextAfterTokenResolve sorts a new index text into a numeric
 * index, a join character for all values, or an index error. CompareTo gives only an equality
 * answer over most of these fields.
 */
using System.Collections.Generic;

namespace Obnevio.FieldsViewer.Controls
{
    [global::System.Serializable]
    internal partial class TokenParserMatch : global::System.IComparable<TokenParserMatch>
    {
        #region Private members

        private bool isAllIndex;
        private bool isWholeString;
        /// <summary>
        /// Treated as a set of bits by HasError; ParseError lets only code within the assembly
        /// change it.
        /// </summary>
        private TokenParserError tokenParserError;
        private bool isCustomToken;
        private bool isIndexed;
        private bool hasBinding;
        private bool isRegExp;
        private bool isFunction;
        private bool isFormatted;

        /// <summary>
        /// Starts as an empty list rather than null so HasTokenFunction can enumerate it without a
        /// check; the TokenFunctions setter can replace it, and a null set there makes
        /// HasTokenFunction throw.
        /// </summary>
        private List<TokenFunctionMatch> tokenFunctions = new List<TokenFunctionMatch>();
        /// <summary>
        /// Stays null until set, unlike most text fields here; IndexAsInterger and CompareTo both
        /// accept null through int.TryParse and string.Compare.
        /// </summary>
        private string indexText;
        /// <summary>
        /// Nested tokens inside the index; while this list is non-empty,
        /// SetIndexTextAfterTokenResolve never turns non-numeric index text into a join character
        /// or an all-index token.
        /// </summary>
        private List<TokenParserMatch> indexTokens = new List<TokenParserMatch>();
        private string bindingText;
        private bool hasNumericIndexError;
        /// <summary>
        /// Separator for joining all array elements or all lines of a multi-line string into one
        /// value; while it is empty no join happens, so each value stays separate.
        /// </summary>
        private string isAllIndexJoinChar = string.Empty;
        private string customTokenName = string.Empty;
        private string customTokenValue = string.Empty;
        private string regExpText = string.Empty;
        private string functionText = string.Empty;
        private string formatText = string.Empty;
        /// <summary>
        /// Span fields use -1 for "not set". EndIndex is inclusive, because TokenResolver copies
        /// text up to and including EndIndex and resumes at EndIndex + 1.
        /// </summary>
        private int startIndex = -1;
        private int endIndex = -1;
        private int indexStartIndex = -1;
        private int indexEndIndex = -1;
        private int bindingStartIndex = -1;
        private int bindingEndIndex = -1;
        private int regExpStartIndex = -1;
        private int regExpEndIndex = -1;
        private int functionStartIndex = -1;
        private int functionEndIndex = -1;
        private int formatStartIndex = -1;
        private int formatEndIndex = -1;
        private string tokenName = string.Empty;
        private string delimitedFullTokenName = string.Empty;
        private string displayText = string.Empty;

        #endregion Private members

        #region Public properties

        public bool HasIndexTokens
        {
            get { return indexTokens.Count > 0; }
        }

        public List<TokenParserMatch> IndexTokens
        {
            get { return indexTokens; }
        }

        public bool IsCustomToken
        {
            get { return isCustomToken; }
            set { isCustomToken = value; }
        }

        public bool IsIndexed
        {
            get { return isIndexed; }
            set { isIndexed = value; }
        }

        public bool IsWholeString
        {
            get { return isWholeString; }
            set { isWholeString = value; }
        }

        public bool HasBinding
        {
            get { return hasBinding; }
            set { hasBinding = value; }
        }

        public bool IsAllIndex
        {
            get { return isAllIndex; }
            set { isAllIndex = value; }
        }

        public string IsAllIndexJoinChar
        {
            get { return isAllIndexJoinChar; }
            set { isAllIndexJoinChar = value; }
        }

        /// <summary>
        /// Yields a number only when the token is indexed and the whole index text parses as an
        /// int: "3" gives 3 and "-1" gives -1, while "," or null text gives null. The value is the
        /// index as written; TokenResolver treats positive values as 1-based and negative ones as
        /// counted from the end.
        /// </summary>
        public int? IndexAsInterger
        {
            get
            {
                int i;
                bool success = int.TryParse(indexText, out i);
                if (IsIndexed && success)
                {
                    return i;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool IsRegExp
        {
            get { return isRegExp; }
            set { isRegExp = value; }
        }

        public bool IsFunction
        {
            get { return isFunction; }
            set { isFunction = value; }
        }

        public bool IsFormatted
        {
            get { return isFormatted; }
            set { isFormatted = value; }
        }

        public string CustomTokenName
        {
            get { return customTokenName; }
            set { customTokenName = value; }
        }

        public string CustomTokenValue
        {
            get { return customTokenValue; }
            set { customTokenValue = value; }
        }

        public string IndexText
        {
            get { return indexText; }
            set { indexText = value; }
        }

        public string BindingText
        {
            get { return bindingText; }
            set { bindingText = value; }
        }

        public string RegExpText
        {
            get { return regExpText; }
            set { regExpText = value; }
        }

        public string FunctionText
        {
            get { return functionText; }
            set { functionText = value; }
        }

        public List<TokenFunctionMatch> TokenFunctions
        {
            get { return tokenFunctions; }
            set { tokenFunctions = value; }
        }

        public string FormatText
        {
            get { return formatText; }
            set { formatText = value; }
        }

        public bool HasNumericIndexError
        {
            get { return hasNumericIndexError; }
            set { hasNumericIndexError = value; }
        }

        public int StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }

        public int EndIndex
        {
            get { return endIndex; }
            set { endIndex = value; }
        }

        public int IndexStartIndex
        {
            get { return indexStartIndex; }
            set { indexStartIndex = value; }
        }

        public int IndexEndIndex
        {
            get { return indexEndIndex; }
            set { indexEndIndex = value; }
        }

        public int BindingStartIndex
        {
            get { return bindingStartIndex; }
            set { bindingStartIndex = value; }
        }

        public int BindingEndIndex
        {
            get { return bindingEndIndex; }
            set { bindingEndIndex = value; }
        }

        public int RegExpStartIndex
        {
            get { return regExpStartIndex; }
            set { regExpStartIndex = value; }
        }

        public int RegExpEndIndex
        {
            get { return regExpEndIndex; }
            set { regExpEndIndex = value; }
        }

        public int FunctionStartIndex
        {
            get { return functionStartIndex; }
            set { functionStartIndex = value; }
        }

        public int FunctionEndIndex
        {
            get { return functionEndIndex; }
            set { functionEndIndex = value; }
        }

        public int FormatStartIndex
        {
            get { return formatStartIndex; }
            set { formatStartIndex = value; }
        }

        public int FormatEndIndex
        {
            get { return formatEndIndex; }
            set { formatEndIndex = value; }
        }

        public string TokenName
        {
            get { return tokenName; }
            set { tokenName = value; }
        }

        public string DelimitedFullTokenName
        {
            get { return delimitedFullTokenName; }
            set { delimitedFullTokenName = value; }
        }

        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }

        /// <summary>
        /// Tests the UnclosedToken bit alone, so a value that combines UnclosedToken with another
        /// bit reports both HasError and HasWarning.
        /// </summary>
        public bool HasError
        {
            get { return (tokenParserError & TokenParserError.UnclosedToken) == TokenParserError.UnclosedToken; }
        }

        /// <summary>
        /// Any value other than NoError and a bare UnclosedToken counts as a warning.
        /// </summary>
        public bool HasWarning
        {
            get { return tokenParserError != TokenParserError.NoError && tokenParserError != TokenParserError.UnclosedToken; }
        }

        /// <summary>
        /// Gets the parse error.
        /// </summary>
        /// <value>The parse error.</value>
        public TokenParserError ParseError
        {
            get { return tokenParserError; }
            internal set { tokenParserError = value; }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Classifies the resolved index text and then stores it. Digits with at most a leading
        /// minus, such as "2" or "-1", stay a numeric index. Other non-empty text, such as ",",
        /// becomes the join character and sets IsAllIndex when there are no index tokens. Null or
        /// empty text sets IsAllIndex and leaves the join character as it was. When index tokens
        /// are present, IsAllIndex is always cleared, and non-numeric text can only set
        /// HasNumericIndexError.
        /// </summary>
        public void SetIndexTextAfterTokenResolve(string newIndexText)
        {
            // Becomes true at the first character that keeps the text from being a plain run of
            // digits.
            bool isChar = false;

            if (newIndexText != null)
            {
                // IsDigit returns true for more than just 0 - 9
                for (int i = 0; i < newIndexText.Length; i++)
                {
                    // A minus counts as numeric only at position 0 of text longer than one
                    // character, so "-" alone and "1-2" are join text. Non-ASCII decimal digits
                    // pass this test, yet int.TryParse rejects them, and ConvertTokenValue then
                    // selects no element.
                    if (!char.IsDigit(newIndexText[i]))
                    {
                        // Negative numbers at the beginning of the string should not count as chars
                        if (newIndexText[i] != '-' || i != 0 || newIndexText.Length <= 1)
                            isChar = true;
                    }
                }
            }

            // If the resolved index value is a char and it's not empty, then this is a shortcut join char for the token value
            if (isChar && !string.IsNullOrEmpty(newIndexText))
            {
                // But if there are index tokens, then we still need this index text in case the index tokens resolve to numbers.
                // In this case, this would remain an error
                if (indexTokens.Count == 0)
                {
                    // Reached only when there are no index tokens; with "," stored here, an
                    // indexed token over the array a, b, c resolves to "a,b,c".
                    IsAllIndexJoinChar = newIndexText;
                }
                else
                {
                    int num;
                    // Text that is not all digits can still parse, for example "+5" or " 5", and
                    // in that case no error is flagged.
                    HasNumericIndexError = !int.TryParse(newIndexText, out num);
                }
            }

            // If the index text is char or empty, then (with the exception of the above insance)
            // this token means all indexes. Otherwise, we don't reset this bool.
            IsAllIndex = (isChar || string.IsNullOrEmpty(newIndexText)) && indexTokens.Count == 0;
            // Stored after the flags, whatever the classification was; ConvertTokenValue skips
            // numeric indexing when IsAllIndex is set or this text is empty.
            IndexText = newIndexText;
        }

        /// <summary>
        /// Determines whether the token string contains the specified function.
        /// </summary>
        /// <param name="tokenFunction">The token function to check for.</param>
        /// <returns>
        /// 	<c>true</c> if the token contains the specified function; otherwise, <c>false</c>.
        /// </returns>
        public bool HasTokenFunction(TokenFunction tokenFunction)
        {
            // Matches by the enum member's name, so this is the same case-insensitive name test as
            // the string overload.
            return HasTokenFunction(tokenFunction.ToString());
        }

        /// <summary>
        /// Determines whether the token string contains the specified function.
        /// </summary>
        /// <param name="tokenFunctionName">Name of the token function.</param>
        /// <returns>
        /// 	<c>true</c> if the token contains the specified function; otherwise, <c>false</c>.
        /// </returns>
        public bool HasTokenFunction(string tokenFunctionName)
        {
            foreach (TokenFunctionMatch match in TokenFunctions)
            {
                // Ordinal, case-insensitive comparison; the first hit ends the search, and an
                // empty TokenFunctions list gives false.
                if (string.Equals(match.FunctionName, tokenFunctionName, global::System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public static global::System.Exception[] CreateParseErrors(TokenParserMatch match)
        {
            List<global::System.Exception> exceptions = new List<global::System.Exception>();
            return exceptions.ToArray();
        }

        public override string ToString()
        {
            return DelimitedFullTokenName;
        }

        #endregion Public methods

        /// <summary>
        /// Compares the current <see cref="TokenParserMatch" /> instance with another instance of the same type.
        /// </summary>
        /// <param name="match">An instance to compare with this instance.</param>
        /// <returns>
        /// Value
        /// Description
        /// Less than zero
        /// This instance is less than <paramref name="match" /> (Not in this case because we want to only check for equality).
        /// Zero
        /// This instance is equal to <paramref name="match" />.
        /// Greater than zero (Not in this case because we want to only check for equality)
        /// This instance is greater than <paramref name="match" />.
        /// </returns>
        public int CompareTo(TokenParserMatch match)
        {
            #region Main Comparison

            // Returns 0 only when every listed text, span and flag is equal, and -1 otherwise. For
            // two unequal matches, a.CompareTo(b) and b.CompareTo(a) are therefore both -1, so the
            // result can test equality but cannot order matches. ParseError, HasNumericIndexError,
            // IndexTokens and TokenFunctions take no part, and the argument must not be null.
            if (CustomTokenName.CompareTo(match.CustomTokenName) == 0
                && CustomTokenValue.CompareTo(match.CustomTokenValue) == 0
                && DelimitedFullTokenName.CompareTo(match.DelimitedFullTokenName) == 0
                && DisplayText.CompareTo(match.DisplayText) == 0)
            {
                if (EndIndex.CompareTo(match.EndIndex) == 0)
                {
                    if (IndexEndIndex.CompareTo(match.IndexEndIndex) == 0)
                    {
                        // IndexText, FormatText and BindingText go through string.Compare, which
                        // accepts null. The other compared strings use instance CompareTo, so
                        // those must be non-null on this instance.
                        if (IndexStartIndex.CompareTo(match.IndexStartIndex) == 0
                     && string.Compare(IndexText, match.IndexText) == 0)
                        {
                            if (IsCustomToken.CompareTo(match.IsCustomToken) == 0)
                            {
                                if (IsIndexed.CompareTo(match.IsIndexed) == 0)
                                {
                                    if (IsRegExp.CompareTo(match.IsRegExp) == 0)
                                    {
                                        if (RegExpEndIndex.CompareTo(match.RegExpEndIndex) == 0)
                                        {
                                            if (RegExpStartIndex.CompareTo(match.RegExpStartIndex) == 0
                                             && RegExpText.CompareTo(match.RegExpText) == 0)
                                            {
                                                if (StartIndex.CompareTo(match.StartIndex) == 0)
                                                {
                                                    if (TokenName.CompareTo(match.TokenName) == 0)
                                                    {
                                                        if (IsAllIndex.CompareTo(match.IsAllIndex) == 0
                                                         && IsAllIndexJoinChar.CompareTo(match.IsAllIndexJoinChar) == 0
                                                         && string.Compare(FormatText, match.FormatText) == 0)
                                                        {
                                                            if (IsFormatted.CompareTo(match.IsFormatted) == 0)
                                                            {
                                                                if (FormatStartIndex.CompareTo(match.FormatStartIndex) == 0)
                                                                {
                                                                    if (FormatEndIndex.CompareTo(match.FormatEndIndex) == 0)
                                                                    {
                                                                        if (HasBinding.CompareTo(match.HasBinding) == 0
                                                                         && string.Compare(BindingText, match.BindingText) == 0)
                                                                        {
                                                                            if (BindingStartIndex.CompareTo(match.BindingStartIndex) == 0)
                                                                            {
                                                                                if (BindingEndIndex.CompareTo(match.BindingEndIndex) == 0)
                                                                                {
                                                                                    if (IsFunction.CompareTo(match.IsFunction) == 0)
                                                                                    {
                                                                                        if (FunctionEndIndex.CompareTo(match.FunctionEndIndex) == 0)
                                                                                        {
                                                                                            if (FunctionStartIndex.CompareTo(match.FunctionStartIndex) == 0
                                                                                             && FunctionText.CompareTo(match.FunctionText) == 0)
                                                                                            {
                                                                                                return 0;
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion Main Comparison

            // Reached as soon as any compared field differs.
            return -1;
        }
    }
}
