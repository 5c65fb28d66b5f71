using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class LinkCommandListTests
    {
        /// <summary>The command list of the property viewer; the test presses the keys the user presses.</summary>
        private sealed class KeyedLinkList : LinkCommandList
        {
            public void Press(Keys key)
            {
                this.ProcessDialogKey(key);
            }
        }

        [Fact]
        public void EnterRunsNeitherARemovedLinkNorADisabledOne()
        {
            using (Form form = new Form())
            {
                List<string> run = new List<string>();
                KeyedLinkList list = new KeyedLinkList();
                form.Controls.Add(list);
                form.Show();
                // the property viewer adds its links with the layout suspended
                list.RequestSuspendLayout();
                list.AddLink("Scan", "Scan", null, null, delegate { run.Add("Scan"); });
                list.AddLink("Store", "Store", null, null, delegate { run.Add("Store"); });
                list.RequestResumeLayout();
                list.UpdateLinkRects();

                // with the other link disabled, removing the selected one leaves nothing selected
                list.Press(Keys.Down);
                list.SelectedLink.Enabled = false;
                list.Press(Keys.Up);
                list.RemoveLink("Scan");
                Assert.Null(list.SelectedLink);
                list.Press(Keys.Enter);

                // a single link that becomes disabled stays selected but does not run
                list.RequestSuspendLayout();
                list.ClearLinks();
                list.AddLink("Scan", "Scan", null, null, delegate { run.Add("Scan"); });
                list.RequestResumeLayout();
                list.UpdateLinkRects();
                list.SelectedLink.Enabled = false;
                list.Press(Keys.Enter);
                Assert.Empty(run);
            }
        }
    }
}
