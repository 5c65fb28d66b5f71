// Stand-in for Actipro UIStudio Dock (ActiproSoftware.UIStudio.Dock): the enumerations, event arguments and the
// renderer that Obnevio.Project.TabbedUI uses. Written from its calls on plain WinForms; Actipro is commercial and not served.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ActiproSoftware.Drawing;
using ActiproSoftware.UIStudio.TabStrip;

namespace ActiproSoftware.UIStudio.Dock
{
    /// <summary>Where a tool window goes when it is docked.</summary>
    public enum DockOperationType
    {
        MovingToCenterFilled,
        MovingToDockBottom,
        MovingToDockBottomAutoHide,
        MovingToDockBottomByItself,
        MovingToDockFloating,
        MovingToDockLeft,
        MovingToDockLeftAutoHide,
        MovingToDockLeftByItself,
        MovingToDockRight,
        MovingToDockTop
    }

    /// <summary>How documents are grouped. This stand-in keeps one tab group.</summary>
    public enum DocumentMdiStyle
    {
        MultipleMdiGroups
    }

    /// <summary>Where a tool window is shown.</summary>
    public enum ToolWindowState
    {
        AutoHide,
        DockableInsideHost,
        DockableOutsideHost,
        Floating,
        TabbedDocument
    }

    public class TabbedMdiWindowEventArgs : EventArgs
    {
        public TabbedMdiWindowEventArgs(TabbedMdiWindow tabbedMdiWindow)
        {
            this.TabbedMdiWindow = tabbedMdiWindow;
        }

        public TabbedMdiWindow TabbedMdiWindow { get; private set; }
    }

    public delegate void TabbedMdiWindowEventHandler(object sender, TabbedMdiWindowEventArgs e);

    /// <summary>Raised before a window closes; Cancel keeps it open.</summary>
    public class TabbedMdiWindowClosingEventArgs : CancelEventArgs
    {
        public TabbedMdiWindowClosingEventArgs(TabbedMdiWindow tabbedMdiWindow)
        {
            this.TabbedMdiWindow = tabbedMdiWindow;
        }

        public TabbedMdiWindow TabbedMdiWindow { get; private set; }
    }

    public delegate void TabbedMdiWindowClosingEventHandler(object sender, TabbedMdiWindowClosingEventArgs e);

    /// <summary>
    /// Raised before a window's built-in context menu shows; Cancel suppresses it. Bounds are in screen
    /// coordinates (the tab or button the menu belongs to).
    /// </summary>
    public class TabbedMdiWindowContextMenuEventArgs : CancelEventArgs
    {
        public TabbedMdiWindowContextMenuEventArgs(TabbedMdiWindow tabbedMdiWindow, ContextMenu defaultContextMenu, Rectangle bounds)
        {
            this.TabbedMdiWindow = tabbedMdiWindow;
            this.DefaultContextMenu = defaultContextMenu;
            this.Bounds = bounds;
        }

        public TabbedMdiWindow TabbedMdiWindow { get; private set; }
        public ContextMenu DefaultContextMenu { get; private set; }
        public Rectangle Bounds { get; private set; }
    }

    public delegate void TabbedMdiWindowContextMenuEventHandler(object sender, TabbedMdiWindowContextMenuEventArgs e);

    /// <summary>Draws the title bars of dock containers and the auto-hide tab strips.</summary>
    public class VisualStudio2005DockRenderer
    {
        public VisualStudio2005DockRenderer()
        {
            this.DockContainerTitleBarFont = Control.DefaultFont;
            this.DockContainerTitleBarActiveForeColor = SystemColors.ActiveCaptionText;
            this.DockContainerTitleBarInactiveForeColor = SystemColors.ControlText;
        }

        public Font DockContainerTitleBarFont { get; set; }
        public Color DockContainerTitleBarActiveForeColor { get; set; }
        public Color DockContainerTitleBarInactiveForeColor { get; set; }
        public MultiColorLinearGradient DockContainerTitleBarButtonHotBackgroundFill { get; set; }
        public MultiColorLinearGradient DockContainerTitleBarButtonHotPressedBackgroundFill { get; set; }

        private static bool IsActive(DockContainer dockContainer)
        {
            ToolWindow selected = dockContainer.SelectedToolWindow;
            return selected != null && selected.DockManager != null && selected.DockManager.FocusedTabbedMdiWindow == selected;
        }

        public virtual void DrawDockContainerTitleBarBackground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer)
        {
            if (IsActive(dockContainer))
            {
                e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, bounds);
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }

        public virtual void DrawDockContainerTitleBarForeground(PaintEventArgs e, Rectangle bounds, DockContainer dockContainer)
        {
            if (dockContainer.SelectedToolWindow == null)
                return;
            Rectangle textBounds = dockContainer.TitleTextBounds(bounds);
            Color color = IsActive(dockContainer) ? this.DockContainerTitleBarActiveForeColor : this.DockContainerTitleBarInactiveForeColor;
            TextRenderer.DrawText(e.Graphics, dockContainer.SelectedToolWindow.Text, this.DockContainerTitleBarFont, textBounds, color,
                TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }

        public virtual void DrawDockContainerTitleBarButton(PaintEventArgs e, Rectangle bounds, DockContainerTitleBarButton button)
        {
            Graphics g = e.Graphics;
            MultiColorLinearGradient fill = button.Pressed ? this.DockContainerTitleBarButtonHotPressedBackgroundFill
                : button.Hot ? this.DockContainerTitleBarButtonHotBackgroundFill : null;
            if (fill != null)
                fill.Fill(g, bounds);
            if (button.Hot || button.Pressed)
                g.DrawRectangle(SystemPens.Highlight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            int cx = bounds.X + bounds.Width / 2;
            int cy = bounds.Y + bounds.Height / 2;
            switch (button.Kind)
            {
                case DockContainerTitleBarButtonKind.Close:
                    TabStripRenderer.DrawGlyph(g, bounds, true);
                    break;
                case DockContainerTitleBarButtonKind.Options:
                    TabStripRenderer.DrawGlyph(g, bounds, false);
                    break;
                case DockContainerTitleBarButtonKind.AutoHide:
                    // a pin: upright when docked, lying when auto-hidden
                    if (button.Container.SelectedToolWindow != null && button.Container.SelectedToolWindow.State == ToolWindowState.AutoHide)
                    {
                        g.DrawRectangle(SystemPens.ControlText, cx - 1, cy - 2, 4, 4);
                        g.DrawLine(SystemPens.ControlText, cx - 4, cy, cx - 1, cy);
                    }
                    else
                    {
                        g.DrawRectangle(SystemPens.ControlText, cx - 2, cy - 4, 4, 4);
                        g.DrawLine(SystemPens.ControlText, cx, cy, cx, cy + 3);
                    }
                    break;
            }
        }

        /// <summary>Draws the strip's background and its tabs where their groups and bounds place them.</summary>
        public virtual void DrawAutoHideTabStripPanelBackground(PaintEventArgs e, Rectangle bounds, AutoHideTabStripPanel autoHideTabStripPanel)
        {
            Graphics g = e.Graphics;
            g.FillRectangle(SystemBrushes.Control, bounds);
            bool vertical = autoHideTabStripPanel.Orientation == Orientation.Vertical;
            using (StringFormat format = new StringFormat())
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap | (vertical ? StringFormatFlags.DirectionVertical : 0);
                format.LineAlignment = StringAlignment.Center;
                foreach (AutoHideTabGroup group in autoHideTabStripPanel.TabGroups)
                {
                    foreach (AutoHideTab tab in group.Tabs)
                    {
                        Rectangle r = autoHideTabStripPanel.TabScreenBounds(group, tab);
                        g.FillRectangle(SystemBrushes.ControlLight, r);
                        g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                        g.DrawString(tab.Window.Text, autoHideTabStripPanel.Font, SystemBrushes.ControlText, Rectangle.Inflate(r, -3, -3), format);
                    }
                }
            }
        }
    }
}
