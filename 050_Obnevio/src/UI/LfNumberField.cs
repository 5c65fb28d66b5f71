/*
 * A numeric text box that filters keystrokes so only a localized number can be typed, until a
 * token is inserted or the text no longer parses as a number. The constrainedMode flag is the
 * shared state: InsertToken, the token key combination, OnTextChanged and the FieldValue setter
 * switch it, and ProcessDialogKey and OnKeyPress apply their limits only while it is true.
 * Separator, grouping and negative symbols start as ".", "," and "-" and take the current
 * culture's values only after SetLocaleData runs from the FieldValue setter. The integer modes cap
 * length and refuse decimal and minus input.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Obnevio;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents an extended TokenTextBox class that allows strictly numerc entry.
    /// </summary>
    public class LfNumberField : TokenTextBox, IInsertToken, IFieldControl
    {

        #region Private Variables
        private const int Precision = 18;
        /// <summary>
        /// Base count of characters allowed in ShortIntegerMode; OnKeyPress adds one per grouping
        /// character already present.
        /// </summary>
        private const int ShortIntegerPrecision = 5;
        private const int LongIntegerPrecision = 10;
        /// <summary>
        /// Maximum digits after the decimal separator, enforced by OnKeyPress and by the truncation
        /// in InsertDecimalSeparator.
        /// </summary>
        private const int NumberScale = 5;
        /// <summary>
        /// These symbol fields are kept to one character, because OnKeyPress and
        /// InsertDecimalSeparator compare typed characters with their first character.
        /// </summary>
        private string negative = "-";
        private string decimalSeparator = ".";
        private string groupingCharacter = ",";
        /// <summary>
        /// Inserted in place of a bare separator when the caret is at the start of the number, so
        /// the text never begins with the separator.
        /// </summary>
        private string zeroDecimal = "0.";
        /// <summary>
        /// While true, keystrokes are filtered into number form; while false, any text, including
        /// tokens, can be typed.
        /// </summary>
        private bool constrainedMode = true;
        private bool shortIntegerMode = false;
        private bool longIntegerMode = false;
        /// <summary>
        /// When ProcessDialogKey sees exactly this key value in constrained mode, it leaves
        /// constrained mode so a token can be typed freely.
        /// </summary>
        private Keys tokenStartKey = Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift;
        private List<Keys> decimalKeys = new List<Keys>();

        #endregion Private Variables
        
        #region Constructors (1)

        /// <summary>
        /// Creates a new LfNumberField object
        /// </summary>
        public LfNumberField()
        {
           
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Specifies whether the control handles multiple values
        /// </summary>
        public bool HandlesMultiValued
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Specifies whether the LfNumberField control supports tokens.
        /// </summary>
        public override bool SupportsTokens
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets and sets the data associated with the textbox.
        /// </summary>
        public override object FieldValue
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value as string;
                // Recomputed after the assignment: text that does not parse (as int in either
                // integer mode, as decimal otherwise) leaves the field unconstrained, so values
                // set from code are not filtered.
                this.constrainedMode = CanEnterConstrainedMode(this.Text);
                SetLocaleData();
            }
        }

        /// <summary>
        /// Gets and sets whether the LfNumberField allows up to 10 digits before the decimal.
        /// Disables decimal and negative sign input.
        /// </summary>
        public bool LongIntegerMode
        {
            get
            {
                return this.longIntegerMode;
            }
            set
            {
                // The two integer modes exclude each other: turning one on clears the other, while
                // turning one off leaves the other as it is.
                if (this.longIntegerMode != value)
                {
                    this.longIntegerMode = value;
                    if (this.longIntegerMode)
                    {
                        shortIntegerMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets whether the LfNumberField allows up to 5 digits before the decimal.
        /// Disables decimal and negative sign input.
        /// </summary>
        public bool ShortIntegerMode
        {

            get
            {
                return this.shortIntegerMode;
            }
            set
            {
                if (this.shortIntegerMode != value)
                {
                    this.shortIntegerMode = value;
                    if (this.shortIntegerMode)
                    {
                        longIntegerMode = false;
                    }
                }
            }
        }

        bool IInsertToken.HandleTokenInsert
        {
            get { return true; }
        }

        void IInsertToken.InsertToken(string token)
        {
            // Cleared before the token replaces the selection so later typing around the token is
            // not filtered.
            this.constrainedMode = false;
            this.SelectedText = token;
        }

        #endregion Public Properties

        #region Protected Methods (4)

        /// <summary>
        /// Each symbol is read from the current culture and cut to its first character; an empty
        /// value or an exception falls back to the invariant symbol.
        /// </summary>
        protected void SetLocaleData()
        {
            try
            {
                decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                if (decimalSeparator.Length > 1)
                    decimalSeparator = decimalSeparator.Substring(0, 1);
                else if (decimalSeparator.Length == 0)
                    decimalSeparator = ".";
            }
            catch (Exception)
            {
                decimalSeparator = ".";
            }
            try
            {
                groupingCharacter = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                if (groupingCharacter.Length > 1)
                    groupingCharacter = groupingCharacter.Substring(0, 1);
                else if (groupingCharacter.Length == 0)
                    groupingCharacter = ",";
            }
            catch (Exception)
            {
                groupingCharacter = ",";
            }
            // Built after the separator is known, e.g. a "," separator gives "0,".
            zeroDecimal = string.Format("{0}{1}", 0, decimalSeparator);
            try
            {
                negative = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
                if (negative.Length > 1)
                    negative = negative.Substring(0, 1);
                else if (negative.Length == 0)
                    negative = "-";
            }
            catch (Exception)
            {
                negative = "-";
            }

        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.A | Keys.Control))
            {
                SelectAll();
                return true;
            }

            // Ctrl+Backspace deletes everything before the caret, e.g. "1234" with the caret at 2
            // becomes "34".
            if (keyData == (Keys.Back | Keys.Control))
            {
                if (this.SelectionStart != -1)
                    this.Text = this.Text.Remove(0, this.SelectionStart);
                return true;
            }

            // Minus handling happens here rather than in OnKeyPress; returning true marks the key
            // as handled.
            if (constrainedMode)
            {
                // Only the minus key with the caret at position 0 and no selection strips a leading
                // negative sign.
                if ((keyData == Keys.Subtract || keyData == Keys.OemMinus) && this.SelectionStart == 0 && this.SelectionLength == 0 && this.Text.StartsWith(negative))
                {
                    this.Text = this.Text.Remove(0, 1);
                    return true;
                }

                // Any other minus press is consumed; a sign is only added with the caret at
                // position 0 in standard mode, e.g. "12" becomes "-12" with the caret after the
                // sign.
                if (keyData == Keys.Subtract || keyData == Keys.OemMinus)
                {

                    if (this.SelectionStart == 0 && !this.shortIntegerMode && !this.longIntegerMode)
                    {
                        this.SelectedText = negative;
                        this.SelectionStart = 1;
                        this.SelectionLength = 0;
                    }
                    return true;
                }

                if (keyData == tokenStartKey)
                {
                    constrainedMode = false;
                }
            }
            
            // Every key not consumed above goes to the base handling.
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (constrainedMode)
            {
                int currentLength = this.Text.Length;
                // Standard mode starts from 20 and drops one for a missing sign and one for a
                // missing separator, e.g. "1234" allows 18 characters; the integer modes use 5 or
                // 10 instead.
                int currentAllowableLength = 20;
                //In standard mode the allowable length is reduced below when the
                //text has no negative sign or no decimal separator.
                int currentAllowableStartSelection = 13;
                bool inDecimalMode = false;
                int currentPrecision = 0;
                if (shortIntegerMode)
                {
                    currentAllowableLength = ShortIntegerPrecision;
                }
                else if (longIntegerMode)
                {
                    currentAllowableLength = LongIntegerPrecision;
                }

                //allow enough characters for the separators
                int indexOfFirstGroup = Text.IndexOf(groupingCharacter);
                // Each grouping character already in the text raises the limit by one, so
                // separators never use up digit space.
                while (indexOfFirstGroup != -1)
                {
                    currentAllowableLength++;
                    indexOfFirstGroup = Text.IndexOf(groupingCharacter, indexOfFirstGroup + 1);
                }

                //adjust for missing characters
                if (!longIntegerMode && !shortIntegerMode)
                {
                    //The number does not contain a negative sign
                    if (!Text.Contains(negative))
                    {
                        currentAllowableLength--;
                    }
                    else
                    {
                        currentAllowableStartSelection++;
                    }

                    int decimalIndex = Text.IndexOf(decimalSeparator);
                    if (decimalIndex == -1)
                    {
                        currentAllowableLength--;
                    }

                    //determine if we are editing numbers after the decimal
                    inDecimalMode = decimalIndex != -1 && this.SelectionStart > decimalIndex;
                    // Counts the separator itself, e.g. "1.23" gives 3, so a value above
                    // NumberScale means five digits already follow the separator.
                    currentPrecision = decimalIndex == -1 ? 0 : this.Text.Length - decimalIndex;
                }

                // At the length limit, typing at the end is refused except for control characters
                // such as Backspace; in the middle a digit overwrites the next character instead.
                if (currentLength >= currentAllowableLength)
                {
                    if (this.SelectionStart == this.Text.Length)
                    {
                        e.Handled = !char.IsControl(e.KeyChar);
                        return;
                    }
                    if (char.IsDigit(e.KeyChar) && this.SelectionLength == 0)
                    {
                        // SelectionStart is below Text.Length here, so the index is in range; the
                        // separator is never overwritten by a digit.
                        if (this.Text[this.SelectionStart] == decimalSeparator[0])
                        {
                            e.Handled = true;
                            return;
                        }
                        this.SelectionLength = 1;
                        return;
                    }
                    e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                }
                else if (inDecimalMode)
                {
                    // Same overwrite behaviour for the fraction: with "1.23456" and the caret at
                    // the end only control characters pass.
                    if (currentPrecision > NumberScale && this.SelectionStart == this.Text.Length)
                    {
                        e.Handled = !char.IsControl(e.KeyChar);
                        return;
                    }
                    if (char.IsDigit(e.KeyChar) && this.SelectionLength == 0 && currentPrecision > NumberScale)
                    {
                        this.SelectionLength = 1;
                        return;
                    }
                    e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                }
                else if (e.KeyChar == decimalSeparator[0] && !longIntegerMode && !shortIntegerMode)
                {
                    InsertDecimalSeparator();
                    e.Handled = true;
                }
                else if (e.KeyChar == groupingCharacter[0])
                {
                    InsertGroupingCharacter();
                    e.Handled = true;
                }
                else if (e.KeyChar == '.')
                {
                    if (!longIntegerMode && !shortIntegerMode)
                    {
                        InsertDecimalSeparator();
                    }
                    e.Handled = true;
                }
                else if (e.KeyChar == ',')
                {
                    InsertGroupingCharacter();
                    e.Handled = true;
                }

                else if (char.IsDigit(e.KeyChar))
                {
                    // Integer digits are refused once the caret reaches position 13, or 14 when a
                    // negative sign is present.
                    e.Handled = this.SelectionStart >= currentAllowableStartSelection;
                }
                else
                {
                    e.Handled = !char.IsControl(e.KeyChar);
                }

            }
            // Called in every mode; the Handled flag set above decides whether the character
            // reaches the text.
            base.OnKeyPress(e);
        }

        private void InsertGroupingCharacter()
        {
            // Replaces any selection with the grouping character and puts the caret after it; at
            // position 0 nothing is inserted.
            int oldSelectionStart = SelectionStart;
            //a grouping character cannot start the number
            if (oldSelectionStart != 0)
            {
                string character = groupingCharacter;
                SelectedText = character;
                SelectionStart = oldSelectionStart + character.Length;
            }
        }

        private void InsertDecimalSeparator()
        {
            int oldSelectionStart = SelectionStart;
            string character = string.Empty;
            // Inserts only when there is no separator yet or the selection contains the existing
            // one, so the text keeps at most one separator.
            if (!Text.Contains(decimalSeparator) || SelectedText.Contains(decimalSeparator))
            {
                // Example: "12345678" with the caret at 2 gives 6 remaining characters, over the
                // scale, so the truncation index is 7.
                int remainingLength = Text.Length - oldSelectionStart + SelectionLength;
                int truncateIndex = -1;
                //keep no more digits after the decimal than the scale allows
                if (remainingLength > NumberScale)
                {
                    // The cut falls past the inserted separator plus NumberScale digits, so
                    // anything beyond it is cut off after the insert.
                    truncateIndex = SelectionStart + NumberScale;
                }

                // Right after a leading negative sign counts as the start too, so "-5" with the
                // caret at 1 becomes "-0.5".
                if (SelectionStart == 0 || (SelectionStart == 1 && Text[0] == negative[0]))
                {
                    character = zeroDecimal;
                }
                else
                {
                    character = decimalSeparator;
                }

                SelectedText = character;
                // Continuing the example, inserting "." gives "12.345678", which is cut at 8 to
                // "12.34567", keeping five fraction digits.
                if (truncateIndex != -1 && Text.Length > truncateIndex + character.Length)
                {
                    Text = Text.Remove(truncateIndex + character.Length);
                }
                SelectionStart = oldSelectionStart + character.Length;
                return;
            }

            //step over an existing decimal separator
            if (Text.Contains(decimalSeparator) && Text.IndexOf(decimalSeparator) == oldSelectionStart && SelectionLength == 0)
            {
                // Pressing the separator directly before the existing one steps the caret over it
                // instead of adding a second.
                SelectionStart++;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            OnUserEnteredData();
            //Check if token state needs to be changed when the text is changed programmatically
            if (this.Text.Length == 0)
            {
                constrainedMode = true;
            }
            else if (Obnevio.TokenParser.HasTokens(this.Text))
            {
                constrainedMode = false;
            }
            else if (CanEnterConstrainedMode(this.Text))
            {
                constrainedMode = true;
            }
            base.OnTextChanged(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Validation runs before the base raises LostFocus.
            OnValidateData();
            base.OnLostFocus(e);
        }

        private bool CanEnterConstrainedMode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return true;

            // int.TryParse and decimal.TryParse use the current culture with their default styles:
            // int rejects grouping characters and values beyond the int range, while decimal
            // accepts grouping.
            if (LongIntegerMode || ShortIntegerMode)
            {
                int value;
                return int.TryParse(text, out value);
            }
            else
            {
                decimal value;
                return decimal.TryParse(text, out value);
            }
        }

        #endregion Protected Methods
    }
}
