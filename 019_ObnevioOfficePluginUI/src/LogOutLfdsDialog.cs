/*
 * Signs the user out of a repository on a given host and port when the form loads, and closes with
 * OK once the hosted login control reports signout. The connection details are captured in the
 * constructor and passed unchanged to the control. Only the two strings are null-checked; the port
 * and the secure flag are used as given.
 */
using Obnevio.OfficePlugin.Base.Utility;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public partial class LogOutLfdsDialog : Form
    {
        private readonly string _lfsHostName;
        private readonly string _repositoryName;
        private readonly int _lfsPort;
        /// <summary>
        /// Forwarded to the control together with the port.
        /// </summary>
        private readonly bool _isSecurePort;

        public LogOutLfdsDialog(string lfsHostName,
            string repositoryName,
            int lfsPort,
            bool isSecurePort)
        {
            if (lfsHostName is null)
            {
                throw new ArgumentNullException(nameof(lfsHostName));
            }

            if (repositoryName is null)
            {
                throw new ArgumentNullException(nameof(repositoryName));
            }


            // Fields are set before InitializeComponent, so they are in place before the Load
            // handler can read them.
            _lfsHostName = lfsHostName;
            _repositoryName = repositoryName;
            _lfsPort = lfsPort;
            _isSecurePort = isSecurePort;
            InitializeComponent();
            this.Text = Resource.Properties.Resources.RES13616;
        }

        private void lfdsLoginControl1_OnSignout(object sender, EventArgs e)
        {
            // Raised by the control when signout ends; this is the only path that closes the form
            // with OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private async void LogOutLfdsDialog_Load(object sender, EventArgs e)
        {
            // Also passes the application name from EventLogger to the control; the await returns
            // without closing the form.
            await lfdsLoginControl1.BeginSignoutAsync(_lfsHostName, _repositoryName, EventLogger.MainModuleAppName, _lfsPort, _isSecurePort);
        }
    }
}
