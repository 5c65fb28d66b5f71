namespace Obnevio.Metadata.Token;

using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Obnevio.Metadata.Properties;

/// <summary>
/// This class is used to resolve predefined tokens 
/// </summary>
public sealed class TokenResolver
{
	/// <summary>
	/// The store for all the tokens
	/// </summary>
	private Dictionary<string, string> tokenData = new Dictionary<string, string>();

	/// <summary>
	/// Constructor of TokenResolver
	/// </summary>
	public TokenResolver() { }

	/// <summary>
	/// Check whether a string contains tokens 
	/// </summary>
	/// <param name="data">the string to be examined</param>
	/// <returns>true if the string contains at least one token</returns>
	public bool ContainsTokens(string data)
	{
		// not need to compare further if the token data or data is empty
		if (this.tokenData.Count == 0 || string.IsNullOrEmpty(data))
		{
			return false;
		}

		// The new syntax is tried first; the old syntax is only scanned when the new one finds
		// nothing.
		MatchCollection matches = Regex.Matches(data, Resources.TokenResolverDelimPattern);
		if (matches.Count == 0)
		{
			// if we didn't find matches in the new syntax, check to see if old syntax exists
			matches = Regex.Matches(data,Resources.OldStyleTokenResolverDelimPattern);
		}

		return matches.Count > 0;
	}

	/// <summary>
	/// Replace all the known tokens with the values stored in tokenData, unknown tokens will not be touched
	/// </summary>
	/// <param name="data">data that contains 0 or more tokens</param>
	/// <returns>data with known tokens replaced</returns>
	public string ResolveTokens(string data)
	{
		// Each match carries StartIndex and an inclusive EndIndex; the loop relies on matches
		// coming in ascending, non-overlapping order so the copied gaps never run backwards.
		List<TokenParserMatch> tokens = TokenParser.RetrieveTokens(data);
		if (tokens.Count == 0)
		{
			return data;
		}

		StringBuilder resolvedData = new StringBuilder(string.Empty);
		// Index just past the previous token; text between it and the next token is copied
		// unchanged.
		int tokenEndIndex = 0;
		string tokenValue;
		foreach (TokenParserMatch token in tokens)
		{
			// Lookup keys are stored upper-cased with their delimiters, so "{name}" and "{NAME}"
			// resolve to the same value.
			string tokenName = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", Resources.TokenStartChar, token.TokenName, Resources.TokenEndChar).ToUpperInvariant();
			string foundTokenValue;
			if (this.tokenData.TryGetValue(tokenName, out foundTokenValue))
			{
				string unresolvedData = data.Substring(tokenEndIndex, token.StartIndex - tokenEndIndex);
				resolvedData.Append(unresolvedData);
				resolvedData.Append(foundTokenValue);
			}
			else
			{
				// try again with an old style token
				tokenName = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", Resources.OldStyleTokenStartChar, token.TokenName, Resources.OldStyleTokenEndChar).ToUpperInvariant();
				if (this.tokenData.TryGetValue(tokenName, out foundTokenValue))
				{
					string unresolvedData = data.Substring(tokenEndIndex, token.StartIndex - tokenEndIndex);
					resolvedData.Append(unresolvedData);
					resolvedData.Append(foundTokenValue);
				}
				else
				{
					// An unknown token is copied through verbatim, delimiters included, which is
					// why the length runs to EndIndex inclusive.
					string unresolvedData = data.Substring(tokenEndIndex, token.EndIndex - tokenEndIndex + 1);
					resolvedData.Append(unresolvedData);
				}
			}

			// EndIndex is inclusive, so resume one character after it.
			tokenEndIndex = token.EndIndex + 1;
		}

		// keep the part of the data that follows the last token
		string lastTokenKeep = data.Substring(tokens[tokens.Count - 1].EndIndex + 1);
		// When no token was found the early return has already handed back the input unchanged.
		resolvedData.Append(lastTokenKeep);
		return resolvedData.ToString();
	}

	/// <summary>
	/// Add or replace token into token data store
	/// </summary>
	/// <param name="name">Name of the token</param>
	/// <param name="data">Value of them token</param>
	public void AddToken(string name, string data)
	{
		// Names are upper-cased here to match the upper-cased lookup in ResolveTokens; adding an
		// existing name replaces its value.
		string tokenName = name.ToUpperInvariant();
		if (this.tokenData.ContainsKey(tokenName))
		{
			this.tokenData[tokenName] = data;
		}
		else
		{
			this.tokenData.Add(tokenName, data);
		}
	}
}
