using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// Class methods for getting Obnevio Server and EDMS repository information.
    /// </summary>
    public static class RepositoryAccessUtils
    {
        #region GetLfdsEmbeddedLoginUrlAsync

        /// <summary>
        /// Gets the LFDS STS URI and the LFDS embedded login form URI for a Obnevio Server.
        /// </summary>
        /// <param name="lfsHostName">The Obnevio Server host name.</param>
        /// <param name="lfsPort">Optional, the Obnevio Server port. Default is 80 or 443, depending on the value of `isSecurePort`.</param>
        /// <param name="isSecurePort">Optional, the Obnevio Server port SSL configuration. Default is "false".</param>
        /// <param name="repositoryName">Optional, repository name is for finding a cached LFDSSTS URL in the local computer's registry.</param>
        /// <returns>Returns the LFDS STS URI to be used when managing credentials, and the embedded login form URI to be displayed in a web browser.</returns>
        public static Task<(Uri LfdsStsUri, Uri LfdsStsEmbeddedLoginUriBuilder)> GetLfdsEmbeddedLoginUrlAsync(
            string lfsHostName,
            int? lfsPort,
            bool? isSecurePort,
            string repositoryName = null,
            CancellationToken cancellationToken = default)
        {
            // A failure reading the registry cache is only traced, and the server lookup below is
            // still tried.
            try
            {
                if (repositoryName != null)
                {
                    var cachedLfdsStsUri = GetLfdsStsUrlFromRegistry(repositoryName);
                    // The cached address is used only when a host name is also given, because the
                    // realm still has to come from the server.
                    if (cachedLfdsStsUri != null && lfsHostName != null)
                    {
                        var lfdsInfo = GetServerLfdsInfo(lfsHostName, lfsPort, isSecurePort);
                        var lfdsStsEmbeddedForm = CreateLfdsEmbeddedLoginUrl(cachedLfdsStsUri, lfdsInfo.Realm);
                        Trace.WriteLine($"Obnevio Server: '{lfsHostName}', repository: '{repositoryName}', LFDSSTS embedded URL: '{lfdsStsEmbeddedForm}'");
                        // The result is computed synchronously and wrapped with Task.FromResult,
                        // so the cancellation token is never checked.
                        return Task.FromResult((cachedLfdsStsUri, lfdsStsEmbeddedForm));
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"{nameof(GetLfdsStsUrlFromRegistry)} error: {ex}");
            }

            try
            {
                if (lfsHostName != null)
                {
                    LFDSInfo lfdsInfo = GetServerLfdsInfo(lfsHostName, lfsPort, isSecurePort);

                    if (lfdsInfo?.HostName != null)
                    {
                        // The shown code always sets LfLicmgrBaseAddress whenever a host name is
                        // returned, so this branch is not reached from GetServerLfdsInfo.
                        if (lfdsInfo.LfLicmgrBaseAddress == null)
                        {
                            Trace.WriteLine($"LFDS '{lfdsInfo.HostName}' does not support embedded login page.");
                            return Task.FromResult((LfdsStsUri: (Uri)null, LfdsStsEmbeddedLoginUriBuilder: (Uri)null));
                        }

                        var lfdsStsUri = CreateLfdsStsUrl(lfdsInfo.HostName);
                        var lfdsStsEmbeddedForm = CreateLfdsEmbeddedLoginUrl(lfdsStsUri, lfdsInfo.Realm);
                        Trace.WriteLine($"Obnevio Server: '{lfsHostName}', LFDSSTS embedded URL: '{lfdsStsEmbeddedForm}'");
                        return Task.FromResult((lfdsStsUri, lfdsStsEmbeddedForm));
                    }
                    else
                    {
                        Trace.WriteLine($"Obnevio Server.LfdsAddress is not configured.");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning($"{nameof(GetServerLfdsInfo)} error: {ex}");
            }
            
            // Both members are null when no host is given, the server has no directory address, or
            // any lookup step throws.
            return Task.FromResult((LfdsStsUri: (Uri)null, LfdsStsEmbeddedLoginUriBuilder: (Uri)null));
        }

        /// <summary>
        /// Helper method for creating a Obnevio Server and getting associated LFDS information from it.
        /// </summary>
        public static LFDSInfo GetServerLfdsInfo(string lfsHostName, int? lfsPort, bool? isSecurePort)
        {
            // The server is disposed on return, so only copied strings leave this method.
            using var server = CreateServer(lfsHostName, lfsPort, isSecurePort);
            try
            {
                server.Refresh();
            }
            catch(Exception ex)
            {
                // The refresh failure is wrapped and rethrown, and the async caller turns it into
                // a traced warning.
                throw new Exception("Error getting Obnevio Server information.", ex);
            }
            
            if (string.IsNullOrWhiteSpace(server.LfdsAddress) == false)
            {
                var lfdsInfo = new LFDSInfo()
                {
                    HostName = server.LfdsAddress,
                    Realm = server.LfdsRealm
                };

                if (Uri.TryCreate(lfdsInfo.HostName, UriKind.Absolute, out var uri) &&
                    string.IsNullOrWhiteSpace(uri.Host) == false)
                {
                    lfdsInfo.HostName = uri.Host;
                }

                lfdsInfo.LfLicmgrBaseAddress = new Uri("http://" + lfdsInfo.HostName + "/lflicmgr/");

                // "ds:5048" splits into "ds" and Port 5048. Without a colon, Port stays 0.
                var lfdsHostSplits = lfdsInfo.HostName.Split(':');
                lfdsInfo.HostName = lfdsHostSplits[0];

                if (string.IsNullOrWhiteSpace(lfdsInfo.HostName) == false)
                {
                    if (lfdsHostSplits.Length > 1 && int.TryParse(lfdsHostSplits[1], out var lfdsHostPort))
                    {
                        lfdsInfo.Port = lfdsHostPort;
                    }

                    return lfdsInfo;
                }
            }

            // Null means the server has no directory address, or the address has an empty host
            // part.
            return null;
        }

        public static Obnevio.RepositoryAccess.Server CreateServer(string serverName, int? port, bool? isSecurePort)
        {
            Obnevio.RepositoryAccess.Server server;

            // A port of null or 0 or less is treated as not given. An explicit port keeps the
            // given secure flag, and with no flag the port is used without TLS.
            if (port > 0 && isSecurePort.HasValue)
            {
                server = new Obnevio.RepositoryAccess.Server(serverName, port.Value, port.Value) { IsConnectionSecure = isSecurePort.Value };
            }
            else if (port > 0)
            {
                server = new Obnevio.RepositoryAccess.Server(serverName, port.Value, port.Value);
            }
            else if (isSecurePort.HasValue && isSecurePort.Value)
            {
                // If only the secure flag is true, port 443 is used. If the flag is false or
                // missing, the constructor without a port is used.
                server = new Obnevio.RepositoryAccess.Server(serverName, 80, 443) { IsConnectionSecure = isSecurePort.Value };
            }
            else
            {
                server = new Obnevio.RepositoryAccess.Server(serverName);
            }

            return server;
        }

        /// <summary>
        /// Create a Uri for the LFDS base address of the given Lfds host name.
        /// </summary>
        public static Uri CreateLfdsStsUrl(string lfdsHostName)
        {
            // The host may carry a ":port". The path is always "/LFDSSTS" over HTTPS.
            var url = $"https://{lfdsHostName}/LFDSSTS";
            return new Uri(url);
        }

        /// <summary>
        /// Generates a Uri for the LFDS embedded STS login page based on lfdsStsUrl and the (optional) realm.
        /// </summary>
        public static Uri CreateLfdsEmbeddedLoginUrl(Uri lfdsStsUrl, string lfdsRealm = null)
        {
            string lfdsEmbeddedUrl = lfdsStsUrl?.AbsoluteUri;
            if (string.IsNullOrWhiteSpace(lfdsEmbeddedUrl))
            {
                throw new ArgumentNullException(nameof(lfdsStsUrl));
            }
            // A trailing slash is dropped so the result is ".../LFDSSTS/embedded" and not
            // "...//embedded".
            if (lfdsEmbeddedUrl[lfdsEmbeddedUrl.Length - 1] == '/')
            {
                lfdsEmbeddedUrl = lfdsEmbeddedUrl.Substring(0, lfdsEmbeddedUrl.Length - 1);
            }
            lfdsEmbeddedUrl += "/embedded";
            if (!string.IsNullOrWhiteSpace(lfdsRealm))
            {
                // The realm is escaped, so "My Realm" becomes "?database=My%20Realm".
                lfdsEmbeddedUrl += "?database=" + Uri.EscapeDataString(lfdsRealm);
            }
            return new Uri(lfdsEmbeddedUrl);
        }

        /// <summary>
        /// Generate a ws-federation SignOut1.0 Uri for the given Lfds host name.
        /// </summary>
        public static Uri CreateLfdsWsignoutUrl(string lfdsHostName)
        {
            var url = $"https://{lfdsHostName}/LFDSSTS/?wa=wsignout1.0";
            return new Uri(url);
        }

        /// <summary>
        /// Generate a ws-federation SignOut1.0 Uri for the given ACS host name.
        /// </summary>
        public static Uri CreateAcsWsignoutUrl(string acsHostName)
        {
            var url = $"https://{acsHostName}/WebSTS/?wa=wsignout1.0";
            return new Uri(url);
        }

        public static bool IsLfdsEmbeddedLoginUrl(string url)
        {
            // The match is case-insensitive and checks for the substring anywhere in the address.
            // A null address gives false.
            return url?.ToLowerInvariant().Contains("/lfdssts/embedded") == true;
        }

        public static Uri GetLfdsStsUrlFromRegistry(string repositoryName)
        {
            // The key path comes from the repository name, such as "RepoSettings". A missing key
            // or value gives null, which TryCreate rejects.
            var value = Registry.GetValue(
                $"HKEY_CURRENT_USER\\Software\\Obnevio\\Client8\\Profile\\{repositoryName}Settings",
                "LFDSSTSUrl",
                null);

            Uri lfdsStsUrl;
            if (Uri.TryCreate(value as string, UriKind.Absolute, out lfdsStsUrl))
            {
                return lfdsStsUrl;
            }

            return null;
        }

        #endregion GetLfdsEmbeddedLoginUrlAsync
    }
}
