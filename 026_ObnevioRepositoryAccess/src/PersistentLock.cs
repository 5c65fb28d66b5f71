using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Properties;
using System.Xml;
using System.Globalization;
using MileVia.Security.Principal;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a persistent lock created by Obnevio Rio on an entry in the Obnevio repository.
    /// </summary>
    [Serializable()]
    public class PersistentLock : ObnevioObject, ISerializable, IPersistentLock
    {
        /// <summary>
        /// Excluded from default serialization; GetObjectData writes it as bytes instead.
        /// </summary>
        [NonSerialized()]
        private LFSecurityIdentifier owner;

        private string comment;
        private LockExtent extent;

        /// <summary>
        /// Describes which properties on the object have been set.
        /// </summary>
        [Flags()]
        private enum PersistentLockProperties
        {
            /// <summary>
            /// The lock's comment has been set.
            /// </summary>
            Comment = 0x1,

            /// <summary>
            /// The lock's extent has been set.
            /// </summary>
            Extent = 0x2,
        }

        private PersistentLockProperties setProps;

        /// <summary>
        /// Gets the owner of this <see cref="PersistentLock">PersistentLock</see>.
        /// </summary>
        public LFIdentityReference LFOwner
        {
            get
            {
                // May be null after a Refresh that finds no locks on the entry.
                return owner;
            }
        }

        /// <summary>
        /// Gets the owner of this <see cref="PersistentLock">PersistentLock</see>.
        /// </summary>
        public IdentityReference Owner
        {
            get
            {
                // The conversion is called on owner, which may be null after a Refresh that finds
                // no locks.
                return owner.ConvertToIdentityReference();
            }
        }

        private DateTime creationTimestamp_;

        /// <summary>
        /// Gets the ID of the entry this lock is associated with.
        /// </summary>
        public int EntryId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the MIME type of the entry this lock is associated with.
        /// </summary>
        public string EntryMimeType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the extension of the entry this lock is associated with.
        /// </summary>
        public string EntryExtension
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the lock token of this <see cref="PersistentLock">PersistentLock</see>.
        /// </summary>
        public string LockToken
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the creation timestamp of this <see cref="PersistentLock">PersistentLock</see> in UTC. This property
        /// will never be set to a local time.
        /// </summary>
        public DateTime CreationTimestampUtc
        {
            get
            {
                return creationTimestamp_;
            }
        }

        /// <summary>
        /// Gets the creation timestamp of this <see cref="PersistentLock">PersistentLock</see> in the locale of
        /// the user represented by this session.
        /// </summary>
        public DateTime CreationTimestamp
        {
            get
            {
                // An unset timestamp is returned as is, so the locale conversion never sees
                // MinValue and no session locale is needed for it.
                if (creationTimestamp_ == DateTime.MinValue)
                {
                    return creationTimestamp_;
                }

                LFLocale locale = this.Session.GetSessionLocale();
                return locale.ToLocalTime(creationTimestamp_);
            }
        }

        /// <summary>
        /// Gets or sets the comment attached to this <see cref="PersistentLock">PersistentLock</see>.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Null is rejected here, though Refresh may still set the field to null when the
                // entry has no locks.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Comparing first keeps an assignment of the same text from marking the lock as
                // modified.
                if (value != comment)
                {
                    NoteModification(PersistentLockProperties.Comment);
                    comment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the extent of this <see cref="PersistentLock">PersistentLock</see>.
        /// </summary>
        public LockExtent Extent
        {
            get
            {
                return extent;
            }
            set
            {
                // Only a real change records a modification, so re-assigning the current extent
                // keeps IsModified false.
                if (value != extent)
                {
                    extent = value;
                    NoteModification(PersistentLockProperties.Extent);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether one or more properties on this <see cref="PersistentLock">PersistentLock</see> have been modified.
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // True as soon as any flag from PersistentLockProperties is set.
                return (setProps != 0);
            }
        }

        /// <summary>
        /// Retrieves a document info of the entry that holds this <see cref="PersistentLock">PersistentLock</see>
        /// </summary>
        /// <returns>A <see cref="DocumentInfo">DocumentInfo</see> object containing the metadata of the entry which holds this <see cref="PersistentLock">PersistentLock</see></returns>
        public DocumentInfo GetDocumentInfo()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Looks up the entry by EntryId, which is 0 for a lock that has not been identified
            // yet.
            return Document.GetDocumentInfo(this.EntryId, this.Session);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PersistentLock">PersistentLock</see> is a newly created object.
        /// </summary>
        public override bool IsNew
        {
            get
            {
                // A lock that is not yet associated with an entry has an entry ID of 0.
                return EntryId == 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this lock holds a lock token.
        /// </summary>
        /// <remarks>
        /// This property does not tell whether the lock is still current.
        /// You must refresh the lock to verify that the lock still exists.
        /// </remarks>
        public bool IsActive
        {
            get
            {
                return !string.IsNullOrEmpty(LockToken);
            }
        }

        /// <summary>
        /// Gets an <see cref="EntryListing">EntryListing</see> object representing the contents
        /// of this single entry list, by creating it using the specified
        /// <see cref="EntryListingSettings">EntryListingSettings</see>.
        /// </summary>
        /// <param name="listingSettings">The user interface settings to use for retrieving the listing.</param>
        /// <returns>An <see cref="EntryListing">EntryListing</see> object representing the contents of this single entry list.</returns>
        /// <exception cref="NoConnectionException">Thrown when the
        /// lock is no longer connected to the server, either because
        /// the session is invalid or non-existent or because the
        /// lock itself is invalid (e.g. because it has been deleted from
        /// the server).
        /// </exception>
        public SingleEntryListing GetEntryListing(EntryListingSettings listingSettings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The listing needs a live session, so this fails early without one.
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            return new SingleEntryListing(this.EntryId, listingSettings, this.Session);
        }

        /// <summary>
        /// Marks this lock for deletion, so that the next call to <see cref="Save">Save</see>
        /// will delete the lock from the Obnevio repository.
        /// </summary>
        /// <exception cref="InvalidOperationException">The lock is either new or inactive.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            if (!IsActive)
            {
                throw new InvalidOperationException(ObnevioResource.LookupObnevioErrorMessage(7394)); // The lock is inactive.
            }

            WillDelete = true;
        }

        /// <summary>
        /// Refreshes this persistent lock's data from the repository.
        /// </summary>
        /// <param name="keepChanges">Determines whether to clear local changes.</param>
        /// <remarks>
        /// If keepChanges is true, unmodified properties will be updated with server data
        /// while locally modified properties are kept. If keepChanges is false, local
        /// modifications and a pending deletion are discarded and the
        /// lock will be updated with data from the server.
        /// </remarks>
        /// <exception cref="NoConnectionException">Thrown when the
        /// lock is no longer connected to the server, either because
        /// the session is invalid or non-existent or because the
        /// lock itself is invalid (e.g. because it has been deleted from
        /// the server).
        /// </exception>
        /// <exception cref="InvalidOperationException">The lock has not been identified.
        /// </exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Fetches every lock on the entry, because the query asks for return=all.
            IList<PersistentLock> plocks = Document.GetPLocksFromServer(this.GetUri(), this.Session);

            if (!keepChanges)
            {
                //Remove any changes that we have made if the user has passed in keepChanges as false
                WillDelete = false;
                // Discarding the flags here, before the lock lookup, lets every property below be
                // overwritten with server data.
                setProps = 0;
            }

            // find the lock owned by us, if any
            bool foundMyLock = false;
            // Placeholder only; it is replaced whenever foundMyLock becomes true and is never read
            // otherwise.
            PersistentLock myLock = new PersistentLock(this.Session);
            foreach (PersistentLock plock in plocks)
            {
                // Matches the session user's identity against each server lock's owner; the first
                // match wins and the loop stops.
                if (plock.owner == mySession.LFUserIdentity)
                {
                    foundMyLock = true;
                    myLock = plock;
                    break;
                }
            }

            if (foundMyLock)
            {
                //Refresh properties that we have not modified
                if (!IsPropertyModified(PersistentLockProperties.Comment))
                {
                    comment = myLock.comment;
                }

                if (!IsPropertyModified(PersistentLockProperties.Extent))
                {
                    // Assigning the field, not the Extent property, takes the server value
                    // without recording it as a local modification.
                    this.extent = myLock.Extent;
                }

                this.owner = myLock.owner;
                this.LockToken = myLock.LockToken;
                this.creationTimestamp_ = myLock.creationTimestamp_;
                this.EntryExtension = myLock.EntryExtension;
                this.EntryMimeType = myLock.EntryMimeType;
            }
            else if (plocks.Count > 0)
            {
                // update our properties using another lock that refers to the entry
                PersistentLock plock = plocks[0];

                //Refresh properties that we have not modified
                if (!IsPropertyModified(PersistentLockProperties.Comment))
                {
                    comment = plock.comment;
                }

                if (!IsPropertyModified(PersistentLockProperties.Extent))
                {
                    // Same as above: the field takes the server extent without recording a
                    // modification.
                    this.extent = plock.Extent;
                }

                this.owner = plock.owner;
                this.LockToken = plock.LockToken;
                this.creationTimestamp_ = plock.creationTimestamp_;
                this.EntryExtension = plock.EntryExtension;
                this.EntryMimeType = plock.EntryMimeType;
            }
            else
            {
                // if there aren't any locks on the entry, clear the lock properties,
                // since they don't really exist for this entry.
                comment = null;
                owner = null;
                LockToken = null;
                EntryExtension = null;
                EntryMimeType = null;
                // plocks is empty in this branch, so the loop adds nothing and the extent always
                // ends as None.
                LockExtent extent = LockExtent.None;
                foreach (PersistentLock plock in plocks)
                {
                    extent |= plock.Extent;
                }
                // Setting the field keeps the cleared extent from being flagged as modified.
                this.extent = extent;
            }

            // Pending state is cleared only when nothing local survives the refresh; kept changes
            // or a pending deletion must stay pending so a later Save still sends them.
            if (!WillDelete && setProps == 0)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Saves this <see cref="PersistentLock">PersistentLock</see> on the server to reflect all changes made locally since last saving this persistent lock.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if the lock is inactive or hasn't been identified.</exception>
        /// <exception cref="NoConnectionException">
        /// Thrown if not connected to Obnevio Rio.</exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            if (!IsActive)
            {
                throw new InvalidOperationException(ObnevioResource.LookupObnevioErrorMessage(7394)); // The lock is inactive.
            }

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Deletion takes priority over property edits; any edits are dropped along with the
            // lock.
            if (WillDelete)
            {
                Entry.Unlock(this.EntryId, LockToken, this.Session);
                // Clearing the token makes IsActive false, so further Save or Delete calls on this
                // object throw.
                LockToken = null;
            }
            else if (IsModified)
            {
                // Update persistent lock.
                using (HttpRequest request = SessionHelper.CreateRequest(this.Session, Entry.GetUri(this.EntryId)))
                {
                    request.Method = "LOCK";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    // The If header carries the current token, so the server updates only the lock
                    // this object holds.
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                    writer.WriteStartElement("D", "lockinfo", "DAV:");

                    // Only modified properties are written, so unchanged values on the server are
                    // left alone.
                    if (IsPropertyModified(PersistentLockProperties.Comment))
                    {
                        writer.WriteElementString("LF", "comment", "http://obnevio.com/namespaces/cr/", comment);
                    }

                    if (IsPropertyModified(PersistentLockProperties.Extent))
                    {
                        // The extent travels as its integer value, matching how FromXml and
                        // deserialization read it back.
                        writer.WriteElementString("LF", "lockextent", "http://obnevio.com/namespaces/cr/", ((int)this.extent).ToString());
                    }

                    writer.WriteEndElement();

                    // The writer must be closed before sending so the whole lockinfo body is
                    // flushed into the request stream.
                    writer.Close();

                    using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
                    {
                        // Anything other than 200 is turned into an exception, and in that case
                        // setProps and the pending state are left as they were.
                        if (response.StatusCode != 200)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }

            // Reached after an unlock, an update, or when nothing changed; in all three cases
            // there is nothing left to send.
            setProps = 0;
            ClearPending();
        }

        /// <summary>
        /// Locks an entry, retrieving and saving the lock token.
        /// </summary>
        /// <param name="etag">The etag of the entry if defined.</param>
        /// <exception cref="NoConnectionException">Thrown when the
        /// entry is no longer connected to the server, either because
        /// the session is invalid or non-existent or because the
        /// entry itself is invalid (e.g. because it has been deleted from
        /// the server).
        /// </exception>
        internal void Lock(string etag)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest request = SessionHelper.CreateRequest(this.Session, Entry.GetUri(this.EntryId)))
            {
                request.Method = "LOCK";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Depth 0 limits the lock request to the entry itself.
                request.Headers.Add("Depth", "0");
                // Requests a lock that never expires; a persistent lock lasts until it is
                // unlocked.
                request.Headers.Add("Timeout", "Infinite");
                // Lock issued against a document or folder updates the document etag.
                if (!string.IsNullOrEmpty(etag))
                {
                    // The value sent here is the etag passed in by the caller.
                    request.Headers.Add("If-Unmodified-Since", etag);
                }

                EntryLock.WriteLockBody(request.GetRequestStream(), LockType.Exclusive, this.extent, this.Comment, etag, this.Session);

                using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
                {
                    if (response.StatusCode != 200)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.ContentLength == 0)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    if (!response.Headers.ContainsKey("Lock-Token"))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    string headerValue = response.Headers["Lock-Token"];
                    int index = headerValue.LastIndexOf(':');
                    if (index == -1)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // The angle-bracket check runs after the colon search, so a header with a
                    // colon but no brackets is still rejected before the substring arithmetic
                    // relies on the closing '>'.
                    if (!headerValue.StartsWith("<") || !headerValue.EndsWith(">"))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // Takes the text after the last colon and drops the trailing '>'. For
                    // "<opaquelocktoken:abc>" the colon is at index 16, so Substring(17, 21 - 16 -
                    // 2) yields "abc". A token containing its own colon keeps only the part after
                    // the last one.
                    LockToken = headerValue.Substring(index + 1, headerValue.Length - index - 2);

                    // Set creationTimestamp to our best estimate based on the server response header
                    string creationDateStr = response.Headers["Date"];
                    if (!string.IsNullOrEmpty(creationDateStr))
                    {
                        // AdjustToUniversal keeps creationTimestamp_ in UTC, which
                        // CreationTimestampUtc promises. The server's response time is only an
                        // estimate of when the lock was created.
                        creationTimestamp_ = DateTime.Parse(creationDateStr, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    }
                    else
                    {
                        // MinValue marks an unknown creation time; CreationTimestamp returns it
                        // unconverted instead of passing it to the locale conversion.
                        creationTimestamp_ = DateTime.MinValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the specified property has been modified.
        /// </summary>
        /// <param name="property">The property to check.</param>
        /// <returns>True if the property has been modified.</returns>
        private bool IsPropertyModified(PersistentLockProperties property)
        {
            // Works for combined flags too: every requested bit must be set.
            return ((setProps & property) == property);
        }

        /// <summary>
        /// Helper method to note a local modification.
        /// </summary>
        /// <param name="property">The property modified.</param>
        private void NoteModification(PersistentLockProperties property)
        {
            // Flags accumulate until Save succeeds or Refresh(false) clears them.
            setProps |= property;
            SetPending();
        }

        /// <summary>
        /// Sets the state for the PersistentLock based on the XML data.
        /// </summary>
        internal void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A reader positioned on an element without attributes leaves this lock unchanged.
            if (!reader.MoveToFirstAttribute())
            {
                return;
            }

            do
            {
                // WebDAV namespace
                if (reader.LocalName == "locktoken")
                {
                    LockToken = reader.Value;
                }
                // LF Namespace
                else if (reader.LocalName == "sid")
                {
                    owner = new LFSecurityIdentifier(reader.Value);
                }
                else if (reader.LocalName == "tocid")
                {
                    // XmlConvert.ToInt32 throws on a non-integer tocid, so malformed data fails
                    // instead of leaving EntryId at 0, which IsNew would read as a new lock.
                    EntryId = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "mime")
                {
                    // Tolerates an empty or tokenless header only by failing: a token is required
                    // for every later Save or Delete, so a response without one is treated as
                    // malformed rather than leaving the lock inactive.
                    EntryMimeType = reader.Value;
                }
                else if (reader.LocalName == "extension")
                {
                    EntryExtension = reader.Value;
                }
                else if (reader.LocalName == "comment")
                {
                    comment = XmlUtil.UnEscapeXML(reader.Value);
                }
                else if (reader.LocalName == "lockextent")
                {
                    // The integer is cast without checking range, so an unknown value is kept as
                    // it stands.
                    extent = (LockExtent)XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "created")
                {
                    // Kept in UTC, matching CreationTimestampUtc.
                    creationTimestamp_ = DateTime.Parse(reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                }
            }
            while (reader.MoveToNextAttribute());
        }

        /// <summary>
        /// Returns the Uri used for accessing the lock.
        /// </summary>
        /// <returns>The Uri of the lock.</returns>
        private HttpUrl GetUri()
        {
            HttpUrl requestUrl = new HttpUrl("/+LF/plock");
            // The entry ID forms the last path segment, so the request targets locks on this one
            // entry.
            requestUrl.AddPathComponent(this.EntryId);
            requestUrl.InsertQuery("return", "all");
            return requestUrl;
        }

        #region Constructor
        /// <summary>
        /// Initializes this <see cref="PersistentLock">PersistentLock</see> with the given session reference.
        /// </summary>
        /// <param name="session">The current active session.</param>
        internal PersistentLock(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PersistentLock">PersistentLock</see>
        /// class with the specified server and a <see cref="DocumentInfo">DocumentInfo</see> object,
        /// comment, and <see cref="LockExtent">LockExtent</see>.
        /// </summary>
        /// <param name="info">An <see cref="DocumentInfo">DocumentInfo</see> object representing the parent document or folder</param>
        /// <param name="comment">The comment to associate with the lock.</param>
        /// <param name="extent">An <see cref="LockExtent">PersistentLock</see> providing the extent
        /// to use when locking the entry.</param>
        /// <param name="session">The current active session.</param>
        internal PersistentLock(DocumentInfo info, string comment, LockExtent extent, ISession session) : base(session)
        {
            EntryId = info.Id;
            EntryExtension = info.Extension;
            EntryMimeType = info.MimeType;
            this.extent = extent;
            this.comment = comment;
            // A lock built for a new lock request is owned by the session user, the same identity
            // Refresh looks for.
            this.owner = session.LFUserIdentity;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PersistentLock">PersistentLock</see>
        /// class with the specified server and EntryLockListingRow object.
        /// </summary>
        /// <param name="lockData">An <see cref="EntryLockListingRow">EntryLockListingRow</see> that contains all the lock values</param>
        /// <param name="session">The current active session.</param>
        internal PersistentLock(EntryLockListingRow lockData, ISession session) : base(session)
        {
            this.LockToken = lockData.LockToken;
            this.owner = lockData.LFSid;
            this.EntryId = lockData.EntryId;
            this.EntryExtension = lockData.Extension;
            this.EntryMimeType = lockData.MimeType;
            this.comment = lockData.Comment;
            this.creationTimestamp_ = lockData.CreationTime;
        }

        /// <summary>
        /// Sets only the entry ID; the rest is expected to come from Refresh or FromXml.
        /// </summary>
        internal PersistentLock(int entryId, ISession session) : base(session)
        {
            this.EntryId = entryId;
        }
        #endregion

        #region ISerialization Implementation
        /// <summary>
        /// Constructor required for serialization and remoting; controls how the object is deserialized.
        /// </summary>
        [SecurityCritical]
        protected PersistentLock(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            LockToken = (string)info.GetValue("LockToken", typeof(string));
            // The owner is stored as a byte array because the owner field is NonSerialized; it has
            // to be rebuilt here.
            owner = SerializationUtil.LFDeserializeSecurityIdentifier((byte[])info.GetValue("Owner", typeof(byte[])));
            EntryId = (int)info.GetValue("EntryId", typeof(int));
            EntryExtension = (string)info.GetValue("EntryExtension", typeof(string));
            EntryMimeType = (string)info.GetValue("EntryMimeType", typeof(string));
            comment = (string)info.GetValue("Comment", typeof(string));
            // Extent is read as an int and cast, so the stored form does not rely on the enum
            // type.
            extent = (LockExtent)info.GetValue("Extent", typeof(int));
            creationTimestamp_ = (DateTime)info.GetValue("CreationTimestamp", typeof(DateTime));
        }

        /// <summary>
        /// Populates the <see cref="PersistentLock">PersistentLock</see>'s object data for serialization and remoting.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("LockToken", LockToken);
            // The identifier is written as bytes; the serialization constructor reads it back with
            // the matching helper.
            info.AddValue("Owner", SerializationUtil.LFSerializeSecurityIdentifier(this.owner));
            info.AddValue("EntryId", this.EntryId);
            info.AddValue("EntryExtension", this.EntryExtension);
            info.AddValue("EntryMimeType", this.EntryMimeType);
            info.AddValue("Comment", comment);
            info.AddValue("Extent", extent);
            info.AddValue("CreationTimestamp", creationTimestamp_);
        }
        #endregion
    }
}
