/*
 * Dialog for a digital signature's settings: a signing certificate, an optional signature image
 * with its MIME type, and a reason text. The caller sets Certificate, ImageBytes, ImageMimeType
 * and Reason, and reads them back after the dialog closes. OnLoad draws the image and the
 * certificate details from those properties. The button handlers change the same properties and
 * redraw the affected parts, and OK is enabled only while a certificate is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    public partial class DigitalSignatureOptions : Form
    {
        public DigitalSignatureOptions()
        {
            InitializeComponent();
        }

        public CertificateInfo Certificate { get; set; }
        public byte[] ImageBytes { get; set; }
        public string ImageMimeType { get; set; }

        /// <summary>
        /// Stored in the text box itself, so a value set before the form loads is what the user
        /// sees.
        /// </summary>
        public string Reason
        {
            get { return uxReason.Text; }
            set { uxReason.Text = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            this.LoadImage();
            this.LoadCertificate();
            base.OnLoad(e);
        }

        private void uxSelectImage_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = SignatureUtilities.OPENFILE_DIALOG_FILTER;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string mimeType = SignatureUtilities.GetMimeType(dialog.FileName);
                        byte[] bytes = null;
                        // A null answer from NeedsResize counts as no resize. A resized image is
                        // encoded as PNG, so its MIME type is replaced; otherwise the file's bytes
                        // and its detected type are kept unchanged.
                        if (SignatureUtilities.NeedsResize(dialog.FileName, false).GetValueOrDefault())
                        {
                            mimeType = "image/png";
                            bytes = SignatureUtilities.GetResizedImage(dialog.FileName).ToArray();
                        }
                        else
                        {
                            bytes = File.ReadAllBytes(dialog.FileName);
                        }
                        // Bytes and mime type change only after the image has been read, and are
                        // restored if it cannot be decoded, so a failure keeps the earlier image.
                        byte[] prevBytes = this.ImageBytes;
                        string prevMimeType = this.ImageMimeType;
                        this.ImageBytes = bytes;
                        this.ImageMimeType = mimeType;
                        try
                        {
                            this.LoadImage();
                        }
                        catch
                        {
                            this.ImageBytes = prevBytes;
                            this.ImageMimeType = prevMimeType;
                            this.LoadImage();
                            // Rethrown so the outer handler shows the decode error after the
                            // earlier image has been restored.
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a cancelled or failed image read, is shown as an error
                // box and leaves the dialog open.
                RtlMessageBox.ShowError(this, ex.Message, Resources.ErrorCaption);
            }
        }

        private void LoadImage()
        {
            Image prevImage = uxSigImage.Image;
            try
            {
                // A null or empty byte array both count as no image and show the placeholder
                // label.
                uxNoImageLabel.Visible = this.ImageBytes == null || this.ImageBytes.Length == 0;
                if (!uxNoImageLabel.Visible)
                {
                    // The stream is left open because a GDI+ image built from a stream needs that
                    // stream for the image's lifetime.
                    uxSigImage.Image = Image.FromStream(new MemoryStream(this.ImageBytes));
                }
                else
                {
                    uxSigImage.Image = null;
                }
            }
            finally
            {
                // The old image is disposed only if it was actually replaced. If FromStream
                // throws, the control still holds prevImage, so it is kept.
                if (prevImage != null && uxSigImage.Image != prevImage)
                {
                    prevImage.Dispose();
                }
            }
        }

        private void uxViewCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                // The view button is shown only while Certificate is set, see LoadCertificate.
                using (CertificateInfoDialog dialog = new CertificateInfoDialog(this.Certificate))
                {
                    dialog.RightToLeftLayout = true;
                    // Nested dialogs follow the main form's right-to-left setting.
                    dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    dialog.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                RtlMessageBox.ShowError(this, ex.Message, Resources.ErrorCaption);
            }
        }

        private void uxSelectCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                using (SelectCertificateDialog dialog = new SelectCertificateDialog())
                {
                    dialog.RightToLeftLayout = true;
                    dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        CertificateInfo certificate = dialog.SelectedCertificate;
                        this.Certificate = certificate;
                        this.LoadCertificate();
                    }
                }
            }
            catch (Exception ex)
            {
                RtlMessageBox.ShowError(this, ex.Message, Resources.ErrorCaption);
            }
            // Runs after a cancel or an error too, so the OK button always matches the current
            // certificate.
            this.UpdateOKState();
        }

        private void UpdateOKState()
        {
            uxOK.Enabled = this.Certificate != null;
        }

        private void uxRemoveImage_Click(object sender, EventArgs e)
        {
            this.ImageBytes = null;
            this.ImageMimeType = null;
            this.LoadImage();
        }

        /// <summary>
        /// Clearing the certificate blanks both name labels and hides the view button.
        /// </summary>
        private void LoadCertificate()
        {
            if (this.Certificate != null)
            {
                uxIssuedBy.Text = this.Certificate.IssuedByName;
                uxSignedBy.Text = this.Certificate.IssuedToName;
            }
            else
            {
                uxSignedBy.Text = string.Empty;
                uxIssuedBy.Text = string.Empty;
            }
            uxViewCertificate.Visible = this.Certificate != null;
            this.UpdateOKState();
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(ScanningUserGuide.Administrator);
        }

        /// <summary>
        /// Handles F1 the same way as the help button; Handled stops the request from reaching
        /// parent controls.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            DordaRio.ShowHelp(ScanningUserGuide.Administrator);
            hevent.Handled = true;
        }
    }
}
