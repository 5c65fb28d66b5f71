using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Connection.Web.UI
{
    /// <summary>
    /// Asks whether to trust a Web Access address that has not been trusted before; Yes trusts it,
    /// No (or closing) declines the connection.
    /// </summary>
    public class HostValidation : Form
    {
        private Label uxMessage;
        private TextBox uxUrl;
        private Button uxYes;
        private Button uxNo;

        public HostValidation()
        {
            InitializeComponent();
        }

        /// <summary>The address the connection goes to.</summary>
        public string Url
        {
            get { return uxUrl.Text; }
            set { uxUrl.Text = value; }
        }

        /// <summary>
        /// Both Enter and Escape answer No, so trusting the address takes an explicit Yes.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxMessage = new Label();
            this.uxUrl = new TextBox();
            this.uxYes = new Button();
            this.uxNo = new Button();
            this.SuspendLayout();
            this.uxMessage.Location = new Point(12, 12);
            this.uxMessage.Size = new Size(360, 32);
            this.uxMessage.Text = "Documents will be sent to this Web Access address. Do you trust it?";
            this.uxUrl.Location = new Point(12, 50);
            this.uxUrl.Size = new Size(360, 20);
            this.uxUrl.ReadOnly = true;
            this.uxYes.Location = new Point(216, 84);
            this.uxYes.Size = new Size(75, 23);
            this.uxYes.Text = "&Yes";
            this.uxYes.DialogResult = DialogResult.Yes;
            this.uxNo.Location = new Point(297, 84);
            this.uxNo.Size = new Size(75, 23);
            this.uxNo.Text = "&No";
            this.uxNo.DialogResult = DialogResult.No;
            this.AcceptButton = this.uxNo;
            this.CancelButton = this.uxNo;
            this.ClientSize = new Size(384, 119);
            this.Controls.Add(this.uxMessage);
            this.Controls.Add(this.uxUrl);
            this.Controls.Add(this.uxYes);
            this.Controls.Add(this.uxNo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Untrusted Web Access address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
