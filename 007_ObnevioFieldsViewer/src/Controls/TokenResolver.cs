/*
 * Replaces tokens in a string with values from a name-to-value table whose keys are stored
 * upper-cased, so lookups ignore case. ResolveTokens and ResolveTokensToArray parse the input with
 * TokenParser, keep a copy of the matches and pass them to ProcessMatches. ProcessMatches walks
 * the matches left to right, runs the literal text between them through ProcessEscapes and appends
 * each token's converted value. ConvertTokenValue turns an object into one or more strings, and
 * once a token yields several strings the output splits into that many variants. The protected
 * virtual methods let a subclass decide which tokens resolve, supply values for unknown names or
 * choose formatters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Microsoft.Win32;

using Obnevio.Util;

namespace Obnevio.FieldsViewer.Controls
{
    internal class TokenResolver : IDisposable
    {
        #region Fields (3) 

        /// <summary>
        /// Shared zero-length result for empty input and for values that produce nothing; callers
        /// receive this same instance rather than a new array.
        /// </summary>
        private static readonly string[] emptyTokenArray = new string[0];
        /// <summary>
        /// Created on first use through TokenData; AddToken upper-cases keys and lookups upper-case
        /// the name, so letter case does not matter.
        /// </summary>
        private Dictionary<string, object> tokenData;

        /// <summary>
        /// Null until the first resolve of non-empty input; each such resolve replaces it with a
        /// copy of the parsed matches, even when none were found.
        /// </summary>
        private List<TokenParserMatch> matchesFromLastResolve;
        /// <summary>
        /// On by default, so a multi-line string value becomes one space-joined value unless the
        /// token's index or join character says otherwise.
        /// </summary>
        private bool convertStringNewLinesToSpaces = true;

        #endregion Fields 

        #region Constructors (3) 

        public TokenResolver()
        {
        }

        /// <summary>
        /// A later key overwrites an earlier one that differs only in letter case, because AddToken
        /// upper-cases each name.
        /// </summary>
        public TokenResolver(IDictionary<string, string> tokens)
        {
            foreach (KeyValuePair<string, string> token in tokens)
            {
                AddToken(token.Key, token.Value);
            }
        }

        /// <summary>
        /// Keeps values as objects, so arrays and other types reach ConvertTokenValue unconverted.
        /// </summary>
        public TokenResolver(IDictionary<string, object> tokens)
        {
            foreach (KeyValuePair<string, object> token in tokens)
            {
                AddToken(token.Key, token.Value);
            }
        }

        #endregion Constructors 

        #region Properties (4) 

        #region private static bool UseOriginalEscaping

        static bool? useoriginalEscaping = false;
        internal static bool UseOriginalEscaping
        {
            get
            {
                // With no cached value, reads ProjectTokenResolverVersion from the local-machine
                // registry key, defaulting to "2"; only "1" turns original escaping on. If the key
                // is missing or reading fails, the cache stays empty, so the getter returns false
                // and reads again on the next call.
                if (!useoriginalEscaping.HasValue)
                {
                    try
                    {
                        string subkeyPath = @"Software\Obnevio\GlobalOptions";
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(subkeyPath, false);

                        if (rk != null)
                        {
                            string useOriginalString = rk.GetValue("ProjectTokenResolverVersion", "2").ToString();
                            useoriginalEscaping = string.Equals("1", useOriginalString);
                            rk.Close();
                        }
                    }
                    catch
                    {
                    }
                }

                return useoriginalEscaping.GetValueOrDefault();
            }
            set
            {
                // The field is static, so a value set here applies to every instance in the
                // process.
                useoriginalEscaping = value;
            }
        }
        #endregion private static bool UseOriginalEscaping

        #region internal static bool ContainsTokens(string inputString)
        internal static bool ContainsTokens(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                return false;
            }

            return TokenParser.RetrieveTokens(inputString).Count > 0;
        }
        #endregion internal static bool ContainsTokens(string inputString)

        #region public virtual bool ConvertStringNewLinesToSpaces

        public virtual bool ConvertStringNewLinesToSpaces
        {
            get { return convertStringNewLinesToSpaces; }
            set { convertStringNewLinesToSpaces = value; }
        }

        #endregion public virtual bool ConvertStringNewLinesToSpaces

        #region public List<TokenParserMatch> MatchesFromLastResolve ()
        /// <summary>
        /// Returns the stored list itself, so a caller's changes to it stay visible until the next
        /// resolve replaces it.
        /// </summary>
        public List<TokenParserMatch> MatchesFromLastResolve
        {
            get { return matchesFromLastResolve; }
        }
        #endregion public List<TokenParserMatch> MatchesFromLastResolve

        #region protected Dictionary<string, object> TokenData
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

        #endregion protected Dictionary<string, object> TokenData

        #endregion Properties

        #region Methods (11) 

        #region Public methods (4) 

        /// <summary>
        /// The name must not be null; adding a name again, in any letter case, replaces the earlier
        /// value.
        /// </summary>
        public void AddToken(string tokenName, string tokenValue)
        {
            TokenData[tokenName.ToUpperInvariant()] = tokenValue;
        }

        public void AddToken(string tokenName, object tokenValue)
        {
            TokenData[tokenName.ToUpperInvariant()] = tokenValue;
        }

        #region void Dispose()
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion void Dispose()

        /// <summary>
        /// Gives null both for a missing name and for a name stored with a null value.
        /// </summary>
        public object GetTokenValue(string tokenName)
        {
            if (TokenData.Count == 0)
            {
                return null;
            }

            string name = tokenName.ToUpperInvariant();
            if (TokenData.ContainsKey(name))
            {
                return tokenData[name];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Null or empty input comes back as is and leaves MatchesFromLastResolve unchanged. Input
        /// with no tokens comes back unchanged, without escape processing. When a token splits the
        /// output into variants, only the first variant is returned.
        /// </summary>
        public string ResolveTokens(string inputData)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return inputData;
            }

            List<TokenParserMatch> matches = TokenParserMatch.FromCore(TokenParser.RetrieveTokens(inputData));
            matchesFromLastResolve = new List<TokenParserMatch>(matches);
            if (matches.Count == 0)
            {
                return inputData;
            }

            return ProcessMatches(inputData, matches)[0];
        }

        /// <summary>
        /// Empty input gives the shared empty array, and input without tokens gives a one-element
        /// array holding that input; otherwise the result holds one string per output variant.
        /// </summary>
        public string[] ResolveTokensToArray(string inputData)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return emptyTokenArray;
            }

            List<TokenParserMatch> matches = TokenParserMatch.FromCore(TokenParser.RetrieveTokens(inputData));
            matchesFromLastResolve = new List<TokenParserMatch>(matches);
            if (matches.Count == 0)
            {
                return new string[] { inputData };
            }

            return ProcessMatches(inputData, matches);
        }

        #endregion Public methods 

        #region Protected methods (7) 

        /// <summary>
        /// Walks the matches in order, with currentStart marking the first character not yet
        /// copied. The matches must be sorted by StartIndex and must not overlap, or Substring gets
        /// a negative length. Output collects in remainingString until a token yields more than one
        /// string, and from then on in one builder per variant. Example: text "a " + token T + " b"
        /// with T = {"1", "2"} gives "a 1 b" and "a 2 b".
        /// </summary>
        protected virtual string[] ProcessMatches(string data, List<TokenParserMatch> matches)
        {
            List<string> returnTokenValues = new List<string>();
            List<StringBuilder> returnTokenValueBuilders = new List<StringBuilder>();

            StringBuilder remainingString = new StringBuilder(string.Empty);
            int currentStart = 0;
            // Becomes true at the first token with more than one value and then stays true; after
            // that, remainingString is no longer written.
            bool hasRegexTokens = false;

            foreach (TokenParserMatch match in matches)
            {
                string uppercaseTokenName = match.TokenName.ToUpperInvariant();
                if (ShouldResolveToken(match, uppercaseTokenName))
                {
                    string[] resolvedValues;
                    if (ResolveTokenValue(match, uppercaseTokenName, out resolvedValues))
                    {
                        // Only text before a token that resolves goes through ProcessEscapes; text
                        // before a token left unresolved is copied raw in the branches below.
                        string currentIteration = data.Substring(currentStart, match.StartIndex - currentStart);
                        currentIteration = ProcessEscapes(currentIteration);

                        if (!hasRegexTokens)
                        {
                            remainingString.Append(currentIteration);
                        }
                        else
                        {
                            foreach (StringBuilder remainingStringBuilder in returnTokenValueBuilders)
                            {
                                remainingStringBuilder.Append(currentIteration);
                            }
                        }

                        if (!hasRegexTokens && resolvedValues.Length > 1)
                        {
                            // This is the first token with multiple resolved values. Therefore, each complete resolved value
                            // should be a resulting token. We need to prepare to return multiple values.
                            returnTokenValueBuilders = new List<StringBuilder>();
                            // Every variant is seeded with the text built so far, so earlier
                            // literals and single values appear in each result.
                            string remainingStringResolveValue = remainingString.ToString();
                            for (int i = 0; i < resolvedValues.Length; i++)
                            {
                                StringBuilder resolvedValue = new StringBuilder(remainingStringResolveValue);

                                resolvedValue.Append(resolvedValues[i]);
                                returnTokenValueBuilders.Add(resolvedValue);
                            }
                            hasRegexTokens = true;
                        }
                        else if (hasRegexTokens)
                        {
                            // Later tokens pair their values with variants by position. When there
                            // are more values than variants, the extra values are dropped; a
                            // single value goes to every variant; otherwise only the first
                            // variants receive a value. Example: variants {"a1", "a2", "a3"} with
                            // values {"x", "y"} give "a1x", "a2y" and "a3".
                            if (resolvedValues.Length > returnTokenValueBuilders.Count)
                            {
                                for (int i = 0; i < returnTokenValueBuilders.Count; i++)
                                {
                                    returnTokenValueBuilders[i].Append(resolvedValues[i]);
                                }
                            }
                            else if (resolvedValues.Length == 1)
                            {
                                foreach (StringBuilder returnTokenValueBuilder in returnTokenValueBuilders)
                                {
                                    returnTokenValueBuilder.Append(resolvedValues[0]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < resolvedValues.Length; i++)
                                {
                                    returnTokenValueBuilders[i].Append(resolvedValues[i]);
                                }
                            }
                        }
                        else if (resolvedValues.Length > 0)
                        {
                            remainingString.Append(resolvedValues[0]);
                        }
                    }
                    else
                    {
                        if (!hasRegexTokens)
                        {
                            // When ResolveTokenValue fails, the text up to and including the token
                            // is kept as written, so the unresolved token stays visible in the
                            // output.
                            remainingString.Append(data.Substring(currentStart, match.EndIndex - currentStart + 1));
                        }
                        else
                        {
                            foreach (StringBuilder remainingStringBuilder in returnTokenValueBuilders)
                            {
                                remainingStringBuilder.Append(data.Substring(currentStart, match.EndIndex - currentStart + 1));
                            }
                        }
                    }
                }
                else
                {
                    if (!hasRegexTokens)
                    {
                        // Tokens that ShouldResolveToken rejects are copied the same way, token
                        // text included.
                        remainingString.Append(data.Substring(currentStart, match.EndIndex - currentStart + 1));
                    }
                    else
                    {
                        foreach (StringBuilder remainingStringBuilder in returnTokenValueBuilders)
                        {
                            remainingStringBuilder.Append(data.Substring(currentStart, match.EndIndex - currentStart + 1));
                        }
                    }
                }

                // EndIndex is inclusive, so copying resumes just past the token.
                currentStart = match.EndIndex + 1;
            }

            // An empty match list returns the shared empty array instead of the input.
            if (matches.Count > 0)
            {
                // Text after the last token is escape-processed and then added to every output.
                string remainingSubstring = data.Substring(matches[matches.Count - 1].EndIndex + 1);

                remainingSubstring = ProcessEscapes(remainingSubstring);

                if (!hasRegexTokens)
                {
                    remainingString.Append(remainingSubstring);
                }
                else
                {
                    foreach (StringBuilder remainingStringBuilder in returnTokenValueBuilders)
                    {
                        remainingStringBuilder.Append(remainingSubstring);
                    }
                }

                if (!hasRegexTokens)
                {
                    return new string[] { remainingString.ToString() };
                }

                foreach (StringBuilder returnToken in returnTokenValueBuilders)
                {
                    returnTokenValues.Add(returnToken.ToString());
                }

                return returnTokenValues.ToArray();
            }

            return emptyTokenArray;
        }

        /// <summary>
        /// Each "//%(" loses one slash, and then each "/%(" loses its slash, so both "/%(" and
        /// "//%(" end up as "%(". A string ending in "//" loses its final slash, so "path//"
        /// becomes "path/". Because this runs on each separate literal segment, a "//" just before
        /// a token is trimmed too. Nothing changes while UseOriginalEscaping is on.
        /// </summary>
        protected virtual string ProcessEscapes(string value)
        {
            if (string.IsNullOrEmpty(value) || UseOriginalEscaping)
            {
                return value;
            }

            int escapeIndex = value.IndexOf("//%(");
            while (escapeIndex != -1)
            {
                value = value.Substring(0, escapeIndex) + value.Substring(escapeIndex + 1);
                // The search resumes at the removal point, so the shortened text there is checked
                // again.
                escapeIndex = value.IndexOf("//%(", escapeIndex);
            }

            escapeIndex = value.IndexOf("/%(");
            while (escapeIndex != -1)
            {
                value = value.Substring(0, escapeIndex) + value.Substring(escapeIndex + 1);
                escapeIndex = value.IndexOf("/%(", escapeIndex);
            }
            // Remove excess '//' from _TOKENS_ that only have one forward slash
            int doubleSlashIndex = value.LastIndexOf("//");
            // Only a trailing pair counts: LastIndexOf must land exactly two characters from the
            // end.
            if (doubleSlashIndex != -1 && doubleSlashIndex == (value.Length - 2))
            {
                value = value.Substring(0, value.Length - 1);
            }

            return value;
        }

        /// <summary>
        /// A name found in TokenData succeeds only if conversion yields at least one string, so a
        /// null value or an empty array leaves the token unresolved. Names not in TokenData go to
        /// ConvertUnresolvedToken. With the base ShouldResolveToken, ProcessMatches passes only
        /// names that are present.
        /// </summary>
        protected virtual bool ResolveTokenValue(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            object tokenValue;
            if (TokenData.TryGetValue(invariantTokenName, out tokenValue))
            {
                resolvedValues = ConvertTokenValue(match, tokenValue, TokenResolverOptions.Default);

                return resolvedValues.Length > 0;
            }
            else
            {
                return ConvertUnresolvedToken(match, invariantTokenName, out resolvedValues);
            }
        }


        /// <summary>
        /// Produces one element or a join of an array, one line or a join of a multi-line string,
        /// or a single converted value. An empty result means the token did not resolve.
        /// </summary>
        protected virtual string[] ConvertTokenValue(TokenParserMatch match, object value, TokenResolverOptions options)
        {
            List<string> returnTokenValues = new List<string>();
            if (value == null)
            {
             return emptyTokenArray;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(value);
            // A collection without a converter is copied into an object array so the array path
            // below can handle it.
            if (converter == null && value is ICollection)
            {
                value = new ArrayList(value as ICollection).ToArray();
                converter = TypeDescriptor.GetConverter(value);
            }
            // An ArrayConverter whose value is not an Array ends in the empty result, because the
            // cast below yields null.
            if (converter as ArrayConverter != null || value is Array)
            {
                Array arrayValue = value as Array;
                if (arrayValue == null || arrayValue.Length == 0)
                {
                    return emptyTokenArray;
                }
                else
                {
                    // A numeric index picks one element: positive values are 1-based and negative
                    // ones count from the end, so with three elements "1" gives slot 0 and "-1"
                    // gives slot 2. Text that does not parse becomes 0 and then -1, so it selects
                    // nothing, and so does "0". An out-of-range index adds nothing, which leaves
                    // the token unresolved.
                    if (match.IsIndexed && !match.IsAllIndex && !string.IsNullOrEmpty(match.IndexText))
                    {
                        int token;
                        int.TryParse(match.IndexText, out token);
                        if (token < 0)
                        {
                            token = arrayValue.Length + token;
                        }
                        else
                        {
                            token--;
                        }

                        if (token >= 0 && token < arrayValue.Length)
                        {
                            object valueAtIndex = arrayValue.GetValue(token);
                            converter = TypeDescriptor.GetConverter(valueAtIndex);

                            returnTokenValues.Add(ConvertTokenValueToString(converter, match, valueAtIndex, options));
                        }
                    }
                    else if (match.IsIndexed && !string.IsNullOrEmpty(match.IsAllIndexJoinChar))
                    {
                        // With a join character, every element is converted and the results are
                        // joined; {"a", "b", "c"} with "," gives "a,b,c".
                        object currentValue = null;
                        StringBuilder joinValueBuilder = new StringBuilder();
                        for (int j = 0; j < arrayValue.Length; j++)
                        {
                            currentValue = arrayValue.GetValue(j);
                            if (currentValue != null)
                            {
                                converter = TypeDescriptor.GetConverter(currentValue);
                            }
                            joinValueBuilder.Append(ConvertTokenValueToString(converter, match, currentValue, options));

                            if (j != arrayValue.Length - 1)
                            {
                                joinValueBuilder.Append(match.IsAllIndexJoinChar);
                            }
                        }

                        returnTokenValues.Add(joinValueBuilder.ToString());
                    }
                    // No index or the join char is an empty string
                    else
                    {
                        // Without an index or join character, each element becomes its own value,
                        // which makes ProcessMatches split the output; a null element becomes an
                        // empty string.
                        foreach (object indexedValue in arrayValue)
                        {
                            if (indexedValue == null)
                            {
                                returnTokenValues.Add(string.Empty);
                            }
                            else
                            {
                                converter = TypeDescriptor.GetConverter(indexedValue);
                                returnTokenValues.Add(ConvertTokenValueToString(converter, match, indexedValue, options));
                            }
                        }
                    }
                }
            }
            else
            {
                // String values are split into lines only when the token is indexed or new lines
                // are converted to spaces; otherwise the value is converted whole.
                if (match.IsIndexed || convertStringNewLinesToSpaces)
                {
                    if (value is string)
                    {
                        string stringValue = value as string;
                        if (!string.IsNullOrEmpty(stringValue))
                        {
                            // Splitting on '\n' alone drops empty lines, so blank lines do not
                            // count toward an index, and a '\r' before each line break stays on
                            // its line.
                            string[] lines = stringValue.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            if (lines.Length > 1)
                            {
                                // Uses the same 1-based and from-the-end indexing as the array
                                // path, applied to lines.
                                if (!match.IsAllIndex && !string.IsNullOrEmpty(match.IndexText))
                                {
                                    int token;
                                    int.TryParse(match.IndexText, out token);
                                    if (token < 0)
                                    {
                                        token = lines.Length + token;
                                    }
                                    else
                                    {
                                        token--;
                                    }

                                    if (token >= 0 && token < lines.Length)
                                    {
                                        string currentLine = lines[token];
                                        returnTokenValues.Add(currentLine);
                                    }
                                }
                                else if ((match.IsAllIndex && !string.IsNullOrEmpty(match.IsAllIndexJoinChar)) || convertStringNewLinesToSpaces)
                                {
                                    StringBuilder joinValueBuilder = new StringBuilder();
                                    // The token's join character takes priority over the space
                                    // used for new-line conversion: "x\ny" becomes "x y" by
                                    // default, or "x;y" with join character ";".
                                    string joinString = (match.IsAllIndex && !string.IsNullOrEmpty(match.IsAllIndexJoinChar))
                                        ? match.IsAllIndexJoinChar
                                        : " ";

                                    for (int j = 0; j < lines.Length; j++)
                                    {
                                        string currentValue = lines[j];
                                        joinValueBuilder.Append(currentValue);

                                        if (j != lines.Length - 1)
                                        {
                                            joinValueBuilder.Append(joinString);
                                        }
                                    }

                                    returnTokenValues.Add(joinValueBuilder.ToString());
                                }
                                else
                                {
                                    // Reached only for indexed tokens with no usable join
                                    // character while ConvertStringNewLinesToSpaces is off; each
                                    // line becomes its own value and splits the output.
                                    returnTokenValues.AddRange(lines);
                                }
                            }
                            else
                            {
                                // A string with at most one non-empty line is converted whole, so
                                // "abc\n" keeps its line break.
                                returnTokenValues.Add(ConvertTokenValueToString(converter, match, value, options));
                            }
                        }
                        else
                        {
                            // An empty string still resolves, to one empty value.
                            returnTokenValues.Add(string.Empty);
                        }
                    }
                    else
                    {
                        returnTokenValues.Add(ConvertTokenValueToString(converter, match, value, options));
                    }
                }
                else
                {
                    returnTokenValues.Add(ConvertTokenValueToString(converter, match, value, options));
                }
            }

            if (returnTokenValues.Count > 0)
            {
                return returnTokenValues.ToArray();
            }
            
            return emptyTokenArray;
        }

        /// <summary>
        /// Tries the token's formatter first when the token has a format. If there is no format or
        /// the formatter declines, uses the TypeConverter when it can produce a string, then
        /// ToString, and otherwise leaves the text empty for null. Regular-expression extraction
        /// runs afterwards on whatever text resulted, so it also applies to formatted output.
        /// </summary>
        protected virtual string ConvertTokenValueToString(TypeConverter converter, TokenParserMatch match, object value, TokenResolverOptions options)
        {
            string convertedString = string.Empty;
            bool hasFormatter = false;
            if (match.IsFormatted)
            {
                hasFormatter = GetTokenFormatter(match, value).TryFormatValue(match, value, match.FormatText, out convertedString);
            }

            if (!hasFormatter)
            {
                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    convertedString = converter.ConvertTo(value, typeof(string)) as string;
                }
                else if (value != null)
                {
                    convertedString = value.ToString();
                }
            }

            if (match.IsRegExp)
            {
                convertedString = RunRegularExpressionOnTokenValue(match, convertedString);
            }

            return convertedString;
        }

        protected virtual string RunRegularExpressionOnTokenValue(TokenParserMatch match, string returnValue)
        {
            returnValue = RegExUtility.Extract(returnValue, match.RegExpText, false);
            return returnValue;
        }

        /// <summary>
        /// The base returns the default formatter for every match and value; an override can choose
        /// one per token or per value type.
        /// </summary>
        protected virtual TokenFormatter GetTokenFormatter(TokenParserMatch match, object value)
        {
            return TokenFormatter.DefaultFormatter;
        }

        /// <summary>
        /// The base never supplies a value for an unknown name, so such a token stays in the output
        /// as written.
        /// </summary>
        protected virtual bool ConvertUnresolvedToken(TokenParserMatch match, string invariantTokenName, out string[] resolvedValues)
        {
            resolvedValues = emptyTokenArray;

            return false;
        }

        /// <summary>
        /// The base resolves only names present in TokenData; ProcessMatches copies any other token
        /// through unchanged.
        /// </summary>
        protected virtual bool ShouldResolveToken(TokenParserMatch match, string invariantTokenName)
        {
            return TokenData.ContainsKey(invariantTokenName);
        }

        /// <summary>
        /// Dispose() calls this with true; the base has nothing to release.
        /// </summary>
        protected virtual void Dispose(bool dispose)
        {
        }

        #endregion Protected methods 

        #endregion Methods 
    }
}
