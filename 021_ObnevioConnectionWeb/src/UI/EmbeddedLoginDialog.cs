using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace Obnevio.Connection.Web.UI
{
    /// <summary>
    /// Single sign-on in an embedded browser: opens the sign-in site and, once the browser is back on
    /// the Web Access site of the repository, hands the browser's cookies to the web connection (OK).
    /// </summary>
    public class EmbeddedLoginDialog : Form
    {
        private readonly Uri webAccessUrl;
        private readonly string ssoSite;
        private WebView2 uxBrowser;

        public EmbeddedLoginDialog(string ssoSite, string webaccessUrl, string repository)
        {
            InitializeComponent();
            Uri service = new Uri(webaccessUrl);
            this.webAccessUrl = new Uri(string.Format("{0}/obnevio?repo={1}", service.GetLeftPart(UriPartial.Authority), repository));
            this.ssoSite = string.IsNullOrEmpty(ssoSite) ? this.webAccessUrl.AbsoluteUri : ssoSite;
            // Cookies of an earlier sign-in must not satisfy the check on the first page.
            CookieManager.ClearCookies(new Uri(this.ssoSite));
        }

        private void InitializeComponent()
        {
            this.uxBrowser = new WebView2();
            this.SuspendLayout();
            this.uxBrowser.Dock = DockStyle.Fill;
            this.uxBrowser.NavigationCompleted += OnNavigationCompleted;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.uxBrowser);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sign in";
            this.ResumeLayout(false);
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            await uxBrowser.EnsureCoreWebView2Async();
            uxBrowser.CoreWebView2.Navigate(ssoSite);
        }

        private async void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            Uri url = new Uri(uxBrowser.CoreWebView2.Source);
            // Done once the browser is on the repository's Web Access page again.
            if (string.Compare(url.Host, webAccessUrl.Host, true) == 0 &&
                url.AbsolutePath.StartsWith(webAccessUrl.AbsolutePath, StringComparison.OrdinalIgnoreCase) &&
                url.Query.StartsWith(webAccessUrl.Query, StringComparison.OrdinalIgnoreCase))
            {
                List<CoreWebView2Cookie> cookies = await uxBrowser.CoreWebView2.CookieManager.GetCookiesAsync(url.AbsoluteUri);
                CookieManager.SetCookieContainer(cookies);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
