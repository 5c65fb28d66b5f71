/*
 * Forwards audit-log and audit-reason calls to the static Auditing class behind IAuditingFactory.
 * Every argument and the session go through unchanged. Streams and readers come straight from
 * Auditing and are not read, wrapped or disposed here, and the class keeps no fields.
 */
namespace Obnevio.RepositoryAccess
{
    using System;
    using System.IO;
    using Obnevio.RepositoryAccess.Audit;
    using MileVia.Security.Principal;

    public class AuditingFactory : IAuditingFactory
    {
        /// <inheritdoc/>
        public void DeleteAuditLog(string name, ISession session)
        {
            Auditing.DeleteAuditLog(name, session);
        }

        /// <inheritdoc/>
        public void RolloverCurrentLog(ISession session)
        {
            Auditing.RolloverCurrentLog(session);
        }

        /// <inheritdoc/>
        public AuditLogReader EnumArchivedAuditLogs(ISession session)
        {
            return Auditing.EnumArchivedAuditLogs(session);
        }

        /// <inheritdoc/>
        public Stream GetCurrentLogContents(int maxLogFormatVersion, ISession session)
        {
            // maxLogFormatVersion is passed through unchecked; the overload without it leaves the
            // format choice to Auditing.
            return Auditing.GetCurrentLogContents(maxLogFormatVersion, session);
        }

        /// <inheritdoc/>
        public Stream GetLogContents(string name, int maxLogFormatVersion, ISession session)
        {
            // Reads a named log and applies the same version-cap forwarding as the current-log
            // overload.
            return Auditing.GetLogContents(name, maxLogFormatVersion, session);
        }

        /// <inheritdoc/>
        public Stream GetCurrentLogContents(ISession session)
        {
            return Auditing.GetCurrentLogContents(session);
        }

        /// <inheritdoc/>
        public Stream GetLogContentsByDate(DateTime startTimestamp, DateTime endTimestamp, bool attemptRecovery, ISession session)
        {
            // Nothing here checks that startTimestamp precedes endTimestamp, and both values keep
            // their DateTime kind. attemptRecovery goes through as given.
            return Auditing.GetLogContentsByDate(startTimestamp, endTimestamp, attemptRecovery, session);
        }

        /// <inheritdoc/>
        public IAuditReason CreateAuditReason(AccountReference acct, AuditEventType auditEventType, ISession session)
        {
            // Takes a concrete AccountReference with no cast, unlike AccountFactory. The overload
            // below takes an LFIdentityReference instead.
            return Auditing.CreateAuditReason(acct, auditEventType, session);
        }

        /// <inheritdoc/>
        public IAuditReason CreateAuditReason(LFIdentityReference ident, AuditEventType auditEventType, ISession session)
        {
            return Auditing.CreateAuditReason(ident, auditEventType, session);
        }

        /// <inheritdoc/>
        public IAuditReasonReader GetAuditReasons(AccountReference acct, AuditEventType type, ISession session)
        {
            // The four GetAuditReasons overloads key the lookup by account reference, identity
            // reference, user name or numeric id. The argument's static type picks the Auditing
            // overload.
            return Auditing.GetAuditReasons(acct, type, session);
        }

        /// <inheritdoc/>
        public IAuditReasonReader GetAuditReasons(LFIdentityReference ident, AuditEventType type, ISession session)
        {
            return Auditing.GetAuditReasons(ident, type, session);
        }

        /// <inheritdoc/>
        public IAuditReasonReader GetAuditReasons(string userName, AuditEventType type, ISession session)
        {
            return Auditing.GetAuditReasons(userName, type, session);
        }

        /// <inheritdoc/>
        public IAuditReasonReader GetAuditReasons(int accountId, AuditEventType type, ISession session)
        {
            return Auditing.GetAuditReasons(accountId, type, session);
        }

        /// <inheritdoc/>
        public Stream GetLogContents(AuditLogOptions options, ISession session)
        {
            // Carries all selection settings in one AuditLogOptions object and returns Auditing's
            // stream unchanged.
            return Auditing.GetLogContents(options, session);
        }
    }
}
