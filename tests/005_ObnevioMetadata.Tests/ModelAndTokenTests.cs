/*
 * Tests for the metadata library's token parser, regular-expression extraction, tag equality,
 * version signatures, date masks and token formatter. Each test calls a static helper or a model
 * directly and checks its return value. The one culture-dependent test switches the thread's
 * cultures and restores them in a finally block, so later tests run under the original cultures.
 */
using System;
using System.Globalization;
using System.Threading;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Token;
using Xunit;

public class ModelAndTokenTests
{
    [Fact]
    public void TokenNameWithAComma_ReadsBackWhole()
    {
        // The name holds a comma. Parsing the token back must still give exactly one match,
        // carrying the whole name and no format.
        string token = TokenParser.CreateToken("Amount,Net", null, null, null, true, CultureInfo.InvariantCulture, false);
        var matches = TokenParser.RetrieveTokens(token);
        Assert.Single(matches);
        Assert.Equal("Amount,Net", matches[0].TokenName);
        Assert.False(matches[0].IsFormatted);
    }

    [Fact]
    public void ExtractWithParentheses_ANonParticipatingGroupAfterTheStart_IsWrittenEmpty()
    {
        // In "xx ab" the pattern matches "ab": group 1 takes "b", and group 2 takes no part. The
        // expected text wraps each group in parentheses and writes the non-participating one as an
        // empty pair, giving "a(b)()".
        Assert.Equal("a(b)()", RegExUtility.Extract("xx ab", "a(b)(c)?", false, true, true));
    }

    [Fact]
    public void TagsWithoutAValueStore_CompareByName()
    {
        Assert.True(new ObnevioTag(1, "Invoice").Equals(new ObnevioTag(1, "Invoice")));
    }

    [Fact]
    public void SignatureString_FollowsNewSignatures()
    {
        var info = new ObnevioVersionInfo();
        info.Signatures = new[] { "Alice" };
        Assert.Contains("Alice", info.GetSignatureString());
        // The second call must reflect the replaced array, so the string cannot be one kept from
        // the first call.
        info.Signatures = new[] { "Bob" };
        Assert.Contains("Bob", info.GetSignatureString());
    }

    [Fact]
    public void DateTimeMask_InARightToLeftCulture_IsAsLongAsTheText()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
        try
        {
            // Both cultures are switched, so the formatted text and the mask are built from the
            // same right-to-left patterns. The mask must have one character for each character of
            // the text.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("he-IL");
            DateTimeFormatInfo formats = DateTimeFormatInfo.CurrentInfo;
            string text = DateTimeUtility.DateTimeToAscii(new DateTime(2024, 5, 15, 13, 45, 30));
            string mask = DateTimeUtility.MakeDateTimeMask(formats.ShortDatePattern + " " + formats.LongTimePattern);
            Assert.Equal(text.Length, mask.Length);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }
    }

    [Fact]
    public void DateWithAFormatThatIsNotADateFormat_IsNotFormatted()
    {
        string formatted;
        // "Q" is not a date format, so the call must return false rather than produce text.
        Assert.False(TokenFormatter.DefaultFormatter.TryFormatValue(null, new DateTime(2024, 5, 15), "Q", out formatted));
    }

    [Fact]
    public void DecimalWithAFormatWhoseTextHoldsAnH_KeepsItsFraction()
    {
        string formatted;
        // The format text contains an H, which means hour in date patterns. A decimal must still
        // be formatted as a number: 12.5 becomes "12.50 HKD".
        Assert.True(TokenFormatter.DefaultFormatter.TryFormatValue(null, 12.5m, "0.00 HKD", out formatted));
        Assert.Equal("12.50 HKD", formatted);
    }
}
