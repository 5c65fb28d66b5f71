/*
 * Fetches page counts, file path and size for one electronic document by sending a WebDAV PROPFIND
 * request with Depth 0 and parsing the 207 Multi-Status reply. The internal constructor writes the
 * XML request body, sends it through SessionHelper, then scans the response for three elements and
 * copies their values into the read-only properties. Any value the server leaves out keeps its
 * default: 0 for counts and size, null for the path.
 */
using Obnevio.HttpClient;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the statistics of an electronic document.
    /// </summary>
    public class DocumentStatistics : IDocumentStatistics
    {
        /// <summary>
        /// Like the other counts, this is set only from an attribute of the doc-stats element, so
        /// it stays 0 when that attribute is missing.
        /// </summary>
        public int ImagePageCount { get; protected set; }

        public int TextPageCount { get; protected set; }

        public int LocationsPageCount { get; protected set; }

        public int ThumbnailCount { get; protected set; }

        /// <summary>
        /// Gets the count of recycled pages of the document.
        /// </summary>
        public int RecycledPageCount { get; protected set; }

        /// <summary>
        /// Filled from DAV getcontentlength, the content length in bytes; it stays 0 when that
        /// element is empty or absent.
        /// </summary>
        public long ElecDocumentSize { get; protected set; }
        /// <summary>
        /// Text of the filepath element, or null if the reply has none.
        /// </summary>
        public string ElecDocumentPath { get; protected set; }

        public int PageCount { get; protected set; }
        /// <summary>
        /// Leaves every property at its default so derived types can assign the values themselves.
        /// </summary>
        protected DocumentStatistics()
        {
        }

        /// <summary>
        /// Retrieve the document and page statistics for an electronic document.
        /// </summary>
        internal DocumentStatistics(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Depth 0 limits the PROPFIND to the resource at url itself, not to any members
                // below it.
                request.Headers.Add("Depth", "0");

                XmlWriter w = XmlWriter.Create(request.GetRequestStream(default(ContentStreamOptions)));

                // Send document and page statistics namespace.
                w.WriteStartElement("D", "propfind", "DAV:");
                // Declaring the LF prefix on the root lets the custom-namespace elements below
                // reuse it.
                w.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
                w.WriteStartElement("D", "prop", "DAV:");
                w.WriteElementString("filepath", "http://obnevio.com/namespaces/cr/", "");
                w.WriteElementString("D", "getcontentlength", "DAV:", "");
                w.WriteElementString("doc-stats", "http://obnevio.com/namespaces/cr/", "");

                w.WriteEndElement();
                // Close ends the still-open propfind element and flushes the writer, so the body
                // is complete before the request is sent.
                w.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 207 Multi-Status is the only accepted reply; any other status is turned into
                    // an exception by DecodeError.
                    if (response.StatusCode != (System.Net.HttpStatusCode)207) // 207
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    // Elements are matched by namespace and local name, not by position, so their
                    // order does not matter, and a repeated element overwrites the earlier value.
                    while (r.Read())
                    {
                        if (r.NodeType == XmlNodeType.Element)
                        {
                            if (r.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                            {
                                if (r.LocalName == "doc-stats")
                                {
                                    // If doc-stats has no attributes, the loop body still runs
                                    // once on the element itself, whose name matches no case.
                                    r.MoveToFirstAttribute();
                                    do
                                    {
                                        // Names that are not listed are ignored. For example,
                                        // img-count="12" sets ImagePageCount to 12, and a value
                                        // that is not an Int32 makes XmlConvert throw.
                                        switch (r.LocalName)
                                        {
                                            case "deleted-page-count":
                                                this.RecycledPageCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                            case "img-count":
                                                this.ImagePageCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                            case "loc-count":
                                                this.LocationsPageCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                            case "lft-count":
                                                this.ThumbnailCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                            case "txt-count":
                                                this.TextPageCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                            case "page-count":
                                                this.PageCount = XmlConvert.ToInt32(r.Value);
                                                break;
                                        }
                                    }
                                    while (r.MoveToNextAttribute());
                                }
                                else if (r.LocalName == "filepath")
                                {
                                    this.ElecDocumentPath = r.ReadString();
                                }
                            }
                            else if (r.NamespaceURI == "DAV:" && r.LocalName == "getcontentlength")
                            {
                                // Get the size of the electronic document.
                                string size = r.ReadString();
                                // For example, content "1048576" gives a size of 1048576, while
                                // empty content is skipped and the size stays 0.
                                if (!string.IsNullOrEmpty(size))
                                {
                                    this.ElecDocumentSize = XmlConvert.ToInt64(size);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
