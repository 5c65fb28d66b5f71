using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI.Conditions;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class ConditionExViewerTests
    {
        [Fact]
        public void TheVerticalScrollBarFollowsTheReadingDirection()
        {
            using (Form form = new Form())
            {
                ConditionExViewer viewer = new ConditionExViewer();
                viewer.Size = new System.Drawing.Size(200, 150);
                form.Controls.Add(viewer);
                form.Show();
                VScrollBar scrollBar = viewer.Controls.OfType<VScrollBar>().Single();

                viewer.RightToLeft = RightToLeft.Yes;
                Assert.Equal(0, scrollBar.Left);

                viewer.RightToLeft = RightToLeft.No;
                Assert.Equal(viewer.Width, scrollBar.Right);
            }
        }
    }
}
