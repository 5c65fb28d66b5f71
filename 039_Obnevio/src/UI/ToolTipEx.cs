using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Extends a ToolTip created in Visual Studio, and includes automatic show and hide logic.
    /// </summary>
    public class ToolTipEx : IDisposable
    {
        private bool isShowing;

        private Point prevMousePosition;
        private Rectangle mouseMoveBounds;
        private IList<Rectangle> mouseMoveExceptions;

        private Timer sampleTimer;
        private Timer durationTimer;

        private ToolTip tooltip;

        private Control control;
        private Rectangle controlBounds;

        /// <summary>
        /// All durations are milliseconds. The constructor sets ShowDurationMaximum to 10000, so
        /// the 2000 here lasts only until then.
        /// </summary>
        private int showDurationMinimum = 2000;
        private int showDurationMaximum = 2000;
        private int delayDuration = 300;
        private int showDurationMultiplier = 40;
        private int showDurationExtra = 1000;

        public ToolTipEx(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.control = control;
            this.control.Resize += Control_Resize;
            this.control.VisibleChanged += Control_VisibleChanged;
            this.control.RightToLeftChanged += Control_RightToLeftChanged;

            controlBounds = new Rectangle(Point.Empty, this.control.Size);

            // The mouse is polled rather than tracked through mouse events, so showing and hiding
            // happen on these 100 ms samples.
            sampleTimer = new Timer();
            sampleTimer.Interval = 100;
            sampleTimer.Tick += CollectSample;
            sampleTimer.Start();

            // One timer serves two phases: while hidden it counts InitialDelay before showing, and
            // while showing it counts the display time before hiding. ToolTipDurationExpired tells
            // them apart by isShowing.
            durationTimer = new Timer();
            durationTimer.Interval = showDurationMinimum;
            durationTimer.Tick += ToolTipDurationExpired;

            ShowDurationMaximum = 10000;
        }

        public event EventHandler<ShowingToolTipEventArgs> ShowingToolTip;
        public event EventHandler ToolTipShown;
        public event EventHandler ToolTipHidden;
        public event EventHandler<GetToolTipSizeEventArgs> GetToolTipSize;
        public event DrawToolTipEventHandler ToolTipDraw;

        /// <summary>
        /// When the mouse stops moving in the control, the amount of time until the tooltip appears.
        /// For example, the time it takes until the hint bubble appears after hovering on top of an item in the view.
        /// </summary>
        public int InitialDelay
        {
            get => delayDuration;
            set => delayDuration = value;
        }

        /// <summary>
        /// The minimum amount of time to show the tooltip, regardless of the text contents.
        /// </summary>
        public int ShowDurationMinimum
        {
            get => showDurationMinimum;
            set => showDurationMinimum = value;
        }

        public int ShowDurationMaximum
        {
            get => showDurationMaximum;
            set => showDurationMaximum = value;
        }

        /// <summary>
        /// The amount of time to show the tooltip for each character of text.
        /// </summary>
        public int ShowDurationMultiplier
        {
            get => showDurationMultiplier;
            set => showDurationMultiplier = value;
        }

        /// <summary>
        /// The addition amount of time to show the tooltip after accounting for the multiplier
        /// and minimum/maximum constants.
        /// </summary>
        public int ShowDurationExtra
        {
            get => showDurationExtra;
            set => showDurationExtra = value;
        }

        /// <summary>
        /// Overrides the default SamplingInterval of 100ms. 
        /// </summary>
        public int SamplingInterval
        {
            get => sampleTimer.Interval;
            set => sampleTimer.Interval = value;
        }

        public bool IsShowing
        {
            get => isShowing;
            set => isShowing = value;
        }

        /// <summary>
        /// Gets or sets the title for the ToolTip.  The maximum number of characters displayed in the title is 99.
        /// </summary>
        public string ToolTipTitle
        {
            get => ToolTip.ToolTipTitle;
            set
            {
                // A title over 99 characters is cut to its first 96 followed by "...", so a
                // 120-character title is stored as 99 characters. Null passes through unchanged.
                if (ToolTip.ToolTipTitle != value)
                {
                    var toolTipTitle = value;
                    if (toolTipTitle?.Length > 99)
                    {
                        toolTipTitle = toolTipTitle.Substring(0, 96) + "...";
                    }

                    ToolTip.ToolTipTitle = toolTipTitle;
                }
            }
        }

        public bool OwnerDraw
        {
            get => ToolTip.OwnerDraw;
            set
            {
                // The early return keeps Draw and Popup from being subscribed twice; the handlers
                // are attached only while owner drawing is on.
                if (ToolTip.OwnerDraw == value)
                {
                    return;
                }

                ToolTip.OwnerDraw = value;
                if (value)
                {
                    ToolTip.Draw += HandleToolTipDraw;
                    ToolTip.Popup += HandleToolTipPopup;
                }
                else
                {
                    ToolTip.Draw -= HandleToolTipDraw;
                    ToolTip.Popup -= HandleToolTipPopup;
                }
            }
        }

        public void HandleToolTipDraw(object sender, DrawToolTipEventArgs e)
        {
            ToolTipDraw?.Invoke(this, e);
        }

        /// <summary>
        /// This is a workaround to a known bug where the tooltip does not get resized correctly
        /// if OwnerDraw is enabled: https://bugs.mono-project.com/show_bug.cgi?id=79743
        /// </summary>
        public void HandleToolTipPopup(object sender, PopupEventArgs e)
        {
            // Reads the text that OnShowToolTip stored in Tag before calling Show, so the size
            // matches the text being shown, then clears it.
            var text = (string)tooltip.Tag;
            e.ToolTipSize = OnGetToolTipSize(text);
            tooltip.Tag = null;
        }

        public int ToolTipMaxWidth
        {
            get => ToolTip.MaxWidth;
            set => ToolTip.MaxWidth = value;
        }

        /// <summary>
        /// Created on first use with the control's right-to-left setting. A replacement keeps the
        /// title and, when owner drawing, moves the Draw and Popup handlers to the new instance.
        /// </summary>
        private ToolTip ToolTip
        {
            get
            {
                if (tooltip == null)
                {
                    tooltip = new ToolTip(control.RightToLeft == RightToLeft.Yes);
                }
                return tooltip;
            }
            set
            {
                if (!ReferenceEquals(tooltip, value))
                {
                    var prev = tooltip;
                    tooltip = value;
                    if (prev != null)
                    {
                        tooltip.ToolTipTitle = prev.ToolTipTitle;
                        if (prev.OwnerDraw)
                        {
                            tooltip.OwnerDraw = true;
                            prev.Draw -= HandleToolTipDraw;
                            prev.Popup -= HandleToolTipPopup;
                            tooltip.Draw += HandleToolTipDraw;
                            tooltip.Popup += HandleToolTipPopup;
                        }
                    }
                }
            }
        }

        public void ShowToolTip(string text, Point mousePosition, Rectangle mouseMoveBounds)
        {
            OnShowToolTip(text, mousePosition, mouseMoveBounds, null);
        }

        public void ShowToolTip(string text, Point mousePosition, Rectangle mouseMoveBounds, IList<Rectangle> mouseMoveExceptions)
        {
            OnShowToolTip(text, mousePosition, mouseMoveBounds, mouseMoveExceptions);
        }

        public void HideToolTip()
        {
            OnHideToolTip();
        }

        public virtual void Dispose()
        {
            sampleTimer.Stop();
            sampleTimer.Dispose();

            durationTimer.Stop();
            durationTimer.Dispose();

            if (control != null)
            {
                control.Resize -= Control_Resize;
                control.VisibleChanged -= Control_VisibleChanged;
                control = null;
            }

            if (tooltip != null)
            {
                tooltip.Draw -= HandleToolTipDraw;
                tooltip.Popup -= HandleToolTipPopup;
                tooltip.Dispose();
                tooltip = null;
            }
        }

        protected virtual void OnShowingToolTip(ShowingToolTipEventArgs e)
        {
            ShowingToolTip?.Invoke(this, e);
        }

        protected virtual void OnShowToolTip(string text, Point mousePosition, Rectangle mouseMoveBounds, IList<Rectangle> mouseMoveExceptions)
        {
            this.mouseMoveBounds = mouseMoveBounds;
            this.mouseMoveExceptions = mouseMoveExceptions;

            // Add some extra time to show the tooltip depending on the amount of text contents
            durationTimer.Interval = Math.Max(showDurationMultiplier * text.Length + showDurationExtra, showDurationMinimum);
            // With the defaults of 40 ms per character and 1000 ms extra, 50 characters give 3000
            // ms. 20 characters give 1800 ms, which is raised to the 2000 ms minimum. text must
            // not be null.
            durationTimer.Start();

            var tooltipSize = OnGetToolTipSize(text);

            // Get the tooltip location
            var location = UI.ToolTip.GetToolTipLocation(control, mousePosition, tooltipSize, true);

            // Stored for HandleToolTipPopup, which reads and clears it.
            tooltip.Tag = text;
            // The native display time is capped at ShowDurationMaximum; the duration timer may
            // hide the tooltip sooner.
            ToolTip.Show(text, control, location, ShowDurationMaximum);

            isShowing = true;
            ToolTipShown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnHideToolTip()
        {
            // Stopping the timer first keeps a pending delay or display countdown from firing
            // after the hide.
            durationTimer.Stop();
            isShowing = false;
            ToolTip.Hide(control);
            ToolTip.RemoveAll();
            ToolTipHidden?.Invoke(this, EventArgs.Empty);
        }

        protected virtual Size OnGetToolTipSize(string text)
        {
            var e = new GetToolTipSizeEventArgs(text, this);
            GetToolTipSize?.Invoke(this, e);
            return e.ToolTipSize;
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            // Kept in client coordinates from the origin so the resting-mouse test in
            // CollectSample follows resizes.
            controlBounds = new Rectangle(Point.Empty, control.Size);
        }

        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            if (!control.Visible)
            {
                HideToolTip();
            }
            // Sampling pauses while the control is hidden and resumes when it becomes visible.
            sampleTimer.Enabled = control.Visible;
        }

        private void Control_RightToLeftChanged(object sender, EventArgs e)
        {
            if (control != null)
            {
                // A ToolTip's right-to-left setting is fixed when it is created, so a direction
                // change replaces the instance through the ToolTip setter.
                ToolTip = new ToolTip(control.RightToLeft == RightToLeft.Yes);
            }
        }

        private void CollectSample(object sender, EventArgs e)
        {
            // The event handler can be called during Dispose so to be safe, have to check for any
            // null references from the fields since they are freed in Dispose()
            var form = control?.FindForm();
            if (control == null || control.Parent == null || form == null)
            {
                return;
            }

            // If the form doesn't have focus or the view isn't visible, hide the tooltip.
            if (!control.Visible || !form.ContainsFocus)
            {
                HideToolTip();
                sampleTimer.Enabled = control.Visible;
                return;
            }

            // Any exception in a sample is swallowed, so a failing sample only skips that tick and
            // the timer keeps running.
            try
            {
                // Get the current position of the mouse in the control.
                var mousePosition = control.PointToClient(Control.MousePosition);

                // If the mouse has moved outside the allowed bounds.
                bool outsideBounds = IsPointOutsideBounds(mousePosition);
                if (isShowing & outsideBounds)
                {
                    OnHideToolTip();
                }


                // Clear out the mouse move bounds.
                if (!mouseMoveBounds.IsEmpty & outsideBounds)
                {
                    // Once cleared, the empty rectangle contains no point, so every later position
                    // counts as outside. That is what lets a resting mouse start a new delay
                    // below.
                    mouseMoveBounds = Rectangle.Empty;
                }
                // A delay starts only when nothing is showing, the mouse sat at the same point for
                // two consecutive samples, the point is inside the control, and it is outside the
                // last tooltip's bounds.
                if (!isShowing && mousePosition == prevMousePosition && controlBounds.Contains(mousePosition) && outsideBounds)
                {
                    /* Wait for InitialDelay time in ms before attempting to display the tooltip. */
                    if (delayDuration > 0)
                    {
                        durationTimer.Interval = delayDuration;
                        durationTimer.Start();
                    }
                    else
                    {
                        OnShowingToolTipInternal();
                    }
                }
                prevMousePosition = mousePosition;
            }
            catch (Exception)
            {
                /* nop */
            }
        }

        private void ToolTipDurationExpired(object sender, EventArgs e)
        {
            if (isShowing)
            {
                OnHideToolTip();
            }
            else
            {
                // Stopped before showing so the delay does not fire again; OnShowToolTip restarts
                // the timer with the display interval.
                durationTimer.Stop();
                OnShowingToolTipInternal();
            }
        }

        private void OnShowingToolTipInternal()
        {
            // ShowingToolTip handlers supply the text at the last sampled mouse point. Empty text
            // or Cancel shows nothing.
            var eventArgs = new ShowingToolTipEventArgs(ToolTip, prevMousePosition);
            OnShowingToolTip(eventArgs);
            if (!string.IsNullOrEmpty(eventArgs.ToolTipText) && !eventArgs.Cancel)
            {
                var position = eventArgs.Position;
                if (control.IsMirrored && control.RightToLeft == RightToLeft.Yes)
                {
                    // On a mirrored right-to-left control, X is measured from the right edge:
                    // Width 200 and X 30 give 170.
                    position.X = control.Width - position.X;
                }

                // Without MouseMoveBounds, a 1×1 rectangle at the point is used, so any movement
                // off that pixel hides the tooltip.
                var maxBounds = eventArgs.MouseMoveBounds.HasValue ? eventArgs.MouseMoveBounds.Value : new Rectangle(eventArgs.Position, new Size(1, 1));
                OnShowToolTip(eventArgs.ToolTipText, position, maxBounds, eventArgs.MouseMoveExceptions);
            }
        }

        /// <summary>
        /// A point is outside when it is not in mouseMoveBounds, or when it falls in any exception
        /// region. Exceptions cut holes in the allowed area.
        /// </summary>
        private bool IsPointOutsideBounds(Point currentMousePosition)
        {
            if (control.IsMirrored && control.RightToLeft == RightToLeft.Yes)
            {
                // Width 200 and X 30 give 169 here.
                currentMousePosition.X = control.Width - currentMousePosition.X - 1;
            }

            // Check if the current mouse position is in the allowed bounds region
            if (!mouseMoveBounds.Contains(currentMousePosition))
            {
                return true;
            }

            // Check if it's in the "exceptions" region
            if (mouseMoveExceptions != null && mouseMoveExceptions.Count > 0)
            {
                foreach (var exceptionRegion in mouseMoveExceptions)
                {
                    if (exceptionRegion.Contains(currentMousePosition))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Occurs when calculating the size of the tooltip bubble.
        /// </summary>
        public class GetToolTipSizeEventArgs : EventArgs
        {
            public GetToolTipSizeEventArgs(string text, ToolTipEx toolTip)
            {
                ToolTipText = text;
                ToolTip = toolTip;
                // The default size is measured from the text, title and maximum width when the
                // arguments are created. Handlers may replace it.
                ToolTipSize = UI.ToolTip.GetToolTipSize(text, toolTip.ToolTipTitle, toolTip.ToolTipMaxWidth);
            }

            /// <summary>
            /// Get the tooltip text, so if you have a complicated tooltip size function, it uses
            /// the same text you passed in to ShowToolTip().
            /// </summary>
            public string ToolTipText { get; private set; }

            /// <summary>
            /// Contains the tooltip instance.
            /// </summary>
            public ToolTipEx ToolTip { get; private set; }

            /// <summary>
            /// Change this to resize the tooltip bubble.
            /// </summary>
            public Size ToolTipSize { get; set; }
        }

        /// <summary>
        /// Occurs when the tooltip is about to show. You can modify the tooltip text or
        /// prevent the tooltip from showing
        /// </summary>
        public class ShowingToolTipEventArgs : CancelEventArgs
        {
            private string toolTipText;
            private ToolTip tooltip;
            private Point position;
            private Rectangle? mouseMoveBounds;
            private List<Rectangle> mouseMoveExceptions = new List<Rectangle>();

            public ShowingToolTipEventArgs(ToolTip tooltip, Point position)
                : base(false)
            {
                this.tooltip = tooltip;
                this.position = position;
            }

            public Point Position => position;

            /// <summary>
            /// Gets or sets the mouse move bounds. After the tooltip is shown, any go beyond those restricted bounds,
            /// the tooltip will hide itself.
            /// 
            /// If it's not set, the tooltip will go off the position right away and hide
            /// </summary>
            public Rectangle? MouseMoveBounds
            {
                get => mouseMoveBounds;
                set => mouseMoveBounds = value;
            }

            public IList<Rectangle> MouseMoveExceptions => mouseMoveExceptions;

            public string ToolTipText
            {
                get => toolTipText;
                set => toolTipText = value;
            }

            public string ToolTipTitle
            {
                get => tooltip.ToolTipTitle;
                set => tooltip.ToolTipTitle = value;
            }

            public Size GetToolTipSize()
            {
                if (tooltip != null && !string.IsNullOrEmpty(ToolTipText))
                {
                    // Measured without a title and with unlimited width.
                    return UI.ToolTip.GetToolTipSize(ToolTipText, null, int.MaxValue);
                }
                return Size.Empty;
            }
        }
    }
}
