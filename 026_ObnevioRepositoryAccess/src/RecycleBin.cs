using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Principal;
using System.Xml.Schema;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess {
    /// <summary>
    /// You may use the RecycleBin class to perform recycle bin operations. Recycle bin operations include deleting, restoring, and purging entries, and listing entries that already exist in the recycle bin.
    /// </summary>
    public static partial class RecycleBin {
        // ----------------------------------------------------------------------
        #region RecycleBin Methods

        /// <summary>
        /// Purges all the entries in the recycle bin.
        /// </summary>
        /// <param name="session">Session object representing the repository connection.</param>
        public static void PurgeAllEntries(ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(session == null)
                throw new ArgumentNullException("session");
            // This purge has no sid filter. The server decides which entries this session may
            // purge.
            SendPurgeRequest(new HttpUrl("/+LF/recyclebin/all"), session);
        }

        /// <summary>
        /// Purges all the entries in the recycle bin deleted by a certain user, or all of the entries in the recycle bin if the specified user has the "Manage recycle bin" right.
        /// </summary>
        /// <param name="reference">LFIdentityReference object representing the user specified as a filter.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        public static void PurgeAllEntries(LFIdentityReference reference, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(reference == null)
                throw new ArgumentNullException("reference");
            if(session == null)
                throw new ArgumentNullException("session");
            // The reference is translated to a SID because the server filters by the sid query
            // value.
            var sid = (LFSecurityIdentifier)reference.Translate(typeof(LFSecurityIdentifier));
            var uri = new HttpUrl("/+LF/recyclebin/all");
            uri.InsertQuery("sid", sid.Value);
            SendPurgeRequest(uri, session);
        }

        /// <summary>
        /// Purges all the entries in the recycle bin deleted by a certain user, or all of the entries in the recycle bin if the specified user has the "Manage recycle bin" right.
        /// </summary>
        /// <param name="account">AccountReference object representing the user specified as a filter.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        public static void PurgeAllEntries(AccountReference account, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(account == null)
                throw new ArgumentNullException("account");
            if(session == null)
                throw new ArgumentNullException("session");
            // This converts the account to a SID and reuses the LFIdentityReference overload, so
            // both paths build the same request.
            PurgeAllEntries(account.LFToSecurityIdentifier(), session);
        }

        /// <summary>
        /// Purges the entry from the recycle bin.
        /// </summary>
        /// <param name="entryId">Entry id (tocid) of the entry to delete.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        ///  <returns>True if the entry was successfully purged. False if the entry is not in the recycle bin.</returns>
        public static bool PurgeEntry(int entryId, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Entry ids below 1 are rejected before any request is sent.
            if(entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");
            if(session == null)
                throw new ArgumentNullException("session");

            // Any ObnevioRepositoryException during the purge becomes false. That covers a
            // missing entry and also any other failure the server reports through that exception
            // type.
            try {
                var uri = new HttpUrl("/+LF/recyclebin");
                uri.AddPathComponent(entryId);
                SendPurgeRequest(uri, session);
            } catch(ObnevioRepositoryException) // thrown if we can't find the entry with the given tocid
              {
                  return false;
              }

            return true;
        }

        /// <summary>
        /// Purges the entry from the recycle bin.
        /// </summary>
        /// <param name="entryUuid">Entry UUID of the entry to delete.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>True if the entry was successfully purged. False if the entry is not in the recycle bin.</returns>
        public static bool PurgeEntry(Guid entryUuid, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Guid.Empty is rejected because it can never name an entry.
            if(entryUuid.Equals(Guid.Empty))
                throw new ArgumentException("The nil UUID is not a valid entry UUID.", "entryUuid");
            if(session == null)
                throw new ArgumentNullException("session");

            // As with the id overload, every ObnevioRepositoryException maps to false.
            try {
                var uri = new HttpUrl("/+LF/recyclebin");
                uri.AddPathComponent(entryUuid);
                SendPurgeRequest(uri, session);
            } catch(ObnevioRepositoryException) // thrown if we can't find the entry with the given uuid
              {
                  return false;
              }

            return true;
        }

        /// <summary>
        /// Restores the entry from the recycle bin.
        /// </summary>
        /// <param name="entryId">Entry id (tocid) of the entry to restore.</param>
        /// <param name="newPath">New path of the restored entry.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        public static void RestoreEntry(int entryId, string newPath, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");
            // Null is rejected, but an empty newPath is allowed. SendRestoreRequest then sends no
            // Destination header, which restores the entry to its original location.
            if(newPath == null)
                throw new ArgumentNullException("newPath");
            if(session == null)
                throw new ArgumentNullException("session");

            var uri = new HttpUrl("/+LF/recyclebin");
            uri.AddPathComponent(entryId);
            // Restores are always sent synchronously, so the returned operation id is discarded.
            SendRestoreRequest(uri, newPath, false, session);
        }

        /// <summary>
        /// Restores the entry from the recycle bin.
        /// </summary>
        /// <param name="entryUuid">Entry UUID of the entry to restore.</param>
        /// <param name="newPath">New path of the restored entry.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        public static void RestoreEntry(Guid entryUuid, string newPath, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(entryUuid.Equals(Guid.Empty))
                throw new ArgumentException("The nil UUID is not a valid entry UUID.", "entryUuid");
            if(newPath == null)
                throw new ArgumentNullException("newPath");
            if(session == null)
                throw new ArgumentNullException("session");

            var uri = new HttpUrl("/+LF/recyclebin");
            uri.AddPathComponent(entryUuid);
            SendRestoreRequest(uri, newPath, false, session);
        }

        /// <summary>
        /// Gets a listing of entries in the recycle bin.
        /// </summary>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying sortColumn and sortDirection.</returns>
        public static RecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(session == null)
                throw new ArgumentNullException("session");

            // The typed null local picks the LFSecurityIdentifier overload, and the call is sent
            // with no sid filter.
            LFSecurityIdentifier sid = null;
            return GetListing(sortColumn, sortDirection, sid, session);
        }

        /// <summary>
        /// Gets a listing of entries in the recycle bin.
        /// </summary>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="sidFilter">SID filter specifying the user sid to show entries deleted by that user.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying sortColumn, sortDirection, and sidFilter.</returns>
        public static RecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, LFSecurityIdentifier sidFilter, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(session == null)
                throw new ArgumentNullException("session");

            var uriQuery = "sort=" + RecycleBinColumnToString(sortColumn);
            // Any direction other than Ascending is sent as "desc".
            var orderQuery = "order=" + (sortDirection == Obnevio.RepositoryAccess.SortDirection.Ascending ? "asc" : "desc");

            var query = uriQuery + "&" + orderQuery;
            // A null filter leaves out the sid parameter, which lists entries from all deleters.
            if(sidFilter != null) {
                query += "&sid=" + sidFilter.Value;
            }

            return new RecycleBinListing(query, session);
        }

        /// <summary>
        /// Gets a listing of entries in the recycle bin.
        /// </summary>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="sidFilter">SID filter specifying the user sid to show entries deleted by that user.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying sortColumn, sortDirection, and sidFilter.</returns>
        public static RecycleBinListing GetListing(RecycleBinColumn sortColumn, SortDirection sortDirection, SecurityIdentifier sidFilter, ISession session) {
            // The Windows SID is converted to the portable SID before the query is built.
            return GetListing(sortColumn, sortDirection, LFSecurityIdentifier.ToLFSid(sidFilter), session);
        }

        /// <summary>
        /// Gets a listing of entries in a specific subtree in the recycle bin.
        /// </summary>
        /// <param name="parentId">Entry id (tocid) of the sub-tree root.</param>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying parentId, sortColumn, and sortDirection.</returns>
        public static RecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            // In the subtree listing, parentId must be 1 or greater. The query then gets
            // parentid=N, for example "parentid=5&sort=name&order=asc".
            if(parentId < 1)
                throw new ArgumentOutOfRangeException("parentId");
            if(session == null)
                throw new ArgumentNullException("session");

            // The invariant culture keeps parentId formatted as plain digits whatever the thread
            // culture is.
            return new RecycleBinListing(
                string.Format(CultureInfo.InvariantCulture, "parentid={0}&sort={1}&order={2}", parentId, RecycleBinColumnToString(sortColumn),
                (sortDirection == Obnevio.RepositoryAccess.SortDirection.Ascending ? "asc" : "desc")), session);
        }

        /// <summary>
        /// Gets a listing of entries in a specific subtree in the recycle bin.
        /// </summary>
        /// <param name="parentId">Entry id (tocid) of the sub-tree root.</param>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="sidFilter">SID filter specifying the user sid to show entries deleted by that user.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying parentId, sortColumn, sortDirection, and sidFilter.</returns>
        public static RecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, LFSecurityIdentifier sidFilter, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(parentId < 1)
                throw new ArgumentOutOfRangeException("parentId");
            // Unlike the overload without a parent, this one requires a filter. Null throws
            // instead of listing all deleters.
            if(sidFilter == null)
                throw new ArgumentNullException("sidFilter");
            if(session == null)
                throw new ArgumentNullException("session");

            return new RecycleBinListing(string.Format(CultureInfo.InvariantCulture, "parentid={0}&sort={1}&order={2}&sid={3}", parentId, RecycleBinColumnToString(sortColumn),
                                                (sortDirection == Obnevio.RepositoryAccess.SortDirection.Ascending ? "asc" : "desc"), sidFilter.Value), session);
        }

        /// <summary>
        /// Gets a listing of entries in a specific subtree in the recycle bin.
        /// </summary>
        /// <param name="parentId">Entry id (tocid) of the sub-tree root.</param>
        /// <param name="sortColumn">Column to sort by.</param>
        /// <param name="sortDirection">Direction to sort in.</param>
        /// <param name="sidFilter">SID filter specifying the user sid to show entries deleted by that user.</param>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A listing of the entries in the recycle bin satisfying parentId, sortColumn, sortDirection, and sidFilter.</returns>
        public static RecycleBinListing GetListing(int parentId, RecycleBinColumn sortColumn, SortDirection sortDirection, SecurityIdentifier sidFilter, ISession session) {
            // The binary form is copied into a fresh buffer sized by BinaryLength to build the
            // portable SID.
            var bytes = new byte[sidFilter.BinaryLength];
            sidFilter.GetBinaryForm(bytes, 0);
            var lfSid = new LFSecurityIdentifier(bytes, 0);

            return GetListing(parentId, sortColumn, sortDirection, lfSid, session);
        }

        /// <summary>
        /// Gets the LFRecycleBinTrusteeCollection of users who have deleted entries currently in the recycle bin.
        /// </summary>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A trustee collection of users whose sids match sids of users who have deleted entries currently in the recycle bin.</returns>
        public static LFRecycleBinTrusteeCollection LFGetTrustees(ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(session == null)
                throw new ArgumentNullException("session");

            // An initial capacity of 16 is only a starting size. The list grows to as many
            // trustees as the server returns.
            var sidList = new List<LFSecurityIdentifier>(16);

            using(var request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/recyclebintrustees"))) {
                using(var response = SessionHelper.SendRequest(session, request, Source_File, "LFGetTrustees")) {
                    // check results
                    if(response.StatusCode != HttpStatusCode.OK) {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    var reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // A response without a col element counts as malformed. A col element with no
                    // trustee children gives an empty collection.
                    if(!reader.ReadToFollowing("col", LFNS))
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    while(reader.ReadToFollowing("trustee", LFNS)) {
                        // Each trustee's sid attribute is parsed as a string SID. A missing or
                        // badly formed attribute makes that constructor throw.
                        sidList.Add(new LFSecurityIdentifier(reader.GetAttribute("sid")));
                    }

                    reader.Close();
                }
            }

            return new LFRecycleBinTrusteeCollection(sidList, session);
        }

        /// <summary>
        /// Gets the RecycleBinTrusteeCollection of users who have deleted entries currently in the recycle bin.
        /// </summary>
        /// <param name="session">Session object representing the repository connection.</param>
        /// <returns>A trustee collection of users whose sids match sids of users who have deleted entries currently in the recycle bin.</returns>
        public static RecycleBinTrusteeCollection GetTrustees(ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(session == null)
                throw new ArgumentNullException("session");

            // This is the same parse as LFGetTrustees, but into Windows SecurityIdentifier values,
            // and the result is passed on as an array.
            var sidList = new List<SecurityIdentifier>(16);
            using(var request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/recyclebintrustees"))) {
                using(var response = SessionHelper.SendRequest(session, request, Source_File, "GetTrustees")) {
                    // check results
                    if(response.StatusCode != HttpStatusCode.OK) {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    var reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if(!reader.ReadToFollowing("col", LFNS))
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    while(reader.ReadToFollowing("trustee", LFNS)) {
                        sidList.Add(new SecurityIdentifier(reader.GetAttribute("sid")));
                    }

                    reader.Close();
                }
            }

            return new RecycleBinTrusteeCollection(sidList.ToArray(), session);
        }
        #endregion

        // ----------------------------------------------------------------------
        #region Internal Helpers
        internal static void SendPurgeRequest(HttpUrl uriPath, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            using(var request = SessionHelper.CreateRequest(session, uriPath)) {
                // DELETE with a 900 second read and write timeout allows for purges that take a
                // long time on the server.
                request.Method = "DELETE";
                request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
                using(var response = SessionHelper.SendRequest(session, request, Source_File, "SendPurgeRequest")) {
                    // check results
                    if(response.StatusCode != HttpStatusCode.OK) {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// This returns the server's operation id when one is sent back, and Guid.Empty otherwise,
        /// for example on a synchronous restore.
        /// </summary>
        internal static Guid SendRestoreRequest(HttpUrl uri, string newPath, bool isAsyn, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            using(var request = SessionHelper.CreateRequest(session, uri)) {
                request.Method = "MOVE";
                //only set destination when the caller indeed wants to rename the entry. Otherwise
                //server will complain in this case."Source and Destination URL are the same.
                //It is an error for source and destination to be the same resource.
                if(!string.IsNullOrEmpty(newPath)) {
                    request.Headers.Add("Destination", new HttpUrl(new EntryPath(newPath)).ToUrlString().OriginalString);
                }
                // "T" asks the server to run the restore as a long operation, and "F" asks it to
                // finish before replying.
                request.Headers.Add("X-LF-LongOperation", isAsyn ? "T" : "F");
                request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
                using(var response = SessionHelper.SendRequest(session, request, Source_File, "SendRestoreRequest")) {
                    // check results
                    if(response.StatusCode != HttpStatusCode.OK) {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // The operation id header is optional. Its absence is not an error.
                    if(response.Headers.ContainsKey("X-LF-OperationID")) {
                        return new Guid(response.Headers["X-LF-OperationID"]);
                    } else {
                        return Guid.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// This maps each column to the server's sort key. DeleterSid and DeleterName both sort by
        /// "deleter", and unlisted values fall back to "tocid".
        /// </summary>
        internal static string RecycleBinColumnToString(RecycleBinColumn column) {
            string colName = null;
            switch(column) {
                case RecycleBinColumn.ParentPath:
                    colName = "path";
                    break;
                case RecycleBinColumn.Name:
                    colName = "name";
                    break;
                case RecycleBinColumn.Id:
                    colName = "tocid";
                    break;
                case RecycleBinColumn.Guid:
                    colName = "uuid";
                    break;
                case RecycleBinColumn.Type:
                    colName = "etype";
                    break;
                case RecycleBinColumn.CreatedDateTime:
                    colName = "created";
                    break;
                case RecycleBinColumn.DeletedDateTime:
                    colName = "deleted";
                    break;
                case RecycleBinColumn.DeleterSid:
                case RecycleBinColumn.DeleterName:
                    colName = "deleter";
                    break;
                case RecycleBinColumn.EdocMimeType:
                    colName = "edocmime";
                    break;
                case RecycleBinColumn.Extension:
                    colName = "extension";
                    break;
                case RecycleBinColumn.ObjectType:
                    colName = "doctype";
                    break;
                case RecycleBinColumn.PageCount:
                    colName = "page-count";
                    break;
                case RecycleBinColumn.PageNumber:
                    colName = "pagenum";
                    break;
                case RecycleBinColumn.FileId:
                    colName = "edocid";
                    break;
                default:
                    colName = "tocid";
                    break;
            }
            return colName;
        }
        #endregion
    }
}
