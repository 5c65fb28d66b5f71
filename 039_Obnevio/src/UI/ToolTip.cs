namespace Obnevio.UI
{
    using System;
    using System.Drawing;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Obnevio.Project;

    /// <summary>
    /// Inherits System.Windows.Forms.ToolTip and adds some missing functionality.
    /// Use this class as normal.
    /// Added methods:
    ///  GetToolTipSize(text, title)
    ///  GetToolTipLocation(control, mouseLocation, text, title)
    /// </summary>
    public class ToolTip : System.Windows.Forms.ToolTip
    {
        // The control's style bits specifying the window layout. [MSDN]
        private const int LAYOUTRTL = 0x400000;    // Right to left vs left to right.

        // This is used to screen captions for excessively long words that can't be automatically wrapped.
        private int maxWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
        /// <summary>
        /// Fixed at construction and has no setter. CreateParams reads it when the window handle is
        /// created, so the layout direction cannot change later.
        /// </summary>
        private bool rightToLeft = false;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolTip(bool rightToLeft)
        {
            this.rightToLeft = rightToLeft;
        }

        /// <summary>
        /// A tooltip laid out in the reading direction of the user interface culture.
        /// </summary>
        public ToolTip()
            : this(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Width in pixels above which SetToolTip and the Show overloads insert line breaks. It
        /// defaults to the primary screen's working-area width at construction, and a change
        /// affects only later calls.
        /// </summary>
        public int MaxWidth
        {
            [DebuggerStepThrough]
            get { return maxWidth; }
            [DebuggerStepThrough]
            set { maxWidth = value; }
        }

        public bool RightToLeft
        {
            get { return rightToLeft; }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (rightToLeft)
                {
                    // Setting the layout bit in the extended style mirrors the whole tooltip
                    // window, not just its text.
                    cp.ExStyle |= LAYOUTRTL;
                }

                return cp;
            }
        }

        #endregion

        #region Static

        /// <summary>
        /// Returns the rough size for a window with the given caption and title, allowing for window decorations.
        /// </summary>
        public static Size GetToolTipSize(string text, string title = null, int maxWidth = int.MaxValue)
        {
            Size toolTipSize;
            var measureSize = TextRenderer.MeasureText(text, SystemFonts.StatusFont);
            // Breaks are inserted only when the single-line width exceeds maxWidth. With the
            // default int.MaxValue the text is never pre-broken, and the word-break measure below
            // wraps within the same limit.
            if (measureSize.Width > maxWidth)
            {
                text = text.InsertLineBreaks(maxWidth, SystemFonts.StatusFont);
            }

            //Bug 34762
            // size computed here is not exactly the size when the tooltip is drawn
            toolTipSize = TextRenderer.MeasureText(text, SystemFonts.StatusFont,
                new Size(maxWidth, int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            // Padding on each side. With visual styles, a 100x15 text and no title gives 3+99+3 =
            // 105 by 3+15+4+3 = 25.
            int offset = Application.RenderWithVisualStyles ? 3 : 0; // this is computed guessing the space the tooltip draws and may need to be adjusted

            // don't adjust for caption because ToolTipIcon will be none
            if (!String.IsNullOrEmpty(title))
            {
                // The bold title font is created per call and disposed here.
                using (var titleFont = new Font(SystemFonts.StatusFont, FontStyle.Bold))
                {
                    var titleSize = TextRenderer.MeasureText(title, titleFont,
                        new Size(int.MaxValue, titleFont.Height), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);

                    // With a title, the width is the wider of text-minus-one and title, and the
                    // heights stack. For example, text 100x15 and title 80x16 give 3+99+3 = 105 by
                    // 3+15+16+3 = 37.
                    toolTipSize = new Size(offset + Math.Max(toolTipSize.Width - 1, titleSize.Width) + offset,   // there seems to be a bug in MeasureText(). almost always add -1 (at least for English text)
                        offset + toolTipSize.Height + titleSize.Height + offset);
                }
            }
            else
            {
                // Only the untitled size adds the extra 4 to the height.
                return new Size(offset + toolTipSize.Width - 1 + offset, offset + toolTipSize.Height + 4 + offset);    // there seems to be a bug in MeasureText(). almost always add -1 (at least for English text)
            }
            return toolTipSize;
        }

        /// <summary>
        /// Returns a point for placing a tooltip given a tooltip's caption and title, taking into account the tooltip size,
        /// screen size and the current mouse cursor size.
        /// </summary>
        public static Point GetToolTipLocation(Control control, Point mouseLocation, string text, string title = null,
            int maxWidth = int.MaxValue, bool adjustForCursorSize = true)
        {
            Size toolTipSize = GetToolTipSize(text, title, maxWidth);

            return GetToolTipLocation(control, mouseLocation, toolTipSize, adjustForCursorSize);
        }

        /// <summary>
        /// Returns a point for placing a tooltip given a tooltip's size, and taking into account the tooltip size,
        /// screen size and the current mouse cursor size.
        /// </summary>
        public static Point GetToolTipLocation(Control control, Point mouseLocation, Size toolTipSize, bool adjustForCursorSize = true)
        {
            int x = mouseLocation.X;
            int y = mouseLocation.Y;
            if (adjustForCursorSize)
            {
                // Moves the tooltip down by 21 so it starts below the cursor rather than under it.
                y += 21;
            }

            // If mirrored, subtract the tooltip width from the mouse position otherwise right aligned controls would display the tooltip far to the right, away from the mouse.
            if (control.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // The tooltip's right edge is placed at the mouse. With cursor adjustment it is
                // then shifted 12 back to the right.
                x -= toolTipSize.Width;
                if (adjustForCursorSize)
                {
                    x += 12;
                }
            }

            // Bounds are checked in screen coordinates so that they can be kept on a screen.
            Point screenPoint = ConvertToScreen(control, x, y);
            Form form = control.FindForm();
            // A control with no form passes a null screen.
            var screen = form != null ? FormExtensions.FindClosestScreen(form.Bounds) : null;
            var toolTipBounds = FormExtensions.GetValidWindowBounds(new Rectangle(screenPoint, toolTipSize), screen);

            // Returned in the control's client coordinates, the same frame as the point overloads
            // of Show.
            return ConvertToClient(control, toolTipBounds.Location);
        }

        #endregion

        #region Set

        /// <summary>
        /// Sets a tool tip for the given control.
        /// </summary>
        public void SetToolTip(Control control, string caption)
        {
            // Text that fits on one line is passed through unchanged.
            if (TextRenderer.MeasureText(caption, SystemFonts.StatusFont).Width > MaxWidth)
            {
                caption = InsertLineBreaks(caption);
            }

            base.SetToolTip(control, caption);
        }

        #endregion

        #region Show

        /// <summary>
        /// Show the ToolTip with the given text.
        /// </summary>
        public new void Show(string text, IWin32Window window)
        {
            // Every Show overload repeats this wrap rule before delegating. They hide rather than
            // override the base methods, so a call through a System.Windows.Forms.ToolTip
            // reference skips the wrapping.
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window);
        }

        /// <summary>
        /// Show the ToolTip with the given text for a set duration of time.
        /// </summary>
        public new void Show(string text, IWin32Window window, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window, duration);
        }

        /// <summary>
        /// Display the tool tip at the given point relative to the given control.
        /// </summary>
        public new void Show(string text, IWin32Window window, Point point)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window, point);
        }

        /// <summary>
        /// Display the tool tip at the given point relative to the given control.
        /// </summary>
        public new void Show(string text, IWin32Window window, int x, int y)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window, x, y);
        }

        /// <summary>
        /// Show the ToolTip at the given location relative to the given control, and hide it after a set duration of time.
        /// </summary>
        public new void Show(string text, IWin32Window window, Point point, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window, point, duration);
        }

        /// <summary>
        /// Show the ToolTip at the given location relative to the given control, and hide it after a set duration of time.
        /// </summary>
        public new void Show(string text, IWin32Window window, int x, int y, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
            {
                text = InsertLineBreaks(text);
            }
            base.Show(text, window, x, y, duration);
        }

        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Insert line breaks if the ToolTip text exceeds set max width.
        /// </summary>
        private string InsertLineBreaks(string toolTipText)
        {
            // Uses this instance's MaxWidth, unlike the static GetToolTipSize, which takes the
            // limit as a parameter.
            return toolTipText.InsertLineBreaks(this.MaxWidth, SystemFonts.StatusFont);
        }
        /// <summary>
        /// A mirrored control maps through its parent using its Left/Top offset, so it must have a
        /// Parent.
        /// </summary>
        private static Point ConvertToScreen(Control control, int x, int y)
        {
            if (control.IsMirrored)
            {
                return control.Parent.PointToScreen(new Point(x + control.Left, y + control.Top));
            }
            else
            {
                return control.PointToScreen(new Point(x, y));
            }
        }
        /// <summary>
        /// Inverse of ConvertToScreen. It applies the same mirrored/parent rule, so a round trip
        /// returns the original point.
        /// </summary>
        private static Point ConvertToClient(Control control, Point point)
        {
            if (control.IsMirrored)
            {
                Point p = control.Parent.PointToClient(point);
                return new Point(p.X - control.Left, p.Y - control.Top);
            }
            else
            {
                return control.PointToClient(point);
            }
        }

        #endregion

    }
}
