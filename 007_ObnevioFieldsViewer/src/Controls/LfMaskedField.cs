/*
 * A Windows Forms text box that holds its text inside a fixed-width mask of literal characters and
 * character classes, and for date, time and date-time fields also keeps a canonical value next to
 * the displayed one. GenerateMask turns the RegEx pattern, or a date or time pattern from
 * GetCustomMaskEvent or DateTimeUtility, into m_Mask and the blank template m_internalmask.
 * FieldValue, GetFieldText and InsertString then fit incoming values into that template. Key
 * presses, pastes and drops all go through FormatString, which overwrites at the caret, skips
 * ahead to a position that accepts the character, and refills cleared positions from the template.
 * Token text clears the mask until the box is emptied, and then OnTextChanged rebuilds it. For
 * date and time fields m_ActualValue holds what FieldValue returns, and focus changes reformat the
 * display.
 */
namespace Obnevio.FieldsViewer.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// m_storedvalue is the masked text that the key, paste and drop handlers edit, m_internalmask
    /// is the blank template it is compared against, and m_ActualValue is the canonical date or
    /// time text; the handlers that edit the mask write their result to both Text and m_storedvalue
    /// so the next edit starts from the same string.
    /// </summary>
    [Browsable(true)]
    internal class LfMaskedField : DragDropTextBox, Controls.Interfaces.IInsertToken, Controls.Interfaces.IFieldControl, Controls.Interfaces.ICommandControl
    {
        //
        // Fields
        //

        private string m_RegEx;
        /// <summary>
        /// Becomes true once GenerateMask has run, whether or not it produced a mask; only clearing
        /// it (RegEx setter, IsGenerated, token handling, OnTextChanged) makes GenerateMask
        /// rebuild.
        /// </summary>
        private bool m_Generated = false;
        /// <summary>
        /// Passed with the pattern to MaskGenerator.GenerateMask; the date and time masks do not
        /// use it.
        /// </summary>
        private int m_FieldSize = 0;
        /// <summary>
        /// Blank template: literal mask characters as themselves and class positions as spaces.
        /// Empty means there is no mask, and values then pass through unchanged.
        /// </summary>
        private string m_internalmask;
        /// <summary>
        /// Current masked text; InsertString starts from it and falls back to the template when it
        /// is empty.
        /// </summary>
        private string m_storedvalue;
        FieldType m_FieldType;
        /// <summary>
        /// One entry per text position: values up to 0x10000 are literal characters, larger ones
        /// are MaskChars classes. An empty list makes key, paste and drop handling fall back to the
        /// plain TextBox.
        /// </summary>
        private List<int> m_Mask;
        /// <summary>
        /// Read only by ProcessPasteEvent, where it makes pastes do nothing.
        /// </summary>
        private bool m_bReadOnly = false;
        /// <summary>
        /// Canonical date or time text returned by FieldValue; null inside the FieldValue setter
        /// until GetFieldText parses the value.
        /// </summary>
        private string m_ActualValue = null;
        /// <summary>
        /// When false GenerateMask builds no mask and the box takes plain text; OnTextChanged turns
        /// it back on when the text is cleared if resetGenerateMaskOnEmpty is set.
        /// </summary>
        private bool allowGenerateMask = true;
        private bool resetGenerateMaskOnEmpty = true;
        /// <summary>
        /// Compiles m_RegEx for plain fields; for date and time fields it is handed the mask built
        /// from the date pattern.
        /// </summary>
        private MaskGenerator m_Generator;
        /// <summary>
        /// Set when token text replaced the mask; cleared again, with the mask rebuilt, once the
        /// box is emptied.
        /// </summary>
        private bool m_TokenInserted = false;
        /// <summary>
        /// Set by LoadMask so that the text change caused by reassigning FieldValue skips the logic
        /// in OnTextChanged.
        /// </summary>
        bool loadingMask = false;

        //
        // Constructors
        //

        public LfMaskedField()
        {
            // String fields start empty rather than null because IsEmpty, GetFieldText and
            // InsertString read their Length.
            m_Generator = new MaskGenerator();
            m_Mask = new List<int>();
            m_RegEx = String.Empty;
            m_internalmask = String.Empty;
            m_storedvalue = String.Empty;
            AllowDrop = true;
        }

        /// <summary>
        /// Parses with the current culture and returns display text through GetDate; text that does
        /// not parse comes back unchanged, which FormatDateTime uses to detect a failed time parse.
        /// </summary>
        private string FormatDate(string date, bool localeOverride)
        {
            DateTime dateTime = new DateTime();
            if (DateTimeUtility.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime))
            {
                return GetDate(dateTime, localeOverride);
            }
            return date;
        }

        private string FormatTime(string time, bool localeOverride)
        {
            DateTime dateTime = new DateTime();
            if (DateTimeUtility.TryParse(time, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime))
            {
                return GetTime(dateTime, localeOverride);
            }
            return time;
        }

        private string FormatDateTime(string datetime, bool localeOverride)
        {
            // The blank template, as IsEmpty defines it, is passed back untouched.
            if (IsEmpty(datetime))
            {
                return datetime;
            }

            string strDate = string.Empty;
            string strTime = string.Empty;
            DateTime dateTime;
            // A DateTime field whose whole text parses is formatted in one step.
            if (FieldType == FieldType.DateTime && DateTimeUtility.TryParse(datetime, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime))
            {
                return GetDateTime(dateTime, localeOverride);
            }

            // Otherwise the date and time parts are formatted separately; each helper returns its
            // input unchanged when parsing fails.
            if (FieldType == FieldType.Date || FieldType == FieldType.DateTime)
            {
                strDate = FormatDate(datetime, localeOverride);
            }
            if (FieldType == FieldType.Time || FieldType == FieldType.DateTime)
            {
                strTime = FormatTime(datetime, localeOverride);
            }

            // strTime equals the input when the time did not parse or was already in display form;
            // for a Date field strTime stays empty, so this returns early only for empty input.
            if (String.Compare(strTime, datetime, true) == 0)
            {
                //User has manually specified a date time format so we don't want to parse the date and time separately
                return datetime;
            }
            else
            {
                // A Date field returns strDate, a Time field strTime, and a DateTime field joins
                // both with one space.
                if (strDate.Length > 0)
                {
                    if (strTime.Length > 0)
                    {
                        return strDate + " " + strTime;
                    }
                    else
                    {
                        return strDate;
                    }
                }
                else
                {
                    return strTime;
                }
            }
        }

        /// <summary>
        /// Fills the list that FormatString reads at CUSTOM mask positions with the AM and PM
        /// designators from DateTimeUtility; clearing first keeps repeated calls from duplicating
        /// entries.
        /// </summary>
        private static void GetDateTimeFormat(List<string> formatChoices)
        {
            formatChoices.Clear();
            formatChoices.Add(DateTimeUtility.AMFormat);
            formatChoices.Add(DateTimeUtility.PMFormat);
        }

        private bool IsDateOrTimeField()
        {
            return FieldType == FieldType.Date || FieldType == FieldType.DateTime || FieldType == FieldType.Time;
        }

        /// <summary>
        /// GetFieldText uses this TokenParser test, while paste, drop and the date branch of
        /// GetFieldText use the regex in IsToken.
        /// </summary>
        private static bool HasToken(string data)
        {
            return TokenParser.HasTokens(data);
        }

        //
        // Properties
        //

        [DefaultValue("")]
        public string RegEx
        {
            [DebuggerStepThrough]
            get { return m_RegEx; }

            [DebuggerStepThrough]
            set
            {
                // Changing the pattern clears m_Generated so the next GenerateMask call rebuilds
                // m_Mask and the template from it.
                m_RegEx = value;
                m_Generated = false;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsGenerated
        {
            get { return m_Generated; }
            // Setting false forces the next GenerateMask or GetFieldText call to rebuild the mask.
            set { m_Generated = value; }
        }

        [DefaultValue(0)]
        public int FieldSize
        {
            [DebuggerStepThrough]
            get { return m_FieldSize; }

            [DebuggerStepThrough]
            set { m_FieldSize = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnlyMask
        {
            [DebuggerStepThrough]
            get { return m_bReadOnly; }

            [DebuggerStepThrough]
            set { m_bReadOnly = value; }
        }

        [DefaultValue(FieldType.String)]
        public FieldType FieldType
        {
            [DebuggerStepThrough]
            get { return m_FieldType; }

            // Changing the type does not reset m_Generated, so an existing mask stays until
            // something clears that flag.
            [DebuggerStepThrough]
            set { m_FieldType = value; }
        }

        public bool AllowGenerateMask
        {
            get { return allowGenerateMask; }
            set { allowGenerateMask = value; }
        }

        public bool ResetAllowGenerateMaskOnEmpty
        {
            get { return resetGenerateMaskOnEmpty; }
            set { resetGenerateMaskOnEmpty = value; }
        }

        //
        // Methods
        //

        private static char TranslateChar(int input)
        {
            // Maps a mask entry to its template character: class entries become a space and
            // literals stay as they are, the same mapping GetEmptyMaskString uses.
            if (input > 0x10000)
            {
                return ' ';
            }
            return (char)input;
        }

        private int FindFirstEmptyMaskChar(string p)
        {
            var end = string.Empty;
            var substring = string.Empty;
            for (var i = 0; i < p.Length; ++i)
            {
                end += " ";
                if (i + 1 != p.Length)
                {
                    substring = end + p.Substring(i + 1, p.Length - 1 - (i + 1) + 1);
                }
                else
                {
                    return p.Length;
                }

                if (this.IsEmpty(substring))
                {
                    return i;
                }
            }

            return p.Length;
        }

        public bool IsEmpty(string text)
        {
            // Without a pattern the text is never treated as empty, even for date or time fields
            // whose pattern GenerateMask would supply.
            if (string.IsNullOrEmpty(this.m_RegEx))
            {
                return false;
            }

            // The template is built lazily here; once generation has run and left no template,
            // nothing counts as empty.
            if (m_internalmask.Length == 0)
            {
                if (m_Generated)
                {
                    return false;
                }

                GenerateMask();
            }
            // Empty means exactly equal to the blank template, so an empty string is not empty
            // while a mask exists.
            return (text == m_internalmask);
        }

        public string GetFieldText(string text)
        {
            if (text == null)
            {
                text = String.Empty;
            }

            // Building the mask here also clears m_storedvalue, so InsertString below starts from
            // the fresh template rather than leftover text.
            if (!m_Generated)
            {
                GenerateMask();
                m_storedvalue = String.Empty;
            }

            string strString = text;

            // With no mask the value is shown and stored as given.
            if (m_internalmask.Length == 0)
            {
                m_storedvalue = strString;
                return strString;
            }

            // Token text bypasses the mask entirely; the mask is dropped and m_Generated cleared
            // so the mask is rebuilt when the token is removed.
            if (HasToken(strString))
            {
                m_storedvalue = strString;
                m_TokenInserted = true;
                m_Mask.Clear();
                m_Generated = false;
                return strString;
            }

            // Null or empty input shows the blank template.
            if (strString.Length == 0)
            {
                m_storedvalue = m_internalmask;
                return m_storedvalue;
            }

            int nPos = 0;

            // A date or time value that parses is shown in display form, and m_ActualValue keeps
            // the canonical text. If parsing fails, the raw string is returned, and m_storedvalue
            // takes it when m_ActualValue is still null at that point.
            if (IsDateOrTimeField() && !IsToken(strString))
            {
                DateTime dt;
                if (DateTimeUtility.TryParse(strString, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                {
                    if (FieldType == FieldType.Date)
                    {
                        strString = GetDate(dt, false);
                        if (m_ActualValue == null)
                            m_ActualValue = GetDateText(dt);
                    }
                    else if (FieldType == FieldType.DateTime)
                    {
                        strString = GetDateTime(dt, false);
                        if (m_ActualValue == null)
                            m_ActualValue = GetDateTimeText(dt);
                    }
                    else // FieldType == FieldType.Time 
                    {
                        strString = GetTime(dt, false);
                        if (m_ActualValue == null)
                            m_ActualValue = GetTimeText(dt);
                    }
                }
                m_storedvalue = m_ActualValue ?? strString;
                return strString;
            }

            // Other values are typed into the template from position 0 through InsertString, which
            // returns them unchanged unless SupportsTokens is set.
            m_storedvalue = InsertString(strString, ref nPos);
            return m_storedvalue;
        }

        public void GenerateMask()
        {
            // Runs at most once per reset of m_Generated.
            if (m_Generated) return;
            m_Mask.Clear();

            m_internalmask = string.Empty;

            // With generation disabled the mask and template stay empty but m_Generated still
            // becomes true, so the control acts as a plain text box until the flag is reset.
            if (allowGenerateMask)
            {
                if (IsDate(this.m_FieldType) || IsDateTime(this.m_FieldType) || IsTime(this.m_FieldType))
                {
                    // Date and time types replace m_RegEx with a pattern from GetCustomMaskEvent
                    // or DateTimeUtility, which MaskFromString reads as '#' digits, '?' AM/PM
                    // slots and literal separators.
                    if (IsDate(this.m_FieldType))
                    {
                        m_RegEx = GenerateCustomMask(CustomMasks.DateMask);
                    }
                    else if (IsDateTime(this.m_FieldType))
                    {
                        m_RegEx = GenerateCustomMask(CustomMasks.DateTimeMask);
                    }
                    else if (IsTime(this.m_FieldType))
                    {
                        m_RegEx = GenerateCustomMask(CustomMasks.TimeMask);
                    }

                    // MaskFromString appends, so the Clear above is what keeps entries from
                    // stacking up across rebuilds.
                    MaskFromString(ref m_Mask, m_RegEx);
                    m_Generator.Mask = m_Mask;
                    m_internalmask = GetEmptyMaskString();
                }
                else
                {
                    // Other types let MaskGenerator compile the pattern for FieldSize; if it
                    // reports failure, m_Mask and the template stay empty.
                    if (m_Generator.GenerateMask(m_RegEx, m_FieldSize))
                    {
                        m_Mask = new List<int>(m_Generator.Mask);
                        m_internalmask = GetEmptyMaskString();
                    }
                }
            }

            m_Generated = true;
        }

        private bool IsTime(FieldType fieldType)
        {
            return fieldType == FieldType.Time;
        }

        private bool IsDate(FieldType fieldType)
        {
            return fieldType == FieldType.Date;
        }

        private bool IsDateTime(FieldType fieldType)
        {
            return fieldType == FieldType.DateTime;
        }

        public static string GetEmptyStringFromMask(List<int> mask)
        {
            // Example: a mask of two class entries, a literal '/', and two class entries gives two
            // spaces, a slash and two spaces.
            var builder = new StringBuilder();

            for (var i = 0; i < mask.Count; i++)
            {
                if (mask[i] <= 0x10000)
                {
                    builder.Append((char)mask[i]);
                }
                else
                {
                    builder.Append(' ');
                }
            }

            return builder.ToString();
        }

        public string GetEmptyMaskString()
        {
            // Same mapping as GetEmptyStringFromMask, applied to this control's m_Mask.
            StringBuilder strMask = new StringBuilder();
            List<int> vMask = m_Mask;
            for (var i = 0; i < vMask.Count; ++i)
            {
                if (vMask[i] <= 0x10000)
                {
                    strMask.Append((char)vMask[i]);
                }
                else
                {
                    strMask.Append(' ');
                }
            }
            return strMask.ToString();
        }

        private string InsertString(string newString, ref int nPos)
        {
            return InsertString(newString, true, ref nPos);
        }

        private string InsertString(string newString, bool allowWildcards, ref int nPos)
        {
            // A blank stored value means nothing has been entered yet, so typing starts on the
            // template.
            if (m_storedvalue.Length == 0)
            {
                m_storedvalue = m_internalmask;
            }

            // Unless SupportsTokens is set, any non-empty text is returned raw without checking it
            // against the mask; only an empty string goes on to the loop below.
            if (!SupportsTokens)
            {
                if (!String.IsNullOrEmpty(newString))
                {
                    return newString;
                }
            }

            string strString = m_storedvalue;
            string Insert = newString;

            List<string> astrFormatChoices = new List<string>();

            // AM/PM choices are loaded only for DateTime and Time fields; for other types a CUSTOM
            // position has nothing to match and accepts no character.
            if (IsDateTime(this.m_FieldType) || IsTime(this.m_FieldType))
            {
                GetDateTimeFormat(astrFormatChoices);
            }

            int length = Insert.Length;
            // Each character is sent as a one-character selection at nPos, with nEnd counting the
            // characters after it, and FormatString returns the position for the next one; a
            // rejected character leaves nPos unchanged, so the next character is tried at the same
            // spot.
            for (int i = 0; i < length; i++)
            {
                string strChar = Insert.Substring(i, 1);
                nPos = FormatString(ref strString, ref strChar, nPos, strString.Length - (nPos + 1), m_Mask, astrFormatChoices, DeleteCommand.None, allowWildcards);
            }

            return strString;
        }

        public void InsertToken(string token)
        {
            // Replaces the whole text with the token and moves the caret to its end.
            this.Text = token;

            SelectionStart = Text.Length;
            // Clearing m_Mask sends later keys, pastes and drops to the plain TextBox;
            // m_TokenInserted lets OnTextChanged restore the mask once the text is emptied.
            m_Mask.Clear();
            m_TokenInserted = true;
            return;
        }

        private static bool IsCharValidForMask(char chTest, int nMask, bool AllowWildcards)
        {
            // Literal positions accept only their own character.
            if (nMask <= 0x10000)
            {
                return (chTest == (char)nMask);
            }
            MaskChars chMask = (MaskChars)nMask;
            // WORD accepts letters, digits and the underscore.
            if (chMask == MaskChars.WORD && chTest == '_')
            {
                return true;
            }

            // Whitespace counts as a wildcard, but only DIGIT positions honour it and only when
            // AllowWildcards is set; GetFieldText passes true, while keys, pastes and drops pass
            // false.
            bool bIsWildcard = char.IsWhiteSpace(chTest);

            switch (chMask)
            {
                case MaskChars.DIGIT:
                    return char.IsDigit(chTest) || (AllowWildcards && bIsWildcard);
                case MaskChars.ALPHA:
                    return char.IsLetter(chTest);
                case MaskChars.ALNUM:
                case MaskChars.WORD:
                    return char.IsLetterOrDigit(chTest);
                case MaskChars.CONTROL:
                    return char.IsControl(chTest);
                case MaskChars.GRAPH:
                    return WinAPI._iswgraph(chTest) != 0;
                case MaskChars.LOWER:
                    return char.IsLower(chTest);
                case MaskChars.UPPER:
                    return char.IsUpper(chTest);
                case MaskChars.PRINT:
                    return WinAPI._istprint(chTest) != 0;
                case MaskChars.PUNCT:
                    return char.IsPunctuation(chTest);
                case MaskChars.BLANK:
                case MaskChars.SPACE:
                    return char.IsWhiteSpace(chTest);
                case MaskChars.XDIGIT:
                    return char.IsNumber(chTest);
                case MaskChars.CUSTOM:
                    return false; // This shouldn't happen
                // Class values not listed here accept any character.
                default:
                    return true;
            }
        }

        private static string ReplacePartOfString(string OriginalText, string NewText, TextBox textbox)
        {
            bool bInsert = true;
            int minLength = Math.Min(NewText.Length, OriginalText.Length);
            int nOrigTextLen = OriginalText.Length;

            if (textbox.SelectionStart < nOrigTextLen / 2 + 1)
            {
                bInsert = false;
            }

            if (bInsert)
            {
                NewText += OriginalText.Substring(minLength, OriginalText.Length - minLength + 1);
            }
            else
            {
                NewText.Insert(0, OriginalText.Substring(0, nOrigTextLen - minLength));
            }

            return NewText;
        }

        //Loads a string with mask characters into a vector of characters that can be used to validate data
        public static void MaskFromString(ref List<int> mask, string format)
        {
            int nTemp;
            char c = '\0';

            // Appends to mask without clearing it. Example: "##:## ??" gives DIGIT, DIGIT, ':',
            // DIGIT, DIGIT, ' ', CUSTOM, CUSTOM.
            int length = format.Length;
            for (int i = 0; i < length; i++)
            {
                c = format[i];
                if (c == '#')
                {
                    mask.Add((int)MaskChars.DIGIT);
                    continue;
                }
                else if (c == '?')
                {
                    mask.Add((int)MaskChars.CUSTOM);
                    continue;
                }
                nTemp = (int)c;
                mask.Add(nTemp);
            }
        }

        //Replace a chunk of a string with another string given two indexes to split at.  Base on mask rules
        private static int FormatString(ref string strString, ref string Insert, int nBegin, int nEnd,
            List<int> vMask, List<string> astrFormatChoices, DeleteCommand delCommand, bool AllowWildcards)
        {
            // Works on a copy; strString is replaced only at the end, so the early returns leave
            // the text untouched. nEnd counts the characters after the selection, so the selection
            // runs from nBegin to length minus nEnd, and the return value is the new caret.
            StringBuilder result = new StringBuilder(strString);

            string chars = Insert;
            var nOldTextLen = strString.Length;
            var nMaskLen = vMask.Count;

            var nDateStringChange = 0;

            // Deletes only adjust the range to clear; the shared code below then restores that
            // range from the template.
            if (delCommand != DeleteCommand.None)
            {
                // True when nothing is selected, so a single position has to be chosen.
                if (nOldTextLen - nEnd == nBegin)
                {
                    if (delCommand == DeleteCommand.Forward)
                    {
                        // Example: template "  /  ", text "12/34", caret 2: j=2 matches '/', j=3
                        // differs, so nEnd drops from 3 to 2 and then to 1, the range covers
                        // positions 2 and 3, and the result is "12/ 4" with the caret still at 2.
                        for (int i = Math.Min(nOldTextLen, nMaskLen), j = nBegin; j < i; ++j)
                        {
                            // Move deleted character forward if nEnd is indicating that it is not 
                            // beyond the first non-allowed character.  This is to ensure Delete 
                            // has the same behavior backwards.
                            if (TranslateChar(vMask[j]) != result[j])
                            {
                                nEnd -= (j - nBegin);
                                break;
                            }
                        }
                        --nEnd;
                    }
                    else
                    {
                        // Backspace widens the range one position to the left; at position 0 it
                        // becomes -1, and the Math.Max step below starts the restore loop at index
                        // 0.
                        --nBegin;
                    }
                }
            }
            else
            {
                // Typing past the end of the mask is ignored.
                if (nBegin >= nMaskLen)
                {
                    return nBegin;
                }

                // Trying to put characters into spaces, which means that we want to
                // move to the next location so that the user doesn't have to manually
                // move the cursor.
                if (vMask[nBegin] == ' ' && chars.Length > 0 && chars[0] != ' ')
                {
                    ++nBegin;
                }

                // If mask is a wildcard, could be am or pm
                if (chars.Length > 0 && (int)MaskChars.CUSTOM == vMask[nBegin])
                {
                    var nLeft = 0;

                    // nLeft counts the CUSTOM positions just before this one and gives the index
                    // into each AM/PM choice; for the second of two slots it is 1.
                    while ((int)MaskChars.CUSTOM == vMask[nBegin - nLeft - 1])
                    {
                        ++nLeft;
                    }

                    var nNumChoices = astrFormatChoices.Count;
                    // The typed character, as typed or upper-cased, is written when it matches
                    // that index of a choice, and the caret advances one extra step per matching
                    // choice; clearing chars keeps the general copy below from writing it again.
                    for (var i = 0; i < nNumChoices; ++i)
                    {
                        if (chars[0] == astrFormatChoices[i][nLeft])
                        {
                            result[nBegin] = chars[0];
                            ++nDateStringChange;
                        }
                        else if (chars.ToUpper()[0] == astrFormatChoices[i][nLeft])
                        {
                            result[nBegin] = chars.ToUpper()[0];
                            ++nDateStringChange;
                        }
                    }
                    chars = String.Empty;
                }
                else if (!String.IsNullOrEmpty(chars))
                {
                    // Otherwise the character goes to the first position from nBegin that accepts
                    // it, but the search may cross only positions of the same kind as the start
                    // (literal or class); reaching the other kind, or the end of the mask, rejects
                    // the key and leaves the caret where it was.
                    char chTest = chars[0];

                    bool bIsChar = vMask[nBegin] <= 0x10000;

                    int nIndex = nBegin;
                    // Example: template "  /  ": typing '3' with the caret on '/' skips to
                    // position 3, typing '/' at position 0 jumps to the separator, and typing 'a'
                    // at position 0 fails both class positions, reaches the literal '/', and is
                    // rejected.
                    for (; nIndex < nMaskLen; ++nIndex)
                    {
                        if (IsCharValidForMask(chTest, vMask[nIndex], AllowWildcards))
                        {
                            nBegin = nIndex;
                            break;
                        }
                        else if (bIsChar ^ vMask[nIndex] <= 0x10000)
                        {
                            return nBegin;
                        }
                    }
                    if (nIndex == nMaskLen)
                    {
                        return nBegin;
                    }
                }
            }

            var nNewLen = chars.Length;
            var i_2 = 0;

            // Later characters are written only where the mask accepts them; rejected ones leave
            // the position as it was but still count toward the returned caret.
            for (; i_2 < nNewLen; ++i_2)
            {
                // First character is always a valid replacement so it overrides anything in the location.
                if (i_2 == 0 || IsCharValidForMask(chars[i_2], vMask[nBegin + i_2], AllowWildcards))
                {
                    if (nBegin + i_2 < result.Length)
                    {
                        result[nBegin + i_2] = chars[i_2];
                    }
                    else
                    {
                        result.Append(chars[i_2]);
                    }
                }
            }

            // nLen is the part of the selected range not overwritten above, and it is refilled
            // from the template. Example: with all of "12/34" selected, typing '9' writes '9' at 0
            // and restores 1 to 4, giving "9 /  ".
            int nLen = nOldTextLen - nBegin - nEnd;
            i_2 = Math.Max(i_2, -nBegin);
            for (; i_2 < nLen && nBegin + i_2 < nOldTextLen && nBegin + i_2 < nMaskLen; ++i_2)
            {
                result[nBegin + i_2] = TranslateChar(vMask[nBegin + i_2]);
            }

            // Selected characters beyond the mask length have no template to refill from, so they
            // are removed.
            if (i_2 < nLen && nBegin + i_2 < nOldTextLen && nBegin + i_2 >= nMaskLen)
            {
                result = result.Remove(i_2 + nBegin, nLen - i_2);
            }

            int nResultLen = result.Length;
            // A result shorter than the mask is padded with the rest of the template, so the text
            // is never shorter than the mask.
            if (nResultLen < nMaskLen)
            {
                string strMask = GetEmptyStringFromMask(vMask);
                int nSubstringLen = strMask.Length - nResultLen;
                result.Append(strMask.Substring(nResultLen, nSubstringLen));
            }

            strString = result.ToString();

            // The new caret sits just past the inserted characters, plus one for each AM/PM match.
            return nBegin + chars.Length + nDateStringChange;
        }

        //Take the vectors of characters and build up a string consisting of all the possible locations and the fieldtype symbols
        //for the field.
        public static string GetCustomMask(CustomMasks mask)
        {
            // Default date, time and date-time patterns, used when no GetCustomMaskEvent handler
            // is attached; other values give an empty pattern.
            switch (mask)
            {
                case CustomMasks.DateMask:
                    return DateTimeUtility.MakeDateMask();
                case CustomMasks.DateTimeMask:
                    return DateTimeUtility.MakeDateTimeMask();
                case CustomMasks.TimeMask:
                    return DateTimeUtility.MakeTimeMask();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Raised by GetDate, GetTime and GetDateTime unless localeOverride is set; a handler can
        /// put display text in Result, and a null Result falls back to DateTimeUtility text.
        /// </summary>
        public event EventHandler<GetDateEventArgs> GetDateTimeNow;
        /// <summary>
        /// The CustomMasks value says which part is wanted; Data is the value to show, and it is
        /// null when the Space key asks for the current moment.
        /// </summary>
        internal class GetDateEventArgs : EventArgs<CustomMasks>
        {
            private DateTime? data;
            private string result;

            public GetDateEventArgs(CustomMasks dateTimePart) : base(dateTimePart)
            {
            }

            public GetDateEventArgs(CustomMasks dateTimePart, DateTime? data) : base(dateTimePart)
            {
                this.data = data;
            }

            public DateTime? Data
            {
                get
                {
                    return this.data;
                }
                set
                {
                    this.data = value;
                }
            }

            public string Result
            {
                get
                {
                    return this.result;
                }
                set
                {
                    this.result = value;
                }
            }
        }

        /// <summary>
        /// When a handler is attached, GenerateCustomMask uses its Result as the date or time
        /// pattern in place of the built-in one.
        /// </summary>
        public event EventHandler<GetCustomMaskEventArgs> GetCustomMaskEvent;
        internal class GetCustomMaskEventArgs : EventArgs<CustomMasks>
        {
            private string result;

            public GetCustomMaskEventArgs(CustomMasks mask) : base(mask)
            {
            }

            public string Result
            {
                get
                {
                    return this.result;
                }
                set
                {
                    this.result = value;
                }
            }
        }

        internal enum CustomMasks
        {
            DateMask,
            DateTimeMask,
            TimeMask,
        };

        /// <summary>
        /// Tells FormatString whether the edit inserts text or is a forward removal (Delete, cut)
        /// or a backward one (Backspace).
        /// </summary>
        private enum DeleteCommand
        {
            None,
            Forward,
            Back,
        };

        public string GenerateCustomMask(CustomMasks mask)
        {
            // Whatever an attached handler leaves in Result is returned as is, without falling
            // back to the built-in pattern.
            if (this.GetCustomMaskEvent == null)
            {
                return LfMaskedField.GetCustomMask(mask);
            }
            else
            {
                GetCustomMaskEventArgs GetCustomMaskArgs = new GetCustomMaskEventArgs(mask);
                this.GetCustomMaskEvent(this, GetCustomMaskArgs);
                return GetCustomMaskArgs.Result;
            }
        }

        private string GetTime(DateTime? time, bool localeOverride)
        {
            // localeOverride skips the handler and formats with DateTimeUtility; a null time
            // formats DateTime.Now in that fallback.
            if (this.GetDateTimeNow != null && !localeOverride)
            {
                GetDateEventArgs GetDateArgs = new GetDateEventArgs(CustomMasks.TimeMask, time);
                this.GetDateTimeNow(this, GetDateArgs);
                if (GetDateArgs.Result != null)
                    return GetDateArgs.Result;
            }
            return GetTimeText(time);
        }

        private string GetDate(DateTime? date, bool localeOverride)
        {
            // Same order as GetTime, handler first and DateTimeUtility second, for the date part.
            if (this.GetDateTimeNow != null && !localeOverride)
            {
                GetDateEventArgs GetDateArgs = new GetDateEventArgs(CustomMasks.DateMask, date);
                this.GetDateTimeNow(this, GetDateArgs);
                if (GetDateArgs.Result != null)
                    return GetDateArgs.Result;
            }
            return GetDateText(date);
        }

        private string GetDateTime(DateTime? dateTime, bool localeOverride)
        {
            // Same order as GetTime, handler first and DateTimeUtility second, for a combined date
            // and time.
            if (this.GetDateTimeNow != null && !localeOverride)
            {
                GetDateEventArgs GetDateArgs = new GetDateEventArgs(CustomMasks.DateTimeMask, dateTime);
                this.GetDateTimeNow(this, GetDateArgs);
                if (GetDateArgs.Result != null)
                    return GetDateArgs.Result;
            }
            return GetDateTimeText(dateTime);
        }

        private string GetDateText(DateTime? date)
        {
            // A null value formats the current date and time.
            return DateTimeUtility.DateToAscii(date.HasValue ? date.Value : DateTime.Now);
        }

        private string GetDateTimeText(DateTime? dateTime)
        {
            return DateTimeUtility.DateTimeToAscii(dateTime.HasValue ? dateTime.Value : DateTime.Now);
        }

        private string GetTimeText(DateTime? time)
        {
            return DateTimeUtility.TimeToAscii(time.HasValue ? time.Value : DateTime.Now);
        }

        //Used to handle WM_PASTE
        private void ProcessPasteEvent()
        {
            // With ReadOnlyMask set a paste does nothing at all, because WndProc does not pass
            // WM_PASTE on while a mask exists.
            if (ReadOnlyMask)
            {
                return;
            }

            if (Clipboard.ContainsText())
            {
                string strText = Clipboard.GetText();
                // Token text replaces the mask instead of being typed into it.
                if (IsToken(strText))
                {
                    InsertToken(strText);
                    return;
                }
                // Text for date types goes through FormatDateTime or FormatDate first; text that
                // does not parse stays as pasted.
                if ((m_FieldType & FieldType.DateTime) == FieldType.DateTime)
                {
                    strText = FormatDateTime(strText, false);
                }
                else if ((m_FieldType & FieldType.Date) == FieldType.Date)
                {
                    strText = FormatDate(strText, false);
                }

                string strInsert = strText;
                string strString = m_storedvalue;

                // The paste is typed into the masked text from the caret with wildcards off, then
                // the whole box is replaced with the result and the caret put where FormatString
                // left it.
                int nBegin = SelectionStart;
                SelectionStart = 0;
                SelectionLength = Text.Length;
                strString = InsertString(strInsert, false, ref nBegin);
                this.SelectedText = strString;
                m_storedvalue = strString;
                SelectionLength = 0;
                SelectionStart = nBegin;
                Select(nBegin, 0);
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_PASTE = 770; //0x302
            // Just do a test if it's WM_PASTE message
            if (m.Msg == WM_PASTE)
            {
                // This do not manipulate the pasted content and process normally
                // when the pasted text is not in format
                if (m_Mask.Count > 0)
                {
                    // ProcessPasteEvent stands in for the default paste, and returning here keeps
                    // the raw clipboard text out of the box.
                    ProcessPasteEvent();
                    return;
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        protected override void InsertDragText(string strText, int m_DragIndex)
        {
            // Without a mask the drop is handled by DragDropTextBox as plain text.
            if (m_Mask.Count == 0)
            {
                base.InsertDragText(strText, m_DragIndex);
                return;
            }

            this.Focus();

            if (IsToken(strText))
            {
                InsertToken(strText);
                return;
            }

            if (IsDateTime(this.FieldType))
            {
                strText = FormatDateTime(strText, false);
            }
            else if (IsDate(this.FieldType))
            {
                strText = FormatDate(strText, false);
            }

            // As with paste, the drop is typed in from the drop caret and the result replaces the
            // whole text.
            int nDropPos = SelectionStart;
            SelectionStart = 0;
            SelectionLength = Text.Length;

            // An empty mask gets filled from its first position
            if (m_storedvalue == m_internalmask)
            {
                nDropPos = 0;
            }

            string strResult = InsertString(strText, false, ref nDropPos);
            this.SelectedText = strResult;
            m_storedvalue = strResult;
            SelectionLength = 0;
            SelectionStart = nDropPos;
            Select(nDropPos, 0);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        public void LoadMask()
        {
            // Reassigning FieldValue to itself rebuilds the shown text through GetFieldText, while
            // loadingMask keeps OnTextChanged from updating m_ActualValue, restoring the mask or
            // raising UserEnteredData.
            this.loadingMask = true;
            this.FieldValue = this.FieldValue;
            this.loadingMask = false;
        }


        [Browsable(false)]
        public bool MaskShouldBeLoaded
        {
            get
            {
                // True while no mask has been built but one is due: a pattern is set or the type
                // is date, time or date-time.
                return !m_Generated && (!System.String.IsNullOrEmpty(m_RegEx)
                    || IsDate(m_FieldType) || IsDateTime(m_FieldType) || IsTime(m_FieldType));
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The checks below are skipped during LoadMask, but TextChanged is still raised by the
            // base call.
            if (!loadingMask)
            {
                // Clearing a token out of the box brings the mask back and shows the blank
                // template with the caret at the start.
                if (this.m_TokenInserted && String.IsNullOrEmpty(Text))
                {
                    this.m_TokenInserted = false;
                    this.m_Generated = false;
                    GenerateMask();
                    Text = GetFieldText(string.Empty);
                    this.SelectionStart = 0;
                }

                // Clearing the text also turns mask generation back on when
                // ResetAllowGenerateMaskOnEmpty is set.
                if (!this.allowGenerateMask && String.IsNullOrEmpty(Text) && resetGenerateMaskOnEmpty)
                {
                    this.allowGenerateMask = true;
                    this.m_Generated = false;
                    GenerateMask();
                    Text = GetFieldText(string.Empty);
                    this.SelectionStart = 0;
                }

                // Each edit of a date or time field is copied to m_ActualValue, except while
                // FieldValue is being set or focus is being lost, where that code assigns
                // m_ActualValue itself.
                if (!this.dontUpdateActualValue && !this.isLosingFocus && this.IsDateOrTimeField())
                {
                    this.m_ActualValue = Text;
                }

                if (UserEnteredData != null)
                {
                    UserEnteredData(this, EventArgs.Empty);
                }
            }

            base.OnTextChanged(e);
        }

        [Browsable(false)]
        public bool HandleTokenInsert
        {
            get
            {
                // True while the control has a mask.
                return (m_Mask != null && m_Mask.Count > 0);
            }
        }

        public static bool IsToken(string token)
        {
            // Matches any text holding "%(" followed somewhere later by ")", such as "a %(b) c";
            // "100%" does not match.
            return System.Text.RegularExpressions.Regex.IsMatch(token, @".*\%\(.*\)");
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // While focused, a date or time field shows FieldValue formatted with localeOverride
            // set, so the text comes from DateTimeUtility rather than from a GetDateTimeNow
            // handler; the Text assignment also copies that text into m_ActualValue through
            // OnTextChanged.
            if (this.IsDateOrTimeField() && !string.IsNullOrEmpty(this.FieldValue as string))
            {
                this.Text = FormatDateTime(this.FieldValue as string, true);
            }

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Set only while OnLostFocus rewrites Text, so OnTextChanged leaves m_ActualValue alone.
        /// </summary>
        bool isLosingFocus;
        protected override void OnLostFocus(EventArgs e)
        {
            // On leaving, the canonical value is reformatted for display with the handler allowed,
            // and m_ActualValue then takes that display text.
            if (this.IsDateOrTimeField() && !string.IsNullOrEmpty(m_ActualValue))
            {
                try
                {
                    isLosingFocus = true;
                    this.Text = FormatDateTime(m_ActualValue, false);
                    m_ActualValue = this.Text;
                }
                finally
                {
                    isLosingFocus = false;
                }
            }

            // ValidateData is raised on each focus loss, after the reformatting.
            OnValidateData();
            base.OnLostFocus(e);
        }

        public event EventHandler UserEnteredData;

        /// <summary>
        /// Defaults to false; InsertString checks it to decide whether input is masked at all.
        /// </summary>
        [Browsable(false)]
        public bool SupportsTokens
        {
            get;
            set;
        }

        public object FieldValue
        {
            get
            {
                // The blank template reads as an empty string; date and time fields return
                // m_ActualValue, and other fields return the visible text.
                if (!this.IsEmpty(this.Text))
                {
                    if (IsDateOrTimeField())
                    {
                        return this.m_ActualValue;
                    }
                    return this.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Clearing m_storedvalue makes InsertString start from the template.
                this.m_storedvalue = string.Empty;
                if (IsDateOrTimeField())
                {
                    // m_ActualValue is cleared so GetFieldText can set it to the canonical text of
                    // a value that parses, and dontUpdateActualValue stops OnTextChanged from
                    // overwriting that with the display text.
                    this.m_ActualValue = null;

                    this.dontUpdateActualValue = true;
                    try
                    {
                        this.Text = this.GetFieldText(value as String);
                    }
                    finally
                    {
                        this.dontUpdateActualValue = false;
                    }

                    // A value that did not parse is kept as given.
                    if (m_ActualValue == null)
                    {
                        this.m_ActualValue = value as String;
                    }
                }
                else
                {
                    // value as String gives null for non-string values, and GetFieldText treats
                    // that as empty.
                    this.Text = this.GetFieldText(value as String);
                }
            }
        }

        /// <summary>
        /// Set only inside the FieldValue setter.
        /// </summary>
        private bool dontUpdateActualValue;

        protected virtual void OnValidateData()
        {
            if (ValidateData != null)
            {
                ValidateData(this, new EventArgs());
            }
        }

        public event EventHandler ValidateData;

        bool Controls.Interfaces.ICommandControl.ProcessCommandKey(Keys keydata)
        {
            // Handles Ctrl+A and Ctrl+Z, and Ctrl+Y, which also calls Undo, and reports true for
            // them; any other key returns false.
            if (keydata == (Keys.A | Keys.Control))
            {
                SelectAll();
                return true;
            }
            else if (keydata == (Keys.Z | Keys.Control))
            {
                Undo();
                return true;
            }
            else if (keydata == (Keys.Y | Keys.Control))
            {
                Undo();
                return true;
            }
            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // base.OnKeyDown, and with it the KeyDown event, runs only on the paths in
            // ProcessKeyDown that call it.
            ProcessKeyDown(e);
        }


        //Overriding key down allows us to sort out what characters are being pressed along with what we want to do with them
        private void ProcessKeyDown(KeyEventArgs e)
        {
            //Let higher level stuff happen as normal
            if (e.KeyCode == Keys.F5)
            {
                base.OnKeyDown(e);
                return;
            }

            // Ctrl+Up and Ctrl+Down also pass through.
            if (e.Control)
            {
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    base.OnKeyDown(e);
                    return;
                }
            }

            if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.NumLock) || (e.KeyCode == Keys.Scroll))
            {
                base.OnKeyDown(e);
                return;
            }

            // Ctrl+Shift+5 replaces the text with "%" through InsertToken, which also drops the
            // mask.
            if (e.KeyCode == Keys.D5 && e.Control && e.Shift)
            {
                InsertToken("%");
                return;
            }

            // Escape collapses any selection to its end and does nothing else.
            if (e.KeyCode == Keys.Escape)
            {
                if (this.SelectionLength > 0)
                {
                    this.Select(this.SelectionStart + this.SelectionLength, 0);
                }

                return;
            }

            if (e.KeyCode == Keys.Space && e.Control)
            {
                e.Handled = true; // ctrl + space to generate template field.
                return;
            }

            // Without a mask all other keys go to the base TextBox handling.
            if (m_Mask.Count == 0)
            {
                base.OnKeyDown(e);
                return;
            }

            // Ctrl+X and Ctrl+Delete act as a cut.
            bool bCut = ((e.Control) && ((Keys.X == e.KeyCode) || (e.KeyCode == Keys.Delete)));

            List<int> vMask = m_Mask;
            int keyCode = (int)e.KeyCode;

            DeleteCommand delCmd = DeleteCommand.None;

            // Backspace and Delete become delete commands with key code 0; other keys with codes
            // below 47, apart from Space, such as the arrows, Home, End and Tab, are left to the
            // base handling.
            if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Delete))
            {
                if (e.KeyCode == Keys.Back)
                {
                    delCmd = DeleteCommand.Back;
                }
                else
                {
                    delCmd = DeleteCommand.Forward;
                }
                keyCode = 0;
            }
            else if (keyCode < ((long)47) && keyCode != ((long)32))
            {
                //Let higher level stuff happen as normal
                base.OnKeyDown(e);
                return;
            }


            // This builds a keyboard-state array for ToUnicode. The low bit of the Caps Lock
            // entry marks the toggle as on. The result is the character this key produces.
            byte[] keyState = new byte[0x100];
            if (e.Shift)
            {
                keyState[WinAPI.VK_SHIFT] = 0xff;
            }
            if (e.Control)
            {
                keyState[WinAPI.VK_CONTROL] = 0xff;
            }

            if (Control.IsKeyLocked(Keys.Capital))
            {
                keyState[WinAPI.VK_CAPITAL] = 1;
            }

            StringBuilder buffer = new StringBuilder(0x40);
            // buffer receives the text that ToUnicode produces for this key under keyState.
            WinAPI.ToUnicode((uint)keyCode, 0, keyState, buffer, 0x40, 0);


            //This doesn't suppor ctrl, so we only want to match this string if ctrl is not pressed.
            if ((!e.Control) || bCut)
            {
                // AM/PM choices are needed only for Time and DateTime fields, as in InsertString.
                List<string> listFormatChoices = new List<string>();

                if (IsDateTime(this.FieldType) || IsTime(this.FieldType))
                {
                    GetDateTimeFormat(listFormatChoices);
                }

                // This is the TextBox ReadOnly property, not ReadOnlyMask.
                if (this.ReadOnly)
                {
                    //Conrol has ReadOnly set to true; just pass data in
                    base.OnKeyDown(e);
                    return;
                }
                // pressing spacebar in a date/time/datetime field clears out the field and selects the first segment.
                // any further input from there goes into the segment, making it a user friendly experience. 
                // unless the field is not empty, in which case spacebar acts as a regular spacebar.
                if (IsDateOrTimeField() && e.KeyCode == Keys.Space && IsEmpty(this.Text))
                {
                    // GetDateTime, GetDate and GetTime with null give the current moment, taken
                    // from the GetDateTimeNow handler when it answers, so the field is filled with
                    // the present value.
                    string strInsert = string.Empty;

                    if (IsDateTime(this.FieldType))
                    {
                        strInsert = GetDateTime(null, false);
                    }
                    else if (IsDate(this.FieldType))
                    {
                        strInsert = GetDate(null, false);
                    }
                    else if (IsTime(this.FieldType))
                    {
                        strInsert = GetTime(null, false);
                    }

                    string strText = this.Text;
                    this.SelectionStart = 0;
                    // With the selection at 0 the text ends up as strInsert, which becomes both
                    // m_storedvalue and m_ActualValue, and the keypress is swallowed.
                    strText = ReplacePartOfString(strText, strInsert, this);
                    m_storedvalue = strText;
                    m_ActualValue = strText;
                    this.Text = strText;
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }

                string strChar = buffer.ToString();
                string strString = m_storedvalue;

                string szSelectedText = this.SelectedText;
                // nBegin is the selection start and nEnd the count of characters after its end.
                // Example: text length 10 with a selection at 3 of length 2 gives nEnd 5.
                int nBegin = this.SelectionStart;
                int nEnd = Text.Length - (this.SelectionLength + this.SelectionStart);
                // A cut copies the selection to the clipboard and then clears it like a forward
                // delete with nothing typed.
                if (bCut)
                {
                    if (!string.IsNullOrEmpty(szSelectedText))
                    {
                        Clipboard.SetText(szSelectedText);
                    }
                    strChar = string.Empty;
                    delCmd = DeleteCommand.Forward;
                }

                // FormatString edits m_storedvalue rather than Text, and the result is then
                // written to both.
                nBegin = FormatString(ref strString, ref strChar, nBegin, nEnd, vMask, listFormatChoices, delCmd, false);

                Text = strString;
                m_storedvalue = strString;

                // FormatString can return a negative caret after a backspace at the start, and it
                // is clamped to 0 here.
                if (nBegin < 0)
                {
                    nBegin = 0;
                }

                Select(nBegin, 0);
                // Handled and SuppressKeyPress keep the native edit control from also inserting
                // the character.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
    }
}
