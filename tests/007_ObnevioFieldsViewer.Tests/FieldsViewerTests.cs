/*
 * UI tests for the fields collection viewer and for internal controls of its assembly. Host puts a
 * viewer on a shown form and pumps pending messages, so handles, layout and focus events exist
 * before a test reads or edits anything. Inputs walks the control tree to get the text and combo
 * boxes in screen order. Internal types are reached through the viewer's assembly, and protected
 * event handlers are called by name through Invoke with hand-made event args. The regex dialog
 * test answers a modal dialog from a timer that ticks while the dialog runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Models;
using Obnevio.FieldsViewer.Views;
using Xunit;

public class FieldsViewerTests
{
    /// <summary>
    /// Depth-first, parent before children, in Controls order. Nested editors therefore come out in
    /// the order they were added.
    /// </summary>
    static IEnumerable<Control> All(Control parent)
    {
        foreach (Control c in parent.Controls)
        {
            yield return c;
            foreach (Control inner in All(c))
                yield return inner;
        }
    }

    // The input controls of the viewer in screen order (the editors are internal to the assembly).
    static List<Control> Inputs(Control viewer)
    {
        // Labels, picture boxes and containers are left out, so list indexes count only editable
        // inputs.
        return All(viewer).Where(c => c is TextBoxBase || c is ComboBox).ToList();
    }

    static Form Host(FieldsCollectionViewer viewer)
    {
        // The viewer is docked and added to the form before InitializeView runs. Show and DoEvents
        // then let the window messages for creation and layout be handled before the form is
        // returned.
        var form = new Form { ClientSize = new System.Drawing.Size(500, 600) };
        viewer.Dock = DockStyle.Fill;
        form.Controls.Add(viewer);
        viewer.InitializeView();
        form.Show();
        Application.DoEvents();
        return form;
    }

    static FieldsCollectionViewer Viewer(TestPresenter presenter)
    {
        // The theme is set in the initializer, before Host calls InitializeView.
        return new FieldsCollectionViewer(presenter) { Theme = new TestTheme() };
    }

    static void Invoke(Control control, string method, EventArgs e)
    {
        // Looks up a non-public instance method by name only. If the name is missing, GetMethod
        // returns null and the call throws; if the name is overloaded, the lookup throws.
        control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }

    [Fact]
    public void Viewer_OpensAnEditorPerFieldType_AndCollectsTheEditedValues()
    {
        var presenter = new TestPresenter();
        presenter.Fields.Add(new FieldModel { FieldName = "Customer", FieldType = FieldType.String, Size = 20, FieldValues = new object[] { "Acme" } });
        presenter.Fields.Add(new FieldModel { FieldName = "Amount", FieldType = FieldType.Number, FieldValues = new object[] { "12.5" } });
        presenter.Fields.Add(new FieldModel { FieldName = "Due", FieldType = FieldType.Date, FieldValues = new object[] { new DateTime(2024, 3, 1) } });
        presenter.Fields.Add(new FieldModel { FieldName = "State", FieldType = FieldType.String, IsList = true, FieldValues = new object[] { "Paid" } });
        presenter.Fields.Add(new FieldModel { FieldName = "Tags", FieldType = FieldType.String, Size = 20, IsMultiValued = true, FieldValues = new object[] { "red", "blue" } });
        presenter.ListValues["State"] = new[] { "Open", "Paid" };
        var viewer = Viewer(presenter);
        using (Host(viewer))
        {
            List<Control> inputs = Inputs(viewer);
            // Five fields give seven inputs. The multi-value Tags field gets one box per value
            // plus a trailing empty box.
            Assert.Equal(new[] { "TokenTextBox", "LfNumberField", "TokenTextBox", "TokenComboBox", "TokenTextBox", "TokenTextBox", "TokenTextBox" },
                inputs.Select(c => c.GetType().Name));
            // The date field shows its value in the current culture's short date pattern ("d"),
            // and the list field shows its selected item.
            Assert.Equal(new[] { "Acme", "12.5", new DateTime(2024, 3, 1).ToString("d"), "Paid", "red", "blue", "" }, inputs.Select(c => c.Text));

            inputs[0].Text = "Globex";
            ((ComboBox)inputs[3]).SelectedItem = "Open";
            // A value of a multi-value field is taken when its box loses the focus.
            inputs[5].Focus();
            inputs[5].Text = "green";
            // Moving the focus away from the sixth input makes that box lose the focus. DoEvents
            // lets the focus messages be handled before the values are read.
            inputs[0].Focus();
            Application.DoEvents();

            // Single-valued fields also come back as an object array.
            Assert.Equal(new object[] { "Globex" }, viewer.GetCurrentFieldValue("Customer"));
            Assert.Equal(new object[] { "Open" }, viewer.GetCurrentFieldValue("State"));
            Assert.Equal(new object[] { "red", "green" }, viewer.GetCurrentFieldValue("Tags"));
        }
    }

    [Fact]
    public void Validation_RefusesALetterInANumber_AndShowsThePresentersVerdict()
    {
        var presenter = new TestPresenter();
        presenter.Fields.Add(new FieldModel { FieldName = "Amount", FieldType = FieldType.Number, FieldValues = new object[] { "12.5" } });
        // The presenter's rule returns a message above 1000 and null otherwise. The icon should
        // follow that verdict.
        presenter.Rules["Amount"] = v => decimal.Parse(Convert.ToString(v)) > 1000 ? "At most 1000" : null;
        var viewer = Viewer(presenter);
        using (Host(viewer))
        {
            Control amount = Inputs(viewer).Single();
            var letter = new KeyPressEventArgs('x');
            // Handled set to true means the number box rejected the character; a digit must pass
            // through.
            Invoke(amount, "OnKeyPress", letter);
            Assert.True(letter.Handled);
            var digit = new KeyPressEventArgs('5');
            Invoke(amount, "OnKeyPress", digit);
            Assert.False(digit.Handled);

            // With one field there is exactly one picture box, the validation icon, and it is
            // hidden while the value passes.
            PictureBox icon = All(viewer).OfType<PictureBox>().Single();
            Assert.False(icon.Visible);
            // 5000 is above 1000, so the rule gives a message and the icon shows. 500 gives null,
            // so the icon hides again.
            amount.Text = "5000";
            Application.DoEvents();
            Assert.True(icon.Visible);
            amount.Text = "500";
            Application.DoEvents();
            Assert.False(icon.Visible);
        }
    }

    [Fact]
    public void Number_DecimalSeparatorAtTheStart_KeepsFiveDecimals()
    {
        var presenter = new TestPresenter();
        presenter.Fields.Add(new FieldModel { FieldName = "Amount", FieldType = FieldType.Number, FieldValues = new object[] { "1234567" } });
        var viewer = Viewer(presenter);
        using (Host(viewer))
        {
            var amount = (TextBox)Inputs(viewer).Single();
            // With the caret at the start, the separator goes before all seven digits. A zero is
            // put in front and only five digits are kept after the separator: "0" + sep + "12345".
            amount.Select(0, 0);
            // Only the first character is taken, because a key press carries a single char.
            string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Substring(0, 1);
            Invoke(amount, "OnKeyPress", new KeyPressEventArgs(separator[0]));
            Assert.Equal("0" + separator + "12345", amount.Text);
        }
    }

    [Fact]
    public void UpdateFields_WritesTheRowsOfATableWithAGroupName()
    {
        var presenter = new TestPresenter();
        presenter.Fields.Add(new FieldModel { FieldName = "Item", FieldType = FieldType.String, Size = 20, GroupId = 1, GroupName = "Lines", FieldValues = new object[] { "a1", "a2" } });
        presenter.Fields.Add(new FieldModel { FieldName = "Qty", FieldType = FieldType.String, Size = 20, GroupId = 1, GroupName = "Lines", FieldValues = new object[] { "b1", "b2" } });
        var viewer = Viewer(presenter);
        using (Host(viewer))
        {
            // Two fields of one group with two values each are laid out row by row: a1, b1, then
            // a2, b2.
            Assert.Equal(new[] { "a1", "b1", "a2", "b2" }, Inputs(viewer).Select(c => c.Text));
            // Only Item is named, so Qty keeps its values.
            viewer.UpdateFields(new Dictionary<string, object> { { "Item", new object[] { "c1", "c2" } } });
            Application.DoEvents();
            Assert.Equal(new[] { "c1", "b1", "c2", "b2" }, Inputs(viewer).Select(c => c.Text));
        }
    }

    [Fact]
    public void Mask_TakesOnlyMatchingCharacters_TypedOrSet()
    {
        var presenter = new TestPresenter();
        presenter.Fields.Add(new FieldModel { FieldName = "Phone", FieldType = FieldType.String, Size = 20, RegEx = @"\d\d\d-\d\d\d\d", FieldValues = new object[] { "" } });
        var viewer = Viewer(presenter);
        using (Host(viewer))
        {
            var phone = (TextBox)Inputs(viewer).Single();
            // An empty masked value shows a space for each \d and keeps the literal dash, eight
            // characters in all.
            Assert.Equal("   -    ", phone.Text);

            phone.Select(0, 0);
            // Keys go through OnKeyDown. X does not match \d and is refused without moving the
            // caret. The digits fill 5, 5, 5, skip over the dash, then 1.
            foreach (Keys key in new[] { Keys.D5, Keys.D5, Keys.X, Keys.D5, Keys.D1 })
                Invoke(phone, "OnKeyDown", new KeyEventArgs(key));
            Assert.Equal("555-1   ", phone.Text);

            // A value set in code is filtered the same way: from "55x51234" the x is dropped, and
            // 5551234 fills the mask as "555-1234".
            viewer.UpdateFields(new Dictionary<string, object> { { "Phone", "55x51234" } });
            Application.DoEvents();
            Assert.Equal("555-1234", phone.Text);
        }
    }

    [Fact]
    public void RegexTest_ShowsTheMatchedGroups_WhenAnOptionalGroupTakesNoPart()
    {
        Type utility = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.RegExUtility");
        // Passing the exact parameter types selects the five-argument overload of the non-public
        // static method.
        MethodInfo extract = utility.GetMethod("Extract", BindingFlags.Static | BindingFlags.NonPublic, null,
            new[] { typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(bool) }, null);
        // On "id: 42", group 1 "(x)" takes no part and group 2 takes "42". The result shows only
        // "(42)", with nothing written for the non-participating group.
        Assert.Equal("(42)", extract.Invoke(null, new object[] { "id: 42", @"(x)?(\d+)", false, true, true }));
    }

    [Fact]
    public void RegexTest_DisplayingAllGroups_ShowsEveryMatch()
    {
        Type hostType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.ControlWithRegularExpressions");
        // Passing true lets Activator use a non-public constructor.
        var host = (UserControl)Activator.CreateInstance(hostType, true);
        hostType.GetProperty("InputControl").SetValue(host, new TextBox { Text = @"\d" });
        hostType.GetProperty("RegexTestDisplaysAllGroups").SetValue(host, true);
        // This is the Windows Forms timer. Its Tick runs on the UI thread while the modal dialog's
        // message loop is pumping, so it can fill in and close the dialog that the button handler
        // opens.
        using (var answer = new Timer { Interval = 100 })
        {
            // Types the test value into the test dialog and presses OK, as the user would.
            answer.Tick += (sender, e) =>
            {
                // ToList takes a copy first, because clicking OK closes the dialog and changes
                // OpenForms while it is being looped over.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "RegexInputDialog").ToList())
                {
                    dialog.Controls["uxTestValue"].Text = "a1 b2";
                    ((Button)dialog.Controls["uxOK"]).PerformClick();
                }
            };
            answer.Start();
            // This call returns only after the dialog has been answered.
            hostType.GetMethod("btnTest_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, new object[] { null, EventArgs.Empty });
        }
        // \d matches "1" and "2" in "a1 b2". With all groups displayed, the matches are joined as
        // "12".
        Assert.Equal("12", host.Controls["lblTestResults"].Text);
    }

    [Fact]
    public void TokenEditor_BuildsTheIndexedToken_AndResolvesTheTestValues()
    {
        Type dialogType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.TokenEditorDialog");
        PropertyInfo tokenValue = dialogType.GetProperty("TokenValue");
        using (var dialog = (Form)Activator.CreateInstance(dialogType, true))
        {
            tokenValue.SetValue(dialog, "%(Batch Name)");
            dialog.Show();
            Application.DoEvents();
            // The dialog reads the name out of the token given to TokenValue.
            Assert.Equal("Batch Name", dialog.Controls["uxTokenName"].Text);

            ((CheckBox)dialog.Controls["uxIncludeIndex"]).Checked = true;
            dialog.Controls["uxIndex"].Text = "2";
            string token = (string)tokenValue.GetValue(dialog);
            Assert.Equal(token, dialog.Controls["uxFormatedTokenValue"].Text);
            // The token built with the index must parse back to one match with the same display
            // text and the index text "2".
            Obnevio.TokenParserMatch parsed = Obnevio.TokenParser.RetrieveTokens(token).Single();
            Assert.Equal("Batch Name", parsed.DisplayText);
            Assert.Equal("2", parsed.IndexText);

            dialogType.GetProperty("TokenTestValue").SetValue(dialog, new[] { "a", "b", "c" });
            // Index 2 over the test values a, b, c selects "b", so the index counts from one.
            Assert.Equal("b", dialog.Controls["uxTestBox"].Controls["uxResultValue"].Text);
        }
    }

    [Fact]
    public void TokenFormatter_DateWithAFormatThatIsNotADateFormat_IsNotFormatted()
    {
        Type formatterType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.TokenFormatter");
        // DefaultFormatter is a non-public static property, while TryFormatValue is public and is
        // found without binding flags.
        object formatter = formatterType.GetProperty("DefaultFormatter", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The last slot is the out parameter; after the call, reflection writes the formatted text
        // back into args[3].
        var args = new object[] { null, new DateTime(2024, 5, 15), "Q", null };
        Assert.False((bool)formatterType.GetMethod("TryFormatValue").Invoke(formatter, args));
    }

    [Fact]
    public void TokenFormatter_DecimalWithAFormatWhoseTextHoldsAnH_KeepsItsFraction()
    {
        Type formatterType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.TokenFormatter");
        object formatter = formatterType.GetProperty("DefaultFormatter", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var args = new object[] { null, 12.5m, "0.00 HKD", null };
        Assert.True((bool)formatterType.GetMethod("TryFormatValue").Invoke(formatter, args));
        Assert.Equal("12.50 HKD", args[3]);
    }

    [Fact]
    public void TokenFormatter_NumericStringThatAlsoReadsAsADate_IsFormattedAsANumber()
    {
        Type formatterType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.TokenFormatter");
        object formatter = formatterType.GetProperty("DefaultFormatter", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The number is written in the current culture. It must come back as 12.5 with two
        // decimals in the same culture, not be treated as some other kind of value.
        string number = 12.5m.ToString(System.Globalization.CultureInfo.CurrentCulture);
        var args = new object[] { null, number, "0.00", null };
        Assert.True((bool)formatterType.GetMethod("TryFormatValue").Invoke(formatter, args));
        Assert.Equal(12.5m.ToString("0.00"), args[3]);
    }

    [Fact]
    public void DragDropTextBox_WithoutTheDragMark_DropsWhereThePointerIs()
    {
        Type boxType = typeof(FieldsCollectionViewer).Assembly.GetType("Obnevio.FieldsViewer.Controls.DragDropTextBox");
        using (var form = new Form())
        {
            var box = (TextBox)Activator.CreateInstance(boxType, true);
            box.Text = "abcdef";
            box.Width = 200;
            // With the drag mark off, the drop position must follow the pointer.
            boxType.GetProperty("DrawDragMark").SetValue(box, false);
            form.Controls.Add(box);
            form.Show();
            Application.DoEvents();
            box.Select(0, 0);
            var data = new DataObject("X");
            // The event args all carry the point (0,0), so the drop place under test is the cursor
            // position set here.
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(1, 2));
            Invoke(box, "OnDragEnter", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            // Character index 4 lies between "d" and "e". Pointing one and two pixels inside that
            // cell puts X there, giving "abcdXef".
            System.Drawing.Point at = box.GetPositionFromCharIndex(4);
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(at.X + 1, at.Y + 2));
            Invoke(box, "OnDragOver", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Invoke(box, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Equal("abcdXef", box.Text);
        }
    }
}
