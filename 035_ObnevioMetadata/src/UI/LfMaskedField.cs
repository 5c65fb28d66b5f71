/*
 * Keeps a text box's contents shaped by a character mask: a list of ints in which entries up to
 * 65536 are literal characters and larger entries are MaskChars codes that stand for a class of
 * characters. GenerateMask builds that list either from RegEx through MaskGenerator or, for date,
 * date-time and time fields, from the current calendar's mask string through MaskFromString, and
 * renders it as m_internalmask, the text of an empty field. Typed keys, pastes, drops and
 * FieldValue assignments all go through FormatString, which overwrites positions of m_storedvalue
 * and returns the next caret position. Text holding a "%(...)" token clears the mask, which is
 * rebuilt once the text is emptied. Date-based fields keep their value in actualDateFieldValue
 * apart from the shown text and reformat it on focus changes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Properties;
using Obnevio.Metadata.Token;

#endregion Using Directives

namespace Obnevio.Metadata.UI
{
	/// <summary>
	/// Mask editing takes the place of TextBox's own insertion: applied keystrokes are marked
	/// handled and suppressed, and pastes are caught at the window-message level.
	/// </summary>
	public class LfMaskedField : DragDropTextBox, IInsertToken, IFieldControl, ICommandControl
	{
		/// <summary>
		/// Tells FormatString whether the edit deletes forward (Delete or cut), deletes backward
		/// (Backspace) or inserts.
		/// </summary>
		private enum DeleteCommand
		{
			None,
			Forward,
			Back
		}

		/// <summary>
		/// Carries which date part is meant, an optional date and a writable Result string, which
		/// starts as null.
		/// </summary>
		public class GetDateEventArgs : EventArgs<CustomMasks>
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

		public class GetCustomMaskEventArgs : EventArgs<CustomMasks>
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

		/// <summary>
		/// Names one of the three date-related masks.
		/// </summary>
		public enum CustomMasks
		{
			DateMask,

			DateTimeMask,

			TimeMask
		}

		/// <summary>
		/// When false, GenerateMask leaves the mask empty, so the control acts as a plain text box;
		/// OnTextChanged sets it back to true when the text is emptied and resetGenerateMaskOnEmpty
		/// is set.
		/// </summary>
		private bool allowGenerateMask = true;

		private bool resetGenerateMaskOnEmpty = true;
		/// <summary>
		/// Source pattern for the mask. For date-based types GenerateMask overwrites it with the
		/// calendar's mask string.
		/// </summary>
		private string m_RegEx;
		/// <summary>
		/// Stops GenerateMask from running again; it is set even when no mask was produced, so a
		/// retry needs it cleared first.
		/// </summary>
		private bool m_Generated;
		private int m_FieldSize;
		/// <summary>
		/// The mask rendered with literals in place and spaces for code positions; text equal to it
		/// counts as empty, and it is empty when there is no mask.
		/// </summary>
		private string m_internalmask;
		/// <summary>
		/// Working copy of the masked text that edits are applied to before Text is set from it.
		/// </summary>
		private string m_storedvalue;
		private ObnevioFieldFormat fieldFormat;
		private ObnevioFieldType fieldType;
		private string fieldFormatPattern;
		/// <summary>
		/// An empty list means no mask, and the key, paste and drop handlers then fall back to
		/// TextBox behaviour.
		/// </summary>
		private List<int> m_Mask;
		private bool m_bReadOnly;
		/// <summary>
		/// For date-based types, the value FieldValue returns in place of Text.
		/// </summary>
		private string actualDateFieldValue;
		/// <summary>
		/// Set while OnLostFocus rewrites Text, so OnTextChanged does not copy the reformatted text
		/// into actualDateFieldValue.
		/// </summary>
		private bool isLosingFocus;
		/// <summary>
		/// Set while the FieldValue setter writes Text, for the same reason as isLosingFocus.
		/// </summary>
		private bool dontUpdateActualValue;
		private MaskGenerator m_Generator;
		/// <summary>
		/// Set when a token replaced the mask; OnTextChanged rebuilds the mask once the text
		/// becomes empty again.
		/// </summary>
		private bool m_TokenInserted;
		/// <summary>
		/// While LoadMask reassigns FieldValue, OnTextChanged skips its mask resets and does not
		/// raise UserEnteredData.
		/// </summary>
		private bool loadingMask;

		public LfMaskedField()
		{
			this.m_Generator = new MaskGenerator();
			this.m_Mask = new List<int>();
			this.m_RegEx = string.Empty;
			this.m_internalmask = string.Empty;
			this.m_storedvalue = string.Empty;
			// Drops must reach the control for the InsertDragText override to run.
			base.AllowDrop = true;
		}

        [DefaultValue("")]
		public string RegEx
		{
			[DebuggerStepThrough]
			get
			{
				return this.m_RegEx;
			}
			[DebuggerStepThrough]
			set
			{
				this.m_RegEx = value;
				this.m_Generated = false;
			}
		}

		/// <summary>
		/// Writable so callers can force GenerateMask to rebuild, as ProcessKeyDown does by setting
		/// it to false.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsGenerated
		{
			get
			{
				return this.m_Generated;
			}
			set
			{
				this.m_Generated = value;
			}
		}

        /// <summary>
        /// Passed to MaskGenerator.GenerateMask together with RegEx for non-date fields.
        /// </summary>
        [DefaultValue(0)]
		public int FieldSize
		{
			[DebuggerStepThrough]
			get
			{
				return this.m_FieldSize;
			}
			[DebuggerStepThrough]
			set
			{
				this.m_FieldSize = value;
			}
		}
        /// <summary>
        /// Within this class only ProcessPasteEvent reads it; when true, pastes are dropped.
        /// </summary>
        [DefaultValue(false)]
		public bool ReadOnlyMask
		{
			[DebuggerStepThrough]
			get
			{
				return this.m_bReadOnly;
			}
			[DebuggerStepThrough]
			set
			{
				this.m_bReadOnly = value;
			}
		}

        [DefaultValue(ObnevioFieldType.String)]
		public ObnevioFieldType FieldType
		{
			[DebuggerStepThrough]
			get
			{
				return this.fieldType;
			}
			[DebuggerStepThrough]
			set
			{
				this.fieldType = value;
			}
		}

        [DefaultValue(ObnevioFieldFormat.None)]
		public ObnevioFieldFormat FieldFormat
		{
			[DebuggerStepThrough]
			get
			{
				return this.fieldFormat;
			}
			[DebuggerStepThrough]
			set
			{
				this.fieldFormat = value;
			}
		}

		[DefaultValue("")]
		public string FieldFormatPattern
		{
			[DebuggerStepThrough]
			get
			{
				return this.fieldFormatPattern;
			}
			[DebuggerStepThrough]
			set
			{
				this.fieldFormatPattern = value;
			}
		}

		public bool AllowGenerateMask
		{
			get
			{
				return this.allowGenerateMask;
			}
			set
			{
				this.allowGenerateMask = value;
			}
		}

		public bool ResetAllowGenerateMaskOnEmpty
		{
			get
			{
				return this.resetGenerateMaskOnEmpty;
			}
			set
			{
				this.resetGenerateMaskOnEmpty = value;
			}
		}

		/// <summary>
		/// Checks whether or not the current FieldType is Date.
		/// </summary>
		/// <returns>True if the current FieldType is Date, false otherwise.</returns>
		private bool IsDate()
		{
			return this.fieldType == ObnevioFieldType.Date;
		}

		/// <summary>
		/// Checks whether or not the current FieldType is DateTime.
		/// </summary>
		/// <returns>True if the current FieldType is DateTime, false otherwise.</returns>
		private bool IsDateTime()
		{
			return this.fieldType == ObnevioFieldType.DateTime;
		}

		/// <summary>
		/// Checks whether or not the current FieldType is Time.
		/// </summary>
		/// <returns>True if the current FieldType is Time, false otherwise.</returns>
		private bool IsTime()
		{
			return this.fieldType == ObnevioFieldType.Time;
		}

		/// <summary>
		/// Checks whether or not the current FieldType is DateTime, Time or Date.
		/// </summary>
		/// <returns>True if the current FieldType is DateTime, Time or Date.</returns>
		private bool IsDateOrDateTimeOrTime()
		{
			return this.IsDate() || this.IsDateTime() || this.IsTime();
		}

        /// <summary>
        /// Lazily generates the mask the first time, and once it has been generated with no result,
        /// reports false. Any difference from the empty mask counts as content. Example: a mask
        /// built from "##/##" renders as "  /  ", so that exact text is empty and " 1/  " is not.
        /// </summary>
        public bool IsEmpty(string text)
		{
			if (String.IsNullOrEmpty(this.m_RegEx))
			{
				return false;
			}
            
			if (this.m_internalmask.Length == 0)
			{
				if (this.m_Generated)
				{
					return false;
				}
				this.GenerateMask();
			}
			return (text == this.m_internalmask);
		}


        /// <summary>
        /// Parses with the current culture and rewrites the value in the canonical form of the
        /// field's type; empty-mask text, unparsable text and non-date types come back unchanged.
        /// </summary>
        private string FormatDateTime(string datetime)
        {
            if (IsEmpty(datetime))
            {
                return datetime;
            }
            
			DateTime result;
			if (DateTimeUtility.TryParse(datetime, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
			{
				if (this.IsDateTime())
				{
					return this.GetDateTimeText(result);
				}
				if (this.IsDate())
				{
					return this.GetDateText(result);
				}
				if (this.IsTime())
				{
					return this.GetTimeText(result);
				}
			}
			return datetime;
		}

		/// <summary>
		/// The two choices are compared by FormatString, one character at a time, against keys
		/// typed into OtherThing positions.
		/// </summary>
		private static void GetDateTimeFormat(List<string> formatChoices)
		{
			formatChoices.Clear();
			formatChoices.Add(DateTimeUtility.AMFormat);
			formatChoices.Add(DateTimeUtility.PMFormat);
		}

        /// <summary>
        /// Literal entries show as themselves and code entries as a space, matching the empty mask
        /// rendering.
        /// </summary>
        private static char TranslateChar(int input)
		{
			if (input <= 65536)
			{
				return (char)input;
			}
			return ' ';
		}

		/// <summary>
		/// Static counterpart of GetEmptyMaskString for any mask; FormatString uses it to pad a
		/// result shorter than the mask.
		/// </summary>
		public static string GetEmptyStringFromMask(List<int> mask)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < mask.Count; i++)
			{
				int maskEntry = mask[i];
				if (maskEntry <= 65536)
				{
					builder.Append((char)maskEntry);
				}
				else
				{
					builder.Append(' ');
				}
			}
			return builder.ToString();
		}

        /// <summary>
        /// A literal entry accepts only its own character, and a code accepts a character class. D
        /// takes whitespace only when AllowWildcards is true, which holds on the GetFieldText path
        /// and not for keys, pastes or drops. Nine also accepts '_'. OtherThing accepts nothing
        /// here, because its positions are filled through the format choices in FormatString.
        /// Unknown codes accept anything.
        /// </summary>
        private static bool IsCharValidForMask(char chTest, int nMask, bool AllowWildcards)
		{
			if (nMask <= 65536)
			{
				return chTest == (char)nMask;
			}
			MaskChars maskChars = (MaskChars)nMask;
			if (maskChars == MaskChars.Nine && chTest == '_')
			{
				return true;
			}
			bool isWhiteSpace = Char.IsWhiteSpace(chTest);
			switch (maskChars)
			{
			case MaskChars.D:
				return Char.IsDigit(chTest) || (AllowWildcards && isWhiteSpace);
			case MaskChars.A:
				return Char.IsLetter(chTest);
			case MaskChars.C:
			case MaskChars.Nine:
				return Char.IsLetterOrDigit(chTest);
			case MaskChars.Ampersthing:
				return Char.IsControl(chTest);
			case MaskChars.GraphThing:
				return WinAPI._iswgraph((char)chTest) != 0;
			case MaskChars.L:
				return Char.IsLower(chTest);
			case MaskChars.U:
				return Char.IsUpper(chTest);
			case MaskChars.PrintThing:
				return WinAPI._istprint((char)chTest) != 0;
			case MaskChars.Exclaim:
				return Char.IsPunctuation(chTest);
			case MaskChars.Space:
			case MaskChars.P:
				return Char.IsWhiteSpace(chTest);
			case MaskChars.N:
				return Char.IsNumber(chTest);
			case MaskChars.OtherThing:
				return false;
			default:
                return true;
            }
		}

		/// <summary>
		/// Picks its branch by where the caret sits against the middle of OriginalText;
		/// ProcessKeyDown sets SelectionStart to 0 before calling, and 0 is below length / 2 + 1
		/// for any length.
		/// </summary>
		private static string ReplacePartOfString(string OriginalText, string NewText, TextBox textbox)
		{
			bool caretPastMiddle = true;
			int overlap = Math.Min(NewText.Length, OriginalText.Length);
			int originalLength = OriginalText.Length;
			if (textbox.SelectionStart < originalLength / 2 + 1)
			{
				caretPastMiddle = false;
			}
			if (caretPastMiddle)
			{
				NewText += OriginalText.Substring(overlap, OriginalText.Length - overlap + 1);
			}
			else
			{
				NewText.Insert(0, OriginalText.Substring(0, originalLength - overlap));
			}
			return NewText;
		}

		/// <summary>
		/// Appends to mask without clearing it: '#' becomes a D code, '?' an OtherThing code, and
		/// every other character a literal. Example: "##:## ??" gives D, D, ':', D, D, ' ',
		/// OtherThing, OtherThing.
		/// </summary>
		public static void MaskFromString(ref List<int> mask, string format)
		{
            char c = '\0';
            int length = format.Length;
            for (int i = 0; i < length; i++)
            {
                c = format[i];
                if (c == '#')
                {
                    mask.Add((int)MaskChars.D);
                }
                else
                {
                    if (c == '?')
                    {
                        mask.Add((int)MaskChars.OtherThing);
                    }
                    else
                    {
                        mask.Add(c);
                    }
                }
            }
		}

		/// <summary>
		/// strString is the current text, nBegin the caret and nEnd the count of characters after
		/// the selection, so the range [nBegin, length - nEnd) gets replaced. The inserted text is
		/// written over that range, the rest of the range goes back to the empty mask, and the
		/// return value is the new caret. InsertString passes a single character per call.
		/// </summary>
		private static int FormatString(ref string strString, ref string Insert, int nBegin, int nEnd, List<int> vMask, List<string> astrFormatChoices, DeleteCommand delCommand, bool AllowWildcards)
		{
			StringBuilder result = new StringBuilder(strString);
			string chars = Insert;
			int nOldTextLen = result.Length;
			int nMaskLen = vMask.Count;
			int nDateStringChange = 0;
			if (delCommand != DeleteCommand.None)
			{
				// A delete with no selection first widens the empty range. Delete skips positions
				// that already show their empty mask character and takes in the first filled one.
				// Example: mask "##/##", text "12/34", caret 2: '/' matches, '3' does not, so nEnd
				// drops from 3 to 1, the range "/3" resets, and the result is "12/ 4" with the
				// caret at 2.
				if (nOldTextLen - nEnd == nBegin)
				{
					if (delCommand == DeleteCommand.Forward)
					{
						int nScanEnd = Math.Min(nOldTextLen, nMaskLen);
                        for (int i = nBegin; i < nScanEnd; i++)
                        {
                            if (TranslateChar(vMask[i])  != result[i])
                            {
                                nEnd -= i - nBegin;
                                break;
                            }
                        }
						nEnd--;
					}
					else
					{
						// Backspace takes in the character left of the caret. Over a literal this
						// just moves the caret: "12/34" with the caret at 3 resets '/' to itself
						// and returns 2.
						nBegin--;
					}
				}
			}
			else
			{
				// A caret at or past the mask's end accepts nothing, and the caret stays put.
				if (nBegin >= nMaskLen)
				{
					return nBegin;
				}
				// A literal space in the mask is stepped over unless the typed character is itself
				// a space.
				if (vMask[nBegin] == ' ' && chars.Length > 0 && chars[0] != ' ')
				{
					nBegin++;
				}
				// OtherThing positions are filled from the format choices. nLeft counts the
				// OtherThing entries just before the caret, which gives the offset into each
				// choice string. Every choice that has the typed character at that offset writes
				// it and adds one to the caret move. chars is emptied so the write loop below does
				// nothing.
				if (vMask[nBegin] == (int)MaskChars.OtherThing && chars.Length > 0)
				{
					int nLeft;
					for (nLeft = 0; vMask[nBegin - nLeft - 1] == (int)MaskChars.OtherThing; nLeft++)
					{
					}
					int nNumChoices = astrFormatChoices.Count;
					for (int i = 0; i < nNumChoices; i++)
					{
						if (chars[0] == astrFormatChoices[i][nLeft])
						{
							result[nBegin] = chars[0];
							nDateStringChange++;
						}
					}
					chars = string.Empty;
				}
				else
				{
					// Searches forward for the first position that accepts the character, and
					// gives up at the first change between literal and code positions. With mask
					// "##/##" and the caret on '/', typing '3' lands at 3, typing '/' at a code
					// position jumps onto the '/', and typing 'x' at 0 is rejected at the '/'.
					if (!string.IsNullOrEmpty(chars))
					{
						char chTest = chars[0];
						bool startIsLiteral = vMask[nBegin] <= 65536;
						int j;
						for (j = nBegin; j < nMaskLen; j++)
						{
							if (IsCharValidForMask(chTest, vMask[j], AllowWildcards))
							{
								nBegin = j;
								break;
							}
							if (startIsLiteral ^ (vMask[j] <= 65536))
							{
								return nBegin;
							}
						}
						if (j == nMaskLen)
						{
							return nBegin;
						}
					}
				}
			}
			int nNewLen = chars.Length;
			int nOffset = 0;
			// The first character was already placed by the search. Later characters are written
			// only where their own position accepts them, but the offset still advances past
			// rejected ones, and positions beyond the current text are appended.
			for (; nOffset < nNewLen; nOffset++)
			{
				if (nOffset == 0 || IsCharValidForMask(chars[nOffset], vMask[nBegin + nOffset], AllowWildcards))
				{
					if (nBegin + nOffset < result.Length)
					{
						result[nBegin + nOffset] = chars[nOffset];
					}
					else
					{
						result.Append(chars[nOffset]);
					}
				}
			}
			// nLen is the length of the replaced range. The part not overwritten by the insert is
			// reset to the mask literals, or blanks, so deleted text goes back to the empty
			// pattern.
			int nLen = nOldTextLen - nBegin - nEnd;
			// Backspace at caret 0 leaves nBegin at -1; starting the reset at -nBegin skips the
			// negative index.
			nOffset = Math.Max(nOffset, -nBegin);
			while (nOffset < nLen && nBegin + nOffset < nOldTextLen && nBegin + nOffset < nMaskLen)
			{
				result[nBegin + nOffset] = TranslateChar(vMask[nBegin + nOffset]);
				nOffset++;
			}
			// When the replaced range runs past the mask's end, the reset loop stops there and the
			// rest of the range is removed instead.
			if (nOffset < nLen && nBegin + nOffset < nOldTextLen && nBegin + nOffset >= nMaskLen)
			{
				result = result.Remove(nOffset + nBegin, nLen - nOffset);
			}
			int nResultLen = result.Length;
			if (nResultLen < nMaskLen)
			{
				string emptyStringFromMask = LfMaskedField.GetEmptyStringFromMask(vMask);
				int nSubstringLen = emptyStringFromMask.Length - nResultLen;
				result.Append(emptyStringFromMask.Substring(nResultLen, nSubstringLen));
			}
			strString = result.ToString();
			// nDateStringChange counts OtherThing matches. A character that matches several format
			// choices moves the caret more than once.
			return nBegin + chars.Length + nDateStringChange;
		}

        /// <summary>
        /// Line breaks are normalised by first turning "\r\n" into "\n", so existing pairs are not
        /// doubled. The input then takes one of five paths: no mask keeps the raw text; tokens drop
        /// the mask; empty text becomes the empty mask; date-based types are parsed and
        /// reformatted; anything else is typed into the empty mask from position 0.
        /// </summary>
        private string GetFieldText(string text)
		{
            if (text == null)
            {
                text = string.Empty;
            }

            text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

			if (!this.m_Generated)
			{
				this.GenerateMask();
				this.m_storedvalue = string.Empty;
			}
			if (this.m_internalmask.Length == 0)
			{
				this.m_storedvalue = text;
				return text;
			}
			else if (TokenParser.HasTokens(text))
			{
				this.m_storedvalue = text;
				this.m_TokenInserted = true;
				// Clearing the mask and m_Generated lets OnTextChanged rebuild it once the token
				// text is removed.
				this.m_Mask.Clear();
				this.m_Generated = false;
				return text;
			}
			if (text.Length == 0)
			{
				this.m_storedvalue = this.m_internalmask;
				return this.m_storedvalue;
			}
			int nPos = 0;
            if (this.IsDateOrDateTimeOrTime() && !LfMaskedField.IsToken(text))
			{
				DateTime result;
				if (DateTimeUtility.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
				{
					if (this.IsDate())
					{
						text = this.GetDateText(result);
					}
					else if (this.IsDateTime())
					{
						text = this.GetDateTimeText(result);
					}
					else
					{
						text = this.GetTimeText(result);
					}
					// The FieldValue setter nulls this first, so the reformatted parse is recorded
					// only on the first pass; on a parse failure it stays null and the setter
					// stores the raw string.
					if (actualDateFieldValue == null)
					{
						actualDateFieldValue = text;
					}
				}
				this.m_storedvalue = actualDateFieldValue ?? string.Empty;
				return text;
			}
			this.m_storedvalue = this.InsertString(text, ref nPos);
			return this.m_storedvalue;
		}

		/// <summary>
		/// For date-based types the calendar's mask string replaces RegEx and is parsed with
		/// MaskFromString. Other types ask MaskGenerator to build one from RegEx and FieldSize, and
		/// a false result leaves the mask empty. m_Generated is set in every case, so callers reset
		/// it to force a rebuild.
		/// </summary>
		public void GenerateMask()
		{
			if (this.m_Generated)
			{
				return;
			}
			this.m_Mask.Clear();
			this.m_internalmask = string.Empty;
			if (AllowGenerateMask)
			{
				if (this.IsDateOrDateTimeOrTime())
				{
					if (this.IsDate())
					{
						this.m_RegEx = ObnevioCalendar.CurrentLfCalendar.GetDateMask();
					}
					else if (this.IsDateTime())
					{
						this.m_RegEx = ObnevioCalendar.CurrentLfCalendar.GetDateTimeMask();
					}
					else if (this.IsTime())
					{
						this.m_RegEx = ObnevioCalendar.CurrentLfCalendar.GetTimeMask();
					}
					MaskFromString(ref m_Mask, this.m_RegEx);
					this.m_Generator.Mask = this.m_Mask;
					this.m_internalmask = this.GetEmptyMaskString();
				}
				else if (this.m_Generator.GenerateMask(this.m_RegEx, this.m_FieldSize))
				{
					// Takes a new list copied from the generator's mask.
					this.m_Mask = new List<int>(this.m_Generator.Mask);
					this.m_internalmask = this.GetEmptyMaskString();
				}

			}
			this.m_Generated = true;
		}

		private string GetEmptyMaskString()
		{
			StringBuilder strMask = new StringBuilder();
			List<int> mask = this.m_Mask;
			for (int i = 0; i < mask.Count; i++)
			{
				int maskEntry = mask[i];
				if (maskEntry <= 65536)
				{
					strMask.Append((char)maskEntry);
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
			return this.InsertString(newString, true, ref nPos);
		}

		/// <summary>
		/// Each character of newString is fed to FormatString on its own, with nEnd set so the
		/// replaced range is the one position at the caret, and each call's caret feeds the next.
		/// Example: "1234" into "  /  " from 0 writes '1' and '2', jumps '3' over the '/' to 3,
		/// writes '4', and leaves "12/34" with nPos 5.
		/// </summary>
		private string InsertString(string newString, bool allowWildcards, ref int nPos)
		{
			if (this.m_storedvalue.Length == 0)
			{
				this.m_storedvalue = this.m_internalmask;
			}
			string strString = this.m_storedvalue;
			List<string> astrFormatChoices = new List<string>();
			if (this.IsDateTime() || this.IsTime())
			{
				LfMaskedField.GetDateTimeFormat(astrFormatChoices);
			}
			for (int i = 0; i < newString.Length; i++)
			{
				string strChar = newString.Substring(i, 1);
				nPos = LfMaskedField.FormatString(ref strString, ref strChar, nPos, strString.Length - nPos - 1, this.m_Mask, astrFormatChoices, DeleteCommand.None, allowWildcards);
			}
			return strString;
		}

		/// <summary>
		/// Text is set before the mask is cleared, so the OnTextChanged this triggers still sees
		/// the old mask; afterwards keys, pastes and drops behave as in a plain text box.
		/// </summary>
		public void InsertToken(string token)
		{
			this.Text = token;
			base.SelectionStart = this.Text.Length;
			this.m_Mask.Clear();
			this.m_TokenInserted = true;
		}

		protected override void WndProc(ref Message m)
		{
			// Pastes go through the mask only while a mask is active.
			if (m.Msg == WM.PASTE && this.m_Mask.Count > 0)
			{
				this.ProcessPasteEvent();
				return;
			}
			base.WndProc(ref m);
		}

        /// <summary>
        /// With a mask active, the whole text is selected and replaced by the masked result through
        /// SelectedText. Insertion starts at the caret, or at 0 when the field is empty, and the
        /// caret ends after the inserted characters.
        /// </summary>
        protected override void InsertDragText(string strText, int m_DragIndex)
        {
            if (this.m_Mask.Count == 0)
            {
                base.InsertDragText(strText, m_DragIndex);
                return;
            }
            this.Focus();
			if (LfMaskedField.IsToken(strText))
			{
				this.InsertToken(strText);
				return;
			}
			if (this.IsDateOrDateTimeOrTime())
			{
				strText = this.FormatDateTime(strText);
			}
			int nDropPos = base.SelectionStart;
		    this.SelectionStart = 0;
		    this.SelectionLength = this.Text.Length;

			if (this.m_storedvalue == this.m_internalmask)
			{
                nDropPos = 0;
			}
			string strResult = this.InsertString(strText, false, ref nDropPos);
			this.SelectedText = strResult;
			this.m_storedvalue = strResult;
		    this.SelectionLength = 0;
			this.SelectionStart = nDropPos;
			this.Select(nDropPos, 0);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
            return base.ProcessDialogKey(keyData);
		}

        /// <summary>
        /// base.OnKeyDown is called only for keys that ProcessKeyDown passes on.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            this.ProcessKeyDown(e);
        }

		/// <summary>
		/// F5, Control+Up/Down, Return, NumLock and Scroll go to the base. Control+Shift+5 inserts
		/// "%" as a token, Escape collapses the selection to its end, and Control+Space is
		/// swallowed.
		/// </summary>
		private void ProcessKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
			{
				base.OnKeyDown(e);
				return;
			}
			if (e.Control && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
			{
				base.OnKeyDown(e);
				return;
			}
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.NumLock || e.KeyCode == Keys.Scroll)
			{
				base.OnKeyDown(e);
				return;
			}
			if (e.KeyCode == Keys.D5 && e.Control && e.Shift)
			{
				this.InsertToken("%");
				return;
			}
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
                e.Handled = true;
                return;
            }
			// When there is no mask and the whole text is selected, which includes an empty field,
			// mask generation is turned back on and the mask is rebuilt so the next key is masked.
			if (this.m_Mask.Count == 0 && this.SelectionLength == this.TextLength)
			{
				this.AllowGenerateMask = true;
				this.IsGenerated = false;
				this.GenerateMask();
			}
			if (this.m_Mask.Count == 0)
			{
				base.OnKeyDown(e);
				return;
			}
			bool isCut = e.Control && (Keys.X == e.KeyCode || e.KeyCode == Keys.Delete);
			List<int> mask = this.m_Mask;
			int keyCode = (int)e.KeyCode;
			DeleteCommand delCommand = DeleteCommand.None;
			if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
			{
				if (e.KeyCode == Keys.Back)
				{
					delCommand = DeleteCommand.Back;
				}
				else
				{
					delCommand = DeleteCommand.Forward;
				}
				// Deletes are driven by delCommand rather than by a translated character.
				keyCode = 0;
			}
			else
			{
				// Key codes below 47 other than Space, such as the arrows, Home and End, go to the
				// base for caret movement.
				if (keyCode < 47L && keyCode != 32L)
				{
					base.OnKeyDown(e);
					return;
				}
			}
			// Indexes 16 and 17 are the Win32 Shift and Control virtual keys; 255 sets the high
			// bit that marks them pressed, so ToUnicode returns the shifted character.
			byte[] keyState = new byte[256];
			if (e.Shift)
			{
				keyState[16] = 255;
			}
			if (e.Control)
			{
				keyState[17] = 255;
			}
			StringBuilder buffer = new StringBuilder(64);
			WinAPI.ToUnicode((uint)keyCode, 0u, keyState, buffer, 64, 0u);
			// Apart from cut, Control combinations end here without reaching base.OnKeyDown.
			if (!e.Control || isCut)
			{
				List<string> listFormatChoices = new List<string>();
				if (this.IsDateTime() || this.IsTime())
				{
					LfMaskedField.GetDateTimeFormat(listFormatChoices);
				}
				// Space in an empty date-based field fills in the current date and/or time,
				// because the Get*Text formatters use DateTime.Now for null, and records it as the
				// actual value.
				if (this.IsDateOrDateTimeOrTime() && e.KeyCode == Keys.Space && this.IsEmpty(this.Text))
				{
					string newText = string.Empty;
					if (this.IsDateTime())
					{
						newText = this.GetDateTimeText(null);
					}
					else if (this.IsDate())
					{
						newText = this.GetDateText(null);
					}
					else if (this.IsTime())
					{
						newText = this.GetTimeText(null);
					}
                    string strText = this.Text;
					base.SelectionStart = 0;
					strText = LfMaskedField.ReplacePartOfString(strText, newText, this);
					this.m_storedvalue = strText;
					this.actualDateFieldValue = strText;
					this.Text = strText;
					e.Handled = true;
					e.SuppressKeyPress = true;
					return;
				}
				string strChar = buffer.ToString();
				string strString = this.m_storedvalue;
				string selectedText = this.SelectedText;
				int caret = base.SelectionStart;
				// Count of characters after the selection end. Example: length 5, selection
				// starting at 1 with length 2, gives 3 characters through the selection's end and
				// an nEnd of 2.
				int nEnd = this.Text.Length - (this.SelectionLength + base.SelectionStart);
				// Control+X and Control+Delete copy the selection and then act as a forward delete
				// with no character. A non-empty selection is reset to the mask: "12/34" with
				// [0,2) selected becomes "  /34" with the caret at 0.
				if (isCut)
				{
					if (!string.IsNullOrEmpty(selectedText))
					{
						Clipboard.SetText(selectedText);
					}
					strChar = string.Empty;
					delCommand = DeleteCommand.Forward;
				}
				caret = LfMaskedField.FormatString(ref strString, ref strChar, caret, nEnd, mask, listFormatChoices, delCommand, false);
				this.Text = strString;
				this.m_storedvalue = strString;
				// Backspace at position 0 makes FormatString return -1.
				if (caret < 0)
				{
					caret = 0;
				}
				this.Select(caret, 0);
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Each of these three formatters uses DateTime.Now when given null.
		/// </summary>
		private string GetDateText(DateTime? date)
		{
            return DateTimeUtility.DateToAscii(date != null ? date.GetValueOrDefault() : DateTime.Now);
        }

        private string GetDateTimeText(DateTime? dateTime)
		{
            return DateTimeUtility.DateTimeToAscii(dateTime != null ? dateTime.GetValueOrDefault() : DateTime.Now);
        }

        private string GetTimeText(DateTime? time)
		{
			return DateTimeUtility.TimeToAscii(time != null ? time.GetValueOrDefault() : DateTime.Now);
        }

		/// <summary>
		/// Reached only from WndProc while a mask is active. For date-based types, the clipboard
		/// text is compared with the date, date-time and time renderings of its parsed value to
		/// tell which parts it carries, and those parts are merged with the rest of the stored
		/// value. Text that is unparsable or the empty mask changes nothing.
		/// </summary>
		private void ProcessPasteEvent()
		{
			if (this.ReadOnlyMask)
			{
				return;
			}
			if (Clipboard.ContainsText())
			{
				string strText = Clipboard.GetText();
				if (LfMaskedField.IsToken(strText))
				{
					this.InsertToken(strText);
					return;
				}
				if (this.IsDateOrDateTimeOrTime())
				{
					DateTime result;
					if (!this.IsEmpty(strText) && DateTimeUtility.TryParse(strText, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
					{
						string strInsert = strText;
						string dateText = this.GetDateText(result);
						string dateTimeText = this.GetDateTimeText(result);
						string timeText = this.GetTimeText(result);
						bool pasteAccepted = true;
						// A date alone keeps the stored time part in a DateTime field and is
						// refused by a Time field.
						if (string.Equals(strText, dateText, StringComparison.CurrentCultureIgnoreCase))
						{
							if (this.IsDateTime())
							{
								strInsert = dateText + " " + DateTimeUtility.ExtractTimePart(this.m_storedvalue);
							}
							else if (this.IsDate())
							{
								strInsert = dateText;
							}
							else
							{
								pasteAccepted = false;
							}
						}
						else if (string.Equals(strText, dateTimeText, StringComparison.CurrentCultureIgnoreCase))
						{
							if (this.IsDateTime())
							{
								strInsert = dateTimeText;
							}
							else if (this.IsDate())
							{
								strInsert = DateTimeUtility.ExtractDatePart(dateTimeText);
							}
							else
							{
								strInsert = DateTimeUtility.ExtractTimePart(dateTimeText);
							}
						}
						else
						{
							// Text that is neither the date nor the date-time rendering is taken
							// as a time: a DateTime field keeps its stored date, and a Date field
							// refuses it.
							if (this.IsDateTime())
							{
								strInsert = DateTimeUtility.ExtractDatePart(this.m_storedvalue) + " " + timeText;
							}
							else
							{
								if (this.IsTime())
								{
									strInsert = timeText;
								}
								else
								{
									pasteAccepted = false;
								}
							}
						}
						if (pasteAccepted)
						{
							// The merged value is typed into the empty mask from 0, and the whole
							// text is selected so assigning SelectedText replaces all of it.
							int nPos = 0;
							base.SelectionStart = 0;
							this.SelectionLength = this.Text.Length;
							strText = this.InsertString(strInsert, false, ref nPos);
							this.SelectedText = strText;
							this.m_storedvalue = strText;
                            this.SelectionLength = 0;
							base.SelectionStart = nPos;
							this.Select(nPos, 0);
							return;
						}
					}
				}
				else
				{
					// Other fields insert at the caret, or from 0 when the field is still the
					// empty mask.
					int nBegin = base.SelectionStart;
					base.SelectionStart = 0;
					this.SelectionLength = this.Text.Length;
					if (this.m_storedvalue == this.m_internalmask)
					{
						nBegin = 0;
					}
					string strString = this.InsertString(strText, false, ref nBegin);
					this.SelectedText = strString;
					this.m_storedvalue = strString;
                    this.SelectionLength = 0;
					base.SelectionStart = nBegin;
					this.Select(nBegin, 0);
				}
			}
		}

		/// <summary>
		/// Loads this date or date time masked field with a generated mask.
		/// </summary>
		public void LoadMask()
		{
			// Assigning FieldValue to itself runs the setter, and through GetFieldText generates
			// the mask when m_Generated is false, without the OnTextChanged resets or event.
			loadingMask = true;
			this.FieldValue = this.FieldValue;
			loadingMask = false;
		}

		/// <summary>
		/// Checks to see if a date or datetime maskedfield that has a generated mask should
		/// load the mask.
		/// </summary>
		[Browsable(false)]
		public bool MaskShouldBeLoaded
		{
			get
			{
				return !m_Generated && (!String.IsNullOrEmpty(this.m_RegEx) || IsDateOrDateTimeOrTime());
			}
		}

		/// <summary>
		/// Setting Text inside this handler runs it again. m_TokenInserted is cleared and
		/// AllowGenerateMask set before that happens, so the nested call does not repeat the reset.
		/// UserEnteredData is raised for every change outside LoadMask, including changes made by
		/// code.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
            if(!loadingMask)
            {
			    if (this.m_TokenInserted && string.IsNullOrEmpty(this.Text))
			    {
				    this.m_TokenInserted = false;
				    this.m_Generated = false;
				    this.GenerateMask();
				    this.Text = this.GetFieldText(string.Empty);
				    base.SelectionStart = 0;
			    }
			    if (!this.AllowGenerateMask && string.IsNullOrEmpty(this.Text) && this.resetGenerateMaskOnEmpty)
			    {
				    this.AllowGenerateMask = true;
				    this.m_Generated = false;
				    this.GenerateMask();
				    this.Text = this.GetFieldText(string.Empty);
				    base.SelectionStart = 0;
			    }
			    if (!this.dontUpdateActualValue && !this.isLosingFocus && this.IsDateOrDateTimeOrTime())
			    {
				    this.actualDateFieldValue = this.Text;
			    }
			    if (this.UserEnteredData != null)
			    {
				    this.UserEnteredData(this, EventArgs.Empty);
			    }
            }
			base.OnTextChanged(e);
		}

		/// <summary>
		/// Checks whether or not we can handle token insertion.
		/// </summary>
		[Browsable(false)]
		public bool HandleTokenInsert
		{
			get
			{
				// True while a mask is active.
				return this.m_Mask != null && this.m_Mask.Count != 0;
			}
		}

        /// <summary>
        /// Checks to see if the text isa  valid token.
        /// </summary>
        /// <param name="token"></param>
        /// <returns>True if a valid token, false otherwise.</returns>
        public static bool IsToken(string token)
        {
            // Matches any text that has "%(" followed somewhere later by ")", such as "a%(x)b"; a
            // lone "%" does not match.
            return System.Text.RegularExpressions.Regex.IsMatch(token, @".*\%\(.*\)");
        }

        /// <summary>
        /// Called when this control gets focus.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			// Setting Text here also copies the reformatted text back into actualDateFieldValue
			// through OnTextChanged.
			if (this.IsDateOrDateTimeOrTime() && !string.IsNullOrEmpty(this.actualDateFieldValue))
			{
				this.Text = this.FormatDateTime(this.actualDateFieldValue);
			}
			base.OnGotFocus(e);
		}

        /// <summary>
        /// Called when this control loses focus.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			// The try/finally clears isLosingFocus even if formatting throws. ValidateData is
			// raised before the base handler.
			if (this.IsDateOrDateTimeOrTime() && !string.IsNullOrEmpty(this.actualDateFieldValue))
			{
				try
				{
					this.isLosingFocus = true;
					this.Text = this.FormatDateTime(this.actualDateFieldValue);
				}
				finally
				{
					this.isLosingFocus = false;
				}
			}
            this.OnValidateData();
			base.OnLostFocus(e);
		}
		public event EventHandler UserEnteredData;

		[Browsable(false)]
		public bool SupportsTokens
		{
			get
			{
				return true;
			}
		}

		public object FieldValue
		{
			get
			{
				// For non-date fields the returned Text includes the mask literals.
				if (this.IsEmpty(this.Text))
				{
					return string.Empty;
				}
				if (this.IsDateOrDateTimeOrTime())
				{
					return this.actualDateFieldValue;
				}
				return this.Text;
			}
            set
            {
                // Clearing the stored value makes GetFieldText start from the empty mask; a
                // non-string value becomes null and is treated as empty text.
                this.m_storedvalue = string.Empty;

                if (IsDateOrDateTimeOrTime())
                {
                    actualDateFieldValue = null;
                    dontUpdateActualValue = true;
                    try
                    {
                        Text = GetFieldText(value as string);
                    }
                    finally
                    {
                        dontUpdateActualValue = false;
                    }
                    if (actualDateFieldValue == null)
                    {
                        actualDateFieldValue = value as string;
                    }
                }
                else
                {
                    Text = GetFieldText(value as string);
                }
            }
		}

        protected virtual void OnValidateData()
        {
            if (this.ValidateData != null)
            {
                this.ValidateData(this, EventArgs.Empty);
            }
        }	
        public event EventHandler ValidateData;

        /// <summary>
        /// Returns true for the shortcuts it consumes (Control+A, Control+Z, Control+Y) and false
        /// for anything else, which is left to the caller.
        /// </summary>
        bool ICommandControl.ProcessCommandKey(Keys keydata)
        {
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
	}
}
