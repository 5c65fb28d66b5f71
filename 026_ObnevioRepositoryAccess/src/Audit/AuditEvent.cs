using System;
using System.Globalization;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Audit
{
    /// <summary>
    /// An event the client reports to the repository's audit log, such as an export with its reason.
    /// </summary>
    /// <remarks>Protocol: "POST /lf/+LF/auditlog/current?op=event" with the event's values in the query.</remarks>
    public sealed class AuditEvent
    {
        private readonly ISession session;

        public AuditEvent(AuditEventType eventType, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            EventType = eventType;
            this.session = session;
        }

        public AuditEventType EventType { get; private set; }

        public int AuditReasonId { get; set; }

        public string Comment { get; set; }

        public string Format { get; set; }

        public int EntryId { get; set; }

        public int Version { get; set; }

        public PageRange PageRange { get; set; }

        public void ReportAuditEvent()
        {
            HttpUrl url = new HttpUrl("/+LF/auditlog/current");
            url.InsertQuery("op", "event");
            // The type goes out as the enum's integer value, formatted with the invariant culture
            // so the digits never depend on the locale.
            url.InsertQuery("type", ((int)EventType).ToString(CultureInfo.InvariantCulture));
            // Zero or negative ids and versions, and null or empty strings, leave their parameter
            // out of the query, so 0 means "not set" for each numeric property.
            if (AuditReasonId > 0)
                url.InsertQuery("reason", AuditReasonId.ToString(CultureInfo.InvariantCulture));
            if (EntryId > 0)
                url.InsertQuery("entry", EntryId.ToString(CultureInfo.InvariantCulture));
            if (Version > 0)
                url.InsertQuery("version", Version.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(Format))
                url.InsertQuery("format", Format);
            if (!string.IsNullOrEmpty(Comment))
                url.InsertQuery("comment", Comment);
            if (PageRange != null)
                url.InsertQuery("pages", PageRange.ToString());
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "POST";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 and 204 count as success. Any other status, even another 2xx, is
                    // decoded into an exception.
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }
    }
}
