using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MileVia.Security.Principal;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The repository's audit log and audit reasons.
    /// </summary>
    /// <remarks>
    /// Protocol: audit logs are under "/lf/+LF/auditlog" ("GET" lists the archived logs as
    /// "auditlog" elements with a name attribute; "GET .../current" or ".../{name}" gives a log's
    /// contents, "maxver", "start", "end" and "recover" select; "POST ?op=rollover" starts a new
    /// log; "DELETE .../{name}" deletes one). Audit reasons are under "/lf/+LF/auditreason"
    /// ("auditreason" elements: id, event, sid, text).
    /// </remarks>
    internal static class Auditing
    {
        private static HttpUrl LogUri(string name)
        {
            HttpUrl url = new HttpUrl("/+LF/auditlog");
            // A null name gives the collection URL that is used to list logs and to roll over.
            if (name != null)
                url.AddPathComponent(name);
            return url;
        }

        private static void Send(HttpUrl url, string method, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = method;
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Any success status is accepted here. Refresh and XmlElementReader accept
                    // only 200.
                    if (!response.StatusCode.IsSuccess)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        public static void DeleteAuditLog(string name, ISession session)
        {
            // An empty name is rejected with the same exception as null.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            Send(LogUri(name), "DELETE", session);
        }

        public static void RolloverCurrentLog(ISession session)
        {
            HttpUrl url = LogUri(null);
            url.InsertQuery("op", "rollover");
            Send(url, "POST", session);
        }

        public static AuditLogReader EnumArchivedAuditLogs(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            return new AuditLogReader(LogUri(null), session);
        }

        public static Stream GetCurrentLogContents(ISession session)
        {
            return GetLogContents(new AuditLogOptions(), session);
        }

        public static Stream GetCurrentLogContents(int maxLogFormatVersion, ISession session)
        {
            return GetLogContents(new AuditLogOptions { MaxLogFormatVersion = maxLogFormatVersion }, session);
        }

        public static Stream GetLogContents(string name, int maxLogFormatVersion, ISession session)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            return GetLogContents(new AuditLogOptions { Name = name, MaxLogFormatVersion = maxLogFormatVersion }, session);
        }

        public static Stream GetLogContentsByDate(DateTime startTimestamp, DateTime endTimestamp, bool attemptRecovery, ISession session)
        {
            return GetLogContents(new AuditLogOptions { StartTimestamp = startTimestamp, EndTimestamp = endTimestamp, AttemptRecovery = attemptRecovery }, session);
        }

        public static Stream GetLogContents(AuditLogOptions options, ISession session)
        {
            if (options == null)
                throw new ArgumentNullException("options");
            if (session == null)
                throw new ArgumentNullException("session");
            // An empty name reads the current log, the same as null.
            HttpUrl url = LogUri(string.IsNullOrEmpty(options.Name) ? "current" : options.Name);
            // maxver is sent only when positive, so 0 or a negative value leaves the choice of
            // format to the server.
            if (options.MaxLogFormatVersion > 0)
                url.InsertQuery("maxver", options.MaxLogFormatVersion);
            if (options.StartTimestamp.HasValue)
                url.InsertQuery("start", XmlConvert.ToString(options.StartTimestamp.Value.ToUniversalTime(), XmlDateTimeSerializationMode.Utc));
            if (options.EndTimestamp.HasValue)
                url.InsertQuery("end", XmlConvert.ToString(options.EndTimestamp.Value.ToUniversalTime(), XmlDateTimeSerializationMode.Utc));
            // recover is sent only when true. There is no form that asks the server not to
            // recover.
            if (options.AttemptRecovery)
                url.InsertQuery("recover", "1");
            // The log is read through this stream rather than loaded here. The caller owns it and
            // must dispose it.
            return new ObnevioReadStream(url, session, ResponseStreamMode.StreamResponse);
        }

        public static IAuditReason CreateAuditReason(AccountReference acct, AuditEventType auditEventType, ISession session)
        {
            if (acct == null)
                throw new ArgumentNullException("acct");
            return CreateAuditReason(acct.LFToSecurityIdentifier(), auditEventType, session);
        }

        /// <summary>A new, unsaved audit reason of a trustee; set its text and save it.</summary>
        public static IAuditReason CreateAuditReason(LFIdentityReference ident, AuditEventType auditEventType, ISession session)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");
            return new AuditReason(ident.LFToSecurityIdentifier(), auditEventType, session);
        }

        public static IAuditReasonReader GetAuditReasons(AccountReference acct, AuditEventType type, ISession session)
        {
            if (acct == null)
                throw new ArgumentNullException("acct");
            return GetAuditReasons(acct.LFToSecurityIdentifier(), type, session);
        }

        public static IAuditReasonReader GetAuditReasons(int accountId, AuditEventType type, ISession session)
        {
            // The id and the user name are turned into a security identifier through
            // AccountReference, and that conversion can itself contact the server.
            return GetAuditReasons(new AccountReference(accountId, session), type, session);
        }

        public static IAuditReasonReader GetAuditReasons(string userName, AuditEventType type, ISession session)
        {
            return GetAuditReasons(new AccountReference(userName, session), type, session);
        }

        public static IAuditReasonReader GetAuditReasons(LFIdentityReference ident, AuditEventType type, ISession session)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");
            if (session == null)
                throw new ArgumentNullException("session");
            HttpUrl url = new HttpUrl("/+LF/auditreason");
            url.InsertQuery("sid", ident.LFToSecurityIdentifier().Value);
            url.InsertQuery("event", (int)type);
            return new AuditReasonReader(url, session);
        }
    }

    /// <summary>What part of the audit log to read.</summary>
    public sealed class AuditLogOptions
    {
        /// <summary>Name of an archived log; null for the current log.</summary>
        public string Name { get; set; }

        /// <summary>Newest log format the caller reads; 0 for the server's.</summary>
        public int MaxLogFormatVersion { get; set; }

        public DateTime? StartTimestamp { get; set; }

        public DateTime? EndTimestamp { get; set; }

        /// <summary>Whether the server should try to read damaged logs.</summary>
        public bool AttemptRecovery { get; set; }
    }

    /// <summary>An audit reason a trustee picks from when an audited event happens.</summary>
    [Serializable]
    public sealed class AuditReason : ObnevioObject, IAuditReason
    {
        private string text;
        private bool modified;

        internal AuditReason(LFSecurityIdentifier trustee, AuditEventType type, ISession session)
            : base(session)
        {
            Trustee = trustee;
            AuditEventType = type;
        }

        public int Id { get; private set; }

        public AuditEventType AuditEventType { get; private set; }

        public LFSecurityIdentifier Trustee { get; private set; }

        public string ReasonText
        {
            get { return text; }
            set
            {
                text = value;
                modified = true;
            }
        }

        public override bool IsNew
        {
            // Id 0 means the reason is not stored on the server yet. Ids read from the server
            // replace it.
            get { return Id == 0; }
        }

        public override bool IsModified
        {
            get { return modified; }
        }

        private HttpUrl GetUri()
        {
            HttpUrl url = new HttpUrl("/+LF/auditreason");
            if (!IsNew)
                url.AddPathComponent(Id);
            return url;
        }

        public override void Save()
        {
            // A saved, unchanged reason sends nothing. A new reason is always posted, even if its
            // text was never set.
            if (!IsNew && !modified)
                return;
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = IsNew ? "POST" : "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // UTF8Encoding(false) writes no byte order mark, so the body starts with the XML
                // itself, as the UTF-8 content type implies.
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "auditreason", ProtocolUtil.NAMESPACE_CR);
                    writer.WriteElementString("event", ProtocolUtil.NAMESPACE_CR, ((int)AuditEventType).ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("sid", ProtocolUtil.NAMESPACE_CR, Trustee.Value);
                    // Null text is written as an empty element, not left out.
                    writer.WriteElementString("text", ProtocolUtil.NAMESPACE_CR, text ?? string.Empty);
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (!response.StatusCode.IsSuccess)
                        throw ProtocolUtil.DecodeError(response);
                    // The id comes only from the X-LF-ID header. Without it Id keeps its value, so
                    // a new reason still counts as new and the next Save posts it again.
                    string id = response.GetResponseHeader("X-LF-ID");
                    if (!string.IsNullOrEmpty(id))
                        Id = int.Parse(id, CultureInfo.InvariantCulture);
                }
            }
            // This is reached only after a successful response. A failed send throws first and
            // leaves the reason marked modified, so a retry sends it again.
            modified = false;
        }

        /// <summary>Reads the reason again ("GET /lf/+LF/auditreason/{id}"); unsaved text is kept when asked.</summary>
        public override void Refresh(bool keepChanges)
        {
            // Refresh and Delete need an id, which exists only after a successful Save or a read
            // from the server.
            if (IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            // The local text is captured before FromXml overwrites it with the server's value.
            string keptText = text;
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    // Only 200 is accepted here, because a body is needed to read the reason.
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (!reader.ReadToFollowing("auditreason", ProtocolUtil.NAMESPACE_CR))
                            throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                        FromXml(reader);
                    }
                }
            }
            // Local text is restored only if it had unsaved changes, and it then stays marked
            // modified. Otherwise the server's text stands and the reason counts as unchanged.
            if (keepChanges && modified)
                text = keptText;
            else
                modified = false;
        }

        public void Delete()
        {
            if (IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (!response.StatusCode.IsSuccess)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>Reads an "auditreason" element (the reader is on its start).</summary>
        internal void FromXml(XmlReader reader)
        {
            // For an empty element nothing is read and the reader stays on its start. The caller's
            // next ReadToFollowing moves past it.
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            reader.Read();
            // The loop ends when the reader leaves the element's subtree or the input ends.
            // ReadElementContentAsString already moves past each child, so no extra Read is needed
            // after it.
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                string value = reader.ReadElementContentAsString();
                switch (name)
                {
                    // A non-numeric id or event throws FormatException. Unknown child elements are
                    // read and ignored.
                    case "id": Id = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "event": AuditEventType = (AuditEventType)int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "sid": Trustee = new LFSecurityIdentifier(value); break;
                    case "text": text = value; break;
                }
            }
        }
    }

    /// <summary>Reads a list of XML elements of one name from a GET answer, one object per element.</summary>
    public abstract class XmlElementReader<T> : ObnevioObjectReader<T>
    {
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;
        private readonly string elementName;
        private readonly string elementNamespace;

        internal XmlElementReader(HttpUrl url, string elementName, string elementNamespace, ISession session)
        {
            this.session = session;
            this.elementName = elementName;
            this.elementNamespace = elementNamespace;
            request = SessionHelper.CreateRequest(session, url);
            // The constructor already sends the first GET through Reset. If that throws, the
            // request is closed here, because the caller never gets the object to close.
            try
            {
                Reset();
            }
            catch
            {
                request.Close();
                throw;
            }
        }

        protected ISession Session
        {
            get { return session; }
        }

        /// <summary>Makes the object of the element the reader is on.</summary>
        internal abstract T ReadItem(XmlReader reader);

        public override bool IsClosed
        {
            // Close sets the session to null, which marks the reader closed. A second Close does
            // nothing.
            get { return session == null; }
        }

        public override void Close()
        {
            if (!IsClosed)
            {
                current = default(T);
                reader.Close();
                if (response != null)
                    response.Close();
                request.Close();
                session = null;
            }
        }

        public override bool Read()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            // ReadToFollowing finds the next element of this name and namespace anywhere later in
            // the document, not only among siblings.
            if (!reader.ReadToFollowing(elementName, elementNamespace))
            {
                current = default(T);
                return false;
            }
            current = ReadItem(reader);
            return true;
        }

        public override void Reset()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            if (reader != null)
                reader.Close();
            if (response != null)
                response.Close();
            current = default(T);
            // Each Reset sends the same request again as a fresh GET, and reading starts over from
            // the beginning of the new response.
            request.Method = "GET";
            response = SessionHelper.SendRequest(session, request);
            if (response.StatusCode != 200)
            {
                // The error is decoded before the response is closed, because decoding reads from
                // the response. Setting the response to null stops a later Reset or Close from
                // closing it twice.
                Exception error = ProtocolUtil.DecodeError(response);
                response.Close();
                response = null;
                throw error;
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
        }
    }

    /// <summary>Reads audit reasons.</summary>
    public sealed class AuditReasonReader : XmlElementReader<IAuditReason>, IAuditReasonReader
    {
        internal AuditReasonReader(HttpUrl url, ISession session)
            : base(url, "auditreason", ProtocolUtil.NAMESPACE_CR, session)
        {
        }

        internal override IAuditReason ReadItem(XmlReader reader)
        {
            // The null trustee and default type are placeholders that FromXml replaces. If the
            // element has no sid, Trustee stays null.
            AuditReason reason = new AuditReason(null, default(AuditEventType), Session);
            reason.FromXml(reader);
            return reason;
        }
    }

    /// <summary>Reads the names of the archived audit logs.</summary>
    public sealed class AuditLogReader : XmlElementReader<string>
    {
        internal AuditLogReader(HttpUrl url, ISession session)
            : base(url, "auditlog", ProtocolUtil.NAMESPACE_CR, session)
        {
        }

        internal override string ReadItem(XmlReader reader)
        {
            // GetAttribute returns null when an auditlog element has no name attribute, so null
            // can be an item.
            return reader.GetAttribute("name");
        }
    }
}

namespace Obnevio.RepositoryAccess.Audit
{
    /// <summary>
    /// A reason an administrator defined for custom audit events ("customauditreason" elements
    /// with id and text).
    /// </summary>
    [Serializable]
    public sealed class CustomAuditReason : ObnevioObject
    {
        internal CustomAuditReason(ISession session)
            : base(session)
        {
        }

        public int Id { get; private set; }

        public string ReasonText { get; private set; }

        public override bool IsNew
        {
            get { return Id == 0; }
        }

        public override bool IsModified
        {
            // The setters are private and Save sends nothing, so a custom reason never counts as
            // modified.
            get { return false; }
        }

        /// <summary>A custom audit reason is read-only here: nothing is saved.</summary>
        public override void Save()
        {
        }

        /// <summary>A custom audit reason is read as part of its list; read the list again to refresh it.</summary>
        public override void Refresh(bool keepChanges)
        {
        }

        /// <summary>Reads a "customauditreason" element (the reader is on its start).</summary>
        internal void FromXml(XmlReader reader)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                string value = reader.ReadElementContentAsString();
                // Children other than id and text are read and ignored. A non-numeric id throws
                // FormatException.
                if (name == "id")
                    Id = int.Parse(value, CultureInfo.InvariantCulture);
                else if (name == "text")
                    ReasonText = value;
            }
        }
    }
}
