/*
 * A WinForms control that draws its Text on a single line inside an optional border, and when a
 * path is too wide it replaces the middle of the path with an ellipsis. Resize, text and font
 * changes, and border changes all rerun an overflow check before repainting. That check measures
 * the text with the same format flags used for painting, and it shows the full text as a tooltip
 * only while the text does not fit. TextBounds is shared by painting and measuring, so padding and
 * border shrink both in the same way. Alignment flags come from TextAlign and are mirrored for
 * right-to-left layouts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace Obnevio.UI
{
    /// <summary>
    /// Displays a path with ellipses in the middle if the path is too long.
    /// </summary>
    public class FilePathLabel : Control
    {
        private BorderStyle borderStyle;
        private ToolTip uxToolTip;
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private bool useVisualStyles = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePathLabel"/> class.
        /// </summary>
        public FilePathLabel()
        {
            // UserPaint makes the control draw itself through OnPaint and OnPaintBackground
            // instead of relying on system drawing.
            SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Gets or sets the location of the text within the label.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines the location of the text within the label.")]
        [DefaultValue(ContentAlignment.TopLeft)]
        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }

            set
            {
                if (textAlign != value)
                {
                    textAlign = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label has a visible border.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines if the label has a visible border.")]
        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }

            set
            {
                if (borderStyle != value)
                {
                    borderStyle = value;
                    // A border trims one pixel from each side of TextBounds, so text that fit
                    // before may now overflow; the check must run before the repaint.
                    UpdateWhetherTextIsElipsed();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use visual styles (if supported) for painting.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool UseVisualStyles
        {
            get
            {
                return useVisualStyles;
            }

            set
            {
                if (useVisualStyles != value)
                {
                    useVisualStyles = value;
                    Invalidate();
                }
            }
        }

        private TextFormatFlags TextFormatFlags
        {
            get
            {
                // PathEllipsis keeps the start and end of the path and drops the middle. Because
                // painting and measuring both use this property, the tooltip decision matches what
                // is drawn.
                return TextFormatFlags.PathEllipsis |
                    TextFormatFlags.SingleLine |
                    TextFormatFlags.WordBreak |
                    TextFormatFlags.LeftAndRightPadding | GetAlignmentFlags();
            }
        }

        private ToolTip ToolTip
        {
            get
            {
                if (uxToolTip == null)
                {
                    // The tooltip is created on first need, so a label whose text always fits
                    // never allocates one; later code uses uxToolTip?. because the field may still
                    // be null.
                    uxToolTip = new ToolTip(RightToLeft == RightToLeft.Yes);
                }

                return uxToolTip;
            }
        }

        private Rectangle TextBounds
        {
            get
            {
                // For example, a 200x20 control with a padding of 3 on every side gives
                // (3,3,194,14), and any border then shrinks this to (4,4,192,12).
                Rectangle r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);

                // Both border styles trim one pixel per side, matching the one-pixel frame that
                // OnPaintBackground draws.
                if (BorderStyle == BorderStyle.Fixed3D)
                {
                    r.Inflate(-1, -1);
                }
                else if (BorderStyle == BorderStyle.FixedSingle)
                {
                    r.Inflate(-1, -1);
                }

                return r;
            }
        }

        /// <inheritdoc />
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (BorderStyle == BorderStyle.Fixed3D)
            {
                if (TextBoxRenderer.IsSupported && UseVisualStyles)
                {
                    // The themed text-box frame is drawn across the whole control, and the
                    // interior is then refilled one pixel in so that BackColor shows inside the
                    // frame.
                    TextBoxRenderer.DrawTextBox(e.Graphics, new Rectangle(0, 0, Width, Height), TextBoxState.Normal);

                    // A custom color needs a brush that is created and disposed here, while a
                    // system color uses the shared SystemBrushes brush, which is not disposed.
                    if (!BackColor.IsSystemColor)
                    {
                        using (Brush backgroundBrush = new SolidBrush(BackColor))
                        {
                            e.Graphics.FillRectangle(backgroundBrush, 1, 1, Width - 2, Height - 2);
                        }
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.FromSystemColor(BackColor), 1, 1, Width - 2, Height - 2);
                    }
                }
                else
                {
                    ControlPaint.DrawBorder3D(e.Graphics, 0, 0, Width, Height, Border3DStyle.Sunken);
                }
            }
            else if (BorderStyle == BorderStyle.FixedSingle)
            {
                // Width - 1 and Height - 1 are used because DrawRectangle's outline reaches one
                // pixel past the right and bottom edges; a full-size rectangle would clip those
                // two sides.
                Rectangle borderRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                e.Graphics.DrawRectangle(Pens.Black, borderRectangle);
            }
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new width can change whether the text fits.
            UpdateWhetherTextIsElipsed();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateWhetherTextIsElipsed();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateWhetherTextIsElipsed();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Text is clipped to TextBounds, and with PathEllipsis the middle is shortened rather
            // than the end being cut.
            TextRenderer.DrawText(e.Graphics, Text, Font, TextBounds, ForeColor, TextFormatFlags);
        }

        private void UpdateWhetherTextIsElipsed()
        {
            const int safeWidthMargin = 6; // WHY: text measuring is not 100% accurate and we want a little something on the right hand size to avoid ellipses triggering prematurely.
            // Measuring against an unbounded size gives the natural single-line width. For
            // example, with 190 px of text and a 6 px margin the total is 196, which exceeds a
            // bound width of 192, so the tooltip is set.
            if (TextRenderer.MeasureText(Text, Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags).Width + safeWidthMargin > TextBounds.Width)
            {
                // Setting the tooltip on every overflowing check replaces the old text, so the
                // tooltip follows changes to Text.
                ToolTip.SetToolTip(this, Text);
            }
            else
            {
                // Clears the tooltip text when the text fits; ?. covers the case where no tooltip
                // was ever created.
                uxToolTip?.RemoveAll();
            }
        }

        private TextFormatFlags GetAlignmentFlags()
        {
            TextFormatFlags flags = TextFormatFlags.Default;
            // Under right-to-left, Left and Right alignments swap, so TopLeft is drawn
            // right-aligned.
            bool isRightToLeft = RightToLeft == RightToLeft.Yes;

            switch (textAlign)
            {
                case ContentAlignment.BottomCenter:
                    flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    flags = TextFormatFlags.Bottom | (isRightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;
                case ContentAlignment.BottomRight:
                    flags = TextFormatFlags.Bottom | (isRightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;
                case ContentAlignment.MiddleCenter:
                    flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleLeft:
                    flags = TextFormatFlags.VerticalCenter | (isRightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;
                case ContentAlignment.MiddleRight:
                    flags = TextFormatFlags.VerticalCenter | (isRightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;
                case ContentAlignment.TopCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopLeft:
                    // TextFormatFlags.Default adds no bits, so the top rows set no vertical flag
                    // and top alignment applies.
                    flags = TextFormatFlags.Default | (isRightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left);
                    break;
                case ContentAlignment.TopRight:
                    flags = TextFormatFlags.Default | (isRightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right);
                    break;
            }

            // Adds right-to-left reading order on top of the mirrored alignment chosen above.
            if (isRightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            return flags;
        }
    }
}
