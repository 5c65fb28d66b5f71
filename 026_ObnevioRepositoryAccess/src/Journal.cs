using Obnevio.HttpClient;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Contains information about an entry or business process entity's journal and provides operations to read, append, and delete journal entries.
    /// </summary>
    public class Journal : MarshalByRefObject
    {
        /// <summary>
        /// Entry ids queued by DeleteEntry; Save sends them and clears the list only after the
        /// server answers 200, so a failed Save keeps them queued for a retry.
        /// </summary>
        private List<long> entriesToDelete = new List<long>();
        /// <summary>
        /// Entries queued by AppendEntry, in call order; Save writes them in this order and clears
        /// them only after a successful response.
        /// </summary>
        private List<JournalEntry> entriesToAppend = new List<JournalEntry>();

        /// <summary>
        /// Defaults to None, which means the journal is addressed by Name; Entry and
        /// BusinessProcessEntity address it through objectId and the X-LF-Target header instead.
        /// </summary>
        private JournalObjectType objectType;
        private long objectId;
        /// <summary>
        /// Every request, including those made by a JournalEntryReader, goes through this session,
        /// so it must stay authenticated for the life of the object.
        /// </summary>
        private ISession session;

        /// <summary>
        /// Deletes the specified journal on the server.
        /// </summary>
        /// <param name="name">The name of the journal to be deleted.</param>
        /// <param name="session">The session used to communicate with the server.</param>
        /// <exception cref="System.ArgumentException">Thrown when name is null or the empty string.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown when session is null.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">Thrown when the session is not connected.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.UnsupportedFeatureException">Thrown when session is connected to a Obnevio web server version that is lower than 9.0.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ObnevioRepositoryException">Thrown when an error occurs during communication with the server.</exception>
        public static void Delete(string name, ISession session)
        {
            // The static Delete repeats the constructor's checks, so invalid arguments fail before
            // any object is built.
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(name))
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, nameof(name));
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (false == session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // Builds a throwaway Journal only to reuse its URL and header logic; a name like
            // "ENTRY$12" is turned into an entry target by ParseName here too.
            Journal journal = new Journal(name, session);
            journal.Delete();
        }

        /// <summary>
        /// Deletes the specified entry's journal on the server.
        /// </summary>
        /// <param name="entry">The entry that contains the journal to be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="entry"/> is <code>null</code>.</exception>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="entry"/> is new (unsaved).</exception>
        /// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">Thrown when <paramref name="entry"/>'s
        /// <see cref="Obnevio.RepositoryAccess.EntryInfo.Session"/>
        /// is or becomes disconnected.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.UnsupportedFeatureException">
        /// Thrown if the server does not support this feature.
        /// </exception>
        /// <exception cref="Obnevio.RepositoryAccess.ObnevioRepositoryException">Thrown when there is an error in 
        /// communicating with the server.</exception>
        public static void Delete(EntryInfo entry)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (entry == null)
                throw new ArgumentNullException(nameof(entry));
            if (entry.IsNew)
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, nameof(entry));
            if (entry.Session == null || false == entry.Session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(entry.Session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // Goes through the constructor so the target header is built from entry.Id exactly as
            // for an instance Delete.
            Journal journal = new Journal(entry);
            journal.Delete();
        }

        /// <summary>
        /// Deletes the specified business process entity's journal on the server.
        /// </summary>
        /// <param name="businessProcessEntity">The business process entity that contains the journal to be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="businessProcessEntity"/> is <code>null</code>.</exception>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="businessProcessEntity"/> is new (unsaved).</exception>
        /// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">Thrown when <paramref name="businessProcessEntity"/>'s
        /// <see cref="Obnevio.RepositoryAccess.BusinessProcessEntityInfo.Session"/>
        /// is or becomes disconnected.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.UnsupportedFeatureException">
        /// Thrown if the server does not support this feature.
        /// </exception>
        /// <exception cref="Obnevio.RepositoryAccess.ObnevioRepositoryException">Thrown when there is an error in 
        /// communicating with the server.</exception>
        public static void Delete(BusinessProcessEntityInfo businessProcessEntity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (businessProcessEntity == null)
                throw new ArgumentNullException(nameof(businessProcessEntity));
            if (businessProcessEntity.IsNew)
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, nameof(businessProcessEntity));
            if (businessProcessEntity.Session == null || false == businessProcessEntity.Session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(businessProcessEntity.Session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            Journal journal = new Journal(businessProcessEntity);
            journal.Delete();
        }

        /// <summary>
        /// Constructs a <c>Journal</c> object with the specified <paramref name="name"/>.
        /// </summary>
        /// <param name="name">The name of the journal.</param>
        /// <param name="session">The session for the journal.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="session"/> is null.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="name"/> is null or empty string.</exception>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        public Journal(string name, ISession session)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, nameof(name));
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (false == session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // Name must be set before ParseName runs, because ParseName reads it and may replace
            // it with the empty string.
            this.Name = name;
            this.session = session;
            // A name of the form "ENTRY$<digits>" or "BPENTITY$<digits>" is redirected to that
            // object's journal; any other name stays a named journal.
            this.ParseName();
        }

        /// <summary>
        /// Constructs a <c>Journal</c> object with the specified <paramref name="entry"/>.
        /// </summary>
        /// <param name="entry">The entry for the journal.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="entry"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="entry"/> is new.
        /// </exception>
        /// <exception cref="NoConnectionException">Thrown when the Session for the <paramref name="entry"/> is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        public Journal(EntryInfo entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));
            if (entry.IsNew)
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, nameof(entry));
            if (entry.Session == null || false == entry.Session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(entry.Session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            this.session = entry.Session;
            this.objectId = entry.Id;
            this.objectType = JournalObjectType.Entry;
            // Empty Name with objectType Entry makes GetUri leave the path at "/+LF/journal" and
            // GetTargetUri supply the entry path.
            this.Name = string.Empty;
        }

        /// <summary>
        /// Constructs a <c>Journal</c> object with the specified <paramref name="businessProcessEntity"/>.
        /// </summary>
        /// <param name="businessProcessEntity">The business process entity for the journal.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="businessProcessEntity"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="businessProcessEntity"/> is new.
        /// </exception>
        /// <exception cref="NoConnectionException">Thrown when the Session for the <paramref name="businessProcessEntity"/> is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        public Journal(BusinessProcessEntityInfo businessProcessEntity)
        {
            if (businessProcessEntity == null)
                throw new ArgumentNullException(nameof(businessProcessEntity));
            if (businessProcessEntity.IsNew)
                throw new ArgumentException(Properties.Resources.EIC_NOT_IDENTIFIED, nameof(businessProcessEntity));
            if (businessProcessEntity.Session == null || false == businessProcessEntity.Session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(businessProcessEntity.Session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            this.session = businessProcessEntity.Session;
            this.objectId = businessProcessEntity.Id;
            this.objectType = JournalObjectType.BusinessProcessEntity;
            // Same pattern as the entry constructor, but the target path becomes
            // "/+LF/bpentity/<id>".
            this.Name = string.Empty;
        }

        /// <summary>
        /// Gets the name of the journal.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the journal on the server if it doesn't already exist and truncates the journal if it does.
        /// </summary>
        /// <returns>True if the journal was created, or false if the journal was truncated.</returns>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when there is an error in communicating with
        /// the server.</exception>
        public bool Create()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Unlike Read and Save, this has no session or version check of its own; a
            // disconnected session surfaces from the send.
            using (HttpRequest request = CreateRequest())
            {
                request.Method = "PUT";
                using (HttpResponse response = SendRequest(request))
                {
                    // 201 means the journal was created; 200 and 204 both mean an existing journal
                    // was truncated.
                    if (response.StatusCode != 201 && response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);

                    return (response.StatusCode == 201);
                }
            }
        }

        /// <summary>
        /// Deletes the journal from the server.
        /// </summary>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when there is an error in communicating with
        /// the server.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = CreateRequest())
            {
                request.Method = "DELETE";
                using (HttpResponse response = SendRequest(request))
                {
                    // Any status other than 200 or 204 is decoded into a repository exception, so
                    // a missing journal is reported by the server's error code.
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>
        /// Reads journal entries from the server with the default <c>JournalEntryReaderOptions</c>.
        /// </summary>
        /// <returns>A <c>JournalEntryReader</c> enumerator.</returns>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when there is an error in communicating with
        /// the server.</exception>
        /// <remarks>
        /// Unlike an iterator for a heterogeneous collection, the <c>JournalEntryReader</c> must be closed 
        /// when reading is complete.
        /// </remarks>
        public JournalEntryReader Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.session == null || false == this.session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(this.session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // The checks above duplicate those in Read(options), so an invalid session fails
            // before an options object is allocated.
            return Read(new JournalEntryReaderOptions());
        }

        /// <summary>
        /// Reads journal entries from the server with the specified <c>JournalEntryReaderOptions</c>.
        /// </summary>
        /// <param name="options">Options used to determine the number of entries to read and start reading from.</param>
        /// <returns>A <c>JournalEntryReader</c> enumerator.</returns>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when there is an error in communicating with
        /// the server.</exception>
        /// <remarks>
        /// Unlike an iterator for a heterogeneous collection, the <c>JournalEntryReader</c> must be closed 
        /// when reading is complete.
        /// </remarks>
        public JournalEntryReader Read(JournalEntryReaderOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (options == null)
                throw new ArgumentNullException(nameof(options));
            if (this.session == null || false == this.session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(this.session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // The reader sends the request right away in its constructor, so server errors are
            // thrown here rather than on the first Read.
            return new JournalEntryReader(this, options);
        }

        /// <summary>
        /// Appends a journal entry to the journal.
        /// </summary>
        /// <param name="schema">The schema of the journal entry.</param>
        /// <param name="text">The text of the journal entry.</param>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <remarks>
        /// <see cref="Save"/> must be called to finish appending the journal entry to the journal.<br/>
        /// Calling <see cref="Save"/> after appending journal entries will delete the journal entries
        /// designated to be deleted and append the journal entries in the order that the methods were called.
        /// </remarks>
        public void AppendEntry(string schema, string text)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.session == null || false == this.session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(this.session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // Nothing is sent here; null schema or text becomes empty through the JournalEntry
            // setters.
            this.entriesToAppend.Add(new JournalEntry() { Schema = schema, Text = text });
        }

        /// <summary>
        /// Deletes a single journal entry in this journal.
        /// </summary>
        /// <param name="journalEntryId">
        /// The identifier of the journal entry to be deleted.<br/>
        /// The value of <paramref name="journalEntryId"/> should be in the range from 1 to 2147483647 inclusive.
        /// </param>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="journalEntryId"/> is out of range.
        /// See remarks for valid <paramref name="journalEntryId"/> values.
        /// </exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <remarks>
        /// <see cref="Save"/> must be called to finish appending journal entries to the journal.<br/>
        /// Calling <see cref="Save"/> after appending journal entries will delete the journal entries designated to be deleted and append
        /// the journal entries in the order the methods were called.
        /// </remarks>
        public void DeleteEntry(long journalEntryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Both bounds are checked because Save narrows the id to int, so a value above
            // 2147483647 would not be sent as given.
            if (journalEntryId < 1 || journalEntryId > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(journalEntryId));
            if (this.session == null || false == this.session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(this.session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            // Duplicate ids are not filtered out; each one becomes its own element in the delete
            // operation.
            this.entriesToDelete.Add(journalEntryId);
        }

        /// <summary>
        /// Applies journal change requests to the journal on the server.
        /// </summary>
        /// <remarks>
        /// Journal entries to be deleted will be deleted before journal entries are appended to the journal on the server.<br/>
        /// Calling <see cref="Save"/> will delete the journal entries designated to be deleted and append
        /// the journal entries in the order the <see cref="AppendEntry"/> methods were called and will then clear the
        /// requests.
        /// </remarks>
        /// <exception cref="NoConnectionException">Thrown when the Session is not authenticated.</exception>
        /// <exception cref="UnsupportedFeatureException">Thrown when the Session is connected
        /// to a Obnevio web server version that is less than Obnevio 9.</exception>
        /// <exception cref="ObnevioRepositoryException">Thrown when there is an error in communicating with
        /// the server.</exception>
        public void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Nothing is queued, so no request is sent and no connection check is made; an empty
            // Save on a disconnected journal succeeds.
            if (this.entriesToDelete.Count == 0 && this.entriesToAppend.Count == 0)
                return;

            if (this.session == null || false == this.session.IsAuthenticated)
                throw new NoConnectionException();
            if (SessionHelper.GetLFVersion(this.session) < LFVersion.LF_90)
                throw new UnsupportedFeatureException(LFVersion.LF_90);

            using (HttpRequest request = CreateRequest())
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The writer goes straight to the request body; it must be closed before
                // SendRequest so the XML is complete.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                // Body shape: journalops holds an optional appendop with entry/schema/text
                // children, then an optional deleteop with entry elements carrying jentryid.
                writer.WriteStartElement("LF", "journalops", LegacyConstants.NS_CR);

                // Appends are written before deletes, but the remarks say the server applies the
                // deletes first.
                if (this.entriesToAppend.Count > 0)
                {
                    writer.WriteStartElement("LF", "appendop", LegacyConstants.NS_CR);
                    foreach (JournalEntry appendEntry in this.entriesToAppend)
                    {
                        writer.WriteStartElement("LF", "entry", LegacyConstants.NS_CR);
                        // Schema and Text are never null after passing through JournalEntry's
                        // setters; the null check only makes sure an element is always written.
                        writer.WriteElementString("schema", LegacyConstants.NS_CR, null == appendEntry.Schema ? string.Empty : appendEntry.Schema);
                        writer.WriteElementString("text", LegacyConstants.NS_CR, null == appendEntry.Text ? string.Empty : appendEntry.Text);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                if (this.entriesToDelete.Count > 0)
                {
                    writer.WriteStartElement("LF", "deleteop", LegacyConstants.NS_CR);

                    foreach (long entryId in this.entriesToDelete)
                    {
                        // Explicit narrowing: ids up to 2147483647 keep their value, larger ones
                        // wrap around.
                        int entryIdInt = (int)entryId;
                        writer.WriteStartElement("LF", "entry", LegacyConstants.NS_CR);
                        // "g" with the invariant culture writes plain digits, e.g. 42 becomes
                        // "42", with no group separators.
                        writer.WriteAttributeString("jentryid", entryIdInt.ToString("g", CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                // Closing the writer flushes its buffer into the request stream; skipping it could
                // send a truncated body.
                writer.Close();

                using (HttpResponse response = SendRequest(request))
                {
                    //In the web services API, a 200 OK status should be returned when a journal op API is called with a non-empty entry list.
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                }

                // Reached only after a 200 response; if an exception is thrown, both queues stay
                // intact.
                this.entriesToDelete.Clear();
                this.entriesToAppend.Clear();
            }
        }

        /// <summary>
        /// Parse the name of the journal to determine if it's an entry or a business process entity.
        /// </summary>
        private void ParseName()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Empty names cannot occur through the public constructor, but the check keeps the
            // method harmless if it is called again.
            if (string.IsNullOrEmpty(this.Name))
                return;

            if (this.Name.StartsWith("ENTRY$"))
            {
                int entryId;
                string entryIdString = this.Name.Substring("ENTRY$".Length);
                // NumberStyles.None accepts digits only, so signs, spaces or "ENTRY$" alone fail
                // and the whole string stays a named journal.
                if (int.TryParse(entryIdString, NumberStyles.None, CultureInfo.InvariantCulture, out entryId))
                {
                    // Entry ids are parsed as int while entity ids are parsed as long, so "ENTRY$"
                    // followed by a number above 2147483647 stays a named journal.
                    this.objectId = entryId;
                    this.objectType = JournalObjectType.Entry;
                    // Clearing Name switches addressing to the target header; GetUri then adds no
                    // path component.
                    this.Name = string.Empty;
                    return;
                }
            }
            else if (this.Name.StartsWith("BPENTITY$"))
            {
                long entityId;
                string entityIdString = this.Name.Substring("BPENTITY$".Length);
                if (long.TryParse(entityIdString, NumberStyles.None, CultureInfo.InvariantCulture, out entityId))
                {
                    this.objectId = entityId;
                    this.objectType = JournalObjectType.BusinessProcessEntity;
                    this.Name = string.Empty;
                    return;
                }
            }
        }

        /// <summary>
        /// Create an <c>HttpRequest</c>.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Thrown when a required value is missing.</exception>
        internal HttpRequest CreateRequest()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return CreateRequest(null);
        }

        /// <summary>
        /// Create an <c>HttpRequest</c> with the specified <c>JournalEntryReaderOptions</c>.
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Thrown when a required value is missing.</exception>
        internal HttpRequest CreateRequest(JournalEntryReaderOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            HttpUrl uri = GetUri();

            if (options != null)
            {
                // Zero or a negative Count sends no "count" parameter, leaving the page size to
                // the server.
                if (options.Count > 0)
                    uri.InsertQuery("count", options.Count);
                // StartEntryId is sent as "maxid", and only when it is above 1; values of 1 or
                // less fall back to the server default.
                if (options.StartEntryId > 1)
                    uri.InsertQuery("maxid", options.StartEntryId);
            }
            HttpRequest request = SessionHelper.CreateRequest(this.session, uri);
            HttpUrl targetUri = GetTargetUri();
            // Named journals get no target header; entry and entity journals always get one.
            if (targetUri != null)
                request.Headers.Add("X-LF-Target", targetUri.ToUrlString());
            return request;
        }

        internal HttpResponse SendRequest(HttpRequest request)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return SessionHelper.SendRequest(this.session, request);
        }

        /// <summary>
        /// Builds "/+LF/journal", with "/Name" added only for named journals, e.g.
        /// "/+LF/journal/audit".
        /// </summary>
        private HttpUrl GetUri()
        {
            HttpUrl uri = new HttpUrl("/+LF/journal");

            switch (this.objectType)
            {
                case JournalObjectType.None:
                    // A None journal with no name has nothing to address, so the request is
                    // refused before it is sent.
                    if (string.IsNullOrEmpty(this.Name))
                        throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
                    uri.AddPathComponent(this.Name);
                    break;
                default:
                    break;
            }

            return uri;
        }

        private HttpUrl GetTargetUri()
        {
            switch (this.objectType)
            {
                case JournalObjectType.None:
                    return null;
                default:
                    break;
            }

            // Ids of 0 or less cannot identify a saved object, so the request is refused rather
            // than aimed at an invalid target.
            if (objectId <= 0)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            string pathPrefix = null;

            if (this.objectType == JournalObjectType.Entry)
            {
                pathPrefix = "/+LF/entry";
            }
            else if (this.objectType == JournalObjectType.BusinessProcessEntity)
            {
                pathPrefix = "/+LF/bpentity";
            }

            if (string.IsNullOrEmpty(pathPrefix))
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            HttpUrl uri = new HttpUrl(pathPrefix);
            // Gives "/+LF/entry/<id>" or "/+LF/bpentity/<id>", e.g. "/+LF/entry/57".
            uri.AddPathComponent(this.objectId);
            return uri;
        }

        /// <summary>
        /// Selects how the journal is addressed on the server: by path name (None) or by target
        /// header (the other two).
        /// </summary>
        private enum JournalObjectType
        {
            /// <summary>
            /// Journal is identified by its name.
            /// </summary>
            None,
            /// <summary>
            /// Journal is the ENTRY$# journal.
            /// </summary>
            Entry,
            /// <summary>
            /// Journal is the BPENTITY$# journal.
            /// </summary>
            BusinessProcessEntity
        }
    }
}
