using Obnevio.RepositoryAccess.Audit;
using MileVia.Security.Principal;
using System;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The auditing factory
    /// </summary>
    public interface IAuditingFactory
    {
        /// <summary>
        /// Creates a new audit reason.
        /// </summary>
        /// <param name="acct">The account.</param>
        /// <param name="auditEventType">Type of the audit event.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReason</returns>
        IAuditReason CreateAuditReason(
            AccountReference acct,
            AuditEventType auditEventType,
            ISession session);

        /// <summary>
        /// Creates the audit reason.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="auditEventType">Type of the audit event.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReason</returns>
        IAuditReason CreateAuditReason(
            LFIdentityReference ident,
            AuditEventType auditEventType,
            ISession session);

        /// <summary>
        /// Deletes the audit log.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="session">The session.</param>
        void DeleteAuditLog(
            string name,
            ISession session);

        /// <summary>
        /// Enums the archived audit logs.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>AuditLogReader</returns>
        AuditLogReader EnumArchivedAuditLogs(
            ISession session);

        /// <summary>
        /// Gets audit reasons that match the given criteria.
        /// </summary>
        /// <param name="acct">The account.</param>
        /// <param name="type">The type of audit event that applies to the audit reasons.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReasonReader</returns>
        IAuditReasonReader GetAuditReasons(
            AccountReference acct,
            AuditEventType type,
            ISession session);

        /// <summary>
        /// Gets the audit reasons.
        /// </summary>
        /// <param name="accountId">The account Id for which to get the reasons.</param>
        /// <param name="type">The type.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReasonReader</returns>
        IAuditReasonReader GetAuditReasons(
            int accountId,
            AuditEventType type,
            ISession session);

        /// <summary>
        /// Gets the audit reasons.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="type">The type.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReasonReader</returns>
        IAuditReasonReader GetAuditReasons(
            LFIdentityReference ident,
            AuditEventType type,
            ISession session);

        /// <summary>
        /// Gets the audit reasons.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="type">The type.</param>
        /// <param name="session">The session.</param>
        /// <returns>AuditReasonReader</returns>
        IAuditReasonReader GetAuditReasons(
            string userName,
            AuditEventType type,
            ISession session);

        /// <summary>
        /// Gets a stream returning the current log contents formatted
        /// in the specified audit log version.
        /// </summary>
        /// <param name="maxLogFormatVersion">
        /// The maximum log format version, the actual max version returned
        /// will be limited to the version current supported by the Obnevio
        /// server.
        /// </param>
        /// <param name="session">The session.</param>
        /// <returns>a stream which will contain current log formatted at the log version number specified.</returns>
        Stream GetCurrentLogContents(
            int maxLogFormatVersion,
            ISession session);

        /// <summary>
        /// Gets the current log contents.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>Stream</returns>
        Stream GetCurrentLogContents(
            ISession session);

        /// <summary>
        /// Gets the log contents.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="session">The session.</param>
        /// <returns>Stream</returns>
        Stream GetLogContents(
            AuditLogOptions options,
            ISession session);

        /// <summary>
        /// Gets a specific log contents in the specified format.
        /// </summary>
        /// <param name="name">The name of the audit log to retrieve.</param>
        /// <param name="maxLogFormatVersion">
        /// The maximum log format version, the actual max version returned
        /// will be limited to the version current supported by the Obnevio
        /// server.
        /// </param>
        /// <param name="session">The session.</param>
        /// <returns>the audit stream.</returns>
        Stream GetLogContents(
            string name,
            int maxLogFormatVersion,
            ISession session);

        /// <summary>
        /// Gets the current contents of the log according to the start and end.
        /// </summary>
        /// <param name="startTimestamp">The start timestamp (inclusive).</param>
        /// <param name="endTimestamp">The end timestamp (inclusive).</param>
        /// <param name="attemptRecovery">
        /// A value indicating whether to attempt to work around
        /// potentially corrupted audit log entieres and return a new-line formatted audit log.
        /// </param>
        /// <param name="session">The session.</param>
        /// <returns>
        /// A stream which the contents of the audit log formatted with Windows
        /// format line endings which match the given timestamp criteria.
        /// </returns>
        Stream GetLogContentsByDate(
            DateTime startTimestamp,
            DateTime endTimestamp,
            bool attemptRecovery,
            ISession session);

        /// <summary>
        /// Rolls over the current log, placing it into a new historic audit log
        /// set.
        /// </summary>
        /// <param name="session">The session.</param>
        void RolloverCurrentLog(
            ISession session);
    }
}
