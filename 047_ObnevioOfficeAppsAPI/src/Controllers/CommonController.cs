using Obnevio.OfficeAppsAPI.Utils;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace Obnevio.OfficeAppsAPI.Controllers
{
    public abstract class CommonController : Controller
    {
        /// <summary>
        /// Gets the preferred http protocol from request.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<string> GetRequestServerUrlAsync(HttpRequestBase request)
        {
            return await GetPreferredHttpProtocolAsync(request) + "://" + request.Url.Host;
        }

        /// <summary>
        /// Get the http protocol by request.
        /// Check http header X-Forwarded-For first, this is only exist when request is behind reversed proxy. 
        /// If it doesn't exist, then check IsSecureConnection 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static async Task<string> GetPreferredHttpProtocolAsync(HttpRequestBase request)
        {
            string scheme = null;
            // The Headers indexer gives null for an absent header, so the presence of
            // X-Forwarded-For alone decides whether the proxy branch is taken.
            if (!string.IsNullOrEmpty(request.Headers["X-Forwarded-For"]))
            {
                // If the app is behind a reverse proxy, use the scheme from the X-Forwarded-Proto header.
                // In cloud mode the scheme is always https.
                if ((await ConfigUtil.GetConfigurationAsync()).CloudMode)
                {
                    scheme = "https";
                }
                else
                {
                    scheme = request.Headers["X-Forwarded-Proto"];
                    if (string.IsNullOrEmpty(scheme))
                    {
                        // Proxy without X-Forwarded-Proto: falls back to whether the hop into this
                        // server was secure.
                        scheme = request.IsSecureConnection ? "https" : "http";
                    }
                }
            }
            else
            {
                // Direct request: the scheme the server itself saw.
                scheme = request.Url.Scheme;
            }

            return scheme;
        }

        protected ActionResult ReturnServerError(HttpResponseBase response, string description)
        {
            // need manualy set status
            Response.StatusCode = 500;
            Response.StatusDescription = description;
            return View("Error");
        }

        public static string CleanString(string input)
        {
            try
            {
                // Removes every non-word character, keeping letters, digits and underscore, e.g.
                // "a-b c_1" becomes "abc_1". A null input throws ArgumentNullException; the
                // timeout bounds matching time on long input.
                return Regex.Replace(input, "[^\\w]", string.Empty, RegexOptions.None, TimeSpan.FromSeconds(1.5));
            }
            catch (RegexMatchTimeoutException)
            {
                // A timeout yields an empty string, never a partially cleaned input.
                return string.Empty;
            }
        }
    }
}
