/*
 * Shows three counts for the revision item selected in the edit panel: invalid documents,
 * documents and pages. The counts come from the item's RevisionStats. OnContextChanged picks or
 * clears the stats object and repaints. UpdateStats asks the stats to recompute and then repaints,
 * while UpdateUI only copies the values it already holds into the labels. A timer runs UpdateStats
 * only while the control is visible. The Save, Load and edit overrides do nothing, so the control
 * only displays data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Stats of a revision
    /// </summary>
    public class RevisionStatsControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        /// <summary>
        /// Null when there is no context, when the instance is not an IRevisionItem, or when it is
        /// a Document item. UpdateStats and UpdateUI both treat null as "show blank counts".
        /// </summary>
        private RevisionStats contextStats;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.Label label2;
        private PictureBox uxDocRevisionPicture;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label uxUnstoredImagesCount;
        private PictureBox uxTotalPagesPicture;
        private System.Windows.Forms.Label uxInvalidDocumentsCount;
        private PictureBox uxInvalidDocumentsPicture;
        private System.Windows.Forms.Label uxUnstoredDocumentsCount;
        private PictureBox uxUnstoredDocumentsPicture;
        private Panel panel1;


        #region Constructor

        public RevisionStatsControl()
        {
            InitializeComponent();
            // The Icon is disposed by the using block once converted. Only the bitmap is kept by
            // the picture box: 32x32 for the revision picture, 16x16 for the others.
            using (Icon icon = new Icon(Resources.DocumentRevision, 32, 32))
                this.uxDocRevisionPicture.Image = icon.ToBitmap();
            using (Icon icon = new Icon(Resources.PageImage, 16, 16))
                this.uxTotalPagesPicture.Image = icon.ToBitmap();
            using (Icon icon = new Icon(Resources.DocumentError, 16, 16))
                this.uxInvalidDocumentsPicture.Image = icon.ToBitmap();
            using (Icon icon = new Icon(Resources.DocumentImage, 16, 16))
                this.uxUnstoredDocumentsPicture.Image = icon.ToBitmap();
        }

        #endregion

        #region Public Methods

        public override void Save()
        {
            // no-op
        }

        public override void Load()
        {
            // no-op
        }

        public override void EditProperty()
        {
            // no-op
        }

        public override void EditValue()
        {
            // no-op
        }

        /// <summary>
        /// Repaints from the stats as last computed and does not call contextStats.Refresh.
        /// RefreshValue below is the path that recomputes.
        /// </summary>
        public override void Refresh()
        {
            this.UpdateUI();
            base.Refresh();
        }

        public override void RefreshValue()
        {
            this.UpdateStats();
            base.RefreshValue();
        }

        #endregion

        #region  Protected Methods

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The timer runs only while visible, so hidden panels do not poll. Becoming visible
            // also updates at once instead of waiting for the first tick.
            this.updateTimer.Enabled = this.Visible;
            if (this.Visible)
                UpdateStats();
            base.OnVisibleChanged(e);
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            IRevisionItem revisionItem = null;
            if (Context != null)
                revisionItem = Context.Instance as IRevisionItem;

            // Items of type Document get no stats, so their counts display blank.
            if (revisionItem != null && revisionItem.ItemType != SessionItemType.Document)
                this.contextStats = revisionItem.Stats;
            else
                this.contextStats = null;

            // Shows the new item's stats as they stand without recomputing them. The next tick,
            // visibility change or RefreshValue recomputes them.
            UpdateUI();
        }

        protected override void OnReadOnlyChanged()
        {
            // no-op, don't care
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // RotateFlip mirrors the bitmap in place, so each change toggles it: two changes
            // restore the original. Only the revision picture is mirrored.
            if (this.uxDocRevisionPicture.Image != null)
                this.uxDocRevisionPicture.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        protected override void OnLoad(EventArgs e)
        {
            this.UpdateStats();
            base.OnLoad(e);
        }

        #endregion

        #region Private Methods

        private void UpdateStats()
        {
            if (this.contextStats != null)
                this.contextStats.Refresh();
            this.UpdateUI();
        }

        private void UpdateUI()
        {
            if (this.contextStats != null)
            {
                // uxUnstoredDocumentsCount receives TotalDocuments and uxUnstoredImagesCount
                // receives TotalPages, not counts filtered by any stored state.
                this.uxInvalidDocumentsCount.Text = this.contextStats.TotalInvalidDocuments.ToString();
                this.uxUnstoredDocumentsCount.Text = this.contextStats.TotalDocuments.ToString();
                this.uxUnstoredImagesCount.Text = this.contextStats.TotalPages.ToString();
            }
            else
            {
                this.uxInvalidDocumentsCount.Text = String.Empty;
                this.uxUnstoredDocumentsCount.Text = String.Empty;
                this.uxUnstoredImagesCount.Text = String.Empty;
            }
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // A tick may still arrive after the control was hidden, so visibility is checked again
            // before recomputing.
            if (this.Visible)
                this.UpdateStats();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region  Deserialization

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionStatsControl));
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.uxDocRevisionPicture = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxUnstoredImagesCount = new System.Windows.Forms.Label();
            this.uxTotalPagesPicture = new System.Windows.Forms.PictureBox();
            this.uxInvalidDocumentsCount = new System.Windows.Forms.Label();
            this.uxInvalidDocumentsPicture = new System.Windows.Forms.PictureBox();
            this.uxUnstoredDocumentsCount = new System.Windows.Forms.Label();
            this.uxUnstoredDocumentsPicture = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            Label uxUnstoredImagesLabel = new Label();
            Label uxInvalidDocumentsLabel = new Label();
            Label uxUnstoredDocumentsLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxDocRevisionPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTotalPagesPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxInvalidDocumentsPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxUnstoredDocumentsPicture)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxUnstoredImagesLabel
            // 
            resources.ApplyResources(uxUnstoredImagesLabel, "uxUnstoredImagesLabel");
            uxUnstoredImagesLabel.Name = "uxUnstoredImagesLabel";
            // 
            // uxInvalidDocumentsLabel
            // 
            resources.ApplyResources(uxInvalidDocumentsLabel, "uxInvalidDocumentsLabel");
            uxInvalidDocumentsLabel.Name = "uxInvalidDocumentsLabel";
            // 
            // uxUnstoredDocumentsLabel
            // 
            resources.ApplyResources(uxUnstoredDocumentsLabel, "uxUnstoredDocumentsLabel");
            uxUnstoredDocumentsLabel.Name = "uxUnstoredDocumentsLabel";
            // 
            // updateTimer
            // 
            this.updateTimer.Tick += new System.EventHandler(this.UpdateTimer_Tick);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Name = "label2";
            // 
            // uxDocRevisionPicture
            // 
            resources.ApplyResources(this.uxDocRevisionPicture, "uxDocRevisionPicture");
            this.uxDocRevisionPicture.Name = "uxDocRevisionPicture";
            this.uxDocRevisionPicture.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxUnstoredImagesCount
            // 
            resources.ApplyResources(this.uxUnstoredImagesCount, "uxUnstoredImagesCount");
            this.uxUnstoredImagesCount.AutoEllipsis = true;
            this.uxUnstoredImagesCount.Name = "uxUnstoredImagesCount";
            // 
            // uxTotalPagesPicture
            // 
            resources.ApplyResources(this.uxTotalPagesPicture, "uxTotalPagesPicture");
            this.uxTotalPagesPicture.Name = "uxTotalPagesPicture";
            this.uxTotalPagesPicture.TabStop = false;
            // 
            // uxInvalidDocumentsCount
            // 
            resources.ApplyResources(this.uxInvalidDocumentsCount, "uxInvalidDocumentsCount");
            this.uxInvalidDocumentsCount.AutoEllipsis = true;
            this.uxInvalidDocumentsCount.Name = "uxInvalidDocumentsCount";
            // 
            // uxInvalidDocumentsPicture
            // 
            resources.ApplyResources(this.uxInvalidDocumentsPicture, "uxInvalidDocumentsPicture");
            this.uxInvalidDocumentsPicture.Name = "uxInvalidDocumentsPicture";
            this.uxInvalidDocumentsPicture.TabStop = false;
            // 
            // uxUnstoredDocumentsCount
            // 
            resources.ApplyResources(this.uxUnstoredDocumentsCount, "uxUnstoredDocumentsCount");
            this.uxUnstoredDocumentsCount.AutoEllipsis = true;
            this.uxUnstoredDocumentsCount.Name = "uxUnstoredDocumentsCount";
            // 
            // uxUnstoredDocumentsPicture
            // 
            resources.ApplyResources(this.uxUnstoredDocumentsPicture, "uxUnstoredDocumentsPicture");
            this.uxUnstoredDocumentsPicture.Name = "uxUnstoredDocumentsPicture";
            this.uxUnstoredDocumentsPicture.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.uxDocRevisionPicture);
            this.panel1.Controls.Add(this.uxUnstoredDocumentsPicture);
            this.panel1.Controls.Add(uxUnstoredDocumentsLabel);
            this.panel1.Controls.Add(this.uxUnstoredImagesCount);
            this.panel1.Controls.Add(this.uxUnstoredDocumentsCount);
            this.panel1.Controls.Add(uxUnstoredImagesLabel);
            this.panel1.Controls.Add(this.uxInvalidDocumentsPicture);
            this.panel1.Controls.Add(this.uxTotalPagesPicture);
            this.panel1.Controls.Add(uxInvalidDocumentsLabel);
            this.panel1.Controls.Add(this.uxInvalidDocumentsCount);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.panel1);
            this.Name = "RevisionStatsControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxDocRevisionPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxTotalPagesPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxInvalidDocumentsPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxUnstoredDocumentsPicture)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
