/*
 * Turns a restricted regular expression into a list of int codes, one per character position, for
 * an input mask. The constructor fills a shared lookup table of recognised bracket classes and
 * backslash escapes, each paired with an int code. GenerateMask then walks the pattern: ordinary
 * characters add their own char code, table entries add their code, and any other regex
 * metacharacter rejects the whole pattern. CheckForString matches one table entry at the cursor
 * and expands a trailing {n} repeat count.
 */
namespace Obnevio.ComponentModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>Generates input masks.</summary>
    /// <remarks>Class to generate masks using regular expressions.</remarks>
    [Obsolete( "Use Obnevio.UI.MaskGenerator" )]
    public class MaskGenerator
    {
        /// <summary>A collection of strings that must be checked.</summary>
        private static StringChecks[] stringsToCheck;

        /// <summary>The generated mask.</summary>
        private List<int> m_Mask;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskGenerator" /> class.
        /// </summary>
        /// <remarks>
        /// Constructor for the class.
        /// </remarks>
        public MaskGenerator()
        {
            m_Mask = new List<int>();
            // The table is static and filled only by the first constructor call, so every later
            // instance shares the same 32 entries.
            if (stringsToCheck == null)
            {
                stringsToCheck = new StringChecks[32];
                // Entries are tried in array order and the first whose text starts at the cursor
                // wins, so any reordering must keep a longer entry ahead of a shorter one that is
                // its prefix.
                stringsToCheck[0].SubString = "[[:alnum:]]";
                // The codes from 65537 up lie above the 0 to 65535 range of a char, so they cannot
                // be confused with a literal character that the default branch adds.
                stringsToCheck[0].nCharClass = 65537;
                stringsToCheck[1].SubString = "[[:alpha:]]";
                stringsToCheck[1].nCharClass = 65538;
                stringsToCheck[2].SubString = "[[:blank:]]";
                stringsToCheck[2].nCharClass = 65539;
                stringsToCheck[3].SubString = "[[:cntrl:]]";
                stringsToCheck[3].nCharClass = 65540;
                stringsToCheck[4].SubString = "[[:digit:]]";
                stringsToCheck[4].nCharClass = 65541;
                stringsToCheck[5].SubString = "\\d";
                stringsToCheck[5].nCharClass = 65541;
                stringsToCheck[6].SubString = "[[:graph:]]";
                stringsToCheck[6].nCharClass = 65542;
                stringsToCheck[7].SubString = "[[:lower:]]";
                stringsToCheck[7].nCharClass = 65543;
                stringsToCheck[8].SubString = "\\l";
                stringsToCheck[8].nCharClass = 65543;
                stringsToCheck[9].SubString = "[[:print:]]";
                stringsToCheck[9].nCharClass = 65544;
                stringsToCheck[10].SubString = "[[:punct:]]";
                stringsToCheck[10].nCharClass = 65545;
                stringsToCheck[11].SubString = "[[:space:]]";
                stringsToCheck[11].nCharClass = 65546;
                stringsToCheck[12].SubString = "\\s";
                stringsToCheck[12].nCharClass = 65546;
                stringsToCheck[13].SubString = "[[:upper:]]";
                stringsToCheck[13].nCharClass = 65547;
                stringsToCheck[14].SubString = "\\u";
                stringsToCheck[14].nCharClass = 65547;
                stringsToCheck[15].SubString = "[[:xdigit:]]";
                stringsToCheck[15].nCharClass = 65548;
                stringsToCheck[16].SubString = "[[:word:]]";
                stringsToCheck[16].nCharClass = 65549;
                stringsToCheck[17].SubString = "\\w";
                stringsToCheck[17].nCharClass = 65549;
                stringsToCheck[18].SubString = "\\.";
                stringsToCheck[18].nCharClass = 46;
                stringsToCheck[19].SubString = "\\|";
                stringsToCheck[19].nCharClass = 124;
                stringsToCheck[20].SubString = "\\*";
                stringsToCheck[20].nCharClass = 42;
                stringsToCheck[21].SubString = "\\?";
                stringsToCheck[21].nCharClass = 63;
                stringsToCheck[22].SubString = "\\+";
                stringsToCheck[22].nCharClass = 43;
                stringsToCheck[23].SubString = "\\(";
                stringsToCheck[23].nCharClass = 40;
                stringsToCheck[24].SubString = "\\)";
                stringsToCheck[24].nCharClass = 41;
                stringsToCheck[25].SubString = "\\{";
                stringsToCheck[25].nCharClass = 123;
                stringsToCheck[26].SubString = "\\}";
                stringsToCheck[26].nCharClass = 125;
                stringsToCheck[27].SubString = "\\[";
                stringsToCheck[27].nCharClass = 91;
                stringsToCheck[28].SubString = "\\]";
                stringsToCheck[28].nCharClass = 93;
                stringsToCheck[29].SubString = "\\^";
                stringsToCheck[29].nCharClass = 94;
                stringsToCheck[30].SubString = "\\$";
                stringsToCheck[30].nCharClass = 36;
                stringsToCheck[31].SubString = "\\\\";
                stringsToCheck[31].nCharClass = 92;
            }
        }

        /// <summary>Gets or sets the generated mask.</summary>
        public List<int> Mask
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_Mask; }
            [System.Diagnostics.DebuggerStepThrough]
            set { m_Mask = value; }
        }

        /// <summary>
        /// Generates the mask from the regular expression.
        /// </summary>
        /// <param name="RegEx">The regular expression to generate the mask from.</param>
        /// <param name="FieldSize">The max size of the mask.</param>
        /// <returns>
        /// True, if the mask was successfully created.
        /// </returns>
        public bool GenerateMask(string RegEx, int FieldSize)
        {
            // The current list is cleared before anything else, so a false result can still leave
            // the codes added before the failing character in Mask.
            m_Mask.Clear();

            // A null pattern throws here; an empty one gives false with an empty mask.
            if (RegEx.Length == 0)
                return false;

            int numChars = RegEx.Length;
            for (int currChar = 0; currChar < numChars; )
            {
                char letter = RegEx[currChar];
                switch (letter)
                {
                    // A bare metacharacter outside a recognised table entry cannot be expressed as
                    // a fixed mask, so the whole pattern is rejected.
                    case '$':
                    case '(':
                    case ')':
                    case '*':
                    case '+':
                    case '.':
                    case '?':
                    case ']':
                    case '^':
                    case '{':
                    case '|':
                    case '}':
                        return false;
                    case '[':
                    case '\\':
                        {
                            // CheckForString compares from the start of this tail and advances
                            // currChar itself, so this branch has no increment of its own.
                            string check = RegEx.Substring(currChar);
                            int c = 0;
                            for (c = 0; c < stringsToCheck.Length; c++)
                            {
                                if (CheckForString(check, ref currChar, stringsToCheck[c].SubString, stringsToCheck[c].nCharClass))
                                    break;
                            }
                            // The loop ran to the end without a match, for example on a bracket
                            // set such as "[abc]" or an escape not in the table, so the pattern is
                            // rejected.
                            if (c == stringsToCheck.Length)
                                return false;
                        }
                        break;
                    default:
                        {
                            // A plain character maps to its own char code, so "-" in "\d{3}-\d{4}"
                            // adds one entry between the two digit runs.
                            m_Mask.Add((int)RegEx[currChar]);
                            currChar++;
                        }
                        break;
                }
            }

            // Trims the mask to FieldSize entries. For "\d{3}-\d{4}", the three digit codes, the
            // dash and four digit codes give 8 entries, and a FieldSize of 6 keeps the first 6.
            if (m_Mask.Count > FieldSize)
                m_Mask.RemoveRange(FieldSize, m_Mask.Count - FieldSize);

            return true;
        }

        /// <summary>
        /// Checks the string for the existence of ToFind.
        /// </summary>
        /// <param name="str">The string to check.</param>
        /// <param name="cursor">The location of the cursor in ToFind.</param>
        /// <param name="ToFind">The substring to find.</param>
        /// <param name="CharClass">The characterclass to map it to.</param>
        /// <returns><b>True</b> if it will map.</returns>
        private bool CheckForString(string str, ref int cursor, string ToFind, int CharClass)
        {
            // Compares only the first ToFind.Length characters, so a tail shorter than ToFind
            // gives a mismatch.
            if (string.Compare(str, 0, ToFind, 0, ToFind.Length) == 0)
            {
                int repetitions = 1;
                int length = ToFind.Length;
                // A repeat count is read only when '{' follows directly. Only digits may appear
                // before the closing '}'.
                if (length < str.Length && str[length] == '{')
                {
                    for (int index = length + 1; index < str.Length; index++)
                    {
                        if (str[index] == '}')
                        {
                            int result;
                            // An empty count such as "{}" or one too large for an int keeps one
                            // repetition and leaves length unchanged. The '{' is then met by
                            // GenerateMask, which rejects the pattern.
                            if (!int.TryParse(str.Substring(length + 1, index - length - 1), out result))
                                repetitions = 1;
                            else
                            {
                                // The count and both braces are consumed. For "\d{3}" length
                                // becomes 5 and the code is added three times; "{0}" adds nothing.
                                repetitions = result;
                                length = index + 1;
                            }
                            break;
                        }
                        else if (!char.IsDigit(str[index]))
                            break;
                    }
                }

                while (repetitions > 0)
                {
                    m_Mask.Add(CharClass);
                    repetitions--;
                }

                // cursor is the caller's index into the full pattern, moved past the entry and any
                // repeat count.
                cursor += length;
                return true;
            }

            return false;
        }
    }
}
