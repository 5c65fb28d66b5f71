/*
 * Wraps long tooltip text before showing it. Each SetToolTip and Show overload measures the text
 * in the system status font and, only if it is wider than MaxWidth, breaks it into lines at
 * spaces. MaxWidth here is this class's own value, separate from the base ToolTip's MaxWidth, and
 * starts at the primary screen's working-area width. A constructor flag mirrors the tooltip
 * window's layout for right-to-left use.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// This ToolTip component will fix the issue of the tooltip getting cut off.
    /// When the TooltipText gets to be too wide, it will insert a linebreak if possible.
    /// Additionally, we're overiding MaxWidth to ensure that the tooltip won't go off the working area
    /// </summary>
    internal class ToolTip : System.Windows.Forms.ToolTip
    {
        // See MSDN documentation for an explanation
        const int WS_EX_LAYOUTRTL = 0x400000;

        /// <summary>
        /// Read in CreateParams, so it takes effect when the tooltip window is created.
        /// </summary>
        private bool rightToLeft;
        
        /// <summary>
        /// Captured once when the instance is created; later display changes do not update it.
        /// </summary>
        private int maxWidth = Screen.PrimaryScreen.WorkingArea.Width;

        public ToolTip(bool rightToLeft)
        {
            this.rightToLeft = rightToLeft;
        }

        /// <summary>
        /// Hides the base property with new, so setting it affects only the wrapping checks in this
        /// class.
        /// </summary>
        new public int MaxWidth
        {
            [DebuggerStepThrough]
            get
            {
                return this.maxWidth;
            }
            [DebuggerStepThrough]
            set
            {
                this.maxWidth = value;
            }
        }

        new public void SetToolTip(Control control, string caption)
        {
            // Text that already fits is passed through unchanged; the Show overloads below apply
            // the same test.
            if (TextRenderer.MeasureText(caption, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                caption = InsertLineBreaks(caption);
            }

            base.SetToolTip(control, caption);            
        }

        public void Show(string text, IWin32Window window)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window);            
        }

        public void Show(string text, IWin32Window window, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window, duration);            
        }

        public void Show(string text, IWin32Window window, Point point)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window, point);            
        }

        public void Show(string text, IWin32Window window, int x, int y)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window, x, y);            
        }

        public void Show(string text, IWin32Window window, Point point, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window, point, duration);            
        }

        public void Show(string text, IWin32Window window, int x, int y, int duration)
        {
            if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > this.MaxWidth)
            {
                text = InsertLineBreaks(text);
            }

            base.Show(text, window, x, y, duration);            
        }
 

        /// <summary>
        /// Insert Line Breaks after each complete word.
        /// </summary>
        /// <param name="toolTipText">The ToolTip Text to insert line breaks</param>
        /// <returns>String with line breaks inserted.</returns>
        private string InsertLineBreaks(string toolTipText)
        {
            // Only spaces split words: runs of spaces collapse, and existing line breaks or tabs
            // stay inside their word.
            string[] tokens = toolTipText.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            Size[] tokenSizes = new Size[tokens.Length];

            for (int i = 0; i < tokens.Length; i++)
                tokenSizes[i] = TextRenderer.MeasureText(tokens[i], SystemFonts.StatusFont);

            int lineLength = 0;
            StringBuilder output = new StringBuilder(toolTipText.Length);
            // Greedy fill that sums word widths without counting spaces. With MaxWidth 100 and
            // words 40, 50 and 30 wide, the first two share a line (90) and the third starts a new
            // line at 30.
            for (int i = 0; i < tokens.Length; i++)
            {
                // A word wider than MaxWidth is never split and gets a line of its own. If the
                // first word already exceeds MaxWidth, the output begins with a line break.
                if (lineLength + tokenSizes[i].Width > this.MaxWidth)
                {
                    output.Append(Environment.NewLine);
                    lineLength = tokenSizes[i].Width;
                }
                else
                {
                    lineLength += tokenSizes[i].Width;
                }
                
                output.Append(tokens[i]);
                // Every word, including the last, is followed by one space.
                output.Append(" ");
            }

            return output.ToString();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                if (this.rightToLeft)
                {
                    // WS_EX_LAYOUTRTL mirrors the window's layout for right-to-left reading.
                    createParams.ExStyle |= WS_EX_LAYOUTRTL;
                }

                return createParams;
            }
        }

        private void InitializeComponent()
        {
        }
    }
}
