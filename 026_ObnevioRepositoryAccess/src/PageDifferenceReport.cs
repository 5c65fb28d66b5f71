/*
 * Fetches, at construction, a server report comparing two versions of an entry for one page, and
 * exposes the result as read-only properties. Both constructors store their identifiers and call
 * GetFromServer. GetFromServer builds the URL with GetUri, sends the request through SessionHelper
 * on the given session, turns any non-OK status into an exception from ProtocolUtil, and fills the
 * change flags and annotation counts from matching XML elements. A page is addressed either by
 * number or, when PageNumber is -1, by the two page IDs.
 */
using System;
using System.Security.Permissions;
using System.Xml;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    ///   Identifies the differences between one version of an entry and another,
    ///   with respect to a specific page.
    /// </summary>
    [Serializable]
    public sealed class PageDifferenceReport : IPageDifferenceReport
    {
        /// <summary>
        /// Session the report was requested on, read through the explicit interface property and
        /// cast to the concrete type by Session.
        /// </summary>
        private ISession mySession;
        
        // used only if PageNumber is -1:
        private long pageid1;
        private long pageid2;


        /// <summary>
        /// Lets the public Session property reach the explicitly implemented interface member.
        /// </summary>
        private IPageDifferenceReport Interface { get { return this; } }


        /// <summary>
        /// Performs a blocking request before returning, so any network or server error surfaces
        /// from the constructor.
        /// </summary>
        internal PageDifferenceReport(
          int entryId, int pageNum, int version1, int version2, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.EntryId = entryId;
            this.PageNumber = pageNum;
            this.Version1 = version1;
            this.Version2 = version2;
            this.mySession = session;
            GetFromServer();
        }

        internal PageDifferenceReport(
          int entryId, long pid1, long pid2, int version1, int version2, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.EntryId = entryId;
            // -1 is the marker GetUri checks to send page IDs instead of a page number.
            this.PageNumber = -1;
            this.pageid1 = pid1;
            this.pageid2 = pid2;
            this.Version1 = version1;
            this.Version2 = version2;
            this.mySession = session;
            GetFromServer();
        }


        /// <inheritdoc cref="IPageDifferenceReport.Session" />
        public Session Session { get { return (Session)Interface.Session; } }

        ISession IPageDifferenceReport.Session { get { return mySession; } }

        /// <inheritdoc cref="IPageDifferenceReport.EntryId" />
        public int EntryId { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.PageNumber" />
        public int PageNumber { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.Version1" />
        public int Version1 { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.Version2" />
        public int Version2 { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.ImageChanged" />
        public bool ImageChanged { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.TextChanged" />
        public bool TextChanged { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.AnnotationsAdded" />
        public int AnnotationsAdded { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.AnnotationsDeleted" />
        public int AnnotationsDeleted { get; private set; }

        /// <inheritdoc cref="IPageDifferenceReport.AnnotationsChanged" />
        public int AnnotationsChanged { get; private set; }


        private void GetFromServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // GetUri runs before anything is sent, so a non-positive EntryId throws
            // InvalidOperationException without a request. Both using blocks dispose the request
            // and the response even when an exception is thrown.
            using (HttpRequest request = SessionHelper.CreateRequest(
                this.Session,
                GetUri()))
            using (HttpResponse response = SessionHelper.SendRequest(Session, request))
            {
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                // Every node is visited, but only elements in the report namespace with a known
                // local name set a property. Missing elements leave false or 0.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.example/namespaces/cr/")
                    {
                        if (reader.LocalName == "pg-img-changed")
                        {
                            // ReadString takes the element's text content, which is converted to
                            // the property type.
                            ImageChanged = XmlUtil.ToBoolean(reader.ReadString());
                        }
                        else if (reader.LocalName == "pg-txt-changed")
                        {
                            TextChanged = XmlUtil.ToBoolean(reader.ReadString());
                        }
                        else if (reader.LocalName == "pg-anns-added")
                        {
                            AnnotationsAdded = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "pg-anns-deleted")
                        {
                            AnnotationsDeleted = XmlConvert.ToInt32(reader.ReadString());
                        }
                        else if (reader.LocalName == "pg-anns-changed")
                        {
                            AnnotationsChanged = XmlConvert.ToInt32(reader.ReadString());
                        }
                    }
                }
            }
        }

        // e.g. GET /+LF/versiondiff/1234?v1=2&v2=1&pagenum=9
        private HttpUrl GetUri()
        {
            // With page IDs the query carries pgid1 and pgid2 in place of pagenum; v1 and v2 are
            // added in both cases.
            if (EntryId > 0)
            {
                HttpUrl uri = new HttpUrl("/+LF/versiondiff");
                uri.AddPathComponent(EntryId);
                if (PageNumber != -1)
                {
                    uri.InsertQuery("pagenum", PageNumber);
                }
                else
                {
                    uri.InsertQuery("pgid1", pageid1);
                    uri.InsertQuery("pgid2", pageid2);
                }
                uri.InsertQuery("v1", Version1);
                uri.InsertQuery("v2", Version2);
                return uri;
            }
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }
    }
}
