/*
 * Collects the agent service connection target: the local machine, or a remote server name with a
 * port. ServerName maps between the local/remote radio buttons and the server text box, treating
 * an empty name and "localhost" as local, while Port falls back to 8092 when its text doesn't
 * parse. Toggling either radio enables the server and port boxes only for remote.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class ConnectDialog : Form
    {
        public ConnectDialog()
		{
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any text applied from resources.
            uxPort.Text = "8092"; //The default port
        }

        public String ServerName
        {
            get 
            { 
                // An empty string means local in both directions: the getter returns it for local
                // or a blank remote name, and the setter maps it back to local.
                if(uxLocal.Checked || string.IsNullOrEmpty(uxServer.Text))
                    return string.Empty;
                else
                     return uxServer.Text; 
            }
            set 
            {              
                // The comparison ignores case, so "LocalHost" selects local and clears the box;
                // the getter then returns an empty string, not the name.
                if (string.Equals("localhost", value, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(value))
                {
                    uxLocal.Checked = true;
                    uxRemote.Checked = false;
                    uxServer.Text = string.Empty;
                }
                else
                {
                    uxLocal.Checked = false;
                    uxRemote.Checked = true;
                    uxServer.Text = value;
                }
            }
        }

        public String Port
        {
            get
            {
                Int32 portNumberln = 8092;
                // TryParse sets the out value to 0 on failure, hence the reassignment; with
                // NumberStyles.Any under en-US, "8,092" parses and comes back as "8092", while
                // "abc" yields "8092".
                if (!Int32.TryParse(uxPort.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out portNumberln))
                    portNumberln = 8092;

                return portNumberln.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                uxPort.Text = value;
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp();
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        private void HandleCheckChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            this.uxServer.Enabled = this.uxRemote.Checked;
            this.uxPort.Enabled = this.uxRemote.Checked;
        }

        private void ShowHelp()
        {
            DordaRio.ShowHelp(this, HelpNavigator.Topic, "Connecting to the Quick Fields Agent Service.htm");
        }

        private void HandleHelpRequested(object sender, EventArgs e)
        {
            ShowHelp();
        }
    }
}
