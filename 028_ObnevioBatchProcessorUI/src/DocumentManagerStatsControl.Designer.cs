namespace Obnevio.BatchProcessor.UI
{
    partial class DocumentManagerStatsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentManagerStatsControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.uxUnstoredImagesCount = new System.Windows.Forms.Label();
            this.uxTotalPagesPicture = new System.Windows.Forms.PictureBox();
            this.uxInvalidDocumentsCount = new System.Windows.Forms.Label();
            this.uxInvalidDocumentsPicture = new System.Windows.Forms.PictureBox();
            this.uxUnstoredDocumentsCount = new System.Windows.Forms.Label();
            this.uxUnstoredDocumentsPicture = new System.Windows.Forms.PictureBox();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            System.Windows.Forms.Label uxUnstoredDocumentsLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label uxInvalidDocumentsLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label uxUnstoredImagesLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxTotalPagesPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxInvalidDocumentsPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxUnstoredDocumentsPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // uxUnstoredDocumentsLabel
            // 
            resources.ApplyResources(uxUnstoredDocumentsLabel, "uxUnstoredDocumentsLabel");
            uxUnstoredDocumentsLabel.Name = "uxUnstoredDocumentsLabel";
            // 
            // uxInvalidDocumentsLabel
            // 
            resources.ApplyResources(uxInvalidDocumentsLabel, "uxInvalidDocumentsLabel");
            uxInvalidDocumentsLabel.Name = "uxInvalidDocumentsLabel";
            // 
            // uxUnstoredImagesLabel
            // 
            resources.ApplyResources(uxUnstoredImagesLabel, "uxUnstoredImagesLabel");
            uxUnstoredImagesLabel.Name = "uxUnstoredImagesLabel";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.uxUnstoredImagesCount);
            this.panel1.Controls.Add(uxUnstoredImagesLabel);
            this.panel1.Controls.Add(this.uxTotalPagesPicture);
            this.panel1.Controls.Add(this.uxInvalidDocumentsCount);
            this.panel1.Controls.Add(uxInvalidDocumentsLabel);
            this.panel1.Controls.Add(this.uxInvalidDocumentsPicture);
            this.panel1.Controls.Add(this.uxUnstoredDocumentsCount);
            this.panel1.Controls.Add(uxUnstoredDocumentsLabel);
            this.panel1.Controls.Add(this.uxUnstoredDocumentsPicture);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxUnstoredImagesCount
            // 
            resources.ApplyResources(this.uxUnstoredImagesCount, "uxUnstoredImagesCount");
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
            this.uxUnstoredDocumentsCount.Name = "uxUnstoredDocumentsCount";
            // 
            // uxUnstoredDocumentsPicture
            // 
            resources.ApplyResources(this.uxUnstoredDocumentsPicture, "uxUnstoredDocumentsPicture");
            this.uxUnstoredDocumentsPicture.Name = "uxUnstoredDocumentsPicture";
            this.uxUnstoredDocumentsPicture.TabStop = false;
            // 
            // updateTimer
            // 
            this.updateTimer.Tick += new System.EventHandler(this.UpdateTimer_Tick);
            // 
            // DocumentManagerStatsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DocumentManagerStatsControl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxTotalPagesPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxInvalidDocumentsPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxUnstoredDocumentsPicture)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox uxUnstoredDocumentsPicture;
        private System.Windows.Forms.PictureBox uxInvalidDocumentsPicture;
        private System.Windows.Forms.Label uxUnstoredImagesCount;
        private System.Windows.Forms.PictureBox uxTotalPagesPicture;
        private System.Windows.Forms.Label uxInvalidDocumentsCount;
        private System.Windows.Forms.Label uxUnstoredDocumentsCount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer updateTimer;
    }
}
