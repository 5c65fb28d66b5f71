/*
 * Turns the role claim values of a parsed SAML attribute dictionary into domain and role pairs,
 * each split at its first colon.
 */
using System.Collections.Generic;

namespace Obnevio.LoginWinFormsUserControl
{
    public class LFSAMLRole
    {
        private const string roleAttributeName = "http://obnevio.com/identity/claims/catalyst/roles";

        public string Role { get; set; }
        public string RoleDomain { get; set; }

        internal static List<LFSAMLRole> ParseSAMLRoles(Dictionary<string, List<string>> samlTokenAttributes)
        {
            List<LFSAMLRole> lfSAMLRoles = new List<LFSAMLRole>();

            // A null dictionary, or one without the role claim, gives an empty list, never null.
            if (samlTokenAttributes?.TryGetValue(roleAttributeName, out _) == true)
            {
                foreach (var roleValue in samlTokenAttributes[roleAttributeName])
                {
                    if (TryParse(roleValue, out LFSAMLRole role)) { lfSAMLRoles.Add(role); }
                }
                return lfSAMLRoles;
            }
            return lfSAMLRoles;
        }

        internal static bool TryParse(string roleValue, out LFSAMLRole role)
        {
            // Example: "dom:admin" has index 3, giving RoleDomain "dom" and Role "admin"; "a:b:c"
            // gives domain "a" and role "b:c"; a value with no colon, or one starting or ending
            // with it, is rejected.
            var index = roleValue.IndexOf(':');
            if (index <= 0 || index >= roleValue.Length - 1)
            {
                role = null;
                return false;
            }
            role = new LFSAMLRole { RoleDomain = roleValue.Substring(0, index), Role = roleValue.Substring(index + 1) };
            return true;
        }
    }
}
