using System.Collections.Generic;
using System.Resources;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>Builds the tokens a token service offers from their descriptions.</summary>
    internal static class TokenUtility
    {
        /// <summary>
        /// One token for each description: its name and type, and the display text that
        /// resources holds under the description's DisplayName (the token's own when it holds
        /// none); with includeParents, the token keeps its parent token.
        /// </summary>
        public static ICollection<ObnevioToken> GetAllTokens(IEnumerable<TokenInfo> infos, ResourceManager resources, bool includeParents)
        {
            List<ObnevioToken> tokens = new List<ObnevioToken>();
            foreach (TokenInfo info in infos)
            {
                string displayName = resources.GetString(info.DisplayName) ?? info.Token.DisplayName;
                tokens.Add(new ObnevioToken(info.Token.Name, displayName, info.Token.Type, includeParents ? info.Token.Parent : null));
            }
            return tokens;
        }
    }
}
