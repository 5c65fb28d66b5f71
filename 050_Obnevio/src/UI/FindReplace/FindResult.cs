using System;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Represents a substring that was found in a find operation.
    /// </summary>
    public class FindResult
    {
        /// <summary>
        /// The key associated with the search source.
        /// </summary>
        private string sourceKey;
        /// <summary>
        /// The substring that was found.
        /// </summary>
        private string substring;
        /// <summary>
        /// The index within the search source.
        /// </summary>
        private int index;
        /// <summary>
        /// The length of the found result.
        /// </summary>
        private int length;

        /// <summary>
        /// Index is the only mutable field. Replace shifts it after a text replacement so later
        /// results still point at the right place, while Substring and Length stay as first found.
        /// </summary>
        public FindResult(string sourceKey, string substring, int index, int length)
        {
            this.sourceKey = sourceKey;
            this.substring = substring;
            this.index = index;
            this.length = length;
        }

        /// <summary>
        /// Gets the source key.
        /// </summary>
        /// <value>
        /// The source key.
        /// </value>
        public string SourceKey
        {
            get { return sourceKey; }
        }

        /// <summary>
        /// Gets the substring.
        /// </summary>
        /// <value>
        /// The substring.
        /// </value>
        public string Substring
        {
            get { return substring; }
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index
        {
            // Changing Index here leaves the key in the owning source's sorted list unchanged, so
            // the key and Index can drift apart.
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            get { return length; }
        }
    }
}
