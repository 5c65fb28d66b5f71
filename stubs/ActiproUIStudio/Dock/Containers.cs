// Stand-in for Actipro UIStudio Dock (ActiproSoftware.UIStudio.Dock): the containers that hold tool windows
// (docked at a side, floating, or auto-hidden in a strip at a side). Plain WinForms, written from Obnevio.Project.TabbedUI's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ActiproSoftware.Drawing;
using ActiproSoftware.UIStudio.TabStrip;
using ActiproSoftware.WinUICore;

namespace ActiproSoftware.UIStudio.Dock
{
    internal enum DockContainerTitleBarButtonKind
    {
        Options,
        AutoHide,
        Close
    }

    /// <summary>A button in a dock container's title bar.</summary>
    public class DockContainerTitleBarButton : UIElement
    {
        internal DockContainer Container;
        internal DockContainerTitleBarButtonKind Kind;
        internal bool Hot;
        internal bool Pressed;
    }

    /// <summary>
    /// Holds one or more tool windows under a title bar; with more than one, a tab strip at the bottom picks the
    /// shown one. Docked containers sit in the side panels of the host, others in a floating form or an auto-hide
    /// slide panel.
    /// </summary>
    public class DockContainer : Control
    {
        internal const int TitleBarHeight = 18;
        private const int ButtonWidth = 14;

        internal readonly DockManager Manager;
        internal readonly List<ToolWindow> Windows = new List<ToolWindow>();
        internal Sides Side;
        internal bool IsFloating;
        internal bool IsSliding;
        private readonly Panel content = new Panel();
        private readonly ActiproSoftware.UIStudio.TabStrip.TabStrip strip;
        private readonly UIElement buttonGroup = new UIElement();
        private readonly DockContainerTitleBarButton[] buttons = new DockContainerTitleBarButton[3];
        private ToolWindow selected;

        internal DockContainer(DockManager manager, Sides side)
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.Manager = manager;
            this.Side = side;
            this.strip = new ActiproSoftware.UIStudio.TabStrip.TabStrip(manager.ToolWindowContainerTabStripRenderer, false);
            this.strip.Visible = false;
            this.strip.TabClicked += tab => ((ToolWindow)tab.Data).Activate();
            this.strip.TabRightClicked += (tab, bounds) => this.Manager.ShowWindowContextMenu((ToolWindow)tab.Data, bounds);
            this.Controls.Add(this.content);
            this.Controls.Add(this.strip);
            for (int i = 0; i < this.buttons.Length; i++)
            {
                this.buttons[i] = new DockContainerTitleBarButton();
                this.buttons[i].Container = this;
                this.buttons[i].Kind = (DockContainerTitleBarButtonKind)i;
            }
            this.UpdateTitleBar();
        }

        /// <summary>Gets the tool window that is shown.</summary>
        public ToolWindow SelectedToolWindow
        {
            get { return this.selected; }
        }

        internal bool HasTitleBar
        {
            get { return !this.IsFloating && this.selected != null && this.Manager.Effective(this.selected.HasTitleBar, this.Manager.ToolWindowsHaveTitleBars); }
        }

        internal void AddWindow(ToolWindow window)
        {
            this.Windows.Add(window);
            window.Container = this;
            window.Dock = DockStyle.Fill;
            this.content.Controls.Add(window);
            TabStripTab tab = this.strip.AddTab(window.Text, window.Image, window);
            tab.ToolTipText = window.ToolTipText;
            this.Select(window);
        }

        internal void RemoveWindow(ToolWindow window)
        {
            int index = this.Windows.IndexOf(window);
            if (index < 0)
                return;
            this.Windows.RemoveAt(index);
            window.Container = null;
            this.content.Controls.Remove(window);
            TabStripTab tab = this.strip.FindTab(window);
            if (tab != null)
                this.strip.RemoveTab(tab);
            if (this.selected == window)
            {
                this.selected = null;
                if (this.Windows.Count > 0)
                    this.Select(this.Windows[Math.Min(index, this.Windows.Count - 1)]);
            }
            this.UpdateTitleBar();
        }

        /// <summary>Shows the window among the container's windows.</summary>
        internal void Select(ToolWindow window)
        {
            this.selected = window;
            foreach (ToolWindow w in this.Windows)
                w.Visible = (w == window);
            this.strip.SelectTab(this.strip.FindTab(window));
            this.UpdateTitleBar();
            if (this.IsFloating && this.FindForm() != null)
                this.FindForm().Text = window.Text;
        }

        /// <summary>Refreshes tab texts, the tab strip's visibility and the title bar.</summary>
        internal void UpdateTitleBar()
        {
            foreach (TabStripTab tab in this.strip.Tabs)
            {
                tab.Text = ((ToolWindow)tab.Data).Text;
                tab.ToolTipText = ((ToolWindow)tab.Data).ToolTipText;
            }
            this.strip.Renderer = this.Manager.ToolWindowContainerTabStripRenderer;
            this.strip.Visible = this.Windows.Count > 1;
            this.PerformLayout();
            this.Invalidate();
        }

        private bool ButtonVisible(DockContainerTitleBarButtonKind kind)
        {
            if (this.selected == null)
                return false;
            switch (kind)
            {
                case DockContainerTitleBarButtonKind.Options:
                    return this.Manager.Effective(this.selected.HasOptions, this.Manager.ToolWindowsHaveOptions);
                case DockContainerTitleBarButtonKind.AutoHide:
                    return this.Manager.Effective(this.selected.CanAutoHide, this.Manager.ToolWindowsCanAutoHide);
                default:
                    return this.Manager.Effective(this.selected.CanClose, this.Manager.ToolWindowsCanClose);
            }
        }

        /// <summary>
        /// Places the visible title bar buttons in a group at the right edge (the left edge right-to-left), and
        /// returns the title bar bounds.
        /// </summary>
        private Rectangle LayoutTitleBar()
        {
            Rectangle bar = new Rectangle(0, 0, this.Width, TitleBarHeight);
            ((System.Collections.IList)this.buttonGroup.ChildElements).Clear();
            List<DockContainerTitleBarButton> visible = new List<DockContainerTitleBarButton>();
            foreach (DockContainerTitleBarButton button in this.buttons)
            {
                if (this.ButtonVisible(button.Kind))
                {
                    visible.Add(button);
                    this.buttonGroup.AddChild(button);
                }
            }
            int groupWidth = visible.Count * ButtonWidth;
            int groupX = this.RightToLeft == RightToLeft.Yes ? 2 : bar.Right - 2 - groupWidth;
            this.buttonGroup.SetBoundsOnly(new Rectangle(groupX, 2, groupWidth, TitleBarHeight - 4));
            for (int i = 0; i < visible.Count; i++)
                visible[i].SetBoundsOnly(new Rectangle(groupX + i * ButtonWidth, 2, ButtonWidth, TitleBarHeight - 4));
            return bar;
        }

        /// <summary>The part of the title bar that the buttons leave to the text.</summary>
        internal Rectangle TitleTextBounds(Rectangle bar)
        {
            Rectangle group = this.buttonGroup.Bounds;
            if (this.RightToLeft == RightToLeft.Yes)
                return new Rectangle(group.Right + 2, bar.Y, Math.Max(0, bar.Right - group.Right - 6), bar.Height);
            return new Rectangle(bar.X + 4, bar.Y, Math.Max(0, group.X - bar.X - 6), bar.Height);
        }

        /// <summary>The title bar on top, the tab strip (if shown) at the bottom, the windows in between.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int top = this.HasTitleBar ? TitleBarHeight : 0;
            int stripHeight = this.Windows.Count > 1 ? 22 : 0;
            this.strip.Bounds = new Rectangle(0, Math.Max(top, this.Height - stripHeight), this.Width, stripHeight);
            this.content.Bounds = new Rectangle(0, top, this.Width, Math.Max(0, this.Height - top - stripHeight));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!this.HasTitleBar)
                return;
            VisualStudio2005DockRenderer renderer = this.Manager.DockRenderer ?? new VisualStudio2005DockRenderer();
            Rectangle bar = this.LayoutTitleBar();
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            renderer.DrawDockContainerTitleBarBackground(e, bar, this);
            e.Graphics.Restore(state);
            state = e.Graphics.Save();
            renderer.DrawDockContainerTitleBarForeground(e, bar, this);
            e.Graphics.Restore(state);
            foreach (DockContainerTitleBarButton button in this.buttonGroup.ChildElements)
            {
                state = e.Graphics.Save();
                renderer.DrawDockContainerTitleBarButton(e, button.Bounds, button);
                e.Graphics.Restore(state);
            }
        }

        private DockContainerTitleBarButton ButtonAt(Point p)
        {
            foreach (DockContainerTitleBarButton button in this.buttonGroup.ChildElements)
                if (button.Bounds.Contains(p))
                    return button;
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!this.HasTitleBar || e.Y >= TitleBarHeight || this.selected == null)
                return;
            DockContainerTitleBarButton button = this.ButtonAt(e.Location);
            if (button != null)
            {
                button.Pressed = true;
                this.Invalidate();
            }
            else
            {
                this.selected.Activate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            foreach (DockContainerTitleBarButton button in this.buttons)
            {
                if (!button.Pressed)
                    continue;
                button.Pressed = false;
                this.Invalidate();
                if (button.Bounds.Contains(e.Location) && this.selected != null)
                {
                    switch (button.Kind)
                    {
                        case DockContainerTitleBarButtonKind.Close:
                            this.selected.Close();
                            break;
                        case DockContainerTitleBarButtonKind.AutoHide:
                            if (this.selected.State == ToolWindowState.AutoHide)
                                this.selected.State = ToolWindowState.DockableInsideHost;
                            else
                                this.Manager.AutoHideContainer(this);
                            break;
                        case DockContainerTitleBarButtonKind.Options:
                            this.Manager.ShowWindowContextMenu(this.selected, this.RectangleToScreen(button.Bounds));
                            break;
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool changed = false;
            foreach (DockContainerTitleBarButton button in this.buttons)
            {
                bool hot = button.Bounds.Contains(e.Location) && this.buttonGroup.ChildElements.Contains(button);
                changed |= hot != button.Hot;
                button.Hot = hot;
            }
            if (changed)
                this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            foreach (DockContainerTitleBarButton button in this.buttons)
                button.Hot = false;
            this.Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Manager.OnContainerResized(this);
        }
    }

    /// <summary>A tab in an auto-hide strip; its bounds are relative to its group.</summary>
    public class AutoHideTab
    {
        internal ToolWindow Window;

        public Rectangle Bounds { get; set; }
    }

    /// <summary>Tabs of windows that were auto-hidden together; its bounds are relative to the strip.</summary>
    public class AutoHideTabGroup
    {
        private readonly List<AutoHideTab> tabs = new List<AutoHideTab>();

        public Rectangle Bounds { get; set; }

        public IList<AutoHideTab> Tabs
        {
            get { return this.tabs; }
        }
    }

    /// <summary>
    /// The strip at one side of the host that shows a tab for each auto-hidden tool window; a click on a tab
    /// slides the window out. Groups and tabs are laid out afresh before each paint, then the renderer may move them.
    /// </summary>
    public class AutoHideTabStripPanel : Control
    {
        internal const int Thickness = 22;

        private readonly List<AutoHideTabGroup> groups = new List<AutoHideTabGroup>();
        internal readonly DockManager Manager;
        internal readonly Sides Side;

        internal AutoHideTabStripPanel(DockManager manager, Sides side)
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.Manager = manager;
            this.Side = side;
            this.Visible = false;
            switch (side)
            {
                case Sides.Left: this.Dock = DockStyle.Left; this.Width = Thickness; break;
                case Sides.Right: this.Dock = DockStyle.Right; this.Width = Thickness; break;
                case Sides.Top: this.Dock = DockStyle.Top; this.Height = Thickness; break;
                default: this.Dock = DockStyle.Bottom; this.Height = Thickness; break;
            }
        }

        public Orientation Orientation
        {
            get { return (this.Side == Sides.Top || this.Side == Sides.Bottom) ? Orientation.Horizontal : Orientation.Vertical; }
        }

        public IList<AutoHideTabGroup> TabGroups
        {
            get { return this.groups; }
        }

        internal AutoHideTabGroup FindGroup(ToolWindow window)
        {
            foreach (AutoHideTabGroup group in this.groups)
                foreach (AutoHideTab tab in group.Tabs)
                    if (tab.Window == window)
                        return group;
            return null;
        }

        internal void RemoveWindow(ToolWindow window)
        {
            AutoHideTabGroup group = this.FindGroup(window);
            if (group == null)
                return;
            for (int i = group.Tabs.Count - 1; i >= 0; i--)
                if (group.Tabs[i].Window == window)
                    group.Tabs.RemoveAt(i);
            if (group.Tabs.Count == 0)
                this.groups.Remove(group);
            this.Visible = this.groups.Count > 0;
            this.Invalidate();
        }

        internal void AddWindow(ToolWindow window, AutoHideTabGroup group)
        {
            if (group == null)
            {
                group = new AutoHideTabGroup();
                this.groups.Add(group);
            }
            AutoHideTab tab = new AutoHideTab();
            tab.Window = window;
            group.Tabs.Add(tab);
            this.Visible = true;
            this.Invalidate();
        }

        private void LayoutTabs()
        {
            bool horizontal = this.Orientation == Orientation.Horizontal;
            int position = 2;
            foreach (AutoHideTabGroup group in this.groups)
            {
                int offset = 0;
                foreach (AutoHideTab tab in group.Tabs)
                {
                    int length = TextRenderer.MeasureText(tab.Window.Text ?? string.Empty, this.Font).Width + 12;
                    tab.Bounds = horizontal ? new Rectangle(offset, 0, length, Thickness) : new Rectangle(0, offset, Thickness, length);
                    offset += length;
                }
                group.Bounds = horizontal ? new Rectangle(position, 0, offset, Thickness) : new Rectangle(0, position, Thickness, offset);
                position += offset + 8;
            }
        }

        /// <summary>The tab's bounds in this control's coordinates.</summary>
        internal Rectangle TabScreenBounds(AutoHideTabGroup group, AutoHideTab tab)
        {
            return new Rectangle(group.Bounds.X + tab.Bounds.X, group.Bounds.Y + tab.Bounds.Y, tab.Bounds.Width, tab.Bounds.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.LayoutTabs();
            VisualStudio2005DockRenderer renderer = this.Manager.DockRenderer ?? new VisualStudio2005DockRenderer();
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            renderer.DrawAutoHideTabStripPanelBackground(e, this.ClientRectangle, this);
            e.Graphics.Restore(state);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (AutoHideTabGroup group in this.groups)
            {
                foreach (AutoHideTab tab in group.Tabs)
                {
                    if (this.TabScreenBounds(group, tab).Contains(e.Location))
                    {
                        this.Manager.ToggleSlide(tab.Window);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>The form that holds a floating dock container.</summary>
    internal class FloatingForm : Form
    {
        internal readonly DockContainer Container;

        internal FloatingForm(DockContainer container)
        {
            this.Container = container;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            container.Dock = DockStyle.Fill;
            this.Controls.Add(container);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // the close box hides the shown tool window through the dock manager; the form goes when it is empty
            if (e.CloseReason == CloseReason.UserClosing && this.Container.SelectedToolWindow != null)
            {
                e.Cancel = true;
                this.Container.SelectedToolWindow.Close();
                return;
            }
            base.OnFormClosing(e);
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            foreach (ToolWindow w in this.Container.Windows)
                w.FloatingLocation = this.Location;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            foreach (ToolWindow w in this.Container.Windows)
                w.FloatingSize = this.Size;
        }
    }
}
