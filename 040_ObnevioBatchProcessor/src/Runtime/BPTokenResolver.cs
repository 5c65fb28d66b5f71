using System;
using System.Text;
using System.Collections.Generic;
using Obnevio;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Holds named placeholder values and substitutes them into text. Names are stored upper-cased,
    /// so every lookup is case-insensitive.
    /// </summary>
    public class BPTokenResolver : IDisposable
    {
        /// <summary>
        /// Keys are always upper-case; AddToken is the only writer and it upper-cases again, so a
        /// later duplicate name overwrites the earlier value.
        /// </summary>
        private Dictionary<string, string> tokenData = new Dictionary<string, string>();

        public BPTokenResolver(XmlReader reader)
        {
          // Returns with no tokens when there is no TokenManager element or it has no Token child.
          // A Token without a Name attribute throws on ToUpper.
          if (!reader.ReadToFollowing("TokenManager") ||
          (!reader.ReadToDescendant("Token")))
              return;
          do
          {
            AddToken(
              reader.GetAttribute("Name").ToUpper(),
              reader.ReadString());
          }
          while (reader.ReadToNextSibling("Token"));
        }

        /// <summary>
        /// Accepts a reader already positioned on TokenManager. Dictionary entries are added after
        /// the XML ones, so they win on a name clash.
        /// </summary>
        public BPTokenResolver(XmlReader reader, Dictionary<string, string> tokens)
        {
          if (reader.Name == "TokenManager" ||
          reader.ReadToFollowing("TokenManager"))
          {
            if (reader.ReadToDescendant("Token"))
            {
              do
              {
                AddToken(
                  reader.GetAttribute("Name").ToUpper(),
                  reader.ReadString());
              }
              while (reader.ReadToNextSibling("Token"));
            }
          }
          foreach (KeyValuePair<string, string> token in tokens)
          {
            AddToken(token.Key.ToUpper(), token.Value);
          }
        }

        public BPTokenResolver(Dictionary<string, string> tokens)
        {
          foreach (KeyValuePair<string, string> token in tokens)
          {
            AddToken(token.Key.ToUpper(), token.Value);
          }
        }

        /// <summary>
        /// Whitespace and comments are skipped so that ReadToNextSibling moves from one Token
        /// element straight to the next.
        /// </summary>
        public BPTokenResolver(string tokenManagerXml)
        {
          using(StringReader stringReader = new StringReader(tokenManagerXml))
          {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(stringReader, settings))
            {
              if (!reader.ReadToFollowing("TokenManager") ||
                  (!reader.ReadToDescendant("Token")))
                return;
              do
              {
                AddToken(
                  reader.GetAttribute("Name").ToUpper(),
                  reader.ReadString());
              }
              while (reader.ReadToNextSibling("Token"));
            }
          }
        }

        /// <summary>
        /// Determines whether an inputed data string contains any tokens or not.
        /// </summary>
        /// <param name="data">The string to test.</param>
        /// <returns>True is the string contains tokens, False if it doesnt.</returns>
        public bool ContainsTokens(string data)
        {
            // With no tokens defined this returns false even when the text has delimiters, because
            // nothing could be substituted.
            if (tokenData.Count == 0 || string.IsNullOrEmpty(data))
            return false;

            if (Regex.Matches(data, Resources.TokenResolverDelimPattern).Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a string contains the name of a valid, resolvable token or not.
        /// </summary>
        /// <param name="tokenName">The string to test.</param>
        /// <returns>True if the string is the name of a defined token.</returns>
        public bool IsToken(string tokenName)
        {
            // A null tokenName throws on ToUpper only when at least one token exists.
            if (tokenData.Count == 0)
            return false;

            return tokenData.ContainsKey(tokenName.ToUpper());
        }

        /// <summary>
        /// If a token is in the token collection this function returns its value.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        /// <returns>Value of the token if its in the collection, null if its not.</returns>
        public string GetTokenValue(string tokenName)
        {
          if (tokenData.Count == 0)
            return null;

          string tokenNameUpper = tokenName.ToUpper();
          if (tokenData.ContainsKey(tokenNameUpper))
            return tokenData[tokenNameUpper];

          return null;
        }

        /// <summary>
        /// Efficiently resolves all tokens that are contained in the inputted data string.
        /// </summary>
        /// <param name="data">the string containing tokens.</param>
        /// <returns>the resolved tokens string.</returns>
          public string ResolveTokens(string data) 
          {
            // Matches are expected in ascending, non-overlapping order, because each substring
            // starts at the previous match's end.
            List<TokenParserMatch> result = TokenParser.RetrieveTokens(data);
            StringBuilder resultBuilder = new StringBuilder();

            // Text without any tokens is returned unchanged, including a null input if the parser
            // yields no matches for it.
            if (result.Count == 0) return data;

            StringBuilder interpreted = new StringBuilder(string.Empty);
            int lastStart = 0;
            string remaining;

            foreach (TokenParserMatch match in result)
            {
              // ToUpperInvariant is used here but ToUpper elsewhere. Under a culture with special
              // casing, such as Turkish i, a stored name may not be found.
              string key = match.TokenName.ToUpperInvariant();
              string value = string.Empty;

              if (tokenData.TryGetValue(key, out value))
              {
                // Example: with data "a{X}b", a match at 1..3 and X=1, this gives "a", then "1",
                // then the remainder "b", so the result is "a1b".
                string preceding = data.Substring(lastStart, match.StartIndex - lastStart);

                // Append the text preceding this token
                interpreted.Append(preceding);

                // Append the token value
                interpreted.Append(value);
              }
              else
              {
                // Allow the content (including the nested delimiters) to become available for nested tokens
                interpreted.Append(data.Substring(lastStart, match.EndIndex - lastStart + 1));
              }

              lastStart = match.EndIndex + 1;
            }

            // The text after the last match is kept; an EndIndex at the final character yields an
            // empty remainder.
            remaining = data.Substring(result[result.Count - 1].EndIndex + 1);
            interpreted.Append(remaining);

            return interpreted.ToString();
          }
        /// <summary>
        /// Adds a new token and it's associated data to the tokenData collection.
        /// </summary>
        /// <param name="name">The name of the new token.</param>
        /// <param name="data">The inner data for the new token.</param>
        public void AddToken(string name, string data)
        {
          // Name matching ignores case; "abc" and "ABC" refer to the same entry.
          string nameUpper = name.ToUpper();
          if (tokenData.ContainsKey(nameUpper))
            tokenData[nameUpper] = data;
          else
            tokenData.Add(nameUpper, data);
        }

        public void Dispose()
        {
            tokenData.Clear();
        }

    }

}
