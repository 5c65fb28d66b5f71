using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A <see cref="UserControl"/> that lays out <see cref="Label"/> and <see cref="Control"/> pairs on each line.
    /// </summary>
    public class FlowPanelWithLabels : UserControl, ICustomRtl, IResizable, IResizableWidth, IResizableHeight, IHeightDependsOnWidth
    {
        private Control[] labels = new Control[MaxControls];
        private Control[] controls = new Control[MaxControls];
        private Dictionary<Control, int> previousControlWidths = new Dictionary<Control, int>();
        private Dictionary<Control, int> previousControlHeights = new Dictionary<Control, int>();

        private bool autoSizeHeight;
        private bool autoSizeWidth;
        private int previousHeight;
        private int previousWidth;

        /// <summary>
        /// The maximum number of supported label and control pairs.
        /// </summary>
        public const int MaxControls = 8;

        private int suspendLayoutCount;
        private int minimumControlWidth;

        /// <summary>
        /// Constructs a default instance.
        /// </summary>
        public FlowPanelWithLabels()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised when the height of the flow panel changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Raised when the width of the flow panel changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        #region Properties

        /// <summary>
        /// If true, the control's size is automatically adjusted to fit the label and control pairs.
        /// </summary>
        /// <remarks>
        /// Due to padding, <see cref="Label"/> and <see cref="Control"/> pairs may exceed the
        /// size reported by PreferredSize.
        /// </remarks>
        [DefaultValue(false)]
        public override bool AutoSize
        {
            get
            {
                // This is true only when both axes auto-size. Setting it to false while only one
                // axis is on leaves that axis on.
                return autoSizeHeight && autoSizeWidth;
            }
            set
            {
                if (AutoSize != value)
                {
                    autoSizeHeight = value;
                    autoSizeWidth = value;
                    if (AutoSize)
                    {
                        UpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// If true, the height of the control is automatically adjusted to fit label and control pairs.
        /// </summary>
        /// <remarks>
        /// Due to padding, <see cref="Label"/> and <see cref="Control"/> pairs may exceed the
        /// size reported by PreferredSize.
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
                        UpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// If true, the width of the control is automatically adjusted to fit label and control pairs.
        /// </summary>
        /// <remarks>
        /// Due to padding, <see cref="Label"/> and <see cref="Control"/> pairs may exceed the
        /// size reported by PreferredSize.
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
                        UpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// The mininum width that the child controls are permitted to take.
        /// Controls may exceed this width using their own PreferredSize.
        /// The rightmost label will be elided as needed to accommodate this width.
        /// </summary>
        public int MinimumControlWidth
        {
            get
            {
                return minimumControlWidth;
            }
            set
            {
                if (minimumControlWidth != value)
                {
                    minimumControlWidth = value;
                    // Labels and radio buttons become fixed-size with ellipsis so they can be
                    // shortened. This is not undone when the value returns to 0, and captions
                    // assigned later are not converted here. Other caption types keep their own
                    // width.
                    if (minimumControlWidth > 0)
                    {
                        foreach (Control label in labels)
                        {
                            if (label is Label)
                            {
                                ((Label)label).AutoSize = false;
                                ((Label)label).AutoEllipsis = true;
                            }
                            else if (label is RadioButton)
                            {
                                ((RadioButton)label).AutoSize = false;
                                ((RadioButton)label).AutoEllipsis = true;
                            }
                        }
                    }
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The first label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label1
        {
            get
            {
                return labels[0];
            }
            set
            {
                SetLabel(0, value);
            }
        }

        /// <summary>
        /// The second label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label2
        {
            get
            {
                return labels[1];
            }
            set
            {
                SetLabel(1, value);
            }
        }

        /// <summary>
        /// The third label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label3
        {
            get
            {
                return labels[2];
            }
            set
            {
                SetLabel(2, value);
            }
        }

        /// <summary>
        /// The fourth label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label4
        {
            get
            {
                return labels[3];
            }
            set
            {
                SetLabel(3, value);
            }
        }

        /// <summary>
        /// The fifth label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label5
        {
            get
            {
                return labels[4];
            }
            set
            {
                SetLabel(4, value);
            }
        }

        /// <summary>
        /// The sixth label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label6
        {
            get
            {
                return labels[5];
            }
            set
            {
                SetLabel(5, value);
            }
        }

        /// <summary>
        /// The seventh label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label7
        {
            get
            {
                return labels[6];
            }
            set
            {
                SetLabel(6, value);
            }
        }

        /// <summary>
        /// The eighth label, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Label8
        {
            get
            {
                return labels[7];
            }
            set
            {
                SetLabel(7, value);
            }
        }

        /// <summary>
        /// The first control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control1
        {
            get
            {
                return controls[0];
            }
            set
            {
                SetControl(0, value);
            }
        }

        /// <summary>
        /// The second control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control2
        {
            get
            {
                return controls[1];
            }
            set
            {
                SetControl(1, value);
            }
        }

        /// <summary>
        /// The third control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control3
        {
            get
            {
                return controls[2];
            }
            set
            {
                SetControl(2, value);
            }
        }

        /// <summary>
        /// The fourth control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control4
        {
            get
            {
                return controls[3];
            }
            set
            {
                SetControl(3, value);
            }
        }

        /// <summary>
        /// The fifth control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control5
        {
            get
            {
                return controls[4];
            }
            set
            {
                SetControl(4, value);
            }
        }

        /// <summary>
        /// The sixth control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control6
        {
            get
            {
                return controls[5];
            }
            set
            {
                SetControl(5, value);
            }
        }

        /// <summary>
        /// The seventh control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control7
        {
            get
            {
                return controls[6];
            }
            set
            {
                SetControl(6, value);
            }
        }

        /// <summary>
        /// The eighth control, if any.
        /// </summary>
        [DefaultValue(null)]
        public Control Control8
        {
            get
            {
                return controls[7];
            }
            set
            {
                SetControl(7, value);
            }
        }

        [Browsable(false)]
        public bool IsLayoutSuspended => suspendLayoutCount > 0;

        #endregion

        #region Public Methods

        /// <summary>
        /// These hide the base members, so calls made through a Control reference bypass this
        /// counter. Calls nest; layout runs only when the outermost ResumeLayout is reached.
        /// </summary>
        public new void SuspendLayout()
        {
            suspendLayoutCount++;
        }

        public void ClearControlsAndLabels()
        {
            // This resets capacity back to MaxControls, and no layout is run here.
            labels = new Control[MaxControls];
            controls = new Control[MaxControls];
            Controls.Clear();
            foreach (var control in previousControlWidths.Keys)
            {
                control.Resize -= HandleControlResize;
            }
            previousControlWidths.Clear();
            previousControlHeights.Clear();
        }

        public new void ResumeLayout(bool performLayout = true)
        {
            suspendLayoutCount--;
            // An extra resume is clamped back to zero so later suspends still count.
            if (suspendLayoutCount <= 0 && performLayout)
            {
                suspendLayoutCount = 0;
                UpdateLayout();
            }
        }

        public new void PerformLayout()
        {
            UpdateLayout();
        }

        /// <summary>
        /// Updates the layout of the child controls.
        /// </summary>
        /// <returns>Returns the final bounds of the child controls.</returns>
        public Size UpdateLayout()
        {
            // While suspended, the current client size is returned rather than a computed one.
            if (!IsLayoutSuspended)
            {
                var size = CalculateLayout(ClientRectangle, true);
                UpdateSize(size);
                return size;
            }
            return ClientSize;
        }

        private void UpdateSize(Size? size = default(Size?))
        {
            // With no size given, this measures without moving any child.
            if (!size.HasValue)
            {
                size = CalculateLayout(ClientRectangle, false);
            }
            int width = size.Value.Width;
            int height = size.Value.Height;

            // A zero in MinimumSize or MaximumSize means no limit on that axis.
            if (MinimumSize.Width > 0) width = Math.Max(width, MinimumSize.Width);
            if (MinimumSize.Height > 0) height = Math.Max(height, MinimumSize.Height);

            if (MaximumSize.Width > 0) width = Math.Min(width, MaximumSize.Width);
            if (MaximumSize.Height > 0) height = Math.Min(height, MaximumSize.Height);

            // Only the axes that auto-size are changed. Setting ClientSize raises Resize, which
            // may run layout again until the size is stable.
            if (AutoSize)
            {
                ClientSize = new Size(width, height);
            }
            else if (AutoSizeHeight)
            {
                ClientSize = new Size(ClientSize.Width, height);
            }
            else if (AutoSizeWidth)
            {
                ClientSize = new Size(width, ClientSize.Height);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Calculates the unpadded size of this control with its current child controls.
        /// </summary>
        /// <param name="proposedSize">The proposed size.</param>
        /// <returns>Returns the unpadded size of this control with its current child controls.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The bounds are placed at the origin, so the result does not depend on the panel's
            // current location.
            return CalculateLayout(new Rectangle(Point.Empty, proposedSize), false);
        }

        public int GetHeight(int proposedWidth)
        {
            if (AutoSizeHeight)
            {
                // An unbounded height lets the preferred height come from content alone. Without
                // height auto-sizing, the current height is reported unchanged.
                return GetPreferredSize(new Size(proposedWidth, int.MaxValue)).Height;
            }
            return Height;
        }

        /// <summary>
        /// Method is called when the Padding property of the control is changed.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            UpdateLayout();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Each child's anchor and margin are passed through RtlConverter before relayout. This
            // runs on every change of RightToLeft.
            foreach (var control in labels)
            {
                if (control != null)
                {
                    control.Anchor = RtlConverter.Convert(control.Anchor);
                    control.Margin = RtlConverter.Convert(control.Margin);
                }
            }

            foreach (var control in controls)
            {
                if (control != null)
                {
                    control.Anchor = RtlConverter.Convert(control.Anchor);
                    control.Margin = RtlConverter.Convert(control.Margin);
                }
            }

            UpdateLayout();
        }

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The clamp on the caption column depends on the current width, so with elision on a
            // resize needs a full layout. Otherwise only the auto-sized dimensions are recomputed.
            if (MinimumControlWidth > 0)
            {
                // The only scenario where we need to update layout when
                // AutoSizeX is enabled and the form is resized
                UpdateLayout();
            }
            else if (AutoSizeHeight || AutoSizeWidth)
            {
                UpdateSize();
            }
            // The previous values start at 0, so the first resize reports a change from 0.
            if (previousWidth != Width)
            {
                OnWidthChanged(previousWidth, Width);
                previousWidth = Width;
            }
            if (previousHeight != Height)
            {
                OnHeightChanged(previousHeight, Height);
                previousHeight = Height;
            }
        }

        /// <summary>
        /// Raises the WidthChanged event.
        /// </summary>
        /// <param name="previousWidth">The previous width of the control.</param>
        /// <param name="newWidth">The new width of the control.</param>
        protected virtual void OnWidthChanged(int previousWidth, int newWidth)
        {
            WidthChanged?.Invoke(this, new ChangedEventArgs<int>(previousWidth, newWidth));
        }

        /// <summary>
        /// Raises the HeightChanged event.
        /// </summary>
        /// <param name="previousHeight">The previous height of the control.</param>
        /// <param name="newHeight">The new height of the control.</param>
        protected virtual void OnHeightChanged(int previousHeight, int newHeight)
        {
            HeightChanged?.Invoke(this, new ChangedEventArgs<int>(previousHeight, newHeight));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The number of labels in this control.
        /// </summary>
        public int LabelCount
        {
            get
            {
                // Counting stops at the first empty slot. With captions only at rows 0, 1 and 3,
                // the count is 2.
                for (var i = 0; i < labels.Length; i++)
                {
                    if (labels[i] == null) return i;
                }
                return labels.Length;
            }
        }

        /// <summary>
        /// The number of controls in this control.
        /// </summary>
        public int ControlCount
        {
            get
            {
                for (var i = 0; i < controls.Length; i++)
                {
                    if (controls[i] == null) return i;
                }
                return controls.Length;
            }
        }

        /// <summary>
        /// Method to get a label by index.
        /// </summary>
        /// <param name="index">The 0-based index of the label to return.</param>
        /// <returns>Returns the label at the supplied index, or null.</returns>
        public Control GetLabel(int index)
        {
            // An out-of-range index returns null rather than throwing.
            if (index >= 0 && index < labels.Length) return labels[index];
            return null;
        }

        /// <summary>
        /// Method to set the capacity of this control.
        /// </summary>
        /// <param name="capacity">The desired capacity. This method will not
        /// set the capacity lower than the maximum used capacity, nor lower
        /// than MaxControls.</param>
        public void SetCapacity(int capacity)
        {
            // Capacity never drops below MaxControls or below one past the highest occupied row.
            // The scan stops at the last occupied slot from the end. For example, with rows 0 to 9
            // filled, asking for 4 yields 10.
            int usedCapacity = MaxControls;
            for (int i = labels.Length - 1; i >= 0; i--)
            {
                if (labels[i] != null || controls[i] != null)
                {
                    usedCapacity = Math.Max(usedCapacity, i + 1);
                    break;
                }
            }
            capacity = Math.Max(capacity, usedCapacity);

            var newLabels = new Control[capacity];
            Array.Copy(this.labels, newLabels, Math.Min(this.labels.Length, capacity));
            this.labels = newLabels;

            var newControls = new Control[capacity];
            Array.Copy(this.controls, newControls, Math.Min(this.controls.Length, capacity));
            this.controls = newControls;
        }

        /// <summary>
        /// Method to set a label by index.
        /// </summary>
        /// <param name="index">The 0-based index of the label to set.</param>
        /// <param name="label">The label to set, or null.</param>
        public void SetLabel(int index, Control label)
        {
            if (index >= labels.Length)
            {
                // Capacity at least doubles. For example, setting index 20 with 8 slots grows the
                // arrays to max(16, 21) = 21.
                int newCapacity = Math.Max(labels.Length * 2, index + 1);
                SetCapacity(newCapacity);
            }
            if (labels[index] != label)
            {
                // The old label's handlers are removed before it is replaced so it can no longer
                // trigger layout here.
                if (labels[index] != null)
                {
                    var oldLabel = labels[index];
                    Controls.Remove(oldLabel);
                    oldLabel.Resize -= HandleLabelResize;
                    oldLabel.MarginChanged -= HandleLabelMarginChanged;
                    oldLabel.VisibleChanged -= HandleLabelVisibleChanged;
                }
                labels[index] = label;
                if (labels[index] != null)
                {
                    var newLabel = labels[index];
                    newLabel.Resize += HandleLabelResize;
                    newLabel.MarginChanged += HandleLabelMarginChanged;
                    newLabel.VisibleChanged += HandleLabelVisibleChanged;
                    Controls.Add(newLabel);
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// Method to get a control by index.
        /// </summary>
        /// <param name="index">The 0-based index of the control to return.</param>
        /// <returns>Returns the control at the supplied index, or null.</returns>
        public Control GetControl(int index)
        {
            if (index >= 0 && index < controls.Length) return controls[index];
            return null;
        }

        /// <summary>
        /// Method to set a control by index.
        /// </summary>
        /// <param name="index">The 0-based index of the control to set.</param>
        /// <param name="control">The control to set, or null.</param>
        public void SetControl(int index, Control control)
        {
            if (index >= controls.Length)
            {
                int newCapacity = Math.Max(controls.Length * 2, index + 1);
                SetCapacity(newCapacity);
            }
            if (controls[index] != control)
            {
                var oldControl = controls[index];
                if (oldControl != null)
                {
                    Controls.Remove(oldControl);
                    oldControl.MarginChanged -= HandleControlMarginChanged;
                    oldControl.VisibleChanged -= HandleControlVisibleChanged;
                    if (oldControl is IResizableWidth) ((IResizableWidth)oldControl).WidthChanged -= HandleControlWidthChanged;
                    if (oldControl is IResizableHeight) ((IResizableHeight)oldControl).HeightChanged -= HandleControlHeightChanged;
                    if (!(oldControl is IResizableHeight) && !(oldControl is IResizableWidth))
                    {
                        oldControl.Resize -= HandleControlResize;
                        previousControlWidths.Remove(oldControl);
                        previousControlHeights.Remove(oldControl);
                    }
                }
                controls[index] = control;
                if (controls[index] != null)
                {
                    control.MarginChanged += HandleControlMarginChanged;
                    control.VisibleChanged += HandleControlVisibleChanged;
                    if (control is IResizableWidth) ((IResizableWidth)control).WidthChanged += HandleControlWidthChanged;
                    if (control is IResizableHeight) ((IResizableHeight)control).HeightChanged += HandleControlHeightChanged;
                    // Controls that report their own width or height changes are followed through
                    // those events. All others are watched through Resize, with their last known
                    // size recorded so the handler can tell real size changes apart.
                    if (!(control is IResizableHeight) && !(control is IResizableWidth))
                    {
                        previousControlWidths[control] = control.Width;
                        previousControlHeights[control] = control.Height;
                        control.Resize += HandleControlResize;
                    }
                    Controls.Add(control);
                }
                UpdateLayout();
            }
        }

        #endregion

        void HandleLabelResize(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void HandleLabelMarginChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void HandleLabelVisibleChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void HandleControlMarginChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void HandleControlVisibleChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        void HandleControlWidthChanged(object sender, ChangedEventArgs<int> e)
        {
            // A child's width only affects this panel's size when width follows content, so other
            // width changes are ignored.
            if (AutoSizeWidth) UpdateLayout();
        }

        void HandleControlHeightChanged(object sender, ChangedEventArgs<int> e)
        {
            // A child's height moves the rows beneath it even when the panel's height is fixed.
            UpdateLayout();
        }

        public void HandleControlResize(object sender, EventArgs e)
        {
            var control = (Control)sender;
            bool sizeChanged = false;
            // Setting Bounds during layout raises Resize. Relayout runs only when the size really
            // changed, so moving the control alone does not cause another pass. Only controls that
            // implement neither resizable interface are subscribed here, and SetControl always
            // seeds both dictionaries for them first.
            if (previousControlHeights[control] != control.Height)
            {
                previousControlHeights[control] = control.Height;
                sizeChanged = true;
            }
            if (previousControlWidths[control] != control.Width)
            {
                previousControlWidths[control] = control.Width;
                sizeChanged = true;
            }
            if (sizeChanged) UpdateLayout();
        }

        private Size CalculateLayout(Rectangle bounds, bool apply)
        {
            // Padding is removed before layout and added back after, so the returned size includes
            // padding.
            if (Padding != Padding.Empty)
            {
                bounds.X += Padding.Left;
                bounds.Y += Padding.Top;
                bounds.Width -= Padding.Horizontal;
                bounds.Height -= Padding.Vertical;
            }

            var size = AlignLabelsAndControls(bounds, apply);

            if (Padding != Padding.Empty)
            {
                size.Width += Padding.Horizontal;
                size.Height += Padding.Vertical;
            }
            return size;
        }

        private Size AlignLabelsAndControls(Rectangle bounds, bool apply)
        {
            // Note: This layout algorithm ignores ScrollableControl's DisplayRectangle, which uses an absurd
            // sentinel value. If we want to support scrolling this panel, we will need to break out an algorithm
            // helper class that calculates sizes based on a proposed size rectangle and doesn't modify any layout.

            var rightToLeft = RightToLeft == RightToLeft.Yes;

            // The two arrays are indexed together per row, so they must always have the same
            // length. SetCapacity keeps this true by resizing both at once.
            if (labels.Length != controls.Length)
            {
                throw new InvalidOperationException("The number of labels must match the number of controls.");
            }

            // Every row shares one caption column: the widest visible caption plus its horizontal
            // margin. Hidden or null captions do not widen it.
            int maximumLabelWidth = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i] != null && labels[i].Visible)
                {
                    if (MinimumControlWidth > 0 && labels[i] is Label)
                    {
                        // With elision on, the caption column is sized from each caption's
                        // preferred width, not its current width. Otherwise the width assigned in
                        // the last pass, possibly already shortened, would stop the column from
                        // growing back when space returns.
                        maximumLabelWidth = Math.Max(((Label)labels[i]).PreferredWidth + labels[i].Margin.Horizontal, maximumLabelWidth);
                    }
                    else if (MinimumControlWidth > 0 && labels[i] is RadioButton)
                    {
                        maximumLabelWidth = Math.Max(((RadioButton)labels[i]).PreferredSize.Width + labels[i].Margin.Horizontal, maximumLabelWidth);
                    }
                    else
                    {
                        maximumLabelWidth = Math.Max(labels[i].Width + labels[i].Margin.Horizontal, maximumLabelWidth);
                    }
                }
            }
            // The caption column gives way so the control column keeps MinimumControlWidth. For
            // example, captions of 60 and 90 pixels with 3-pixel margins need a 96-pixel column;
            // with 200 pixels of bounds and a minimum of 150, the column shrinks to 50 and the
            // longer caption is elided.
            if (MinimumControlWidth > 0 && maximumLabelWidth > bounds.Width - MinimumControlWidth)
            {
                maximumLabelWidth = bounds.Width - MinimumControlWidth;
            }

            var desiredWidth = 0;
            var top = bounds.Top;
            for (var i = 0; i < controls.Length; i++)
            {
                int rowHeight = 0;
                if (labels[i] != null && labels[i].Visible)
                {
                    // When apply is false nothing is moved, so the same pass can be used to
                    // measure preferred size.
                    if (apply)
                    {
                        var left = rightToLeft
                            ? (bounds.Right - labels[i].Width - labels[i].Margin.Right)
                            : (bounds.X + labels[i].Margin.Left);
                        if (MinimumControlWidth > 0)
                        {
                            // The caption's width is forced to the column width so AutoEllipsis
                            // can shorten text that no longer fits.
                            labels[i].Bounds = new Rectangle(left, top + labels[i].Margin.Top, maximumLabelWidth, labels[i].Height);
                        }
                        else
                        {
                            labels[i].Location = new Point(left, top + labels[i].Margin.Top);
                        }
                    }
                    rowHeight = labels[i].Height + labels[i].Margin.Vertical;
                }

                if (controls[i] != null && controls[i].Visible)
                {
                    // A control anchored both left and right stretches to fill the row after the
                    // caption column. Otherwise it keeps its own width. With a 50-pixel column,
                    // 3-pixel margins and 200 pixels of bounds, the offset is 53 and the stretched
                    // width is 200 - 53 - 3 = 144.
                    var horizontallyAnchored = controls[i].Anchor.HasFlag(AnchorStyles.Left) && controls[i].Anchor.HasFlag(AnchorStyles.Right);
                    var columnOffset = maximumLabelWidth + controls[i].Margin.Left;
                    var columnWidth = horizontallyAnchored ? (bounds.Width - columnOffset - controls[i].Margin.Right) : controls[i].Width;
                    var columnHeight = controls[i].Height;

                    desiredWidth = Math.Max(desiredWidth, bounds.X + columnOffset + columnWidth);

                    // Controls whose height depends on their width are asked for the height at the
                    // width they will actually get. This keeps wrapping content from being
                    // measured at a stale width.
                    if (controls[i] is IHeightDependsOnWidth)
                    {
                        columnHeight = ((IHeightDependsOnWidth)controls[i]).GetHeight(columnWidth);
                    }

                    // A row is as tall as its taller part, margins included. A 13-pixel caption
                    // with 3+3 margins needs 19 and a 20-pixel control with 3+3 margins needs 26,
                    // so the row takes 26. A row where both parts are null or hidden takes no
                    // height.
                    rowHeight = Math.Max(rowHeight, columnHeight + controls[i].Margin.Vertical);

                    if (apply)
                    {
                        // In right-to-left mode the column is mirrored within the bounds. Using
                        // the numbers above, the control starts at 200 - 144 - 53 = 3 instead of
                        // 53, leaving the caption column on the right.
                        var left = bounds.X + (rightToLeft ? (bounds.Width - columnWidth - columnOffset) : columnOffset);
                        controls[i].Bounds = new Rectangle(left, top + controls[i].Margin.Top, columnWidth, columnHeight);
                    }
                }

                top += rowHeight;
            }

            return new Size(desiredWidth, top - bounds.Top);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlowPanelWithLabels));
            SuspendLayout();
            // 
            // FlowPanelWithLabels
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "FlowPanelWithLabels";
            ResumeLayout(false);

        }

        #endregion

        int IResizableWidth.Width { get => Width; set => Width = value; }

        int IResizableHeight.Height { get => Height; set => Height = value; }

        private IContainer components;
    }
}
