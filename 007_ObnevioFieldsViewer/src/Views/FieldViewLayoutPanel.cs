/*
 * Stacks its visible child controls either top to bottom or left to right on every WinForms layout
 * pass. Vertical mode stretches each child across the panel's width and resizes the panel to the
 * stacked height. Horizontal mode only moves children along the x axis. The mode is fixed at
 * construction, and the scroll position returns to the origin after every pass.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    public class FieldViewLayoutPanel : Panel
    {
        private readonly bool isHorizontalLayout;
        /// <summary>
        /// When true, vertical layout narrows every child by
        /// SystemInformation.VerticalScrollBarWidth; horizontal layout ignores it.
        /// </summary>
        private readonly bool adjustForScrollbar;

        public FieldViewLayoutPanel(bool isHorizontalLayout = false, bool adjustForScrollbar= false)
        {
            InitializeComponent();

            Anchor = AnchorStyles.None;
            AutoSize = false;
            Dock = DockStyle.None;
            DoubleBuffered = true;

            this.isHorizontalLayout = isHorizontalLayout;
            this.adjustForScrollbar = adjustForScrollbar;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (isHorizontalLayout)
            {
                PerformHorizontalLayout();
            }
            else
            {
                PerformVerticalLayout();
            }
            // Runs after either layout mode, so any scrolled offset goes back to the top-left on
            // each pass.
            AutoScrollPosition = new Point(0, 0);
        }

        private void PerformVerticalLayout ()
        {
            int controlTop = 0;
            string text = Text;
                Helper.Trace("Begin {0}: Bounds: {1}, New Left: {2}", text, Bounds.ToString(), this.Margin.Left);
            // The panel sets its own x to its left margin on every vertical pass, which overrides
            // whatever x its parent gave it.
            Left = Margin.Left;
            foreach (Control c in Controls)
            {
                if (c.Visible)
                {
                    int newTop = controlTop + c.Margin.Top;
                    int newLeft = c.Margin.Left + Padding.Left;
                    // Example: a 300-pixel panel, child margins of 3 on each side, no padding and
                    // a 17-pixel scroll bar give a child width of 300 - 6 - 17 = 277.
                    int newWidth = Width - (c.Margin.Size.Width + Padding.Size.Width)
                        - (adjustForScrollbar ? SystemInformation.VerticalScrollBarWidth : 0);
                    if (c.Width != newWidth || c.Top != newTop || c.Left != newLeft)
                    {
                        Helper.Trace("Child FieldViewLayoutPanel: {0}, Bounds: {1}", c.Text, new Rectangle(newLeft, newTop, newWidth, c.Height).ToString());
                        // The height argument 0 has no effect because BoundsSpecified leaves out
                        // Height, so each child keeps its own height.
                        c.SetBounds(newLeft, newTop, newWidth, 0,
                          BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    }
                    // Padding.Top is never added, so the first visible child starts at its own top
                    // margin; hidden children add nothing to the total.
                    controlTop = newTop + c.Height + c.Margin.Bottom;
                }
            }
            if (Height != controlTop)
            {
                // The panel grows or shrinks to exactly the stacked height of its visible
                // children.
                Height = controlTop;
            }

            Helper.Trace("End {0}: Bounds: {1}", text, Bounds.ToString());
        }

        private void PerformHorizontalLayout()
        {
            int controlLeft = 0;
            Helper.Trace("Begin Horiz FVWLP: {0}, Bounds: {1}",
                Text, Bounds.ToString());

            foreach (Control c in Controls)
            {
                if (c.Visible)
                {
                    // Only Left is changed here; child tops and widths and the panel's own size
                    // stay as they are.
                    controlLeft += c.Margin.Left;
                    if (controlLeft != c.Left)
                    {
                        c.Left = controlLeft;
                        Helper.Trace("Child Horiz FVLP: {0}, Bounds: {1}",
                            c.Text, c.Bounds.ToString());
                    }
                    controlLeft += c.Width + c.Margin.Right;
                }
            }
            Helper.Trace("End Horiz FVWLP: {0}, Bounds: {1}",
                Text, Bounds.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private IContainer components;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
