/*
 * A WinForms user control that hosts a WebView2 browser, shows an embedded STS login form and
 * detects when a user has signed in. GetLfdsStsUriAsync resolves the STS and embedded form URIs
 * and records the repository and source application, and the sign-in, sign-out and cache methods
 * all call it first. After each page load a timer polls the page, calling injected JavaScript
 * functions for a SAML token and username; when a new token appears it builds LfdsLoginData,
 * caches credentials and raises OnSignin. Reaching the sign-out endpoint clears login data and
 * cache, raises OnSignout and reloads the login form, while about:blank is the idle page where
 * polling stops.
 */
using Obnevio.WebtoolsAgent;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obnevio.LoginWinFormsUserControl
{
    public class LfdsLoginControl : UserControl, ILfdsLoginControl
    {
        /// <summary>
        /// The Javascript function name to get user's SAML token info.
        /// </summary>
        internal const string FUNC_NAME_samlToken = "getSamlToken";

        /// <summary>
        /// The Javascript function name to get user's username.
        /// </summary>
        internal const string FUNC_NAME_username = "getUsername";

        internal const string LoginFormHTMLMarker = @"<form name=""loginForm""";

        // WebView2 control for LFDS login
        private WebView2 webView2Control;

        /// <summary>
        /// Assigned on repository login.
        /// </summary>
        private string _repositoryName;

        /// <summary>
        /// Source application name stored with cached credentials on sign-in; a default name is
        /// used when the caller passes null.
        /// </summary>
        private string _sourceApplication;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer starts disabled with its Tick handler wired here; BeginSigninAsync sets its
        /// interval and NavigationCompleted turns it on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // LfdsLoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "LfdsLoginControl";
            this.Size = new System.Drawing.Size(946, 506);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Raised after a successful user login to LFDS.
        /// </summary>
        public event OnLfdsSigninEventHandler OnSignin;
        public event OnSignoutEventHandler OnSignout;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Both are set by GetLfdsStsUriAsync: the embedded form URI is what the browser loads, and
        /// the STS URI keys the credential cache and the sign-out URL.
        /// </summary>
        public System.Uri LfdsStsEmbeddedLoginFormUri { get; private set; }
        public System.Uri LfdsStsUri { get; private set; }

        /// <summary>
        /// User login to LFDS.
        /// Auto assigned after a successful user login.
        /// </summary>
        public LfdsLoginData LfdsLoginData { get; private set; }

        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// Set by BeginSignoutAsync; NavigationCompleted compares the browser's Source with it to
        /// recognise that sign-out has finished.
        /// </summary>
        private Uri SignOutEndpoint { get; set; }

        public LfdsLoginControl()
        {
            InitializeComponent();
        }

        /// <param name="lfsHostName">Obnevio Server machine name or IP address.</param>
        /// <param name="repositoryName">Repository Name.</param>
        /// <exception cref="Exception">Thrown if failed to compose LfdsStsUri.</exception>
        public async Task<Uri> GetLfdsStsUriAsync(string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default)
        {
            // Only null is rejected here; an empty or whitespace name is passed on to the URL
            // lookup.
            if (lfsHostName == null)
            {
                throw new ArgumentOutOfRangeException("lfsHostName");
            }

            if (repositoryName == null)
            {
                throw new ArgumentOutOfRangeException("repositoryName");
            }

            // Kept so that a later successful sign-in caches credentials under this repository and
            // application.
            _repositoryName = repositoryName;
            _sourceApplication = sourceApplication ?? "Obnevio.LoginWinFormsUserControl";

            // Both URIs are overwritten on every call, so the most recent host and repository
            // decide which form, cache entry and sign-out URL the other methods use.
            var stsUris = await RepositoryAccessUtils.GetLfdsEmbeddedLoginUrlAsync(lfsHostName, lfsPort, isSecurePort, repositoryName, cancellationToken);
            this.LfdsStsEmbeddedLoginFormUri = stsUris.LfdsStsEmbeddedLoginUriBuilder;
            this.LfdsStsUri = stsUris.LfdsStsUri;

            System.Diagnostics.Trace.TraceInformation($"{nameof(this.LfdsStsEmbeddedLoginFormUri)}: {this.LfdsStsEmbeddedLoginFormUri}");

            return stsUris.LfdsStsUri;
        }

        /// <summary>
        /// Get cached credentials from WebtoolsAgent cache.
        /// Could be null if not cached.
        /// </summary>
        public async Task<CachedCredentials> GetCachedCredentialsAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default)
        {
            // The cached entries for the resolved STS are narrowed to the one whose repository
            // name matches case-insensitively; repositoryName cannot be null here because
            // GetLfdsStsUriAsync throws first, and null is returned when nothing matches.
            await GetLfdsStsUriAsync(lfsHostName, repositoryName, sourceApplication, lfsPort, isSecurePort, cancellationToken);

            if (LfdsStsUri == null)
            {
                return null;
            }
            return WebtoolsAgentUtils.GetCachedCredentials(LfdsStsUri).Where(r => repositoryName.Equals(r.AccountProperties?.RepositoryName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        public async Task ClearCachedCredentialsAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default)
        {
            // ClearCachedCredentials receives only the STS URI, not the repository name.
            await GetLfdsStsUriAsync(lfsHostName, repositoryName, sourceApplication, lfsPort, isSecurePort, cancellationToken);

            if (LfdsStsUri == null)
            {
                return;
            }
            WebtoolsAgentUtils.ClearCachedCredentials(LfdsStsUri);
        }

        /// <summary>
        /// Begin Obnevio LFDS repository login.
        /// The form will periodically poll to detect when a login has completed.
        /// </summary>
        /// <param name="lfsHostName">Obnevio Server machine name or IP address.</param>
        /// <param name="repositoryName">Repository Name.</param>
        /// <exception cref="Exception">Thrown if failed to compose LfdsStsUri.</exception>
        public async Task<Uri> BeginSigninAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default)
        {
            // The WebView2 is created on first use and then reused, with
            // webView2Control_NavigationCompleted attached to drive polling.
            this.webView2Control = this.webView2Control ?? await Utils.CreateWebViewComponentAsync(this, webView2Control_NavigationCompleted);
            await GetLfdsStsUriAsync(lfsHostName, repositoryName, sourceApplication, lfsPort, isSecurePort, cancellationToken);

            // Earlier login data is dropped before loading the form, so the first token read
            // afterwards counts as a change and raises OnSignin.
            this.LfdsLoginData = null;
            if (LfdsStsUri == null || LfdsStsEmbeddedLoginFormUri == null)
            {
                return null;
            }
            // The timer stays off until the form finishes loading; NavigationCompleted enables it,
            // after which it ticks every 500 ms.
            this.timer1.Interval = 500;
            this.timer1.Enabled = false;
            this.webView2Control.Source = LfdsStsEmbeddedLoginFormUri;

            return LfdsStsUri;
        }

        public async Task BeginSignoutAsync(
            string lfsHostName,
            string repositoryName,
            string sourceApplication,
            int? lfsPort = null,
            bool? isSecurePort = null,
            CancellationToken cancellationToken = default)
        {
            // Polling stops before the browser leaves the current page.
            this.timer1.Enabled = false;
            this.webView2Control = this.webView2Control ?? await Utils.CreateWebViewComponentAsync(this, webView2Control_NavigationCompleted);

            await GetLfdsStsUriAsync(lfsHostName, repositoryName, sourceApplication, lfsPort, isSecurePort, cancellationToken);

            // With a known STS host the browser goes to its sign-out URL and the cleanup happens
            // in NavigationCompleted; otherwise the browser is blanked and OnSignout is raised
            // right away.
            if (LfdsStsUri?.Host != null)
            {
                SignOutEndpoint = RepositoryAccessUtils.CreateLfdsWsignoutUrl(LfdsStsUri.Host);
                webView2Control.Source = SignOutEndpoint;
            }
            else
            {
                webView2Control.CoreWebView2.Navigate("about:blank");
                OnSignout?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event handler. Called by webView2Control's NavigationCompleted event.
        /// </summary>
        private void webView2Control_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            Trace.WriteLine($"{nameof(webView2Control_NavigationCompleted)} to {webView2Control.Source} ");

            // Sign-out finished: the timer stops, login data is cleared and OnSignout is raised,
            // then the cache is cleared and the login form reloaded so a new sign-in can start;
            // with no STS URI the browser is blanked instead.
            if (webView2Control.Source == SignOutEndpoint)
            {
                timer1.Enabled = false;
                this.LfdsLoginData = null;
                OnSignout?.Invoke(this, new EventArgs());

                // Clear Credential Cache
                if (LfdsStsUri != null)
                {
                    WebtoolsAgentUtils.ClearCachedCredentials(LfdsStsUri);
                    webView2Control.Source = LfdsStsEmbeddedLoginFormUri;
                }
                else
                {
                    webView2Control.CoreWebView2.Navigate("about:blank");
                }
                return;
            }

            // The blank page is the idle state after sign-in or sign-out, so polling stays off
            // there.
            if (webView2Control.Source.AbsoluteUri == "about:blank")
            {
                timer1.Enabled = false;
                return;
            }

            // Any other page may be the login form or the page shown after login, so polling
            // starts or continues.
            timer1.Enabled = true;
        }

        /// <summary>
        /// Timer event handler
        /// On completion of login cache the LfdsLoginData and credentials
        /// and raise the OnSignin event.
        /// </summary>
        private async void timer1_Tick(object sender, EventArgs e)
        {
            // stop the timer
            timer1.Enabled = false;
            // The timer is off while the async read runs so ticks cannot overlap; it is turned
            // back on when no login is found, and after a login the browser is blanked, whose
            // NavigationCompleted keeps it off.
            try
            {
                if (await GetPageLfdsLoginDataAsync() == null)
                {
                    timer1.Enabled = true;
                }
                else
                {
                    // clear the browser
                    webView2Control.CoreWebView2.Navigate("about:blank");
                }
            }
            catch (Exception ex)
            {
                // A script failure is logged and polling resumes on the next tick.
                timer1.Enabled = true;
                Trace.TraceWarning($"{nameof(timer1_Tick)}: {webView2Control.Source} Error {ex}");
            }
        }

        /// <summary>
        /// Gets the LFDS user credentials from the LFDS login form by querying the two
        /// injected methods, getSamlToken and a getUsername.
        /// </summary>
        /// <returns>A <see cref="LfdsLoginData"/> object containing LFDS user credentials
        /// or null if a login is not present.</returns>
        private async Task<LfdsLoginData> GetPageLfdsLoginDataAsync()
        {
            // A non-blank token and a non-null username are both needed; Create replaces a blank
            // page username with the email or display name claim, so a null username here means
            // neither claim was present.
            var lfdsLoginData = await GetLoginResponseWithInvokeScriptAsync();

            // See if there is a valid identity found in the form
            if (!string.IsNullOrWhiteSpace(lfdsLoginData?.SamlToken) && lfdsLoginData?.SamlToken != null && lfdsLoginData.Username != null)
            {
                // Check for change
                if (this.LfdsLoginData == null || this.LfdsLoginData.SamlToken != lfdsLoginData.SamlToken || this.LfdsLoginData.Username != lfdsLoginData.Username)
                {
                    // Only a token or username that differs from the stored one counts as a new
                    // sign-in; later ticks with the same values return the stored data without
                    // caching again or raising OnSignin.
                    this.LfdsLoginData = lfdsLoginData;

                    Trace.WriteLine($"Signin successful: {webView2Control.Source}");

                    if (LfdsStsUri != null)
                    {
                        // The cache entry uses the repository and source application recorded by
                        // GetLfdsStsUriAsync.
                        WebtoolsAgentUtils.CacheCredentials(LfdsStsUri, _sourceApplication, this.LfdsLoginData.SamlToken, _repositoryName, null);
                    }
                    OnSignin?.Invoke(this, new OnLfdsSigninEventArgs(this.LfdsLoginData));
                }
                return this.LfdsLoginData;
            }
            return null;
        }

        private async Task<LfdsLoginData> GetLoginResponseWithInvokeScriptAsync()
        {
            // getUsername is called only when the getSamlToken result passes Utils.IsSamlToken, so
            // a page without a login yields null and the timer keeps polling.
            string samlToken = await Utils.ExecuteJavaScriptFunctionAsync(webView2Control, FUNC_NAME_samlToken);
            if (Utils.IsSamlToken(samlToken))
            {
                string username = await Utils.ExecuteJavaScriptFunctionAsync(webView2Control, FUNC_NAME_username);
                return Obnevio.LoginWinFormsUserControl.LfdsLoginData.Create(samlToken, username);
            }

            return null;
        }
    }
}
