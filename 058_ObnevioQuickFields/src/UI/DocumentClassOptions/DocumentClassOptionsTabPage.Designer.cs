namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class DocumentClassOptionsTabPage
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentClassOptionsTabPage));
            this.uxImage = new System.Windows.Forms.PictureBox();
            this.uxInstructions = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxImage)).BeginInit();
            this.SuspendLayout();
            // 
            // uxImage
            // 
            resources.ApplyResources(this.uxImage, "uxImage");
            this.uxImage.Name = "uxImage";
            this.uxImage.TabStop = false;
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.AutoEllipsis = true;
            this.uxInstructions.Name = "uxInstructions";
            // 
            // DocumentClassOptionsTabPage
            // 
            this.Controls.Add(this.uxImage);
            this.Controls.Add(this.uxInstructions);
            this.Name = "DocumentClassOptionsTabPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.uxImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox uxImage;
        private System.Windows.Forms.Label uxInstructions;
    }
}
