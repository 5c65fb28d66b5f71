/*
 * Holds the settings for printing text: alignment, font and colour for the body, plus an optional
 * title with its own font, colour and padding, a flag for repeating it on every page, and a
 * right-to-left flag. Each property reads and writes one backing field. Only the two font setters
 * validate input.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Obnevio.UI.Printing
{
    public class TextPrintOptions
    {
        private HorizontalAlignment alignment = HorizontalAlignment.Left;
        /// <summary>
        /// The starting value is the system default font. The Font setter refuses null, so this
        /// field cannot be set to null through the property.
        /// </summary>
        private Font font = SystemFonts.DefaultFont;
        private Color textColor = Color.Black;

        /// <summary>
        /// Starts empty. The Title setter has no null check, unlike the font setters.
        /// </summary>
        private string title = string.Empty;
        private Font titleFont = SystemFonts.CaptionFont;
        private Color titleColor = Color.Black;
        /// <summary>
        /// Padding.Empty gives zero space on all four sides of the title until a value is assigned.
        /// </summary>
        private Padding titlePadding = Padding.Empty;
        private bool drawTitleOnEveryPage = false;
        private bool rightToLeft = false;

        public HorizontalAlignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                // A null font throws ArgumentNullException before the assignment, so the previous
                // font stays in place.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.font = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                this.textColor = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public Font TitleFont
        {
            get
            {
                return this.titleFont;
            }
            set
            {
                // This is the same guard as in Font, so a failed set leaves the current title font
                // unchanged.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                this.titleFont = value;
            }
        }

        public Color TitleColor
        {
            get
            {
                return this.titleColor;
            }
            set
            {
                this.titleColor = value;
            }
        }

        /// <summary>
        /// Padding is a struct, so the getter hands back a copy. Assign a whole Padding value to
        /// change the stored padding.
        /// </summary>
        public Padding TitlePadding
        {
            get
            {
                return this.titlePadding;
            }
            set
            {
                this.titlePadding = value;
            }
        }

        public bool DrawTitleOnEveryPage
        {
            get
            {
                return this.drawTitleOnEveryPage;
            }
            set
            {
                this.drawTitleOnEveryPage = value;
            }
        }

        public bool RightToLeft
        {
            get
            {
                return this.rightToLeft;
            }
            set
            {
                this.rightToLeft = value;
            }
        }
    }
}
