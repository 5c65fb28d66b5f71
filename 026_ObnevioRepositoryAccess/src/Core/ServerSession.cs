using System;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.SecurityTokenService;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A session with the repository server itself (no repository), for server administration.
    /// It logs in like a repository session ("POST /lf/+LF/sess" with a "login" element that names
    /// no repository) and logs out when disposed.
    /// </summary>
    internal sealed class ServerSession : IDisposable
    {
        /// <summary>Writes the XML body of a request from its arguments.</summary>
        public delegate void WriteXmlContent(XmlWriter writer, object[] objects);

        private readonly HttpConnection connection;
        private readonly ITicket ticket;
        private string token;

        /// <summary>A session with the server at <paramref name="serverName"/>:<paramref name="port"/>; <see cref="Connect"/> logs it in.</summary>
        internal ServerSession(string serverName, int port, ITicket ticket = null)
        {
            this.ticket = ticket;
            connection = new HttpConnection();
            connection.Server = serverName;
            connection.Port = port;
        }

        /// <summary>Whether the session uses TLS.</summary>
        public bool IsSecure
        {
            get { return connection.IsSecure; }
            set
            {
                int port = connection.Port;
                connection.IsSecure = value;
                connection.Port = port;
            }
        }

        /// <summary>Name the session shows on the server.</summary>
        public string ApplicationName
        {
            get { return connection.UserAgent; }
            set { connection.UserAgent = value; }
        }

        /// <summary>Logs in to the server.</summary>
        public void Connect()
        {
            using (HttpRequest request = connection.CreateRequest(new HttpUrl("/+LF/sess").ToUrl()))
            {
                request.Method = "POST";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "login", ProtocolUtil.NAMESPACE_CR);
                    if (ticket != null)
                        writer.WriteElementString("ticket", ProtocolUtil.NAMESPACE_CR, Session.TicketText(ticket));
                    writer.WriteElementString("useragent", ProtocolUtil.NAMESPACE_CR, connection.UserAgent);
                    writer.WriteElementString("osusername", ProtocolUtil.NAMESPACE_CR, Environment.UserName);
                    writer.WriteElementString("server-session", ProtocolUtil.NAMESPACE_CR, "T");
                    writer.WriteEndElement();
                }
                using (HttpResponse response = request.SendRequest())
                {
                    if (response.StatusCode != 201 && response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    token = response.GetResponseHeader(SessionHelper.SessionHeader);
                }
            }
        }

        /// <summary>Creates a request for a server path, e.g. "/+LF/tenant".</summary>
        public HttpRequest CreateRequest(HttpUrl url)
        {
            HttpRequest request = connection.CreateRequest(url.ToUrl());
            if (!string.IsNullOrEmpty(token))
                request.Headers[SessionHelper.SessionHeader] = token;
            request.ReadWriteTimeout = TimeSpan.FromSeconds(ProtocolUtil.HTTP_RECEIVE_TIMEOUT);
            return request;
        }

        public HttpResponse SendRequest(HttpRequest request)
        {
            return request.SendRequest();
        }

        /// <summary>Writes the XML body with <paramref name="writeContent"/>, then sends the request.</summary>
        public HttpResponse SendRequest(HttpRequest request, WriteXmlContent writeContent, object[] objects)
        {
            if (writeContent != null)
            {
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                    writeContent(writer, objects);
            }
            return request.SendRequest();
        }

        public void Dispose()
        {
            if (token != null)
            {
                try
                {
                    using (HttpRequest request = CreateRequest(new HttpUrl("/+LF/sess")))
                    {
                        request.Method = "DELETE";
                        request.SendRequest().Dispose();
                    }
                }
                catch (HttpException)
                {
                    // The server forgets an idle session on its own.
                }
                token = null;
            }
            connection.Dispose();
        }
    }
}
