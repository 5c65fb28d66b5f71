/*
 * Wraps a PrintPreviewControl with a toolbar for zoom, pages-per-view layout and page stepping,
 * plus a status label showing the current page and total. Printing is left to the caller through
 * the Print event. A page count is estimated once both Document and DocumentSize are set,
 * whichever is set last. The estimate runs the document through a preview print pass, temporarily
 * swapping its print controller and attaching a PrintPage handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

using Obnevio.Collections;

namespace Obnevio.UI
{
    /// <summary>
    /// A form that shows a preview of printed output, in terms of
    /// pages shown and zoom.
    /// </summary>
    public partial class PrintPreview : Form
    {
        #region Private Fields

        /// <summary>
        /// Written by SetPageCount and Document_PrintPage, and read only when the status label is
        /// refreshed.
        /// </summary>
        private int pageCount = 0;
        private Size documentSize;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize the Print Preview, and zoom and page shown
        /// components.
        /// </summary>
        public PrintPreview()
        {
            InitializeComponent();
            InitializeZoom();
            InitializePagesShown();

            this.uxPrintPreview.StartPageChanged += new EventHandler(uxPrintPreview_StartPageChanged);
            this.uxZoom.SelectedIndexChanged += new EventHandler(uxZoom_SelectedIndexChanged);
            this.uxPagesShown.DropDownOpening += new EventHandler(uxPagesShown_DropDownOpening);
            this.uxPagesShown.DropDownItemClicked += new ToolStripItemClickedEventHandler(uxPagesShown_DropDownItemClicked);
        }

        private void uxPrintPreview_StartPageChanged(object sender, EventArgs e)
        {
            // StartPage is zero-based, so Previous is disabled on the first page. Next is never
            // disabled here.
            this.uxPrevPage.Enabled = this.uxPrintPreview.StartPage > 0;
            // For example, StartPage 2 of 6 pages displays page 3 and the total 6.
            this.uxPageNumber.Text = String.Format(Resource.PrintPreviewPageFormat, uxPrintPreview.StartPage + 1, pageCount);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The document being printed.
        /// </summary>
        public PrintDocument Document
        {
            get { return this.uxPrintPreview.Document; }
            set
            {
                this.uxPrintPreview.Document = value;
                // The title uses the document's name, or a generic caption when Document is null.
                if (this.Document != null)
                    this.Text = string.Format(Resource.PrintPreviewFormat, Document.DocumentName);
                else
                    this.Text = Resource.PrintPreview;
                if (value != null)
                {
                    // Together with the DocumentSize setter, this runs the count only once both a
                    // document and a non-empty size are present.
                    if (DocumentSize.IsEmpty == false)
                        SetPageCount();
                }
            }
        }

        public Size DocumentSize
        {
            get { return documentSize; }
            set
            {
                documentSize = value;
                if (this.Document != null)
                {
                    if (!value.IsEmpty)
                        SetPageCount();
                }
            }
        }
        private void SetPageCount()
        {
            PageSettings ps = Document.PrinterSettings.DefaultPageSettings;
            // Integer division plus one page. For example, width 1700 over printable width 800
            // gives 3 across, and height 500 over 1000 gives 1 down, so 3 pages.
            int pagesX = DocumentSize.Width / (int)ps.PrintableArea.Width + 1;
            int pagesY = DocumentSize.Height / (int)ps.PrintableArea.Height + 1;
            pageCount = pagesX * pagesY;
            PrintController previousController = Document.PrintController;
            // A PreviewPrintController makes Print render pages in memory instead of sending them
            // to the printer.
            Document.PrintController = new PreviewPrintController();
            Document.PrintPage += new PrintPageEventHandler(Document_PrintPage);
            try
            {
                Document.Print();
            }
            finally
            {
                Document.PrintPage -= new PrintPageEventHandler(Document_PrintPage);
                Document.PrintController = previousController;
            }
        }
        void Document_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Recomputes the same estimate from the margin bounds the print pass supplies for each
            // page.
            int pagesX = DocumentSize.Width / e.MarginBounds.Width + 1;
            int pagesY = DocumentSize.Height / e.MarginBounds.Height + 1;
            pageCount = pagesX * pagesY;
        }
        #endregion
        #region Event Hooks
        /// <summary>
        /// Create several zoom values to be displayed to the end-user.
        /// </summary>
        private void InitializeZoom()
        {
            // The resource holds label and value pairs separated by "|". An odd trailing element
            // is ignored because of the division by two.
            string[] values = Resource.PrintPreviewZoomValues.Split(new string[] { "|" }, StringSplitOptions.None);
            Display<int>[] items = new Display<int>[values.Length / 2];
            for (int i = 0; i < values.Length / 2; i++)
                items[i] = new Display<int>(int.Parse(values[i * 2 + 1]), values[i * 2]);
            uxZoom.Items.AddRange(items);
        }

        /// <summary>
        /// Set up a series of configurations for the way documents
        /// are displayed in the output window.  The "items" are
        /// pairs of column and row counts.
        /// </summary>
        private void InitializePagesShown()
        {
            // Each Tag holds a column count and a row count, read back when the dropdown opens and
            // when an item is clicked.
            ToolStripMenuItem item = new ToolStripMenuItem(Resource.OnePage);
            item.Tag = new Pair<int, int>(1, 1);
            this.uxPagesShown.DropDownItems.Add(item);

            item = new ToolStripMenuItem(Resource.TwoPages);
            item.Tag = new Pair<int, int>(2, 1);
            this.uxPagesShown.DropDownItems.Add(item);
        }

        private void uxPrint_Click(object sender, EventArgs e)
        {
            if (Print != null)
                Print(this, new EventArgs<PrintDocument>(Document));
        }

        private void uxPrevPage_Click(object sender, EventArgs e)
        {
            uxPrintPreview.StartPage--;
        }

        private void uxNextPage_Click(object sender, EventArgs e)
        {
            uxPrintPreview.StartPage++;
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {

        }

        private void uxPagesShown_DropDownOpening(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in this.uxPagesShown.DropDownItems)
            {
                if (item.Tag is Pair<int, int>)
                {
                    Pair<int, int> pair = (Pair<int, int>)item.Tag;
                    // Checks only the item whose pair matches the control's current Columns and
                    // Rows.
                    item.Checked = pair.First == uxPrintPreview.Columns && pair.Second == uxPrintPreview.Rows;
                }
            }
        }

        private void uxPagesShown_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Assumes every dropdown item's Tag is a Pair, as InitializePagesShown creates them.
            Pair<int, int> pair = (Pair<int, int>)e.ClickedItem.Tag;
            uxPrintPreview.Columns = pair.First;
            uxPrintPreview.Rows = pair.Second;

            uxPagesShown.Text = e.ClickedItem.Text;
        }

        private void uxZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            Display<int> item = (Display<int>)uxZoom.SelectedItem;

            // A negative value selects automatic fitting.
            if (item.Value < 0)
                uxPrintPreview.AutoZoom = true;
            else
            {
                // The value is a percentage, so 150 becomes a zoom of 1.5.
                uxPrintPreview.Zoom = item.Value / 100.0f;
                uxPrintPreview.AutoZoom = false;
            }
        }
        #endregion

        /// <summary>
        /// Raised by the toolbar's print button with the current Document.
        /// </summary>
        public event EventHandler<EventArgs<PrintDocument>> Print;
    }
}
