/*
 * Tests how RevisionProcessor runs revision processes on field events. Processor exposes the
 * protected select and key-up entry points. VerifyOnSelect and TotalOnKeyUp each claim one action
 * through SupportsPropertyAction and make their change in a field value transaction that they
 * commit. One test reads the verification mark back from the document class's field value store.
 * The other uses RecordingDesigner, set as the manager's current item designer, to record which
 * field and values the viewer was told had changed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime.Revision;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class RevisionProcessingTests
    {
        /// <summary>A revision process that, when a field is selected, only marks it as verified.</summary>
        private sealed class VerifyOnSelect : RevisionProcess
        {
            protected override RevisionProcess CreateNewInstance()
            {
                return new VerifyOnSelect();
            }

            public override bool SupportsPropertyAction(SessionItemType itemType, RevisionPropertyAction action)
            {
                // Returns false for every other action, key-up included, so this process takes
                // part only in selection.
                return action == RevisionPropertyAction.PropertySelected;
            }

            public override void ProcessPropertyAction(ISessionItem item, PropertyActionEventArgs eventArgs)
            {
                // The cast relies on this process accepting only the selected action; the mark is
                // filed under the transaction name Check, which the test later reads as
                // marks["Check"].
                FieldSelectedEvent selected = (FieldSelectedEvent)eventArgs;
                IFieldValueTransaction transaction = selected.BeginFieldValueTransaction("Check");
                transaction.SetFieldVerificationMark(selected.SelectedField.Name, "checked", FieldVerificationStatus.Verified);
                transaction.CommitTransaction();
            }
        }

        /// <summary>A revision process that, on a key in any field, sets the field Total.</summary>
        private sealed class TotalOnKeyUp : RevisionProcess
        {
            protected override RevisionProcess CreateNewInstance()
            {
                return new TotalOnKeyUp();
            }

            public override bool SupportsPropertyAction(SessionItemType itemType, RevisionPropertyAction action)
            {
                return action == RevisionPropertyAction.PropertyKeyUp;
            }

            public override void ProcessPropertyAction(ISessionItem item, PropertyActionEventArgs eventArgs)
            {
                IFieldValueTransaction transaction = ((FieldKeyEvent)eventArgs).BeginFieldValueTransaction("Total");
                // Sets Total to the single value 30, whatever key was pressed and whichever field
                // it was pressed in.
                transaction.AddChange("Total", new List<object> { "30" });
                transaction.CommitTransaction();
            }
        }

        /// <summary>The viewer's designer, keeping the new values it is told of.</summary>
        private sealed class RecordingDesigner : BPItemDesigner
        {
            public readonly List<object> NewValues = new List<object>();

            /// <summary>
            /// Receives the new value of each reported change; the key-up test expects a Pair of
            /// the field and its values here.
            /// </summary>
            protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
            {
                NewValues.Add(newValue);
            }
        }

        private sealed class Processor : RevisionProcessor
        {
            public bool Select(ISessionItem item, FieldProperties field, object[] value)
            {
                // Only the item, the value and the field are given; every other argument is null.
                return ProcessRevisionPropertySelected(item, null, value, null, field);
            }

            public bool KeyUp(IDocument document, FieldProperties field, object[] value, RevisionProcessCollection processes)
            {
                Keys key;
                // Always reports the key D1 and hands over the given process collection.
                return ProcessFieldKeyUp(document, null, field, value, Keys.D1, null, processes, out key);
            }
        }

        [Fact]
        public void AVerificationMarkSetWhenAFieldIsSelectedIsKeptThoughNoValueChanged()
        {
            QF8DocumentClass documentClass = new QF8DocumentClass();
            documentClass.RevisionProcesses.Add(new VerifyOnSelect());
            // The name is the key under which the verification map is later looked up.
            FieldProperties field = new FieldProperties { Name = "Invoice Number" };

            // Only a selection happens and no value changes, yet the mark set by the process must
            // still be stored.
            new Processor().Select(documentClass, field, new object[] { "1001" });

            FieldVerificationMarkMap marks;
            Assert.True(documentClass.DocumentProperties.Fields.FieldValueStore.VerificationMap.TryGetValue("Invoice Number", out marks));
            Assert.Equal(FieldVerificationStatus.Verified, marks["Check"].Status);
        }

        [Fact]
        public void AFieldAKeyProcessChangesIsTheFieldTheViewerIsToldOf()
        {
            Document document = new Document();
            FieldProperties amount = new FieldProperties { Name = "Amount" };
            FieldProperties total = new FieldProperties { Name = "Total" };
            document.Fields.Template.Fields.Add(amount);
            document.Fields.Template.Fields.Add(total);
            // The collection has no owner and holds only TotalOnKeyUp; it is passed straight to
            // KeyUp.
            RevisionProcessCollection processes = new RevisionProcessCollection(null);
            processes.Add(new TotalOnKeyUp());
            RecordingDesigner designer = new RecordingDesigner();

            ISessionItem previousItem = BPManager.Instance.CurrentItem;
            // The designer must be the current item designer to receive the change notification;
            // only the current item is put back afterwards.
            BPManager.Instance.CurrentItem = document;
            BPManager.Instance.CurrentItemDesigner = designer;
            try
            {
                new Processor().KeyUp(document, amount, new object[] { "1" }, processes);
            }
            finally
            {
                BPManager.Instance.CurrentItem = previousItem;
            }

            // Exactly one change is reported, and it names Total, the field the process changed,
            // not Amount where the key went up, with the value 30.
            Pair<FieldProperties, object[]> told = (Pair<FieldProperties, object[]>)Assert.Single(designer.NewValues);
            Assert.Same(total, told.First);
            Assert.Equal(new object[] { "30" }, told.Second);
        }
    }
}
