/*
 * Shows a sign-in site in an embedded browser and closes with DialogResult.OK once a login appears
 * complete. The constructor builds the expected web access URL from the given URL's authority plus
 * "/obnevio?repo=" and the repository. It then clears cookies for the start site and navigates
 * there. Each finished navigation reaches OnUrlNavigated, which, for a page that is not a sign-in
 * page and matches that URL's host, path and query prefix, reads the cookies and either hands them
 * to CookieManager or counts one more attempt. WndProc records a window close command so that
 * OnFormClosing exits the application only in that case.
 */
using System;
using System.Windows.Forms;
using System.Net;

namespace Obnevio.QuickFields.UI
{
    public partial class EmbeddedLoginDialog : Form
    {
        private Uri webAccessUrl;
        /// <summary>
        /// With a limit of 1 and a "&gt;=" test, the first matching navigation only raises the
        /// counter from 0 to 1, and the second matching navigation is accepted.
        /// </summary>
        private const int MaxAttemptCounter = 1;
        private int _attemptCounter;
        private bool _closedByXButtonOrAltF4;

        public EmbeddedLoginDialog(string ssoSite, string webaccessUrl, string repository)
        {
            InitializeComponent();
            this._attemptCounter = 0;

            Logger.Log(string.Format("EmbeddedLoginDialog: Constructor - {0}, {1}, {2}", ssoSite, webaccessUrl, repository));

            Uri temp = new Uri(webaccessUrl);
            this.webAccessUrl = new Uri(string.Format("{0}/obnevio?repo={1}", temp.GetLeftPart(UriPartial.Authority), repository));
            Logger.Log(string.Format("EmbeddedLoginDialog: WebAccessUrl - {0}", this.webAccessUrl));

            // With no sign-in site given, the browser starts on the built web access URL itself.
            if (string.IsNullOrEmpty(ssoSite))
            {
                ssoSite = this.webAccessUrl.AbsoluteUri;
            }

            CookieManager.ClearCookies(new Uri(ssoSite));
            acslfdsEmbeddedBrowser.Navigate(ssoSite);
        }

        const int SC_CLOSE = 0xF060;
        const int WM_SYSCOMMAND = 0x0112;

        protected override void WndProc(ref Message msg)
        {
            // The X button and Alt+F4 arrive as SC_CLOSE here, but this.Close() does not, so a
            // close after a successful login leaves the flag false.
            if (msg.Msg == WM_SYSCOMMAND)
            {
                if (msg.WParam.ToInt32() == SC_CLOSE)
                {
                    _closedByXButtonOrAltF4 = true;
                }
            }
            base.WndProc(ref msg);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Logger.Log("EmbeddedLoginDialog.OnFormClosing");

            // Exit the app only if the user clicks on the X button
            if (_closedByXButtonOrAltF4)
            {
                Application.Exit();
            }
        }

        private void OnUrlNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        private void OnUrlNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Logger.Log("EmbeddedLoginDialog.OnUrlNavigated: " + e.Url.AbsoluteUri);

            // Host and query are compared without case, and path and query need only start with
            // the expected values.
            if (!IsSignInPage() &&
                string.Compare(e.Url.Host, this.webAccessUrl.Host, true) == 0 &&
                e.Url.AbsolutePath.StartsWith(this.webAccessUrl.AbsolutePath, StringComparison.OrdinalIgnoreCase) &&
                e.Url.Query.StartsWith(this.webAccessUrl.Query, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Log("Check Cookies");
                CookieCollection cookieCollection = null;
                try
                {
                    cookieCollection = CookieManager.GetCookies(e.Url);
                }
                catch (Exception ex)
                {
                    // On failure the collection stays null, so both cookie checks are false and
                    // only the cloud check can pass.
                    Logger.Log(ex.ToString());
                }

                LogCookies(cookieCollection);

                // Somehow, QF does not get the auth cookie for on premise. But it works for Cloud. So we navigate twice if
                // WA is on premise.
                // For SSOSites other than WA auth, the ASP.NET_Session_Id cookie is preserved and the SSO site will likely
                // handle authentication for us, so no cookie hack is needed. See QF-3263.
                if ((IsLFAuth(cookieCollection) || IsAspSessionId(cookieCollection) || LoginManager.IsCloudEnvironment(e.Url)) && this._attemptCounter >= MaxAttemptCounter)
                {
                    this._attemptCounter = 0;
                    // DialogResult is set before Close so the code that showed the dialog reads
                    // OK.
                    this.DialogResult = DialogResult.OK;
                    // The collection can be null here if reading cookies failed and the cloud
                    // check passed.
                    CookieManager.SetCookieContainer(cookieCollection);
                    this.Close();
                }
                else
                {
                    // A matching page that fails the cookie test also counts, and the counter
                    // resets only on success.
                    this._attemptCounter++;
                }
            }
        }

        private bool IsLFDSMode(Uri uri)
        {
            return uri.AbsolutePath.StartsWith("/LFDS", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsSignInPage()
        {
            // Falls back to searching the raw HTML when no element has that id.
            bool value = (this.acslfdsEmbeddedBrowser.Document.GetElementById("LoginController") != null);
            if (!value)
            {
                value = this.acslfdsEmbeddedBrowser.DocumentText.Contains("LoginController");
            }

            Logger.Log("IsSignInPage: " + value);
            return value;
        }

        private bool IsLFAuth(CookieCollection cookieCollection)
        {
            return FindCookie(cookieCollection, "LFAuth");
        }

        private bool IsAspSessionId(CookieCollection cookieCollection)
        {
            return FindCookie(cookieCollection, "ASP.NET_SessionId");
        }


        private void LogCookies(CookieCollection cookieCollection)
        {
            if (cookieCollection == null)
            {
                return;
            }

            // Checking to see if the cookies are saved
            Logger.Log(string.Format("Cookie Count: {0}", cookieCollection.Count));
            for (int i = 0; i < cookieCollection.Count; ++i)
            {
                Cookie cookie = cookieCollection[i];
                Logger.Log(string.Format("Cookie: {0}", cookie.Name));
            }
        }

        private bool FindCookie(CookieCollection cookieCollection, string cookieName)
        {
            // A null or empty collection gives false, and names match without regard to case.
            if (cookieCollection != null && cookieCollection.Count > 0)
            {
                for (int i = 0; i < cookieCollection.Count; ++i)
                {
                    if (string.Compare(cookieCollection[i].Name,cookieName, true) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
