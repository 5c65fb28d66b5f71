namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI.Error;
    using MetadataResources = Obnevio.Metadata.Properties.Resources;

    /// <summary>
    /// The signing page: whether the document is signed when it is stored, with which
    /// certificate (picked in SelectCertificateDialog) and for what reason. Signing without a
    /// certificate is not valid.
    /// </summary>
    public class SigningEditControl : MetadataEditPanelControlBase
    {
        private CheckBox uxSignOnImport;
        private Label uxCertificateTitle;
        private TextBox uxCertificate;
        private Button uxChoose;
        private Label uxReasonTitle;
        private TextBox uxReason;
        /// <summary>
        /// True while LoadValue sets the controls, so that the check box's change is not saved
        /// back.
        /// </summary>
        private bool loading;

        public SigningEditControl()
        {
            this.SuspendLayout();
            this.uxSignOnImport = new CheckBox { Text = MetadataResources.SigningEdit_SignOnImport, Location = new Point(8, 8), Size = new Size(384, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            this.uxCertificateTitle = new Label { Text = MetadataResources.SigningEdit_Certificate, Location = new Point(8, 38), Size = new Size(90, 20), TextAlign = ContentAlignment.MiddleLeft };
            this.uxCertificate = new TextBox { ReadOnly = true, Location = new Point(100, 38), Size = new Size(210, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            this.uxChoose = new Button { Text = MetadataResources.SigningEdit_Choose, Location = new Point(317, 36), Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            this.uxReasonTitle = new Label { Text = MetadataResources.SigningEdit_Reason, Location = new Point(8, 68), Size = new Size(90, 20), TextAlign = ContentAlignment.MiddleLeft };
            this.uxReason = new TextBox { Location = new Point(100, 68), Size = new Size(292, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            // UpdateEnabled runs even while loading, so the other controls follow the check box.
            this.uxSignOnImport.CheckedChanged += (sender, e) => { if (!this.loading) SaveValue(); UpdateEnabled(); };
            // The reason is saved when the box loses focus, not on each keystroke.
            this.uxReason.LostFocus += (sender, e) => SaveValue();
            this.uxChoose.Click += this.uxChoose_Click;
            this.Controls.AddRange(new Control[] { this.uxSignOnImport, this.uxCertificateTitle, this.uxCertificate, this.uxChoose, this.uxReasonTitle, this.uxReason });
            this.Name = "SigningEditControl";
            this.Size = new Size(400, 100);
            this.ResumeLayout(false);
            // The check box starts unchecked, so the certificate and reason controls start
            // disabled.
            UpdateEnabled();
        }

        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get { return typeof(ObnevioSignature); }
        }

        /// <summary>
        /// Gets the edited signing settings.
        /// </summary>
        [Browsable(false)]
        public ObnevioSignature Signature
        {
            get { return this.Value as ObnevioSignature; }
        }

        /// <summary>
        /// Sets the certificate to sign with.
        /// </summary>
        public void SetCertificate(ObnevioCertificateDetails certificate)
        {
            ObnevioSignature signature = this.Signature;
            if (signature == null)
                return;
            signature.SignatureInfo.Certificate = certificate;
            LoadValue();
        }

        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        protected override void OnThemeChanged()
        {
            this.BackColor = Theme.PanelBackColor;
            this.ForeColor = Theme.PanelTextColor;
        }

        protected override ICollection<string> GetValidationErrors()
        {
            // Null while valid; otherwise a list holding the single validation message.
            return this.IsValid ? null : new List<string> { this.ValidationMessage };
        }

        public override void LoadValue()
        {
            ObnevioSignature signature = this.Signature;
            ObnevioCertificateDetails certificate = signature == null || signature.SignatureInfo == null ? null : signature.SignatureInfo.Certificate;
            this.loading = true;
            this.uxSignOnImport.Checked = signature != null && signature.SignOnImport;
            // A certificate with an empty thumbprint counts as none, the same rule Validate
            // applies.
            this.uxCertificate.Text = certificate == null || string.IsNullOrEmpty(certificate.Thumbprint) ? MetadataResources.SigningEdit_NoCertificate : certificate.Subject;
            this.uxReason.Text = signature == null || signature.SignatureInfo == null ? string.Empty : signature.SignatureInfo.Reason;
            this.loading = false;
            UpdateEnabled();
            Validate();
        }

        public override void SaveValue()
        {
            ObnevioSignature signature = this.Signature;
            if (signature == null)
                return;
            // SignatureInfo is created when absent. The certificate is left as it is; in this
            // control it is set only through SetCertificate.
            signature.SignOnImport = this.uxSignOnImport.Checked;
            if (signature.SignatureInfo == null)
                signature.SignatureInfo = new ObnevioSignatureInfo();
            signature.SignatureInfo.Reason = this.uxReason.Text;
            Validate();
        }

        public override void EditValue()
        {
            EditProperty();
        }

        public override void EditProperty()
        {
            this.uxSignOnImport.Select();
        }

        private void Validate()
        {
            ObnevioSignature signature = this.Signature;
            // Valid with no signature or when not signing; signing needs a certificate with a
            // non-empty thumbprint.
            bool valid = signature == null || !signature.SignOnImport
                || (signature.SignatureInfo != null && signature.SignatureInfo.Certificate != null && !string.IsNullOrEmpty(signature.SignatureInfo.Certificate.Thumbprint));
            this.ValidationMessage = valid ? null : ER.GetValidationError(ER.NotChooseSignature);
            this.IsValid = valid;
        }

        private void UpdateEnabled()
        {
            bool enabled = this.uxSignOnImport.Checked;
            // Disabled controls keep their values; they just cannot be edited while signing is
            // off.
            this.uxChoose.Enabled = this.uxReason.Enabled = this.uxCertificate.Enabled = enabled;
        }

        private void uxChoose_Click(object sender, EventArgs e)
        {
            using (SelectCertificateDialog dialog = new SelectCertificateDialog())
            {
                // Cancelling, or confirming with nothing chosen, leaves the certificate as it was.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SelectedItem != null)
                    SetCertificate(dialog.SelectedItem);
            }
        }
    }
}
