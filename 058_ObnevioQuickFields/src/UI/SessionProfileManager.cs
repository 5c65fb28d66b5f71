using System;
using System.Windows.Forms;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Edits a repository connection profile (server, repository, sign-in) for the document classes named in it.
    /// In migration mode the location may be locked; in unidentified mode the profile is the one of the
    /// unidentified documents. OK puts the edited values into <see cref="Profile"/>.
    /// </summary>
    public class SessionProfileManager : SimpleDialog
    {
        readonly ListBox uxNames = new ListBox { Height = 60 };
        readonly TextBox uxServer = new TextBox();
        readonly TextBox uxRepository = new TextBox();
        readonly CheckBox uxWindowsAuthentication = new CheckBox { Text = "Windows authentication", AutoSize = true };
        readonly TextBox uxUser = new TextBox();
        readonly TextBox uxPassword = new TextBox { UseSystemPasswordChar = true };
        SessionConnectionProfile profile;

        public SessionProfileManager()
        {
            Text = "Connection Profile";
            ClientSize = new System.Drawing.Size(380, 300);
            AddRow("Used by:", uxNames);
            AddRow("Server:", uxServer);
            AddRow("Repository:", uxRepository);
            Content.Controls.Add(new Label());
            Content.Controls.Add(uxWindowsAuthentication);
            AddRow("User:", uxUser);
            AddRow("Password:", uxPassword);
            uxWindowsAuthentication.CheckedChanged += (s, e) => uxUser.Enabled = uxPassword.Enabled = !uxWindowsAuthentication.Checked;
        }

        /// <summary>The profile shown; after OK, a copy holding the edited values.</summary>
        public SessionConnectionProfile Profile
        {
            get { return profile; }
            set
            {
                profile = value;
                uxServer.Text = value != null ? value.Server : string.Empty;
                uxRepository.Text = value != null ? value.Repository : string.Empty;
                uxWindowsAuthentication.Checked = value != null && value.WindowsAuthentication;
                uxUser.Text = value != null ? value.User : string.Empty;
                uxPassword.Text = value != null ? value.Password : string.Empty;
            }
        }

        /// <summary>Whether OK changed any value of the profile.</summary>
        public bool ProfileChanged { get; private set; }

        /// <summary>Names a document class that uses the profile.</summary>
        public void AddName(string name)
        {
            uxNames.Items.Add(name);
        }

        /// <summary>Edits the profile of the unidentified documents.</summary>
        public void ShowUnidentifiedMode()
        {
            Text = "Unidentified Documents Connection";
        }

        /// <summary>Moves document classes to another repository; without allowChangeLocation only the sign-in may change.</summary>
        public void ShowMigrationMode(bool allowChangeLocation, bool multipleClasses)
        {
            Text = multipleClasses ? "Change Repository of Document Classes" : "Change Repository";
            uxServer.ReadOnly = uxRepository.ReadOnly = !allowChangeLocation;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                SessionConnectionProfile edited = profile != null ? new SessionConnectionProfile(profile, false) : new SessionConnectionProfile();
                edited.Server = uxServer.Text.Trim();
                edited.Repository = uxRepository.Text.Trim();
                edited.WindowsAuthentication = uxWindowsAuthentication.Checked;
                edited.User = uxWindowsAuthentication.Checked ? null : uxUser.Text;
                edited.Password = uxWindowsAuthentication.Checked ? null : uxPassword.Text;
                ProfileChanged = profile == null
                    || !string.Equals(profile.Server, edited.Server, StringComparison.OrdinalIgnoreCase)
                    || !string.Equals(profile.Repository, edited.Repository, StringComparison.OrdinalIgnoreCase)
                    || profile.WindowsAuthentication != edited.WindowsAuthentication
                    || profile.User != edited.User
                    || profile.Password != edited.Password;
                if (ProfileChanged)
                    profile = edited;
            }
            base.OnFormClosing(e);
        }
    }
}
