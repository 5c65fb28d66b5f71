using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class FieldEditControlTests
    {
        [Fact]
        public void EachFieldTypeGetsItsEditorAndEditsAreReported()
        {
            using (Form form = new Form())
            {
                FieldProperties vendor = new FieldProperties();
                vendor.Name = "Vendor";
                vendor.Type = FieldType.String;
                vendor.Size = 40;
                FieldEditControl2 vendorEditor = new FieldEditControl2(vendor);
                form.Controls.Add(vendorEditor);

                FieldProperties status = new FieldProperties();
                status.Name = "Status";
                status.Type = FieldType.List;
                status.ListValues = new List<string> { "Open", "Paid" };
                FieldEditControl2 statusEditor = new FieldEditControl2(status);
                form.Controls.Add(statusEditor);
                form.Show();

                // a text field gets a token text box held to the field's length
                TokenTextBox vendorBox = Assert.IsType<TokenTextBox>(vendorEditor.InputControl);
                Assert.Equal(40, vendorBox.FieldSize);
                Assert.Equal(FieldType.String, vendorBox.FieldType);

                List<object> reported = new List<object>();
                // Each set of Value must raise exactly one event carrying the new value.
                vendorEditor.ValueChanged += delegate (object sender, ChangedEventArgs<object> e) { reported.Add(e.NewValue); };
                vendorEditor.Value = "Acme";
                Assert.Equal("Acme", vendorEditor.Value);
                Assert.Equal(new object[] { "Acme" }, reported.ToArray());

                // a list field offers a blank choice and the field's values
                TokenComboBox statusBox = Assert.IsType<TokenComboBox>(statusEditor.InputControl);
                // The blank first entry is what lets a list field be left without a value.
                Assert.Equal(new object[] { "", "Open", "Paid" }, new List<object>(EnumerateItems(statusBox)).ToArray());
                statusEditor.Value = "Paid";
                Assert.Equal("Paid", statusEditor.Value);

                // a validation message makes the value invalid until it is cleared
                Assert.True(statusEditor.IsValid);
                statusEditor.ValidationError = "Status is required.";
                Assert.False(statusEditor.IsValid);
                // An empty string clears the message just as well as no message.
                statusEditor.ValidationError = string.Empty;
                Assert.True(statusEditor.IsValid);
            }
        }

        [Fact]
        public void AStoredValueOfAMultiValuedFieldCanBeDeleted()
        {
            TestHost.Start();
            // The multi-valued editor is built while BPManager holds a current document class.
            BPManager.Instance.CurrentItem = BPManager.Instance.SessionFactory.CreateDocumentClass(typeof(DocumentClass));
            using (Form form = new Form())
            {
                FieldProperties payees = new FieldProperties();
                payees.Name = "Payees";
                payees.Type = FieldType.String;
                payees.IsMultiValued = true;
                FieldEditControl editor = new FieldEditControl(payees);
                form.Controls.Add(editor);
                form.Show();

                editor.Value = new object[] { "Acme", "Globex" };
                FieldEditControlContainer acme = null;
                // The first container is the row for the first value, "Acme".
                foreach (Control row in editor.Controls[0].Controls)
                    acme = acme ?? row as FieldEditControlContainer;
                // Every button in the row is clicked, so the result shows the row's buttons only
                // remove that row's value.
                foreach (Control button in acme.Controls)
                    (button as Button)?.PerformClick();
                Assert.Equal(new object[] { "Globex" }, (object[])editor.Value);
            }
        }

        /// <summary>
        /// ComboBox.Items is not generic; this gives the List constructor an
        /// IEnumerable&lt;object&gt;.
        /// </summary>
        private static IEnumerable<object> EnumerateItems(ComboBox box)
        {
            foreach (object item in box.Items)
                yield return item;
        }
    }
}
