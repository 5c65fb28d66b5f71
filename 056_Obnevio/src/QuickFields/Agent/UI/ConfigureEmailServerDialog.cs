/*
 * A settings dialog for outgoing e-mail whose properties read and write its controls directly, so
 * a caller fills the properties, shows the dialog and reads them back when it returns OK. Two
 * change handlers keep dependent controls enabled or disabled, and the Test button packs the
 * current field values into an EmailProperties and passes it to the TestEmail delegate.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class ConfigureEmailServerDialog : Form
    {
        /// <summary>
        /// Left null, the Test button does nothing.
        /// </summary>
        public TestEmailDelegate TestEmail;

        public ConfigureEmailServerDialog()
        {
            InitializeComponent();
        }

        public bool EmailEnabled
        {
            get { return uxEmailEnabled.Checked; }
            set { uxEmailEnabled.Checked = value; }
        }

        public string EmailServer
        {
            get { return uxEmailServerName.Text; }
            set { uxEmailServerName.Text = value; }
        }

        /// <summary>
        /// Reads and writes the port text box as a number.
        /// </summary>
        public Int32 Port
        {
            get
            {
                string port = uxPort.Text;
                int result = -1;
                // TryParse writes 0 when it fails, so empty or non-numeric text returns 0, not the
                // -1 set above.
                int.TryParse(port, out result);
                return result;
            }
            // Zero or negative values leave the text box as it was.
            set { if (value > 0) { uxPort.Text = value.ToString(); } }
        }

        public bool UseSSL
        {
            get { return uxUseSSL.Checked; }
            set { uxUseSSL.Checked = value; }
        }

        public bool UseDefaultAuthentication
        {
            get { return uxDefaultAuthentication.Checked; }
            set { uxDefaultAuthentication.Checked = value; }
        }

        public string UserName
        {
            get { return uxUsername.Text; }
            set { uxUsername.Text = value; }
        }

        public string Password
        {
            get { return uxPassword.Text; }
            set { uxPassword.Text = value; }
        }

        public string SenderAddress
        {
            get { return uxSenderAddress.Text; }
            set { uxSenderAddress.Text = value; }
        }

        public string Recipients
        {
            get { return uxRecipients.Text; }
            set { uxRecipients.Text = value; }
        }

        public string Subject
        {
            get { return uxSubject.Text; }
            set { uxSubject.Text = value; }
        }

        /// <summary>
        /// None stands for the "When session ends" choice; any other value is the set of checked
        /// days.
        /// </summary>
        public DaysOfTheWeek DaysOfWeek
        {
            get
            {
                DaysOfTheWeek daysOfTheWeek = DaysOfTheWeek.None;

                // With session end selected the day boxes are ignored, even if some are still
                // checked.
                if (uxSessionEnd.Checked)
                {
                    return DaysOfTheWeek.None;
                }

                if (uxSunday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Sunday;
                }

                if (uxMonday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Monday;
                }

                if (uxTuesday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Tuesday;
                }

                if (uxWednesday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Wednesday;
                }

                if (uxThursday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Thursday;
                }

                if (uxFriday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Friday;
                }

                if (uxSaturday.Checked)
                {
                    daysOfTheWeek |= DaysOfTheWeek.Saturday;
                }

                // If "When scheduled" is selected but no day is checked, this is also None, so
                // setting it back selects session end.
                return daysOfTheWeek;
            }
            set
            {
                if (value == DaysOfTheWeek.None)
                {
                    uxSessionEnd.Checked = true;
                }
                else
                {
                    // Checking this radio button clears uxSessionEnd in the same group box, which
                    // fires uxSessionEnd_CheckedChanged and enables the day boxes and time picker.
                    uxScheduled.Checked = true;
                    // Each box mirrors its own flag, so Monday | Friday checks those two and
                    // clears the other five.
                    uxSunday.Checked = ((value & DaysOfTheWeek.Sunday) == DaysOfTheWeek.Sunday);
                    uxMonday.Checked = ((value & DaysOfTheWeek.Monday) == DaysOfTheWeek.Monday);
                    uxTuesday.Checked = ((value & DaysOfTheWeek.Tuesday) == DaysOfTheWeek.Tuesday);
                    uxWednesday.Checked = ((value & DaysOfTheWeek.Wednesday) == DaysOfTheWeek.Wednesday);
                    uxThursday.Checked = ((value & DaysOfTheWeek.Thursday) == DaysOfTheWeek.Thursday);
                    uxFriday.Checked = ((value & DaysOfTheWeek.Friday) == DaysOfTheWeek.Friday);
                    uxSaturday.Checked = ((value & DaysOfTheWeek.Saturday) == DaysOfTheWeek.Saturday);
                }
            }
        }

        public DateTime StartTime
        {
            get { return uxStartTime.Value; }
            set { uxStartTime.Value = value; }
        }

        private void uxDefaultAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            // Only enables or disables the boxes; their text stays and is still returned by
            // UserName and Password.
            uxUsername.Enabled = !uxDefaultAuthentication.Checked;
            uxPassword.Enabled = !uxDefaultAuthentication.Checked;
        }

        /// <summary>
        /// Wired to uxSessionEnd only, so it runs when either radio button changes the selection,
        /// and only on a real change.
        /// </summary>
        private void uxSessionEnd_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = !uxSessionEnd.Checked;
            uxMonday.Enabled = enabled;
            uxTuesday.Enabled = enabled;
            uxWednesday.Enabled = enabled;
            uxThursday.Enabled = enabled;
            uxFriday.Enabled = enabled;
            uxSaturday.Enabled = enabled;
            uxSunday.Enabled = enabled;
            uxStartTime.Enabled = enabled;
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this, HelpNavigator.Topic, "Configuring an E-mail.htm");
        }

        private void uxTestButton_Click(object sender, EventArgs e)
        {
            if (TestEmail != null)
            {
                // Built from the values on screen right now, not from values saved earlier.
                EmailProperties email = new EmailProperties();
                email.serverName = this.EmailServer;
                email.port = this.Port;
                email.useSSL = UseSSL;
                email.useDefaultAuthentication = this.UseDefaultAuthentication;
                email.userName = this.UserName;
                // The delegate receives the Cipher of the password, not the typed text.
                SecureString secure = new SecureString(this.Password);
                email.password = secure.Cipher;
                email.from = this.SenderAddress;
                // The message goes to the test address, not to Recipients.
                email.to = uxTestEmailAddress.Text;
                email.subject = Subject;
                TestEmail(email);
            }
        }
    }
}
