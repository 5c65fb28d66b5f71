using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Obnevio.UI
{
    /// <summary>
    /// provides methods to create masks from a Regular expression
    /// </summary>
    public class MaskGenerator
    {
        #region Fields

        /// <summary>
        /// The table is built once and shared by all instances; the lazy build is not guarded
        /// against two threads at once.
        /// </summary>
        private static StringChecks[] stringsToCheck;
        private List<int> mask;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskGenerator"/> class.
        /// </summary>
        public MaskGenerator()
        {
            mask = new List<int>();
            if (stringsToCheck == null)
            {
                // Order matters: entries are tried in order and the first prefix match wins.
                // Values from 65537 up lie outside the char range, so they cannot collide with
                // literal characters, which are stored as their own codes.
                stringsToCheck = new StringChecks[]
                {                
                    // Any alphanumeric character. 
                    // [_A-Za-z0-9]
                    new StringChecks { SubString = "[[:alnum:]]", CharClass = 65537 },

                    // Any alphabetic character. 
                    // [A-Za-z]
                    new StringChecks { SubString = "[[:alpha:]]", CharClass = 65538 },

                    // Any blank character - space or tab. 
                    // [' ' \t]
                    new StringChecks { SubString = "[[:blank:]]", CharClass = 65539 },

                    // Any control characters. 
                    // [\x00 - \x1F\x7F]
                    new StringChecks { SubString = "[[:cntrl:]]", CharClass = 65540 },

                    // Any numeric character. 
                    // [0-9]
                    new StringChecks { SubString = "[[:digit:]]", CharClass = 65541 },
                    new StringChecks { SubString = "\\d", CharClass = 65541 },

                    // Any graphics characters - same as ranges " -~". 
                    // [0-9A-Za-z!"#$%&'()*+,./:;<=>?@[\\\]^_`{|}~-]
                    new StringChecks { SubString = "[[:graph:]]", CharClass = 65542 },

                    // Any lowercase alphabetical character. 
                    // [a-z]
                    new StringChecks { SubString = "[[:lower:]]", CharClass = 65543 },
                    new StringChecks { SubString = "\\l", CharClass = 65543 },

                    // Any printable characters - same as ranges " -~". 
                    // [0-9A-Za-z !"#$%&'()*+,./:;<=>?@[\\\]^_`{|}~-]
                    new StringChecks { SubString = "[[:print:]]", CharClass = 65544 },

                    // Any punctuation characters - same as ranges "!-/:-@[-`{-~". 
                    // [!"#$%&'()*+,./:;<=>?@[\\\]^_`{|}~-]
                    new StringChecks { SubString = "[[:punct:]]", CharClass = 65545 },

                    // Any whitespace characters - tab, newline, vertical tab, form feed, return or space. 
                    // [\t\r\n\v\f ]
                    new StringChecks { SubString = "[[:space:]]", CharClass = 65546 },
                    new StringChecks { SubString = "\\s", CharClass = 65546 },

                    // Any upper case alphabetical character. 
                    // [A-Z]
                    new StringChecks { SubString = "[[:upper:]]", CharClass = 65547 },
                    new StringChecks { SubString = "\\u", CharClass = 65547 },

                    // Any hexadecimal digit. 
                    // [0-9A-Fa-f]
                    new StringChecks { SubString = "[[:xdigit:]]", CharClass = 65548 },

                    // Any word character which also includes underscore 
                    // [_A-Za-z0-9]
                    new StringChecks { SubString = "[[:word:]]", CharClass = 65549 },
                    new StringChecks { SubString = "\\w", CharClass = 65549 },

                    // Any period character 
                    // '.'
                    new StringChecks { SubString = "\\.", CharClass = '.' },

                    // Any pipe character 
                    // '|'
                    new StringChecks { SubString = "\\|", CharClass = '|' },

                    // Any asterick character 
                    // '*'
                    new StringChecks { SubString = "\\*", CharClass = '*' },

                    // Any question mark character 
                    // '?'
                    new StringChecks { SubString = "\\?", CharClass = '?' },

                    // Any plus sign character 
                    // '+'
                    new StringChecks { SubString = "\\+", CharClass = '+' },

                    // Any open parenthesis character 
                    // '('
                    new StringChecks { SubString = "\\(", CharClass = '(' },

                    // Any close parenthesis character 
                    // ')'
                    new StringChecks { SubString = "\\)", CharClass = ')' },

                    // Any open curly brace character 
                    // '{'
                    new StringChecks { SubString = "\\{", CharClass = '{' },

                    // Any close curly brace character 
                    // '}'
                    new StringChecks { SubString = "\\}", CharClass = '}' },

                    // Any open bracket character 
                    // '['
                    new StringChecks { SubString = "\\[", CharClass = '[' },

                    // Any close bracket character 
                    // ']'
                    new StringChecks { SubString = "\\]", CharClass = ']' },

                    // Any carat character 
                    // '^'
                    new StringChecks { SubString = "\\^", CharClass = '^' },

                    // Any dollar sign character 
                    // '$'
                    new StringChecks { SubString = "\\$", CharClass = '$' },

                    // Any back slash character 
                    // '\'
                    new StringChecks { SubString = "\\\\", CharClass = '\\' }
                };
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the mask.
        /// </summary>
        /// <value>The mask.</value>
        public ICollection<int> Mask
        {
            [DebuggerStepThrough]
            get
            {
                return mask;
            }
            [DebuggerStepThrough]
            set
            {
                // The supplied collection is copied, so later changes to it do not affect this
                // mask.
                mask = new List<int>(value);
            }
        }

        #endregion


        #region Methods

        #region Public

        /// <summary>
        /// Generates the mask.
        /// </summary>
        /// <param name="regularExpression">The regular expression.</param>
        /// <param name="fieldSize">Size of the field.</param>
        /// <returns></returns>
        public bool GenerateMask(string regularExpression, int fieldSize)
        {
            mask.Clear();
            // An empty or null pattern clears the mask and fails.
            if (string.IsNullOrEmpty(regularExpression))
            {
                return false;
            }
            var length = regularExpression.Length;
            // The cursor only moves forward inside CheckForString or in the default branch.
            for (int cursor = 0; cursor < length; )
            {
                switch (regularExpression[cursor])
                {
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
                        // A bare metacharacter fails the whole pattern and leaves a partly built
                        // mask behind.
                        return false; // bad format                          
                    case '[':
                    case '\\':
                        // Each entry is compared against the rest of the pattern starting at the
                        // cursor.
                        var toCheck = regularExpression.Substring(cursor);

                        int i = 0;
                        for (i = 0; i < stringsToCheck.Length; i++)
                        {
                            if (CheckForString(toCheck, ref cursor,
                                               stringsToCheck[i].SubString,
                                               stringsToCheck[i].CharClass))
                            {
                                break;
                            }
                        }

                        // A bracket or backslash that matches no entry is treated as malformed.
                        if (i == stringsToCheck.Length)
                        {
                            return false; // bad format                          
                        }
                        break;
                    default:
                        mask.Add(regularExpression[cursor]);
                        cursor++;
                        break;
                }
            }

            // Longer masks are cut to fieldSize: "[[:digit:]]{5}" with fieldSize 3 keeps 3 digit
            // classes. A negative fieldSize throws.
            if (mask.Count > fieldSize)
            {
                mask.RemoveRange(fieldSize, mask.Count - fieldSize);
            }
            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Checks for string.
        /// </summary>
        /// <param name="str">The STR.</param>
        /// <param name="cursor">The cursor.</param>
        /// <param name="stringToFind">The string to find.</param>
        /// <param name="charClass">The char class.</param>
        /// <returns></returns>
        private bool CheckForString(string str, ref int cursor, string stringToFind, int charClass)
        {
            if (string.Compare(str, 0, stringToFind, 0, stringToFind.Length) == 0)
            {
                int numberOfRepeats = 1;
                var tempLength = stringToFind.Length;
                // An optional {n} count may follow the token: "\d{3}" adds three digit classes and
                // moves the cursor past 5 characters.
                if (tempLength < str.Length && str[tempLength] == '{')
                {
                    var digit = new StringBuilder();
                    for (int i = tempLength + 1; i < str.Length; i++)
                    {
                        // The count text, including the closing brace, is consumed only when a
                        // closing brace is found.
                        if (str[i] == '}')
                        {
                            tempLength = i + 1;
                            break;
                        }
                        if (char.IsDigit(str[i]))
                        {
                            digit.Append(str[i]);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (digit.Length > 0 && int.TryParse(digit.ToString(), out numberOfRepeats))
                    {
                        // valid, numbers found between {}
                    }
                    else
                    {
                        // A missing, empty or unparsable count falls back to one copy, and the
                        // brace is then left to the main loop, which rejects it.
                        numberOfRepeats = 1;
                    }
                }
                
                // Zero, as in "\d{0}", adds nothing while still consuming the token.
                while (numberOfRepeats-- > 0)
                {
                    mask.Add(charClass);
                }
                cursor += tempLength;
                
                return true;
            }
            return false;
        }

        #endregion

        #endregion
    }
}
