namespace Obnevio.BatchProcessor.UI
{
    partial class DigitalSignatureEditControl2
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalSignatureEditControl2));
            this.uxSignTheDocument = new System.Windows.Forms.CheckBox();
            this.uxConfigureSignature = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxSignTheDocument
            // 
            resources.ApplyResources(this.uxSignTheDocument, "uxSignTheDocument");
            this.uxSignTheDocument.Name = "uxSignTheDocument";
            this.uxSignTheDocument.UseVisualStyleBackColor = true;
            this.uxSignTheDocument.CheckedChanged += new System.EventHandler(this.HandleSignTheDocumentCheckChanged);
            // 
            // uxConfigureSignature
            // 
            resources.ApplyResources(this.uxConfigureSignature, "uxConfigureSignature");
            this.uxConfigureSignature.ForeColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            this.uxConfigureSignature.Name = "uxConfigureSignature";
            this.uxConfigureSignature.TabStop = true;
            this.uxConfigureSignature.Click += new System.EventHandler(this.uxConfigureSignature_LinkClicked);
            this.uxConfigureSignature.MouseEnter += new System.EventHandler(this.uxConfigureSignature_MouseEnter);
            this.uxConfigureSignature.MouseLeave += new System.EventHandler(this.uxConfigureSignature_MouseLeave);
            // 
            // DigitalSignatureEditControl2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxConfigureSignature);
            this.Controls.Add(this.uxSignTheDocument);
            this.Name = "DigitalSignatureEditControl2";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox uxSignTheDocument;
        private System.Windows.Forms.Label uxConfigureSignature;
    }
}
