using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A server-side operation that runs in the background (volume export/attach, bulk deletes,
    /// queries ...). Its state is read from "/+LF/op/{uuid}" as an "opstatus" element.
    /// </summary>
    [Serializable]
    public class LongOperation : ObnevioObject, ILongOperation
    {
        private readonly List<LongOperationError> errors = new List<LongOperationError>();

        internal LongOperation(ISession session)
            : base(session)
        {
        }

        internal LongOperation(Guid uuid, ISession session)
            : base(session)
        {
            Id = uuid;
            IsOpen = true;
        }

        /// <summary>Identifier of the operation on the server; empty once the operation has ended.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Server's number of the operation.</summary>
        public int Number { get; private set; }

        /// <summary>The identifier as the protocol writes it: 32 hex digits.</summary>
        public string Uuid
        {
            get { return Id.ToString("N"); }
        }

        /// <summary>The session of the operation.</summary>
        internal ISession session
        {
            get { return Session; }
        }

        /// <summary>Name of the operation.</summary>
        public string Name { get; private set; }

        /// <summary>How far the operation has got, 0 to 100.</summary>
        public int PercentComplete { get; private set; }

        public bool IsCompleted { get; private set; }

        public bool IsCanceled { get; private set; }

        /// <summary>Whether the operation is still known to the server (not yet closed).</summary>
        public bool IsOpen { get; private set; }

        /// <summary>Error code of a failed operation; 0 when it has not failed.</summary>
        public int ErrorCode { get; private set; }

        public IList<LongOperationError> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        public override bool IsModified
        {
            get { return false; }
        }

        public override bool IsNew
        {
            get { return false; }
        }

        /// <summary>An operation has no settings to save; see <see cref="Cancel"/> and <see cref="Close"/>.</summary>
        public override void Save()
        {
        }

        /// <summary>Gets the operation with the identifier.</summary>
        internal static LongOperation Get(Guid uuid, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            LongOperation operation = new LongOperation(uuid, session);
            operation.Refresh();
            return operation;
        }

        private HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/op/" + Uuid);
        }

        /// <summary>Reads the state again from the server.</summary>
        public void Refresh()
        {
            Refresh(false);
        }

        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode == 404)
                    {
                        IsOpen = false;
                        return;
                    }
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (reader.ReadToFollowing("opstatus", ProtocolUtil.NAMESPACE_CR))
                            FromXml(reader);
                    }
                }
            }
        }

        /// <summary>Asks the server to stop the operation.</summary>
        public void Cancel()
        {
            SendVerb("XCANCEL");
            IsCanceled = true;
        }

        /// <summary>Tells the server the caller is done with the operation; the server forgets it.</summary>
        public void Close()
        {
            if (!IsOpen)
                return;
            SendVerb("DELETE");
            IsOpen = false;
        }

        private void SendVerb(string method)
        {
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = method;
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    int status = (int)response.StatusCode;
                    if (status != 200 && status != 204 && status != 404)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Reads an "opstatus" element (the reader is on its start): children "uuid", "id", "name",
        /// "percent", "completed", "canceled", "errorcode" and "error" elements (attributes code,
        /// type, id, name, path). Leaves the reader on the end of the element.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            IsOpen = true;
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
                // Each case reads past its element, so the loop is already on the next node.
                switch (reader.LocalName)
                {
                    case "uuid":
                        Id = new Guid(reader.ReadElementContentAsString());
                        break;
                    case "id":
                        Number = int.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture);
                        break;
                    case "name":
                        Name = reader.ReadElementContentAsString();
                        break;
                    case "percent":
                        PercentComplete = int.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture);
                        break;
                    case "completed":
                        IsCompleted = XmlUtil.ToBoolean(reader.ReadElementContentAsString());
                        break;
                    case "canceled":
                        IsCanceled = XmlUtil.ToBoolean(reader.ReadElementContentAsString());
                        break;
                    case "errorcode":
                        ErrorCode = int.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture);
                        break;
                    case "error":
                        errors.Add(new LongOperationError(
                            int.Parse(reader.GetAttribute("code") ?? "0", CultureInfo.InvariantCulture),
                            (LongOperationErrorObjectType)int.Parse(reader.GetAttribute("type") ?? "0", CultureInfo.InvariantCulture),
                            int.Parse(reader.GetAttribute("id") ?? "0", CultureInfo.InvariantCulture),
                            reader.GetAttribute("name"), reader.GetAttribute("path"), null, Session));
                        reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }
    }
}
