using Obnevio.FieldsViewer.Properties;
using System;

namespace Obnevio.FieldsViewer.Models
{
    /// <summary>
    /// Field token.
    /// </summary>
    public class FieldToken
    {
        /// <summary>
        /// Create a field token.
        /// </summary>
        /// <param name="displayName">Field display name</param>
        /// <param name="name">Token name.</param>
        /// <param name="type">Token type.</param>
        /// <param name="category">Token category.</param>
        public FieldToken(string displayName, string name, TokenType type, string category)
        {
            // The parameters are given with display name first, but each is stored under its own
            // property. There are no null checks, and the values cannot change after construction.
            Name = name;
            Type = type;
            DisplayName = displayName;
            Category = category;
        }

        /// <summary>
        /// Token name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Token type
        /// </summary>
        public TokenType Type { get; private set; }

        /// <summary>
        /// Category.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Field display name
        /// </summary>
        public string DisplayName { get; private set; }
    }
}
