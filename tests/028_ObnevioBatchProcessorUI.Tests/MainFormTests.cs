using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using Xunit;

// the WinForms tests share one UI thread start-up under Mono: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class MainFormTests
    {
        /// <summary>The main window as the host opens it; the test presses keys as the user does.</summary>
        private sealed class ShownMainForm : MainForm
        {
            public ShownMainForm() : base(null, null)
            {
            }

            public void Press(Keys keys)
            {
                Message message = new Message();
                this.ProcessCmdKey(ref message, keys);
            }
        }

        [Fact]
        public void AltF4HoldsValidationMessagesBackUntilTheCloseIsCancelled()
        {
            using (ShownMainForm form = new ShownMainForm())
            {
                form.Show();
                Application.DoEvents();
                Assert.False(form.ToolStripContainer.LeftToolStripPanelVisible);
                Assert.False(form.ToolStripContainer.BottomToolStripPanelVisible);

                RtlMessageBox.SuppressValidationErrors = false;
                form.Press(Keys.Alt | Keys.F4);
                Assert.True(RtlMessageBox.SuppressValidationErrors);

                // a pane that refuses the close: the window stays and validation messages show again
#pragma warning disable 618
                form.Closing += delegate (object sender, CancelEventArgs e) { e.Cancel = true; };
#pragma warning restore 618
                form.Close();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.False(RtlMessageBox.SuppressValidationErrors);
            }
        }
    }
}
