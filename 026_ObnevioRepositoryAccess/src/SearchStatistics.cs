/*
 * Fetches statistics for a search from the server, filling only the figures the caller asks for.
 * The internal constructor checks its inputs and builds the request path from the search's UUID.
 * It then passes the requested Flags to GetStatsFromServer. That method writes one empty XML
 * element per requested statistic into the request body, sends the request, and reads the matching
 * elements from the reply into the properties. HasFlag decides which elements are written. Any
 * statistic not requested, or not returned by the server, keeps its default of 0.
 */
using Obnevio.HttpClient;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class SearchStatistics
    {
        /// <summary>
        /// Each bit selects one statistic to request, and bits can be combined. All is 0x7f, which
        /// is 1+2+4+8+16+32+64, so it sets all seven statistic bits.
        /// </summary>
        [Serializable]
        [Flags]
        public enum Flags : int
        {
            None = 0x00,
            PageCount = 0x01,
            ImageFileSize = 0x02,
            TextFileSize = 0x04,
            ElectronicFileSize = 0x08,
            DocumentCount = 0x10,
            FolderCount = 0x20,
            ShortcutCount = 0x40,
            All = 0x7f
        }

        /// <summary>
        /// Only code inside this assembly can set these properties. Each one holds 0 unless its
        /// flag was requested and the reply contained the matching element.
        /// </summary>
        public int PageCount
        {
            get;
            internal set;
        }
        public long ImageFileSize
        {
            get;
            internal set;
        }
        public long TextFileSize
        {
            get;
            internal set;
        }
        public long ElectronicFileSize
        {
            get;
            internal set;
        }
        public int DocumentCount
        {
            get;
            internal set;
        }
        public int FolderCount
        {
            get;
            internal set;
        }
        public int ShortcutCount
        {
            get;
            internal set;
        }

        /// <summary>
        /// The search and session are checked before the flags, so invalid arguments throw even
        /// when flags is None. A None request returns without contacting the server and leaves
        /// every property at 0. As an example, PageCount|DocumentCount (0x11) produces a body with
        /// just the page-count and doc-count elements.
        /// </summary>
        internal SearchStatistics(Search search, Flags flags, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (search == null || string.IsNullOrEmpty(search.SearchUuid))
            {
                throw new ArgumentException("Search object is invalid.", "search");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (flags == Flags.None)
                return;
            // The search UUID is added as an extra path component after the fixed stats path.
            HttpUrl uri = new HttpUrl("/+LF/search/statsex");
            uri.AddPathComponent(search.SearchUuid);

            GetStatsFromServer(uri, flags, session);
        }

        private void GetStatsFromServer(HttpUrl uri, Flags flags, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                // The body is a search-stats element holding one empty child for each requested
                // statistic, written in the same order as the checks below.
                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("LF", "search-stats", "http://obnevio.com/namespaces/cr/");

                if (HasFlag(flags, Flags.PageCount))
                    xw.WriteElementString("LF", "page-count", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.ImageFileSize))
                    xw.WriteElementString("LF", "image-size", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.TextFileSize))
                    xw.WriteElementString("LF", "text-size", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.ElectronicFileSize))
                    xw.WriteElementString("LF", "elect-size", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.DocumentCount))
                    xw.WriteElementString("LF", "doc-count", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.FolderCount))
                    xw.WriteElementString("LF", "folder-count", "http://obnevio.com/namespaces/cr/", String.Empty);

                if (HasFlag(flags, Flags.ShortcutCount))
                    xw.WriteElementString("LF", "shortcut-count", "http://obnevio.com/namespaces/cr/", String.Empty);

                xw.WriteEndElement();
                // Closing the writer flushes the buffered XML into the request stream. It has to
                // happen before SendRequest, otherwise the body sent could be incomplete.
                xw.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader xr = XmlUtil.GetStdReader(response.GetResponseStream());

                    // If the reply has no search-stats element in the namespace, the call fails
                    // with MalformedDataException. When it is found, the reader is left positioned
                    // on that element.
                    if (!xr.ReadToFollowing("search-stats", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    // The loop reads every node that follows, through to the end of the document,
                    // not only the children of search-stats. Elements are matched by local name
                    // inside the namespace, and anything else is skipped. XmlConvert throws on
                    // text that is not a number or does not fit the type, for example a page-count
                    // above Int32.MaxValue. If an element appears twice, the later value
                    // overwrites the earlier one.
                    while (true)
                    {
                        if (xr.NodeType == XmlNodeType.Element && xr.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                        {
                            if (xr.LocalName == "page-count")
                                PageCount = XmlConvert.ToInt32(xr.ReadString());
                            else if (xr.LocalName == "image-size")
                                ImageFileSize = XmlConvert.ToInt64(xr.ReadString());
                            else if (xr.LocalName == "text-size")
                                TextFileSize = XmlConvert.ToInt64(xr.ReadString());
                            else if (xr.LocalName == "elect-size")
                                ElectronicFileSize = XmlConvert.ToInt64(xr.ReadString());
                            else if (xr.LocalName == "doc-count")
                                DocumentCount = XmlConvert.ToInt32(xr.ReadString());
                            else if (xr.LocalName == "folder-count")
                                FolderCount = XmlConvert.ToInt32(xr.ReadString());
                            else if (xr.LocalName == "shortcut-count")
                                ShortcutCount = XmlConvert.ToInt32(xr.ReadString());
                        }

                        if (!xr.Read())
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when every bit of flag2 is also set in flag1. For flags 0x11, the
        /// check against DocumentCount gives 0x11 &amp; 0x10 = 0x10, so true, while the check
        /// against ImageFileSize gives 0x11 &amp; 0x02 = 0, so false.
        /// </summary>
        private static bool HasFlag(Flags flag1, Flags flag2)
        {
            return (flag1 & flag2) == flag2;
        }
    }
}
