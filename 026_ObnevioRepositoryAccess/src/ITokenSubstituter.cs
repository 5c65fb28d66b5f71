/*
 * Declares a substituter that holds registered token definitions and replaces tokens in a string
 * using a context and a locale. One overload also reports the replaced tokens as string-and-int
 * pairs.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess;

public interface ITokenSubstituter
{
    bool WillEscapeOutput { get; set; }

    object Clone();

    void RegisterSystemTokens(string defaultParentFieldName = null);

    void RegisterToken(TokenDefinition tokenDef);

    void RegisterTokens(IEnumerable<TokenDefinition> tokenDefs);

    string SubstituteTokens(string input, ITokenSubstitutionContext context, ILfLocale locale);

    string SubstituteTokens(string input, ITokenSubstitutionContext context, ILfLocale locale, out IList<KeyValuePair<string, int>> replacedTokens);
}
