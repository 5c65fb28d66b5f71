using System;
using ActiproSoftware.UIStudio.Dock;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// Class that extends the VisualStudio2005DockRenderer to make it right-to-left.
    /// </summary>
    public class RTLVisualStudio2005DockRenderer : ActiproSoftware.UIStudio.Dock.VisualStudio2005DockRenderer
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="RTLVisualStudio2005DockRenderer"/> class.
        /// </summary>
        public RTLVisualStudio2005DockRenderer()
            : base()
        { }

        /// <summary>
        /// Override of the DrawDockContainerTitleBarForground to make it right to left.
        /// </summary>
        /// <param name="e">The PaintEventArgs of the paint event.</param>
        /// <param name="bounds">The Bounds of the DockContainer.</param>
        /// <param name="dockContainer">The DockContainer itself.</param>
        public override void DrawDockContainerTitleBarForeground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, ActiproSoftware.UIStudio.Dock.DockContainer dockContainer)
        {
            // Title text starts 2 pixels below the top of the title bar.
            int textY = bounds.Y + 2;

            // The leftmost 44 pixels are kept out of the text area. The text is right-aligned
            // within what remains.
            int toolWindowWidth = 44;

            // The width comes from the container's DisplayRectangle, not from bounds. Example:
            // bounds.X 0 and display width 200 give a text box from x 44 to 200, which is 156
            // wide.
            Rectangle textBounds = new Rectangle(bounds.X + toolWindowWidth, textY,
                dockContainer.DisplayRectangle.Width - toolWindowWidth, bounds.Height);

            // SelectedToolWindow must be non-null here. The two branches differ only in fore
            // color: the active color is used only when the selected tool window is the focused
            // tabbed MDI window.
            if (dockContainer.SelectedToolWindow.DockManager.FocusedTabbedMdiWindow == dockContainer.SelectedToolWindow)
            {
                TextRenderer.DrawText(e.Graphics, dockContainer.SelectedToolWindow.Text, this.DockContainerTitleBarFont,
                textBounds, this.DockContainerTitleBarActiveForeColor, TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.Right);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, dockContainer.SelectedToolWindow.Text, this.DockContainerTitleBarFont,
                textBounds, this.DockContainerTitleBarInactiveForeColor, TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.Right);
            }
        }

        /// <summary>
        /// Override of the DrawDockContainerTitleBarButton method to make GUI consistent with the RTL pane.
        /// </summary>
        /// <param name="e">The PaintEventArgs of the paint event.</param>
        /// <param name="bounds">The Bounds of the DockContainer.</param>
        /// <param name="button">The DockContainerTitleBarButton that is being drawn.</param>
        public override void DrawDockContainerTitleBarButton(PaintEventArgs e, Rectangle bounds, DockContainerTitleBarButton button)
        {
            // The button's bounds are rewritten before the base draws, so the base paints it at
            // the mirrored position.
            this.ReverseButtonBounds(button);

            // The clip is set only when the moved button's X differs from the passed X. It then
            // stays on e.Graphics for the rest of this paint.
            if (button.Bounds.X != bounds.X)
            {
                e.Graphics.SetClip(button.Bounds);
            }
            // The base gets the rewritten button bounds, not the bounds passed in.
            base.DrawDockContainerTitleBarButton(e, button.Bounds, button);
        }

        /// <summary>
        /// Override of the DrawAutoHideTabStripPanelBackground method to draw the DockContainerControls on the right side if necessary.
        /// </summary>
        /// <param name="e">The PaintEventArgs of the paint event.</param>
        /// <param name="bounds">The Bounds of the DockContainer.</param>
        /// <param name="autoHideTabStripPanel">The AutoHideTabStripPanel that is being drawn.</param>
        public override void DrawAutoHideTabStripPanelBackground(System.Windows.Forms.PaintEventArgs e, Rectangle bounds, ActiproSoftware.UIStudio.Dock.AutoHideTabStripPanel autoHideTabStripPanel)
        {
            // Only horizontal strips are mirrored. Vertical strips go straight to the base.
            if (autoHideTabStripPanel.Orientation == Orientation.Horizontal)
            {
                // Check if the AutoHideTabStripPanels are on the left side of the DockContainerControl
                // If they are, then draw them on the right hand side of the contrl
                bool isOnTheLeftSide = false;
                // With one group, it counts as left when its X is before the panel midpoint; X 0
                // and width 400 give a midpoint of 200. With two or more groups, only the first
                // two are compared. With no groups, nothing moves.
                if (autoHideTabStripPanel.TabGroups.Count == 1)
                {
                    int midPoint = bounds.X + (bounds.Width / 2);
                    isOnTheLeftSide = autoHideTabStripPanel.TabGroups[0].Bounds.X < midPoint;
                }
                else if (autoHideTabStripPanel.TabGroups.Count > 1)
                {

                    int group1 = autoHideTabStripPanel.TabGroups[0].Bounds.X;
                    int group2 = autoHideTabStripPanel.TabGroups[1].Bounds.X;
                    isOnTheLeftSide = group1 < group2;
                }

                if (isOnTheLeftSide)
                {
                    foreach (AutoHideTabGroup group in autoHideTabStripPanel.TabGroups)
                    {
                        // An exception for one group is swallowed, and that group keeps whatever
                        // bounds were already set.
                        try
                        {
                            Rectangle groupBounds = group.Bounds;
                            foreach (AutoHideTab tab in group.Tabs)
                            {
                                Rectangle authTabBounds = tab.Bounds;
                                // Tabs are mirrored within the group's width. Example: group width
                                // 300, tab X 20, width 80 gives 300 - 20 - 80 = 200.
                                int newTabX = groupBounds.Width - authTabBounds.X - authTabBounds.Width;
                                tab.Bounds = new Rectangle(newTabX, authTabBounds.Y, authTabBounds.Width, authTabBounds.Height);
                            }
                            // Groups are mirrored within bounds.Width, and bounds.X is ignored.
                            int newGroupX = bounds.Width - groupBounds.X - groupBounds.Width;
                            group.Bounds = new Rectangle(newGroupX, groupBounds.Y, groupBounds.Width, groupBounds.Height);
                        }
                        catch
                        {}
                    }
                }
                e.Graphics.SetClip(bounds);
            }
            base.DrawAutoHideTabStripPanelBackground(e, bounds, autoHideTabStripPanel);
        }

        /// <summary>
        /// Reverses the button's index among its parent's children and assumes every sibling has
        /// this button's width. Example: 3 children, index 0 becomes 2; parent X 100 and width 16
        /// give 100 + 32 + 2 = 134. On any exception the bounds stay unchanged.
        /// </summary>
        private void ReverseButtonBounds(DockContainerTitleBarButton button)
        {
            try
            {
                ActiproSoftware.WinUICore.UIElement parent = (ActiproSoftware.WinUICore.UIElement)((ActiproSoftware.ComponentModel.ILogicalTreeNode)button).Parent;
                int maxIndex = ((ActiproSoftware.ComponentModel.ILogicalTreeNode)parent).Children.Count - 1;
                int indexOf = maxIndex - ((ActiproSoftware.ComponentModel.ILogicalTreeNode)parent).Children.IndexOf(button);

                int newButtonX = parent.Bounds.X + (indexOf * button.Bounds.Width) + 2;
                button.Bounds = new Rectangle(new Point(newButtonX, button.Bounds.Y), button.Bounds.Size);
            }
            catch
            { }
        }
    }
}
