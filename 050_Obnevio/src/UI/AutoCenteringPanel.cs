using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Obnevio.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obnevio.UI
{
    /// <summary>
    /// A user control that can center itself or its contents within its parent container. The panel's
    /// contents will flow as if they were placed like a FlowLayoutPanel.
    /// </summary>
    [Designer(typeof(AutoCenteringPanelDesigner))]
    public class AutoCenteringPanel : RtlUserControl
    {
        #region Private instance fields

        /// <summary>
        /// Whether the panel should automatically size itself to accomodate its contents.
        /// Call UpdateSize to recalculate its size.
        /// </summary>
        private bool autoSize;

        /// <summary>
        /// Whether the panel should ignore docked sibling controls
        /// when centering itself in its parent.
        /// </summary>
        private bool ignoreSiblingControls = true;

        /// <summary>
        /// Whether the panel should center itself vertically.
        /// </summary>
        private bool centerVertically = true;
        
        /// <summary>
        /// Whether the panel should center itself horizontally.
        /// </summary>
        private bool centerHorizontally = true;

        /// <summary>
        /// Whether automatic sizing is suspended during a right-to-left layout.
        /// </summary>
        private bool suspendAutosizing;

        /// <summary>
        /// Whether automatic centering is suspended while layout is suspended.
        /// </summary>
        private bool suspendAutocentering;

        /// <summary>
        /// The proposed size of the panel.
        /// </summary>
        private Size size = new Size(200, 200);

        /// <summary>
        /// The left-to-right locations of the control's contained controls.
        /// </summary>
        private Dictionary<Control, Point> leftToRightLocations = new Dictionary<Control, Point>();

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public AutoCenteringPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets whether the panel should automatically size itself to accomodate its contents.
        /// Call UpdateSize to recalculate its size.
        /// </summary>
        [DefaultValue(false)]
        public override bool AutoSize
        {
            get { return autoSize; }
            set
            {
                // Turning auto-size on saves the current size in 'size', so turning it off
                // restores it. For example, 200x200 grows to fit the contents and then returns to
                // 200x200.
                if (autoSize != value)
                {
                    autoSize = value;

                    // Setting the size forces a layout
                    if (autoSize)
                    {
                        size = Size;
                        UpdateSize();
                    }
                    else
                    {
                        Size = size;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the panel should center itself vertically.
        /// </summary>
        [DefaultValue(true)]
        public bool CenterVertically
        {
            get { return centerVertically; }
            set 
            {
                if (centerVertically != value)
                {
                    centerVertically = value;
                    // Only turning centering on moves the panel; turning it off leaves it where it
                    // is.
                    if (centerVertically)
                        UpdateLocation();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the panel should center itself horizontally.
        /// </summary>
        [DefaultValue(true)]
        public bool CenterHorizontally
        {
            get { return centerHorizontally; }
            set 
            {
                if (centerHorizontally != value)
                {
                    centerHorizontally = value;
                    if (centerHorizontally)
                        UpdateLocation();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the panel should ignore docked sibling controls
        /// when centering itself in its parent.
        /// </summary>
        [DefaultValue(true)]
        public bool IgnoreDockedSiblingControls
        {
            get { return ignoreSiblingControls; }
            set 
            {
                if (ignoreSiblingControls != value)
                {
                    ignoreSiblingControls = value;
                    // Either value changes the area the panel centers in, so it recenters both
                    // ways.
                    UpdateLocation();
                }
            } 
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Suspends the layout logic for this control. This can be widely used by design tools to enhance performance. 
        /// When you create your own layout engine, you can modifiy the layout cycle. This method is meant to support 
        /// the Microsoft Visual Studio .NET design environment and is not intended to be used directly from your code. 
        /// Call ResumeLayout() to resume the layout logic. 
        /// </summary>
        public new void SuspendLayout()
        {
            // This hides the base method rather than overriding it. Only calls made through an
            // AutoCenteringPanel reference pause centering; calls through a Control or UserControl
            // reference do not.
            base.SuspendLayout();
            this.suspendAutocentering = true;
        }

        /// <summary>
        /// Resumes usual layout logic, optionally forcing an immediate layout of pending layout requests. 
        /// When you create your own layout manager, ResumeLayout is the method you call to recalculate the 
        /// layout of the control and its children. This method raises the Layout event.
        /// </summary>
        /// <param name="performLayout">true to raise the Layout event if it's needed; otherwise, false. The default is true.</param>
        public new void ResumeLayout(bool performLayout = true)
        {
            // Centering resumes after the base layout, then runs once to catch up on resizes
            // skipped in the meantime.
            base.ResumeLayout(performLayout);
            this.suspendAutocentering = false;
            UpdateLocation();
        }

        #endregion

        #region Protected methods

        protected override void OnBeforeRightToLeftAutoLayout()
        {
            base.OnBeforeRightToLeftAutoLayout();
            // Cleared again in OnRightToLeftLayoutChanged. In between, UpdateSize does nothing.
            suspendAutosizing = true;
        }

        protected override void OnRightToLeftLayoutChanged()
        {
            base.OnRightToLeftLayoutChanged();
            suspendAutosizing = false;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Watches the parent's resizes and child changes, plus the visibility of every sibling
            // (itself included), so docked siblings appearing or hiding can recenter the panel.
            if (Parent != null)
            {
                Parent.Resize += Parent_Resize;
                Parent.ControlAdded += Parent_ControlAdded;
                Parent.ControlRemoved += Parent_ControlRemoved;
                foreach (Control child in Parent.Controls)
                {
                    if (child != null)
                        child.VisibleChanged += Sibling_VisibleChanged;
                }
                UpdateLocation();
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Only record left-to-right locations in LTR mode
            if (this.RightToLeft == RightToLeft.No)
                leftToRightLocations[e.Control] = e.Control.Location;

            // When AutoSize is on, child moves, resizes and visibility changes all refit the
            // panel. These handlers are removed again in OnControlRemoved.
            e.Control.LocationChanged += Control_LocationChanged;
            e.Control.Resize += Control_Resize;
            e.Control.VisibleChanged += Control_VisibleChanged;

            if (AutoSize)
                UpdateSize();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            leftToRightLocations.Remove(e.Control);
            e.Control.LocationChanged -= Control_LocationChanged;
            e.Control.Resize -= Control_Resize;
            e.Control.VisibleChanged -= Control_VisibleChanged;

            if (AutoSize)
                UpdateSize();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A size change alters the centered position, so the panel recenters itself.
            UpdateLocation();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private

        protected virtual void UpdateLocation()
        {
            if (suspendAutocentering)
                return;

            if (Parent != null)
            {
                // The bounds start as the parent's whole client area. When docked siblings count,
                // each visible one shrinks the bounds from its own side. Fill-docked and undocked
                // siblings are not subtracted.
                var parentBounds = new Bounds(new Rectangle(Point.Empty, Parent.ClientSize));
                if (!IgnoreDockedSiblingControls)
                {
                    foreach (Control sibling in Parent.Controls)
                    {
                        if (sibling.Visible && sibling != this)
                        {
                            if (sibling.Dock == DockStyle.Bottom)
                                //Subtract the height because its parent's client height
                                //doesn't include the height of its sibling controls.
                                parentBounds.Height -= sibling.Height;
                            else if (sibling.Dock == DockStyle.Top)
                            {
                                parentBounds.Y += sibling.Height;
                                parentBounds.Height -= sibling.Height;
                            }
                            else if (sibling.Dock == DockStyle.Right)
                            {
                                parentBounds.Width -= sibling.Width;
                            }
                            else if (sibling.Dock == DockStyle.Left)
                            {
                                parentBounds.X += sibling.Width;
                                parentBounds.Width -= sibling.Width;
                            }
                         }
                    }
                }

                // Example: a 400x300 parent with a visible 50-high top-docked sibling and a
                // 100x100 panel gives bounds Y 50 and height 250, so Location is (150, 125).
                // Integer division drops odd pixels, and a panel larger than the area gets a
                // negative offset.
                if ((CenterHorizontally ) && (CenterVertically))
                    Location = new Point(parentBounds.X + (parentBounds.Width - Width) / 2,
                        parentBounds.Y + (parentBounds.Height - Height) / 2);
                else if (CenterVertically)
                    Top = parentBounds.Y + ((parentBounds.Height - Height) / 2);
                else if (CenterHorizontally)
                    Left = parentBounds.X + ((parentBounds.Width - Width) / 2);
            }
        }

        protected virtual void UpdateSize()
        {
            if (suspendAutosizing)
                return;

            // The size is the extent of visible, non-empty children measured from the origin.
            // Their left-to-right X is used, so mirroring does not change the width. For example,
            // a child at X 10 that is 80 wide gives width 90. If every child is hidden or empty,
            // the size becomes 0x0. With no children at all, the size saved when auto-size was
            // enabled is restored.
            if (Controls.Count > 0)
            {
                int maxX = 0;
                int maxY = 0;
                foreach (Control child in this.Controls)
                {
                    if (child.Visible && child.Width > 0 && child.Height > 0)
                    {
                        Point left = leftToRightLocations.GetValue(child, Point.Empty);
                        maxX = Math.Max(left.X + child.Width, maxX);
                        maxY = Math.Max(child.Bottom, maxY);
                    }
                }

                // Setting Size raises OnResize, which recenters the panel.
                Size = new Size(maxX, maxY);

                // move the control after resized
                if (RightToLeft == RightToLeft.Yes)
                {
                    // In right-to-left mode, children are mirrored from their recorded positions.
                    // With width 90, a child 80 wide at X 10 moves to Left 0.
                    foreach (Control child in this.Controls)
                    {
                        if (leftToRightLocations.ContainsKey(child))
                            child.Left = Width - child.Width - leftToRightLocations[child].X;
                    }
                }
            }
            else
                Size = size;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoCenteringPanel));
            this.SuspendLayout();
            // 
            // AutoCenteringPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AutoCenteringPanel";
            this.ResumeLayout(false);
        }

        #endregion

        #region Event handlers

        private void Parent_Resize(object sender, EventArgs e)
        {
            UpdateLocation();
        }

        private void Parent_ControlAdded(object sender, ControlEventArgs e)
        {
            // Siblings added later are watched too. Recentering only runs when docked siblings
            // count.
            e.Control.VisibleChanged += Sibling_VisibleChanged;
            if (!IgnoreDockedSiblingControls)
                UpdateLocation();
        }

        private void Parent_ControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.VisibleChanged -= Sibling_VisibleChanged;
            if (!IgnoreDockedSiblingControls)
                UpdateLocation();
        }

        private void Sibling_VisibleChanged(object sender, EventArgs e)
        {
            if (!IgnoreDockedSiblingControls)
                UpdateLocation();
        }

        private void Control_LocationChanged(object sender, EventArgs e)
        {
            // Only record left-to-right locations in LTR mode
            if (this.RightToLeft == RightToLeft.No)
            {
                // Moves are recorded only in left-to-right mode, so the mirrored positions set in
                // UpdateSize never replace the left-to-right ones.
                var control = (Control)sender;
                leftToRightLocations[control] = control.Location;
            }

            if (AutoSize) UpdateSize();
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            if (AutoSize) UpdateSize();
        }

        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            if (AutoSize) UpdateSize();
        }

        #endregion

        #region Designer

        public class AutoCenteringPanelDesigner : ScrollableControlDesigner
        {
            protected Pen BorderPen
            {
                // Returns a new Pen on every read, and the caller must dispose it. A light dash on
                // dark backgrounds and a dark dash on light ones keeps the outline visible.
                get { return new Pen((Control.BackColor.GetBrightness() < .5) ? ControlPaint.Light(Control.BackColor) : ControlPaint.Dark(Control.BackColor)) { DashStyle = DashStyle.Dash }; }
            }

            protected override void OnPaintAdornments(PaintEventArgs pe)
            {
                // The dashed outline is drawn only when the panel has no border, so its extent
                // stays visible in the designer.
                if (((AutoCenteringPanel)Component).BorderStyle == BorderStyle.None)
                    DrawBorder(pe.Graphics);
                base.OnPaintAdornments(pe);
                base.OnPaintAdornments(pe);
            }

            protected virtual void DrawBorder(Graphics graphics)
            {
                var control = (AutoCenteringPanel)Component;
                if (control != null && control.Visible)
                {
                    Pen borderPen = BorderPen;
                    Rectangle rectangle = Control.ClientRectangle;
                    // DrawRectangle covers width + 1 by height + 1 pixels, so shrinking by one
                    // keeps the right and bottom edges inside the client area.
                    rectangle.Width--;
                    rectangle.Height--;
                    graphics.DrawRectangle(borderPen, rectangle);
                    borderPen.Dispose();
                }
            }
        }
        #endregion
    }
}
