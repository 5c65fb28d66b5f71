/*
 * Declares a listing over entry locks and the factory that produces it. IEntryLockListing builds
 * on IListingBase<EntryLockListingRow> and adds single-row and windowed reads by index, plus
 * conversion of a row to an IPersistentLock. The factory's GetListing overloads can narrow the
 * listing to one identity and can take either a preload count with a sort column and direction, or
 * a settings object, always with the session to run under.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///     IEntryLockListing object iterates over collections of EntryLock results from a LSAPI operation.
    /// </summary>
    public interface IEntryLockListing : IListingBase<EntryLockListingRow>, System.Collections.Generic.IEnumerable<EntryLockListingRow>, System.Collections.IEnumerable, System.IDisposable, System.Runtime.Serialization.ISerializable
    {
        EntryLockListingSettings Settings { get; }

        IPersistentLock GetPersistentLockFromRow(int rowIndex);

        EntryLockListingRow GetRow(int rowIndex);

        EntryLockListingRow[] GetRows(int rowIndex, int windowSize);
    }

    /// <summary>
    /// EntryLockListingFactory runs queries to list entry locks.
    /// </summary>
    public interface IEntryLockListingFactory
    {
        #region GetListing

        /// <summary>
        /// Every GetListing overload returns the concrete EntryLockListing class rather than the
        /// IEntryLockListing interface declared above.
        /// </summary>
        EntryLockListing GetListing(ISession session);

        EntryLockListing GetListing(MileVia.Security.Principal.LFIdentityReference ident, ISession session);

        EntryLockListing GetListing(int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session);

        EntryLockListing GetListing(MileVia.Security.Principal.LFIdentityReference ident, int preload, PersistentLockColumn sortColumn, SortDirection sortDir, ISession session);

        EntryLockListing GetListing(int preload, EntryLockListingSettings settings, ISession session);

        #endregion GetListing
    }
}
