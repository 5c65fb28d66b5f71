using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Asks for the user name and password to sign in to a repository. Where allowed, the user may also choose
    /// to keep the new sign-in for later stores (<see cref="ApplyChange"/>).
    /// </summary>
    public class LoginDialog : Form
    {
        readonly Label uxRepository = new Label();
        readonly TextBox uxUser = new TextBox();
        readonly TextBox uxPassword = new TextBox();
        readonly CheckBox uxApplyChange = new CheckBox();

        public LoginDialog()
        {
            Text = "Log In";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 150);

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            uxRepository.AutoSize = true;
            uxUser.Dock = DockStyle.Fill;
            uxPassword.Dock = DockStyle.Fill;
            uxPassword.UseSystemPasswordChar = true;
            uxApplyChange.Text = "Save these credentials";
            uxApplyChange.AutoSize = true;
            uxApplyChange.Visible = false;
            layout.Controls.Add(uxRepository, 0, 0);
            layout.SetColumnSpan(uxRepository, 2);
            layout.Controls.Add(new Label { Text = "User name:", AutoSize = true }, 0, 1);
            layout.Controls.Add(uxUser, 1, 1);
            layout.Controls.Add(new Label { Text = "Password:", AutoSize = true }, 0, 2);
            layout.Controls.Add(uxPassword, 1, 2);
            layout.Controls.Add(uxApplyChange, 1, 3);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button uxCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button uxOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
            Controls.Add(layout);
            Controls.Add(buttons);
        }

        public string User { get { return uxUser.Text; } set { uxUser.Text = value; } }
        public string Password { get { return uxPassword.Text; } set { uxPassword.Text = value; } }

        /// <summary>The repository the sign-in is for, shown above the fields.</summary>
        public string Repository { get { return uxRepository.Text; } set { uxRepository.Text = value; } }

        /// <summary>Whether the user may choose to keep the new sign-in.</summary>
        public bool AllowApplyChange { get { return uxApplyChange.Visible; } set { uxApplyChange.Visible = value; } }

        /// <summary>The user chose to keep the new sign-in.</summary>
        public bool ApplyChange { get { return uxApplyChange.Visible && uxApplyChange.Checked; } }
    }
}
