/*
 * Hosts the web client login control for the connector's repository adapter. After the control
 * loads, a 100 ms one-shot timer starts it with the adapter's WAURL. When the control raises
 * OnLogin with a sharing key, that key is passed to Connector.Login, and the dialog closes with OK
 * on success or Abort if the key is missing or an exception occurs.
 */
using System;
using Obnevio.LoginWinFormsUserControl;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.UI
{
    public partial class WebClientLoginDialog : FormWithLocalizer
    {
        public WebClientLoginDialog(IOPConnector connector)
        {
            Connector = connector;
            InitializeComponent();
            SetRightToLeftLayout();
        }

        public Obnevio.LoginWinFormsUserControl.WebClientLoginData WebClientLoginData => ((IWebClientLoginControl)webClientLoginControl1).WebClientLoginData;

        public RepositoryAdapter Repository { get; private set; }

        public IOPConnector Connector { get; private set; }

        protected override void LoadLocalizedStrings()
        {
            // The title is the login caption plus the adapter's display name, with
            // null-conditional access for a missing connector or adapter.
            this.Text = Resource.Properties.Resources.RES12052 + " - " + this.Connector?.RepositoryAdapter?.DisplayName;
            this.PerformLayout();
            base.LoadLocalizedStrings();
        }

        private void webClientLoginControl1_Load(object sender, EventArgs e)
        {
            // Initialization is left to the tick handler, which disables the timer before awaiting
            // so it runs only once.
            this.timer1.Interval = 100;
            this.timer1.Enabled = true;
        }

        private void webClientLoginControl1_OnSignin(object sender, OnWebClientLoginEventArgs e)
        {
            var dlgResult = System.Windows.Forms.DialogResult.Abort;
            try
            {
                // A missing key returns early; the finally block still closes the dialog with
                // Abort.
                if (e.WebClientLoginData?.SharingKey == null)
                {
                    MessageBoxUtil.ShowError("Unexpected: SharingKey is null.", Resource.Properties.Resources.ERROR_CAPTAIN);
                    return;
                }
                this.Connector.Login(e?.WebClientLoginData.SharingKey);
                // OK is reached only if Login returns without throwing.
                dlgResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception exc)
            {
                MessageBoxUtil.ShowError("webClientLoginControl1_OnSignin error: " + exc.Message, Resource.Properties.Resources.ERROR_CAPTAIN);
            }
            finally
            {
                this.DialogResult = dlgResult;
                this.Close();
            }
        }

        private async void timer1_Tick(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            try
            {
                // Failures here are logged and nothing more; the dialog stays open with no result
                // set.
                await webClientLoginControl1.InitAsync(this.Connector.RepositoryAdapter.WAURL);
            }
            catch (Exception exc)
            {
                EventLogger.LogException(exc);
            }
        }
    }
}
