using Obnevio.RepositoryAccess;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Resource = Obnevio.LoginWinFormsUserControl.Resources.Resource;

namespace Obnevio.LoginWinFormsUserControl
{
    public partial class LFLoginControl : UserControl, ILFLoginControl
    {
        #region Public Properties

        public event OnLoginEventHandler OnLogin;
        public event OnSignoutEventHandler OnSignout;
        public Uri AcsEmbeddedLoginFormUri { get; private set; }
        public AcsLoginData AcsLoginData { get; private set; }

        #region Internal properties

        internal const string AcsHost_Production = "acs.cloud-login.example";
        internal const string FUNC_NAME_serviceEndpoints = "getServiceEndpoints";
        internal const string FUNC_NAME_customerID = "getCustomerID";
        internal const string FUNC_NAME_username = "getUsername";
        internal const string FUNC_NAME_sessionKey = "getSessionKey";
        #endregion

        #endregion

        #region Constructor
        public LFLoginControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Private fields
        private string _InitRepositoryID = null;
        private string _InitCustomerID = null;
        private string _InitUsername = null;
        private Uri _SignOutEndpoint = null;

        private WebView2 webView2Control;
        #endregion

        #region HTML content

        private const string REPOSITORY_SELECTOR_HTML_PAGE = @"<!DOCTYPE html>
<html>

<head>
    <meta charset=""UTF-8"" />
    <title>RES_Select_Repository</title>
    <style>
        body {
            font-family: ""Open Sans"", Helvetica, Arial, sans-serif;
            font-size: 14px;
            line-height: 0;
            color: #555;
            background-color: #f9f9f9;
            display: flex;
            justify-content: center;
            align-items: center;
            height: 100vh;
            margin: 0;
            text-align: center;
        }

        #container {
            border: 1px solid #e0e0e0;
            background: #fcfcfc;
            padding: 20px;
            border-radius: 4px;
        }

        select {
            width: 286px;
            overflow: auto;
            border: 1px solid #e0e0e0;
            background: #fcfcfc;
            padding: 5px;
            margin: 20px 0 20px 0;
            font-family: inherit;
            font-size: inherit;
            color: inherit;
            outline: none;
        }

        option {
            font-family: inherit;
            font-size: inherit;
            color: inherit;
            cursor: pointer;
        }

        option:hover {
            background-color: #F5FBFF;
        }

        option:checked {
            background-color: #EAF5FF;
            outline-color: #1783D6;
        }

        button:disabled {
            background-color: #DDDDDD;
        }

        button:enabled {
            background-color: #0095d3;
        }

        button {
            width: 100%;
            height: 30px;
            cursor: pointer;
            border: none;
            display: inline-block;
            padding: 2px 2px;
            line-height: 20px;
            text-align: center;
            vertical-align: middle;
            border-radius: 4px;
            font-family: inherit;
            color: white;
        }
    </style>
    <script>
        function toggleButton() {
            const selectElement = document.getElementById('repositories');
            const button = document.getElementById('selectButton');
            button.disabled = selectElement.selectedIndex === -1;
        }
        function handleSelectedRepository() {
            const selectElement = document.getElementById('repositories');
            const repositoryId = selectElement.options[selectElement.selectedIndex].value;
            chrome.webview.postMessage(repositoryId);
        }
        window.onload = function () {
            toggleButton();
            document.getElementById('repositories').addEventListener('change', toggleButton);
            document.getElementById('selectButton').addEventListener('click', handleSelectedRepository);
        }

        function initData(data) {
            document.title = data.resSelectRepository;
            document.getElementById('repositoriesLabel').textContent = data.resSelectRepository;
            document.getElementById('selectButton').textContent = data.resSelect;
            document.getElementById('copyright').textContent = data.resCopyright;

            const selectElement = document.getElementById('repositories');
            if (data.repositories) {
                while (selectElement.length > 0)
                    selectElement.remove(selectElement.length - 1);

                data.repositories.forEach(repository => {
                    const option = document.createElement(""option"");
                    option.text = `${repository.name} (${repository.id})`;
                    option.value = repository.id;
                    selectElement.add(option);
                });
            }
            return `Page '${document.title}' initialized.`;
        }
    </script>
</head>

<body>
    <div>
        <div id=""container"">
            <svg xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 24.879 25"" style=""display: none;"">
                <symbol id=""repoIcon"" viewBox=""0 0 24.879 25"">
                    <g id=""Group_874"" data-name=""Group 874"" transform=""translate(-538.213 -1871.708)"">
                        <g id=""Group_874-2"" data-name=""Group 874"">
                            <g id=""Group_873"" data-name=""Group 873"">
                                <path id=""Path_868"" data-name=""Path 868""
                                    d=""M562.747,1891.268l-6.188-2.426-4.442,1.756a1.816,1.816,0,0,1-1.329,0l-6.039-2.368-6.192,2.449a.544.544,0,0,0,0,1.013l12.692,4.977a.544.544,0,0,0,.2.037.531.531,0,0,0,.2-.038l11.1-4.388A.545.545,0,0,0,562.747,1891.268Z""
                                    fill=""#177d93""></path>
                                <path id=""Path_869"" data-name=""Path 869""
                                    d=""M562.747,1884.016l-6.188-2.427-4.442,1.757a1.815,1.815,0,0,1-1.329,0l-6.039-2.368-6.192,2.448a.545.545,0,0,0,0,1.013l6.188,2.427.867.34.867.34,4.77,1.87a.542.542,0,0,0,.4,0l3.748-1.482.59-.234.591-.233,6.17-2.44A.545.545,0,0,0,562.747,1884.016Z""
                                    fill=""#177d93""></path>
                                <path id=""Path_870"" data-name=""Path 870""
                                    d=""M562.747,1876.763l-6.907-2.708a.541.541,0,0,1-.3-.294l-.452-1.065a.54.54,0,0,0-.3-.294l-1.672-.656a.545.545,0,0,0-.2-.038h-2.953a.55.55,0,0,0-.2.038l-11.2,4.43a.544.544,0,0,0,0,1.013l6.188,2.427.867.339.867.34,4.77,1.871a.544.544,0,0,0,.2.037.531.531,0,0,0,.2-.038l3.748-1.482.59-.233.591-.234,6.17-2.439A.545.545,0,0,0,562.747,1876.763Z""
                                    fill=""#177d93""></path>
                            </g>
                        </g>
                    </g>
                </symbol>
            </svg>
            <div>
                <span>
                    <svg width=""14"" height=""14"" viewBox=""0 0 24 24"">
                        <use href=""#repoIcon""></use>
                    </svg>
                </span>
                <label id=""repositoriesLabel"" for=""repositories""
                    style=""font-weight: bold;"">RES_Select_Repository</label>
            </div>
            <select id=""repositories"" name=""repositories"" size=""7"">
                <option value=""r-1234567889"">Repository Name 1 Example</option>
                <option value=""r-2234567889"">Repository Name 2 Example</option>
            </select>
            <div>
                <button id=""selectButton"" type=""button"" disabled>RES_Select</button>
            </div>
        </div>
        <div id=""copyright"" style=""margin: 30px; font-size: 8px;"">RES_Copyright</div>
    </div>
</body>

</html>";

        private const string ERROR_HTML_PAGE = @"<!DOCTYPE html>
<html>

<head>
    <meta charset=""UTF-8"" />
    <title></title>
    <style>
        body {
            font-family: ""Open Sans"", Helvetica, Arial, sans-serif;
            font-size: 14px;
            line-height: 0;
            color: #555;
            background-color: #f9f9f9;
            display: flex;
            justify-content: center;
            align-items: center;
            height: 100vh;
            margin: 0;
            text-align: center;
        }

        #container {
            border: 1px solid #e0e0e0;
            background: #fcfcfc;
            padding: 20px;
            border-radius: 4px;
        }
    </style>
    <script>
        function initData(data) {
            document.getElementById('messageText').textContent = data.resRepositoryNotFound;
            document.getElementById('copyright').textContent = data.resCopyright;
            return `Page initialized.`;
        }
    </script>
</head>

<body>
    <div>
        <div id=""container"">
            <div>
                <label id=""messageText"" for=""repositories"" style=""font-weight: bold;"">RES_Message</label>
            </div>
        </div>
        <div id=""copyright"" style=""margin: 30px; font-size: 8px;"">RES_Copyright</div>
    </div>
</body>

</html>";
        #endregion

        /// <summary>
        /// Begins the user login sequence.
        /// Prior to calling this function, subscribe to <see cref="OnLogin" /> in order to be notified when the user login sequence has completed.
        /// </summary>
        /// <remarks>
        /// The optional parameters allow a program caller to regulate which repo the user will log into.
        /// If acsHost is UNSPECIFIED, the embedded login form will use the production host.
        /// If customerID is UNSPECIFIED, the embedded login form will require the user to type in the cloud domain or customer ID as part of the login process.
        /// If repoId is SPECIFIED and the embedded login form negotiates a ticket for a repo which isn't repoID, the login response will be REJECTED and the user will be challenged to select the repository manually.
        /// If customerID is SPECIFIED but the user enters login credentials that don't correspond to the specified customerID, the login response will be rejected, forcing the user to authenticate again.
        /// If username is SPECIFIED but the user enters login credentials that don't correspond to the specified username, the login response will be rejected, forcing the user to authenticate again.
        /// </remarks>
        /// <param name="repositoryID">Optional. If provided, the login response will be rejected (and user will be challenged to select a repo) if repoId is not accessible.</param>
        /// <param name="customerID">Optional. If provided, initial display is filtered on repos from this customer. If not provided, user must enter their customer ID. If this value is provided, and the identity service doesn't authenticate login credentials that correspond to the specified customerID, login response will be rejected and the embedded login form will ask the user to typed credentials again.</param>
        /// <param name="username">Optional. If provided, login response will be rejected if the identity service doesn't authenticate login credentials that correspond to the specified username.</param>
        /// <param name="acsHost">Optional. If provided, uses this acs host address.</param>
        public async Task BeginSigninAsync(string repositoryID = null, string customerID = null, string username = null, string acsHost = null)
        {
            // The browser is created once on the first call and reused; later sign-ins only reset
            // state and navigate.
            if (webView2Control == null)
                webView2Control = await Utils.CreateWebViewComponentAsync(this, webView2Control_NavigationCompleted);
            // Cleared before navigating so a stale login cannot be reported or reused by the
            // repository selector while the new form loads.
            AcsLoginData = null;
            // Inputs are trimmed, so whitespace-only values become empty strings, which
            // DoesTokenMatchCredentials rejects; null means no constraint.
            _InitRepositoryID = repositoryID?.Trim();
            _InitCustomerID = customerID?.Trim();
            _InitUsername = username?.Trim();
            AcsEmbeddedLoginFormUri = CreateAcsEmbeddedLoginFormUri(acsHost, _InitCustomerID);
            // Setting Source starts navigation; NavigationCompleted drives the rest of the
            // sequence.
            webView2Control.Source = AcsEmbeddedLoginFormUri;
            // Unsubscribe first so repeated sign-ins leave exactly one handler attached and each
            // selection fires OnLogin once.
            webView2Control.CoreWebView2.WebMessageReceived -= CoreWebView2_WebMessageReceived;
            webView2Control.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
        }

        /// <summary>
        /// Receives the repository ID posted by the selector page; the page posts it as a JSON
        /// string, hence the deserialize step.
        /// </summary>
        private void CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            string result = e.WebMessageAsJson;
            Trace.WriteLine($"CoreWebView2_WebMessageReceived. Selected repositoryId: {result}");
            result = JsonConvert.DeserializeObject<string>(result);
            // Reorders the endpoint list in place so the chosen repository comes first; a false
            // result means the ID was not among them and the error page is shown instead of
            // logging in.
            if (Utils.SortRepositoriesSelectedRepositoryIdFirst(AcsLoginData.ServiceEndpoints.LfsEndpoints, result))
            {
                Trace.WriteLine($"LFLoginControl: Invoking OnLogin with UI selected repository.");
                OnLogin?.Invoke(this, new OnLoginEventArgs(AcsLoginData));
            }
            else
            {
                // No OnLogin is raised on this path, so the host keeps waiting until the user
                // signs in again.
                webView2Control.CoreWebView2.NavigateToString(ERROR_HTML_PAGE);
            }
        }

        /// <summary>
        /// Begins the sign-out sequence and clears all credentials from the current browser session.
        /// Prior to calling this function, subscribe to <see cref="OnSignout" /> in order to be notified when the sign-out sequence has been completed.
        /// </summary>
        /// <remarks>
        /// This method can only be called after <see cref="OnLoginEventArgs.AcsLoginData"/> has been returned in a AcsLoginData object.
        /// Sign-out may also be invoked by other means in which case AcsLoginData will be null.
        /// Callers able to let user's completely sign out should call <see cref="BeginSignoutAsync(Uri)"/> instead.
        /// </remarks>
        /// <exception cref="InvalidOperationException">If called before <see cref="OnLogin" /> fires <see cref="OnLoginEventArgs.AcsLoginData"/> containing signout endpoint.</exception>
        public Task BeginSignoutAsync()
        {
            // The no-argument overload needs an existing browser and reads the endpoint from
            // AcsLoginData; with no login yet it does nothing visible.
            if (webView2Control == null)
                throw new InvalidOperationException($"{nameof(BeginSigninAsync)}() must be called first.");
            BeginSignout(AcsLoginData?.ServiceEndpoints?.SignOutEndpoint);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Begins the sign-out sequence and clears all credentials from the current browser session.
        /// Prior to calling this function, subscribe to <see cref="OnSignout" /> in order to be notified when the sign-out sequence has been completed.
        /// </summary>
        /// <param name="signOutEndpoint">If provided does a sign out regardless of login state.</param>
        public async Task BeginSignoutAsync(Uri signOutEndpoint)
        {
            // A null endpoint returns without creating the browser or raising OnSignout.
            if (signOutEndpoint == null)
                return;
            if (webView2Control == null)
                webView2Control = await Utils.CreateWebViewComponentAsync(this, webView2Control_NavigationCompleted);
            BeginSignout(signOutEndpoint);
        }

        /// <summary>
        /// Shared by both public sign-out paths and by the forced sign-out after a credential
        /// mismatch.
        /// </summary>
        private void BeginSignout(Uri signOutEndpoint)
        {
            // Runs even when the endpoint is null, so preset customer ID and username never force
            // the next login.
            this.PreventAutoLogout();
            if (signOutEndpoint != null)
            {
                // Remembered so NavigationCompleted can recognise arrival at this URI and raise
                // OnSignout.
                this._SignOutEndpoint = signOutEndpoint;
                this.AcsLoginData = null;
                webView2Control.Source = signOutEndpoint;
            }
        }

        // Clears init parameters to prevent immediate auto-relogin
        private void PreventAutoLogout()
        {
            _InitCustomerID = null;
            _InitUsername = null;
        }

        #region Internal properties, and methods

        /// <summary>
        /// Control's web browser. Exposed internal for unit testing.
        /// </summary>
        internal WebView2 ControlWebBrowser => webView2Control;

        internal static Uri CreateAcsEmbeddedLoginFormUri(string acsHost, string customerID)
        {
            if (string.IsNullOrWhiteSpace(acsHost))
            {
                acsHost = LFLoginControl.AcsHost_Production;
            }
            string acsEmbeddedLoginFormUri = $"https://{acsHost}/Embedded";
            if (!string.IsNullOrWhiteSpace(customerID))
                acsEmbeddedLoginFormUri += $"?customerID={Uri.EscapeDataString(customerID)}";
            return new Uri(acsEmbeddedLoginFormUri);
        }

        /// <summary>
        /// Takes the text after the first "accounts." in the lowercased host; e.g.
        /// accounts.example.com gives example.com. Throws if the host has no "accounts." part, and
        /// the returned text assumes the host begins with it.
        /// </summary>
        internal static string GetCloudDomainFromSignOutEndpoint(Uri accountsUri)
        {
            var cloudDomain = accountsUri.Host.ToLowerInvariant();
            if (cloudDomain.IndexOf("accounts.") == -1)
            {
                throw new ArgumentOutOfRangeException(nameof(accountsUri));
            }
            else
            {
                return cloudDomain.Substring("accounts.".Length);
            }
        }

        /// <summary>
        /// async void event handler: exceptions outside the inner try are not observed by any
        /// caller.
        /// </summary>
        private async void webView2Control_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            Trace.WriteLine($"{nameof(webView2Control_NavigationCompleted)} to {webView2Control.Source}");
            // Sign-out completion: clears login, notifies the host, then returns to the login form
            // if one was ever opened, otherwise to a blank page.
            if (webView2Control.Source == _SignOutEndpoint)
            {
                AcsLoginData = null;
                Trace.WriteLine("LFLoginControl: Invoking OnSignout");
                OnSignout?.Invoke(this, new EventArgs());
                if (AcsEmbeddedLoginFormUri != null)
                    webView2Control.Source = AcsEmbeddedLoginFormUri;
                else
                    webView2Control.CoreWebView2.Navigate("about:blank");
            }
            else if (webView2Control.Source.AbsoluteUri == "about:blank")
            {
                Trace.TraceInformation($"InitDataInvokeScriptAsync returned {await InitDataInvokeScriptAsync(webView2Control, AcsLoginData)}.");
            }
            else
            {
                AcsLoginData loginResponse = null;
                try
                {
                    // Only the callback page exposes the login getter functions; other pages leave
                    // loginResponse null.
                    if (webView2Control.Source.AbsolutePath.ToLowerInvariant().Contains("embedded/callback"))
                    {
                        loginResponse = await GetLoginResponseWithInvokeScript(webView2Control);
                    }
                }
                catch (Exception exception)
                {
                    // Script or parsing failures are treated as no login yet rather than surfacing
                    // to the host.
                    Trace.TraceWarning($"{nameof(GetLoginResponseWithInvokeScript)}({webView2Control.Source}) Error: {exception.Message}");
                    loginResponse = null;
                }
                if (loginResponse != null)
                {

                    // A token for the wrong customer or user is signed out immediately so the form
                    // asks again.
                    if (!DoesTokenMatchCredentials(loginResponse, _InitCustomerID, _InitUsername))
                    {
                        Trace.WriteLine($"DoesTokenMatchCredentials is false. Force logout.");
                        BeginSignout(loginResponse.ServiceEndpoints?.SignOutEndpoint);
                    }
                    else
                    {
                        // Presets are dropped after a successful match so a later sign-in is not
                        // bound to them.
                        PreventAutoLogout();
                        AcsLoginData = loginResponse;
                        // A requested repository wins over the selector; if it is absent the error
                        // page is shown and OnLogin is not raised.
                        if (_InitRepositoryID != null)
                        {
                            if (Utils.SortRepositoriesSelectedRepositoryIdFirst(AcsLoginData.ServiceEndpoints.LfsEndpoints, _InitRepositoryID))
                            {
                                Trace.WriteLine($"LFLoginControl: Invoking OnLogin with preselected repository.");
                                OnLogin?.Invoke(this, new OnLoginEventArgs(AcsLoginData));
                            }
                            else
                            {
                                webView2Control.CoreWebView2.NavigateToString(ERROR_HTML_PAGE);
                            }
                        }
                        else if (AcsLoginData.ServiceEndpoints?.LfsEndpoints?.Count > 1)
                        {
                            // Super repos.
                            webView2Control.CoreWebView2.NavigateToString(REPOSITORY_SELECTOR_HTML_PAGE);
                        }
                        else
                        {
                            // No forced sign out
                            Trace.WriteLine($"LFLoginControl: Invoking OnLogin with default repository.");
                            OnLogin?.Invoke(this, new OnLoginEventArgs(AcsLoginData));
                        }
                    }
                }
                else if (await IsWaitingForUserCredentialsAsync(webView2Control))
                {
                    // Allow the Web page built-in sign in - purge input preset.
                    PreventAutoLogout();
                }
            }
        }

        /// <summary>
        /// Null presets impose no constraint; empty presets always fail. A null username in the
        /// token is accepted against any preset username, but customer ID must match exactly.
        /// </summary>
        internal static bool DoesTokenMatchCredentials(AcsLoginData acsLoginData, string initCustomerID, string initUsername)
        {
            // Reject on empty customer ID / username that were initially provided
            if (initCustomerID == string.Empty || initUsername == string.Empty)
            {
                return false;
            }
            // No mismatch if customerID and username wasn't provided
            if (initCustomerID != null && initCustomerID != acsLoginData.CustomerID)
            {
                return false;
            }
            if (initUsername != null && acsLoginData.Username != null && initUsername != acsLoginData.Username)
            {
                return false;
            }
            return true;
        }

        internal static async Task<bool> IsWaitingForUserCredentialsAsync(WebView2 webBrowser)
        {
            // Evaluates to the form name only when a form named loginForm exists; script errors
            // count as not waiting.
            const string script = @"document.forms['loginForm']?.name";
            try
            {
                return (await Utils.ExecuteScriptAsync(webBrowser, script)) == "loginForm";
            }
            catch
            {
                return false;
            }
        }

        internal static async Task<string> InitDataInvokeScriptAsync(WebView2 webBrowser, AcsLoginData acsLoginData)
        {
            try
            {
                var resourceContent = JsonConvert.SerializeObject(new
                {
                    resCopyright = $"© {DateTime.Now.Year} Obnevio",
                    resRepositoryNotFound = Resource.RepositoryNotFound,
                    resSelect = Resource.Select,
                    resSelectRepository = Resource.SelectRepository,
                    repositories = acsLoginData?.ServiceEndpoints?.LfsEndpoints?.Select(e => new { id = e.RepositoryId, name = e.DisplayName })?.ToArray()
                });
                return await Utils.ExecuteScriptAsync(webBrowser, $"initData({resourceContent})");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null unless both session key and customer ID are present and a SAML token is
        /// obtained; the order matters because the token request needs the cloud domain from the
        /// sign-out endpoint.
        /// </summary>
        internal static async Task<AcsLoginData> GetLoginResponseWithInvokeScript(WebView2 webBrowser)
        {
            string sessionKey = await Utils.ExecuteJavaScriptFunctionAsync(webBrowser, FUNC_NAME_sessionKey);
            if (!string.IsNullOrWhiteSpace(sessionKey))
            {
                string customerID = await Utils.ExecuteJavaScriptFunctionAsync(webBrowser, FUNC_NAME_customerID);
                if (string.IsNullOrWhiteSpace(customerID))
                {
                    Trace.TraceWarning($"{nameof(GetLoginResponseWithInvokeScript)} customerID is null");
                    return null;
                }
                string username = await Utils.ExecuteJavaScriptFunctionAsync(webBrowser, FUNC_NAME_username);
                string serviceEndpointsRaw = await Utils.ExecuteJavaScriptFunctionAsync(webBrowser, FUNC_NAME_serviceEndpoints);
                ServiceEndpoints serviceEndpoints = ServiceEndpoints.Create(serviceEndpointsRaw);
                // product ACS expects the cloud domain name
                string cloudDomain = GetCloudDomainFromSignOutEndpoint(serviceEndpoints.SignOutEndpoint);
                string samlToken = (await AcsUtils.GetSamlTokenAsync(sessionKey, cloudDomain))?.Token;
                if (string.IsNullOrWhiteSpace(samlToken))
                {
                    Trace.TraceWarning($"{nameof(GetLoginResponseWithInvokeScript)} samlToken is null");
                    return null;
                }
                return AcsLoginData.Create(samlToken, serviceEndpoints, customerID, username, sessionKey);
            }
            return null;
        }

        #endregion
    }
}
