using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.ComponentModel
{
    public static class StringExtensions
    {
        /// <summary>
        /// Shortens the path to fit within maxLen characters by inserting an ellipsis. If the
        /// native call fails, the original path is returned unchanged.
        /// </summary>
        public static string GetShortenedPath(this string fullpath, int maxLen)
        {
            // The buffer is sized well beyond maxLen, so the native call cannot overrun it.
            StringBuilder sb = new StringBuilder(maxLen + maxLen + 2);
            bool success = NativeMethods.PathCompactPathEx(sb, fullpath, maxLen, 0);
            if (success)
                return sb.ToString();

            return fullpath;
        }

        #region NotHebrew checkers

        /// <summary>
        /// Check if string doesn't contain substandard Hebrew characters.Recognized alef is 0x5d0 and tav is 0x5ea
        /// </summary>
        public static bool HasCorrectRightToLeftness(this string str, bool charactersShouldbeRightToLeft)
        {
            // Null or empty text counts as correct.
            if (String.IsNullOrEmpty(str)) return true;
            ushort[] res;

            // The test looks for the opposite direction: when right-to-left is expected, any
            // left-to-right character fails the check. Neutral characters pass in either case.
            WindowsKernelApi.CTYPE2 testrtlness =
                charactersShouldbeRightToLeft ? WindowsKernelApi.CTYPE2.DIRECTIONALITY_LEFT_TO_RIGHT : WindowsKernelApi.CTYPE2.DIRECTIONALITY_RIGHT_TO_LEFT;

            if (WinAPI.GetStringTypeEx(WinAPI.Locale.LOCALE_SYSTEM_DEFAULT, WinAPI.InfoType.CTYPE2, str, out res))
            {
                for (int j = 0; j < res.Length && j < str.Length; ++j)
                {
                    if (res[j] == (int)testrtlness)
                        return false;
                }
            }
            else
            {
                // A failed native call surfaces as a Win32Exception carrying the last Win32 error.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Splits the specified value into string arrays.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="maxCharsPerLine">The max chars per line.</param>
        /// <returns>The string array.</returns>
        public static string[] Split(this string value, int maxCharsPerLine)
        {
            // Wraps the text at spaces. Lines stay within maxCharsPerLine unless a single word is
            // longer. For example, "aaa bbb ccc" with a limit of 5 gives "aaa", "bbb" and "ccc".
            string testValue = value;
            List<string> lines = new List<string>();
            while (testValue.Length > maxCharsPerLine && testValue.Contains(" "))
            {
                // The search for a space starts at maxCharsPerLine - 1 and moves back, so the line
                // before the split is at most maxCharsPerLine - 1 characters.
                int split = maxCharsPerLine - 1;
                while (split > 0 && testValue[split] != ' ')
                    --split;

                // There is no space before the limit, so the split moves to the first space after
                // it and the word is kept whole on an overlong line.
                if (split <= 0)
                {
                    split = maxCharsPerLine;
                    while (split < testValue.Length && testValue[split] != ' ')
                        ++split;
                    if (split == testValue.Length)
                        split = testValue.IndexOf(' ');
                }

                lines.Add(testValue.Substring(0, split));
                // The space at the split point is dropped from both lines.
                testValue = testValue.Substring(split + 1);
            }
            lines.Add(testValue);
            return lines.ToArray();
        }

        /// <summary>
        /// Insert line breaks into a string so that no substring in the resulting text has larger measured width than <paramref name="maxWidth"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxWidth">The maximum width.</param>
        /// <param name="font">The font.</param>
        /// <returns>The new string.</returns>
        public static string InsertLineBreaks(this string text, int maxWidth, Font font)
        {
            // Splitting on spaces alone leaves newlines inside words. The loop below separates
            // them out.
            List<string> words = new List<string>(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            // Need to split on newlines and make sure those are added as singular entries
            for (int i = 0; i < words.Count; ++i)
            {
                // For example, "a\r\nb" becomes "a", NewLine, "b". The index then moves past
                // everything inserted so those entries are not split again.
                if (words[i].Contains(Environment.NewLine))
                {
                    string[] split = words[i].Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    words.RemoveAt(i);

                    int addedStrings = 0;
                    for (int j = 0; j < split.Length; ++j)
                    {
                        if (j > 0)
                        {
                            words.Insert(i + j + addedStrings, Environment.NewLine);
                            ++addedStrings;
                        }
                        words.Insert(i + j + addedStrings, split[j]);

                    }
                    i += split.Length + addedStrings - 1;
                }
            }
            Size[] measurements = new Size[words.Count];

            for (int i = 0; i < words.Count; ++i)
            {
                // Newline markers and the empty pieces left by consecutive newlines take up no
                // width.
                if (words[i] == Environment.NewLine || string.IsNullOrEmpty(words[i]))
                    measurements[i] = Size.Empty;
                else
                    measurements[i] = TextRenderer.MeasureText(words[i], font);
            }

            int lineWidth = 0;
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < words.Count; ++i)
            {
                if (string.IsNullOrEmpty(words[i])) continue;
                if (words[i] == Environment.NewLine)
                {
                    builder.Append(Environment.NewLine);
                    // An explicit newline starts a new line, so the width resets to zero because a
                    // newline measures as Size.Empty.
                    lineWidth = measurements[i].Width;
                }
                else
                {
                    // The break is placed before the word that would overflow. A word wider than
                    // maxWidth still goes on a line by itself. Spaces between words are not
                    // counted in the width.
                    if (lineWidth + measurements[i].Width > maxWidth)
                    {
                        builder.Append(Environment.NewLine);
                        lineWidth = measurements[i].Width;
                    }
                    else
                        lineWidth += measurements[i].Width;
                    builder.Append(words[i]);
                    // A space follows each word except the last entry, so a line broken after a
                    // word ends with a trailing space.
                    if (i != (words.Count - 1))
                        builder.Append(" ");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Checks if the value contains at least one letter or digit. 
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns <see langword="true"/> if there is a letter or digit. Otherwise <see langword="false"/></returns>
        public static bool HasAlphaNumericCharacters(this string value)
        {
            string temp = value;
            for (int i = 0; i < temp.Length; ++i)
            {
                if (Char.IsLetterOrDigit(temp[i]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the value only contains valid file name characters. 
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns <see langword="true"/> if there are invalid characters. Otherwise <see langword="false"/></returns>
        public static bool HasInvalidFileCharacters(this string value)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidChars)
            {
                // Returns true as soon as any character from Path.GetInvalidFileNameChars appears
                // in the value.
                if (value.Contains(c.ToString()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uniquifies the string, based on the collection and parameters. 
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="competitors">The source to check against.</param>
        /// <param name="includeParens">if set to <see langword="true"/> [includes parentheses].</param>
        /// <param name="includeSpace">if set to <see langword="true"/> [includes space].</param>
        /// <returns>The uniquified string</returns>
        public static string Uniquify(this string value, IEnumerable<string> competitors, bool includeParens, bool includeSpace, bool trimTrailingNumbers, StringComparison comparisonStyle)
        {
            // A candidate that still contains "{0}" is never accepted, so a format template is
            // always filled in.
            Func<string, bool> method = newValue => { return !newValue.Contains("{0}") && !(competitors.Contains(newValue, comparisonStyle)); };

            return Uniquify(value, includeParens, includeSpace, trimTrailingNumbers, method);
        }

        /// <summary>
        /// Uniquifies the string, based on the collection and parameters. 
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="includeParens">if set to <see langword="true"/> [includes parentheses].</param>
        /// <param name="includeSpace">if set to <see langword="true"/> [includes space].</param>
        /// <param name="isValidMethod">A Function that validates the string.</param>
        /// <returns>The uniquified string</returns>
        public static string Uniquify(this string value, bool includeParens, bool includeSpace, bool trimTrailingNumbers, Func<string, bool> isValidMethod)
        {
            // A value that is already valid is returned unchanged.
            if (!isValidMethod(value))
            {
                string baseValue = value;

                // Strips an existing trailing number so that numbering starts from the bare name.
                // For example, "Report 2" becomes "Report", and "Doc (3)" becomes "Doc" when
                // includeParens is set.
                if (trimTrailingNumbers && !value.Contains("{0}"))
                {
                    char c2 = Char.MinValue;
                    bool digitSeen = false;
                    bool isNOk = true;

                    int stringLength = 0;
                    for (int i = value.Length - 1; i >= 0; i--)
                    {
                        char c = value[i];

                        if (!includeParens && char.IsDigit(c) && (!digitSeen || char.IsDigit(c2)))
                        {
                            stringLength += 1;
                            digitSeen = true;
                        }
                        else if (char.IsWhiteSpace(c))
                        {
                            stringLength += 1;
                        }
                        else if (includeParens && char.IsDigit(c) && (char.IsDigit(c2) || c2 == ')'))
                        {
                            stringLength += 1;
                            digitSeen = true;
                        }
                        else if (includeParens && c == '(' && digitSeen && (char.IsDigit(c2) || char.IsWhiteSpace(c2)))
                        {
                            isNOk = true;
                            stringLength += 1;
                        }
                        else if (includeParens && c == ')' && !digitSeen)
                        {
                            // A ")" with no "(digits" before it clears isNOk, so a name such as
                            // "Doc)" is left untrimmed.
                            isNOk = false;
                            stringLength += 1;
                        }
                        else
                        {
                            break;
                        }
                        c2 = c;
                    }

                    if (isNOk)
                    {
                        baseValue = value.Remove(value.Length - stringLength, stringLength);
                    }
                }

                // The bare name counts as the first item, so numbering starts at 2. A "{0}"
                // template starts at 1.
                int currentCount = value.Contains("{0}") ? 1 : 2;

                // isValidMethod must accept some candidate eventually, or this loop never ends.
                while (!isValidMethod(value))
                {
                    // For a template, the number is put in place of {0} and no leading space is
                    // added.
                    bool justppend = baseValue.Contains("{0}");
                    string uniquify = (includeSpace && !justppend ? " " : string.Empty) + (includeParens ? "(" : string.Empty) + currentCount++ + (includeParens ? ")" : string.Empty);

                    if (justppend)
                    {
                        // Support for the {0} format
                        value = string.Format(baseValue, uniquify);
                    }
                    else
                    {
                        value = baseValue + uniquify;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Find the index of the next character of a certain type. 
        /// </summary>
        /// <param name="text">The text to search.</param>
        /// <param name="type">the <see cref="CharType"/> to look for.</param>
        /// <param name="startIndex">The index at which to start the search, inclusive.</param>
        /// <param name="forward">If true, look forward at text; if false, look backward.</param>
        /// <returns>The index of the first character of the specified type, or -1 if none exists. </returns>
        public static int FindNext(this string text, CharType type, int startIndex = 0, bool forward = true)
        {
            // Returns -1 when startIndex is negative or the text is empty.
            if (startIndex < 0 || text.Length == 0)
            {
                return -1;
            }
            if (text.Length > 0)
            {
                if (forward)
                {
                    // When searching forward, a startIndex at or past the end finds nothing.
                    for (int i = startIndex; i < text.Length; i++)
                    {
                        if (IsCharOfType(text[i], type))
                        {
                            return i;
                        }
                    }
                }
                else
                {
                    // When searching backward, the search starts just before startIndex, so
                    // passing text.Length searches the whole string.
                    for (int i = startIndex - 1; i >= 0; i--)
                    {
                        if (IsCharOfType(text[i], type))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        public static bool IsCharOfType(char c, CharType type)
        {
            // Tests exactly one CharType per call.
            if (type == CharType.Whitespace && char.IsWhiteSpace(c)
                || type == CharType.NotWhitespace && !char.IsWhiteSpace(c)
                || type == CharType.LetterOrDigit && char.IsLetterOrDigit(c)
                || type == CharType.Digit && char.IsDigit(c)
                || type == CharType.Letter && char.IsLetter(c)
                || type == CharType.Control && char.IsControl(c)
                || type == CharType.Symbol && char.IsSymbol(c)
                || type == CharType.Punctuation && char.IsPunctuation(c))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, "Text" with ".txt" and ".log" gives "Text (*.txt; *.log)|*.txt;*.log". With
        /// no extensions, the name is returned alone.
        /// </summary>
        public static string CreateFilter(this string name, params string[] extensions)
        {
            //Here is the way to do this: Word Processing (*.txt;*.doc;*.ini)|*.txt;*.doc;*.ini
            if ((extensions != null) && (extensions.Length > 0))
            {
                StringBuilder filter = new StringBuilder();
                filter.Append(name);
                filter.Append(" (");
                for (int i = 0; i < extensions.Length; i++)
                {
                    if (i > 0)
                        filter.Append("; ");
                    filter.AppendFormat("*{0}", extensions[i]);
                }
                filter.Append(")|");
                for (int i = 0; i < extensions.Length; i++)
                {
                    if (i > 0)
                        filter.Append(";");
                    filter.AppendFormat("*{0}", extensions[i]);
                }
                return filter.ToString();
            }
            return name;
        }

        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // A null source never contains anything.
            if (source == null)
                return false;

            return source.IndexOf(toCheck, comp) >= 0;
        }
    }
}
