namespace Obnevio.BatchProcessor.UI
{
    partial class DigitalSignatureOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalSignatureOptions));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxSigImage = new System.Windows.Forms.PictureBox();
            this.uxNoImageLabel = new System.Windows.Forms.Label();
            this.uxSigningCertLabel = new System.Windows.Forms.Label();
            this.uxSignatureGroupBox = new Obnevio.UI.RtlGroupBox();
            this.uxViewCertificate = new System.Windows.Forms.Button();
            this.uxSelectCertificate = new System.Windows.Forms.Button();
            this.uxIssuedBy = new System.Windows.Forms.Label();
            this.uxSignedBy = new System.Windows.Forms.Label();
            this.uxIssuedByLabel = new System.Windows.Forms.Label();
            this.uxSignedByLabel = new System.Windows.Forms.Label();
            this.uxSigningReasonLabel = new System.Windows.Forms.Label();
            this.uxReason = new System.Windows.Forms.TextBox();
            this.uxSelectImage = new System.Windows.Forms.Button();
            this.uxRemoveImage = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxSigImage)).BeginInit();
            this.uxSignatureGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxSigImage
            // 
            resources.ApplyResources(this.uxSigImage, "uxSigImage");
            this.uxSigImage.Name = "uxSigImage";
            this.uxSigImage.TabStop = false;
            // 
            // uxNoImageLabel
            // 
            resources.ApplyResources(this.uxNoImageLabel, "uxNoImageLabel");
            this.uxNoImageLabel.Name = "uxNoImageLabel";
            // 
            // uxSigningCertLabel
            // 
            resources.ApplyResources(this.uxSigningCertLabel, "uxSigningCertLabel");
            this.uxSigningCertLabel.Name = "uxSigningCertLabel";
            // 
            // uxSignatureGroupBox
            // 
            this.uxSignatureGroupBox.Controls.Add(this.uxViewCertificate);
            this.uxSignatureGroupBox.Controls.Add(this.uxSelectCertificate);
            this.uxSignatureGroupBox.Controls.Add(this.uxIssuedBy);
            this.uxSignatureGroupBox.Controls.Add(this.uxSignedBy);
            this.uxSignatureGroupBox.Controls.Add(this.uxIssuedByLabel);
            this.uxSignatureGroupBox.Controls.Add(this.uxSignedByLabel);
            resources.ApplyResources(this.uxSignatureGroupBox, "uxSignatureGroupBox");
            this.uxSignatureGroupBox.Name = "uxSignatureGroupBox";
            this.uxSignatureGroupBox.TabStop = false;
            // 
            // uxViewCertificate
            // 
            resources.ApplyResources(this.uxViewCertificate, "uxViewCertificate");
            this.uxViewCertificate.Name = "uxViewCertificate";
            this.uxViewCertificate.UseVisualStyleBackColor = true;
            this.uxViewCertificate.Click += new System.EventHandler(this.uxViewCertificate_Click);
            // 
            // uxSelectCertificate
            // 
            resources.ApplyResources(this.uxSelectCertificate, "uxSelectCertificate");
            this.uxSelectCertificate.Name = "uxSelectCertificate";
            this.uxSelectCertificate.UseVisualStyleBackColor = true;
            this.uxSelectCertificate.Click += new System.EventHandler(this.uxSelectCertificate_Click);
            // 
            // uxIssuedBy
            // 
            resources.ApplyResources(this.uxIssuedBy, "uxIssuedBy");
            this.uxIssuedBy.AutoEllipsis = true;
            this.uxIssuedBy.Name = "uxIssuedBy";
            // 
            // uxSignedBy
            // 
            resources.ApplyResources(this.uxSignedBy, "uxSignedBy");
            this.uxSignedBy.Name = "uxSignedBy";
            // 
            // uxIssuedByLabel
            // 
            this.uxIssuedByLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxIssuedByLabel, "uxIssuedByLabel");
            this.uxIssuedByLabel.Name = "uxIssuedByLabel";
            // 
            // uxSignedByLabel
            // 
            this.uxSignedByLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxSignedByLabel, "uxSignedByLabel");
            this.uxSignedByLabel.Name = "uxSignedByLabel";
            // 
            // uxSigningReasonLabel
            // 
            resources.ApplyResources(this.uxSigningReasonLabel, "uxSigningReasonLabel");
            this.uxSigningReasonLabel.Name = "uxSigningReasonLabel";
            // 
            // uxReason
            // 
            resources.ApplyResources(this.uxReason, "uxReason");
            this.uxReason.Name = "uxReason";
            // 
            // uxSelectImage
            // 
            resources.ApplyResources(this.uxSelectImage, "uxSelectImage");
            this.uxSelectImage.Name = "uxSelectImage";
            this.uxSelectImage.UseVisualStyleBackColor = true;
            this.uxSelectImage.Click += new System.EventHandler(this.uxSelectImage_Click);
            // 
            // uxRemoveImage
            // 
            resources.ApplyResources(this.uxRemoveImage, "uxRemoveImage");
            this.uxRemoveImage.Name = "uxRemoveImage";
            this.uxRemoveImage.UseVisualStyleBackColor = true;
            this.uxRemoveImage.Click += new System.EventHandler(this.uxRemoveImage_Click);
            // 
            // DigitalSignatureOptions
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxRemoveImage);
            this.Controls.Add(this.uxSelectImage);
            this.Controls.Add(this.uxReason);
            this.Controls.Add(this.uxSigningReasonLabel);
            this.Controls.Add(this.uxSignatureGroupBox);
            this.Controls.Add(this.uxSigningCertLabel);
            this.Controls.Add(this.uxNoImageLabel);
            this.Controls.Add(this.uxSigImage);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigitalSignatureOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxSigImage)).EndInit();
            this.uxSignatureGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.PictureBox uxSigImage;
        private System.Windows.Forms.Label uxNoImageLabel;
        private System.Windows.Forms.Label uxSigningCertLabel;
        private System.Windows.Forms.GroupBox uxSignatureGroupBox;
        private System.Windows.Forms.Label uxIssuedByLabel;
        private System.Windows.Forms.Label uxSignedByLabel;
        private System.Windows.Forms.Label uxIssuedBy;
        private System.Windows.Forms.Label uxSignedBy;
        private System.Windows.Forms.Label uxSigningReasonLabel;
        private System.Windows.Forms.TextBox uxReason;
        private System.Windows.Forms.Button uxSelectCertificate;
        private System.Windows.Forms.Button uxSelectImage;
        private System.Windows.Forms.Button uxRemoveImage;
        private System.Windows.Forms.Button uxViewCertificate;
    }
}
