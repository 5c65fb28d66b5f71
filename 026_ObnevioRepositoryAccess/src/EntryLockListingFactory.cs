/*
 * Returns lock listings from the static EntryLockListing class through IEntryLockListingFactory.
 * Each overload forwards the optional identity, the preload count, the sort column and direction
 * or a settings object unchanged, together with the session. The EntryLockListing it gets back
 * goes to the caller as is.
 */
namespace Obnevio.RepositoryAccess
{
    using MileVia.Security.Principal;

    public class EntryLockListingFactory : IEntryLockListingFactory
    {
        /// <inheritdoc/>
        public EntryLockListing GetListing(ISession session)
        {
            return EntryLockListing.GetListing(session);
        }

        /// <inheritdoc/>
        public EntryLockListing GetListing(LFIdentityReference ident, ISession session)
        {
            return EntryLockListing.GetListing(ident, session);
        }

        /// <inheritdoc/>
        public EntryLockListing GetListing(int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session)
        {
            // preload, sortColumn and sortDir go through unchecked, and no identity is passed.
            return EntryLockListing.GetListing(preload, sortColumn, sortDir, session);
        }

        /// <inheritdoc/>
        public EntryLockListing GetListing(LFIdentityReference ident, int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session)
        {
            return EntryLockListing.GetListing(ident, preload, sortColumn, sortDir, session);
        }

        /// <inheritdoc/>
        public EntryLockListing GetListing(int preload, EntryLockListingSettings settings, ISession session)
        {
            // Replaces the separate sort arguments with one EntryLockListingSettings object.
            return EntryLockListing.GetListing(preload, settings, session);
        }
    }
}
