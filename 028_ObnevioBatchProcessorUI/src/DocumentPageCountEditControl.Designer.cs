namespace Obnevio.BatchProcessor.UI
{
    partial class DocumentPageCountEditControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox uxMultiDocument;
        private Obnevio.UI.LfNumericUpDown uxPageCount;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPageCountEditControl));
            this.uxMultiDocument = new System.Windows.Forms.CheckBox();
            this.uxPageCount = new Obnevio.UI.LfNumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxPageCount)).BeginInit();
            this.SuspendLayout();
            // 
            // uxMultiDocument
            // 
            resources.ApplyResources(this.uxMultiDocument, "uxMultiDocument");
            this.uxMultiDocument.Name = "uxMultiDocument";
            this.uxMultiDocument.UseVisualStyleBackColor = true;
            this.uxMultiDocument.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            // 
            // uxPageCount
            // 
            resources.ApplyResources(this.uxPageCount, "uxPageCount");
            this.uxPageCount.Maximum = new decimal(new int[] {
            10000000,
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
            this.uxPageCount.Leave += new System.EventHandler(this.HandleValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DocumentPageCountEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxPageCount);
            this.Controls.Add(this.uxMultiDocument);
            this.Name = "DocumentPageCountEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxPageCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
