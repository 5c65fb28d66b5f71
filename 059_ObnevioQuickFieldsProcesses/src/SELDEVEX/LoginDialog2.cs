using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Asks for the repository and the login of the capture engine when it retrieves entries
    /// and no saved login can be used.
    /// </summary>
    public class LoginDialog2 : Form
    {
        private readonly TextBox uxServer;
        private readonly TextBox uxRepository;
        private readonly TextBox uxUser;
        private readonly TextBox uxPassword;
        private readonly CheckBox uxWindowsAuthentication;

        public LoginDialog2()
        {
            uxServer = AddTextBox("Server:", 0);
            uxRepository = AddTextBox("Repository:", 1);
            uxUser = AddTextBox("User name:", 2);
            uxPassword = AddTextBox("Password:", 3);
            uxPassword.UseSystemPasswordChar = true;

            // Row 4 is the row below the four text boxes.
            uxWindowsAuthentication = new CheckBox { AutoSize = true, Location = new Point(110, 12 + 4 * 28), Text = "Windows authentication" };
            // Windows authentication disables the user and password boxes but keeps their text;
            // SetConnectionProfile then stores them empty.
            uxWindowsAuthentication.CheckedChanged += (sender, e) => uxUser.Enabled = uxPassword.Enabled = !uxWindowsAuthentication.Checked;
            Controls.Add(uxWindowsAuthentication);

            // Row 5, with 8 extra pixels of gap. Setting DialogResult makes each button close the
            // modal dialog without a click handler.
            Button ok = new Button { Text = "OK", Location = new Point(214, 12 + 5 * 28 + 8), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(295, 12 + 5 * 28 + 8), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // Six rows of 28 plus a 12-pixel margin at the top and bottom: 12 + 168 + 12 = 192.
            ClientSize = new Size(384, 12 + 6 * 28 + 12);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Log in";
        }

        /// <summary>
        /// Shows the profile; when its login is missing the password takes the focus.
        /// </summary>
        public void LoadFromProfile(ConnectionProfile profile, bool loginMissing)
        {
            // With a null profile the boxes keep their current text and only the focus is set.
            if (profile != null)
            {
                uxServer.Text = profile.Server;
                uxRepository.Text = profile.Repository;
                uxUser.Text = profile.User;
                uxPassword.Text = profile.Password;
                uxWindowsAuthentication.Checked = profile.WindowsAuthentication;
            }
            ActiveControl = loginMissing ? uxPassword : uxServer;
        }

        /// <summary>
        /// Writes the entered repository and login into the profile; false when the server or the
        /// repository is missing.
        /// </summary>
        public bool SetConnectionProfile(ConnectionProfile profile)
        {
            // When this returns false, nothing is written to the profile.
            if (string.IsNullOrWhiteSpace(uxServer.Text) || string.IsNullOrWhiteSpace(uxRepository.Text))
                return false;
            profile.Server = uxServer.Text.Trim();
            profile.Repository = uxRepository.Text.Trim();
            profile.WindowsAuthentication = uxWindowsAuthentication.Checked;
            // User name and password are stored untrimmed, unlike the server and repository.
            profile.User = uxWindowsAuthentication.Checked ? string.Empty : uxUser.Text;
            profile.Password = uxWindowsAuthentication.Checked ? string.Empty : uxPassword.Text;
            return true;
        }

        private TextBox AddTextBox(string label, int row)
        {
            // Each label sits 3 pixels below its box's top so the texts line up. Rows are 28
            // pixels apart, e.g. row 2 has its box at 68 and its label at 71.
            Controls.Add(new Label { AutoSize = true, Location = new Point(12, 15 + row * 28), Text = label });
            TextBox box = new TextBox { Location = new Point(110, 12 + row * 28), Width = 260 };
            Controls.Add(box);
            return box;
        }
    }
}
