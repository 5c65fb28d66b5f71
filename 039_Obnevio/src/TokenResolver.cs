using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Obnevio.Util;
using Microsoft.Win32;

namespace Obnevio
{
    /// <summary>
    /// Token Resolver handles the matching of pattern expressions that use the '' token identifier.
    /// </summary>
    public class TokenResolver : IDisposable
    {
        /// <summary>
        /// One shared empty array is returned for every "no values" result, so callers must not
        /// write into it.
        /// </summary>
        private static readonly string[] emptyTokenArray = new string[0];

        /// <summary>
        /// Maps variations in token name to the token data value using one string key.
        /// </summary>
        private Dictionary<string, object> tokenData;

        /// <summary>
        /// Caches any matches found from the last resolve performed.
        /// </summary> 
        private List<TokenParserMatch> matchesFromLastResolve;

        private bool convertStringNewLinesToSpaces = true;

        /// <summary>
        /// When true escape sequences will be processed as such:
        /// <para><value>//</value> escaped value will be <value>/</value></para></summary>
        private bool performDoubleForwardSlashEscapeProcessing = true;

        /// <summary>
        /// When true escape values following a 'scheme://' will not be processed.
        /// </summary>
        private bool performUrlSchemeEscapeProtection = true;

        /// <summary>
        /// Starts as false rather than null, so the registry lookup in UseOriginalEscaping runs
        /// only after the property is set to null.
        /// </summary>
        private static bool? useoriginalEscaping = false;

        #region Constructors

        /// <summary>
        /// Creates a new resolver object.
        /// </summary>
        public TokenResolver()
        {
        }

        /// <summary>
        /// Creates a new resolver object and adds the specified tokens to the token data.
        /// </summary>
        /// <param name="tokens"></param>
        public TokenResolver(IDictionary<string, string> tokens)
        {
            foreach (var token in tokens)
            {
                AddToken(token.Key, token.Value);
            }
        }

        /// <summary>
        /// Creates a new resolver object and adds the specified tokens to the token data.
        /// </summary>
        /// <param name="tokens"></param>
        public TokenResolver(IDictionary<string, object> tokens)
        {
            foreach (var token in tokens)
            {
                AddToken(token.Key, token.Value);
            }
        }

        #endregion

        /// <summary>
        /// Returns true when you want to use the old, discouraged escaping mechanism.
        /// It assumes any '//' is a way of escaping a single char: the '/'.
        /// </summary>
        public static bool UseOriginalEscaping
        {
            get
            {
                // The registry is read once and the result cached; if the key is missing or the
                // read throws, the value stays null and false is returned.
                if (!useoriginalEscaping.HasValue)
                {
                    try
                    {
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\GlobalOptions");
                        if (key != null)
                        {
                            string currentVersion = key.GetValue("ProjectTokenResolverVersion", "2").ToString();
                            // Only the value "1" selects the original escaping; any other value,
                            // including the default "2", selects the new escaping.
                            useoriginalEscaping = String.Equals("1", currentVersion);// "1" == original, 2 == new
                            key.Close();
                        }
                    }
                    catch
                    {
                        // do nothing. leave as default "2"
                    }
                }
                return useoriginalEscaping.GetValueOrDefault();
            }
            set
            {
                useoriginalEscaping = value;
            }
        }

        #region Accessors

        /// <summary>
        /// When true this will convert all occurrences of the '\n' char to ' ' when the token is indexed.
        /// </summary>
        public virtual bool ConvertStringNewLinesToSpaces
        {
            get { return convertStringNewLinesToSpaces; }
            set { convertStringNewLinesToSpaces = value; }
        }

        /// <summary>
        /// If set to true double forward slashes will be processed as individual escapes.
        /// <para>Example: in MyString///stuff the ' //' would become '/'.</para>
        /// </summary>
        public bool PerformDoubleForwardSlashEscapeProcessing
        {
            get { return performDoubleForwardSlashEscapeProcessing; }
            set { performDoubleForwardSlashEscapeProcessing = value; }
        }

        /// <summary>
        /// If set to true double forward slashes following a 'scheme://' will not be processed as individual escapes..
        /// <para>Example: in MyString///stuff the ' //' would become '/'.</para>
        /// </summary>
        public bool PerformUrlSchemeEscapeProtection
        {
            get { return performUrlSchemeEscapeProtection; }
            set { performUrlSchemeEscapeProtection = value; }
        }

        #endregion

        /// <summary>
        /// Caches any matches found from the last resolve performed.
        /// </summary> 
        public List<TokenParserMatch> MatchesFromLastResolve
        {
            get { return matchesFromLastResolve; }
        }

        /// <summary>
        /// Token data from custom added token data.
        /// Keys will be uppercase.
        /// </summary>
        protected Dictionary<string, object> TokenData
        {
            get
            {
                if (tokenData == null)
                {
                    tokenData = new Dictionary<string, object>();
                }
                return tokenData;
            }
        }

        #region Public methods

        /// <summary>
        /// Determines if the buffer contains any tokens that this token resolver can 
        /// process.  
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns>Returns true if tokens were found in the input string.</returns>
        public static bool ContainsTokens(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return false;
            }

            return TokenParser.RetrieveTokens(inputString).Count > 0;
        }

        /// <summary>
        /// Adds a token to the current token resolver object.
        /// </summary>
        /// <param name="tokenName"></param>
        /// <param name="tokenValue"></param>
        public void AddToken(string tokenName, string tokenValue)
        {
            // Keys are stored in upper case with the invariant culture, so every lookup must
            // upper-case the same way.
            TokenData[tokenName.ToUpperInvariant()] = tokenValue;
        }

        /// <summary>
        /// Adds a token to the current token resolver object.
        /// </summary>
        /// <param name="tokenName"></param>
        /// <param name="tokenValue"></param>
        public void AddToken(string tokenName, object tokenValue)
        {
            TokenData[tokenName.ToUpperInvariant()] = tokenValue;
        }

        /// <summary>
        /// Determines if the resolver currently has a token with the specified name.
        /// </summary>
        /// <param name="tokenName"></param>
        /// <returns>Returns true if there is a token with this name.</returns>
        public bool HasToken(string tokenName)
        {
            return (TokenData.ContainsKey(tokenName.ToUpperInvariant()));
        }

        /// <summary>
        /// Disposes the TokenResolver instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// This function returns the value of a token defined by the user, matching
        /// the token name using an invariant culture and case insensitive comparer.
        /// </summary> 
        /// <param name="tokenName"></param>
        /// <returns></returns>
        public object GetTokenValue(string tokenName)
        {
            if (TokenData.Count == 0)
                return null;
            string sKey = tokenName.ToUpperInvariant();

            if (TokenData.ContainsKey(sKey))
            {
                // Uses the field directly because the TokenData getter above has already created
                // it.
                return tokenData[sKey];
            }

            return null;
        }

        /// <summary>
        /// This function resolves a string and returns it with any of 
        /// the token values pointed to by any tags removed.
        /// If no matching value exists for a token tag it will be removed from
        /// the final results after all actions are processed.
        /// </summary>
        /// <param name="inputData">Input string to be searched for token values.</param>
        /// <returns>Returns token resolved data from the input string.</returns>
        public string ResolveTokens(string inputData)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return inputData;
            }

            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(inputData);
            // A copy is kept so that later changes to the parser's list do not alter the cached
            // matches.
            this.matchesFromLastResolve = new List<TokenParserMatch>(matches);

            if (matches.Count == 0)
            {
                return inputData;
            }

            string[] resolvedData = ProcessMatches(inputData, matches);

            // An empty result arises when a token resolves to no values; a token that resolves to
            // nothing empties the whole result.
            if (resolvedData.Length == 0)
                return string.Empty;

            return resolvedData[0];
        }

        /// <summary>
        /// This function resolves a string and returns an array of strings for purposes of resolving
        /// tokens that have multiple results.
        /// </summary>
        public string[] ResolveTokensToArray(string inputData)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return emptyTokenArray;
            }

            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(inputData);
            this.matchesFromLastResolve = new List<TokenParserMatch>(matches);
            if (matches.Count == 0)
            {
                return new string[] { inputData };
            }
            string[] tokenValues = ProcessMatches(inputData, matches);

            return tokenValues;
        }

        /// <summary>
        /// Resolves tokens after a token parser processes the input string.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="matches"></param>
        /// <returns></returns>
        protected virtual string[] ProcessMatches(string data, List<TokenParserMatch> matches)
        {
            List<string> tokenArray = new List<string>();
            List<StringBuilder> mutipleResults = new List<StringBuilder>();
            StringBuilder finalResults = new StringBuilder(string.Empty);
            int lastStart = 0;
            bool hasMutipleResults = false;

            foreach (TokenParserMatch match in matches)
            {
                string iToken = match.TokenName.ToUpperInvariant();

                // resolve any tokens within the index
                if (match.HasIndexTokens)
                {
                    // Nested tokens inside the index are resolved first, so the index can be a
                    // number or a join string supplied by another token.
                    match.SetIndexTextAfterTokenResolve(ResolveTokens(match.IndexText));
                }

                string[] iValue;

                // handle a token match
                if (ShouldResolveToken(match, iToken)
                    && (ResolveTokenValue(match, iToken, out iValue)))
                {
                    // Verify token value not null
                    if (iValue == null || iValue.Length == 0)
                    {
                        // One token with no values discards the whole output, including text that
                        // was already built.
                        return emptyTokenArray;
                    }

                    // handle the data before the match
                    string matchBefore = data.Substring(lastStart, match.StartIndex - lastStart);

                    bool doubleSlashDetected = false;
                    // A "//" right before the token is passed to the escape step, but only in
                    // single-result mode.
                    if (!hasMutipleResults && matchBefore.Length > 1 && matchBefore[matchBefore.Length - 1] == '/' && matchBefore[matchBefore.Length - 2] == '/')
                    {
                        doubleSlashDetected = true;
                    }

                    matchBefore = ProcessEscapes(matchBefore, doubleSlashDetected);

                    // add data that precedes this token match to our results
                    if (!hasMutipleResults)
                    {
                        finalResults.Append(matchBefore);
                    }
                    else
                    {
                        foreach (StringBuilder sb in mutipleResults)
                        {
                            sb.Append(matchBefore);
                        }
                    }

                    // handle array of values type results
                    if (!hasMutipleResults
                        && iValue.Length > 1)
                    {
                        // create our multiple results array
                        mutipleResults = new List<StringBuilder>();
                        string sFinalResults = finalResults.ToString();
                        for (int i = 0; i < iValue.Length; i++)
                        {
                            StringBuilder sb = new StringBuilder(sFinalResults);
                            sb.Append(iValue[i]);
                            mutipleResults.Add(sb);
                        }

                        hasMutipleResults = true;
                    }
                    // the multiple results array exists
                    else if (hasMutipleResults)
                    {
                        // add to our array of strings
                        if (iValue.Length > mutipleResults.Count)
                        {
                            for (int i = 0; i < mutipleResults.Count; i++)
                            {
                                mutipleResults[i].Append(iValue[i]);
                            }
                        }
                        else if (iValue.Length == 1)
                        {
                            foreach (StringBuilder sb in mutipleResults)
                            {
                                sb.Append(iValue[0]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < iValue.Length; i++)
                            {
                                mutipleResults[i].Append(iValue[i]);
                            }
                        }
                    }
                    else
                    {  // just a single string result
                        if (iValue.Length > 0)
                        {
                            finalResults.Append(iValue[0]);
                        }
                    }
                    // the token was not found or not resolved so add the entire block back to the result set.
                }
                else
                {
                    // Tokens that are unknown or unresolved are copied back exactly, delimiters
                    // included, and are not passed through the escape step.
                    if (!hasMutipleResults)
                    {
                        finalResults.Append(data.Substring(lastStart, match.EndIndex - lastStart + 1));
                    }
                    else
                    {
                        foreach (StringBuilder sb in mutipleResults)
                        {
                            sb.Append(data.Substring(lastStart, match.EndIndex - lastStart + 1));
                        }
                    }
                }

                // EndIndex is inclusive, so the next segment starts one character past it.
                lastStart = match.EndIndex + 1;
            }

            // add end of string to the end
            if (matches.Count > 0)
            {
                string lastMatch = data.Substring(matches[matches.Count - 1].EndIndex + 1);
                lastMatch = ProcessEscapes(lastMatch);

                if (!hasMutipleResults)
                {
                    finalResults.Append(lastMatch);
                }
                else
                {
                    foreach (StringBuilder sb in mutipleResults)
                    {
                        sb.Append(lastMatch);
                    }
                }

                if (!hasMutipleResults)
                {
                    return new string[] { finalResults.ToString() };
                }
                // convert final string builder set to standard strings and return string array.
                foreach (StringBuilder sb in mutipleResults)
                {
                    tokenArray.Add(sb.ToString());
                }

                return tokenArray.ToArray();
            }
            return emptyTokenArray;
        }

        /// <summary>
        /// This function processes all escaped characters
        /// from the string before it and returns it.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ProcessEscapes(string value)
        {
            if (string.IsNullOrEmpty(value) || UseOriginalEscaping)
            {
                return value;
            }

            // \% convert to % char
            int firstTok = value.IndexOf(@"//%(");
            while (firstTok != -1)
            {
                // Deletes the first character of the match, turning "//%(" into "/%(", and
                // searches again from the same place.
                value = value.Substring(0, firstTok) + value.Substring(firstTok + 1);
                firstTok = value.IndexOf(@"//%(", firstTok);
            }
            // This second pass also strips the slash left by the first, so "//%(" finally becomes
            // "%(".
            firstTok = value.IndexOf(@"/%(");
            while (firstTok != -1)
            {
                value = value.Substring(0, firstTok) + value.Substring(firstTok + 1);
                firstTok = value.IndexOf(@"/%(", firstTok);
            }

            // if ended with a "//" then remove the last "/" so that "something//" -> "something/"
            int last = value.LastIndexOf(@"//");
            // Only a "//" at the very end is shortened here; other "//" inside trailing text are
            // left as they are.
            if (last != -1 && last == value.Length - 2)
            {
                value = value.Substring(0, value.Length - 1);
            }
            return value;
        }

        /// <summary>
        /// This function processes all escaped characters
        /// from the string before it and returns it.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ProcessEscapes(string value, bool doubleSlashDetected)
        {
            if (string.IsNullOrEmpty(value) || UseOriginalEscaping)
            {
                return value;
            }

            // \% convert to % char
            int firstTok = value.IndexOf(@"//%(");
            while (firstTok != -1)
            {
                value = value.Substring(0, firstTok) + value.Substring(firstTok + 1);
                firstTok = value.IndexOf(@"//%(", firstTok);
            }
            firstTok = value.IndexOf(@"/%(");
            while (firstTok != -1)
            {
                value = value.Substring(0, firstTok) + value.Substring(firstTok + 1);
                firstTok = value.IndexOf(@"/%(", firstTok);
            }

            try
            {
                firstTok = value.IndexOf(@"//");
                // \/ convert to a single / char
                if (firstTok != -1 && performDoubleForwardSlashEscapeProcessing)
                {
                    int prevValue = firstTok;
                    while (firstTok != -1)
                    {
                        prevValue = firstTok;

                        if (PerformUrlSchemeEscapeProtection)
                        {
                            int protocolSlashIndex = firstTok - 1;

                            int SCHEME_SEP_LEN = 3;
                            int slashSlashIndex = protocolSlashIndex + SCHEME_SEP_LEN;
                            if (protocolSlashIndex >= 0
                                && slashSlashIndex <= value.Length
                                && String.Equals(@"://", value.Substring(protocolSlashIndex, SCHEME_SEP_LEN))) // value contains '://' 
                            {
                                firstTok = value.IndexOf(@"//", slashSlashIndex);
                                // If the search lands on the same index again the loop would never
                                // end, so it stops.
                                if (prevValue != firstTok)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        // Each "//" becomes "/", and the search resumes one character past the
                        // kept slash, so "////" gives "//".
                        value = value.Substring(0, firstTok) + value.Substring(firstTok + 1);

                        firstTok = value.IndexOf(@"//", firstTok + 1);
                        if (prevValue == firstTok)
                        {
                            break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
            return value;
        }

        /// <summary>
        /// This function resolves a token value against its token name and
        /// provides an array of values that the token matched.  This function
        /// will be called multiple times until all data has been resolved to a
        /// raw string format.
        /// <para>
        /// The default behavior of this converter when it encounters an indexed value
        /// will return the first value only.
        /// </para>
        /// </summary>
        /// <param name="match"></param>
        /// <param name="invariantTokenName"></param>
        /// <param name="resolvedValues"></param>
        /// <returns></returns>
        protected virtual bool ResolveTokenValue(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            if (TokenData.TryGetValue(invariantTokenName, out object tokenValue))
            {
                resolvedValues = ConvertTokenValue(
                    match, tokenValue,
                    (tokenValue is bool) ? TokenResolverOptions.FromBool : TokenResolverOptions.Default);
                // A null array means the token is treated as unresolved and is left in the output
                // as written.
                return resolvedValues != null;
            }
            return ConvertUnresolvedToken(match, invariantTokenName, out resolvedValues);
        }

        /// <summary>
        /// This function attempts to convert a token value to a printable string data type.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        protected virtual string[] ConvertTokenValue(TokenParserMatch match, object value, TokenResolverOptions options)
        {
            List<string> tokenValue = new List<string>();

            // Tokens that are null should be not matched so they can be removed
            if (value == null)
            {
                return emptyTokenArray;
            }

            TypeConverter vo = TypeDescriptor.GetConverter(value);
            // we didn't find a default converter, lets treat this as a collection object
            if (vo == null || vo is CollectionConverter)
            {
                if (value is ICollection)
                {
                    value = new ArrayList(value as ICollection).ToArray();
                    vo = TypeDescriptor.GetConverter(value);
                }
            }

            // run functions if specified in match
            if (match != null && match.IsFunction)
            {
                TokenFunctionator functionator = new TokenFunctionator();
                // Blocks on the function result; any function output becomes an array, so results
                // from functions always go down the array path.
                object returnValue = functionator.TryRunFunction(match, value).Result;
                if (returnValue is ICollection)
                {
                    value = new ArrayList(returnValue as ICollection).ToArray();
                }
                else
                {
                    value = returnValue;
                    object[] temp = new ArrayList { value }.ToArray();
                    value = temp;
                }
                vo = TypeDescriptor.GetConverter(value);
            }

            if (vo is ArrayConverter || value is Array)
            {
                Array array = (value as Array);
                // An empty array gives no values, which makes ProcessMatches return an empty
                // result.
                if (array == null || (array.Length == 0))
                {
                    return emptyTokenArray;
                }
                // do a specific index
                if (match.IsIndexed && !match.IsAllIndex && !string.IsNullOrEmpty(match.IndexText))
                {
                    // Indexes start at 1: 0 picks the last item, -1 the last as well, -2 the one
                    // before it; for example with 5 items, 2 gives item 1 and -2 gives item 3.
                    int index = 1;
                    // Text that is not an integer leaves the index at 0 after TryParse, which
                    // selects the last item.
                    int.TryParse(match.IndexText, out index);
                    if (index == 0)
                    {
                        index = array.Length - 1;
                    }
                    else if (index < 0)
                    {
                        index = array.Length + index;
                    }
                    else
                    {
                        index -= 1;
                    }

                    // An index out of range adds nothing, so the token gets no values.
                    if (index >= 0 && index < array.Length)
                    {
                        object indexValue = array.GetValue(index);
                        vo = TypeDescriptor.GetConverter(indexValue);
                        tokenValue.Add(ConvertTokenValueToString(vo, match, indexValue, options));
                    }
                    // handle all
                }
                else if (match.IsIndexed)
                {
                    if (string.IsNullOrEmpty(match.IsAllIndexJoinChar))
                    {
                        // Joining every item without a join string uses Environment.NewLine.
                        match.IsAllIndexJoinChar = Environment.NewLine;
                    }
                    object objValue = null;
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < array.Length; i++)
                    {
                        objValue = array.GetValue(i);
                        if (objValue != null)
                        {
                            vo = TypeDescriptor.GetConverter(objValue);
                        }
                        // Items are appended with their own ToString, and only the joined string
                        // goes through the converter and formatter.
                        sb.Append(objValue);
                        if (i != array.Length - 1)
                        {
                            sb.Append(match.IsAllIndexJoinChar);
                        }
                    }

                    tokenValue.Add(ConvertTokenValueToString(vo, match, sb.ToString(), options));
                }
                else
                {
                    // When not indexed, each item becomes its own value, which splits the output
                    // into several results in ProcessMatches.
                    foreach (object objValue in array)
                    {
                        if (objValue == null)
                        {
                            tokenValue.Add(string.Empty);
                        }
                        else
                        {
                            vo = TypeDescriptor.GetConverter(objValue);
                            tokenValue.Add(ConvertTokenValueToString(vo, match, objValue, options));
                        }
                    }
                }
            }
            else
            {
                // this code explodes itself and returns an array of tokens when
                // the property convertStringNewLinesToSpaces is set.
                // this means when a datastring is concat with a value the token resolver
                // will return an array of strings created by combinations of the two.
                if (
                    // match is indexed and specified
                    ((match.IsIndexed) || convertStringNewLinesToSpaces) && value is string)
                {
                    string svalue = value as string;

                    if (!string.IsNullOrEmpty(svalue))
                    {
                        // Empty lines are dropped, so "a\n\nb" gives two lines; a "\r" before each
                        // "\n" stays in the text.
                        string[] svArray = svalue.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        // generate our token array
                        if (svArray.Length > 1)
                        {
                            // handle index values
                            if (!match.IsAllIndex && !string.IsNullOrEmpty(match.IndexText))
                            {
                                int i = 1;
                                // Unlike the array branch, 0 here becomes -1 and is out of range,
                                // so ":0" on a multi-line string gives no value.
                                int.TryParse(match.IndexText, out i);

                                if (i < 0)
                                {
                                    i = svArray.Length + i;
                                }
                                else
                                {
                                    i -= 1;
                                }

                                if (i >= 0 && i < svArray.Length)
                                {
                                    string indexValue = svArray[i];
                                    tokenValue.Add(ConvertTokenValueToString(vo, match, indexValue, options));
                                }
                                // handle all the indexes
                            }
                            else if ((match.IsAllIndex && !string.IsNullOrEmpty(match.IsAllIndexJoinChar))
                                || convertStringNewLinesToSpaces)
                            {
                                StringBuilder sb = new StringBuilder();
                                // Lines are joined with a space unless an all-index join string
                                // was given; this joined text skips formatting and regex
                                // processing.
                                string joinChar = (match.IsAllIndex && !string.IsNullOrEmpty(match.IsAllIndexJoinChar))
                                       ? match.IsAllIndexJoinChar : " ";

                                for (int i = 0; i < svArray.Length; i++)
                                {
                                    string currentValue = svArray[i];
                                    sb.Append(currentValue);
                                    if (i != svArray.Length - 1)
                                    {
                                        sb.Append(joinChar);
                                    }
                                }

                                tokenValue.Add(sb.ToString());
                            }
                            else
                            {
                                // use the default join char to create an output
                                tokenValue.Add(ConvertTokenValueToString(vo, match, value, options));
                            }
                        }
                        else
                        {
                            tokenValue.Add(ConvertTokenValueToString(vo, match, value, options));
                        }
                    }
                    else
                    {
                        tokenValue.Add(string.Empty);
                    }
                }
                else
                {
                    tokenValue.Add(ConvertTokenValueToString(vo, match, value, options));
                }
            }

            if (tokenValue.Count > 0)
            {
                return tokenValue.ToArray();
            }

            return emptyTokenArray;
        }

        /// <summary>
        /// Converts a token value to a string value.
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="match"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        protected virtual string ConvertTokenValueToString(TypeConverter converter, TokenParserMatch match, object value, TokenResolverOptions options)
        {
            string returnValue = string.Empty;

            // try to run the custom formatter
            bool gotCustomFormat = false;
            if (match.IsFormatted)
            {
                // The formatter returns false when it cannot format, and then the normal type
                // conversion runs.
                gotCustomFormat = GetTokenFormatter(match, value).TryFormatValue(match, value, match.FormatText, out returnValue);
            }

            // if it wasn't formatted with a custom formatter, then run the regular .Net conversion.
            if (!gotCustomFormat)
            {
                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    returnValue = converter.ConvertTo(value, typeof(string)) as string;
                }
                else if (value != null)
                {
                    returnValue = value.ToString();
                }

                // convert bool values to -1 and 0 value strings.
                if (options == TokenResolverOptions.FromBool && value is string)
                {
                    // Only "-1" maps to True; every other string, including "1" or "true", maps to
                    // False.
                    if (returnValue == "-1")
                    {
                        returnValue = Obnevio.Properties.Resources.True;
                    }
                    else
                    {
                        returnValue = Obnevio.Properties.Resources.False;
                    }
                    return returnValue;
                }
            }

            // Regex extraction runs after formatting or conversion, on the final string.
            if (match.IsRegExp)
            {
                returnValue = RunRegularExpressionOnTokenValue(match, returnValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Runs any regular expression filters on the token value.
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        protected virtual string RunRegularExpressionOnTokenValue(TokenParserMatch match, string returnValue)
        {
            returnValue = RegExUtility.Extract(returnValue, match.RegExpText, false);
            return returnValue;
        }

        /// <summary>
        /// Returns a token formatter for the value specified.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual TokenFormatter GetTokenFormatter(TokenParserMatch match, object value)
        {
            return TokenFormatter.DefaultFormatter;
        }

        /// <summary>
        /// Returns an array of resolved token values for the token name specified.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="invariantTokenName">Name of token converted to all uppercase for lookup in the token name to value array.</param>
        /// <param name="resolvedValues">If the match has been resolved to any values this value array will contain entries.</param>
        protected virtual bool ConvertUnresolvedToken(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            // By default, tokens that are not in TokenData are never resolved; subclasses can
            // override this.
            resolvedValues = emptyTokenArray;
            return false;
        }

        /// <summary>
        /// Returns true if the item should be processed during matches.
        /// Allows templates to do numeric checks to determine if
        /// an item should be blocked from or allowed for further processing.
        /// </summary>
        /// <param name="match"></param>
        /// <param name="invariantTokenName"></param>
        /// <returns></returns>
        protected virtual bool ShouldResolveToken(TokenParserMatch match, string invariantTokenName)
        {
            // Returning false leaves the token text in the output exactly as written.
            return TokenData.ContainsKey(invariantTokenName);
        }

        /// <summary>
        /// Destructor implementation for disposing of a class.
        /// </summary>
        /// <param name="dispose"></param>
        protected virtual void Dispose(bool dispose)
        {
        }

        #endregion
    }
}
