using Obnevio.QuickFields.UI;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Supports login to WebSTS and other SSO servers
    /// </summary>
    internal class LoginManager
    {
        /// <summary>
        /// Determines if the rest services uri is on a hosted cloud environment
        /// </summary>
        /// <param name="uri">Uri of rest services</param>
        /// <returns></returns>
        internal static bool IsCloudEnvironment(Uri uri)
        {
            // Matches the host names anywhere in the full URI text, ignoring case, so a match in
            // the path or query also counts.
            if (uri != null)
            {
                var uriString = uri.ToString();

                if (String.IsNullOrWhiteSpace(uriString))
                    return false;

                var culture = CultureInfo.InvariantCulture;

                if ((culture.CompareInfo.IndexOf(uriString, "webaccess.scanvendor.example", CompareOptions.IgnoreCase) >= 0) ||
                    (culture.CompareInfo.IndexOf(uriString, ".clouddev.scanvendor.example", CompareOptions.IgnoreCase) >= 0) ||
                    (culture.CompareInfo.IndexOf(uriString, "cloudtest.scanvendor.example", CompareOptions.IgnoreCase) >= 0))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Determines if the rest services is using SSO
        /// </summary>
        /// <param name="webServiceUrl">Rest services URL</param>
        /// <param name="repository">Repostiory</param>
        /// <param name="ssoSite">Out parameter containing SSO url</param>
        /// <param name="alreadySignedIn">Out parameter set when the repository is already signed in</param>
        /// <returns>True if SSO/False otherwise</returns>
        internal static bool IsSSOEnabled(string webServiceUrl, string repository, out string ssoSite, out bool alreadySignedIn)
        {
            Logger.Log(string.Format("SSO Check: {0}", webServiceUrl));
            //Url has to be in the form: https://URL/obnevio?repo=REPOSITORY
            var webUri = new Uri(webServiceUrl);
            // The probe keeps only the scheme and authority, then adds "/obnevio/?repo=" and the
            // repository.
            var repoUrl = string.Format("{0}/obnevio/?repo={1}", webUri.GetLeftPart(UriPartial.Authority), repository);
            alreadySignedIn = false;
            bool retry = true;
            short tries = 0;
            Logger.Log(string.Format("SSO Check Repo URL: {0}", repoUrl));
            // At most two requests. The second only happens after an http to https redirect to the
            // same address.
            while (retry && tries < 2)
            {
                HttpWebRequest req;
                req = WebRequest.Create(repoUrl) as HttpWebRequest;
                req.Method = "GET";                    
                req.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");
                req.UnsafeAuthenticatedConnectionSharing = false;
                req.PreAuthenticate = false;
                req.UserAgent = "Obnevio Scanning";
                // Redirects are not followed, so the 302 Location header can be inspected.
                req.AllowAutoRedirect = false;                    
                req.UseDefaultCredentials = false;
                tries++;
                HttpWebResponse response = null;
                try
                {
                    // Sends cookies from the shared container, so a repository that is already
                    // signed in answers 200.
                    req.CookieContainer = CookieManager.GetCookieContainer();
                    response = req.GetResponse() as HttpWebResponse;
                }
                catch
                {
                    // Any exception means not SSO, including error statuses, which HttpWebRequest
                    // raises as WebException.
                    ssoSite = String.Empty;
                    Logger.Log(string.Format("Error, not SSO"));
                    // Error in the rest services, so return false
                    return false;
                }
                Logger.Log(string.Format("SSO Check Response Code: {0}", response.StatusCode));
                using (response)
                if (response.StatusCode == HttpStatusCode.Found)
                {
                    //If the repository isn't found AND are not authenticated moved temporarily will redirect to WebSTS
                    //WebSTS url will have LFDS in the query
                    //We can't check the specific status code of 401 because HTTPWebRequest will use this property to begin pre-authenticating.
                    if (response.Headers.AllKeys.Contains("Location"))
                    {
                        var location = response.Headers["Location"];
                        Logger.Log(string.Format("SSO Check Response Location: {0}", location));
                        // A Location containing LFDS or WebSTS is taken as the SSO login page.
                        if (location.Contains("LFDS")
                            || location.Contains("WebSTS"))
                        {
                            ssoSite = location;
                            return true;
                        }
                        else if ((location.StartsWith("https")) && (repoUrl.StartsWith("http")) &&
                            (string.Compare(location, 5, repoUrl, 4, location.Length - 5) == 0))
                        {
                            Logger.Log(string.Format("Redirect: {0}, {1}", repoUrl, location));
                            repoUrl = location;
                        }
                    }
                }
                else if (response.StatusCode == HttpStatusCode.OK) //No redirect to webSTS had an HTTP Response OK
                {
                    // A 200 whose HTML lacks "LFDS()" is a login page at the repository itself. A
                    // 200 whose HTML contains it means the session is already signed in.
                    if (!SupportsLFDS(response))
                    {
                        //Direct request to the repository gave back a login page
                        ssoSite = repoUrl;
                        Logger.Log(string.Format("SSO Check: Supports LFDS"));

                        alreadySignedIn = false;
                        return true;
                    }
                    else
                    {
                        alreadySignedIn = true;
                        ssoSite = String.Empty;
                        return true;
                    }
                }
            }
            // Reached after two unresolved redirects, or on any status other than 302 or 200.
            ssoSite = String.Empty;
            Logger.Log(string.Format("Not SSO"));
            return false;
        }

        /// <summary>
        /// Launches the WebSTS login to support SSO on LFDS repositories
        /// </summary>
        /// <param name="url">Rest services URL</param>
        /// <param name="repository">Repository</param>
        /// <returns>True on success</returns>
        internal static bool Login(string url, string repository)
        {
            string ssoSite;
            bool alreadySignedIn;
            // The result is ignored. When not already signed in, the dialog opens with ssoSite,
            // which is empty if no SSO was detected.
            IsSSOEnabled(url, repository, out ssoSite, out alreadySignedIn);
            if (alreadySignedIn)
                return true;
            using (var loginDlg = new EmbeddedLoginDialog(ssoSite, url, repository))
            {
                loginDlg.Icon = Resources.QuickFields;
                loginDlg.TopMost = true;
                // Only an OK result counts as a successful login.
                if (loginDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines via presence of LFDS javascript function whether site supports
        /// LFDS or not
        /// </summary>
        /// <param name="response">HTTP Response</param>
        /// <returns>True if LFDS supported</returns>
        private static bool SupportsLFDS(HttpWebResponse response)
        {
            // Only HTML bodies are read; the marker is the literal text "LFDS()".
            if (response.ContentType.ToLowerInvariant().Contains("text/html"))
            {
                string htmlContent;
                using (var reader = new StreamReader(response.GetResponseStream()))
                    htmlContent = reader.ReadToEnd();
                if (!string.IsNullOrEmpty(htmlContent))
                {
                    return htmlContent.Contains("LFDS()");
                }
            }
            return false;
        }
    }
}
