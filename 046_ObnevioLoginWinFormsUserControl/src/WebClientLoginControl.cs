/*
 * A WinForms user control that shows a web client login page in WebView2 and, once the browser
 * holds a session, fetches a sharing key for the repository. InitAsync derives the URIs and
 * repository ID from a web client URL into WebClientLoginData and loads the login page. After each
 * navigation the page's cookies are read; when a session ID and an XSRF token are both present,
 * the page is blanked and those cookies are replayed in a POST to the document service to get the
 * key. The outcome, key or exception, is stored in WebClientLoginData and reported through
 * OnLogin.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obnevio.LoginWinFormsUserControl
{
    public class WebClientLoginControl : UserControl, IWebClientLoginControl
    {
        private WebView2 webView2Control;
        private IContainer components;

        public event OnWebClientLoginEventHandler OnLogin;

        public WebClientLoginData WebClientLoginData { get; private set; }

        public WebClientLoginControl()
        {
            InitializeComponent();
        }

        public async Task InitAsync(string waUrl)
        {
            // An existing WebView2 is reused; calling again only replaces the login data and
            // reloads the login page.
            this.webView2Control = webView2Control ?? await Utils.CreateWebViewComponentAsync(this, webView2Control_NavigationCompleted);
            this.WebClientLoginData = new WebClientLoginData(waUrl);
            webView2Control.Source = WebClientLoginData.WebClientEmbeddedLoginUri;
        }

        /// <summary>
        /// Runs after every completed navigation; HasAuth gates the key request, so pages shown
        /// before login leave everything unchanged.
        /// </summary>
        private async void webView2Control_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            var webClientCookie = new WebClientCookies();
            try
            {
                await webClientCookie.InitAsync(webView2Control, WebClientLoginData.RepositoryId);
                if (webClientCookie.HasAuth)
                {
                    Trace.WriteLine("Requesting SharingKey for repository " + WebClientLoginData.RepositoryId + "...");
                    webView2Control.CoreWebView2.Navigate("about:blank");

                    WebClientLoginData.SharingKey = await GetSharingKeyAsync(this.WebClientLoginData, webClientCookie);
                    WebClientLoginData.LoginError = null;
                    Trace.WriteLine("GetSharingKeyAsync success for repository " + WebClientLoginData.RepositoryId + ".");

                    OnLogin?.Invoke(this, new OnWebClientLoginEventArgs(WebClientLoginData));
                }
            }
            catch (Exception ex)
            {
                // A failure in cookie reading or the key request clears the key, stores the
                // exception and still raises OnLogin, so handlers must check LoginError.
                WebClientLoginData.SharingKey = null;
                WebClientLoginData.LoginError = ex;
                Trace.TraceError("GetSharingKeyAsync error: " + ex.Message);
                OnLogin?.Invoke(this, new OnWebClientLoginEventArgs(WebClientLoginData));
            }
        }

        private static async Task<string> GetSharingKeyAsync(WebClientLoginData webClientLoginData, WebClientLoginControl.WebClientCookies webClientCookie)
        {
            string url = $"{webClientLoginData.WebClientUri}DocumentService.ashx/GetOfficePluginParams?repo={webClientLoginData.RepositoryId}";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.CookieContainer = new CookieContainer();

            // Every cookie the browser held for the page URL is copied, not only the three picked
            // out by name.
            webClientCookie.Cookies.ForEach(r =>
            {
                request.CookieContainer.Add(r.ToSystemNetCookie());
            });

            // The XSRF token is sent as a header as well as a cookie; HasAuth has already ensured
            // it is not blank.
            request.Headers.Add("X-XSRF-TOKEN", webClientCookie.XSRF_TOKEN);
            request.Headers.Add("Lf-Repository", webClientLoginData.RepositoryId);

            using (var streamWriter = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false)))
            {
                // The body is {"rep":"<repository id>"}, written as UTF-8 without a byte order
                // mark.
                string requestJson = JsonConvert.SerializeObject(new { rep = webClientLoginData.RepositoryId });
                streamWriter.Write(requestJson);
            }

            // An error status makes GetResponseAsync throw a WebException, which reaches the catch
            // in the navigation handler.
            using (var response = await request.GetResponseAsync())
            using (var responseStream = response.GetResponseStream())
            {
                using (var streamReader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    var responseString = streamReader.ReadToEnd();
                    var responseObj = JsonConvert.DeserializeObject<WebClientLoginControl.SharingKeyResponse>(responseString);
                    var sharingKey = responseObj.d.SharingKey;

                    // Remove backend info after the first pipe
                    var pipeIndex = sharingKey.IndexOf('|');
                    // Example: "abc|xyz" keeps "abc"; a key that begins with a pipe becomes empty
                    // and is rejected below.
                    if (pipeIndex >= 0)
                    {
                        sharingKey = sharingKey.Substring(0, pipeIndex);
                    }

                    // Make sure we have a valid sharing key
                    if (string.IsNullOrEmpty(sharingKey))
                    {
                        throw new Exception("Unable to parse Web Client sharingKey.");
                    }
                    return sharingKey;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WebClientLoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "WebClientLoginControl";
            this.Size = new System.Drawing.Size(946, 506);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Matches the JSON shape {"d":{"CultureInfo":...,"SharingKey":...}}; only SharingKey is
        /// read.
        /// </summary>
        private class SharingKeyResponse
        {
            public D d { get; set; }
            public class D
            {
                public string CultureInfo { get; set; }
                public string SharingKey { get; set; }
            }
        }

        /// <summary>
        /// Snapshot of the browser's cookies for the current page, with three values picked out by
        /// name.
        /// </summary>
        private class WebClientCookies
        {
            public async Task InitAsync(WebView2 webView2Control, string repositoryId)
            {
                Url = webView2Control.Source;
                // Cookies are read for the control's current Source, so this has to follow a
                // completed navigation to the web client page.
                Cookies = await webView2Control.CoreWebView2.CookieManager.GetCookiesAsync(Url.AbsoluteUri);
                foreach (var cookie in Cookies)
                {
                    Trace.WriteLine("Cookie: " + cookie.Name);
                    // If two cookies share a name, the later one's value wins.
                    switch (cookie.Name)
                    {
                        case "ASP.NET_SessionId":
                            NET_SessionId = cookie.Value;
                            break;
                        case "XSRF-TOKEN":
                            XSRF_TOKEN = cookie.Value;
                            break;
                        case "LFAuth":
                            LFAuth = cookie.Value;
                            break;
                        default:
                            break;
                    }
                }
            }

            public Uri Url { get; set; }

            public List<CoreWebView2Cookie> Cookies { get; set; }
            public string NET_SessionId { get; set; }
            public string LFAuth { get; set; }
            public string XSRF_TOKEN { get; set; }

            /// <summary>
            /// LFAuth is recorded but not required: auth means a non-blank session ID and XSRF
            /// token.
            /// </summary>
            public bool HasAuth { get { return !string.IsNullOrWhiteSpace(NET_SessionId) && !string.IsNullOrWhiteSpace(XSRF_TOKEN); } }
        }
    }
}
