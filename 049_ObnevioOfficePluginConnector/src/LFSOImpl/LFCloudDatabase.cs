/*
 * Signs a user in to a cloud access service over HTTPS and opens a repository session from the
 * result. SignIn gets a session key by one of two routes: a federated login, where the server's
 * Location header is passed to ADFSHelper, or a Basic-credential login with an optional MFA code.
 * It wraps the key in a CloudTicket, reads role claims from the ticket's SAML token, and turns
 * those roles into repository host names. CreateLFConnection depends on the ticket and host list
 * that SignIn stores, so SignIn must succeed first. Failures surface as a plain Exception carrying
 * server text or a role summary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    public class LFCloudDatabase
    {
        /// <summary>
        /// When true, each host name is built on _cloudDevDomain; when false, on the production
        /// domain.
        /// </summary>
        private bool _cloudDev;
        private string _cloudDevDomain;
        /// <summary>
        /// Replaced with a new list on each ReadSAMLRoles call, in the order the roles appear in
        /// the token.
        /// </summary>
        private List<LFSAMLRole> _roles;
        private string _appName;
        /// <summary>
        /// Stays null until SignIn reaches GetAvailableRepository with at least one CreateSession
        /// role.
        /// </summary>
        private string[] _repositories;
        /// <summary>
        /// Set by SignIn and read by ReadSAMLRoles and CreateLFConnection.
        /// </summary>
        private CloudTicket _cloudTicket;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="cloudDev"></param>
        /// <param name="cloudDomain"></param>
        public LFCloudDatabase(string appName, bool cloudDev, string cloudDomain)
        {
            _cloudDev = cloudDev;
            _cloudDevDomain = cloudDomain;
            _appName = appName;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Only the first host in _repositories is used, so the first CreateSession role in the
        /// token decides the repository. Before a successful SignIn, _repositories is null and
        /// indexing it throws NullReferenceException.
        /// </summary>
        public Session CreateLFConnection()
        {
            // The host is "<repository id>.<domain>"; the repository is named by its id.
            return Session.Create(new RepositoryRegistration(_repositories[0], _repositories[0].Split('.')[0]), _cloudTicket);
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Turns each role into a host name. For example, role "acme:CreateSession" with the
        /// production domain gives "acme.obnevio.com". Only the CreateSession role grants a
        /// repository.
        /// </summary>
        private void GetAvailableRepository()
        {
            List<string> repoNames = new List<string>();
            foreach (LFSAMLRole role in _roles)
            {
                if (role.Role == "CreateSession")
                {
                    // The domain is chosen per role and is the same for every role in one call.
                    string domain = _cloudDev ? _cloudDevDomain : "obnevio.com";
                    repoNames.Add(role.RoleDomain + "." + domain);
                }
            }
            
            if (repoNames.Count == 0)
            {
                // An empty role list and a list with no CreateSession role give different
                // messages.
                if (_roles.Count == 0)
                {
                    ThrowException("This account has not been granted login access to any repository.");
                    return;
                }

                // For roles "acme:Read" and "acme:Browse" the message lists "Read,Browse".
                StringBuilder roles = new StringBuilder(64);
                foreach (LFSAMLRole role in _roles)
                {
                    if (roles.Length > 0)
                        roles.Append(",");
                    roles.Append(role.Role);
                }

                ThrowException(string.Format("This account has only been granted the following roles: {0}", roles.ToString()));
                return;
            }

            // Reached only when at least one host was built, since both failure paths above throw.
            _repositories = repoNames.ToArray();
        }

        /// <summary>
        /// Always throws, so no statement after a call to it runs.
        /// </summary>
        private void ThrowException(string message)
        {
            throw new Exception(message);
        }

        /// <summary>
        /// Login to LF cloud
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="mfaCode"></param>
        /// <param name="isADFS"></param>
        public void SignIn(string accountId, string userName, string password, string mfaCode, bool isADFS)
        {
            using (HttpConnection httpConnection = new HttpConnection())
            {
                // Get ACS session key.
                string sessionKey = "";
                // The connection always uses TLS on port 443 to the "acs." host of the chosen
                // domain.
                httpConnection.IsSecure = true;
                httpConnection.Port = 443;
                httpConnection.Server = _cloudDev ? "acs." + _cloudDevDomain : "acs.obnevio.com";
                httpConnection.UserAgent = _appName;

                if (isADFS)
                {
                    // accountId is required to construct ADFS request.
                    Uri uri = new Uri(string.Format("/ACS/federatedlogin?customerID={0}&targetUrl=", Uri.EscapeDataString(accountId)), UriKind.Relative);

                    using (HttpRequest httpRequest = httpConnection.CreateRequest(uri))
                    {
                        httpRequest.Method = "POST";
                        httpRequest.Headers.Add("Accept", "text/plain");

                        using (HttpResponse httpResponse = httpRequest.SendRequest())
                        {
                            // A non-OK status throws before the Location header is looked at.
                            if (httpResponse.StatusCode != HttpStatusCode.OK)
                            {
                                ThrowException(string.Format("Error when ACS federated login: {0}", httpResponse.StatusCode));
                            }

                            if (httpResponse.Headers.ContainsKey("Location"))
                            {
                                // retrieve the ADFS address.
                                string adfsUrl = httpResponse.Headers["Location"];

                                // using the ADFS url, retrieve the cloud token
                                ADFSHelper instance = new ADFSHelper(new Dictionary<string, string>()
                                                                        {
                                                                            { "ADFSUrl", adfsUrl },
                                                                            {"ClientVersion", _appName}
                                                                        }
                                                                );
                                // DoWork runs before GetStatus; the status dictionary carries
                                // either "ErrorMessage" or the "CloudToken" read below.
                                instance.DoWork();
                                Dictionary<string, string> returnVal = instance.GetStatus();

                                if (returnVal.ContainsKey("ErrorMessage"))
                                {
                                    ThrowException(returnVal["ErrorMessage"]);
                                }

                                // A status dictionary with neither key makes this indexer throw
                                // KeyNotFoundException.
                                sessionKey = returnVal["CloudToken"];
                            }
                            else
                            {
                                ThrowException("Invalid server response: No Location header");
                            }
                        }
                    }
                }
                else
                {
                    // Construct rest api URI
                    string uriString = string.Format("/ACS/login?customerID={0}", Uri.EscapeDataString(accountId));
                    // The MFA parameter is added only when a code is given, escaped like the
                    // account id.
                    if (!string.IsNullOrEmpty(mfaCode))
                    {
                        string mfaCodeStr = Uri.EscapeDataString(mfaCode);
                        uriString += string.Format("&mfaCode={0}", mfaCodeStr);
                    }

                    Uri uri = new Uri(uriString, UriKind.Relative);

                    using (HttpRequest httpRequest = httpConnection.CreateRequest(uri))
                    {
                        httpRequest.Method = "POST";
                        httpRequest.Headers.Add("Accept", "text/plain");
                        // Basic credentials send the user name and password with the request
                        // itself.
                        HttpCredential credential = new HttpCredential();
                        credential.Scheme = HttpAuthenticationScheme.Basic;
                        credential.UserName = userName;
                        credential.Password = password;
                        httpRequest.Credentials = credential;
                        using (HttpResponse httpResponse = httpRequest.SendRequest())
                        {
                            if (httpResponse.StatusCode != HttpStatusCode.OK)
                            {
                                // On failure the response body text is preferred as the message;
                                // an empty body falls back to the status code.
                                byte[] responseBytes = Stream2Bytes(httpResponse.GetResponseStream());
                                string responseStr = Encoding.UTF8.GetString(responseBytes);
                                if (!string.IsNullOrEmpty(responseStr))
                                {
                                    ThrowException(responseStr);
                                }
                                else
                                {
                                    ThrowException(string.Format("Error retrieving ACS session key: {0}", httpResponse.StatusCode));
                                }
                            }

                            // On success the whole body, decoded as UTF-8, is the session key.
                            byte[] bytes = Stream2Bytes(httpResponse.GetResponseStream());
                            sessionKey = Encoding.UTF8.GetString(bytes);
                        }
                    }
                }

                // The ticket points at the same host the login used, with the "/ACS" path.
                Uri cloudUri = new Uri("https://" + (_cloudDev ? "acs." + _cloudDevDomain : "acs.obnevio.com") + "/ACS");
                _cloudTicket = new CloudTicket(sessionKey, cloudUri);
            }

            // Order matters: ReadSAMLRoles needs _cloudTicket set above, and
            // GetAvailableRepository needs the _roles it fills.
            ReadSAMLRoles();

            GetAvailableRepository();
        }

        /// <summary>
        /// Convert stream to bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private byte[] Stream2Bytes(Stream stream)
        {
            MemoryStream memoryStream = new MemoryStream();
            // Reads in 16 KB chunks until Read returns 0, so the whole stream is consumed.
            byte[] buffer = new byte[1024 * 16]; //16K
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                memoryStream.Write(buffer, 0, read);
            }

            return memoryStream.ToArray();
        }

        private void ReadSAMLRoles()
        {
            _roles = new List<LFSAMLRole>();
            string tokenStr = _cloudTicket.GetSamlToken();
            using (XmlReader reader = XmlReader.Create(new StringReader(tokenStr)))
            {
                // Each Attribute element in the token is checked, not just the first.
                while (reader.ReadToFollowing("Attribute"))
                {
                    int count = reader.AttributeCount;
                    for (int i = 0; i < count; i++)
                    {
                        reader.MoveToAttribute(i);

                        // Only an Attribute whose Name is the roles claim URI is read for roles.
                        if (reader.LocalName == "Name" && reader.Value == "http://obnevio.com/identity/claims/catalyst/roles")
                        {
                            // After MoveToAttribute, Depth is one below the element, which is the
                            // depth of the Attribute's child elements; reading stops at the end
                            // tag, which sits one level higher.
                            int depth = reader.Depth;
                            while (reader.Read() && reader.Depth >= depth)
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "AttributeValue")
                                {
                                    LFSAMLRole role;
                                    // ReadString takes the element's text; values that fail to
                                    // parse are dropped without error.
                                    if (LFSAMLRole.TryParse(reader.ReadString(), out role))
                                    {
                                        _roles.Add(role);
                                    }
                                }
                            }

                            // Leaves the attribute loop once the roles claim is read; the outer
                            // loop then looks for further Attribute elements.
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Class
        private class LFSAMLRole
        {
            public static bool TryParse(string roleValue, out LFSAMLRole role)
            {
                // The value is split at the first colon: "acme:CreateSession" gives RoleDomain
                // "acme" and Role "CreateSession", and "a:b:c" gives "a" and "b:c".
                int delimiterIndex = roleValue.IndexOf(':');
                // This rejects values with no colon (index -1), a leading colon such as ":x", and
                // a trailing colon such as "acme:".
                if (delimiterIndex <= 0 || delimiterIndex >= roleValue.Length - 1)
                {
                    role = null;
                    return false;
                }

                role = new LFSAMLRole();
                role.RoleDomain = roleValue.Substring(0, delimiterIndex);
                role.Role = roleValue.Substring(delimiterIndex + 1);

                return true;
            }

            public string Role { get; set; }

            public string RoleDomain { get; set; }
        }
        #endregion

    }
}
