using System;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides information describing the statistics of a container.
    /// </summary>
    [Serializable]
    public sealed class FolderStatistics : IFolderStatistics
    {
        #region Properties

        /// <summary>
        /// Gets the number of documents in the container.
        /// </summary>
        /// <value>
        /// The number of document entries in the container.
        /// This includes the documents within the top container and its descendants (if depth is EntryDepth.Subtree),
        /// which include the documents in its child folders and their child folders, recursively for each descending folder
        /// in the container. The document may not be accessible to the current session.
        /// </value>
        public Int32 DocumentCount { get; private set; }

        /// <summary>
        /// Gets the number of indexed entries directly in the container.
        /// </summary>
        /// <value>
        /// The number of indexed entries in the folder.
        /// This includes the documents and folders within the folder but not its descending folders' content.
        /// </value>
        public Int32 IndexedChildEntryCount { get; private set; }

        /// <summary>
        /// Gets the number of folders included in the container.
        /// </summary>
        /// <value>
        /// The number of folder entries in the container.
        /// This includes the sub-folders within the container and its descendants (if depth is EntryDepth.Subtree),
        /// which include the sub-folders in its child folders and their child folders, recursively for each descending folder
        /// in the container. The folder may not be accessible to the current session.
        /// </value>
        public Int32 ChildFolderCount { get; private set; }

        /// <summary>
        /// Gets the number of shortcuts within the container.
        /// </summary>
        /// <value>
        /// The number of shortcut entries in the container.
        /// This includes the shortcuts within the container and its descendants (if depth is EntryDepth.Subtree),
        /// which include the shortcuts in its child folders and their child folders, recursively for each descending folder
        /// in the container. The shortcut may not be accessible to the current session.
        /// </value>
        public Int32 ShortcutCount { get; private set; }

        /// <summary>
        /// Gets the number of templates within the container.
        /// </summary>
        /// <value>
        /// The number of template entries in the container.
        /// This includes the templates within the container and its descendants (if depth is EntryDepth.Subtree),
        /// which include the templates in its child folders and their child folders, recursively for each descending folder
        /// in the container. The template may not be accessible to the current session.
        /// </value>
        public Int32 TemplateCount { get; private set; }

        /// <summary>
        /// Gets the number of pages within the container.
        /// </summary>
        /// <value>
        /// The number of pages belonging to entries in the container.
        /// This includes the pages within the container and its descendants (if depth is EntryDepth.Subtree),
        /// which include the pages in its child folders and their child folders, recursively for each descending folder
        /// in the container. The page may not be accessible to the current session.
        /// </value>
        public Int64 PageCount { get; private set; }

        /// <summary>
        /// Gets the total number of electronic files within the current container.
        /// </summary>
        /// <value>
        /// The total number of electronic files belonging to entries within the current container.
        /// This includes the top level container and its descendants (if depth is EntryDepth.Subtree).
        /// The electronic file may not be accessible to the current session.
        /// </value>
        public Int32 ElectronicFileCount { get; private set; }

        /// <summary>
        /// Gets the total number of exported image pages within the container.
        /// </summary>
        /// <value>
        /// The total number of image pages within the top container and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int32 ImagePageCount { get; private set; }

        /// <summary>
        /// Gets the total number of exported text pages within the container.
        /// </summary>
        /// <value>
        /// The total number of text pages within the top container and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int32 TextPageCount { get; private set; }

        /// <summary>
        /// Gets the total image file size of pages within the container.
        /// </summary>
        /// <value>
        /// The total image file size of pages within the top container and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int64 ImageFileSize { get; private set; }

        /// <summary>
        /// Gets the total text file size of pages within the container.
        /// </summary>
        /// <value>
        /// The total text file size of pages within the top container and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int64 TextFileSize { get; private set; }

        /// <summary>
        /// Gets the total location file size of pages within the container.
        /// </summary>
        /// <value>
        /// The total location file size of pages within the container and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int64 LocationFileSize { get; private set; }

        /// <summary>
        /// Gets the total thumbnail file size of pages within the container.
        /// </summary>
        /// <value>
        /// The total thumbnail file size of pages within the container branch and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int64 ThumbnailFileSize { get; private set; }

        /// <summary>
        /// Gets the total file size of pages within the container.
        /// </summary>
        /// <value>
        /// The total file size of pages within the container's branch and its descendants (if depth is EntryDepth.Subtree),
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents page associated files. Electronic files and attachment files are excluded.
        /// </remarks>
        public Int64 TotalPageFileSize
        {
            // Each page component size arrives from the server separately, so the total is summed
            // on every read rather than stored. Attachment size is not part of the sum.
            get
            {
                // The sum is taken in Int64, so 2,000,000,000 of image data plus 500,000,000 of
                // text data gives 2,500,000,000 without wrapping.
                return this.ImageFileSize +
                    this.TextFileSize +
                    this.LocationFileSize +
                    this.ThumbnailFileSize;
            }
        }

        /// <summary>
        /// Gets the total electronic file size of the container.
        /// </summary>
        /// <value>
        /// The total electronic file size of documents within the container branch and its descendants (if depth is EntryDepth.Subtree)
        /// and within the descendants' subfolders and so on.
        /// </value>
        public Int64 ElectronicFileSize { get; private set; }

        /// <summary>
        /// Gets the total page and electronic file size of the container.
        /// </summary>
        /// <value>
        /// The total size of pages and electronic files of the container's branch and its descendants (if depth is EntryDepth.Subtree)
        /// and within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents the total amount of server storage space the container's entries and its descendants occupy. It does not include attachments.
        /// </remarks>
        public Int64 TotalFileSize
        {
            // Computed from the other properties, so it always agrees with them. It never includes
            // AttachmentFileSize.
            get
            {
                // This is the page file total plus the electronic file size. For example, page
                // files totalling 1,000 plus electronic files of 250 give 1,250.
                return this.TotalPageFileSize +
                    this.ElectronicFileSize;
            }
        }

        /// <summary>
        /// Gets the attachment file size of pages within the container.
        /// </summary>
        /// <value>
        /// The attachment file size of pages within the container branch and its descendants (if depth is EntryDepth.Subtree),
        /// within the descendants' subfolders and so on.
        /// </value>
        /// <remarks>
        /// This value represents attachment files.
        /// </remarks>
        public Int64 AttachmentFileSize { get; private set; }

        #endregion

        #region Internal methods

        /// <summary>
        /// Fetches the statistics in one PROPFIND round trip. It throws on any status other than
        /// 207, and also when the response lacks the expected element.
        /// </summary>
        internal FolderStatistics(HttpUrl url, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                // PROPFIND is sent with Depth "0" whatever depth the caller asks for. The depth is
                // carried by the choice of requested property instead of the header.
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Asking the server to walk children here would return many responses, when only
                // the container's own statistics element is read.
                request.Headers.Add("Depth", "0");

                // The request body must be fully written and closed before SendRequest, or the
                // server may receive a truncated propfind document.
                XmlWriter xw = XmlWriter.Create(request.GetRequestStream());
                xw.WriteStartElement("D", "propfind", "DAV:");
                // The LF prefix is declared on the root element so that the property element below
                // serializes with that prefix.
                xw.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
                // -- Property collection
                xw.WriteStartElement("D", "prop", "DAV:");
                // EntryDepth.One asks for "fold-stats" and every other depth for "fold-stats-inf".
                // The same mapping must be used when parsing the reply, or the reader will not
                // find the element.
                xw.WriteElementString("LF",
                    (depth == EntryDepth.One)
                        ? "fold-stats"
                        : "fold-stats-inf",
                    "http://obnevio.com/namespaces/cr/", "");
                xw.WriteEndElement();
                xw.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 207 Multi-Status is the only success code PROPFIND returns here. Even a 200
                    // is treated as an error and decoded from the response.
                    if ((int)response.StatusCode != 207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // The element name passed here must match the one requested above, or FromXml
                    // throws MalformedDataException.
                    this.FromXml(
                        reader,
                        (depth == EntryDepth.One) ?
                            "fold-stats" :
                            "fold-stats-inf");
                }
            }
        }

        /// <summary>
        /// Reads the first following element with the given local name in the repository namespace,
        /// then takes each statistic from its attributes. The reader stays on that element.
        /// </summary>
        internal void FromXml(XmlReader reader, string rootLocalName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // ReadToFollowing moves the reader forward. If the element is absent, the reader ends
            // at EOF and the object is left unfilled.
            if (!reader.ReadToFollowing(rootLocalName, "http://obnevio.com/namespaces/cr/"))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
            // A missing attribute counts as zero. A present but non-numeric or out-of-range value
            // makes XmlConvert throw.
            this.DocumentCount = XmlConvert.ToInt32(reader.GetAttribute("doc-count") ?? "0");
            this.ElectronicFileCount = XmlConvert.ToInt32(reader.GetAttribute("edoc-count") ?? "0");
            this.ElectronicFileSize = XmlConvert.ToInt64(reader.GetAttribute("edoc-size") ?? "0");
            // The server's count includes the container itself, so 1 is subtracted. An absent
            // attribute defaults to "1" so the result is 0, not -1. For example, folder-count="4"
            // gives 3 child folders.
            this.ChildFolderCount = XmlConvert.ToInt32((reader.GetAttribute("folder-count") ?? "1")) - 1; // reducing count by 1 to exclude query folder in count. 
            this.ImageFileSize = XmlConvert.ToInt64(reader.GetAttribute("img-size") ?? "0");
            this.ImagePageCount = XmlConvert.ToInt32(reader.GetAttribute("img-count") ?? "0");
            this.IndexedChildEntryCount = XmlConvert.ToInt32(reader.GetAttribute("indexed-count") ?? "0");
            this.LocationFileSize = XmlConvert.ToInt64(reader.GetAttribute("loc-size") ?? "0");
            this.PageCount = XmlConvert.ToInt64(reader.GetAttribute("page-count") ?? "0");
            this.ShortcutCount = XmlConvert.ToInt32(reader.GetAttribute("shortcut-count") ?? "0");
            this.TemplateCount = XmlConvert.ToInt32(reader.GetAttribute("pset-count") ?? "0");
            this.TextFileSize = XmlConvert.ToInt64(reader.GetAttribute("txt-size") ?? "0");
            this.TextPageCount = XmlConvert.ToInt32(reader.GetAttribute("txt-count") ?? "0");
            this.ThumbnailFileSize = XmlConvert.ToInt64(reader.GetAttribute("lft-size") ?? "0");
            this.AttachmentFileSize = XmlConvert.ToInt64(reader.GetAttribute("ann-size") ?? "0");
        }

        #endregion
    }
}
