// Stand-in for the Edge WebView2 browser core (Microsoft.Web.WebView2.Core), the members the
// sign-in controls call. It renders nothing and runs no page script: a navigation only moves
// Source and completes (the WinForms control passes that on through its message loop), and a script is answered by ScriptHost, which the program hosting the
// control (or a test) sets to play the page; with no ScriptHost every script gives "null", as
// an undefined result does.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        /// <summary>Answers a script (the page's address, the script) with its JSON result.</summary>
        public static Func<Uri, string, string> ScriptHost { get; set; }

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        public string Source { get; private set; } = "about:blank";

        public CoreWebView2CookieManager CookieManager { get; } = new CoreWebView2CookieManager();

        public void Navigate(string uri)
        {
            Source = new Uri(uri).AbsoluteUri;
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs { IsSuccess = true });
        }

        public void NavigateToString(string htmlContent)
        {
            Navigate("about:blank");
        }

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            Func<Uri, string, string> host = ScriptHost;
            return Task.FromResult(host == null ? "null" : host(new Uri(Source), javaScript) ?? "null");
        }

        /// <summary>What a page's chrome.webview.postMessage(message) raises, the message as JSON.</summary>
        public void PostWebMessageFromPage(string webMessageAsJson)
        {
            WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs { Source = Source, WebMessageAsJson = webMessageAsJson });
        }
    }

    public class CoreWebView2Environment
    {
        public string UserDataFolder { get; private set; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            return Task.FromResult(new CoreWebView2Environment { UserDataFolder = userDataFolder });
        }
    }

    public class CoreWebView2EnvironmentOptions
    {
        public CoreWebView2EnvironmentOptions(string additionalBrowserArguments = null, string language = null, string targetCompatibleBrowserVersion = null,
            bool allowSingleSignOnUsingOSPrimaryAccount = false, List<CoreWebView2CustomSchemeRegistration> customSchemeRegistrations = null)
        {
            Language = language;
            AllowSingleSignOnUsingOSPrimaryAccount = allowSingleSignOnUsingOSPrimaryAccount;
        }

        public string Language { get; set; }

        public bool AllowSingleSignOnUsingOSPrimaryAccount { get; set; }
    }

    /// <summary>Named by the options' constructor; the stand-in serves no custom scheme.</summary>
    public class CoreWebView2CustomSchemeRegistration
    {
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        public string Source { get; internal set; }

        public string WebMessageAsJson { get; internal set; }
    }

    /// <summary>The browser's cookies: the ones added, given back for their domain.</summary>
    public class CoreWebView2CookieManager
    {
        private readonly List<CoreWebView2Cookie> cookies = new List<CoreWebView2Cookie>();

        public void AddOrUpdateCookie(CoreWebView2Cookie cookie)
        {
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
                cookies.Add(cookie);
            }
        }

        public CoreWebView2Cookie CreateCookie(string name, string value, string domain, string path)
        {
            return new CoreWebView2Cookie { Name = name, Value = value, Domain = domain, Path = path };
        }

        public Task<List<CoreWebView2Cookie>> GetCookiesAsync(string uri)
        {
            string host = new Uri(uri).Host;
            lock (cookies)
            {
                return Task.FromResult(cookies.FindAll(c => string.Equals(c.Domain, host, StringComparison.OrdinalIgnoreCase)));
            }
        }
    }

    public class CoreWebView2Cookie
    {
        public string Name { get; internal set; }

        public string Value { get; set; }

        public string Domain { get; internal set; }

        public string Path { get; internal set; }

        public System.Net.Cookie ToSystemNetCookie()
        {
            return new System.Net.Cookie(Name, Value, Path, Domain);
        }
    }
}
