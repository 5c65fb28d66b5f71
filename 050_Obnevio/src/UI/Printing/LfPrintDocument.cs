using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI.Printing
{
    /// <summary>Provides printing services for components that implement ISupportPrinting.</summary>
    public abstract class LfPrintDocument : PrintDocument
    {
        private const int MINIMUM_BOTTOM_MARGIN_IN_HUNDREDTHS_INCHES = 25;
        private const int MINIMUM_RIGHT_MARGIN_IN_HUNDREDTHS_INCHES = 25;
        private const int MINIMUM_LEFT_MARGIN_IN_HUNDREDTHS_INCHES = 25;

        private int currentPage = -1;
        private int currentCopy = 1;
        private PrintAction currentPrintAction = PrintAction.PrintToPreview;

        private int columnCount = -1;
        private int rowCount = -1;
        private int printRangeCurrentPage = -1;
        private RectangleF printableArea = RectangleF.Empty;
        private ISupportPrinting objectToPrint;
        private bool hasPrintingBeenInitialized;
        private bool rightToLeft = false;

        /// <summary>
        /// Method called once when printing starts. This is where you calculate the number of rows and columns to print.
        /// </summary>
        protected abstract void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount);

        /// <summary>
        /// Method called once per page.
        /// </summary>
        /// <param name="e">PrintPageEventArgs instance that contains meta-information about the print operation.</param>
        /// <param name="currentPage">Even though this argument is a derived value from the other two arguments, we're including it so
        /// consumers of this method don't have to write the code to recalculate it.</param>
        /// <param name="currentColumn">The current column. In the range: [1..ColumnCount].</param>
        /// <param name="currentRow">The current row. In the range: [1..RowCount].</param>
        protected abstract void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow);

        /// <summary>
        /// Initializes a new instance of the <see cref="LfPrintDocument"/> class.
        /// </summary>
        /// <param name="subject">The subject.</param>
        public LfPrintDocument(ISupportPrinting subject, bool rightToLeft) : this(subject, -1, rightToLeft)
        {
            
        }

        /// <summary>
        /// Initializes a new LfPrintDocument
        /// </summary>
        /// <param name="subject">The object to print that implements ISupportPrinting.</param>
        /// <param name="printRangeCurrentPage">When you specify <see cref="System.Drawing.Printing.PrintRange.CurrentPage"/> in the settings dialog, </param>
        public LfPrintDocument(ISupportPrinting subject, int printRangeCurrentPage, bool rightToLeft)
        {
            // A null subject is rejected here, so ObjectToPrint is non-null until Dispose clears
            // it.
            if (subject == null)
                throw new ArgumentNullException("subject");

            this.objectToPrint = subject;
            this.rightToLeft = rightToLeft;

            PageSettings pageSettings = objectToPrint.PageSettings;
            // The page settings are required, because the default page and printer settings are
            // both taken from them.
            if (pageSettings == null)
                throw new ArgumentException("The subject's ISupportPrinting.PageSettings property cannot be null.");

            // As far as we can tell, this has to be specified before either the DefaultPageSettings or PrinterSettings
            // properties. You can specify it manually, but it defaults to PrintRange.AllPages.
            this.printRangeCurrentPage = printRangeCurrentPage;

            // The subject's page settings become this document's defaults, and its printer
            // settings come from those same page settings.
            DefaultPageSettings = pageSettings;
            PrinterSettings = pageSettings.PrinterSettings;
        }

        /// <summary>
        /// The number of columns where the subject will be printed. This will always be a value greater or equal to one. This
        /// property is set in the <see cref="OnInitializePrinting"/> method.
        /// </summary>
        public int ColumnCount
        {
            get { return this.columnCount; }
        }

        /// <summary>
        /// The number of rows where the subject will be printed. This will always be a value greater or equal to one. This
        /// property is set in the <see cref="OnInitializePrinting"/> method.
        /// </summary>
        public int RowCount
        {
            get { return this.rowCount; }
        }

        /// <summary>
        /// The font used to sketch the page number.
        /// </summary>
        protected virtual Font PageNumberFont
        {
            get
            {
                return SystemFonts.DefaultFont;
            }
        }

        protected virtual TextFormatFlags PageNumberFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.SingleLine;

                if(RightToLeft)
                {
                    // for right to left the string is from left to right and starts right after the center vertical line.
                    // so it should be right to left and aligned with left
                    flags |= TextFormatFlags.RightToLeft;
                }
                else
                {
                    // for left to right the string is from right to left, ends just after the center vertical line
                    // so it should be left to right and aligned with right
                    flags |= TextFormatFlags.Right;
                }

                return flags;
            }
        }

        /// <summary>
        /// Gets the object to print.
        /// </summary>
        protected ISupportPrinting ObjectToPrint
        {
            get { return this.objectToPrint; }
        }
        
        protected bool RightToLeft
        {
            get { return rightToLeft; }
        }

        /// <summary>
        /// Creates a font to sketch the page number that is scaled based on a given resolution.
        /// </summary>
        /// <param name="dpiY">Specifies the desired vertical resolution in dots per inch. A dot per inch (dpi) is a
        /// unit of measure that represents the number of dots in an inch.
        /// </param>
        /// <returns></returns>
        public Font CreatePageNumberFont(float dpiY)
        {
            return new Font(
               PageNumberFont.FontFamily,
               (PageNumberFont.SizeInPoints / 72) * dpiY,
               PageNumberFont.Style,
               GraphicsUnit.Pixel,
               PageNumberFont.GdiCharSet,
               PageNumberFont.GdiVerticalFont);
        }

        /// <summary>
        /// Disposes the subject.
        /// </summary>
        /// <param name="disposing">Whether to dispose the object or not..</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the reference to the subject is dropped here. The subject itself is not
                // disposed.
                objectToPrint = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when the print operation begins.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // This resets the page counter and currentCopy, so every run starts again at copy 1.
            this.currentPage = 0;
            this.currentCopy = 1;
            // The print action decides whether ranges and copies apply, so it is captured before
            // any page is counted.
            this.currentPrintAction = e.PrintAction;
            this.hasPrintingBeenInitialized = false;
        }

        /// <summary>
        /// Prints the current page.
        /// </summary>
        /// <param name="e"></param>
        protected sealed override void OnPrintPage(PrintPageEventArgs e)
        {
            // The grid size is only known once a page's settings exist, so the counts are set on
            // the first page callback rather than in OnBeginPrint. The flag is reset at every
            // begin, so each run asks the subclass again.
            if (!this.hasPrintingBeenInitialized)
            {
                // The printable area of the first page is reused for clipping and for page-number
                // layout on every later page of this run.
                this.printableArea = e.PageSettings.PrintableArea;
                this.hasPrintingBeenInitialized = true;

                int rowCount;
                int columnCount;
                this.OnInitializePrinting(e, out rowCount, out columnCount);

                // Allow consumers of this object to manually override the row and column count between 
                // pages. We are doing this after OnInitializePrinting in case consumers overrode OnInitializePrinting
                // and are calling the base.OnInitializePrinting from within it.
                this.rowCount = rowCount;
                this.columnCount = columnCount;

                // This must come after the counts are stored, because the SomePages range check
                // compares FromPage with rowCount * columnCount.
                this.currentPage = GetFirstPageToPrint(e.PageSettings);

                // if there are no pages to print, make sure that we cancel the printing. This is not always needed but
                // some printer drivers (OneNote, fax) will print supplemental graphics. So make sure to stop the print job
                // now if we know there are no pages to print.
                if (this.currentPage == -1 || e.Cancel)
                {
                    e.Cancel = false;
                    e.HasMorePages = false;
                    base.OnPrintPage(e);
                    return;
                }
            }
            
            // Drawing by the subclass is clipped to the margins, then the clip is widened to the
            // printable area so the page number can sit in the bottom margin.
            e.Graphics.SetClip(e.MarginBounds);

            // Pages are numbered row by row from 1, so with 3 columns page 5 is column 2 ((4 % 3)
            // + 1) of row 2 ((4 / 3) + 1). ColumnCount must be at least one here, or this divides
            // by zero.
            int currentColumn = ((this.currentPage - 1) % this.ColumnCount) + 1;
            int currentRow = ((this.currentPage - 1) / this.ColumnCount) + 1;
            OnDrawPage(e, this.currentPage, currentColumn, currentRow);

            e.Graphics.SetClip(this.printableArea);
            OnDrawPageNumber(e, this.currentPage);

            int lastPage = GetLastPageToPrint(e.PageSettings);
            // Preview ignores copies, collation and the print range, so it just walks every page
            // once from 1 to the last page.
            if (this.currentPrintAction == PrintAction.PrintToPreview)
            {
                e.HasMorePages = this.currentPage < lastPage;
                this.currentPage++;
            }
            else
            {
                e.HasMorePages = true;
                // Collated: the whole range is printed once, then the page number goes back to the
                // first page for the next copy. With pages 1..3 and 2 copies the order is
                // 1,2,3,1,2,3.
                if (e.PageSettings.PrinterSettings.Collate)
                {
                    // The copy count only advances at the last page, so each copy ends up holding
                    // the full range.
                    if (this.currentPage == lastPage)
                    {
                        if (this.currentCopy == e.PageSettings.PrinterSettings.Copies)
                        {
                            e.HasMorePages = false;
                        }
                        else
                        {
                            this.currentCopy++;
                            this.currentPage = GetFirstPageToPrint(e.PageSettings);
                        }
                    }
                    else
                    {
                        this.currentPage++;
                    }
                }
                else
                {
                    // Uncollated: each page is repeated Copies times before moving on. With pages
                    // 1..3 and 2 copies the order is 1,1,2,2,3,3.
                    if (this.currentCopy == e.PageSettings.PrinterSettings.Copies)
                    {
                        if (this.currentPage == lastPage)
                        {
                            e.HasMorePages = false;
                        }
                        else
                        {
                            this.currentPage++;
                            // The copy counter goes back to 1 for each new page, because here it
                            // counts repeats of a single page.
                            this.currentCopy = 1;
                        }
                    }
                    else
                    {
                        this.currentCopy++;
                    }
                }
            }

            base.OnPrintPage(e);
        }

        /// <summary>
        /// Called when the print operation ends.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            // After the job ends the page counter and the cached printable area are reset. Only a
            // new OnBeginPrint and first page set them again.
            this.currentPage = -1;

            this.printableArea = RectangleF.Empty;
        }

        /// <summary>
        /// Draws the page number (if needed, i.e. more than one page printed in the page.
        /// </summary>
        protected virtual void OnDrawPageNumber(PrintPageEventArgs e, int currentPage)
        {
            // A single-page grid gets no label. Row and column come from the same row-by-row
            // numbering used in OnPrintPage.
            if (this.ColumnCount * this.RowCount > 1)
            {
                int currentColumn = ((currentPage - 1) % this.ColumnCount) + 1;
                int currentRow = ((currentPage - 1) / this.ColumnCount) + 1;
                DrawPageNumber(e, currentColumn, currentRow);
            }
        }

        /// <summary>
        /// Sketches a page number at the bottom of the page.
        /// </summary>
        /// <param name="e">PrintPageEventArgs instance that contains meta-information about the print operation.</param>
        /// <param name="currentColumn">The current column. In the range: [1..ColumnCount].</param>
        /// <param name="currentRow">The current row. In the range: [1..RowCount].</param>
        protected virtual void DrawPageNumber(PrintPageEventArgs e, int currentColumn, int currentRow)
        {
            // We don't do any layout, so we always draw the string where we want the text to be (not where it will be around the text)
            string pageNumber = GetPageNumberText(currentColumn, currentRow);

            // The font always expects to be in points, but the graphics object's context is in pixels.
            using (Font pageNumberFont = CreatePageNumberFont(e.Graphics.DpiY))
            {
                //  This is NOT an exact method to calculate the bottom margin of the printer.
                //  Now, e.PageBounds.Height = bottom + top margins + printable bottom margin
                //  and e.MarginBounds.Bottom = bottom + top margins
                int bottomMargin = e.PageBounds.Height - (int)Math.Floor(this.printableArea.Bottom);

                // To make the overall layout look nicer, display the string relative to the bottom of the layout and margin area, not the default printable area.
                int pageNumberTop = e.PageBounds.Height - Math.Max(MINIMUM_BOTTOM_MARGIN_IN_HUNDREDTHS_INCHES, bottomMargin) - this.PageNumberFont.Height;

                Rectangle pageNumberBounds;

                if (!this.RightToLeft)
                {
                    // The code will always draw this at the bottom middle of the page, so set up the bounds the text is to be drawn in.
                    // If there is less space between the text and the area, give it some padding.
                    int rightMargin = e.PageBounds.Width - (int)Math.Floor(this.printableArea.Right);
                    int rightAdjustment = Math.Max(MINIMUM_RIGHT_MARGIN_IN_HUNDREDTHS_INCHES, rightMargin);
                    // Left-to-right: the box covers the right half of the page, from the centre
                    // line to the right margin. Right-aligned text therefore ends at that margin.
                    pageNumberBounds = new Rectangle(
                        e.PageBounds.Width / 2,
                        pageNumberTop,
                        (e.PageBounds.Width / 2) - rightAdjustment,
                        e.PageBounds.Height - pageNumberTop
                    );
                }
                else
                {
                    // The code will always draw this at the bottom middle of the page, so set up the bounds the text is to be drawn in.
                    // If there is less space between the text and the area, give it some padding.
                    int leftMargin = (int)Math.Floor(this.printableArea.Left);
                    int leftAdjustment = Math.Max(MINIMUM_LEFT_MARGIN_IN_HUNDREDTHS_INCHES, leftMargin);
                    // Right-to-left: the box runs from the left margin to the centre line.
                    // Right-to-left text therefore ends against the left margin.
                    pageNumberBounds = new Rectangle(
                        leftAdjustment,
                        pageNumberTop,
                        (e.PageBounds.Width / 2) - leftAdjustment,
                        e.PageBounds.Height - pageNumberTop
                    );
                }

                // The bounds are built in page units of hundredths of an inch, but the font is
                // sized in device pixels, so the box is converted with the same resolution before
                // drawing.
                pageNumberBounds = LfPrintManager.ConvertToPixels(pageNumberBounds, e.Graphics.DpiX, e.Graphics.DpiY);

                TextRenderer.DrawText(e.Graphics, pageNumber, pageNumberFont, pageNumberBounds, Color.Black, PageNumberFlags);
            }
        }

        /// <summary>
        /// Generates the text to draw for the page number.
        /// </summary>
        /// <param name="currentColumn">The column on the current page.</param>
        /// <param name="currentRow">The row on the current page.</param>
        /// <returns></returns>
        protected virtual string GetPageNumberText(int currentColumn, int currentRow)
        {
            // If we have more than one row and one column, format it with both.
            if (this.RowCount > 1 && this.ColumnCount > 1)
            {
                return string.Format(Resource.PrintPageNumberFormat, currentRow, currentColumn);
            }
            // If we have more than one row, just format it with the current row.
            else if (this.RowCount > 1)
            {
                return currentRow.ToString();
            }
            // If we have more than one column, just format it with the current column.
            else if (this.ColumnCount > 1)
            {
                return currentColumn.ToString();
            }
            else // If there is not more than one page, set the page number to the empty string.
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Create a font used to draw text scaled based on a given resolution.
        /// </summary>
        /// <param name="baseFont">The base font to scale to the current resolution.</param>
        protected virtual Font CreateFont(Graphics g, Font baseFont)
        {
            return new Font(
                baseFont.FontFamily,
                (baseFont.SizeInPoints / 72) * g.DpiY, // Scale the font size by the given resolution.
                baseFont.Style,
                GraphicsUnit.Pixel,
                baseFont.GdiCharSet,
                baseFont.GdiVerticalFont);
        }

        /// <summary>
        /// Gets the first page to print.
        /// </summary>
        protected int GetFirstPageToPrint(PageSettings settings)
        {
            // Preview always starts at page 1. Ranges apply only to a real print.
            bool printingRange = (this.currentPrintAction != PrintAction.PrintToPreview) && (settings.PrinterSettings.PrintRange == PrintRange.SomePages
                || settings.PrinterSettings.PrintRange == PrintRange.CurrentPage);
            if (!printingRange)
            {
                return 1;
            }
            else
            {
                if (settings.PrinterSettings.PrintRange == PrintRange.CurrentPage)
                {
                    // The current-page option returns the page given to the constructor as is.
                    // When that value is the -1 default, the run ends before any page is drawn.
                    return this.printRangeCurrentPage;
                }
                else
                {
                    int pageCount = this.rowCount * this.columnCount;
                    if (settings.PrinterSettings.FromPage <= pageCount)
                    {
                        return settings.PrinterSettings.FromPage;
                    }
                    else
                    {
                        // Return -1 to indicate there are no pages to print within the specified range.
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the last page to print.
        /// </summary>
        protected int GetLastPageToPrint(PageSettings settings)
        {
            bool printingRange = (this.currentPrintAction != PrintAction.PrintToPreview) && (settings.PrinterSettings.PrintRange == PrintRange.SomePages
                || settings.PrinterSettings.PrintRange == PrintRange.CurrentPage);
            int pageCount = this.rowCount * this.columnCount;
            if (printingRange)
            {
                if (settings.PrinterSettings.PrintRange == PrintRange.CurrentPage)
                {
                    return this.printRangeCurrentPage;
                }

                // ToPage is capped at the grid's page count, so a range running past the grid
                // stops at its last page.
                return Math.Min(pageCount, settings.PrinterSettings.ToPage);
            }
            else
            {
                return pageCount;
            }
        }
    }
}
