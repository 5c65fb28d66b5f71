using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI.DocumentClassOptions;
using Obnevio.UI;
using System.Windows.Forms;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class DocumentMergingOptionTests
    {
        [Fact]
        public void AppliedMergingOptionsKeepMultiValueExceptionsApart()
        {
            QF8DocumentClass docClass = new QF8DocumentClass();
            docClass.SendingDocumentOptions.ReplaceExisting = true;
            docClass.MetadataUpdateOptions.FieldExceptions["Title"] = MetadataUpdateOptions.FieldOverwriteOptions.Existing;
            docClass.MetadataUpdateOptions.MultiValueFieldExceptions["Keywords"] = MetadataUpdateOptions.FieldOverwriteOptions.AppendMultivalue;

            // no main window here: the session's toolbar start reports its failure in a box
            RtlMessageBox.EngageSilentMode((owner, text, caption, buttons, icon) => DialogResult.OK);
            // BPManager.Instance is shared, so the current session is swapped for a fresh one and
            // restored in finally.
            ISession previous = BPManager.Instance.CurrentSession;
            BPManager.Instance.CurrentSession = new Session(System.Guid.NewGuid());
            try
            {
                using (DocumentMergingOptionControl control = new DocumentMergingOptionControl())
                {
                    // the merging options are opened and applied unchanged
                    control.Initialize(docClass, null);
                    control.ApplyChanges(docClass);
                }
            }
            finally
            {
                BPManager.Instance.CurrentSession = previous;
                RtlMessageBox.DisengageSilentMode();
            }

            // Applying unchanged must keep Title among the single-value exceptions and Keywords
            // among the multi-value ones.
            Assert.Equal(new[] { "Title" }, docClass.MetadataUpdateOptions.FieldExceptions.Keys);
            Assert.Equal(new[] { "Keywords" }, docClass.MetadataUpdateOptions.MultiValueFieldExceptions.Keys);
        }
    }
}
