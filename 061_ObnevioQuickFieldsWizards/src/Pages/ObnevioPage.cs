using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the create wizards that names the repository the documents are stored in: server,
    /// repository and the account to sign in with. Connect checks the sign-in; any edit afterwards
    /// asks for it again.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Repository")]
    public class ObnevioPage : WizardPage
    {
        private readonly TextBox uxServer = new TextBox();
        private readonly TextBox uxRepository = new TextBox();
        private readonly CheckBox uxWindowsAuthentication = new CheckBox();
        private readonly TextBox uxUser = new TextBox();
        private readonly TextBox uxPassword = new TextBox();
        private readonly Button uxConnect = new Button();
        private bool hasBeenValidated;

        public event EventHandler HasBeenValidatedChanged;

        public ObnevioPage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "Repository", "Name the repository the documents are stored in and the account to sign in with.");
            PageLayout.Add(body, "Server:", uxServer);
            PageLayout.Add(body, "Repository:", uxRepository);
            uxWindowsAuthentication.Text = "Windows authentication";
            uxWindowsAuthentication.AutoSize = true;
            PageLayout.Add(body, null, uxWindowsAuthentication);
            PageLayout.Add(body, "User name:", uxUser);
            uxPassword.UseSystemPasswordChar = true;
            PageLayout.Add(body, "Password:", uxPassword);
            uxConnect.Text = "Connect";
            PageLayout.Add(body, null, uxConnect).Click += delegate { Connect(); };
            foreach (Control field in new Control[] { uxServer, uxRepository, uxUser, uxPassword })
            {
                field.TextChanged += delegate { HasBeenValidated = false; };
            }
            uxWindowsAuthentication.CheckedChanged += delegate
            {
                uxUser.Enabled = uxPassword.Enabled = !uxWindowsAuthentication.Checked;
                HasBeenValidated = false;
            };
        }

        /// <summary>
        /// The program name the connection signs in under.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// The profile class whose sign-in Connect checks.
        /// </summary>
        public Type ProfileValidationType { get; set; }

        /// <summary>
        /// Whether the connection shown has been checked since its last edit.
        /// </summary>
        public bool HasBeenValidated
        {
            get { return hasBeenValidated; }
            set
            {
                if (hasBeenValidated != value)
                {
                    hasBeenValidated = value;
                    if (HasBeenValidatedChanged != null)
                    {
                        HasBeenValidatedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public void SetConnectionProfile(ConnectionProfile profile)
        {
            uxServer.Text = profile.Server;
            uxRepository.Text = profile.Repository;
            uxWindowsAuthentication.Checked = profile.WindowsAuthentication;
            uxUser.Text = profile.User;
            uxPassword.Text = profile.Password;
        }

        /// <summary>
        /// Copies the connection shown into the profile.
        /// </summary>
        public void GetConnectionProfile(ConnectionProfile profile)
        {
            profile.Server = uxServer.Text;
            profile.Repository = uxRepository.Text;
            profile.WindowsAuthentication = uxWindowsAuthentication.Checked;
            profile.User = uxWindowsAuthentication.Checked ? string.Empty : uxUser.Text;
            profile.Password = uxWindowsAuthentication.Checked ? string.Empty : uxPassword.Text;
            profile.ApplicationName = ApplicationName;
        }

        /// <summary>
        /// Puts the focus on the first field for the user to choose the connection.
        /// </summary>
        public void SetSelection()
        {
            uxServer.Focus();
            uxServer.SelectAll();
        }

        private void Connect()
        {
            ConnectionProfile profile = (ConnectionProfile)Activator.CreateInstance(ProfileValidationType ?? typeof(SessionConnectionProfile));
            GetConnectionProfile(profile);
            bool valid = !String.IsNullOrEmpty(profile.Server) && !String.IsNullOrEmpty(profile.Repository);
            SessionConnectionProfile sessionProfile = profile as SessionConnectionProfile;
            if (valid && sessionProfile != null)
            {
                valid = sessionProfile.CheckForRequiredLogin(true, this, true);
            }
            HasBeenValidated = valid;
        }
    }
}
