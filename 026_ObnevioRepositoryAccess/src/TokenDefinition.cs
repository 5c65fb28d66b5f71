using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A class that represents a token.
    /// </summary>
    [Serializable]
    public sealed class TokenDefinition : ICloneable
    {
        /// <summary>
        /// A delegate that returns a token substitution value and is called by the system when a token requires substitution. 
        /// </summary>
        public delegate object GetTokenValue(string tokenName, string argument);

        // The names associated with this token organized by locale.
        private Dictionary<string, List<string>> names = new Dictionary<string, List<string>>(8, StringComparer.OrdinalIgnoreCase);

        // The list of supported object types.
        private static readonly string[] supportedObjectTypes = { "PARENT",
                                                                     "ENTRY"};

        // Empty constructor.
        /// <summary>
        /// Initializes a new instance of the TokenDefinition class.
        /// </summary>
        public TokenDefinition()
        {
        }

        /// <summary>
        /// Gets the supported object types for which a token substitution defition can be registered.
        /// </summary>
        /// <returns>An array of the supported object types.</returns>
        public static string[] GetSupportedObjectTypes()
        {
            // This returns the shared static array itself, so a change made by a caller is seen by
            // every later caller.
            return supportedObjectTypes;
        }

        /// <summary>
        /// Registers a new name for this token; allows a token name to be created in any language for which there is support. 
        /// </summary>
        /// <param name="name">The name to register.</param>
        public void AddName(string name)
        {
            // An empty locale name stands for any language.
            AddName(name, "");
        }

        /// <summary>
        /// Registers a new name for this token in the specified language; allows a token name to be created in any language for which there is support. 
        /// </summary>
        /// <param name="name">The name to register.</param>
        /// <param name="localeName">The locale name of the language. An empty string indicates any language.</param>
        public void AddName(string name, string localeName)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The name argument cannot be null or empty.", "name");
            }

            // A null locale is stored as "", so null and "" name the same entry; the key compare
            // ignores case.
            if (localeName == null)
            {
                localeName = "";
            }

            // If this is a new locale, add it with the name given
            List<string> namesInLocale;
            // A locale entry is created only along with its first name, so every stored list has
            // at least one name.
            if (!names.TryGetValue(localeName, out namesInLocale))
            {
                names.Add(localeName, namesInLocale = new List<string>(1));
                namesInLocale.Add(name);
            }
            else if (!namesInLocale.Contains(name))
            {
                namesInLocale.Add(name);
            }
        }

        /// <summary>
        /// Remove all of the names for this token, newly added tokens are guaranteed to not have any names
        /// </summary>
        public void ClearNames()
        {
            names.Clear();
        }

        /// <summary>
        /// Remove the names for this token in the specified locale, newly added tokens are guaranteed to not have any names
        /// </summary>
        /// <param name="localeName">locale to be removed from names</param>
        public void ClearNames(string localeName)
        {
            // Removing a locale that was never added does nothing.
            names.Remove(localeName == null ? "" : localeName);
        }

        /// <summary>
        /// Retrieves the locales for which there is name definitions.
        /// </summary>
        public IEnumerator<string> Locales
        {
            // The enumerator is live on the dictionary, so adding or clearing names while it is in
            // use makes it throw.
            get { return names.Keys.GetEnumerator(); }
        }

        /// <summary>
        /// Retrieves the names for this token in the specified locale.
        /// </summary>
        /// <param name="localeName">The locale whose names are desired.</param>
        public string[] GetNames(string localeName)
        {
            List<string> namesInLocale;
            if (names.TryGetValue(localeName == null ? "" : localeName, out namesInLocale))
            {
                return namesInLocale.ToArray();
            }
            else
            {
                // An unknown locale gives an empty array, never null.
                return new string[0];
            }
        }

        /// <summary>
        /// Gets or sets the token format that should be applied when fetching the token value.
        /// </summary>
        public TokenFormat Format { get; set; }

        /// <summary>
        /// Gets or sets the location from which to retrieve the substitution text.
        /// </summary>
        public TokenSource SourceLocation { get; set; }

        /// <summary>
        /// Gets or sets a source-dependent value that contains the substitution text or where the substitution text can be located.
        /// </summary>
        public object SourceValue { get; set; }

        /// <summary>
        /// Gets or sets the object type that this token is available on.
        /// </summary>
        /// <remarks>
        /// Valid object types are defined in the <see cref="TokenSupportedObjectTypes"/> class.
        /// </remarks>
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the delegate called when the substitution source is of type <see cref="TokenSource.CallerDefined"/>.
        /// </summary>
        public GetTokenValue CustomCallback { get; set; }


        /// <summary>
        /// Determines if this token is defined only for a locale that matches the specified name.
        /// </summary>
        /// <param name="localeName">The locale name to match against.</param>
        /// <param name="canonicalName">The name of the definition that was matched.</param>
        /// <returns>True, if this token has a definition for the specified locale.</returns>
        internal bool DoesLocaleMatch(string localeName, out string canonicalName)
        {
            canonicalName = "";
            // The any-language entry matches only an empty name and is never picked by the prefix
            // search below.
            if (localeName.Length == 0) // AEI locale name
            {
                return names.ContainsKey(localeName);
            }
            else
            {
                foreach (string definedName in names.Keys)
                {
                    // The match is by prefix, so "en" matches "en-US"; if more than one locale
                    // fits, the result depends on dictionary order.
                    if (definedName.Length != 0 && localeName.StartsWith(definedName, StringComparison.OrdinalIgnoreCase))
                    {
                        canonicalName = definedName;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Called to support .NET cloning. Clones the token in its current state.
        /// </summary>
        /// <returns>A clone of the token.</returns>
        public object Clone()
        {
            // The name lists are copied so the clone can be changed independently
            TokenDefinition td = (TokenDefinition)this.MemberwiseClone();
            // The copy keeps the same case-insensitive compare, so lookups behave the same on the
            // clone.
            td.names = new Dictionary<string, List<string>>(this.names.Count, StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, List<string>> kvp in this.names)
            {
                // New lists are made but the strings inside are shared; the callback and the
                // source value are still shared by reference.
                td.names.Add(kvp.Key, new List<string>(kvp.Value));
            }

            return (td);
        }
    }
}
