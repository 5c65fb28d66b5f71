using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI;
using Obnevio.Metadata.UI.EditPanel;
using Xunit;

public class MetadataDialogTests
{
    /// <summary>
    /// Runs once, before the first test, so the calendar is in place for every dialog the tests
    /// build.
    /// </summary>
    static MetadataDialogTests()
    {
        // A global setting shared by all tests in the process.
        ObnevioCalendar.CurrentLfCalendar = new TestCalendar();
        // The host fills the help topics (see PluginTaskProviderBase); the certificate dialog registers topic 101.
        MetadataHelpId.HelpUrls[101] = "Metadata/Signing_a_Document";
    }

    /// <summary>
    /// Depth-first search: each child's subtree is searched before its next sibling, so the first
    /// match in Controls order wins; null when there is none.
    /// </summary>
    static T Find<T>(Control parent) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T) return (T)c;
            T inner = Find<T>(c);
            if (inner != null) return inner;
        }
        return null;
    }

    /// <summary>
    /// Looks the container up by control name; if there is no such control, the indexer gives null
    /// and so does the cast.
    /// </summary>
    static MetadataEditPanelContainer Container(MetadataDialog dialog)
    {
        return (MetadataEditPanelContainer)dialog.Controls["uxMetadataContainer"];
    }

    /// <summary>
    /// Each service is registered under the first interface its class reports.
    /// </summary>
    static MetadataDialog Show(MetadataProperty property, ObnevioMetadataPages pages, ObnevioMetadataPage selected, bool import, params object[] services)
    {
        var designer = new MetadataPropertyDesigner(property, pages, selected, import);
        foreach (object service in services)
            designer.AddService(service.GetType().GetInterfaces()[0], service);
        var dialog = new MetadataDialog(null, designer, "Metadata");
        // Shown and then pumped so that handle creation and load messages are handled before any
        // test reads the controls.
        dialog.Show();
        Application.DoEvents();
        return dialog;
    }

    [Fact]
    public void FieldsPage_HasAnEditorPerFieldType_AndRefusesATooLongValue()
    {
        var store = new FieldStore();
        // Size 5 limits the text field to five characters, which the test uses below.
        var text = new ObnevioField(1, "Customer", ObnevioFieldType.String, store) { Size = 5 };
        var number = new ObnevioField(2, "Amount", ObnevioFieldType.Number, store);
        var date = new ObnevioField(3, "Due", ObnevioFieldType.Date, store);
        var list = new ObnevioField(4, "State", ObnevioFieldType.List, store) { ListValues = new[] { "Open", "Paid" } };
        var fields = new ObnevioTemplateField { Template = new ObnevioTemplate(1, "Invoice") };
        fields.Fields = new List<ObnevioField> { text, number, date, list };
        using (MetadataDialog dialog = Show(new MetadataProperty { TemplateFields = fields }, ObnevioMetadataPages.TEMPLATEFIELDS, ObnevioMetadataPage.TEMPLATEFIELDS, false))
        {
            var page = (FieldsEditControl)Container(dialog).SelectedPanel.EditControl;
            Assert.True(page.Visible);
            Assert.IsType<TokenTextBox>(page.GetEditors(text).Single().InputControl);
            Assert.IsType<LfNumberField>(page.GetEditors(number).Single().InputControl);
            Assert.IsType<LfDateTimeField>(page.GetEditors(date).Single().InputControl);
            Assert.IsType<LfListField>(page.GetEditors(list).Single().InputControl);
            Button ok = (Button)dialog.Controls["uxOK"];
            Assert.True(ok.Enabled);

            // Eight characters against a Size of 5, so the page turns invalid and OK is disabled.
            page.GetEditors(text)[0].Value = "abcdefgh";
            Application.DoEvents();
            Assert.False(page.IsValid);
            Assert.False(ok.Enabled);

            // Three characters fit, so validity and OK come back, and the value is written to the
            // store as a one-element array.
            page.GetEditors(text)[0].Value = "abc";
            Application.DoEvents();
            Assert.True(page.IsValid);
            Assert.True(ok.Enabled);
            Assert.Equal(new object[] { "abc" }, text.FieldValue);
        }
    }

    [Fact]
    public void MultiValuedField_KeepsAnEmptyEditorForTheNextValue()
    {
        var store = new FieldStore();
        // The field starts with one value, so the page shows that value's editor plus one empty
        // editor.
        var names = new ObnevioField(1, "Names", ObnevioFieldType.String, store) { Size = 20, IsMultiValued = true };
        names.FieldValue = new object[] { "ann" };
        var fields = new ObnevioTemplateField();
        fields.Fields = new List<ObnevioField> { names };
        using (MetadataDialog dialog = Show(new MetadataProperty { TemplateFields = fields }, ObnevioMetadataPages.TEMPLATEFIELDS, ObnevioMetadataPage.TEMPLATEFIELDS, false))
        {
            var page = (FieldsEditControl)Container(dialog).SelectedPanel.EditControl;
            Assert.Equal(2, page.GetEditors(names).Count);
            // Filling the empty editor adds a third, empty one; FieldValue holds only the two
            // filled values.
            page.GetEditors(names)[1].Value = "bob";
            Application.DoEvents();
            Assert.Equal(3, page.GetEditors(names).Count);
            Assert.Equal(new object[] { "ann", "bob" }, names.FieldValue);
        }
    }

    [Fact]
    public void NumberField_TabWithTheCaretBeforeTheSign_KeepsTheValueNegative()
    {
        using (var field = new LfNumberField())
        {
            // The text "-5" with the caret at index 0 puts the caret before the minus sign.
            field.Text = "-5";
            field.Select(0, 0);
            // ProcessDialogKey is protected, so it is called through reflection to play a Tab key.
            typeof(LfNumberField).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(field, new object[] { Keys.Tab });
            Assert.Equal("-5", field.Text);
        }
    }

    /// <summary>
    /// Each row gives a field type, a typed value and whether it must be accepted: "twelve" is no
    /// number, 70000 is expected to be refused as a short integer, "Closed" is not among the list
    /// values while "Paid" is.
    /// </summary>
    [Theory]
    [InlineData(ObnevioFieldType.Number, "12.5", true)]
    [InlineData(ObnevioFieldType.Number, "twelve", false)]
    [InlineData(ObnevioFieldType.ShortInteger, "70000", false)]
    [InlineData(ObnevioFieldType.Date, "1700-01-01", false)]
    [InlineData(ObnevioFieldType.Date, "not a date", false)]
    [InlineData(ObnevioFieldType.List, "Closed", false)]
    [InlineData(ObnevioFieldType.List, "Paid", true)]
    public void FieldValidation_RefusesValuesTheFieldCannotHold(ObnevioFieldType type, string value, bool valid)
    {
        // Every row uses the same Size and list values; the test expects only the list rows to be
        // checked against the list values.
        var field = new ObnevioField(1, "F", type, type, ObnevioFieldFormat.None, null, ObnevioFieldSecurities.None, new FieldStore())
        {
            Size = 40, ListValues = new[] { "Open", "Paid" }
        };
        var errors = new List<FieldValidationError>();
        bool result = new FieldValidation(System.Globalization.CultureInfo.InvariantCulture).ValidateField(field, new object[] { value }, errors, true);
        // A value counts as valid only when ValidateField returns true and adds no error.
        Assert.Equal(valid, result && errors.Count == 0);
    }

    [Fact]
    public void FieldValidation_ValidFieldPassesWithOtherFieldsErrorsInTheList()
    {
        var field = new ObnevioField(1, "F", ObnevioFieldType.Number, new FieldStore());
        // The list already holds one error for another field; a passing field must still return
        // true and add nothing, leaving exactly that one entry.
        var errors = new List<FieldValidationError> { new FieldValidationError { Field = "Other" } };
        Assert.True(new FieldValidation(System.Globalization.CultureInfo.InvariantCulture).ValidateField(field, new object[] { "12.5" }, errors, true));
        Assert.Single(errors);
    }

    [Fact]
    public void AutoSizingCheckBox_MeasuresItsTextInItsOwnFont()
    {
        using (var box = new AutoSizingCheckBox { Width = 150, Text = "Paid" })
        {
            int small = box.Height;
            // At size 24 the box must grow by more than 10 pixels; on failure the message shows
            // both heights.
            box.Font = new System.Drawing.Font(box.Font.FontFamily, 24);
            Assert.True(box.Height > small + 10, box.Height + " after " + small);
        }
    }

    [Fact]
    public void RequiredFieldLeftEmpty_IsRefused()
    {
        var field = new ObnevioField(1, "F", ObnevioFieldType.String, new FieldStore()) { IsRequired = true };
        var errors = new List<FieldValidationError>();
        // An empty string on a required field is refused with one error naming the field; no
        // culture is passed for this check.
        Assert.False(new FieldValidation(null).ValidateField(field, new object[] { "" }, errors, true));
        Assert.Equal("F", errors.Single().Field);
    }

    [Fact]
    public void VersionAndSignaturePages_ShowTheHostsVersionsAndSignatures()
    {
        var versions = new VersionService();
        versions.History.LatestVersionNumber = 2;
        versions.History.Versions.Add(new ObnevioVersionInfo { Version = 1, Comment = "first", CreatedBy = "ann", CreationDateTime = DateTime.Now });
        versions.History.Versions.Add(new ObnevioVersionInfo { Version = 2, Comment = "second", CreatedBy = "bob", CreationDateTime = DateTime.Now });
        // Version 3 is deleted, so the history list must show only versions 1 and 2.
        versions.History.Versions.Add(new ObnevioVersionInfo { Version = 3, Deleted = true });
        var signatures = new SignatureService();
        // The single signature belongs to version 2, the version ObnevioSignatures(2) names, which
        // is why the tab below reads "Signatures (1)".
        signatures.Signatures.Add(new ObnevioSignatureInfo { Id = 7, Name = "ann", VersionNumber = 2, Reason = "approved",
            Certificate = new ObnevioCertificateDetails { Subject = "CN=ann", Thumbprint = "AB" } });
        var property = new MetadataProperty
        {
            Version = new ObnevioVersion(true),
            Signatures = new ObnevioSignatures(2),
            SignatureDetails = new ObnevioSigDetails { Signatures = signatures.Signatures }
        };
        using (MetadataDialog dialog = Show(property, ObnevioMetadataPages.VERHISTORY | ObnevioMetadataPages.SIGNATURES | ObnevioMetadataPages.SIGDETAILS,
            ObnevioMetadataPage.VERHISTORY, false, versions, signatures))
        {
            MetadataEditPanelContainer container = Container(dialog);
            Assert.IsType<VersionEditControl>(container.SelectedPanel.EditControl);
            Assert.Equal(2, Find<CustomListView>(container.SelectedPanel).Items.Count);

            // Switching the category and then pumping messages lets the container build and select
            // the new page before it is checked.
            container.TabControl.CurrentCategory = "Signatures";
            Application.DoEvents();
            Assert.IsType<SignaturesEditControl>(container.SelectedPanel.EditControl);
            Assert.Equal("Signatures (1)", container.SelectedPanel.CategoryText);

            container.TabControl.CurrentCategory = "SignatureDetails";
            Application.DoEvents();
            Assert.IsType<SignatureDetailsControl>(container.SelectedPanel.EditControl);
            Assert.True(container.SelectedPanel.EditControl.Visible);
        }
    }

    [Fact]
    public void SigningPage_IsRefusedUntilACertificateIsChosen()
    {
        // With signing on import requested and the dialog opened for import, OK stays disabled
        // until a certificate is chosen.
        var signature = new ObnevioSignature { SignOnImport = true };
        using (MetadataDialog dialog = Show(new MetadataProperty { Signature = signature }, ObnevioMetadataPages.SIGNING, ObnevioMetadataPage.SIGNING, true))
        {
            var page = (SigningEditControl)Container(dialog).SelectedPanel.EditControl;
            Button ok = (Button)dialog.Controls["uxOK"];
            Assert.False(ok.Enabled);
            // Choosing a certificate enables OK and copies the certificate onto the signature, as
            // the thumbprint check shows.
            page.SetCertificate(new ObnevioCertificateDetails { Subject = "CN=ann", Thumbprint = "AB" });
            Assert.True(ok.Enabled);
            Assert.Equal("AB", signature.SignatureInfo.Certificate.Thumbprint);
        }
        // The certificate picker is opened on its own to check that it shows a list view.
        using (var certificates = new SelectCertificateDialog())
        {
            certificates.Show();
            Application.DoEvents();
            Assert.NotNull(Find<ListView>(certificates));
        }
    }

    [Fact]
    public void FolderBrowser_ShowsTheHostsFoldersAndAcceptsOne()
    {
        // Builds an entry for a folder whose path is a backslash followed by the name, so
        // "Invoices" gets the path "\Invoices".
        Func<int, string, ObnevioEntryItem> folder = (id, name) => new ObnevioEntryItem("repo", id, name, "\\" + name, "", "", false, false, false, true, false, false, 0, 0, "DEFAULT");
        using (var dialog = new Obnevio.Metadata.UI.FolderBrowserDialog(new ObnevioPath("repo", "\\")))
        {
            // Only entry 1 has children, namely the two folders; any other id gives an empty
            // array, so deeper nodes have nothing to expand.
            dialog.GetSubEntriesHandler += id => id == 1 ? new[] { folder(2, "Invoices"), folder(3, "Contracts") } : new ObnevioEntryItem[0];
            dialog.Show();
            Application.DoEvents();
            TreeView tree = Find<TreeView>(dialog);
            // Searches the root nodes and their direct children, since the folders may sit under a
            // root node.
            TreeNode invoices = tree.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).First(n => n.Text == "Invoices");
            tree.SelectedNode = invoices;
            Application.DoEvents();
            Assert.Equal("\\Invoices", dialog.SelectedFolder.Path);
            Assert.True(dialog.Controls["uxOK"].Enabled);
        }
    }

    [Fact]
    public void VersionPage_SavedWithoutStartingVersionControl_KeepsItOn()
    {
        var property = new MetadataProperty { Version = new ObnevioVersion(true) };
        using (MetadataDialog dialog = Show(property, ObnevioMetadataPages.VERHISTORY, ObnevioMetadataPage.VERHISTORY, false, new VersionService()))
        {
            // Saving without touching the page must leave version control on as it was given.
            Container(dialog).SaveValues();
            Assert.True(property.Version.VersionControlled);
        }
    }

    [Fact]
    public void SignaturesPage_WithoutASignatureService_OpensWithSigningOff()
    {
        // No signature service is passed, so the page has nothing to sign with and its Sign button
        // must be disabled.
        using (MetadataDialog dialog = Show(new MetadataProperty { Signatures = new ObnevioSignatures(2) }, ObnevioMetadataPages.SIGNATURES, ObnevioMetadataPage.SIGNATURES, false))
        {
            var page = (SignaturesEditControl)Container(dialog).SelectedPanel.EditControl;
            Assert.False(page.Controls.Find("uxSign", true).Single().Enabled);
        }
    }

    [Fact]
    public void GeneralPage_OnAVolumeThatIsNotWritable_Opens()
    {
        // Volume 2, "ARCHIVE", is not in GeneralService's writable list, yet the page must open
        // and show the folder.
        var general = new ObnevioGeneral { ParentEntryPath = "\\Invoices", Volume = new ObnevioVolume(2, "ARCHIVE") };
        using (MetadataDialog dialog = Show(new MetadataProperty { General = general }, ObnevioMetadataPages.GENERAL, ObnevioMetadataPage.GENERAL, true, new GeneralService()))
        {
            var page = (GeneralInfoEditControl)Container(dialog).SelectedPanel.EditControl;
            Assert.Equal("\\Invoices", page.Controls.Find("uxFolderValue", true).Single().Text);
        }
    }

    [Fact]
    public void GeneralPage_ClassificationDisabledUnderALevel0Parent_KeepsTheStoredLevel()
    {
        // The parent's level 0 disables classification on the page, but showing the page must not
        // change the stored level 2.
        var general = new ObnevioGeneral { ParentClassificationLevel = 0, ClassificationLevel = new ObnevioClassificationLevel(2, "Secret") };
        using (MetadataDialog dialog = Show(new MetadataProperty { General = general }, ObnevioMetadataPages.GENERAL, ObnevioMetadataPage.GENERAL, true, new GeneralService()))
        {
            Assert.Equal(2, general.ClassificationLevel.Level);
        }
    }

    [Fact]
    public void TagsPage_ValueClearedToNoTags_ShowsThePlainTitle()
    {
        using (var page = new TagsEditControl())
        {
            // Tags are set and then cleared to null; the title must return to plain "Tags".
            page.Value = new List<ObnevioTag> { new ObnevioTag(1, "Draft") };
            page.Value = null;
            Assert.Equal("Tags", page.Category);
        }
    }

    [Fact]
    public void TagsPage_ValueOfAnotherItem_TicksItsTagsAndSavesThem()
    {
        var service = new TagService { Tags = { new ObnevioTag(1, "Draft"), new ObnevioTag(2, "Final") } };
        using (var page = new TagsEditControl { Provider = service })
        {
            // Value is set for one item and then for another; after SaveValue only the second
            // item's tag may remain.
            page.Value = new List<ObnevioTag> { service.Tags[0] };
            page.Value = new List<ObnevioTag> { service.Tags[1] };
            page.SaveValue();
            Assert.Equal(new[] { service.Tags[1] }, (ICollection<ObnevioTag>)page.Value);
        }
    }

    [Fact]
    public void MaskedDateField_CtrlXWithNothingSelected_KeepsTheBlankDate()
    {
        using (var field = new LfMaskedField { FieldType = ObnevioFieldType.Date })
        {
            // An empty value gives the field's blank date text, which Ctrl+X with nothing selected
            // must leave unchanged.
            field.FieldValue = "";
            string blank = field.Text;
            field.Select(0, 0);
            typeof(LfMaskedField).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(field, new object[] { new KeyEventArgs(Keys.Control | Keys.X) });
            Assert.Equal(blank, field.Text);
        }
    }

    [Fact]
    public void MaskedTimeField_KeyWithoutACharacterAtTheAmPmSlot_KeepsTheText()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        try
        {
            // Fixed to en-US so the time text ends in an AM/PM slot; the finally block restores
            // the culture so later tests, and the calendar that reads the current culture, are not
            // affected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            using (var field = new LfMaskedField { FieldType = ObnevioFieldType.Time })
            {
                field.FieldValue = "";
                string blank = field.Text;
                // Length minus 2 puts the caret at the start of the two-character AM/PM slot.
                field.Select(blank.Length - 2, 0);
                // F2 produces no character, so the text must be left as it was.
                typeof(LfMaskedField).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(field, new object[] { new KeyEventArgs(Keys.F2) });
                Assert.Equal(blank, field.Text);
            }
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ListField_ShortListAfterALongOne_KeepsItsItemsWhileTyping()
    {
        using (var field = new LfListField())
        {
            // Fifty items first, then a two-item list; typing "O" must keep both of the new items.
            field.SetItems(Enumerable.Range(0, 50).Select(i => "v" + i), 10);
            field.SetItems(new[] { "Open", "Paid" }, 10);
            field.Text = "O";
            Assert.Equal(2, field.Items.Count);
        }
    }

    [Fact]
    public void ListField_PlainEnter_RaisesEnterKeyPressedAndKeepsTheText()
    {
        using (var field = new LfListField())
        {
            bool raised = false;
            field.EnterKeyPressed += (s, e) => raised = true;
            field.Text = "Open";
            field.SelectionStart = 2;
            // The Return key is played on the inner TextBox's ProcessDialogKey, with the caret at
            // index 2, mid-text.
            typeof(TextBox).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(field.TextBox, new object[] { Keys.Return });
            Assert.True(raised);
            Assert.Equal("Open", field.Text);
        }
    }

    [Fact]
    public void DragDropTextBox_WithoutTheDragMark_DropsWhereThePointerIs()
    {
        using (var form = new Form())
        {
            // The box is put on a shown form so that character positions and screen coordinates
            // are real.
            var box = new DragDropTextBox { Text = "abcdef", DrawDragMark = false, Width = 200 };
            form.Controls.Add(box);
            form.Show();
            Application.DoEvents();
            box.Select(0, 0);
            var data = new DataObject("X");
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The event arguments below carry 0,0 coordinates; the test expects the drop to land
            // where the cursor is set here.
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(1, 2));
            typeof(DragDropTextBox).GetMethod("OnDragEnter", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            System.Drawing.Point at = box.GetPositionFromCharIndex(4);
            // One pixel right and two down from character 4's origin, so the drop point falls on
            // index 4.
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(at.X + 1, at.Y + 2));
            typeof(DragDropTextBox).GetMethod("OnDragOver", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            typeof(DragDropTextBox).GetMethod("OnDragDrop", flags).Invoke(box, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            // "X" is inserted at index 4: "abcd" + "X" + "ef".
            Assert.Equal("abcdXef", box.Text);
        }
    }
}
