/*
 * Wraps an OPTokenSubstituter built from a dictionary of token names to fixed values. Each entry
 * becomes a percent-syntax, fixed-string definition under the neutral locale, and substitution is
 * delegated to it.
 */
using Obnevio.RepositoryAccess;
using System;
using System.Collections.Generic;

namespace Obnevio.OfficePlugin.Connector.Token;

public class OPTokenUtility
{
    private bool _tokenSubstituterInitialized;
    private OPTokenSubstituter _tokenSubstituter;

    public OPTokenUtility(Dictionary<string, object> tokens)
    {
        InitializeTokenSubstituter(tokens);
    }

    private void InitializeTokenSubstituter(Dictionary<string, object> tokens)
    {
        // The flag stops a second call from registering every token again.
        if (_tokenSubstituterInitialized)
        {
            return;
        }
        _tokenSubstituter = new OPTokenSubstituter();
        foreach (string key in tokens.Keys)
        {
            if (tokens.TryGetValue(key, out var value))
            {
                OPTokenDefinition ocualToken = new OPTokenDefinition();
                ocualToken.AddName(GetCanonicalTokenName(key));
                ocualToken.SourceLocation = OPTokenSource.FixedString;
                ocualToken.Format = OPTokenFormat.PercentSign;
                ocualToken.SourceValue = value;
                _tokenSubstituter.RegisterToken(ocualToken);
            }
        }
        _tokenSubstituterInitialized = true;
    }

    public string SubstituteTokens(string value)
    {
        using OfflineLocale locale = new OfflineLocale();
        // The temporary OfflineLocale is disposed once substitution returns.
        return SubstituteTokens(value, locale);
    }

    public string SubstituteTokens(string value, ILfLocale locale)
    {
        return _tokenSubstituter.SubstituteTokens(value, locale);
    }

    /// <summary>
    /// Accepts keys written as tokens: a leading '%' is stripped, then surrounding parentheses. So
    /// "%(Author)" and "(Author)" both become "Author", and "Author" is left unchanged.
    /// </summary>
    private string GetCanonicalTokenName(string tokenName)
    {
        string name = tokenName;
        if (name.StartsWith("%"))
        {
            name = name.Substring(1, name.Length - 1);
        }
        if (name.StartsWith("(") && name.EndsWith(")"))
        {
            name = name.Substring(1, name.Length - 2);
        }
        return name;
    }
}
