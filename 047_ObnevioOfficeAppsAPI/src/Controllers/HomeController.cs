namespace Obnevio.OfficeAppsAPI.Controllers
{
    using Obnevio.MelriZa;
    using Obnevio.OfficeAppsAPI.Models;
    using Obnevio.OfficeAppsAPI.Utils;
    using Obnevio.RepositoryAccess;
    using Obnevio.SecurityTokenService;
    using System;
    using System.Diagnostics;
    using System.IdentityModel.Services;
    using System.Linq;
    using System.Security.Principal;
    using System.Security.Claims;
    using System.Security.Policy;
    using System.Web;
    using System.Web.Mvc;
    using WopiLogger;
    using System.Threading.Tasks;
    using System.Threading;

    public class HomeController : CommonController
    {
        /// <summary> The /Home endpoint. Provides an openoffice.aspx page that is used to redirect users to WOPISrc endpoints with the
        /// appropriate parameter information. This also checks if the extension is supported, it returns an error page if the extension
        /// is not supported, otherwise it continues to load the javascript where it will redirect the user to the correct endpoint
        /// </summary>
        /// <param name="cancellationToken"></param>
        public async Task<ActionResult> Index(CancellationToken cancellationToken)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Exception exceptionToLog = null;
            var context = System.Web.HttpContext.Current;
            ControllerLogger logger = new ControllerLogger(this);
            OfficeActionListModel model = null;
            try
            {
                logger.LogInfoRequest(Request.HttpMethod, Request.Url);

                model = new OfficeActionListModel();
                string fileId = Request.QueryString["fileId"];
                if (!FileInfoUtils.TryExtractFileId(fileId, out int repoId, out int entryId))
                {
                    throw new Exception("Parameter 'fileId' is missing or invalid.");
                }

                // We must use claimsIdentity to refresh saml token when it expires,
                // but we don't want it to be cached, so instead we store the bootstrap token which will always exist.
                // see https://docs.microsoft.com/en-us/dotnet/api/system.identitymodel.services.federatedauthentication.samltokenrenewer?view=netframework-4.7.2
                ClaimsIdentity claimsIdentity = context.User.Identity as ClaimsIdentity;
                string extension = null;
                string fileKey = null;
                using (var session = CreateSessionByLfds(claimsIdentity))
                {
                    // The token is issued with the session of the signed-in user; the entry id it
                    // returns is the one used to look up the file's extension below.
                    model.AccessToken = WOPIAccessTokenUtils.GenerateAccessToken(repoId, entryId, 0, session, null, out int _entryId);
                    EntryInfo wopiCheckFileInfo = Entry.GetEntryInfo(_entryId, session);
                    extension = FileInfoUtils.GetFileExtension(wopiCheckFileInfo);
                    fileKey = FileInfoUtils.CreateUrlEncodedWopiUniqueFileId(session.Repository.Name, _entryId, entryId);
                }
                // throws exception if file extension is not supported by office server
                await WopiDiscovery.CheckExtensionAsync(extension, cancellationToken);

                WopiActionName wopiActionName;
                string mode = Request.QueryString["mode"];
                if (string.IsNullOrEmpty(mode))
                {
                    wopiActionName = WopiActionName.Default;
                }
                else
                {
                    // Case-insensitive, so "edit" and "Edit" give the same action; an empty mode
                    // falls back to Default.
                    if (!Enum.TryParse(mode, true, out wopiActionName))
                    {
                        throw new Exception("Parameter 'mode' is invalid.");
                    }
                }

                string actionUrl = await WopiDiscovery.GetActionUrlAsync(extension, wopiActionName, null, Request.QueryString, cancellationToken);
                if (string.IsNullOrEmpty(actionUrl))
                {
                    throw new Exception("Wopi action not supported.");
                }

                // this is server URL which Office is hosted. This may be external or internal server URL depending on where this server resides.
                string hostUrl = $"{await GetRequestServerUrlAsync(Request)}/{Url.Content("~").Trim('/')}".TrimEnd('/');
                string wopiSrc = $"{hostUrl}/wopi/files/{fileKey}";
                // The editor's action URL may already carry a query, so WOPISrc is appended with
                // whichever separator keeps the URL valid.
                if (actionUrl.Contains("?"))
                {
                    model.ActionUrl = $"{actionUrl}&WOPISrc={Uri.EscapeDataString(wopiSrc)}";
                }
                else
                {
                    model.ActionUrl = $"{actionUrl}?WOPISrc={Uri.EscapeDataString(wopiSrc)}";
                }

                // Zero is passed to the page as the token's time to live.
                model.AccessTokenTTL = 0;

                return View("OpenOffice", model);
            }
            catch (Exception ex)
            {
                exceptionToLog = ex;
                // Any failure, including a bad fileId or an unsupported extension, becomes a
                // server error page with the exception message.
                return ReturnServerError(Response, ex.Message);
            }
            finally
            {
                int milliSeconds = (int)(stopwatch.Elapsed).TotalMilliseconds;
                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }
                logger.LogInfoResponse(milliSeconds, Response.StatusCode, "{@OfficeActionListModel}", model);
            }
        }

        /// <summary>
        /// Used to redirect to the FedAuth signout procedure if they are currently logged in. Regardless, a sign out view will be provided.
        /// </summary>
        /// <returns></returns>
        public ActionResult Logout()
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Exception exceptionToLog = null;
            ControllerLogger logger = new ControllerLogger(this);
            try
            {
                logger.LogInfoRequest(Request.HttpMethod, Request.Url);

                // Sign-out is only started when a non-empty federation cookie is present;
                // otherwise the sign-out view is shown straight away.
                if (CheckLoggedIn())
                {
                    var federationModule = FederatedAuthentication.WSFederationAuthenticationModule;

                    var signOutUrl = WSFederationAuthenticationModule.GetFederationPassiveSignOutUrl(federationModule.Issuer, federationModule.Realm, null);

                    Uri currentUri = base.HttpContext.Request.Url;

                    // Sends the user to the identity provider's sign-out page, with the current
                    // address as the place to return to.
                    WSFederationAuthenticationModule.FederatedSignOut(new Uri(signOutUrl), currentUri);
                }
                return View();
            }
            catch (Exception ex)
            {
                exceptionToLog = ex;
                return ReturnServerError(Response, ex.Message);
            }
            finally
            {
                int milliSeconds = (int)(stopwatch.Elapsed).TotalMilliseconds;
                if (exceptionToLog != null)
                {
                    logger.LogError(exceptionToLog);
                }
                logger.LogInfoResponse(milliSeconds, Response.StatusCode);
            }
        }

        /// <summary>
        /// Returns the repository configuration based on information in Web.config
        /// </summary>
        /// <returns>A RepositoryConfigModel instance that contains the repository configuration information</returns>
        private RepositoryConfigModel RetrieveRepositoryConfig()
        {
            string repository = Request.QueryString["db"];
            if (!string.IsNullOrEmpty(repository))
            {
                // First throws when no configured repository matches "db"; the caller turns that
                // into "Repository configuration not found.". Without "db", the first configured
                // repository is used.
                return ConfigurationProvider.RepositoryConfiguration.Where(repoModel =>
                        String.Equals(repoModel.RepositoryName, repository, StringComparison.InvariantCultureIgnoreCase)).First();
            }
            return ConfigurationProvider.RepositoryConfiguration[0];
        }

        private RepositoryRegistration CreateRepoRegistration(RepositoryConfigModel repoConfig)
        {
            Server repoServer;
            // SSL takes the secure port; without SSL a port is only passed when above zero,
            // otherwise the Server default is used.
            if (repoConfig.UseSSL)
            {
                repoServer = new Server(repoConfig.ServerName, repoConfig.SecurePort, repoConfig.UseSSL);
            }
            else if (repoConfig.Port > 0)
            {
                repoServer = new Server(repoConfig.ServerName, repoConfig.Port);
            }
            else
            {
                repoServer = new Server(repoConfig.ServerName);
            }
            return new RepositoryRegistration(repoServer, repoConfig.RepositoryName);
        }

        /// <summary>
        /// Try to create a Session object using Obnevio DS instance
        /// </summary>
        /// <param name="claimsIdentity">Contains user information to create the Session object</param>
        /// <param name="session">A Session object that represents the session</param>
        /// <returns></returns>
        private bool TryCreateSessionByLfds(ClaimsIdentity claimsIdentity, out Session session)
        {
            // Never throws: a missing identity or any failure in creating the session gives false
            // and a null session.
            if (claimsIdentity == null)
            {
                session = null;
                return false;
            }
            try
            {
                session = CreateSessionByLfds(claimsIdentity);
                return true;
            }
            catch
            {
                session = null;
                return false;
            }
        }

        /// <summary>
        /// try to create a Session object using Obnevio DS instance
        /// </summary>
        /// <param name="claimsIdentity">Contains user information to create the Session object</param>
        /// <returns></returns>
        private Session CreateSessionByLfds(ClaimsIdentity claimsIdentity)
        {
            RepositoryConfigModel repoConfig;
            try
            {
                repoConfig = RetrieveRepositoryConfig();
            }
            catch
            {
                throw new Exception("Repository configuration not found.");
            }
            var regInfo = CreateRepoRegistration(repoConfig);

            // The bootstrap token is read from the claims identity each time rather than cached,
            // so an expired one can be replaced.
            var bootstrapTokenXml = ClaimsUtils.GetBootstrapTokenXml(claimsIdentity);
            if (string.IsNullOrEmpty(bootstrapTokenXml))
            {
                throw new Exception("Unknow user info from claims identity");
            }
            Ticket ticket = new Ticket(bootstrapTokenXml);
            Session session;
            try
            {
                session = Obnevio.RepositoryAccess.Session.Create(regInfo, ticket);
            }
            catch (ObnevioRepositoryException ex)
            {
                // 9534: bootstrap token has been expired. Get a new one using refresh token
                if (ex.ErrorCode == 9534)
                {
                    try
                    {
                        ticket = new Ticket(ClaimsUtils.GetSAMLToken(claimsIdentity, true));
                        session = Obnevio.RepositoryAccess.Session.Create(regInfo, ticket);
                    }
                    catch (Exception e)
                    {
                        // If the retry fails too, the session cookie is deleted so the next
                        // request has to sign in again.
                        var sessionManager = FederatedAuthentication.SessionAuthenticationModule;
                        if (sessionManager != null && sessionManager.ContextSessionSecurityToken != null)
                        {
                            sessionManager.DeleteSessionTokenCookie();
                        }
                        // Rethrowing with "throw e" resets the stack trace to this line.
                        throw e;
                    }
                }
                else
                {
                    throw ex;
                }
            }

            return session;
        }

        private bool CheckLoggedIn()
        {
            CookieHandler cookieHandler = FederatedAuthentication.FederationConfiguration.CookieHandler;
            if (cookieHandler == null)
            {
                return false;
            }

            string cookieName = cookieHandler.Name;
            HttpCookie cookie = base.HttpContext.Request.Cookies[cookieName];
            if (cookie == null)
            {
                return false;
            }

            // A cookie that exists but has an empty value counts as signed out.
            return !String.IsNullOrEmpty(cookie.Value);
        }
    }
}
