/*
 * Lets the user pick a repository, either on a network server chosen or typed in a combo box or
 * behind a web client URL, and on OK stores a new RepositoryAdapter in Repository for the caller.
 * On load the server list is seeded with a loading placeholder and the last used server from the
 * registry. A BackgroundWorker then waits for App to finish loading servers and refills the list
 * on the UI thread. Most input events run ChangeOKButtonStatus, which rebuilds the ServerAdapter
 * field from the current inputs and enables OK only when that adapter exists and noRepository is
 * false. Repository names are fetched only when their drop-down opens.
 */
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public partial class RepositoryDialog : FormWithLocalizer
    {
        /// <summary>
        /// Starts true so OK stays disabled and the repository selection is pinned to index 0 until
        /// GetRepositoryList returns names or the user types one.
        /// </summary>
        private bool noRepository = true;
        /// <summary>
        /// Server name read from the registry on load; restored as the selection when the user
        /// picks the loading placeholder.
        /// </summary>
        private string lastServer = string.Empty;

        public IOPConnector Connector { get; set; }

        /// <summary>
        /// Repository
        /// </summary>
        public RepositoryAdapter Repository { get; set; }
        /// <summary>
        /// Rebuilt by SetServerAdapter on every status check; null whenever the current inputs
        /// yield no server.
        /// </summary>
        private ServerAdapter ServerAdapter;

        public RepositoryDialog()
        {
            InitializeComponent();
            // HandleRepositoryTypeChange runs once here so the enabled states match the designer
            // default of the network radio being checked; it needs the controls created by
            // InitializeComponent.
            SetRightToLeftLayout();
            HandleRepositoryTypeChange();
            this.linkUseCloud.LinkClicked += ChangeToUseCloud;
        }

        /// <summary>
        /// Closes with DialogResult.Retry rather than OK or Cancel, so the caller can tell the
        /// cloud choice apart from the other two outcomes.
        /// </summary>
        private void ChangeToUseCloud(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Retry;
            Close();
        }

        protected override void LoadLocalizedStrings()
        {
            groupBoxRepositoryType.Text = Resources.RepositoryConnection;
            uxCancel.Text = Resources.RES12009;
            uxOK.Text = Resources.RES12008;
            radioNetworkRepository.Text = Resources.ObnevioServerTitle;
            radioWebClientRepository.Text = Resources.ObnevioWebClient;
            label_ObnevioServer.Text = Resources.Server;
            // The URL box starts with the hint text, which the Enter and Leave handlers and
            // TextBoxWebClientUri treat as empty.
            textBoxWebClientUrl.Text = textBoxWebClientUrlHINT;
            uxUseSSL.Text = Resources.RES13555;
            uxHelp.Text = Resources.RES12074;
            groupBox_RepositoryName.Text = Resources.RepositoryNameTitle;
            uxRepositoriesTitle.Text = Resources.RES12015;
            linkUseCloud.Text = Resources.STR_CloudLogin_UseObnevioCloud;
            Text = Resources.RES12038;
            // The link covers only the text after the first punctuation mark at or after "Obnevio
            // Cloud", or after the start of the text if that phrase is absent. For example,
            // punctuation at index 10 in a 30-character text gives LinkArea(11, 19).
            int punctuation = this.linkUseCloud.Text.IndexOf("Obnevio Cloud");
            for (int i = Math.Max(0, punctuation); i < this.linkUseCloud.Text.Length; i++)
            {
                if (char.IsPunctuation(this.linkUseCloud.Text[i]))
                {
                    punctuation = i;
                    break;
                }
            }
            // -1 means neither the phrase nor any punctuation was found, and punctuation in the
            // last position would leave an empty link, so both cases link the whole text.
            if (punctuation == -1 || punctuation == this.linkUseCloud.Text.Length - 1)
            {
                this.linkUseCloud.LinkArea = new LinkArea(0, this.linkUseCloud.Text.Length);
            }
            else
            {
                this.linkUseCloud.LinkArea = new LinkArea(punctuation + 1, this.linkUseCloud.Text.Length - punctuation - 1);
            }
            PerformLayout();

            base.LoadLocalizedStrings();
        }

        /// <summary>
        /// Runs on the worker thread: after GetServers(true) it polls App.ServerLoaded every 100 ms
        /// and checks for cancellation on each pass, so closing the form ends the wait.
        /// </summary>
        private void uxServersWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            App app = App.Instance;
            app.GetServers(true);

            while (!app.ServerLoaded)
            {
                if (uxServersWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                Thread.Sleep(100);   
            }
        }

        /// <summary>
        /// Runs on the UI thread; a cancelled run leaves the controls alone. Clearing removes the
        /// placeholder and the registry-seeded name, leaving ServerAdapter objects that
        /// SetServerAdapter can use directly.
        /// </summary>
        private void uxServersWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }

            uxNetworkServers.Items.Clear();
            foreach (ServerAdapter server in App.Instance.GetServers(false))
            {
                uxNetworkServers.Items.Add(server);
            }
        }
        
        #region Event Handling Methods
        private void uxNetworkServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler is detached while the selection is reset, so the reset does not re-enter
            // this method.
            if (string.Equals(uxNetworkServers.SelectedItem as string, Resources.LoadingServerList))
            {
                uxNetworkServers.SelectedIndexChanged -= uxNetworkServers_SelectedIndexChanged;
                uxNetworkServers.SelectedItem = lastServer;
                uxNetworkServers.SelectedIndexChanged += uxNetworkServers_SelectedIndexChanged;
                return;
            }

            ChangeOKButtonStatus();
        }

        private void uxNetworkServers_TextUpdate(object sender, EventArgs e)
        {
            ChangeOKButtonStatus();
        }

        private void uxNetworkServers_Leave(object sender, EventArgs e)
        {
            ChangeOKButtonStatus();
        }

        private void uxRepositories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While no repository is known, any selection snaps back to index 0; the handler is
            // detached so that reset does not re-enter.
            if (noRepository)
            {
                uxRepositories.SelectedIndexChanged -= uxRepositories_SelectedIndexChanged;
                uxRepositories.SelectedIndex = 0;
                uxRepositories.SelectedIndexChanged += uxRepositories_SelectedIndexChanged;
                return;
            }

            ChangeOKButtonStatus();
        }

        private void uxRepositories_TextUpdate(object sender, EventArgs e)
        {
            // A non-blank typed name clears noRepository, so a repository can be entered by hand
            // without opening the list.
            noRepository = string.IsNullOrEmpty(uxRepositories.Text?.Trim());
            ChangeOKButtonStatus();
        }

        private void uxRepositories_Click(object sender, EventArgs e)
        {
            ChangeOKButtonStatus();
        }


        private void uxRepositories_DropDown(object sender, EventArgs e)
        {
            UpdateRepositoryDropdownList();
            ChangeOKButtonStatus();
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            HelpUrl.ShowHelp(109);
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            // In web mode the name and its service URL form the adapter, and it counts as secure
            // only when the URL scheme is https, ignoring case.
            if (string.IsNullOrEmpty(uxRepositories.Text))
            {
                MessageBoxUtil.ShowError(Resources.Error_Invalid_Repository, Resources.ERROR_CAPTAIN);
                return;
            }

            if (IsWebClientRepository)
            {
                this.Repository = new RepositoryAdapter()
                {
                    WAURL = ServerAdapter.GetWAServiceUrl(uxRepositories.Text),
                    Name = uxRepositories.Text,
                    SharingKey = null,
                    IsCloud = false,
                    IsSecure = string.Equals(this.TextBoxWebClientUri.Scheme, Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase),
                };
            }
            else
            {
                if (!CheckServerVersion(this.ServerAdapter)) //need to check cause we didn't do that when using server list.
                {
                    return;
                }

                // The server name is saved only after a successful version check;
                // RepositoryDialog_Load reads it back next time.
                Repository = RepositoryAdapter.Create(ServerAdapter, uxRepositories.Text, uxUseSSL.Checked);
                if (!string.IsNullOrEmpty(uxNetworkServers.Text))
                    RegistryUtil.SetOfficePluginProfileSettingsValue("LastServer", uxNetworkServers.Text);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void RepositoryDialog_Load(object sender, EventArgs e)
        {
            // The placeholder goes in first; the worker's completion handler later replaces the
            // whole list.
            uxNetworkServers.Items.Add(Resources.LoadingServerList);
            lastServer = RegistryUtil.GetOfficePluginProfileSettingsValue("LastServer");
            if (!string.IsNullOrEmpty(lastServer))
            {
                uxNetworkServers.Items.Add(lastServer);
                uxNetworkServers.SelectedItem = lastServer;
            }
            uxServersWorker.RunWorkerAsync();
        }

        private void RepositoryDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (uxServersWorker != null)
            {
                // Cancelling stops the polling loop in uxServersWorker_DoWork, and the completion
                // handler then skips the list refill.
                uxServersWorker.CancelAsync();
            }
        }

        #endregion

        #region Helpers Functions
        private void ChangeOKButtonStatus()
        {
            SetServerAdapter();

            uxOK.Enabled = this.ServerAdapter != null && !noRepository;
        }

        /// <summary>
        /// In web mode the adapter comes from the parsed URL. In network mode a listed
        /// ServerAdapter is used as is, else one is built from the trimmed typed name. When that
        /// fails, focus returns to the server box.
        /// </summary>
        private void SetServerAdapter()
        {
            ServerAdapter serverAdapter;
            if (IsWebClientRepository)
            {
                serverAdapter = ServerAdapter.CreateFromUrl(this.TextBoxWebClientUri?.AbsoluteUri);
            }
            else
            {
                serverAdapter = uxNetworkServers.SelectedItem as ServerAdapter;
                if (serverAdapter == null)
                {
                    serverAdapter = ServerAdapter.CreateFromName((uxNetworkServers.Text)?.Trim());
                }

                if (serverAdapter == null)
                {
                    uxNetworkServers.Focus();
                }
                else
                {
                    // The selected item is the list's own object, so the SSL flag stays on that
                    // entry.
                    serverAdapter.SSLPreferred = uxUseSSL.Checked;
                }
            }
            ServerAdapter = serverAdapter;
        }

        /// <summary>
        /// Resets noRepository to true before fetching. For example, a server with no repositories
        /// gives a one-item list holding the RES13557 text. An exception gives that text plus the
        /// exception message, and leaves noRepository true unless it was thrown after the count
        /// check.
        /// </summary>
        private List<string> GetRepositoryList(ServerAdapter serverAdapter)
        {
            List<string> repositories = new List<string>();
            noRepository = true;
            try
            {
                if (serverAdapter != null)
                {
                    foreach (RepositoryAdapter repo in App.Instance.GetRepositories(serverAdapter, true))
                    {
                        repositories.Add(repo.Name);
                    }
                }

                noRepository = repositories.Count == 0;
                if (noRepository)
                {
                    repositories.Add(Resources.RES13557);
                }
            }
            catch (Exception exception)
            {
                if (repositories.Count == 0)
                {
                    repositories.Add(Resources.RES13557);
                }
                repositories.Add(exception.Message);
            }

            return repositories;
        }

        /// <summary>
        /// Turns both a false result and any exception into an error message box and a false
        /// return; the message text includes the app version.
        /// </summary>
        private bool CheckServerVersion(ServerAdapter serverAdapter)
        {
            try
            {
                if (!App.Instance.CheckServerVersion(serverAdapter))
                {
                    throw new Exception(string.Format(Resources.RES13596, HelpUrl.GetAppVersion()));
                }
                return true;
            }
            catch (Exception err)
            {
                MessageBoxUtil.ShowError(err.Message, Resources.ERROR_CAPTAIN);
                return false;
            }
        }

        /// <summary>
        /// Uses the ServerAdapter from the most recent status check, so the list matches whatever
        /// server inputs were current then.
        /// </summary>
        private void UpdateRepositoryDropdownList()
        {
            List<string> repositories = GetRepositoryList(this.ServerAdapter);

            uxRepositories.Items.Clear();
            uxRepositories.Items.AddRange(repositories.ToArray());
        }
        #endregion

        #region Radio button selection control
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeOKButtonStatus();
        }

        /// <summary>
        /// Only the adapter is rebuilt here; the OK button state is not recomputed.
        /// </summary>
        private void uxUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            this.SetServerAdapter();
        }

        private void radioNetworkRepository_CheckedChanged(object sender, EventArgs e)
        {
            HandleRepositoryTypeChange();
        }

        private void radioWebClientRepository_CheckedChanged(object sender, EventArgs e)
        {
            HandleRepositoryTypeChange();
        }

        /// <summary>
        /// Switching radios fires CheckedChanged on both buttons, so this runs twice per switch;
        /// each run is idempotent.
        /// </summary>
        private void HandleRepositoryTypeChange()
        {
            uxUseSSL.Enabled = !IsWebClientRepository;
            uxNetworkServers.Enabled = !IsWebClientRepository;
            textBoxWebClientUrl.Enabled = IsWebClientRepository;
            this.SetServerAdapter();
        }

        private bool IsWebClientRepository
        {
            get { return radioWebClientRepository.Checked; }
        }
        #endregion

        #region Web client url
        private const string textBoxWebClientUrlHINT = "https://webservername/obnevio";

        private Uri TextBoxWebClientUri
        {
            get
            {
                Uri uri;
                if (textBoxWebClientUrl.Text == textBoxWebClientUrlHINT
                    || !Uri.TryCreate(textBoxWebClientUrl.Text, UriKind.Absolute, out uri))
                {
                    return null;
                }

                string url = uri.AbsoluteUri;
                int browseIndex = url.IndexOf("/browse.aspx", StringComparison.InvariantCultureIgnoreCase);
                if (browseIndex > 1)
                {
                    url = url.Substring(0, browseIndex); //ignore anything after /browse.aspx
                    return new Uri(url);
                }

                return uri;
            }
        }

        private void textBoxWebClientUrl_Leave(object sender, EventArgs e)
        {
            // Blank text is swapped back to the hint, which TextBoxWebClientUri then reads as no
            // URL.
            if (string.IsNullOrEmpty(textBoxWebClientUrl.Text?.Trim()))
            {
                textBoxWebClientUrl.Text = textBoxWebClientUrlHINT;
            }
            ChangeOKButtonStatus();
        }

        private void textBoxWebClientUrl_Enter(object sender, EventArgs e)
        {
            // Clears the hint on entry so the user types into an empty box; real URLs are left
            // untouched.
            if (textBoxWebClientUrl.Text == textBoxWebClientUrlHINT)
                textBoxWebClientUrl.Text = null;
        }

        #endregion
    }
}
