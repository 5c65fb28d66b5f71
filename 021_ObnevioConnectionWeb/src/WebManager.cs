/*
 * Holds the process-wide state of one web scanning connection in static fields and sets it up
 * through RegisterWebConnection. The property bag is copied into those fields, TLS 1.2 and 1.3
 * flags are added, the user may be asked to trust the host, and the server is negotiated with. A
 * login follows when the negotiation reports that one is needed, and a factory wrapping the
 * resulting connection info is returned. After a successful setup the code hooks application
 * shutdown and starts a two-minute keep-alive timer. Shutdown stops that timer and logs out, and
 * AddOperationCall accumulates call statistics.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Scanning.Logging;
using Obnevio.Collections;
using Obnevio.Connection.Web.Properties;
using Obnevio.Connection.Web.UI;
using Obnevio.Connection.Web.WebAccess;
using Obnevio.UI;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Provide methods and properties related to Web Scanning connection management
    /// </summary>
    public static class WebManager
    {
        internal static string WebServiceUrl;
        internal static ICredentials Credentials;
        internal static string User;
        internal static string Repository;
        internal static string SharingKey;
        internal static CookieContainer Cookies = new CookieContainer();
        private static CookieContainer _cookieContainer = new CookieContainer();

        internal static bool PreAuthenticate = true;
        internal static bool UseDefaultCredentials = true;
        internal static Encoding Encoding = Encoding.UTF8;
        internal static bool UseEncryption = false;
        internal static bool UseCompression = false;
        internal static string AuthenticationKey = string.Empty;
        internal static int CachedEntry = -1;

        internal static WebConnectionInfo ConnectionInformation;

        internal static ScanningDateTimeInfo ServerLocaleInfo = null;
        internal static bool? IsDifferentCalendar = null;

        /// <summary>
        /// Challenge response provider interface.  
        /// </summary>
        public static IChallengeProvider ChallengeProvider;

        #region Cached Values
        /// <summary>
        /// Replaced by every InitializeWebConnection call with whatever Negotiate returned,
        /// including null.
        /// </summary>
        internal static ScanningNegotiationResult ScanningNegotiationResult = null;
        #endregion

        #region Statistics
        /// <summary>
        /// TotalCalls and TotalTime are changed with Interlocked. The longest-call pair is replaced
        /// only when a strictly longer time arrives, so a tie keeps the first method's name.
        /// </summary>
        internal static long TotalCalls;
        internal static long TotalTime;
        internal static long LongestCallTime;
        internal static string LongestCallName;
        #endregion
        #region Fields
        /// <summary>
        /// Null means no keep-alive is running. It is cleared when a ping fails or the application
        /// shuts down, so a later successful initialization can start a new timer.
        /// </summary>
        internal static System.Threading.Timer KeepAliveTimer;
        static object _lock = new object();

        /// <summary>
        /// 120000 ms is two minutes, used as both the first due time and the period.
        /// </summary>
        private const int KEEPALIVEINTERVAL = 120000;
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes and registers the Represents a connection to a Web Scanning instance
        /// </summary>
        /// <param name="applicationFactory">Represents the factory for the application component</param>
        /// <param name="properties">Collection of properties to parameterize the connection with</param>
        /// <returns>Returns an IConnectionManager for use by the application to manage the current connection</returns>
        /// <exception cref="UnauthorizedAccessException">Throws a UnauthorizedAccessException if the Host requesting the Web Scanning connection is not considered 'Trusted'</exception>
        public static IConnectionFactory RegisterWebConnection(IConnectionFactory applicationFactory, PropertyBag properties)
        {
            // Read before initialization, so the mode is already set even when the connection
            // attempt fails.
            IsStandardMode = (bool)properties["StandardMode"];
            
            // A failed negotiation or a missing user gives null here. An untrusted host or a
            // missing repository throws out of this call instead.
            if (!InitializeWebConnection(properties))
            {
                return null;
            }
            
            return new WebConnectionFactory(applicationFactory, ConnectionInformation);
        }
        #endregion

        #region Keep Alive

        /// <summary>
        /// Timer callback. Any exception from the ping disposes the timer and stops all further
        /// pings, and nothing is logged.
        /// </summary>
        private static void KeepAlive(object state)
        {
            try
            {
                using (IWebAccessService webAccessService = WebAccessServiceBase.Create())
                {
                    webAccessService.KeepAlive();
                }
            }
            catch (Exception)
            {
                if (KeepAliveTimer != null)
                {
                    KeepAliveTimer.Dispose();
                    KeepAliveTimer = null;
                }
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns false when negotiation fails or no usable user results. The trust check,
        /// negotiation, optional login, latency prompt, locale and user steps run in that order
        /// before the shutdown hook and timer are set up.
        /// </summary>
        private static bool InitializeWebConnection(PropertyBag propBag)
        {
            ProcessProperties(propBag);

            //Make sure we use TLS 1.2.  Probably a no-op, but if we end up on a machine
            //that doesn't have it on by default (like Windows 7 or Server 2008 R2), this will ensure that we
            //handle that correctly
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            WebConnectionInfo connectionInfo = new WebConnectionInfo(WebServiceUrl);

            connectionInfo.Profile = new ConnectionProfile(WebServiceUrl, Repository);

            ConnectionInformation = connectionInfo;

            ScanningNegotiationProperties negotiationProperties = new ScanningNegotiationProperties();

            negotiationProperties.SharingKey = SharingKey;
            negotiationProperties.User = User;
            // An empty or absent user selects Windows authentication. User keeps its value from an
            // earlier call when the property bag has no "User" key.
            negotiationProperties.Options = string.IsNullOrEmpty(User) ? ScanningNegotiationFlags.WindowsAuthentication : ScanningNegotiationFlags.LFScanningUserAuthentication;

            // The Uri constructor throws for a null or non-absolute URL, and it does so before any
            // dialog or network call.
            Uri uri = new Uri(WebServiceUrl);

            // Guarantees the Contains and Add calls below never run on a null collection.
            if (Settings.Default.TrustedDomains == null)
            {
                Settings.Default.TrustedDomains = new StringCollection();
            }
            //Check to see if we should check for domain trust (in non SSO scenarios)
            if (Settings.Default.CheckTrustedDomains && !Settings.Default.TrustedDomains.Contains(uri.AbsoluteUri))
            {
                // The dialog appears only when checking is enabled and this exact absolute URI is
                // not stored yet. The match is on the full URI, so another path on the same host
                // asks again.
                if (!ValidateHost(uri))
                {
                    // The thrown exception carries a "silent" entry in its Data dictionary.
                    var webEx = new UnauthorizedAccessException(string.Format(Resources.NotTrusted, uri.Host))
                    {
                        Data = { ["silent"] = true }
                    };
                    throw webEx;
                }

                // Stored and saved only after the user accepts, so later sessions skip the dialog
                // for this URI.
                Settings.Default.TrustedDomains.Add(uri.AbsoluteUri);
                Settings.Default.Save();
            }

            ScanningDateTimeInfo locale = null;

            DateTime serverStart;
            DateTime serverEnd;
            using (IWebAccessService server = WebAccessServiceBase.Create())
            {
                // The UTC times taken just before and just after Negotiate bracket the call, for
                // the latency check further down.
                serverStart = DateTime.UtcNow;

                ScanningLogger.Current.Debug("Before Negotiate Call", "InitializeWebConnection");
                ScanningNegotiationResult = server.Negotiate(negotiationProperties);
                
                serverEnd = DateTime.UtcNow;

                // A null result leaves locale null and is turned into a false return by the check
                // below.
                if (ScanningNegotiationResult != null)
                {
                    ScanningLogger.Current.Debug($"After Negotiate Call: {ScanningNegotiationResult != null}", nameof(InitializeWebConnection));
                    ScanningLogger.Current.Debug($"Locale result: {ScanningNegotiationResult != null && ScanningNegotiationResult.ServerLocale != null}", nameof(InitializeWebConnection));

                    locale = ScanningNegotiationResult.ServerLocale;
                }
            }

            ScanningLogger.Current.Debug("Result check", nameof(InitializeWebConnection));
            if (ScanningNegotiationResult == null || !ScanningNegotiationResult.Success)
            {
                return false;
            }

            ScanningLogger.Current.Debug("Repo check", nameof(InitializeWebConnection));
            // A missing repository is reported as an exception, not as a false return.
            if ((ScanningNegotiationResult.Results & ScanningNegotiationResults.RepositoryFound) != ScanningNegotiationResults.RepositoryFound)
            {
                throw new InvalidOperationException(string.Format(Resources.RepositoryNotFound, Repository));
            }

            if ((ScanningNegotiationResult.Results & ScanningNegotiationResults.LoginRequired) == ScanningNegotiationResults.LoginRequired ||
                string.IsNullOrEmpty(ScanningNegotiationResult.AuthenticatedUser))
            {
                // The key is overwritten only when the server flags one. Otherwise it keeps any
                // earlier value, which starts out empty.
                if ((ScanningNegotiationResult.Results & ScanningNegotiationResults.AuthenticationKeyGiven) == ScanningNegotiationResults.AuthenticationKeyGiven)
                {
                    AuthenticationKey = ScanningNegotiationResult.AuthenticationKey;
                }

                ScanningLogger.Current.Debug($"Before Login: {string.IsNullOrEmpty(ScanningNegotiationResult.AuthenticatedUser)}", nameof(InitializeWebConnection));

                using (IWebAccessService webAccessService = WebAccessServiceBase.Create())
                {
                    // Login's return value becomes the profile user. The locale from
                    // GetDateTimeInfo replaces the one from negotiation, even when it is null.
                    connectionInfo.Profile.User = webAccessService.Login(connectionInfo.Profile);
                    locale = webAccessService.GetDateTimeInfo();
                }
            }
            

            //Guard against the case where the server startup was painfully slow (but not enough to be a problem)
            if (ScanningNegotiationResult.Timestamp > serverStart)
            {
                //If the latency between the client and the server (in the call response) is seriously slow, this gets us
                //through in those network conditions
                if ((serverEnd - ScanningNegotiationResult.Timestamp).TotalMilliseconds > 100 && !Settings.Default.OptimizeForInternetConnections && !Settings.Default.AskedToOptimizeForInternet)
                {
                    // Example: the call starts at client time .000, the server stamps .050 and the
                    // reply ends at .200. The 150 ms gap is over 100, so the prompt is shown if
                    // neither setting is already set.
                    string s = Resources.OptimizeForInternet;

                    if (RtlMessageBox.Show(
                        BPManager.Instance.MainForm,
                        s,
                        "Obnevio Scanning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Settings.Default.OptimizeForInternetConnections = true;
                    }
                    // Set whatever the answer, so the question is asked at most once per saved
                    // settings.
                    Settings.Default.AskedToOptimizeForInternet = true;
                    Settings.Default.Save();
                }
            }


            // A non-empty user from negotiation overrides whatever Login returned.
            if (!string.IsNullOrEmpty(ScanningNegotiationResult.AuthenticatedUser))
            {
                connectionInfo.Profile.User = ScanningNegotiationResult.AuthenticatedUser;
            }

            // A null locale keeps the previously stored server locale.
            if (locale != null)
            {
                ServerLocaleInfo = locale;
            }

            // Returning here skips the shutdown hook and the keep-alive timer.
            if (!connectionInfo.Profile.WindowsAuthentication && string.IsNullOrEmpty(connectionInfo.Profile.User))
            {
                return false;
            }

            //Attach an application shutdown event so we can make the connection go away when it shuts down
            //(log people out)
            BPManager.Application.AfterShutdown += Application_AfterShutdown;

            // Created only when none is running, so repeated successful initializations do not
            // stack timers.
            if (KeepAliveTimer == null)
            {
                KeepAliveTimer = new System.Threading.Timer(KeepAlive, null, KEEPALIVEINTERVAL, KEEPALIVEINTERVAL);
            }

            return true;
        }

        /// <summary>
        /// Set from the "StandardMode" property at registration.
        /// </summary>
        internal static bool IsStandardMode = false;

        private static string FormatChallengeString(string p)
        {
            return String.Empty;
        }

        /// <summary>
        /// Builds a sign-in URL whose originalPathAndQuery value is itself a percent-encoded path
        /// and query, with values nested inside it encoded again. For example "%252f" decodes once
        /// to "%2f" and twice to "/". The arguments are inserted without any escaping.
        /// </summary>
        internal static string CreateSSOUrl(string lfdsMachine, string lfdsPath, string lfsServer, string repositoryName, string realm)
        {
            // The "ss" specifier writes seconds with a leading zero, so 9 seconds becomes ":09Z".
            string nowTime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // The timestamp goes into the wct parameter. "%2bLFDS" decodes to "+LFDS" appended to
            // the realm.
            return $"https://{lfdsMachine}/{lfdsPath}/Login?originalPathAndQuery=%2f{lfdsPath}%2f%3fwa%3dwsignin1.0%26wtrealm%3dhttps%253a%252f%252f{lfsServer}%252fobnevio%252f%26wctx%3drm%253d1%2526id%253dpassive%2526ru%253d%25252fobnevio%25252fLFDS%25252fLogin.aspx%25253frepo%25253d{repositoryName}%252526destPage%25253d%25252fbrowse.aspx%26wct%3d{nowTime}%26whr%3durn%253aobnevio%253alfdsdb%253a{realm}%2bLFDS%26repo%3d{repositoryName}%26destPage%3d%252fbrowse.aspx";
        }

        /// <summary>
        /// Any dialog result other than Yes, including closing the window, counts as not trusted.
        /// </summary>
        private static bool ValidateHost(Uri uri)
        {
            using (HostValidation form = new HostValidation())
            {
                form.Icon = Resources.LFScanning;
                form.Url = uri.AbsoluteUri;
                form.StartPosition = FormStartPosition.CenterScreen;
                return form.ShowDialog() == DialogResult.Yes;
            }
        }

        /// <summary>
        /// "Repository" and "Url" are cast unconditionally. "User" and "SessionId" are optional,
        /// and when absent their fields keep values from any earlier call.
        /// </summary>
        private static void ProcessProperties(PropertyBag properties)
        {
            Repository = (string)properties["Repository"];
            WebServiceUrl = (string)properties["Url"];
            if (properties.ContainsKey("User"))
            {
                User = (string)properties["User"];
            }
            if (properties.ContainsKey("SessionId"))
            {
                SharingKey = (string)properties["SessionId"];
            }

        }

        /// <summary>
        /// The timer is disposed before logging out so that no further keep-alive is scheduled
        /// after the logout. An exception from Logout leaves this handler.
        /// </summary>
        private static void Application_AfterShutdown(object sender, EventArgs e)
        {
            if (KeepAliveTimer != null)
            {
                KeepAliveTimer.Dispose();
                KeepAliveTimer = null;
            }
            using (IWebAccessService webAccessService = WebAccessServiceBase.Create())
            {
                webAccessService.Logout();
            }
        }
        #endregion

        #region Helper Methods
        internal static void FormatUrl(string urlBase)
        {
            if (!urlBase.EndsWith("/"))
            {
                urlBase += "/";
            }
            urlBase += "App_Services/ScanningService.asmx";
            WebServiceUrl = urlBase;
        }

        internal static void AddOperationCall(string method, long time)
        {
            Interlocked.Increment(ref TotalCalls);
            Interlocked.Add(ref TotalTime, time);
            if (LongestCallTime < time)
            {
                LongestCallName = method;
                LongestCallTime = time;
            }
        }

        /// <summary>
        /// True only when the instance and its main form exist and the form is not disposed. Any
        /// exception is logged and gives false.
        /// </summary>
        internal static bool IsMainWindowHandleValid()
        {
            try
            {
                if (BPManager.Instance != null && BPManager.Instance.MainForm != null)
                    return !BPManager.Instance.MainForm.IsDisposed;
            }
            catch (Exception e)
            {
                ScanningLogger.Current.HandleError(e);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// A content type that is not HTML gives false without reading the body. Otherwise the
        /// whole body is read and searched for the literal "LFDS()".
        /// </summary>
        private static bool SupportsLFDS(HttpWebResponse response)
        {
            if (!response.ContentType.ToLowerInvariant().Contains("text/html"))
            {
                return false;
            }
            string result;
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream);
                result = reader.ReadToEnd();

            }
            return result != null && !string.IsNullOrEmpty(result) && result.Contains("LFDS()");
        }
    }
}
