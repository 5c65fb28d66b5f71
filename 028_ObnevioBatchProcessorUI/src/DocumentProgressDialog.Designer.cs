namespace Obnevio.BatchProcessor.UI
{
    partial class DocumentProgressDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentProgressDialog));
            this.lblPageProgress = new System.Windows.Forms.Label();
            this.progressBarPages = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblPageProgress
            // 
            resources.ApplyResources(this.lblPageProgress, "lblPageProgress");
            this.lblPageProgress.Name = "lblPageProgress";
            // 
            // progressBarPages
            // 
            resources.ApplyResources(this.progressBarPages, "progressBarPages");
            this.progressBarPages.Name = "progressBarPages";
            // 
            // DocumentProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarPages);
            this.Controls.Add(this.lblPageProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DocumentProgressDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblPageProgress;
        private System.Windows.Forms.ProgressBar progressBarPages;
    }
}
