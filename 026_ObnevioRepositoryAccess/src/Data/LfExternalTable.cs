/*
 * Wraps the server's external-table registration requests in static calls that each take an
 * ISession. Those requests pair an LF table name with an external schema, table and optional
 * database. Requests are built with SessionHelper.CreateRequest and sent with SendRequest. XML
 * bodies are written with XmlWriter and responses are read with XmlUtil.GetStdReader, every
 * element in the NamespaceCr namespace. A non-success status is turned into an exception by
 * ProtocolUtil.DecodeError. The object-based calls go through LfExternalTableInfo. GetFromServer,
 * SaveToServer, DeleteFromServer, GetColumns and the URI builders are internal, reachable from the
 * rest of the assembly.
 */
using System;
using System.Collections.Generic;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Properties;

using System.Xml;

namespace Obnevio.RepositoryAccess.Data
{
    public static class LfExternalTable
    {
        /// <summary>
        /// Shared by every element written and read in this class; request bodies and response
        /// parsing both depend on it.
        /// </summary>
        private const string NamespaceCr = "http://vendor.example/namespaces/cr/";

        /// <summary>
        /// lfTable, externalSchema and externalTable are required, while externalDB may be empty.
        /// Only status 200 counts as success.
        /// </summary>
        public static void Register(string lfTable, string externalDB, string externalSchema, string externalTable, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(lfTable))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "lfTable");
            }

            if (String.IsNullOrEmpty(externalSchema))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "externalSchema");
            }

            if (String.IsNullOrEmpty(externalTable))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "externalTable");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            using (HttpRequest req = SessionHelper.CreateRequest(session, GetUri()))
            {
                req.Method = "POST";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                // The XML body is written directly into the request stream.
                XmlWriter writer = XmlWriter.Create(req.GetRequestStream());

                writer.WriteStartElement("LF", "external-db", NamespaceCr);
                writer.WriteElementString("lfe-tblname", NamespaceCr, lfTable);
                // ext-dbname is left out of the body when externalDB is null or empty.
                if (!String.IsNullOrEmpty(externalDB))
                {
                    writer.WriteElementString("ext-dbname", NamespaceCr, externalDB);
                }

                writer.WriteElementString("ext-schema", NamespaceCr, externalSchema);
                writer.WriteElementString("ext-table", NamespaceCr, externalTable);

                writer.WriteEndElement();

                // Closing the writer flushes the buffered XML into the request stream, and this
                // must happen before SendRequest.
                writer.Close();
                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }
                }
            }
        }

        /// <summary>
        /// Checks its arguments, then sends the DELETE through DeleteFromServer.
        /// </summary>
        public static void Unregister(string lfTable, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(lfTable))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "lfTable");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            DeleteFromServer(lfTable, session);
        }

        /// <summary>
        /// Builds a new LfExternalTableInfo from the given one, attaches the session and saves it.
        /// The caller gets back the new instance, not the argument.
        /// </summary>
        public static LfExternalTableInfo Register(LfExternalTableInfo lfExternalDb, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (null == lfExternalDb)
            {
                throw new ArgumentNullException("info");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            LfExternalTableInfo req = new LfExternalTableInfo(lfExternalDb);
            req.mySession = session;
            req.Save();
            return req;
        }

        /// <summary>
        /// id must be positive. Sends a PUT to the base URI with id as a query parameter.
        /// </summary>
        public static void UpdateRegistration(int id, LfExternalTableInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (0 >= id)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            SaveToServer(info, GetUri(id), false, session);
        }

        /// <summary>
        /// Same update, with the table name added as a path component instead of an id query.
        /// </summary>
        public static void UpdateRegistration(string lfTable, LfExternalTableInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(lfTable))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "lfTable");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }


            SaveToServer(info, GetUri(lfTable), false, session);
        }

        /// <summary>
        /// Builds an info object for the id and calls Refresh(false) on it before returning it.
        /// </summary>
        public static LfExternalTableInfo GetInfo(int id, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (0 >= id)
            {
                throw new ArgumentOutOfRangeException("id");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }
            LfExternalTableInfo info = new LfExternalTableInfo(id, session);
            info.Refresh(false);
            return info;
        }

        public static LfExternalTableInfo GetInfo(string lfTable, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (String.IsNullOrEmpty(lfTable))
            {
                throw new ArgumentException(Resources.EIC_INVALID_NAME, "lfTable");
            }

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            LfExternalTableInfo info = new LfExternalTableInfo(lfTable, session);
            info.Refresh(false);
            return info;
        }

        public static LfExternalTableInfoReader EnumAll(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (null == session)
            {
                throw new ArgumentNullException("session");
            }

            // Listing uses its own "externaldball" path instead of the single-item URI.
            return new LfExternalTableInfoReader(new HttpUrl("/+LF/query/externaldball"), session);
        }

        /// <summary>
        /// Collects the text of every external-col element in document order; the list is empty
        /// when none is present.
        /// </summary>
        internal static List<string> GetColumns(HttpUrl uri, ISession session)
        {
            List<string> cols = new List<string>();

            using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }
                    using (XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream()))
                    {
                        while (reader.ReadToFollowing("external-col", NamespaceCr))
                        {
                            cols.Add(reader.ReadString());
                        }
                    }
                }
            }

            return cols;
        }

        /// <summary>
        /// Accepts 200 or 201. Only the first external-db element is read into info; if there is
        /// none, info is left unchanged.
        /// </summary>
        internal static void GetFromServer(LfExternalTableInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
            {
                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK && resp.StatusCode != HttpStatusCode.Created)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }

                    using (XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream()))
                    {
                        if (reader.ReadToFollowing("external-db", NamespaceCr))
                            info.FromXml(reader);
                    }
                }
            }
        }

        /// <summary>
        /// The DELETE goes to the base URI and names the table in the XML body rather than in the
        /// path. Only status 200 counts as success.
        /// </summary>
        internal static void DeleteFromServer(string lfTable, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, GetUri()))
            {
                req.Method = "DELETE";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(req.GetRequestStream());

                writer.WriteStartElement("LF", "external-db", NamespaceCr);
                writer.WriteElementString("lfe-tblname", NamespaceCr, lfTable);

                writer.WriteEndElement();

                writer.Close();
                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }
                }
            }
        }

        /// <summary>
        /// The table name is added as a path component of the base URI.
        /// </summary>
        internal static HttpUrl GetUri(string lfTable)
        {
            HttpUrl uri = GetUri();
            uri.AddPathComponent(lfTable);
            return uri;
        }

        internal static HttpUrl GetUri()
        {
            return new HttpUrl("/+LF/query/externaldb");
        }

        /// <summary>
        /// The id is sent as a query parameter on the base URI.
        /// </summary>
        internal static HttpUrl GetUri(int id)
        {
            HttpUrl uri = GetUri();
            uri.InsertQuery("id", id);
            return uri;
        }

        /// <summary>
        /// Column listing uses a separate path, keyed by the same id query.
        /// </summary>
        internal static HttpUrl GetColumnUri(int id)
        {
            HttpUrl uri = new HttpUrl("/+LF/query/externaldbcol");
            uri.InsertQuery("id", id);
            return uri;
        }

        /// <summary>
        /// POST when create is true, PUT otherwise, and either 200 or 201 is accepted. Only on
        /// create is the response read back into info, so after an update info keeps the values
        /// that were sent.
        /// </summary>
        internal static void SaveToServer(LfExternalTableInfo info, HttpUrl uri, bool create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
            {
                req.Method = create ? "POST" : "PUT";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
                info.ToXml(writer);
                writer.Close();

                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != HttpStatusCode.OK && resp.StatusCode != HttpStatusCode.Created)
                    {
                        throw ProtocolUtil.DecodeError(resp);
                    }
                    if (create)
                    {
                        using (XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream()))
                        {
                            if (reader.ReadToFollowing("external-db", NamespaceCr))
                                info.FromXml(reader);
                        }
                    }
                }
            }
        }
    }
}
