using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// LFDS user identity built from the SAML token the login control captures.
    /// </summary>
    public class LfdsLoginData
    {
        internal const string displayname_AttributeName = "http://obnevio.com/identity/claims/displayname";
        internal const string Email_AttributeName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";

        /// <summary>
        /// The raw SAML token.
        /// </summary>
        public string SamlToken { get; set; }
        /// <summary>
        /// The username the user signed in with.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// The list of roles the user has.
        /// </summary>
        public List<LFSAMLRole> LFSAMLRoles { get; set; }
        /// <summary>
        /// The raw attributes from the SAML token.
        /// </summary>
        public Dictionary<string, List<string>> SamlTokenAttributes { get; set; }

        /// <summary>
        /// Create LfdsLoginData from a SAML token
        /// </summary>
        internal static LfdsLoginData Create(string samlToken, string username)
        {
            // A blank token yields null rather than an empty object.
            if (string.IsNullOrWhiteSpace(samlToken))
            {
                return null;
            }

            // The attributes are parsed once and shared by the role list and the username
            // fallback.
            var attributes = Utils.ParseSamlTokenAttributes(samlToken);

            var refinedAccessKey = new LfdsLoginData()
            {
                SamlToken = samlToken,
                Username = username,
                SamlTokenAttributes = attributes,
                LFSAMLRoles = LFSAMLRole.ParseSAMLRoles(attributes),
            };
            // A blank username falls back to the email claim, then the display name claim. It
            // stays null if both are missing.
            if (string.IsNullOrWhiteSpace(refinedAccessKey.Username))
            {
                refinedAccessKey.Username = Utils.GetSamlTokenAttributeValue(Email_AttributeName, attributes) ?? Utils.GetSamlTokenAttributeValue(displayname_AttributeName, attributes);
            }

            return refinedAccessKey;
        }
    }
}
