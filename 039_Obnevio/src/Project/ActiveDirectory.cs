/*
 * Caches the directory's users and groups in memory. The cache is loaded on first use by one LDAP
 * search of the configured domain and served from memory until it is cleared. Every public lookup
 * takes the reader side of accessLock, calls EnsureLoaded, then reads the shared static maps:
 * m_userInfo keyed by distinguished name, m_userInfoByGuid keyed by objectGUID, and
 * ToStringtoDNMap from a user's display text to its distinguished name. EnsureLoaded upgrades to
 * the writer side to run LoadUserInfo, which builds the new maps in locals and publishes them
 * together. Setting UserDomainName or calling ClearUserInfoCache drops m_userInfo, so the next
 * lookup reloads.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.Threading;

using Obnevio.BatchProcessor.Scanning.Logging;

namespace Obnevio.Project
{
    /// <summary>
    /// Provides information about all of the users in the workstation's active
    /// directory.
    /// </summary>
    public static class ActiveDirectory
    {
        /// <summary>
        /// Serializes loads inside EnsureLoaded. The null check under it stops a second thread from
        /// reloading after another thread's upgrade has already filled the cache.
        /// </summary>
        static object syncLock = new object();

        private static TimeSpan refreshTime = new TimeSpan(8, 0, 0);

        /// <summary>
        /// Main cache keyed by distinguished name. Null means not loaded, which is the signal
        /// EnsureLoaded and ClearUserInfoCache work with.
        /// </summary>
        private static Dictionary<string, ActiveDirectoryUser> m_userInfo;
        /// <summary>
        /// The same entries keyed by objectGUID. A repeated GUID keeps the last search result that
        /// carried it.
        /// </summary>
        private static Dictionary<Guid, ActiveDirectoryUser> m_userInfoByGuid;

        /// <summary>
        /// Maps a user's ToString text to its distinguished name for the type converter. It is
        /// refilled on each load, and the first user with a given text keeps that key.
        /// </summary>
        private static Dictionary<string, string> ToStringtoDNMap = new Dictionary<string, string>();

        static DateTime lastUpdated;
        /// <summary>
        /// Guards the maps: lookups hold the reader side, while loading and clearing hold the
        /// writer side. ReaderWriterLock lets a thread take the reader side again while already
        /// holding it, which TryGetUserByToString relies on.
        /// </summary>
        static ReaderWriterLock accessLock = new ReaderWriterLock();

        /// <summary>
        /// Gets or sets the domain to which get user info from
        /// </summary>
        private static string m_UserDomainName = System.Environment.UserDomainName;
        /// <summary>
        /// Assigning any value, even the current one, drops the cache, so the next lookup searches
        /// the new domain.
        /// </summary>
        public static string UserDomainName
        {
            get
            {
                return m_UserDomainName;
            }
            set
            {
                m_UserDomainName = value;
                ActiveDirectory.ClearUserInfoCache();
            }
        }
        /// <summary>
        /// Gets the current user in the convention of Active Directory
        /// </summary>
        public static ActiveDirectoryUser CurrentUser
        {
            // Matches the process's Environment.UserName against sAMAccountName
            // case-insensitively. Returns null when the account is not cached, for example when it
            // has no mail attribute and the search filter left it out.
            get
            {
                ActiveDirectoryUser activeDirectoryUser;
                if (ActiveDirectory.TryGetUserByLogOnName(Environment.UserName, out activeDirectoryUser))
                {
                    return activeDirectoryUser;
                }
                return null;
            }
        }
        /// <summary>
        /// Every caller here holds the reader lock. The upgrade releases it and takes the writer
        /// lock, so another thread may have loaded in between, hence the second null check. The
        /// downgrade in finally hands the caller back its reader lock even when the load throws, so
        /// the caller's ReleaseReaderLock stays balanced.
        /// </summary>
        static void EnsureLoaded()
        {
            if (m_userInfo != null)
            {
                return;
            }
            LockCookie loadCookie = accessLock.UpgradeToWriterLock(Timeout.Infinite);
            try
            {
                lock (syncLock)
                {
                    if (m_userInfo == null)
                    {
                        LoadUserInfo();
                    }
                }
            }
            finally
            {
                accessLock.DowngradeFromWriterLock(ref loadCookie);
            }
        }

        /// <summary>
        /// Scans every cached entry for a case-insensitive match on the log-on name and returns
        /// that entry's mail value, or null if none matches. A null user throws
        /// NullReferenceException at ToLower.
        /// </summary>
        public static string GetUserEmail(string user)
        {
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
                user = user.ToLower(CultureInfo.InvariantCulture);
                foreach (KeyValuePair<string, ActiveDirectoryUser> entry in m_userInfo)
                {
                    if (user == entry.Value.WindowsLogOn.ToLower(CultureInfo.CurrentCulture))
                    {
                        return entry.Value.Email;
                    }
                }
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
            return null;
        }

        /// <summary>
        /// Looks the user up by objectGUID. Returns null when the GUID is not cached.
        /// </summary>
        public static string GetUserEmail(Guid userGuid)
        {
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
                if (m_userInfoByGuid.ContainsKey(userGuid))
                {
                    return m_userInfoByGuid[userGuid].Email;
                }
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
            return null;
        }

        /// <summary>
        /// Gets a collection of all users in the Active Directory
        /// </summary>
        public static ICollection<ActiveDirectoryUser> AllUsers
        {
            // Copies the values into a new list and wraps it read-only, so the caller's collection
            // does not change when the cache reloads. The user objects themselves are still shared
            // with the cache.
            get
            {
                accessLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    EnsureLoaded();
                    List<ActiveDirectoryUser> userList = new List<ActiveDirectoryUser>(m_userInfo.Values);
                    return userList.AsReadOnly();
                }
                finally
                {
                    accessLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Returns true if an Active Directory user exist with the given guid.
        /// retUser will be the user if found, or null if no user was found.
        /// </summary>
        public static bool TryGetUserByGuid(Guid guid, out ActiveDirectoryUser retUser)
        {
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
                return m_userInfoByGuid.TryGetValue(guid, out retUser);
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }

        }

        /// <summary>
        /// Returns true if an Active Directory user exist with the given login name.
        /// retUser will be the user if found, or null if no user was found.
        /// </summary>
        public static bool TryGetUserByLogOnName(string logOnName, out ActiveDirectoryUser retUser)
        {
            // Linear scan over all entries, comparing case-insensitively in the current culture.
            // The first match in dictionary order wins, so two entries with the same log-on name
            // return whichever is enumerated first.
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
	            retUser = null;
	            foreach (ActiveDirectoryUser user in m_userInfo.Values)
	            {
	                if (string.Compare(logOnName, user.WindowsLogOn, true, CultureInfo.CurrentCulture) == 0)
	                {
	                    retUser = user;
	                    return true;
	                }
	            }

	            return false;
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns true if an Active Directory user exist with this display name.
        /// retUser will be the user if found, or null if no user was found.
        /// </summary>
        public static bool TryGetUserByDisplayName(string displayName, out ActiveDirectoryUser retUser)
        {
            // Same scan as the log-on lookup but on DisplayName. A display name shared by several
            // entries returns only the first one enumerated.
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
	            retUser = null;
	            foreach (ActiveDirectoryUser user in m_userInfo.Values)
	            {
	                if (string.Compare(displayName, user.DisplayName, true, CultureInfo.CurrentCulture) == 0)
	                {
	                    retUser = user;
	                    return true;
	                }
	            }

	            return false;
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns true if an Active Directory user exist with this distinguished name. 
        /// </summary>
        public static bool TryGetUserByDistinguishedName(string distinguishedName, out ActiveDirectoryUser retUser)
        {
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
                // Exact, case-sensitive key lookup. A null name makes the dictionary throw
                // ArgumentNullException.
                return m_userInfo.TryGetValue(distinguishedName, out retUser);
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Resolves the text produced by ActiveDirectoryUser.ToString in two steps: text to
        /// distinguished name through ToStringtoDNMap, then the name lookup, which takes and
        /// releases the reader lock again on the same thread. Example: a user with an empty
        /// DisplayName and CommonName "Sales" is found by the string "Sales".
        /// </summary>
        public static bool TryGetUserByToString(string representation, out ActiveDirectoryUser retUser)
        {
            accessLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                EnsureLoaded();
                if (ToStringtoDNMap.ContainsKey(representation))
                {
                    if (TryGetUserByDistinguishedName(ToStringtoDNMap[representation], out retUser))
                    {
                        return true;
                    }
                }

                retUser = null;
                return false;
            }
            finally
            {
                accessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// List of all users who have e-mail
        /// </summary>
        public static ICollection<ActiveDirectoryUser> UsersWithEmail
        {
            get
            {
                accessLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    EnsureLoaded();
                    // Keeps only entries that have both a distinguished name and a mail value,
                    // then sorts them by ToString text case-insensitively. The result is a fresh,
                    // modifiable list on each call.
                    List<ActiveDirectoryUser> usersWithEmail = new List<ActiveDirectoryUser>();
                    foreach (KeyValuePair<string, ActiveDirectoryUser> user in m_userInfo)
                    {
                        if (!string.IsNullOrEmpty(user.Value.DistinguishedName) && !string.IsNullOrEmpty(user.Value.Email))
                        {
                            usersWithEmail.Add(user.Value);
                        }
                    }

                    usersWithEmail.Sort(ActiveDirectoryUser.CompareByDisplayName);
                    return usersWithEmail;
                }
                finally
                {
                    accessLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Clears the internal cache of user info so we have to query the domain again to get user information.
        /// </summary>
        public static void ClearUserInfoCache()
        {
            // Takes the writer lock and resets only m_userInfo. The GUID and text maps keep their old
            // contents until the next load replaces them.
            accessLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                m_userInfo = null;
                lastUpdated = DateTime.MinValue;
            }
            finally
            {
                accessLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Loads the user info from the directory.
        /// </summary>
        private static void LoadUserInfo()
        {
            // Builds the new maps in locals so readers never see a half-filled cache. They are
            // published only after the search completes.
            Dictionary<string, ActiveDirectoryUser> userInfo = new Dictionary<string, ActiveDirectoryUser>();
            Dictionary<Guid, ActiveDirectoryUser> userInfoByGUID = new Dictionary<Guid, ActiveDirectoryUser>();

            string searchRoot = "";
            LockCookie cookie = new LockCookie();
            bool upgraded = false;
            try
            {
                // Matches objects that have a common name and a mail attribute and are either
                // person users or groups, so accounts without mail never reach the cache.
                string searchFilter = "(&(&(CN=*)(mail=*))(|(&(objectClass=user)(objectCategory=person))(objectClass=group)))";
                string[] propertiesToList = new string[] { "CN", "displayName", "givenName", "name", "SN", "sAMAccountName", "mail", "proxyaddresses", "sAMAccountType", "member", "distinguishedName", "entryUUID",  "objectGUID" };
				// Uses only the part before the first backslash as the LDAP root. For a domain
				// name written "TOP\SUB", the search root is "TOP".
				if (m_UserDomainName.Contains("\\"))
                {
                    searchRoot = m_UserDomainName.Split(new char[] { '\\' })[0];
                }
				else
				{
                    searchRoot = m_UserDomainName;
                }

                DirectoryEntry rootDirectoryEntry = new DirectoryEntry("LDAP://" + searchRoot);
                Dictionary<ActiveDirectoryUser, List<string>> usersGroups = new Dictionary<ActiveDirectoryUser, List<string>>();

                using (DirectorySearcher search = new DirectorySearcher(rootDirectoryEntry, searchFilter, propertiesToList))
                {
                    search.CacheResults = false;
                    // A non-zero page size makes the searcher page through all results instead of
                    // stopping at a single server response. Results are not cached on the client.
                    search.PageSize = Int32.MaxValue;

                    using (SearchResultCollection searchResults = search.FindAll())
                    {
                        // iterates over the objects found
                        foreach (SearchResult searchResult in searchResults)
                        {
                            // adds objects to the user list
                            if ((searchResult.Properties.Contains("distinguishedName")) && (searchResult.Properties["distinguishedName"].Count > 0))
                            {
                                // Only results carrying a distinguishedName become entries,
                                // because that value is the main map key.
                                ActiveDirectoryUser user = new ActiveDirectoryUser();

                                if ((searchResult.Properties.Contains("objectGUID")) && (searchResult.Properties["objectGUID"].Count > 0))
                                {
                                    // objectGUID arrives as a raw byte array and is turned into a
                                    // Guid directly.
                                    user.Guid = new Guid((byte[])searchResult.Properties["objectGUID"][0]);
                                }

                                // copy the additional properties
                                if ((searchResult.Properties.Contains("distinguishedName")) && (searchResult.Properties["distinguishedName"].Count > 0))
                                {
                                    user.DistinguishedName = searchResult.Properties["distinguishedName"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("CN")) && (searchResult.Properties["CN"].Count > 0))
                                {
                                    user.CommonName = searchResult.Properties["CN"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("displayName")) && (searchResult.Properties["displayName"].Count > 0))
                                {
                                    user.DisplayName = searchResult.Properties["displayName"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("givenName")) && (searchResult.Properties["givenName"].Count > 0))
                                {
                                    user.FirstName = searchResult.Properties["givenName"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("name")) && (searchResult.Properties["name"].Count > 0))
                                {
                                    user.Name = searchResult.Properties["name"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("SN")) && (searchResult.Properties["SN"].Count > 0))
                                {
                                    user.LastName = searchResult.Properties["SN"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("sAMAccountName")) && (searchResult.Properties["sAMAccountName"].Count > 0))
                                {
                                    user.WindowsLogOn = searchResult.Properties["sAMAccountName"][0] as string;
                                }
                                if ((searchResult.Properties.Contains("mail")) && (searchResult.Properties["mail"].Count > 0))
                                {
                                    user.Email = searchResult.Properties["mail"][0] as string;
                                }
                                if (searchResult.Properties.Contains("proxyaddresses"))
                                {
                                    // Copies every proxy address value, not only the first.
                                    foreach (string proxyAddress in searchResult.Properties["proxyaddresses"])
                                    {
                                        user.ProxyAddresses.Add(proxyAddress);

                                    }
                                }
                                if ((searchResult.Properties.Contains("sAMAccountType")) && (searchResult.Properties["sAMAccountType"].Count > 0))
                                {
                                    // The numeric sAMAccountType is cast straight to
                                    // ActiveDirectoryAccountType, which IUser.IsGroup later reads.
                                    user.AccountType = (ActiveDirectoryAccountType)((int)searchResult.Properties["sAMAccountType"][0]);
                                }

                                if ((searchResult.Properties.Contains("member")) && (searchResult.Properties["member"].Count > 0))
                                {
                                    List<string> memberGuids = new List<string>();
                                    foreach (string member in searchResult.Properties["member"])
                                    {
                                        memberGuids.Add(member);
                                    }
                                    usersGroups.Add(user, memberGuids);
                                }

                                // Add throws on a repeated distinguished name, which aborts the
                                // whole load through the catch below. The GUID map uses the
                                // indexer and so overwrites instead.
                                userInfo.Add(user.DistinguishedName, user);
                                userInfoByGUID[user.Guid] = user;
                            }
                        }
                    }
                }
                // Takes the writer lock only to publish. The search above ran under whatever lock
                // EnsureLoaded already held.
                cookie = accessLock.UpgradeToWriterLock(Timeout.Infinite);
                upgraded = true;
                m_userInfo = userInfo;
                m_userInfoByGuid = userInfoByGUID;
                // The text map is cleared and refilled in place rather than replaced.
                ToStringtoDNMap.Clear();
                foreach (ActiveDirectoryUser user in m_userInfo.Values)
                {
                    // Entries whose ToString text is null are skipped, and the first user with a
                    // given text keeps that key.
                    if (user.ToString() != null && user.DistinguishedName != null && !ToStringtoDNMap.ContainsKey(user.ToString()))
                    {
                        ToStringtoDNMap.Add(user.ToString(), user.DistinguishedName);
                    }
                }
                lastUpdated = DateTime.Now;
            }
            catch (Exception ex)
            {
                userInfo = null;
                // Logs through the scanning logger and rethrows. If the failure happens during the
                // search, m_userInfo is still null, so the next lookup tries the load again.
                ScanningLogger.Current.HandleError(ex);
                throw;
            }
            finally
            {
                // Downgrades only if the upgrade happened, which restores the reader lock the
                // caller's finally block releases. EnsureLoaded already holds the writer lock, so
                // IsWriterLockHeld cannot tell whether this upgrade happened.
                if (upgraded)
                    accessLock.DowngradeFromWriterLock(ref cookie);
            }
        }
    }
}
