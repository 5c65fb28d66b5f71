/*
 * Shows three counts from the shared DocumentManagerStats instance: invalid documents, documents
 * and pages. While the control is visible, a timer tick, becoming visible, or loading recounts the
 * stats and copies them into the labels. Refresh only copies the current counts without
 * recounting. The edit-panel overrides do nothing because no value is edited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    public partial class DocumentManagerStatsControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        public DocumentManagerStatsControl()
        {
            InitializeComponent();

            // Each icon is read at 16×16 and converted to a bitmap. The icon is then disposed, and
            // only the bitmap is kept.
            using (Icon documentImageIcon = new Icon(Resources.PageImage, 16, 16))
            {
                this.uxTotalPagesPicture.Image = documentImageIcon.ToBitmap();
            }

            using (Icon errorIcon = new Icon(Resources.DocumentError, 16, 16))
            {
                this.uxInvalidDocumentsPicture.Image = errorIcon.ToBitmap();
            }

            using (Icon documentErrorIcon = new Icon(Resources.DocumentImage, 16, 16))
            {
                this.uxUnstoredDocumentsPicture.Image = documentErrorIcon.ToBitmap();
            }
        }

        private void UpdateStats()
        {
            // Recounts before copying, so the labels show current totals.
            DocumentManagerStats.Instance.Refresh();
            this.UpdateUI();
        }

        public override void Refresh()
        {
            // Copies the counts last computed, without recounting.
            this.UpdateUI();
            base.Refresh();
        }

        private void UpdateUI()
        {
            this.uxInvalidDocumentsCount.Text = DocumentManagerStats.Instance.TotalInvalidDocuments.ToString();
            this.uxUnstoredDocumentsCount.Text = DocumentManagerStats.Instance.TotalDocuments.ToString();
            this.uxUnstoredImagesCount.Text = DocumentManagerStats.Instance.TotalPages.ToString();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The timer runs only while the control is visible, and showing it updates the counts
            // at once.
            this.updateTimer.Enabled = Visible;
            if (Visible)
            {
                this.UpdateStats();
            }
            base.OnVisibleChanged(e);
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // A tick arriving after the control is hidden does nothing.
            if (Visible)
            {
                this.UpdateStats();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            UpdateStats();
            base.OnLoad(e);
        }

        /// <summary>
        /// Empty because the control only displays statistics and holds no value to save, load or
        /// edit.
        /// </summary>
        public override void Save()
        {
        }

        public override void Load()
        {
        }

        protected override void OnReadOnlyChanged()
        {
        }

        public override void EditProperty()
        {
        }

        public override void EditValue()
        {
        }
    }
}
