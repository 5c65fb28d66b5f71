/*
 * A modal form for editing an archive-email profile. The constructor copies the existing profile's
 * values into the controls, and after the form closes with OK the caller reads them back through
 * the read-only properties. The folder buttons do not browse on their own: they raise
 * PickupOutlookFolder and copy back the path the handler supplies. The repository list is filled
 * on Load from the local registry. Password is returned in stored encrypted form unless the
 * user-name or password box was edited, in which case the password box text is encrypted again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;


namespace Obnevio.OfficePlugin.UI
{
    public partial class EditArchiveEmailProfileDialog : FormWithLocalizer
    {
        /// <summary>
        /// Set by either credential text box's TextChanged handler; it makes Password choose
        /// between the stored encrypted value and a fresh encryption of tbPassword.
        /// </summary>
        private bool passwordChanged = false;
        /// <summary>
        /// The password exactly as handed to the constructor; Password returns it unchanged until
        /// the credentials are edited.
        /// </summary>
        private string encryptedPassword;
        /// <summary>
        /// Raised by each of the three folder buttons; the form uses OutlookPath only when the
        /// handler sets HasChanged.
        /// </summary>
        public event EventHandler<PickupOutlookFolderArgs> PickupOutlookFolder;
        /// <summary>
        /// Kept until Load, because the combo box has no items until LoadRepositories runs.
        /// </summary>
        private string repository;
        /// <summary>
        /// Optional; raised by OK with the entered name so the host can report a duplicate through
        /// Duplicated.
        /// </summary>
        public event EventHandler<ReplaceExistingProfileArgs> ReplaceExistingProfile;
        public EditArchiveEmailProfileDialog(string name, string monitorPath, bool recursive, string repositoryPath, string repository, 
            string processedFolder, string errorFolder, string userName, string password,bool encryptedPwd, int limit, bool importAttachmentOnly, bool allowModifyName)
        {
            this.InitializeComponent();
            SetRightToLeftLayout();
            tbName.Text = name;
            tbMonitor.Text = monitorPath;
            checkBoxSubFolders.Checked = recursive;
            tbFolderPath.Text = repositoryPath;
            tbProcessed.Text = processedFolder;
            tbErrorFolder.Text = errorFolder;
            // An empty or null userName selects Windows authentication; the CheckedChanged events
            // then run CredentialChanged, which disables the user-name and password fields.
            rbWindowsAuth.Checked = string.IsNullOrEmpty(userName);                    
            rbPassword.Checked = !string.IsNullOrEmpty(userName);
            tbUserName.Text = userName;
            // Setting tbUserName.Text to a new value fires tbUserName_TextChanged, which sets
            // passwordChanged and clears tbPassword; resetting it here means an unedited form
            // still returns the stored encrypted password.
            passwordChanged = false;
            checkBoxAttachments.Checked = importAttachmentOnly;
            // Only editing is blocked; ProfileName still returns the passed-in name.
            tbName.Enabled = allowModifyName;
            this.encryptedPassword = password;            
            this.repository = repository;
            this.Limit = limit ;
        }

        public string ProfileName
        {
            get
            {
                return tbName.Text;
            }
        }
        public string ProcessedFolder
        {
            get
            {
                return tbProcessed.Text;
            }
        }
        public string ErrorFolder
        {
            get
            {
                return tbErrorFolder.Text;
            }
        }
        public string RepositoryPath
        {
            get
            {
                return tbFolderPath.Text;
            }
        }
        public int Limit { get; set; }

        public bool Recursive
        {
            get
            {
                return checkBoxSubFolders.Checked;
            }
        }
        public string Repository
        {
            get
            {
                return comboBoxRepository.Text;
            }
        }
        public string MonitorPath
        {
            get
            {
                return tbMonitor.Text;
            }
        }
        /// <summary>
        /// Windows authentication yields an empty user name, even if the text box still holds text.
        /// </summary>
        public string UserName
        {
            get
            {
                return rbWindowsAuth.Checked ? "" : tbUserName.Text;
            }
        }
        /// <summary>
        /// Unedited credentials return the stored value whatever the radio selection is. Edited
        /// credentials return "" under Windows authentication and otherwise
        /// SymmetricMethod.Encrypto of the box. Because a user-name edit clears the box, changing
        /// only the user name encrypts an empty password.
        /// </summary>
        public string Password
        {
            get
            {
                if (!passwordChanged)
                {
                    return encryptedPassword;
                }
                else
                {
                    return rbWindowsAuth.Checked ? "" : Obnevio.OfficePlugin.Base.Utility.SymmetricMethod.Encrypto(tbPassword.Text);
                }
            }
        }
        public bool ImportOnlyAttachment
        {
            get
            {
                return checkBoxAttachments.Checked;
            }
        }
        /// <summary>
        /// Always true, since Password hands back encrypted text or an empty string.
        /// </summary>
        public bool EncryptedPassword
        {
            get { return true; }
        }

        /// <summary>
        /// Overwrites the designer's resource texts with the localized strings, then lets the base
        /// class finish.
        /// </summary>
        protected override void LoadLocalizedStrings()
        {
            this.bnOK.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12008;
            this.bnCancel.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES12009;
            this.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_CAPTAIN;

            this.lbName.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_PROFILE_NAME;
            this.gbOutlookFolder.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_OULOOK_CAPTAIN;
            this.lbMonitorFolder.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_MONITOR_FOLDER;
            this.label4.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_OPTIONS;
            this.checkBoxSubFolders.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_SUBFOLDER;
            this.checkBoxAttachments.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_ATTACHMENT;
            this.lbProcessedFolder.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_PROCESSEDFOLDER;
            this.lbErrorFolder.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_ERRORFOLDER;
            this.gbRepository.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_REPOSITORY_CAPTAIN;
            this.lbRepository.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_REPOSITORY;
            this.bnNewRepository.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_NEW_REPOSITORY;
            this.lbAuthentication.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_CREDENTIAL;
            this.rbWindowsAuth.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_WINDOW_AUTH;
            this.rbPassword.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_PASSWORD_AUTH;
            this.lbUserName.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_USERNAME;
            this.lbPassword.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_PASSWORD;
            this.lbLFFolderPath.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_LF_FOLDERPATH;

            base.LoadLocalizedStrings();
        }


        /// <summary>
        /// The checks follow the on-screen order, and the first empty field stops the handler.
        /// Returning without setting DialogResult keeps the modal form open. A user name is
        /// required only for password authentication; an empty password is accepted.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tbName.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_NAME, Resource.Properties.Resources.RES13502);
                return;
            }
            if (string.IsNullOrEmpty(tbMonitor.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_MONITORFOLDER, Resource.Properties.Resources.RES13502);
                return;
            }
            if (string.IsNullOrEmpty(tbProcessed.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_PROCESSEDFOLDER, Resource.Properties.Resources.RES13502);
                return;
            }
            if (string.IsNullOrEmpty(tbErrorFolder.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_ERRORFOLDER, Resource.Properties.Resources.RES13502);
                return;
            }
            if (string.IsNullOrEmpty(comboBoxRepository.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_REPOSITORY, Resource.Properties.Resources.RES13502);
                return;
            }
            if (string.IsNullOrEmpty(tbFolderPath.Text))
            {
                MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_FOLDER_PATH, Resource.Properties.Resources.RES13502);
                return;
            }
            if (rbPassword.Checked)
            {
                if (string.IsNullOrEmpty(tbUserName.Text))
                {
                    MessageBoxUtil.ShowMessage(Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EMPTY_USERNAME, Resource.Properties.Resources.RES13502);
                    return;
                }
            }
            // With no subscriber, no duplicate check is made and the name is accepted.
            if (ReplaceExistingProfile != null)
            {
                ReplaceExistingProfileArgs e2 = new ReplaceExistingProfileArgs();
                e2.ProfileName = this.tbName.Text;
                ReplaceExistingProfile(this, e2);
                if (e2.Duplicated)
                {
                    // Any answer other than Yes keeps the form open so the name can be changed.
                    if (MessageBoxUtil.Show(Obnevio.OfficePlugin.Resource.Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_DUPLICATE_NAME, Resource.Properties.Resources.RES13502, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }
            // Setting DialogResult on a modal form closes it and reports OK to the caller.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }


        /// <summary>
        /// The chosen Outlook folder replaces the monitor path only when the handler sets
        /// HasChanged; otherwise the current text stays.
        /// </summary>
        private void bnMonitor_Click(object sender, EventArgs e)
        {
            PickupOutlookFolderArgs e2 = new PickupOutlookFolderArgs();
            this.PickupOutlookFolder(this, e2);
            if (e2.HasChanged)
            {
                this.tbMonitor.Text = e2.OutlookPath;
            }
        }
        /// <summary>
        /// Same exchange as bnMonitor_Click, writing to the processed folder box.
        /// </summary>
        private void bnProcessed_Click(object sender, EventArgs e)
        {
            PickupOutlookFolderArgs e2 = new PickupOutlookFolderArgs();
            this.PickupOutlookFolder(this, e2);
            if (e2.HasChanged)
            {
                this.tbProcessed.Text = e2.OutlookPath;
            }
        }

        /// <summary>
        /// Same exchange as bnMonitor_Click, writing to the error folder box.
        /// </summary>
        private void bnErrorFolder_Click(object sender, EventArgs e)
        {
            PickupOutlookFolderArgs e2 = new PickupOutlookFolderArgs();
            this.PickupOutlookFolder(this, e2);
            if (e2.HasChanged)
            {
                this.tbErrorFolder.Text = e2.OutlookPath;
            }
        }

        /// <summary>
        /// Wired to both radio buttons, so it runs twice per switch; the result depends only on
        /// rbWindowsAuth, so the second call changes nothing.
        /// </summary>
        private void CredentialChanged(object sender, EventArgs e)
        {
            this.tbPassword.Enabled = this.tbUserName.Enabled = this.lbPassword.Enabled = this.lbUserName.Enabled = !this.rbWindowsAuth.Checked;
        }

        /// <summary>
        /// Only a confirmed dialog registers the new repository and reloads the list; cancelling
        /// leaves the combo box untouched.
        /// </summary>
        private void bnNewRepository_Click(object sender, EventArgs e)
        {
            using (var dialog = new RepositoryDialogWrapper())
            {
                if (dialog.ShowDialog())
                {
                    dialog.Repository.Register(false);
                    LoadRepositories();
                }
            }
        }

        /// <summary>
        /// Names are de-duplicated without regard to case, keeping the first spelling, then sorted.
        /// For example, "Docs", "docs" and "Archive" become "Archive" and "Docs".
        /// </summary>
        private void LoadRepositories()
        {
            var repositories =
                RepositoryAdapter.GetRepositoryAdaptersFromLocalRegistry().Select(r => r.Name).Distinct(
                    StringComparer.InvariantCultureIgnoreCase).OrderBy(r => r).Select(r => r).ToArray();

            // Clearing first avoids duplicate entries when this runs again after a new repository
            // is registered.
            this.comboBoxRepository.Items.Clear();
            this.comboBoxRepository.Items.AddRange(repositories);

            // A non-empty constructor repository is reapplied on every reload, so after
            // bnNewRepository_Click the selection returns to that name.
            if (!string.IsNullOrEmpty(this.repository))
            {
                this.comboBoxRepository.Text = this.repository;
                
            }
            else
            {
                // With no registered repositories nothing is selected, and OK then rejects the
                // empty repository.
                if (repositories.Length > 0)
                    this.comboBoxRepository.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs after the constructor, so the repository passed in can be applied to a filled list.
        /// </summary>
        private void EditArchiveEmailProfileDialog_Load(object sender, EventArgs e)
        {
            LoadRepositories();
            
        
        }

        private void tbPassword_Validated(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Also fires when tbUserName_TextChanged clears the box, so a cleared password counts as
        /// changed.
        /// </summary>
        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            passwordChanged= true;
        }

        /// <summary>
        /// A new user name invalidates the old password: the box is cleared, and Password encrypts
        /// whatever is typed afterwards instead of returning the stored value.
        /// </summary>
        private void tbUserName_TextChanged(object sender, EventArgs e)
        {
            passwordChanged = true;
            tbPassword.Text = "";
        }
  
    }
}
