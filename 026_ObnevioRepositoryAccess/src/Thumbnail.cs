namespace Obnevio.RepositoryAccess {

    using System;
    using System.IO;
    using Obnevio.HttpClient;
    using Obnevio.RepositoryAccess.Common;

    /// <summary>
    /// Allows the client to read digital thumbnails of Obnevio images.
    /// </summary>
    /// <remarks>
    /// <para>A thumbnail reader is created with a set of one or more pages in a Obnevio document that should be
    /// returned. When the <see cref="Read"/> method is called, the next requested page with thumbnail data is
    /// converted into a <see cref="Thumbnail"/> instance which is returned.</para>
    /// </remarks>
    [Serializable]
    public sealed class Thumbnail {

        /// <summary>
        /// Contains the bytes containing the thumbnail data. This is an encoded string
        /// suitable for decoding with a Reader or Decoder instance.
        /// </summary>
        public byte[] Data {
            get;
            internal set;
        }

        /// <summary>
        /// The number field in the Number/Status/Timestamp row of the Page Properties Dialog in the Windows client.
        /// </summary>
        /// <remarks>
        /// For annotations and pages, this specifies the idx field in the PAGEINFO table. For fields, this specifies the
        /// fld_id field in the FIELDINFO table. For links, this specifies the lnk_id field in the LINKINFO table.
        /// </remarks>
        public int ItemId {
            get;
            internal set;
        }

        /// <summary>The approximate width of the image.</summary>
        public short ApproximateWidth {
            get;
            internal set;
        }

        /// <summary>The approximate height of the image.</summary>
        public short ApproximateHeight {
            get;
            internal set;
        }
        
        /// <summary>ID of the document containing this thumbnail.</summary>
        public int DocumentId {
            get;
            internal set;
        }

        /// <summary>Whether <see cref="Data"/> is complete.</summary>
        /// <remarks>This property always has this value - we can't distinguish between results with multiple thumbnails.</remarks>
        public bool IsComplete {
            get {
                return isComplete_;
            }
        }

        /// <summary>Constructs a Thumbnail instance from data on the stream <paramref name="input"/>.</summary>
        /// <remarks>Reads data from the stream specified by the <paramref name="input"/> parameter to initialize the Data and
        /// Encoding members of the instance.</remarks>
        /// <param name="documentId">the id of the document containing the page(s) this thumbnail represents.</param>
        /// <param name="input">the stream containing the data encoding this instance.</param>
        public Thumbnail(int documentId, long pageId, Stream input) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (documentId < 1) {
                throw new ArgumentOutOfRangeException("documentId");
            }
            if (pageId < 1) {
                throw new ArgumentOutOfRangeException("pageNumber");
            }
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            this.DocumentId = documentId;
            this.PageId = pageId;
            // Disposing the BinaryReader also closes the input stream, so this constructor takes
            // ownership of it. The overloads that take a BinaryReader leave it open.
            using (BinaryReader reader = new BinaryReader(input)) {
                Read(reader);
            }
        }

        /// <summary>Constructs a Thumbnail instance from data on the stream <paramref name="input"/>.</summary>
        /// <remarks>Reads data from the stream specified by the <paramref name="input"/> parameter to initialize the Data and
        /// Encoding members of the instance.</remarks>
        /// <param name="input">the stream containing the data encoding this instance.</param>
        public Thumbnail(Stream input) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            using (BinaryReader reader = new BinaryReader(input)) {
                Read(reader);
            }
        }

        /// <summary>
        /// Constructs a new Thumbnail with the given page number, data and encoding.
        /// </summary>
        /// <param name="documentId">the document for this thumbnail</param>
        /// <param name="pageId">the page number for this thumbnail</param>
        /// <param name="reader">the reader containing the thumbnail data</param>
        public Thumbnail(int documentId, long pageId, BinaryReader reader) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (documentId < 1) {
                throw new ArgumentOutOfRangeException("documentId");
            }
            if (pageId < 1) {
                throw new ArgumentOutOfRangeException("pageId");
            }
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            this.DocumentId = documentId;
            this.PageId = pageId;
            Read(reader);
        }

        /// <summary>Constructs a Thumbnail instance from data read by <paramref name="reader"/>.</summary>
        /// <param name="reader">the reader containing the thumbnail data</param>
        public Thumbnail(BinaryReader reader) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            Read(reader);
        }

        /// <summary>Constructs a Thumbnail instance from a byte array of thumbnail encoded data.</summary>
        public Thumbnail(byte[] thumbnailData) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (thumbnailData == null) {
                throw new ArgumentNullException("thumbnailData");
            }
            // The 16-byte header must be present. The data is whatever follows it and may be
            // empty.
            if (thumbnailData.Length < HEADER_SIZE) {
                throw new ArgumentException("Thumbnail data is truncated or invalid.", "thumbnailData");
            }
            // Bytes 4 to 7 are never read. The layout is: ItemId at 0, Rotation at 8, Version at
            // 10, width at 11, height at 13, Flags at 15, all little-endian as BitConverter reads
            // them on this platform.
            ItemId = BitConverter.ToInt32(thumbnailData, 0);
            Rotation = BitConverter.ToInt16(thumbnailData, 8);
            Version = thumbnailData[10];
            ApproximateWidth = BitConverter.ToInt16(thumbnailData, 11);
            ApproximateHeight = BitConverter.ToInt16(thumbnailData, 13);
            Flags = thumbnailData[15];
            // This constructor never sets isComplete_, so IsComplete stays false for thumbnails
            // built from a byte array, which includes those from ThumbnailReader.
            Data = new byte[thumbnailData.Length - HEADER_SIZE];
            Array.Copy(thumbnailData, HEADER_SIZE, Data, 0, Data.Length);
        }

        internal Thumbnail() {
        }

        // Per LF9 SDK docs, the actual 'header' size is 16 bytes - though there's four
        //      bytes that are unused between the Width/Height set and the Version/Rotation set.
        private const int HEADER_SIZE = 16;

        public long PageId {
            get;
            internal set;
        }

        public int Version {
            get;
            internal set;
        }

        public byte Flags {
            get;
            internal set;
        }

        public short Rotation {
            get;
            internal set;
        }

        [NonSerialized]
        private bool isComplete_ = false;

        /// <summary>
        /// Reads from the underlying stream to fill in the thumbnail metadata.
        /// </summary>
        private void Read(BinaryReader reader) {
            MethodTracer.GetMethodTracer().TraceMethod();
            byte[] bytes = new byte[HEADER_SIZE];
            StreamUtil.SafeRead(reader.BaseStream, bytes, 0, HEADER_SIZE);
            ItemId = BitConverter.ToInt32(bytes, 0);               // offset
            Rotation = BitConverter.ToInt16(bytes, 8);             // rotation
            Version = (int)bytes[10];                                  // version
            ApproximateWidth = BitConverter.ToInt16(bytes, 11);
            ApproximateHeight = BitConverter.ToInt16(bytes, 13);
            Flags = bytes[15];

            // Data takes everything after the header up to the end of the stream, so the stream
            // must be seekable and hold exactly one thumbnail. Lengths over int.MaxValue are cut
            // off by the cast.
            long len = reader.BaseStream.Length - reader.BaseStream.Position;
            Data = reader.ReadBytes((int)len);

            isComplete_ = true;
        }
    }

    /// <summary>
    /// Internal class used to read thumbnails.
    /// </summary>
    public class ThumbnailReader : ObnevioObjectReader<Thumbnail> {
        
        private ISession session;
        private HttpRequest request;
        private HttpResponse response;
        private Stream dataReader;

        public override bool IsClosed {
            get {
                return this.session == null;
            }
        }

        // only exists for the dummy mock
        protected ThumbnailReader() {
        }

        /// <summary>
        /// The request body lists every page number in every range, with both ends inclusive. For
        /// example, ranges 1-3 and 7 produce four pagenum elements.
        /// </summary>
        internal ThumbnailReader(HttpUrl url, PageSet pages, ISession session) {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            bool disposeOnError = true;
            try {
                this.request = SessionHelper.CreateRequest(session, url);
                this.request.ContentType = "application/xml; charset=\"utf-8\"";
                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF", "entry", LfNamespaces.CrNamespace);
                foreach (PageRange range in pages) {
                    for (int i = range.Start; i <= range.End; i++) {
                        writer.WriteElementString("pagenum", LfNamespaces.CrNamespace, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                writer.WriteEndElement();
                writer.Close();
                // The body must be complete and closed before Reset sends the request.
                this.Reset();
                disposeOnError = false;
            }
            finally {
                if (disposeOnError) {
                    if (dataReader != null) {
                        dataReader.Close();
                    }
                    if (response != null) {
                        response.Close();
                    }
                    if (request != null) {
                        request.Close();
                    }
                }
            }
        }

        /// <summary>Closes the object - <see cref="IsClosed"/> returns true, others throw.</summary>
        public override void Close() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed) {
                current = null;
                if (response != null)
                    response.Close();
                response = null;
                request.Close();
                request = null;
                session = null;
            }
        }

        /// <summary>Reads the next page with thumbnail data in the requested document.</summary>
        /// <returns>True if there is another page of the document and the instance was successfully populated. False when there are no more pages.</returns>
        public override bool Read() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed) {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            try {
                bool eof; Thumbnail thumb;
                while (!ParseThumbnail(out thumb, out eof)) {
                    // ParseThumbnail returns false for a record with zero length, so the loop
                    // skips those. It ends only at end of data.
                    if (eof) {      // with some batches, the server returned garbage.  
                        return false;
                    }
                }
                current = thumb;
                return true;
            }
            catch (EndOfStreamException) {
                // should be captured by the loop above, but the server can return an odd number of bytes - that's fine, we'll ignore them
                return false;
            }
            catch (IOException e) {
                throw new MalformedDataException("Error reading thumbnail data.", e);
            }
        }

        /// <summary>Rewinds the key enumeration of <see cref="ObnevioObjectReader"/> to the beginning.</summary>
        public override void Reset() {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed) {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            if (dataReader != null) {
                dataReader.Close();
                dataReader = null;
            }
            if (response != null) {
                response.Close();
                response = null;
            }
            this.response = SessionHelper.SendRequest(session, request);
            if (this.response.StatusCode != System.Net.HttpStatusCode.OK) {
                response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }
            dataReader = this.response.GetResponseStream();
            // should always get back a non-chunked response.
            if (response.ContentLength < 0) {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            current = null;
        }
        
        /// <summary>
        /// Reads an individual thumbnail from the stream and decodes it.
        /// </summary>
        private bool ParseThumbnail(out Thumbnail thumbnail, out bool eof) {
            MethodTracer.GetMethodTracer().TraceMethod();
            string sDocId, sWidth, sHeight, sDataLen;
            // Each record starts with four CRLF-terminated lines: document id, width, page number
            // and data length. An empty or missing line is taken as the end.
            if (!ReadString(out sDocId) || !ReadString(out sWidth) || !ReadString(out sHeight) || !ReadString(out sDataLen)) {
                thumbnail = null;
                eof = true;
                return false;
            }
            eof = false;
            System.Globalization.NumberStyles integerStyles = System.Globalization.NumberStyles.Integer;
            int docid = int.Parse(sDocId, integerStyles, System.Globalization.CultureInfo.InvariantCulture);
            // The width is parsed only so that a value that is not a number throws, and the result
            // is discarded.
            int.Parse(sWidth, integerStyles, System.Globalization.CultureInfo.InvariantCulture);
            int pagenum = int.Parse(sHeight, integerStyles, System.Globalization.CultureInfo.InvariantCulture);
            int len = int.Parse(sDataLen, integerStyles, System.Globalization.CultureInfo.InvariantCulture);
            // A length larger than the whole response cannot be valid, and this check also stops a
            // huge array from being allocated.
            if (len < 0 || len > response.ContentLength) {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            if (len == 0) {
                thumbnail = null;
                return false;
            }
            byte [] data = new byte [len];
            StreamUtil.SafeRead(dataReader, data, 0, data.Length);
            // The record body has to contain its own 16-byte header. The id and page from the text
            // lines override nothing in that header except these two properties.
            thumbnail = new Thumbnail(data);
            thumbnail.DocumentId = docid;
            thumbnail.PageId = pagenum;
            // Hate all of this, but testing reveals that the server sends back a \r\n after each thumbnail piece of data
            ushort char1 = (ushort)dataReader.ReadByte();
            char char2 = (char)dataReader.ReadByte();
            if (char1 != (ushort)'\r' || char2 != '\n') {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }
            return true;
        }
        
        /// <summary>Reads one CRLF-terminated header line of the thumbnail data stream.</summary>
        /// <param name="strVal">The string received from the server, or an empty string if at the end of the internal data stream.</param>
        private bool ReadString(out string strVal) {
            MethodTracer.GetMethodTracer().TraceMethod();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int ch = -1;
            while ((ch = dataReader.ReadByte()) != -1) {
                // A CR that is not followed by LF is dropped together with the byte after it, and
                // reading continues on the same line.
                if ((ushort)ch == '\r') {
                    if ((ushort)dataReader.ReadByte() != '\n') {
                        continue;
                    }
                    break;
                }
                sb.Append((char)ch);
            }
            // An empty line and end of stream are both reported as false, so a blank header line
            // ends the reading.
            if (sb.Length == 0) {
                strVal = "";
                return false;
            }
            strVal = sb.ToString();
            return true;
        }
    }
}
