/*
 * Hosts a login control that starts signing out against the given endpoint as soon as the form
 * loads, and closes the form with OK when the control raises its signout event.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public partial class LogOutAcsDialog : Form
    {
        private readonly Uri _signOutEndpoint;

        /// <summary>
        /// A null endpoint is rejected before any controls are built.
        /// </summary>
        public LogOutAcsDialog(Uri signOutEndpoint)
        {
            if (signOutEndpoint is null)
            {
                throw new ArgumentNullException(nameof(signOutEndpoint));
            }

            _signOutEndpoint = signOutEndpoint;
            InitializeComponent();
            this.Text = Resource.Properties.Resources.RES13616;
        }

        private void lfLoginControl1_OnSignout(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The form closes only through OnSignout, not when this await completes.
        /// </summary>
        private async void LogOutAcsDialog_Load(object sender, EventArgs e)
        {
            await lfLoginControl1.BeginSignoutAsync(_signOutEndpoint);
        }
    }
}
