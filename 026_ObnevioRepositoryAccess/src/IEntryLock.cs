using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///     IEntryLock represents a lock on an entry.
    /// </summary>
    public interface IEntryLock : System.IDisposable
    {
        /// <summary>
        /// Read-only here. Refresh below is the explicit way to extend the lock.
        /// </summary>
        bool AutoRefresh { get; }

        string Comment { get; }

        /// <summary>
        /// A TimeSpan, matching the optional TimeSpan? duration of IEntryInfo.Lock.
        /// </summary>
        TimeSpan Duration { get; }

        int EntryId { get; }

        LockExtent Extent { get; }

        bool IsActive { get; }

        Guid LockGuid { get; }

        /// <summary>
        /// This token is what IEntryFactory.Unlock takes alongside the entry ID.
        /// </summary>
        string LockToken { get; }

        string Path { get; }

        /// <summary>
        ///     LSAPI Session information
        /// </summary>
        ISession Session { get; }

        LockType Type { get; }

        /// <summary>
        ///     A graceful dispose.  This means do not unlock, but the IEntryLockInfo will become invalid.
        /// </summary>
        new void Dispose();

        /// <summary>
        ///     Refreshes the lock to the max possible from the time of the refresh call
        /// </summary>
        /// <param name="expandExtent"> Indicate the next iteration of the lock's extent expansion</param>
        /// <returns> If true, that means the lock was not refreshed. This lock instance is now invalid. </returns>
        bool Refresh(LockExtent expandExtent = LockExtent.None);

        /// <summary>
        /// This method unlocks an entry. It assumes you have the locktoken.
        /// </summary>
        void Unlock();
    }
}
