/*
 * Paints a document-window tab strip mirrored for right-to-left layout on top of the standard
 * Visual Studio 2005 look. After the base class paints the background, the strip's logical tree is
 * searched for the element holding the tabs and the one holding the buttons. The tab container is
 * moved to x = 32 and the button container to x = 0, and each tab and button is then redrawn here.
 * Buttons are placed in reverse child order, and the new bounds are written back to the elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ActiproSoftware.UIStudio.TabStrip;
using System.Windows.Forms;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// Class that extends the VisualStudio2005DocumentWindowTabStripRenderer to make it righ-to-left.
    /// </summary>
    public class RTLVisualStudio2005DocumentWindowTabStripRenderer : ActiproSoftware.UIStudio.TabStrip.VisualStudio2005DocumentWindowTabStripRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RTLVisualStudio2005DocumentWindowTabStripRenderer"/> class.
        /// </summary>
        public RTLVisualStudio2005DocumentWindowTabStripRenderer()
            : base()
        { }

        /// <summary>
        /// Override of the DrawTabStripBackground to make it right-to-left.
        /// </summary>
        /// <param name="e">The PaintEventArgs of the paint event.</param>
        /// <param name="bounds">The bounds of the TabStrip.</param>
        /// <param name="tabStrip">The TabStrip before it is being drawn.</param>
        public override void DrawTabStripBackground(PaintEventArgs e, System.Drawing.Rectangle bounds, TabStrip tabStrip)
        {
            base.DrawTabStripBackground(e, bounds, tabStrip);

            // If either container is not found, its out value stays null and reading its Bounds
            // throws. The catch then ends the custom pass, and only the base painting remains.
            try
            {
                ActiproSoftware.WinUICore.UIElement tabContainerElement;
                List<TabStripTab> tabStripTabs = GetTabStripTabs(tabStrip, out tabContainerElement);
                ActiproSoftware.WinUICore.UIElement buttonContainerElement;
                List<TabStripButton> tabStripButtons = GetTabStripButtons(tabStrip, out buttonContainerElement);

                // The tab container keeps its y position and size but starts 32 pixels in, leaving
                // the left edge for the button container, which is moved to x = 0.
                System.Drawing.Rectangle tabContainerBounds = new System.Drawing.Rectangle(32, tabContainerElement.Bounds.Y, tabContainerElement.Bounds.Width, tabContainerElement.Bounds.Height);
                tabContainerElement.Bounds = tabContainerBounds;
                System.Drawing.Rectangle buttonContainerBounds = new System.Drawing.Rectangle(0, buttonContainerElement.Bounds.Y, buttonContainerElement.Bounds.Width, buttonContainerElement.Bounds.Height);
                buttonContainerElement.Bounds = buttonContainerBounds;

                #region Draw the children of the tabContainer
                foreach (TabStripTab stripTab in tabStripTabs)
                {
                    ReverseTabStripTab(e, stripTab.Bounds, tabStrip, stripTab);
                }
                #endregion

                #region Draw the children of the buttonContainer
                foreach (TabStripButton stripButton in tabStripButtons)
                {
                    ReverseTabStripButton(e, stripButton.Bounds, tabStrip, stripButton);
                }
                #endregion
            }
            catch
            { }

        }

        /// <summary>
        /// Scans each UIElement child of the strip one level deep and collects its TabStripButton
        /// children. If buttons sit under several children, all are returned but container ends as
        /// the last child holding one; it is null when there are none.
        /// </summary>
        private List<TabStripButton> GetTabStripButtons(TabStrip strip, out ActiproSoftware.WinUICore.UIElement container)
        {
            List<TabStripButton> buttons = new List<TabStripButton>();
            container = null;

            foreach (object child in ((ActiproSoftware.ComponentModel.ILogicalTreeNode)strip).Children)
            {
                if (child is ActiproSoftware.WinUICore.UIElement)
                {
                    foreach (object tab in ((ActiproSoftware.ComponentModel.ILogicalTreeNode)child).Children)
                    {
                        if (tab is TabStripButton)
                        {
                            buttons.Add((TabStripButton)tab);
                            container = (ActiproSoftware.WinUICore.UIElement)child; ;
                        }
                    }
                }
            }

            return buttons;
        }

        /// <summary>
        /// Uses the same one-level scan as GetTabStripButtons, but for TabStripTab children.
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

        #region Reversal Code
        private void ReverseTabStripTab(PaintEventArgs e, Rectangle bounds, TabStrip strip, TabStripTab tab)
        {
            try
            {
                ActiproSoftware.WinUICore.UIElement parent = (ActiproSoftware.WinUICore.UIElement)((ActiproSoftware.ComponentModel.ILogicalTreeNode)tab).Parent;

                // Overwrites the bounds parameter with the part of the tab that lies inside its
                // parent and clips to it, so drawing stays within the container. If the parent
                // lookup throws, the clip is left as it was and the tab is still drawn.
                bounds = Rectangle.Intersect(tab.Bounds, parent.Bounds);
                e.Graphics.SetClip(bounds);
            }
            catch
            { }

            this.DrawTabStripTab(e, tab.Bounds, tab);
        }

        private void ReverseTabStripButton(PaintEventArgs e, Rectangle bounds, TabStrip strip, TabStripButton button)
        {
            try
            {

                //// The container of the TabStripButton
                ActiproSoftware.WinUICore.UIElement parent = (ActiproSoftware.WinUICore.UIElement)((ActiproSoftware.ComponentModel.ILogicalTreeNode)button).Parent;
                int maxIndex = ((ActiproSoftware.ComponentModel.ILogicalTreeNode)parent).Children.Count - 1;
                // Mirrors the button's place among its parent's children. With three children,
                // index 0 becomes 2 and index 2 becomes 0. The new x is that many button widths
                // from 0 plus 2 pixels; for example, width 16 and indexOf 2 give x = 34.
                int indexOf = maxIndex - ((ActiproSoftware.ComponentModel.ILogicalTreeNode)parent).Children.IndexOf(button);

                int newButtonX = (indexOf * button.Bounds.Width) + 2;
                button.Bounds = new Rectangle(new Point(newButtonX, button.Bounds.Y), button.Bounds.Size);
                e.Graphics.SetClip(button.Bounds);
            }
            catch
            {
            }
            
            // This runs after the try, so if reversal throws before Bounds is reassigned, the
            // button is drawn at its original position.
            this.DrawTabStripButton(e, button.Bounds, button);
        }
        #endregion
    }
}
