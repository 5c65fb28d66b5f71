namespace Obnevio.Connection.Web
{
    using Obnevio.BatchProcessor.Scanning.Logging;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;

    internal class LoginManager
    {
        /// <summary>
        /// Returns true with ssoSite set to the sign-in address, or true with alreadySignedIn when
        /// a 200 needs no directory sign-in. Returns false when a request fails or no decision is
        /// reached within two requests.
        /// </summary>
        static internal bool IsSSOEnabled(out string ssoSite, out bool alreadySignedIn)
        {
            ScanningLogger.Current.Debug($"SSO Check: {WebManager.WebServiceUrl}");
            Uri baseUri = new(WebManager.WebServiceUrl);
            string? repoUrl = $"{baseUri.GetLeftPart(UriPartial.Authority)}/obnevio/?repo={WebManager.Repository}";
            alreadySignedIn = false;
            bool isRedirect = true;
            short requestCount = 0; // Keep track of the number of requests. Should never have more than 2.
            ScanningLogger.Current.Debug($"SSO Check Repo URL: {repoUrl}");
            // The loop is bounded by requestCount only, because isRedirect never changes.
            while (isRedirect && requestCount < 2)
            {
                // Return a HttpWebResponse for the specified Uniform Resource Identifier (URI).
                // This will return a response of either 200, redirect (302), or no page with an error
                if (WebRequest.Create(repoUrl) is not HttpWebRequest r)
                {
                    ssoSite = string.Empty;
                    return false;
                }
                // By default we make GET requests. Nothing else should be required. Lots of useful
                // standard headers.
                r.Method = "GET";
                r.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");
                r.UnsafeAuthenticatedConnectionSharing = false;
                r.PreAuthenticate = false;
                r.UserAgent = "Obnevio Scanning";
                // Redirects must not be followed, so the 302 and its Location header can be
                // inspected here.
                r.AllowAutoRedirect = false;
                r.UseDefaultCredentials = false;
                requestCount++;
                HttpWebResponse? response = null;
                try
                {
                    // The shared container sends the session cookies and keeps any that this
                    // response sets.
                    r.CookieContainer = CookieManager.GetCookieContainer();
                    // Error statuses throw from GetResponse and end in the catch below, so only
                    // non-error statuses reach the switch.
                    response = r.GetResponse() as HttpWebResponse;
                }
                catch(Exception ex)
                {
                    ssoSite = string.Empty;
                    ScanningLogger.Current.HandleError(ex, "Error, not SSO");
                    return false;
                }
                using HttpWebResponse? ownedResponse = response;
                ScanningLogger.Current.Debug($"SSO Check Response Code: {response.StatusCode}");
                // We get a response of 302 Found if we are using SSO. We will complete the request
                // to the website and we will not have to login. We will also have the correct
                // cookies that are needed in a request.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Found:
                        if (response.Headers.AllKeys.Contains("Location"))
                        {
                            string l = response.Headers["Location"];

                            // If the location points to LFDS or WebSTS the server uses a directory server sign-in.
                            if (l.Contains("LFDS") || l.Contains("WebSTS"))
                            {
                                ssoSite = l;
                                return true;
                            }
                            else if (l.StartsWith("https") && repoUrl.StartsWith("http") &&
                                     string.Compare(l, 5, repoUrl, 4, l.Length - 5) == 0)
                            {
                                repoUrl = l;
                            }
                        }
                        // Without a recognised Location the same URL is requested again until the
                        // limit is reached.
                        continue;
                    case HttpStatusCode.OK: // We are signed into LF Repository 
                        // A 200 page carrying the LFDS flag means sign-in still has to go through
                        // repoUrl. Any other 200 means the cookies already authenticate.
                        if (SupportsLFDS(response))
                        {
                            ssoSite = repoUrl;
                            ScanningLogger.Current.Debug($"SSO Check: Supports LFDS");
                            alreadySignedIn = false;
                            return true;
                        }

                        alreadySignedIn = true;
                        ssoSite = string.Empty;
                        return true;
                    default: // There is a failure for some reason with a LF 9 deployment or not Obnevio deployment
                        continue;
                }
            }
            ssoSite = string.Empty;
            ScanningLogger.Current.Debug($"Not SSO");
            return false;
        }

        private static bool SupportsLFDS(HttpWebResponse response)
        {
            string body;
            // Only HTML bodies are read. The flag has to appear HTML-escaped and exactly as
            // written, with no space after the colon.
            if (response.ContentType.ToLowerInvariant().Contains("text/html"))
            {
                using Stream stream = response.GetResponseStream();
                body = new StreamReader(stream).ReadToEnd();
            }
            else
            {
                return false;
            }
            return !string.IsNullOrEmpty(body) && body.Contains(@"allowLFDSAuthentication&quot;:true");
        }
    }

}
