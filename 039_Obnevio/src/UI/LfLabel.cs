/*
 * LfLabel is a Label that, while UseCustomPainting is on, paints itself in OnPaint; otherwise the
 * base Label paints it. The custom path fills the back color, draws the Image inside the padded
 * bounds, then draws the text in one of two ways. With UseCompatibleTextRendering it uses GDI+
 * DrawString with a StringFormat from CreateStringFormat. Without it, TextRenderer draws the text
 * with flags from CreateTextFormatFlags, which builds them through CreateTextFormatFlags2 and the
 * GDI alignment helpers and then drops word breaking when the text fits. Disabled text takes a
 * color from DisabledColor in the GDI+ path, and GrayText or a visual-style text color in the
 * TextRenderer path.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.Drawing;
using Obnevio.UI;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace Obnevio.UI
{
    // renders labels with proper back and fore colors
    [NotLocalizable()]
    public class LfLabel : Label
    {
        /// <summary>
        /// Shared by every instance; only its class name and part are read in OnPaint, to build a
        /// renderer whose text color replaces GrayText for disabled text when visual styles are
        /// supported.
        /// </summary>
        private static VisualStyleElement element = VisualStyleElement.Button.CheckBox.UncheckedNormal;

        /// <summary>
        /// Starts false, so a new label paints through the base Label until this is set.
        /// </summary>
        private bool useCustomPainting;

        [DefaultValue(false)]
        public bool UseCustomPainting
        {
            get { return useCustomPainting; }
            set
            {
                // Invalidating only on a real change avoids a repaint when the same value is
                // assigned again.
                if (useCustomPainting != value)
                {
                    useCustomPainting = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Walks from this label up the parent chain and returns the first BackColor with nonzero
        /// alpha. Example: a transparent label in a Panel with an empty back color, inside a form
        /// with an opaque color, returns the form's color. If the chain ends without an opaque
        /// color, SystemColors.Control is used.
        /// </summary>
        private Color DisabledColor
        {
            get
            {
                Color retVal = this.BackColor;
                if (retVal.A == 0)
                {
                    // Control containers such as GroupBox and Panel
                    // have back color of Color.Empty and need additional logic
                    Control parent = this.Parent;
                    while (retVal.A == 0)
                    {
                        if (parent == null)
                        {
                            // The root was reached without an opaque color, so the loop stops
                            // here.
                            retVal = SystemColors.Control;
                            break;
                        }
                        else
                        {
                            retVal = parent.BackColor;
                            parent = parent.Parent;
                        }
                    }
                }
                return retVal;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (UseCustomPainting)
            {

                // SystemBrushes.Control is a shared system brush and is not disposed. Any other
                // color gets its own brush, which the using block disposes after the fill.
                if (this.BackColor == SystemColors.Control)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, this.Width, this.Height);
                }
                else
                {
                    using (Brush customBackColorBrush = new SolidBrush(this.BackColor))
                    {
                        e.Graphics.FillRectangle(customBackColorBrush, 0, 0, this.Width, this.Height);
                    }
                }

                Color foreColor;  // cache for text color
                TextFormatFlags flags;

                // The text and image area is the client area less Padding. Example: a 100x20
                // client area with Padding 2 on each side gives (2, 2, 96, 16).
                Rectangle bounds = this.ClientRectangle;
                bounds.X += this.Padding.Left;
                bounds.Y += this.Padding.Top;
                bounds.Width -= this.Padding.Horizontal;
                bounds.Height -= this.Padding.Vertical;

                // rendering
                if (this.Image != null)
                {
                    // RtlTranslateAlignment mirrors the image alignment when the label is
                    // right-to-left, so the image follows the text direction.
                    this.DrawImage(e.Graphics, this.Image, bounds, this.RtlTranslateAlignment(this.ImageAlign));
                }

                // if Enabled is false, foreground color will not be rendered
                foreColor = this.Enabled ? this.ForeColor : this.DisabledColor;

                // This branch draws with GDI+ and a StringFormat; the else branch uses GDI through
                // TextRenderer with TextFormatFlags.
                if (this.UseCompatibleTextRendering)
                {
                    // CreateStringFormat returns a new StringFormat on each call, so it is
                    // disposed here after drawing.
                    using (StringFormat stringformat = this.CreateStringFormat())
                    {
                        if (this.Enabled)
                        {
                            using (Brush foreColorBrush = new SolidBrush(foreColor))
                            {
                                e.Graphics.DrawString(this.Text, this.Font, foreColorBrush, bounds, stringformat);
                            }
                        }
                        else
                        {
                            // In this path, disabled text is drawn by DrawStringDisabled using the
                            // color DisabledColor found up the parent chain.
                            ControlPaint.DrawStringDisabled(e.Graphics, this.Text, this.Font, foreColor, bounds, stringformat);
                        }
                    }
                }
                else
                {
                    // These flags have already had word breaking removed when the text fits on one
                    // line.
                    flags = this.CreateTextFormatFlags();
                    //
                    // TextRenderer also uses flags highest byte
                    // therefore, assigning non-zero value to upper-byte
                    // will break rendering
                    // 
                    if (this.Enabled)
                    {
                        TextRenderer.DrawText(e.Graphics, this.Text, this.Font, bounds, foreColor, flags);
                    }
                    else
                    {
                        // for disabled state, always use the GrayText system color
                        Color disabledForeColor = SystemColors.GrayText;
                        // With visual styles unavailable, the GrayText value set above is kept.
                        if (VisualStyleRenderer.IsSupported)
                        {
                            // A renderer is built on each disabled paint from the shared element's
                            // class and part, with state 4.
                            VisualStyleRenderer renderer = new VisualStyleRenderer(LfLabel.element.ClassName, LfLabel.element.Part, 4);
                            disabledForeColor = renderer.GetColor(ColorProperty.TextColor);
                        }
                        TextRenderer.DrawText(e.Graphics, this.Text, this.Font, bounds, disabledForeColor, flags);
                    }
                }
            }
            else
            {
                // With custom painting off, the standard Label drawing is used unchanged.
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Gets the base flags, then clears WordBreak and TextBoxControl when the text's
        /// unconstrained width fits the width left after borders and padding. Example: a label 100
        /// wide with 4 of borders and padding leaves 96. Text measuring 80 loses the word-break
        /// flags, while text measuring 120 keeps them.
        /// </summary>
        private TextFormatFlags CreateTextFormatFlags()
        {
            Size proposedSize = this.Size - this.GetBordersAndPadding();

            // AutoEllipsis ( like the '...' )
            // The text will be trimmed with an ellipsis ('...')
            // if it does not fit in the label.
            // RightToLeft
            // Set the display/reading order

            TextFormatFlags flags = this.CreateTextFormatFlags2();

            if (!this.TextRequiresWordBreak(this.Text, this.Font, proposedSize, flags))
            {
                flags &= ~(TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            }

            return flags;
        }

        /// <summary>
        /// Adds border allowances to Padding.Size. With compatible rendering these are fixed
        /// amounts. Example: Padding 3 on every side and a FixedSingle border give (6+2, 6+6) = (8,
        /// 12). Otherwise the non-client size from SizeFromClientSize(Size.Empty) is added, plus
        /// 2x2 more for Fixed3D.
        /// </summary>
        private Size GetBordersAndPadding()
        {
            Size extraSize = this.Padding.Size;
            if (this.UseCompatibleTextRendering)
            {
                if (this.BorderStyle != BorderStyle.None)
                {
                    extraSize.Height += 6;
                    extraSize.Width += 2;
                }
                else
                {
                    extraSize.Height += 3;
                }
            }
            else
            {
                extraSize += this.SizeFromClientSize(Size.Empty);
                if (this.BorderStyle == BorderStyle.Fixed3D)
                {
                    extraSize += new Size(2, 2);
                }
            }
            return extraSize;
        }

        /// <summary>
        /// Always includes TextBoxControl and WordBreak, which CreateTextFormatFlags may remove
        /// later. Adds EndEllipsis for AutoEllipsis and RightToLeft for right-to-left labels. When
        /// UseMnemonic is off, NoPrefix makes '&amp;' draw literally; when it is on but keyboard
        /// cues are hidden, HidePrefix hides the underline.
        /// </summary>
        private TextFormatFlags CreateTextFormatFlags2()
        {
            //
            // Setting the content alignment
            // calling RtlTranslateContent because
            // TranslateAlignmentForGDI method is looking for default values
            // and will not work for RTL
            //
            ContentAlignment align = this.RtlTranslateContent(this.TextAlign);
            TextFormatFlags flags =
                TextFormatFlagsForAlignmentGDI(align) |
                TextFormatFlags.TextBoxControl |
                TextFormatFlags.WordBreak;

            if (this.AutoEllipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }

            if (this.RightToLeft == RightToLeft.Yes)
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            if (!this.UseMnemonic)
            {
                flags |= TextFormatFlags.NoPrefix;
            }
            else if (!this.ShowKeyboardCues)
            {
                flags |= TextFormatFlags.HidePrefix;
            }

            return flags;
        }

        /// <summary>
        /// Combines the vertical and horizontal flags. Default is zero, so TopLeft adds nothing and
        /// text starts at the top left.
        /// </summary>
        private static TextFormatFlags TextFormatFlagsForAlignmentGDI(ContentAlignment align)
        {
            return TextFormatFlags.Default |
                TranslateAlignmentForGDI(align) |
                TranslateLineAlignmentForGDI(align);
        }

        /// <summary>
        /// Maps the row of the alignment to a vertical flag: the bottom row gives Bottom, the
        /// middle row gives VerticalCenter, and the top row gives Default, which means top.
        /// </summary>
        private static TextFormatFlags TranslateAlignmentForGDI(ContentAlignment align)
        {
            if (align == ContentAlignment.BottomCenter || align == ContentAlignment.BottomLeft || align == ContentAlignment.BottomRight)
            {
                return TextFormatFlags.Bottom;
            }
            if (align == ContentAlignment.MiddleCenter || align == ContentAlignment.MiddleLeft || align == ContentAlignment.MiddleRight)
            {
                return TextFormatFlags.VerticalCenter;
            }
            return TextFormatFlags.Default;
        }

        /// <summary>
        /// Maps the column of the alignment to a horizontal flag: the right column gives Right, the
        /// center column gives HorizontalCenter, and the left column gives Default, which means
        /// left.
        /// </summary>
        private static TextFormatFlags TranslateLineAlignmentForGDI(ContentAlignment align)
        {
            if (align == ContentAlignment.BottomRight || align == ContentAlignment.MiddleRight || align == ContentAlignment.TopRight)
            {
                return TextFormatFlags.Right;
            }
            if (align == ContentAlignment.BottomCenter || align == ContentAlignment.MiddleCenter || align == ContentAlignment.TopCenter)
            {
                return TextFormatFlags.HorizontalCenter;
            }
            return TextFormatFlags.Default;
        }

        // text that requires line breaks
        private bool TextRequiresWordBreak(string text, Font font, Size size, TextFormatFlags flags)
        {
            // The measuring box is unbounded, so no wrapping happens while measuring. The width
            // returned is the text's natural width, which is then compared with the space
            // available.
            return TextRenderer.MeasureText(text, font, new Size(Int32.MaxValue, Int32.MaxValue), flags).Width > size.Width;
        }

        /// <summary>
        /// GDI+ horizontal alignment: the right column is Far, the center column is Center, and the
        /// left column is Near.
        /// </summary>
        private static StringAlignment TranslateAlignment(ContentAlignment align)
        {
            if (align == ContentAlignment.BottomRight || align == ContentAlignment.MiddleRight || align == ContentAlignment.TopRight)
            {
                return StringAlignment.Far;
            }
            if (align == ContentAlignment.BottomCenter || align == ContentAlignment.MiddleCenter || align == ContentAlignment.TopCenter)
            {
                return StringAlignment.Center;
            }
            return StringAlignment.Near;
        }

        /// <summary>
        /// GDI+ vertical alignment: the bottom row is Far, the middle row is Center, and the top
        /// row is Near.
        /// </summary>
        private static StringAlignment TranslateLineAlignment(ContentAlignment align)
        {
            if (align == ContentAlignment.BottomCenter || align == ContentAlignment.BottomLeft || align == ContentAlignment.BottomRight)
            {
                return StringAlignment.Far;
            }
            if (align == ContentAlignment.MiddleCenter || align == ContentAlignment.MiddleLeft || align == ContentAlignment.MiddleRight)
            {
                return StringAlignment.Center;
            }
            return StringAlignment.Near;
        }

        /// <summary>
        /// Returns a new StringFormat that the caller must dispose; OnPaint does so with a using
        /// block.
        /// </summary>
        private StringFormat CreateStringFormat()
        {
            StringFormat stringFormat = new StringFormat();

            stringFormat.Alignment = TranslateAlignment(this.TextAlign);
            stringFormat.LineAlignment = TranslateLineAlignment(this.TextAlign);

            if (this.RightToLeft == RightToLeft.Yes)
            {
                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            if (this.AutoEllipsis)
            {
                // LineLimit shows only whole lines, and EllipsisCharacter trims the last visible
                // line with an ellipsis when the text overflows.
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
            }

            // The three HotkeyPrefix cases follow the same UseMnemonic and ShowKeyboardCues rules
            // as the NoPrefix and HidePrefix flags in the TextRenderer path.
            if (!this.UseMnemonic)
            {
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            }
            else if (this.ShowKeyboardCues)
            {
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            }
            else
            {
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            }

            if (this.AutoSize)
            {
                // For an auto-sized label, trailing spaces count toward the measured and laid-out
                // text.
                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }

            return stringFormat;
        }
    }
}
