using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Token values of a page, document or process context, by token name (names compare without
    /// regard to case). A value is a string, or a string array for a multi-valued token. Published as
    /// the TokenManager element that <see cref="BPContext.Load"/> reads.
    /// </summary>
    [Serializable]
    public class TokenDictionary : Dictionary<string, object>
    {
        public TokenDictionary()
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }

        public bool ContainsToken(string name)
        {
            return ContainsKey(name);
        }

        /// <summary>Whether each token's value is known to be verified (true) or not (false), by token name.</summary>
        readonly Dictionary<string, bool> verification = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Whether the token's value was verified; null when that is not known.
        /// </summary>
        public bool? IsTokenVerified(string name)
        {
            bool verified;
            if (name != null && verification.TryGetValue(name, out verified))
                return verified;
            return null;
        }

        /// <summary>Sets a token (its value and, where known, whether it was verified), in place of one of its name.</summary>
        public void SetToken(TokenDictionaryEntry token)
        {
            SetToken(token, true);
        }

        /// <summary>Sets a token; a token of that name is replaced only when asked.</summary>
        public void SetToken(TokenDictionaryEntry token, bool replaceIfExists)
        {
            if (token == null || (!replaceIfExists && ContainsKey(token.TokenName)))
                return;
            this[token.TokenName] = token.Value;
            if (token.IsVerified.HasValue)
                verification[token.TokenName] = token.IsVerified.Value;
            else
                verification.Remove(token.TokenName);
        }

        /// <summary>The tokens, each with its value and whether it was verified.</summary>
        public new IEnumerator<TokenDictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)this)
                yield return new TokenDictionaryEntry(pair.Key, pair.Value, IsTokenVerified(pair.Key));
        }

        /// <summary>The engine data type matching the stored value of a token.</summary>
        public BPTokenDataType GetDataType(string name)
        {
            object value;
            if (!TryGetValue(name, out value) || value == null)
                return BPTokenDataType.bpTokenDataTypeUndefined;
            if (value is Array) return BPTokenDataType.bpTokenDataTypeArray;
            if (value is bool) return BPTokenDataType.bpTokenDataTypeBoolean;
            if (value is DateTime) return BPTokenDataType.bpTokenDataTypeDateTime;
            if (value is short) return BPTokenDataType.bpTokenDataTypeShort;
            if (value is int || value is long) return BPTokenDataType.bpTokenDataTypeLong;
            if (value is decimal) return BPTokenDataType.bpTokenDataTypeCurrency;
            return BPTokenDataType.bpTokenDataTypeString;
        }

        public void SetTokens(TokenDictionary tokens)
        {
            SetTokens(tokens, true);
        }

        /// <summary>Copies the tokens of another dictionary; existing names are replaced only when asked.</summary>
        public void SetTokens(TokenDictionary tokens, bool replaceIfExists)
        {
            if (tokens == null) return;
            foreach (KeyValuePair<string, object> token in tokens)
            {
                if (replaceIfExists || !ContainsKey(token.Key))
                    this[token.Key] = token.Value;
            }
        }

        /// <summary>The tokens as <see cref="Token"/> descriptions (name and type), sorted by name.</summary>
        public IList<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>();
            foreach (KeyValuePair<string, object> token in this)
                tokens.Add(new Token(token.Key, token.Value is DateTime ? TokenType.Date : TokenType.Variant));
            tokens.Sort();
            return tokens.AsReadOnly();
        }

        /// <summary>Writes the TokenManager element: one Token per value, Data children for an array.</summary>
        public void Publish(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("TokenManager");
            foreach (KeyValuePair<string, object> token in this)
            {
                writer.WriteStartElement("Token");
                writer.WriteAttributeString("Name", token.Key);
                bool? verified = IsTokenVerified(token.Key);
                if (verified.HasValue)
                    writer.WriteAttributeString("Verified", verified.Value.ToString());
                if (token.Value is Array array)
                {
                    foreach (object item in array)
                        writer.WriteElementString("Data", Convert.ToString(item));
                }
                else if (token.Value != null)
                {
                    writer.WriteString(Convert.ToString(token.Value));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public static TokenDictionary Create(string tokenXml)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(new StringReader(tokenXml), settings))
            {
                if (!reader.ReadToFollowing("TokenManager"))
                    return new TokenDictionary();
                return Create(reader);
            }
        }

        /// <summary>Reads a TokenManager element written by <see cref="Publish"/>; the reader ends after it.</summary>
        public static TokenDictionary Create(XmlReader reader)
        {
            TokenDictionary tokens = new TokenDictionary();
            reader.MoveToContent();
            if (reader.Name != "TokenManager")
                return tokens;
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return tokens;
            }
            reader.Read();
            while (reader.NodeType == XmlNodeType.Element && reader.Name == "Token")
            {
                string name = reader.GetAttribute("Name");
                bool verified;
                if (Boolean.TryParse(reader.GetAttribute("Verified"), out verified))
                    tokens.verification[name] = verified;
                if (reader.IsEmptyElement)
                {
                    tokens[name] = String.Empty;
                    reader.Read();
                    continue;
                }
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Data")
                {
                    List<string> values = new List<string>();
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "Data")
                        values.Add(reader.ReadElementContentAsString());
                    tokens[name] = values.ToArray();
                }
                else
                {
                    tokens[name] = reader.NodeType == XmlNodeType.Text ? reader.ReadContentAsString() : String.Empty;
                }
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
            return tokens;
        }
    }

    /// <summary>A token of a <see cref="TokenDictionary"/>: its name, its value and whether the value was verified (null when not known).</summary>
    [Serializable]
    public class TokenDictionaryEntry
    {
        public TokenDictionaryEntry(string tokenName, object value, bool? isVerified)
        {
            TokenName = tokenName;
            Value = value;
            IsVerified = isVerified;
        }

        public string TokenName { get; private set; }
        public object Value { get; private set; }
        public bool? IsVerified { get; private set; }

        /// <summary>The token as a name and value pair, as the dictionary holds it.</summary>
        public static implicit operator KeyValuePair<string, object>(TokenDictionaryEntry entry)
        {
            return new KeyValuePair<string, object>(entry.TokenName, entry.Value);
        }
    }
}
