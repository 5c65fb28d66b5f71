/*
 * Exercises the core library in groups. These are token parsing and resolution against fixed
 * values, XML serialization and text encryption, collections and the undo machinery, dialogs and
 * the wizard, token editors, and settings, providers and error reporting. Several tests change
 * process-wide state: the thread culture, the static CommandManager, UserFactory and the ShowError
 * event. The culture, CommandManager and ShowError changes are undone in finally blocks. UI tests
 * create forms and call Application.DoEvents so that pending window messages are handled before
 * control state is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Obnevio;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Serialization;
using Obnevio.UI;
using Xunit;

public class TokenEngineTests
{
    /// <summary>
    /// Shared values for the token tests. Name is a comma-separated text, N is an integer, and Nums
    /// is a list holding two numeric texts and one that is not a number.
    /// </summary>
    private static TokenResolver Resolver()
    {
        return new TokenResolver(new Dictionary<string, object>
        {
            { "Name", "a,b,c" },
            { "N", 7 },
            { "Nums", new List<object> { "2", "4", "x" } },
        });
    }

    [Fact]
    public void CreatedTokenWithFunctionsParsesAndResolves()
    {
        // Builds the function part of a token: Split with "," as its argument, followed by Count.
        string functions = TokenParser.JoinTokenFunctions(TokenParser.DelimitFunction("Split", ","), "Count");
        // The created token is placed after literal text below, so parsing has to find it inside a
        // longer string.
        string token = TokenParser.CreateToken("Name", null, null, null, null, true, System.Globalization.CultureInfo.CurrentUICulture, false, functions, true);

        List<TokenParserMatch> matches = TokenParser.RetrieveTokens("n=" + token);
        Assert.Single(matches);
        // Function order must survive parsing, with Split first and then Count.
        Assert.Equal("Split,Count", string.Join(",", matches[0].TokenFunctions.Select(f => f.Function.ToString())));
        Assert.Equal(",", matches[0].TokenFunctions[0].Arguments[0].ParameterString);

        // Traced: "a,b,c" split on "," gives three items, and Count turns them into 3, so the text
        // resolves to "n=3".
        Assert.Equal("n=3", Resolver().ResolveTokens("n=" + token));
    }

    /// <summary>
    /// Worked cases from the shared values. Nums summed is 2 + 4 = 6, with "x" adding nothing. Avg
    /// expects 3, which is 6 over the two numeric entries rather than over all three. Sum(4)
    /// expects 10, four more than the plain sum. "D4" pads 7 to "0007". Split then SortDescending
    /// turns "a,b,c" into c, b, a.
    /// </summary>
    [Theory]
    [InlineData("%(Name#@ToUpper@#)", "A,B,C")]
    [InlineData("%(Name#@Split(/,);SortDescending@#)", "c|b|a")]
    [InlineData("%(Nums#@Sum@#)", "6")]
    [InlineData("%(Nums#@Avg@#)", "3")]
    [InlineData("%(Nums#@Sum(4)@#)", "10")]
    [InlineData("%(N#\"D4\"#)", "0007")]
    [InlineData("%(Name#<b>#)", "b")]
    public void FunctionsFormatsAndExpressionsResolve(string text, string expected)
    {
        // ResolveTokensToArray can return several results, which are joined with "|" so
        // multi-valued output compares as one string.
        Assert.Equal(expected, string.Join("|", Resolver().ResolveTokensToArray(text)));
    }

    [Fact]
    public void SumOfDotDecimalTextsWhereTheCultureWritesACommaDecimalAddsTheirValues()
    {
        // The current culture is saved so the finally block can restore it. Otherwise the changed
        // thread culture would carry into later tests on the same thread.
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // German uses a comma for decimals. A parse bound to this culture would read the dot as a
        // group separator, giving 15 + 25 = 40 instead of 4.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            TokenResolver resolver = new TokenResolver(new Dictionary<string, object> { { "Nums", new List<object> { "1.5", "2.5" } } });
            // The expected "4" shows the texts are read with a dot decimal, and that the
            // whole-number sum is written without decimals.
            Assert.Equal("4", resolver.ResolveTokens("%(Nums#@Sum@#)"));
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Returns null from GetEvaluator for every function, so TryRunFunction gets no evaluator from
    /// this class.
    /// </summary>
    private class BuiltInFunctionator : TokenFunctionator
    {
        protected override Obnevio.Project.Tokens.TokenFunctionEvaluator GetEvaluator(TokenFunctionMatch tokenFunction)
        {
            return null;
        }
    }

    [Fact]
    public void BuiltInSumOfDotDecimalTextsWhereTheCultureWritesACommaDecimalAddsTheirValues()
    {
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            // The parsed match carries the Sum function, and the list passed next to it supplies
            // the values Sum runs on.
            TokenParserMatch match = TokenParser.RetrieveTokens("%(Nums#@Sum@#)").Single();
            // The result is compared with the double 4, so this path returns a number. It also
            // reads "1.5" and "2.5" with a dot decimal under de-DE.
            Assert.Equal(4d, new BuiltInFunctionator().TryRunFunction(match, new List<object> { "1.5", "2.5" }).Result);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void UnfinishedTokenIsLeftAsTextAndReportsCodedErrors()
    {
        // With no closing ")", the text is not resolved as a token, and ResolveTokens returns it
        // unchanged.
        Assert.Equal("%(Name#@ToUpper", Resolver().ResolveTokens("%(Name#@ToUpper"));

        // With true, RetrieveTokens returns the unfinished token as a match, which the test
        // expects to carry HasError.
        TokenParserMatch match = TokenParser.RetrieveTokens("%(Name#@ToUpper", true).Single();
        Assert.True(match.HasError);
        Exception[] errors = TokenParserMatch.CreateParseErrors(match);
        // Picks the error by the code at the end of its message. Single also requires exactly one
        // error with that code.
        Exception function = errors.Single(e => e.Message.EndsWith("(1-B-0981)"));
        Assert.IsType<InvalidOperationException>(function);
        // The message names the missing ")" and quotes the text it was found in.
        Assert.StartsWith("Expecting ')' token after target name in %(Name#@ToUpper", function.Message);
    }

    [Fact]
    public void RegexExtractionJoinsNonEmptyMatchesAndSingleLineCrossesLines()
    {
        // The lookahead alternative (?=x) matches an empty string just before "x". The expected
        // list holds only "a1" and "b2", so empty matches are left out.
        Assert.Equal(new[] { "a1", "b2" }, RegExUtility.ExtractAllValues("a1 x b2", @"[a-z]\d|(?=x)", true, false, false));
        // ExtractAll joins the same matches into one text separated by "; ".
        Assert.Equal("a1; b2", RegExUtility.ExtractAll("a1 x b2", @"[a-z]\d", true, true, false));
        // Without single-line mode, "." does not match "\n", so "A.B" fails and the alternative
        // "A" is returned.
        Assert.Equal("A", RegExUtility.Extract("A\nB", "A.B|A", false, true, false, false));
        // Only the last argument differs from the line above. With it set, "." crosses the line
        // break and the whole "A\nB" matches.
        Assert.Equal("A\nB", RegExUtility.Extract("A\nB", "A.B|A", false, true, false, true));
    }
}

public class SerializationTests
{
    [Fact]
    public void XmlUtilityListsAndCompressedDataRoundTrip()
    {
        // 500 repeated characters plus "end" make a 503-byte input, so the round trip carries real
        // content through compression and Base64.
        byte[] data = Encoding.UTF8.GetBytes(new string('z', 500) + "end");
        StringWriter text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            writer.WriteStartElement("Root");
            // The list holds text with XML special characters and an empty entry, and both must
            // come back unchanged.
            writer.WriteStringList(new[] { "one", "two <&>", "" }, "Names", "Name", null);
            writer.WriteCompressedBase64(data, "Blob");
            writer.WriteEndElement();
        }

        using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
        {
            reader.ReadStartElement("Root");
            // Read with a Version of 1.0, the list must return the same three entries in order,
            // including the empty one.
            Assert.Equal(new[] { "one", "two <&>", "" }, reader.ReadStringList("Names", new Version(1, 0), null));
            Assert.Equal(data, reader.ReadCompressedBase64("Blob"));
        }
    }

    [Fact]
    public void SecureStringEncryptsAndDecryptsThroughXml()
    {
        SecureString secret = new SecureString("pa55 word");
        // The cipher differs from the clear text, and Decrypt recovers the original.
        Assert.NotEqual("pa55 word", secret.Cipher);
        Assert.Equal("pa55 word", secret.Decrypt());

        StringWriter text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            // After the write and read below, the new instance holds the same cipher, and that
            // cipher still decrypts.
            secret.WriteXml(writer);
        }
        SecureString read = new SecureString();
        using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
        {
            reader.MoveToContent();
            read.ReadXml(reader);
        }
        Assert.Equal(secret.Cipher, read.Cipher);
        Assert.Equal("pa55 word", read.Decrypt());
        // The test expects two encryptions of the same text to give different ciphers.
        Assert.NotEqual(secret.Cipher, new SecureString("pa55 word").Cipher);
    }

    [Fact]
    public void TripleDesTextDecryptsWithTheDefaultKeyWhenNoKeyIsGiven()
    {
        string cipher;
        // Builds a cipher outside the library. The 3DES key is the MD5 hash of the AES_KEY
        // constant, the mode is ECB, and the output is Base64. The Decrypt call below must match
        // this when it is given no key.
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        using (System.Security.Cryptography.TripleDES des = System.Security.Cryptography.TripleDES.Create())
        {
            des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(Obnevio.Encryption.LfEncryptionProvider.AES_KEY));
            des.Mode = System.Security.Cryptography.CipherMode.ECB;
            byte[] clear = Encoding.UTF8.GetBytes("pa55 word");
            cipher = Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(clear, 0, clear.Length));
        }
        // A null key makes Decrypt use its default key. TripleDES is named as the algorithm, and
        // the two flags are passed as true.
        Assert.Equal("pa55 word", Obnevio.Encryption.LfEncryptionProvider.Decrypt(cipher, null, true, Obnevio.Encryption.EncryptionAlgorithm.TripleDES, true));
    }

    [Fact]
    public void SecureStringValueIsTheClearTextAndEqualValuesHashAlike()
    {
        SecureString secret = new SecureString("pa55 word");
        Assert.Equal("pa55 word", secret.Value);
        // Two instances of the same text hash alike, even though the test above shows their
        // ciphers differ.
        Assert.Equal(new SecureString("pa55 word").GetHashCode(), secret.GetHashCode());
    }
}

public class CollectionAndUndoTests
{
    [Theory]
    [InlineData(PriorityQueueOrder.LowestToHighest, "two,five,nine")]
    [InlineData(PriorityQueueOrder.HighestToLowest, "nine,five,two")]
    public void PriorityQueuePopsInPriorityOrder(PriorityQueueOrder order, string expected)
    {
        // Three items are queued out of order (5, 2, 9), so the pop order shows the sorting rather
        // than the insertion order.
        PriorityQueueCollection<int, string> queue = new PriorityQueueCollection<int, string>();
        queue.PriorityOrder = order;
        queue.Enqueue(5, "five");
        queue.Enqueue(2, "two");
        queue.Enqueue(9, "nine");

        // LowestToHighest pops 2, 5, 9 and HighestToLowest pops 9, 5, 2. The values returned are
        // the matching words.
        Assert.Equal(expected, string.Join(",", queue.Pop(), queue.Pop(), queue.Pop()));
        Assert.True(queue.IsEmpty);
        // A fourth Pop on the empty queue returns null rather than throwing.
        Assert.Null(queue.Pop());
    }

    [Fact]
    public void UndoRunsTheHandlerAndRedoRunsItsReverse()
    {
        List<string> text = new List<string>();
        UndoSystem<string> undo = new UndoSystem<string>(true);
        // When the word is not last, the handler adds it instead of removing it, which is the step
        // a redo needs. Either way it records the action again.
        undo.Register<string>("Append", delegate (string removed)
        {
            // Undoing an append removes the word and records the append again for redo.
            if (text.Count > 0 && text[text.Count - 1] == removed)
            {
                text.RemoveAt(text.Count - 1);
            }
            else
            {
                text.Add(removed);
            }
            undo.Add("Append", removed);
        });

        text.Add("hello");
        // Each edit is made to the list first and then recorded with a description. The handler
        // runs only on Undo and Redo.
        undo.Add("Append", "hello", "Type hello");
        text.Add("world");
        undo.Add("Append", "world", "Type world");
        Assert.True(undo.CanUndo());
        Assert.False(undo.CanRedo());

        // Undo runs the handler with "world", the last word, so it is removed and the list becomes
        // ["hello"].
        undo.Undo();
        Assert.Equal(new[] { "hello" }, text);
        Assert.True(undo.CanRedo());

        // Redo runs the handler with "world" again. The last word is now "hello", so the else
        // branch adds "world" back.
        undo.Redo();
        Assert.Equal(new[] { "hello", "world" }, text);

        // The two undos remove "world" and then "hello", leaving the list empty with nothing more
        // to undo.
        undo.Undo();
        undo.Undo();
        Assert.Empty(text);
        Assert.False(undo.CanUndo());
    }

    [Fact]
    public void UndoWithNothingToUndoLeavesTheDocumentInItsOriginalState()
    {
        UndoSystem<string> undo = new UndoSystem<string>(true);
        // Undo and Undo(2) on an empty history must not fail, and they leave the system in its
        // original state.
        undo.Undo();
        undo.Undo(2);
        Assert.True(undo.InOriginalState());
    }

    /// <summary>
    /// An UndoBase subclass whose PerformUndo does nothing. It only hosts the helper that fills an
    /// UndoStack.
    /// </summary>
    private class DepthUndo : UndoBase
    {
        protected override void PerformUndo(UndoAction action, bool redo)
        {
        }

        public static string NamesAfterPushes(int maxDepth, int pushes)
        {
            UndoStack stack = new UndoStack();
            stack.MaxDepth = maxDepth;
            // Pushes transactions "Edit 1" through "Edit n", each holding one action, onto a stack
            // limited to maxDepth.
            for (int i = 1; i <= pushes; i++)
            {
                UndoTransaction transaction = new UndoTransaction("Edit " + i);
                transaction.Push(new UndoAction("Edit", i));
                stack.Push(transaction);
            }
            return string.Join(",", stack.Select(t => t.Name));
        }
    }

    [Fact]
    public void PushingPastTheMaxDepthDropsTheOldestTransaction()
    {
        // With a depth of 2 and three pushes, "Edit 1" is dropped and the stack lists the newest
        // first: "Edit 3,Edit 2".
        Assert.Equal("Edit 3,Edit 2", DepthUndo.NamesAfterPushes(2, 3));
    }

    [Fact]
    public void DataNeverStoredReadsAsNull()
    {
        Obnevio.ComponentModel.IDataStore store = new Obnevio.ComponentModel.GenericDataStore("Test");
        store.SetData("Stored", 1);
        // A key that was never stored reads as null rather than throwing.
        Assert.Null(store.GetData("Never stored"));
        Assert.Equal(1, store.GetData("Stored"));
    }

    [Fact]
    public void EqualPairsAndTuplesAreOneKey()
    {
        HashSet<object> keys = new HashSet<object>
        {
            new Pair<string, int>("a", 1), new Pair<string, int>("a", 1),
            new Obnevio.Collections.Tuple<string, int, bool>("a", 1, true), new Obnevio.Collections.Tuple<string, int, bool>("a", 1, true),
        };
        // Four objects go in and two entries remain, so equal Pairs and equal Tuples agree on
        // Equals and GetHashCode.
        Assert.Equal(2, keys.Count);
    }

    [Fact]
    public void TextGoingOnAfterDoubleSpacesSplitsIntoLines()
    {
        // With a width of 8, "abcdefg" (7 characters) fills the first line and the double space
        // yields an empty line. "hijklmnop" follows as the third line, even though it is longer
        // than 8.
        Assert.Equal(new[] { "abcdefg", "", "hijklmnop" }, Obnevio.ComponentModel.StringExtensions.Split("abcdefg  hijklmnop", 8));
    }
}

public class DialogTests
{
    [Fact]
    public void ScrollableMessageBoxShowsItsMessage()
    {
        using (ScrollableMessageBox box = new ScrollableMessageBox())
        {
            box.Title = "Report";
            box.Message = "line one\r\nline two";
            box.Show();
            // Handles pending window messages so the shown box has laid out its controls before
            // they are read.
            Application.DoEvents();

            // The message sits in a SelneDorBox child, and Single requires there to be exactly
            // one.
            SelneDorBox message = box.Controls.OfType<SelneDorBox>().Single();
            Assert.Equal("line one\r\nline two", message.Text);
            Assert.True(message.Multiline);
            // Title becomes the form's caption.
            Assert.Equal("Report", box.Text);
            Assert.True(box.Visible);

            box.Close();
            // The close is processed by the message loop, after which the box is no longer
            // visible.
            Application.DoEvents();
            Assert.False(box.Visible);
        }
    }

    [Fact]
    public void ProgressDialogClosedByItsOwnerCloses()
    {
        ProgressBarItem[] items = { new ProgressBarItem { Key = "Step", Caption = "Step", Maximum = 3, Step = 1 } };
        using (ProgressEvent progress = new ProgressEvent("Work", true, "Working", items))
        {
            // Shown with a null owner, then closed by the code holding it rather than by the user.
            progress.Show(null, false);
            progress.Close();
            Application.DoEvents();
            Assert.False(progress.IsProgressShowing);
            // Closing this way does not count as cancelling.
            Assert.False(progress.IsCancelled);
        }
    }

    [Fact]
    public void AProgressEventIsKnownByTheKeyItWasMadeWith()
    {
        ProgressBarItem[] items = { new ProgressBarItem { Key = "Step", Caption = "Step", Maximum = 3, Step = 1 } };
        using (ProgressEvent progress = new ProgressEvent("Work", true, "Working", items))
        {
            // The first constructor argument, "Work", is the key.
            Assert.Equal("Work", progress.Key);
        }
    }

    [Fact]
    public void RemoveOnACommandWithoutKeysRemovesNothing()
    {
        // A command with metadata but no shortcut keys. It is added to the static CommandManager
        // and removed in finally so later tests do not see it.
        Command command = new Command { ID = "Test.NoKeys" };
        command.AddMetadata(new ShortcutKeyDialog.Metadata("Test", 1, 1, "No keys"));
        BaseProject.CommandManager.Add(command);
        try
        {
            using (ShortcutKeyDialog dialog = new ShortcutKeyDialog())
            {
                dialog.Show();
                Application.DoEvents();
                ((Button)dialog.Controls.Find("uxRemove", true).Single()).PerformClick();
                Assert.Empty(((ListBox)dialog.Controls.Find("uxAssignments", true).Single()).Items);
            }
        }
        finally
        {
            BaseProject.CommandManager.Remove(command);
        }
    }
}

public class WizardTests
{
    /// <summary>
    /// A wizard page that records, in the shared list, its first showing and each showing together
    /// with its direction.
    /// </summary>
    private class RecordingPage : Obnevio.UI.Wizard.WizardPage
    {
        private readonly List<string> calls;

        public RecordingPage(string name, List<string> calls)
        {
            Name = name;
            this.calls = calls;
        }

        protected override void OnShownForFirstTime()
        {
            calls.Add(Name + " first");
        }

        protected override void OnPageShown(Obnevio.UI.Wizard.Wizard wizard, bool fromNext)
        {
            calls.Add(Name + (fromNext ? " next" : " back"));
        }
    }

    [Fact]
    public void PagesShowInOrderAndEachIsToldOnceOfItsFirstShowing()
    {
        List<string> calls = new List<string>();
        using (Obnevio.UI.Wizard.Wizard wizard = new Obnevio.UI.Wizard.Wizard())
        {
            wizard.Pages.AddRange(new[] { new RecordingPage("a", calls), new RecordingPage("b", calls) });
            Assert.True(wizard.Next());
            Assert.True(wizard.Next());
            Assert.False(wizard.Next());
            Assert.True(wizard.Back());
            Assert.False(wizard.Back());
            Assert.True(wizard.Next());
            Assert.Equal("b", wizard.Page.Name);
        }
        // Traced: the first Next shows a, and the second shows b. The third Next fails on the last
        // page. Back returns to a with no new "first" entry, Back then fails on the first page,
        // and Next shows b again.
        Assert.Equal(new[] { "a first", "a next", "b first", "b next", "a back", "b next" }, calls);
    }

    [Fact]
    public void AClosingPageChoosesTheNextPageAndTheShownPageIsTold()
    {
        List<string> calls = new List<string>();
        using (Obnevio.UI.Wizard.Wizard wizard = new Obnevio.UI.Wizard.Wizard())
        {
            RecordingPage a = new RecordingPage("a", calls), b = new RecordingPage("b", calls), c = new RecordingPage("c", calls);
            wizard.Pages.AddRange(new[] { a, b, c });
            // a's CloseFromNext handler picks c, so Next from a skips b.
            a.CloseFromNext += (sender, e) => e.Page = c;
            b.ShowFromBack += (sender, e) => calls.Add("b shown from back");
            wizard.NextTo(a);
            // NextEnabled is cleared so the test can see Next turn it back on.
            wizard.NextEnabled = false;
            Assert.True(wizard.Next());
            Assert.Same(c, wizard.Page);
            // The index follows the page shown; c is the third page.
            Assert.Equal(2, wizard.PageIndex);
            Assert.True(wizard.NextEnabled);
            // Back from c goes to b, the page before c, and not back to a, where the wizard came
            // from.
            Assert.True(wizard.Back());
            Assert.Same(b, wizard.Page);
        }
        // b's OnPageShown entry "b back" is recorded before its ShowFromBack handler runs.
        Assert.Equal(new[] { "a first", "a next", "c first", "c next", "b first", "b back", "b shown from back" }, calls);
    }
}

public class TokenEditorTests
{
    [Fact]
    public void TokenEditorsOpenWithTheirToken()
    {
        using (Form form = new Form())
        {
            // Each token editor is hosted on a shown form, and all three must become visible.
            Control[] controls = { new SpecifyDateControl(), new SpecifyTimeControl(), new TokenEditorControl() };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            Assert.All(controls, control => Assert.True(control.Visible));
        }
        using (TokenEditorDialog editor = new TokenEditorDialog())
        using (Obnevio.UI.Tokens.TokenBindingDialog binding = new Obnevio.UI.Tokens.TokenBindingDialog())
        {
            editor.Show();
            binding.Show();
            // The value is set after the dialogs are shown and must read back unchanged.
            editor.TokenValue = "%(Date)";
            binding.TokenValue = "%(Date)";
            Application.DoEvents();
            Assert.Equal("%(Date)", editor.TokenValue);
            Assert.Equal("%(Date)", binding.TokenValue);
            Assert.True(editor.Visible && binding.Visible);
        }
    }
}

public class ProjectSettingsTests
{
    [Fact]
    public void CommonOptionsSavedToTheirFileAreReadBackByTheNextRun()
    {
        // A unique folder under the temp path keeps separate runs apart, and the file sits inside
        // that folder.
        string file = Path.Combine(Path.GetTempPath(), "obnevio-tests-" + Guid.NewGuid().ToString("N"), "common.xml");
        SettingsManager first = new SettingsManager();
        first.CommonOptionsFile = file;
        first.CommonOptions["Server"] = "capture01";
        first.SaveCommonSettings();

        SettingsManager next = new SettingsManager();
        // The second manager gets only the file path. The test expects CommonOptions to hold the
        // saved value without an explicit load call.
        next.CommonOptionsFile = file;

        Assert.Equal("capture01", next.CommonOptions["Server"]);
    }

    [Fact]
    public void SavedApplicationOptionsHoldingAPairAreReadBackByTheNextRun()
    {
        // written and read as Quick Fields keeps its Options.xml (QFApplicationBase.SaveOptions, LoadOptions)
        SettingsManager first = new SettingsManager();
        // A Pair of an enum and an int is followed by a plain string, so reading the Pair must not
        // consume the entry after it.
        first.ApplicationOptions["Zoom"] = new Pair<DayOfWeek, int>(DayOfWeek.Friday, 150);
        first.ApplicationOptions["After"] = "kept";
        StringWriter text = new StringWriter();
        // Indented output adds whitespace, which the reader below is told to skip.
        using (XmlTextWriter writer = new XmlTextWriter(text) { Formatting = Formatting.Indented })
        {
            first.SaveApplicationSettings(writer, null);
        }

        SettingsManager next = new SettingsManager();
        using (XmlTextReader reader = new XmlTextReader(new StringReader(text.ToString())) { WhitespaceHandling = WhitespaceHandling.None })
        {
            reader.MoveToContent();
            // An empty Version is passed as the settings version.
            next.LoadApplicationSettings(reader, new Version(), null);
        }

        // Pairs compare by value, so equality with a new Pair shows that both parts survived the
        // round trip.
        Assert.Equal(new Pair<DayOfWeek, int>(DayOfWeek.Friday, 150), next.ApplicationOptions["Zoom"]);
        Assert.Equal("kept", next.ApplicationOptions["After"]);
    }

    [Fact]
    public void ProviderLoadedFromTheConfigurationIsFoundByItsName()
    {
        // The provider is created only to learn its Name.
        ActiveDirectoryProvider provider = new ActiveDirectoryProvider();
        Obnevio.Configuration.UserProviderSection section = new Obnevio.Configuration.UserProviderSection();
        // The section is built in code rather than read from a configuration file, and it maps
        // that name to the provider type.
        section.UserProviders.Add(new Obnevio.Configuration.UserProviderElement { ProviderName = provider.Name, Type = typeof(ActiveDirectoryProvider) });
        UserFactory.LoadConfigurationProviders(section);
        // UserFactory is static, so the provider stays registered after this test.
        Assert.IsType<ActiveDirectoryProvider>(UserFactory.GetProvider(provider.Name));
    }

    [Fact]
    public void ShownErrorsAreReportedWithTheirException()
    {
        List<Exception> reported = new List<Exception>();
        EventHandler<Obnevio.ErrorEventArgs> handler = (sender, e) => reported.Add(e.Exception);
        // ShowError is a static event, so the handler is removed in finally.
        BaseProject.ShowError += handler;
        try
        {
            InvalidOperationException error = new InvalidOperationException("store failed");
            BaseProject.ShowErrorMessage(error);
            // The handler receives the same exception object that was shown, exactly once.
            Assert.Same(error, Assert.Single(reported));
        }
        finally
        {
            BaseProject.ShowError -= handler;
        }
    }
}
