using System;
using System.Net;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using Obnevio.RepositoryAccess;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess.Activity
{
    /// <summary>Reads activity history records from the repository</summary>
    public sealed class ActivityLogReader : MarshalByRefObject, IEnumerable, IEnumerable<ActivityRecord>, IDisposable, IActivityLogReader
    {
        /// <summary>
        /// Formatted with the invariant culture so the query value is always plain digits whatever
        /// the thread culture is.
        /// </summary>
        private static readonly string CHUNK_SIZE_STRING = CHUNK_SIZE.ToString(System.Globalization.CultureInfo.InvariantCulture);

        private int currentItem;

        /// <summary>
        /// Batch size asked of the server. Read also treats a batch with fewer records than this as
        /// the last one.
        /// </summary>
        private const int CHUNK_SIZE = 400;

        private List<ActivityRecord> activityChunk = new List<ActivityRecord>(16);

        /// <summary>
        /// Defaults cover the whole range in ascending order. The descending constructors swap them
        /// to Int64.MaxValue down to 1.
        /// </summary>
        private long startAsn_ = 1;

        private long endAsn_ = Int64.MaxValue;

        private SortDirection direction;

        private Guid entryGuid;

        private int entryId;

        private ISession mySession;

        private IActivityLogReader Interface { get { return this; } }

        /// <summary>Retrieves a single activity history record by its activity sequence number</summary>
        /// <param name="asn">The activity sequence number</param>
        /// <param name="session">The session</param>
        /// <returns>The activity record</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="asn" /> is less than or equal to 0</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public static ActivityRecord GetActivityRecord(long asn, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (asn < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(asn));
            }
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            // Stays null when the server returns no record for this sequence number.
            ActivityRecord ret = null;
            // Passing the same number as start and end makes GetRows request exactly one record by
            // "asn" rather than a range.
            using (var reader = new ActivityLogReader(asn, asn, session))
            {
                if (reader.Read())
                {
                    ret = reader.Item;
                }
            }
            return ret;
        }

        /// <summary>Constructor for an activity log reader
        /// The entries will be read in ascending activity sequence number order
        /// by default</summary>
        /// <param name="session">The session object</param>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public ActivityLogReader(ISession session)
            : this(SortDirection.Ascending, session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
        }

        /// <summary>Constructor for an activity log reader.
        /// The entries will be read in ascending or descending activity sequence number order based on sortDirection</summary>
        /// <param name="sortDirection">The sort direction</param>
        /// <param name="session">The session object</param>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public ActivityLogReader(SortDirection sortDirection, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            this.direction = sortDirection;
            // In descending order the range runs from the highest possible number down to 1, so
            // the first request asks for everything at or below Int64.MaxValue.
            if (this.direction == SortDirection.Descending)
            {
                this.startAsn_ = Int64.MaxValue;
                this.endAsn_ = 1;
            }
            this.mySession = session;
            // Reset issues the first request, so constructing a reader already contacts the server
            // and may throw for a failed request.
            Reset();
        }

        /// <summary>Constructor for an activity log reader of one entry</summary>
        /// <param name="entryUuid">The UUID of the entry whose activity history is to be retrieved</param>
        /// <param name="sortDirection">The sort direction</param>
        /// <param name="session">The session object</param>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public ActivityLogReader(Guid entryUuid, SortDirection sortDirection, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            this.mySession = session;
            this.entryGuid = entryUuid;
            this.direction = sortDirection;
            if (this.direction == SortDirection.Descending)
            {
                this.startAsn_ = Int64.MaxValue;
                this.endAsn_ = 1;
            }
            Reset();
        }

        /// <summary>Constructor for an activity log reader of one entry</summary>
        /// <param name="entryId">The ID number of the entry whose activity history is to be retrieved</param>
        /// <param name="sortDirection">The sort direction</param>
        /// <param name="session">The session object</param>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public ActivityLogReader(int entryId, SortDirection sortDirection, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            this.mySession = session;
            this.entryId = entryId;
            this.direction = sortDirection;
            if (this.direction == SortDirection.Descending)
            {
                this.startAsn_ = Int64.MaxValue;
                this.endAsn_ = 1;
            }
            Reset();
        }

        /// <summary>Constructor for an activity log reader.  Entries will be read in ascending or
        /// descending activity sequence number order depending on whether
        /// startAsn is lesser or greater than endAsn</summary>
        /// <param name="startAsn">The activity sequence number to start with; if -1, the highest possible sequence number will be used</param>
        /// <param name="endAsn">The activity sequence number to end with; if -1, the highest possible sequence number will be used</param>
        /// <param name="session">The session object</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startAsn" /> OR <paramref name="endAsn"/> is less than 1</exception>
        /// <exception cref="ArgumentNullException"><paramref name="session" /> is null</exception>
        /// <exception cref="AuthorizationException">The user does not have sufficient privileges to query activity history</exception>
        public ActivityLogReader(long startAsn, long endAsn, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // -1 is the only value below 1 that is allowed, and it stands for the highest possible
            // number. For example, (-1, 100) reads descending from Int64.MaxValue down to 100.
            if (startAsn < 1 && startAsn != -1)
            {
                throw new ArgumentOutOfRangeException(nameof(startAsn));
            }
            if (endAsn < 1 && endAsn != -1)
            {
                throw new ArgumentOutOfRangeException(nameof(endAsn));
            }
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (startAsn == -1)
            {
                this.startAsn_ = Int64.MaxValue;
            }
            else
            {
                this.startAsn_ = startAsn;
            }
            if (endAsn == -1)
            {
                this.endAsn_ = Int64.MaxValue;
            }
            else
            {
                this.endAsn_ = endAsn;
            }
            // Direction follows from the order of the bounds. Equal bounds keep the default
            // ascending direction and select a single record.
            if (this.startAsn_ > this.endAsn_)
            {
                direction = SortDirection.Descending;
            }
            this.mySession = session;
            Reset();
        }

        /// <summary>Gets the session for this object</summary>
        public Session Session { get { return (Session)Interface.Session; } }
        ISession IActivityLogReader.Session { get { return mySession; } }

        /// <summary>Closes the reader and frees associated resources</summary>
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Closing a second time does nothing, because the session is already null. Session
            // reads mySession through the interface.
            if (this.Session != null)
            {
                activityChunk.Clear();
                mySession = null;
            }
        }

        /// <summary>Advances the reader to the next activity instance</summary>
        /// <returns>True if there is an additional item; false if there is no additional item</returns>
        /// <exception cref="LfrsException">An error during communication with the repository has occured</exception>
        public bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An empty batch means either there was no data or the reader has been closed, since
            // Close clears the list.
            if (activityChunk.Count == 0)
            {
                return false;
            }
            else if (currentItem >= 0)
            {
                // Stop once the current record has reached or passed the end of the range. The
                // check runs before advancing, so the record at endAsn_ itself is still returned,
                // and any record beyond it in the same batch is never shown.
                if ((direction == SortDirection.Descending) && (activityChunk[currentItem].SequenceNumber <= endAsn_))
                {
                    return false;
                }
                else if ((direction == SortDirection.Ascending) && (activityChunk[currentItem].SequenceNumber >= endAsn_))
                {
                    return false;
                }
            }
            // The current record is the last one in memory, so the reader either stops or fetches
            // the next batch here.
            if (activityChunk.Count == currentItem + 1)
            {
                // A batch shorter than CHUNK_SIZE means the server had nothing more in range, so
                // no further request is made. A full batch of exactly 400 always triggers one more
                // request, which may come back empty.
                if (activityChunk.Count < CHUNK_SIZE)
                {
                    return false;
                }
                if (direction == SortDirection.Ascending)
                {
                    // The next batch starts one past the last sequence number seen, so the
                    // boundary record is never returned twice. In descending order it starts one
                    // below instead.
                    GetRows(activityChunk[currentItem].SequenceNumber + 1);
                }
                else
                {
                    GetRows(activityChunk[currentItem].SequenceNumber - 1);
                }
                // The follow-up request can come back empty when the previous batch ended exactly
                // at the last record.
                if (activityChunk.Count == 0)
                {
                    return false;
                }
            }
            // currentItem starts at -1 after every GetRows, so the first Read moves it to 0 and
            // Item is valid only after Read has returned true.
            ++currentItem;
            // A record past the end of the range is never returned, even when no record has
            // exactly the end sequence number.
            if ((direction == SortDirection.Descending) && (activityChunk[currentItem].SequenceNumber < endAsn_))
            {
                return false;
            }
            else if ((direction == SortDirection.Ascending) && (activityChunk[currentItem].SequenceNumber > endAsn_))
            {
                return false;
            }
            return true;
        }

        /// <summary>Resets the reader back to the first item</summary>
        public void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Re-reading from startAsn_ sends a new request. Records written since the last
            // request can therefore appear.
            GetRows(startAsn_);
        }

        /// <summary>Returns the activity record the reader currently points to</summary>
        public ActivityRecord Item
        {
            // Throws if Read has not returned true since the last reset, because currentItem is
            // then -1.
            get { return activityChunk[currentItem]; }
        }

        /// <summary>
        /// Maps the numeric event code to a typed record. Codes with no case here still produce a
        /// base ActivityRecord, so unknown events are kept rather than dropped.
        /// </summary>
        private static ActivityRecord CreateActivityRecord(int type)
        {
            ActivityRecord record = null;
            switch ((ActivityType)type)
            {
                case ActivityType.AssignTag:
                    record = new AssignTagActivity();
                    break;
                case ActivityType.AssignTemplate:
                    record = new AssignTemplateActivity();
                    break;
                case ActivityType.CopyEntry:
                    record = new CopyEntryActivity();
                    break;
                case ActivityType.CopyPage:
                    record = new CopyPageActivity();
                    break;
                case ActivityType.CreateAnnotation:
                    record = new CreateAnnotationActivity();
                    break;
                case ActivityType.CreateDocumentSignature:
                    record = new CreateDocumentSignatureActivity();
                    break;
                case ActivityType.CreateEntry:
                    record = new CreateEntryActivity();
                    break;
                case ActivityType.CreatePage:
                    record = new CreatePageActivity();
                    break;
                case ActivityType.DeleteAnnotation:
                    record = new DeleteAnnotationActivity();
                    break;
                case ActivityType.DeleteDocumentSignature:
                    record = new DeleteDocumentSignatureActivity();
                    break;
                case ActivityType.DeleteEntry:
                    record = new DeleteEntryActivity();
                    break;
                case ActivityType.DeletePage:
                    record = new DeletePageActivity();
                    break;
                case ActivityType.DeleteField:
                    record = new DeleteFieldActivity();
                    break;
                case ActivityType.MigrateDocument:
                    record = new MigrateDocumentActivity();
                    break;
                case ActivityType.ModifyAnnotation:
                    record = new ModifyAnnotationActivity();
                    break;
                case ActivityType.SetRepositoryOption:
                    record = new ModifyRepositoryOptionActivity();
                    break;
                case ActivityType.ModifyField:
                    record = new ModifyFieldActivity();
                    break;
                case ActivityType.MoveAnnotation:
                    record = new MoveAnnotationActivity();
                    break;
                case ActivityType.MoveEntry:
                    record = new MoveEntryActivity();
                    break;
                case ActivityType.MovePage:
                    record = new MovePageActivity();
                    break;
                case ActivityType.ReleaseEntry:
                    record = new ReleaseEntryActivity();
                    break;
                case ActivityType.RestoreEntry:
                    record = new RestoreEntryActivity();
                    break;
                case ActivityType.SetFieldValue:
                    record = new SetFieldValueActivity();
                    break;
                case ActivityType.UnassignTag:
                    record = new UnassignTagActivity();
                    break;
                case ActivityType.UnsetFieldValue:
                    record = new RemoveFieldValueActivity();
                    break;
                case ActivityType.WriteEDoc:
                    record = new WriteEdocActivity();
                    break;
                case ActivityType.WritePage:
                    record = new WritePageActivity();
                    break;
                case ActivityType.WriteAlternateEdoc:
                    record = new WriteAltEdocActivity();
                    break;
                case ActivityType.Versioning:
                    record = new VersioningActivity();
                    break;
                // Both link events share one record type, and the actual event is told apart by
                // the ActivityType set below.
                case ActivityType.CreateEntryLink:
                case ActivityType.DeleteEntryLink:
                    record = new EntryLinkActivity();
                    break;
                default:
                    record = new ActivityRecord();
                    break;
            }
            // Set after construction so that the event code is kept even for the default case.
            record.ActivityType = (ActivityType)type;
            return record;
        }

        private void GetRows(long nextChunkAsn)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Each call replaces the current batch instead of appending to it, and positions the
            // reader before the first record.
            currentItem = -1;
            activityChunk.Clear();
            var url = new HttpUrl("/+LF/actlog");
            url.InsertQuery("order", (direction == SortDirection.Ascending) ? "asc" : "desc");

            // An entry ID takes precedence over a UUID when both are set. With neither, the whole
            // repository's history is read.
            if (entryId > 0)
            {
                url.InsertQuery("tocid", entryId);
            }
            else if (entryGuid != Guid.Empty)
            {
                url.InsertQuery("uuid", entryGuid);
            }

            // if range for one specific ASN
            if (startAsn_ == endAsn_)
            {
                url.InsertQuery("asn", startAsn_);
            }
            else
            {
                url.InsertQuery("maxresults", CHUNK_SIZE_STRING);
                // The bound name follows the direction. Ascending sends a lower bound and
                // descending an upper bound, and both include nextChunkAsn.
                url.InsertQuery((direction == SortDirection.Ascending) ? "minasn" : "maxasn", nextChunkAsn);
            }
            using (HttpClient.HttpRequest request = SessionHelper.CreateRequest(this.Session, url))
            {
                request.Method = "XREPORT";
                request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");
                using (HttpClient.HttpResponse response = SessionHelper.SendRequest(this.Session, request))
                {
                    // Any status other than 200 is turned into an exception, and no records are
                    // loaded.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    using (XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream())))
                    {
                        if (reader.ReadToFollowing("activities", "http://repository.example/namespaces/cr/"))
                        {
                            string attrib = null;
                            while (!reader.EOF)
                            {
                                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "activity") && (reader.NamespaceURI == "http://repository.example/namespaces/cr/"))
                                {
                                    ActivityRecord record = CreateActivityRecord(XmlConvert.ToInt32(reader.GetAttribute("event")));
                                    attrib = reader.GetAttribute("asn");
                                    // A missing asn becomes -1. In ascending order that record can
                                    // never reach endAsn_, and continuing after it would then
                                    // request starting from 0.
                                    record.SequenceNumber = (attrib == null) ? -1 : XmlConvert.ToInt64(attrib);
                                    attrib = reader.GetAttribute("sid");
                                    record.LFUserSid = (attrib == null) ? null : new LFSecurityIdentifier(attrib);
                                    // An empty element has no children and no end tag, so the
                                    // inner loop is skipped for it.
                                    if (!reader.IsEmptyElement)
                                    {
                                        while (!reader.EOF)
                                        {
                                            if ((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == "activity") && (reader.NamespaceURI == "http://repository.example/namespaces/cr/"))
                                            {
                                                break;
                                            }
                                            else if (reader.NodeType == XmlNodeType.Element)
                                            {
                                                // Each child element is handed to the record to
                                                // parse itself. The loop then reads on until the
                                                // closing activity tag.
                                                record.FromXml(reader);
                                            }
                                            reader.Read();
                                        }
                                    }
                                    this.activityChunk.Add(record);
                                }
                                // Also steps past the closing activity tag, or past the empty
                                // element.
                                reader.Read();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Returns an enumerator from the ActivityLogReader</summary>
        public IEnumerator<ActivityRecord> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>Returns an enumerator from the ActivityLogReader</summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Dispose is only reachable through IDisposable, which is how the using block in
        /// GetActivityRecord closes the reader.
        /// </summary>
        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Close();
        }

        /// <summary>
        /// This wraps the reader itself rather than a copy. All enumerators share one position, and
        /// enumerating moves the reader.
        /// </summary>
        private sealed class Enumerator : IEnumerator, IEnumerator<ActivityRecord>
        {
            public Enumerator(ActivityLogReader reader)
            {
                _reader = reader;
            }

            /// <summary>
            /// Empty on purpose, so disposing the enumerator at the end of a foreach leaves the
            /// reader open.
            /// </summary>
            void IDisposable.Dispose()
            {
            }

            /// <summary>
            /// Move to next ASN in Activity Log
            /// </summary>
            /// <returns>false if we are at the last ASN of the Activity log</returns>
            bool IEnumerator.MoveNext()
            {
                return _reader.Read();
            }

            void IEnumerator.Reset()
            {
                _reader.Reset();
            }

            object IEnumerator.Current
            {
                get { return _reader.Item; }
            }

            public ActivityRecord Current
            {
                get { return _reader.Item; }
            }

            private ActivityLogReader _reader;
        }
    }
}
