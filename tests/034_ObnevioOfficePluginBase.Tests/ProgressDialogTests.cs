using System;
using System.Threading;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Xunit;

public class ProgressDialogTests
{
    [Fact]
    public void DialogRunsTheWorkAndClosesWithItsOutcome()
    {
        object received = null;
        using (var dialog = new ProgressDialog("Saving to the repository", true))
        {
            int percent = 0;
            // The dialog polls this for progress. The workload moves it through 10, 40 and 70.
            dialog.CountPercentage = () => percent;
            dialog.OnWorkload = argument => { for (percent = 10; percent < 100; percent += 30) Thread.Sleep(50); received = argument; return true; };
            // ShowDialog returns only after the workload finishes and the dialog closes itself.
            dialog.ShowDialog();

            Assert.True(dialog.RunWorkerSuccess);
            Assert.Null(dialog.CaughtException);
            Assert.Equal("Saving to the repository", dialog.Text);
        }

        // With a null caption, the title falls back to the resource text RES13501.
        using (var failing = new ProgressDialog(null, false))
        {
            // The exception is kept in CaughtException rather than thrown from ShowDialog.
            failing.OnWorkload = argument => { throw new InvalidOperationException("lost connection"); };
            failing.ShowDialog();

            Assert.False(failing.RunWorkerSuccess);
            Assert.Equal("lost connection", failing.CaughtException.Message);
            Assert.Equal(Obnevio.OfficePlugin.Resource.Properties.Resources.RES13501, failing.Text);
        }
    }
}
