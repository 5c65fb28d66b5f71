using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A page of a document: its number, the sizes of its parts (image, text, word locations,
    /// thumbnail), the image's dimensions, resolution and rotation, and access to its parts and
    /// annotations.
    /// </summary>
    /// <remarks>
    /// Protocol: "XREPORT /lf/+LF/entry/{id}?pageid={pageid}" (or, for a version,
    /// "/+LF/version/{id}/{version}") answers a report whose XML is a "page" element with the
    /// attributes id, number, imagesize, textsize, locsize, thumbsize, width, height, xres, yres,
    /// bpp, rotation and annotations (count); a page list ("pg" query) answers a "pages" element of
    /// such "page" elements.
    /// </remarks>
    [Serializable]
    public sealed class PageInfo : ObnevioObject, IPageInfo, ISerializable
    {
        internal PageInfo(int entryId, long pageId, ISession session)
            : this(entryId, 0, pageId, session)
        {
        }

        internal PageInfo(int entryId, int version, long pageId, ISession session)
            : base(session)
        {
            EntryId = entryId;
            Version = version;
            PageId = pageId;
        }

        private PageInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            EntryId = info.GetInt32("EntryId");
            Version = info.GetInt32("Version");
            PageId = info.GetInt64("PageId");
            PageNumber = info.GetInt32("PageNumber");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EntryId", EntryId);
            info.AddValue("Version", Version);
            info.AddValue("PageId", PageId);
            info.AddValue("PageNumber", PageNumber);
        }

        /// <summary>The document this page was read for, when it was read through one.</summary>
        [NonSerialized]
        internal DocumentInfo parentDoc;

        public int EntryId { get; private set; }

        /// <summary>Version of the document the page belongs to; 0 for the current one.</summary>
        public int Version { get; private set; }

        public long PageId { get; private set; }

        public int PageNumber { get; internal set; }

        /// <summary>Lock token used when the page is changed.</summary>
        public string LockToken { get; set; }

        public long ImageDataSize { get; private set; }

        public long TextDataSize { get; private set; }

        public long LocationsDataSize { get; private set; }

        public long ThumbnailDataSize { get; private set; }

        public int ImageWidth { get; private set; }

        public int ImageHeight { get; private set; }

        public int ImageXResolution { get; private set; }

        public int ImageYResolution { get; private set; }

        public int ImageBitsPerPixel { get; private set; }

        /// <summary>Rotation of the image in degrees (0, 90, 180, 270).</summary>
        public int ImageRotationAngle { get; private set; }

        public PageRotation ImageRotation
        {
            get
            {
                switch (ImageRotationAngle)
                {
                    case 90: return PageRotation.Clockwise;
                    case 180: return PageRotation.UpsideDown;
                    case 270: return PageRotation.Counterclockwise;
                    default: return PageRotation.None;
                }
            }
        }

        public int AnnotationCount { get; private set; }

        public bool HasImage
        {
            get { return ImageDataSize > 0; }
        }

        public bool HasText
        {
            get { return TextDataSize > 0; }
        }

        public override bool IsModified
        {
            get { return false; }
        }

        public override bool IsNew
        {
            get { return PageId < 1; }
        }

        /// <summary>A page's settings are not changed through this object; its parts are written with <see cref="WritePagePart"/>.</summary>
        public override void Save()
        {
        }

        internal HttpUrl GetUri()
        {
            HttpUrl url = Entry.GetUri(EntryId, Version);
            url.InsertQuery("pageid", PageId);
            return url;
        }

        public void Refresh()
        {
            Refresh(false);
        }

        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            Document.GetFromServer(GetUri(), this, Session);
        }

        /// <summary>Reads the attributes of a "page" element; the reader may be before it or on it.</summary>
        internal void FromXml(XmlReader reader)
        {
            if (!(reader.NodeType == XmlNodeType.Element && reader.LocalName == "page") &&
                !reader.ReadToFollowing("page", ProtocolUtil.NAMESPACE_CR))
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName;
                string value = reader.Value;
                switch (name)
                {
                    case "id": PageId = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "number": PageNumber = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "imagesize": ImageDataSize = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "textsize": TextDataSize = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "locsize": LocationsDataSize = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "thumbsize": ThumbnailDataSize = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "width": ImageWidth = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "height": ImageHeight = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "xres": ImageXResolution = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "yres": ImageYResolution = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "bpp": ImageBitsPerPixel = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "rotation": ImageRotationAngle = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "annotations": AnnotationCount = int.Parse(value, CultureInfo.InvariantCulture); break;
                }
            }
        }

        /// <summary>Reads one part of the page (image, locations, thumbnail).</summary>
        public ObnevioReadStream ReadPagePart(PagePart pagePart)
        {
            HttpUrl url = Entry.GetUri(EntryId, Version);
            url.InsertQuery("pageid", PageId);
            url.InsertQuery("ppart", Document.PagePartToString(pagePart));
            return new ObnevioReadStream(url, Session, ResponseStreamMode.BufferEntireResponse);
        }

        /// <summary>Reads the page's text (UTF-16).</summary>
        public StreamReader ReadTextPagePart()
        {
            return new StreamReader(ReadPagePart(PagePart.Text), System.Text.Encoding.Unicode);
        }

        /// <summary>Writes one part of the page (not text: see <see cref="WriteTextPagePart"/>).</summary>
        public Stream WritePagePart(PagePart pagePart, long size)
        {
            return Document.WritePagePart(Entry.GetUri(EntryId), PageNumber, pagePart, size, LockToken, Session);
        }

        /// <summary>Writes the page's text.</summary>
        public TextWriter WriteTextPagePart()
        {
            return Document.WriteTextPagePart(Entry.GetUri(EntryId), PageNumber, LockToken, null, Session);
        }

        /// <summary>Writes the page's word locations (binary, 8 bytes a word); closing the writer sends them.</summary>
        public WordLocationsWriter WriteLocationsPagePart(long size)
        {
            return new WordLocationsWriter(WritePagePart(PagePart.Locations, size));
        }

        /// <summary>Removes one part of the page: the part is written empty.</summary>
        public void ClearPagePart(PagePart pagePart)
        {
            if (pagePart == PagePart.Text)
                WriteTextPagePart().Dispose();
            else
                WritePagePart(pagePart, 0).Dispose();
        }

        /// <summary>The annotations on the page.</summary>
        public ICollection<AnnotationBase> GetAnnotations()
        {
            return Annotation.GetForPage(EntryId, Version, PageId, PageNumber, Session);
        }
    }

    /// <summary>
    /// Reads the pages of a document, or of a set of its pages ("XREPORT /lf/+LF/entry/{id}?pg=...").
    /// </summary>
    public sealed class PageInfoReader : ObnevioObjectReader<PageInfo>, IPageInfoReader
    {
        private readonly int entryId;
        private readonly int version;
        private readonly PageSet pageSet;
        private ISession session;
        private List<PageInfo> pages;
        private int position = -1;

        internal PageInfoReader(int entryId, int version, PageSet pageSet, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.entryId = entryId;
            this.version = version;
            this.pageSet = pageSet;
            this.session = session;
            Reset();
        }

        internal PageInfoReader(DocumentInfo document, int version, PageSet pageSet, ISession session)
            : this(document.Id, version, pageSet, session)
        {
        }

        public override bool IsClosed
        {
            get { return session == null; }
        }

        public override void Close()
        {
            session = null;
            pages = null;
            current = null;
        }

        public override bool Read()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            if (position + 1 >= pages.Count)
            {
                current = null;
                return false;
            }
            current = pages[++position];
            return true;
        }

        public override void Reset()
        {
            if (IsClosed)
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            HttpUrl url = Entry.GetUri(entryId, version);
            if (pageSet != null && pageSet.RangeCount > 0)
                url.InsertQuery("pg", pageSet.ToString());
            else
                url.InsertQuery("pg", "all");
            List<PageInfo> read = new List<PageInfo>();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "XREPORT";
                request.Headers.Add("X-LF-Protocol", ProtocolUtil.PROTOCOL_VERSIONS);
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream())))
                    {
                        while (reader.ReadToFollowing("page", ProtocolUtil.NAMESPACE_CR))
                        {
                            PageInfo page = new PageInfo(entryId, version, 0, session);
                            page.FromXml(reader);
                            read.Add(page);
                        }
                    }
                }
            }
            pages = read;
            position = -1;
            current = null;
        }

        IPageInfo IObnevioObjectReader<IPageInfo>.Item
        {
            get { return Item; }
        }

        IEnumerator<IPageInfo> IEnumerable<IPageInfo>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
