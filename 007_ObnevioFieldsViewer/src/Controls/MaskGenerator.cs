using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Obnevio.FieldsViewer.Controls
{
    internal class MaskGenerator
    {
        #region Static Variables
        /// <summary>
        /// This table is shared by all instances and filled by the first constructor that runs.
        /// Lazy filling is not synchronised across threads.
        /// </summary>
        static StringChecks[] stringsToCheck;
        #endregion

        #region Member Variables
        List<int> m_Mask;
        #endregion

        #region Properties
        public ICollection<int> Mask
        {
            [DebuggerStepThrough]
            get { return m_Mask; }
            [DebuggerStepThrough]
            set { m_Mask = new List<int>( value); }
        }
        #endregion

        #region Constructor
        public MaskGenerator()
        {
            m_Mask = new List<int>();
            //The stringsToCheck won't change for any instances of the class, so it can be
            //defined once and shared across.
            if (stringsToCheck == null)
            {
                // Each entry maps a supported regex token to one mask value. Character classes use
                // values from 0x10001 upward, above the char range, so they can't collide with
                // literal character codes. Escaped metacharacters map to their literal character.
                // \d and [[:digit:]], for example, share the same value.
                stringsToCheck = new StringChecks[32];
                stringsToCheck[0].SubString = @"[[:alnum:]]"; stringsToCheck[0].nCharClass = 0x10001;
                stringsToCheck[1].SubString = @"[[:alpha:]]"; stringsToCheck[1].nCharClass = 0x10002;
                stringsToCheck[2].SubString = @"[[:blank:]]"; stringsToCheck[2].nCharClass = 0x10003;
                stringsToCheck[3].SubString = @"[[:cntrl:]]"; stringsToCheck[3].nCharClass = 0x10004;
                stringsToCheck[4].SubString = @"[[:digit:]]"; stringsToCheck[4].nCharClass = 0x10005;
                stringsToCheck[5].SubString = @"\d"; stringsToCheck[5].nCharClass = 0x10005;
                stringsToCheck[6].SubString = @"[[:graph:]]"; stringsToCheck[6].nCharClass = 0x10006;
                stringsToCheck[7].SubString = @"[[:lower:]]"; stringsToCheck[7].nCharClass = 0x10007;
                stringsToCheck[8].SubString = @"\l"; stringsToCheck[8].nCharClass = 0x10007;
                stringsToCheck[9].SubString = @"[[:print:]]"; stringsToCheck[9].nCharClass = 0x10008;
                stringsToCheck[10].SubString = @"[[:punct:]]"; stringsToCheck[10].nCharClass = 0x10009;
                stringsToCheck[11].SubString = @"[[:space:]]"; stringsToCheck[11].nCharClass = 0x1000A;
                stringsToCheck[12].SubString = @"\s"; stringsToCheck[12].nCharClass = 0x1000A;
                stringsToCheck[13].SubString = @"[[:upper:]]"; stringsToCheck[13].nCharClass = 0x1000B;
                stringsToCheck[14].SubString = @"\u"; stringsToCheck[14].nCharClass = 0x1000B;
                stringsToCheck[15].SubString = @"[[:xdigit:]]"; stringsToCheck[15].nCharClass = 0x1000C;
                stringsToCheck[16].SubString = @"[[:word:]]"; stringsToCheck[16].nCharClass = 0x1000D;
                stringsToCheck[17].SubString = @"\w"; stringsToCheck[17].nCharClass = 0x1000D;
                stringsToCheck[18].SubString = @"\."; stringsToCheck[18].nCharClass = (int)'.';
                stringsToCheck[19].SubString = @"\|"; stringsToCheck[19].nCharClass = (int)'|';
                stringsToCheck[20].SubString = @"\*"; stringsToCheck[20].nCharClass = (int)'*';
                stringsToCheck[21].SubString = @"\?"; stringsToCheck[21].nCharClass = (int)'?';
                stringsToCheck[22].SubString = @"\+"; stringsToCheck[22].nCharClass = (int)'+';
                stringsToCheck[23].SubString = @"\("; stringsToCheck[23].nCharClass = (int)'(';
                stringsToCheck[24].SubString = @"\)"; stringsToCheck[24].nCharClass = (int)')';
                stringsToCheck[25].SubString = @"\{"; stringsToCheck[25].nCharClass = (int)'{';
                stringsToCheck[26].SubString = @"\}"; stringsToCheck[26].nCharClass = (int)'}';
                stringsToCheck[27].SubString = @"\["; stringsToCheck[27].nCharClass = (int)'[';
                stringsToCheck[28].SubString = @"\]"; stringsToCheck[28].nCharClass = (int)']';
                stringsToCheck[29].SubString = @"\^"; stringsToCheck[29].nCharClass = (int)'^';
                stringsToCheck[30].SubString = @"\$"; stringsToCheck[30].nCharClass = (int)'$';
                stringsToCheck[31].SubString = @"\\"; stringsToCheck[31].nCharClass = (int)'\\';
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Generate a field mask from a regular expression.
        /// </summary>
        /// <param name="regularExpression">The regular expression to convert into a mask.</param>
        /// <param name="fieldSize">The size of the field to generate the mask for.</param>
        /// <returns>false if the expression is empty or a non-supported character is found.</returns>
        public bool GenerateMask(string regularExpression, int fieldSize)
        {
            // The mask is cleared first so that a failed or empty expression never leaves entries
            // from an earlier call.
            m_Mask.Clear();
            // A null expression throws here; it is not treated as empty.
            if (regularExpression.Length == 0)
            {
                return false;
            }

            int nLen = regularExpression.Length;

            int nCursor = 0;
            while (nCursor < nLen)
            {
                char strField = regularExpression[nCursor];
                switch (strField)
                {
                    // Regex operators that are not escaped or inside a recognised class make the
                    // whole expression unsupported. The mask filled so far is kept, but false is
                    // returned.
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
                        // Not a supported expression.
                        return false;
                    case '[':
                    case '\\':
                        string regExpSubString = regularExpression.Substring(nCursor);
                        int k = 0;
                        // Table entries are tried in order, and the first whose token starts at
                        // the cursor wins. CheckForString moves the cursor forward when it
                        // matches.
                        for (k = 0; k < stringsToCheck.Length; k++)
                        {
                            if (CheckForString(regExpSubString,
                                                ref nCursor,
                                                stringsToCheck[k].SubString,
                                                stringsToCheck[k].nCharClass))
                            {
                                // If a substring is found, no need to use any of the other cases.
                                break;	// out of for.
                            }
                        }
                        // Reaching the end of the loop without a break means no token matched,
                        // such as "[abc]" or "\x".
                        if (k == stringsToCheck.Length)
                        {
                            // Not something we support.
                            return false;
                        }
                        break;
                    default:
                        m_Mask.Add((int)regularExpression[nCursor]);
                        // Literal text - just iterate forward 1 char (maintain the progress of nCursor)
                        nCursor++;
                        break;
                }
            }

            // The mask is cut down to fieldSize entries. A mask shorter than the field is not
            // padded. A negative fieldSize makes RemoveRange throw.
            if (m_Mask.Count > fieldSize)
            {
                m_Mask.RemoveRange(fieldSize, m_Mask.Count - fieldSize);
            }

            return true;

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Finds a substring in a string at a given position.
        /// </summary>
        /// <param name="str">The string to search in.</param>
        /// <param name="cursor">The position to check in the given string.</param>
        /// <param name="stringToFind">The string to search for in the given string.</param>
        /// <param name="charClass">The result to output to the mask.</param>
        /// <returns></returns>
        private bool CheckForString(string str, ref int cursor, string stringToFind, int charClass)
        {
            // String.Compare with a length compares only a prefix of the remaining expression. It
            // is culture-sensitive, not ordinal.
            if ((String.Compare(str, 0, stringToFind, 0, stringToFind.Length)) == 0)
            {
                int nCharClassCnt = 1;
                int k = stringToFind.Length;

                // An optional {n} right after the token repeats the class n times. For example,
                // "\d{3}" adds the value three times and moves the cursor past all six characters.
                if ((k < str.Length) && (str[k] == '{'))
                {
                    StringBuilder numberString = new StringBuilder();
                    // Check if the sized field is included.
                    for (int numI = k + 1; numI < str.Length; numI++)
                    {
                        if (str[numI] == '}')
                        {
                            k = numI + 1;	// Update current position..
                            break;	// found
                        }
                        else if (!Char.IsDigit(str[numI]))
                        {
                            // A brace with a non-digit, or one that is never closed, leaves k just
                            // after the token, so the "{" is read next as an unsupported
                            // character. "{}" and a count that overflows Int32 also give a count
                            // of 1, and in those cases the braces are consumed.
                            break;	// not valid
                        }
                        else
                        {
                            numberString.Append(str[numI]);
                        }
                    }
                    // Get the number within..
                    if (numberString.Length > 0 && Int32.TryParse(numberString.ToString(), out nCharClassCnt))
                    {
                        //keep the count that was found
                    }
                    else
                    {
                        // Ignore the braces if it is not a valid set of braces
                        nCharClassCnt = 1;
                    }

                }

                // A count of {0} adds nothing but still consumes the token and the braces.
                while (nCharClassCnt > 0)
                {
                    m_Mask.Add(charClass);
                    nCharClassCnt--;
                }

                cursor = cursor + k;	// move the cursor..
                return true;	// found
            }
            return false;
        }
        #endregion
    }
}
