using System;
using System.Collections.Generic;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Request building and sending for a session: every request of the library is made here, on
    /// the session's connection, with the session's identification and protocol headers.
    /// </summary>
    internal static class SessionHelper
    {
        /// <summary>Name of the header that carries the session's token after login.</summary>
        internal const string SessionHeader = "X-LF-Session";

        /// <summary>
        /// Creates a request for a repository path (e.g. "/+LF/entry/5"): the URL is "/lf" + the
        /// path, on the session's server, and the session's token goes with it (the server knows
        /// the session's repository from it). Callers add the other headers they need.
        /// </summary>
        public static HttpRequest CreateRequest(this ISession session, HttpUrl url)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (url == null)
                throw new ArgumentNullException("url");
            Session s = (Session)session;
            HttpRequest request = s.Connection.CreateRequest(url.ToUrl());
            if (!string.IsNullOrEmpty(s.SessionToken))
                request.Headers[SessionHeader] = s.SessionToken;
            request.ReadWriteTimeout = TimeSpan.FromSeconds(ProtocolUtil.HTTP_RECEIVE_TIMEOUT);
            return request;
        }

        /// <summary>Sends a request made by <see cref="CreateRequest"/> and returns the answer, whatever its status.</summary>
        private static HttpResponse Send(ISession session, HttpRequest request)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (request == null)
                throw new ArgumentNullException("request");
            HttpResponse response = request.SendRequest();
            NoteActivity(session);
            return response;
        }

        /// <summary>
        /// Sends a request made by <see cref="CreateRequest"/> and returns the answer, whatever its
        /// status; the caller's file and member name, when given, go to the trace.
        /// </summary>
        public static HttpResponse SendRequest(this ISession session, HttpRequest request, string sourceFile = null, string memberName = null)
        {
            string methodName = memberName;
            if (methodName != null)
                MethodTracer.GetMethodTracer().TraceMethod(methodName);
            return Send(session, request);
        }

        /// <summary>Records that the session talked to the server now.</summary>
        public static void NoteActivity(ISession session)
        {
            ((Session)session).LastActivityUtc = DateTime.UtcNow;
        }

        /// <summary>Version of the server, e.g. <see cref="LFVersion.LF_90"/>.</summary>
        public static LFVersion GetLFVersion(ISession session)
        {
            return (LFVersion)session.ServerVersionNumber;
        }

        /// <summary>The session's active lock on an entry, or null when it holds none.</summary>
        public static EntryLock GetLockForId(ISession session, int entryId)
        {
            EntryLock entryLock;
            lock (((Session)session).EntryLocks)
            {
                return ((Session)session).EntryLocks.TryGetValue(entryId, out entryLock) && entryLock.IsActive
                    ? entryLock : null;
            }
        }

        /// <summary>The session's active lock on an entry path, or null when it holds none.</summary>
        public static EntryLock GetLockForPath(ISession session, string path)
        {
            lock (((Session)session).EntryLocks)
            {
                foreach (EntryLock entryLock in ((Session)session).EntryLocks.Values)
                {
                    if (entryLock.IsActive && string.Equals(entryLock.Path, path, StringComparison.OrdinalIgnoreCase))
                        return entryLock;
                }
            }
            return null;
        }

        /// <summary>Lock token of the session's persistent lock on an entry, or null.</summary>
        public static string GetPLockTokenForId(ISession session, int entryId)
        {
            string token;
            lock (((Session)session).PersistentLockTokens)
            {
                return ((Session)session).PersistentLockTokens.TryGetValue(entryId, out token) ? token : null;
            }
        }

        public static void AddEntryLock(ISession session, EntryLock entryLock)
        {
            lock (((Session)session).EntryLocks)
            {
                ((Session)session).EntryLocks[entryLock.EntryId] = entryLock;
            }
        }

        public static void RemoveEntryLock(ISession session, int entryId)
        {
            lock (((Session)session).EntryLocks)
            {
                ((Session)session).EntryLocks.Remove(entryId);
            }
        }

        /// <summary>Registers an object with unsaved changes, so <see cref="ISession.Save"/> saves it.</summary>
        public static void AddPendingObject(ISession session, ObnevioObject pending)
        {
            lock (((Session)session).PendingObjects)
            {
                if (!((Session)session).PendingObjects.Contains(pending))
                    ((Session)session).PendingObjects.Add(pending);
            }
        }

        public static void RemovePendingObject(ISession session, ObnevioObject pending)
        {
            lock (((Session)session).PendingObjects)
            {
                ((Session)session).PendingObjects.Remove(pending);
            }
        }
    }
}
