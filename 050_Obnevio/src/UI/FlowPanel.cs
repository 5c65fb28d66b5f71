using Obnevio.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a panel that arranges its contained child controls in a flow.
    /// </summary>
    [Designer(typeof(System.Windows.Forms.Design.ScrollableControlDesigner))]
    public class FlowPanel : UserControl, IComparer, ICustomRtl, IResizable, IResizableWidth, IResizableHeight,
        IHeightDependsOnWidth
    {
        #region Member Variables

        /// <summary>
        /// Whether to automatically size the height of the panel based on the size of its contained controls.
        /// </summary>
        private bool autoSizeHeight = false;

        /// <summary>
        /// Whether to automatically size the width of the panel based on the size of its contained controls.
        /// </summary>
        private bool autoSizeWidth = false;

        /// <summary>
        /// The height of the panel before a resize has occurred.
        /// </summary>
        int previousHeight;

        /// <summary>
        /// The width of the panel before a resize has occurred.
        /// </summary>
        int previousWidth;

        /// <summary>
        /// Whether to arrange controls by tab order.
        /// </summary>
        private bool arrangeByTabOrder;

        /// <summary>
        /// The orientation of the flow panel.
        /// </summary>
        private Orientation orientation;

        /// <summary>
        /// Counter to partition off layout suspensions.
        /// </summary>
        int suspendLayout = 0;

        /// <summary>
        /// Whether an update should be performed once layout resumes.
        /// </summary>
        private bool updateOnResumeLayout;

        /// <summary>
        /// Whether controls should automatically resize according to the proposed width of the flow panel.
        /// </summary>
        private AutoResize resizeControlsToFitHorizontally;

        /// <summary>
        /// Whether controls should automatically resize according to the visible height of the flow panel.
        /// </summary>
        private AutoResize resizeControlsToFitVertically;

        /// <summary>
        /// The style to use if <see cref="ResizeControlsToFitHorizontally"/> is enabled.
        /// </summary>
        private ResizeStyle resizeControlsToFitHorizontallyStyle;

        /// <summary>
        /// The style to use if <see cref="ResizeControlsToFitVertically"/> is enabled.
        /// </summary>
        private ResizeStyle resizeControlsToFitVerticallyStyle;

        /// <summary>
        /// Whether hidden controls are considered when laying out visible controls.
        /// </summary>
        private bool leaveSpaceForHiddenControls;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowPanel"/> class.
        /// </summary>
        public FlowPanel()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Occurs when the height has been changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Occurs when the width has been changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether hidden controls are taken into account when laying out 
        /// controls in the <see cref="FlowPanel"/>.
        /// </summary>
        [DefaultValue(false)]
        public bool LeaveSpaceForHiddenControls
        {
            get
            {
                return leaveSpaceForHiddenControls;
            }
            set
            {
                if (leaveSpaceForHiddenControls != value)
                {
                    leaveSpaceForHiddenControls = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="FlowPanel"/> automatically sets its size to fit its contained controls.
        /// </summary>
        /// <remarks>
        /// Disables scroll bars and <see cref="ResizeControlsToFitHorizontally"/> and <see cref="ResizeControlsToFitVertically"/>
        /// if true.
        /// </remarks>
        [DefaultValue(false)]
        public override bool AutoSize
        {
            get
            {
                // True only when both axes auto-size, so turning on AutoSizeHeight or
                // AutoSizeWidth alone leaves this false.
                return autoSizeHeight && autoSizeWidth;
            }
            set
            {
                // The comparison uses the combined value. With only one axis already on, setting
                // true still changes AutoSize, and both flags become true.
                if (AutoSize != value)
                {
                    autoSizeHeight = value;
                    autoSizeWidth = value;
                    if (AutoSize)
                    {
                        // Turning auto-size on switches scrolling off. Turning it off leaves
                        // AutoScroll as it is and does not resize the panel.
                        AutoScroll = false;
                        UpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="FlowPanel"/> automatically sets its height to fit its contained controls.
        /// </summary>
        /// <remarks>
        /// Disables scroll bars and <see cref="ResizeControlsToFitVertically"/> if true.
        /// </remarks>
        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get
            {
                return autoSizeHeight;
            }
            set
            {
                if (autoSizeHeight != value)
                {
                    autoSizeHeight = value;
                    if (autoSizeHeight)
                    {
                        // Auto height and vertical fitting exclude each other. That setter only
                        // clears AutoSizeHeight when it is given a non-None value, so assigning
                        // None here cannot call back into this setter.
                        AutoScroll = false;
                        ResizeControlsToFitVertically = AutoResize.None;
                        UpdateSize();
                    }
                    // Raised whether auto height was turned on or off. Width has no matching hook.
                    OnAutoSizeHeightChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="FlowPanel"/> automatically sets its width to fit its contained controls.
        /// </summary>
        /// <remarks>
        /// Disables scroll bars and <see cref="ResizeControlsToFitHorizontally"/> if true.
        /// </remarks>
        [DefaultValue(false)]
        public bool AutoSizeWidth
        {
            get
            {
                return autoSizeWidth;
            }
            set
            {
                if (autoSizeWidth != value)
                {
                    autoSizeWidth = value;
                    if (autoSizeWidth)
                    {
                        AutoScroll = false;
                        ResizeControlsToFitHorizontally = AutoResize.None;
                        UpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to arrange controls by tab order. Defaults to 'false', arranging by z-order.
        /// </summary>
        [DefaultValue(false)]
        [Category("Layout")]
        public bool ArrangeByTabOrder
        {
            get
            {
                return arrangeByTabOrder;
            }
            set
            {
                if (arrangeByTabOrder != value)
                {
                    arrangeByTabOrder = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the panel's child controls are laid out horizontally or vertically.
        /// </summary>
        [DefaultValue(Orientation.Horizontal)]
        [Category("Layout")]
        public Orientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                if (orientation != value)
                {
                    orientation = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to auto resize all child controls horizontally to fit the proposed <see cref="ClientSize.Width"/> of the panel.
        /// See also <see cref="ResizeControlsToFitHorizontallyStyle"/>.
        /// </summary>
        [DefaultValue(AutoResize.None)]
        public AutoResize ResizeControlsToFitHorizontally
        {
            get
            {
                return resizeControlsToFitHorizontally;
            }
            set
            {
                if (resizeControlsToFitHorizontally != value)
                {
                    resizeControlsToFitHorizontally = value;
                    // Vertical fitting and AutoSizeHeight exclude each other, the mirror of the
                    // rule in AutoSizeHeight.
                    if (resizeControlsToFitHorizontally != AutoResize.None)
                    {
                        AutoSizeWidth = false;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to auto resize all child controls vertically to fit the visible <see cref="Height"/> of the panel.
        /// See also <see cref="ResizeControlsToFitVerticallyStyle"/>.
        /// </summary>
        [DefaultValue(AutoResize.None)]
        public AutoResize ResizeControlsToFitVertically
        {
            get
            {
                return resizeControlsToFitVertically;
            }
            set
            {
                if (resizeControlsToFitVertically != value)
                {
                    resizeControlsToFitVertically = value;
                    if (resizeControlsToFitVertically != AutoResize.None)
                    {
                        AutoSizeHeight = false;
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets how to resize controls when <see cref="ResizeControlsToFitHorizontally"/> is enabled.
        /// </summary>
        [DefaultValue(ResizeStyle.UniformChange)]
        public ResizeStyle ResizeControlsToFitHorizontallyStyle
        {
            get
            {
                return resizeControlsToFitHorizontallyStyle;
            }
            set
            {
                if (resizeControlsToFitHorizontallyStyle != value)
                {
                    resizeControlsToFitHorizontallyStyle = value;
                    // A style change alone only matters while fitting is enabled, so no layout is
                    // done otherwise.
                    if (ResizeControlsToFitHorizontally != AutoResize.None)
                    {
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets how to resize controls when <see cref="ResizeControlsToFitVertically"/> is enabled.
        /// </summary>
        [DefaultValue(ResizeStyle.UniformChange)]
        public ResizeStyle ResizeControlsToFitVerticallyStyle
        {
            get
            {
                return resizeControlsToFitVerticallyStyle;
            }
            set
            {
                if (resizeControlsToFitVerticallyStyle != value)
                {
                    resizeControlsToFitVerticallyStyle = value;
                    if (ResizeControlsToFitVertically != AutoResize.None)
                    {
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether layout the <see cref="FlowPanel"/> is suspended.
        /// </summary>
        public bool IsLayoutSuspended
        {
            get
            {
                return suspendLayout > 0;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Suspends layout. Call <see cref="ResumeLayout"/> to resume.
        /// </summary>
        public void SuspendLayout()
        {
            // This is a counter, so calls can nest and only the outermost ResumeLayout releases
            // layout. It hides Control.SuspendLayout rather than overriding it, so a call made
            // through a Control reference reaches the base method and leaves this counter
            // untouched.
            suspendLayout++;
        }

        /// <summary>
        /// Call after <see cref="SuspendLayout"/> to resume the layout logic and has the option to perform an 
        /// update of the client's layout.
        /// </summary>
        /// <param name="performLayout">True to immediately perform layout after resuming, 'false' otherwise.</param>
        public void ResumeLayout(bool performLayout)
        {
            // An extra resume is clamped back to zero, so the counter is never left negative.
            suspendLayout--;
            // A layout request from any nested resume is remembered until the outermost resume
            // brings the counter to zero.
            updateOnResumeLayout |= performLayout;
            if (suspendLayout <= 0)
            {
                suspendLayout = 0;
                if (updateOnResumeLayout)
                {
                    updateOnResumeLayout = false;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Resumes layout logic and performs an update of the client's layout (using <see cref="UpdateLayout"/>).
        /// </summary>
        public new void ResumeLayout()
        {
            // Always asks for a layout, unlike ResumeLayout(false).
            ResumeLayout(true);
        }
        #endregion

        #region Event Handling

        /// <inheritdoc/>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Each child's size, margin, tab index and visibility feed the layout, so any change
            // to them re-lays out the panel.
            e.Control.Resize += Control_Resize;
            e.Control.MarginChanged += Control_MarginChanged;
            e.Control.TabIndexChanged += Control_TabIndexChanged;
            e.Control.VisibleChanged += Control_VisibleChanged;
            UpdateLayout();
        }

        /// <inheritdoc/>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Handlers are detached on removal, so a control that has left the panel no longer
            // triggers its layout.
            e.Control.Resize -= Control_Resize;
            e.Control.MarginChanged -= Control_MarginChanged;
            e.Control.TabIndexChanged -= Control_TabIndexChanged;
            e.Control.VisibleChanged -= Control_VisibleChanged;
            UpdateLayout();
        }

        /// <inheritdoc/>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Children are converted before the relayout, so the new positions are computed from
            // the converted state.
            RtlConverter.ConvertChildren(this);
            UpdateLayout();
        }

        /// <inheritdoc/>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                UpdateLayout();
            }
        }

        /// <inheritdoc/>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // UpdateSize may assign Width or Height. That raises Resize again and re-enters this
            // method before the comparisons below run.
            if (AutoSizeHeight || AutoSizeWidth)
            {
                UpdateSize();
            }

            // previousWidth starts at zero, so the first resize always counts as a change and
            // raises WidthChanged with a previous value of 0.
            if (previousWidth != Width)
            {
                // A relayout happens only in a direction the fitting flags allow. Otherwise it
                // happens only when the overlap check reports overlapping children.
                if (Width < previousWidth && Resizes(ResizeControlsToFitHorizontally, AutoResize.Shrink))
                {
                    UpdateLayout();
                }
                else if (Width > previousWidth && Resizes(ResizeControlsToFitHorizontally, AutoResize.Grow))
                {
                    UpdateLayout();
                }
                else if (this.ContainsOverlappingControls())
                {
                    UpdateLayout();
                }
                // Raised before previousWidth is updated, so the event carries both the old and
                // the new width.
                OnWidthChanged(previousWidth, Width);
                previousWidth = Width;
            }

            // Same rule as the width branch. previousHeight also starts at zero.
            if (previousHeight != Height)
            {
                if (Height < previousHeight && Resizes(ResizeControlsToFitVertically, AutoResize.Shrink))
                {
                    UpdateLayout();
                }
                else if (Height > previousHeight && Resizes(ResizeControlsToFitVertically, AutoResize.Grow))
                {
                    UpdateLayout();
                }
                else if (this.ContainsOverlappingControls())
                {
                    UpdateLayout();
                }
                OnHeightChanged(previousHeight, Height);
                previousHeight = Height;
            }
        }

        /// <summary>
        /// Raises the <see cref="WidthChanged"/> event.
        /// </summary>
        /// <param name="previousWidth">The width before the change.</param>
        /// <param name="newWidth">The width after the change.</param>
        protected virtual void OnWidthChanged(int previousWidth, int newWidth)
        {
            WidthChanged?.Invoke(this, new ChangedEventArgs<int>(previousWidth, newWidth));
        }

        /// <summary>
        /// Raises the <see cref="HeightChanged"/> event.
        /// </summary>
        /// <param name="previousHeight">The height before the change.</param>
        /// <param name="newHeight">The height after the change.</param>
        protected virtual void OnHeightChanged(int previousHeight, int newHeight)
        {
            HeightChanged?.Invoke(this, new ChangedEventArgs<int>(previousHeight, newHeight));
        }

        /// <summary>
        /// Called when <see cref="AutoSizeHeight"/> has changed.
        /// </summary>
        protected virtual void OnAutoSizeHeightChanged()
        {
        }

        /// <inheritdoc/>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Only layout passes aimed at the panel itself are handled here. Child changes arrive
            // through the per-child handlers. A null AffectedControl never matches.
            if (this == e.AffectedControl)
            {
                UpdateLayout();
            }
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void Control_MarginChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void Control_TabIndexChanged(object sender, EventArgs e)
        {
            // Tab index only affects the order while ArrangeByTabOrder is set.
            if (ArrangeByTabOrder)
            {
                UpdateLayout();
            }
        }

        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }
        #endregion

        #region Methods (Layout Calculation Functions)
        /// <summary>
        /// Lays out child controls according to the proposed client width.
        /// </summary>
        private void UpdateLayout()
        {
            // While suspended the request is dropped, not queued. Only a ResumeLayout(true) brings
            // about a later layout.
            if (!IsLayoutSuspended)
            {
                // Computes and applies in one pass, then hands the measured size to UpdateSize so
                // it is not measured a second time.
                var size = CalculateLayout(true, ClientSize.Width);
                UpdateSize(size);
            }
        }

        /// <summary>
        /// Works with <see cref="UpdateSize(Size?)"/> to calculates the layout of child controls.
        /// </summary>
        /// <param name="apply">Whether the calculated layout should be applied.</param>
        /// <param name="proposedWidth">The proposed client width.</param>
        /// <returns>
        /// If <paramref name="apply"/> is true, the calculated, scaled size of the panel is returned.
        /// Otherwise, the calculated size before scaling is returned.
        /// </returns>
        private Size CalculateLayout(bool apply, int proposedWidth)
        {
            // Assigning Size, Left and Top below raises the children's Resize events. Suspending
            // first makes those handlers return at once instead of recursing into UpdateLayout.
            SuspendLayout();
            // The sort works on a copy, so the Controls collection and its z-order stay unchanged.
            // Without tab order, index 0, the front-most control, is placed first.
            ArrayList contents = new ArrayList(Controls);
            if (ArrangeByTabOrder)
            {
                // Sorting is not stable, so children sharing a TabIndex have no guaranteed order.
                contents.Sort(this);
            }

            // Target sizes are computed over Controls in collection order. Only sums and
            // per-control values are used there, so the order does not matter.
            var resizeControlsToFitSize
                = GetControlSizesForResizeToFit(proposedWidth);

            var rtlConvert = (RightToLeft == RightToLeft.Yes);
            // AutoScrollPosition is zero or negative, which moves content back by the scrolled
            // amount. In right-to-left mode x starts at the right edge (proposedWidth) and moves
            // left. In left-to-right mode the row starts at the client area's left edge, which
            // already excludes any scroll bar.
            int x = (AutoScroll && HorizontalScroll.Visible ? AutoScrollPosition.X : 0) + (rtlConvert ? proposedWidth : 0),
                y = (AutoScroll && VerticalScroll.Visible ? AutoScrollPosition.Y : 0),
                maxX = 0,
                maxY = 0;
            foreach (Control control in contents)
            {
                // Hidden children are skipped unless LeaveSpaceForHiddenControls is set. In that
                // case they keep their slot and are sized and moved like visible ones.
                if (LeaveSpaceForHiddenControls || control.Visible)
                {
                    Size controlSize = control.Size;
                    if (resizeControlsToFitSize.ContainsKey(control))
                    {
                        // The fitted size is used for advancing even when apply is false, so a
                        // measurement matches what applying would produce.
                        controlSize = resizeControlsToFitSize[control];
                        if (apply)
                        {
                            control.Size = resizeControlsToFitSize[control];
                        }
                    }
                    if (Orientation == Orientation.Horizontal)
                    {
                        if (!rtlConvert)
                        {
                            if (apply)
                            {
                                control.Left = x + control.Margin.Left;
                            }
                            // Each slot is width plus both margins. Example: width 50, margins 3
                            // and 3 puts Left at 3 and the next x at 56.
                            x += controlSize.Width + control.Margin.Horizontal;
                        }
                        else
                        {
                            if (apply)
                            {
                                // Mirrored placement. Example: proposedWidth 200, width 50,
                                // margins 3 and 3 gives Left 147 and the next x 144.
                                control.Left = (x - controlSize.Width) - control.Margin.Left;
                            }
                            x -= (controlSize.Width + control.Margin.Horizontal);
                        }
                        // maxX sums the slots and ignores the starting x and scroll offset, so it
                        // is the content extent, not an end position.
                        maxX += controlSize.Width + control.Margin.Horizontal;
                        maxY = Math.Max(maxY, controlSize.Height + control.Margin.Vertical);
                    }
                    else
                    {
                        if (apply)
                        {
                            control.Top = y + control.Margin.Top;
                        }
                        y += controlSize.Height + control.Margin.Vertical;
                        maxX = Math.Max(maxX, controlSize.Width + control.Margin.Horizontal);
                        maxY += controlSize.Height + control.Margin.Vertical;
                    }
                }
            }
            // The cross-axis position needs maxY, the tallest slot, which is only known after the
            // first loop. This second loop visits every child, hidden or not.
            if (apply)
            {
                foreach (Control control in contents)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        // Anchored to the bottom only, a child sits at the bottom of the row but
                        // never above its top margin. Example: maxY 40, height 20, bottom margin 2
                        // gives Top 18.
                        if (control.Anchor.HasFlag(AnchorStyles.Bottom) && !control.Anchor.HasFlag(AnchorStyles.Top))
                        {
                            control.Top = Math.Max((maxY - control.Height) - control.Margin.Bottom, control.Margin.Top);
                        }
                        else
                        {
                            // In horizontal flow this overrides any Top set earlier, so the
                            // vertical scroll offset plays no part here.
                            control.Top = control.Margin.Top;
                        }
                    }
                    else // Vertical
                    {
                        if (control.Anchor.HasFlag(AnchorStyles.Right) && !control.Anchor.HasFlag(AnchorStyles.Left))
                        {
                            if (!rtlConvert)
                            {
                                // Anchored to the right only, a child is right-aligned within
                                // proposedWidth. Example: 200 wide, control 50, right margin 4
                                // gives Left 146. In right-to-left mode the sides swap.
                                control.Left = (proposedWidth - control.Width) - control.Margin.Right;
                            }
                            else
                            {
                                control.Left = control.Margin.Right;
                            }
                        }
                        else if (!rtlConvert)
                        {
                            control.Left = control.Margin.Left;
                        }
                        else
                        {
                            control.Left = (proposedWidth - control.Width) - control.Margin.Left;
                        }
                    }
                }
            }
            // Balances the suspend above without requesting another layout.
            ResumeLayout(false);
            // This size is not clamped. UpdateSize applies MinimumSize and MaximumSize.
            return new Size(maxX, maxY);
        }

        /// <summary>
        /// Updates the size of the flow panel.
        /// </summary>
        /// <param name="size">If specified, used in place of the value return by <see cref="CalculateLayout"/>.</param>
        private void UpdateSize(Size? size = null)
        {
            if (!size.HasValue)
            {
                // Without a given size, the layout is measured without moving or resizing any
                // child.
                size = CalculateLayout(false, ClientSize.Width);
            }

            int width = size.Value.Width;
            int height = size.Value.Height;
            // A zero component means no limit. Minimums are applied before maximums, so when they
            // conflict the maximum wins. Example: minimum 100 and maximum 80 gives 80.
            if (MinimumSize.Width > 0)
            {
                width = Math.Max(width, MinimumSize.Width);
            }
            if (MinimumSize.Height > 0)
            {
                height = Math.Max(height, MinimumSize.Height);
            }
            if (MaximumSize.Width > 0)
            {
                width = Math.Min(width, MaximumSize.Width);
            }
            if (MaximumSize.Height > 0)
            {
                height = Math.Min(height, MaximumSize.Height);
            }
            // With both axes auto-sized, one Size assignment resizes both at once. Otherwise only
            // the flagged axis is assigned.
            if (AutoSize)
            {
                Size = new Size(width, height);
            }
            else
            {
                if (AutoSizeHeight)
                {
                    Height = height;
                }
                if (AutoSizeWidth)
                {
                    Width = width;
                }
            }
        }

        /// <summary>
        /// Calculates the control sizes (without applying any layout changes) taking into account
        /// how much space <see cref="ResizeControlsToFitHorizontally"/> desire.
        /// </summary>
        /// <param name="proposedWidth">Width of flow panel's clients.</param>
        /// <returns>Returns the scaled layout for <see cref="ResizeControlsToFitHorizontally"/> and <see cref="ResizeControlsToFitVertically"/>.</returns>
        private Dictionary<Control, Size> GetControlSizesForResizeToFit(int proposedWidth)
        {
            int maxX = 0,
                maxY = 0;
            int fixedWidthSpaceUsed = 0;
            int fixedHeightSpaceUsed = 0;
            int horizontalMargins = 0;
            int verticalMargins = 0;

            Dictionary<Control, Size> scaledSizes = new Dictionary<Control, Size>();
            Dictionary<Control, Size> controlsToScaleWidth = new Dictionary<Control, Size>();
            Dictionary<Control, Size> controlsToScaleHeight = new Dictionary<Control, Size>();

            List<Control> shownControls = new List<Control>();
            foreach (Control control in Controls)
            {
                if (LeaveSpaceForHiddenControls || control.Visible)
                {
                    shownControls.Add(control);
                }
            }
            bool firstOrLast = (ResizeControlsToFitHorizontally & (AutoResize.First | AutoResize.Last)) != AutoResize.None;

            foreach (Control control in Controls)
            {
                if (LeaveSpaceForHiddenControls || control.Visible)
                {
                    // A child takes part in horizontal fitting when it is anchored both Left and
                    // Right, or when it asks to stretch through IWantToFillRemainingSpaceToo.
                    // Every other width counts as fixed space. With First or Last only that
                    // child takes part.
                    bool stretchedHorizontally = (control.Anchor.HasFlag(AnchorStyles.Left) && control.Anchor.HasFlag(AnchorStyles.Right));
                    bool fillRemainingHorizontally = (control is IWantToFillRemainingSpaceToo fillRemainingControl && fillRemainingControl.StretchHorizontally);
                    if (firstOrLast)
                    {
                        stretchedHorizontally = (ResizeControlsToFitHorizontally.HasFlag(AutoResize.First) && control == shownControls[0])
                            || (ResizeControlsToFitHorizontally.HasFlag(AutoResize.Last) && control == shownControls[shownControls.Count - 1]);
                        fillRemainingHorizontally = false;
                    }
                    if (ResizeControlsToFitHorizontally != AutoResize.None && (stretchedHorizontally || fillRemainingHorizontally))
                    {
                        controlsToScaleWidth.Add(control, control.Size);
                        horizontalMargins += control.Margin.Horizontal;
                    }
                    else
                    {
                        fixedWidthSpaceUsed += control.Width + control.Margin.Horizontal;
                    }

                    // Same rule for height, with Top and Bottom anchors.
                    bool stretchedVertically = (control.Anchor.HasFlag(AnchorStyles.Top) && control.Anchor.HasFlag(AnchorStyles.Bottom));
                    bool fillRemainingVertically = (control is IWantToFillRemainingSpaceToo fillRemainingControl2 && fillRemainingControl2.StretchVertically);
                    if (ResizeControlsToFitVertically != AutoResize.None && (stretchedVertically || fillRemainingVertically))
                    {
                        controlsToScaleHeight.Add(control, control.Size);
                        verticalMargins += control.Margin.Vertical;
                    }
                    else
                    {
                        fixedHeightSpaceUsed += control.Height + control.Margin.Vertical;
                    }

                    // The flow-axis total uses current sizes of fixed and scalable children alike.
                    if (Orientation == Orientation.Horizontal)
                    {
                        maxX += control.Width + control.Margin.Horizontal;
                    }
                    else
                    {
                        maxY += control.Height + control.Margin.Vertical;
                    }
                }
            }
            // With nothing to scale, the map is empty and CalculateLayout keeps every child's
            // current size.
            if (controlsToScaleWidth.Count > 0 || controlsToScaleHeight.Count > 0)
            {
                int extraWidthPerControl = 0;
                // UniformChange applies a shared delta only along the flow axis.
                if (ResizeControlsToFitHorizontally != AutoResize.None && Orientation == Orientation.Horizontal && controlsToScaleWidth.Count > 0 && ResizeControlsToFitHorizontallyStyle == ResizeStyle.UniformChange)
                {
                    // Floor for growth and ceiling for shrinkage both round toward zero. Example:
                    // remaining +50 over 3 controls gives +16 each, 2 px unused. Remaining -50
                    // gives -16 each, leaving the row 2 px too wide. A sign not allowed by the
                    // flags gives a delta of 0.
                    int remainingWidth = proposedWidth - maxX;
                    if (remainingWidth > 0 && Resizes(ResizeControlsToFitHorizontally, AutoResize.Grow))
                    {
                        extraWidthPerControl = (int)Math.Floor(((decimal)remainingWidth / controlsToScaleWidth.Count));
                    }
                    if (remainingWidth < 0 && Resizes(ResizeControlsToFitHorizontally, AutoResize.Shrink))
                    {
                        extraWidthPerControl = (int)Math.Ceiling(((decimal)remainingWidth / controlsToScaleWidth.Count));
                    }
                }

                int extraHeightPerControl = 0;
                if (ResizeControlsToFitVertically != AutoResize.None && Orientation == Orientation.Vertical && controlsToScaleHeight.Count > 0 && ResizeControlsToFitVerticallyStyle == ResizeStyle.UniformChange)
                {
                    // Vertical fitting measures against the current Height, not against a proposed
                    // value like width does.
                    var remainingHeight = Height - maxY;
                    if (remainingHeight > 0 && Resizes(ResizeControlsToFitVertically, AutoResize.Grow))
                    {
                        extraHeightPerControl = (int)Math.Floor(((decimal)(remainingHeight) / controlsToScaleHeight.Count));
                    }
                    if (remainingHeight < 0 && Resizes(ResizeControlsToFitVertically, AutoResize.Shrink))
                    {
                        extraHeightPerControl = (int)Math.Ceiling(((decimal)remainingHeight / controlsToScaleHeight.Count));
                    }
                }

                foreach (var control in new List<Control>(controlsToScaleWidth.Keys))
                {
                    var originalControlSize = controlsToScaleWidth[control];
                    int width;

                    if (Orientation == Orientation.Horizontal)
                    {
                        if (ResizeControlsToFitHorizontallyStyle == ResizeStyle.UniformChange)
                        {
                            width = originalControlSize.Width + extraWidthPerControl;
                        }
                        else if (ResizeControlsToFitHorizontallyStyle == ResizeStyle.Equalize)
                        {
                            // Equalize gives every scalable control the same share of what is left
                            // after fixed widths and all scalable margins. Example: 300 - 100 - 12
                            // over 2 gives 147 each. It ignores the Grow and Shrink flags. The
                            // share can be zero or negative when fixed space exceeds
                            // proposedWidth, and only a set MinimumSize raises it.
                            width = ((proposedWidth - fixedWidthSpaceUsed - horizontalMargins) / controlsToScaleWidth.Count);
                        }
                        else
                        {
                            // Any style value other than the two handled throws.
                            throw new NotSupportedException();
                        }
                    }
                    else
                    {
                        // On the cross axis a stretched child takes the full proposed width less
                        // its own margins. Example: 200 with margins 3 and 3 gives 194.
                        width = proposedWidth - control.Margin.Horizontal;
                    }

                    // Maximum is applied before minimum, so MinimumSize wins when they conflict.
                    if (control.MaximumSize.Width > 0)
                    {
                        width = Math.Min(width, control.MaximumSize.Width);
                    }

                    if (control.MinimumSize.Width > 0)
                    {
                        width = Math.Max(width, control.MinimumSize.Width);
                    }

                    int height = originalControlSize.Height;
                    // A control whose height follows its width, such as a nested FlowPanel, is
                    // measured at its new width.
                    if (control is IHeightDependsOnWidth heightDependenOnWidthControl)
                    {
                        height = heightDependenOnWidthControl.GetHeight(width);
                    }
                    scaledSizes[control] = new Size(width, height);
                }

                foreach (var control in new List<Control>(controlsToScaleHeight.Keys))
                {
                    var originalControlSize = controlsToScaleHeight[control];
                    int height;
                    if (Orientation == Orientation.Vertical)
                    {
                        if (ResizeControlsToFitVerticallyStyle == ResizeStyle.UniformChange)
                        {
                            height = originalControlSize.Height + extraHeightPerControl;
                        }
                        else if (ResizeControlsToFitVerticallyStyle == ResizeStyle.Equalize)
                        {
                            // Float division is truncated by the cast, so the shares can total up
                            // to count - 1 pixels less than the space.
                            height = (int)((Height - fixedHeightSpaceUsed - verticalMargins) / (float)controlsToScaleHeight.Count);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }
                    else
                    {
                        // On the cross axis of horizontal flow a stretched child takes the full
                        // Height less its margins.
                        height = Height - control.Margin.Vertical;
                    }

                    if (control.MaximumSize.Height > 0)
                    {
                        height = Math.Min(height, control.MaximumSize.Height);
                    }

                    if (control.MinimumSize.Height > 0)
                    {
                        height = Math.Max(height, control.MinimumSize.Height);
                    }

                    // The width loop must run first. A control scaled on both axes keeps the width
                    // computed there, and this height replaces any height from GetHeight.
                    if (scaledSizes.ContainsKey(control))
                    {
                        originalControlSize.Width = scaledSizes[control].Width;
                    }

                    scaledSizes[control] = new Size(originalControlSize.Width, height);
                }
            }
            return scaledSizes;
        }
        #endregion

        #region Methods (IComparer)

        int IComparer.Compare(object x, object y)
        {
            // Only called by the sort in CalculateLayout, whose list is copied from Controls.
            if (x is Control xC && y is Control yC)
            {
                return xC.TabIndex.CompareTo(yC.TabIndex);
            }
            throw new NotSupportedException("Only supports comparing two controls.");
        }

        #endregion

        #region Methods (IHeightDependsOnWidth)
        /// <summary>
        /// Gets the new height of the <see cref="FlowPanel"/> given the proposed width.
        /// </summary>
        /// <param name="proposedWidth">Proposed width of the panel.</param>
        /// <returns>New height of the panel if the proposed width were applied.</returns>
        public int GetHeight(int proposedWidth)
        {
            // Only an auto-height panel measures a height for the proposed width, without the min
            // and max clamp. Otherwise the current Height is returned whatever width is proposed.
            if (AutoSizeHeight)
            {
                return CalculateLayout(false, proposedWidth).Height;
            }
            return Height;
        }
        #endregion

        /// <summary>
        /// Disposes of the <see cref="FlowPanel"/>'s resources.
        /// </summary>
        /// <param name="disposing">Whether <see cref="Dispose(bool)"/> was invoked by the Dispose method.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlowPanel));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FlowPanel";
            ResumeLayout(false);
        }

        #region Component Momdel
        /// <summary>
        /// Explicit implementations route the interface members to the inherited Width and Height.
        /// </summary>
        int IResizableWidth.Width
        {
            get => Width;
            set => Width = value;
        }

        int IResizableHeight.Height
        {
            get => Height;
            set => Height = value;
        }

        /// <summary>
        /// Allows <see cref="FlowPanel"/> to be a child of another FlowPanel but have it's size not be affected by the
        /// other.
        /// </summary>
        public interface IWantToFillRemainingSpaceToo
        {
            /// <summary>
            /// Gets whether the control wants to stretch vertically despite not being stretched, 
            /// similar behaviour to a <see cref="Control"/>'s <see cref="Control.Dock"/> property
            /// applied to the FlowPanel's primary layout not counting nested FlowPanels.
            /// </summary>
            bool StretchVertically { get; }

            /// <summary>
            /// Gets whether the control wants to stretch horizontally despite not being stretched,
            /// similar behaviour to a <see cref="Control"/>'s <see cref="Control.Dock"/> property,
            /// applied to the FlowPanel's primary layout not counting nested FlowPanels.
            /// </summary>
            bool StretchHorizontally { get; }
        }

        /// <summary>
        /// Determines how controls are auto resized with respect to the client area of the flow panel's visible height/proposed width.
        /// </summary>
        [Flags]
        public enum AutoResize
        {
            /// <summary>
            /// Controls are not resized.
            /// </summary>
            None = 0,
            /// <summary>
            /// Controls are resized only if their size is less than the flow panel's client visible height/proposed width.
            /// </summary>
            Grow = 1,
            /// <summary>
            /// Controls are resized only if their size is greater than the flow panel's client visible height/proposed width.
            /// </summary>
            Shrink = (Grow << 4),
            /// <summary>
            /// Controls are resized to either shrink or grow.
            /// </summary>
            GrowAndShrink = Grow | Shrink,
            /// <summary>
            /// Only the first shown control is resized (whatever its anchors); with neither Grow
            /// nor Shrink it both grows and shrinks.
            /// </summary>
            First = (Grow << 8),
            /// <summary>
            /// Only the last shown control is resized, as with <see cref="First"/>.
            /// </summary>
            Last = (Grow << 9),
            // The names other callers give the same choices: resize when the panel is wider
            // (grow) or narrower (shrink) than the controls; at their normal width nothing changes.
            FirstControl = First,
            ExpandToFit = Grow,
            Wide = Grow,
            Narrow = Shrink,
            Normal = None,
            // Pairs that other callers combine for growing and shrinking (Grow | Shrink), and their
            // single names for both; wrapping is the panel's own and adds no fitting.
            Inflate = Grow,
            Left = Grow,
            H = Grow,
            ToPanel = Grow,
            TextBoxes = Grow,
            InputControlWhenAlone = Grow,
            Right = Shrink,
            Center = Shrink,
            KeepZoomed = Shrink,
            UserControls = Shrink,
            InputControlWhenMultiline = Shrink,
            HeightAndWidth = GrowAndShrink,
            Control1 = GrowAndShrink,
            MinimumSizeAndBeforeLayout = GrowAndShrink,
            Wrap = None,
        }

        /// <summary>
        /// Whether the fitting flags resize in that direction (Grow or Shrink); First and Last
        /// alone resize both ways.
        /// </summary>
        private static bool Resizes(AutoResize fit, AutoResize direction)
        {
            if ((fit & AutoResize.GrowAndShrink) == AutoResize.None && (fit & (AutoResize.First | AutoResize.Last)) != AutoResize.None)
            {
                return true;
            }
            return (fit & direction) == direction;
        }

        /// <summary>
        /// Determines how controls should be resized when auto resizing is enabled.
        /// </summary>
        public enum ResizeStyle
        {
            /// <summary>
            /// Control sizes are adjusted equally by their respective visible height/proposed width delta.
            /// </summary>
            UniformChange,
            /// <summary>
            /// Control sizes are adjusted so that they fit perfectly within the flow panel's visible height/proposed width.
            /// </summary>
            Equalize,
            /// <summary>
            /// The name other callers give <see cref="Equalize"/>: the controls anchored left and
            /// right share the width.
            /// </summary>
            UseLeftAndRight = Equalize,
        }
        #endregion
    }
}
