/*
 * Tests two behaviours of the condition viewer: its vertical scroll bar moves to the side matching
 * RightToLeft, and a replaced condition can be garbage-collected.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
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
                // Single throws unless the viewer has exactly one VScrollBar among its direct
                // children.
                VScrollBar scrollBar = viewer.Controls.OfType<VScrollBar>().Single();

                viewer.RightToLeft = RightToLeft.Yes;
                Assert.Equal(0, scrollBar.Left);

                viewer.RightToLeft = RightToLeft.No;
                Assert.Equal(viewer.Width, scrollBar.Right);
            }
        }

        [Fact]
        public void AReplacedExpressionIsNoLongerHeldByTheViewer()
        {
            using (ConditionExViewer viewer = new ConditionExViewer())
            {
                // The helper is NoInlining so that no local in this frame keeps the first
                // condition reachable.
                WeakReference replaced = ShowAndReplace(viewer);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Collecting, running finalizers and collecting again frees objects that only
                // became unreachable after finalization.
                GC.Collect();

                Assert.False(replaced.IsAlive);
                GC.KeepAlive(viewer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference ShowAndReplace(ConditionExViewer viewer)
        {
            CompositeConditionEx first = new CompositeConditionEx();
            viewer.Condition = first;
            viewer.Condition = new CompositeConditionEx();
            return new WeakReference(first);
        }
    }
}
