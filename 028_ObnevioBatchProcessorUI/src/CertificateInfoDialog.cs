using System;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Shows the details of a signing certificate: to whom and by whom it was issued, its validity,
    /// key and thumbprint.
    /// </summary>
    public class CertificateInfoDialog : Form
    {
        /// <summary>
        /// A null certificate throws. A null detail value shows as an empty cell.
        /// </summary>
        public CertificateInfoDialog(CertificateInfo certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");
            this.Text = certificate.FriendyName;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(420, 260);

            ListView details = new ListView();
            details.View = View.Details;
            details.FullRowSelect = true;
            details.HeaderStyle = ColumnHeaderStyle.None;
            // Two unlabeled columns of 140 and 260 pixels, 400 in total, fit the 404-pixel-wide
            // list.
            details.Columns.Add(string.Empty, 140);
            details.Columns.Add(string.Empty, 260);
            details.SetBounds(8, 8, 404, 212);
            AddDetail(details, "Issued to", certificate.IssuedToName);
            AddDetail(details, "Organization", certificate.IssuedToOrganization);
            AddDetail(details, "Subject", certificate.IssuedToSubject);
            AddDetail(details, "Issued by", certificate.IssuedByName);
            AddDetail(details, "Issuer organization", certificate.IssuedByOrganization);
            // Dates and the key size are shown in the user's culture, for display only.
            AddDetail(details, "Valid from", certificate.IssuedOn.ToString(CultureInfo.CurrentCulture));
            AddDetail(details, "Valid to", certificate.ExpiresOn.ToString(CultureInfo.CurrentCulture));
            AddDetail(details, "Key", certificate.ProtocolName + " " + certificate.KeySize.ToString(CultureInfo.CurrentCulture));
            AddDetail(details, "Thumbprint", certificate.Thumbprint);

            Button close = new Button();
            close.Text = Resources.Close;
            // With DialogResult set to Cancel and the button used as CancelButton, both Close and
            // Esc dismiss the dialog with Cancel.
            close.DialogResult = DialogResult.Cancel;
            close.SetBounds(337, 228, 75, 23);
            this.CancelButton = close;
            this.Controls.Add(details);
            this.Controls.Add(close);
        }

        private static void AddDetail(ListView details, string name, string value)
        {
            details.Items.Add(new ListViewItem(new string[] { name, value ?? string.Empty }));
        }
    }
}
