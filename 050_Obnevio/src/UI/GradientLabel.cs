/*
 * Paints a label's background as a linear gradient from BackColor to GradientColor, with an
 * optional one-pixel border. Each property setter stores its value and calls Invalidate only when
 * the value actually changes, so the next paint picks up the new look. OnPaintBackground reads
 * these fields; it falls back to the base background when the gradient is off or the label has no
 * area.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a label with a gradient background.
    /// </summary>
    public class GradientLabel : Label
    {
        /// <summary>
        /// Left at the enum's zero value, Horizontal, which matches the DefaultValue attribute on
        /// GradientMode.
        /// </summary>
        private LinearGradientMode gradientMode;
        private Color gradientColor = SystemColors.ControlLight;
        private Color borderColor = Color.Black;
        private bool useBorder = false;
        private bool useGradient = true;

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 0, 0")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the label has a border.
        /// </summary>
        [DefaultValue(false)]
        public bool BorderStyle
        {
            // This bool only switches the border drawn in OnPaintBackground on or off; BorderColor
            // supplies its colour.
            get
            {
                return useBorder;
            }
            set
            {
                if (useBorder != value)
                {
                    useBorder = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the label uses gradient.
        /// </summary>
        [DefaultValue(true)]
        public bool UseGradient
        {
            get
            {
                return useGradient;
            }
            set
            {
                if (useGradient != value)
                {
                    useGradient = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the second color used to create the gradient.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlLight")]
        public Color GradientColor
        {
            get
            {
                return gradientColor;
            }
            set
            {
                if (gradientColor != value)
                {
                    gradientColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color mode used to create the gradient.
        /// </summary>
        [DefaultValue(LinearGradientMode.Horizontal)]
        public LinearGradientMode GradientMode
        {
            get
            {
                return gradientMode;
            }
            set
            {
                if (gradientMode != value)
                {
                    gradientMode = value;
                    Invalidate();
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A gradient brush needs a non-empty rectangle, so a zero width or height skips the
            // gradient and paints the ordinary background instead.
            if (UseGradient && Height > 0 && Width > 0)
            {
                // The rectangle starts at the origin and spans the whole control size, so the
                // gradient runs edge to edge.
                var gradient = new Rectangle(new Point(), Size);

                using (var brush = new LinearGradientBrush(gradient, BackColor, GradientColor, GradientMode))
                {
                    e.Graphics.FillRectangle(brush, gradient);
                }
                // The border is drawn only inside the gradient branch, so with UseGradient off no
                // border appears.
                if (useBorder)
                {
                    using (var pen = new Pen(BorderColor))
                    {
                        // DrawRectangle with a one-pixel pen covers width plus one pixels, so one
                        // is subtracted: for a width of 100 the right edge lands on x=99, the last
                        // visible column.
                        e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, gradient.Width - 1, gradient.Height - 1));
                    }
                }
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }
    }
}
