/*
 * Edits agent settings in a fixed dialog with general, processing and remote-access tabs. The
 * caller builds it, optionally choosing a starting tab, fills the properties and SetLanguageItems,
 * shows it, then reads the properties back. Most properties map straight onto one control.
 * Retention folds a checkbox and a day count into one number, PortNumber falls back to the last
 * port that parsed, and EmailSettings is edited in place through a child dialog. Change handlers
 * enable dependent controls and force the port text back to a number.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class AgentSettingsDialog : Form
    {
        /// <summary>
        /// Last port that parsed or was set; stays -1 until PortNumber is first set or valid port
        /// text is typed.
        /// </summary>
        int lastGoodPort = -1;
        /// <summary>
        /// Shared with the caller by reference; the email button writes its changes into this
        /// object.
        /// </summary>
        EmailProperties emailSettings;

        #region Public Delegates

        public TestEmailDelegate TestEmail;

        #endregion Public Delegates

        #region Constructors

        /// <summary>
        /// Fills the logging combo with one Display per LoggingLevel value, so the Logging setter
        /// can match any defined level.
        /// </summary>
        private AgentSettingsDialog()
        {
            InitializeComponent();

            foreach (LoggingLevel level in Enum.GetValues(typeof(LoggingLevel)))
            {
                var display = new Display<LoggingLevel>(level, StringConvert.GetLogLevelString(level));
                uxLoggingLevel.Items.Add(display);
            }

            // The Icon is disposed here, but the bitmap made from it stays on the picture box and
            // is disposed in Dispose.
            using (Icon icon = new Icon(Resources.SettingsNode, 32, 32))
            {
                uxDialogIcon.Image = icon.ToBitmap();
            }

            uxRemoteAccess.BackColor = uxRemoteAccessSettings.BackColor;
        }

        public AgentSettingsDialog(int selectedTabIndex)
            : this()
        {
            // An index out of range is ignored and the designer's first tab stays selected.
            if (selectedTabIndex >= 0 && selectedTabIndex < uxTabs.TabPages.Count)
            { uxTabs.SelectedIndex = selectedTabIndex; }
        }

        #endregion Constructors

        #region Public Properties

        public int Retention
        {
            set
            {
                // 0 or less means retention is off: the box is unchecked and the old day count is
                // kept. Positive values must fit the designer range 1 to 99999.
                uxLogRetentionAfterNDays.Checked = (value > 0);
                if (value > 0)
                { uxLogRetentionDays.Value = value; }
            }
            get
            {
                if (uxLogRetentionAfterNDays.Checked)
                { return decimal.ToInt32(uxLogRetentionDays.Value); }
                return 0;
            }
        }

        public int Inactivity
        {
            set { uxInactivity.Value = value; }
            // Range is 1 to 99999, set in the designer.
            get { return decimal.ToInt32(uxInactivity.Value); }
        }

        public LoggingLevel Logging
        {
            set
            {
                // If no item matches, the current selection is left unchanged.
                foreach (Display<LoggingLevel> display in uxLoggingLevel.Items)
                {
                    if (display.Value == value)
                    {
                        uxLoggingLevel.SelectedItem = display;
                        break;
                    }
                }
            }
            get { return ((Display<LoggingLevel>)uxLoggingLevel.SelectedItem).Value; }
        }

        public int MaximumAgents
        {
            set
            {
                // Clamps the current count first. For example, with 8 agents and a new maximum of
                // 4, the count becomes 4 before the bound drops.
                if (this.NumberOfAgents > value)
                { this.NumberOfAgents = value; }
                uxAgents.Maximum = value;
            }
            get { return decimal.ToInt32(uxAgents.Maximum); }
        }

        public int NumberOfAgents
        {
            set
            {
                decimal number = value;
                // Clamps instead of assigning straight to the control. With Maximum 4, a value of
                // 7 becomes 4, and 0 becomes the Minimum of 1.
                if (number < uxAgents.Minimum)
                {
                    uxAgents.Value = uxAgents.Minimum;
                }
                else if (number > uxAgents.Maximum)
                {
                    uxAgents.Value = uxAgents.Maximum;
                }
                else
                {
                    uxAgents.Value = number;
                }
            }
            get { return decimal.ToInt32(uxAgents.Value); }
        }

        public int PortNumber
        {
            set 
            {
                uxRemoteAccessPort.Text = value.ToString();
                lastGoodPort = value; 
            }
            get 
            {
                int portNumber;
                // NumberStyles.Any accepts group separators, so in a comma-grouping culture
                // "1,000" gives 1000. Text that does not parse yields lastGoodPort.
                if (!Int32.TryParse(uxRemoteAccessPort.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out portNumber))
                { portNumber = lastGoodPort; }
                return portNumber; 
            }
        }

        public bool RemoteAccessEnabled
        {
            set
            {
                uxRemoteAccess.Checked = value;
            }
            get { return uxRemoteAccess.Checked; }
        }
        
        public bool RemoteConfigAllowed
        {
            set
            {
                uxAllowRemoteConfiguration.Checked = value;
            }
            get { return uxAllowRemoteConfiguration.Checked; }
        }

        public LanguageItem SelectedLanguage
        {
            get
            {
                var display = (Display<LanguageItem>)uxLanguageChoices.SelectedItem;
                // Null when nothing is selected.
                if (display == null) return null;
                return display.Value;
            }
        }

        public bool WindowsAuthentication
        {
            set
            {
                uxRemoteAccessWindowsAuthentication.Checked = value;
            }
            get { return uxRemoteAccessWindowsAuthentication.Checked; }
        }

        public EmailProperties EmailSettings 
        {
            set
            {
                emailSettings = value;
            }
            get
            {
                return emailSettings;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Items are added to whatever the list already holds. Codes match without regard to case,
        /// and a later match replaces an earlier one.
        /// </summary>
        internal void SetLanguageItems(LanguageItem[] items, string selected)
        {
            foreach (LanguageItem item in items)
            {
                var display = new Display<LanguageItem>(item, item.languageDisplayName);
                int index = uxLanguageChoices.Items.Add(display);
                if (String.Equals(selected, item.languageCode, StringComparison.OrdinalIgnoreCase))
                {
                    uxLanguageChoices.SelectedIndex = index;
                }
            }
            if (uxLanguageChoices.SelectedIndex == -1)
            {
                // When no code matched, the first item is chosen, so at least one item is needed.
                uxLanguageChoices.SelectedIndex = 0;
            }
        }

        #endregion Public Methods

        #region Event Handlers

        private void HandleRemoteAccessCheckChanged(object sender, EventArgs e)
        {
            // The port, authentication and remote-configuration controls can be used only while
            // remote access is checked.
            uxRemoteAccessPort.Enabled = uxRemoteAccess.Checked;
            uxRemoteAccessWindowsAuthentication.Enabled = uxRemoteAccess.Checked;
            uxAllowRemoteConfiguration.Enabled = uxRemoteAccess.Checked;
        }

        private void HandleValidatePortNumber(object sender, EventArgs e)
        {
            // Passing the value through the getter and setter rewrites the text. For example,
            // "80x" with lastGoodPort 80 becomes "80". Valid text is stored as the new
            // lastGoodPort, and the repeated TextChanged finds the same text, so the loop stops.
            this.PortNumber = this.PortNumber;
        }

        public void SetReadOnly()
        {
            uxTitleLabel.Text = Resources.AgentSettingsRemote;
            foreach (TabPage tab in uxTabs.TabPages)
            {
                // Disabling each tab page disables every control on it. OK, Cancel and Help sit on
                // the form itself and stay active.
                tab.Enabled = false;
            }
        }

        #endregion Event Handlers

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp();
            // Marked handled before the base raises HelpRequested, so the request is not passed on
            // to parent controls.
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        private void ShowHelp()
        {
            // The help topic follows the selected tab; any other tab shows no help.
            if (uxTabs.SelectedTab == uxGeneralSettings)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, "Settings-General.htm");
            }
            else if (uxTabs.SelectedTab == uxProcessingTab)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, "Settings-Processing.htm");
            }
            else if (uxTabs.SelectedTab == uxRemoteAccessSettings)
            {
                DordaRio.ShowHelp(this, HelpNavigator.Topic, "Settings-Remote.htm");
            }
        }

        private void HandleLogRetentionCheckChanged(object sender, EventArgs e)
        {
            uxLogRetentionDays.Enabled = uxLogRetentionAfterNDays.Checked;
        }

        private void HandleHelpButtonClicked(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void uxConfigureEmail_Click(object sender, EventArgs e)
        {
            if (EmailSettings == null)
            {
                // EmailSettings must be assigned before the user can open the email dialog.
                throw new ArgumentNullException("Email Properties");
            }
            using (var configureEmailServerDialog = new ConfigureEmailServerDialog())
            {
                configureEmailServerDialog.TestEmail = TestEmail;
                configureEmailServerDialog.EmailEnabled = EmailSettings.schedule.enabled;
                configureEmailServerDialog.EmailServer = EmailSettings.serverName;
                configureEmailServerDialog.Port = EmailSettings.port;
                configureEmailServerDialog.UseSSL = EmailSettings.useSSL;
                configureEmailServerDialog.UseDefaultAuthentication = EmailSettings.useDefaultAuthentication;
                configureEmailServerDialog.UserName = EmailSettings.userName;
                // The stored password is unwrapped for the child dialog. On OK it is wrapped again
                // and its Cipher is stored.
                SecureString password = new SecureString(EmailSettings.password, true);
                configureEmailServerDialog.Password = password.Decrypt(false);
                configureEmailServerDialog.SenderAddress = EmailSettings.from;
                configureEmailServerDialog.Recipients = EmailSettings.to;
                configureEmailServerDialog.Subject = EmailSettings.subject;
                configureEmailServerDialog.DaysOfWeek = (DaysOfTheWeek)EmailSettings.schedule.daysOfWeek;
                var ts = EmailSettings.schedule.startTime;
                // Only a time of day is stored, so it is combined with today's date for the
                // picker. For example, 07:30:00 becomes today at 07:30:00.
                configureEmailServerDialog.StartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, ts.Hours, ts.Minutes, ts.Seconds);

                // On Cancel, EmailSettings is left untouched.
                if (configureEmailServerDialog.ShowDialog(this) == DialogResult.OK)
                {
                    EmailSettings.schedule.enabled = configureEmailServerDialog.EmailEnabled;
                    EmailSettings.serverName = configureEmailServerDialog.EmailServer;
                    EmailSettings.port = configureEmailServerDialog.Port;
                    EmailSettings.useSSL = configureEmailServerDialog.UseSSL;
                    EmailSettings.useDefaultAuthentication = configureEmailServerDialog.UseDefaultAuthentication;
                    EmailSettings.userName = configureEmailServerDialog.UserName;
                    SecureString pass = new SecureString(configureEmailServerDialog.Password);
                    EmailSettings.password = pass.Cipher;
                    EmailSettings.from = configureEmailServerDialog.SenderAddress;
                    EmailSettings.to = configureEmailServerDialog.Recipients;
                    EmailSettings.subject = configureEmailServerDialog.Subject;
                    EmailSettings.schedule.daysOfWeek = (short)configureEmailServerDialog.DaysOfWeek;
                    var dt = configureEmailServerDialog.StartTime;
                    // The date part is dropped, and so is anything finer than a second.
                    EmailSettings.schedule.startTime = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Disposes the bitmap created in the constructor, whatever the value of disposing.
            if (uxDialogIcon.Image != null)
            {
                uxDialogIcon.Image.Dispose();
                uxDialogIcon.Image = null;
            }

            base.Dispose(disposing);
        }
    }
}
