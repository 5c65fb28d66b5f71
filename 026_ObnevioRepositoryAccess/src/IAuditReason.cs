using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Common;
using MileVia.Security.Principal;
using System.Security;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An audit reason text tied to one audit event type and one trustee, who is the account
    /// allowed to pick it when reporting events. Id is the value given to
    /// IAuditEvent.AuditReasonId.
    /// </summary>
    public interface IAuditReason : IObnevioObject
    {
        /// <summary>
        /// Gets the audit event type that this reason text is assigned to.
        /// </summary>
        AuditEventType AuditEventType { get; }

        /// <summary>
        /// Gets the audit reason Id number.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets or sets the reason text.
        /// </summary>
        string ReasonText { get; set; }

        /// <summary>
        /// Gets the account that this audit reason applies to (who can use it.)
        /// </summary>
        LFSecurityIdentifier Trustee { get; }

        /// <summary>
        /// Deltes this audit reason.
        /// </summary>
        void Delete();
    }
}
