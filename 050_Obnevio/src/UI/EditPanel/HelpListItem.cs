/*
 * Holds one help entry with optional title, body and example text and an optional example link,
 * and measures and paints it. GetHeight measures each non-empty part at a given width, caches the
 * sizes and adds Spacing between parts that are present. Draw paints the parts at those cached
 * heights and returns the y below the last one. GetHeight must therefore run with the same width
 * before Draw, and again after any text property changes. Draw also records the example's
 * rectangle, which ExampleBounds exposes for hit testing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI.EditPanel
{
    public class HelpListItem
    {
        #region Constants

        /// <summary>
        /// Added only between parts that are present, so a lone title gets no extra space.
        /// </summary>
        public const int Spacing = 3; // vertical spacing between parts

        #endregion

        #region Fields

        /// <summary>
        /// Created on first use and shared by all items; they are never disposed here.
        /// </summary>
        private static Font titleFont;
        private static Font textFont;
        private static Font exampleFont;
        
        private string title;
        private string body;
        private string example;
        private string exampleLink;
        private TextFormatFlags flags;
        
        private int rank = int.MaxValue;
        private Size titleSize = Size.Empty;
        private Size textSize = Size.Empty;
        private Size exampleSize = Size.Empty;
        
        private Rectangle exampleRect = Rectangle.Empty;
        private Rectangle bounds = Rectangle.Empty;
        
        #endregion

        #region Constructors

        public HelpListItem(string title, string text, string example, string exampleLink, int rank)
        {
            this.title = title;
            this.body = text;
            this.example = example;
            this.exampleLink = exampleLink;
            this.rank = rank;
            // NoPrefix keeps an ampersand as literal text, and WordBreak wraps each part to the
            // given width.
            this.flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
        }
        public HelpListItem(EditPanelHelpItemAttribute attribute)
            : this(attribute.Title, attribute.Text, attribute.Example, attribute.ExampleLink, attribute.Rank)
        {
        }

        #endregion

        #region Properties

        private static Font TitleFont
        {
            get
            {
                if (titleFont == null)
                {
                    titleFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
                }

                return titleFont;
            }
        }
        private static Font TextFont
        {
            get
            {
                if (textFont == null)
                {
                    textFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
                }

                return textFont;
            }
        }
        private static Font ExampleFont
        {
            get
            {
                if (exampleFont == null)
                {
                    exampleFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
                }

                return exampleFont;
            }
        }

        public string Title
        {
            get { return this.title; }
            set
            {
                // Changes here do not re-measure; the cached sizes only update on the next
                // GetHeight call.
                if (this.title != value)
                {
                    this.title = value;
                }
            }
        }
        public string Body
        {
            get { return this.body; }
            set
            {
                if (this.body != value)
                {
                    this.body = value;
                }
            }
        }
        public string Example
        {
            get { return this.example; }
            set
            {
                if (this.example != value)
                {
                    this.example = value;
                }
            }
        }
        public string ExampleLink
        {
            get { return this.exampleLink; }
            set { this.exampleLink = value; }
        }
        public int Rank
        {
            get { return this.rank; }
        }

        /// <summary>
        /// Provides access to the bounds rectangle of the example text as set by the most recent call to Draw.
        /// </summary>
        public Rectangle ExampleBounds
        {
            get { return this.exampleRect; }
        }
        public Rectangle Bounds
        {
            get { return this.bounds; }
        }
        
        public bool HasExampleLink
        {
            get
            {
                // True for any non-empty link; it makes the example blue and allows the selection
                // box in Draw.
                return !string.IsNullOrEmpty(this.exampleLink);
            }
        }
        #endregion

        #region Public Methods

        public static int SortByRank(HelpListItem first, HelpListItem second)
        {
            // Ascending by Rank, usable as a Comparison<HelpListItem> for List.Sort, so lower
            // ranks come first.
            return first.Rank.CompareTo(second.Rank);
        }

        public int GetHeight(int width)
        {
            int height = 0;

            if (!string.IsNullOrEmpty(this.title))
            {
                this.titleSize = TextRenderer.MeasureText(this.title, HelpListItem.TitleFont,
                    new Size(width, int.MaxValue),
                    this.flags);
                // Height grows by each measured part. For example, a title of 13, a body of 26 and
                // an example of 13 give 13 + 3 + 26 + 3 + 13 = 58.
                height += this.titleSize.Height;
            }
            if (!string.IsNullOrEmpty(this.body))
            {
                if (!string.IsNullOrEmpty(this.title)) { height += HelpListItem.Spacing; }

                this.textSize = TextRenderer.MeasureText(this.body, HelpListItem.TextFont,
                    new Size(width, int.MaxValue),
                    this.flags);
                height += this.textSize.Height;
            }
            if (!string.IsNullOrEmpty(this.example))
            {
                if (!string.IsNullOrEmpty(this.title) || !string.IsNullOrEmpty(this.body)) { height += HelpListItem.Spacing; }

                this.exampleSize = TextRenderer.MeasureText(this.example, HelpListItem.ExampleFont,
                    new Size(width, int.MaxValue),
                    this.flags);
                height += this.exampleSize.Height;
            }

            return height;
        }
        public int Draw(Graphics g, int width, int x, int y, Color textColor, bool rtl)
        {
            return this.Draw(g, width, x, y, textColor, false, rtl);
        }
        public int Draw(Graphics g, int width, int x, int y, Color textColor, bool selected, bool rtl)
        {
            // In right-to-left mode both RightToLeft and Right are added, so the text is also
            // aligned to the right edge.
            TextFormatFlags flags = this.flags | (rtl ? TextFormatFlags.RightToLeft | TextFormatFlags.Right : 0);
            if (!string.IsNullOrEmpty(this.title))
            {
                // Uses the height cached by GetHeight, which is Size.Empty if GetHeight never
                // measured this part.
                Rectangle rect = new Rectangle(x, y, width, this.titleSize.Height);
                TextRenderer.DrawText(g, this.title, HelpListItem.TitleFont,
                    rect, textColor, flags);
                y += this.titleSize.Height;
            }
            if (!string.IsNullOrEmpty(this.body))
            {
                if (!string.IsNullOrEmpty(this.title)) { y += HelpListItem.Spacing; }

                Rectangle rect = new Rectangle(x, y, width, this.textSize.Height);
                TextRenderer.DrawText(g, this.body, HelpListItem.TextFont,
                    rect, textColor, flags);
                y += this.textSize.Height;
            }
            if (!string.IsNullOrEmpty(this.example))
            {
                bool exampleLinkExists = !string.IsNullOrEmpty(this.exampleLink);

                if (!string.IsNullOrEmpty(this.title) || !string.IsNullOrEmpty(this.body)) { y += HelpListItem.Spacing; }

                // Stored so ExampleBounds reflects where the example was last painted.
                this.exampleRect = new Rectangle(x, y, width, this.exampleSize.Height);
                Color exampleColor = Color.FromArgb(95, 95, 95);
                TextRenderer.DrawText(g, this.example, HelpListItem.ExampleFont,
                    this.exampleRect, exampleLinkExists ? Color.Blue : exampleColor, flags);
                y += this.exampleSize.Height;
                // The box marks a selected linked example; unlinked examples are never boxed.
                if (selected && exampleLinkExists)
                {
                    g.DrawRectangle(SystemPens.ActiveBorder, this.exampleRect);
                }
            }

            // For example, starting at y 10 with the heights of the GetHeight example, this
            // returns 68.
            return y;
        }

        #endregion
    }
}
