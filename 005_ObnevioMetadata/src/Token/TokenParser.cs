using System;
using Obnevio.Metadata.Error;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Obnevio.Metadata.Properties;
using System.Linq;

namespace Obnevio.Metadata.Token
{
    /// <summary>
    /// Parses strings for tokens and creates delimited tokens.
    /// </summary>
    public class TokenParser
    {
        /// <summary>
        /// Error sensitivity of the parser. None=0, IncludeWarningMatches, IncludeErrorMatches
        /// </summary>
        public enum ErrorSensitivity
        {
            /// <summary>
            /// Excludes matches with warnings
            /// </summary>
            None,

            /// <summary>
            /// Includes matches with warnings
            /// </summary>
            IncludeWarningMatches,

            /// <summary>
            /// Includes matches with warnings and unclosed tokens
            /// </summary>
            IncludeErrorMatches,
        };

        /// <summary>
        /// Characters that, after the delimiter '/', are skipped outside a token, so "/%" or "//"
        /// never starts a token or gets read as one.
        /// </summary>
        private char[] nonTokenDelimitedCharacters = new char[] { '%', '/' };

        /// <summary>
        /// Characters that must be escaped with the delimiter inside a plain token name; the
        /// parentheses are dropped from this list in DelimitToken when grouped parentheses are
        /// matched.
        /// </summary>
        private char[] defaultDelimitedCharacters = new char[] { '(', ')', '/', '#' };

        /// <summary>
        /// Inside a literal name "[...]" only ']' needs escaping, and it is escaped by doubling it,
        /// since LiteralNameDelimiterCharacter is also ']'.
        /// </summary>
        private char[] literalNameDelimitedCharacters = new char[] { ']' };

        /// <summary>
        /// Inside an index, ']' would end the index and '/' would start an escape, so both must be
        /// escaped to be taken literally.
        /// </summary>
        private char[] indexDelimitedCharacters = new char[] { ']', '/' };

        /// <summary>
        /// Inside a regular expression, '&gt;' would end the expression and '/' would start an
        /// escape, so both must be escaped.
        /// </summary>
        private char[] regexDelimitedCharacters = new char[] { '>', '/' };

        private char[] literalFormatDelimiters = new char[] { '\"' };

        /// <summary>
        /// The old style start and end markers are always accepted next to TokenStart and TokenEnd,
        /// and overriding TokenStart does not turn them off.
        /// </summary>
        private string oldStyleTokenStart = Resources.OldStyleTokenStartChar;

        private string oldStyleTokenEnd = Resources.OldStyleTokenEndChar;

        /// <summary>
        /// Instances come from CreateParser; subclasses supply other delimiters through the virtual
        /// members below.
        /// </summary>
        protected TokenParser()
        { }

        /// <summary>
        /// A System.String that indicates the start of a token in a designated language.
        /// </summary>
        protected virtual string TokenStart
        {
            get
            {
                return Resources.TokenStartChar;
            }
        }

        /// <summary>
        /// A System.String that indicates the end of a token in a designated language.
        /// </summary>
        protected virtual string TokenEnd
        {
            get
            {
                return Resources.TokenEndChar;
            }
        }

        /// <summary>
        /// System.Char that is used as the delimiter in a token ‘/’.
        /// </summary>
        protected virtual char DelimiterCharacter
        {
            get
            {
                return '/';
            }
        }

        /// <summary>
        /// When using the literal name delimiter. The default is ‘]’.
        /// </summary>
        protected virtual char LiteralNameDelimiterCharacter
        {
            get
            {
                return ']';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the start of an index.
        /// The default is ‘[‘.
        /// </summary>
        protected virtual char StartIndexIdentifier
        {
            get
            {
                return '[';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the end of an index.
        /// The default is ‘]‘.
        /// </summary>
        protected virtual char EndIndexIdentifier
        {
            get
            {
                return ']';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the end of a regular 
        /// expression. The default is ‘>’.
        /// </summary>
        protected virtual char EndRegExpIdentifier
        {
            get
            {
                return '>';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the start of a regular 
        /// expression. The default is ‘&lt;‘.
        /// </summary>
        protected virtual char StartRegExpIdentifier
        {
            get
            {
                return '<';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the start of a literal token
        /// name. The default is ‘[‘.
        /// </summary>
        protected virtual char LiteralTokenNameStartChar
        {
            get
            {
                return '[';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the end of a literal token 
        /// name. The default is ‘]’.
        /// </summary>
        protected virtual char LiteralTokenNameEndChar
        {
            get
            {
                return ']';
            }
        }

        /// <summary>
        /// Subclasses may override true if they allow parenthesis to be part of the token name.
        /// </summary>
        /// <returns>True if grouped parentheses are matched. The default is ‘true’.</returns>
        protected virtual bool MatchGroupedParenthesis
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the opening parenthesis. 
        /// The default is ‘(‘.
        /// </summary>
        protected virtual char OpeningParenthesis
        {
            get
            {
                return '(';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify the closing parenthesis. 
        /// The default is ‘)’.
        /// </summary>
        protected virtual char ClosingParenthesis
        {
            get
            {
                return ')';
            }
        }

        /// <summary>
        /// Characters delimited in a literal format.
        /// </summary>
        protected virtual char[] LiteralFormatDelimiters
        {
            get
            {
                return literalFormatDelimiters;
            }
        }

        /// <summary>
        /// Gets the characters to omit/escape from non-tokens
        /// </summary>
        protected virtual char[] NonTokenDelimiters
        {
            get
            {
                return nonTokenDelimitedCharacters;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate characters that should be delimited by the token parsing.
        /// </summary>
        protected virtual char[] DelimitedCharacters
        {
            get
            {
                return defaultDelimitedCharacters;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate characters that should be delimited by the token parsing
        /// for literal tokens.
        /// </summary>
        protected virtual char[] LiteralNameDelimitedCharacters
        {
            get
            {
                return literalNameDelimitedCharacters;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate characters that should be delimited in an index.
        /// </summary>
        protected virtual char[] IndexDelimiters
        {
            get
            {
                return indexDelimitedCharacters;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate characters that should be delimited in a regular expression.
        /// </summary>
        protected virtual char[] RegexDelimiters
        {
            get
            {
                return regexDelimitedCharacters;
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to start a predicate of a token.
        /// </summary>
        protected virtual char StartPredicateChar
        {
            get
            {
                return '#';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to end a predicate of a token.
        /// </summary>
        protected virtual char EndPredicateCharacter
        {
            get
            {
                return '#';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to start formatting.
        /// </summary>
        protected virtual char StartFormatChar
        {
            get
            {
                return ',';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to start formatting a literal.
        /// </summary>
        protected virtual char StartLiteralFormatChar
        {
            get
            {
                return '\"';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to end formatting a literal.
        /// </summary>
        protected virtual char EndLiteralFormatChar
        {
            get
            {
                return '\"';
            }
        }

        /// <summary>
        /// Subclasses may override to provide alternate character to identify a custom token.
        /// </summary>
        protected virtual char CustomTokenIdentifier
        {
            get
            {
                return '.';
            }
        }

        /// <summary>
        /// The culture is set to the current UI culture when null, but the parser built here does
        /// not use it, so every culture gives the same parser.
        /// </summary>
        private static TokenParser CreateParser(CultureInfo culture)
        {
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }
            return new TokenParser();
        }

        /// <summary>
        /// Quick check to see if a string has a valid token in it.
        /// </summary>
        /// <param name="data">the string to be checked</param>
        /// <returns>true if contains a token</returns>
        public static bool HasTokens(string data)
        {
            // Errors are not included by default, but matches with warnings still count as tokens.
            return HasTokens(data, false);
        }

        /// <summary>
        /// Quick check to see if a string has a valid token in it.
        /// </summary>
        /// <param name="data">the string to be checked</param>
        /// <param name="includeErrors">whether it should stop parsing when finding first token with either warnings or errors</param>
        /// <returns>true if contains a token</returns>
        public static bool HasTokens(string data, bool includeErrors)
        {
            TokenParser parser = CreateParser(System.Threading.Thread.CurrentThread.CurrentUICulture);
            bool listHasTokens = false;
            // findAll is false, so Match returns at the first token that passes the sensitivity
            // and stops scanning; only the out flag is used here.
            parser.Match(data, false, includeErrors ? ErrorSensitivity.IncludeErrorMatches : ErrorSensitivity.IncludeWarningMatches, out listHasTokens);
            return listHasTokens;
        }

        /// <summary>
        /// Retrieve tokens with CultureInfo set to current.
        /// </summary>
        /// <param name="data">string data to be parsed.</param>
        /// <returns></returns>
        public static List<TokenParserMatch> RetrieveTokens(string data)
        {
            return RetrieveTokens(data, false, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Retrieve tokens with CultureInfo set to current.
        /// </summary>
        /// <param name="data">string data to be parsed</param>
        /// <param name="includeErrors">whether error and warning matches should be included</param>
        /// <returns></returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, bool includeErrors)
        {
            return RetrieveTokens(data, includeErrors, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Retrieve tokens using the given culture.
        /// </summary>
        /// <param name="data">string data to be parsed</param>
        /// <param name="includeErrors">whether error and warning matches should be included</param>
        /// <param name="culture">the culture used to create the parser</param>
        /// <returns>the tokens found in the data</returns>
        public static List<TokenParserMatch> RetrieveTokens(string data, bool includeErrors, CultureInfo culture)
        {
            TokenParser parser = CreateParser(culture);
            // Even with includeErrors false, matches with warnings are returned; only unclosed
            // tokens at the end of the data are left out.
            return parser.Match(data, includeErrors ? ErrorSensitivity.IncludeErrorMatches : ErrorSensitivity.IncludeWarningMatches);
        }

        /// <summary>
        /// Creates a delimited token from its name, regular expression, index and format.
        /// </summary>
        /// <returns>the delimited token string</returns>
        public static string CreateToken(string tokenName, string regularExpression, string index, string format, bool addStartAndEnd, CultureInfo culture, bool useLiteralName)
        {
            // Arguments pass through unchanged; see DelimitToken for how the name, regex, index
            // and format are escaped.
            return CreateParser(culture).DelimitToken(tokenName, regularExpression, index, format, addStartAndEnd, useLiteralName);
        }

        /// <summary>
        /// Creates a new delimited token from an existing token name string
        /// </summary>
        /// <param name="tokenName">the string to convert</param>
        /// <returns>new delimited token name</returns>
        private string DelimitToken(string tokenName, string regExp, string index, string format, bool addStartAndEnd, bool useLiteralName)
        {
            // Null or empty names come back as they are, without start and end markers, even when
            // addStartAndEnd is true.
            if (string.IsNullOrEmpty(tokenName))
            {
                return tokenName;
            }

            StringBuilder buffer = new StringBuilder(addStartAndEnd ? TokenStart : string.Empty);
            var parenthesisStack = new Stack<int>();
            var unmatchedParenthesis = new List<int>();

            bool hasSpecialChars = false;
            // The format start ',' is added because an unescaped ',' in a name would start a
            // format when the token is parsed again.
            List<char> delimitChars = new List<char>(DelimitedCharacters);
            delimitChars.Add(StartFormatChar);
            for (int i = 0; i < tokenName.Length; i++)
            {
                // First pass: pairs up parentheses and finds whether the name needs escaping, so
                // the second pass can choose between plain escaping and literal name form.
                if (MatchGroupedParenthesis)
                {
                    if (tokenName[i] == OpeningParenthesis)
                    {
                        parenthesisStack.Push(i);
                    }
                    else if (tokenName[i] == ClosingParenthesis)
                    {
                        if (parenthesisStack.Count > 0)
                        {
                            // A ')' with no open '(' cannot be read back as grouping, so its
                            // position is kept and it gets escaped later.
                            parenthesisStack.Pop();
                        }
                        else
                        {
                            // Example: in "a)b(c" the ')' at 1 is unmatched now, and the '(' at 3
                            // is added from the stack after the loop.
                            unmatchedParenthesis.Add(i);
                        }
                    }
                    else if (delimitChars.Contains(tokenName[i]))
                    {
                        hasSpecialChars = true;
                    }
                }
                else if (delimitChars.Contains(tokenName[i]))
                {
                    hasSpecialChars = true;
                }
            }

            // Opening parentheses still on the stack were never closed, so they need escaping as
            // well.
            unmatchedParenthesis.AddRange(parenthesisStack);
            hasSpecialChars = hasSpecialChars || unmatchedParenthesis.Count > 0;

            if (MatchGroupedParenthesis)
            {
                // Matched parentheses are kept as they are, since the parser counts them as part
                // of the name; only unmatched ones are escaped, by position.
                delimitChars.Remove(ClosingParenthesis);
                delimitChars.Remove(OpeningParenthesis);
            }

            // In literal mode the whole name goes in "[...]" and only
            // LiteralNameDelimitedCharacters need escaping; a name with no special characters
            // keeps its plain form.
            if (hasSpecialChars && useLiteralName)
            {
                buffer.Append(LiteralTokenNameStartChar);
                delimitChars = new List<char>(LiteralNameDelimitedCharacters);
            }

            for (int i = 0; i < tokenName.Length; i++)
            {
                if (useLiteralName && hasSpecialChars)
                {
                    if (delimitChars.Contains(tokenName[i]))
                    {
                        // Inside a literal name ']' is written twice; Match reads "]]" as one ']'
                        // and a single ']' as the end of the name.
                        buffer.Append(LiteralNameDelimiterCharacter);
                    }
                }
                else if (MatchGroupedParenthesis && unmatchedParenthesis.Contains(i) || delimitChars.Contains(tokenName[i]))
                {
                    buffer.Append(DelimiterCharacter);
                }
                buffer.Append(tokenName[i]);
            }

            if (hasSpecialChars && useLiteralName)
            {
                buffer.Append(LiteralTokenNameEndChar);
            }

            // Builds the predicate "#<...>#"; '>' and '/' inside the expression are escaped so
            // ParseRegexp does not end or escape early.
            if (!string.IsNullOrEmpty(regExp))
            {
                List<char> regexChars = new List<char>(RegexDelimiters);

                buffer.Append(StartPredicateChar);
                buffer.Append(StartRegExpIdentifier);
                for (int i = 0; i < regExp.Length; i++)
                {
                    if (regexChars.Contains(regExp[i]))
                    {
                        buffer.Append(DelimiterCharacter);
                    }
                    buffer.Append(regExp[i]);
                }
                buffer.Append(EndRegExpIdentifier);
                buffer.Append(EndPredicateCharacter);
            }

            // An empty index still writes "#[]#", which Match reads as an all-instances index;
            // only null leaves the index out.
            if (index != null)
            {
                List<char> indexChars = new List<char>(IndexDelimiters);

                buffer.Append(StartPredicateChar);
                buffer.Append(StartIndexIdentifier);
                for (int i = 0; i < index.Length; i++)
                {
                    if (indexChars.Contains(index[i]))
                    {
                        buffer.Append(DelimiterCharacter);
                    }
                    buffer.Append(index[i]);
                }
                buffer.Append(EndIndexIdentifier);
                buffer.Append(EndPredicateCharacter);
            }

            if (format != null)
            {
                // The format is always quoted as a literal, and quotes inside it are not escaped
                // here, so a '"' in the format changes where Match ends it.
                buffer.AppendFormat(",\"{0}\"", format);
            }


            // The end marker goes after the predicates and format, matching the order Match
            // expects: name, predicates, format, end.
            if (addStartAndEnd)
            {
                buffer.Append(TokenEnd);
            }
            return buffer.ToString();
        }


        /// <summary>
        /// Determines the entire match
        /// </summary>
        /// <param name="data">the data to be checked for a match</param>
        /// <param name="sensitivity">whether matches with warnings or errors should be returned</param>
        /// <returns>array of tokens contained by the input data</returns>
        protected internal virtual List<TokenParserMatch> Match(string data, ErrorSensitivity sensitivity)
        {
            bool hasMatches;
            // findAll is true, so every token is collected; hasMatches is not used.
            return Match(data, true, sensitivity, out hasMatches);
        }


        /// <summary>
        /// Parses a string for tokens
        /// </summary>
        /// <param name="data">the string to parse</param>
        /// <param name="findAll">whether it should look for every token, or stop at the first</param>
        /// <param name="sensitivity">whether matches with errors should be returned</param>
        /// <param name="hasTokens">returns true if the string matches</param>
        /// <returns>a List of token name strings</returns>
        protected internal virtual List<TokenParserMatch> Match(string data, bool findAll, ErrorSensitivity sensitivity, out bool hasTokens)
        {
            // Single pass state machine over the data. Outside a token it looks for start markers
            // and skips escaped non-token characters. Inside a token it reads the name, then
            // optional predicates "#[index]#" or "#<regex>#" and a format ",..." until the end
            // marker.
            List<TokenParserMatch> tokenMatches = new List<TokenParserMatch>();
            try
            {
                // Null or empty data gives an empty list, and finally sets hasTokens to false.
                if (string.IsNullOrEmpty(data))
                {
                    return tokenMatches;
                }

                TokenParserMatch tokenMatch = null;
                bool insideTokenMatch = false;
                bool insideCustomToken = false;
                bool insideIndex = false;
                bool insideRegExp = false;
                bool insidePredicate = false;
                bool insideFormat = false;
                bool formatIsLiteral = false;
                // literalStart is true while inside a "[...]" literal name. Predicate, format and
                // parenthesis handling are off until the closing ']'.
                bool literalStart = false;
                // Becomes true once a predicate or format starts; after that, name characters and
                // parentheses are no longer added to displayName.
                bool tokenNameComplete = false;
                // Counts '(' in the name not yet closed, so a ')' closes a group rather than
                // counting as an end character.
                int openParenthesisCount = 0;

                StringBuilder displayName = null;
                StringBuilder currentIndex = null;
                StringBuilder currentRegexp = null;
                StringBuilder currentCustomToken = null;
                StringBuilder currentFormat = null;
                StringBuilder currentCustomValue = null;

                int indexChange;
                char charFound;

                for (int i = 0; i < data.Length; i++)
                {
                    if (insideTokenMatch) //if we are already in a token - still in token
                    {
                        if (insidePredicate)//inside a predicate, which can hold an index or a regex.
                        {
                            if (insideIndex)
                            {
                                // ParseIndex may move i past the closing '#', so the loop goes on
                                // after the predicate.
                                insideIndex = ParseIndex(data, tokenMatch, currentIndex, ref i);

                                if (!insideIndex)
                                {
                                    insidePredicate = false;
                                }
                            }
                            else if (insideRegExp)
                            {
                                insideRegExp = ParseRegexp(data, tokenMatch, currentRegexp, ref i);

                                if (!insideRegExp)
                                {
                                    insidePredicate = false;
                                }
                            }
                            else if (data[i] == StartIndexIdentifier)
                            {
                                insideIndex = true;
                                currentIndex = new StringBuilder();
                                // IndexStartIndex is the first index character; the '[' is left
                                // out.
                                tokenMatch.IndexStartIndex = i + 1; // dont include '['
                            }
                            else if (data[i] == StartRegExpIdentifier)
                            {
                                insideRegExp = true;
                                currentRegexp = new StringBuilder();
                                // RegExpStartIndex is the first regex character; the '<' is left
                                // out.
                                tokenMatch.RegExpStartIndex = i + 1; // dont include '<'
                            }
                        }
                        else if (insideFormat)
                        {
                            insideFormat = ParseFormatting(data, tokenMatch, currentFormat, formatIsLiteral, ref i);

                            // A non-literal format hands back i minus one, so the closing
                            // character is read again next time by the name and end branch.
                            if (!insideFormat)
                            {
                                insideFormat = false;
                                insidePredicate = false;
                            }
                        }
                        else if (!literalStart && data[i] == StartPredicateChar && CharIsPredicateStart(i + 1, data))//start predicate param detected, then value
                        {
                            tokenNameComplete = true;
                            insidePredicate = true;
                            insideIndex = false;
                            insideCustomToken = false;
                            insideRegExp = false;
                        }
                        else if (!literalStart && data[i] == StartFormatChar && currentFormat == null)
                        {
                            tokenNameComplete = true;
                            insideFormat = true;
                            insidePredicate = false;
                            insideIndex = false;
                            insideCustomToken = false;
                            insideRegExp = false;
                            formatIsLiteral = false;
                            currentFormat = new StringBuilder();
                            tokenMatch.FormatStartIndex = i;

                            // Checks if the current character is a starting literal quote. If it is a
                            // literal quote the start of the format will be the location of the literal quote.
                            if (i + 1 < data.Length && data[i + 1] == StartLiteralFormatChar)
                            {
                                formatIsLiteral = true;
                                tokenMatch.FormatStartIndex = i + 1;
                                i++;
                            }
                        }

                        // Parses the token name for close parenthesis or checks for the token end.
                        else
                        {
                            if (!literalStart)
                            {
                                // Only the first character of each end marker is compared here;
                                // the full marker is checked below before the token is closed.
                                if (data[i] == ClosingParenthesis || (data[i] == TokenEnd[0] || data[i] == oldStyleTokenEnd[0]))
                                {
                                    // A ')' that closes a '(' from the name belongs to the name.
                                    // Once the name is complete, ')' falls through and is dropped.
                                    if (openParenthesisCount > 0 && !tokenNameComplete && data[i] == ClosingParenthesis)
                                    {
                                        //decrement our parenthesis counter and move along;
                                        openParenthesisCount--;
                                        displayName.Append(data[i]);
                                        if (insideCustomToken)
                                        {
                                            currentCustomValue.Append(data[i]);
                                        }
                                        continue; //we haven't closed the token yet, so continue on.
                                    }
                                    else if (data[i] == TokenEnd[0])
                                    {
                                        // The bounds check stops String.Compare from reading past
                                        // the data when the end marker has more than one
                                        // character.
                                        if (i + TokenEnd.Length - 1 < data.Length && String.Compare(data, i, TokenEnd, 0, TokenEnd.Length) == 0)
                                        {
                                            // found end of token
                                            insideTokenMatch = false;
                                            // EndIndex is the first character of the end marker,
                                            // so DelimitedFullTokenName below covers the full
                                            // marker only when it has one character.
                                            tokenMatch.EndIndex = i;
                                            if (currentCustomToken != null && currentCustomValue != null)
                                            {
                                                tokenMatch.IsCustomToken = true;
                                                tokenMatch.CustomTokenName = currentCustomToken.ToString();
                                                tokenMatch.CustomTokenValue = currentCustomValue.ToString();
                                            }
                                            if (currentIndex != null)
                                            {
                                                tokenMatch.IndexText = currentIndex.ToString();
                                                tokenMatch.IsIndexed = true;
                                            }

                                            if (currentRegexp != null)
                                            {
                                                tokenMatch.IsRegExp = true;
                                                tokenMatch.RegExpText = currentRegexp.ToString();
                                            }

                                            if (currentFormat != null)
                                            {
                                                tokenMatch.IsFormatted = true;
                                                tokenMatch.FormatText = currentFormat.ToString();
                                            }
                                            // Check for unclosed components
                                            tokenMatch.DisplayText = displayName.ToString();
                                            tokenMatch.TokenName = displayName.ToString();
                                            tokenMatch.DelimitedFullTokenName = data.Substring(tokenMatch.StartIndex, tokenMatch.EndIndex - tokenMatch.StartIndex + 1);
                                            // Only the innermost unclosed part is flagged, in the
                                            // order format, index, regex, predicate.
                                            if (insideFormat)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedFormat;
                                            }
                                            else if (insideIndex)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedIndex;
                                            }
                                            else if (insideRegExp)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedRegex;
                                            }
                                            else if (insidePredicate)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedPredicate;
                                            }

                                            // With sensitivity None, a token with warnings is
                                            // skipped, but the scan goes on to find later tokens.
                                            if (sensitivity == ErrorSensitivity.None && tokenMatch.HasWarning)
                                            {
                                                continue;
                                            }

                                            tokenMatches.Add(tokenMatch);
                                            // In HasTokens mode the first accepted token is
                                            // enough, so the scan stops here.
                                            if (!findAll)
                                            {
                                                // found one and haven't unclosed token warning, we can return
                                                return tokenMatches;
                                            }
                                            continue;
                                        }
                                    }
                                    // Reached when the character is ')' or the first character of
                                    // an end marker that did not match in full.
                                    if (data[i] == oldStyleTokenEnd[0])
                                    {
                                        if (i + oldStyleTokenEnd.Length - 1 < data.Length && String.Compare(data, i, oldStyleTokenEnd, 0, oldStyleTokenEnd.Length) == 0)
                                        {
                                            // found end of token
                                            insideTokenMatch = false;
                                            tokenMatch.EndIndex = i;
                                            if (currentCustomToken != null && currentCustomValue != null)
                                            {
                                                tokenMatch.IsCustomToken = true;
                                                tokenMatch.CustomTokenName = currentCustomToken.ToString();
                                                tokenMatch.CustomTokenValue = currentCustomValue.ToString();
                                            }
                                            if (currentIndex != null)
                                            {
                                                tokenMatch.IndexText = currentIndex.ToString();
                                                tokenMatch.IsIndexed = true;
                                            }

                                            if (currentRegexp != null)
                                            {
                                                tokenMatch.IsRegExp = true;
                                                tokenMatch.RegExpText = currentRegexp.ToString();
                                            }

                                            if (currentFormat != null)
                                            {
                                                tokenMatch.IsFormatted = true;
                                                tokenMatch.FormatText = currentFormat.ToString();
                                            }
                                            // Check for unclosed components
                                            tokenMatch.DisplayText = displayName.ToString();
                                            tokenMatch.TokenName = displayName.ToString();
                                            tokenMatch.DelimitedFullTokenName = data.Substring(tokenMatch.StartIndex, tokenMatch.EndIndex - tokenMatch.StartIndex + 1);
                                            if (insideFormat)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedFormat;
                                            }
                                            else if (insideIndex)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedIndex;
                                            }
                                            else if (insideRegExp)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedRegex;
                                            }
                                            else if (insidePredicate)
                                            {
                                                tokenMatch.ParseError |= TokenParserError.UnclosedPredicate;
                                            }

                                            if (sensitivity == ErrorSensitivity.None && tokenMatch.HasWarning)
                                            {
                                                continue;
                                            }

                                            tokenMatches.Add(tokenMatch);
                                            if (!findAll)
                                            {
                                                // found one and haven't unclosed token warning, we can return
                                                return tokenMatches;
                                            }
                                        }
                                    }
                                    // A ')' or end marker character that does not close the token
                                    // is dropped, not added to the name.
                                    continue;
                                }

                            }
                            // Name characters are collected only before the name is complete, or
                            // inside a literal name.
                            if (literalStart || !tokenNameComplete)
                            {
                                if (!literalStart && data[i] == OpeningParenthesis && MatchGroupedParenthesis)
                                {
                                    //we have an opening parenthesis, so increment our "parenthesis matcher" to ensure we find our match
                                    openParenthesisCount++;

                                    displayName.Append(data[i]);
                                    if (insideCustomToken)
                                    {
                                        currentCustomValue.Append(data[i]);
                                    }
                                }
                                //get the escaped delimited character
                                else if (!literalStart && data[i] == DelimiterCharacter && ParseForNextExpectedCharacter(data, i + 1, 1, DelimitedCharacters.Concat(new char[] { StartFormatChar }).ToArray(), out indexChange, out charFound))
                                {
                                    displayName.Append(charFound);
                                    if (insideCustomToken)
                                    {
                                        currentCustomValue.Append(charFound);
                                    }
                                    i = indexChange;
                                }
                                else if (literalStart && data[i] == LiteralNameDelimiterCharacter)
                                {
                                    // "]]" stands for a single ']' inside a literal name.
                                    if (ParseForNextExpectedCharacter(data, i + 1, 1, LiteralNameDelimitedCharacters, out indexChange, out charFound))
                                    {
                                        displayName.Append(charFound);
                                        if (insideCustomToken)
                                        {
                                            currentCustomValue.Append(charFound);
                                        }
                                        i = indexChange;
                                    }
                                    else//DAC:898 need to reset our state or else we will get stuck waiting for dedicated characters afters\
                                    {
                                        // A single ']' ends the literal name. The name is marked
                                        // complete so later characters go to predicates, format or
                                        // the end check.
                                        tokenNameComplete = true;
                                        literalStart = false;
                                    }
                                }

                                else if (data[i] == CustomTokenIdentifier && !insideCustomToken && currentCustomToken == null)
                                {
                                    currentCustomToken = new StringBuilder(displayName.ToString());
                                    currentCustomValue = new StringBuilder();
                                    insideCustomToken = true;
                                    displayName.Append(data[i]);

                                }
                                else if (insideCustomToken)
                                {
                                    currentCustomValue.Append(data[i]);
                                    displayName.Append(data[i]);
                                }
                                else
                                {
                                    displayName.Append(data[i]);
                                }
                            }
                        }
                    }


                    else if (data[i] == DelimiterCharacter)
                    {
                        // Outside a token, "/%" or "//" is skipped, so an escaped character can
                        // never start a token.
                        if (ParseForNextExpectedCharacter(data, i + 1, 1, NonTokenDelimiters, out indexChange, out charFound))
                        {
                            i = indexChange;
                        }
                    }
                    else if ((i + TokenStart.Length - 1 < data.Length) && data[i] == TokenStart[0] && String.Compare(data, i, TokenStart, 0, TokenStart.Length) == 0)
                    {
                        // found start of match
                        tokenNameComplete = false;
                        // Every per-token state is reset. literalStart, insideFormat,
                        // insidePredicate, insideIndex and insideRegExp are not reset here, so
                        // they can carry over from a token that ended while they were set.
                        insideTokenMatch = true;
                        tokenMatch = new TokenParserMatch();
                        tokenMatch.StartIndex = i;
                        displayName = new StringBuilder();
                        insideCustomToken = false;
                        currentCustomToken = null;
                        currentCustomValue = null;
                        currentRegexp = null;
                        currentIndex = null;
                        currentFormat = null;
                        openParenthesisCount = 0;

                        // Moves i to the last start marker character; the loop increment then
                        // lands on the first name character.
                        i += TokenStart.Length - 1; // start on next character

                        // A '[' right after the start marker starts a literal name, and the '[' is
                        // not part of the name.
                        if (i + 1 < data.Length && data[i + 1] == LiteralTokenNameStartChar)
                        {
                            literalStart = true;
                            i++; //just skip over the characters;
                        }
                    }
                    else if ((i + oldStyleTokenStart.Length - 1 < data.Length) && data[i] == oldStyleTokenStart[0] && (String.Compare(data, i, oldStyleTokenStart, 0, oldStyleTokenStart.Length) == 0))
                    {
                        // found start of match
                        tokenNameComplete = false;
                        insideTokenMatch = true;
                        tokenMatch = new TokenParserMatch();
                        tokenMatch.StartIndex = i;
                        displayName = new StringBuilder();
                        insideCustomToken = false;
                        currentCustomToken = null;
                        currentCustomValue = null;
                        currentRegexp = null;
                        currentIndex = null;
                        currentFormat = null;
                        openParenthesisCount = 0;

                        // Same handling as the new style start marker.
                        i += oldStyleTokenStart.Length - 1; // start on next character

                        if (i + 1 < data.Length && data[i + 1] == LiteralTokenNameStartChar)
                        {
                            literalStart = true;
                            i++; //just skip over the characters;
                        }

                    }
                }

                // finished looping; handle unclosed token problems
                if (insideTokenMatch && tokenMatch != null && sensitivity == ErrorSensitivity.IncludeErrorMatches)
                {
                    // found unclosed token
                    tokenMatch.EndIndex = data.Length - 1;
                    if (currentCustomToken != null && currentCustomValue != null)
                    {
                        tokenMatch.IsCustomToken = true;
                        tokenMatch.CustomTokenName = currentCustomToken.ToString();
                        tokenMatch.CustomTokenValue = currentCustomValue.ToString();
                    }
                    if (currentIndex != null)
                    {
                        tokenMatch.IndexText = currentIndex.ToString();
                        tokenMatch.IsIndexed = true;
                    }
                    if (currentRegexp != null)
                    {
                        tokenMatch.IsRegExp = true;
                        tokenMatch.RegExpText = currentRegexp.ToString();
                    }
                    if (currentFormat != null)
                    {
                        tokenMatch.IsFormatted = true;
                        tokenMatch.FormatText = currentFormat.ToString();
                    }

                    // Check for unclosed components
                    tokenMatch.DisplayText = displayName.ToString();
                    tokenMatch.TokenName = displayName.ToString();
                    tokenMatch.DelimitedFullTokenName = data.Substring(tokenMatch.StartIndex, tokenMatch.EndIndex - tokenMatch.StartIndex + 1);

                    tokenMatches.Add(tokenMatch);
                    if (insideFormat)
                    {
                        tokenMatch.ParseError |= TokenParserError.UnclosedFormat;
                    }
                    else if (insideIndex)
                    {
                        tokenMatch.ParseError |= TokenParserError.UnclosedIndex;
                    }
                    else if (insideRegExp)
                    {
                        tokenMatch.ParseError |= TokenParserError.UnclosedRegex;
                    }
                    // This one is not an else-if, so an unclosed predicate is flagged along with
                    // any inner unclosed index or regex.
                    if (insidePredicate)
                    {
                        tokenMatch.ParseError |= TokenParserError.UnclosedPredicate;
                    }
                    // Only the last character is checked. A token whose end marker was found but
                    // was not accepted as a full match is still not flagged here.
                    if (data[data.Length - 1] != TokenEnd[0] && data[data.Length - 1] != oldStyleTokenEnd[0])
                    {
                        tokenMatch.ParseError |= TokenParserError.UnclosedToken;
                    }
                }

                return tokenMatches;
            }
            finally
            {
                // hasTokens is set on every exit path, including the early returns and exceptions.
                hasTokens = (tokenMatches.Count > 0);
            }
        }

        /// <summary>
        /// Evalues if a character at a given index in a string is an appropriate predicate start.
        /// </summary>
        /// <param name="indexToCheck">The current index of the string.</param>
        /// <param name="data">The string to be compared against.</param>
        /// <returns>True if the given index represents a valid predicate, false otherwise.</returns>
        protected virtual bool CharIsPredicateStart(int indexToCheck, string data)
        {
            // Looks at only the one character after '#', which must be '[' or '<'; an index out of
            // range gives false.
            return indexToCheck < data.Length && indexToCheck >= 0 && (data[indexToCheck] == StartIndexIdentifier || data[indexToCheck] == StartRegExpIdentifier);
        }

        /// <summary>
        /// Checks to see if the string has a matching char at or after the given index
        /// </summary>
        /// <param name="data">the string to look through for the match</param>
        /// <param name="index">the index to start checking from</param>
        /// <param name="matchChar">the char we're looking for</param>
        /// <param name="nextIndex">the index in the string where we finally found the matched char</param>
        /// <returns>true if matchChar is found at or after the index</returns>
        protected virtual bool IsNextValidChar(string data, int index, char matchChar, out int nextIndex)
        {
            // Scans forward with no limit. Whitespace never equals matchChar unless matchChar is
            // whitespace, so other characters, including non-matching ones, are passed over.
            for (; index < data.Length; index++)
            {
                if (!Char.IsWhiteSpace(data[index]) && data[index] == matchChar)
                {
                    nextIndex = index;
                    return true;
                }
            }
            nextIndex = -1;
            return false;
        }

        /// <summary>
        /// Checks within a given range to see if it contains a character that we expect
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="lookahead"></param>
        /// <param name="matchChars"></param>
        /// <param name="nextIndex"></param>
        /// <param name="matchChar"></param>
        /// <returns></returns>
        protected virtual bool ParseForNextExpectedCharacter(string data, int index, int lookahead, char[] matchChars, out int nextIndex, out char matchChar)
        {
            // Skips whitespace and then checks the first non-white character against matchChars;
            // it never looks past that character.
            int startIndex = index;

            //if lookahead is -1 then we search the entire string.
            int lookAheadIndex = lookahead == -1 ? data.Length : (startIndex + lookahead);
            if (lookAheadIndex > data.Length)
            {
                lookAheadIndex = data.Length;
            }

            while (index < lookAheadIndex)
            {
                if (!Char.IsWhiteSpace(data[index]))
                {
                    for (int i = 0; i < matchChars.Length; i++)
                    {
                        if (data[index] == matchChars[i])
                        {
                            nextIndex = index;
                            matchChar = matchChars[i];
                            return true;
                        }
                    }
                    matchChar = '\0';
                    // On a non-white mismatch, nextIndex is that character's position; if only
                    // whitespace is found, nextIndex is startIndex.
                    nextIndex = index;
                    return false;//invalid char.
                }
                index++;
            }
            matchChar = '\0';
            nextIndex = startIndex;
            return false;
        }

        /// <summary>
        /// Removes the escape delimiter from the token value.  Used for cases where we do not want
        /// to return the delimited token value (with escape chars as part of the retrieved value)
        /// </summary>
        /// <param name="tokenValue">The value to remove the delimiters from.</param>
        /// <returns>The token value without escape delimiters</returns>
        protected virtual string RemoveTokenDelimiters(string tokenValue)
        {
            // Turns each "/c" into "c" for c in DelimitedCharacters; other escapes are left as
            // they are.
            StringBuilder displayName = new StringBuilder(tokenValue);
            string tag = DelimiterCharacter.ToString();
            foreach (char delim in DelimitedCharacters)
            {
                string withTag = tag + delim.ToString();
                displayName.Replace(withTag, delim.ToString());
            }
            return displayName.ToString();
        }

        /// <summary>
        /// Parses for formatting in a string that was detected as having a format.
        /// </summary>
        /// <param name="data">The full string to be parsed for formatting.</param>
        /// <param name="currentMatch">The current object to store the format metadata.</param>
        /// <param name="currentFormat">The StringBuilder representing the growing format string.</param>
        /// <param name="formatIsLiteral">Whether the format is in literal mode.</param>
        /// <param name="i">The index that we are currently at in the string.</param>
        /// <returns>True if the format continues, false when the format has ended.</returns>
        private bool ParseFormatting(string data, TokenParserMatch currentMatch, StringBuilder currentFormat, bool formatIsLiteral, ref int i)
        {
            // In a literal format, a doubled quote "" is one quote character; a quote followed by
            // anything else ends the format.
            if (formatIsLiteral && data[i] == EndLiteralFormatChar) //if in literal mode, we should exit when an end literal char is shown
            {
                int nextIndex;
                char nextChar;
                // Searches to the end of the data, but ParseForNextExpectedCharacter stops at the
                // first non-white character.
                if (ParseForNextExpectedCharacter(data, i + 1, -1, LiteralFormatDelimiters, out nextIndex, out nextChar))
                {
                    i = nextIndex;
                    currentFormat.Append(nextChar);
                }
                else
                {
                    // When the next non-white character is not a quote, nextIndex is that
                    // character, so FormatEndIndex is the character before it. When only
                    // whitespace follows, nextIndex is i+1, so FormatEndIndex is the closing quote
                    // itself.
                    currentMatch.FormatEndIndex = nextIndex - 1;
                    // i stays on the closing quote, so the next character is read in the name and
                    // end state.
                    return false;
                }
            }
            else
            {
                if (!formatIsLiteral) //if not in literal mode, we should exit when any close char is shown
                {
                    // A non-literal format cannot hold ')' or the first end marker character,
                    // since either one ends it.
                    if (data[i] == ClosingParenthesis || (data[i] == TokenEnd[0]))
                    {
                        currentMatch.FormatEndIndex = i;
                        i = i - 1; // make sure to parse close bracket again for closing current token.
                        return false;
                    }
                }
                currentFormat.Append(data[i]);
            }
            return true;
        }



        /// <summary>
        /// Parses for a regex in a string that was detected as a regex.
        /// </summary>
        /// <param name="data">The full string to be parsed for a regex.</param>
        /// <param name="currentMatch">The current object to store the regex metadata.</param>
        /// <param name="currentRegexp">The StringBuilder representing the growing regex string.</param>
        /// <param name="i">The index we are at in the string.</param>
        /// <returns>True if the regex continues, false when the regex has ended.</returns>
        private bool ParseRegexp(string data, TokenParserMatch currentMatch, StringBuilder currentRegexp, ref int i)
        {
            int nextIndex;
            if (data[i] == DelimiterCharacter)
            {
                char nextChar;
                // "/>" or "//" adds the escaped character. For a '/' followed by anything else
                // nothing is added, and i moves to that next character, which the loop then skips.
                if (ParseForNextExpectedCharacter(data, i + 1, -1, RegexDelimiters, out nextIndex, out nextChar))
                {
                    currentRegexp.Append(nextChar);
                }
                i = nextIndex;
            }
            else
            {
                //handle next index only. (no valid delimitedchar..
                if (data[i] == EndRegExpIdentifier && IsNextValidChar(data, i, EndPredicateCharacter, out nextIndex))
                {
                    // i moves to that '#', so the next loop step is past the predicate; any
                    // characters between '>' and '#' are skipped.
                    i = nextIndex;
                    // This is i minus one after i has moved to the '#', so it is not the position
                    // just before '>' unless the '#' follows at once.
                    currentMatch.RegExpEndIndex = i - 1;
                    return false;
                }
                else
                {
                    currentRegexp.Append(data[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Parses for an index in a string that was detected as an index.
        /// </summary>
        /// <param name="data">The full string to be parsed for an index.</param>
        /// <param name="currentMatch">The current object to store the index metadata.</param>
        /// <param name="currentIndex">The StringBuilder representing the growing index string.</param>
        /// <param name="i">The index we are at in the string.</param>
        /// <returns>True if the index continues, false when the index has ended.</returns>
        private bool ParseIndex(string data, TokenParserMatch currentMatch, StringBuilder currentIndex, ref int i)
        {
            char nextChar;
            int nextIndex;
            if (data[i] == (DelimiterCharacter))
            {
                // Same escape handling as ParseRegexp, with IndexDelimiters.
                if (ParseForNextExpectedCharacter(data, i + 1, -1, IndexDelimiters, out nextIndex, out nextChar))
                {
                    currentIndex.Append(nextChar);
                }
                i = nextIndex;
            }
            else
            {
                //handle next index only. (no valid delimitedchar..
                if (data[i] == EndIndexIdentifier && IsNextValidChar(data, i, EndPredicateCharacter, out nextIndex))
                {
                    // Set before i moves, so IndexEndIndex is the last character before ']'.
                    currentMatch.IndexEndIndex = i - 1;
                    i = nextIndex;
                    string initialIndex = currentIndex.ToString();
                    bool indexMeansAll = false;
                    currentIndex.Remove(0, currentIndex.Length);
                    for (int indexChar = 0; indexChar < initialIndex.Length; indexChar++)
                    {
                        // An index is a number only if it is all digits, with at most a leading
                        // '-' followed by more. Example: "3" and "-2" are numbers; "-", "," and
                        // "a1" mean all.
                        if (!Char.IsDigit(initialIndex[indexChar]) && !(initialIndex[indexChar] == '-' && indexChar == 0 && initialIndex.Length > 1))
                        {
                            indexMeansAll = true;
                        }
                        currentIndex.Append(initialIndex[indexChar]);
                    }
                    if (indexMeansAll && !String.IsNullOrEmpty(initialIndex))
                    {
                        // A non-number index is kept as the join text, for example "," in "#[,]#".
                        currentMatch.IsAllIndexJoinChar = initialIndex;
                    }
                    // An empty index "#[]#" also means all, with the default empty join text.
                    currentMatch.IsAllIndex = indexMeansAll || string.IsNullOrEmpty(initialIndex);

                    return false;
                }
                else
                {
                    currentIndex.Append(data[i]);
                }
            }

            return true;
        }
    }
}
