// Regular expression helpers of the token engine (a renamed copy stands in Obnevio.FieldsViewer), with the
// display-list search the token text box calls.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Obnevio
{
    /// <summary>
    /// Provides custom utility operations over <see cref="Regex"/>.
    /// </summary>
    public static class RegExUtility
    {
        #region Static Fields

        /// <summary>
        /// Holds the scores of the last FuzzySearch call so the sort comparer can read them; it is
        /// replaced on every call, so concurrent searches would overwrite each other's scores.
        /// </summary>
        private static Dictionary<string, int> fuzzySearchResults;

        #endregion Static Fields

        #region Static Methods

        /// <summary>
        /// Extracts data from the any part of the input that matches the regex pattern. The matched data is 
        /// concatenated together, as a string, and then returned. If no data matches the supplied pattern, 
        /// <see cref="string.Empty"/> is returned.
        /// </summary>
        /// <param name="input">The string to extract content from.</param>
        /// <param name="pattern">The regex pattern that the extracted string should conform to.</param>
        /// <param name="allOccurrences">Disclares whether one or all the pattern occurrences should be returned.</param>
        public static string Extract(string input, string pattern, bool allOccurrences)
        {
            // Defaults to a case-sensitive match without parenthesized groups.
            return Extract(input, pattern, allOccurrences, true);
        }

        /// <summary>
        /// Extracts data from the any part of the input that matches the regex pattern. The matched data is 
        /// concatenated together, as a string, and then returned. If no data matches the supplied pattern, 
        /// <see cref="string.Empty"/> is returned.
        /// </summary>
        /// <param name="input">The string to extract content from.</param>
        /// <param name="pattern">The regex pattern that the extracted string should conform to.</param>
        /// <param name="allOccurrences">Disclares whether one or all the pattern occurrences should be returned.</param>
        /// <param name="caseSensitive">Specifies if the match should be case-sensitive or not.</param>
        public static string Extract(string input, string pattern, bool allOccurrences, bool caseSensitive)
        {
            return Extract(input, pattern, allOccurrences, caseSensitive, false);
        }

        /// <summary>
        /// Extracts data from the any part of the input that matches the regex pattern. The matched data is 
        /// concatenated together, as a string, and then returned. If no data matches the supplied pattern, 
        /// <see cref="string.Empty"/> is returned.
        /// </summary>
        /// <param name="input">The string to extract content from.</param>
        /// <param name="pattern">The regex pattern that the extracted string should conform to.</param>
        /// <param name="allOccurrences">Disclares whether one or all the pattern occurrences should be returned.</param>
        /// <param name="caseSensitive">Specifies if the match should be case-sensitive or not.</param>
        /// <param name="parenthesizeMatchGroups">Specifies if match groups should be surrounded in parantheses when 
        /// added to the match result.</param>
        public static string Extract(
            string input,
            string pattern,
            bool allOccurrences,
            bool caseSensitive,
            bool parenthesizeMatchGroups
        )
        {
            return Extract(input, pattern, allOccurrences, caseSensitive, parenthesizeMatchGroups, false);
        }

        /// <summary>
        /// Extracts as <see cref="Extract(string, string, bool, bool, bool)"/> does; with singleLine the
        /// period also matches a new line (<see cref="RegexOptions.Singleline"/>).
        /// </summary>
        public static string Extract(string input, string pattern, bool allOccurrences, bool caseSensitive, bool parenthesizeMatchGroups, bool singleLine)
        {
            // Get matches.
            MatchCollection matches = Regex.Matches(input, pattern, GetOptions(caseSensitive, singleLine));

            // Stays empty when nothing matches, so the method returns an empty string rather than
            // null.
            StringBuilder matchResult = new StringBuilder();

            foreach (Match match in matches)
            {
                matchResult.Append(GetMatchString(match, parenthesizeMatchGroups));
                // With allOccurrences false only the first match is appended, even when it is an
                // empty match.
                if (!allOccurrences)
                {
                    break;
                }
            }

            return matchResult.ToString();
        }

        /// <summary>
        /// Extracts all data from any part of the input string that matches the regex pattern and 
        /// returns that data concatenated as a string. If no data matches the supplied pattern, an empty string is returned.
        /// </summary>
        /// <param name="input">The string to extract content from.</param>
        /// <param name="pattern">The regex pattern that the extracted string should conform to.</param>
        public static string ExtractAll(
            string input,
            string pattern
        )
        {
            return ExtractAll(input, pattern, false, true, false);
        }

        /// <summary>
        /// Extracts all data from any part of the input string that matches the regex pattern and 
        /// returns that data concatenated as a string. If no data matches the supplied pattern, an empty string is returned.
        /// </summary>
        /// <param name="input">The string to extract content from.</param>
        /// <param name="pattern">The regex pattern that the extracted string should conform to.</param>
        /// <param name="multivalued">Specifies whether or not a semicolon is added between the match results.</param>
        /// <param name="caseSensitive">Specifies if the match should be case-sensitive or not.</param>
        /// <param name="parenthesizeMatchGroups">Specifies if match groups should be surrounded in parantheses 
        /// when added to the match result.</param>
        public static string ExtractAll(
            string input,
            string pattern,
            bool multivalued,
            bool caseSensitive,
            bool parenthesizeMatchGroups
        )
        {
            return ExtractAll(input, pattern, multivalued ? MultivaluedSeparator : string.Empty, caseSensitive, parenthesizeMatchGroups, false);
        }

        /// <summary>
        /// The separator between the results of a multivalued <see cref="ExtractAll(string, string, bool, bool, bool)"/>.
        /// </summary>
        internal const string MultivaluedSeparator = "; ";

        /// <summary>
        /// Extracts all data as <see cref="ExtractAll(string, string, bool, bool, bool)"/> does, with
        /// the separator between the results; with singleLine the period also matches a new line.
        /// </summary>
        public static string ExtractAll(string input, string pattern, string separator, bool caseSensitive, bool parenthesizeMatchGroups, bool singleLine)
        {
            return string.Join(separator, ExtractAllValues(input, pattern, caseSensitive, parenthesizeMatchGroups, singleLine));
        }

        /// <summary>
        /// Extracts the data of every match that is not empty, each as its own value.
        /// </summary>
        public static string[] ExtractAllValues(string input, string pattern, bool caseSensitive, bool parenthesizeMatchGroups, bool singleLine)
        {
            // Get matches.
            MatchCollection matches = Regex.Matches(input, pattern, GetOptions(caseSensitive, singleLine));
            List<string> values = new List<string>();

            foreach (Match match in matches)
            {
                // Empty matches are skipped, so a pattern that can match nothing adds no stray
                // separators.
                if (match.Value != string.Empty)
                {
                    values.Add(GetMatchString(match, parenthesizeMatchGroups).ToString());
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// The regex options of a match: IgnoreCase unless caseSensitive, and Singleline with singleLine.
        /// </summary>
        private static RegexOptions GetOptions(bool caseSensitive, bool singleLine)
        {
            RegexOptions options = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            return singleLine ? options | RegexOptions.Singleline : options;
        }

        /// <summary>
        /// Gets the match string of the supplied match.
        /// </summary>
        /// <param name="match">The match object to get the value of.</param>
        /// <param name="parenthesizeMatchGroups">Specifies if match groups should be surrounded 
        /// in parantheses when added to the match result.</param>
        private static StringBuilder GetMatchString(Match match, bool parenthesizeMatchGroups)
        {
            StringBuilder matchResult = new StringBuilder();
            // Groups[0] is always the whole match, so a count of one means the pattern has no
            // capture groups and the whole value is used.
            if (match.Groups.Count <= 1)
            {
                matchResult.Append(match.Value);
            }
            else if (parenthesizeMatchGroups)
            {
                // matchIndex is an offset inside match.Value, not inside the input; group.Index is
                // converted by subtracting match.Index. For example, with a match at input index
                // 10, "ab12cd", and a group "12" at index 12, "ab" is copied, then "(12)", and
                // matchIndex becomes 4.
                int matchIndex = 0;
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    Group group = match.Groups[i];

                    // A group that took no part in the match has no position inside it.
                    if (!group.Success)
                    {
                        continue;
                    }

                    if (group.Index > 0)
                    {
                        matchResult.Append(match.Value.Substring(matchIndex, group.Index - match.Index - matchIndex));
                    }

                    matchResult.Append(string.Format("({0})", group.Value));

                    // Moves past the group so that the next literal run starts after it; groups
                    // are assumed to come in left-to-right order and not to nest.
                    matchIndex = group.Index - match.Index + group.Length;
                }

                // Copies any text after the last group, so "ab12cd" becomes "ab(12)cd".
                if (matchIndex < match.Value.Length)
                {
                    matchResult.Append(match.Value.Substring(matchIndex, match.Value.Length - matchIndex));
                }
            }
            else
            {
                // Without parentheses only the group values are kept, and the text between groups
                // is dropped.
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    Group group = match.Groups[i];
                    matchResult.Append(group.Value);
                }
            }
            return matchResult;
        }

        /// <summary>
        /// Indicates whether the specified regular expression finds a match in the specified input string.
        /// </summary>
        /// <param name="input">The string to search for a match.</param>
        /// <param name="pattern">The regular expression to match.</param>
        /// <param name="caseSensitive">Specifies if the match should be case-sensitive or not.</param>
        public static bool IsMatch(string input, string pattern, bool caseSensitive)
        {
            RegexOptions options = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            return Regex.IsMatch(input, pattern, options);
        }

        /// <summary>
        /// Searches through the given list of <paramref name="possibleResults"/> for all results that are similar to <paramref name="word"/>. 
        /// The returned list is sorted in descending order based on likelyhood of a match.
        /// </summary>
        /// <param name="word">The word to find matches for.</param>
        /// <param name="possibleResults">A list of possible matches for the given <paramref name="word"/>.</param>
        public static string[] FuzzySearch(string word, string[] possibleResults)
        {
            // Strict mode: results under the minimum score are never returned.
            return FuzzySearch(word, possibleResults, false);
        }

        /// <summary>
        /// Searches through the given list of <paramref name="possibleResults"/> for all results that are similar to <paramref name="word"/>. 
        /// The returned list is sorted in descending order based on likelyhood of a match.
        /// </summary>
        /// <param name="word">The word to find matches for.</param>
        /// <param name="possibleResults">A list of possible matches for the given <paramref name="word"/>.</param>
        /// <param name="lowerStandards">When false, a minimum score of 4 is required to be included in the results, 
        /// and if results are not found, they will not be padded with potential matches that did not meet the score cutoff. 
        /// When true, the minimum score will be relaxed until at least one match is found if there are results that have a minimum score of 1.</param>
        public static string[] FuzzySearch(string word, string[] possibleResults, bool lowerStandards)
        {
            //check if the given word or results are not valid.
            if (String.IsNullOrEmpty(word) || possibleResults == null || possibleResults.Length == 0)
            {
                // An empty or null word, or no candidates, gives an empty array rather than null.
                return new string[0];
            }

            fuzzySearchResults = new Dictionary<string, int>();
            // (int)4.0 / 2 evaluates to 2, so the threshold is word length minus 2 with a floor of
            // 4. For example, "document" (8) needs 6, and "cat" needs 4.
            int minimumScore = Math.Max(word.Length - (int)4.0 / 2, 4);

            //start searching through potential matches
            foreach (string potentialMatch in possibleResults)
            {
                // Null candidates are skipped, and a duplicate is scored only once, so it shows up
                // once in the results.
                if (potentialMatch != null && !fuzzySearchResults.ContainsKey(potentialMatch))
                {
                    int curScore = 0;
                    for (int letterIndex = 0; letterIndex < word.Length; letterIndex++)
                    {
                        char curLetter = Char.ToLower(word[letterIndex]);
                        for (int potentialMatchIndex = 0; potentialMatchIndex < potentialMatch.Length; potentialMatchIndex++)
                        {
                            char currentPotentialMatch = Char.ToLower(potentialMatch[potentialMatchIndex]);
                            // A letter counts only if it appears within two positions of the same
                            // index in the candidate, and it counts again for every such
                            // occurrence.
                            if (curLetter == currentPotentialMatch && letterIndex >= (potentialMatchIndex - 2) && letterIndex <= (potentialMatchIndex + 2))
                            {
                                curScore++;
                                // A matching first letter earns one extra point.
                                if (letterIndex == potentialMatchIndex && letterIndex == 0) { curScore++; }
                            }
                        }
                    }

                    // One point for a length within one of the word's length.
                    if (potentialMatch.Length >= (word.Length - 1) && potentialMatch.Length <= (word.Length + 1))
                    {
                        curScore++;
                    }

                    //give bonus points if the given word is part of the potential match itself, such as the case with wildcard matching.
                    if (potentialMatch.ToLower().Contains(word.ToLower()) && word.Length > 1)
                    {
                        // Containing the whole word, ignoring case, adds length minus 1. For
                        // example, "cat" inside "category" adds 2.
                        curScore += (word.Length - 1); //add (given word length - 1) so that it weighs just as much or more than 2 direct matches back-to-back.
                    }

                    fuzzySearchResults.Add(potentialMatch, curScore);
                }
            }

            //filter out better potential matches, based on the given minimal score.
            List<string> fuzzySearchArray = new List<string>();

            // The loop stops once anything qualifies. In lowerStandards mode the threshold falls
            // by one each pass, but never below 2.
            while (fuzzySearchArray.Count == 0 && fuzzySearchResults.Count > 0 && minimumScore > 1)
            {
                //found some results, but have not filtered out the bad results yet
                foreach (KeyValuePair<string, int> pair in fuzzySearchResults)
                {
                    if (pair.Value >= minimumScore)
                    {
                        fuzzySearchArray.Add(pair.Key);
                    }
                }

                if (!lowerStandards)
                {
                    break;
                }
                else
                {
                    minimumScore--; //lower standards and try again
                }
            }

            //sort based on score of result
            fuzzySearchArray.Sort(CompareFuzzySearchResults);

            // Sorted by descending score; entries with equal scores have no guaranteed order
            // because List.Sort is not stable.
            return fuzzySearchArray.ToArray();
        }

        /// <summary>
        /// Method used by <see cref="RegExUtility.FuzzySearch(string, string[])"/> to sort the 
        /// results based on the amount of matched characters saved in the <see cref="fuzzySearchResults"/> variable.
        /// </summary>
        private static int CompareFuzzySearchResults(string first, string second)
        {
            if (String.IsNullOrEmpty(first) || !fuzzySearchResults.ContainsKey(first))
            {
                return -1;
            }
            else if (String.IsNullOrEmpty(second) || !fuzzySearchResults.ContainsKey(second))
            {
                return 1;
            }
            // The comparison is negated so that higher scores come first.
            return -fuzzySearchResults[first].CompareTo(fuzzySearchResults[second]);
        }

        #endregion Static Methods
    
        /// <summary>
        /// The displays whose text is similar to the word, most likely first (see
        /// FuzzySearch(string, string[])).
        /// </summary>
        public static Display<T>[] FuzzySearch<T>(string word, Display<T>[] possibleResults)
        {
            if (possibleResults == null)
            {
                return new Display<T>[0];
            }
            string[] texts = new string[possibleResults.Length];
            for (int i = 0; i < possibleResults.Length; i++)
            {
                texts[i] = possibleResults[i].DisplayValue ?? string.Empty;
            }
            List<Display<T>> found = new List<Display<T>>();
            foreach (string text in FuzzySearch(word, texts))
            {
                foreach (Display<T> display in possibleResults)
                {
                    if ((display.DisplayValue ?? string.Empty) == text && !found.Contains(display))
                    {
                        found.Add(display);
                    }
                }
            }
            return found.ToArray();
        }
}
}
