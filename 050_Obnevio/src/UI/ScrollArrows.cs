/*
 * Shows arrow images near the edges of a control and scrolls its custom scroll bars while the
 * mouse pointer sits close to an edge. A timer ticks every 12.5 ms on the control's thread, reads
 * the mouse position and passes it to Scroll, which finds 40-pixel hot zones along the scrollable
 * edges and sends a signed step to each scroll bar whose zone holds the pointer. The four arrow
 * flags are recomputed when Enabled flips and when a scroll bar's value or visibility changes.
 * Each flag change invalidates only that arrow's rectangle. Arrows are painted only when a caller
 * passes a Graphics to Draw. Dispose unhooks the scroll bar events and releases the images and the
 * timer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Either scroll bar may be null; that axis then gets no arrow images, no event handlers and a
    /// zero scroll step.
    /// </summary>
    public class ScrollArrows : IDisposable
    {
        /// <summary>
        /// Step size handed to the scroll bar's Scroll on each tick; Scroll raises any value below
        /// 1 to 1.
        /// </summary>
        private int horizontalSpeed = 10;
        private int verticalSpeed = 10;
        private Control control;
        private HorizontalScrollBar uxHorizontalScrollBar;
        private VerticalScrollBar uxVerticalScrollBar;
        private bool showLeftArrow;
        private bool showTopArrow;
        private bool showRightArrow;
        private bool showBottomArrow;
        private bool enabled;
        private Image leftArrow;
        private Image topArrow;
        private Image rightArrow;
        private Image bottomArrow;
        /// <summary>
        /// Created disabled and runs only while Enabled is true; its Elapsed handler drives all
        /// automatic scrolling.
        /// </summary>
        private System.Timers.Timer timer;
        public ScrollArrows(Control control, HorizontalScrollBar horizontalScroll, VerticalScrollBar verticalScroll)
        {
            this.control = control;
            this.uxHorizontalScrollBar = horizontalScroll;
            this.uxVerticalScrollBar = verticalScroll;
            // SynchronizingObject makes Elapsed run on the control's thread, which Scroll needs
            // because it reads and changes controls; 12.5 ms gives about 80 ticks per second.
            timer = new System.Timers.Timer();
            timer.Interval = 12.5;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.SynchronizingObject = control;

            // One 32x32 up-arrow bitmap is copied and turned for each direction, with a copy of
            // 270 degrees for left and that copy mirrored for right. The icon is disposed here,
            // but the bitmaps belong to this instance until Dispose.
            using (Icon icon = new Icon(Resource.UpArrowIcon, 32, 32))
            {
                if (uxHorizontalScrollBar != null)
                {
                    leftArrow = icon.ToBitmap();
                    leftArrow.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    rightArrow = icon.ToBitmap();
                    rightArrow.RotateFlip(RotateFlipType.Rotate270FlipX);
                }
                if (uxVerticalScrollBar != null)
                {
                    topArrow = icon.ToBitmap();
                    topArrow.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    bottomArrow = icon.ToBitmap();
                    bottomArrow.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
            }
            // Only existing bars are hooked, and Dispose unhooks the same handlers.
            if (uxHorizontalScrollBar != null)
            {
                uxHorizontalScrollBar.VisibleChanged += new EventHandler(this.HorizontalScroll_VisibleChanged);
                uxHorizontalScrollBar.ValueChanged += new EventHandler(this.HorizontalScroll_ValueChanged);
            }
            if (uxVerticalScrollBar != null)
            {
                uxVerticalScrollBar.ValueChanged += new EventHandler(this.VerticalScroll_ValueChanged);
                uxVerticalScrollBar.VisibleChanged += new EventHandler(this.VerticalScroll_VisibleChanged);
            }
        }

        /// <summary>
        /// Setting the same value does nothing. A change starts or stops the timer and recomputes
        /// every flag. Because each flag ANDs in enabled, disabling clears all four and invalidates
        /// their rectangles, so the arrows vanish on the next paint.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;

                    timer.Enabled = enabled;

                    if (uxVerticalScrollBar != null)
                    {
                        // Top arrow means there is room to scroll back (Value above 0); bottom
                        // arrow means Value is still below MaximumScrollValue.
                        ShowTopArrow = enabled && uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value > 0;
                        ShowBottomArrow = enabled && uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value < uxVerticalScrollBar.MaximumScrollValue;
                    }
                    if (uxHorizontalScrollBar != null)
                    {
                        ShowLeftArrow = enabled && uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value > 0;
                        ShowRightArrow = enabled && uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value < uxHorizontalScrollBar.MaximumScrollValue;
                    }
                }
            }
        }

        public int HorizontalSpeed
        {
            get { return horizontalSpeed; }
            set { horizontalSpeed = value; }
        }

        public int VerticalSpeed
        {
            get { return verticalSpeed; }
            set { verticalSpeed = value; }
        }

        /// <summary>
        /// "Left" is the start side. In right-to-left layout the rectangle sits on the right edge
        /// and takes the right arrow's size. It is centred vertically in the area above the
        /// horizontal bar: height 200, bar 17 and arrow 32 give y = (200 - 17 - 32) / 2 = 75.
        /// </summary>
        private Rectangle LeftArrowBounds
        {
            get
            {
                if (uxHorizontalScrollBar == null)
                {
                    return Rectangle.Empty;
                }
                if (control.RightToLeft == RightToLeft.No)
                {
                    return new Rectangle(
                        0,
                        (control.Height - uxHorizontalScrollBar.Height - leftArrow.Height) / 2,
                        leftArrow.Width,
                        leftArrow.Height);
                }
                else
                {
                    return new Rectangle(
                        control.Width - rightArrow.Width,
                        (control.Height - uxHorizontalScrollBar.Height - rightArrow.Height) / 2,
                        rightArrow.Width,
                        rightArrow.Height);
                }
            }
        }

        /// <summary>
        /// Centred across the width not taken by the vertical bar: width 300, bar 17 and arrow 32
        /// give x = (300 - 17 - 32) / 2 = 125.
        /// </summary>
        private Rectangle TopArrowBounds
        {
            get
            {
                if (uxVerticalScrollBar == null)
                {
                    return Rectangle.Empty;
                }
                return new Rectangle(
                    (control.Width - uxVerticalScrollBar.Width - topArrow.Width) / 2,
                    0,
                    topArrow.Width,
                    topArrow.Height);
            }
        }

        /// <summary>
        /// The end side. Left-to-right places it just inside a visible vertical bar: width 300, bar
        /// 17 and arrow 32 give x = 251. Right-to-left places it at the left edge, offset by that
        /// bar's width, using the left arrow's size.
        /// </summary>
        private Rectangle RightArrowBounds
        {
            get
            {
                if (uxHorizontalScrollBar == null)
                {
                    return Rectangle.Empty;
                }
                if (control.RightToLeft == RightToLeft.No)
                {
                    return new Rectangle(
                        control.Width - rightArrow.Width - (uxVerticalScrollBar != null && uxVerticalScrollBar.Visible ? uxVerticalScrollBar.Width : 0),
                        (control.Height - uxHorizontalScrollBar.Height - rightArrow.Height) / 2,
                        rightArrow.Width,
                        rightArrow.Height);
                }
                else
                {
                    return new Rectangle(
                        uxVerticalScrollBar != null && uxVerticalScrollBar.Visible ? uxVerticalScrollBar.Width : 0,
                        (control.Height - uxHorizontalScrollBar.Height - leftArrow.Height) / 2,
                        leftArrow.Width,
                        leftArrow.Height);
                }
            }
        }

        /// <summary>
        /// Sits just above a visible horizontal bar: height 200, bar 17 and arrow 32 give y = 151.
        /// </summary>
        private Rectangle BottomArrowBounds
        {
            get
            {
                if (uxVerticalScrollBar == null)
                {
                    return Rectangle.Empty;
                }
                return new Rectangle(
                    (control.Width - uxVerticalScrollBar.Width - bottomArrow.Width) / 2,
                    control.Height - bottomArrow.Height - (uxHorizontalScrollBar != null && uxHorizontalScrollBar.Visible ? uxHorizontalScrollBar.Height : 0),
                    bottomArrow.Width,
                    bottomArrow.Height);
            }
        }

        /// <summary>
        /// Like the other three flags, it invalidates only on a real change, using the arrow
        /// rectangle computed at that moment.
        /// </summary>
        private bool ShowLeftArrow
        {
            get { return showLeftArrow; }
            set
            {
                if (showLeftArrow != value)
                {
                    showLeftArrow = value;
                    control.Invalidate(LeftArrowBounds);
                }
            }
        }

        private bool ShowTopArrow
        {
            get { return showTopArrow; }
            set
            {
                if (showTopArrow != value)
                {
                    showTopArrow = value;
                    control.Invalidate(TopArrowBounds);
                }
            }
        }

        private bool ShowRightArrow
        {
            get { return showRightArrow; }
            set
            {
                if (showRightArrow != value)
                {
                    showRightArrow = value;
                    control.Invalidate(RightArrowBounds);
                }
            }
        }

        private bool ShowBottomArrow
        {
            get { return showBottomArrow; }
            set
            {
                if (showBottomArrow != value)
                {
                    showBottomArrow = value;
                    control.Invalidate(BottomArrowBounds);
                }
            }
        }

        /// <summary>
        /// Paints nothing while disabled. For the two horizontal arrows the image follows the
        /// physical side, so in right-to-left layout the left image is drawn at RightArrowBounds,
        /// which then lies on the left edge.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (this.Enabled)
            {
                if (ShowTopArrow)
                {
                    g.DrawImage(topArrow, TopArrowBounds);
                }
                if (ShowRightArrow)
                {
                    g.DrawImage(control.RightToLeft == RightToLeft.No ? rightArrow : leftArrow, RightArrowBounds);
                }
                if (ShowBottomArrow)
                {
                    g.DrawImage(bottomArrow, BottomArrowBounds);
                }
                if (ShowLeftArrow)
                {
                    g.DrawImage(control.RightToLeft == RightToLeft.No ? leftArrow : rightArrow, LeftArrowBounds);
                }
            }
        }

        /// <summary>
        /// A missing bar gives a zero step for its axis. A bar that exists but is hidden gets no
        /// hot zone. A corner position can scroll both axes in one call.
        /// </summary>
        public void Scroll(Point position)
        {
            int scrollX = (uxHorizontalScrollBar != null
                ? Math.Max(this.HorizontalSpeed, 1)
                : 0);

            int scrollY = (uxVerticalScrollBar != null
                ? Math.Max(this.VerticalSpeed, 1)
                : 0);

            const int SCROLLING_HOTZONE_SIZE = 40;

            // In right-to-left layout the sign flips, so the left zone yields +speed and the right
            // zone yields -speed.
            if (this.control.RightToLeft == RightToLeft.Yes) scrollX = -scrollX; // opposite direction

            int scrollDownUp = 0;
            int horizontalScrollBarHeight = uxHorizontalScrollBar != null && uxHorizontalScrollBar.Visible
                ? uxHorizontalScrollBar.Height
                : 0;
            if (uxVerticalScrollBar != null
                && uxVerticalScrollBar.Visible)
            {
                // The top zone spans y 0 to 40 inclusive. The bottom zone ends at the top of a
                // visible horizontal bar: height 200 and bar 17 give 143 to 183. Points outside
                // the client area, such as negative y, fall in neither zone.
                if (position.Y >= 0
                    && position.Y <= SCROLLING_HOTZONE_SIZE)
                {
                    scrollDownUp = -scrollY;
                }
                else if ((position.Y >= (control.Height - SCROLLING_HOTZONE_SIZE - horizontalScrollBarHeight))
                    && (position.Y <= (control.Height - horizontalScrollBarHeight)))
                {
                    scrollDownUp = scrollY;
                }
            }

            // A visible vertical bar shifts the horizontal zones. In right-to-left layout it
            // pushes the left zone right; in left-to-right layout it pulls the right zone left.
            // With width 300 and bar 17, left-to-right zones are 0 to 40 and 243 to 283.
            int verticalScrollBarRTLWidth = control.RightToLeft == RightToLeft.Yes && uxVerticalScrollBar != null && uxVerticalScrollBar.Visible
                ? uxVerticalScrollBar.Width
                : 0;
            int verticalScrollBarLTRWidth = control.RightToLeft == RightToLeft.No && uxVerticalScrollBar != null && uxVerticalScrollBar.Visible
                ? uxVerticalScrollBar.Width
                : 0;
            int scrollLeftRight = 0;
            if (uxHorizontalScrollBar != null
                && uxHorizontalScrollBar.Visible)
            {
                if (position.X >= verticalScrollBarRTLWidth
                    && position.X <= (SCROLLING_HOTZONE_SIZE + verticalScrollBarRTLWidth))
                {
                    scrollLeftRight = -scrollX;
                }
                else if ((position.X >= (control.Width - SCROLLING_HOTZONE_SIZE - verticalScrollBarLTRWidth))
                    && (position.X <= (control.Width - verticalScrollBarLTRWidth)))
                {
                    scrollLeftRight = scrollX;
                }
            }
            if (scrollDownUp != 0 || scrollLeftRight != 0)
            {
                // When the control implements ISuspendDrawing, both scroll calls sit between
                // SuspendDrawing and ResumeDrawing. Otherwise Update paints any invalidated
                // regions at once.
                if (control is ISuspendDrawing)
                {
                    ((ISuspendDrawing)control).SuspendDrawing();
                }
                if (scrollDownUp != 0)
                {
                    uxVerticalScrollBar.Scroll(scrollDownUp);
                }
                if (scrollLeftRight != 0)
                {
                    uxHorizontalScrollBar.Scroll(scrollLeftRight);
                }
                if (control is ISuspendDrawing)
                {
                    ((ISuspendDrawing)control).ResumeDrawing();
                }
                else
                {
                    control.Update();
                }
            }
        }

        /// <summary>
        /// Every release is guarded by a null check and followed by clearing the field, so a second
        /// call finds nothing left to do. Clearing control makes a late timer tick return early.
        /// </summary>
        public void Dispose()
        {
            if (uxHorizontalScrollBar != null)
            {
                uxHorizontalScrollBar.VisibleChanged -= this.HorizontalScroll_VisibleChanged;
                uxHorizontalScrollBar.ValueChanged -= this.HorizontalScroll_ValueChanged;
                uxHorizontalScrollBar = null;
            }
            if (uxVerticalScrollBar != null)
            {
                uxVerticalScrollBar.ValueChanged -= VerticalScroll_ValueChanged;
                uxVerticalScrollBar.VisibleChanged -= VerticalScroll_VisibleChanged;
                uxVerticalScrollBar = null;
            }
            if (leftArrow != null)
            {
                leftArrow.Dispose();
                leftArrow= null;
            }
            if (topArrow != null)
            {
                topArrow.Dispose();
                topArrow = null;
            }
            if (rightArrow != null)
            {
                rightArrow.Dispose();
                rightArrow = null;
            }
            if (bottomArrow != null)
            {
                bottomArrow.Dispose();
                bottomArrow = null;
            }
            if(timer!=null)
            {
                timer.Dispose();
                timer = null;
            }
            control = null;
        }

        /// <summary>
        /// While disabled the flags stay false as the Enabled setter left them. While enabled,
        /// reaching Value 0, for example, hides the top arrow.
        /// </summary>
        private void VerticalScroll_ValueChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                ShowTopArrow = uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value > 0;
                ShowBottomArrow = uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value < uxVerticalScrollBar.MaximumScrollValue;
            }
        }

        private void HorizontalScroll_ValueChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                ShowLeftArrow = uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value > 0;
                ShowRightArrow = uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value < uxHorizontalScrollBar.MaximumScrollValue;
            }
        }

        /// <summary>
        /// Hiding the bar clears both vertical flags whatever the Value is.
        /// </summary>
        private void VerticalScroll_VisibleChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                ShowTopArrow = uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value > 0;
                ShowBottomArrow = uxVerticalScrollBar.Visible && uxVerticalScrollBar.Value < uxVerticalScrollBar.MaximumScrollValue;
            }
        }

        private void HorizontalScroll_VisibleChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                ShowLeftArrow = uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value > 0;
                ShowRightArrow = uxHorizontalScrollBar.Visible && uxHorizontalScrollBar.Value < uxHorizontalScrollBar.MaximumScrollValue;
            }
        }

        /// <summary>
        /// Runs on the control's thread through SynchronizingObject. The screen mouse position is
        /// turned into client coordinates so it can be compared with the hot zones in Scroll.
        /// </summary>
        private void Timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            if (this.control == null)
            {
                return;
            }
            Point position = this.control.PointToClient(Control.MousePosition);
            this.Scroll(position);
        }
    }
}
