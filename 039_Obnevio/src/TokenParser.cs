using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Obnevio
{
    /// <summary>
    /// Class controlling the parsing and matching of tokens in text strings.
    /// </summary>
    public class TokenParser
    {

        /// <summary>
        /// Error sensitivity for token errors. If this level is matched, then the token will be added to the list.
        /// <para>For example, if <see cref="IncludeWarningMatches"/> is set and the token has <see cref="TokenParserMatch.HasWarning"/> set, then the token is included. </para>
        /// </summary>
        public enum ErrorSensitivity
        {
            /// <summary>
            /// Only return the tokens that are valid. Any matches with warnings or errors are ignored and not returned.
            /// </summary>
            None,
            /// <summary>
            /// Token matches with warnings, even if they aren't valid, will be returned. Matches with errors will be ignored.
            /// </summary>
            IncludeWarningMatches,
            /// <summary>
            /// Returns any data that matches any syntax regardless of whether they're valid. Useful for displaying all tokens and highlighting them or other situations where an unfinished token needs to be detected.
            /// </summary>
            IncludeErrorMatches
        }

        protected TokenParser()
        {
        }

        /// <summary>
        /// The characters to use to start a token. Defaults to "%(".
        /// </summary>
        public static string TokenDelimiterStart { get; set; }

        /// <summary>
        /// The characters to use to end the token. Defaults to ")".
        /// </summary>
        public static string TokenDelimiterEnd { get; set; }

        /// <summary>
        /// The characters to use between functions. Defaults to ";".
        /// </summary>
        public static string TokenFunctionDelimiter { get; set; }

        /// <summary>
        /// The characters to use to end a regular expression. Defaults to ">#".
        /// </summary>
        public static string RegExpEndDelimiter { get; set; }

        /// <summary>
        /// The characters to use to start a regular expression. Defaults to "#&lt;".
        /// </summary>
        public static string RegExpBeginDelimiter { get; set; }

        /// <summary>
        /// The character to use to start a function token parameter list. Defaults to "(".
        /// </summary>
        public static string TokenFunctionArgsBegin { get; set; }

        /// <summary>
        /// The character to use to end a function token parameter list. Defaults to ")".
        /// </summary>
        public static string TokenFunctionArgsEnd { get; set; }

        /// <summary>
        /// The token to separate parameters of a function token. Defaults to ",".
        /// </summary>
        public static string TokenFunctionArgumentDelimiter { get; set; }

        /// <summary>
        /// The character used to escape characters in a token. Defaults to "/".
        /// </summary>
        public static string EscapeChar { get; set; }

        /// <summary>
        /// Each array lists the characters that the escape character protects in one section of a
        /// token. Parsing and delimiting must use the same set for a section, or the round trip
        /// changes the text.
        /// </summary>
        private char[] nonTokenDelimitedCharacters = { '%', '/' };
        private char[] defaultDelimitedCharacters = { '(', ')', '/', '#' };
        private char[] literalNameDelimitedCharacters = { ']' };
        private char[] indexDelimitedCharacters = { ']', '/' };
        private char[] regexDelimitedCharacters = { '>', '/' };
        private char[] functionDelimitedCharacters = { '/', ',', ')' };
        private char[] argDelimiterCharacters = { '/', ',', ')' };
        private char[] multipleFunctionDelimitedCharacters = { ';', '/' };
        private char[] formatDelimitersCharacters = { '"', '/' };
        private char[] bindDelimitedCharacters = { '}', '/' };
        /// <summary>
        /// When this is null, the instance's own NonTokenDelimiters set is used.
        /// </summary>
        private static char[] globalNonTokenDelimitedCharacterOverride;

        /// <summary>
        /// These static values are read in this class only by GetTokenFunctionWithoutParameters,
        /// GetTokenFunctionParameters, DelimitTokenFunctionStringContents and DelimitFunctionPart.
        /// Matching and DelimitToken use the virtual instance members instead.
        /// </summary>
        static TokenParser()
        {
            TokenDelimiterStart = "%(";
            TokenDelimiterEnd = ")";
            RegExpEndDelimiter = ">#";
            RegExpBeginDelimiter = "#<";
            TokenFunctionArgsEnd = ")";
            TokenFunctionArgsBegin = "(";
            TokenFunctionArgumentDelimiter = ",";
            EscapeChar = "/";
            TokenFunctionDelimiter = ";";
        }

        #region TokenStart

        /// <summary>
        /// The characters at the start of the token. Defaults to "%(".
        /// </summary>
        protected virtual string TokenStart => "%(";

        #endregion

        #region TokenEnd

        /// <summary>
        /// The end delimiter of the token. Defaults to ")".
        /// </summary>
        protected virtual string TokenEnd => ")";

        #endregion

        #region TokenDelimiter

        /// <summary>
        /// The character used to escape delimited characters in a token. Defaults to '/'.
        /// </summary>
        protected virtual char DelimiterCharacter => '/';

        #endregion

        #region LiteralNameDelimiterCharacter

        /// <summary>
        /// A character value to escape certain characters within a full literal token name. Defaults to the character ']'.
        /// <para>Full tokens are literal quoted tokens like:<br/>
        /// %([Obnevio.Repository.LastModifiedTime]%("General","System").DateValue())
        /// </para>
        /// </summary>
        protected virtual char LiteralNameDelimiterCharacter => ']';

        #endregion

        #region StartDelimiterOverride

        /// <summary>
        /// The character used to wrap index parameters in a token. Defaults to the '['.
        /// </summary>
        protected virtual char StartIndexIdentifier => '[';

        #endregion

        #region EndDelimiterOverride

        /// <summary>
        /// The character used to wrap index parameters in a token. Defaults to the ']'.
        /// </summary>
        protected virtual char EndIndexIdentifier => ']';

        #endregion

        #region StartBindingIdentifier

        /// <summary>
        /// The character used to wrap binding parameters in a token. Defaults to the '{'.
        /// </summary>
        protected virtual char StartBindingIdentifier => '{';

        #endregion

        #region EndBindingIdentifier

        /// <summary>
        /// The character used to wrap binding parameters in a token. Defaults to the '}'.
        /// </summary>
        protected virtual char EndBindingIdentifier => '}';

        #endregion

        #region EndRegExpIdentifier

        /// <summary>
        /// The character used to end the regular expression portion of a token. Defaults to the character '>'.
        /// </summary>
        protected virtual char EndRegExpIdentifier => '>';

        #endregion

        #region StartRegExpIdentifier

        /// <summary>
        /// The character used to wrap the regular expression portion of a token. Defaults to the character '&lt;'.
        /// </summary>
        protected virtual char StartRegExpIdentifier => '<';

        #endregion

        #region TokenFunctionDelimiter

        /// <summary>
        /// The character used to split functions in the functions section of a token. Defaults to the character ';'.
        /// </summary>
        protected virtual char FunctionDelimiter => ';';

        #endregion

        #region EndFunctionIdentifier

        /// <summary>
        /// The character used to wrap the functions portion of a token. Defaults to the character '@'.
        /// </summary>
        protected virtual char EndFunctionIdentifier => '@';

        #endregion

        #region StartFunctionIdentifier

        /// <summary>
        /// The character used to wrap the functions portion of a token. Defaults to the character '@'.
        /// </summary>
        protected virtual char StartFunctionIdentifier => '@';

        #endregion

        #region LiteralTokenNameStartChar

        /// <summary>
        /// The character used for denote start of full literal token name. Defaults to the character '['.
        /// <para>Full tokens are literal quoted tokens like:<br/>
        /// %([Obnevio.Repository.LastModifiedTime]%("General","System").DateValue())
        /// </para>
        /// </summary>
        protected virtual char LiteralTokenNameStartChar => '[';

        #endregion

        #region LiteralTokenNameEndChar

        /// <summary>
        /// The character used for denote end of full literal token name. Defaults to the character ']'.
        /// <para>Full tokens are literal quoted tokens like:<br/>
        /// %([Obnevio.Repository.LastModifiedTime]%("General","System").DateValue())
        /// </para>
        /// </summary>
        protected virtual char LiteralTokenNameEndChar => ']';

        #endregion

        /// <summary>
        /// Indicates whether the parser should match parenthesis within token name, since token names may contain parenthesis
        /// if they are within functions (like the GetValue function). Defaults to true;
        /// </summary>
        protected virtual bool MatchGroupedParenthesis => true;

        /// <summary>
        /// Gets the opening parenthesis character. Defaults to '('.
        /// </summary>
        protected virtual char OpeningParenthesis => '(';

        /// <summary>
        /// Gets the closing parenthesis character. Defaults to ')'.
        /// </summary>
        protected virtual char ClosingParenthesis => ')';

        /// <summary>
        /// A character starts the tokens predicate. Defaults to the character '#'.
        /// </summary>
        protected virtual char StartPredicateChar => '#';

        /// <summary>
        /// Gets the character that ends the tokens predicate. Defaults to the character '#'.
        /// </summary>
        protected virtual char EndPredicateCharacter => '#';

        /// <summary>
        /// Gets the character used to wrap the formatting portion of a token. Defaults to the character '"'.
        /// </summary>
        protected virtual char StartFormatChar => '"';

        /// <summary>
        /// Gets the character that ends the formatting portion of a token. Defaults to the character '"'.
        /// </summary>
        protected virtual char EndFormatChar => '"';

        /// <summary>
        /// The character used to wrap the arguments of functions. Defaults to the character '('.
        /// </summary>
        protected virtual char StartArgumentListChar => '(';

        /// <summary>
        /// The character used to end the argument list of the functions. Defaults to the character ')'.
        /// </summary>
        protected virtual char EndArgumentListChar => ')';

        /// <summary>
        /// The character used to separate the parameters of functions. Defaults to the character ','.
        /// </summary>
        protected virtual char ParameterListDelim => ',';

        /// <summary>
        /// The character used to easily identify a CUSTOM token. Defaults to the character '.'.
        /// </summary>
        protected virtual char CustomTokenIdentifier => '.';

		/// <summary>
        /// The delimiters of characters that should never be within a token.
        /// </summary>
        protected virtual char[] NonTokenDelimiters => globalNonTokenDelimitedCharacterOverride ?? nonTokenDelimitedCharacters;

		/// <summary>
		/// Gets the characters used as delimiters in token names.
		/// </summary>
		protected virtual char[] DelimitedCharacters => defaultDelimitedCharacters;

        /// <summary>
        /// Gets the characters used as delimiters in token names when the token is literal.
        /// <br />
        /// <br />
        /// Full tokens are literal quoted tokens like:<br />
        /// %([Obnevio.Repository.LastModifiedTime]%("General","System").DateValue())
        /// </summary>
        protected virtual char[] LiteralNameDelimitedCharacters => literalNameDelimitedCharacters;

        /// <summary>
        /// The characters used as delimiters in index parameters.
        /// </summary>
        protected virtual char[] IndexDelimiters
        {
            get { return indexDelimitedCharacters; }
        }

        /// <summary>
        /// The characters used as delimiters in binding parameters.
        /// </summary>
        protected virtual char[] BindingDelimiters
        {
            get { return bindDelimitedCharacters; }
        }

        /// <summary>
        /// The characters to use as delimiters in regular expression sections of tokens.
        /// </summary>
        protected virtual char[] RegexDelimiters => regexDelimitedCharacters;

        /// <summary>
        /// The delimiters of characters to use within a function section of a token.
        /// </summary>
        protected virtual char[] FunctionDelimiters => functionDelimitedCharacters;

        /// <summary>
        /// Gets the delimiters for the argument section of a token.
        /// </summary>
        protected virtual char[] ArgDelimiters
        {
            get { return argDelimiterCharacters; }
        }

        /// <summary>
        /// The characters used as delimiters when specifying on multiple functions allowed in the function section of a token.
        /// </summary>
        protected virtual char[] MultipleFunctionDelimiters
        {
            get
            {
                return multipleFunctionDelimitedCharacters;
            }
        }

        /// <summary>
        /// The delimiters of characters to use within a format text section of a token.
        /// </summary>
        protected virtual char[] FormatDelimiters => formatDelimitersCharacters;

        #region IHasIndex Members

        /// <summary>
        /// Indicates whether the current match is an index token match within a larger token.
        /// </summary>
        protected bool IsIndexTokenMatch { get; set; }

        #endregion

        /// <summary>
        /// Returns true or false indicating whether or not the supplied text contains tokens.
        /// </summary>
        /// <param name="data">Data to check for tokens.</param>
        /// <returns>True if the data supplied contains tokens.</returns>
        public static bool HasTokens(string data)
        {
            bool hasTokens;

            TokenParser parser = TokenParser.CreateParser(CultureInfo.CurrentUICulture);

            // findAll is false, so parsing stops at the first accepted token.
            parser.Match(data, false, ErrorSensitivity.IncludeWarningMatches, out hasTokens);

            return hasTokens;
        }

        /// <summary>
        /// Returns true or false indicating whether or not the supplied text contains tokens.
        /// </summary>
        /// <param name="data">Data to check for tokens.</param>
        /// <param name="includeErrors">Indicates whether error tokens should be included or not.</param>
        /// <returns>True if the data supplied contains tokens.</returns>
        public static bool HasTokens(string data, bool includeErrors)
        {
            bool hasTokens;

            TokenParser parser = TokenParser.CreateParser(CultureInfo.CurrentUICulture);

            // includeErrors also counts unclosed tokens, which are otherwise only warnings at
            // most.
            parser.Match(data, false, includeErrors ? ErrorSensitivity.IncludeErrorMatches : ErrorSensitivity.IncludeWarningMatches, out hasTokens);

            return hasTokens;
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data)
        {
            return RetrieveTokens(data, false, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="culture">The culture info to use when parsing the string.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, CultureInfo culture)
        {
            return RetrieveTokens(data, false, culture);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="includeErrors">True if errors should be included in the response, such as an ending not being located, etc.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, bool includeErrors)
        {
            return RetrieveTokens(data, includeErrors, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="includeErrors">True if errors should be included in the response, such as an ending not being located, etc.</param>
        /// <param name="culture">The culture info to use when parsing the string.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, bool includeErrors, CultureInfo culture)
        {
            TokenParser parser = TokenParser.CreateParser(culture);
            return parser.Match(data, includeErrors ? ErrorSensitivity.IncludeErrorMatches : ErrorSensitivity.IncludeWarningMatches);
        }

        /// <summary>
        /// Locates all index tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate index tokens in.</param>
        /// <returns>A list of index token matches.</returns>
        static internal List<TokenParserMatch> RetrieveIndexTokens(string data)
        {
            TokenParser parser = TokenParser.CreateParser(CultureInfo.CurrentUICulture);
            // Index matching stops at the first unescaped ']' outside a token; see the end of the
            // Match loop.
            parser.IsIndexTokenMatch = true;
            return parser.Match(data, TokenParser.ErrorSensitivity.IncludeWarningMatches);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="errorLevel">Indicates the sensitivity level of an error. See <see cref="ErrorSensitivity"/>.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, ErrorSensitivity errorLevel)
        {
            return RetrieveTokens(data, errorLevel, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenParserMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="errorLevel">Indicates the sensitivity level of an error. See <see cref="ErrorSensitivity"/>.</param>
        /// <param name="culture">The culture info to use when parsing the string.</param>
        /// <returns>A list of token matches.</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, ErrorSensitivity errorLevel, CultureInfo culture)
        {
            TokenParser parser = TokenParser.CreateParser(culture);
            return parser.Match(data, errorLevel);
        }

        /// <summary>
        /// Creates a default, non-formatted token using the specified token string.
        /// </summary>
        /// <param name="token">The token string to use to create the delimited string.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string token)
        {
            return TokenParser.CreateToken(token, null, null, true);
        }

        /// <summary>
        /// Creates a default, non-formatted token using the specified token string with or without the start/end delimiters.
        /// </summary>
        /// <param name="token">The token string to use to create the delimited string.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string token, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(token, null, null, addStartAndEnd);
        }

        /// <summary>
        /// Creates a default, non-formatted token using the specified token string with or without the start/end delimiters.
        /// </summary>
        /// <param name="token">The token string to use to create the delimited string.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string token, bool addStartAndEnd, bool useLiteralName)
        {
            return TokenParser.CreateToken(token, null, null, null, addStartAndEnd, null, useLiteralName);
        }

        /// <summary>
        /// Creates a token using the specified token string, and if specified, the start/end delimiters and formatting text.
        /// </summary>
        /// <param name="token">The token string to use to create the delimited string.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <param name="formatText">Raw format text to delimit and add to the token.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string token, bool addStartAndEnd, string formatText)
        {
            return TokenParser.CreateToken(token, null, null, formatText, addStartAndEnd);
        }

        /// <summary>
        /// Creates a token using the specified token components.
        /// </summary>
        /// <param name="tokenName">Token name in a repository or field name.</param>
        /// <param name="regExp">Regular expression to use with the token.</param>
        /// <param name="index">Index to use with the token.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string tokenName, string regExp, string index)
        {
            return TokenParser.CreateToken(tokenName, regExp, index, true, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Creates a token using the specified token components.
        /// </summary>
        /// <param name="tokenName">Token name in a repository or field name.</param>
        /// <param name="regExp">Regular expression to use with the token.</param>
        /// <param name="index">Index to use with the token.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string tokenName, string regExp, string index, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(tokenName, regExp, index, addStartAndEnd, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Creates a token using the specified token components.
        /// </summary>
        /// <param name="tokenName">Token name in a repository or field name.</param>
        /// <param name="regExp">Regular expression to use with the token.</param>
        /// <param name="index">Index to use with the token.</param>
        /// <param name="formatText">Raw format text to delimit and add to the token.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string tokenName, string regExp, string index, string formatText, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(tokenName, regExp, index, formatText, addStartAndEnd, CultureInfo.CurrentUICulture, true);
        }

        /// <summary>
        /// Creates a token using the specified token components.
        /// </summary>
        /// <param name="tokenName">Token name in a repository or field name.</param>
        /// <param name="regExp">Regular expression to use with the token.</param>
        /// <param name="index">Index to use with the token.</param>
        /// <param name="formatText">Raw format text to delimit and add to the token.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <param name="function">Raw format text to delimit and add to the token.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string tokenName, string regExp, string index, string formatText, bool addStartAndEnd, string function)
        {
            return TokenParser.CreateToken(tokenName, regExp, index, formatText, addStartAndEnd, CultureInfo.CurrentUICulture, true, function);
        }

        /// <summary>
        /// Creates a token using the specified token components.
        /// </summary>
        /// <param name="tokenName">Token name in a repository or field name.</param>
        /// <param name="regExp">Regular expression to use with the token.</param>
        /// <param name="index">Index to use with the token.</param>
        /// <param name="addStartAndEnd">True to add the start and end tokens.</param>
        /// <param name="culture">The culture info to use when parsing the string.</param>
        /// <returns>A string representation of a token.</returns>
        public static string CreateToken(string tokenName, string regExp, string index, bool addStartAndEnd, CultureInfo culture)
        {
            return TokenParser.CreateToken(tokenName, regExp, index, (string)null, addStartAndEnd, culture, true);
        }

        /// <summary>
        /// Appends a custom token to the end of the given match's token string.
        /// </summary>
        /// <param name="match">The match to add the token to the end of.</param>
        /// <param name="binding">The custom token string to append to the given match.</param>
        /// <param name="useLiteralName">Indicates whether the token should use a literal name or not. See Obnevio.TokenParser.DelimitToken</param>
        /// <returns></returns>
        public static string AppendBindingToToken(TokenParserMatch match, string binding, bool useLiteralName)
        {
            // A format is carried over only when the match is marked IsFormatted, so stale
            // FormatText is not written.
            string format = match.IsFormatted ? match.FormatText : null;

            return TokenParser.CreateToken(match.TokenName, match.RegExpText, match.IndexText, format,
                binding,
                true, CultureInfo.CurrentUICulture,
                useLiteralName,
                match.FunctionText,
                true);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="culture">The CultureInfo to use with the tokenizer instance.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <returns>A string representation of a full token.</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, bool addStartAndEnd, System.Globalization.CultureInfo culture, bool useLiteralName)
        {
            TokenParser parser = TokenParser.CreateParser(culture);

            return parser.DelimitToken(tokenName, regularExpression, index, format, addStartAndEnd, useLiteralName, null);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="culture">The CultureInfo to use with the tokenizer instance.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <returns>A string representation of a full token.</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, string binding, bool addStartAndEnd, System.Globalization.CultureInfo culture, bool useLiteralName)
        {
            TokenParser parser = TokenParser.CreateParser(culture);

            return parser.DelimitToken(tokenName, regularExpression, index, format, binding, addStartAndEnd, useLiteralName, null);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="culture">The CultureInfo to use with the tokenizer instance.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <returns>A string representation of a full token.</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, string binding, bool addStartAndEnd, System.Globalization.CultureInfo culture, bool useLiteralName, string functionString)
        {
            TokenParser parser = TokenParser.CreateParser(culture);

            return parser.DelimitToken(tokenName, regularExpression, index, format, binding, addStartAndEnd, useLiteralName, functionString);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="culture">The CultureInfo to use with the tokenizer instance.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <param name="functionAlreadyDelimited">Whether the function string is already delimited and should be added as is.</param>
        /// <returns>A string representation of a full token.</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, string binding, bool addStartAndEnd, System.Globalization.CultureInfo culture, bool useLiteralName, string functionString, bool functionAlreadyDelimited)
        {
            TokenParser parser = TokenParser.CreateParser(culture);

            return parser.DelimitToken(tokenName, regularExpression, index, format, binding, addStartAndEnd, useLiteralName, functionString, functionAlreadyDelimited);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="culture">The CultureInfo to use with the tokenizer instance.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <returns>A string representation of a full token.</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, bool addStartAndEnd, System.Globalization.CultureInfo culture, bool useLiteralName, string functionString)
        {
            TokenParser parser = TokenParser.CreateParser(culture);

            return parser.DelimitToken(tokenName, regularExpression, index, format, null, addStartAndEnd, useLiteralName, functionString);
        }

        /// <summary>
        /// Creates a token function given the function to perform and its parameters. For use when adding a function for Obnevio tokens.
        /// </summary>
        /// <param name="functionName">The token function to perform.</param>
        /// <param name="arguments">Function parameters to support the token function.</param>
        /// <returns>A delimited string representation of a token function.</returns>
        /// <example>
        /// Example:
        /// To create the function DayOfWeek, with the first param, Format, 
        /// 
        /// <code>
        /// DelimitFunction(TokenFunction.DayOfWeek.ToString(), TokenFunction.DayOfWeekFormat.Word.ToString());
        /// </code>
        /// </example>
        public static string DelimitFunction(string functionName, params string[] arguments)
        {
            return TokenParser.DelimitFunction(functionName, CultureInfo.CurrentUICulture, arguments);
        }

        /// <summary>
        /// Creates a token function given the function to perform and its parameters. For use when adding a function for Obnevio tokens.
        /// </summary>
        /// <param name="functionName">The token function to perform.</param>
        /// <param name="culture">The culture info to use when parsing the string.</param>
        /// <param name="arguments">Function parameters to support the token function.</param>
        /// <returns>A delimited string representation of a token function.</returns>
        /// <example>
        /// Example:
        /// To create the function DayOfWeek, with the first param, Format, 
        /// 
        /// <code>
        /// DelimitFunction(TokenFunction.DayOfWeek.ToString(), TokenFunction.DayOfWeekFormat.Word.ToString());
        /// </code>
        /// </example>
        public static string DelimitFunction(string functionName, CultureInfo culture, params string[] arguments)
        {
            TokenParser parser = CreateParser(culture);
            return parser.DelimitFunctionPart(functionName, culture, arguments);
        }

        /// <summary>
        /// Joins the passed in tokenfunction strings using the delimiter specified.
        /// </summary>
        /// <param name="functions">The functions to join.</param>
        /// <returns>A joined set of functions separated by the delimiter specified(defaults to ';')</returns>
        /// <example>
        /// Example:
        /// To join the functions DayOfWeek &amp; DayOfMonth, with the DayOfWeek,
        /// param, Format, and the DayOfMonth with the 8th param, Abbreviated, 
        /// 
        /// <code>
        /// JoinTokenFunctions(
        ///     DelimitFunction(TokenFunction.DayOfWeek.ToString(),TokenFunction.DayOfWeekFormat.Word.ToString()),
        ///     DelimitFunction(TokenFunction.DayOfMonth.ToString(),TokenFunction.DayOfMonth.ToString())
        ///     );
        /// </code>
        /// </example>
        public static string JoinTokenFunctions(params string[] functions)
        {
            TokenParser parser = CreateParser(CultureInfo.CurrentUICulture);
            return parser.JoinFunctions(functions);
        }

        /// <summary>
        /// Joins the passed in tokenfunction strings using the delimiter specified.
        /// </summary>
        /// <param name="functions">The functions to join.</param>
        /// <returns>A joined set of functions separated by the delimiter specified(defaults to ';')</returns>
        /// <example>
        /// Example:
        /// To join the functions DayOfWeek &amp; DayOfMonth, with the DayOfWeek,
        /// param, Format, and the DayOfMonth with the 8th param, Abbreviated, 
        /// 
        /// <code>
        /// JoinTokenFunctions(
        ///     DelimitFunction(TokenFunction.DayOfWeek.ToString(),TokenFunction.DayOfWeekFormat.Word.ToString()),
        ///     DelimitFunction(TokenFunction.DayOfMonth.ToString(),TokenFunction.DayOfMonth.ToString())
        ///     );
        /// </code>
        /// </example>
        public static string JoinTokenFunctions(params TokenFunctionMatch[] functions)
        {
            TokenParser parser = CreateParser(CultureInfo.CurrentUICulture);
            return parser.JoinFunctions(functions);

        }

        /// <summary>
        /// Removes the escape delimiters from the given token string and returns the plain, non delimited version of it.
        /// </summary>
        /// <param name="tokenValue">The delimited token value from which to remove the delimiters.</param>
        /// <returns>The demilimited version of the given tokenValue.</returns>
        public static string RemoveDelimiters(string tokenValue)
        {
            TokenParser parser = CreateParser(null);
            return parser.RemoveTokenDelimiters(tokenValue);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regExp">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <returns>A string representation of a full token.</returns>
        public string DelimitToken(string tokenName, string regExp, string index, string format, bool addStartAndEnd, bool useLiteralName, string functionString)
        {
            return this.DelimitToken(tokenName, regExp, index, format, null, addStartAndEnd, useLiteralName, functionString);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regExp">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <returns>A string representation of a full token.</returns>
        public string DelimitToken(string tokenName, string regExp, string index, string format, bool addStartAndEnd, bool useLiteralName)
        {
            return this.DelimitToken(tokenName, regExp, index, format, addStartAndEnd, useLiteralName, null);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regExp">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <returns>A string representation of a full token.</returns>
        public string DelimitToken(string tokenName, string regExp, string index, string format, string binding, bool addStartAndEnd, bool useLiteralName)
        {
            return this.DelimitToken(tokenName, regExp, index, format, binding, addStartAndEnd, useLiteralName, null);
        }

        /// <summary>
        /// Given a token, returns the function name with no arguments.
        /// </summary>
        /// <param name="tokenString">The token string.</param>
        /// <example>
        /// For example the token, %(FieldValue(Test/()")), will return FieldValue.
        /// </example>
        /// <returns>The function in the token string without arguments.</returns>
        public static string GetTokenFunctionWithoutParameters(string tokenString)
        {
            // The first '(' and the last ')' are used, so nested parentheses stay inside the
            // parameters. For example, "F(a(b))" gives "F".
            int argsStart = tokenString.IndexOf(TokenFunctionArgsBegin);
            int argsEnd = tokenString.LastIndexOf(TokenFunctionArgsEnd);

            if (argsEnd == -1 || argsStart == -1)
                return tokenString;

            return tokenString.Substring(0, argsStart);
        }

        /// <summary>
        /// Given a token, returns the parameters to the function.
        /// </summary>
        /// <param name="tokenString">The token string.</param>
        /// <example>
        /// For example the token, %(FieldValue(Test/()")), will return Test/()".
        /// </example>
        /// <returns>The parameters in the token string.</returns>
        public static string GetTokenFunctionParameters(string tokenString)
        {
            int argsStart = tokenString.IndexOf(TokenFunctionArgsBegin);
            int argsEnd = tokenString.LastIndexOf(TokenFunctionArgsEnd);

            if (argsEnd == -1 || argsStart == -1)
                return null;

            // Adjacent parentheses, as in "F()", give an empty string. A missing parenthesis gives
            // null instead.
            if (argsEnd == argsStart + 1)
                return string.Empty;

            // The parameters are the text strictly between the first '(' and the last ')'. For
            // example, "F(a)" has argsStart 1 and argsEnd 3, giving "a".
            return tokenString.Substring(argsStart + 1, argsEnd - (argsStart + 1));
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regularExpression">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <returns>A string representation of a full token.</returns>
        public string DelimitToken(string tokenName, string regularExpression, string index, string format, string binding, bool addStartAndEnd, bool useLiteralName, string functionString)
        {
            return DelimitToken(tokenName, regularExpression, index, format, binding, addStartAndEnd, useLiteralName, functionString, false);
        }

        /// <summary>
        /// Creates a token in string format using the token name supplied, and any regular expression, index, or format information.
        /// </summary>
        /// <param name="tokenName">The name of the token being created.</param>
        /// <param name="regExp">An optional regular expression.</param>
        /// <param name="index">The index of the token, if any.</param>
        /// <param name="format">Formatting options to use with the given token name.</param>
        /// <param name="binding">Custom binding options to use with the given token. The binding value will be passed to the token when it is evaluated. Function tokens and TokenParser.EvaluateRelationshipToken are the only tokens that support bindings.</param>
        /// <param name="addStartAndEnd">Whether the starting and ending token character sequence should be delimited around the token.</param>
        /// <param name="useLiteralName">Whether to use the literal token name, so either '/' or ']' at the end of a full token name will be escaped.</param>
        /// <param name="functionString">Function tokens to call before evaluating the token. Each function is called in the order that it appears in the list. Function should be in the format of Function1(option)/;Function2($VALUE$).</param>
        /// <param name="functionStringIsAlreadyDelimited">Whether the function string is already delimited and should be added as is.</param>
        /// <returns>A string representation of a full token.</returns>
        public string DelimitToken(string tokenName, string regExp, string index, string format, string binding, bool addStartAndEnd, bool useLiteralName, string functionString, bool functionStringIsAlreadyDelimited)
        {
            // A null or empty name is returned unchanged, without delimiters or predicates.
            if (string.IsNullOrEmpty(tokenName))
                return tokenName;

            StringBuilder sb = new StringBuilder(addStartAndEnd ? TokenStart : string.Empty);

            Stack<int> indices = new Stack<int>();
            List<int> otherClosingParenCount = new List<int>();
            bool createLiteralName = false;

            List<char> delimiters = new List<char>(DelimitedCharacters);

            // The first pass only decides whether the name needs the literal "[...]" form.
            // Balanced parentheses stay unescaped, while unbalanced ones and any other delimiter
            // force the literal form.
            for (int i = 0; i < tokenName.Length; i++)
            {
                if (MatchGroupedParenthesis)
                {
                    if (tokenName[i] == OpeningParenthesis)
                    {
                        indices.Push(i);
                    }
                    else if (tokenName[i] == ClosingParenthesis)
                    {
                        if (indices.Count > 0)
                        {
                            indices.Pop();
                        }
                        else
                        {
                            otherClosingParenCount.Add(i);
                        }
                    }
                    else
                    {
                        if (delimiters.Contains(tokenName[i]))
                            createLiteralName = true;
                    }
                }
                else
                {
                    if (delimiters.Contains(tokenName[i]))
                        createLiteralName = true;
                }
            }

            // '(' characters still left on the stack are unmatched, so they are escaped together
            // with the stray ')' characters.
            otherClosingParenCount.AddRange(indices);
            createLiteralName |= otherClosingParenCount.Count > 0;
            // A name that starts with '[' must be literal; otherwise the parser would read that
            // '[' as the start of a literal name.
            createLiteralName |= tokenName[0] == LiteralTokenNameStartChar;

            // Balanced parentheses are handled by position through otherClosingParenCount, so they
            // are removed from the per-character delimiter set.
            if (MatchGroupedParenthesis)
            {
                delimiters.Remove(ClosingParenthesis);
                delimiters.Remove(OpeningParenthesis);
            }

            // In literal form, only ']' needs escaping, and it is escaped by doubling. For
            // example, "a]b" becomes "[a]]b]".
            if (createLiteralName && useLiteralName)
            {
                sb.Append(LiteralTokenNameStartChar);
                delimiters = new List<char>(LiteralNameDelimitedCharacters);
            }

            for (int i = 0; i < tokenName.Length; i++)
            {
                if (useLiteralName && createLiteralName)
                {
                    if (delimiters.Contains(tokenName[i]))
                        sb.Append(LiteralNameDelimiterCharacter);
                }
                else
                {
                    // Without the literal form, each delimiter and each unbalanced parenthesis
                    // gets the escape character. For example, "a(b" becomes "a/(b", and "f(x)"
                    // stays unchanged.
                    if (MatchGroupedParenthesis && otherClosingParenCount.Contains(i) || delimiters.Contains(tokenName[i]))
                        sb.Append(DelimiterCharacter);
                }

                sb.Append(tokenName[i]);
            }
            if (createLiteralName && useLiteralName)
            {
                sb.Append(LiteralTokenNameEndChar);
            }

            // Predicates are written in a fixed order: function, index, binding, format, then
            // regex. For example, the name "Name" with index "2" and format "N2" becomes
            // %(Name#[2]##"N2"#).
            if (!string.IsNullOrEmpty(functionString))
            {
                if (functionStringIsAlreadyDelimited)
                {
                    sb.Append(StartPredicateChar);
                    sb.Append(StartFunctionIdentifier);
                    sb.Append(functionString);
                    sb.Append(EndFunctionIdentifier);
                    sb.Append(EndPredicateCharacter);
                }
                else
                {
                    DelimitTokenFunctionString(functionString, sb);
                }
            }

            // A null index adds nothing, but an empty index string still writes "#[]#", which
            // selects all values.
            if (index != null)
            {
                // get tokens within a given token
                List<TokenParserMatch> tokensInIndex = RetrieveTokens(index);
                List<char> indexDelimiters = new List<char>(IndexDelimiters);

                sb.Append(StartPredicateChar);
                sb.Append(StartIndexIdentifier);

                int matchCount = 0;
                TokenParserMatch currentMatch = null;
                if (tokensInIndex.Count > 0)
                {
                    currentMatch = tokensInIndex[0];
                }

                for (int i = 0; i < index.Length; i++)
                {
                    // Tokens nested in the index are copied verbatim from their source slice, and
                    // i jumps to their last character, so their contents are not escaped twice.
                    if (currentMatch != null && i == currentMatch.StartIndex)
                    {
                        sb.Append(currentMatch.DelimitedFullTokenName);
                        // Setting i to EndIndex lets the loop increment land on the first
                        // character after the nested token.
                        i = currentMatch.EndIndex;
                        ++matchCount;
                        if (matchCount < tokensInIndex.Count)
                        {
                            currentMatch = tokensInIndex[matchCount];
                        }
                        else
                        {
                            currentMatch = null;
                        }
                    }
                    else
                    {
                        if (indexDelimiters.Contains(index[i]))
                            sb.Append(DelimiterCharacter);

                        sb.Append(index[i]);
                    }

                }

                sb.Append(EndIndexIdentifier);
                sb.Append(EndPredicateCharacter);
            }

            // An empty binding string still writes an empty "#{}#" predicate; only null omits it.
            if (binding != null)
            {
                List<char> bindingDelimiters = new List<char>(BindingDelimiters);

                sb.Append(StartPredicateChar);
                sb.Append(StartBindingIdentifier);

                for (int i = 0; i < binding.Length; i++)
                {
                    if (bindingDelimiters.Contains(binding[i]))
                        sb.Append(DelimiterCharacter);

                    sb.Append(binding[i]);
                }

                sb.Append(EndBindingIdentifier);
                sb.Append(EndPredicateCharacter);
            }

            if (!string.IsNullOrEmpty(format))
            {
                List<char> formattingDelimiters = new List<char>(this.FormatDelimiters);

                sb.Append(StartPredicateChar);
                sb.Append(StartFormatChar);

                for (int i = 0; i < format.Length; i++)
                {
                    if (formattingDelimiters.Contains(format[i]))
                        sb.Append(DelimiterCharacter);

                    sb.Append(format[i]);
                }

                sb.Append(EndFormatChar);
                sb.Append(EndPredicateCharacter);
            }

            if (!string.IsNullOrEmpty(regExp))
            {
                List<char> regDelimiters = new List<char>(this.RegexDelimiters);

                sb.Append(StartPredicateChar);
                sb.Append(StartRegExpIdentifier);

                for (int i = 0; i < regExp.Length; i++)
                {
                    if (regDelimiters.Contains(regExp[i]))
                        sb.Append(DelimiterCharacter);

                    sb.Append(regExp[i]);
                }//for

                sb.Append(EndRegExpIdentifier);
                sb.Append(EndPredicateCharacter);
            }//if regular expression

            if (addStartAndEnd)
            {
                sb.Append(TokenEnd);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Returns true when index falls inside any match, including the ends.
        /// </summary>
        public static Boolean IsInTokenByIndex(int index, List<TokenParserMatch> matches)
        {
            foreach (TokenParserMatch match in matches)
            {
                // Both ends of the range are inclusive, matching how EndIndex is stored by Match.
                if (index >= match.StartIndex && index <= match.EndIndex)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds "Name(arg1,arg2)", escaping argument delimiters that lie outside nested tokens.
        /// </summary>
        public string DelimitFunctionPart(string functionName, CultureInfo culture, string[] arguments)
        {
            StringBuilder sb = new StringBuilder();

            // only letters and digits are kept from the function name
            string delimFunctionName = functionName;

            // Only letters and digits of the function name are kept. For example, "Day Of-Week"
            // becomes "DayOfWeek".
            for (int i = 0; i < delimFunctionName.Length; i++)
            {
                if (char.IsLetterOrDigit(delimFunctionName[i]))
                    sb.Append(delimFunctionName[i]);
            }//for

            // A null or empty argument array produces just the name, with no parentheses.
            if (arguments != null && arguments.Length > 0)
            {
                List<char> delims = new List<char>(this.ArgDelimiters);
                sb.Append(this.StartArgumentListChar);
                for (int i = 0; i < arguments.Length; ++i)
                {
                    string arg = arguments[i];
                    // check for any functions within these arguments
                    List<TokenParserMatch> possibleFunctions = this.Match(arg);
                    for (int index = 0; index < arg.Length; ++index)
                    {
                        char current = arg[index];

                        // delimiters inside of a token within the argument are left as they are
                        bool appendEscape = delims.Contains(current) && !TokenParser.IsInTokenByIndex(index, possibleFunctions);

                        if (appendEscape)
                        {
                            sb.Append(EscapeChar);
                            sb.Append(current);
                        }
                        else
                        {
                            sb.Append(current);
                        }
                    }//inner for

                    // Separators go only between arguments, never after the last one.
                    if (i < arguments.Length - 1)
                        sb.Append(this.ParameterListDelim);
                }//for

                sb.Append(this.EndArgumentListChar);
            }//if args

            return sb.ToString();

        }

        public string JoinFunctions(params string[] functionText)
        {
            // The strings are joined as given, without escaping. For example, "A()" and "B" become
            // "A();B".
            return string.Join(this.FunctionDelimiter.ToString(), functionText);
        }

        /// <summary>
        /// Rebuilds each parsed function from its name and parameter strings and joins them with
        /// FunctionDelimiter.
        /// </summary>
        public string JoinFunctions(params TokenFunctionMatch[] functions)
        {
            List<string> joinList = new List<string>();

            foreach (TokenFunctionMatch match in functions)
            {
                List<string> args = new List<string>();
                foreach (TokenFunctionParameter parameter in match.Arguments)
                {
                    args.Add(parameter.ParameterString);
                }//foreach 

                // Arguments are rebuilt from ParameterString and delimited again, so FunctionName
                // passes through the letter-or-digit filter in DelimitFunctionPart.
                joinList.Add(this.DelimitFunctionPart(match.FunctionName, CultureInfo.CurrentUICulture, args.ToArray()));
            }//foreach

            return string.Join(this.FunctionDelimiter.ToString(), joinList);

        }

        /// <summary>
        /// Wraps the escaped function text in the function predicate, producing "#@...@#".
        /// </summary>
        private void DelimitTokenFunctionString(string functionString, StringBuilder tokenString)
        {
            tokenString.Append(this.StartPredicateChar);
            tokenString.Append(this.StartFunctionIdentifier);

            DelimitTokenFunctionStringContents(functionString, tokenString);

            tokenString.Append(this.EndFunctionIdentifier);
            tokenString.Append(this.EndPredicateCharacter);
        }

        /// <summary>
        /// Copies the function text, escaping argument delimiters outside nested tokens except the
        /// final ')'.
        /// </summary>
        private void DelimitTokenFunctionStringContents(string functionString, StringBuilder tokenString)
        {
            List<char> argDelims = new List<char>(this.ArgDelimiters);
            List<TokenParserMatch> possibleTokens = RetrieveTokens(functionString);
            int argsEnd = functionString.LastIndexOf(TokenFunctionArgsEnd);

            int matchCount = 0;
            TokenParserMatch currentMatch = null;
            if (possibleTokens.Count > 0)
            {
                currentMatch = possibleTokens[0];
            }

            for (int i = 0; i < functionString.Length; ++i)
            {
                // Nested tokens in the function string are copied verbatim, as in the index loop
                // above.
                if (currentMatch != null && i == currentMatch.StartIndex)
                {
                    tokenString.Append(currentMatch.DelimitedFullTokenName);
                    // As in the index loop, the increment then resumes after the copied token.
                    i = currentMatch.EndIndex;
                    ++matchCount;

                    if (matchCount < possibleTokens.Count)
                    {
                        currentMatch = possibleTokens[matchCount];
                    }
                    else
                    {
                        currentMatch = null;
                    }
                }
                else
                {
                    // The last ')' in the function string is left unescaped because it closes the
                    // final argument list. Every other '/', ',' or ')' outside nested tokens is
                    // escaped.
                    if (argDelims.Contains(functionString[i]) && i != argsEnd)
                        tokenString.Append(this.DelimiterCharacter);

                    tokenString.Append(functionString[i]);
                }

            }
        }

        #region Internal Members

        internal static TokenParser CreateParser()
        {
            return TokenParser.CreateParser(null);
        }

        /// <summary>
        /// A null culture is replaced by CurrentUICulture.
        /// </summary>
        internal static TokenParser CreateParser(CultureInfo culture)
        {
            if (culture == null)
            {
                culture = System.Globalization.CultureInfo.CurrentUICulture;
            }

            return new TokenParser();
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <returns>A list of token matches.</returns>
        protected internal virtual List<TokenParserMatch> Match(string data)
        {
            bool hasTokens;
            // The defaults are to find every token but drop any match with a warning.
            return this.Match(data, true, TokenParser.ErrorSensitivity.None, out hasTokens);
        }

        /// <summary>
        /// Locates all tokens in the text and returns their information in a list of TokenMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="sensitivity">How errors should be reported and an overall sensitivity level.</param>
        /// <returns>A list of token matches.</returns>
        protected internal virtual List<TokenParserMatch> Match(string data, ErrorSensitivity sensitivity)
        {
            bool hasTokens;
            return this.Match(data, true, sensitivity, out hasTokens);
        }

        /// <summary>
        /// Locates tokens in the text and returns their information in a list of TokenMatch objects.
        /// </summary>
        /// <param name="data">Data to locate tokens in.</param>
        /// <param name="sensitivity">How errors should be reported and an overall sensitivity level.</param>
        /// <param name="findAll">True if all tokens should be returned or if only the first token should be returned.</param>
        /// <returns>A list of token matches.</returns>
        protected internal virtual List<TokenParserMatch> Match(string data, bool findAll, ErrorSensitivity sensitivity, out bool hasTokens)
        {
            // The list is created before the try block so that the finally block can always read
            // its count.
            List<TokenParserMatch> matches = new List<TokenParserMatch>();

            try
            {
                if (string.IsNullOrEmpty(data))
                    return matches;

                TokenParserMatch currentMatch = null;

                bool parsingToken = false;
                bool isCustomToken = false;
                bool parsingIndex = false;
                bool parsingBinding = false;
                bool parsingRegex = false;
                bool parsingFunction = false;
                bool parsingPredicate = false;
                bool parsingFormatting = false;
                bool parsingLiteralToken = false;
                bool predicateIsAlreadyParsed = false;

                int parenthesisToIgnore = 0;

                // generic match variables
                StringBuilder currentMatchText = null; // holds the raw text of the token between a %( and )
                StringBuilder currentIndex = null; // parses the index if the token has one and will never be used if it isn't an indexed match
                StringBuilder currentBinding = null; // parses the binding if there is one passed in, currently only used by TokenParser.EvaluateRelationshipToken
                StringBuilder currentRegexp = null; // parses the regular expression if the match has one
                StringBuilder currentFunctionString = null; // parses the function if the token has one and will never be used if it isn't an function match
                StringBuilder customTokenName = null; // holds the name of the custom token, only used if this token is custom
                StringBuilder currentFormat = null; // parses the format if the token has one and will never be used if it isn't an format match
                StringBuilder currentCustomTokenValue = null; // holds the value of the custom token, only used if this token is custom

                // if there's any index predicates, these will be the matches for the index.
                List<TokenParserMatch> indexTokens = new List<TokenParserMatch>();

                int endPredicateIndex = 0;
                char currentChar;
                for (int i = 0; i < data.Length; i++)
                {
                    if (parsingToken)
                    {
                        if (parsingPredicate)
                        {
                            if (parsingIndex)
                            {
                                // The index tokens are found in the remainder of data, starting at
                                // the first index character. Their StartIndex and EndIndex are
                                // therefore relative to that substring, not to data.
                                if (indexTokens == null)
                                    indexTokens = RetrieveIndexTokens(data.Substring(i));

                                parsingIndex = this.ParseIndex(data, currentMatch, currentIndex, indexTokens, ref i);
                                if (!parsingIndex)
                                    parsingPredicate = false;
                            }
                            else if (parsingBinding)
                            {
                                parsingBinding = this.ParseBinding(data, currentMatch, currentBinding, ref i);
                                if (!parsingBinding)
                                    parsingPredicate = false;
                            }
                            else if (parsingRegex)
                            {
                                parsingRegex = this.ParseRegexp(data, currentMatch, currentRegexp, ref i);
                                if (!parsingRegex)
                                    parsingPredicate = false;
                            }
                            else if (parsingFormatting)
                            {
                                parsingFormatting = this.ParseFormatting(data, currentMatch, currentFormat, true, ref i);
                                if (!parsingFormatting)
                                    parsingPredicate = false;
                            }
                            else if (parsingFunction)
                            {
                                parsingFunction = this.ParseFunction(data, currentMatch, currentFunctionString, ref i);
                                if (!parsingFunction)
                                    parsingPredicate = false;
                            }
                            else if (data[i] == this.StartIndexIdentifier)
                            {
                                parsingIndex = true;
                                currentIndex = new StringBuilder();
                                // Each predicate start index points at the first character after
                                // its opening identifier.
                                currentMatch.IndexStartIndex = i + 1;
                            }
                            else if (data[i] == this.StartBindingIdentifier)
                            {
                                parsingBinding = true;
                                currentBinding = new StringBuilder();
                                currentMatch.BindingStartIndex = i + 1;
                            }
                            else if (data[i] == this.StartRegExpIdentifier)
                            {
                                parsingRegex = true;
                                currentRegexp = new StringBuilder();
                                currentMatch.RegExpStartIndex = i + 1;
                            }
                            else if (data[i] == this.StartFunctionIdentifier)
                            {
                                parsingFunction = true;
                                currentFunctionString = new StringBuilder();
                                currentMatch.FunctionStartIndex = i + 1;
                            }
                            else if (data[i] == this.StartFormatChar)
                            {
                                parsingFormatting = true;
                                currentFormat = new StringBuilder();
                                currentMatch.FormatStartIndex = i + 1;
                            }

                            // While inside a predicate, every character goes to the active
                            // sub-parser or selects one. No character reaches the name or
                            // token-end logic until the predicate closes.
                            continue;
                        }

                        // A '#' opens a predicate only when the next character is one of the
                        // predicate start characters. A lone '#' elsewhere stays part of the name.
                        // Inside a literal name, '#' is never treated as a predicate start.
                        if (parsingLiteralToken == false && data[i] == this.StartPredicateChar)
                        {
                            if (CharIsPredicateStart(i + 1, data))
                            {
                                // Once any predicate has started, later name characters are no
                                // longer collected, and later ')' characters are no longer treated
                                // as nested parentheses.
                                predicateIsAlreadyParsed = true;
                                parsingPredicate = true;

                                // Only the sub-state flags are reset here; the builders filled by
                                // earlier predicates are kept, so a token can carry several
                                // predicates. parsingFormatting is not cleared here; it is cleared
                                // only by ParseFormatting itself.
                                isCustomToken = false;
                                parsingIndex = false;
                                parsingRegex = false;
                                parsingBinding = false;
                                parsingFunction = false;
                                continue;
                            }
                        }

                        if (parsingLiteralToken == false && (data[i] == this.ClosingParenthesis || data[i] == this.TokenEnd[0]))
                        {
                            // search to see if we have parenthesis within our current token that need to be ignored
                            if (parenthesisToIgnore > 0 && !predicateIsAlreadyParsed && data[i] == this.ClosingParenthesis)
                            {
                                parenthesisToIgnore--;
                                currentMatchText.Append(data[i]);

                                if (isCustomToken)
                                    currentCustomTokenValue.Append(data[i]);

                                continue;
                            }

                            // A ClosingParenthesis that is not also the start of TokenEnd is only
                            // ever counted as a nested parenthesis, so it never ends the token.
                            // TokenEnd may be longer than one character, so the whole sequence
                            // must fit inside data and compare equal at i before the token is
                            // treated as closed. The bounds check comes first so the comparison
                            // never reads past the end of data.
                            if (data[i] != this.TokenEnd[0] || i + this.TokenEnd.Length - 1 >= data.Length ||
                                string.Compare(data, i, this.TokenEnd, 0, this.TokenEnd.Length) != 0)
                                continue;

                            // found the end of our token structure
                            parsingToken = false;

                            currentMatch.EndIndex = i;
                            // IsWholeString is true only when the token spans the full data, from
                            // index 0 through the last character.
                            currentMatch.IsWholeString = currentMatch.StartIndex == 0 && i == data.Length - 1;

                            if (customTokenName != null && currentCustomTokenValue != null)
                            {
                                currentMatch.IsCustomToken = true;
                                currentMatch.CustomTokenName = customTokenName.ToString();
                                currentMatch.CustomTokenValue = currentCustomTokenValue.ToString();
                            }

                            if (currentIndex != null)
                            {
                                currentMatch.IndexText = currentIndex.ToString();
                                currentMatch.IsIndexed = true;

                                // IndexTokens is filled only if the index was actually parsed, so
                                // the lazily loaded list is not null at this point.
                                if (indexTokens != null)
                                    currentMatch.IndexTokens.AddRange(indexTokens);
                            }

                            if (currentBinding != null)
                            {
                                currentMatch.BindingText = currentBinding.ToString();
                                currentMatch.HasBinding = true;
                            }

                            if (currentRegexp != null)
                            {
                                currentMatch.IsRegExp = true;
                                currentMatch.RegExpText = currentRegexp.ToString();
                            }

                            if (currentFunctionString != null)
                            {
                                currentMatch.IsFunction = true;
                                currentMatch.FunctionText = currentFunctionString.ToString();
                            }

                            if (currentFormat != null)
                            {
                                currentMatch.IsFormatted = true;
                                currentMatch.FormatText = currentFormat.ToString();
                            }

                            // DisplayText and TokenName hold the unescaped name text.
                            // DelimitedFullTokenName below holds the raw source slice, including
                            // the delimiters and predicates.
                            currentMatch.DisplayText = currentMatchText.ToString();
                            currentMatch.TokenName = currentMatchText.ToString();

                            // Both ends are inclusive. For example, StartIndex 0 and EndIndex 5
                            // give a length of 6.
                            currentMatch.DelimitedFullTokenName = data.Substring(currentMatch.StartIndex, currentMatch.EndIndex - currentMatch.StartIndex + 1);

                            // check for errors
                            if (parsingFormatting)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedFormat;
                            }
                            else if (parsingIndex)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedIndex;
                            }
                            else if (parsingBinding)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedBinding;
                            }
                            else if (parsingRegex)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedRegex;
                            }
                            else if (parsingFunction)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedFunction;
                            }
                            else if (parsingPredicate)
                            {
                                currentMatch.ParseError |= TokenParserError.UnclosedPredicate;
                            }

                            // At sensitivity None, a match with a warning is dropped, but scanning
                            // continues so later tokens can still be found.
                            if (sensitivity == ErrorSensitivity.None && currentMatch.HasWarning)
                                continue;

                            matches.Add(currentMatch);

                            // When findAll is false, the method returns after the first accepted
                            // match; HasTokens uses this to stop early.
                            if (findAll)
                                continue;

                            return matches;
                        }

                        // the token name is only read until the first predicate was parsed
                        if (parsingLiteralToken || !predicateIsAlreadyParsed)
                        {
                            // A '(' inside a non-literal name raises the count of closers to
                            // ignore, so grouped calls such as GetValue(...) stay inside the name.
                            if (!parsingLiteralToken && data[i] == this.OpeningParenthesis && this.MatchGroupedParenthesis)
                            {
                                parenthesisToIgnore++;
                                currentMatchText.Append(data[i]);

                                if (isCustomToken)
                                    currentCustomTokenValue.Append(data[i]);
                            }
                            else if (!parsingLiteralToken && data[i] == this.DelimiterCharacter &&
                                     ParseForNextExpectedCharacter(data, i + 1, 1, this.DelimitedCharacters, out endPredicateIndex, out currentChar))
                            {
                                currentMatchText.Append(currentChar);

                                if (isCustomToken)
                                    currentCustomTokenValue.Append(currentChar);

                                i = endPredicateIndex;
                            }
                            else if (parsingLiteralToken && data[i] == this.LiteralNameDelimiterCharacter)
                            {
                                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.LiteralNameDelimitedCharacters, out endPredicateIndex, out currentChar))
                                {
                                    currentMatchText.Append(currentChar);

                                    if (isCustomToken)
                                        currentCustomTokenValue.Append(currentChar);

                                    i = endPredicateIndex;
                                }
                                else
                                {
                                    // the literal token name has ended
                                    predicateIsAlreadyParsed = true;
                                    parsingLiteralToken = false;
                                }
                            }
                            else if (data[i] == this.CustomTokenIdentifier && !isCustomToken && customTokenName == null)
                            {
                                customTokenName = new StringBuilder(currentMatchText.ToString());
                                currentCustomTokenValue = new StringBuilder();
                                isCustomToken = true;
                                currentMatchText.Append(data[i]);
                            }
                            else if (isCustomToken)
                            {
                                currentCustomTokenValue.Append(data[i]);
                                currentMatchText.Append(data[i]);
                            }
                            else
                            {
                                currentMatchText.Append(data[i]);
                            }
                        }
                    }
                    else if (data[i] == this.DelimiterCharacter)
                    {
                        if (ParseForNextExpectedCharacter(data, i + 1, 1, this.NonTokenDelimiters, out endPredicateIndex, out currentChar))
                        {
                            i = endPredicateIndex;
                        }
                    }
                    else if (i + this.TokenStart.Length - 1 < data.Length && data[i] == this.TokenStart[0] &&
                             string.Compare(data, i, this.TokenStart, 0, this.TokenStart.Length) == 0)
                    {
                        // All per-token state is reset here, because one TokenParser instance
                        // scans many tokens in sequence within the same data.
                        predicateIsAlreadyParsed = false;
                        parsingToken = true;
                        currentMatch = new TokenParserMatch();
                        currentMatch.StartIndex = i;
                        currentMatchText = new StringBuilder();

                        // setting generic match variables
                        isCustomToken = false;
                        customTokenName = null;
                        currentCustomTokenValue = null;

                        currentRegexp = null;
                        currentFunctionString = null;
                        currentIndex = null;
                        currentBinding = null;
                        currentFormat = null;

                        // Index tokens are loaded lazily when the first index predicate of this
                        // token is seen, so a null here means "not loaded yet" rather than "none".
                        indexTokens = null;
                        parenthesisToIgnore = 0;

                        // i is left on the last character of TokenStart, and the for loop's
                        // increment moves it onto the first name character.
                        i += this.TokenStart.Length - 1;

                        // is there a [ after the opening delimiter, if so, this is a full token name (same as a literal value in bash)
                        if (i + 1 < data.Length && data[i + 1] == this.LiteralTokenNameStartChar)
                        {
                            parsingLiteralToken = true;
                            i++;
                        }
                    }
                    else if (this.IsIndexTokenMatch && data[i] == this.EndIndexIdentifier)
                    {
                        // we've gone through our index token, and we've got nothing left so end.
                        break;
                    }
                }

                // at this point, we're inside of a token, but we don't know if the token's end exists
                // if the sensitivity includes errors, we will add the match in, under the understanding that
                // the rest of the string is part of a token, since it hasn't been terminated.
                if (parsingToken)
                {
                    if (currentMatch != null && sensitivity == ErrorSensitivity.IncludeErrorMatches)
                    {
                        currentMatch.EndIndex = data.Length - 1;
                        if (customTokenName != null && currentCustomTokenValue != null)
                        {
                            currentMatch.IsCustomToken = true;
                            currentMatch.CustomTokenName = customTokenName.ToString();
                            currentMatch.CustomTokenValue = currentCustomTokenValue.ToString();
                        }

                        if (currentIndex != null)
                        {
                            currentMatch.IndexText = currentIndex.ToString();
                            currentMatch.IsIndexed = true;
                        }

                        if (currentBinding != null)
                        {
                            currentMatch.BindingText = currentBinding.ToString();
                            currentMatch.HasBinding = true;
                        }

                        if (currentRegexp != null)
                        {
                            currentMatch.IsRegExp = true;
                            currentMatch.RegExpText = currentRegexp.ToString();
                        }
                        if (currentFormat != null)
                        {
                            currentMatch.IsFormatted = true;
                            currentMatch.FormatText = currentFormat.ToString();
                        }
                        if (currentFunctionString != null)
                        {
                            currentMatch.IsFunction = true;
                            currentMatch.FunctionText = currentFunctionString.ToString();
                        }

                        currentMatch.DisplayText = currentMatchText.ToString();
                        currentMatch.TokenName = currentMatchText.ToString();
                        currentMatch.DelimitedFullTokenName = data.Substring(currentMatch.StartIndex,
                            currentMatch.EndIndex - currentMatch.StartIndex + 1);

                        // The match is added before its error flags are set below. This is fine
                        // because the same object is updated in place.
                        matches.Add(currentMatch);

                        // check for errors
                        // start from where our token was started, if we were parsing something else and we hit the end of the string,
                        // use the parse state to determine the type of error
                        int index = currentMatch.StartIndex;
                        if (parsingFormatting)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedFormat;
                        }
                        else if (parsingIndex)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedIndex;
                        }
                        else if (parsingBinding)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedBinding;
                        }
                        else if (parsingRegex)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedRegex;
                        }
                        else if (parsingFunction)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedFunction;
                        }

                        // Unlike the closed-token path, an unclosed predicate is flagged here in
                        // addition to any specific unclosed-part error.
                        if (parsingPredicate)
                        {
                            currentMatch.ParseError |= TokenParserError.UnclosedPredicate;
                        }

                        // UnclosedToken is set only when no ')' at all appears after the token
                        // start. A trailing ')' anywhere later, even one belonging to a predicate,
                        // suppresses this flag.
                        if (data[data.Length - 1] != ')')
                        {
                            bool tokenUnclosed = false;
                            // The scan runs backwards from the end and stops just after
                            // StartIndex. For example, with a token starting at 0 in "%(a#[1"
                            // there is no ')', so the token is flagged as unclosed.
                            for (int x = data.Length - 1; x >= 0 && x > index; x--)
                            {
                                if (data[x] == ')')
                                {
                                    tokenUnclosed = true;
                                    break;
                                }
                            }
                            if (tokenUnclosed == false)
                                currentMatch.ParseError |= TokenParserError.UnclosedToken;
                        }
                    }
                }
                return matches;
            }
            finally
            {
                // This runs in finally, so hasTokens is set on every exit path, including the
                // early return for null or empty data, where it is false.
                hasTokens = matches.Count > 0;
            }
        }

        /// <summary>
        /// Returns a boolean value inidicating whether the character at the given index is a valid predicate start character.
        /// </summary>
        /// <param name="indexToCheck">The index within a string to check.</param>
        /// <param name="data">The string to check the character index within.</param>
        /// <returns>A boolean value indicating whether the character at the given index is a valid predicate start character.</returns>
        protected virtual bool CharIsPredicateStart(int indexToCheck, string data)
        {
            // An index outside data means no predicate.
            if (indexToCheck < 0 || indexToCheck >= data.Length)
                return false;

            char predicateChar = data[indexToCheck];

            return predicateChar == this.StartIndexIdentifier ||
                predicateChar == this.StartRegExpIdentifier ||
                predicateChar == this.StartBindingIdentifier ||
                predicateChar == this.StartFormatChar ||
                predicateChar == this.StartFunctionIdentifier;
        }

        /// <summary>
        /// Parses for the next expected character in a given data set. Will not find white spaced first characters.
        /// </summary>
        /// <param name="data">The data to parse within.</param>
        /// <param name="index">The index in the data parameter to parse at.</param>
        /// <param name="lookahead">The number of characters to look forward. If this value is -1, the method will advance until the end of the given data string.</param>
        /// <param name="matchChars">The character(s) to target to find a match.</param>
        /// <param name="nextIndex">Outputs the next index in the string of the first targetted character.</param>
        /// <param name="matchChar">Outputs the value of the first character encountered that was also in the matchChars parameter.</param>
        /// <returns>True if a character other than a white space char is encountered as a possible match using the given lookahead.</returns>
        /// <remarks>Targetted characters might include '/' or '#', for example.</remarks>
        protected virtual bool ParseForNextExpectedCharacter(string data, int index, int lookahead, char[] matchChars, out int nextIndex, out char matchChar)
        {
            int startIndex = index;
            // The end of the window is clamped to data.Length. For example, with index 5,
            // lookahead 1 and a length of 10, only position 5 is checked; with index 10 and a
            // length of 10, nothing is checked.
            int endIndex = lookahead == -1 ? data.Length : startIndex + lookahead < data.Length ? startIndex + lookahead : data.Length;

            for (; index < endIndex; index++)
            {
                // Whitespace is skipped within the window, but the first non-whitespace character
                // decides the result: it either matches and returns true, or it fails immediately.
                if (!Char.IsWhiteSpace(data[index]))
                {
                    for (int i = 0; i < matchChars.Length; ++i)
                    {
                        if (data[index] == matchChars[i])
                        {
                            nextIndex = index;
                            matchChar = matchChars[i];
                            return true;
                        }
                    }

                    matchChar = '\0';
                    // On a non-whitespace miss, nextIndex is that character's position. When
                    // nothing but whitespace was in the window, nextIndex is startIndex. Callers
                    // assign i from this value in both cases, so the escape character itself is
                    // never copied.
                    nextIndex = index;

                    return false;
                }
            }

            matchChar = '\0';
            // This is reached only when the window held nothing but whitespace or was empty.
            nextIndex = startIndex;
            return false;
        }

        /// <summary>
        /// Searches the rest of a string, from the given index on, for the given character, skipping white space.
        /// </summary>
        /// <param name="data">The data to parse within.</param>
        /// <param name="index">The index in the data parameter to parse at.</param>
        /// <param name="matchChar">The character to search for.</param>
        /// <param name="nextIndex">Outputs the index in the string of the found character, or -1.</param>
        /// <returns>True if the character is found.</returns>
        /// <remarks>Targetted characters might include '/' or '#', for example.</remarks>
        protected virtual bool IsNextValidChar(string data, int index, char matchChar, out int nextIndex)
        {
            // The search continues past non-matching characters as well as whitespace. The result
            // is true if matchChar appears anywhere from index onward, and nextIndex is its first
            // position.
            for (; index < data.Length; index++)
            {
                if (!Char.IsWhiteSpace(data[index]))
                {
                    if (data[index] == matchChar)
                    {
                        nextIndex = index;
                        return true;
                    }
                }
            }

            nextIndex = -1;
            return false;
        }

        /// <summary>
        /// Removes the escape character in front of every delimited character in the given token string.
        /// </summary>
        /// <param name="tokenValue">The delimited token value from which to remove the delimiters.</param>
        /// <returns>The token value without the escape characters.</returns>
        protected virtual string RemoveTokenDelimiters(string tokenValue)
        {
            StringBuilder sb = new StringBuilder(tokenValue);
            string delimiter = this.DelimiterCharacter.ToString();

            // Each delimited character is unescaped by a plain replace of the
            // escape-plus-character pair. For example, "a/(b/)" becomes "a(b)".
            foreach (char delimitedChar in this.DelimitedCharacters)
            {
                string escapedChar = string.Concat(delimiter, delimitedChar.ToString());
                sb.Replace(escapedChar, delimitedChar.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Detects the formatting for a match.
        /// </summary>
        /// <param name="data">The data to check for formatting within.</param>
        /// <param name="currentMatch">The match to populate formatting information within.</param>
        /// <param name="currentFormat">The string builder to append formatting characters within.</param>
        /// <param name="i">The index of the current data string being checked in this instance.</param>
        /// <param name="formatIsLiteral">Whether the entire format is a literal and should make delimiters uneccessary.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseFormatting(string data, TokenParserMatch currentMatch, StringBuilder currentFormat, bool formatIsLiteral, ref int i)
        {
            // Handles one format character. formatIsLiteral is not read in this method.
            int index;
            if (data[i] == this.DelimiterCharacter)
            {
                char matchedChar;
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.FormatDelimiters, out index, out matchedChar))
                    currentFormat.Append(matchedChar);

                // i moves to the escaped character, or to the position chosen on a miss; the
                // caller's loop increment then steps past it.
                i = index;
            }
            else
            {
                // The format ends at an EndFormatChar only if an EndPredicateCharacter follows
                // somewhere later. i then jumps to that '#', and FormatEndIndex is the position
                // just before it.
                if (data[i] == this.EndFormatChar && IsNextValidChar(data, i, this.EndPredicateCharacter, out index))
                {
                    i = index;
                    currentMatch.FormatEndIndex = i - 1;
                    return false;
                }

                currentFormat.Append(data[i]);
            }

            return true;
        }

        /// <summary>
        /// Detects the predicate for a regular expression.
        /// </summary>
        /// <param name="data">The data to check for regexp's within.</param>
        /// <param name="currentMatch">The match to populate regexp information within.</param>
        /// <param name="currentRegexp">The string builder to append regexp characters within.</param>
        /// <param name="i">The index of the current data string being checked in this instance.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseRegexp(string data, TokenParserMatch currentMatch, StringBuilder currentRegexp, ref int i)
        {
            int index;
            if (data[i] == this.DelimiterCharacter)
            {
                char matchedChar;
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.RegexDelimiters, out index, out matchedChar))
                    currentRegexp.Append(matchedChar);

                i = index;
            }
            else
            {
                // This follows the same closing rule as the format: a '>' closes the regex only
                // when a later '#' exists. RegExpEndIndex is the position just before that '#'.
                if (data[i] == this.EndRegExpIdentifier && IsNextValidChar(data, i, this.EndPredicateCharacter, out index))
                {
                    i = index;
                    currentMatch.RegExpEndIndex = i - 1;
                    return false;
                }

                currentRegexp.Append(data[i]);
            }
            return true;
        }

        /// <summary>
        /// Detects the function predicate that can be applied to a match and handles the function parsing.
        /// </summary>
        /// <param name="data">The data to check for functions within.</param>
        /// <param name="currentMatch">The match to populate function information within.</param>
        /// <param name="currentFunctionString">The string builder to append function string characters within.</param>
        /// <param name="i">The index of the current data string being checked in this instance.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseFunction(string data, TokenParserMatch currentMatch, StringBuilder currentFunctionString, ref int i)
        {
            // ParseFunction consumes characters itself until the function section ends, so the
            // caller's loop sees i only after it returns.
            TokenFunctionMatch currentFunctionMatch = new TokenFunctionMatch();
            currentFunctionMatch.StartIndex = i;
            currentFunctionMatch.ArgumentStartIndex = -1;

            StringBuilder currentFunctionName = new StringBuilder();
            StringBuilder currentFunctionArgument = new StringBuilder();
            List<TokenParserMatch> currentFunctionSubTokens = null;
            List<TokenFunctionParameter> currentFunctionArguments = null;

            ParseFunctionState functionState = ParseFunctionState.InFunctionName;
            ParseFunctionState lastFunctionState = functionState;
            int argStart = -1;
            // This is a state machine over the characters: the function name, then an optional
            // argument list, then either ';' for the next function or EndFunctionIdentifier to
            // finish. The state changes take effect on the next character, through
            // lastFunctionState.
            while (i < data.Length)
            {
                if (functionState == ParseFunctionState.InFunctionName)
                {
                    ParseFunctionNameState nameState = this.ParseFunctionName(data, currentMatch, currentFunctionName, ref i);
                    if (nameState != ParseFunctionNameState.InFunctionName)
                    {

                        currentFunctionMatch.FunctionName = currentFunctionName.ToString();
                        currentFunctionString.Append(currentFunctionMatch.FunctionName);
                        currentFunctionArguments = new List<TokenFunctionParameter>();
                        if (nameState == ParseFunctionNameState.EndOfFunctionList)
                        {
                            lastFunctionState = ParseFunctionState.EndOfFunction;
                            // i is stepped back so that, after the ++i at the bottom of the loop,
                            // the same ';' or '@' is read again in the EndOfFunction state, which
                            // records the function.
                            i -= 1;
                        }
                        else if (nameState == ParseFunctionNameState.StartArgumentList)
                        {
                            lastFunctionState = ParseFunctionState.InArgument;
                            // Argument positions start just after the '('.
                            currentFunctionMatch.ArgumentStartIndex = i + 1;
                            // The subtoken offsets are relative to the substring that begins at
                            // the '(' in data.
                            currentFunctionSubTokens = new List<TokenParserMatch>(RetrieveTokens(data.Substring(i)));
                            currentFunctionString.Append(data[i]);
                        }
                    }
                }
                else if (functionState == ParseFunctionState.InArgument)
                {
                    if (argStart == -1)
                    {
                        argStart = i;
                    }

                    ParseFunctionArgumentState argState = this.ParseFunctionArgument(data, currentFunctionMatch, currentFunctionArgument, currentFunctionSubTokens, ref i);
                    if (argState != ParseFunctionArgumentState.InArgument)
                    {

                        TokenFunctionParameter param = new TokenFunctionParameter(currentFunctionArgument.ToString());
                        param.StartIndex = argStart;
                        param.EndIndex = i;
                        // The raw argument text excludes its terminator (',' or ')'). The
                        // terminator is appended separately on the next line, so FunctionText
                        // keeps the original escapes.
                        param.DelimitedParameterString = data.Substring(param.StartIndex, param.EndIndex - param.StartIndex);
                        currentFunctionArguments.Add(param);
                        currentFunctionString.Append(param.DelimitedParameterString);
                        currentFunctionString.Append(data[i]);

                        argStart = -1;

                        if (argState == ParseFunctionArgumentState.EndOfArgumentList)
                        {
                            currentFunctionArgument.Clear();
                            lastFunctionState = ParseFunctionState.EndOfFunction;
                        }
                        else if (argState == ParseFunctionArgumentState.ArgumentDelimiter)
                        {
                            currentFunctionArgument.Clear();
                        }

                    }

                }
                else if (functionState == ParseFunctionState.EndOfFunction)
                {

                    // Since not in an arg, then end when an end function identifier or delimiter
                    if (data[i] == this.EndFunctionIdentifier || data[i] == this.FunctionDelimiter)
                    {
                        // EndIndex is the last character before the ';' or '@' that ended this
                        // function.
                        currentFunctionMatch.EndIndex = i - 1;
                        currentFunctionMatch.Arguments = currentFunctionArguments;

                        TokenFunction currentFunctionMatchType;
                        // Function names are matched against TokenFunction ignoring case. An
                        // unknown name becomes Custom and adds UnknownFunction to ParseError, but
                        // it is still recorded.
                        if (Enum.TryParse(currentFunctionMatch.FunctionName, true, out currentFunctionMatchType))
                        {
                            currentFunctionMatch.Function = currentFunctionMatchType;
                        }
                        else
                        {
                            currentFunctionMatch.Function = TokenFunction.Custom;
                            currentMatch.ParseError |= TokenParserError.UnknownFunction;
                        }
                        currentMatch.TokenFunctions.Add(currentFunctionMatch);

                        if (data[i] == this.EndFunctionIdentifier)
                        {
                            // Returning false tells Match the function predicate is done. Any text
                            // between this '@' and the closing '#' is then seen by Match's
                            // predicate dispatch.
                            return false;
                        }
                        // else it was a delimiter

                        currentFunctionName.Clear();
                        currentFunctionString.Append(data[i]);

                        currentFunctionMatch = new TokenFunctionMatch();
                        currentFunctionMatch.StartIndex = i + 1;
                        currentFunctionMatch.ArgumentStartIndex = -1;
                        // After ';', a fresh function match starts on the next character.
                        lastFunctionState = ParseFunctionState.InFunctionName;
                    }

                }
                functionState = lastFunctionState;
                ++i;
            }

            // The data ran out after a complete function without an '@'. The function still gets
            // its name resolved, but it is not added to TokenFunctions. Returning true keeps
            // parsingFunction set, so Match reports UnclosedFunction.
            if (functionState == ParseFunctionState.EndOfFunction)
            {
                currentFunctionMatch.EndIndex = i;
                currentFunctionMatch.Arguments = currentFunctionArguments;

                TokenFunction currentFunction;
                if (Enum.TryParse(currentFunctionMatch.FunctionName, true, out currentFunction))
                {
                    currentFunctionMatch.Function = currentFunction;
                }
                else
                {
                    currentFunctionMatch.Function = TokenFunction.Custom;
                    currentMatch.ParseError |= TokenParserError.UnknownFunction;
                }
            }

            return true;
        }

        private enum ParseFunctionState
        {
            InFunctionName,
            InArgument,
            EndOfFunction,
        }

        private enum ParseFunctionNameState
        {
            StartArgumentList,
            InFunctionName,
            EndOfFunctionList,
        }
        /// <summary>
        /// Reads one name character and reports whether the name continues, an argument list
        /// starts, or the function ends.
        /// </summary>
        private ParseFunctionNameState ParseFunctionName(string data, TokenParserMatch currentMatch, StringBuilder functionString, ref int i)
        {
            // DaysBetween()@, EnterpriseName@, FieldValue(asfas)@

            if (data[i] == this.StartArgumentListChar)
            {
                // A '(' ends the name and starts the argument list. ')' is never part of the name.
                return ParseFunctionNameState.StartArgumentList;
            }
            else if (data[i] == this.EndFunctionIdentifier || data[i] == this.FunctionDelimiter)
            {
                return ParseFunctionNameState.EndOfFunctionList;
            }
            else if (Char.IsLetterOrDigit(data[i]))
            {
                functionString.Append(data[i]);
                return ParseFunctionNameState.InFunctionName;
            }

            // We are still in function name but the character was not in the list so keep going
            return ParseFunctionNameState.InFunctionName;
        }

        private enum ParseFunctionArgumentState
        {
            InArgument,
            ArgumentDelimiter,
            EndOfArgumentList,
        }
        /// <summary>
        /// Handles one argument character and reports whether the argument continues, a new
        /// argument starts, or the list ends. Delimiters that belong to nested tokens are kept in
        /// the argument.
        /// </summary>
        private ParseFunctionArgumentState ParseFunctionArgument(string data, TokenFunctionMatch currentMatch, StringBuilder currentArgument, List<TokenParserMatch> possibleFunctionTokens, ref int i)
        {
            char endDelimiterChar;
            int index;

            if (data[i] == this.DelimiterCharacter)
            {
                // An escape character inside a nested token is copied as is, so the nested token
                // keeps its own escaping.
                if (IsInFunctionArgumentToken(currentMatch, possibleFunctionTokens, i))
                {
                    currentArgument.Append(data[i]);
                    return ParseFunctionArgumentState.InArgument;
                }
                // The escape character followed by '/', ',' or ')' adds just that character to the
                // argument. Otherwise the escape character is kept literally.
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.ArgDelimiters, out index,
                                                    out endDelimiterChar))
                {
                    currentArgument.Append(endDelimiterChar);
                    i = index;
                }
                else
                {
                    currentArgument.Append(data[i]);
                }

                return ParseFunctionArgumentState.InArgument;
            }
            else if (data[i] == this.EndArgumentListChar)
            {
                // Check for end of arg list
                if (IsNextValidChar(data, i, this.EndFunctionIdentifier, out index)
                    || IsNextValidChar(data, i, this.FunctionDelimiter, out index))
                {
                    if (IsInFunctionArgumentToken(currentMatch, possibleFunctionTokens, i))
                    {
                        currentArgument.Append(data[i]);
                        return ParseFunctionArgumentState.InArgument;
                    }
                }
                return ParseFunctionArgumentState.EndOfArgumentList;
            }
            else if (data[i] == this.ParameterListDelim)
            {

                // A comma inside a nested token stays part of the argument instead of splitting
                // it.
                if (IsInFunctionArgumentToken(currentMatch, possibleFunctionTokens, i))
                {
                    currentArgument.Append(data[i]);
                    return ParseFunctionArgumentState.InArgument;
                }
                return ParseFunctionArgumentState.ArgumentDelimiter;
            }
            else
            {
                currentArgument.Append(data[i]);
                return ParseFunctionArgumentState.InArgument;
            }
        }

        private bool IsInFunctionArgumentToken(TokenFunctionMatch currentMatch, IEnumerable<TokenParserMatch> possibleFunctionTokens, int i)
        {
            // The position is converted to be relative to ArgumentStartIndex before it is compared
            // with the subtoken ranges. The end bound is exclusive here.
            int matchFunctionStart = i - currentMatch.ArgumentStartIndex;
            foreach (TokenParserMatch possibleSubTokenArgument in possibleFunctionTokens)
            {
                int matchFunctionEnd = possibleSubTokenArgument.EndIndex;
                if (matchFunctionStart >= possibleSubTokenArgument.StartIndex && matchFunctionStart < matchFunctionEnd)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Detects a potential functions predicate in a match.
        /// </summary>
        /// <param name="data">The data to check for functions within.</param>
        /// <param name="currentMatch">The match to populate function information within.</param>
        /// <param name="currentFunctionString">The string builder to append function string characters within.</param>
        /// <param name="currentFunction">The string builder to append function characters within.</param>
        /// <param name="currentArg">The string builder to append function arg characters within.</param>
        /// <param name="currentArgs">The list to add function arguments to when appropriate.</param>
        /// <param name="inArgs">Whether the characters being processed are within a function arg or not.</param>
        /// <param name="nameIsLiteral">Whether the function name is using literal representation or not.</param>
        /// <param name="i">The index of the data string currently being examined with this instance.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseFunctions(string data, TokenParserMatch currentMatch, StringBuilder currentFunctionString, StringBuilder currentFunction, StringBuilder currentArg, List<string> currentArgs, ref bool inArgs, ref bool nameIsLiteral, ref int i)
        {
            // ParseFunctions and TryPutFunctionInTokenMatch resolve function names through
            // TokenFunctionator definitions instead of the TokenFunction enum used by
            // ParseFunction.
            if (data[i] == this.FunctionDelimiter && !inArgs)
            {
                currentFunctionString.Append(data[i]);

                string tokenString = currentFunction.ToString();

                currentArgs.Add(currentArg.ToString());
                if (!this.TryPutFunctionInTokenMatch(currentMatch, tokenString, currentArgs, i - 1))
                {
                    currentMatch.ParseError |= TokenParserError.UnknownFunction;
                }

                currentFunction.Clear();
                currentArg.Clear();
            }
            else if (data[i] == this.StartArgumentListChar && !inArgs)
            {
                inArgs = true;
                currentFunctionString.Append(data[i]);
            }
            else if (inArgs && data[i] == this.LiteralTokenNameStartChar)
            {
                nameIsLiteral = true;
                currentArg.Append(data[i]);
                currentFunctionString.Append(data[i]);
            }
            else if (inArgs && data[i] == this.LiteralTokenNameEndChar && nameIsLiteral)
            {
                nameIsLiteral = false;
                currentArg.Append(data[i]);
                currentFunctionString.Append(data[i]);
            }
            else if (inArgs && data[i] == this.DelimiterCharacter && nameIsLiteral == false)
            {
                int nextIndex;
                char matchedChar;
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.ArgDelimiters, out nextIndex, out matchedChar))
                {
                    currentFunctionString.Append(matchedChar);
                    currentArg.Append(matchedChar);
                }

                i = nextIndex;
            }
            else if (inArgs && data[i] == this.ParameterListDelim)
            {
                currentArgs.Add(currentArg.ToString());
                currentArg.Clear();
            }
            else if (inArgs && data[i] == this.EndArgumentListChar)
            {
                inArgs = false;
                currentFunctionString.Append(data[i]);
            }
            else if (inArgs)
            {
                currentArg.Append(data[i]);
                currentFunctionString.Append(data[i]);
            }
            else if (data[i] == this.DelimiterCharacter)
            {
                int nextIndex;
                char matchedChar;
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.FunctionDelimiters, out nextIndex, out matchedChar))
                {
                    currentFunctionString.Append(matchedChar);
                    currentFunction.Append(matchedChar);
                }

                i = nextIndex;
            }
            else
            {
                int endIndex;
                if (data[i] == this.EndFunctionIdentifier && IsNextValidChar(data, i, this.EndPredicateCharacter, out endIndex))
                {
                    i = endIndex;
                    currentMatch.FunctionEndIndex = i - 1;

                    string tokenString = currentFunction.ToString();

                    currentArgs.Add(currentArg.ToString());
                    if (!this.TryPutFunctionInTokenMatch(currentMatch, tokenString, currentArgs, i - 1))
                    {
                        currentMatch.ParseError |= TokenParserError.UnknownFunction;
                    }

                    return false;
                }

                currentFunctionString.Append(data[i]);
                currentFunction.Append(data[i]);
            }

            return true;
        }

        /// <summary>
        /// Resolves a name through TokenFunctionator and, on success, appends a match with its
        /// non-empty arguments. It returns false when the name has no definition.
        /// </summary>
        private bool TryPutFunctionInTokenMatch(TokenParserMatch currentMatch, string currentFunctionName, List<string> currentArgs, int lastIndexOfFunctionMatch)
        {
            TokenFunctionDefinition functionDef;
            if (TokenFunctionator.TryGetFunctionDefinition(currentFunctionName, out functionDef))
            {
                TokenFunctionMatch functionMatch = new TokenFunctionMatch(functionDef.TokenFunctionType, currentFunctionName);
                functionMatch.EndIndex = lastIndexOfFunctionMatch;
                // StartIndex is derived backwards from the end of the name. For example, an
                // EndIndex of 10 and the name "Abc" give 7.
                functionMatch.StartIndex = functionMatch.EndIndex - currentFunctionName.Length;
                if (currentArgs != null && currentArgs.Count > 0)
                {
                    foreach (string currentParam in currentArgs)
                    {
                        // Empty arguments are skipped, so "F(a,,b)" records two parameters. The
                        // argument list is cleared after use so the caller can reuse it.
                        if (!string.IsNullOrEmpty(currentParam))
                        {
                            functionMatch.Arguments.Add(new TokenFunctionParameter(currentParam));
                            functionMatch.ArgumentStartIndex = functionMatch.EndIndex - currentParam.Length;
                        }
                    }

                    currentArgs.Clear();
                }

                currentMatch.TokenFunctions.Add(functionMatch);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects an index predicate that can be applied to a match and handles the recursion necessary to parse other tokens located within an index.
        /// </summary>
        /// <param name="data">The data to check for indeces within.</param>
        /// <param name="currentMatch">The match to populate index information within.</param>
        /// <param name="currentIndex">The string builder to append index characters within.</param>
        /// <param name="indexTokens">The list of tokens within this index, if any.</param>
        /// <param name="i">The index of the current data string being checked in this instance.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseIndex(string data, TokenParserMatch currentMatch, StringBuilder currentIndex, List<TokenParserMatch> indexTokens, ref int i)
        {
            // Handles one index character, unescaping it or detecting the close. On close, it
            // classifies the index as numeric, join text or all.
            char currentChar;
            int j;

            if (data[i] == this.DelimiterCharacter)
            {
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.IndexDelimiters, out j, out currentChar))
                    currentIndex.Append(currentChar);

                i = j;
            }
            else
            {
                // A ']' closes the index only when a '#' follows later, and only when the ']' is
                // not inside a nested token in the index text.
                if (data[i] == this.EndIndexIdentifier && IsNextValidChar(data, i, this.EndPredicateCharacter, out j))
                {
                    // The index tokens were found in a substring that starts at IndexStartIndex,
                    // so positions are converted to that base before comparing. Token ranges are
                    // inclusive, so EndIndex + 1 is used as the exclusive bound.
                    int indexPosition = i - currentMatch.IndexStartIndex;
                    foreach (TokenParserMatch indexToken in indexTokens)
                    {
                        int indexTokenEnd = indexToken.EndIndex + 1;
                        // the index of our token being processed is within an index token's range
                        if (indexPosition >= indexToken.StartIndex && indexPosition < indexTokenEnd)
                        {
                            currentIndex.Append(data[i]);
                            // A ']' belonging to a nested token is kept as index text, and parsing
                            // of the index continues.
                            j = i + 1;
                            return true;
                        }
                    }

                    // IndexEndIndex is the last index character, just before the closing ']'.
                    currentMatch.IndexEndIndex = i - 1;
                    i = j;
                    string index = currentIndex.ToString();
                    bool foundNonNumeric = false;
                    // The builder is cleared and refilled with the same characters; the loop only
                    // classifies the text as numeric or not.
                    currentIndex.Remove(0, currentIndex.Length);
                    for (int x = 0; x < index.Length; ++x)
                    {
                        if (!Char.IsDigit(index[x]))
                        {
                            // A single leading '-' followed by more characters still counts as
                            // numeric. For example, "-1" is numeric, while "-" alone and "1-2" are
                            // not.
                            if (!(index[x] == '-' && x == 0 && index.Length > 1))
                            {
                                foundNonNumeric = true;
                            }
                        }
                        currentIndex.Append(index[x]);
                    }
                    // Tokens that end at or after the closing position belong to text beyond this
                    // index. They are removed in reverse order so that RemoveAt does not shift
                    // indexes still to be checked.
                    int indexOfEndOfIndex = i - currentMatch.IndexStartIndex;
                    // find any index tokens that have been used within this index so far
                    //  and clear them from the list so they aren't used in the processing of other tokens.
                    for (int tokenIndex = indexTokens.Count - 1; tokenIndex >= 0; --tokenIndex)
                    {
                        TokenParserMatch matchToCheck = indexTokens[tokenIndex];
                        if (matchToCheck.StartIndex >= indexOfEndOfIndex || matchToCheck.EndIndex >= indexOfEndOfIndex)
                            // remove anything including or after the end of the index
                            indexTokens.RemoveAt(tokenIndex);
                    }

                    // A non-numeric index with no nested tokens becomes the join text. For
                    // example, "#[, ]#" joins all values with ", ".
                    if (foundNonNumeric && !string.IsNullOrEmpty(index) && indexTokens.Count == 0)
                    {
                        // a non numeric index text is used as the join text for all values
                        currentMatch.IsAllIndexJoinChar = index;
                    }

                    // An empty index, or a non-numeric index without nested tokens, selects all
                    // values. "#[2]#" selects one value, and "#[]#" selects all.
                    currentMatch.IsAllIndex = (foundNonNumeric || (string.IsNullOrEmpty(index))) && indexTokens.Count == 0;
                    return false;
                }

                currentIndex.Append(data[i]);
            }

            return true;
        }

        /// <summary>
        /// Detects a binding predicate that can be applied to a match.
        /// </summary>
        /// <param name="data">The data to check for index's within.</param>
        /// <param name="currentMatch">The match to populate index information within.</param>
        /// <param name="currentBinding">The string builder to append index characters within.</param>
        /// <param name="i">The index of the current data string being checked in this instance.</param>
        /// <returns>True if this method should be called again with the given data/data position.</returns>
        private bool ParseBinding(string data, TokenParserMatch currentMatch, StringBuilder currentBinding, ref int i)
        {
            if (data[i] == this.DelimiterCharacter)
            {
                char currentChar;
                int j;
                if (ParseForNextExpectedCharacter(data, i + 1, 1, this.BindingDelimiters, out j, out currentChar))
                    currentBinding.Append(currentChar);

                i = j;
            }
            else
            {
                int j;
                // A '}' closes the binding only when a '#' follows later. BindingEndIndex is the
                // position just before that '#'.
                if (data[i] == this.EndBindingIdentifier && IsNextValidChar(data, i, this.EndPredicateCharacter, out j))
                {
                    i = j;
                    currentMatch.BindingEndIndex = i - 1;
                    return false;
                }

                currentBinding.Append(data[i]);
            }

            return true;
        }

        #endregion
    }

}
