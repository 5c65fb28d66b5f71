using System.Collections.Generic;
using System.Drawing;
using ActiproSoftware.UIStudio.TabStrip;
using System.Windows.Forms;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// Class that extends the VisualStudio2005ToolWindowTabStripRenderer to make it right-to-left.
    /// </summary>
    public class RTLVisualStudio2005ToolWindowTabStripRenderer : ActiproSoftware.UIStudio.TabStrip.VisualStudio2005ToolWindowTabStripRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RTLVisualStudio2005ToolWindowTabStripRenderer"/> class.
        /// </summary>
        public RTLVisualStudio2005ToolWindowTabStripRenderer()
            : base()
        { }

        /// <summary>
        /// Override of the DrawTabStripBackground to make it right-to-left.
        /// </summary>
        /// <param name="e">The PaintEventArgs of the paint event.</param>
        /// <param name="bounds">The bounds of the TabStrip.</param>
        /// <param name="tabStrip">The TabStrip before it is being drawn.</param>
        public override void DrawTabStripBackground(PaintEventArgs e, Rectangle bounds, TabStrip tabStrip)
        {
            try
            {
                ActiproSoftware.WinUICore.UIElement container;
                List<TabStripTab> tabs = GetTabStripTabs(tabStrip, out container);

                // The container's X becomes the strip width minus the total tab width, so the tabs
                // end at the right edge. Example: width 300 with tabs of 80 and 60 gives 160.
                int width = tabStrip.Width;
                foreach (TabStripTab tab in tabs)
                {
                    width -= tab.Bounds.Width;
                }

                // When the tabs are wider than the strip, they start at x 0.
                width = System.Math.Max(width, 0);

                Rectangle containerBounds = new Rectangle(width, container.Bounds.Y, container.Bounds.Width, container.Bounds.Height);
                container.Bounds = containerBounds;

            }
            catch
            { }
            // This sits outside the try, so the base always draws, even when no tab container was
            // found.
            base.DrawTabStripBackground(e, bounds, tabStrip);
        }

        /// <summary>
        /// Returns every TabStripTab grandchild of the strip. The container is the last child
        /// holding a tab, or null.
        /// </summary>
        private List<TabStripTab> GetTabStripTabs(TabStrip strip, out ActiproSoftware.WinUICore.UIElement container)
        {
            List<TabStripTab> tabs = new List<TabStripTab>();
            container = null;
            foreach (object child in ((ActiproSoftware.ComponentModel.ILogicalTreeNode)strip).Children)
            {
                if (child is ActiproSoftware.WinUICore.UIElement)
                {
                    foreach (object tab in ((ActiproSoftware.ComponentModel.ILogicalTreeNode)child).Children)
                    {
                        if (tab is TabStripTab)
                        {
                            tabs.Add((TabStripTab)tab);
                            container = (ActiproSoftware.WinUICore.UIElement)child;
                        }
                    }
                }
            }
            return tabs;
        }
    }
}
