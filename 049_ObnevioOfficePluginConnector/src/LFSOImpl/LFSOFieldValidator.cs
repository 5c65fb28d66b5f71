/*
 * Validates field values: text fields by length and regular expression, numbers by a small
 * condition language rather than a regex. A numeric mask such as "(>1 AND <5) OR =9" is reduced in
 * place. ValidateMaskedNumber collapses each innermost parenthesised group to one mark, '@' for
 * true or '#' for false, by calling ValidateRegexWithoutPTandSpace on it, then calls that method
 * once more on what is left. That method first turns every comparison between a literal and the
 * value into a mark. It then folds NOT, !, AND, &, OR and | over the marks in that order, and
 * succeeds only when a lone '@' remains.
 */
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata;
using System;
using System.Text.RegularExpressions;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
  public sealed class LFSOFieldValidator : IFieldValidator
  {
    /// <summary>
    /// Characters that may form a numeric literal. A run of them is cut out as one operand, so a
    /// sign or a dot starts or extends a literal.
    /// </summary>
    private static char[] DigitalChars = "0123456789+-.".ToCharArray();
    /// <summary>
    /// Letters that mark the keywords NOT, AND and OR. Each keyword is found by its last letter,
    /// and the letters before it are then checked.
    /// </summary>
    private static char[] TChars = "Tt".ToCharArray();
    private static char[] DChars = "Dd".ToCharArray();
    private static char[] RChars = "Rr".ToCharArray();

    /// <summary>
    /// Returns the index of the first character of source that is not in notAnyOf, or -1 when every
    /// character is in it, which includes an empty source.
    /// </summary>
    private static int IndexOfNotAny(string source, char[] notAnyOf)
    {
      string dice = new string(notAnyOf);
      for (int i = 0; i < source.Length; ++i)
      {
        if (dice.IndexOf(source[i]) == -1)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Holds a decimal string as an integer part and a fraction in [0, 1), so comparing the pair in
    /// order gives numeric order. Negatives are kept in floor form: "-2.5" becomes first = -3,
    /// second = 0.5.
    /// </summary>
    private class Number : IComparable<Number>
    {
      private long first = 0;
      private double second = 0;

      /// <summary>
      /// Characters other than digits, '-' and '.' are skipped. A '-' anywhere makes the number
      /// negative, and an empty string gives zero.
      /// </summary>
      public Number(string numStr)
      {
        bool hasDot = false;
        bool hasFraction = false;
        bool isNeg = false;
        double divider = 1;
        for (int i = 0; i < numStr.Length; ++i)
        {
          char c = numStr[i];
          if (c == '-')
            isNeg = true;
          else if (c == '.')
            hasDot = true;
          else if (c >= '0' && c <= '9')
          {
            if (hasDot)
            {
              divider /= 10;
              if (c != '0')
                hasFraction = true;
              // For a negative number each fraction digit is stored as its nine's complement (57
              // is the code of '9', 48 of '0'). Adding one unit of the last digit below turns this
              // into 1 minus the fraction: for "-2.5", second is 0.4 here, then 0.5.
              if (isNeg)
                second += (57 - c) * divider;
              else
                second += (c - 48) * divider;
            }
            else
              first = first * 10 + (c - 48);
          }
        }
        if (isNeg)
        {
          first = -first;
          // With a non-zero fraction the integer part moves down by one and the complement gets
          // its last unit, so -2 and 0.4 become -3 and 0.5. With only zeros after the dot the
          // summed complements are discarded, so "-2.0" equals "-2".
          if (hasFraction)
          {
            first--;
            second += divider;
          }
          else
            second = 0;
        }
      }

      /// <summary>
      /// Orders by integer part first, then by fraction; this matches numeric order for negatives
      /// because of the floor form built in the constructor, e.g. -2.5 (-3, 0.5) sorts below -2.4
      /// (-3, 0.6).
      /// </summary>
      public int CompareTo(Number other)
      {
        if (first > other.first)
          return 1;
        else if (first < other.first)
          return -1;
        else if (second > other.second)
          return 1;
        else if (second < other.second)
          return -1;

        return 0;
      }
    }

    /// <summary>
    /// Returns the sign of left minus right. Callers pass (literal, value) when the operator
    /// follows the literal and (value, literal) when it precedes it, so both forms read left to
    /// right.
    /// </summary>
    private static int CompareNumber(string left, string right)
    {
      Number leftNum = new Number(left);
      Number rightNum = new Number(right);

      return leftNum.CompareTo(rightNum);
    }

    private static bool ValidateRegexWithoutPTandSpace(string number, string regex)
    {
      regex = regex.Replace(" ", "");  // we ignore space
      // An empty mask, or one made only of spaces, puts no condition on the value.
      if (string.IsNullOrEmpty(regex))
        return true;

      // Each pass replaces the first literal and its operator with a mark. Marks are not literal
      // characters, so the loop ends once no literal is left.
      int index = regex.IndexOfAny(DigitalChars);
      while (index >= 0)
      {
        string left = string.Empty;
        string nleft = string.Empty;
        // A literal at the very start must be followed by its operator, as in "5<=", which tests 5
        // <= number.
        if (index == 0)
        {
          int p = IndexOfNotAny(regex, DigitalChars);
          // A mask made only of literal characters has no operator, so it fails.
          if (p < 0)
            return false;

          string digital = regex.Substring(0, p);
          string after = regex.Substring(p, regex.Length - p);

          // Substring throws when fewer characters remain; the placeholders "a" and "aa" then
          // match no operator.
          try { left = after.Substring(0, 1); } catch { left = "a"; }
          try { nleft = after.Substring(0, 2); } catch { nleft = "aa"; }

          // Two-character operators are tested before one-character ones, so "<=" is not read as
          // '<' followed by '='.
          if (nleft.CompareTo("<=") == 0) { digital = CompareNumber(digital, number) <= 0 ? "@" : "#"; regex = digital + after.Substring(2, after.Length - 2); }
          else if (nleft.CompareTo("<>") == 0) { digital = CompareNumber(digital, number) != 0 ? "@" : "#"; regex = digital + after.Substring(2, after.Length - 2); }
          else if (nleft.CompareTo(">=") == 0) { digital = CompareNumber(digital, number) >= 0 ? "@" : "#"; regex = digital + after.Substring(2, after.Length - 2); }
          else if (left.CompareTo("<") == 0) { digital = CompareNumber(digital, number) < 0 ? "@" : "#"; regex = digital + after.Substring(1, after.Length - 1); }
          else if (left.CompareTo("=") == 0) { digital = CompareNumber(digital, number) == 0 ? "@" : "#"; regex = digital + after.Substring(1, after.Length - 1); }
          else if (left.CompareTo(">") == 0) { digital = CompareNumber(digital, number) > 0 ? "@" : "#"; regex = digital + after.Substring(1, after.Length - 1); }
          else return false;
        }
        else
        {
          // Otherwise the literal runs from its first character up to the first character that is
          // not a literal character, or to the end of the mask.
          string before = regex.Substring(0, index);
          string after = regex.Substring(index, regex.Length - index);

          string digital = string.Empty;
          int i = IndexOfNotAny(after, DigitalChars);
          if (i < 0)
          {
            digital = after;
            after = string.Empty;
          }
          else
          {
            digital = after.Substring(0, i);
            after = after.Substring(i, after.Length - i);
          }


          try { left = after.Substring(0, 1); } catch { left = "a"; }
          try { nleft = after.Substring(0, 2); } catch { nleft = "aa"; }

          // An operator right after the literal compares the literal against the value, as in the
          // branch above.
          if (nleft.CompareTo("<=") == 0) { digital = CompareNumber(digital, number) <= 0 ? "@" : "#"; regex = before + digital + after.Substring(2, after.Length - 2); }
          else if (nleft.CompareTo("<>") == 0) { digital = CompareNumber(digital, number) != 0 ? "@" : "#"; regex = before + digital + after.Substring(2, after.Length - 2); }
          else if (nleft.CompareTo(">=") == 0) { digital = CompareNumber(digital, number) >= 0 ? "@" : "#"; regex = before + digital + after.Substring(2, after.Length - 2); }
          else if (left.CompareTo("<") == 0) { digital = CompareNumber(digital, number) < 0 ? "@" : "#"; regex = before + digital + after.Substring(1, after.Length - 1); }
          else if (left.CompareTo("=") == 0) { digital = CompareNumber(digital, number) == 0 ? "@" : "#"; regex = before + digital + after.Substring(1, after.Length - 1); }
          else if (left.CompareTo(">") == 0) { digital = CompareNumber(digital, number) > 0 ? "@" : "#"; regex = before + digital + after.Substring(1, after.Length - 1); }
          else
          {
            // Without a following operator, the operator must sit just before the literal. It
            // takes two characters when the one two back is '<' or '>', as in "<=5" or "<>5", and
            // one otherwise, as in ">5". Here the value is compared against the literal.
            string tmp = string.Empty;
            if (index > 1)
            {
              if (before[index - 2] == '<' || before[index - 2] == '>')
              {
                tmp = before.Substring(before.Length - 2, 2);
                before = before.Substring(0, before.Length - 2);
              }
              else
              {
                tmp = before.Substring(before.Length - 1, 1);
                before = before.Substring(0, before.Length - 1);
              }
            }
            else
            {
              // With a single character before the literal, that character is the whole operator
              // candidate.
              tmp = before;
              before = string.Empty;
            }
            try { left = tmp.Substring(0, 1); } catch { left = "a"; }
            try { nleft = tmp.Substring(0, 2); } catch { nleft = "aa"; }

            if (nleft.CompareTo("<=") == 0) { digital = CompareNumber(number, digital) <= 0 ? "@" : "#"; regex = before + digital + after; }
            else if (nleft.CompareTo("<>") == 0) { digital = CompareNumber(number, digital) != 0 ? "@" : "#"; regex = before + digital + after; }
            else if (nleft.CompareTo(">=") == 0) { digital = CompareNumber(number, digital) >= 0 ? "@" : "#"; regex = before + digital + after; }
            else if (left.CompareTo("<") == 0) { digital = CompareNumber(number, digital) < 0 ? "@" : "#"; regex = before + digital + after; }
            else if (left.CompareTo("=") == 0) { digital = CompareNumber(number, digital) == 0 ? "@" : "#"; regex = before + digital + after; }
            else if (left.CompareTo(">") == 0) { digital = CompareNumber(number, digital) > 0 ? "@" : "#"; regex = before + digital + after; }
            else return false;
          }
        }

        index = regex.IndexOfAny(DigitalChars);
      }

      // NOT pass: a 'T' must be preceded by "NO" in any case and followed by a mark, and "NOT"
      // with its mark becomes the opposite mark. Any other 'T' makes the mask fail.
      index = regex.IndexOfAny(TChars);
      while (index >= 0)
      {
        if (index < 2 || index == regex.Length - 1 || (regex[index - 2] != 'N' && regex[index - 2] != 'n' || regex[index - 1] != 'O' && regex[index - 1] != 'o'))
          return false;

        string tmp = string.Empty;
        if (regex[index + 1] == '#')
          tmp = "@";
        else if (regex[index + 1] == '@')
          tmp = "#";
        else
          return false;

        regex = regex.Substring(0, index - 2) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOfAny(TChars);
      }

      // '!' negates the mark right after it. A '!' at the end, or before anything other than a
      // mark, fails.
      index = regex.IndexOf('!');
      while (index >= 0)
      {
        if (index == regex.Length - 1)
          return false;

        string tmp = string.Empty;
        if (regex[index + 1] == '#')
          tmp = "@";
        else if (regex[index + 1] == '@')
          tmp = "#";
        else
          return false;

        regex = regex.Substring(0, index) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOf('!');
      }

      // AND pass: 'D' must close "AN", with a mark before and after. The mark, "AND" and the mark
      // become '@' only if both marks are '@'. This runs before the OR passes, so AND binds
      // tighter, and chains fold left to right.
      index = regex.IndexOfAny(DChars);
      while (index >= 0)
      {
        if (index < 3 || index == regex.Length - 1 || (regex[index - 2] != 'A' && regex[index - 2] != 'a' || regex[index - 1] != 'N' && regex[index - 1] != 'n'))
          return false;

        string tmp1 = string.Empty;
        if (regex[index - 3] == '@')
          tmp1 = "@";
        else if (regex[index - 3] == '#')
          tmp1 = "#";
        else
          return false;

        string tmp2 = string.Empty;
        if (regex[index + 1] == '@')
          tmp2 = "@";
        else if (regex[index + 1] == '#')
          tmp2 = "#";
        else
          return false;

        string tmp = tmp1 == tmp2 ? tmp1 : "#";

        regex = regex.Substring(0, index - 3) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOfAny(DChars);
      }


      // '&' is the symbolic AND, with the same folding rule.
      index = regex.IndexOf('&');
      while (index >= 0)
      {
        if (index < 1 || index == regex.Length - 1)
          return false;

        string tmp1 = string.Empty;
        if (regex[index - 1] == '@')
          tmp1 = "@";
        else if (regex[index - 1] == '#')
          tmp1 = "#";
        else
          return false;

        string tmp2 = string.Empty;
        if (regex[index + 1] == '@')
          tmp2 = "@";
        else if (regex[index + 1] == '#')
          tmp2 = "#";
        else
          return false;

        string tmp = tmp1 == tmp2 ? tmp1 : "#";

        regex = regex.Substring(0, index - 1) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOf('&');
      }


      // OR pass: 'R' must follow 'O', with a mark before and after. The result is '#' only when
      // both marks are '#'.
      index = regex.IndexOfAny(RChars);
      while (index >= 0)
      {
        if (index < 2 || index == regex.Length - 1 || regex[index - 1] != 'O' && regex[index - 1] != 'o')
          return false;

        string tmp1 = string.Empty;
        if (regex[index - 2] == '@')
          tmp1 = "@";
        else if (regex[index - 2] == '#')
          tmp1 = "#";
        else
          return false;

        string tmp2 = string.Empty;
        if (regex[index + 1] == '@')
          tmp2 = "@";
        else if (regex[index + 1] == '#')
          tmp2 = "#";
        else
          return false;

        string tmp = tmp1 == tmp2 ? tmp1 : "@";

        regex = regex.Substring(0, index - 2) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOfAny(RChars);
      }

      // '|' folds the same way as OR.
      index = regex.IndexOf('|');
      while (index >= 0)
      {
        if (index < 1 || index == regex.Length - 1)
          return false;

        string tmp1 = string.Empty;
        if (regex[index - 1] == '@')
          tmp1 = "@";
        else if (regex[index - 1] == '#')
          tmp1 = "#";
        else
          return false;

        string tmp2 = string.Empty;
        if (regex[index + 1] == '@')
          tmp2 = "@";
        else if (regex[index + 1] == '#')
          tmp2 = "#";
        else
          return false;

        string tmp = tmp1 == tmp2 ? tmp1 : "@";

        regex = regex.Substring(0, index - 1) + tmp + regex.Substring(index + 2, regex.Length - index - 2);
        index = regex.IndexOf('|');
      }

      // Anything left besides a single mark, such as a leftover '(' or an unknown word, makes the
      // mask fail; a lone '#' fails too.
      if (regex.Length != 1)
        return false;

      if (regex[0] != '@')
        return false;

      return true;
    }

    #region IFieldValidator (Obnevio.Metadata)

    /// <summary>
    /// Only String and WholeText fields are checked, and every other type passes. A null value
    /// counts as empty, must not be longer than field.Size, and must match field.Regex somewhere in
    /// the string unless the pattern anchors itself.
    /// </summary>
    public bool ValidateMaskedString(ObnevioField field, string value)
    {
      string strValue = value ?? string.Empty;
      if (field.Type == ObnevioFieldType.String
        || field.Type == ObnevioFieldType.WholeText)
      {
        if (strValue.Length > field.Size)
          return false;

        // A null or malformed pattern makes the Regex constructor throw rather than return false.
        Regex validator = new Regex(field.Regex);
        if (!validator.IsMatch(strValue))
          return false;
      }
      return true;
    }

    public bool ValidateMaskedNumber(string regex, string value)
    {
      int index = regex.IndexOf(')');
      while (index >= 0)
      {
        string expression = regex.Substring(0, index);
        string newRegex = regex.Substring(index + 1, regex.Length - index - 1);
        int pos = expression.LastIndexOf('(');

        // A ')' with no '(' before it makes the whole mask fail.
        if (pos < 0)
          return false;

        string leftRegex = expression.Substring(pos + 1, index - pos - 1);
        expression = expression.Substring(0, pos);

        string middle = ValidateRegexWithoutPTandSpace(value, leftRegex) ? "@" : "#";

        regex = expression + middle + newRegex;
        index = regex.IndexOf(')');
      }

      return ValidateRegexWithoutPTandSpace(value, regex);
    }
    #endregion
  }
}
