using System;
using System.Collections.Generic;
using MileVia.Security.Principal;
using System.Xml;
using System.Runtime.Serialization;

using Obnevio.HttpClient;

using System.Globalization;

namespace Obnevio.RepositoryAccess.Records
{
	/// <summary>
	/// Freeze held on the client; changes are tracked per property in setProps and only sent to the
	/// server by Save, which deletes, creates or updates depending on state.
	/// </summary>
	[Serializable]
    public class FreezeInfo : SecureObnevioObject, ISerializable, IFreezeInfo
	{
        #region Internal members
        [NonSerialized]
        internal FreezeProperties setProps;
        /// <summary>
        /// Bit flags for the pending-change mask: each setter ORs in its own bit and IsModified is
        /// true while any bit is set.
        /// </summary>
        [Flags]
        internal enum FreezeProperties
        {
            Id = 0x00000001,
            Reason = 0x00000002,
            FrozenEntries = 0x00000004,
            ExpectFreezeEndDate = 0x00000008,
            /// <summary>
            /// All is a separate bit, not the union of the others, so IsPropertyModified(Reason) is
            /// false after a delete sets setProps to All.
            /// </summary>
            All = 0x00000010
        }
        #endregion Internal members

        [NonSerialized]
        private bool isComplete = false;

        //defaults
        private string reason = "";
        private List<FrozenEntry> frozenEntries = new List<FrozenEntry>();
        /// <summary>
        /// MaxValue means no end date; ToXml omits the freeze-end-date attribute for this value.
        /// </summary>
        private DateTime expectedEndDate = DateTime.MaxValue;

        #region Public Methods

        /// <summary>
        /// Create a new object not yet associated with nor connected to a volume object.
        /// </summary>
        public FreezeInfo()
            : base()
        {
            //Intentionally left empty.
        }

        /// <summary>
        /// Create a new FreezeInfo object connected to an existing session object.
        /// </summary>
        /// <param name="session">Specifies session object to connect this object to.</param>
        public FreezeInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Create a new FreezeInfo object that represents an existing freeze object on the server and connect it to an
        /// existing session object.
        /// </summary>
        /// <remarks>
        /// In order to get the frozen entries or entries with an expected expiration date,
        /// use GetFrozenEntry methods and GetEntriesWithExpectedFreezeEndDate method in Volume object.
        /// </remarks>
        /// <param name="freezeId">Specifies id of the existing freeze object this is to represent.</param>
        /// <param name="session">Specifies session object to connect this object to.</param>
        public FreezeInfo(int freezeId, ISession session)
            : base(session)
        {
            this.FreezeId = freezeId;
        }

        /// <summary>
        /// Create a new FreezeInfo object with the specified reason and connect it to an
        /// existing session object.
        /// </summary>
        /// <param name="freezeReason">Specifies the reason of the freeze.</param>
        /// <param name="session">Specifies session object to connect this object to.</param> 
        internal FreezeInfo(String freezeReason, ISession session)
            : base(session)
        {
            this.reason = freezeReason;
        }
        /// <summary>
        /// Create a new FreezeInfo object with the specified entries and connect it to an
        /// existing session object.
        /// </summary>
        /// <param name="entryIds">Specifies the entries to freeze on the server.</param>
        /// <param name="session">Specifies session object to connect this object to.</param> 
        internal FreezeInfo(int[] entryIds, ISession session)
            : base(session)

        {
            // Entries get a MinValue freeze date and the "S-1-0-0" freezer; duplicate ids are not
            // checked here, unlike AddEntry.
            foreach (int entryId in entryIds)
            {
                FrozenEntry frozenEntry = new FrozenEntry(entryId);
                frozenEntries.Add(frozenEntry);
            }
        }
      

        /// <summary>
        /// Copy construct. Create a new FreezeInfo object that is not associated with the source.
        /// </summary>
        /// <param name="source">Specifies the object to copy.</param>

        internal FreezeInfo(FreezeInfo source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }

            if (!String.IsNullOrEmpty(source.reason))
            {
                this.reason = source.reason;
            }

            if (source.frozenEntries != null)
            {
                // The list is shared, not copied, so adding or removing entries on either object
                // changes both.
                this.frozenEntries = source.frozenEntries;
            }

            // Copying only when not MaxValue leaves the default MaxValue in place, so the result
            // is the same either way.
            if (source.ExpectedEndDate != DateTime.MaxValue)
            {
                this.expectedEndDate = source.ExpectedEndDate;
            }
        }

        /// <summary>
        /// Adds another entry to the freeze object.
        /// </summary>
        /// <remarks>This will not remove any entry that is in the freeze object.</remarks>
        /// <param name="addEntryId"> The entry id of the entry you want to add</param>
        public void AddEntry(int addEntryId)
        {
            // Exception if this entry is already in the freeze
            foreach (FrozenEntry fentry in frozenEntries)
            {
                // Duplicates are matched by id only; freeze date and freezer are ignored, while
                // FrozenEntry equality compares all three.
                if (addEntryId == fentry.EntryId)
                {
                    throw new System.Exception("The entry is already in the freeze.");
                }
            }

            frozenEntries.Add(new FrozenEntry(addEntryId));
            this.NoteModification(FreezeProperties.FrozenEntries);
        }

        /// <summary>
        /// Adds an entry to the freeze object given an EntryInfo object.
        /// </summary>
        /// <remarks>This will not remove any entry that is in the freeze object.</remarks>
        /// <param name="addEntryInfo"> The EntryInfo object correspond to the entry you want to add</param>
        public void AddEntry(EntryInfo addEntryInfo)
        {
            // A null EntryInfo throws NullReferenceException here.
            this.AddEntry(addEntryInfo.Id);
        }

        /// <summary>
        /// Adds multiple entries to the freeze object given a list of entryIds.
        /// </summary>
        /// <remarks>This will not remove any entry that is in the freeze object.</remarks>
        /// <param name="addEntryIds">The list of entryIds to freeze in this object.</param>
        public void AddEntries(int[] addEntryIds)
        {
            // Entries are added one at a time, so a duplicate partway through leaves the earlier
            // ids added and the rest skipped.
            foreach (int entryId in addEntryIds)
            {
                this.AddEntry(entryId);
            }
        }

        /// <summary>
        /// Adds multiple entries to the freeze object given a list of EntryInfo objects.
        /// </summary>
        /// <remarks>This will not remove any entry that is in the freeze object.</remarks>
        /// <param name="addEntryInfos">The list of EntryInfo objects correspond to the entries to be added.</param>
        public void AddEntries(EntryInfo[] addEntryInfos)
        {
            foreach (EntryInfo info in addEntryInfos)
            {
                this.AddEntry(info);
            }
        }

        /// <summary>
        /// Internal method to add a FrozenEntry into a FrozenEntry list
        /// </summary>
        /// <param name="fentry"> The FrozenEntry to add</param>
        internal void AddFrozenEntry(FrozenEntry fentry)
        {
            // Used while filling from the server; it does not call NoteModification, so the object
            // is not marked modified.
            foreach (FrozenEntry fe in frozenEntries)
            {
                if (fentry.EntryId == fe.EntryId)
                {
                    throw new System.Exception("The entry is already in the freeze.");
                }
            }

            frozenEntries.Add(fentry);
        }

        /// <summary>
        /// Deletes the specified entry from the freeze object.
        /// </summary>
        /// <remarks>Throws an exception if the entry is not found in the freeze.</remarks>
        /// <param name="deleteEntryId"> The entry id of the entry you want to delete.</param>
        public void DeleteEntry(int deleteEntryId)
        {
            bool entryFound = false;
            // The placeholder is only removed after entryFound is set, so its value never matters.
            FrozenEntry entryToRemove = new FrozenEntry();

            // Iterate through the frozen entries
            foreach (FrozenEntry fentry in frozenEntries)
            {
                // There is no break, so if an id appears twice the last match is removed and the
                // earlier one stays.
                if (deleteEntryId == fentry.EntryId)
                {
                    entryToRemove = fentry;
                    entryFound = true;
                }
            }

            // Entry not found to delete
            if (!entryFound)
            {
                throw new System.Exception("The entry is not found in the freeze.");
            }

            // If entry found in frozen entries, remove it.
            frozenEntries.Remove(entryToRemove);
            // Remember that a modification happened at Save time.

            this.NoteModification(FreezeProperties.FrozenEntries);
        }

        /// <summary>
        /// Deletes the specified entries from the freeze object.
        /// </summary>
        /// <remarks>Throws an exception if the entries are not found in the freeze.</remarks>
        /// <param name="deleteEntryIds"> The list of entry ids of the entries you want to delete.</param>
        public void DeleteEntries(int[] deleteEntryIds)
        {
            // If an id is missing, the ids before it are already removed when the exception is
            // raised.
            foreach (int deleteEntryId in deleteEntryIds)
            {
                this.DeleteEntry(deleteEntryId);
            }
        }

        /// <summary>
        /// Deletes the specified entry from the freeze object given its EntryInfo object.
        /// </summary>
        /// <remarks>Throws an exception if the entry is not found in the freeze.</remarks>
        /// <param name="deleteEntryInfo"> The EntryInfo object of the entry you want to delete.</param>
        public void DeleteEntry(EntryInfo deleteEntryInfo)
        {
            this.DeleteEntry(deleteEntryInfo.Id);
        }

        /// <summary>
        /// Deletes the specified entries from the freeze object given a list of EntryInfo objects.
        /// </summary>
        /// <remarks>Throws an exception if the entries are not found in the freeze.</remarks>
        /// <param name="deleteEntryInfos"> The list of EntryInfo objects of the entries you want to delete.</param>
        public void DeleteEntries(EntryInfo[] deleteEntryInfos)
        {
            foreach (EntryInfo entryInfo in deleteEntryInfos)
            {
                this.DeleteEntry(entryInfo);
            }
        }

        /// <summary>
        /// Save the freeze to the server.
        /// </summary>
        /// <exception cref="NoConnectionException">Thrown when the Freeze Info is not connect to a session.</exception>
        /// <exception cref="UploadErrorException">Thrown when there was an error saving the Freeze info.</exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Delete wins over pending edits: a freeze marked for deletion is deleted even if
            // other properties changed.
            if (WillDelete)
            {
                Freeze.DeleteFromServer(GetUri(), this.Session);
                // FreezeId 0 with setProps All makes IsNew depend on the reason and keeps
                // IsModified true after the delete.
                this.FreezeId = 0;
                this.setProps = FreezeProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // The URI comes from GetUri, which picks the id, the unmodified reason, or the
                // collection root.
                Freeze.SaveToServer(this, GetUri(), this.IsNew, this.Session);
                this.setProps = 0;
            }
            else
            {
                // Nothing is pending, so no request is sent and the pending state is left alone.
                return;
            }
            ClearPending();
        }

        /// <summary>
        /// Unfreeze entries in the repository.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            WillDelete = true;
        }

        /// <summary>
        /// Refresh the <code> FreezeInfo </code> object by querying for its properties.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// <para><code> FreezeInfo </code> object has not yet been saved.</para>
        /// </exception>
        /// <exception cref="NoConnectionException">The <code> FreezeInfo </code> object is disconnected from the server.
        /// </exception>
        /// <param name="keepChanges">
        /// When <code> true </code>, the cached changes to the <code> FreezeInfo </code> object will be kept.
        /// When <code> false </code>, unsaved changes are discarded.
        /// </param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // A fresh object is filled from the server so that locally modified fields can be kept
            // when merging.
            FreezeInfo info = new FreezeInfo(this.FreezeId, this.Session);

			Freeze.GetFromServer(info, GetUri(), this.Session);

            if (!keepChanges)
            {
                this.WillDelete = false;
                // Discarding changes clears the mask first, so every field below is taken from the
                // server copy.
                setProps = 0;
            }

            if (!IsPropertyModified(FreezeProperties.Reason))
            {
                reason = info.reason;
            }

            if (!IsPropertyModified(FreezeProperties.ExpectFreezeEndDate))
            {
                expectedEndDate = info.expectedEndDate;
            }

            if (!IsPropertyModified(FreezeProperties.FrozenEntries))
            {
                // The server's list replaces the local one unless entries were changed locally.
                frozenEntries = info.frozenEntries;
            }

            FreezeId = info.FreezeId;

            // Pending is cleared only when nothing local is left, that is, when kept changes are
            // empty.
            if (!WillDelete && setProps == 0)
            {
                ClearPending();
            }
            this.isComplete = true;
        }

        #endregion Public Methods

        
        #region Public Properties

        /// <summary>
        /// Returns true if either the freeze is new or an existing object that has been modified locally. Freeze changes are only transported to the server when Save is called.
        /// </summary>
        public override bool IsNew
        {
            get
            {
                // A freeze with no id counts as new when it has no reason, or when the reason was
                // set locally and not read from the server.
                return (FreezeId == 0 && (string.IsNullOrEmpty(this.reason) || IsPropertyModified(FreezeProperties.Reason)));
            }
        }

        /// <summary>
        /// Returns true if the freeze object is new or modified.
        /// </summary>
		///<remarks>Note that this API does not send updated information to the server. Instead the session caches changes locally and the application must call Save when ready to transport those changes.</remarks>
        public override bool IsModified
        {
            get
            {
                // The uint cast does not change the meaning; any set bit, including All, counts as
                // modified.
                return ((uint)setProps != 0);
            }
        }

        /// <summary>
        /// Returns true if the initialization operation was complete. Should never be false if retrieved from a reader.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return this.isComplete;
            }
        }

        /// <summary>
        /// Gets the freeze object id. 
        /// </summary>
        public int FreezeId { get; internal set; }

        /// <summary>
        /// Gets the list of frozen entry ids. 
        /// </summary>
        public IList<int> EntryIds
        {
            get
            {
                // Returned as a read-only snapshot, so later adds and deletes do not show up in a
                // list already obtained.
                System.Collections.Generic.List<int> listEntryIds = new System.Collections.Generic.List<int>();

                foreach (FrozenEntry lEntry in frozenEntries)
                {
                    listEntryIds.Add(lEntry.EntryId);
                }

                return listEntryIds.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the freeze origin entry, the entry frozen first.
        /// </summary>
        /// <remarks>This will return 0 if the freeze object is new or no entry has been frozen.</remarks>
        /// <returns> The entry id of the freeze origin entry.</returns>
        public int OriginEntryId
        {
            get
            {
                if (this.frozenEntries == null || this.frozenEntries.Count == 0)
                {
                    return 0;
                }

                // The first list element is the origin, so order matters: AddEntry appends and
                // FromXml keeps the server's order.
                return this.frozenEntries[0].EntryId;
            }
        }

        /// <summary>
        /// Gets the freeze date, which is the date the volume is frozen.
        /// </summary>
        /// <remarks>This will return DateTime.MaxValue if no entry has been frozen.</remarks>
        /// <returns> The freeze date of the freeze object.</returns>
        public DateTime FreezeDate
        {
            get
            {
                if (this.frozenEntries == null || this.frozenEntries.Count == 0)
                {
                    return System.DateTime.MaxValue;
                }

                // For entries added locally this is MinValue, because FrozenEntry(int) sets no
                // date.
                return this.frozenEntries[0].FrozenDate;
            }
        }

        /// <summary>
        /// Gets or sets the reason for freezing the entries. 
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when the value being set is null.</exception>
        public string Reason
        {
            get
            {
                return reason;
            }
            set
            {
				// Null is rejected so the reason always holds a string; an empty reason makes
				// IsNew true and makes GetUri throw when there is no id.
				if(value == null) 
				{
					throw new System.ArgumentNullException("value");
				}

                // Setting the same value does not mark the property modified.
                if (value != reason)
                {
                    reason = value;
                    NoteModification(FreezeProperties.Reason);
                }
            }
        }

        /// <summary>
        /// Gets or sets the expectd end date.
        /// </summary>
        public DateTime ExpectedEndDate
        {
            get
            {
                return expectedEndDate;
            }

            set
            {
                // Setting MaxValue clears the end date, because ToXml then leaves the attribute
                // out.
                if (value != this.expectedEndDate)
                {
                    expectedEndDate = value;
                    NoteModification(FreezeProperties.ExpectFreezeEndDate);
                }
            }
        }
        
        /// <summary>
        /// Gets the frozen entry list 
        /// </summary>
        public IList<FrozenEntry> FrozenEntries
        {
            get
            {
                return this.frozenEntries.AsReadOnly();
            }
        }

        #endregion Public Properties

        #region Internal Methods/Properties

        internal override ObnevioObjectSecurity CreateNewSecurity()
        {
            return new TemplateSecurity();
        }

        internal override HttpUrl GetSecurityUri()
        {
            return GetUri();
        }

        private HttpUrl GetUri()
        {
            // Lookup order: a positive id first, then a reason read from the server, then the
            // collection root for a reason set locally.
            if (this.FreezeId > 0)
            {
                return Freeze.GetUri(this.FreezeId);
            }
            else if (!String.IsNullOrEmpty(reason) && !IsPropertyModified(FreezeProperties.Reason))
            {
                return Freeze.GetUri(reason);
            }
            else if (!String.IsNullOrEmpty(reason))
            {
                return Freeze.GetUri();
            }
            else
            {
                // A freeze with no id and no reason cannot be addressed.
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
        }



        /// <summary>
        /// Internal function to check to see if a given property is modified or not.
        /// </summary>
        /// <param name="property">The property to check if modified</param>
        /// <returns>Returns true if modified; false otherwise</returns>
        private bool IsPropertyModified(FreezeProperties property)
        {
            return (this.setProps & property) != 0;
        }

        /// <summary> Internal function to track if a freeze object was modified.
        /// </summary>
        /// <param name="property">The property that was modified</param>
        private void NoteModification(FreezeProperties property)
        {
            // Bits are never cleared here; only Save and Refresh reset setProps.
            setProps |= property;
            SetPending();
        }

        /// <summary>
        /// Converts freeze information to xml format.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            //'freeze' element. 
            writer.WriteStartElement("LF", "freeze", "http://obnevio.com/namespaces/cr/");

            // Zero is written as well, so a new freeze sends id="0".
            if (FreezeId >= 0)
            {
                writer.WriteAttributeString("id", FreezeId.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteAttributeString("reason", reason);

            if (this.expectedEndDate != DateTime.MaxValue)
            {
                // "r" is the RFC1123 pattern; it does not convert the time to UTC, so the time is
                // converted to UTC first to match the GMT label.
                writer.WriteAttributeString("freeze-end-date", expectedEndDate.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture));
            }

            writer.WriteStartElement("entries", "http://obnevio.com/namespaces/cr/");
            foreach (FrozenEntry entry in frozenEntries)
            {
                // entry element
                writer.WriteStartElement("entry", "http://obnevio.com/namespaces/cr/");
                // Only entry ids are sent; the freeze date and freezer come back from the server.
                writer.WriteAttributeString("id", entry.EntryId.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts from xml to freeze object.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            string nt = reader.ToString(); //this is a hack to get around Mono bug #62338
            reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
            // The id attribute is required; XmlConvert throws if it is missing or not an integer.
            FreezeId = XmlConvert.ToInt32(reader.GetAttribute("id"));

            if (reader.GetAttribute("reason") != null)
            {
                reason = reader.GetAttribute("reason");
            }
            if (reader.GetAttribute("freeze-end-date") != null)
            {
                // Dates are parsed as local when they carry no zone.
                expectedEndDate = DateTime.Parse(reader.GetAttribute("freeze-end-date"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            }

            // An empty freeze element holds no entries; returning here leaves the reader on that
            // element.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (!reader.EOF)
            {
                // 
                // <entries>
                // </entries>
                //
                if (reader.NodeType != XmlNodeType.EndElement && reader.LocalName == "entries" && !(reader.IsEmptyElement))
                {
                    // Reads inside entries until its end tag, appending every entry element in
                    // document order.
                    while (reader.Read())
                    {
                        if ((reader.NodeType == XmlNodeType.EndElement)
                             && (reader.LocalName == "entry")
                             && (reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"))
                        {
                            // Stays in the inner loop so later entries are still read.
                            continue;
                        }
                        else if ((reader.NodeType == XmlNodeType.EndElement)
                              && (reader.LocalName == "entries")
                              && (reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"))
                        {
                            return;
                        }
                        else if ((reader.NodeType == XmlNodeType.Element)
                             && (reader.LocalName == "entry")
                             && (reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"))
                        {
                            // add the entry to the list
                            FrozenEntry fentry = new FrozenEntry();
                            fentry.EntryId = XmlConvert.ToInt32(reader.GetAttribute("id"));
                            if (reader.GetAttribute("frozendate") != null)
                            {
                                fentry.FrozenDate = DateTime.Parse(reader.GetAttribute("frozendate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                            }
                            if (reader.GetAttribute("freezersid") != null)
                            {
                                fentry.FreezerSid = new LFSecurityIdentifier(reader.GetAttribute("freezersid"));
                            }
                            frozenEntries.Add(fentry);
                        }
                    }
                }
                // A closing entries tag reached outside the inner loop also ends the parse.
                if ((reader.NodeType == XmlNodeType.EndElement)
                     && (reader.LocalName == "entries")
                     )
                {
                    return;
                }

                reader.Read();

            } // <while>
        }

        #endregion Internal Methods/Properties
    }

    /// <summary>
    /// Freeze information reader.
    /// </summary>
    public sealed class FreezeInfoReader : ObnevioObjectReader<IFreezeInfo>, IFreezeInfoReader
    {
        /// <summary>
        /// A null session marks the reader as closed; Close sets it to null.
        /// </summary>
        ISession session;

        HttpRequest request;
        HttpResponse response;
        XmlReader reader;

        /// <summary>
        /// Return if user is log out.
        /// </summary>
        public override bool IsClosed
        {
            get
            {
                return session == null;
            }
        }

        internal FreezeInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.session = session;

            bool success = false;

            try
            {
                // The request is built once and sent again by every Reset.
                request = SessionHelper.CreateRequest(session, uri);
                Reset();

                success = true;
            }
            finally
            {
                // Only when construction fails are the partly opened resources closed, since the
                // caller never gets the object to close them itself.
                if (!success)
                {
                    if (reader != null)
                        reader.Close();

                    if (response != null)
                        response.Close();

                    if (request != null)
                        request.Close();
                }
            }

        }

        #region IObnevioObjectReader<FreezeInfo> Members

        /// <summary>
        /// Close reader.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsClosed)
            {
                this.current = null;
                if (reader != null)
                    reader.Close();
                reader = null;

                if (response != null)
                    response.Close();
                response = null;

                request.Close();
                request = null;

                session = null;

            }
        }

        /// <summary>
        /// Read next result.
        /// </summary>
        /// <returns> Return whether there is next result.</returns>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // skip prologoue
            if (!reader.ReadToFollowing("freeze", "http://obnevio.com/namespaces/cr/"))
            {
                return false;
            }

            // A new FreezeInfo is made per row, so objects returned earlier are not overwritten.
            current = new FreezeInfo(this.session);

            ((FreezeInfo)current).FromXml(reader);
            return true;
        }

        /// <summary>
        /// Reset.
        /// </summary>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsClosed)
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

            // The old reader and response are closed before the request is sent again, so one
            // reader never holds two open responses.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            if (response != null)
            {
                response.Close();
                response = null;
            }

            response = SessionHelper.SendRequest(this.session, request);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                response.Close();
                // DecodeError reads only the status and headers, so it is used after response.Close() here.
                throw ProtocolUtil.DecodeError(response);
            }

            reader = XmlUtil.GetStdReader(response.GetResponseStream());

            // prologue
            if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
            {
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            }

            current = null;
        }

        #endregion
    }

}
