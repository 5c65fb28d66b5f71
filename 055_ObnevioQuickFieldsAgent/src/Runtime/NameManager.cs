/*
 * Hands out unique item names per transfer category by checking candidate names against file names
 * already on disk and against unexpired names reserved in memory under other reservation ids. When
 * a name is taken, it appends " 1", " 2" and so on until one is free, then records a reservation.
 * Reservations live in static per-category lists, each guarded by its own ReaderWriterLockSlim;
 * the lists and locks are created once for every enum value in the static constructor. A free name
 * is chosen under a read lock, then checked again under the write lock before it is stored, and
 * the search repeats if another thread took the name in between. Releasing removes entries by
 * reservation id, optionally filtered by name, and this is the only way entries leave the lists;
 * expired entries are ignored when collecting names but are not removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Obnevio.QuickFields.Agent.Services;
using System.IO;

namespace Obnevio.QuickFields.Agent.Runtime
{
    using AgentService = Obnevio.QuickFields.Agent.Services.AgentService; // the WCF service class, not the Windows service of the same name
    internal static class NameManager
    {
        /// <summary>
        /// One name held for one reservation id within one category until a UTC deadline. Name
        /// matching is case-insensitive.
        /// </summary>
        internal class ReservedName
        {
            private ItemTransferCategory itemCategory;
            private string itemName;
            private DateTime reservedUntil;
            private string reservationId;

            #region Properties

            public string ReservationId
            {
                get { return reservationId; }
            }
            public bool IsExpired
            {
                get { return DateTime.UtcNow > reservedUntil; }
            }
            public string Name
            {
                get { return itemName; }
            }

            #endregion


            #region Static Methods
            /// <summary>
            /// A zero reserveTime becomes five minutes, so TimeSpan.Zero passed at 12:00 UTC gives
            /// a deadline of 12:05 UTC. Any other span, including a negative one, is used as given,
            /// and a negative span gives an entry that is already expired.
            /// </summary>
            public static ReservedName Create(AgentService service, string reservationId, ItemTransferCategory category, string name, TimeSpan reserveTime)
            {
                if (reserveTime == TimeSpan.Zero)
                    reserveTime = TimeSpan.FromMinutes(5);

                return new ReservedName()
                {
                    itemCategory = category,
                    itemName = name,
                    reservedUntil = DateTime.UtcNow + reserveTime,
                    reservationId = reservationId,
                };
            }

            #endregion

            public bool IsMatch(string name)
            {
                return string.Equals(itemName, name, StringComparison.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Extends the existing deadline rather than the current time. An entry that expired
            /// ten minutes ago and is given five more minutes is still expired.
            /// </summary>
            public void AddMoreTime(TimeSpan time)
            {
                reservedUntil = reservedUntil + time;
            }
        }

        /// <summary>
        /// Per-category reservation lists. Each list is changed only while holding the write lock
        /// stored under the same key in nameLocks.
        /// </summary>
        static Dictionary<ItemTransferCategory, List<ReservedName>> reservedNames = new Dictionary<ItemTransferCategory, List<ReservedName>>();
        static Dictionary<ItemTransferCategory, ReaderWriterLockSlim> nameLocks = new Dictionary<ItemTransferCategory, ReaderWriterLockSlim>();
        /// <summary>
        /// Adds one list and one lock for every defined enum value, so every lookup by a defined
        /// category finds an entry. NoRecursion makes a thread throw if it tries to re-enter a lock
        /// it already holds, except for the step from upgradeable read to write.
        /// </summary>
        static NameManager()
        {
            foreach (ItemTransferCategory category in Enum.GetValues(typeof(ItemTransferCategory)))
            {
                reservedNames.Add(category, new List<ReservedName>());
                nameLocks.Add(category, new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion));
            }
        }


        /// <summary>
        /// Returns the first free variant of name and reserves it for reservationId. Example: if
        /// "Report" and "Report 1" exist on disk, the candidates are "Report", then "Report 1",
        /// then "Report 2", and "Report 2" is reserved and returned. Names reserved under the same
        /// reservationId are not counted as taken, so asking again with the same id can return a
        /// name that id already holds.
        /// </summary>
        internal static string SuggestItemName(AgentService agentService, string reservationId, ItemTransferCategory itemCategory, string name, TimeSpan reserveTime)
        {
            HashSet<string> existingNames;

            while (true)
            {
                existingNames = new HashSet<string>();
                GetAllCurrentNames(existingNames, itemCategory);
                // The first pass takes the category's read lock, so other readers can run while
                // the candidate is being chosen.
                AddAllReservedNames(existingNames, reservationId, itemCategory, agentService, true);

                string firstSuggestion = name;
                int numberToAppend = 0;
                // The set uses the default case-sensitive string comparison, so an existing
                // "report" does not block the candidate "Report".
                while (existingNames.Contains(name))
                {
                    name = string.Format("{0} {1}", firstSuggestion, ++numberToAppend);
                }

                ReservedName res = ReservedName.Create(agentService, reservationId, itemCategory, name, reserveTime);

                // reserve the name
                nameLocks[itemCategory].EnterWriteLock();
                try
                {
                    // just in case update our list
                    GetAllCurrentNames(existingNames, itemCategory);
                    // getLock is false here because this thread already holds the write lock, and
                    // with NoRecursion entering the read lock would throw. The fresh names are
                    // added to the same set used for the first pass.
                    AddAllReservedNames(existingNames, reservationId, itemCategory, agentService, false);

                    // make sure the name was not added while were getting our lock
                    if (!existingNames.Contains(name))
                    {
                        reservedNames[itemCategory].Add(res);
                        // Returning inside the try still runs the finally, which releases the
                        // write lock. If the name was taken in the meantime, the outer loop
                        // rebuilds the set and searches again.
                        return name;
                    }
                }
                finally { nameLocks[itemCategory].ExitWriteLock(); }
            }

        }

        /// <summary>
        /// Removes this reservation id's entries whose name matches case-insensitively. Whether an
        /// entry has expired makes no difference.
        /// </summary>
        internal static void ReleaseItemName(AgentService agentService, string reservationId, ItemTransferCategory itemCategory, string name)
        {
            ReleaseReservedNames(agentService, reservationId, itemCategory, name);
        }

        /// <summary>
        /// Passes a null name for each category, which removes every entry held by the reservation
        /// id.
        /// </summary>
        internal static void ReleaseReservedNames(AgentService agentService, string reservationId)
        {
            foreach (ItemTransferCategory category in reservedNames.Keys)
            {
                ReleaseReservedNames(agentService, reservationId, category, null);
            }
        }

        #region Helper Methods

        /// <summary>
        /// The upgradeable read lock lets ordinary readers continue during the scan, but only one
        /// thread at a time can hold it. Matches are collected first because removing items from a
        /// List while enumerating it throws InvalidOperationException.
        /// </summary>
        private static void ReleaseReservedNames(AgentService agentService, string reservationId, ItemTransferCategory itemCategory, string itemName)
        {
            List<ReservedName> toRemove = new List<ReservedName>();
            try
            {
                nameLocks[itemCategory].EnterUpgradeableReadLock();
                List<ReservedName> reserved = reservedNames[itemCategory];
                foreach (ReservedName name in reserved)
                {
                    // Reservation ids are compared ordinally and case-sensitively, and a null id
                    // matches only entries whose id is also null.
                    if (string.Equals(name.ReservationId, reservationId))
                    {
                        if (itemName == null || name.IsMatch(itemName))
                        {
                            toRemove.Add(name);
                        }
                    }
                }

                if (toRemove.Count > 0)
                {
                    // A timeout of -1 waits indefinitely while upgrading to the write lock. The
                    // write lock is released in the inner finally, before the outer finally
                    // releases the upgradeable lock.
                    nameLocks[itemCategory].TryEnterWriteLock(-1);
                    try
                    {
                        foreach (ReservedName name in toRemove)
                        {
                            reserved.Remove(name);
                        }
                    }
                    finally
                    {
                        nameLocks[itemCategory].ExitWriteLock();
                    }
                }
            }
            finally { nameLocks[itemCategory].ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Maps a category to the provider that lists its items. Categories with no case return
        /// null, and GetAllCurrentNames then adds no disk names for them.
        /// </summary>
        private static IItemReaderProvider CreateFileReaderProvider(ItemTransferCategory itemCategory)
        {
            switch (itemCategory)
            {
                case ItemTransferCategory.Schedule:
                    return new ScheduleProvider();
                case ItemTransferCategory.SessionReference:
                    return new SessionReferenceProvider();
                case ItemTransferCategory.ResultLog:
                    return new ResultsProvider();
                case ItemTransferCategory.OutputLog:
                    // this is an odd sticking point because we don't know if the item we are trying
                    // to suggest has an instance id so we will just use the directory as the 
                    // filter pattern
                    return new OutputLogReferenceProvider();
                case ItemTransferCategory.Settings:
                    return new SettingsProvider(NoSettingsCallback);
                default:
                    return null;
            }
        }



        #region Functions

        /// <summary>
        /// Adds the names of unexpired reservations held by other reservation ids. Callers that
        /// already hold the category's write lock pass getLock false.
        /// </summary>
        private static void AddAllReservedNames(HashSet<string> allNames, string reservationId, ItemTransferCategory itemCategory, AgentService agentService, bool getLock)
        {
            if (getLock)
                nameLocks[itemCategory].EnterReadLock();
            try
            {
                foreach (ReservedName reserved in reservedNames[itemCategory])
                {
                    if (!reserved.IsExpired && !string.Equals(reserved.ReservationId, reservationId))
                    {
                        allNames.Add(reserved.Name);
                    }
                }
            }
            finally
            {
                if (getLock)
                    nameLocks[itemCategory].ExitReadLock();
            }
        }

        /// <summary>
        /// Given to SettingsProvider as its callback. It writes the application's current settings
        /// through the Save extension, which produces Settings.xml.
        /// </summary>
        private static void NoSettingsCallback(object sender, EventArgs args)
        {
            AgentApplication.Instance.CurrentSettings.Save();
        }

        /// <summary>
        /// Only providers that also implement IFileReaderProvider contribute names, and the others
        /// yield null from the cast. Each name is the file name with its last extension removed, so
        /// "Nightly.xml" becomes "Nightly" and "Nightly.v2.xml" becomes "Nightly.v2".
        /// </summary>
        private static void GetAllCurrentNames(HashSet<string> allNames, ItemTransferCategory itemCategory)
        {
            IFileReaderProvider reader = CreateFileReaderProvider(itemCategory) as IFileReaderProvider;
            if (reader != null)
            {
                foreach (FileInfo file in reader.Files)
                {
                    string name = Path.GetFileNameWithoutExtension(file.Name);
                    allNames.Add(name);
                }
            }
        }

        #endregion


        #endregion
    }
}
