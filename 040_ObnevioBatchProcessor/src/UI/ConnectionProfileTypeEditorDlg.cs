using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>Asks for the server, repository and user of a repository connection.</summary>
    public class ConnectionProfileTypeEditorDlg : Form
    {
        readonly TextBox server = new TextBox();
        readonly TextBox repository = new TextBox();
        readonly TextBox user = new TextBox();
        readonly CheckBox windowsAuthentication = new CheckBox();

        public ConnectionProfileTypeEditorDlg()
        {
            Text = "Connection";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 170);

            // Rows sit 30 pixels apart (tops 12, 42 and 72), with the check box following at 100
            // and the buttons at 135. Every box and the check box start at x 100.
            AddField("Server:", server, 12);
            AddField("Repository:", repository, 42);
            AddField("User:", user, 72);
            windowsAuthentication.Text = "Use Windows authentication";
            windowsAuthentication.Location = new Point(100, 100);
            windowsAuthentication.AutoSize = true;
            Controls.Add(windowsAuthentication);

            Button ok = new Button();
            ok.Text = "OK";
            // With DialogResult set, a click closes the modal dialog with that result.
            // AcceptButton and CancelButton tie the same buttons to Enter and Escape.
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(172, 135);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(253, 135);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void AddField(string caption, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = caption;
            // The label is 3 pixels below its box's top so its text lines up with the text in the
            // box.
            label.Location = new Point(12, top + 3);
            label.AutoSize = true;
            box.Location = new Point(100, top);
            box.Width = 228;
            Controls.Add(label);
            Controls.Add(box);
        }

        /// <summary>Gets or sets the profile shown and edited by the dialog.</summary>
        public ConnectionProfile Profile
        {
            get
            {
                // Every read builds a new profile from the trimmed fields, so changing the
                // returned object does not change the dialog.
                ConnectionProfile profile = new ConnectionProfile();
                profile.Server = server.Text.Trim();
                profile.Repository = repository.Text.Trim();
                profile.User = user.Text.Trim();
                profile.WindowsAuthentication = windowsAuthentication.Checked;
                return profile;
            }
            set
            {
                // A null profile clears all three fields and unchecks Windows authentication.
                server.Text = value == null ? String.Empty : value.Server;
                repository.Text = value == null ? String.Empty : value.Repository;
                user.Text = value == null ? String.Empty : value.User;
                windowsAuthentication.Checked = value != null && value.WindowsAuthentication;
            }
        }
    }
}
