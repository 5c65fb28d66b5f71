using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The directory entries an LDAP query found ("directoryentry" elements of the answer).
    /// </summary>
    public sealed class LfSearchResultCollection : ReadOnlyCollection<LfDirectoryEntry>
    {
        /// <summary>
        /// The entries are all read while the collection is built; after that the collection never
        /// changes.
        /// </summary>
        internal LfSearchResultCollection(XmlReader reader, int ldapServerProfileId, ISession session)
            : base(ReadEntries(reader, ldapServerProfileId, session))
        {
        }

        private static IList<LfDirectoryEntry> ReadEntries(XmlReader reader, int ldapServerProfileId, ISession session)
        {
            List<LfDirectoryEntry> entries = new List<LfDirectoryEntry>();
            while (reader.ReadToFollowing("directoryentry", ProtocolUtil.NAMESPACE_CR))
            {
                // An empty element has no content to read, so it adds no entry.
                if (reader.IsEmptyElement)
                    continue;
                // Moves past the start tag, so the entry is read from the element's content.
                reader.Read();
                entries.Add(new LfDirectoryEntry(session, reader, ldapServerProfileId));
            }
            return entries;
        }
    }
}
