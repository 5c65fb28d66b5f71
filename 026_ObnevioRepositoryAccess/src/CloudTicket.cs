using Obnevio.HttpClient;
using Obnevio.SecurityTokenService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A security ticket that is based on an ACS session key.
    /// </summary>
    [Serializable]
    public class CloudTicket : ITicket
    {
        // Private data members
        private const string DEFAULT_ACS_SERVER = "acs.cloud.example";
        /// <summary>
        /// Cached SAML token; set only after a successful fetch, so a failed request leaves it null
        /// and the next call retries.
        /// </summary>
        private string m_Saml;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private CloudTicket()
        {
        }

        /// <summary>
        /// Create a security ticket from an ACS session key.
        /// </summary>
        /// <param name="sessionKey">ACS Session Key</param>
        /// <param name="endpoint">URI where /getsecuritytoken can be appended</param>
        /// <exception cref="ArgumentNullException">parameter is null</exception>
        public CloudTicket(string sessionKey, Uri endpoint)
        {
            // Both values are required because every later request is built from them; a relative
            // endpoint has no host or port to connect to.
            if (sessionKey == null)
            {
                throw new ArgumentNullException("sessionKey");
            }
            if (endpoint == null)
            {
                throw new ArgumentNullException("endpoint");
            }
            if (!endpoint.IsAbsoluteUri)
            {
                throw new ArgumentException("The endpoint must be an absolute URI.", "endpoint");
            }

            this.SessionKey = sessionKey;
            this.Endpoint = endpoint;
        }

        /// <summary>
        /// The session key to use when getting the SAML token.
        /// </summary>
        public string SessionKey { get; private set; }

        /// <summary>
        /// URI where /getsecuritytoken can be appended.
        /// </summary>
        public Uri Endpoint { get; private set; }

        /// <summary>
        /// Gets a SAML token from ACS for the specified session key.
        /// </summary>
        /// <returns>A string representing a SAML token.</returns>
        /// <exception cref="CloudSessionException">if a failure occurred while getting the SAML token.</exception>
        public string GetSamlToken()
        {
            // Only the first call goes to the server; later calls and later serializations reuse
            // this token even if the session has since been cancelled.
            if (m_Saml != null)
            {
                return m_Saml;
            }

            using (HttpConnection connection = new HttpConnection())
            {
                connection.Server = Endpoint.Host;
                connection.Port = Endpoint.Port;
                // Only an exact "https" scheme turns TLS on; any other scheme falls back to a
                // plain connection.
                connection.IsSecure = (Endpoint.Scheme == Uri.UriSchemeHttps);

                // Trimming the slash keeps a base path with a trailing slash from doubling it, so
                // "/ACS/" and "/ACS" both give "/ACS/getsecuritytoken".
                HttpUrl url = new HttpUrl(Endpoint.AbsolutePath.TrimEnd('/') + "/getsecuritytoken");
                using (HttpRequest request = connection.CreateRequest(url.ToUrlString()))
                {
                    request.Method = "GET";
                    request.Accept = "text/plain";

                    ((IDictionary<string, object>)request.Headers).Add("X-Lf-Acs-SessionKey", SessionKey);

                    using (HttpResponse result = request.SendRequest())
                    {
                        // Only 200 counts as success here; a 204 or any redirect is treated as a
                        // failure.
                        if ((int)result.StatusCode != 200)
                        {
                            CloudSessionException ex = new CloudSessionException("Failed to retrieve SAML token from the provided session key.");
                            ex.Data.Add("StatusCode", (int)result.StatusCode);
                            string tmpString;
                            // The request id is copied only when the server sent one, so callers
                            // must not expect it in Data.
                            if (result.Headers.TryGetValue("X-Request-Id", out tmpString))
                            {
                                ex.Data.Add("X-Request-Id", tmpString);
                            }

                            throw ex;
                        }

                        // The whole body is taken as the token text with no trimming, so any
                        // trailing newline from the server stays in the token.
                        using (StreamReader reader = new StreamReader(result.GetResponseStream()))
                        {
                            m_Saml = reader.ReadToEnd();
                            return m_Saml;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel the session on ACS.
        /// </summary>
        /// <exception cref="CloudSessionException"></exception>
        public void CancelSession()
        {
            // Each call opens its own connection and never touches the cached SAML token.
            using (HttpConnection connection = new HttpConnection())
            {
                connection.Server = Endpoint.Host;
                connection.Port = Endpoint.Port;
                connection.IsSecure = (Endpoint.Scheme == Uri.UriSchemeHttps);

                HttpUrl url = new HttpUrl(Endpoint.AbsolutePath.TrimEnd('/') + "/cancelsession");
                using (HttpRequest request = connection.CreateRequest(url.ToUrlString()))
                {
                    request.Method = "POST";
                    request.Accept = "text/plain";

                    ((IDictionary<string, object>)request.Headers).Add("X-Lf-Acs-SessionKey", SessionKey);

                    using (HttpResponse result = request.SendRequest())
                    {
                        // A cancel may answer with or without a body, so both 200 and 204 are
                        // accepted.
                        if ((int)result.StatusCode != 200 && (int)result.StatusCode != 204)
                        {
                            CloudSessionException ex = new CloudSessionException("Failed to cancel ACS session.");
                            ex.Data.Add("StatusCode", (int)result.StatusCode);
                            string tmpString;
                            if (result.Headers.TryGetValue("X-Request-Id", out tmpString))
                            {
                                ex.Data.Add("X-Request-Id", tmpString);
                            }

                            throw ex;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether or not the ticket can be serialized in the specified format.
        /// </summary>
        /// <param name="format">The format to check.</param>
        /// <returns>True if the specified format is supported and false otherwise.</returns>
        public bool CanSerializeAsString(string format)
        {
            if (format == null)
            {
                return false;
            }

            // This list must stay in step with the branches in SerializeAsString; names are
            // matched case-sensitively.
            if (format == "LFS"
                || format == "SAML2.0"
                || format == "SessionKey")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Serializes a security ticket as a string in the specified format.
        /// </summary>
        /// <param name="format">Format to serialize this security ticket object as.</param>
        /// <returns>Representation of this security ticket object in the specified format.</returns>
        /// <exception cref="ArgumentNullException">parameter is null</exception>
        /// <exception cref="ArgumentException">specified ticket format is invalid/unknown</exception>
        public string SerializeAsString(string format)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }

            // Both SAML formats may make a network call on first use and can throw
            // CloudSessionException, but "SessionKey" never does.
            if (format == "LFS")
            {
                return Ticket.EncodeSamlForLfs(GetSamlToken());
            }
            else if (format == "SAML2.0")
            {
                return GetSamlToken();
            }
            else if (format == "SessionKey")
            {
                return SessionKey;
            }
            else
            {
                throw new ArgumentException("Unrecognized ticket serialization format.", "format");
            }
        }

        /// <summary>
        /// Creates a system ticket from an ACS session key.
        /// </summary>
        /// <param name="requestSettings">Crednetials used to retrieve the session key.</param>
        /// <returns>System ticket that contains a session key.</returns>
        public static CloudTicket GetTicket(CloudTicketRequestSettings requestSettings)
        {
            if (requestSettings == null)
            {
                throw new ArgumentNullException("requestSettings");
            }

            // A null account id is allowed and leaves customerID out of the query.
            if (requestSettings.AccountId != null)
            {
                // Account ID gets inserted into a query string so make sure it contains no invalid characters.
                if (requestSettings.AccountId.IndexOfAny(new char[] { '?', '/', '%', '#' }) != -1)
                {
                    throw new ArgumentException("A valid account ID was not specified.");
                }
            }

            // The name and password are joined with a colon for Basic auth, so a colon in the name
            // would move the split point; a colon in the password is fine.
            if (string.IsNullOrEmpty(requestSettings.UserName) || requestSettings.UserName.IndexOf(":") != -1)
            {
                throw new ArgumentException("No valid user name specified.");
            }

            using (HttpConnection connection = new HttpConnection())
            {
                HttpUrl url;
                Uri endpoint;
                // A custom endpoint must be an absolute http or https URL, because its host, port
                // and path are used directly.
                if (requestSettings.CustomEndpoint != null)
                {
                    if (!requestSettings.CustomEndpoint.IsAbsoluteUri
                            || (requestSettings.CustomEndpoint.Scheme != Uri.UriSchemeHttps
                            && requestSettings.CustomEndpoint.Scheme != Uri.UriSchemeHttp))
                    {
                        throw new ArgumentException("The custom end-point is not a valid absolute URL.");
                    }

                    // Port is taken from the URI, so an address with no port uses the default for
                    // its scheme, 443 or 80.
                    connection.IsSecure = (requestSettings.CustomEndpoint.Scheme == Uri.UriSchemeHttps);
                    connection.Server = requestSettings.CustomEndpoint.Host;
                    connection.Port = requestSettings.CustomEndpoint.Port;

                    // The endpoint is kept without "/login", so the ticket can later append its
                    // own paths to it.
                    url = new HttpUrl(requestSettings.CustomEndpoint.AbsolutePath.TrimEnd('/') + "/login");
                    endpoint = requestSettings.CustomEndpoint;
                }
                else
                {
                    // The default path and the stored endpoint must both point at the same host
                    // and the "/ACS" base, or the ticket would ask a different server for tokens.
                    connection.Server = DEFAULT_ACS_SERVER;
                    connection.IsSecure = true;

                    url = new HttpUrl("/ACS/login");
                    endpoint = new Uri("https://acs.cloud.example/ACS/", UriKind.Absolute);
                }

                if (requestSettings.AccountId != null)
                {
                    url.InsertQuery("customerID", requestSettings.AccountId);
                }
                // An empty code is treated as no code, so mfaCode is sent only when a value is
                // given.
                if (!string.IsNullOrEmpty(requestSettings.OneTimePassword))
                {
                    url.InsertQuery("mfaCode", requestSettings.OneTimePassword);
                }

                // A null password adds nothing after the colon, so "bob" with no password is
                // encoded from "bob:".
                string credentials = requestSettings.UserName + ":" + requestSettings.Password;
                string base64Credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                string auth = "Basic " + base64Credentials;

                using (HttpRequest request = connection.CreateRequest(url.ToUrlString()))
                {
                    request.Method = "POST";
                    request.Accept = "text/plain";

                    ((IDictionary<string, object>)request.Headers).Add("Authorization", auth);

                    if (!string.IsNullOrEmpty(requestSettings.ClientAddress))
                    {
                        ((IDictionary<string, object>)request.Headers).Add("X-Forwarded-For", requestSettings.ClientAddress);
                    }

                    using (HttpResponse result = request.SendRequest())
                    {
                        if ((int)result.StatusCode != 200)
                        {
                            // The error body is kept in Data to show why the login was refused; it
                            // is read as UTF-8.
                            CloudSessionException ex = new CloudSessionException("Failed to retrieve SAML token from the provided session key.");
                            ex.Data.Add("StatusCode", (int)result.StatusCode);

                            using (StreamReader reader = new StreamReader(result.GetResponseStream(), Encoding.UTF8))
                            {
                                string responseText = reader.ReadToEnd();
                                ex.Data.Add("ResponseText", responseText);
                            }

                            string tmpString;
                            if (result.Headers.TryGetValue("X-Request-Id", out tmpString))
                            {
                                ex.Data.Add("X-Request-Id", tmpString);
                            }

                            throw ex;
                        }

                        using (StreamReader reader = new StreamReader(result.GetResponseStream()))
                        {
                            // The raw body becomes the session key; an empty body still builds a
                            // ticket, since only null is rejected.
                            string sessionKey = reader.ReadToEnd();
                            return new CloudTicket(sessionKey, endpoint);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parameters for retrieving a session key from ACS.
    /// </summary>
    [Serializable]
    public class CloudTicketRequestSettings
    {
        /// <summary>
        /// Url of ACS server, if not using production ACS. 
        /// </summary>
        public Uri CustomEndpoint { get; set; }

        /// <summary>
        /// Account id to get session key for. If null, a session for orphaned user will be returned.
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Username to provide to ACS for validation. 
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password to provide to ACS for validation.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Optional MFA OTP code.
        /// </summary>
        public string OneTimePassword { get; set; }

        /// <summary>
        /// Optional client address, forwarded to ACS.
        /// </summary>
        public string ClientAddress { get; set; }
    }
}
