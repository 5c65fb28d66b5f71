// Stand-in for Actipro UIStudio's DockManager (ActiproSoftware.UIStudio.Dock): a small working dock manager on
// plain WinForms. Tool windows dock to the sides of the host in panels with splitters (several per side, stacked),
// float in their own forms, auto-hide into a strip at a side, or become tabs of the document area; documents are
// tabs of that area. Activation, selection and closing raise the events Obnevio.Project.TabbedUI handles, and the tool window layout
// is saved to and loaded from XML. Written from Obnevio.Project.TabbedUI's calls; Actipro is commercial and not served.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using ActiproSoftware.ComponentModel;
using ActiproSoftware.Drawing;
using ActiproSoftware.Products;
using ActiproSoftware.UIStudio.TabStrip;
using DockAssemblyInfo = ActiproSoftware.Products.UIStudio.Dock.AssemblyInfo;

namespace ActiproSoftware.UIStudio.Dock
{
    public class DockManager : Component, ISupportInitialize
    {
        private static readonly Sides[] AllSides = { Sides.Top, Sides.Bottom, Sides.Left, Sides.Right };

        private Control host;
        private readonly Panel documentArea = new Panel();
        private readonly Panel documentClient = new Panel();
        private readonly ActiproSoftware.UIStudio.TabStrip.TabStrip documentStrip;
        private readonly Panel[] sidePanels = new Panel[4];
        private readonly Splitter[] sideSplitters = new Splitter[4];
        private readonly List<DockContainer>[] sideContainers = new List<DockContainer>[4];
        private readonly AutoHideTabStripPanel[] autoHideStrips = new AutoHideTabStripPanel[4];
        private readonly Panel slidePanel = new Panel();
        private DockContainer slideContainer;
        private ToolWindow slidWindow;
        private readonly List<ToolWindow> toolWindows = new List<ToolWindow>();
        private readonly List<DocumentWindow> documentWindows = new List<DocumentWindow>();
        private readonly List<TabbedMdiWindow> documentOrder = new List<TabbedMdiWindow>();
        private readonly List<FloatingForm> floatingForms = new List<FloatingForm>();
        private readonly List<FloatingForm> pendingFloatingForms = new List<FloatingForm>();
        private TabbedMdiWindow focused;
        private TabbedMdiWindow selectedDocument;
        private bool suspendSizeTracking;
        private VisualStudio2005DockRenderer dockRenderer = new VisualStudio2005DockRenderer();
        private TabStripRenderer toolWindowContainerTabStripRenderer = new VisualStudio2005ToolWindowTabStripRenderer();
        private bool tabbedMdiSingleTabVisible = true;

        public event TabbedMdiWindowEventHandler SelectedDocumentChanged;
        public event TabbedMdiWindowEventHandler WindowActivated;
        public event TabbedMdiWindowEventHandler WindowClosed;
        public event TabbedMdiWindowClosingEventHandler WindowClosing;
        public event TabbedMdiWindowContextMenuEventHandler WindowContextMenu;
        public event TabbedMdiWindowContextMenuEventHandler ActiveFilesContextMenu;

        public DockManager()
        {
            this.DocumentMdiStyle = DocumentMdiStyle.MultipleMdiGroups;
            this.DisposeDocumentWindowsAfterClose = true;
            this.MultipleTabbedMdiGroupsEnabled = true;
            this.AutoHideShowSteps = 4;
            this.AutoHideHideSteps = 4;
            this.ToolWindowsCanAttach = this.ToolWindowsCanAutoHide = this.ToolWindowsCanBecomeDocuments = this.ToolWindowsCanClose = true;
            this.ToolWindowsCanDockHostBottom = this.ToolWindowsCanDockHostLeft = this.ToolWindowsCanDockHostRight = this.ToolWindowsCanDockHostTop = true;
            this.ToolWindowsCanDrag = this.ToolWindowsCanFloat = this.ToolWindowsHaveOptions = this.ToolWindowsHaveTitleBars = true;
            this.ToolWindowScreenBoundsCheckEnabled = true;

            this.documentArea.Dock = DockStyle.Fill;
            this.documentClient.Dock = DockStyle.Fill;
            this.documentStrip = new ActiproSoftware.UIStudio.TabStrip.TabStrip(new VisualStudio2005DocumentWindowTabStripRenderer(), true);
            this.documentStrip.Dock = DockStyle.Top;
            this.documentStrip.Visible = false;
            this.documentStrip.TabClicked += tab => ((TabbedMdiWindow)tab.Data).Activate();
            this.documentStrip.TabRightClicked += (tab, bounds) => this.ShowWindowContextMenu((TabbedMdiWindow)tab.Data, bounds);
            this.documentStrip.ButtonClicked += this.DocumentStrip_ButtonClicked;
            this.documentArea.Controls.Add(this.documentClient);
            this.documentArea.Controls.Add(this.documentStrip);

            foreach (Sides side in AllSides)
            {
                int i = (int)side;
                DockStyle dock = side == Sides.Left ? DockStyle.Left : side == Sides.Right ? DockStyle.Right : side == Sides.Top ? DockStyle.Top : DockStyle.Bottom;
                this.sideContainers[i] = new List<DockContainer>();
                this.sidePanels[i] = new Panel();
                this.sidePanels[i].Dock = dock;
                this.sidePanels[i].Visible = false;
                Sides s = side;
                this.sidePanels[i].SizeChanged += (sender, e) => this.OnSidePanelResized(s);
                this.sideSplitters[i] = new Splitter();
                this.sideSplitters[i].Dock = dock;
                this.sideSplitters[i].Visible = false;
                this.autoHideStrips[i] = new AutoHideTabStripPanel(this, side);
            }
            this.slidePanel.Visible = false;
            this.slidePanel.BorderStyle = BorderStyle.FixedSingle;
            this.slidePanel.Leave += (sender, e) =>
            {
                if (this.host != null && this.host.IsHandleCreated)
                    this.host.BeginInvoke(new MethodInvoker(() => { if (!this.slidePanel.ContainsFocus) this.HideSlide(); }));
            };
        }

        #region Settings

        public DocumentMdiStyle DocumentMdiStyle { get; set; }
        public bool DisposeDocumentWindowsAfterClose { get; set; }
        /// <summary>
        /// MultipleTabbedMdiGroupsEnabled and DocumentMdiStyle are only stored in this stub, which
        /// keeps every document in one tab strip, unlike UIStudio, which can split documents into
        /// several tab groups.
        /// </summary>
        public bool MultipleTabbedMdiGroupsEnabled { get; set; }
        public bool NextWindowNavigationEnabled { get; set; }
        public int AutoHideShowSteps { get; set; }
        public int AutoHideHideSteps { get; set; }
        public bool ToolWindowsCanAttach { get; set; }
        public bool ToolWindowsCanAutoHide { get; set; }
        public bool ToolWindowsCanBecomeDocuments { get; set; }
        public bool ToolWindowsCanClose { get; set; }
        public bool ToolWindowsCanDockHostBottom { get; set; }
        public bool ToolWindowsCanDockHostLeft { get; set; }
        public bool ToolWindowsCanDockHostRight { get; set; }
        public bool ToolWindowsCanDockHostTop { get; set; }
        public bool ToolWindowsCanDrag { get; set; }
        public bool ToolWindowsCanFloat { get; set; }
        public bool ToolWindowsHaveOptions { get; set; }
        public bool ToolWindowsHaveTitleBars { get; set; }
        public bool ToolWindowScreenBoundsCheckEnabled { get; set; }

        public bool TabbedMdiTabsAlignNear
        {
            get { return this.documentStrip.TabsAlignNear; }
            set
            {
                this.documentStrip.TabsAlignNear = value;
                this.documentStrip.Invalidate();
            }
        }

        public int TabbedMdiMaximumTabExtent
        {
            get { return this.documentStrip.MaximumTabExtent; }
            set
            {
                this.documentStrip.MaximumTabExtent = value;
                this.documentStrip.Invalidate();
            }
        }

        public bool TabbedMdiTabImagesVisible
        {
            get { return this.documentStrip.ImagesVisible; }
            set
            {
                this.documentStrip.ImagesVisible = value;
                this.documentStrip.Invalidate();
            }
        }

        /// <summary>Gets or sets whether the document tab strip shows when only one document is open.</summary>
        public bool TabbedMdiSingleTabVisible
        {
            get { return this.tabbedMdiSingleTabVisible; }
            set
            {
                this.tabbedMdiSingleTabVisible = value;
                this.UpdateDocumentStrip();
            }
        }

        public VisualStudio2005DockRenderer DockRenderer
        {
            get { return this.dockRenderer; }
            set
            {
                this.dockRenderer = value;
                this.InvalidateAll();
            }
        }

        public TabStripRenderer TabbedMdiContainerTabStripRenderer
        {
            get { return this.documentStrip.Renderer; }
            set { this.documentStrip.Renderer = value; }
        }

        public TabStripRenderer ToolWindowContainerTabStripRenderer
        {
            get { return this.toolWindowContainerTabStripRenderer; }
            set
            {
                this.toolWindowContainerTabStripRenderer = value;
                this.InvalidateAll();
            }
        }

        /// <summary>Gets or sets the control whose client area the manager fills with its panels.</summary>
        public Control HostContainerControl
        {
            get { return this.host; }
            set
            {
                if (this.host == value)
                    return;
                if (this.host != null)
                {
                    this.host.VisibleChanged -= this.Host_VisibleChanged;
                    this.host.RightToLeftChanged -= this.Host_RightToLeftChanged;
                    foreach (Control c in this.HostedControls())
                        this.host.Controls.Remove(c);
                }
                this.host = value;
                if (this.host != null)
                {
                    this.host.SuspendLayout();
                    foreach (Control c in this.HostedControls())
                        this.host.Controls.Add(c);
                    this.slidePanel.BringToFront();
                    this.host.ResumeLayout();
                    this.host.VisibleChanged += this.Host_VisibleChanged;
                    this.host.RightToLeftChanged += this.Host_RightToLeftChanged;
                }
            }
        }

        /// <summary>The controls placed in the host; the later ones dock first, so they lie further out.</summary>
        private IEnumerable<Control> HostedControls()
        {
            yield return this.documentArea;
            foreach (Sides side in AllSides)
            {
                yield return this.sideSplitters[(int)side];
                yield return this.sidePanels[(int)side];
            }
            foreach (Sides side in AllSides)
                yield return this.autoHideStrips[(int)side];
            yield return this.slidePanel;
        }

        #endregion

        #region Windows and state

        /// <summary>Gets the control that holds the documents.</summary>
        public Control TabbedMdiRootContainer
        {
            get { return this.documentArea; }
        }

        /// <summary>Gets the window that last took the focus, while it is open.</summary>
        public TabbedMdiWindow FocusedTabbedMdiWindow
        {
            get { return this.focused; }
        }

        public ToolWindow FocusedToolWindow
        {
            get { return this.focused as ToolWindow; }
        }

        /// <summary>Gets the window shown in the document area.</summary>
        public TabbedMdiWindow SelectedDocument
        {
            get { return this.selectedDocument; }
        }

        public IList<ToolWindow> ToolWindows
        {
            get { return this.toolWindows.ToArray(); }
        }

        public IList<DocumentWindow> DocumentWindows
        {
            get { return this.documentWindows.ToArray(); }
        }

        internal RightToLeft HostRightToLeft
        {
            get { return this.host != null ? this.host.RightToLeft : RightToLeft.No; }
        }

        internal bool Effective(DefaultableBoolean value, bool managerValue)
        {
            return value == DefaultableBoolean.Default ? managerValue : value == DefaultableBoolean.True;
        }

        private void Require(DefaultableBoolean value, bool managerValue, string what)
        {
            if (!this.Effective(value, managerValue))
                throw new InvalidOperationException("The tool window is not allowed to " + what + ".");
        }

        internal void Register(ToolWindow window)
        {
            this.toolWindows.Add(window);
            this.DockToSide(window, Sides.Left, null, true);
        }

        internal void Register(DocumentWindow window)
        {
            this.documentWindows.Add(window);
            this.AddDocumentTab(window);
        }

        internal void Unregister(TabbedMdiWindow window)
        {
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null)
            {
                this.Detach(toolWindow);
                this.toolWindows.Remove(toolWindow);
            }
            else
            {
                this.RemoveDocumentTab(window);
                this.documentWindows.Remove((DocumentWindow)window);
            }
            if (this.focused == window)
                this.focused = null;
        }

        internal void ActivateWindow(TabbedMdiWindow window)
        {
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null)
            {
                if (!toolWindow.IsOpen)
                    this.SetState(toolWindow, toolWindow.LastState);
                switch (toolWindow.CurrentState)
                {
                    case ToolWindowState.AutoHide:
                        if (this.slidWindow != toolWindow)
                            this.ShowSlide(toolWindow);
                        break;
                    case ToolWindowState.TabbedDocument:
                        this.SelectDocument(toolWindow);
                        break;
                    default:
                        if (toolWindow.Container != null)
                        {
                            toolWindow.Container.Select(toolWindow);
                            if (toolWindow.Container.IsFloating && toolWindow.Container.FindForm() != null && toolWindow.Container.FindForm().Visible)
                                toolWindow.Container.FindForm().Activate();
                        }
                        break;
                }
            }
            else
            {
                this.SelectDocument(window);
            }
            if (this.slidWindow != null && this.slidWindow != window)
                this.HideSlide();
            this.SetFocused(window);
            if (window.CanFocus)
                window.Focus();
        }

        private void SetFocused(TabbedMdiWindow window)
        {
            if (this.focused == window)
                return;
            this.focused = window;
            this.InvalidateAll();
            if (this.WindowActivated != null)
                this.WindowActivated(this, new TabbedMdiWindowEventArgs(window));
        }

        internal void OnWindowEntered(TabbedMdiWindow window)
        {
            if (this.documentOrder.Contains(window))
                this.SelectDocument(window);
            this.SetFocused(window);
        }

        internal void CloseWindow(TabbedMdiWindow window)
        {
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null && !toolWindow.IsOpen)
                return;
            TabbedMdiWindowClosingEventArgs closing = new TabbedMdiWindowClosingEventArgs(window);
            if (this.WindowClosing != null)
                this.WindowClosing(this, closing);
            if (closing.Cancel)
                return;
            // a closing handler may already have disposed the window, which unregistered it
            if (!window.IsDisposed)
            {
                if (toolWindow != null)
                {
                    toolWindow.LastState = toolWindow.CurrentState;
                    this.Detach(toolWindow);
                    toolWindow.IsOpen = false;
                    toolWindow.Visible = false;
                }
                else
                {
                    this.RemoveDocumentTab(window);
                    this.documentWindows.Remove((DocumentWindow)window);
                }
            }
            if (this.focused == window)
                this.focused = null;
            if (this.WindowClosed != null)
                this.WindowClosed(this, new TabbedMdiWindowEventArgs(window));
            if (toolWindow == null && !window.IsDisposed && this.DisposeDocumentWindowsAfterClose)
                window.Dispose();
        }

        /// <summary>Closes every document but the selected one.</summary>
        public void CloseAllButSelectedActiveDocuments()
        {
            foreach (TabbedMdiWindow window in this.documentOrder.ToArray())
            {
                if (window != this.selectedDocument)
                    window.Close();
            }
        }

        internal void OnWindowTextChanged(TabbedMdiWindow window)
        {
            TabStripTab tab = this.documentStrip.FindTab(window);
            if (tab != null)
            {
                tab.Text = window.TitleBarText;
                tab.ToolTipText = window.ToolTipText;
                this.documentStrip.Invalidate();
            }
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null && toolWindow.Container != null)
            {
                toolWindow.Container.UpdateTitleBar();
                if (toolWindow.Container.IsFloating && toolWindow.Container.SelectedToolWindow == toolWindow && toolWindow.Container.FindForm() != null)
                    toolWindow.Container.FindForm().Text = toolWindow.Text;
            }
            foreach (AutoHideTabStripPanel strip in this.autoHideStrips)
                strip.Invalidate();
        }

        internal void SetState(ToolWindow window, ToolWindowState state)
        {
            switch (state)
            {
                case ToolWindowState.AutoHide:
                    if (!(window.IsOpen && window.CurrentState == ToolWindowState.AutoHide))
                        this.AutoHideWindow(window, window.LastSide, null);
                    break;
                case ToolWindowState.DockableInsideHost:
                case ToolWindowState.DockableOutsideHost:
                    if (!(window.IsOpen && window.Container != null && !window.Container.IsFloating && !window.Container.IsSliding))
                    {
                        DockContainer last = window.LastContainer;
                        if (last != null && !last.IsDisposed && this.sideContainers[(int)last.Side].Contains(last))
                            this.AttachToContainer(window, last);
                        else
                            this.DockToSide(window, window.LastSide, null, true);
                    }
                    window.CurrentState = state;
                    break;
                case ToolWindowState.Floating:
                    if (!(window.IsOpen && window.CurrentState == ToolWindowState.Floating))
                        this.Float(window);
                    break;
                case ToolWindowState.TabbedDocument:
                    if (!(window.IsOpen && window.CurrentState == ToolWindowState.TabbedDocument))
                        this.MakeDocument(window);
                    break;
            }
        }

        internal void DockTo(ToolWindow window, ToolWindow target, DockOperationType operation)
        {
            switch (operation)
            {
                case DockOperationType.MovingToDockLeftAutoHide:
                case DockOperationType.MovingToDockBottomAutoHide:
                    this.Require(window.CanAutoHide, this.ToolWindowsCanAutoHide, "auto-hide");
                    this.AutoHideWindow(window, operation == DockOperationType.MovingToDockLeftAutoHide ? Sides.Left : Sides.Bottom, null);
                    return;
                case DockOperationType.MovingToDockFloating:
                    this.Require(window.CanFloat, this.ToolWindowsCanFloat, "float");
                    this.Float(window);
                    return;
                case DockOperationType.MovingToCenterFilled:
                    if (target == null || (target.IsOpen && target.CurrentState == ToolWindowState.TabbedDocument))
                    {
                        this.Require(window.CanBecomeDocument, this.ToolWindowsCanBecomeDocuments, "become a document");
                        this.MakeDocument(window);
                    }
                    else if (target.IsOpen && target.CurrentState == ToolWindowState.AutoHide)
                    {
                        this.AutoHideWindow(window, target.LastSide, this.autoHideStrips[(int)target.LastSide].FindGroup(target));
                    }
                    else if (target.IsOpen && target.Container != null && !target.Container.IsSliding)
                    {
                        this.Require(window.CanAttach, this.ToolWindowsCanAttach, "attach to another tool window");
                        this.AttachToContainer(window, target.Container);
                    }
                    else
                    {
                        this.DockToSide(window, target.LastSide, null, true);
                    }
                    return;
            }

            Sides side = operation == DockOperationType.MovingToDockLeft || operation == DockOperationType.MovingToDockLeftByItself ? Sides.Left
                : operation == DockOperationType.MovingToDockRight ? Sides.Right
                : operation == DockOperationType.MovingToDockTop ? Sides.Top : Sides.Bottom;
            if (target == null)
            {
                switch (side)
                {
                    case Sides.Left: this.Require(window.CanDockHostLeft, this.ToolWindowsCanDockHostLeft, "dock at the left"); break;
                    case Sides.Right: this.Require(window.CanDockHostRight, this.ToolWindowsCanDockHostRight, "dock at the right"); break;
                    case Sides.Top: this.Require(window.CanDockHostTop, this.ToolWindowsCanDockHostTop, "dock at the top"); break;
                    default: this.Require(window.CanDockHostBottom, this.ToolWindowsCanDockHostBottom, "dock at the bottom"); break;
                }
                this.DockToSide(window, side, null, true);
            }
            else if (target.IsOpen && target.Container != null && !target.Container.IsFloating && !target.Container.IsSliding)
            {
                // beside the target in its side panel: before it for left/top, after it for right/bottom
                this.DockToSide(window, target.Container.Side, target.Container, side == Sides.Right || side == Sides.Bottom);
            }
            else
            {
                this.DockToSide(window, side, null, true);
            }
        }

        /// <summary>Takes the tool window out of wherever it is shown, without closing it.</summary>
        private void Detach(ToolWindow window)
        {
            if (this.slidWindow == window)
                this.HideSlide();
            DockContainer container = window.Container;
            if (container != null)
            {
                if (!container.IsFloating && !container.IsSliding)
                {
                    window.LastContainer = container;
                    window.LastSide = container.Side;
                }
                container.RemoveWindow(window);
                if (container.Windows.Count == 0)
                {
                    if (container.IsFloating)
                    {
                        FloatingForm form = (FloatingForm)container.FindForm();
                        this.floatingForms.Remove(form);
                        this.pendingFloatingForms.Remove(form);
                        if (form != null)
                            form.Dispose();
                    }
                    else if (!container.IsSliding)
                    {
                        this.sideContainers[(int)container.Side].Remove(container);
                        this.RebuildSide(container.Side);
                        container.Dispose();
                    }
                }
            }
            if (this.documentOrder.Contains(window))
                this.RemoveDocumentTab(window);
            foreach (AutoHideTabStripPanel strip in this.autoHideStrips)
                strip.RemoveWindow(window);
        }

        private void DockToSide(ToolWindow window, Sides side, DockContainer neighbour, bool after)
        {
            this.Detach(window);
            DockContainer container = new DockContainer(this, side);
            container.AddWindow(window);
            List<DockContainer> list = this.sideContainers[(int)side];
            int index = neighbour != null && list.Contains(neighbour) ? list.IndexOf(neighbour) + (after ? 1 : 0) : list.Count;
            list.Insert(index, container);
            window.CurrentState = ToolWindowState.DockableInsideHost;
            window.IsOpen = true;
            window.LastSide = side;
            this.RebuildSide(side);
        }

        private void AttachToContainer(ToolWindow window, DockContainer container)
        {
            if (window.Container == container)
                return;
            this.Detach(window);
            container.AddWindow(window);
            window.IsOpen = true;
            window.CurrentState = container.IsFloating ? ToolWindowState.Floating : ToolWindowState.DockableInsideHost;
            if (!container.IsFloating)
            {
                window.LastSide = container.Side;
                this.RebuildSide(container.Side);
            }
        }

        private void Float(ToolWindow window)
        {
            Sides side = window.LastSide;
            this.Detach(window);
            DockContainer container = new DockContainer(this, side);
            container.IsFloating = true;
            container.AddWindow(window);
            FloatingForm form = new FloatingForm(container);
            form.Text = window.Text;
            form.RightToLeft = this.HostRightToLeft;
            Point location = window.FloatingLocation;
            Size size = window.FloatingSize;
            if (location == Point.Empty)
            {
                Rectangle around = this.host != null && this.host.IsHandleCreated ? this.host.RectangleToScreen(this.host.ClientRectangle) : Screen.PrimaryScreen.WorkingArea;
                location = new Point(around.X + (around.Width - size.Width) / 2, around.Y + (around.Height - size.Height) / 2);
            }
            Rectangle bounds = new Rectangle(location, size);
            if (this.ToolWindowScreenBoundsCheckEnabled)
            {
                Rectangle area = Screen.FromRectangle(bounds).WorkingArea;
                bounds.X = Math.Max(area.X, Math.Min(bounds.X, area.Right - bounds.Width));
                bounds.Y = Math.Max(area.Y, Math.Min(bounds.Y, area.Bottom - bounds.Height));
            }
            form.Bounds = bounds;
            this.floatingForms.Add(form);
            window.CurrentState = ToolWindowState.Floating;
            window.IsOpen = true;
            Form owner = this.host != null ? this.host.FindForm() : null;
            if (owner != null && owner.Visible)
                form.Show(owner);
            else
                this.pendingFloatingForms.Add(form);
        }

        private void MakeDocument(ToolWindow window)
        {
            this.Detach(window);
            window.CurrentState = ToolWindowState.TabbedDocument;
            window.IsOpen = true;
            this.AddDocumentTab(window);
        }

        internal void AutoHideWindow(ToolWindow window, Sides side, AutoHideTabGroup group)
        {
            this.Detach(window);
            this.autoHideStrips[(int)side].AddWindow(window, group);
            window.CurrentState = ToolWindowState.AutoHide;
            window.IsOpen = true;
            window.LastSide = side;
            window.Visible = false;
        }

        /// <summary>Auto-hides all windows of a docked container together, as one group.</summary>
        internal void AutoHideContainer(DockContainer container)
        {
            AutoHideTabGroup group = null;
            Sides side = container.Side;
            foreach (ToolWindow window in container.Windows.ToArray())
            {
                this.AutoHideWindow(window, side, group);
                group = this.autoHideStrips[(int)side].FindGroup(window);
            }
        }

        /// <summary>Lays the containers of one side out again: stacked with splitters, the last one filling.</summary>
        private void RebuildSide(Sides side)
        {
            this.suspendSizeTracking = true;
            try
            {
                Panel panel = this.sidePanels[(int)side];
                List<DockContainer> list = this.sideContainers[(int)side];
                bool stacked = side == Sides.Left || side == Sides.Right;
                List<Control> oldSplitters = new List<Control>();
                foreach (Control c in panel.Controls)
                    if (c is Splitter)
                        oldSplitters.Add(c);
                panel.SuspendLayout();
                panel.Controls.Clear();
                foreach (Control c in oldSplitters)
                    c.Dispose();
                int thickness = 0;
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    DockContainer container = list[i];
                    Size size = container.SelectedToolWindow != null ? container.SelectedToolWindow.DockedSize : new Size(200, 200);
                    thickness = Math.Max(thickness, stacked ? size.Width : size.Height);
                    if (i == list.Count - 1)
                    {
                        container.Dock = DockStyle.Fill;
                        panel.Controls.Add(container);
                    }
                    else
                    {
                        Splitter splitter = new Splitter();
                        splitter.Dock = stacked ? DockStyle.Top : DockStyle.Left;
                        panel.Controls.Add(splitter);
                        container.Dock = stacked ? DockStyle.Top : DockStyle.Left;
                        if (stacked)
                            container.Height = size.Height;
                        else
                            container.Width = size.Width;
                        panel.Controls.Add(container);
                    }
                    container.UpdateTitleBar();
                }
                panel.Visible = this.sideSplitters[(int)side].Visible = list.Count > 0;
                if (list.Count > 0)
                {
                    if (stacked)
                        panel.Width = thickness;
                    else
                        panel.Height = thickness;
                }
                panel.ResumeLayout();
            }
            finally
            {
                this.suspendSizeTracking = false;
            }
        }

        /// <summary>A splitter moved a container inside its side: the windows keep the new length.</summary>
        internal void OnContainerResized(DockContainer container)
        {
            if (this.suspendSizeTracking || container.IsFloating || container.IsSliding || container.Dock == DockStyle.Fill)
                return;
            bool stacked = container.Side == Sides.Left || container.Side == Sides.Right;
            foreach (ToolWindow window in container.Windows)
                window.DockedSize = stacked ? new Size(window.DockedSize.Width, container.Height) : new Size(container.Width, window.DockedSize.Height);
        }

        /// <summary>The side's splitter moved: the windows of that side keep the new thickness.</summary>
        private void OnSidePanelResized(Sides side)
        {
            Panel panel = this.sidePanels[(int)side];
            if (this.suspendSizeTracking || !panel.Visible)
                return;
            bool stacked = side == Sides.Left || side == Sides.Right;
            foreach (DockContainer container in this.sideContainers[(int)side])
                foreach (ToolWindow window in container.Windows)
                    window.DockedSize = stacked ? new Size(panel.Width, window.DockedSize.Height) : new Size(window.DockedSize.Width, panel.Height);
        }

        #endregion

        #region Documents

        private void AddDocumentTab(TabbedMdiWindow window)
        {
            this.documentOrder.Add(window);
            window.Dock = DockStyle.Fill;
            window.Visible = false;
            this.documentClient.Controls.Add(window);
            TabStripTab tab = this.documentStrip.AddTab(window.TitleBarText, window.Image, window);
            tab.ToolTipText = window.ToolTipText;
            this.UpdateDocumentStrip();
            if (this.selectedDocument == null)
                this.SelectDocument(window);
        }

        private void RemoveDocumentTab(TabbedMdiWindow window)
        {
            int index = this.documentOrder.IndexOf(window);
            if (index < 0)
                return;
            this.documentOrder.RemoveAt(index);
            this.documentClient.Controls.Remove(window);
            TabStripTab tab = this.documentStrip.FindTab(window);
            if (tab != null)
                this.documentStrip.RemoveTab(tab);
            this.UpdateDocumentStrip();
            if (this.selectedDocument == window)
            {
                this.selectedDocument = null;
                this.SelectDocument(this.documentOrder.Count > 0 ? this.documentOrder[Math.Min(index, this.documentOrder.Count - 1)] : null);
            }
        }

        /// <summary>Shows the window in the document area and raises SelectedDocumentChanged when it changes.</summary>
        private void SelectDocument(TabbedMdiWindow window)
        {
            if (this.selectedDocument == window && (window == null || window.Visible))
                return;
            bool changed = this.selectedDocument != window;
            this.selectedDocument = window;
            foreach (TabbedMdiWindow document in this.documentOrder)
                document.Visible = (document == window);
            this.documentStrip.SelectTab(window != null ? this.documentStrip.FindTab(window) : null);
            if (changed && this.SelectedDocumentChanged != null)
                this.SelectedDocumentChanged(this, new TabbedMdiWindowEventArgs(window));
        }

        private void UpdateDocumentStrip()
        {
            int count = this.documentOrder.Count;
            this.documentStrip.Visible = count > 1 || (count == 1 && this.tabbedMdiSingleTabVisible);
            this.documentStrip.Invalidate();
        }

        private void DocumentStrip_ButtonClicked(TabStripButton button, Rectangle bounds)
        {
            if (button.Kind == TabStripButtonKind.Close)
            {
                if (this.selectedDocument != null)
                    this.selectedDocument.Close();
                return;
            }
            // the options button lists the open documents
            ContextMenu menu = new ContextMenu();
            foreach (TabbedMdiWindow window in this.documentOrder)
            {
                TabbedMdiWindow target = window;
                MenuItem item = new MenuItem(window.Text, (sender, e) => target.Activate());
                item.Checked = window == this.selectedDocument;
                menu.MenuItems.Add(item);
            }
            TabbedMdiWindowContextMenuEventArgs args = new TabbedMdiWindowContextMenuEventArgs(this.selectedDocument, menu, bounds);
            if (this.ActiveFilesContextMenu != null)
                this.ActiveFilesContextMenu(this, args);
            if (!args.Cancel && this.host != null)
                menu.Show(this.host, this.host.PointToClient(new Point(bounds.Left, bounds.Bottom)));
        }

        #endregion

        #region Menus, auto-hide slide and painting

        /// <summary>Shows the built-in menu of a window (position commands for a tool window, close for a document).</summary>
        internal void ShowWindowContextMenu(TabbedMdiWindow window, Rectangle bounds)
        {
            window.Activate();
            ProductResources texts = DockAssemblyInfo.Instance.Resources;
            ContextMenu menu = new ContextMenu();
            ToolWindow toolWindow = window as ToolWindow;
            if (toolWindow != null)
            {
                ToolWindowState state = toolWindow.State;
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_Floating"), state == ToolWindowState.Floating,
                    this.Effective(toolWindow.CanFloat, this.ToolWindowsCanFloat), () => toolWindow.State = ToolWindowState.Floating);
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_Dockable"), state == ToolWindowState.DockableInsideHost || state == ToolWindowState.DockableOutsideHost,
                    true, () => { toolWindow.State = ToolWindowState.DockableInsideHost; toolWindow.Activate(); });
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_TabbedDocument"), state == ToolWindowState.TabbedDocument,
                    this.Effective(toolWindow.CanBecomeDocument, this.ToolWindowsCanBecomeDocuments), () => { toolWindow.State = ToolWindowState.TabbedDocument; toolWindow.Activate(); });
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_AutoHide"), state == ToolWindowState.AutoHide,
                    this.Effective(toolWindow.CanAutoHide, this.ToolWindowsCanAutoHide), () => toolWindow.State = ToolWindowState.AutoHide);
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_Hide"), false,
                    this.Effective(toolWindow.CanClose, this.ToolWindowsCanClose), () => toolWindow.Close());
            }
            else
            {
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_Close"), false, true, () => window.Close());
                AddMenuItem(menu, texts.GetString("Dock_MenuItem_CloseAllButThis"), false, this.documentOrder.Count > 1, () => this.CloseAllButSelectedActiveDocuments());
            }
            TabbedMdiWindowContextMenuEventArgs args = new TabbedMdiWindowContextMenuEventArgs(window, menu, bounds);
            if (this.WindowContextMenu != null)
                this.WindowContextMenu(this, args);
            if (!args.Cancel && this.host != null)
                menu.Show(this.host, this.host.PointToClient(new Point(bounds.Left, bounds.Bottom)));
        }

        private static void AddMenuItem(ContextMenu menu, string text, bool isChecked, bool enabled, Action action)
        {
            MenuItem item = new MenuItem(text, (sender, e) => action());
            item.Checked = isChecked;
            item.Enabled = enabled;
            menu.MenuItems.Add(item);
        }

        internal void ToggleSlide(ToolWindow window)
        {
            if (this.slidWindow == window)
                this.HideSlide();
            else
                window.Activate();
        }

        /// <summary>Slides an auto-hidden window out beside its strip, over the other panels.</summary>
        private void ShowSlide(ToolWindow window)
        {
            this.HideSlide();
            if (this.host == null || window.CurrentState != ToolWindowState.AutoHide)
                return;
            Sides side = window.LastSide;
            this.slideContainer = new DockContainer(this, side);
            this.slideContainer.IsSliding = true;
            this.slideContainer.Dock = DockStyle.Fill;
            this.slideContainer.AddWindow(window);
            this.slidePanel.Controls.Add(this.slideContainer);

            Rectangle inner = this.host.ClientRectangle;
            foreach (AutoHideTabStripPanel strip in this.autoHideStrips)
            {
                if (!strip.Visible)
                    continue;
                if (strip.Side == Sides.Left) { inner.X += strip.Width; inner.Width -= strip.Width; }
                else if (strip.Side == Sides.Right) { inner.Width -= strip.Width; }
                else if (strip.Side == Sides.Top) { inner.Y += strip.Height; inner.Height -= strip.Height; }
                else { inner.Height -= strip.Height; }
            }
            Size size = window.AutoHideSize;
            int steps = Math.Max(1, this.AutoHideShowSteps);
            this.slidWindow = window;
            this.slidePanel.Visible = true;
            this.slidePanel.BringToFront();
            for (int i = 1; i <= steps; i++)
            {
                this.slidePanel.Bounds = SlideBounds(inner, side, size, i, steps);
                this.slidePanel.Update();
            }
        }

        private static Rectangle SlideBounds(Rectangle inner, Sides side, Size size, int step, int steps)
        {
            int width = Math.Min(size.Width, inner.Width) * step / steps;
            int height = Math.Min(size.Height, inner.Height) * step / steps;
            switch (side)
            {
                case Sides.Left: return new Rectangle(inner.X, inner.Y, width, inner.Height);
                case Sides.Right: return new Rectangle(inner.Right - width, inner.Y, width, inner.Height);
                case Sides.Top: return new Rectangle(inner.X, inner.Y, inner.Width, height);
                default: return new Rectangle(inner.X, inner.Bottom - height, inner.Width, height);
            }
        }

        private void HideSlide()
        {
            ToolWindow window = this.slidWindow;
            if (window == null)
                return;
            this.slidWindow = null;
            Rectangle shown = this.slidePanel.Bounds;
            int steps = Math.Max(1, this.AutoHideHideSteps);
            for (int i = steps - 1; i > 0; i--)
            {
                this.slidePanel.Bounds = SlideBounds(shown, window.LastSide, shown.Size, i, steps);
                this.slidePanel.Update();
            }
            this.slidePanel.Visible = false;
            this.slideContainer.RemoveWindow(window);
            this.slidePanel.Controls.Clear();
            this.slideContainer.Dispose();
            this.slideContainer = null;
            window.Visible = false;
        }

        private void InvalidateAll()
        {
            foreach (List<DockContainer> list in this.sideContainers)
                foreach (DockContainer container in list)
                    container.UpdateTitleBar();
            foreach (FloatingForm form in this.floatingForms)
                form.Container.UpdateTitleBar();
            if (this.slideContainer != null)
                this.slideContainer.UpdateTitleBar();
            foreach (AutoHideTabStripPanel strip in this.autoHideStrips)
                strip.Invalidate();
        }

        private void Host_VisibleChanged(object sender, EventArgs e)
        {
            Form owner = this.host.FindForm();
            if (!this.host.Visible || owner == null)
                return;
            foreach (FloatingForm form in this.pendingFloatingForms.ToArray())
                form.Show(owner);
            this.pendingFloatingForms.Clear();
        }

        private void Host_RightToLeftChanged(object sender, EventArgs e)
        {
            this.InvalidateAll();
        }

        #endregion

        #region Layout persistence

        /// <summary>Saves where each tool window is (state, side, container, order, sizes) as XML.</summary>
        public void SaveToolWindowLayoutToFile(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
                this.SaveToolWindowLayout(writer);
        }

        /// <summary>Writes the tool window layout as one ToolWindowLayout element at the writer's position.</summary>
        public void SaveToolWindowLayout(XmlWriter writer)
        {
            {
                writer.WriteStartElement("ToolWindowLayout");
                foreach (ToolWindow window in this.toolWindows)
                {
                    int group = -1, order = 0;
                    bool selected = false;
                    Sides side = window.LastSide;
                    if (window.IsOpen)
                    {
                        switch (window.CurrentState)
                        {
                            case ToolWindowState.AutoHide:
                                AutoHideTabStripPanel strip = this.autoHideStrips[(int)side];
                                AutoHideTabGroup tabGroup = strip.FindGroup(window);
                                group = strip.TabGroups.IndexOf(tabGroup);
                                for (int i = 0; i < tabGroup.Tabs.Count; i++)
                                    if (tabGroup.Tabs[i].Window == window)
                                        order = i;
                                break;
                            case ToolWindowState.TabbedDocument:
                                group = 0;
                                order = this.documentOrder.IndexOf(window);
                                break;
                            case ToolWindowState.Floating:
                                group = this.floatingForms.IndexOf((FloatingForm)window.Container.FindForm());
                                order = window.Container.Windows.IndexOf(window);
                                selected = window.Container.SelectedToolWindow == window;
                                break;
                            default:
                                side = window.Container.Side;
                                group = this.sideContainers[(int)side].IndexOf(window.Container);
                                order = window.Container.Windows.IndexOf(window);
                                selected = window.Container.SelectedToolWindow == window;
                                break;
                        }
                    }
                    writer.WriteStartElement("ToolWindow");
                    writer.WriteAttributeString("Key", window.Key ?? string.Empty);
                    writer.WriteAttributeString("State", window.State.ToString());
                    writer.WriteAttributeString("Open", XmlConvert.ToString(window.IsOpen));
                    writer.WriteAttributeString("Side", side.ToString());
                    writer.WriteAttributeString("Group", XmlConvert.ToString(group));
                    writer.WriteAttributeString("Order", XmlConvert.ToString(order));
                    writer.WriteAttributeString("Selected", XmlConvert.ToString(selected));
                    WriteSize(writer, "Docked", window.DockedSize);
                    WriteSize(writer, "AutoHide", window.AutoHideSize);
                    WriteSize(writer, "Floating", window.FloatingSize);
                    writer.WriteAttributeString("FloatingX", XmlConvert.ToString(window.FloatingLocation.X));
                    writer.WriteAttributeString("FloatingY", XmlConvert.ToString(window.FloatingLocation.Y));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private static void WriteSize(XmlWriter writer, string name, Size size)
        {
            writer.WriteAttributeString(name + "Width", XmlConvert.ToString(size.Width));
            writer.WriteAttributeString(name + "Height", XmlConvert.ToString(size.Height));
        }

        private static Size ReadSize(XmlElement element, string name)
        {
            return new Size(XmlConvert.ToInt32(element.GetAttribute(name + "Width")), XmlConvert.ToInt32(element.GetAttribute(name + "Height")));
        }

        private class LayoutEntry
        {
            internal ToolWindow Window;
            internal ToolWindowState State;
            internal bool Open;
            internal Sides Side;
            internal int Group;
            internal int Order;
            internal bool Selected;
        }

        /// <summary>Puts the tool windows named in a saved layout back where it says; other windows stay.</summary>
        public void LoadToolWindowLayoutFromFile(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            this.LoadToolWindowLayout(document);
        }

        /// <summary>Reads a ToolWindowLayout element at the reader's position (the reader ends after it) and applies it.</summary>
        public void LoadToolWindowLayout(XmlReader reader)
        {
            reader.MoveToContent();
            XmlDocument document = new XmlDocument();
            using (XmlReader subtree = reader.ReadSubtree())
                document.Load(subtree);
            reader.Read();
            this.LoadToolWindowLayout(document);
        }

        /// <summary>Hides the forms of floating tool windows that are shown, until RestoreFloatingWindows.</summary>
        public void HideFloatingWindows()
        {
            foreach (FloatingForm form in this.floatingForms)
            {
                if (form.Visible)
                {
                    this.hiddenFloatingForms.Add(form);
                    form.Hide();
                }
            }
        }

        /// <summary>Shows again the floating forms that HideFloatingWindows hid and that still float.</summary>
        public void RestoreFloatingWindows()
        {
            foreach (FloatingForm form in this.hiddenFloatingForms)
            {
                if (this.floatingForms.Contains(form))
                    form.Show(this.host != null ? this.host.FindForm() : null);
            }
            this.hiddenFloatingForms.Clear();
        }

        private readonly List<FloatingForm> hiddenFloatingForms = new List<FloatingForm>();

        private void LoadToolWindowLayout(XmlDocument document)
        {
            List<LayoutEntry> entries = new List<LayoutEntry>();
            foreach (XmlElement element in document.DocumentElement.SelectNodes("ToolWindow"))
            {
                string key = element.GetAttribute("Key");
                ToolWindow window = this.toolWindows.Find(w => w.Key == key);
                if (window == null)
                    continue;
                LayoutEntry entry = new LayoutEntry();
                entry.Window = window;
                entry.State = (ToolWindowState)Enum.Parse(typeof(ToolWindowState), element.GetAttribute("State"));
                entry.Open = XmlConvert.ToBoolean(element.GetAttribute("Open"));
                entry.Side = (Sides)Enum.Parse(typeof(Sides), element.GetAttribute("Side"));
                entry.Group = XmlConvert.ToInt32(element.GetAttribute("Group"));
                entry.Order = XmlConvert.ToInt32(element.GetAttribute("Order"));
                entry.Selected = XmlConvert.ToBoolean(element.GetAttribute("Selected"));
                window.DockedSize = ReadSize(element, "Docked");
                window.AutoHideSize = ReadSize(element, "AutoHide");
                window.FloatingSize = ReadSize(element, "Floating");
                window.FloatingLocation = new Point(XmlConvert.ToInt32(element.GetAttribute("FloatingX")), XmlConvert.ToInt32(element.GetAttribute("FloatingY")));
                entries.Add(entry);
            }

            this.HideSlide();
            foreach (LayoutEntry entry in entries)
                this.Detach(entry.Window);
            entries.Sort((a, b) =>
            {
                int c = a.State.CompareTo(b.State);
                if (c == 0) c = a.Side.CompareTo(b.Side);
                if (c == 0) c = a.Group.CompareTo(b.Group);
                return c != 0 ? c : a.Order.CompareTo(b.Order);
            });

            Dictionary<string, DockContainer> containers = new Dictionary<string, DockContainer>();
            Dictionary<string, AutoHideTabGroup> groups = new Dictionary<string, AutoHideTabGroup>();
            foreach (LayoutEntry entry in entries)
            {
                ToolWindow window = entry.Window;
                window.LastSide = entry.Side;
                window.LastContainer = null;
                if (!entry.Open)
                {
                    window.IsOpen = false;
                    window.LastState = entry.State;
                    window.Visible = false;
                    continue;
                }
                string key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", entry.State, entry.Side, entry.Group);
                DockContainer container;
                switch (entry.State)
                {
                    case ToolWindowState.AutoHide:
                        AutoHideTabGroup group;
                        groups.TryGetValue(key, out group);
                        this.AutoHideWindow(window, entry.Side, group);
                        groups[key] = this.autoHideStrips[(int)entry.Side].FindGroup(window);
                        break;
                    case ToolWindowState.TabbedDocument:
                        this.MakeDocument(window);
                        break;
                    case ToolWindowState.Floating:
                        if (containers.TryGetValue(key, out container))
                            this.AttachToContainer(window, container);
                        else
                        {
                            this.Float(window);
                            containers[key] = window.Container;
                        }
                        break;
                    default:
                        if (containers.TryGetValue(key, out container))
                            this.AttachToContainer(window, container);
                        else
                        {
                            this.DockToSide(window, entry.Side, null, true);
                            containers[key] = window.Container;
                        }
                        window.CurrentState = entry.State;
                        break;
                }
            }
            foreach (LayoutEntry entry in entries)
            {
                if (entry.Open && entry.Selected && entry.Window.Container != null)
                    entry.Window.Container.Select(entry.Window);
            }
            foreach (Sides side in AllSides)
                this.RebuildSide(side);
        }

        #endregion

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.HideSlide();
                foreach (FloatingForm form in this.floatingForms.ToArray())
                    form.Dispose();
                this.floatingForms.Clear();
                this.pendingFloatingForms.Clear();
                this.HostContainerControl = null;
            }
            base.Dispose(disposing);
        }
    }
}
