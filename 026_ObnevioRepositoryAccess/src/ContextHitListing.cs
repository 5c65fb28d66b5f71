namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// Provides access to a list of context lines from within entries and editable page text.
    /// </summary>
    public sealed class ContextHitListing : ListingBase<ContextHit>
    {
        private Guid uuid;
        private bool isQuery;
        private int resultHandle;
        private bool isEx;

        /// <summary>
        /// Gets the repository ID of the entry whose context hits are contained by this listing.
        /// </summary>
        public int EntryId { get; private set; }

        /// <summary>
        /// The initial request asks for the first preload rows (start=0); later windows are built
        /// by GenerateRowsUri with the same path.
        /// </summary>
        internal ContextHitListing(Guid op, bool query, int entryId, int preload, ISession session)
            : base(
                   string.Format(
                                 CultureInfo.InvariantCulture,
                                 "/+LF/{0}/contexthitex/{1}?docid={2}&num={3}&start=0",
                                 query ? "query" : "search",
                                 op,
                                 entryId,
                                 preload),
                   session)
        {
            this.isQuery = query;
            this.EntryId = entryId;
            this.uuid = op;
        }

        internal ContextHitListing(Guid op, bool query, int entryId, int rsid, int preload, ISession session)
            : base(
                   string.Format(
                                 CultureInfo.InvariantCulture,
                                 "/+LF/{0}/contexthitex/{1}?docid={2}&num={3}&start=0&rsid={4}",
                                 query ? "query" : "search",
                                 op,
                                 entryId,
                                 preload,
                                 rsid),
                   session)
        {
            // Marks the listing so that GenerateRowsUri keeps sending the same rsid on every later
            // window request; without it, later pages would omit rsid.
            this.isEx = true;
            this.resultHandle = rsid;
            this.isQuery = query;
            this.EntryId = entryId;
            this.uuid = op;
        }

        /// <summary>
        /// Gets the number of context lines contained by this listing.
        /// </summary>
        public int ContextHitCount
        {
            get
            {
                // rowCount_ is set from the hit-count attribute when a reply is parsed.
                return this.rowCount_;
            }
        }

        /// <summary>
        /// Gets an individual ContextHit from this listing.
        /// </summary>
        /// <param name="rowNumber">The 1-based index into this listing of the context line to return.</param>
        /// <returns>The context line at the specified index.</returns>
        public ContextHit GetContextHit(int rowNumber)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Both retrieval methods return freshly converted ContextHit objects built from the
            // base class's row arrays.
            object[] data = GetRowBaseData(rowNumber);
            return ConvertToContextHit(data);
        }

        /// <summary>
        /// Gets a sequence of context hit starting at a specified index.
        /// </summary>
        /// <param name="rowNumber">The 1-based index into this listing of the first context hit to return.</param>
        /// <param name="windowSize">The number of context lines to return.</param>
        /// <returns>The sequence of context hit.</returns>
        public ContextHit[] GetContextHits(int rowNumber, int windowSize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            object[][] data = GetRowsBaseData(rowNumber, windowSize);

            ContextHit[] windowData = new ContextHit[data.Length];
            for (int index = 0; index < data.Length; index += 1)
            {
                windowData[index] = ConvertToContextHit(data[index]);
            }

            return windowData;
        }

        /// <summary>
        /// Row layout matches GetRowDataFromXml. Index 7 (the is-sticknotehit flag) is not copied
        /// into the ContextHit; HitType comes from index 8, so inserting or reordering a field
        /// there shifts every later cast.
        /// </summary>
        private ContextHit ConvertToContextHit(object[] row)
        {
            ContextHit contextHitData = new ContextHit
            {
                Context = (string)row[0],
                PageNumber = (int)row[1],
                Highlight1Length = (int)row[2],
                Highlight2Length = (int)row[3],
                PageOffset = (int)row[4],
                Highlight1Offset = (int)row[5],
                Highlight2Offset = (int)row[6],
                HitType = (HitType)row[8],
                AnnotationId = (int)row[9],
                HitWidth = (int)row[10],
                EdocHitCount = (int)row[11],
                FieldHitCount = (int)row[12],
                FieldName = (string)row[13],
            };
            // Rows built by GetRowDataFromXml always have 16 elements. Rows shorter than that
            // leave both time properties unset, while indexes up to 13 are still read
            // unconditionally.
            if (row.Length >= 16)
            {
                contextHitData.ContextStartTimeInSeconds = (double?)row[14];
                contextHitData.HitStartTimeInSeconds = (double?)row[15];
            }

            return contextHitData;
        }

        /// <summary>
        /// Returns the hit rows contained in the returned XML.
        /// </summary>
        /// <param name="reader">The XmlReader containing the data.</param>
        /// <returns>Each element of the outer array is one row in the returned listing. Each row is
        /// an array whose length and element types are determined by each subclass.</returns>
        protected override object[][] GetRowDataFromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<object[]> data = new List<object[]>(8);
            // A reply without a context-hits element is rejected rather than treated as an empty
            // listing.
            if (reader.ReadToFollowing("context-hits") == false)
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }

            // hit-count is the total number of hits for the entry, not the number of context-hit
            // elements in this reply. It is overwritten on every parsed window, so ContextHitCount
            // reflects the most recent reply.
            rowCount_ = XmlConvert.ToInt32(reader.GetAttribute("hit-count"));
            // Each element becomes one 16-element row; the order must stay in step with the
            // indexes used by ConvertToContextHit.
            while (reader.ReadToFollowing("context-hit"))
            {
                data.Add(new object[]
                             {
                                 reader.GetAttribute("output-line"),
                                 XmlConvert.ToInt32(reader.GetAttribute("pagenum")),
                                 XmlConvert.ToInt32(reader.GetAttribute("length1")),
                                 XmlConvert.ToInt32(reader.GetAttribute("length2")),
                                 XmlConvert.ToInt32(reader.GetAttribute("offset")),
                                 XmlConvert.ToInt32(reader.GetAttribute("offset1")),
                                 XmlConvert.ToInt32(reader.GetAttribute("offset2")),
                                 reader.GetAttribute("is-sticknotehit") == "1",
                                 (HitType)XmlConvert.ToInt32(reader.GetAttribute("hit-type")),
                                 XmlConvert.ToInt32(reader.GetAttribute("context-annotation-itemid")),
                                 XmlConvert.ToInt32(reader.GetAttribute("hit-width") ?? "-1"),
                                 XmlConvert.ToInt32(reader.GetAttribute("edoc-hit-count") ?? "-1"),
                                 XmlConvert.ToInt32(reader.GetAttribute("prop-hit-count") ?? "-1"),
                                 reader.GetAttribute("propname"),
                                 ParseXmlDouble(reader.GetAttribute("context-start-time")),
                                 ParseXmlDouble(reader.GetAttribute("hit-start-time")),
                             });
            }

            return data.ToArray();
        }

        /// <summary>
        /// Absent attributes become null instead of throwing. Present values are parsed with
        /// XmlConvert, so they must use XML number format rather than the current culture.
        /// </summary>
        private double? ParseXmlDouble(string str)
        {
            if (str == null)
            {
                return null;
            }
            else
            {
                return XmlConvert.ToDouble(str);
            }
        }

        /// <summary>
        /// Generates the URI to use when requesting the specified row.
        /// </summary>
        /// <param name="rowIndex">The 1-based index of the row being requested.</param>
        /// <returns>The URI to use as the request for the row at the specified index.</returns>
        protected override string GenerateRowUri(int rowIndex)
        {
            // A single-row request still fetches a window of 500 rows starting at that row. For
            // example, row 37 asks for num=500&start=36.
            return this.GenerateRowsUri(rowIndex, 500);
        }

        /// <summary>
        /// Generates the URI to use when requesting the specified window of rows.
        /// </summary>
        /// <param name="rowIndex">The 1-based index of the first row in the window.</param>
        /// <param name="windowSize">The number of rows requested. This is guaranteed to be within
        /// MinimumWindowSize and MaximumWindowSize, inclusive.</param>
        /// <returns>The URI to use as the request.</returns>
        protected override string GenerateRowsUri(int rowIndex, int windowSize)
        {
            if (this.isEx)
            {
                return string.Format(
                                     CultureInfo.InvariantCulture,
                                     "/+LF/{0}/contexthitex/{1}?docid={2}&num={3}&start={4}&rsid={5}",
                                     this.isQuery ? "query" : "search",
                                     this.uuid,
                                     this.EntryId,
                                     windowSize,
                                     rowIndex - 1,
                                     this.resultHandle);
            }
            else
            {
                return string.Format(
                                     CultureInfo.InvariantCulture,
                                     "/+LF/{0}/contexthitex/{1}?docid={2}&num={3}&start={4}",
                                     this.isQuery ? "query" : "search",
                                     this.uuid,
                                     this.EntryId,
                                     windowSize,
                                     rowIndex - 1);
            }
        }

        /// <summary>
        /// Gets the row data for the specified row index.
        /// </summary>
        /// <param name="rowIndex">The 1-based index of the row to return.</param>
        /// <returns>The ContextHit at the specified index.</returns>
        protected override ContextHit GetRowData(int rowIndex)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Delegates to GetContextHit, so the base class receives the same conversion as public
            // callers.
            return GetContextHit(rowIndex);
        }
    }
}
