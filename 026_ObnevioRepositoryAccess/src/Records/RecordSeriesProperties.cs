/*
 * Keeps the retention settings of one record series (review cycle or review interval, cutoff
 * criterion, disposition schedule, disposition authority, permanent flag) and records which of
 * them were changed locally in a bit set of RSProperties flags. Each setter checks its input,
 * stores the value and calls NoteModification, which sets the matching flag and marks the object
 * pending. Save and SaveCascading go through DoSave, which sends a WebDAV PROPPATCH holding only
 * the flagged properties and then clears the flags. Refresh reads the server copy with a PROPFIND
 * into a scratch instance and copies over only the fields that have no local change. Server calls
 * need a positive EntryId, and the Get methods resolve stored ids into info objects, returning
 * null for an id of 0.
 */
using System;
using System.Globalization;
using System.Net;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// This class represents the record series properties for a record series.
    /// </summary>
    public sealed class RecordSeriesProperties : ObnevioObject, IRecordSeriesProperties
    {
        private int reviewCycleId;
        private int dispSchedId;
        private int coffId;
        private bool isPermanent;
        private string authority = "";
        private ReviewIntervalUnit reviewIntervalUnit;
        private int reviewInterval;
        /// <summary>
        /// Cached lock token: null means it has not been looked up yet, and an empty string means a
        /// lookup found no lock, so the lookup is not repeated.
        /// </summary>
        private string lockToken;
        /// <summary>
        /// Bit set of locally changed properties; because the field is not serialized, a
        /// deserialized copy starts with no flags and reports itself unmodified.
        /// </summary>
        [NonSerialized]
        private RSProperties setProps;

        /// <summary>
        /// Returns this object typed as the interface, so the public typed wrappers can reach the
        /// explicit interface implementations.
        /// </summary>
        private IRecordSeriesProperties Interface
        {
            get
            {
                return this;
            }
        }

        /// <inheritdoc />
        public override bool IsNew
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc />
        public override bool IsModified
        {
            get
            {
                // Any set flag counts as a change, including flags raised only as a side effect of
                // the review setters.
                return setProps != RSProperties.None;
            }
        }

        /// <summary> Gets a value that uniquely identifies the record series in the repository. </summary>
        public int EntryId
        {
            get;
            private set;
        }

        /// <summary> See <see cref=" Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.ReviewCycleId " />. </summary>
        public int ReviewCycleId
        {
            get
            {
                return reviewCycleId;
            }
            set
            {
                if (value != reviewCycleId)
                {
                    // Negative ids are rejected, while 0 means no cycle, for which GetReviewCycle
                    // returns null.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    reviewCycleId = value;
                    NoteModification(RSProperties.ReviewCycleId);
                    // A cycle and an interval exclude each other, so a positive cycle clears the
                    // interval through the property setters. For example, setting cycle 3 while
                    // the interval is 6 leaves interval 0 with unit NotApplicable, and all review
                    // flags are set.
                    if (reviewCycleId > 0)
                    {
                        ReviewIntervalUnit = ReviewIntervalUnit.NotApplicable;
                        ReviewInterval = 0;
                    }
                }
            }
        }

        /// <summary> See <see cref=" Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.ReviewInterval " />. </summary>
        public int ReviewInterval
        {
            get
            {
                return reviewInterval;
            }
            set
            {
                // The comparison is made before normalizing, so setting -5 when the interval is
                // already 0 still stores -5, then resets it to 0 and raises the review flags.
                if (value != reviewInterval)
                {
                    reviewInterval = value;
                    NoteModification(RSProperties.Reviews);
                    // A positive interval clears any cycle; that nested ReviewCycleId setter gets
                    // 0, which is not positive, so it does not call back into this setter.
                    if (reviewInterval > 0)
                    {
                        ReviewCycleId = 0;
                    }
                    else
                    {
                        // Zero or negative intervals are stored as 0, and the unit is reset so no
                        // unit is left without an interval.
                        reviewInterval = 0;
                        ReviewIntervalUnit = ReviewIntervalUnit.NotApplicable;
                    }
                }
            }
        }

        /// <summary> See <see cref=" Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.ReviewIntervalUnit " />. </summary>
        public ReviewIntervalUnit ReviewIntervalUnit
        {
            get
            {
                return reviewIntervalUnit;
            }
            set
            {
                if (value != reviewIntervalUnit)
                {
                    reviewIntervalUnit = value;
                    // The unit raises the whole Reviews flag group, so all three review properties
                    // are sent together on save.
                    NoteModification(RSProperties.Reviews);
                }
            }
        }

        /// <summary> See <see cref="Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.CutoffCriterionId" />. </summary>
        public int CutoffCriterionId
        {
            get
            {
                return coffId;
            }
            set
            {
                if (value != coffId)
                {
                    // As with the other ids, 0 means none and makes GetCutoffCriterion return
                    // null.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    coffId = value;
                    NoteModification(RSProperties.CoffId);
                }
            }
        }

        /// <summary> See <see cref="Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.DispositionScheduleId" />. </summary>
        public int DispositionScheduleId
        {
            get
            {
                return dispSchedId;
            }
            set
            {
                if (value != dispSchedId)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    dispSchedId = value;
                    NoteModification(RSProperties.DispSchedId);
                }
            }
        }

        /// <summary> See <see cref="Obnevio.RepositoryAccess.Records.IRecordSeriesProperties.DispositionAuthority" />. </summary>
        public string DispositionAuthority
        {
            get
            {
                return authority;
            }
            set
            {
                // Null is rejected so that the stored authority and the value written on save are
                // never null.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != authority)
                {
                    authority = value;
                    NoteModification(RSProperties.Authority);
                }
            }
        }

        /// <summary> Gets or sets a value indicating if the record series record is permanent. </summary>
        public bool IsPermanent
        {
            get
            {
                return isPermanent;
            }
            set
            {
                if (value != isPermanent)
                {
                    isPermanent = value;
                    NoteModification(RSProperties.IsPermanent);
                }
            }
        }

        /// <summary> Returns the calendar cycle used by the record series for scheduling reviews. </summary>
        /// <returns>
        /// The cycle used by the record series for scheduling reviews,
        /// or null if the record series is specified by a review interval rather than a cycle.
        /// </returns>
        public CalendarCycleInfo GetReviewCycle()
        {
            return (CalendarCycleInfo)Interface.GetReviewCycle();
        }

        ICalendarCycleInfo IRecordSeriesProperties.GetReviewCycle()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An id of 0 short-circuits to null without a server lookup.
            if (reviewCycleId == 0)
            {
                return null;
            }
            return CalendarCycle.GetInfo(reviewCycleId, Session);
        }

        /// <summary> Returns the cutoff criterion used by the record series. </summary>
        public CutoffCriterionInfo GetCutoffCriterion()
        {
            return (CutoffCriterionInfo)Interface.GetCutoffCriterion();
        }

        ICutoffCriterionInfo IRecordSeriesProperties.GetCutoffCriterion()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (coffId == 0)
            {
                return null;
            }
            return CutoffCriterion.GetInfo(coffId, Session);
        }

        /// <summary> Returns the record series' disposition schedule. </summary>
        public DispositionScheduleInfo GetDispositionSchedule()
        {
            return (DispositionScheduleInfo)Interface.GetDispositionSchedule();
        }

        IDispositionScheduleInfo IRecordSeriesProperties.GetDispositionSchedule()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (dispSchedId == 0)
            {
                return null;
            }
            return DispositionSchedule.GetInfo(dispSchedId, Session);
        }

        /// <summary>
        /// Creates an instance with EntryId 0; Refresh uses one as a scratch target for parsed
        /// server data, and GetUri would throw for it.
        /// </summary>
        internal RecordSeriesProperties(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Binds the properties to an existing repository entry, which is what makes Save and
        /// Refresh possible.
        /// </summary>
        internal RecordSeriesProperties(int entryId, ISession session)
            : base(session)
        {
            EntryId = entryId;
        }

        /// <inheritdoc />
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            DoSave(false);
        }

        /// <summary>
        /// Saves the data to the repository.
        /// This method will cascade the changes into the record series' folder.
        /// </summary>
        public void SaveCascading()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            DoSave(true);
        }

        /// <summary>
        /// Flags are cleared only after SaveToServer returns. If it throws, the flags and pending
        /// state stay in place and a later save resends the same changes. An unmodified object just
        /// clears its pending state.
        /// </summary>
        private void DoSave(bool cascade)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }
            if (IsModified)
            {
                SaveToServer(cascade);
            }
            setProps = RSProperties.None;
            ClearPending();
        }

        /// <inheritdoc />
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }
            // The server values are parsed into a separate instance so they can be merged field by
            // field instead of overwriting local edits.
            RecordSeriesProperties updated = new RecordSeriesProperties(Session);
            GetFromServer(GetUri(), updated, Session);
            // When keepChanges is false, dropping all flags makes every check below copy the
            // server value.
            if (!keepChanges && IsModified)
            {
                setProps = RSProperties.None;
            }

            // Only fields without a local flag are overwritten. For example, with keepChanges true
            // and a changed Authority, the local authority stays and every other field takes the
            // server value.
            if (!IsPropertyModified(RSProperties.IsPermanent))
            {
                isPermanent = updated.isPermanent;
            }
            if (!IsPropertyModified(RSProperties.ReviewCycleId))
            {
                reviewCycleId = updated.reviewCycleId;
            }
            if (!IsPropertyModified(RSProperties.CoffId))
            {
                coffId = updated.coffId;
            }
            if (!IsPropertyModified(RSProperties.DispSchedId))
            {
                dispSchedId = updated.dispSchedId;
            }
            if (!IsPropertyModified(RSProperties.Authority))
            {
                authority = updated.authority;
            }
            // The review setters always raise the three review flags together, so a kept review
            // change keeps the cycle, interval and unit as a consistent group.
            if (!IsPropertyModified(RSProperties.ReviewInterval))
            {
                reviewInterval = updated.reviewInterval;
            }
            if (!IsPropertyModified(RSProperties.ReviewIntervalUnit))
            {
                reviewIntervalUnit = updated.reviewIntervalUnit;
            }

            // Invalidate cached lock token
            lockToken = null;

            // The pending state is cleared only when no local change survived the merge.
            if (setProps == RSProperties.None)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Each flag bit stays set until DoSave or Refresh clears the whole set.
        /// </summary>
        private void NoteModification(RSProperties prop)
        {
            setProps |= prop;
            SetPending();
        }

        private bool IsPropertyModified(RSProperties prop)
        {
            return (setProps & prop) != RSProperties.None;
        }

        private void SaveToServer(bool cascade)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A positive interval needs a unit; this is checked before any request is built, so an
            // invalid state sends nothing.
            if (reviewInterval > 0 && reviewIntervalUnit == ReviewIntervalUnit.NotApplicable)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_INVALID_DATA_RANGE);
            }

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "PROPPATCH";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // When the entry holds a lock, the token is sent in an If header so the server
                // accepts the change.
                if (!string.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                // The header carries T or F to tell the server whether to cascade the changes into
                // the series' folder.
                request.Headers.Add("X-LF-Cascade", cascade ? "T" : "F");

                // The body is a DAV propertyupdate with set and prop wrappers, and the LF and F
                // prefixes are declared on its root.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("D", "propertyupdate", WebDAV.DavNamespace);
                writer.WriteAttributeString("xmlns", "LF", null, WebDAV.CRNamespace);
                writer.WriteAttributeString("xmlns", "F", null, WebDAV.FieldNamespace);
                writer.WriteStartElement("set", WebDAV.DavNamespace);
                writer.WriteStartElement("prop", WebDAV.DavNamespace);

                if (IsPropertyModified(RSProperties.DispSchedId))
                {
                    // Invariant culture keeps numbers free of culture-specific formatting in the
                    // XML.
                    writer.WriteElementString("dispschedid", WebDAV.CRNamespace, dispSchedId.ToString(null, CultureInfo.InvariantCulture));
                }
                if (IsPropertyModified(RSProperties.Authority))
                {
                    writer.WriteElementString("authority", WebDAV.CRNamespace, authority);
                }
                if (IsPropertyModified(RSProperties.ReviewCycleId))
                {
                    writer.WriteElementString("reviewcycleid", WebDAV.CRNamespace, reviewCycleId.ToString(null, CultureInfo.InvariantCulture));
                }
                if (IsPropertyModified(RSProperties.ReviewInterval))
                {
                    writer.WriteElementString("reviewinterval", WebDAV.CRNamespace, XmlConvert.ToString(reviewInterval));
                }
                if (IsPropertyModified(RSProperties.ReviewIntervalUnit))
                {
                    writer.WriteElementString("reviewintervalunit", WebDAV.CRNamespace, CalendarCycle.ToString(reviewIntervalUnit));
                }
                if (IsPropertyModified(RSProperties.CoffId))
                {
                    writer.WriteElementString("coffcritid", WebDAV.CRNamespace, coffId.ToString(null, CultureInfo.InvariantCulture));
                }
                if (IsPropertyModified(RSProperties.IsPermanent))
                {
                    writer.WriteElementString("permanent", WebDAV.CRNamespace, isPermanent ? "T" : "F");
                }
                // The three end calls close prop, set and propertyupdate, and Close flushes the
                // body before the request is sent.
                writer.WriteEndElement(); // prop
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    // Success is a 207 Multi-Status, and any other status is decoded into an
                    // exception. A 207 can still report per-property failures, which the next call
                    // checks.
                    if (response.StatusCode != (HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    ProtocolUtil.CheckMultiStatusError(response);
                }
            }
        }

        private static void GetFromServer(HttpUrl url, RecordSeriesProperties rsp, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (var request = SessionHelper.CreateRequest(session, url))
            {
                // Depth 0 limits the PROPFIND to this entry's own properties.
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                request.Headers.Add("Depth", "0");
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("D", "propfind", WebDAV.DavNamespace);
                writer.WriteStartElement("prop", WebDAV.DavNamespace);
                writer.WriteAttributeString("xmlns", "LF", null, WebDAV.CRNamespace);
                // The property list depends on the server version reported by the session.
                rsp.WriteRequestColumns(writer, SessionHelper.GetLFVersion(session));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (var response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // A 207 with an empty body has nothing to parse and is treated as a bad
                    // response.
                    if (response.ContentLength == 0)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    rsp.FromXml(reader);
                }
            }
        }

        private HttpUrl GetUri()
        {
            // The entry id must be positive; the session-only constructor leaves it 0, so its
            // instances cannot address the server.
            if (EntryId > 0)
            {
                return Entry.GetUri(EntryId);
            }
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        private void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Reads to the end of the stream and picks up only elements in the CR namespace.
            // Fields with no element keep their earlier values; for example, in the scratch
            // instance from an older server the interval stays 0.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == WebDAV.CRNamespace)
                {
                    switch (reader.LocalName)
                    {
                        case "authority":
                            authority = reader.ReadString();
                            break;
                        case "coffcritid":
                            coffId = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "dispschedid":
                            dispSchedId = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "permanent":
                            // Only the exact text T means permanent, and any other text reads as
                            // false.
                            isPermanent = reader.ReadString() == "T";
                            break;
                        case "reviewcycleid":
                            reviewCycleId = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "reviewinterval":
                            reviewInterval = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        case "reviewintervalunit":
                            reviewIntervalUnit = CalendarCycle.ToReviewIntervalUnit(reader.ReadString());
                            break;
                    }
                }
            }
        }

        private void WriteRequestColumns(XmlWriter writer, LFVersion version)
        {
            // Empty elements name each requested property, and the server fills them in the
            // response.
            writer.WriteElementString("LF", "dispschedid", WebDAV.CRNamespace, null);
            writer.WriteElementString("LF", "authority", WebDAV.CRNamespace, null);
            writer.WriteElementString("LF", "reviewcycleid", WebDAV.CRNamespace, null);
            writer.WriteElementString("LF", "coffcritid", WebDAV.CRNamespace, null);
            writer.WriteElementString("LF", "permanent", WebDAV.CRNamespace, null);

            // The interval and its unit are requested only from servers at LF83 or later; older
            // servers are not asked for them.
            if (version >= LFVersion.LF83)
            {
                writer.WriteElementString("reviewinterval", WebDAV.CRNamespace, null);
                writer.WriteElementString("reviewintervalunit", WebDAV.CRNamespace, null);
            }
        }

        private string LockToken
        {
            get
            {
                // The lookup runs once per cache reset: first the session's entry lock, then a
                // persistent lock token for the id. An empty string is stored when neither exists,
                // and Refresh sets the cache back to null.
                if (lockToken == null)
                {
                    EntryLock rsLock = SessionHelper.GetLockForId(Session, EntryId);
                    if (rsLock != null)
                    {
                        lockToken = rsLock.LockToken;
                    }
                    else
                    {
                        lockToken = SessionHelper.GetPLockTokenForId(Session, EntryId);
                    }
                    if (lockToken == null)
                    {
                        lockToken = "";
                    }
                }
                return lockToken;
            }
        }

        /// <summary>
        /// Each bit stands for one property that PROPPATCH can send, and Reviews is the combined
        /// mask that the review setters raise.
        /// </summary>
        [Flags]
        private enum RSProperties
        {
            ReviewCycleId = 0x1,
            CoffId = 0x2,
            DispSchedId = 0x4,
            Authority = 0x8,
            IsPermanent = 0x10,
            ReviewIntervalUnit = 0x20,
            ReviewInterval = 0x40,
            None = 0x0,
            Reviews = ReviewCycleId | ReviewIntervalUnit | ReviewInterval,
        }
    }
}
