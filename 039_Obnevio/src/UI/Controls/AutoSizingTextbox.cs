using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A multi-line text box that, with AutoSizeHeight, grows and shrinks to the height of its
    /// wrapped text, up to MaximumHeight (0 for no limit).
    /// </summary>
    public class AutoSizingTextbox : SelneDorBox
    {
        private bool autoSizeHeight = true;
        private int maximumHeight;

        public AutoSizingTextbox()
        {
            Multiline = true;
            WordWrap = true;
            ScrollBars = ScrollBars.None;
        }

        [DefaultValue(true)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                FitHeight();
            }
        }

        [DefaultValue(0)]
        public int MaximumHeight
        {
            get { return maximumHeight; }
            set
            {
                maximumHeight = value;
                FitHeight();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }

        private void FitHeight()
        {
            // Before the control has a width there is nothing to wrap against, so the height is
            // left alone.
            if (!autoSizeHeight || Width <= 0)
            {
                return;
            }
            // Empty text is measured as one space so an empty box keeps the height of one line.
            string text = string.IsNullOrEmpty(Text) ? " " : Text;
            Size measured = TextRenderer.MeasureText(text, Font, new Size(ClientSize.Width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            // The border is added back; with the text measuring 45, a Height of 24 and a client
            // height of 20, the result is 45 + 4 + 2 = 51.
            int height = measured.Height + (Height - ClientSize.Height) + 2;
            // A MaximumHeight of zero or below means no limit.
            if (maximumHeight > 0 && height > maximumHeight)
            {
                height = maximumHeight;
            }
            // Setting Height raises OnSizeChanged, which calls this again; skipping an equal
            // height ends that loop.
            if (height != Height)
            {
                Height = height;
            }
        }
    }
}
