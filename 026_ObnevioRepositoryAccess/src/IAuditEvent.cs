using Obnevio.RepositoryAccess.Audit;
using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Describes one audit event to report to the repository. Set the fields the event needs before
    /// calling ReportAuditEvent; an object that requires an audit reason needs AuditReasonId filled
    /// first. Format, PageRange, RecipientEmailAddress and Watermark describe an export event.
    /// </summary>
    public interface IAuditEvent
    {
        /// <summary>
        /// Gets or sets the audit reason Id to associate with the event.
        /// </summary>
        /// <remarks>
        /// If the events occured on an object which requires and audit reason, then
        /// this is required to be set (normally to a selected Id from the call to Obnevio.GetAuditReasons)
        /// </remarks>
        int AuditReasonId { get; set; }

        /// <summary>
        /// Gets or sets the comment to associate with the event.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Gets or sets the entry ID of the object that was acted up.
        /// </summary>
        int EntryId { get; set; }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        AuditEventType EventType { get; }

        /// <summary>
        /// Gets or sets the file format of the exported document.
        /// </summary>
        string Format { get; set; }

        /// <summary>
        /// Gets or sets settings about what pages of the document were exported.
        /// </summary>
        PageRange PageRange { get; set; }

        /// <summary>
        /// Gets or sets the target recipient email address of the export.
        /// </summary>
        string RecipientEmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the version of the object that was acted upon.
        /// </summary>
        int Version { get; set; }

        /// <summary>
        /// Gets or sets the watermark to associate with the event.
        /// </summary>
        string Watermark { get; set; }

        /// <summary>
        /// Reports an audit event on the Obnevio repository
        /// </summary>
        void ReportAuditEvent();

        /// <summary>
        /// Reports an audit event to the server
        /// </summary>
        /// <param name="obj">
        /// Object which can be converted into a string which will be fed into SuperString
        /// comment as a positional argument.  For example, an AccountInfo, AccountReference,
        /// or TrusteeInfo can be fed into this argument.  It derives it's SID and stringifies
        /// it and inserts it into SStr[5] position of the comment.
        /// </param>
        void ReportAuditEvent(object obj);
    }
}
