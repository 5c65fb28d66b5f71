using System;
using Google.Protobuf;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>
    /// Represents a lock entry event that has occurred in Obnevio.
    /// </summary>
    [Serializable]
    public sealed class LockEntryActivity : ActivityRecord
    {
        /// <summary>
        /// Gets the entry ID of the locked entry. NOTE: If the lock is applied to an entry with a UUID, the entry ID will be 0. You 
        /// can get a reference to the entry from the EntryUuid property instead and use GetEntry() to get the entry reference.
        /// </summary>
        public int EntryId { get; private set; }

        /// <summary>
        /// Gets the entry type of the locked entry.
        /// </summary>
        public EntryType EntryType { get; private set; }

        /// <summary>
        /// Gets the UUID of the locked entry. NOTE: If the lock is applied to an entry without a UUID, an empty guid will be returned.
        /// </summary>
        public Guid EntryUuid { get; private set; }

        /// <summary>
        /// Gets the parent ID of the locked entry.
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the path of the locked entry.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the token of the lock.
        /// </summary>
        public Guid LockToken { get; private set; }

        /// <summary>
        /// Gets the timeout for this lock. 0 is infinite.
        /// </summary>
        public int LockTimeout { get; private set; }

        /// <summary>
        /// Gets the scope of this lock.
        /// 0 = nolock, 1 = shared lock, 2 = exclusive lock
        /// </summary>
        public int LockScope { get; private set; }

        /// <summary>
        /// Gets the depth of this lock.
        /// 0 = Single entry locked, -1 = Subitems are also locked
        /// </summary>
        public int LockDepth { get; private set; }

        /// <summary>
        /// Gets a value indicating if locks is stored in the database or in memory.
        /// </summary>
        public bool IsLockPersistent { get; private set; }

        /// <summary>
        /// Fills this record from a notification. Fields are set only when the notification carries
        /// a lock-entry message; otherwise they keep their defaults.
        /// </summary>
        internal override void ParseFromNotification(Notification notification)
        {
            // The base class parses the shared fields first, so this override adds only the
            // lock-specific ones.
            base.ParseFromNotification(notification);
            if (notification.ActivityMessage != null && notification.ActivityMessage.LockEntry != null)
            {
                LockEntryActivityMessage message = notification.ActivityMessage.LockEntry;

                // A missing or empty UUID leaves EntryUuid as Guid.Empty, which matches the
                // property documentation for entries without a UUID.
                if (message.Uuid != null && !message.Uuid.IsEmpty)
                {
                    EntryUuid = ActivityRecord.GByteStringToGuid(message.Uuid);
                }
                EntryId = message.EntryId;
                // Path stays null when the message path is null or empty, because the conversion
                // to a user path is skipped.
                if (!string.IsNullOrEmpty(message.Path))
                {
                    Path = ProtocolUtil.ToUserPath(message.Path);
                }
                ParentId = message.ParentId;
                // This is a plain cast, so an Etype value with no matching EntryType member is
                // stored unchanged and is not rejected.
                EntryType = (EntryType)message.Etype;
                // A missing or empty token leaves LockToken as Guid.Empty.
                if (message.LockToken != null && !message.LockToken.IsEmpty)
                {
                    LockToken = ActivityRecord.GByteStringToGuid(message.LockToken);
                }
                LockTimeout = message.Timeout;
                LockScope = message.Scope;
                LockDepth = message.Depth;
                IsLockPersistent = message.IsPersistent;
            }
        }
    }
}
