/*
 * Implements a WinForms text box that enforces a character mask, built either from a pattern
 * string by MaskGenerator or from date, date-time and time layouts taken from DateTimeUtility. The
 * mask is a list of ids: values up to 0x10000 are literal characters and larger values are
 * MaskChars placeholder kinds, and the empty-mask string (literals kept, placeholders shown blank)
 * marks an empty field. Keystrokes, pastes, drops and assigned values are fitted through
 * FormatString against storedValue, the masked text the control keeps alongside Text. Mask
 * generation is lazy and guarded by isMaskGenerated. Inserting a token clears the mask list, so
 * the field takes free text until OnTextChanged or GetFieldText rebuilds the mask, and with an
 * empty list key, paste and drag handling fall back to the base text box.
 */
namespace Obnevio.UI
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Text;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using Obnevio.ComponentModel;
	using Obnevio.Globalization;

	/// <summary>
	/// This class represents a textbox which format can be set either using a regular expression or by assingning a field type.
	/// Also the mask can be generated based on default settings
	/// </summary>
	[Browsable(true)]
	public class LfMaskedField : DragDropTextBox, IInsertToken, IFieldControl, ICommandControl
    {
        /// <summary>
        /// Raised from ProcessKeyDown before any built-in key handling; a subscriber that sets
        /// Handled makes the control suppress the key entirely.
        /// </summary>
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeProcessingKeyDown;

        /// <summary>
        /// Win32 paste message, intercepted in WndProc so clipboard text can be fitted to the mask
        /// instead of being inserted as it is.
        /// </summary>
        private const int WM_PASTE = 0x0302;

        #region Misc Member Variables

        /// <summary>
        /// Pattern handed to MaskGenerator; for date, date-time and time fields GenerateMask
        /// overwrites it with a layout from DateTimeUtility.
        /// </summary>
        private string regexFormat;
		private bool isMaskGenerated;
		/// <summary>
		/// Passed to MaskGenerator.GenerateMask together with the pattern for field types other
		/// than date, date-time and time.
		/// </summary>
		private int fieldSize;
		/// <summary>
		/// Empty-mask string with literal characters kept and placeholders shown as blanks; IsEmpty
		/// compares text against it, and it stays empty when no mask was produced.
		/// </summary>
		private string internalMask;
		/// <summary>
		/// Masked text last produced by this control; key, paste and drag edits start from it
		/// rather than from Text, and InsertString replaces an empty value with internalMask before
		/// formatting.
		/// </summary>
		private string storedValue;
		private FieldType fieldType;
        /// <summary>
        /// Mask ids, one per character position; an empty list means no mask is enforced, which is
        /// also the state right after a token is inserted.
        /// </summary>
        private List<int> maskCharArray;					
		/// <summary>
		/// In this class it is read only by ProcessPasteEvent, which ignores pastes while it is
		/// set.
		/// </summary>
		private bool isReadOnly;
		/// <summary>
		/// Builds ids from the pattern for ordinary fields; for date and time fields it is handed
		/// the list made by MaskFromString.
		/// </summary>
		private MaskGenerator maskGenerator;
		/// <summary>
		/// Adds seconds to generated time and date-time masks and to the values formatted for them.
		/// </summary>
		private bool includeSecondsIfTimeField;
		/// <summary>
		/// When set, OnTextChanged leaves token mode and restores the mask as soon as the text no
		/// longer holds a token.
		/// </summary>
		private bool strictTokenHandling;
		/// <summary>
		/// Lets OnTextChanged turn allowGenerateMask back on once the text has been cleared.
		/// </summary>
		private bool resetGenerateMaskOnEmpty = true;

		#endregion

        #region Public constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public LfMaskedField()
		{
            this.maskGenerator = new MaskGenerator();
            this.maskCharArray = new List<int>();
            this.regexFormat = string.Empty;
            this.internalMask = string.Empty;
            this.storedValue = string.Empty;
            this.AllowDrop = true;
        }
		#endregion

		#region Public properties

		[DefaultValue("")]
		[Category("LfMaskedField")]
		public string RegEx
		{
			[DebuggerStepThrough]
			get { return this.regexFormat; }
			[DebuggerStepThrough]
			set
			{
				this.regexFormat = value;
				// Clearing the flag makes the next GenerateMask call rebuild the ids from the new
				// pattern.
				this.isMaskGenerated = false;
			}
		}

		[DefaultValue(false)]
		[Category("LfMaskedField")]
		public bool StrictTokenHandling
		{
			get { return this.strictTokenHandling; }
			set { this.strictTokenHandling = value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsGenerated
		{
			// Mirrors isMaskGenerated; setting it false forces the next GenerateMask call to
			// rebuild.
			get { return this.isMaskGenerated; }
			set { this.isMaskGenerated = value; }
		}

		[DefaultValue(0)]
		[Category("LfMaskedField")]
		public int FieldSize
		{
			[DebuggerStepThrough]
			get { return this.fieldSize; }
			[DebuggerStepThrough]
			set { this.fieldSize = value; }
		}

		[DefaultValue(false)]
		[Category("LfMaskedField")]
		public bool ReadOnlyMask
		{
			[DebuggerStepThrough]
			get { return this.isReadOnly; }
			[DebuggerStepThrough]
			set { this.isReadOnly = value; }
		}

		[DefaultValue(FieldType.String)]
		[Category("LfMaskedField")]
		public FieldType FieldType
		{
			[DebuggerStepThrough]
			get { return this.fieldType; }
			// Changing the type does not clear isMaskGenerated, so a mask already built stays in
			// place until that flag is reset.
			[DebuggerStepThrough]
			set { this.fieldType = value; }
		}

		[DefaultValue(true)]
		[Category("LfMaskedField")]
		public bool AllowGenerateMask
		{
			// When false, GenerateMask leaves the mask list empty but still marks the mask as
			// generated.
			get { return this.allowGenerateMask; }
			set { this.allowGenerateMask = value; }
		}

		[DefaultValue(true)]
		[Category("LfMaskedField")]
		public bool ResetAllowGenerateMaskOnEmpty
		{
			get { return this.resetGenerateMaskOnEmpty; }
			set { this.resetGenerateMaskOnEmpty = value; }
		}

		[DefaultValue(false)]
		[Category("LfMaskedField")]
		public bool IncludeSecondsIfTimeField
		{
			[DebuggerStepThrough]
			get { return this.includeSecondsIfTimeField; }
			[DebuggerStepThrough]
			set { this.includeSecondsIfTimeField = value; }
		}

		#endregion

		#region Miscelaneous events

        /// <summary>
        /// Copies the key data and records whether a mask is active, so handlers can decide whether
        /// to take over the key.
        /// </summary>
        public class BeforeProcessingKeyDownEventArgs : HandledEventArgs
        {
            public BeforeProcessingKeyDownEventArgs(LfMaskedField textbox, KeyEventArgs keyDownEventArgs, bool isMaskBeingEnforced)
            {
                this.Textbox = textbox;
                this.Alt = keyDownEventArgs.Alt;
                this.Control = keyDownEventArgs.Control;
                this.KeyCode = keyDownEventArgs.KeyCode;
                this.KeyData = keyDownEventArgs.KeyData;
                this.KeyValue = keyDownEventArgs.KeyValue;
                this.Modifiers = keyDownEventArgs.Modifiers;
                this.Shift = keyDownEventArgs.Shift;
                this.IsMaskBeingEnforced = isMaskBeingEnforced;
            }

            public bool Alt { get; private set; }
            public bool Control { get; private set; }
            public Keys KeyCode { get; private set; }
            public Keys KeyData { get; private set; }
            public int KeyValue { get; private set; }
            public Keys Modifiers { get; private set; }
            public bool Shift { get; private set; }
            public LfMaskedField Textbox { get; private set; }
            public bool IsMaskBeingEnforced { get; private set; }
        }

        /// <summary>
        /// Lets a handler decide whether a piece of text counts as a token, in place of
        /// TokenParser.
        /// </summary>
        public class HasTokenEquivalentEventArgs : HandledEventArgs
        {
            private bool hasTokenEquivalent;

            public HasTokenEquivalentEventArgs(string text)
            {
                this.Text = text;
            }

            public bool HasTokenEquivalent
            {
                get { return hasTokenEquivalent; }
                set
                {
                    hasTokenEquivalent = value;
                    // Setting the answer also marks the event handled, which is how
                    // HasTokenOrEquivalent knows a handler replied; a handler that sets only
                    // Handled leaves the answer false.
                    this.Handled = true;
                }
            }
            public string Text { get; private set; }
        }

        public event EventHandler<HasTokenEquivalentEventArgs> HasTokenEquivalent;

        private bool HasTokenOrEquivalent(string data)
        {
            // All subscribers share one args object, so the last value set wins; if no handler
            // marked the args handled, the answer falls back to TokenParser.HasTokens(data, true).
            if (HasTokenEquivalent != null)
            {
                HasTokenEquivalentEventArgs args = new HasTokenEquivalentEventArgs(data);
                this.HasTokenEquivalent(this, args);
                if (args.Handled)
                {
                    return args.HasTokenEquivalent;
                }
            }
            return Obnevio.TokenParser.HasTokens(data, true);
        }

        #endregion

        private enum DeleteCommand
        {
            None,
            Forward,
            Back,
        }

        private static void GetDateTimeFormat(List<string> formatChoices)
        {
            // Clears and refills the AM/PM designators that FormatString matches against
            // optional-char slots in date-time and time masks.
            formatChoices.Clear();
            formatChoices.Add(DateTimeUtility.AMFormat);
            formatChoices.Add(DateTimeUtility.PMFormat);
        }
   
        /// <summary>
        /// Returns the character for a given mask id
        /// </summary>
        /// <param name="input">The mask id</param>
        private static Char TranslateChar(int input)
        {
            // Ids above 0x10000 are placeholder kinds and display as a blank; smaller ids are
            // literal characters shown as themselves.
            return( input > 0x10000 ) ? ' ' : (char)input;
        }

        public static string GetEmptyStringFromMask(List<int> mask)
        {
            // Builds the empty-mask display with the same rule as TranslateChar, so the ids made
            // from "##/##" give "  /  ".
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < mask.Count; i++)
            {
                if (mask[i] <= 0x10000)
                {
                    sb.Append((Char)mask[i]);
                }
                else
                    sb.Append(' ');
            }
            return (sb.ToString());
        }

        private static bool IsCharValidForMask(Char chTest, int nMask, bool AllowWildcards)
        {
            // Decides whether one character may occupy a mask slot; literal ids accept only that
            // exact character, and placeholder kinds use Char predicates or the WinAPI character
            // classifiers.
            MaskChars eMask = (MaskChars)nMask;

            if (nMask <= 0x10000)
            {
                return chTest == (ushort)nMask;
            }
            // A cZeroOrLetterOrDigit slot also takes an underscore.
            if (eMask == MaskChars.cZeroOrLetterOrDigit && chTest == '_')
            {
                return true;
            }
            bool bWhitespace = Char.IsWhiteSpace(chTest);

            switch (eMask)
            {
                case MaskChars.cDigit:
                    // With AllowWildcards, whitespace may stand in a digit slot, so partly blank
                    // text survives being fitted again.
                    return Char.IsDigit(chTest) || (AllowWildcards && bWhitespace);
                case MaskChars.cLetter:
                    return Char.IsLetter(chTest);
                case MaskChars.cLetterOrDigit:
                case MaskChars.cZeroOrLetterOrDigit:
                    return Char.IsLetterOrDigit(chTest);
                case MaskChars.cControl:
                    return Char.IsControl(chTest);
                case MaskChars.cPrintable:
                    return WinAPI._iswgraph((ushort)chTest) != 0;

                case MaskChars.cLowerCase:
                    return Char.IsLower(chTest);
                case MaskChars.cUpperCase:
                    return Char.IsUpper(chTest);
                case MaskChars.cSpacePrintable:
                    return WinAPI._istprint((ushort)chTest) != 0;
                case MaskChars.cPunctuation:
                    return Char.IsPunctuation(chTest);
                case MaskChars.cSpace:
                case MaskChars.cSpaceLimited:
                    return Char.IsWhiteSpace(chTest);
                case MaskChars.cNumber:
                    return Char.IsNumber(chTest);
                // Optional-char slots never accept here; FormatString fills them from the AM/PM
                // choices instead.
                case MaskChars.cOptionalChar:
                    return false;
            }
            // Any kind not listed above accepts every character.
            return true;
        }

        static string ReplacePartOfString(string OriginalText, string NewText, SelneDorBox textbox)
        {
            bool replaceFront = true;

            int MinLen = Math.Min(NewText.Length, OriginalText.Length);
            int len = OriginalText.Length;

            // With the caret before len/2+1, replaceFront becomes false and NewText is returned;
            // the caller in ProcessKeyDown sets the caret to 0 first, so the date string comes
            // back as built.
            if (textbox.SelectionStart < (len / 2) + 1)
            {
                replaceFront = false;
            }

            if (replaceFront)
            {
                NewText += OriginalText.Substring(MinLen, OriginalText.Length - MinLen + 1);
            }
            else
            {
                NewText.Insert(0, OriginalText.Substring(0, len - MinLen));
            }
            return (NewText);
        }

        //
        //	build an array of mask ids
        //
        public static void MaskFromString(ref List<int> mask, string format)
        {
            // Appends one id per character of format without clearing the list first: '#' becomes
            // cDigit, '?' becomes cOptionalChar and any other character its own code as a literal,
            // so "##/##" gives digit, digit, '/', digit, digit.
            char ch = '\0';
            int max = format.Length;

            for (int i = 0; i < max; i++)
            {
                ch = format[i];
                // these 2 characters have special meaning to us
                if (ch == '#')
                {
                    mask.Add((int)MaskChars.cDigit);
                }
                else if (ch == '?')
                {
                    mask.Add((int)MaskChars.cOptionalChar);
                }
                else
                {
                    mask.Add((int)ch);
                }
            }
        }

        /// <summary>
        /// Does intelligent mask formatting using
        /// the mask to convert the character string to fit the mask.
        /// </summary>
        /// <param name="Insert">New string to insert at start.</param>
        /// <param name="nBegin">Place in the string we begin inserting.</param>
        /// <param name="nEnd">Place in the string we stop inserting.</param>
        /// <remarks>
        /// blanks occur when there are extra mask chars, 
        /// which we just fill with the ' ' character
        /// </remarks>
        private static int FormatString(ref string strString, ref string Insert, int nBegin, int nEnd, List<int> vMask, List<string> astrFormatChoices, DeleteCommand delCommand, bool AllowWildcards)
        {
            // Applies one edit to strString: nBegin is the caret and nEnd the count of characters
            // after the selection, so the range between them is replaced by Insert (usually one
            // character) or cleared for a delete. Slots in the range that are not overwritten
            // revert to their empty-mask character, the string is padded to the mask length, and
            // the new caret position is returned.
            StringBuilder strWorkingString = new StringBuilder(strString);
            string InsertText = Insert;
            int nStrLength = strWorkingString.Length;
            int nMaskNb = vMask.Count;
            int nCharsPlaced = 0;

            if (delCommand != DeleteCommand.None)
            {
                // True only when nothing is selected; with a selection the delete just clears the
                // selected range further down.
                if (nStrLength - nEnd == nBegin)
                {
                    if (delCommand == DeleteCommand.Forward)
                    {
                        // Forward delete skips slots that already show their empty-mask character,
                        // then takes one more. Example: mask "##/##", text "12/34", caret 2, nEnd
                        // 3: j=2 matches '/', j=3 differs, so nEnd becomes 3-1-1=1, slots 2 and 3
                        // are reset, the text becomes "12/ 4" and the caret stays at 2.
                        for (int i = Math.Min(nStrLength, nMaskNb), j = nBegin; j < i; j++) // max length we can alter
                        {
                            if (TranslateChar(vMask[j]) != strWorkingString[j])
                            {
                                nEnd -= j - nBegin;
                                break;
                            }
                        }
                        nEnd--;     // decrement end place too
                    }
                    else
                    {
                        // Backspace widens the range one slot to the left. With caret 3 in "12/34"
                        // only the '/' at 2 is reset, so the text is unchanged and the caret moves
                        // to 2; at caret 0 nBegin becomes -1, nothing changes and the caller
                        // clamps the returned -1.
                        --nBegin;   // decrement selection by one
                    }
                }
            }
            else
            {
                // A caret beyond the last mask slot rejects the input: strString is left as it was
                // and the caret stays.
                if (nBegin >= nMaskNb) // jumped mask and now in string
                {
                    return nBegin;
                }
                // A literal space in the mask is stepped over when the typed character is not a
                // space.
                if (vMask[nBegin] == ' ' && InsertText.Length > 0 && InsertText[0] != ' ') // skip input place with brace...
                {
                    ++nBegin;
                }
                // Optional-char slots take AM/PM letters: nNum counts the optional slots just
                // before this one, and the typed character or its upper case is compared with that
                // letter of each choice. The input is used up here, and the caret advances by the
                // number of matches.
                if (vMask[nBegin] == (int)MaskChars.cOptionalChar && InsertText.Length > 0)
                {
                    int nNum = 0;
                    while (vMask[nBegin - nNum - 1] == (int)MaskChars.cOptionalChar)
                    {
                        ++nNum;
                    }
                    int nArraySize = astrFormatChoices.Count;
                    for (int i = 0; i < nArraySize; i++)
                    {
                        if (InsertText[0] == astrFormatChoices[i][nNum])
                        {
                            strWorkingString[nBegin] = InsertText[0];
                            ++nCharsPlaced;
                        }
                        else if (InsertText.ToUpper()[0] == astrFormatChoices[i][nNum])
                        {
                            strWorkingString[nBegin] = InsertText.ToUpper()[0];
                            ++nCharsPlaced;
                        }
                    }
                    InsertText = string.Empty;
                }
                else if (!string.IsNullOrEmpty(InsertText)) // mask and string match up
                {
                    Char chInsert = InsertText[0];
                    // Searches forward for the first slot the character fits, covering the run of
                    // slots of the starting kind (literal or placeholder) plus the first slot of
                    // the other kind. With mask "##/##" and the caret on '/' at 2, typing '3'
                    // fails at 2 and lands at 3; typing a letter at 0 reaches '/', fails there and
                    // is rejected with the caret unchanged.
                    bool bIterateNonChars = vMask[nBegin] <= 0x10000;	// mask char here, but string char is not
                    int i = nBegin;
                    for (; i < nMaskNb; i++)					// now TRY and match input char to mask char
                    {
                        if (IsCharValidForMask(chInsert, vMask[i], AllowWildcards))
                        {
                            nBegin = i;
                            break; // w00t, we got one!
                        }
                        if ((bIterateNonChars ^ (vMask[i] <= 0x10000)))
                        {
                            return nBegin;
                        }
                    }
                    // Reaching the end of the mask without a fit also rejects the input.
                    if (i == nMaskNb)
                    {
                        return nBegin;
                    }
                }
            }

            // The first character was already checked by the search above; later ones are checked
            // against their own slots, and characters past the current end of the text are
            // appended.
            int nIsLength = InsertText.Length;			// insert string length
            int i1 = 0;
            for (; i1 < nIsLength; i1++)					// where placing characters
            {
                if (i1 == 0 || IsCharValidForMask(InsertText[i1], vMask[nBegin + i1], AllowWildcards))
                {
                    if (nBegin + i1 < strWorkingString.Length)
                    {
                        strWorkingString[nBegin + i1] = InsertText[i1];
                    }
                    else
                    {
                        strWorkingString.Append(InsertText[i1]);
                    }
                }
            }

            // Length of the range being replaced; slots in it after the placed input are reset to
            // the empty-mask character, which is how typing over a selection clears the rest of
            // it. Math.Max skips the -1 slot a backspace at the start produces.
            int nChange = nStrLength - nBegin - nEnd;	// amt of old string we're altering
            i1 = Math.Max(i1, -nBegin);

            for (; i1 < nChange && (nBegin + i1 < nStrLength) && (nBegin + i1 < nMaskNb); i1++)		// keep using mask chars, where
                // new string may be shorter
                strWorkingString[nBegin + i1] = TranslateChar(vMask[nBegin + i1]);
            // more string than mask
            if (i1 < nChange && nBegin + i1 < nStrLength && nBegin + i1 >= nMaskNb)
            {
                // remove characters from string			- i1 (currently end) + nBegin = end position
                strWorkingString = strWorkingString.Remove(i1 + nBegin, nChange - i1);	// - nChange left over = amt left to delete
            }

            // Pads a short string with the tail of the empty mask, so the edited string is at
            // least as long as the mask; "12" with mask "##/##" becomes "12/  ".
            int nPiece = strWorkingString.Length;
            if (nPiece < nMaskNb)						// now we got extra 'place' blank space
            {
                string Space = GetEmptyStringFromMask(vMask);
                int l = Space.Length - nPiece;
                strWorkingString.Append(Space.Substring(nPiece, l));
            }
            strString = strWorkingString.ToString();
            // New caret: just after the placed input, plus any designator letters placed in
            // optional slots.
            return nBegin + InsertText.Length + nCharsPlaced;
        }

        /// <summary>
        /// Flag variable to know when to generate the mask or not
        /// </summary>
        private bool allowGenerateMask = true;

        /// <summary>
        /// Checks that the text in the textbox match the internal mask
        /// </summary>
        /// <param name="text">Text of the textbox</param>
        /// <returns>True if text equals to internal mask</returns>
        public bool IsEmpty(string text)
        {
            // Without a pattern the field is never reported empty; date, date-time and time fields
            // receive their pattern only when GenerateMask runs, so before that they are not
            // reported empty either.
            if (string.IsNullOrEmpty(this.regexFormat))
            {
                return false;
            }

            // Builds the mask on first need; once generation has run without producing a mask, no
            // text counts as empty.
            if (this.internalMask.Length == 0)
            {
                if (this.isMaskGenerated)
                {
                    return false;
                }

                this.GenerateMask();
            }
            // Empty means the text equals the empty-mask string exactly, e.g. "  /  " for "##/##".
            if (text == this.internalMask)
            {
                return true;
            }
            return false;
        }

        private int FindFirstEmptyMaskChar(string requestedOption)
        {
            // For each i, blanks the first i+1 characters of requestedOption and returns the first
            // i at which the result is the empty mask; it returns the option's length when the
            // last character is reached or no prefix matches.
            string strSelected = string.Empty;
            string strEnding = string.Empty;

            for (int i = 0; i < requestedOption.Length; ++i)
            {
                strSelected += " ";

                if ((i + 1) != requestedOption.Length)
                {
                    strEnding = strSelected + requestedOption.Substring(i + 1, requestedOption.Length - 1 - (i + 1) + 1);
                }
                else
                {
                    return requestedOption.Length;
                }
                if (IsEmpty(strEnding))
                {
                    return i;
                }
            }
            return requestedOption.Length;
        }

        /// <summary>
		/// Returns the text presented in the textbox after applying the mask
		/// </summary>
		/// <param name="text">String wich should be masked</param>
		/// <returns>The masked string</returns>
		public string GetFieldText(string text)
		{
			if (text == null)
			{
				text = string.Empty;
			}

			// A mask not yet built is generated now, and storedValue is reset so the value is laid
			// onto a fresh empty mask.
			if (!this.isMaskGenerated)
			{
				this.GenerateMask();
				this.storedValue = string.Empty;
			}

			string newString = text;
			// With no mask the text is stored and shown unchanged.
			if (internalMask.Length == 0)
			{
				this.storedValue = newString;
				return newString;
			}

			// Token text bypasses the mask: the list is cleared and the generated flag dropped, so
			// keys and pastes act as in a plain text box and a later call can rebuild the mask.
			if (this.HasTokenOrEquivalent( newString))
			{
				this.storedValue = newString;
				this.isTokenInserted = true;
				this.maskCharArray.Clear();
				this.isMaskGenerated = false;
				return newString;
			}

			// Empty input shows the empty mask, e.g. "  /  ".
			if (newString.Length == 0)
			{
                storedValue = internalMask;
				return (storedValue);
			}

			// The first non-token value after a token forces generation back on and rebuilds the
			// mask that token mode cleared.
			if (this.isTokenInserted)
			{
				this.isTokenInserted = false;
				this.allowGenerateMask = true;
				this.isMaskGenerated = false;
				this.GenerateMask();
			}

			int nPos = 0;
			// Date and date-time values that DateTime.TryParse understands are rewritten in
			// DateTimeUtility's layout before fitting, so differently written input lands in the
			// same slots.
			if (this.FieldType == FieldType.Date || this.FieldType == FieldType.DateTime && !HasTokenOrEquivalent (newString))
			{
				DateTime date;
				if (DateTime.TryParse(newString, out date))
				{
					if (this.FieldType == FieldType.Date)
					{
						newString = DateTimeUtility.DateToAscii(new DateStruct { Year = (short)date.Year, Day = (byte)date.Day, Month = (byte)date.Month }, String.Empty);
					}
					else
					{
						newString = DateTimeUtility.DateTimeToAscii(new DateTimeStruct { Year = (short)date.Year, Day = (byte)date.Day, Month = (byte)date.Month, Hour = (byte)date.Hour, Minute = (byte)date.Minute, Second = (byte)date.Second }, String.Empty, String.Empty, false, this.includeSecondsIfTimeField);
					}
				}
			}

			// Fits the value from slot 0 with wildcards allowed, so blanks in digit slots are
			// kept.
			storedValue = this.InsertString(newString, ref nPos);
			return (storedValue);
		}

		/// <summary>
		/// Generates the mask for the current instance basing the mask on the selected FieldType property or RegEx
		/// </summary>
		public void GenerateMask()
		{
			// Runs once per reset of the flag; callers clear isMaskGenerated to force a rebuild.
			if (this.isMaskGenerated)
			{
				return;
			}

            maskCharArray.Clear();
			internalMask = string.Empty;

			if (allowGenerateMask)
			{
				// Date, date-time and time types ignore the pattern given through RegEx: it is
				// replaced by the layout from GetCustomMask and converted with MaskFromString into
				// the list cleared above.
				if (IsDate(this.fieldType) || IsDateTime(this.fieldType) || IsTime(this.fieldType))
				{
					if (IsDate(this.fieldType))
					{
						regexFormat = GetCustomMask(CustomMasks.DateMask);
					}
					else if (IsDateTime(this.fieldType))
					{
						regexFormat = GetCustomMask(CustomMasks.DateTimeMask, IncludeSecondsIfTimeField);
					}
					else if (IsTime(this.fieldType))
					{
						regexFormat = GetCustomMask(CustomMasks.TimeMask, IncludeSecondsIfTimeField);
					}
					MaskFromString(ref maskCharArray, this.regexFormat);
					this.maskGenerator.Mask = maskCharArray;
					internalMask = this.GetEmptyMaskString();
				}
				else if (this.maskGenerator.GenerateMask(this.regexFormat, this.fieldSize))
				{
                    // Other types take a copy of the ids MaskGenerator built from the pattern and
                    // field size; when generation fails the mask stays empty.
                    maskCharArray = new List<int>(this.maskGenerator.Mask);
					internalMask = this.GetEmptyMaskString();
				}
			}

			// The flag is set even when no mask was produced, so the field stays unmasked until
			// something clears the flag.
			this.isMaskGenerated = true;
		}

		private bool IsTime(FieldType fieldType)
		{
			return (fieldType == FieldType.Time);
		}

		private string GetEmptyMaskString()
		{
			// Same rule as GetEmptyStringFromMask, applied to the current maskCharArray.
			StringBuilder strRet = new StringBuilder();
			List<int> vluCur = maskCharArray;

			for (int i = 0; i < vluCur.Count; i++)
			{
				if (vluCur[i] <= 0x10000)
				{
					strRet.Append((Char)vluCur[i]);
				}
				else
					strRet.Append(' ');
			}
			return (strRet.ToString());
		}

		/// <summary>
		/// Replaces the visible string for the stored one formatted
		/// </summary>
		private string InsertString(string newString, ref int nPos)
		{
			return InsertString(newString, true, ref nPos);
		}

		private string InsertString(string newString, bool allowWildcards, ref int nPos)
		{
			// Starts from the empty mask when nothing is stored yet.
			if (storedValue.Length == 0)
			{
                storedValue = internalMask;
			}
			string strValue = storedValue;
			string input = newString;
			List<string> astrFormatChoices = new List<string>();

			if (IsDateTime(this.fieldType) || IsTime(this.fieldType))
			{
				LfMaskedField.GetDateTimeFormat(astrFormatChoices);
			}

			// Feeds the input one character at a time, each replacing the single slot at nPos
			// (nEnd is length - nPos - 1), and rejected characters leave nPos unchanged. With
			// "##/##", "1234" places 1 and 2, the 3 skips past '/', and the result is "12/34" with
			// nPos 5; "12/34" gives the same, since '/' matches its literal.
			for (int i = 0; i < input.Length; i++)
			{
				string InsertString = input.Substring(i, 1);
				nPos = FormatString(ref strValue, ref InsertString, nPos, strValue.Length - (nPos + 1), this.maskCharArray, astrFormatChoices, DeleteCommand.None, allowWildcards);
			}

			return strValue;
		}

		/// <summary>
		/// Inserts the token into the textbox
		/// </summary>
		/// <param name="token">The token</param>
		public void InsertToken(string token)
		{
			// An empty field has its whole text replaced by the token; otherwise only the
			// selection is replaced.
			if (IsEmpty(this.Text))
			{
				this.Text = token;
			}
			else
			{
				this.SelectedText = token;
			}
			this.SelectionStart = this.Text.Length;
			// Clearing the mask list makes later keys, pastes and drops behave as in a plain text
			// box; isTokenInserted is set after the Text change, so the TextChanged raised by that
			// change still sees the earlier value.
			this.maskCharArray.Clear();
			this.isTokenInserted = true;
		}

		/// <summary>
		/// Returns the mask which presents the desired type of date, time or datetime
		/// </summary>
		/// <param name="mask">The requested mask type</param>
		/// <returns>The mask</returns>
		public static string GetCustomMask(CustomMasks mask)
		{
			return GetCustomMask(mask, false);
		}

		/// <summary>
		/// Returns the mask which presents the desired type of date, time or datetime
		/// </summary>
		/// <param name="mask">The requested mask type</param>
		/// <param name="includeSeconds">Specifies if seconds are included into the mask</param>
		/// <returns>The mask</returns>
		public static string GetCustomMask(CustomMasks mask, bool includeSeconds)
		{
			switch (mask)
			{
				case CustomMasks.DateMask:
					return DateTimeUtility.MakeDateMask();
				case CustomMasks.DateTimeMask:
					return DateTimeUtility.MakeDateTimeMask(includeSeconds);
				case CustomMasks.TimeMask:
					return DateTimeUtility.MakeTimeMask(includeSeconds);
			}

			// Values other than the three listed give an empty pattern.
			return string.Empty;
		}

		/// <summary>
		/// Specifies which mask should be applied depending on the specifications of the original textbox class
		/// </summary>
		public enum CustomMasks
		{
			DateMask,
			DateTimeMask,
			TimeMask,
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_PASTE)
			{
				// With a mask active the paste message is consumed here and not passed on, so the
				// native control never inserts the raw clipboard text.
				if (this.maskCharArray.Count > 0)
				{
					this.ProcessPasteEvent();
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

		/// <summary>
		/// Set while the text holds a token instead of masked input; OnTextChanged and GetFieldText
		/// use it to decide when to rebuild the mask.
		/// </summary>
		bool isTokenInserted = false;

		protected override void InsertDragText(string dragText, int dragIndex)
		{
			// Without a mask the base class handles the drop.
			if (maskCharArray.Count == 0)
			{
				base.InsertDragText(dragText, dragIndex);
				return;
			}

			this.Focus();
			if (IsToken(dragText))
			{
				InsertToken(dragText);
				return;
			}

			// Date-time and date drops are normalized by DateTimeUtility before fitting.
			if (this.IsDateTime(FieldType))
			{
				dragText = DateTimeUtility.FormatDateTime(dragText, this.includeSecondsIfTimeField);
			}
			else if (this.IsDate(FieldType))
			{
				dragText = DateTimeUtility.FormatDate(dragText);
			}

			string input = dragText;
			string textStored = this.storedValue;
			// Fitting starts at the caret, or at 0 when the field shows only the empty mask, and
			// the whole text is selected so the result replaces it in one SelectedText assignment.
			int nPos = this.SelectionStart;

			this.SelectionStart = 0;
			this.SelectionLength = this.Text.Length;

			if (this.storedValue == this.internalMask)
			{
				nPos = 0;
			}

			// No wildcards here, so blanks in dropped text do not fill digit slots.
			textStored = this.InsertString(input, false, ref nPos);

			this.SelectedText = textStored;
			this.storedValue = textStored;

			this.SelectionLength = 0;
			this.SelectionStart = nPos;
			this.Select(nPos, 0);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// With a mask active, Delete is handled here as a forward delete against the mask, and
			// returning true marks the key as processed.
			if ((keyData == Keys.Delete) && (maskCharArray.Count > 0))
			{
				this.ProcessKeyDown(new KeyEventArgs(keyData));
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			return base.ProcessDialogKey(keyData);
		}

		private bool IsDate(FieldType fieldType)
		{
			return (fieldType == FieldType.Date);
		}

		private bool IsDateTime(FieldType fieldType)
		{
			return (fieldType == FieldType.DateTime);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Every key-down goes through ProcessKeyDown, which calls base.OnKeyDown only for the
			// keys it passes on.
			this.ProcessKeyDown(e);
		}

        protected virtual void OnBeforeProcessingKeyDown(BeforeProcessingKeyDownEventArgs e)
        {
            if (this.BeforeProcessingKeyDown != null)
            {
                this.BeforeProcessingKeyDown(this, e);
            }
        }

        private void ProcessKeyDown(KeyEventArgs e)
        {
            // Raised even when no mask is set; IsMaskBeingEnforced tells handlers whether one is.
            BeforeProcessingKeyDownEventArgs args = new BeforeProcessingKeyDownEventArgs(this, e, (maskCharArray != null && maskCharArray.Count > 0));
            this.OnBeforeProcessingKeyDown(args);
            if (args.Handled)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                return;
            }

            // F5, Ctrl+Up, Ctrl+Down, Return, NumLock and Scroll Lock go to the base handler
            // untouched.
            if (e.KeyCode == Keys.F5)
            {
                base.OnKeyDown(e);
                return;
            }

            if (e.Control)
            {
                if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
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

            // Ctrl+Shift+5 inserts "%" as a token.
            if (e.KeyCode == Keys.D5 && e.Control && e.Shift)
            {
                InsertToken("%");
                return;
            }

            // Escape only collapses a selection, leaving the caret at its end; the key is not
            // passed on.
            if (e.KeyCode == Keys.Escape)
            {
                if (this.SelectionLength > 0)
                {
                    this.Select((int)(this.SelectionStart + this.SelectionLength), 0);
                }
                return;
            }

            // Ctrl+Space is marked handled without changing the text.
            if (e.KeyCode == Keys.Space && e.Control)
            {
                e.Handled = true;
                return;
            }

            if (this.maskCharArray.Count == 0)
            {
                base.OnKeyDown(e);
                return;
            }

            List<int> vluCur = this.maskCharArray;

            bool bIsControlX = (e.Control && Keys.X == e.KeyCode);
            int nKey = (int)e.KeyCode;
            DeleteCommand delCommand = DeleteCommand.None;

            // Back and Delete become delete commands with nKey 0; other key codes below 47 except
            // Space (32), such as Left (37), Home (36) or Shift (16), go to the base handler so
            // caret movement and modifiers work as usual.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete) // delete, plus back
            {
                if (e.KeyCode == Keys.Back)
                {
                    delCommand = DeleteCommand.Back;
                }
                else
                {
                    delCommand = DeleteCommand.Forward;
                }

                nKey = 0;
            }
            else if (nKey < 47 && nKey != 32) // part that makes this NOT a Ctrl+V, Ctrl+N, Ctrl+O, etc
            {
                base.OnKeyDown(e);			// from here (except for space bar or others greater than 47)
                return;
            }

            // Builds a Win32 key-state table with the high bit set for VK_SHIFT (0x10) and
            // VK_CONTROL (0x11), so ToUnicode turns the key code into the character the keyboard
            // layout gives with those modifiers.
            byte[] keystate = new byte[256];
            if (e.Shift)
            {
                keystate[0x10] = 0xFF;
            }
            if (e.Control)
            {
                keystate[0x11] = 0xFF;
            }

            StringBuilder sb = new StringBuilder(64);
            WinAPI.ToUnicode((uint)nKey, 0, keystate, sb, 64, 0);

            // Control combinations other than Ctrl+X stop here: the text is unchanged, and the key
            // is neither marked handled nor passed to base.OnKeyDown.
            if (!e.Control || bIsControlX)		// control key is ok if not combined with others, so this does worky work
            {
                List<string> astrFormatChoices = new List<string>();

                if (this.IsDateTime(this.FieldType) || this.IsTime(this.FieldType))
                {
                    LfMaskedField.GetDateTimeFormat(astrFormatChoices);
                }

                // Space in an empty date, date-time or time field fills in the current value from
                // LfCalendar's calendar, formatted by DateTimeUtility; the time variant uses the
                // culture's long time pattern when seconds are included.
                if ((IsTime(this.fieldType) || IsDate(this.fieldType) || IsDateTime(this.fieldType)) && e.KeyCode == Keys.Space && IsEmpty(this.Text))
                {
                    DateTime now = Obnevio.Globalization.LfCalendar.CurrentCalendarNow;
                    System.Globalization.Calendar cal = Obnevio.Globalization.LfCalendar.CurrentCalendar;


                    string dateString = string.Empty;
                    if (IsDateTime(this.fieldType))
                    {
                        dateString = DateTimeUtility.DateTimeToAscii(new DateTimeStruct { Month = (byte)cal.GetMonth(now), Year = (short)cal.GetYear(now), Day = (byte)cal.GetDayOfMonth(now), Hour = (byte)cal.GetHour(now), Minute = (byte)cal.GetMinute(now), Second = (byte)cal.GetSecond(now) }, null, null, false, includeSecondsIfTimeField);
                    }
                    else if (IsDate(this.fieldType))
                    {
                        dateString = DateTimeUtility.DateToAscii(new DateStruct { Day = (byte)cal.GetDayOfMonth(now), Month = (byte)cal.GetMonth(now), Year = (short)cal.GetYear(now) }, null);
                    }
                    else if (IsTime(this.fieldType))
                    {
                        DateTimeStruct tempStruct = new DateTimeStruct { Month = (byte)cal.GetMonth(now), Year = (short)cal.GetYear(now), Day = (byte)cal.GetDayOfMonth(now), Hour = (byte)cal.GetHour(now), Minute = (byte)cal.GetMinute(now), Second = (byte)cal.GetSecond(now) };
                        string timeFormatOverride = null;
                        if (IncludeSecondsIfTimeField)
                        {
                            timeFormatOverride = System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern;
                        }
                        dateString = DateTimeUtility.DateTimeToAscii(tempStruct, null, timeFormatOverride, true, includeSecondsIfTimeField);
                    }

                    string originalText = this.Text;
                    // With the caret at 0, ReplacePartOfString returns dateString itself, which
                    // becomes both Text and storedValue.
                    base.SelectionStart = 0;
                    originalText = LfMaskedField.ReplacePartOfString(originalText, dateString, this);
                    this.storedValue = originalText;
                    this.Text = originalText;
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }

                string strChar = sb.ToString();
                string valueStored = this.storedValue;

                //================================================================================
                // Needed by the formatting to know about the text around cursor position
                //================================================================================

                if (IsEmpty(valueStored) && this.SelectionStart == this.Text.Length)
                {
                    this.SelectionStart = 0;
                }

                string strSelection = this.SelectedText;

                if (IsEmpty(valueStored) && this.SelectionStart == this.Text.Length)
                {
                    this.SelectionStart = 0;
                }

                int nCursorStart = this.SelectionStart;

                // Counts the characters after the selection, the form FormatString expects for
                // nEnd.
                int nCursorEnd = (this.Text.Length - (this.SelectionLength + this.SelectionStart));

                //================================================================================
                // Special processing to take care of ctrl-x
                //================================================================================
                if (bIsControlX)
                {
                    // Ctrl+X copies the selection to the clipboard and then clears it as a forward
                    // delete with no input; because a selection exists, FormatString resets the
                    // whole range to the empty mask. With nothing selected the key does nothing.
                    if (String.IsNullOrEmpty(strSelection))
                    {
                        return;
                    }
                    Clipboard.SetText(strSelection);
                    strChar = string.Empty;
                    delCommand = DeleteCommand.Forward;
                }

                //================================================================================
                // Uses the mask to handle how text should be entered into the textbox after
                // the current keyevent is finished
                //================================================================================
                nCursorStart = FormatString(ref valueStored, ref strChar, nCursorStart, nCursorEnd, vluCur, astrFormatChoices, delCommand, false);

                //================================================================================
                // Actually set the text of the control
                //================================================================================
                this.Text = valueStored;
                // Text is assigned before storedValue, so handlers of the TextChanged raised by
                // that assignment still see the previous storedValue.
                storedValue = valueStored;

                //================================================================================
                // Make sure to fix the cursor back to where it should be
                //================================================================================
                if (nCursorStart < 0)
                {
                    // A backspace at slot 0 makes FormatString return -1; the caret is clamped to
                    // the start.
                    nCursorStart = 0;
                }

                this.Select(nCursorStart, 0);

                // SuppressKeyPress keeps the native control from also inserting the typed
                // character.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
		/// Processes paste events
		/// </summary>
		private void ProcessPasteEvent()
		{
			// A read-only mask ignores the paste entirely.
			if (this.ReadOnlyMask)
			{
				return;
			}

			if (Clipboard.ContainsText())
			{
				string newValue = Clipboard.GetText();
				// Clipboard text that counts as a token goes in through InsertToken, which turns
				// on token mode.
				if (HasTokenOrEquivalent(newValue))
				{
					this.InsertToken(newValue);
				}
				else 
				{
					// fieldType is tested here with bit masks, and matching values are normalized
					// by DateTimeUtility first.
					if ((this.fieldType & Obnevio.ComponentModel.FieldType.DateTime) == Obnevio.ComponentModel.FieldType.DateTime)
					{
						newValue = DateTimeUtility.FormatDateTime(newValue, this.includeSecondsIfTimeField);
					}
					else if ((this.fieldType & Obnevio.ComponentModel.FieldType.Date) == Obnevio.ComponentModel.FieldType.Date)
					{
						newValue = DateTimeUtility.FormatDate(newValue);
					}

					string input = newValue;
					string textStored = this.storedValue;
					// Fitting starts at the caret without wildcards; the whole text is then
					// replaced in one SelectedText assignment and the caret placed after the last
					// placed character.
					int nPos = this.SelectionStart;

					this.SelectionStart = 0;
					this.SelectionLength = this.Text.Length;

					textStored = this.InsertString(input, false, ref nPos);

					this.SelectedText = textStored;
					this.storedValue = textStored;

					this.SelectionLength = 0;
					this.SelectionStart = nPos;
					this.Select(nPos, 0);
				}
			}
		}

		public void LoadMask()
		{
			// Assigns the current value to itself so it is fitted again through GetFieldText (a
			// text equal to the empty mask reads back as "" and shows the empty mask again);
			// loadingMask keeps OnTextChanged from touching token state or raising UserEnteredData
			// meanwhile.
			this.loadingMask = true;
			this.FieldValue = this.FieldValue;
			this.loadingMask = false;
		}
		bool loadingMask = false;

		[Browsable(false)]
		public bool MaskShouldBeLoaded
		{
			get
			{
				// True while no mask has been built although a pattern, or a date, date-time or
				// time type, would produce one.
				return (!this.isMaskGenerated
				&& (!string.IsNullOrEmpty(this.regexFormat) || IsDate(fieldType) || IsDateTime(fieldType) || IsTime(fieldType)));
			}
		}

		protected override void SetText(string text)
		{
			// Text arriving through the base class's SetText is routed through FieldValue, so it
			// is masked like any assigned value.
			this.FieldValue = text;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (!loadingMask)
			{
				// Leaves token mode when the text is cleared, or when strict handling is on and no
				// token remains: the mask is rebuilt and shown empty with the caret at 0. The
				// flags are cleared before Text is set, so the nested TextChanged from that
				// assignment does not repeat the reset.
				if (isTokenInserted && (string.IsNullOrEmpty(this.Text) || (this.strictTokenHandling && !HasTokenOrEquivalent( this.Text))))
				{
					this.isTokenInserted = false;
					this.isMaskGenerated = false;
					this.GenerateMask();
                    this.Text = GetFieldText( string.Empty);
                    this.SelectionStart = 0;
                }

				// After generation was switched off, clearing the text switches it back on when
				// resetGenerateMaskOnEmpty is set, and the rebuilt empty mask is shown.
				if (!this.allowGenerateMask && string.IsNullOrEmpty(this.Text) && this.resetGenerateMaskOnEmpty)
				{
					this.allowGenerateMask = true;
					this.isMaskGenerated = false;
					this.GenerateMask();
                    this.Text = GetFieldText(string.Empty);
                    this.SelectionStart = 0;
                }

				// UserEnteredData is raised on every text change outside LoadMask, including the
				// changes this control makes itself.
				if (this.UserEnteredData != null)
				{
					this.UserEnteredData(this, EventArgs.Empty);
				}
			}

			base.OnTextChanged(e);
		}

		[Browsable(false)]
		public bool HandleTokenInsert
		{
			// True while a mask is enforced.
			get { return (this.maskCharArray != null) && (this.maskCharArray.Count != 0);  }
		}

		public bool IsToken(string token)
		{
			return HasTokenOrEquivalent(token);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Date and time text that parses is redrawn with the current culture's short date and
			// short or long time patterns (long when seconds are included), then fitted to the
			// mask; Text is assigned only when the result differs, which avoids an extra
			// TextChanged.
			if (this.FieldType == FieldType.Time || this.FieldType == FieldType.Date || this.FieldType == FieldType.DateTime)
			{
				DateTime d;
				if (DateTime.TryParse(this.Text, out d))
				{
					string dateString = string.Empty;
                    switch (FieldType)
                    {
                        case FieldType.Time:
                            if (IncludeSecondsIfTimeField)
                            {
                                dateString = d.ToLongTimeString();
                            }
                            else
                            {
                                dateString = d.ToShortTimeString();
                            }
                            break;
                        case FieldType.Date:
                            dateString = d.ToShortDateString();
                            break;
                        case FieldType.DateTime:
                            if (includeSecondsIfTimeField)
                            {
                                dateString = string.Format("{0} {1}", d.ToShortDateString(), d.ToLongTimeString());
                            }
                            else
                            {
                                dateString = string.Format("{0} {1}", d.ToShortDateString(), d.ToShortTimeString());
                            }
                            break;
                    }
				
                
					dateString = this.GetFieldText(dateString);
					if (this.Text != dateString)
					{
						this.Text = dateString;
					}
				}
			}

			// ValidateData is raised on every focus loss, after any reformatting.
			this.OnValidateData();
			base.OnLostFocus(e);
		}

		public event EventHandler UserEnteredData;

		[Browsable(false)]
		public virtual bool SupportsTokens
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the value of the Field
		/// </summary>
		/// <value>An object</value>
		/// <remarks>The type of the returned value matches the FieldType of the Field object</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public virtual object FieldValue
		{
			get 
			{
				// Text equal to the empty mask reads back as ""; anything else is returned raw,
				// literal characters included.
				if (!IsEmpty(this.Text))
				{
					return this.Text;
				}
				return string.Empty;
			}
			set
			{
				// Clearing storedValue makes GetFieldText lay the value onto a fresh empty mask
				// instead of over the old text; a non-string value becomes null and so shows the
				// empty mask.
				storedValue = string.Empty;
				this.Text = GetFieldText(value as string);
            }
        }

		[Browsable(false)]
		public string MaskAsString
		{
			get { return this.internalMask; }
		}

		protected virtual void OnValidateData()
		{
			if (ValidateData != null)
			{
				this.ValidateData(this, EventArgs.Empty);
			}
		}

        protected virtual void OnUserEnteredData()
		{
			if (UserEnteredData != null)
			{
				this.UserEnteredData(this, EventArgs.Empty);
			}
		}

		public event EventHandler ValidateData;

		#region ICommandControl Members

		bool ICommandControl.ProcessCommandKey(Keys keydata)
		{
			
			// Handles Ctrl+A, Ctrl+Z and Ctrl+Y on the base text box and returns true for them;
			// any other key returns false so the caller can process it.
			if (keydata == (Keys.A | Keys.Control)) 
			{
				base.SelectAll();
				return true;
			}

			if (keydata == (Keys.Z | Keys.Control))
			{
				base.Undo();
				return true;
			}

			if (keydata == (Keys.Y | Keys.Control))
			{
				base.Undo();
				return true;
			}

			return false;
		}

		#endregion
    }
}
