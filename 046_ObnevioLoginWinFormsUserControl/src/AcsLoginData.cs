using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// Cloud login data; unlike the LFDS data it also carries the session key, customer ID,
    /// endpoints and target region.
    /// </summary>
    public class AcsLoginData
    {
        internal const string AWS_REGION_AttributeName = "http://obnevio.com/identity/claims/catalyst/awsregion";
        internal const string USERNAME_AttributeName = "http://obnevio.com/identity/claims/catalyst/username";
        internal const string Email_AttributeName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";

        /// <summary>
        /// The raw SAML token.
        /// </summary>
        public string SamlToken { get; set; }
        /// <summary>
        /// The customer ID.
        /// </summary>
        public string CustomerID { get; set; }
        /// <summary>
        /// The username the user signed in with.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Session key for the user.
        /// </summary>
        public string SessionKey { get; set; }
        /// <summary>
        /// Which AWS region is the user targeting for API calls in.
        /// </summary>
        public string TargetRegion { get; set; }
        /// <summary>
        /// The list of endpoints for the account.
        /// </summary>
        public ServiceEndpoints ServiceEndpoints { get; set; }
        /// <summary>
        /// The list of roles the user has.
        /// </summary>
        public List<LFSAMLRole> LFSAMLRoles { get; set; }
        /// <summary>
        /// The raw attributes from the SAML token.
        /// </summary>
        public Dictionary<string, List<string>> SamlTokenAttributes { get; set; }

        /// <summary>
        /// Create AcsLoginData from a SAML token
        /// </summary>
        internal static AcsLoginData Create(string samlToken, ServiceEndpoints serviceEndpoints,
            string customerID, string username, string sessionKey)
        {
            // Unlike LfdsLoginData.Create, a blank token is not checked here and goes straight to
            // the attribute parser.
            var attributes = Utils.ParseSamlTokenAttributes(samlToken);

            var refinedAccessKey = new AcsLoginData()
            {
                SamlToken = samlToken,
                ServiceEndpoints = serviceEndpoints,
                CustomerID = customerID,
                Username = username,
                SessionKey = sessionKey,
                SamlTokenAttributes = attributes,
                TargetRegion = Utils.GetSamlTokenAttributeValue(AWS_REGION_AttributeName, attributes),
                LFSAMLRoles = LFSAMLRole.ParseSAMLRoles(attributes),
            };

            // The fallback order is the username claim, then email; LFDS data uses email, then
            // display name.
            if (string.IsNullOrWhiteSpace(refinedAccessKey.Username))
            {
                refinedAccessKey.Username = Utils.GetSamlTokenAttributeValue(USERNAME_AttributeName, attributes)
                    ?? Utils.GetSamlTokenAttributeValue(Email_AttributeName, attributes);
            }

            return refinedAccessKey;
        }
    }
}
