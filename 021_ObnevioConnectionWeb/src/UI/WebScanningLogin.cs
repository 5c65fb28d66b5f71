using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Connection.Web.UI
{
    /// <summary>
    /// Asks for the user name and password to sign in to a repository through Web Access; an
    /// empty user name means Windows authentication.
    /// </summary>
    public class WebScanningLogin : Form
    {
        private Label uxWhere;
        private Label uxUserLabel;
        private TextBox uxUser;
        private Label uxPasswordLabel;
        private TextBox uxPassword;
        private Button uxOK;
        private Button uxCancel;
        private string repository;
        private string webUrl;

        public WebScanningLogin()
        {
            InitializeComponent();
        }

        public string Repository
        {
            get { return repository; }
            // Each setter redraws the header, so Repository and WebUrl may be set in either order,
            // and a null shows as empty.
            set { repository = value; ShowWhere(); }
        }

        /// <summary>The host of the Web Access server.</summary>
        public string WebUrl
        {
            get { return webUrl; }
            set { webUrl = value; ShowWhere(); }
        }

        public string User
        {
            get { return uxUser.Text; }
            // Null is stored as empty, so User never reads back as null.
            set { uxUser.Text = value ?? string.Empty; }
        }

        public string Password
        {
            get { return uxPassword.Text; }
            set { uxPassword.Text = value ?? string.Empty; }
        }

        private void ShowWhere()
        {
            // For example, repository "R1" and webUrl "srv" give the Repository resource text,
            // then ": R1", four spaces, and "srv".
            uxWhere.Text = string.Format("{0}: {1}    {2}", Resources.Repository, repository, webUrl);
        }

        private void InitializeComponent()
        {
            this.uxWhere = new Label();
            this.uxUserLabel = new Label();
            this.uxUser = new TextBox();
            this.uxPasswordLabel = new Label();
            this.uxPassword = new TextBox();
            this.uxOK = new Button();
            this.uxCancel = new Button();
            this.SuspendLayout();
            this.uxWhere.Location = new Point(12, 12);
            this.uxWhere.Size = new Size(300, 20);
            this.uxUserLabel.Location = new Point(12, 42);
            this.uxUserLabel.Size = new Size(80, 20);
            this.uxUserLabel.Text = Resources.User;
            this.uxUser.Location = new Point(96, 40);
            this.uxUser.Size = new Size(216, 20);
            this.uxPasswordLabel.Location = new Point(12, 70);
            this.uxPasswordLabel.Size = new Size(80, 20);
            this.uxPasswordLabel.Text = "Password";
            this.uxPassword.Location = new Point(96, 68);
            this.uxPassword.Size = new Size(216, 20);
            this.uxPassword.UseSystemPasswordChar = true;
            this.uxOK.Location = new Point(156, 102);
            this.uxOK.Size = new Size(75, 23);
            this.uxOK.Text = "OK";
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxCancel.Location = new Point(237, 102);
            this.uxCancel.Size = new Size(75, 23);
            this.uxCancel.Text = "Cancel";
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.uxOK;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new Size(324, 137);
            this.Controls.Add(this.uxWhere);
            this.Controls.Add(this.uxUserLabel);
            this.Controls.Add(this.uxUser);
            this.Controls.Add(this.uxPasswordLabel);
            this.Controls.Add(this.uxPassword);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Log in to Web Access";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
