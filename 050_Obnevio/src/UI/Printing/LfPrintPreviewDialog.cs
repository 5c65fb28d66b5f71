/*
 * Shows a print preview of an LfPrintDocument in a form whose toolbar offers print, page setup,
 * one-page or all-pages view, zoom and page navigation. Assigning Document hooks its PrintPage
 * event, and the first page rendered after each reset copies the document's RowCount and
 * ColumnCount into this form. Those counts then size the preview grid, fill the page-count label
 * and bound the navigation. Printing and page setup are handed to subscribers of two request
 * events, and setup results only force a recount when a subscriber reports OK. The preview's
 * StartPage is zero-based while the page box shows one-based numbers, and UpdateNavigationButtons
 * must run after each StartPage change to keep them in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI.Printing
{
    [HelpTopic("Print Preview")]
    public class LfPrintPreviewDialog : Form
    {
        /// <summary>
        /// Cleared after a confirmed page setup or a new document, so the next rendered page reads
        /// the row and column counts from the document again.
        /// </summary>
        private bool pageCountsHaveBeenSet;
        private IContainer components = null;
        private PrintPreviewControl uxPreview;
        private ToolStrip uxToolStrip;
        private ToolStripButton uxPrint;
        private ToolStripButton uxPageSetup;
        private ToolStripSeparator uxSeparatorPrint;
        private ToolStripButton uxOnePage;
        private ToolStripButton uxAllPages;
        private ToolStripComboBox uxZoom;
        private ToolStripSeparator uxSeparatorView;
        private ToolStripButton uxPageFirst;
        private ToolStripButton uxPagePrevious;
        private ToolStripTextBox uxPage;
        private ToolStripLabel uxPageLabel;
        private ToolStripButton uxPageNext;
        private ToolStripButton uxPageLast;
        private ToolStripSeparator uxSeparatorNavigation;
        private ToolStripButton uxClose;
        private ToolStripLabel uxZoomLabel;
        private ToolStripSeparator uxSeparatorZoom;
        private ToolStripButton uxHelp;
        /// <summary>
        /// Start at 1 so TotalPages is 1 until the first rendered page supplies the document's
        /// counts.
        /// </summary>
        private int rowPageCount = 1;
        private int columnPageCount = 1;

        /// <summary>
        /// Initializes a new instance of the LfPrintPreviewDialog class.
        /// </summary>
        public LfPrintPreviewDialog()
        {
            this.InitializeComponent();

            // The static renderer is read only here, so setting it affects dialogs created
            // afterwards, not ones already open.
            if(LfPrintPreviewDialog.DefaultToolStripRenderer != null)
            {
                this.uxToolStrip.Renderer = LfPrintPreviewDialog.DefaultToolStripRenderer;
            }
            else
            {
                this.uxToolStrip.Renderer = ToolStripWithCornersRenderer.Default;
            }

            // Leaving the page box commits the typed number, just as Return does in Page_KeyUp.
            this.uxPage.LostFocus += new EventHandler(this.Page_LostFocus);

            // Item order matters: Fit comes first, then zoom levels from largest to smallest.
            // Index 4 (100%) is selected in Document_PrintPage, and Ctrl+wheel moves by index. The
            // -1.0 value marks Fit, which Zoom_SelectedIndexChanged turns into AutoZoom.
            this.uxZoom.Items.Clear();
            this.uxZoom.Items.Add(new Collections.Display<double>(-1.0, Resource.Fit));
            this.uxZoom.Items.Add(new Collections.Display<double>(5.0, Resource.FiveHundredPercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(2.0, Resource.TwoHundredPercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(1.5, Resource.OneHundredFiftyPercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(1.0, Resource.OneHundredPercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(0.75, Resource.SeventyFivePercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(0.5, Resource.FiftyPercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(0.25, Resource.TwentyFivePercent));
            this.uxZoom.Items.Add(new Collections.Display<double>(0.1, Resource.TenPercent));

            // The bitmap is taken as a copy so each icon can be disposed as soon as its using
            // block ends.
            using (Icon icon = new Icon(Resource.Print, 16, 16))
            {
                this.uxPrint.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resource.PrintPageSetup, 16, 16))
            {
                this.uxPageSetup.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resource.FirstItem, 16, 16))
            {
                this.uxPageFirst.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resource.PreviousItem, 16, 16))
            {
                this.uxPagePrevious.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resource.NextItem, 16, 16))
            {
                this.uxPageNext.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resource.LastItem, 16, 16))
            {
                this.uxPageLast.Image = icon.ToBitmap();
            }

            // Paired with UnregisterControl in Dispose.
            DordaRio.RegisterControl(this);
        }

        /// <summary>
        /// Occurs when the user clicks on the print toolbar button.
        /// </summary>
        public event EventHandler<RequestEventArgs<DialogResult>> ShowPrintDialog;

        /// <summary>
        /// Occurs when the user clicks on the page setup toolbar button.
        /// </summary>
        public event EventHandler<RequestEventArgs<DialogResult>> ShowPageSetupDialog;

        /// <summary>
        /// Gets or sets the document to print.
        /// </summary>
        public LfPrintDocument Document
        {
            get
            {
                return (LfPrintDocument)this.uxPreview.Document;
            }

            set
            {
                // Same-document assignments are ignored, so the handler is never attached twice
                // and the counts are not needlessly reset.
                if (this.uxPreview.Document != value)
                {
                    if (this.uxPreview.Document != null)
                    {
                        // Detaching from the old document stops its page events from updating this
                        // dialog after it is replaced.
                        this.uxPreview.Document.PrintPage -= new PrintPageEventHandler(this.Document_PrintPage);
                    }

                    this.uxPreview.Document = value;

                    if (this.uxPreview.Document != null)
                    {
                        this.uxPreview.Document.PrintPage += new PrintPageEventHandler(this.Document_PrintPage);
                    }

                    // Forces the next rendered page to read the new document's row and column
                    // counts.
                    this.pageCountsHaveBeenSet = false;
                    this.uxPreview.InvalidatePreview();
                }
            }
        }

        public static ToolStripRenderer DefaultToolStripRenderer { get; set; }

        public bool ShowingAllPages
        {
            get
            {
                return this.uxAllPages.Checked;
            }
        }

        /// <summary>
        /// One-based page number from the page box, or -1 when the box is disabled (all-pages view)
        /// or its text is not an integer.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                if (this.uxPage.Enabled)
                {
                    int page;
                    if (int.TryParse(this.uxPage.Text, out page))
                    {
                        return page;
                    }
                    return -1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Pages are a row-by-column grid; for example 3 rows and 2 columns give 6 pages, numbered
        /// 0 to 5 in StartPage.
        /// </summary>
        private int TotalPages
        {
            get
            {
                return this.rowPageCount * this.columnPageCount;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so the registration is undone even on the
            // finalizer path.
            DordaRio.UnregisterControl(this);

            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Only the event handler is detached; the document itself is not disposed here.
                if (this.uxPreview.Document != null)
                {
                    this.uxPreview.Document.PrintPage -= new PrintPageEventHandler(this.Document_PrintPage);
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Ctrl alone zooms: wheel down (negative delta) moves to a higher index, which is a
            // smaller zoom, clamped to the list's ends.
            if (ModifierKeys == Keys.Control)
            {
                if (e.Delta < 0)
                {
                    this.uxZoom.SelectedIndex = Math.Min(this.uxZoom.SelectedIndex + 1, this.uxZoom.Items.Count - 1);
                }
                else
                {
                    this.uxZoom.SelectedIndex = Math.Max(this.uxZoom.SelectedIndex - 1, 0);
                }
            }
            else if (!this.ShowingAllPages && this.uxPage.Focused)
            {
                if ((e.Delta / SystemInformation.MouseWheelScrollDelta) > 0)
                {
                    if (this.uxPreview.StartPage > 0)
                    {
                        this.uxPreview.StartPage--;
                        this.UpdateNavigationButtons();
                    }
                }
                else if (this.uxPreview.StartPage < (this.TotalPages - 1))
                {
                    this.uxPreview.StartPage++;
                    this.UpdateNavigationButtons();
                }
            }
            else
            {
                // Otherwise the wheel scrolls the preview window itself; Shift chooses horizontal
                // instead of vertical scrolling, and the sign of the delta picks the request code.
                int request = e.Delta > 0 ? 2 : 3;
                int message = ModifierKeys == Keys.Shift ? WinAPI.WM_HSCROLL : WinAPI.WM_VSCROLL;
                WinAPI.SendMessage(this.uxPreview.Handle, message, (IntPtr)request, IntPtr.Zero);
            }
        }

        protected virtual void OnPrint()
        {
            // With no subscriber, clicking Print does nothing at all.
            if (this.ShowPrintDialog != null)
            {
                RequestEventArgs<DialogResult> e = new RequestEventArgs<DialogResult>(DialogResult.None, null);
                this.ShowPrintDialog(this, e);
                // A subscriber that sets Handled takes over printing; otherwise the document
                // prints directly.
                if (!e.Handled)
                {
                    this.uxPreview.Document.Print();
                }
            }
        }

        protected virtual void OnPageSetup()
        {
            if (this.ShowPageSetupDialog != null)
            {
                RequestEventArgs<DialogResult> e = new RequestEventArgs<DialogResult>(DialogResult.None, null);
                this.ShowPageSetupDialog(this, e);
                // Only a handled request that ended in OK invalidates the preview, so a cancelled
                // setup keeps the current layout and counts.
                if (e.Handled && e.Value == DialogResult.OK)
                {
                    this.pageCountsHaveBeenSet = false;
                    this.uxPreview.InvalidatePreview();
                }
            }
        }

        /// <summary>
        /// Called for every page the preview renders, but the guard lets only the first call after
        /// a reset do any work.
        /// </summary>
        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (this.Document != null && !this.pageCountsHaveBeenSet)
            {
                this.rowPageCount = this.Document.RowCount;
                this.columnPageCount = this.Document.ColumnCount;

                this.pageCountsHaveBeenSet = true;

                // All-pages view lays out the whole grid at once, for example 2 rows by 3 columns;
                // one-page view shows a single page.
                if (this.uxAllPages.Checked)
                {
                    this.uxPreview.Rows = this.rowPageCount;
                    this.uxPreview.Columns = this.columnPageCount;
                }
                else
                {
                    this.uxPreview.Rows = 1;
                    this.uxPreview.Columns = 1;
                }

                // Resets zoom to 100%, which raises Zoom_SelectedIndexChanged and applies that
                // zoom.
                this.uxZoom.SelectedIndex = 4;
                this.uxPageLabel.Text = string.Format(Resource.PrintPreview_PageCountFormat, this.TotalPages);
                this.UpdateNavigationButtons();
            }
        }

        /// <summary>
        /// A single handler for the whole toolbar dispatches on the clicked item.
        /// </summary>
        private void ToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.uxPrint)
            {
                this.OnPrint();
            }
            else if (e.ClickedItem == this.uxPageSetup)
            {
                this.OnPageSetup();
            }
            else if (e.ClickedItem == this.uxOnePage)
            {
                // The two view buttons act as a pair, so exactly one of them stays checked.
                this.uxOnePage.Checked = true;
                this.uxAllPages.Checked = false;
                this.uxPreview.Rows = 1;
                this.uxPreview.Columns = 1;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxAllPages)
            {
                this.uxOnePage.Checked = false;
                this.uxAllPages.Checked = true;
                this.uxPreview.Rows = this.rowPageCount;
                this.uxPreview.Columns = this.columnPageCount;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxPageFirst)
            {
                this.uxPreview.StartPage = 0;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxPagePrevious)
            {
                // No bounds check here because UpdateNavigationButtons disables Previous on the
                // first page and Next on the last.
                this.uxPreview.StartPage--;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxPageNext)
            {
                this.uxPreview.StartPage++;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxPageLast)
            {
                // Converts the page count to the zero-based index of the last page, for example 6
                // pages give StartPage 5.
                this.uxPreview.StartPage = (this.rowPageCount * this.columnPageCount) - 1;
                this.UpdateNavigationButtons();
            }
            else if (e.ClickedItem == this.uxClose)
            {
                this.Close();
            }
            else if (e.ClickedItem == this.uxHelp)
            {
                DordaRio.ShowHelp(this);
            }
        }

        private void Zoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.uxZoom.SelectedItem is Collections.Display<double>)
            {
                double zoom = ((Collections.Display<double>)this.uxZoom.SelectedItem).Value;
                // The negative Fit value switches to automatic zoom instead of a fixed factor.
                if (zoom < 0.0)
                {
                    this.uxPreview.AutoZoom = true;
                }
                else
                {
                    this.uxPreview.Zoom = zoom;
                }
            }
        }

        private void Zoom_DropDownClosed(object sender, EventArgs e)
        {
            // Moves focus back to the preview once a zoom level is picked, so the combo box no
            // longer holds it.
            this.uxPreview.Focus();
        }

        private void Page_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                this.ApplyPageChange();
            }
        }

        private void Page_LostFocus(object sender, EventArgs e)
        {
            this.ApplyPageChange();
        }

        private void CanvasPrintPreviewDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// In one-page view the page box is refreshed from StartPage; for example with 3 pages and
        /// StartPage 2 it shows "3", and Next and Last are disabled. In all-pages view every
        /// navigation control is disabled, which makes CurrentPage return -1.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            if (this.uxOnePage.Checked)
            {
                this.uxPageFirst.Enabled = this.uxPreview.StartPage > 0;
                this.uxPagePrevious.Enabled = this.uxPreview.StartPage > 0;
                this.uxPage.Enabled = true;
                this.uxPage.Text = (this.uxPreview.StartPage + 1).ToString();
                this.uxPageLabel.Enabled = true;
                this.uxPageNext.Enabled = this.uxPreview.StartPage < (this.TotalPages - 1);
                this.uxPageLast.Enabled = this.uxPreview.StartPage < (this.TotalPages - 1);
            }
            else
            {
                this.uxPageFirst.Enabled = false;
                this.uxPagePrevious.Enabled = false;
                this.uxPage.Enabled = false;
                this.uxPageLabel.Enabled = false;
                this.uxPageNext.Enabled = false;
                this.uxPageLast.Enabled = false;
            }
        }

        /// <summary>
        /// Clamps the typed page to 1 through TotalPages and converts it to zero-based; with 4
        /// pages, typing 0 gives StartPage 0 and typing 9 gives StartPage 3.
        /// </summary>
        private void ApplyPageChange()
        {
            int page;
            if (int.TryParse(this.uxPage.Text, out page))
            {
                if (page < 1)
                {
                    page = 1;
                }
                else if (page > this.TotalPages)
                {
                    page = this.TotalPages;
                }

                this.uxPreview.StartPage = page - 1;
                this.UpdateNavigationButtons();
            }
            else
            {
                // Text that is not an integer is replaced by the current page number and selected
                // so the user can type again.
                this.uxPage.Text = (this.uxPreview.StartPage + 1).ToString();
                this.uxPage.SelectAll();
                this.uxPage.Focus();
            }
        }

        /// <summary>
        /// Builds the toolbar in display order and wires its events; All Pages starts checked, so
        /// the first rendered document is shown as its full grid.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LfPrintPreviewDialog));
            this.uxPreview = new PrintPreviewControl();
            this.uxToolStrip = new ThemedToolStrip();
            this.uxPrint = new ToolStripButton();
            this.uxPageSetup = new ToolStripButton();
            this.uxSeparatorPrint = new ToolStripSeparator();
            this.uxOnePage = new ToolStripButton();
            this.uxAllPages = new ToolStripButton();
            this.uxSeparatorView = new ToolStripSeparator();
            this.uxZoomLabel = new ToolStripLabel();
            this.uxZoom = new ToolStripComboBox();
            this.uxSeparatorZoom = new ToolStripSeparator();
            this.uxPageFirst = new ToolStripButton();
            this.uxPagePrevious = new ToolStripButton();
            this.uxPage = new ToolStripTextBox();
            this.uxPageLabel = new ToolStripLabel();
            this.uxPageNext = new ToolStripButton();
            this.uxPageLast = new ToolStripButton();
            this.uxSeparatorNavigation = new ToolStripSeparator();
            this.uxClose = new ToolStripButton();
            this.uxHelp = new ToolStripButton();
            this.uxToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxPreview
            // 
            this.uxPreview.AutoZoom = false;
            resources.ApplyResources(this.uxPreview, "uxPreview");
            this.uxPreview.Name = "uxPreview";
            this.uxPreview.Zoom = 1;
            // 
            // uxToolStrip
            // 
            this.uxToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.uxToolStrip.Items.AddRange(new ToolStripItem[] {
            this.uxPrint,
            this.uxPageSetup,
            this.uxSeparatorPrint,
            this.uxOnePage,
            this.uxAllPages,
            this.uxSeparatorView,
            this.uxZoomLabel,
            this.uxZoom,
            this.uxSeparatorZoom,
            this.uxPageFirst,
            this.uxPagePrevious,
            this.uxPage,
            this.uxPageLabel,
            this.uxPageNext,
            this.uxPageLast,
            this.uxSeparatorNavigation,
            this.uxClose,
            this.uxHelp});
            resources.ApplyResources(this.uxToolStrip, "uxToolStrip");
            this.uxToolStrip.Name = "uxToolStrip";
            this.uxToolStrip.Stretch = true;
            this.uxToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.ToolStrip_ItemClicked);
            // 
            // uxPrint
            // 
            resources.ApplyResources(this.uxPrint, "uxPrint");
            this.uxPrint.Name = "uxPrint";
            // 
            // uxPageSetup
            // 
            resources.ApplyResources(this.uxPageSetup, "uxPageSetup");
            this.uxPageSetup.Name = "uxPageSetup";
            // 
            // uxSeparatorPrint
            // 
            this.uxSeparatorPrint.Name = "uxSeparatorPrint";
            resources.ApplyResources(this.uxSeparatorPrint, "uxSeparatorPrint");
            // 
            // uxOnePage
            // 
            this.uxOnePage.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.uxOnePage, "uxOnePage");
            this.uxOnePage.Name = "uxOnePage";
            // 
            // uxAllPages
            // 
            this.uxAllPages.Checked = true;
            this.uxAllPages.CheckState = CheckState.Checked;
            this.uxAllPages.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.uxAllPages, "uxAllPages");
            this.uxAllPages.Name = "uxAllPages";
            // 
            // uxSeparatorView
            // 
            this.uxSeparatorView.Name = "uxSeparatorView";
            resources.ApplyResources(this.uxSeparatorView, "uxSeparatorView");
            // 
            // uxZoomLabel
            // 
            this.uxZoomLabel.Name = "uxZoomLabel";
            resources.ApplyResources(this.uxZoomLabel, "uxZoomLabel");
            // 
            // uxZoom
            // 
            resources.ApplyResources(this.uxZoom, "uxZoom");
            this.uxZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxZoom.Name = "uxZoom";
            this.uxZoom.DropDownClosed += new EventHandler(this.Zoom_DropDownClosed);
            this.uxZoom.SelectedIndexChanged += new EventHandler(this.Zoom_SelectedIndexChanged);
            // 
            // uxSeparatorZoom
            // 
            this.uxSeparatorZoom.Name = "uxSeparatorZoom";
            resources.ApplyResources(this.uxSeparatorZoom, "uxSeparatorZoom");
            // 
            // uxPageFirst
            // 
            this.uxPageFirst.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxPageFirst, "uxPageFirst");
            this.uxPageFirst.Name = "uxPageFirst";
            // 
            // uxPagePrevious
            // 
            this.uxPagePrevious.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxPagePrevious, "uxPagePrevious");
            this.uxPagePrevious.Name = "uxPagePrevious";
            // 
            // uxPage
            // 
            resources.ApplyResources(this.uxPage, "uxPage");
            this.uxPage.Name = "uxPage";
            this.uxPage.KeyUp += new KeyEventHandler(this.Page_KeyUp);
            // 
            // uxPageLabel
            // 
            this.uxPageLabel.Name = "uxPageLabel";
            resources.ApplyResources(this.uxPageLabel, "uxPageLabel");
            // 
            // uxPageNext
            // 
            this.uxPageNext.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxPageNext, "uxPageNext");
            this.uxPageNext.Name = "uxPageNext";
            // 
            // uxPageLast
            // 
            this.uxPageLast.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxPageLast, "uxPageLast");
            this.uxPageLast.Name = "uxPageLast";
            // 
            // uxSeparatorNavigation
            // 
            this.uxSeparatorNavigation.Name = "uxSeparatorNavigation";
            resources.ApplyResources(this.uxSeparatorNavigation, "uxSeparatorNavigation");
            // 
            // uxClose
            // 
            this.uxClose.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.uxClose, "uxClose");
            this.uxClose.Name = "uxClose";
            // 
            // uxHelp
            // 
            this.uxHelp.Alignment = ToolStripItemAlignment.Right;
            this.uxHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            // 
            // LfPrintPreviewDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxPreview);
            this.Controls.Add(this.uxToolStrip);
            this.MinimizeBox = false;
            this.Name = "LfPrintPreviewDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new HelpEventHandler(this.CanvasPrintPreviewDialog_HelpRequested);
            this.uxToolStrip.ResumeLayout(false);
            this.uxToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
