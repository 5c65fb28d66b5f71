using System;
using System.Security.Principal;
using Obnevio.RepositoryAccess.DialogEngine;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   Repository's static interface to recycle bin operations.
    /// </summary>
    public class RecycleBinFactory : IRecycleBinFactory
    {
        /// <summary>
        ///   Permanently deletes all the entries in the recycle bin.
        /// </summary>
        public void PurgeAllEntries(ISession session)
        {
            // This permanently deletes every entry in the recycle bin; it cannot be undone.
            RecycleBin.PurgeAllEntries(session);
        }

        /// <summary>
        ///   Permanently removes all entries from the recycle bin that originally belonged to an identity.
        /// </summary>
        /// <param name="reference">
        ///   The IdentityReference to whom the entries being removed originally belonged.
        /// </param>
        public void PurgeAllEntries(LFIdentityReference reference, ISession session)
        {
            // Only entries originally owned by this identity are purged.
            RecycleBin.PurgeAllEntries(reference, session);
        }

        /// <summary>
        /// Permanently removes all entries from the recycle bin that originally belonged to the
        /// Obnevio user.
        /// </summary>
        /// <param name="account">
        /// The Obnevio user that originally owned the entries being removed from the recycle bin.
        /// </param>
        public void PurgeAllEntries(AccountReference account, ISession session)
        {
            // Only entries originally owned by this account are purged.
            RecycleBin.PurgeAllEntries(account, session);
        }

        /// <summary>
        ///   Permanently removes an entry from the recycle bin.
        /// </summary>
        /// <param name="entryId">
        ///   Specifies the entry ID of the entry to remove from the recycle bin.
        /// </param>
        public bool PurgeEntry(int entryId, ISession session)
        {
            // The result reports whether an entry was purged.
            return RecycleBin.PurgeEntry(entryId, session);
        }


        /// <summary>
        ///   Permanently removes an entry from the recycle bin.
        /// </summary>
        /// <param name="entryUuid">
        ///   Specifies the unique identifier of the entry to remove from the recycle bin.
        /// </param>
        public bool PurgeEntry(Guid entryUuid, ISession session)
        {
            // This looks the entry up by UUID instead of by entry ID.
            return RecycleBin.PurgeEntry(entryUuid, session);
        }


        /// <summary>
        ///   Restores a single entry from the recycle bin.
        /// </summary>
        /// <param name="entryId">
        ///   Specifies the entry ID of the entry to restore.
        /// </param>
        /// <param name="newPath">
        ///   Specifies the new path of the entry being restored. This parameter can
        ///   specify the restored entry's new name, its new home location, or both.
        /// </param>
        public void RestoreEntry(int entryId, string newPath, ISession session)
        {
            // The new path can rename the entry, move it, or both.
            RecycleBin.RestoreEntry(entryId, newPath, session);
        }


        /// <summary>
        ///   Restores a single entry from the recycle bin.
        /// </summary>
        /// <param name="entryUuid">
        ///   Specifies the unique identifier of the entry to restore.
        /// </param>
        /// <param name="newPath">
        ///   Specifies the new path of the entry being restored. This parameter can
        ///   specify the restored entry's new name, its new home location, or both.
        /// </param>
        public void RestoreEntry(Guid entryUuid, string newPath, ISession session)
        {
            // This is the UUID form of the entry-ID restore above.
            RecycleBin.RestoreEntry(entryUuid, newPath, session);
        }

        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order.
        /// </summary>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        public IRecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, ISession session)
        {
            // No owner filter is applied, so all entries visible to the session are listed.
            return RecycleBin.GetListing(sortColumn, sortDirection, session);
        }

        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order.
        /// </summary>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        /// <param name="sidFilter">
        ///   If a windows security identifier is specified, only the entries
        ///   originally owned by this security identifier are returned.
        /// </param>
        public IRecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, LFSecurityIdentifier sidFilter, ISession session)
        {
            // Only entries originally owned by this SID are listed.
            return RecycleBin.GetListing(sortColumn, sortDirection, sidFilter, session);
        }

        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order.
        /// </summary>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        /// <param name="sidFilter">
        ///   If a windows security identifier is specified, only the entries
        ///   originally owned by this security identifier are returned.
        /// </param>
        public IRecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, SecurityIdentifier sidFilter, ISession session)
        {
            // This overload takes the System.Security.Principal SecurityIdentifier type; the
            // overload above takes the portable LFSecurityIdentifier.
            return RecycleBin.GetListing(sortColumn, sortDirection, sidFilter, session);
        }


        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order and that
        ///   were originally contained by a folder.
        /// </summary>
        /// <param name="parentId">
        ///   If a valid entry ID is specified, only the entries that were
        ///   contained in the folder with the specified entry ID are returned.
        /// </param>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        public IRecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, ISession session)
        {
            // A valid parent ID limits the listing to entries that came from that folder.
            return RecycleBin.GetListing(parentId, sortColumn, sortDirection, session);
        }


        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order and that
        ///   were originally contained by a folder.
        /// </summary>
        /// <param name="parentId">
        ///   If a valid entry ID is specified, only the entries that were
        ///   contained in the folder with the specified entry ID are returned.
        /// </param>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        /// <param name="sidFilter">
        ///   If a windows security identifier is specified, only the entries
        ///   originally owned by this security identifier are returned.
        /// </param>
        public IRecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, LFSecurityIdentifier sidFilter, ISession session)
        {
            // The folder filter and the owner filter are applied together.
            return RecycleBin.GetListing(parentId, sortColumn, sortDirection, sidFilter, session);
        }


        /// <summary>
        ///   Gets the entries in the recycle bin in the specified order and that
        ///   were originally contained by a folder.
        /// </summary>
        /// <param name="parentId">
        ///   If a valid entry ID is specified, only the entries that were
        ///   contained in the folder with the specified entry ID are returned.
        /// </param>
        /// <param name="sortColumn">
        ///   Specifies the column to use when sorting the entries to return.
        /// </param>
        /// <param name="sortDirection">
        ///   Specifes whether the entries should be returned in ascending or
        ///   descending order.
        /// </param>
        /// <param name="sidFilter">
        ///   If a windows security identifier is specified, only the entries
        ///   originally owned by this security identifier are returned.
        /// </param>
        public IRecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, SecurityIdentifier sidFilter, ISession session)
        {
            // Same as the overload above, but with a Windows SecurityIdentifier.
            return RecycleBin.GetListing(parentId, sortColumn, sortDirection, sidFilter, session);
        }

        /// <summary>
        ///   Get a list of LFRecycleBinTrustees representing security identifiers and
        ///   the account/user they map to.
        /// </summary>
        /// <returns>
        ///  A LFRecycleBinTrusteeCollection that is a collection of LFRecycleBinTrusteeInfo
        ///  objects.
        /// </returns>
        public RecycleBinTrusteeCollection GetTrustees(ISession session)
        {
            // The collection maps SIDs to the accounts or users they belong to.
            return RecycleBin.GetTrustees(session);
        }


        /// <summary>
        ///   Get a list of LFRecycleBinTrustees representing security identifiers and
        ///   the account/user they map to.
        /// </summary>
        /// <returns>
        ///  A LFRecycleBinTrusteeCollection that is a collection of LFRecycleBinTrusteeInfo
        ///  objects.
        /// </returns>
        public LFRecycleBinTrusteeCollection LFGetTrustees(ISession session)
        {
            // This returns the LF-typed trustee collection instead of RecycleBinTrusteeCollection.
            return RecycleBin.LFGetTrustees(session);
        }
    }
}
