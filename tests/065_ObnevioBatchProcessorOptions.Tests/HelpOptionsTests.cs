using System.Windows.Forms;
using Obnevio.BatchProcessor.Options;
using Obnevio.BatchProcessor.Scanning;
using Obnevio.Project;
using Xunit;

namespace Obnevio.BatchProcessor.Options.Tests
{
    public class HelpOptionsTests
    {
        static CheckBox Box(Control page, string name)
        {
            // Find searches nested controls. Indexing [0] throws if the name is missing.
            return (CheckBox)page.Controls.Find(name, true)[0];
        }

        [Fact]
        public void HelpChoiceIsKeptUntilTheUserDecidesAndThenSaved()
        {
            // ScanSettings.Current is shared static state, so each test sets HelpMethod first.
            ScanSettings.Current.HelpMethod = HelpProviderMethod.None;
            using (HelpOptions page = new HelpOptions())
            {
                CheckBox offline = Box(page, "uxOnlineHelp");
                // With None stored, uxOnlineHelp stays Indeterminate, meaning the user has not
                // chosen yet.
                page.RaiseOnCancel();
                Assert.Equal(CheckState.Indeterminate, offline.CheckState);

                // Applying while the box is undecided keeps None.
                page.RaiseOnApply();
                Assert.Equal(HelpProviderMethod.None, ScanSettings.Current.HelpMethod);

                // A checked uxOnlineHelp is saved as Chm.
                offline.Checked = true;
                page.RaiseOnApply();
                Assert.Equal(HelpProviderMethod.Chm, ScanSettings.Current.HelpMethod);

                offline.Checked = false;
                // Unchecking uxCheckTheTubes is saved as CanCheckForInternetHelpPing false.
                Box(page, "uxCheckTheTubes").Checked = false;
                page.RaiseOnApply();
                Assert.Equal(HelpProviderMethod.Web, ScanSettings.Current.HelpMethod);
                Assert.False(ScanSettings.Current.CanCheckForInternetHelpPing);
            }
        }

        [Fact]
        public void CancelShowsTheStoredWebChoiceAgain()
        {
            ScanSettings.Current.HelpMethod = HelpProviderMethod.Web;
            using (HelpOptions page = new HelpOptions())
            {
                CheckBox offline = Box(page, "uxOnlineHelp");
                offline.Checked = true;
                // Cancel drops the unapplied check and shows the stored Web choice again.
                page.RaiseOnCancel();
                Assert.False(offline.Checked);
            }
        }
    }
}
