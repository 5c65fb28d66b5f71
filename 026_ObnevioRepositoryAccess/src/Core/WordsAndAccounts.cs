using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A word of a page's text: the word itself, the separators that follow it, and the character
    /// positions of its first and last character in the page text.
    /// </summary>
    [Serializable]
    public sealed class PageTextWord
    {
        internal PageTextWord(string word, string separator, int startPosition, int endPosition)
        {
            Word = word;
            Separator = separator;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public string Word { get; private set; }

        public string Separator { get; private set; }

        public int StartPosition { get; private set; }

        public int EndPosition { get; private set; }

        /// <summary>The word; the same as <see cref="Word"/>.</summary>
        public string Text
        {
            get { return Word; }
            set { Word = value; }
        }

        /// <summary>The separators after the word; the same as <see cref="Separator"/>.</summary>
        public string TrailingDelimiter
        {
            get { return Separator; }
            set { Separator = value; }
        }

        public override string ToString()
        {
            return Word + Separator;
        }
    }

    /// <summary>
    /// Reads LDAP account references ("/+LF/ldapacct": an "ldapaccts" element of "trustee"
    /// elements).
    /// </summary>
    public sealed class LdapAccountReferenceReader : AccountReferenceReader
    {
        internal LdapAccountReferenceReader(HttpUrl uri, ISession session)
            : base("ldapaccts", uri, session)
        {
        }
    }
}
