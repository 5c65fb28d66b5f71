/*
 * Shows and edits session security settings: whether admin and session passwords are required, the
 * passwords themselves, and a set of operator rights flags. The settings object is either one
 * handed in through Value, or the current session's settings when nothing was handed in.
 * SetValuesToUI copies settings into the controls and GetValuesFromUI writes them back, while the
 * loading flag stops the CheckedChanged handlers from prompting or marking the page dirty during
 * these updates. Passwords picked in dialogs wait in temporary fields until GetValuesFromUI copies
 * them into the settings.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Options
{
    [SROptionGroup("OptionGroup_Session", "QFSessionIcon")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Low)]
    [OptionRank(20)]
    [SRDisplayName("SecurityOptions")]
    [SRDescription("SecurityOptionsDesc")]
    [SRBitmap("SessionSecurity")]
    [HelpTopic(Keyword = "Options - Current Session - Permissions")]
    public class SecurityOptions : OptionsPageBase, IHostedOptionsPage
    {
        /// <summary>
        /// Set after the first show so that later shows keep the user's unapplied edits instead of
        /// reloading from settings.
        /// </summary>
        private bool valuesLoaded;
        /// <summary>
        /// Pending admin password, taken from settings on load or from a dialog. It reaches the
        /// settings only in GetValuesFromUI, and only while the admin password box is checked.
        /// </summary>
        private SecureString tempAdminPassword;
        private SecureString tempSessionPassword;
        private SessionSecuritySettings hostedSettings;
        /// <summary>
        /// True while code, not the user, changes controls; the CheckedChanged handlers then skip
        /// password prompts and SetDirty.
        /// </summary>
        private bool loading;
        private IContainer components;
        private GroupBox groupBox1;
        private CheckBox uxSettingsPassword;
        private CheckBox uxOpenPassword;
        private Button uxSetOpenPassword;
        private Button uxSetSettingsPassword;
        private Label label1;
        private CheckBox uxAllowScanSettings;
        private CheckBox uxAllowSchedulingOptions;
        private CheckBox uxDeleteDocuments;
        private CheckBox uxDeletePages;
        private CheckBox uxRunProcesses;
        private CheckBox uxDeleteContainers;
        private CheckBox uxManageMetadata;
        private CheckBox uxAssignDocuments;
        private CheckBox uxOrganizeDocuments;
        private Label uxCompatibilityWarning;
        /// <summary>
        /// Holds every operator right checkbox, each with its rights flag in Tag; SetValuesToUI and
        /// GetValuesFromUI loop over this list in both directions.
        /// </summary>
        private List<CheckBox> checkboxes = new List<CheckBox>();

        public SecurityOptions()
        {
            // Guards the handlers that InitializeComponent wires up, in case any of them fires
            // while the controls are being built.
            loading = (true);

            InitializeComponent();

            loading = (false);

            // The bitmap from ToBitmap outlives the icon, so the icon can be disposed right away.
            using (var icon = new Icon(Resources.SessionSecurity, new Size(16, 16)))
            {
                Image = icon.ToBitmap();
            }

            // A right shows on the page only if its checkbox gets both a Tag and a list entry
            // here; the loops cast Tag straight to the flag type.
            uxAllowScanSettings.Tag = QFSettings.OperatorRightsSetting.ScanSettings;
            checkboxes.Add(uxAllowScanSettings);
            uxAllowSchedulingOptions.Tag = QFSettings.OperatorRightsSetting.SchedulingOptions;
            checkboxes.Add(uxAllowSchedulingOptions);
            uxDeletePages.Tag = QFSettings.OperatorRightsSetting.DeletePages;
            checkboxes.Add(uxDeletePages);
            uxDeleteDocuments.Tag = QFSettings.OperatorRightsSetting.DeleteDocuments;
            checkboxes.Add(uxDeleteDocuments);
            uxDeleteContainers.Tag = QFSettings.OperatorRightsSetting.DeleteContainers;
            checkboxes.Add(uxDeleteContainers);
            uxRunProcesses.Tag = QFSettings.OperatorRightsSetting.RunProcesses;
            checkboxes.Add(uxRunProcesses);
            uxManageMetadata.Tag = QFSettings.OperatorRightsSetting.ManageMetadata;
            checkboxes.Add(uxManageMetadata);
            uxOrganizeDocuments.Tag = QFSettings.OperatorRightsSetting.OrganizeDocuments;
            checkboxes.Add(uxOrganizeDocuments);
            uxAssignDocuments.Tag = QFSettings.OperatorRightsSetting.AssignDocuments;
            checkboxes.Add(uxAssignDocuments);
        }

        OptionsPageBase IHostedOptionsPage.OptionControl
        {
            get { return this; }
        }

        /// <summary>
        /// The getter flushes the controls into the settings first, so the caller sees current
        /// edits. The setter takes a value that is not SessionSecuritySettings as null, which falls
        /// back to the current session's settings, and then refreshes the controls.
        /// </summary>
        public object Value
        {
            get
            {
                GetValuesFromUI();
                return this.Settings;
            }
            set
            {
                hostedSettings = (value as SessionSecuritySettings);
                SetValuesToUI();
            }
        }

        protected bool UseAdminPassword
        {
            get { return uxSettingsPassword.Checked; }
            set { uxSettingsPassword.Checked = value; }
        }

        protected bool UseSessionPassword
        {
            get { return uxOpenPassword.Checked; }
            set { uxOpenPassword.Checked = value; }
        }

        protected bool AllowOperatorScanSettings
        {
            get { return uxAllowScanSettings.Checked; }
            set { uxAllowScanSettings.Checked = value; }
        }

        protected bool AllowOperatorScheduleSettings
        {
            get { return uxAllowSchedulingOptions.Checked; }
            set { uxAllowSchedulingOptions.Checked = value; }
        }

        protected string GroupBoxText
        {
            get { return groupBox1.Text; }
            set { groupBox1.Text = value; }
        }

        /// <summary>
        /// A hosted settings object wins; without one the page edits the current session's settings
        /// directly.
        /// </summary>
        protected virtual SessionSecuritySettings Settings
        {
            get
            {
                if (hostedSettings == null)
                {
                    return QFSettings.Current.SessionSecurity;
                }
                else
                {
                    return hostedSettings;
                }
            }
        }

        object IHostedOptionsPage.CreateDefaultOptionsObject()
        {
            return new SessionSecuritySettings();
        }

        /// <summary>
        /// Hands back a copy from Clone, so edits to the copy stay apart from the original; any
        /// other type throws ArgumentException.
        /// </summary>
        object IHostedOptionsPage.CloneOptionsObject(object value)
        {
            var settings = value as SessionSecuritySettings;
            if (settings != null)
            {
                return settings.Clone();
            }
            else
            {
                throw new ArgumentException(string.Format("value must be of type '{0}'.", typeof(SessionSecuritySettings).FullName), "value");
            }
        }

        protected virtual void RefreshValues()
        {
            this.SetValuesToUI();
        }

        /// <summary>
        /// Loads values only on the first show, so switching away and back does not discard edits.
        /// </summary>
        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                SetValuesToUI();
                valuesLoaded = true;
            }

            base.OnBeforeShow();
        }

        /// <summary>
        /// Only when the page edits the live session settings (nothing hosted) is the current
        /// session marked modified; a hosted object is left for its owner to handle.
        /// </summary>
        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            if (hostedSettings == null)
            {
                BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentSession);
            }
            base.OnApplyChanges();
        }

        /// <summary>
        /// Reloading from settings discards unapplied edits, including passwords picked in dialogs,
        /// since the temporary fields are reread.
        /// </summary>
        protected override void OnCancelChanges()
        {
            SetValuesToUI();
            base.OnCancelChanges();
        }

        protected virtual void SetValuesToUI()
        {
            loading = true;

            var settings = Settings;
            if (settings != null)
            {
                UseAdminPassword = settings.UseAdminPassword;
                UseSessionPassword = settings.UseSessionPassword;
                foreach (var checkbox in checkboxes)
                {
                    // Tag must hold a rights flag; the constructor sets it for every listed
                    // checkbox.
                    checkbox.Checked = GetHasOperatorRight(settings, (QFSettings.OperatorRightsSetting)checkbox.Tag);
                }

                tempSessionPassword = settings.SessionPassword;
                tempAdminPassword = settings.AdminPassword;
            }

            // In Normal display mode Enabled is left as it is; in any other mode the page is
            // enabled only for Administrator.
            if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Normal)
            {
                this.Enabled = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
            }

            loading = false;
        }

        protected virtual bool GetHasOperatorRight(SessionSecuritySettings settings, QFSettings.OperatorRightsSetting right)
        {
            // True only when every bit of right is set. Example: rights A|B and right A give
            // (A|B)&A = A, so true; a right made of several bits needs all of them.
            return (settings.OperatorRights & right) == right;
        }

        protected virtual void GetValuesFromUI()
        {
            var settings = this.Settings;
            if (settings != null)
            {
                settings.UseAdminPassword = UseAdminPassword;
                settings.UseSessionPassword = UseSessionPassword;
                // Passwords are written only while their option is on; turning the option off
                // leaves the stored password in the settings.
                if (settings.UseAdminPassword)
                {
                    // If no password was ever chosen, an empty SecureString is stored, so the
                    // settings never pair an enabled option with a null password.
                    if (tempAdminPassword == null)
                    {
                        tempAdminPassword = (new SecureString(String.Empty));
                    }
                    settings.AdminPassword = tempAdminPassword;
                }

                if (settings.UseSessionPassword)
                {
                    if (tempSessionPassword == null)
                    {
                        tempSessionPassword = (new SecureString(String.Empty));
                    }
                    settings.SessionPassword = tempSessionPassword;
                }

                foreach (var checkbox in checkboxes)
                {
                    SetOperatorRight(settings, (QFSettings.OperatorRightsSetting)checkbox.Tag, checkbox.Checked);
                }
            }
        }

        /// <summary>
        /// Sets or clears just the bits of right and leaves the other rights alone. Example: rights
        /// 0110 with right 0010 cleared gives 0100.
        /// </summary>
        protected virtual void SetOperatorRight(SessionSecuritySettings settings, QFSettings.OperatorRightsSetting right, bool addRight)
        {
            if (addRight)
            {
                settings.OperatorRights |= right;
            }
            else
            {
                settings.OperatorRights &= ~right;
            }
        }

        /// <summary>
        /// Returns the entered password when the user presses OK, and null for any other result.
        /// </summary>
        protected virtual SecureString ShowPasswordDialog(string title, string helpId)
        {
            using(var dlg = new PasswordDialog(true))
            {
                dlg.RightToLeftLayout = (true);
                dlg.RightToLeft = this.RightToLeft;
                dlg.Text = (title);
                dlg.HelpKeyword = "Options - Current Session - Permissions";
                var result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    return dlg.Password;
                }
            }

            return null;
        }

        /// <summary>
        /// The Set button is usable only while the box is checked. Checking the box prompts at once
        /// for a password, and a cancelled prompt unchecks it again.
        /// </summary>
        private void HandleSettingsPassword_CheckedChanged(object sender, EventArgs e)
        {
            uxSetSettingsPassword.Enabled = uxSettingsPassword.Checked;
            if (!loading)
            {
                if (uxSettingsPassword.Checked)
                {
                    // Overwrites any earlier pending password; the result is null when the dialog
                    // is cancelled.
                    tempAdminPassword = ShowPasswordDialog(Resources.AdminPasswordDialog, string.Empty);

                    if (tempAdminPassword == null)
                    {
                        // Setting loading here makes the nested CheckedChanged from unchecking
                        // skip the prompt and SetDirty. Returning early leaves the page clean
                        // after a cancel.
                        loading = (true);
                        uxSettingsPassword.Checked = false;
                        loading = (false);
                        return;
                    }
                    SetDirty();
                }
                else
                {
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Works like the admin password handler, but for the session password and its own
        /// temporary field.
        /// </summary>
        private void HandleOpenPassword_CheckedChanged(object sender, EventArgs e)
        {
            uxSetOpenPassword.Enabled = uxOpenPassword.Checked;
            if (!loading)
            {
                if (uxOpenPassword.Checked)
                {
                    tempSessionPassword = ShowPasswordDialog(Resources.SessionPasswordDialog, string.Empty);

                    if (tempSessionPassword == null)
                    {
                        loading = (true);
                        uxOpenPassword.Checked = false;
                        loading = (false);
                        return;
                    }
                    SetDirty();
                }
                else
                {
                    SetDirty();
                }
            }
        }

        private void HandleSetSettingsPasswordClicked(object sender, EventArgs e)
        {
            // A cancelled dialog leaves the temporary password as it was.
            var password = ShowPasswordDialog(Resources.AdminPasswordDialog, string.Empty);
            if (password != null)
            {
                tempAdminPassword = password;
                SetDirty();
            }
        }

        private void HandleSetOpenPasswordClicked(object sender, EventArgs e)
        {
            // A cancelled dialog leaves the temporary password as it was.
            var password = ShowPasswordDialog(Resources.SessionPasswordDialog, string.Empty);
            if (password != null)
            {
                tempSessionPassword = password;
                SetDirty();
            }
        }

        /// <summary>
        /// Shared by every rights checkbox; any user change marks the page dirty.
        /// </summary>
        private void HandleOperatorRightChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                SetDirty();
            }
        }

        /// <summary>
        /// Disposes designer components along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from localized resources. The scan settings and run processes boxes
        /// start checked, but SetValuesToUI replaces these values from settings before the page is
        /// shown. Each Checked value is set before its handler is attached, so building the
        /// controls raises no handler calls.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SecurityOptions));
            this.groupBox1 = new GroupBox();
            this.uxCompatibilityWarning = new Label();
            this.uxAssignDocuments = new CheckBox();
            this.uxDeleteContainers = new CheckBox();
            this.uxOrganizeDocuments = new CheckBox();
            this.uxAllowScanSettings = new CheckBox();
            this.uxManageMetadata = new CheckBox();
            this.uxDeletePages = new CheckBox();
            this.uxDeleteDocuments = new CheckBox();
            this.uxAllowSchedulingOptions = new CheckBox();
            this.uxRunProcesses = new CheckBox();
            this.label1 = new Label();
            this.uxSetOpenPassword = new Button();
            this.uxSetSettingsPassword = new Button();
            this.uxOpenPassword = new CheckBox();
            this.uxSettingsPassword = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxCompatibilityWarning);
            this.groupBox1.Controls.Add(this.uxAssignDocuments);
            this.groupBox1.Controls.Add(this.uxDeleteContainers);
            this.groupBox1.Controls.Add(this.uxOrganizeDocuments);
            this.groupBox1.Controls.Add(this.uxAllowScanSettings);
            this.groupBox1.Controls.Add(this.uxManageMetadata);
            this.groupBox1.Controls.Add(this.uxDeletePages);
            this.groupBox1.Controls.Add(this.uxDeleteDocuments);
            this.groupBox1.Controls.Add(this.uxAllowSchedulingOptions);
            this.groupBox1.Controls.Add(this.uxRunProcesses);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.uxSetOpenPassword);
            this.groupBox1.Controls.Add(this.uxSetSettingsPassword);
            this.groupBox1.Controls.Add(this.uxOpenPassword);
            this.groupBox1.Controls.Add(this.uxSettingsPassword);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // uxCompatibilityWarning
            // 
            resources.ApplyResources(this.uxCompatibilityWarning, "uxCompatibilityWarning");
            this.uxCompatibilityWarning.AutoEllipsis = true;
            this.uxCompatibilityWarning.Name = "uxCompatibilityWarning";
            // 
            // uxAssignDocuments
            // 
            resources.ApplyResources(this.uxAssignDocuments, "uxAssignDocuments");
            this.uxAssignDocuments.Name = "uxAssignDocuments";
            this.uxAssignDocuments.UseVisualStyleBackColor = true;
            this.uxAssignDocuments.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxDeleteContainers
            // 
            resources.ApplyResources(this.uxDeleteContainers, "uxDeleteContainers");
            this.uxDeleteContainers.Name = "uxDeleteContainers";
            this.uxDeleteContainers.UseVisualStyleBackColor = true;
            this.uxDeleteContainers.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxOrganizeDocuments
            // 
            resources.ApplyResources(this.uxOrganizeDocuments, "uxOrganizeDocuments");
            this.uxOrganizeDocuments.Name = "uxOrganizeDocuments";
            this.uxOrganizeDocuments.UseVisualStyleBackColor = true;
            this.uxOrganizeDocuments.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxAllowScanSettings
            // 
            resources.ApplyResources(this.uxAllowScanSettings, "uxAllowScanSettings");
            this.uxAllowScanSettings.Checked = true;
            this.uxAllowScanSettings.CheckState = CheckState.Checked;
            this.uxAllowScanSettings.Name = "uxAllowScanSettings";
            this.uxAllowScanSettings.UseVisualStyleBackColor = true;
            this.uxAllowScanSettings.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxManageMetadata
            // 
            resources.ApplyResources(this.uxManageMetadata, "uxManageMetadata");
            this.uxManageMetadata.Name = "uxManageMetadata";
            this.uxManageMetadata.UseVisualStyleBackColor = true;
            this.uxManageMetadata.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxDeletePages
            // 
            resources.ApplyResources(this.uxDeletePages, "uxDeletePages");
            this.uxDeletePages.Name = "uxDeletePages";
            this.uxDeletePages.UseVisualStyleBackColor = true;
            this.uxDeletePages.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxDeleteDocuments
            // 
            resources.ApplyResources(this.uxDeleteDocuments, "uxDeleteDocuments");
            this.uxDeleteDocuments.Name = "uxDeleteDocuments";
            this.uxDeleteDocuments.UseVisualStyleBackColor = true;
            this.uxDeleteDocuments.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxAllowSchedulingOptions
            // 
            resources.ApplyResources(this.uxAllowSchedulingOptions, "uxAllowSchedulingOptions");
            this.uxAllowSchedulingOptions.Name = "uxAllowSchedulingOptions";
            this.uxAllowSchedulingOptions.UseVisualStyleBackColor = true;
            this.uxAllowSchedulingOptions.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // uxRunProcesses
            // 
            resources.ApplyResources(this.uxRunProcesses, "uxRunProcesses");
            this.uxRunProcesses.Checked = true;
            this.uxRunProcesses.CheckState = CheckState.Checked;
            this.uxRunProcesses.Name = "uxRunProcesses";
            this.uxRunProcesses.UseVisualStyleBackColor = true;
            this.uxRunProcesses.CheckedChanged += new EventHandler(this.HandleOperatorRightChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxSetOpenPassword
            // 
            resources.ApplyResources(this.uxSetOpenPassword, "uxSetOpenPassword");
            this.uxSetOpenPassword.Name = "uxSetOpenPassword";
            this.uxSetOpenPassword.UseVisualStyleBackColor = true;
            this.uxSetOpenPassword.Click += new EventHandler(this.HandleSetOpenPasswordClicked);
            // 
            // uxSetSettingsPassword
            // 
            resources.ApplyResources(this.uxSetSettingsPassword, "uxSetSettingsPassword");
            this.uxSetSettingsPassword.Name = "uxSetSettingsPassword";
            this.uxSetSettingsPassword.UseVisualStyleBackColor = true;
            this.uxSetSettingsPassword.Click += new EventHandler(this.HandleSetSettingsPasswordClicked);
            // 
            // uxOpenPassword
            // 
            resources.ApplyResources(this.uxOpenPassword, "uxOpenPassword");
            this.uxOpenPassword.Name = "uxOpenPassword";
            this.uxOpenPassword.UseVisualStyleBackColor = true;
            this.uxOpenPassword.CheckedChanged += new EventHandler(this.HandleOpenPassword_CheckedChanged);
            // 
            // uxSettingsPassword
            // 
            resources.ApplyResources(this.uxSettingsPassword, "uxSettingsPassword");
            this.uxSettingsPassword.Name = "uxSettingsPassword";
            this.uxSettingsPassword.UseVisualStyleBackColor = true;
            this.uxSettingsPassword.CheckedChanged += new EventHandler(this.HandleSettingsPassword_CheckedChanged);
            // 
            // SecurityOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "SecurityOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
