using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI.Printing
{
    /// <summary>
    /// Provides a document to print text.
    /// </summary>
    public class TextPrintDocument : LfPrintDocument
    {
        /// <summary>
        /// Prints plain text as a single column of pages. The whole text is drawn on each page,
        /// shifted up by the height of earlier pages and clipped to this page's band.
        /// </summary>
        private TextPrintOptions options;
        private int linesOnFirstPage;
        private int linesPerPage;
        /// <summary>
        /// Content heights are in hundredths of an inch, the unit of MarginBounds. Line counts are
        /// whole lines.
        /// </summary>
        private float pageContentHeightForFirstPage;
        private float pageContentHeight;
        private int totalContentHeight;
        private Font font;
        private Font titleFont;
        private string text = string.Empty;

        /// <summary>
        /// Initializes a new instance of the TextPrintDocument class.
        /// </summary>
        /// <param name="subject">The object being printed.</param>
        /// <param name="text">The text to print in this document.</param>
        /// <param name="options">The options to use when printing this document.</param>
        /// <param name="rightToLeft">A value indicating the right to left state of this LfPrintDocument.</param>
        public TextPrintDocument(ISupportPrinting subject, string text, TextPrintOptions options, bool rightToLeft)
            : this(subject, text, options, -1, rightToLeft) { }

        /// <summary>
        /// Initializes a new instance of the TextPrintDocument class.
        /// </summary>
        /// <param name="subject">The object being printed.</param>
        /// <param name="text">The text to print in this document.</param>
        /// <param name="options">The options to use when printing this document.</param>
        /// <param name="printRangeCurrentPage">The current page from print range dialog.</param>
        /// <param name="rightToLeft">A value indicating the right to left state of this LfPrintDocument.</param>
        public TextPrintDocument(ISupportPrinting subject, string text, TextPrintOptions options, int printRangeCurrentPage, bool rightToLeft)
            : base(subject, printRangeCurrentPage, rightToLeft)
        {
            // Options are required. Text may be null or empty, and printing is then cancelled in
            // OnInitializePrinting.
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            this.text = text;
            this.options = options;
        }

        /// <summary>
        /// Gets the text to be printed in the document.
        /// </summary>
        protected string Text
        {
            get { return this.text; }
        }

        /// <summary>
        /// Gets the options to use when printing the document.
        /// </summary>
        protected TextPrintOptions Options
        {
            get { return this.options; }
        }

        /// <summary>
        /// Gets a value indicating the formatting to use when drawing the text to the page.
        /// </summary>
        protected virtual TextFormatFlags Flags
        {
            get
            {
                // NoPrefix draws '&' literally. PreserveGraphicsClipping keeps the clip set in
                // OnDrawPage, so the text stays inside one page's band.
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping;
                if (this.Options.Alignment == HorizontalAlignment.Center)
                {
                    flags |= TextFormatFlags.HorizontalCenter;
                }
                else if (this.Options.Alignment == HorizontalAlignment.Right ^ this.Options.RightToLeft)
                {
                    flags |= TextFormatFlags.Right;
                }

                if (this.Options.RightToLeft)
                {
                    flags |= TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        /// <summary>
        /// Gets the formatting for the title in this document.
        /// </summary>
        protected virtual TextFormatFlags TitleFlags
        {
            get
            {
                // The title is always centred both ways within its header box.
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix
                                      | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak
                                      | TextFormatFlags.PreserveGraphicsClipping;

                if (this.Options.RightToLeft)
                {
                    flags |= TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        /// <summary>
        /// Gets or sets the Font used to print text in this document.
        /// </summary>
        protected Font Font
        {
            get
            {
                return this.font;
            }

            set
            {
                // The document owns any font assigned here. Replacing it disposes the old one, and
                // assigning the same instance again disposes nothing.
                if (this.font != value)
                {
                    if (this.font != null)
                    {
                        this.font.Dispose();
                    }

                    this.font = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Font used to print title text in this document.
        /// </summary>
        protected Font TitleFont
        {
            get
            {
                return titleFont;
            }

            set
            {
                if (this.titleFont != value)
                {
                    if (titleFont != null)
                    {
                        titleFont.Dispose();
                    }

                    titleFont = value;
                }
            }
        }

        /// <summary>
        /// Used to arrange the print areas before printing, including page count, etc.
        /// </summary>
        /// <param name="e">A PrintPageEventArgs that contains the event data.</param>
        protected override void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount)
        {
            // Text never spans columns, so rows are the page count.
            columnCount = 1;
            if (!string.IsNullOrEmpty(this.Text))
            {
                // Fonts are rebuilt on every initialization, and the setters dispose the previous
                // ones. TitleFont must be set before the header heights below are measured.
                this.Font = this.CreateFont(e.Graphics, this.Options.Font);
                this.TitleFont = this.CreateFont(e.Graphics, this.Options.TitleFont);
                // Height of one line in pixels, measured with the same flags as the body.
                int lineHeight = TextRenderer.MeasureText("Test", this.Font, new Size(int.MaxValue, int.MaxValue), this.Flags).Height;
                Size size = TextRenderer.MeasureText(this.Text, this.Font, new Size(LfPrintManager.ConvertToPixels(e.MarginBounds.Width, e.Graphics.DpiX), int.MaxValue), this.Flags);

                int availableHeightOnFirstPage = e.MarginBounds.Height - this.GetHeaderHeightForFirstPage(e);
                int availableHeightAllOtherPages = e.MarginBounds.Height - this.GetHeaderHeightForAllPages(e);

                // For example, 240 px of wrapped text at 20 px per line gives 12 lines.
                int totalLineCount = size.Height / lineHeight;

                // Pages hold whole lines only, so a page break never cuts through a line.
                this.linesOnFirstPage = LfPrintManager.ConvertToPixels(availableHeightOnFirstPage, e.Graphics.DpiY) / lineHeight;
                this.linesPerPage = LfPrintManager.ConvertToPixels(availableHeightAllOtherPages, e.Graphics.DpiY) / lineHeight;

                // Converts back from pixels to hundredths of an inch. For example, 40 lines of 20
                // px at 200 dpi give 800 * 100 / 200 = 400.
                this.pageContentHeightForFirstPage = (this.linesOnFirstPage * lineHeight) * 100.0f / e.Graphics.DpiY;
                this.pageContentHeight = (this.linesPerPage * lineHeight) * 100.0f / e.Graphics.DpiY;

                if (totalLineCount < this.linesOnFirstPage)
                {
                    rowCount = 1;
                }
                else
                {
                    // For example, 100 lines with 40 on the first page and 50 on the others give
                    // ceil(60 / 50) + 1 = 3 pages. Exactly 40 lines gives ceil(0) + 1 = 1.
                    rowCount = (int)Math.Ceiling((decimal)(totalLineCount - this.linesOnFirstPage) / (decimal)this.linesPerPage) + 1;
                }

                // Height of the strip covered by all pages together. It is the drawing height on
                // every page, so the text is laid out the same way each time. Example: 400 + 500 *
                // 2 = 1400.
                this.totalContentHeight = (int)Math.Ceiling(this.pageContentHeightForFirstPage + (this.pageContentHeight * (rowCount - 1)));
            }
            else
            {
                // Empty or null text yields one page and cancels the print.
                rowCount = 1;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Prints the content for a single row and column in this document.
        /// </summary>
        /// <param name="e">A PrintPageEventArgs that contains the event data.</param>
        /// <param name="currentPage">The current page. The page is the row, column pair.</param>
        /// <param name="currentColumn">The current column. The column is the horizontal component.</param>
        /// <param name="currentRow">The current row. The row is the vertical component.</param>
        protected override void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow)
        {
            RectangleF clipBounds = e.Graphics.ClipBounds;
            int top = e.MarginBounds.Top;

            float pageTextTop = 0.0f;

            // Rows are one-based, so row 1 is the first page, which uses the first-page header.
            if (currentRow == 1)
            {
                int headerHeight = this.GetHeaderHeightForFirstPage(e);
                if (!string.IsNullOrEmpty(this.Options.Title))
                {
                    this.DrawTitle(e, headerHeight);
                }

                top += headerHeight;
                e.Graphics.SetClip(new RectangleF(clipBounds.Left, top, clipBounds.Width, this.pageContentHeightForFirstPage));
            }
            else
            {
                int headerHeight = this.GetHeaderHeightForAllPages(e);
                if (!string.IsNullOrEmpty(this.Options.Title) && this.Options.DrawTitleOnEveryPage)
                {
                    this.DrawTitle(e, headerHeight);
                }

                // Height already shown on earlier pages. For row 3 this is 400 + 500 * 1 = 900,
                // which is shifted above this page's band.
                pageTextTop = this.pageContentHeightForFirstPage + (this.pageContentHeight * (currentRow - 1 - 1));

                top += headerHeight;
                e.Graphics.SetClip(new RectangleF(clipBounds.Left, top, clipBounds.Width, this.pageContentHeight));
            }

            Rectangle bounds = new Rectangle(e.MarginBounds.Left, top - (int)pageTextTop - 2, e.MarginBounds.Width, this.totalContentHeight);
            bounds = LfPrintManager.ConvertToPixels(bounds, e.Graphics.DpiX, e.Graphics.DpiY);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, bounds, this.Options.TextColor, this.Flags);
            // Restores the original clip, so later drawing on this page is not limited to the text
            // band.
            e.Graphics.SetClip(clipBounds);
        }

        protected override string GetPageNumberText(int currentColumn, int currentRow)
        {
            // There is only one column, so the row alone numbers the page.
            return string.Format(Resource.TextPrintDocument_PageFormat, currentRow);
        }

        /// <summary>
        /// Cleans up resources held by the TextPrintDocument.
        /// </summary>
        /// <param name="disposing">A value indicating whether this method was called from the Dispose method or the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            // The fonts belong to this document and are released here, after the base cleanup.
            base.Dispose(disposing);

            if (this.font != null)
            {
                this.font.Dispose();
                this.font = null;
            }

            if (this.titleFont != null)
            {
                this.titleFont.Dispose();
                this.titleFont = null;
            }
        }

        /// <summary>
        /// Prints the title of the document given the current Graphics object and page settings.
        /// </summary>
        /// <param name="e">A PrintPageEventArgs that contains the event data.</param>
        protected virtual void DrawTitle(PrintPageEventArgs e, int headerHeight)
        {
            // The title box starts at the top-left of the margins, inset by the padding, and its
            // height is the header height minus the vertical padding.
            Padding padding = this.Options.TitlePadding;
            Rectangle bounds = new Rectangle(
                e.MarginBounds.Left + padding.Left,
                e.MarginBounds.Top + padding.Top,
                e.MarginBounds.Width - padding.Horizontal,
                headerHeight - padding.Vertical);
            bounds = LfPrintManager.ConvertToPixels(bounds, e.Graphics.DpiX, e.Graphics.DpiY);
            TextRenderer.DrawText(e.Graphics, this.Options.Title, this.TitleFont, bounds, this.Options.TitleColor, this.TitleFlags);
        }

        /// <summary>
        /// Height in hundredths of an inch: the measured title height at the padded width plus the
        /// vertical padding. It is 0 without a title. TitleFont must already be set.
        /// </summary>
        protected virtual int GetHeaderHeightForFirstPage(PrintPageEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.Options.Title))
            {
                int availableWidth = e.MarginBounds.Width - this.Options.TitlePadding.Horizontal;
                availableWidth = LfPrintManager.ConvertToPixels(availableWidth, e.Graphics.DpiX);
                return LfPrintManager.ConvertToInches(TextRenderer.MeasureText(this.Options.Title, this.TitleFont, new Size(availableWidth, int.MaxValue), this.TitleFlags).Height, e.Graphics.DpiY)
                       + this.Options.TitlePadding.Vertical;
            }

            return 0;
        }

        /// <summary>
        /// Pages after the first reserve header space only when the title repeats. This is still 0
        /// when the title is empty.
        /// </summary>
        protected virtual int GetHeaderHeightForAllPages(PrintPageEventArgs e)
        {
            if (this.Options.DrawTitleOnEveryPage)
            {
                return this.GetHeaderHeightForFirstPage(e);
            }

            return 0;
        }
    }
}
