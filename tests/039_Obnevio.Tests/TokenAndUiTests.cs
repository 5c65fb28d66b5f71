/*
 * Checks more token resolution cases and a range of WinForms controls. These cover CSV export,
 * right-to-left mirroring, read-only undo, letter-key selection, menus, comparers, calendar
 * conversion, saved form positions, suggestions, progress cells, token list and text boxes, drag
 * and drop, and grid token cells. Several tests call protected or non-public members through
 * reflection to drive them without user input. The menu test adds a command to the static
 * CommandManager and removes it in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obnevio;
using Obnevio.UI;
using Xunit;

public class TokenAndUiTests
{
    private static TokenResolver Resolver()
    {
        // Price is a decimal, and Items holds a null between two texts.
        return new TokenResolver(new Dictionary<string, object>
        {
            { "Name", "a,b,c" },
            { "N", 7 },
            { "Price", 12.5m },
            { "Items", new List<object> { "x", null, "y" } },
        });
    }

    [Theory]
    [InlineData("%(Name#@Split(/,)@#)-%(N)", "a-7|b-7|c-7")]
    [InlineData("http://%(N)", "http://7")]
    [InlineData("%(Price#\"0.00 USD\"#)", "12.50 USD")]
    [InlineData("%(Price#\"0.00 HKD\"#)", "12.50 HKD")]
    [InlineData("%(Items#[]#)", "x||y")]
    public void TokensResolveOnPlainInput(string text, string expected)
    {
        // Results are joined with "|", and line breaks are also turned into "|". Values returned
        // as one multi-line text therefore compare the same as values returned as separate
        // entries.
        Assert.Equal(expected, string.Join("|", Resolver().ResolveTokensToArray(text)).Replace("\r", "").Replace("\n", "|"));
    }

    [Fact]
    public void CsvExportQuotesValuesAndEndsShortRows()
    {
        string file = Path.GetTempFileName();
        using (LfListView list = new LfListView())
        {
            list.Columns.Add("Name");
            list.Columns.Add("City");
            // "Smith, John" contains a comma, and its row has no City sub-item.
            list.Items.Add("Smith, John");
            list.Items.Add("Lee").SubItems.Add("Oslo");
            list.ExportToCSV(file);
        }
        // The comma forces quotes around "Smith, John". The short row still gets a trailing comma
        // for its empty City.
        Assert.Equal(new[] { "Name,City", "\"Smith, John\",", "Lee,Oslo" }, File.ReadAllLines(file));
        File.Delete(file);
    }

    [Fact]
    public void RtlConversionMirrorsInTheClientAreaOfAFramedForm()
    {
        using (Form form = new Form())
        {
            form.ClientSize = new System.Drawing.Size(300, 200);
            Button button = new Button { Left = 20, Width = 50 };
            form.Controls.Add(button);
            RtlConverter.Convert(button, false);
            // Mirrored inside the 300-pixel client area: 300 - 20 - 50 = 230.
            Assert.Equal(230, button.Left);
        }
    }

    [Fact]
    public void UndoLeavesAReadOnlyBoxUnchanged()
    {
        using (LfRichTextBox box = new LfRichTextBox())
        {
            box.Text = "first";
            box.Text = "second";
            box.ReadOnly = true;
            // Undo on a read-only box leaves "second" in place.
            box.Undo();
            Assert.Equal("second", box.Text);
        }
    }

    [Fact]
    public void LetterKeyInAButtonListWithAnUntitledButtonSelectsTheMatchingButton()
    {
        using (ButtonListBox list = new ButtonListBox { AutoScroll = true })
        {
            // The first button has an empty title, which must not stop the letter search.
            list.AddButton("blank", "", null, null, Padding.Empty);
            ButtonItem beta = list.AddButton("Beta", null, null);
            // ProcessDialogKey is protected, so it is called through reflection with the B key.
            typeof(ButtonListBox).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, new object[] { Keys.B });
            Assert.Same(beta, list.SelectedItem);
        }
    }

    [Fact]
    public void AutoMenuTornDownLeavesItsMenuEmpty()
    {
        Obnevio.Project.Command command = new Obnevio.Project.Command { ID = "AutoMenuTest", SuggestedRank = 2 };
        command.AddMetadata("AutoMenuTest");
        Obnevio.Project.BaseProject.CommandManager.Add(command);
        try
        {
            AutoMenu auto = new AutoMenu("AutoMenuTest");
            Obnevio.Project.LfMenu menu = auto.CreateContextMenu("AutoMenuTest");
            // The test expects two items for the one command registered above.
            Assert.Equal(2, menu.Items.Count);
            // DestroyMenu clears the items of the menu it built.
            auto.DestroyMenu();
            Assert.Empty(menu.Items);
        }
        finally
        {
            Obnevio.Project.BaseProject.CommandManager.Remove(command);
        }
    }

    [Fact]
    public void MixedDatesAndNumbersCompareBothWaysAlike()
    {
        GenericComparer comparer = new GenericComparer(true);
        // Comparing a number with a date gives -1 one way and 1 the other, so the order does not
        // depend on which argument comes first.
        Assert.Equal(-1, comparer.Compare("5", "2020-01-05"));
        Assert.Equal(1, comparer.Compare("2020-01-05", "5"));
    }

    [Fact]
    public void PersianDateWhoseDayFebruaryLacksConvertsBackToGregorian()
    {
        // 19 May 2024 is 30 Ordibehesht 1403 in the Persian calendar, which is month 2, day 30.
        // February has no 30th day, and the round trip below still has to return the original
        // date.
        string gregorian = new System.DateTime(2024, 5, 19).ToString(Calendars.Culture.DateTimeFormat.ShortDatePattern, Calendars.Culture);
        string persian = Calendars.ConvertDateString(gregorian, Calendars.SupportedCalendars.Gregorian, Calendars.SupportedCalendars.Persian);
        Assert.Contains("02", persian);
        Assert.Contains("30", persian);
        Assert.Equal(gregorian, Calendars.ConvertDateString(persian, Calendars.SupportedCalendars.Persian, Calendars.SupportedCalendars.Gregorian));
    }

    [Fact]
    public void SavedLocationOfACentredFormIsRestored()
    {
        StringWriter text = new StringWriter();
        // The form has explicit bounds together with a CenterScreen start position.
        using (Form form = new Form { StartPosition = FormStartPosition.CenterScreen, Bounds = new System.Drawing.Rectangle(50, 60, 300, 200) })
        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(text))
        {
            form.SavePosition(writer);
        }
        using (Form form = new Form { StartPosition = FormStartPosition.CenterScreen })
        using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(text.ToString())))
        {
            reader.MoveToContent();
            form.LoadPosition(reader);
            form.Show();
            // The restored location (50, 60) is kept on Show rather than replaced by centring.
            Assert.Equal(new System.Drawing.Point(50, 60), form.Location);
        }
    }

    /// <summary>
    /// A subclass only so that the protected Typed text can be set.
    /// </summary>
    private class TypedSuggestBox : SuggestBox
    {
        public TypedSuggestBox(string typed) { Typed = typed; }
    }

    [Fact]
    public void AcceptedSuggestionKeepsTheTextAfterTheCaret()
    {
        using (Form form = new Form())
        {
            TextBox text = new TextBox { Text = "call ab now" };
            TypedSuggestBox suggestions = new TypedSuggestBox("ab");
            form.Controls.Add(text);
            form.Controls.Add(suggestions);
            form.Show();
            suggestions.Items.Add("about");
            suggestions.SelectedIndex = 0;
            // Index 7 is just after "ab" in "call ab now".
            text.SelectionStart = 7;
            Assert.True(SuggestBox.ProcessDialogKey(text, suggestions, Keys.Return));
            // The typed "ab" before the caret becomes "about", and " now" after the caret is kept.
            Assert.Equal("call about now", text.Text);
        }
    }

    [Fact]
    public void FreshDateControlReadsItsValue()
    {
        using (SpecifyDateControl control = new SpecifyDateControl())
        {
            // A new control's Value is expected to fall on a Sunday.
            Assert.Equal(System.DayOfWeek.Sunday, control.Value.DayOfWeek);
        }
    }

    [Fact]
    public void ProgressControlGivenNoValueLeavesTheValueItShowedBefore()
    {
        DataGridViewProgressInformation shown = new DataGridViewProgressInformation { Progress = 50, Status = "Half" };
        // The control type is looked up by name in the assembly and created through Activator,
        // since it is not referenced directly here.
        using (Control control = (Control)System.Activator.CreateInstance(typeof(DataGridViewProgressInformation).Assembly.GetType("Obnevio.UI.DataGridViewBackgroundProgressControl")))
        {
            System.Reflection.PropertyInfo value = control.GetType().GetProperty("Value");
            value.SetValue(control, shown);
            // Setting Value to null afterwards must leave the earlier object's Progress and Status
            // as they were.
            value.SetValue(control, null);
        }
        Assert.Equal(50, shown.Progress);
        Assert.Equal("Half", shown.Status);
    }

    [Fact]
    public void CheckedItemsReplaceTheTextOfTheTokenListBox()
    {
        using (Form form = new Form())
        {
            TokenCheckedListBoxControl control = new TokenCheckedListBoxControl();
            control.Items.AddRange(new object[] { "A", "B", "C" });
            form.Controls.Add(control);
            form.Show();
            // Free text is set first, then a list of two existing items.
            control.Value = new List<string> { "free text" };
            control.Value = new List<string> { "A", "C" };
            // Value reads back only "A" and "C", with no trace of the free text.
            Assert.Equal(new[] { "A", "C" }, control.Value);
        }
    }

    [Fact]
    public void PhrasesOutsideTheTextAreSkipped()
    {
        VirtualTextDisplay.PhrasedMessage message = new VirtualTextDisplay.PhrasedMessage("abc");
        // A phrase at 5 with length 2 lies past the end of "abc". There is no assertion, so the
        // test passes when AddPhrases takes it without throwing.
        message.AddPhrases(new[] { new VirtualTextDisplay.Phrase(5, 2, 0), new VirtualTextDisplay.Phrase(0, 1, 0) });
    }

    [Fact]
    public void UnknownTokenLinkTakesTheTokenOnceItIsListed()
    {
        using (TokenRichTextBox box = new TokenRichTextBox { TokenValue = "Hi %(Name)" })
        {
            // The token value is set before Name is offered. Offering Name later must leave the
            // value as "Hi %(Name)".
            box.UpdateAvailableTokens(new List<ControlWithTokens.TokenListMenuItem> { new ControlWithTokens.TokenListMenuItem("Name", "Name") });
            Assert.Equal("Hi %(Name)", box.TokenValue);
        }
    }

    [Fact]
    public void DragDropTextBoxWithoutTheDragMarkDropsWhereThePointerIs()
    {
        using (Form form = new Form())
        {
            DragDropTextBox box = new DragDropTextBox { Text = "abcdef", DrawDragMark = false, Width = 200 };
            form.Controls.Add(box);
            form.Show();
            Application.DoEvents();
            // An empty selection at 0 means the drop replaces nothing.
            box.Select(0, 0);
            DataObject data = new DataObject("X");
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The drop position is read from the pointer, so the cursor is moved before the drag
            // events are raised.
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(1, 2));
            typeof(DragDropTextBox).GetMethod("OnDragEnter", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            System.Drawing.Point at = box.GetPositionFromCharIndex(4);
            // The pointer is placed at character 4, nudged by (1, 2) to sit inside it, so "X"
            // lands between "d" and "e": "abcdXef".
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(at.X + 1, at.Y + 2));
            typeof(DragDropTextBox).GetMethod("OnDragOver", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            typeof(DragDropTextBox).GetMethod("OnDragDrop", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            Assert.Equal("abcdXef", box.Text);
        }
    }

    [Fact]
    public void TokenCellEditBegunWithoutSelectAllOpensNoTokenPicker()
    {
        using (DataGridViewControlWithTokens control = new DataGridViewControlWithTokens())
        {
            bool pickerShown = false;
            // Records any attempt to show the picker and cancels it so that no menu opens.
            control.ShowingMenu += (sender, e) => { pickerShown = true; e.Cancel = true; };
            // With false, the edit does not select all, and the picker must not be shown.
            control.PrepareEditingControlForEdit(false);
            Assert.False(pickerShown);
        }
    }
}
