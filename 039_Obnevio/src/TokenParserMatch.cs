using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Obnevio.ComponentModel;
using Obnevio.Properties;
using Obnevio.Util;

namespace Obnevio
{
    /// <summary>
    /// Contains detailed information about the token that was parsed and matches the specified name.
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    public class TokenParserMatch : IComparable<TokenParserMatch>
    {
        #region Private Variables

        private List<TokenFunctionMatch> tokenFunctions = new List<TokenFunctionMatch>();
        private readonly List<TokenParserMatch> indexTokens = new List<TokenParserMatch>();

        private string isAllIndexJoinChar = string.Empty;
        private string customTokenName = string.Empty;
        private string customTokenValue = string.Empty;
        private string regExpText = string.Empty;
        private string functionText = string.Empty;
        private string formatText = string.Empty;

        private bool isAllIndex = false;
        private bool isWholeString = false;
        private TokenParserError tokenParserError = TokenParserError.NoError;
        private bool isCustomToken = false;
        private bool isIndexed = false;
        private string indexText;
        private bool hasBinding = false;
        private string bindingText;
        private bool isRegExp = false;
        private bool isFunction = false;
        private bool isFormatted = false;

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

        private bool hasNumericIndexError = false;

        #endregion

        #region Accessors

        /// <summary>
        /// Returns a value indicating whether there are index tokens
        /// </summary>
        public bool HasIndexTokens
        {
            get { return indexTokens.Count > 0; }
        }

        /// <summary>
        /// Returns the index tokens
        /// </summary>
        public List<TokenParserMatch> IndexTokens
        {
            get { return indexTokens; }
        }

        /// <summary>
        /// If true denotes the token was a user token.
        /// </summary>
        public bool IsCustomToken
        {
            get { return isCustomToken; }
            set { isCustomToken = value; }
        }

        /// <summary>
        /// If true denotes the token is indexed. 
        /// </summary>
        public bool IsIndexed
        {
            get { return isIndexed; }
            set { isIndexed = value; }
        }

        /// <summary>
        /// If true denotes the whole string 
        /// should be placed inside the token value.
        /// <para>Example: %(@<MyToken>) would place everything
        /// the token begin delimiter to the token end delimiter
        /// inside the token value.</para>
        /// </summary>
        public bool IsWholeString
        {
            get { return isWholeString; }
            set { isWholeString = value; }
        }

        /// <summary>
        /// If true denotes the token has bracket association
        /// with a column binding such as %(<MyToken>["ColumnName"])
        /// </summary>
        public bool HasBinding
        {
            get { return hasBinding; }
            set { hasBinding = value; }
        }

        /// <summary>
        /// If true all the tokens would be
        /// separated and delimited by the 
        /// IsAllIndexJoinChar property.
        /// </summary>
        public bool IsAllIndex
        {
            get { return isAllIndex; }
            set { isAllIndex = value; }
        }

        /// <summary>
        /// Returns the character or string that combines the individual values if this is an array type.
        /// </summary>
        public string IsAllIndexJoinChar
        {
            get { return isAllIndexJoinChar; }
            set { isAllIndexJoinChar = value; }
        }

        /// <summary>
        /// Returns IndexText as an integer; returns null if the token is not indexed.
        /// </summary>
        public int? IndexAsInterger
        {
            get
            {
                int index;
                // Returns null both when the token is not indexed and when the index text is not
                // an integer, such as a join string.
                if (IsIndexed && int.TryParse(indexText, out index)) return index;
                else return null;
            }
        }

        /// <summary>
        /// If true denotes the token has a full regular expression match within the token.
        /// </summary>
        public bool IsRegExp
        {
            get { return isRegExp; }
            set { isRegExp = value; }
        }

        /// <summary>
        /// If true denotes the token contains a functional token.
        /// </summary>
        public bool IsFunction
        {
            get { return isFunction; }
            set { isFunction = value; }
        }

        /// <summary>
        /// If true denotes the token contains a formatted token.
        /// </summary>
        public bool IsFormatted
        {
            get { return isFormatted; }
            set { isFormatted = value; }
        }

        /// <summary>
        /// The name of the custom token.  Null if the match was not a custom token.
        /// </summary>
        public string CustomTokenName
        {
            get { return customTokenName; }
            set { customTokenName = value; }
        }

        /// <summary>
        /// The value of the custom token if is a custom token. Null if the match was not a custom token.
        /// </summary>
        public string CustomTokenValue
        {
            get { return customTokenValue; }
            set { customTokenValue = value; }
        }

        /// <summary>
        /// If the token was indexed this represents the value of the index as 
        /// text only without the delimiter character.
        /// </summary>
        public string IndexText
        {
            get { return indexText; }
            set { indexText = value; }
        }

        /// <summary>
        /// If the token had a column data binding this value
        /// represents the value of the binding without the delimiter characters.
        /// </summary>
        public string BindingText
        {
            get { return bindingText; }
            set { bindingText = value; }
        }

        /// <summary>
        /// If the token was set to a Regular Expression search value
        /// and replacement using the '~' delimiter this would represent the
        /// regular expression search value.  
        /// <para>Example: %( &lt;Token&gt;~SomeSearchValue/~ReplacementValue)</para>
        /// </summary>
        public string RegExpText
        {
            get { return regExpText; }
            set { regExpText = value; }
        }

        /// <summary>
        /// If the token has a function, this property specifies the 
        /// functions indicated for this token.  
        /// <para>Example: %(&lt;Token&gt;#[MyFunction:test=1].#[MyFunction2:test2=2])</para>
        /// </summary>
        public string FunctionText
        {
            get { return functionText; }
            set { functionText = value; }
        }

        /// <summary>
        /// Returns a collection of the <see cref="TokenFunction"/> that are used for the current token
        /// </summary>
        public List<TokenFunctionMatch> TokenFunctions
        {
            get { return tokenFunctions; }
            set { tokenFunctions = value; }
        }

        /// <summary>
        /// If the token has a formatted clause, this property specifies the 
        /// format style indicated for this token.  
        /// <para>Example: %(&lt;Date&gt;, m d/yyyy )</para>
        /// </summary>
        public string FormatText
        {
            get { return formatText; }
            set { formatText = value; }
        }

        /// <summary>
        /// Returns a value indicating whether a numeric token indexing error was encountered while parsing this match
        /// </summary>
        public bool HasNumericIndexError
        {
            get { return hasNumericIndexError; }
            set { hasNumericIndexError = value; }
        }

        /// <summary>
        /// The start index of the token.
        /// </summary>
        public int StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }

        /// <summary>
        /// The end index of the token.
        /// </summary>
        public int EndIndex
        {
            get { return endIndex; }
            set { endIndex = value; }
        }

        /// <summary>
        /// The start index of the token index.
        /// </summary>
        public int IndexStartIndex
        {
            get { return indexStartIndex; }
            set { indexStartIndex = value; }
        }

        /// <summary>
        /// The end index of the token index.
        /// </summary>
        public int IndexEndIndex
        {
            get { return indexEndIndex; }
            set { indexEndIndex = value; }
        }

        /// <summary>
        /// The start index of the binding. If HasBinding is false this value is -1.
        /// </summary>
        public int BindingStartIndex
        {
            get { return bindingStartIndex; }
            set { bindingStartIndex = value; }
        }

        /// <summary>
        /// The ending index of the binding. If HasBinding is false this value is -1.
        /// </summary>
        public int BindingEndIndex
        {
            get { return bindingEndIndex; }
            set { bindingEndIndex = value; }
        }

        /// <summary>
        /// The start index of the regular expression. If IsRegExp is false this value is -1.
        /// </summary>
        public int RegExpStartIndex
        {
            get { return regExpStartIndex; }
            set { regExpStartIndex = value; }
        }

        /// <summary>
        /// The end index of the regular expression. If IsRegExp is false this value is -1.
        /// </summary>
        public int RegExpEndIndex
        {
            get { return regExpEndIndex; }
            set { regExpEndIndex = value; }
        }

        /// <summary>
        /// The start index of the functional token.
        /// </summary>
        public int FunctionStartIndex
        {
            get { return functionStartIndex; }
            set { functionStartIndex = value; }
        }

        /// <summary>
        /// The end index of the functional token.
        /// </summary>
        public int FunctionEndIndex
        {
            get { return functionEndIndex; }
            set { functionEndIndex = value; }
        }

        /// <summary>
        /// The start index of the format token.
        /// </summary>
        public int FormatStartIndex
        {
            get { return formatStartIndex; }
            set { formatStartIndex = value; }
        }

        /// <summary>
        /// The end index of the format token.
        /// </summary>
        public int FormatEndIndex
        {
            get { return formatEndIndex; }
            set { formatEndIndex = value; }
        }

        /// <summary>
        /// The token name.
        /// </summary>
        public string TokenName
        {
            get { return tokenName; }
            set { tokenName = value; }
        }

        /// <summary>
        /// The entire token key is contained here.  
        /// If the token is indexed it would include the index value 
        /// along with the index marker.  If the token was formatted
        /// this would include the format text.
        /// The index marker starts with ':', the token format marker starts with ','.
        /// <para>Examples: %(&lt;Token&gt;:1),  %(&lt;Token&gt;:1;[10])</para>
        /// </summary>
        public string DelimitedFullTokenName
        {
            get { return delimitedFullTokenName; }
            set { delimitedFullTokenName = value; }
        }

        /// <summary>
        /// The display text is the token as it would be displayed in the UI.
        /// </summary>
        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }

        /// <summary>
        /// Returns a value indicating whether this match has a <see cref="TokenParserError">TokenParserError.UnclosedToken</see>.
        /// </summary>
        public bool HasError
        {
            // Only the UnclosedToken flag counts as an error; every other flag is reported through
            // HasWarning.
            get { return (tokenParserError & TokenParserError.UnclosedToken) == TokenParserError.UnclosedToken; }
        }

        /// <summary>
        /// Returns a value indicating whether this match has a <see cref="TokenParserError">TokenParserError</see> that has non-critial issues within the token.
        /// <para>
        /// This property specifically checks for any warnings within the context of the token itself.
        /// The property will return false if the parse error is only an unclosed token.
        /// </para>
        /// </summary>
        public bool HasWarning
        {
            get
            {
                // A flags value that combines UnclosedToken with another flag counts as both an
                // error and a warning.
                return (tokenParserError != TokenParserError.NoError) && (tokenParserError != TokenParserError.UnclosedToken);
            }
        }

        /// <summary>
        /// Returns a value indicating what parse error was triggered.
        /// </summary>
        /// <seealso cref="TokenParserError"/>
        public TokenParserError ParseError
        {
            get { return tokenParserError; }
            internal set { tokenParserError = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the IndexTextAfterTokenResolve.
        /// </summary>
        /// <param name="newIndexText"></param>
        public void SetIndexTextAfterTokenResolve(string newIndexText)
        {
            // determine if index is an integer
            bool nonNumericIndex = false;
            if (newIndexText != null)
            {
                for (int i = 0; i < newIndexText.Length; i++)
                {
                    if (!Char.IsDigit(newIndexText[i]))
                    {
                        // A '-' counts as numeric only as the first character of a longer string,
                        // so "-2" stays numeric while "-" or "1-2" do not.
                        if ((newIndexText[i] != '-') || (i != 0) || (newIndexText.Length <= 1))
                        {
                            nonNumericIndex = true;
                        }
                    }
                }
            }

            // index as a character
            if (nonNumericIndex && !string.IsNullOrEmpty(newIndexText))
            {
                // With no nested index tokens, non-numeric text such as ", " is taken as the join
                // string for an all-index token.
                if (indexTokens.Count == 0)
                {
                    IsAllIndexJoinChar = newIndexText;
                }
                else
                {
                    // When the index came from resolving nested tokens, text that is not an
                    // integer is flagged as an error instead of being used as a join string.
                    int n;
                    HasNumericIndexError = !int.TryParse(newIndexText, out n);
                }
            }

            // index as an all index.
            IsAllIndex = ((nonNumericIndex || string.IsNullOrEmpty(newIndexText)) && (indexTokens.Count == 0));
            IndexText = newIndexText;
        }

        /// <summary>
        /// Searches through the <see cref="TokenParserMatch.TokenFunctions"/> to see if 
        /// a specified <see cref="TokenFunction"/> is one of the functions in the token
        /// </summary>
        /// <param name="tokenFunction">The token function to search for</param>
        public bool HasTokenFunction(TokenFunction tokenFunction)
        {
            // Compares by the enum member's name, ignoring case.
            return HasTokenFunction(tokenFunction.ToString());
        }

        /// <summary>
        /// Searches through the <see cref="TokenParserMatch.TokenFunctions"/> to see if 
        /// a function with this name is one of the functions in the token
        /// </summary>
        /// <param name="tokenFunctionName">The token function to search for</param>
        public bool HasTokenFunction(string tokenFunctionName)
        {
            foreach (var tokenFunctionMatch in TokenFunctions)
            {
                if (System.String.Equals(tokenFunctionMatch.FunctionName, tokenFunctionName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an array of errors from a match.
        /// </summary>
        /// <param name="match"></param>
        /// <returns>Returns an array of exceptions.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Current implementation is clear enough for understanding purposes as is.")]
        public static Exception[] CreateParseErrors(TokenParserMatch match)
        {
            // Each set flag adds its own exception, so one match can give several;
            // Data["IsWarning"] tells callers which ones are fatal.
            List<Exception> exceptions = new List<Exception>();

            if ((match.ParseError & TokenParserError.UnclosedToken) == TokenParserError.UnclosedToken)
            {
                Exception exception = ER.NewInvalidOperationException(975, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", false);
                exception.Data.Add("ErrorCode", 975);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnclosedPredicate) == TokenParserError.UnclosedPredicate)
            {
                Exception exception = ER.NewInvalidOperationException(976, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 976);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnclosedIndex) == TokenParserError.UnclosedIndex)
            {
                Exception exception = ER.NewInvalidOperationException(978, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 978);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnclosedRegex) == TokenParserError.UnclosedRegex)
            {
                Exception exception = ER.NewInvalidOperationException(979, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 979);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnclosedFormat) == TokenParserError.UnclosedFormat)
            {
                Exception exception = ER.NewInvalidOperationException(977, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 977);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnclosedFunction) == TokenParserError.UnclosedFunction)
            {
                Exception exception = ER.NewInvalidOperationException(981, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 981);
                exceptions.Add(exception);
            }

            if ((match.ParseError & TokenParserError.UnknownFunction) == TokenParserError.UnknownFunction)
            {
                Exception exception = ER.NewInvalidOperationException(980, match.DelimitedFullTokenName);
                exception.Data.Add("IsWarning", true);
                exception.Data.Add("ErrorCode", 980);
                exceptions.Add(exception);
            }

            // A match with no recognised flag still yields one generic exception, so the returned
            // array is never empty.
            if (exceptions.Count == 0)
            {
                Exception exception = ER.NewInvalidOperationException();
                exception.Data.Add("IsWarning", false);
                exception.Data.Add("ErrorCode", 8);
                exceptions.Add(exception);
            }

            return exceptions.ToArray();
        }


        /// <summary>
        /// Returns the <see cref="DelimitedFullTokenName"/>.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DelimitedFullTokenName;
        }
        #endregion

        #region IComparable<IMatch> Members

        /// <summary>
        /// Provides a comparer from IComparable to compare two patterns.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public int CompareTo(TokenParserMatch match)
        {
            // This only tests equality: 0 when every field matches and -1 otherwise, so it gives
            // no sort order and is not symmetric.
            if ((this.CustomTokenName.CompareTo(match.CustomTokenName) == 0)
                && (this.CustomTokenValue.CompareTo(match.CustomTokenValue) == 0)
                && (this.DelimitedFullTokenName.CompareTo(match.DelimitedFullTokenName) == 0)
                && (this.DisplayText.CompareTo(match.DisplayText) == 0)
                && (this.EndIndex.CompareTo(match.EndIndex) == 0)
                && (this.IndexEndIndex.CompareTo(match.IndexEndIndex) == 0)
                && (this.IndexStartIndex.CompareTo(match.IndexStartIndex) == 0)
                && (String.Compare(this.IndexText, match.IndexText) == 0)
                && (this.IsCustomToken.CompareTo(match.IsCustomToken) == 0)
                && (this.IsIndexed.CompareTo(match.IsIndexed) == 0)
                && (this.IsRegExp.CompareTo(match.IsRegExp) == 0)
                && (this.RegExpEndIndex.CompareTo(match.RegExpEndIndex) == 0)
                && (this.RegExpStartIndex.CompareTo(match.RegExpStartIndex) == 0)
                && (this.RegExpText.CompareTo(match.RegExpText) == 0)
                && (this.StartIndex.CompareTo(match.StartIndex) == 0)
                && (this.TokenName.CompareTo(match.TokenName) == 0)
                && (this.IsAllIndex.CompareTo(match.IsAllIndex) == 0)
                && (this.IsAllIndexJoinChar.CompareTo(match.IsAllIndexJoinChar) == 0)
                && (String.Compare(this.FormatText, match.FormatText) == 0)
                && (this.IsFormatted.CompareTo(match.IsFormatted) == 0)
                && (this.FormatStartIndex.CompareTo(match.FormatStartIndex) == 0)
                && (this.FormatEndIndex.CompareTo(match.FormatEndIndex) == 0)
                && (this.HasBinding.CompareTo(match.HasBinding) == 0)
                && (String.Compare(this.BindingText, match.BindingText) == 0)
                && (this.BindingStartIndex.CompareTo(match.BindingStartIndex) == 0)
                && (this.BindingEndIndex.CompareTo(match.BindingEndIndex) == 0)
                && (this.IsFunction.CompareTo(match.IsFunction) == 0)
                && (this.FunctionEndIndex.CompareTo(match.FunctionEndIndex) == 0)
                && (this.FunctionStartIndex.CompareTo(match.FunctionStartIndex) == 0)
                && (this.FunctionText.CompareTo(match.FunctionText) == 0))
            {
                return 0;
            }

            return -1;
        }

        #endregion
    }
}
