/*
 * Modeless progress window for storing documents, page by page. For each document the caller calls
 * IncrementDocumentProgress with its page count, which resets the bar and shows the window over
 * the main form if it is hidden, and then calls IncrementPageProgress once per page.
 * ClosingStorageDialog is raised when the form closes.
 */
using Obnevio.BatchProcessor.ComponentModel;
using System;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    public partial class DocumentProgressDialog : Form, IUpdateStorageDialog
    {
        private string pageProgressLabelFormat = Resources.PageProgressLabel;
        private int pageCount;
        private int currentPageNumber;
        /// <summary>
        /// lastUpdate and updateTime throttle Application.DoEvents to at most one call per 200 ms,
        /// however fast pages are reported.
        /// </summary>
        private DateTime lastUpdate = DateTime.Now;
        private TimeSpan updateTime = TimeSpan.FromMilliseconds(200);
        public DocumentProgressDialog()
        {
            InitializeComponent();
            this.FormClosing += DocumentProgressDialog_FormClosing;
        }

        private void DocumentProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribes first, so ClosingStorageDialog is raised at most once for each
            // instance.
            this.FormClosing -= DocumentProgressDialog_FormClosing;
            if( this.ClosingStorageDialog != null)
            {
                this.ClosingStorageDialog(this, new EventArgs());
            }
            
        }

        private void DocumentProgressDialog_Load(object sender, EventArgs e)
        {
            this.progressBarPages.Minimum = 0;
            this.progressBarPages.Maximum = pageCount;
            this.progressBarPages.Step = 1;
        }

        public void IncrementDocumentProgress(string documentName, int pageCount)
        {
            this.pageCount = pageCount;
            this.currentPageNumber = 0;
            this.progressBarPages.Value = 0;
            this.progressBarPages.Maximum = pageCount;
            if (!this.Visible)
            {
                this.ShowStorageDialog();
            }
        }

        public void IncrementPageProgress()
        {
            // The counter is pre-incremented, so the third call for a 10-page document formats the
            // label with 3 and 10.
            string pageProgress = string.Format(pageProgressLabelFormat, ++currentPageNumber, this.pageCount);
            this.UpdateProgress(pageProgress);
        }

        private void UpdateProgress(string progressText)
        {
            lblPageProgress.Text = progressText;
            // Update repaints the label at once, even between the throttled DoEvents calls.
            lblPageProgress.Update();
            progressBarPages.PerformStep();
            if (DateTime.Now - this.lastUpdate > this.updateTime)
            {
                Application.DoEvents();
                lastUpdate = DateTime.Now;
            }
        }

        public void ShowStorageDialog()
        {
            this.Show(BPManager.Instance.MainForm);
        }

        public void CloseStorageDialog()
        {
            this.Close();
        }

        public event EventHandler ClosingStorageDialog;
    }
}
