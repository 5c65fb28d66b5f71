namespace Obnevio.FieldsViewer.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Windows.Forms;
  using Obnevio.FieldsViewer.Controls.Interfaces;

  /// <summary>
  /// Control containing a numeric field value.
  /// </summary>
  internal class LfNumberField : TokenTextBox, IInsertToken, IFieldControl
  {
    #region Constants

    /// <summary>
    /// Default mode allows 18 digits, NumberScale of them after the separator, which leaves 18 - 5
    /// = 13 for the integer part.
    /// </summary>
    private const int Precision = 18;
    /// <summary>
    /// Integer modes cap the whole text length, sign included, and never accept a typed decimal
    /// separator.
    /// </summary>
    private const int ShortIntegerPrecision = 5;
    private const int LongIntegerPrecision = 10;
    private const int NumberScale = 5;

    #endregion

    #region Fields

    /// <summary>
    /// These defaults hold until SetLocaleData first runs, and only the FieldValue setter triggers
    /// it.
    /// </summary>
    private string negative = "-";
    private string decimalSeparator = ".";
    private string groupingCharacter = ",";
    private string zeroDecimal = "0.";
    private string tokenStartStr = "%";
    private bool constrainedMode = true;
    private List<Keys> decimalKeys = new List<Keys>();
    private bool shortIntegerMode;
    private bool longIntegerMode;

    // What is it about the '%' key that makes it goofy in .NET 2.0?
    private Keys tokenStartKey =
    Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift;

    #endregion

    #region Events

    /// <summary>
    /// Event handler which gets called when the user enters data.
    /// </summary>
    public event System.EventHandler UserEnteredData;

    /// <summary>
    /// Event handler which gets called to validate the control's data.
    /// </summary>
    public event System.EventHandler ValidateData;

    #endregion

    #region Public properties

    /// <summary>
    /// Gets a value indicating whether the control handles multiple values.
    /// </summary>
    public bool HandlesMultiValued
    {
      get { return false; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control supports
    /// Document Template Tokens.
    /// </summary>
    public bool SupportsTokens { get; set; }

    /// <summary>
    /// Gets or sets the value of the control's field.
    /// </summary>
    public object FieldValue
    {
      get
      {
        return this.Text;
      }

      set
      {
        // A value that is not a string is assigned as null. Culture symbols are refreshed on every
        // assignment so the key filtering below matches the current culture.
        this.Text = value as string;
        this.SetLocaleData();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control should be
    /// in "Long Integer Mode"(Precision:10, Scale: 0).  The default value is false,
    /// in which case the control is in "Single Precision Mode".
    /// </summary>
    public bool LongIntegerMode
    {
      get { return this.longIntegerMode; }
      set
      {
        if (this.longIntegerMode != value)
        {
          this.longIntegerMode = value;
          if (this.longIntegerMode)
          {
            this.shortIntegerMode = false;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control should be
    /// in "Short Integer Mode"(Precision:5, Scale: 0).  The default value is false,
    /// in which case the control is in "Single Precision Mode".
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
          {
            this.longIntegerMode = false;
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Gets a value indicating whether the control handles inserting
    /// tokens on its own.
    /// </summary>
    bool IInsertToken.HandleTokenInsert
    {
      get { return true; }
    }

    /// <summary>
    /// Function for use by external entities to insert DTT's.
    /// </summary>
    /// <param name="token">Token.</param>
    void IInsertToken.InsertToken(string token)
    {
      // Leaves the numeric filter so the token text is kept. The filter comes back only when the
      // text becomes empty.
      this.constrainedMode = false;
      this.SelectedText = token;
    }

    /// <summary>
    /// Set the locale data.
    /// </summary>
    protected void SetLocaleData()
    {
      try
      {
        this.decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // Only the first character is kept because every comparison below reads index 0. An empty
        // symbol falls back to the default.
        if (this.decimalSeparator.Length > 1)
        {
          this.decimalSeparator = this.decimalSeparator.Substring(0, 1);
        }
        else if (this.decimalSeparator.Length == 0)
        {
          this.decimalSeparator = ".";
        }
      }
      catch (System.Exception)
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
      catch (System.Exception)
      {
        this.groupingCharacter = ",";
      }

      // For example "0," under a culture whose decimal separator is a comma. It is inserted when
      // the separator is typed at the start.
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
      catch (System.Exception)
      {
        this.negative = "-";
      }
    }

    /// <summary>
    /// Handle the paste operation.
    /// </summary>
    public override void HandlePaste()
    {
      if (System.Windows.Forms.Clipboard.ContainsText(TextDataFormat.Text))
      {
        string clipboardText = System.Windows.Forms.Clipboard.GetText(TextDataFormat.Text);
        // Text that starts with the token marker is pasted without any numeric check.
        if (!string.IsNullOrEmpty(clipboardText) && clipboardText.Substring(0, 1) == this.tokenStartStr)
        {
          this.Paste();
          return;
        }

        string textToValidate = this.Text;
        int selStart = this.SelectionStart;
        int selLength = this.SelectionLength;
        // Validate the text as it would read after the paste replaces the selection.
        string newText = textToValidate.Substring(0, selStart) + clipboardText + textToValidate.Substring(selStart + selLength);
        int precision = newText.Length;
        // Default mode allows 18 digits plus a sign and a separator, 20 characters in all.
        int nMaxPrecision = Precision + 2;
        int nMaxIntDigits = Precision - NumberScale;

        if (this.shortIntegerMode)
        {
          nMaxPrecision = ShortIntegerPrecision;
        }
        else if (this.longIntegerMode)
        {
          nMaxPrecision = LongIntegerPrecision;
        }

        // The combined text must be shorter than the limit, so in short integer mode at most 4
        // characters survive a paste.
        if (precision >= nMaxPrecision)
        {
          return;
        }

        bool valid = true;
        int nDecimalSepCount = 0;
        int nIntegerCount = 0;
        bool afterDecimal = false;
        for (int i = 0; i < newText.Length; i++)
        {
          char c = newText[i];

          if (char.IsDigit(c))
          {
            if (!afterDecimal)
            {
              ++nIntegerCount;
            }
          }
          else if (c == this.negative[0])
          {
            // The sign is accepted only as the first character.
            if (i == 0)
            {
              continue;
            }

            valid = false;
            break;
          }
          else if (c == this.decimalSeparator[0])
          {
            afterDecimal = true;
            if (++nDecimalSepCount > 1)
            {
              valid = false;
              break;
            }
          }
          else
          {
            valid = false;
            break;
          }
        }

        // Also check the number of integer digits.
        if (nIntegerCount > nMaxIntDigits)
        {
          return;
        }

        // Only digits, one leading sign and at most one separator pass; otherwise the text is left
        // unchanged.
        if (valid && nDecimalSepCount <= 1)
        {
          this.Paste();
        }
      }
    }

    /// <summary>
    /// ProcessDialogKey is overridden to handle editing shortcuts, the negative sign and the start of a token.
    /// </summary>
    /// <param name="keyData">Key pressed.</param>
    /// <returns>True if the key was processed.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // This is a headache.  Handle CTRL-A specially, that is how people select all the text in WinForms
      // Also handled CTRL-BACKSPACE
      if (keyData == (Keys.Control | Keys.A))
      {
        this.SelectAll();
        return true;
      }

      if (keyData == (Keys.Control | Keys.Back))
      {
        if (this.SelectionStart != -1)
        {
          // Remove the text before the cursor.
          Text = Text.Remove(0, this.SelectionStart);
        }

        return true;
      }

      if (this.constrainedMode)
      {
        // Support negative.
        if ((keyData == Keys.Subtract || keyData == Keys.OemMinus) && this.SelectionStart == 0 && this.SelectionLength == 0 && this.Text.StartsWith(this.negative))
        {
          this.Text = this.Text.Remove(0, 1);
          return true;
        }

        // The minus key is always consumed. It inserts a sign only at the start and only in
        // default mode.
        if (keyData == Keys.Subtract || keyData == Keys.OemMinus)
        {
          if (this.SelectionStart == 0 && !this.shortIntegerMode && !this.longIntegerMode)
          {
            this.SelectedText = this.negative;
            this.SelectionStart = 1;
            this.SelectionLength = 0;
          }

          return true;
        }

        // Check for the start of a token.
        if (keyData == this.tokenStartKey)
        {
          // Leaves constrained mode and falls through to the base so the key is still processed.
          this.constrainedMode = false;
        }
      }

      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// OnKeyPress is overridden to trap numeric input.
    /// </summary>
    /// <param name="e">KeyPressEventArgs.</param>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (this.constrainedMode)
      {
        int precision = Text.Length;

        // Allow for the sign and the decimal separator.
        int nMaxPrecision = Precision + 2;
        int nMaxLength = Precision - NumberScale;

        if (shortIntegerMode)
        {
          nMaxPrecision = ShortIntegerPrecision;
        }
        else if (longIntegerMode)
        {
          nMaxPrecision = LongIntegerPrecision;
        }

        bool afterDecimalSep = false;
        int nDecimalDigitsNumbers = 0;

        // Each symbol missing from the text lowers the 20-character limit by one, so plain digits
        // stop at 18. A sign also raises the integer-digit limit from 13 to 14 because it occupies
        // position 0.
        if (!longIntegerMode && !shortIntegerMode)
        {
          if (!Text.Contains(negative))
          {
            --nMaxPrecision;
          }
          else
          {
            nMaxLength += 1;
          }

          int decimalIndex = Text.IndexOf(decimalSeparator);
          if (decimalIndex == -1)
          {
            --nMaxPrecision;
          }

          afterDecimalSep = (decimalIndex != -1 && SelectionStart > decimalIndex);
          // This count includes the separator. "1.23456" has the separator at index 1 and length
          // 7, giving 6, so a count above NumberScale means all 5 decimal places are used.
          nDecimalDigitsNumbers = (decimalIndex == -1 ? 0 : Text.Length - decimalIndex);
        }

        // At the limit, typing at the end is blocked except for control keys such as Backspace. A
        // digit typed mid-text overwrites the next character instead of lengthening the text.
        if (precision >= nMaxPrecision)
        {
          if (this.SelectionStart == Text.Length)
          {
            e.Handled = !char.IsControl(e.KeyChar);
            return;
          }
          else if (char.IsDigit(e.KeyChar) && this.SelectionLength == 0)
          {
            // We don't want the user to replace the decimal with a number - no way to do it if they are at the end of the text already
            if (Text[this.SelectionStart] == this.decimalSeparator[0])
            {
              e.Handled = true;
            }
            else
            {
              this.SelectionLength = 1;
            }

            return;
          }
          else
          {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
          }
        }
        else if (afterDecimalSep)
        {
          // With five decimals already present, a digit at the end is refused and a digit in the
          // middle overwrites the next one.
          if ((nDecimalDigitsNumbers > NumberScale) && this.SelectionStart == Text.Length)
          {
            e.Handled = !char.IsControl(e.KeyChar);
            return;
          }
          else if (char.IsDigit(e.KeyChar) && this.SelectionLength == 0 && (nDecimalDigitsNumbers > NumberScale))
          {
            this.SelectionLength = 1;
            return;
          }
          else
          {
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
          }
        }
        else if (e.KeyChar == decimalSeparator[0] && !longIntegerMode && !shortIntegerMode)
        {
          InsertDecimalSeparator();
          e.Handled = true;
        }
        else if (e.KeyChar == groupingCharacter[0])
        {
          // Grouping characters are never typed; the value is kept without them.
          e.Handled = true;
        }
        else if (char.IsDigit(e.KeyChar))
        {
          // Refuses a digit once the caret is at or past the integer limit, which is 13, or 14
          // with a sign.
          e.Handled = this.SelectionStart >= nMaxLength;
        }
        else
        {
          e.Handled = !char.IsControl(e.KeyChar);
        }
      }

      // Runs after Handled is set so the base sees the decision.
      base.OnKeyPress(e);
    }

    /// <summary>
    /// Add a grouping character at the position if needed.
    /// </summary>
    private void InsertGroupingCharacter()
    {
      int nStart = this.SelectionStart;
      if (nStart == 0)
      {
        return;
      }

      string groupingChar = this.groupingCharacter;

      this.SelectedText = groupingChar;
      this.SelectionStart = nStart + groupingChar.Length;
    }

    /// <summary>
    /// Insert the decimal separator.
    /// </summary>
    private void InsertDecimalSeparator()
    {
      int nStart = this.SelectionStart;
      string inputDecimalText = string.Empty;

      // A new separator is inserted only when none exists or when the selection replaces the
      // existing one.
      if (!Text.Contains(decimalSeparator) || this.SelectedText.Contains(decimalSeparator))
      {
        // There is no decimal before,
        // So insert string for decimal.
        int nCurrentDecimalNumbers = (Text.Length - nStart) + this.SelectionLength;

        int nDecimalIndex = -1;

        // Digits after the caret become decimals, and any beyond NumberScale are cut. With
        // "12345678" and the caret at 1, 7 digits follow, so the text is cut at 1 + 5 + 1 = 7,
        // leaving "1.23456".
        if (nCurrentDecimalNumbers > NumberScale)
        {
          // There is overflow of the decimal digits.
          // Calculate the overflow index of the decimal digits.
          nDecimalIndex = this.SelectionStart + NumberScale;
        }

        // At the start, or right after a sign, a leading zero is added so the value reads "0.5" or
        // "-0.5".
        if (this.SelectionStart == 0 || ((this.SelectionStart == 1) && Text[0] == this.negative[0]))
        {
          inputDecimalText = this.zeroDecimal;
        }
        else
        {
          inputDecimalText = this.decimalSeparator;
        }

        this.SelectedText = inputDecimalText;

        if (nDecimalIndex != -1 && Text.Length > nDecimalIndex + inputDecimalText.Length)
        {
          this.Text = this.Text.Remove(nDecimalIndex + inputDecimalText.Length);
        }

        this.SelectionStart = nStart + inputDecimalText.Length;
      }
      else
      {
        // Typing the separator just before the existing one steps over it instead of adding a
        // second.
        if (Text.Contains(decimalSeparator) && Text.IndexOf(decimalSeparator) == nStart && this.SelectionLength == 0)
        {
          this.SelectionStart = this.SelectionStart + 1;
        }
      }
    }

    /// <summary>
    /// OnTextChanged event is raised when the Text property value of the control is changed.
    /// </summary>
    /// <param name="e">A System.EventArgs that contains the event data.</param>
    protected override void OnTextChanged(System.EventArgs e)
    {
      // Raised for every change, including changes made from code.
      if (this.UserEnteredData != null)
      {
        this.UserEnteredData(this, EventArgs.Empty);
      }

      if (this.Text.Length == 0)
      {
        // An empty box ends any token entry and restores numeric filtering.
        this.constrainedMode = true;
      }

      base.OnTextChanged(e);
    }

    /// <summary>
    /// On Lost Focus event is raised when the control loses input focus.
    /// </summary>
    /// <param name="e">EventArgs.</param>
    protected override void OnLostFocus(EventArgs e)
    {
      // Validation runs before the base raises LostFocus.
      this.OnValidateData();
      base.OnLostFocus(e);
    }

    /// <summary>
    /// OnValidateData is called when data in the field should be validated.
    /// </summary>
    protected override void OnValidateData()
    {
      if (this.ValidateData != null)
      {
        this.ValidateData(this, EventArgs.Empty);
      }
    }
  }
}
