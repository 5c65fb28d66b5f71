/*
 * Edits a DigitalSignatureProperties value with a checkbox that turns signing on and a label that
 * opens the signature options dialog. Load copies SignDocument into the checkbox. Save clones the
 * current properties, sets SignDocument from the checkbox and assigns the clone to Value. Turning
 * signing on checks the certificate and opens the dialog when it is missing or invalid. Confirming
 * the dialog with a valid certificate replaces the whole value. The label's colour and hover style
 * show whether the link is active, which is when the box is checked.
 */
using System;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    public partial class DigitalSignatureEditControl2 : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        public DigitalSignatureEditControl2()
        {
            this.InitializeComponent();
            // No CheckedChanged fires during construction, so the label colour is set here from
            // the checkbox's initial state.
            this.CheckSignatureLabelState();
        }

        protected DigitalSignatureProperties Properties
        {
            get
            {
                return (DigitalSignatureProperties)this.Value;
            }
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxSignTheDocument.Enabled = !this.ReadOnly;
            this.uxConfigureSignature.Visible = !this.ReadOnly;

            // In read-only mode the label is hidden, so the control's height ends at the
            // checkbox's bottom margin. When editable, the height reaches below the label.
            this.Height = this.ReadOnly ? this.uxSignTheDocument.Bottom + this.uxSignTheDocument.Margin.Bottom :
                this.uxConfigureSignature.Bottom + this.uxConfigureSignature.Margin.Bottom;

            base.OnReadOnlyChanged();
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Each new value is reflected in the checkbox right away.
            this.Load();
        }

        /// <summary>
        /// Set while Load assigns Checked, so the CheckedChanged that assignment raises does not
        /// make Save write the value back.
        /// </summary>
        bool loading = false;
        public override void Load()
        {
            this.loading = true;
            try
            {
                this.uxSignTheDocument.Checked = this.Properties.SignDocument;
            }
            finally
            {
                this.loading = false;
            }
        }

        public override void Save()
        {
            if (!this.loading)
            {
                // Building a new object leaves the properties currently held in Value unchanged.
                DigitalSignatureProperties obj = Properties.Clone();
                obj.SignDocument = this.uxSignTheDocument.Checked;
                this.Value = obj;
            }
        }

        private void CheckSignatureLabelState()
        {
            this.uxConfigureSignature.ForeColor = this.uxSignTheDocument.Checked ? System.Drawing.ColorTranslator.FromHtml("#0069BA") : System.Drawing.ColorTranslator.FromHtml("#B2C9D0");
        }

        private void HandleSignTheDocumentCheckChanged(object sender, EventArgs e)
        {
            CheckSignatureLabelState();
            // Turning signing on with no usable certificate opens the dialog at once. The dialog
            // may uncheck the box again, which re-enters this handler before Save below runs.
            if (this.uxSignTheDocument.Checked)
            {
                CertificateInfo certificateInfo = CertificateInfo.GetCertificateInfo(this.Properties);

                if (certificateInfo == null || !certificateInfo.IsCertificatePresent() || !certificateInfo.IsCertificateValid())
                {
                    this.uxConfigureSignature_LinkClicked(sender, e);
                }

            }
            this.Save();
        }

        protected virtual bool OverrideContainerReadOnly { get { return true; } }

        private void uxConfigureSignature_MouseEnter(object sender, EventArgs e)
        {
            if (this.uxSignTheDocument.Checked)
            {
                // Font cannot be changed in place, so a new Font is built from the old one. OR
                // adds Underline to the style, and AND NOT removes it.
                this.uxConfigureSignature.Font = new System.Drawing.Font(this.uxConfigureSignature.Font, this.uxConfigureSignature.Font.Style | System.Drawing.FontStyle.Underline);
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.uxConfigureSignature.Font = new System.Drawing.Font(this.uxConfigureSignature.Font, this.uxConfigureSignature.Font.Style & ~System.Drawing.FontStyle.Underline);
                this.Cursor = Cursors.Default;
            }
        }

        private void uxConfigureSignature_MouseLeave(object sender, EventArgs e)
        {
            this.uxConfigureSignature.Font = new System.Drawing.Font(this.uxConfigureSignature.Font, this.uxConfigureSignature.Font.Style & ~System.Drawing.FontStyle.Underline);
            this.Cursor = Cursors.Default;
        }

        private void uxConfigureSignature_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                // The link does nothing while signing is off, matching its dimmed colour.
                if (!this.uxSignTheDocument.Checked)
                {
                    return;
                }
                using (DigitalSignatureOptions digitalSignatureOptions = new DigitalSignatureOptions())
                {
                    // RightToLeftLayout only mirrors the dialog when RightToLeft is Yes, so
                    // mirroring follows the main form's setting.
                    digitalSignatureOptions.RightToLeftLayout = true;
                    digitalSignatureOptions.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                    DigitalSignatureProperties current = this.Properties;

                    digitalSignatureOptions.ImageBytes = current.Image;
                    digitalSignatureOptions.ImageMimeType = current.ImageMimeType;
                    digitalSignatureOptions.Reason = current.Comment;

                    var certInfo = CertificateInfo.GetCertificateInfo(current);
                    digitalSignatureOptions.Certificate = certInfo;

                    if (digitalSignatureOptions.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        // A fresh object is built from the dialog fields rather than cloned. Any
                        // field not set here keeps its default.
                        DigitalSignatureProperties digitalSignatureProperties = new DigitalSignatureProperties();
                        if (digitalSignatureOptions.Certificate != null)
                        {
                            digitalSignatureProperties.CertificateKey = digitalSignatureOptions.Certificate.Thumbprint;
                        }
                        digitalSignatureProperties.Comment = digitalSignatureOptions.Reason;
                        digitalSignatureProperties.Image = digitalSignatureOptions.ImageBytes;
                        digitalSignatureProperties.ImageMimeType = digitalSignatureOptions.ImageMimeType;
                        digitalSignatureProperties.SignDocument = this.uxSignTheDocument.Checked;
                        // Taken from the image chosen in the dialog.
                        digitalSignatureProperties.UseImage = digitalSignatureOptions.ImageBytes != null;

                        certInfo = digitalSignatureOptions.Certificate;
                        // A missing or invalid certificate discards the dialog's result.
                        // Unchecking the box raises CheckedChanged, which saves SignDocument as
                        // false.
                        if (certInfo == null)
                        {
                            Obnevio.UI.RtlMessageBox.ShowError(this, Resources.CertificateIsNotSet, Resources.ErrorCaption);
                            this.uxSignTheDocument.Checked = false;
                        }
                        else if (!certInfo.IsCertificateValid())
                        {
                            Obnevio.UI.RtlMessageBox.ShowError(this, Resources.CertificateIsNotValid, Resources.ErrorCaption);
                            this.uxSignTheDocument.Checked = false;
                        }
                        else
                        {
                            // Save then clones this new value and rewrites SignDocument from the
                            // checkbox, which is still checked.
                            this.Value = digitalSignatureProperties;
                            this.Save();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from the dialog or the certificate checks is shown as an error
                // message instead of propagating.
                Obnevio.UI.RtlMessageBox.ShowError(this, ex.Message, Resources.ErrorCaption);
            }
        }
    }
}
