/*
 * Hosts the LFDS login control for the connector's repository adapter. After the control loads, a
 * 100 ms one-shot timer starts the sign-in with the adapter's server name, repository name, port
 * and secure flag plus the app name. If that call returns null, an unsupported-server message is
 * shown and the dialog closes. When the control raises OnSignin with a SAML token and a user name,
 * the adapter is switched to LFDS and registered, and the dialog closes with OK; a missing value
 * or an exception closes it with Abort.
 */
using System;
using System.Threading.Tasks;
using Obnevio.LoginWinFormsUserControl;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebtoolsAgent;

namespace Obnevio.OfficePlugin.UI
{
    public partial class LfdsStsLoginDialog : FormWithLocalizer
    {
        /// <summary>
        /// The connector is stored before anything else, so later code that reads it, such as the
        /// title in LoadLocalizedStrings, finds it set.
        /// </summary>
        public LfdsStsLoginDialog(IOPConnector connector)
        {
            Connector = connector;
            InitializeComponent();
            SetRightToLeftLayout();
        }

        /// <summary>
        /// Uses the same five connection values as the sign-in call, so the URI, cached credentials
        /// and sign-in all refer to the same server entry.
        /// </summary>
        public async Task<System.Uri> GetLfdsStsUriAsync()
        {
            return await ((ILfdsLoginControl)lfdsLoginControl1).GetLfdsStsUriAsync(this.Connector.RepositoryAdapter.ServerName, this.Connector.RepositoryAdapter.Name, EventLogger.MainModuleAppName, this.Connector.RepositoryAdapter.Port, this.Connector.RepositoryAdapter.IsSecure);
        }

        public async Task<CachedCredentials> GetCachedCredentialsAsync()
        {
            return await ((ILfdsLoginControl)lfdsLoginControl1).GetCachedCredentialsAsync(this.Connector.RepositoryAdapter.ServerName, this.Connector.RepositoryAdapter.Name, EventLogger.MainModuleAppName, this.Connector.RepositoryAdapter.Port, this.Connector.RepositoryAdapter.IsSecure);
        }

        public async Task ClearCachedCredentialsAsync()
        {
            await ((ILfdsLoginControl)lfdsLoginControl1).ClearCachedCredentialsAsync(this.Connector.RepositoryAdapter.ServerName, this.Connector.RepositoryAdapter.Name, EventLogger.MainModuleAppName, this.Connector.RepositoryAdapter.Port, this.Connector.RepositoryAdapter.IsSecure);
        }

        public LfdsLoginData LfdsLoginData => ((ILfdsLoginControl)lfdsLoginControl1).LfdsLoginData;

        public RepositoryAdapter Repository { get; private set; }

        public IOPConnector Connector { get; private set; }

        protected override void LoadLocalizedStrings()
        {
            // The title is the login caption, " - ", and the adapter's display name; with no
            // connector or adapter, nothing follows the dash.
            this.Text = Resource.Properties.Resources.RES12052 + " - " + this.Connector?.RepositoryAdapter?.DisplayName;
            this.PerformLayout();
            base.LoadLocalizedStrings();
        }

        private void lfdsLoginControl1_Load(object sender, EventArgs e)
        {
            // Sign-in is not started inside Load itself; the tick handler turns the timer off
            // first, so it runs only once.
            this.timer1.Interval = 100;
            this.timer1.Enabled = true;
        }

        private void lfdsLoginControl1_OnSignin(object sender, OnLfdsSigninEventArgs e)
        {
            var dlgResult = System.Windows.Forms.DialogResult.Abort;
            try
            {
                // Both checks return before the adapter is changed; the finally block still runs,
                // so the dialog closes with Abort after the message.
                if (e.LfdsLoginData?.SamlToken == null)
                {
                    MessageBoxUtil.ShowError("Unexpected: SamlToken is null.", Resource.Properties.Resources.ERROR_CAPTAIN);
                    return;
                }
                if (e.LfdsLoginData?.Username == null)
                {
                    MessageBoxUtil.ShowError("Unexpected: Username is null.", Resource.Properties.Resources.ERROR_CAPTAIN);
                    return;
                }
                // The adapter is set to the token's user name with auto-login off and an empty
                // stored password before Register(true); if any of these throws, the result stays
                // Abort.
                this.Connector.RepositoryAdapter.DefaultUserName = e.LfdsLoginData.Username;
                this.Connector.RepositoryAdapter.AutoLogin = false;
                this.Connector.RepositoryAdapter.EncryptedPassword = "";
                this.Connector.RepositoryAdapter.UseLFDS = true;
                this.Connector.RepositoryAdapter.Register(true);
                dlgResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception exc)
            {
                MessageBoxUtil.ShowError("lfdsLoginControl1_OnSignin error: " + exc.Message, Resource.Properties.Resources.ERROR_CAPTAIN);
            }
            finally
            {
                // Runs on every path, including the early returns, so each sign-in event closes
                // the dialog.
                this.DialogResult = dlgResult;
                this.Close();
            }
        }

        /// <summary>
        /// An async void handler has no caller to receive its exceptions, so the awaited call is
        /// wrapped and failures are only logged.
        /// </summary>
        private async void timer1_Tick(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            try
            {
                if (await lfdsLoginControl1.BeginSigninAsync(this.Connector.RepositoryAdapter.ServerName, this.Connector.RepositoryAdapter.Name, EventLogger.MainModuleAppName, this.Connector.RepositoryAdapter.Port, this.Connector.RepositoryAdapter.IsSecure) == null)
                {
                    MessageBoxUtil.ShowError(Resource.Properties.Resources.Obnevio_Directory_Server + " not supported.", Resource.Properties.Resources.ERROR_CAPTAIN);
                    // No DialogResult is set first, so a modal dialog closed this way reports
                    // Cancel.
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                EventLogger.LogException(exc);
            }
        }
    }
}
