using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Static helpers around System.Text.RegularExpressions. The pattern is compiled on each call
    /// and input and pattern are passed through as given.
    /// </summary>
    public static class RegExUtility
    {
        /// <summary>
        /// Takes an input string, and returns all groups or matches found in that string with no delimiters
        /// </summary>
        /// <param name="input"></param>
        /// <param name="pattern"></param>
        /// <param name="allOccurrences">Whether to return all matching groups in the input, or only the first.</param>
        /// <returns></returns>
        public static string Extract(string input, string pattern, bool allOccurrences)
        {
            return Extract(input, pattern, allOccurrences, true);
        }

        /// <summary>
        /// Takes an input string, and returns all groups or matches found in that string with no delimiters
        /// </summary>
        /// <param name="input"></param>
        /// <param name="pattern"></param>
        /// <param name="allOccurrences">Whether to return all matching groups in the input, or only the first.</param>
        /// <param name="caseSensitive">whether or not to take letter case into account when matching the input with the pattern.</param>
        /// <returns></returns>
        public static string Extract(string input, string pattern, bool allOccurrences, bool caseSensitive)
        {
            return Extract(input, pattern, allOccurrences, caseSensitive, false);
        }

        /// <summary>
        /// Takes an input string, and returns all groups or matches found in that string.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="pattern"></param>
        /// <param name="allOccurrences">Whether to return all matching groups in the input, or only the first.</param>
        /// <param name="caseSensitive">whether or not to take letter case into account when matching the input with the pattern.</param>
        /// <param name="parenthesizeMatchGroups">whether or not to put the contents of matched groups within parentheses - this is only relevant when there is a regex group.</param>
        /// <returns></returns>
        public static string Extract(string input, string pattern, bool allOccurrences, bool caseSensitive, bool parenthesizeMatchGroups)
        {
            // With allOccurrences false only the first match is used. Match text is concatenated
            // with no separator between matches.
            RegexOptions regexOptions = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            MatchCollection matchCollection = Regex.Matches(input, pattern, regexOptions);
            var builder = new StringBuilder();
            foreach (Match match in matchCollection)
            {
                builder.Append(GetMatchString(match, parenthesizeMatchGroups));

                if (!allOccurrences)
                {
                    break;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Takes an input string, and returns all regexs matched into a multivalued string
        /// </summary>
        /// <param name="input">Original string</param>
        /// <param name="pattern">Regular Expression that needs to be executed against the original string</param>
        public static string ExtractAll(string input, string pattern)
        {
            return ExtractAll(input, pattern, false, true, false);
        }

        /// <summary>
        /// Takes an input string, and returns all regexs matched into a multivalued string
        /// </summary>
        /// <param name="input">Original string</param>
        /// <param name="pattern">Regular Expression that needs to be executed against the original string</param>
        /// <param name="multivalued">Whether or not the return string would be multivalued</param>
        /// <param name="caseSensitive">Whether or not to take letter case into account when matching the input with the pattern.</param>
        /// <param name="parenthesizeMatchGroups">Whether or not to put the contents of matched groups within parentheses - this is only relevant when there is a regex group</param>
        public static string ExtractAll(string input, string pattern, bool multivalued, bool caseSensitive, bool parenthesizeMatchGroups)
        {
            RegexOptions regexOptions = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            MatchCollection matchCollection = Regex.Matches(input, pattern, regexOptions);
            var builder = new StringBuilder();
            bool isFirstMatch = true;
            foreach (Match match in matchCollection)
            {
                // Empty matches, which patterns such as "a*" produce, are skipped and do not
                // advance the separator state.
                if (match.Value != string.Empty)
                {
                    // "; " is written only between non-empty matches, and only when multivalued is
                    // set.
                    if (multivalued && !isFirstMatch)
                    {
                        builder.Append("; ");
                    }
                    else
                    {
                        isFirstMatch = false;
                    }

                    builder.Append(GetMatchString(match, parenthesizeMatchGroups));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// With no capture groups the whole match is returned. Otherwise only group text is
        /// returned, or, when parenthesizing, the full match with each group wrapped in
        /// parentheses.
        /// </summary>
        private static StringBuilder GetMatchString(Match match, bool parenthesizeMatchGroups)
        {
            var matchStringResult = new StringBuilder();
            if (match.Groups.Count <= 1)
            {
                matchStringResult.Append(match.Value);
            }
            else if (parenthesizeMatchGroups)
            {
                int prevIndex = 0;
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    Group group = match.Groups[i];
                    // Group.Index is an absolute position in the input, so match.Index is
                    // subtracted to get an offset inside match.Value. Example: a match at 10 of
                    // "ab12cd" with group "12" at 12 gives "ab(12)cd".
                    if (group.Index > 0)
                    {
                        matchStringResult.Append(match.Value.Substring(prevIndex, group.Index - match.Index - prevIndex));
                    }

                    matchStringResult.Append(string.Format("({0})", group.Value));
                    // Assumes the groups appear in order and do not overlap. A nested or
                    // out-of-order group gives a negative length and Substring throws.
                    if (group.Success)
                    {
                        prevIndex = (group.Index - match.Index) + group.Length;
                    }
                }

                if (prevIndex < match.Value.Length)
                {
                    matchStringResult.Append(match.Value.Substring(prevIndex, match.Value.Length - prevIndex));
                }
            }
            else
            {
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    Group group = match.Groups[i];
                    matchStringResult.Append(group.Value);
                }
            }

            return matchStringResult;
        }

        /// <summary>
        /// Determines whether the regular expression finds a match in a specified input string.
        /// </summary>
        /// <param name="input">the string to search for a match</param>
        /// <param name="pattern">the regular expression pattern to match</param>
        /// <param name="caseSensitive">whether or not to take letter case into account when matching the input with the pattern.</param>
        /// <returns>true if the regular expression finds a match, false otherwise</returns>
        public static bool IsMatch(string input, string pattern, bool caseSensitive)
        {
            RegexOptions regexOptions = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            return Regex.IsMatch(input, pattern, regexOptions);
        }

        /// <summary>
        /// A shared field that the comparer reads during sorting, so concurrent FuzzySearch calls
        /// overwrite each other's scores.
        /// </summary>
        private static Dictionary<string, int> fuzzySearchResults;

        /// <summary>
        /// Returns an array of strings similar returned Unexpected Option list
        /// </summary>
        /// <param name="word">The search string.</param>
        /// <param name="possibleResults">The strings to search in.</param>
        /// <returns>Array of strings with similar spelling.</returns>
        public static string[] FuzzySearch(string word, string[] possibleResults)
        {
            return FuzzySearch(word, possibleResults, false);
        }

        /// <summary>
        /// Returns an array of strings similar returned Unexpected Option list
        /// </summary>
        /// <param name="word">The search string.</param>
        /// <param name="possibleResults">The strings to search in.</param>
        /// <param name="lowerStandards">Controls if we stop at exact matches, or if we can try to find partial matches.</param>
        /// <returns>Array of strings with similar spelling.</returns>
        public static string[] FuzzySearch(string word, string[] possibleResults, bool lowerStandards)
        {
            if (string.IsNullOrEmpty(word) || (possibleResults == null) || (possibleResults.Length == 0))
            {
                return new string[0];
            }

            fuzzySearchResults = new Dictionary<string, int>();

            int kCharPosEpsilon = 2;
            // The threshold is the word length minus 2, but never below 4. Example: "color" (5)
            // needs at least 4 and "colour" scores 7.
            int minCorrectness = Math.Max(word.Length - 2, 4);
            for (int i = 0; i < possibleResults.Length; i++)
            {
                string possibleMatch = possibleResults[i];
                if ((possibleMatch != null) && !fuzzySearchResults.ContainsKey(possibleMatch))
                {
                    int correctness = 0;
                    for (int j = 0; j < word.Length; j++)
                    {
                        char wordChar = char.ToLower(word[j]);
                        for (int k = 0; k < possibleMatch.Length; k++)
                        {
                            char tryChar = char.ToLower(possibleMatch[k]);
                            if (wordChar == tryChar && j >= k - kCharPosEpsilon && j <= k + kCharPosEpsilon)
                            {
                                correctness++;
                                if (j == k && j == 0)
                                {
                                    correctness++;
                                }
                            }
                        }
                    }

                    if (possibleMatch.Length >= word.Length - 1 && possibleMatch.Length <= word.Length + 1)
                    {
                        correctness++;
                    }

                    if (possibleMatch.ToLower().Contains(word.ToLower()) && word.Length > 1)
                    {
                        correctness += word.Length - 1;
                    }

                    fuzzySearchResults.Add(possibleMatch, correctness);
                }
            }

            var matches = new List<string>();
            // Without lowerStandards only the first threshold is tried. Otherwise the threshold
            // drops by one until something matches, stopping at 2.
            for (; matches.Count == 0 && fuzzySearchResults.Count > 0 && minCorrectness > 1; minCorrectness--)
            {
                foreach (KeyValuePair<string, int> match in fuzzySearchResults)
                {
                    if (match.Value >= minCorrectness)
                    {
                        matches.Add(match.Key);
                    }
                }

                // if lowerStandards is true, then we start off by dropping our 'exact or almost exact match' standards, and see what we find. If we find zero results with starting
                // by dropping the minCorrectness by one, we drop it by one again and search for matches. I do this until we hit a value of one for minCorrectness, at which point,
                // seeing as we should be getting any result with a given value of 1 or more (they have some shared characters).
                if (!lowerStandards)
                {
                    break;
                }
            }

            // Sorted by descending score. Equal scores keep no particular order, because List.Sort
            // is not stable.
            matches.Sort(CompareFuzzySearchResults);
            return matches.ToArray();
        }

        private static int CompareFuzzySearchResults(string first, string second)
        {
            if (string.IsNullOrEmpty(first) || !fuzzySearchResults.ContainsKey(first))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(second) || !fuzzySearchResults.ContainsKey(second))
            {
                return 1;
            }

            return -fuzzySearchResults[first].CompareTo(fuzzySearchResults[second]);
        }
    }
}
