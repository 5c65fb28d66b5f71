// Safe reads of repository entries for the direct connector (LFSOConnector, LFSOCacheManager).
using System;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal static class RepositoryAccessHelper
    {
        /// <summary>
        /// The entry with this id; throws when the repository has none.
        /// </summary>
        public static EntryInfo GetEntryInfoSafely(int entryId, ISession session)
        {
            EntryInfo entry = Entry.GetEntryInfo(entryId, session);
            if (entry == null)
                throw new ArgumentException("No entry with id " + entryId + ".", nameof(entryId));
            return entry;
        }

        /// <summary>
        /// The entry at this repository path; throws when the repository has none.
        /// </summary>
        public static EntryInfo GetEntryInfoSafely(string path, ISession session)
        {
            EntryInfo entry = Entry.GetEntryInfo(path, session);
            if (entry == null)
                throw new ArgumentException("No entry at " + path + ".", nameof(path));
            return entry;
        }

        /// <summary>
        /// The version group of a document under version control, else null.
        /// </summary>
        public static VersionGroup GetDocumentInfoVersionGroup(DocumentInfo document)
        {
            return document.TryGetVersionGroup();
        }

        public static void DisposeDocumentInfo(DocumentInfo document)
        {
            (document as IDisposable)?.Dispose();
        }
    }
}
