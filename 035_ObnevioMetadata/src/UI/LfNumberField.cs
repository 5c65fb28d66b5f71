/*
 * A text box for number fields that keeps two forms of its content: the raw number string in
 * acturlNumFieldValue and the displayed Text, which is shown formatted for the culture when
 * unfocused and as the raw value while focused. Setting FieldValue formats the value through
 * GetFieldText while dontUpdateActualValue stops OnTextChanged from overwriting the raw value; for
 * Number fields, reading it returns the raw value. While constrainedMode is on, ProcessDialogKey
 * and OnKeyPress limit typing to digits, one decimal separator, grouping characters and a leading
 * negative sign, within length and scale limits built from the one-character culture symbols that
 * SetLocaleData loads. Inserting a token or pressing tokenStartKey turns the constraints off until
 * Text is emptied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Token;

namespace Obnevio.Metadata.UI
{
  /// <summary>
  /// Control to represent the Long Integer and Decimal metadata values
  /// </summary>
  public class LfNumberField : TokenTextBox, IInsertToken, IFieldControl
  {
    /// <summary>
    /// One-character culture symbols; OnKeyPress compares typed characters against their first
    /// character.
    /// </summary>
    private string negative = "-";
    /// <summary>
    /// Base length allowance: 18 digits plus 2 characters, giving 20 before OnKeyPress adjusts it.
    /// </summary>
    private const int Precision = 18;
    private string decimalSeparator = ".";
    private string groupingCharacter = ",";
    /// <summary>
    /// Text inserted when a separator is typed at the start, so the number reads as zero point
    /// something.
    /// </summary>
    private string zeroDecimal = "0.";
    /// <summary>
    /// Whole-text length limits used by OnKeyPress in short- and long-integer modes.
    /// </summary>
    private const int ShortIntegerPrecision = 5;
    private const int LongIntegerPrecision = 10;
    private bool shortIntegerMode = false;
    private bool longIntegerMode = false;
    /// <summary>
    /// Most digits allowed after the decimal separator.
    /// </summary>
    private const int NumberScale = 5;
    /// <summary>
    /// The raw value that FieldValue returns for Number fields and that focus changes reformat.
    /// </summary>
    private string acturlNumFieldValue;
    private string fieldCurrencyPattern;
    /// <summary>
    /// Set while OnLostFocus writes the formatted text, so OnTextChanged keeps the raw value.
    /// </summary>
    private bool isLosingFocus = false;
    /// <summary>
    /// When false, the key filters pass input through unchanged, which lets tokens be typed.
    /// </summary>
    private bool constrainedMode = true;
    /// <summary>
    /// Compared with the whole keyData in ProcessDialogKey; a match turns constrainedMode off.
    /// </summary>
    Keys tokenStartKey = Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift;
    private List<Keys> decimalKeys = new List<Keys>();
    /// <summary>
    /// Set by the FieldValue setter so that its own Text assignment does not overwrite
    /// acturlNumFieldValue.
    /// </summary>
    bool dontUpdateActualValue = false;

    /// <summary>
    /// Occurs when <see cref="MetadataControlBase.UserEnteredData"/> is raised.
    /// </summary>
    public event EventHandler UserEnteredData;
    
    /// <summary>
    /// Occurs when <see cref="MetadataControlBase.ValidateData"/> is raised.
    /// </summary>
    public event EventHandler ValidateData;

    /// <inheritdoc/>
    public bool HandlesMultiValued
    {
      get { return false; }
    }

    /// <inheritdoc/>
    public bool SupportsTokens
    {
      get { return true; }
    }

    /// <inheritdoc/>
    public object FieldValue
    {
      get
      {
        // Empty text gives string.Empty; a Number field gives the raw value; other fields give
        // Text.
        if (!IsEmpty(Text))
        {
          if (IsNumeric())
          {
            return this.acturlNumFieldValue;
          }
          return Text;
        }
        return string.Empty;
      }
      set
      {
        if (IsNumeric())
        {
          // The raw value is cleared so that GetFieldText can fill it from the parsed decimal.
          // When value does not parse, it is kept as given: in en-US with a localized format,
          // "1234.5" shows formatted and stays "1234.5" as the raw value.
          this.acturlNumFieldValue = null;
          this.dontUpdateActualValue = true;
          try
          {
            Text = this.GetFieldText(value as string);
          }
          finally
          {
            dontUpdateActualValue = false;
          }
          
          if (this.acturlNumFieldValue == null)
          {
            this.acturlNumFieldValue = value as string;
          }
        }
        else
        {
          Text = value as string;
        }
        // Culture symbols are refreshed after each FieldValue assignment.
        SetLocaleData();
      }
    }

    /// <summary>
    /// Gets of sets the currency pattern to be display in the control
    /// </summary>
    public string FieldCurrencyPattern
    {
      get { return this.fieldCurrencyPattern; }
      set { this.fieldCurrencyPattern = value; }
    }

    /// <summary>
    /// Gets of sets whether the editing control should be in "long-integer mode"
    /// </summary>
    public bool LongIntegerMode
    {
      get { return this.longIntegerMode; }
      set
      {
        // The two integer modes exclude each other: turning one on turns the other off, and
        // turning one off leaves the other alone.
        if (this.longIntegerMode != value)
        {
          this.longIntegerMode = value;
          if (this.longIntegerMode)
            this.shortIntegerMode = false;
        }
      }
    }

    /// <summary>
    /// Gets of sets whether the editing control should be in "short-integer mode"
    /// </summary>
    public bool ShortIntegerMode
    {
      get { return this.shortIntegerMode; }
      set
      {
        if (this.shortIntegerMode != value)
        {
          this.shortIntegerMode = value;
          if (this.shortIntegerMode)
            this.longIntegerMode = false;
        }
      }
    }

    private bool IsNumeric()
    {
      return FieldType == ObnevioFieldType.Number;
    }

    /// <summary>
    /// Unparseable text is returned unchanged. localeOverride, used on focus, returns the raw text;
    /// otherwise the calendar formats it unless the format is NonLocalize.
    /// </summary>
    private string FormatNumeric(string numeric, bool localeOverride)
    {
      decimal fieldValue = 0;
      if (decimal.TryParse(numeric, NumberStyles.Number, CultureInfo.CurrentCulture, out fieldValue))
      {
        if (localeOverride || this.FieldFormat == ObnevioFieldFormat.NonLocalize)
        {
          return numeric;
        }
        return ObnevioCalendar.CurrentLfCalendar.GetDecimalAsString(fieldValue, this.FieldFormat, this.FieldFormatPattern, this.fieldCurrencyPattern);
      }
      return numeric;
    }

    /// <summary>
    /// Null becomes empty text. Text holding tokens, and text that LfMaskedField treats as a token,
    /// is returned unchanged. A parseable decimal is formatted unless the format is NonLocalize,
    /// and it also fills acturlNumFieldValue if that is still null.
    /// </summary>
    private string GetFieldText(string text)
    {
      if (text == null)
      {
        text = string.Empty;
      }

      string gtext = text;

      if (TokenParser.HasTokens(gtext))
      {
        return gtext;
      }
      else if (!LfMaskedField.IsToken(gtext))
      {
        decimal value = 0;
        if (decimal.TryParse(gtext, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
        {
          if (FieldFormat != ObnevioFieldFormat.NonLocalize)
          {
            gtext = ObnevioCalendar.CurrentLfCalendar.GetDecimalAsString(value, FieldFormat, FieldFormatPattern, this.fieldCurrencyPattern);
          }

          if (this.acturlNumFieldValue == null)
          {
            this.acturlNumFieldValue = value.ToString();
          }
        }
        return gtext;
      }
      else
      {
        return gtext;
      }
    }

    /// <summary>
    /// Loads the number format of the current culture
    /// </summary>
    protected void SetLocaleData()
    {
      // Each culture symbol is cut to its first character, and an empty symbol or a failed lookup
      // falls back to "." "," or "-", since the key handling indexes [0] of each.
      try
      {
        this.decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (this.decimalSeparator.Length > 1)
        {
          this.decimalSeparator = this.decimalSeparator.Substring(0, 1);
        }
        else if (this.decimalSeparator.Length == 0)
        {
          this.decimalSeparator = ".";
        }
      }
      catch (Exception)
      {
        this.decimalSeparator = ".";
      }
      try
      {
        this.groupingCharacter = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
        if (this.groupingCharacter.Length > 1)
        {
          this.groupingCharacter = this.groupingCharacter.Substring(0, 1);
        }
        else if (this.groupingCharacter.Length == 0)
        {
          this.groupingCharacter = ",";
        }
      }
      catch (Exception)
      {
        this.groupingCharacter = ",";
      }
      // In a culture whose separator is a comma this gives "0,".
      this.zeroDecimal = string.Format("{0}{1}", 0, this.decimalSeparator);

      try
      {
        this.negative = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        if (this.negative.Length > 1)
        {
          this.negative = this.negative.Substring(0, 1);
        }
        else if (this.negative.Length == 0)
        {
          this.negative = "-";
        }
      }
      catch (Exception)
      {
        this.negative = "-";
      }
    }

    /// <summary>
    /// Handles key input -- used when "constrainedMode = true"
    /// </summary>
    /// <param name="keyData"></param>
    /// <returns></returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Ctrl+A selects all; Ctrl+Backspace deletes everything before the caret.
      if (keyData == (Keys.A | Keys.Control))
      {
        base.SelectAll();
        return true;
      }
      else if (keyData == (Keys.Back | Keys.Control))
      {
        if (this.SelectionStart != -1)
        {
          Text = Text.Remove(0, this.SelectionStart);
        }
        return true;
      }
      else if (constrainedMode)
      {
        // Minus typed at the start of text that is already negative removes the sign, so it
        // toggles.
        if ((keyData == Keys.Subtract || keyData == Keys.OemMinus) && this.SelectionStart == 0 && this.SelectionLength == 0 && Text.StartsWith(this.negative))
        {
          Text = Text.Remove(0, 1);
          return true;
        }
        else if (keyData == Keys.Subtract || keyData == Keys.OemMinus)
        {
          // Otherwise the sign is added only at position 0 and outside integer modes; any other
          // minus press is swallowed.
          if (this.SelectionStart == 0 && !this.shortIntegerMode && !this.longIntegerMode)
          {
            this.SelectedText = this.negative;
            this.SelectionStart = 1;
            this.SelectionLength = 0;
          }
          return true;
        }
        else if (keyData == tokenStartKey)
        {
          this.constrainedMode = false;
        }
      }
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Performs input and formatting validation
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      // Works out maxLength for the current text. With the default 20, each grouping character
      // adds 1, a missing negative sign takes 1 and a missing separator takes 1, so "12,345"
      // allows 19 characters.
      if (this.constrainedMode)
      {
        int length = Text.Length;
        int maxLength = Precision + 2;
        // 20 - 7 = 13: in decimal mode, a digit is refused when the caret is at position 13 or
        // beyond, or 14 when the text has a negative sign.
        int maxLengthBeforeShortDecimalPoint = maxLength - 7;
        if (this.shortIntegerMode)
        {
          maxLength = ShortIntegerPrecision;
        }
        else if (this.longIntegerMode)
        {
          maxLength = LongIntegerPrecision;
        }

        int searchStart = Text.IndexOf(this.groupingCharacter);
        while (searchStart != -1)
        {
          maxLength++;
          searchStart = Text.IndexOf(this.groupingCharacter, searchStart + 1);
        }

        bool isAfterDecimalPoint = false;
        int decimalPlacesCount = 0;
        
        if (!this.longIntegerMode && !this.shortIntegerMode)
        {
          // accept a negative
          if (Text.Contains(this.negative))
          {
            maxLengthBeforeShortDecimalPoint++;
          }
          else
          {
            maxLength--;
          }
          // accept a decimal separator
          int decimalIndex = Text.IndexOf(this.decimalSeparator);
          if (decimalIndex == -1)
          {
            maxLength--;
          }

          isAfterDecimalPoint = decimalIndex != -1 && SelectionStart > decimalIndex;
          // The count includes the separator itself: "1.23" gives 3.
          decimalPlacesCount = decimalIndex == -1 ? 0 : Text.Length - decimalIndex;
        }

        // At the limit, typing at the end accepts only control characters; a digit in the middle
        // overwrites the next character, unless that character is the separator.
        if (length >= maxLength)
        {
          // need to limit the number of characters on negative of decimal point
          if (this.SelectionStart == Text.Length)
          {
            // at the end of the text just keep the characters that don't add any text
            e.Handled = !Char.IsControl(e.KeyChar);
            return;
          }
          else if (Char.IsDigit(e.KeyChar) && this.SelectionLength == 0)
          {
            if (Text[this.SelectionStart] == decimalSeparator[0])
            {
              e.Handled = true;
              return;
            }
            else
            {
              this.SelectionLength = 1;
              return;
            }
          }
          else
          {
            // don't type in a character unless we are replacing another one
            e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
          }
        }
        else if (isAfterDecimalPoint)
        {
          // on the positive side of the decimal point
          if (decimalPlacesCount > NumberScale && SelectionStart == Text.Length)
          {
            // no more spaces for decimal places
            e.Handled = !Char.IsControl(e.KeyChar);
            return;
          }
          else if (Char.IsDigit(e.KeyChar) && this.SelectionLength == 0 && decimalPlacesCount > NumberScale)
          {
            // replacing the character in front of the next point
            SelectionLength = 1;
            return;
          }
          else
          {
            // don't type in the space of a decimal point or more characters
            e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
          }
        }
        else if (e.KeyChar == this.decimalSeparator[0] && !this.longIntegerMode && !this.shortIntegerMode)
        {
          this.InsertDecimalSeparator();
          e.Handled = true;
        }
        else if (e.KeyChar == this.groupingCharacter[0])
        {
          this.InsertGroupingCharacter();
          e.Handled = true;
        }
        else if (e.KeyChar == '.')
        {
          if (!this.longIntegerMode && !this.shortIntegerMode)
            this.InsertDecimalSeparator();
          e.Handled = true;
        }
        else if (e.KeyChar == ',')
        {
          this.InsertGroupingCharacter();
          e.Handled = true;
        }
        else if (Char.IsDigit(e.KeyChar))
        {
          e.Handled = this.SelectionStart >= maxLengthBeforeShortDecimalPoint;
        }
        else
        {
          e.Handled = !(Char.IsControl(e.KeyChar));
        }
      }
      // The base class receives e with Handled already decided.
      base.OnKeyPress(e);
    }
    
    /// <summary>
    /// A grouping character is never placed at position 0; the caret moves past what was inserted.
    /// </summary>
    private void InsertGroupingCharacter()
    {
      int selectionStart = SelectionStart;
      if (selectionStart != 0)
      {
        string groupingCharacterValue = this.groupingCharacter;
        this.SelectedText = groupingCharacterValue;
        SelectionStart = selectionStart + groupingCharacterValue.Length;
      }
    }
    /// <summary>
    /// Inserts the separator only when none exists yet or the selection covers the existing one;
    /// otherwise a separator key right before the existing separator just steps over it.
    /// </summary>
    private void InsertDecimalSeparator()
    {
      int selectionStart = this.SelectionStart;
      string separator = string.Empty;

      // if we do not already have a separator
      if (!Text.Contains(this.decimalSeparator) || SelectedText.Contains(this.decimalSeparator))
      {
        // continue typing as long as it is safe
        int posicionsAfterDecimal = Text.Length - selectionStart + this.SelectionLength;
        // Digits more than NumberScale places after the new separator are cut off. For "1234567"
        // with the caret at 1: cutAfterIndex = 1 + 5 = 6, the cut falls after the separator at 7,
        // and "1.234567" becomes "1.23456".
        int cutAfterIndex = -1;
        if (posicionsAfterDecimal > NumberScale)
        {
          cutAfterIndex = SelectionStart + NumberScale;
        }

        // At position 0, or just after the negative sign, zeroDecimal is inserted instead, so
        // typing the separator before "5" gives "0.5".
        if (SelectionStart == 0 || (SelectionStart == 1 && Text[0] == negative[0]))
        {
          separator = this.zeroDecimal;
        }
        else
        {
          separator = this.decimalSeparator;
        }
        SelectedText = separator;
        if (cutAfterIndex != -1 && Text.Length > cutAfterIndex + separator.Length)
        {
          Text = Text.Remove(cutAfterIndex + separator.Length);
        }
        this.SelectionStart = selectionStart + separator.Length;
      }
      else
      {
        // silently jump over the separator
        if (Text.Contains(this.decimalSeparator) && Text.IndexOf(this.decimalSeparator) == selectionStart && this.SelectionLength == 0)
        {
          this.SelectionStart++;
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="UserEnteredData"/> event.
    /// </summary>
    /// <param name="e">Data for the <see cref="UserEnteredData"/> event.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      // Every text change raises UserEnteredData, and emptying the text turns constraints back on.
      if (this.UserEnteredData != null)
        UserEnteredData(this, EventArgs.Empty);
      if (Text.Length == 0)
      {
        this.constrainedMode = true;
      }
      if (!this.dontUpdateActualValue)
      {
        // Typed text becomes the raw value, except while a FieldValue set or a focus-loss reformat
        // is writing Text.
        if (!this.isLosingFocus && IsNumeric())
          this.acturlNumFieldValue = Text;
      }
      base.OnTextChanged(e);
    }
    
    /// <summary>
    /// Raises the <see cref="GotFocus"/> event.
    /// </summary>
    /// <param name="e">Data for the <see cref="GotFocus"/> event.</param>
    protected override void OnGotFocus(EventArgs e)
    {
      // On focus the raw value is shown unformatted, ready for editing.
      if (IsNumeric() && !String.IsNullOrEmpty(this.acturlNumFieldValue))
      {
        Text = this.FormatNumeric(this.acturlNumFieldValue, true);
      }
      base.OnGotFocus(e);
    }

    /// <summary>
    /// Raises the <see cref="LostFocus"/> event.
    /// </summary>
    /// <param name="e">Data for the <see cref="LostFocus"/> event.</param>
    protected override void OnLostFocus(EventArgs e)
    {
      // On focus loss Text shows the culture-formatted value, while the raw value stays as it was.
      if (IsNumeric() && !String.IsNullOrEmpty(this.acturlNumFieldValue))
      {
        try
        {
          this.isLosingFocus = true;
          Text = this.FormatNumeric(this.acturlNumFieldValue, false);
        }
        finally
        {
          this.isLosingFocus = false;
        }
      }
      OnValidateData();
      base.OnLostFocus(e);
    }

    bool IInsertToken.HandleTokenInsert
    {
      get { return true; }
    }

    /// <summary>
    /// A token replaces the whole text, and constraints are turned off so the key filters do not
    /// reject it.
    /// </summary>
    void IInsertToken.InsertToken(string token)
    {
      constrainedMode = false;
      Text = token;
    }
  }
}
