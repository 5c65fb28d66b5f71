/*
 * Label used as the progress cell's editor. It shows the status as its text and fills its
 * background with a bar in ProgressColor whose width follows the progress percentage. Setting
 * Value updates the text and repaints, and OnPaintBackground redraws the bar from the current
 * value each time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Base;

namespace Obnevio.UI
{
    internal sealed class DataGridViewBackgroundProgressControl : Label
    {
        /*        PRIVATE */
        private DataGridViewProgressInformation currentValue;
        /// <summary>
        /// Always built from progessColor; it is replaced, and the old brush disposed, whenever
        /// ProgressColor is set.
        /// </summary>
        private Brush brush;

        private Color progessColor = SystemColors.ControlLightLight;


        public DataGridViewBackgroundProgressControl()
        {
            this.brush = new SolidBrush(this.progessColor);
        }

        [Bindable(true)]
        public DataGridViewProgressInformation Value
        {
            get
            {
                return this.currentValue;
            }
            set
            {
                if (value != null)
                {
                    this.currentValue = value;
                    Text = currentValue.Status;
                }
                else
                {
                    // Setting null swaps the object held before for a blank one (progress -1, no
                    // status); the old one may be the instance a cell still holds, so it is left
                    // as it is.
                    if (this.currentValue != null)
                    {
                        this.currentValue = new DataGridViewProgressInformation();
                    }
                    Text = null;
                }
                // Repaints so the background bar reflects the new progress, not only the new text.
                Invalidate();
            }
        }

        public Color ProgressColor
        {
            get
            {
                return this.progessColor;
            }
            set
            {
                // The new brush is in place before the old one is disposed, so the field never
                // refers to a disposed brush.
                Brush tmpBrush = this.brush;
                this.brush = new SolidBrush(value);
                this.progessColor = value;
                if (tmpBrush != null)
                {
                    tmpBrush.Dispose();
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // Having no value gives -1 percent, which makes a negative width; values over 100 are
            // clamped to the full width.
            float progress = (this.currentValue != null) ? this.currentValue.Progress : -1.0F;
            if (progress > 100.0f)       // percent is larger than 100
            {
                progress = 100.0f;
            }

            bool isLeftToRight = this.RightToLeft == RightToLeft.No;
            Rectangle clientRectangle = ClientRectangle;
            Size size = clientRectangle.Size;
            progress /= 100.0F;
            progress *= size.Width;
            // For example, 25 percent of a 200-pixel label is 50 pixels. Left to right, the bar
            // spans x 0 to 50; right to left, it starts at 150, so it grows from the right edge.
            float x = (isLeftToRight) ? 0 : (size.Width - progress);
            RectangleF rect = new RectangleF(x, clientRectangle.Top, progress, clientRectangle.Height);
            pevent.Graphics.FillRectangle(this.brush, rect);
        }

    }
}
