/*
 * Forwards entry-link creation, deletion, lookup and property calls to the static EntryLink class
 * behind IEntryLinkFactory. Interface-typed arguments such as IEntryInfo and IEntryLinkInfo pass
 * straight through without a cast, so any type checking happens inside EntryLink. The class keeps
 * no fields.
 */
namespace Obnevio.RepositoryAccess
{
    using System.Collections.Generic;

    public class EntryLinkFactory : IEntryLinkFactory
    {
        /// <inheritdoc/>
        public IEntryLinkInfo Create(IEntryInfo source, IEntryInfo target, int linkTypeId, string description, ISession session)
        {
            // linkTypeId and description go through unchanged, and the returned IEntryLinkInfo is
            // EntryLink's.
            return EntryLink.Create(source, target, linkTypeId, description, session);
        }

        /// <inheritdoc/>
        public void Delete(int sourceId, int targetId, int entryTypeId, ISession session)
        {
            // Removes a link named by its source id, target id and type id, in that order. The
            // third parameter is named entryTypeId here.
            EntryLink.Delete(sourceId, targetId, entryTypeId, session);
        }

        /// <inheritdoc/>
        public void Delete(IEntryLinkInfo linkInfo, ISession session)
        {
            EntryLink.Delete(linkInfo, session);
        }

        /// <inheritdoc/>
        public IEntryLinkCollection GetEntryLinks(int entryId, ISession session)
        {
            return EntryLink.GetEntryLinks(entryId, session);
        }

        /// <inheritdoc/>
        public IEntryLinkCollection GetEntryLinks(int entryId, bool ensurePathsLoaded, ISession session)
        {
            // ensurePathsLoaded goes through unchanged; the overloads without it leave that choice
            // to EntryLink.
            return EntryLink.GetEntryLinks(entryId, ensurePathsLoaded, session);
        }

        /// <inheritdoc/>
        public IEntryLinkCollection GetEntryLinks(string entryPath, ISession session)
        {
            return EntryLink.GetEntryLinks(entryPath, session);
        }

        /// <inheritdoc/>
        public IEntryLinkCollection GetEntryLinks(string entryPath, bool ensurePathsLoaded, ISession session)
        {
            return EntryLink.GetEntryLinks(entryPath, ensurePathsLoaded, session);
        }

        /// <inheritdoc/>
        public Dictionary<string, string> GetProperties(int entryLinkId, ISession session)
        {
            return EntryLink.GetProperties(entryLinkId, session);
        }

        /// <inheritdoc/>
        public Dictionary<string, string> GetProperties(int entryLinkId, IList<string> propertyNames, ISession session)
        {
            // With a propertyNames list, EntryLink is asked for those names only; the overload
            // above asks for all properties.
            return EntryLink.GetProperties(entryLinkId, propertyNames, session);
        }

        /// <inheritdoc/>
        public void SetProperties(int entryLinkId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
        {
            // Values to set and names to remove go to EntryLink in one call, so the order they are
            // applied in is EntryLink's decision.
            EntryLink.SetProperties(entryLinkId, toSet, toRemove, session);
        }

        /// <inheritdoc/>
        public void Update(IEntryLinkInfo linkInfo, ISession session)
        {
            EntryLink.Update(linkInfo, session);
        }
    }
}
