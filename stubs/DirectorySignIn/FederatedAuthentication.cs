// Stand-in for directory sign-in (WS-Federation passive sign-in, System.IdentityModel.Services), which
// Mono does not have. A plain stand-in, no sign-in service: the directory's sign-in leaves the user's
// SAML token in the session cookie ("FedAuth", the token XML Base64-encoded); SessionAuthenticationModule
// turns that cookie into the request's user, a claims identity whose bootstrap context is the token, as
// Obnevio.OfficeAppsAPI reads it. No token is issued or validated here; sign-out sends the browser to the issuer's
// sign-out address (web.config appSettings DirectorySignIn.Issuer and DirectorySignIn.Realm).
using System.Configuration;
using System.IdentityModel.Tokens;
using System.Security.Claims;
using System.Text;
using System.Web;

namespace System.IdentityModel.Services
{
    public static class FederatedAuthentication
    {
        private static readonly FederationConfiguration Configuration = new FederationConfiguration();

        public static FederationConfiguration FederationConfiguration
        {
            get { return Configuration; }
        }

        public static WSFederationAuthenticationModule WSFederationAuthenticationModule
        {
            get { return FindModule<WSFederationAuthenticationModule>() ?? new WSFederationAuthenticationModule(); }
        }

        public static SessionAuthenticationModule SessionAuthenticationModule
        {
            get { return FindModule<SessionAuthenticationModule>(); }
        }

        private static T FindModule<T>() where T : class, IHttpModule
        {
            HttpApplication application = HttpContext.Current?.ApplicationInstance;
            if (application == null)
            {
                return null;
            }
            foreach (string name in application.Modules.AllKeys)
            {
                if (application.Modules[name] is T module)
                {
                    return module;
                }
            }
            return null;
        }
    }

    public class FederationConfiguration
    {
        public CookieHandler CookieHandler { get; } = new CookieHandler();
    }

    public class CookieHandler
    {
        public string Name { get; set; } = "FedAuth";
    }

    public class WSFederationAuthenticationModule : IHttpModule
    {
        public string Issuer { get; set; } = ConfigurationManager.AppSettings["DirectorySignIn.Issuer"];

        public string Realm { get; set; } = ConfigurationManager.AppSettings["DirectorySignIn.Realm"];

        /// <summary>
        /// Init registers no handler, unlike the library's module, which handles the issuer's
        /// sign-in response and redirects unauthenticated requests to the issuer; the session
        /// cookie must already be set.
        /// </summary>
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The library's method takes a reply address as its second argument and sends it as
        /// wreply; this stub sends that argument as wtrealm.
        /// </summary>
        public static string GetFederationPassiveSignOutUrl(string issuer, string realm, string signOutQueryString)
        {
            string url = issuer + (issuer.Contains("?") ? "&" : "?") + "wa=wsignout1.0";
            if (!string.IsNullOrEmpty(realm))
            {
                url += "&wtrealm=" + Uri.EscapeDataString(realm);
            }
            if (!string.IsNullOrEmpty(signOutQueryString))
            {
                url += "&" + signOutQueryString;
            }
            return url;
        }

        /// <summary>Drops the session cookie and sends the browser to the issuer's sign-out page, which returns to replyUrl.</summary>
        public static void FederatedSignOut(Uri signOutUrl, Uri replyUrl)
        {
            SessionAuthenticationModule.DeleteCookie(HttpContext.Current);
            string url = signOutUrl.AbsoluteUri;
            if (replyUrl != null)
            {
                url += (url.Contains("?") ? "&" : "?") + "wreply=" + Uri.EscapeDataString(replyUrl.AbsoluteUri);
            }
            HttpContext.Current.Response.Redirect(url, false);
        }
    }

    public class SessionAuthenticationModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.AuthenticateRequest += (sender, e) => Authenticate(((HttpApplication)sender).Context);
        }

        public void Dispose()
        {
        }

        public SessionSecurityToken ContextSessionSecurityToken
        {
            get
            {
                ClaimsPrincipal principal = HttpContext.Current?.User as ClaimsPrincipal;
                return principal?.Identity is ClaimsIdentity identity && identity.BootstrapContext != null
                    ? new SessionSecurityToken(principal) : null;
            }
        }

        public void DeleteSessionTokenCookie()
        {
            DeleteCookie(HttpContext.Current);
        }

        internal static void DeleteCookie(HttpContext context)
        {
            context.Response.Cookies.Add(new HttpCookie(FederatedAuthentication.FederationConfiguration.CookieHandler.Name, "") { Expires = DateTime.UtcNow.AddDays(-1) });
        }

        private static void Authenticate(HttpContext context)
        {
            HttpCookie cookie = context.Request.Cookies[FederatedAuthentication.FederationConfiguration.CookieHandler.Name];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return;
            }
            string tokenXml;
            try
            {
                // The cookie is read as plain Base64 from a single cookie, unlike the library,
                // which reads chunked, protected session cookies; nothing is decrypted or
                // validated here.
                tokenXml = Encoding.UTF8.GetString(Convert.FromBase64String(cookie.Value));
            }
            catch (FormatException)
            {
                return;
            }
            string name = null;
            int start = tokenXml.IndexOf("<NameID");
            if (start >= 0)
            {
                start = tokenXml.IndexOf('>', start) + 1;
                int end = tokenXml.IndexOf('<', start);
                if (end > start)
                {
                    name = tokenXml.Substring(start, end - start);
                }
            }
            ClaimsIdentity identity = new ClaimsIdentity(name == null ? new Claim[0] : new[] { new Claim(ClaimTypes.Name, name) }, "Federation");
            identity.BootstrapContext = new BootstrapContext(tokenXml);
            context.User = new ClaimsPrincipal(identity);
        }
    }
}
