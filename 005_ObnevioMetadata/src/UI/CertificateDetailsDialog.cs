namespace Obnevio.Metadata.UI
{
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;

    /// <summary>
    /// Shows the details of one certificate: subject, issuer, validity, algorithm and
    /// thumbprint.
    /// </summary>
    public class CertificateDetailsDialog : Form
    {
        private ListView uxDetails;
        private Button uxClose;

        public CertificateDetailsDialog(ObnevioCertificateDetails certificate)
        {
            this.uxDetails = new ListView();
            this.uxClose = new Button();
            // Layout stays suspended until every control is sized, anchored and added, so the form
            // lays out once.
            this.SuspendLayout();
            this.uxDetails.View = View.Details;
            this.uxDetails.FullRowSelect = true;
            this.uxDetails.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.uxDetails.Columns.Add("Field", 120);
            this.uxDetails.Columns.Add("Value", 250);
            this.uxDetails.Location = new Point(12, 12);
            this.uxDetails.Size = new Size(376, 200);
            // Anchored on all sides, the list grows with the form while the Close button keeps to
            // the bottom-right corner.
            this.uxDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxClose.Text = "Close";
            this.uxClose.DialogResult = DialogResult.OK;
            this.uxClose.Location = new Point(313, 222);
            this.uxClose.Size = new Size(75, 23);
            this.uxClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Close is both the accept and the cancel button, so Enter and Esc both close the
            // dialog with DialogResult.OK.
            this.AcceptButton = this.uxClose;
            this.CancelButton = this.uxClose;
            this.ClientSize = new Size(400, 257);
            this.Controls.Add(this.uxDetails);
            this.Controls.Add(this.uxClose);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Certificate";
            this.ResumeLayout(false);
            // With a null certificate the dialog opens with an empty list.
            if (certificate != null)
            {
                AddDetail("Subject", certificate.Subject);
                AddDetail("Issued by", certificate.IssuedBy);
                AddDetail("Valid from", certificate.GetIssueDate());
                AddDetail("Valid to", certificate.GetExpirationDate());
                AddDetail("Algorithm", certificate.Algorithm);
                AddDetail("Thumbprint", certificate.Thumbprint);
            }
        }

        /// <summary>
        /// Each row is one ListViewItem: the name goes in the Field column and the value in the
        /// Value column.
        /// </summary>
        private void AddDetail(string name, string value)
        {
            this.uxDetails.Items.Add(new ListViewItem(new string[] { name, value }));
        }
    }
}
