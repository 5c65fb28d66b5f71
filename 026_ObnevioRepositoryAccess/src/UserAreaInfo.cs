namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;

    using Obnevio.HttpClient;
    using MileVia;
    using MileVia.Globalization;
    using MileVia.Net;
    using MileVia.Security;
    using MileVia.Security.Principal;
    using MileVia.Xml;

    /// <summary>Information about a user area in a Repository.</summary>
    [Serializable]
    public sealed class UserAreaInfo : ObnevioObject, IUserAreaInfo
    {
        // properties
        [Flags]
        internal enum UserAreaProperties
        {
            /// <summary>
            /// Bit flags recorded in setProps for each property changed since the last save or
            /// refresh. Entries marks pending entry additions or removals rather than a stored
            /// value.
            /// </summary>
            Id = 0x1,
            Name = 0x2,
            Comment = 0x4,
            Data = 0x8,
            Entries = 0x10,

            /// <summary>
            /// All covers Id, Name, Comment and Data (0x1|0x2|0x4|0x8) but not Entries. AllWritable
            /// drops Id, giving 0xE.
            /// </summary>
            All = 0xF,
            AllWritable = 0xE
        }

        // state
        private string name;
        private string comment;
        private string data;
        private LFSecurityIdentifier owner;
        /// <summary>
        /// Pending entry changes that are sent on the next save. An ID is never in both lists,
        /// because adding cancels a pending removal and removing cancels a pending addition.
        /// </summary>
        private List<int> entriesToAdd, entriesToRemove;

        /// <summary>
        /// Modification flags are not serialized, so a deserialized copy reports IsModified as
        /// false even when its entry lists hold pending changes.
        /// </summary>
        [NonSerialized]
        internal UserAreaProperties setProps;

        #region ISerializable Members

        /// <summary>Constructor for serialization.</summary>
        /// <param name="info">SerializationInfo storing the object data.</param>
        /// <param name="context">StreamingContext storing the context data.</param>
        protected UserAreaInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.name = (string)info.GetValue(nameof(this.name), typeof(string));
            this.comment = (string)info.GetValue(nameof(this.comment), typeof(string));
            this.data = (string)info.GetValue(nameof(this.data), typeof(string));
            this.owner = (LFSecurityIdentifier)info.GetValue(nameof(this.owner), typeof(LFSecurityIdentifier));
            this.entriesToAdd = (List<int>)info.GetValue(nameof(this.entriesToAdd), typeof(List<int>));
            this.entriesToRemove = (List<int>)info.GetValue(nameof(this.entriesToRemove), typeof(List<int>));
        }

        /// <summary>Gets object data for serialization.</summary>
        /// <param name="info">SerializationInfo to populate with data.</param>
        /// <param name="context">StreamingContext for this serialization.</param>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(this.name), this.name);
            info.AddValue(nameof(this.comment), this.comment);
            info.AddValue(nameof(this.data), this.data);
            info.AddValue(nameof(this.owner), this.owner);
            info.AddValue(nameof(this.entriesToAdd), this.entriesToAdd);
            info.AddValue(nameof(this.entriesToRemove), this.entriesToRemove);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAreaInfo"/> class.
        /// </summary>
        public UserAreaInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAreaInfo"/> class for accessing user areas the given session has access to.
        /// </summary>
        /// <param name="session">
        /// A valid session.
        /// </param>
        public UserAreaInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// The owner SID is added as a "sid" query parameter to every URI this object builds, so
        /// the requests target that owner's user area.
        /// </summary>
        internal UserAreaInfo(LFSecurityIdentifier sid, ISession session)
            : this(session)
        {
            owner = sid;
        }

        internal UserAreaInfo(int userAreaId, ISession session)
            : base(session)
        {
            this.Id = userAreaId;
        }

        internal UserAreaInfo(string userAreaName, ISession session)
            : base(session)
        {
            this.name = userAreaName;
        }

        internal UserAreaInfo(string userAreaName, LFSecurityIdentifier sid, ISession session)
            : this(userAreaName, session)
        {
            owner = sid;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAreaInfo"/> class that is a copy of
        /// another.
        /// </summary>
        /// <param name="info">
        /// The original <see cref="UserAreaInfo"/> to copy.
        /// </param>
        public UserAreaInfo(UserAreaInfo info)
        {
            // Copying through the setters marks Name, and any Comment or Data that were modified
            // in the source, as modified in the copy. Unmodified values are copied into the fields
            // directly, so they stay unflagged. Id and owner are not copied.
            if (!string.IsNullOrEmpty(info.name))
            {
                this.Name = info.name;
            }

            // The copy has no session, so it has to be given one before it can be saved or
            // refreshed.
            if (info.IsPropertyModified(UserAreaProperties.Comment))
            {
                this.Comment = info.comment;
            }
            else
            {
                this.comment = info.comment;
            }

            if (info.IsPropertyModified(UserAreaProperties.Data))
            {
                this.Data = info.data;
            }
            else
            {
                this.data = info.data;
            }

            // Pending additions are copied before removals. In the copy, RemoveEntry throws
            // InvalidOperationException when its removal list does not exist yet and the copy is
            // new. With no Id, any name given to the copy is flagged as modified, so the copy
            // counts as new.
            if (info.entriesToAdd != null && info.entriesToAdd.Count > 0)
            {
                foreach (int id in info.entriesToAdd)
                {
                    this.AddEntry(id);
                }
            }

            if (info.entriesToRemove != null && info.entriesToRemove.Count > 0)
            {
                foreach (int id in info.entriesToRemove)
                {
                    this.RemoveEntry(id);
                }
            }
        }

        // convenient Interface reference
        private IUserAreaInfo Interface
        {
            get { return this; }
        }

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this object has unsaved changes.
        /// </summary>
        /// <value>
        /// Will be <see langword="true"/> if unsaved changes exist, <see langword="false"/> otherwise.
        /// </value>
        /// <remarks>
        /// Any change to an object's state will cause this property to return <see langword="true"/>.
        /// </remarks>
        /// <seealso cref="ObnevioObject.Save"/>
        /// <seealso cref="ObnevioObject.Refresh"/>
        /// <seealso cref="ObnevioObject.ClearPending"/>
        public override bool IsModified
        {
            get
            {
                // Any flag, including Entries, counts as a modification. A pending delete on its
                // own does not.
                return setProps != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this object is new (and doesn't exist in the Repository yet).
        /// </summary>
        /// <value>
        /// Will be <see langword="true"/> if object doesn't exist in the Repository yet, <see langword="false"/> if
        /// it's already known to the Repository.
        /// </value>
        public override bool IsNew
        {
            get
            {
                // The area is new when it has no Id and either has no name or has a locally set
                // name. A name read from the server leaves the area identifiable by name.
                return this.Id == 0 && (string.IsNullOrEmpty(this.name) || this.IsPropertyModified(UserAreaProperties.Name));
            }
        }

        /// <summary>Gets the user area's internal ID.</summary>
        /// <value>The user area's internal ID.</value>
        public int Id { get; internal set; }

        /// <summary>Gets or sets the user area's name.</summary>
        /// <value>The user area's name.</value>
        /// <exception cref="ArgumentException">
        /// The name is <see langword="null"/> or empty string.
        /// </exception>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // A name can never be cleared once set, because null and empty names are
                    // rejected.
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, nameof(value));
                }

                // Assigning an unchanged value does not flag the property or mark the object
                // pending.
                if (this.name != value)
                {
                    this.name = value;
                    this.NoteModification(UserAreaProperties.Name);
                }
            }
        }

        /// <summary>Gets or sets the user area's comment.</summary>
        /// <value>The user area's comment.</value>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                if (this.comment != value)
                {
                    this.comment = value;
                    this.NoteModification(UserAreaProperties.Comment);
                }
            }
        }

        /// <summary>Gets or sets the user area's data.</summary>
        /// <value>The user area's data.</value>
        public string Data
        {
            get
            {
                return this.data;
            }

            set
            {
                if (this.data != value)
                {
                    this.data = value;
                    this.NoteModification(UserAreaProperties.Data);
                }
            }
        }

        #endregion Properties

        /// <summary>Adds an entry to the user area.</summary>
        /// <param name="entryId">Entry's internal ID.</param>
        /// <exception cref="ArgumentOutOfRangeException">Entry ID is invalid.</exception>
        public void AddEntry(int entryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Entry IDs start at 1. Zero and negative values are rejected.
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(entryId));
            }

            // Adding an ID that is pending removal only cancels the removal and does not set the
            // Entries flag. Any flag set earlier stays set.
            if (this.entriesToRemove != null)
            {
                if (this.entriesToRemove.Remove(entryId))
                {
                    // the pending removal is cancelled
                    return;
                }
            }

            if (this.entriesToAdd == null)
            {
                this.entriesToAdd = new List<int>();
            }
            else if (this.entriesToAdd.Contains(entryId))
            {
                // A duplicate add does nothing, so each ID appears in the list at most once.
                return;
            }

            this.entriesToAdd.Add(entryId);
            this.NoteModification(UserAreaProperties.Entries);
        }

        /// <summary>Adds an entry to the user area.</summary>
        /// <param name="entry">The entry to add.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="entry"/> is <see langword="null"/>.
        /// </exception>
        public void AddEntry(EntryInfo entry)
        {
            this.Interface.AddEntry(entry);
        }

        /// <summary>Adds an entry to the user area.</summary>
        /// <param name="entry">The entry to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="entry"/> is <see langword="null" />.</exception>
        void IUserAreaInfo.AddEntry(IEntryInfo entry)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // An entry that is new has no server ID yet, so it is ignored without an error.
            if (entry.IsNew)
            {
                return;
            }

            this.AddEntry(entry.Id);
        }

        /// <summary>
        /// Removes an entry from the user area.
        /// </summary>
        /// <param name="entryId">
        /// Entry's internal ID.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="entryId"/> is less than one.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this user area is new.
        /// </exception>
        public void RemoveEntry(int entryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(entryId));
            }

            if (this.entriesToAdd != null)
            {
                // Removing an ID that is pending addition only cancels the addition. No removal is
                // queued.
                if (this.entriesToAdd.Remove(entryId))
                {
                    // as if it was never added in the first place...
                    return;
                }
            }

            if (this.entriesToRemove == null)
            {
                // The new-area check runs only when the removal list is first created. Once the
                // list exists, further removals on a new area are accepted.
                if (this.IsNew)
                {
                    throw new InvalidOperationException();
                }
                this.entriesToRemove = new List<int>();
            }
            else if (this.entriesToRemove.Contains(entryId))
            {
                return;
            }

            this.entriesToRemove.Add(entryId);
            this.NoteModification(UserAreaProperties.Entries);
        }

        /// <summary>
        /// Removes an entry from the user area.
        /// </summary>
        /// <param name="entry">
        /// The entry to remove.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="entry"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this user area is new.
        /// </exception>
        public void RemoveEntry(EntryInfo entry)
        {
            this.Interface.RemoveEntry(entry);
        }

        /// <summary>Removes an entry from the user area.</summary>
        /// <param name="entry">The entry to remove.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="entry"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this user area is new.
        /// </exception>
        void IUserAreaInfo.RemoveEntry(IEntryInfo entry)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // A new entry is ignored here, just as it is in AddEntry.
            if (entry.IsNew)
            {
                return;
            }

            this.RemoveEntry(entry.Id);
        }

        /// <summary>
        /// Gets a listing of the entries in the user area.
        /// </summary>
        /// <param name="settings">
        /// Specifies the types of entries and which associated properties to retrieve.
        /// </param>
        /// <returns>
        /// An entry listing containing subentries in the user area.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="settings"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="NoConnectionException">
        /// Thrown if this object doesn't have a connection.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this object is new.
        /// </exception>
        /// <requires>Object must not be new.</requires>
        public UserAreaEntryListing GetEntryListing(EntryListingSettings settings)
        {
            return (UserAreaEntryListing)this.Interface.GetEntryListing(settings);
        }

        /// <summary>Gets a listing of the entries in the user area.</summary>
        /// <param name="settings">
        /// Specifies the types of entries and which associated properties to retrieve.
        /// </param>
        /// <returns>An entry listing containing subentries in the user area.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is <see langword="null" />.</exception>
        /// <exception cref="NoConnectionException">This object doesn't have a connection.</exception>
        /// <exception cref="InvalidOperationException">This object is new.</exception>
        /// <requires>This object must not be new.</requires>
        IUserAreaEntryListing IUserAreaInfo.GetEntryListing(EntryListingSettings settings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            return new UserAreaEntryListing(this, settings, this.Session);
        }

        /// <summary>
        /// Gets a listing of the entries in the user area.
        /// </summary>
        /// <param name="settings">
        /// Specifies the types of entries and which associated properties to retrieve.
        /// </param>
        /// <param name="preload">
        /// Number of subentries to preload.
        /// </param>
        /// <returns>
        /// An entry listing containing subentries in the user area.
        /// </returns>
        /// <exception cref="NoConnectionException">
        /// Thrown if this object doesn't have a connection.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this object is new.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="settings"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <paramref name="preload"/> is less than one.
        /// </exception>
        /// <requires>Object must not be new.</requires>
        public UserAreaEntryListing GetEntryListing(EntryListingSettings settings, int preload)
        {
            return (UserAreaEntryListing)this.Interface.GetEntryListing(settings, preload);
        }

        /// <summary>Gets a listing of the entries in the user area.</summary>
        /// <param name="settings">
        /// Specifies the types of entries and which associated properties to retrieve.
        /// </param>
        /// <param name="preload">Number of subentries to preload.</param>
        /// <returns>An entry listing containing subentries in the user area.</returns>
        /// <exception cref="NoConnectionException">This object doesn't have a connection.</exception>
        /// <exception cref="InvalidOperationException">This object is new.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="preload"/> is less than one.
        /// </exception>
        /// <requires>This object must not be new.</requires>
        IUserAreaEntryListing IUserAreaInfo.GetEntryListing(EntryListingSettings settings, int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This overload checks connection, newness, settings and preload in that order. The
            // overload that takes only settings checks settings first, so the same bad call can
            // throw a different exception depending on the overload.
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            if (preload < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(preload));
            }

            return new UserAreaEntryListing(this, settings, preload, this.Session);
        }

        /// <summary>Deletes the user area from the Repository.</summary>
        /// <exception cref="InvalidOperationException">This user area is new.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            // Delete only marks the area for deletion. The server call happens in Save, and
            // Refresh(false) clears the mark.
            this.WillDelete = true;
        }

        /// <summary>Discards all changes since the last save.</summary>
        /// <param name="keepChanges">
        /// <see langword="true"/> to only refresh properties that have not yet been modified.
        /// <see langword="false"/> to refresh all properties and clear all changes.
        /// </param>
        /// <exception cref="NoConnectionException">This object is not connected.</exception>
        /// <exception cref="InvalidOperationException">This user area is new.</exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            // get info
            UserAreaInfo p = new UserAreaInfo(this.Id, this.Session);
            UserArea.GetFromServer(p, this.GetUri(), this.Session);

            // remove restore settings
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            // determine which props to override
            if (!this.IsPropertyModified(UserAreaProperties.Name))
            {
                this.name = p.name;
            }

            if (!this.IsPropertyModified(UserAreaProperties.Comment))
            {
                this.comment = p.comment;
            }

            if (!this.IsPropertyModified(UserAreaProperties.Data))
            {
                this.data = p.data;
            }

            // Pending entry lists are dropped only when no entry changes were recorded. Otherwise
            // they survive the refresh.
            if (!this.IsPropertyModified(UserAreaProperties.Entries))
            {
                this.entriesToAdd = this.entriesToRemove = null!;
            }

            this.Id = p.Id;

            // The object stays pending only if a delete or a kept modification remains.
            if (!(this.WillDelete || this.setProps != 0))
            {
                this.ClearPending();
            }
        }

        /// <summary>Uploads any un-uploaded changes to the Repository.</summary>
        /// <exception cref="NoConnectionException">This object is not connected.</exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (this.WillDelete)
            {
                // After a delete the Id is cleared and every flag except Entries is set. The
                // object then counts as new, so a later Save would recreate the area by name.
                UserArea.DeleteFromServer(this.GetUri(), this.Session);
                this.Id = 0;
                this.setProps = UserAreaProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // IsNew is passed so the server can tell creation apart from update. The flags and
                // entry lists are reset only after SaveToServer returns. If it throws, the pending
                // changes are kept.
                UserArea.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);
                this.setProps = 0;
                this.entriesToAdd = null!;
                this.entriesToRemove = null!;
            }
            else
            {
                // With nothing to save, the method returns early and ClearPending is skipped.
                return;
            }

            this.ClearPending();
        }

        /// <summary>Upload a new entry ordering to the Repository.</summary>
        /// <param name="entryOrder">
        /// IDs of the user area's subentries in their new order.
        /// </param>
        public void ResetPosition(List<int> entryOrder)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // construct request
            using HttpRequest req = SessionHelper.CreateRequest(this.Session, this.GetUri());
            req.Method = WebRequestMethods.Http.Post;
            req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";

            XmlWriter writer = XmlWriter.Create(req.GetRequestStream(ContentStreamOptions.Default));
            writer.WriteStartElement("LF", "userarea", Ns.Url);
            string ids = IdsToString(entryOrder);
            writer.WriteStartElement("LF", "userareaop", Ns.Url);
            writer.WriteElementString("resetpos", Ns.Url, ids);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();

            // send
            using HttpResponse rep = SessionHelper.SendRequest(this.Session, req);

            // 200 and 204 count as success. A 207 multistatus is success only after its body is
            // checked for per-item errors.
            if (rep.StatusCode != HttpStatusCode.NoContent && rep.StatusCode != HttpStatusCode.OK
                && rep.StatusCode != (HttpStatusCode)207)
            {
                throw ProtocolUtil.DecodeError(rep);
            }

            if (rep.StatusCode == (HttpStatusCode)207)
            {
                ProtocolUtil.CheckMultiStatusError(rep);
            }
        }

        #region XML marshalling

        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "userarea", Ns.Url);
            // The name is always written because it identifies the area. Comment and data are
            // written only when the area is new or they have changed.
            writer.WriteAttributeString("name", this.Name);
            if (this.IsNew || this.IsPropertyModified(UserAreaProperties.Comment))
            {
                writer.WriteAttributeString("comment", this.comment);
            }

            if (this.IsNew || this.IsPropertyModified(UserAreaProperties.Data))
            {
                writer.WriteAttributeString("userareadata", this.data);
            }

            string addIds = IdsToString(this.entriesToAdd);
            string rmIds = IdsToString(this.entriesToRemove);

            // The userareaop element is emitted only when at least one ID list is non-empty. Empty
            // lists produce empty strings and are skipped.
            if (!string.IsNullOrEmpty(addIds) || !string.IsNullOrEmpty(rmIds))
            {
                writer.WriteStartElement("LF", "userareaop", Ns.Url);
                if (!string.IsNullOrEmpty(addIds))
                {
                    writer.WriteElementString("addentry", Ns.Url, addIds);
                }

                if (!string.IsNullOrEmpty(rmIds))
                {
                    writer.WriteElementString("rmentry", Ns.Url, rmIds);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        internal void FromXml(XmlReader reader, bool create)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only attributes of the current element are read. Unknown attributes are ignored.
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "id")
                {
                    this.Id = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "name")
                {
                    // In create mode the server returns the new area's ID in the "name" attribute,
                    // so it is parsed as an integer into Id.
                    if (create)
                    {
                        this.Id = XmlConvert.ToInt32(reader.Value);
                    }
                    else
                    {
                        this.name = reader.Value;
                    }
                }
                else if (reader.LocalName == "comment")
                {
                    this.comment = reader.Value;
                }
                else if (reader.LocalName == "userareadata")
                {
                    this.data = reader.Value;
                }
                else if (reader.LocalName == "ownersid")
                {
                    this.owner = new LFSecurityIdentifier(reader.Value);
                }
            }
        }

        #endregion XML marshalling

        private void NoteModification(UserAreaProperties property)
        {
            this.setProps |= property;
            this.SetPending();
        }

        private bool IsPropertyModified(UserAreaProperties property)
        {

            return (this.setProps & property) != 0;
        }

        private static string IdsToString(List<int> entriesId)
        {
            if (entriesId == null)
            {
                return null!;
            }
            StringBuilder sids = new ();
            // IDs are space-separated in invariant culture. For example, [3, 17, 42] becomes "3 17
            // 42". An empty list gives "" and a null list gives null.
            for (int i = 0; i < entriesId.Count; i++)
            {
                if (i != 0)
                {
                    sids.Append(' ');
                }
                sids.Append(entriesId[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return sids.ToString();
        }

        internal HttpUrl GetUri()
        {
            HttpUrl uri;

            // Id takes precedence over the name. An area with neither cannot be addressed, so this
            // throws.
            if (this.Id != 0)
            {
                uri = UserArea.GetUri(this.Id);
            }
            else if (!string.IsNullOrEmpty(this.name))
            {
                uri = UserArea.GetUri(this.name);
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            if (this.owner != null!)
            {
                uri.InsertQuery("sid", this.owner.ToString());
            }

            return uri;
        }
    }
}
