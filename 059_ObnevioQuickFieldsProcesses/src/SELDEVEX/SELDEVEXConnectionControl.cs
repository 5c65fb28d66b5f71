using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using RA = Obnevio.RepositoryAccess;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The connection page of the SELDEVEX setup: the repository to retrieve entries from and
    /// the login. Connecting logs in to the repository and loads its templates, tags and fields
    /// and the user's move and delete rights, which the other pages of the setup use.
    /// </summary>
    public class SELDEVEXConnectionControl : RtlUserControl, ICustomSelectionFocus
    {
        /// <summary>
        /// The kinds of repository metadata the control loads.
        /// </summary>
        public enum MetadataType
        {
            Templates,
            Tags,
            Fields,
            FieldSets,
            Rights
        }

        private readonly TextBox uxServer;
        private readonly TextBox uxRepository;
        private readonly TextBox uxUser;
        private readonly TextBox uxPassword;
        private readonly CheckBox uxWindowsAuthentication;
        private readonly Button uxConnect;
        private readonly Label uxStatus;
        private readonly List<string> templateNames = new List<string>();
        private readonly List<TagProperties> tags = new List<TagProperties>();
        private readonly List<FieldProperties> fields = new List<FieldProperties>();
        private RA.Session session;
        private bool isValid;
        private bool connectOnShown;
        /// <summary>
        /// Set while InitializeWithProfile fills the boxes, so their change events neither drop the
        /// session nor raise ValueChanged.
        /// </summary>
        private bool loading;

        public SELDEVEXConnectionControl()
        {
            uxServer = AddTextBox("Server:", 0);
            uxRepository = AddTextBox("Repository:", 1);
            uxUser = AddTextBox("User name:", 2);
            uxPassword = AddTextBox("Password:", 3);
            uxPassword.UseSystemPasswordChar = true;

            uxWindowsAuthentication = new CheckBox();
            uxWindowsAuthentication.AutoSize = true;
            // Rows are 28 pixels apart: the text boxes take rows 0 to 3, this check box row 4, the
            // button row 5 (y = 12 + 140 = 152) and the status row 6.
            uxWindowsAuthentication.Location = new Point(110, 12 + 4 * 28);
            uxWindowsAuthentication.Name = "uxWindowsAuthentication";
            uxWindowsAuthentication.Text = "Windows authentication";
            uxWindowsAuthentication.CheckedChanged += HandleValueChanged;
            Controls.Add(uxWindowsAuthentication);

            uxConnect = new Button();
            uxConnect.Location = new Point(110, 12 + 5 * 28);
            uxConnect.Name = "uxConnect";
            uxConnect.Size = new Size(90, 23);
            uxConnect.Text = "Connect";
            uxConnect.Click += (sender, e) => Connect();
            Controls.Add(uxConnect);

            uxStatus = new Label();
            uxStatus.AutoSize = true;
            uxStatus.Location = new Point(12, 12 + 6 * 28 + 4);
            // A height of 0 leaves the height unbounded, so a long error message wraps at 420
            // pixels instead of widening the page.
            uxStatus.MaximumSize = new Size(420, 0);
            uxStatus.Name = "uxStatus";
            Controls.Add(uxStatus);
        }

        public event EventHandler ValueChanged;

        public event EventHandler IsValidChanged;

        public event EventHandler ConnectionChanged;

        public event EventHandler<Obnevio.EventArgs<MetadataType>> MetadataLoaded;

        public bool ReadOnly
        {
            // Only the server box is read back; the setter applies the value to all four boxes and
            // both buttons.
            get { return uxServer.ReadOnly; }
            set
            {
                foreach (TextBox box in new[] { uxServer, uxRepository, uxUser, uxPassword })
                    box.ReadOnly = value;
                uxWindowsAuthentication.Enabled = uxConnect.Enabled = !value;
            }
        }

        /// <summary>
        /// True once the control has logged in to the repository.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
            private set
            {
                // The event is raised only on a real change, so repeated Disconnect calls raise
                // IsValidChanged at most once.
                if (isValid != value)
                {
                    isValid = value;
                    IsValidChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool AreTemplatesLoaded { get; private set; }

        public bool AreTagsLoaded { get; private set; }

        public bool AreFieldsLoaded { get; private set; }

        public bool AreRightsLoaded { get; private set; }

        /// <summary>
        /// These lists are handed out live, and Disconnect clears them in place, so a holder sees
        /// them emptied on every reconnect or profile edit.
        /// </summary>
        public List<string> TemplateNames
        {
            get { return templateNames; }
        }

        public List<TagProperties> Tags
        {
            get { return tags; }
        }

        public List<FieldProperties> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// Whether the user may move entries: a move deletes the entry where it was and creates it
        /// where it goes, so both rights on the repository's root folder are needed.
        /// </summary>
        public bool HasMoveRight { get; private set; }

        public bool HasDeleteRight { get; private set; }

        /// <summary>
        /// The profile the page holds.
        /// </summary>
        public ConnectionProfile CurrentProfile
        {
            get
            {
                // Server and repository are trimmed; the user name and password are kept exactly
                // as typed.
                ConnectionProfile profile = new ConnectionProfile(uxServer.Text.Trim(), uxRepository.Text.Trim());
                profile.WindowsAuthentication = uxWindowsAuthentication.Checked;
                profile.User = uxUser.Text;
                profile.Password = uxPassword.Text;
                return profile;
            }
        }

        /// <summary>
        /// Shows the profile; when the user logged in before (or the profile can log in by
        /// itself), the page connects once the dialog is shown.
        /// </summary>
        public void InitializeWithProfile(ConnectionProfile profile, bool hasLoggedIn)
        {
            loading = true;
            uxServer.Text = profile != null ? profile.Server : string.Empty;
            uxRepository.Text = profile != null ? profile.Repository : string.Empty;
            uxUser.Text = profile != null ? profile.User : string.Empty;
            uxPassword.Text = profile != null ? profile.Password : string.Empty;
            uxWindowsAuthentication.Checked = profile != null && profile.WindowsAuthentication;
            loading = false;
            // Disconnect runs after the boxes are filled, because loading suppressed the change
            // handler that would otherwise have dropped an older session.
            Disconnect();
            // The page connects by itself only when it can log in without typing: after an earlier
            // login, with Windows authentication, or with a stored password.
            connectOnShown = profile != null && !profile.IsEmpty()
                && (hasLoggedIn || profile.WindowsAuthentication || !string.IsNullOrEmpty(profile.Password));
        }

        public void OnFormShown()
        {
            if (connectOnShown)
            {
                // The flag is cleared before connecting, so a later call logs in only if a new
                // profile sets it again.
                connectOnShown = false;
                Connect();
            }
        }

        public void SetSelectionFocus(bool fromBack)
        {
            (fromBack ? (Control)uxConnect : uxServer).Focus();
        }

        /// <summary>
        /// Asks for a repository folder, starting at the given path; the folder must exist. Null
        /// when cancelled or not connected.
        /// </summary>
        public string ShowLFFolderBrowser(string initialPath, IWin32Window owner, IntPtr ownerHandle)
        {
            if (session == null)
                return null;

            using (Form form = new Form())
            {
                // "\\" is the repository root, which is also the folder LoadMetadata reads the
                // rights from.
                TextBox path = new TextBox { Location = new Point(12, 12), Width = 360, Text = string.IsNullOrEmpty(initialPath) ? "\\" : initialPath };
                Label error = new Label { Location = new Point(12, 40), AutoSize = true, ForeColor = Color.Red };
                // With no DialogResult, OK leaves the dialog open when the check fails. The
                // handler closes the dialog only after GetFolderInfo returns without throwing;
                // otherwise it shows the exception's message.
                Button ok = new Button { Text = "OK", Location = new Point(216, 64), DialogResult = DialogResult.None };
                Button cancel = new Button { Text = "Cancel", Location = new Point(297, 64), DialogResult = DialogResult.Cancel };
                ok.Click += (sender, e) =>
                {
                    try
                    {
                        RA.Folder.GetFolderInfo(path.Text, session);
                        form.DialogResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        error.Text = ex.Message;
                    }
                };
                form.Text = "Folder";
                form.ClientSize = new Size(384, 100);
                form.Controls.AddRange(new Control[] { path, error, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                return form.ShowDialog(owner) == DialogResult.OK ? path.Text : null;
            }
        }

        /// <summary>
        /// The fields of the template, as the repository lists them; empty for a template it
        /// lacks.
        /// </summary>
        public List<FieldProperties> GetTemplateFields(string template)
        {
            List<FieldProperties> result = new List<FieldProperties>();
            if (session == null || string.IsNullOrEmpty(template))
                return result;

            // Templates are listed afresh from the repository on each call and matched by name
            // ignoring case; the first match wins.
            foreach (RA.TemplateInfo info in RA.Template.EnumAll(true, session))
            {
                if (string.Equals(info.Name, template, StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (RA.FieldInfo field in info.Fields)
                        result.Add(ToFieldProperties(field));
                    break;
                }
            }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Disconnect();
            base.Dispose(disposing);
        }

        private TextBox AddTextBox(string label, int row)
        {
            Controls.Add(new Label { AutoSize = true, Location = new Point(12, 15 + row * 28), Text = label });
            TextBox box = new TextBox { Location = new Point(110, 12 + row * 28), Width = 260 };
            box.TextChanged += HandleValueChanged;
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// A changed profile drops the connection; the page has to connect again.
        /// </summary>
        private void HandleValueChanged(object sender, EventArgs e)
        {
            if (loading)
                return;
            // The user name and password are greyed out under Windows authentication.
            uxUser.Enabled = uxPassword.Enabled = !uxWindowsAuthentication.Checked;
            if (session != null)
                Disconnect();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Connect()
        {
            // Connecting always starts from a cleared state, so no metadata from an earlier
            // repository stays mixed in.
            Disconnect();
            ConnectionProfile profile = CurrentProfile;
            if (profile.IsEmpty())
            {
                uxStatus.Text = "Enter the server and the repository.";
                return;
            }

            try
            {
                RA.Session newSession = new RA.Session();
                RA.RepositoryRegistration registration = new RA.RepositoryRegistration(profile.Server, profile.Repository);
                // An empty user name also logs in with the Windows credentials.
                if (profile.WindowsAuthentication || string.IsNullOrEmpty(profile.User))
                    newSession.LogIn(registration);
                else
                    newSession.LogIn(profile.User, profile.Password, registration);
                // The session is stored before LoadMetadata because the loaders use it. If any
                // load throws, the catch disconnects, so IsValid is never true with only part of
                // the metadata.
                session = newSession;
                LoadMetadata();
                uxStatus.Text = "Connected.";
                IsValid = true;
            }
            catch (Exception ex)
            {
                Disconnect();
                uxStatus.Text = ex.Message;
            }
            // These events fire after a failure too, with the lists empty and the Are*Loaded flags
            // false, so listeners refresh either way.
            ConnectionChanged?.Invoke(this, EventArgs.Empty);
            foreach (MetadataType type in new[] { MetadataType.Templates, MetadataType.Tags, MetadataType.Fields, MetadataType.FieldSets, MetadataType.Rights })
            {
                MetadataLoaded?.Invoke(this, new Obnevio.EventArgs<MetadataType>(type));
            }
        }

        private void LoadMetadata()
        {
            foreach (RA.TemplateInfo template in RA.Template.EnumAll(session))
                templateNames.Add(template.Name);
            AreTemplatesLoaded = true;

            foreach (RA.TagInfo tag in RA.Tag.EnumAll(session))
                tags.Add(new TagProperties(tag.Id, tag.Name));
            AreTagsLoaded = true;

            foreach (RA.FieldInfo field in RA.Field.EnumAll(session))
                fields.Add(ToFieldProperties(field));
            AreFieldsLoaded = true;

            // Rights are the effective rights on the root folder only.
            RA.EntryRights rights = RA.Folder.GetFolderInfo("\\", session).GetEffectiveRights();
            HasDeleteRight = (rights & RA.EntryRights.Delete) != 0;
            HasMoveRight = (rights & RA.EntryRights.CreateDocument) != 0 && HasDeleteRight;
            AreRightsLoaded = true;
        }

        private static FieldProperties ToFieldProperties(RA.FieldInfo field)
        {
            FieldProperties properties = new FieldProperties();
            properties.Id = field.Id;
            properties.Name = field.Name;
            properties.IsMultiValued = field.IsMultiValue;
            FieldType type;
            // Types are mapped by enum name, ignoring case. A repository type with no FieldType of
            // the same name leaves Type at its default.
            if (Enum.TryParse(field.FieldType.ToString(), true, out type))
                properties.Type = type;
            return properties;
        }

        private void Disconnect()
        {
            // Disconnect resets the lists and flags even with no open session. A failed log-out
            // still disposes the session.
            templateNames.Clear();
            tags.Clear();
            fields.Clear();
            AreTemplatesLoaded = AreTagsLoaded = AreFieldsLoaded = AreRightsLoaded = false;
            HasMoveRight = HasDeleteRight = false;
            if (session != null)
            {
                try
                {
                    session.LogOut();
                }
                catch (Exception)
                {
                    // The page connects anew; a failed log-out leaves nothing to undo.
                }
                session.Dispose();
                session = null;
            }
            IsValid = false;
        }
    }
}
