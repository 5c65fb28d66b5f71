using System;
using System.IdentityModel.Tokens;
using System.Security.Claims;
using System.Text;
using System.Xml;

namespace Obnevio.OfficeAppsAPI.Utils
{
    /// <summary>
    /// Reads the SAML token that the directory sign-in left with the signed-in user (the
    /// bootstrap token, kept because saveBootstrapContext is on in web.config).
    /// </summary>
    public static class ClaimsUtils
    {
        public static string GetBootstrapTokenXml(ClaimsIdentity claimsIdentity)
        {
            BootstrapContext context = claimsIdentity?.BootstrapContext as BootstrapContext;
            if (context == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(context.Token))
            {
                return context.Token;
            }
            if (context.SecurityToken != null && context.SecurityTokenHandler != null)
            {
                StringBuilder xml = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    context.SecurityTokenHandler.WriteToken(writer, context.SecurityToken);
                }
                return xml.ToString();
            }
            return null;
        }

        /// <summary>
        /// The user's SAML token. A renewed one (renew) needs a new sign-in at the directory,
        /// which this application cannot do on the user's behalf, so it throws; the caller then
        /// drops the session cookie and the next request signs in again.
        /// </summary>
        public static string GetSAMLToken(ClaimsIdentity claimsIdentity, bool renew)
        {
            if (renew)
            {
                throw new InvalidOperationException("The sign-in token has expired; sign in again.");
            }
            return GetBootstrapTokenXml(claimsIdentity);
        }
    }
}
