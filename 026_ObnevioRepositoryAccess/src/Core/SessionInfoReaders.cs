using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Reads the sessions of a repository ("GET /lf/+LF/sess": "sess" elements).
    /// </summary>
    public sealed class SessionInfoReader : ObnevioObjectReader<SessionInfo>
    {
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        /// <summary>
        /// Construction already sends the GET through Reset, so a failed request or a non-200
        /// status surfaces here as an exception.
        /// </summary>
        internal SessionInfoReader(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            bool success = false;
            try
            {
                request = SessionHelper.CreateRequest(session, url);
                Reset();
                success = true;
            }
            finally
            {
                // If anything threw, close whatever was opened so far, since the caller never gets
                // the reader back to close it.
                if (!success)
                {
                    if (reader != null)
                        reader.Close();
                    if (response != null)
                        response.Close();
                    if (request != null)
                        request.Close();
                }
            }
        }

        public override bool IsClosed
        {
            // The session reference doubles as the open flag: Close clears it last, after the
            // reader, response and request are released.
            get { return session == null; }
        }

        public override void Close()
        {
            if (!IsClosed)
            {
                current = null;
                if (reader != null)
                    reader.Close();
                reader = null;
                if (response != null)
                    response.Close();
                response = null;
                // Request is always set while open, because the constructor either assigns it or
                // throws.
                request.Close();
                request = null;
                session = null;
            }
        }

        public override bool Read()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            // Streams forward through the response, so once this returns false only Reset brings
            // the sessions back.
            if (reader.ReadToFollowing("sess", ProtocolUtil.NAMESPACE_CR))
            {
                current = new SessionInfo(reader, session);
                return true;
            }
            current = null;
            return false;
        }

        public override void Reset()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            // Release the previous stream before the same request is sent again.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            if (response != null)
            {
                response.Close();
                response = null;
            }
            current = null;
            request.Method = "GET";
            response = SessionHelper.SendRequest(session, request);
            if (response.StatusCode != 200)
            {
                // The error is decoded before the response is closed, and the reader stays null.
                Exception error = ProtocolUtil.DecodeError(response);
                response.Close();
                response = null;
                throw error;
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
        }
    }

    /// <summary>
    /// Reads the sessions of a whole server: over HTTP ("GET /lf/+LF/sess" on a server session,
    /// optionally for one tenant) or from the server's WMI session class.
    /// </summary>
    public sealed class ServerSessionInfoReader : ObnevioObjectReader<SessionInfo>
    {
        private readonly Func<List<SessionInfo>> load;
        private List<SessionInfo> sessions;
        private int position = -1;
        private bool closed;

        internal ServerSessionInfoReader(Server server, int? tenantID, SessionInfoFields fields)
        {
            // The loader is kept so that every Reset runs the whole query again, not just rewinds
            // the list.
            load = () =>
            {
                List<SessionInfo> list = new List<SessionInfo>();
                HttpUrl url = new HttpUrl("/+LF/sess");
                if (tenantID.HasValue)
                    url.InsertQuery("tenant", tenantID.Value);
                // All Tasks bits must be set, not just one of them.
                if ((fields & SessionInfoFields.Tasks) == SessionInfoFields.Tasks)
                    url.InsertQuery("fields", "ops");
                // The full list is built before the server session is disposed, which is why each
                // SessionInfo gets no session.
                using (ServerSession session = server.GetServerSess())
                using (HttpRequest request = session.CreateRequest(url))
                {
                    request.Method = "GET";
                    using (HttpResponse response = session.SendRequest(request))
                    {
                        if (response.StatusCode != 200)
                            throw ProtocolUtil.DecodeError(response);
                        using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                        {
                            while (reader.ReadToFollowing("sess", ProtocolUtil.NAMESPACE_CR))
                                list.Add(new SessionInfo(reader, null));
                        }
                    }
                }
                return list;
            };
            Reset();
        }

        internal ServerSessionInfoReader(ManagementClass sessionClass)
        {
            load = () =>
            {
                List<SessionInfo> list = new List<SessionInfo>();
                using (ManagementObjectCollection instances = sessionClass.GetInstances())
                {
                    foreach (ManagementBaseObject instance in instances)
                    {
                        SessionInfo info = new SessionInfo();
                        // InvariantCulture keeps the conversions independent of the machine's
                        // locale; null values become 0 or false.
                        info.SessionId = Convert.ToInt32(instance["SessionId"], CultureInfo.InvariantCulture);
                        info.UserName = Convert.ToString(instance["UserName"], CultureInfo.InvariantCulture);
                        info.RepositoryName = Convert.ToString(instance["Repository"], CultureInfo.InvariantCulture);
                        info.ApplicationName = Convert.ToString(instance["ApplicationName"], CultureInfo.InvariantCulture);
                        info.ClientHostName = Convert.ToString(instance["HostName"], CultureInfo.InvariantCulture);
                        info.IsReadOnly = Convert.ToBoolean(instance["ReadOnly"], CultureInfo.InvariantCulture);
                        list.Add(info);
                    }
                }
                return list;
            };
            Reset();
        }

        public override bool IsClosed
        {
            get { return closed; }
        }

        public override void Close()
        {
            // Close can be called again without throwing; after it, Read and Reset throw.
            closed = true;
            sessions = null;
            current = null;
        }

        public override bool Read()
        {
            if (closed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            // Position -1 means before the first item. With 3 sessions, the reads use indexes 0, 1
            // and 2, and the fourth read returns false.
            if (position + 1 >= sessions.Count)
            {
                current = null;
                return false;
            }
            current = sessions[++position];
            return true;
        }

        public override void Reset()
        {
            if (closed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            sessions = load();
            position = -1;
            current = null;
        }
    }
}
