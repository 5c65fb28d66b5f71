/*
 * Checks that a process whose run fails when its wizard finishes still balances the status bar's
 * progress events. RunProcessWrapper pairs a one-page document and a deskew process with
 * FailingRunner, which throws on every page. RecordingStatusBar counts starts minus stops. The
 * manager gets the recording bar through InitializeUI; afterwards the private statusBar field is
 * cleared by reflection, and the current item and page are restored.
 */
using System.IO;
using System.Reflection;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class ProcessRunTests
    {
        private sealed class RecordingStatusBar : BPStatusBar
        {
            /// <summary>
            /// Goes up on each start and down on each stop, so 0 after the run means every start
            /// had a matching stop.
            /// </summary>
            public int Running;

            public override void StartStatusEvent(string description, int min, int max, int step, bool async)
            {
                Running++;
            }

            public override void StopStatusEvent()
            {
                Running--;
            }
        }

        /// <summary>A runner whose process fails on the page, the failure reaching the wizard.</summary>
        private sealed class FailingRunner : ProcessRunner
        {
            public override void ApplyProcessOnPage(object process, Page page)
            {
                throw new IOException("The page image could not be read.");
            }
        }

        [Fact]
        public void AProcessThatFailsWhenItsWizardFinishesStillEndsItsProgressInTheStatusBar()
        {
            Document document = new Document();
            document.Add(new Page());
            RunProcessWrapper wrapper = new RunProcessWrapper(document, new DeskewProcessProxy(), new FailingRunner());
            RecordingStatusBar statusBar = new RecordingStatusBar();

            // Looked up by reflection so the finally block can set the manager's status bar back
            // to null.
            FieldInfo statusBarField = typeof(BPManager).GetField("statusBar", BindingFlags.NonPublic | BindingFlags.Instance);
            ISessionItem previousItem = BPManager.Instance.CurrentItem;
            Page previousPage = BPManager.Instance.CurrentPage;
            ProgramWindow window = new ProgramWindow();
            try
            {
                BPManager.Instance.InitializeUI(null, null, statusBar);
                BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(wrapper);

                // The IOException thrown by FailingRunner must reach the caller of OnFinishWizard
                // rather than be swallowed.
                Assert.Throws<IOException>(() => designer.OnFinishWizard());
            }
            finally
            {
                statusBarField.SetValue(BPManager.Instance, null);
                BPManager.Instance.CurrentItem = previousItem;
                BPManager.Instance.CurrentPage = previousPage;
                window.Close();
                window.Dispose();
            }

            Assert.Equal(0, statusBar.Running);
            // Besides the balanced count, the session processor must be listening to progress
            // events again after the failure.
            Assert.False(BPManager.Instance.SessionProcessor.IgnoreProgressEvents);
        }
    }
}
