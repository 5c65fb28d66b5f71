// Stand-in for Actipro UIStudio Dock (ActiproSoftware.UIStudio.Dock): tool windows and document windows, each a
// plain WinForms control holding the caller's control. Written from Obnevio.Project.TabbedUI's calls; Actipro is commercial, not served.
using System;
using System.Drawing;
using System.Windows.Forms;
using ActiproSoftware.ComponentModel;
using ActiproSoftware.Drawing;

namespace ActiproSoftware.UIStudio.Dock
{
    /// <summary>A window that the dock manager shows as a tab (a document) or in a dock container (a tool window).</summary>
    public abstract class TabbedMdiWindow : Control
    {
        private readonly DockManager dockManager;
        private string toolTipText;
        private string titleBarText;

        protected TabbedMdiWindow(DockManager dockManager, string key, string text, Image image, Control control)
        {
            this.SetStyle(ControlStyles.Selectable, true);
            this.dockManager = dockManager;
            this.Key = key;
            this.Text = text;
            this.Image = image;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                this.Controls.Add(control);
            }
        }

        /// <summary>Gets the dock manager that owns the window.</summary>
        public DockManager DockManager
        {
            get { return this.dockManager; }
        }

        /// <summary>Gets the key that identifies the window in a saved layout.</summary>
        public string Key { get; private set; }

        public Image Image { get; set; }

        public string ToolTipText
        {
            get { return this.toolTipText; }
            set
            {
                this.toolTipText = value;
                this.dockManager.OnWindowTextChanged(this);
            }
        }

        /// <summary>Gets or sets the title bar text; it falls back to Text.</summary>
        public string TitleBarText
        {
            get { return string.IsNullOrEmpty(this.titleBarText) ? this.Text : this.titleBarText; }
            set
            {
                this.titleBarText = value;
                this.dockManager.OnWindowTextChanged(this);
            }
        }

        /// <summary>Gets whether the window holds the focus among the manager's windows.</summary>
        public bool Active
        {
            get { return this.dockManager.FocusedTabbedMdiWindow == this; }
        }

        /// <summary>Opens the window if closed, brings it to the front and gives it the focus.</summary>
        public void Activate()
        {
            this.dockManager.ActivateWindow(this);
        }

        /// <summary>Closes the window unless a WindowClosing handler cancels.</summary>
        public void Close()
        {
            this.dockManager.CloseWindow(this);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (this.dockManager != null)
                this.dockManager.OnWindowTextChanged(this);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.dockManager.OnWindowEntered(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.dockManager != null)
                this.dockManager.Unregister(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>A document: it is shown as a tab in the document area.</summary>
    public class DocumentWindow : TabbedMdiWindow
    {
        public DocumentWindow(DockManager dockManager, string key, string text, Image image, Control control)
            : base(dockManager, key, text, image, control)
        {
            dockManager.Register(this);
        }
    }

    /// <summary>A tool window: docked at a side of the host, floating, auto-hidden, or shown as a document.</summary>
    public class ToolWindow : TabbedMdiWindow
    {
        internal DockContainer Container;
        internal bool IsOpen;
        internal ToolWindowState LastState = ToolWindowState.DockableInsideHost;
        internal Sides LastSide = Sides.Left;
        internal DockContainer LastContainer;
        internal ToolWindowState CurrentState = ToolWindowState.DockableInsideHost;
        private Point floatingLocation;
        private Size floatingSize = new Size(250, 300);

        public ToolWindow(DockManager dockManager, string key, string text, Image image, Control control)
            : base(dockManager, key, text, image, control)
        {
            this.DockedSize = new Size(200, 200);
            this.AutoHideSize = new Size(200, 200);
            dockManager.Register(this);
        }

        public DefaultableBoolean CanAttach { get; set; }
        public DefaultableBoolean CanAutoHide { get; set; }
        public DefaultableBoolean CanBecomeDocument { get; set; }
        public DefaultableBoolean CanClose { get; set; }
        public DefaultableBoolean CanDockHostBottom { get; set; }
        public DefaultableBoolean CanDockHostLeft { get; set; }
        public DefaultableBoolean CanDockHostRight { get; set; }
        public DefaultableBoolean CanDockHostTop { get; set; }
        public DefaultableBoolean CanDrag { get; set; }
        public DefaultableBoolean CanFloat { get; set; }
        public DefaultableBoolean HasOptions { get; set; }
        public DefaultableBoolean HasTitleBar { get; set; }

        /// <summary>Gets or sets the size while docked at a side (width for left/right, height for top/bottom).</summary>
        public Size DockedSize { get; set; }

        /// <summary>Gets or sets the size of the slide-out panel while auto-hidden.</summary>
        public Size AutoHideSize { get; set; }

        /// <summary>Gets or sets the screen location while floating; empty means centred on the host.</summary>
        public Point FloatingLocation
        {
            get { return this.floatingLocation; }
            set
            {
                this.floatingLocation = value;
                Form form = this.Container != null && this.Container.IsFloating ? this.Container.FindForm() : null;
                if (form != null && form.Location != value)
                    form.Location = value;
            }
        }

        public Size FloatingSize
        {
            get { return this.floatingSize; }
            set
            {
                this.floatingSize = value;
                Form form = this.Container != null && this.Container.IsFloating ? this.Container.FindForm() : null;
                if (form != null && form.Size != value)
                    form.Size = value;
            }
        }

        /// <summary>Gets or sets where the window is shown; setting it opens a closed window.</summary>
        public ToolWindowState State
        {
            get { return this.IsOpen ? this.CurrentState : this.LastState; }
            set { this.DockManager.SetState(this, value); }
        }

        /// <summary>Auto-hides the window at the side it was last docked to.</summary>
        public void AutoHide()
        {
            this.DockManager.AutoHideWindow(this, this.LastSide, null);
        }

        /// <summary>Auto-hides the window at the given side.</summary>
        public void AutoHide(Sides side)
        {
            this.DockManager.AutoHideWindow(this, side, null);
        }

        /// <summary>Docks the window against a side of the host (or floats, auto-hides, or makes it a document).</summary>
        public void DockTo(DockManager dockManager, DockOperationType operation)
        {
            this.DockManager.DockTo(this, null, operation);
        }

        /// <summary>Docks the window against another tool window; CenterFilled joins its container as a tab.</summary>
        public void DockTo(ToolWindow target, DockOperationType operation)
        {
            this.DockManager.DockTo(this, target, operation);
        }

        /// <summary>Floats the window.</summary>
        public void Undock()
        {
            this.DockManager.SetState(this, ToolWindowState.Floating);
        }
    }
}
