namespace Obnevio.BatchProcessor.UI
{
    partial class DocumentLengthEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentLengthEditControl));
            this.label1 = new System.Windows.Forms.Label();
            this.uxNewDoc = new System.Windows.Forms.RadioButton();
            this.uxTotalPages = new System.Windows.Forms.RadioButton();
            this.uxPageCount = new Obnevio.UI.LfNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.uxPageCount)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // uxNewDoc
            // 
            resources.ApplyResources(this.uxNewDoc, "uxNewDoc");
            this.uxNewDoc.AutoEllipsis = true;
            this.uxNewDoc.Checked = true;
            this.uxNewDoc.Name = "uxNewDoc";
            this.uxNewDoc.TabStop = true;
            this.uxNewDoc.UseVisualStyleBackColor = true;
            this.uxNewDoc.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxTotalPages
            // 
            resources.ApplyResources(this.uxTotalPages, "uxTotalPages");
            this.uxTotalPages.Name = "uxTotalPages";
            this.uxTotalPages.UseVisualStyleBackColor = true;
            this.uxTotalPages.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxPageCount
            // 
            resources.ApplyResources(this.uxPageCount, "uxPageCount");
            this.uxPageCount.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.uxPageCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxPageCount.Name = "uxPageCount";
            this.uxPageCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // DocumentLengthEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxPageCount);
            this.Controls.Add(this.uxTotalPages);
            this.Controls.Add(this.uxNewDoc);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(128, 79);
            this.Name = "DocumentLengthEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxPageCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton uxNewDoc;
        private System.Windows.Forms.RadioButton uxTotalPages;
        private Obnevio.UI.LfNumericUpDown uxPageCount;
    }
}
