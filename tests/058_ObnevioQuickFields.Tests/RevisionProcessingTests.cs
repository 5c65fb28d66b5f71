using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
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
                return action == RevisionPropertyAction.PropertySelected;
            }

            public override void ProcessPropertyAction(ISessionItem item, PropertyActionEventArgs eventArgs)
            {
                FieldSelectedEvent selected = (FieldSelectedEvent)eventArgs;
                IFieldValueTransaction transaction = selected.BeginFieldValueTransaction("Check");
                transaction.SetFieldVerificationMark(selected.SelectedField.Name, "checked", FieldVerificationStatus.Verified);
                transaction.CommitTransaction();
            }
        }

        private sealed class Processor : RevisionProcessor
        {
            public bool Select(ISessionItem item, FieldProperties field, object[] value)
            {
                return ProcessRevisionPropertySelected(item, null, value, null, field);
            }
        }

        [Fact]
        public void AVerificationMarkSetWhenAFieldIsSelectedIsKeptThoughNoValueChanged()
        {
            QF8DocumentClass documentClass = new QF8DocumentClass();
            documentClass.RevisionProcesses.Add(new VerifyOnSelect());
            FieldProperties field = new FieldProperties { Name = "Invoice Number" };

            new Processor().Select(documentClass, field, new object[] { "1001" });

            FieldVerificationMarkMap marks;
            Assert.True(documentClass.DocumentProperties.Fields.FieldValueStore.VerificationMap.TryGetValue("Invoice Number", out marks));
            Assert.Equal(FieldVerificationStatus.Verified, marks["Check"].Status);
        }
    }
}
