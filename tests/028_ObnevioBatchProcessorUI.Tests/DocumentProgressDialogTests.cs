using System.Windows.Forms;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class DocumentProgressDialogTests
    {
        [Fact]
        public void TheSecondDocumentsPagesAreCountedFromItsFirstPage()
        {
            using (MainForm main = new MainForm(null, null))
            using (DocumentProgressDialog dialog = new DocumentProgressDialog())
            {
                TestHost.ShowMainForm(main);
                ProgressBar pages = (ProgressBar)dialog.Controls["progressBarPages"];
                dialog.IncrementDocumentProgress("Invoice 1", 2);
                dialog.IncrementPageProgress();
                dialog.IncrementPageProgress();
                Assert.Equal(2, pages.Value);

                // A new document resets the page bar: its maximum becomes 5 and counting restarts,
                // so one page gives 1, not 3.
                dialog.IncrementDocumentProgress("Invoice 2", 5);
                dialog.IncrementPageProgress();
                Assert.Equal(5, pages.Maximum);
                Assert.Equal(1, pages.Value);
            }
        }
    }
}
