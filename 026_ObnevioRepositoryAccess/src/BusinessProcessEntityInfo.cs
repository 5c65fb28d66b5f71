namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using System.Security.Principal;
    using Obnevio.RepositoryAccess.Properties;
    using System.Linq;
    using MileVia.Security.Principal;

    /// <summary>
    /// Summary description for BusinessProcessEntityInfo.
    /// </summary>
    [Serializable]
    public sealed class BusinessProcessEntityInfo : ObnevioObject
    {
        /// <summary>
        /// Each flag marks one property changed since the last load or save; the values are
        /// distinct bits so they can be OR-ed into setProps.
        /// </summary>
        [Flags]
        internal enum BPEntityProperties
        {
            Id = 0x00000001,
            Name = 0x00000002,
            SourceId = 0x00000004,
            BusinessProcessId = 0x00000008,
            Status = 0x00000010,
            StartDate = 0x00000020,
            EndDate = 0x00000040,
            UserInstructions = 0x00000080,
            ParentId = 0x00000100,
            AssociatedEntry = 0x00000200,
            AssociatedSid = 0x00000400,
            /// <summary>
            /// All is the union of every bit, so IsPropertyModified(All) is true when any single
            /// property has changed.
            /// </summary>
            All = Id | Name | SourceId | BusinessProcessId | Status | StartDate | EndDate | UserInstructions | ParentId | AssociatedEntry | AssociatedSid
        }

        private const string NamespaceCore = "http://repository.example/namespaces/cr/";

        private string name = string.Empty;
        private string sourceId = string.Empty;
        private int bpId;
        private string status = string.Empty;
        /// <summary>
        /// A new object starts with the current UTC time as its start date; it is not MinValue
        /// unless set that way.
        /// </summary>
        private DateTime startDate = DateTime.UtcNow;
        private DateTime endDate;
        private string userInstruction = string.Empty;
        private long parentId = 0;
        private List<int> associatedEntries = new List<int>();
        private List<LFSecurityIdentifier> lfAssociatedSids = new List<LFSecurityIdentifier>();

        /// <summary>
        /// Change tracking is not serialized, so a deserialized object starts with no recorded
        /// modifications.
        /// </summary>
        [NonSerialized]
        internal BPEntityProperties setProps = 0;

        /// <summary>
        /// Default constructor for BusinessProcessEntityInfo.
        /// </summary>
        public BusinessProcessEntityInfo()
            : base()
        {
        }

        /// <summary>
        /// Creates a <see cref="BusinessProcessEntityInfo"/> object.
        /// </summary>
        /// <param name="session">The session object to use</param>
        public BusinessProcessEntityInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Used by Refresh to build a scratch object that only carries the Id for the server fetch.
        /// </summary>
        internal BusinessProcessEntityInfo(long id, ISession session)
            : base(session)
        {
            this.Id = id;
        }

        /// <summary>
        /// Copies go through the property setters, so each differing value is recorded as modified;
        /// Id is not copied, so the copy is new and saving it creates a record.
        /// </summary>
        internal BusinessProcessEntityInfo(BusinessProcessEntityInfo existingInfo)
        {
            this.Name = existingInfo.Name;
            this.SourceId = existingInfo.SourceId;
            this.BusinessProcessId = existingInfo.BusinessProcessId;
            this.Status = existingInfo.Status;
            this.StartTimeUtc = existingInfo.StartTimeUtc;
            this.EndTimeUtc = existingInfo.EndTimeUtc;
            this.UserInstructions = existingInfo.UserInstructions;
            this.ParentEntityId = existingInfo.ParentEntityId;
            this.associatedEntries.AddRange(existingInfo.AssociatedEntryIds);
            this.lfAssociatedSids.AddRange(existingInfo.LFAssociatedTrusteeSids);
        }

        /// <summary>
        /// Gets the BPEntity ID associated with this object.
        /// </summary>
        /// <value>
        /// The Syste Entity ID associated with this object.
        /// </value>
        /// <remarks>
        /// <para>If the object is marked as <see cref="ObnevioObject.IsNew"/> then
        /// the <b>Id</b> may be set even if the object is not the same object as
        /// what is on the server.</para>
        /// </remarks>
        public long Id
        {
            get;
            internal set;
        } // Id

        /// <summary>
        /// Gets or sets the associated task step name.
        /// </summary>
        /// <value>
        /// The task step name. Can not be null, empty, or contain a '/' character.
        /// </value>
        /// <exception cref="ArgumentException">Thrown if the specified name is null, empty, or contains a '/' character.</exception>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Names are rejected when empty or when they contain '/', and nothing is recorded
                // as modified when the value is refused.
                if (string.IsNullOrEmpty(value) || value.IndexOf('/') != -1)
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, nameof(value));
                }

                // Setting the same value again is a no-op and does not mark the object as
                // modified; every setter below follows the same rule.
                if (this.name != value)
                {
                    this.name = value;
                    this.NoteModification(BPEntityProperties.Name);
                }
            }
        } // Name

        /// <summary>
        /// Gets or sets the ID from the external assignment.
        /// </summary>
        /// <remarks>
        /// This is for example, a FormDataId value from FormsProcessing.
        /// </remarks>
        /// <value>
        /// The external operator. Cannot be null.
        /// </value>
        public string SourceId
        {
            get
            {
                return this.sourceId;
            }
            set
            {
                if (this.sourceId != value)
                {
                    this.sourceId = value;
                    this.NoteModification(BPEntityProperties.SourceId);
                }
            }
        } // SourceId

        /// <summary>
        /// Gets or sets the internal Business Process ID for the associated task.
        /// </summary>
        /// <value>
        /// The business process id. Must be 0 or Greater.
        /// </value>
        public int BusinessProcessId
        {
            get
            {
                return this.bpId;
            }
            set
            {
                if (this.bpId != value)
                {
                    this.bpId = value;
                    this.NoteModification(BPEntityProperties.BusinessProcessId);
                }
            }
        } // BusinessProcessId

        /// <summary>
        /// Gets or sets the business process status for the associated task.
        /// </summary>
        /// <value>
        /// The business process status. Cannot be null.
        /// </value>
        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.NoteModification(BPEntityProperties.Status);
                }
            }
        } // Status

        /// <summary>
        /// Gets or sets the associated task instance's start time in UTC.
        /// </summary>
        /// <value>
        /// The UTC time the associated task instance was started. This value
        /// may be <see cref="DateTime.MinValue"/> if the associated task instance
        /// has not started yet.
        /// </value>
        public DateTime StartTimeUtc
        {
            get
            {
                return this.startDate;
            }
            set
            {
                if (this.startDate != value)
                {
                    this.startDate = value;
                    this.NoteModification(BPEntityProperties.StartDate);
                }
            }
        } // StartTimeUtc

        /// <summary>
        /// Gets the task instance's start time in server's session locale.
        /// </summary>
        /// <value>
        /// The task instance's start time in server's session locale. This value may be
        /// <see cref="DateTime.MinValue"/> if the its not set yet.
        /// </value>
        public DateTime StartTime
        {
            get
            {
                // We will not be able to get the session locale without a valid session. Return the UTC start time.
                if (StartTimeUtc == DateTime.MinValue)
                {
                    return StartTimeUtc;
                }

                return Session.GetSessionLocale().ToLocalTime(StartTimeUtc);
            }
        } // StartTime

        /// <summary>
        /// Gets or sets the associated task instance's end time in UTC.
        /// </summary>
        /// <value>
        /// The UTC time the associated task instance was ended. This value
        /// may be <see cref="DateTime.MinValue"/> if the associated task instance
        /// is not ended.
        /// </value>
        public DateTime EndTimeUtc
        {
            get
            {
                return this.endDate;
            }
            set
            {
                if (this.endDate != value)
                {
                    this.endDate = value;
                    this.NoteModification(BPEntityProperties.EndDate);
                }
            }
        } // EndTimeUtc

        /// <summary>
        /// Gets the associated task instance's end time in server's session locale.
        /// </summary>
        /// <value>
        /// The associated task instance's end time in server's session locale. This value may be
        /// <see cref="DateTime.MinValue"/> if the task instance is not ended.
        /// </value>
        public DateTime EndTime
        {
            get
            {
                // We will not be able to get the session locale without a valid session. Return the UTC end time.
                if (EndTimeUtc == DateTime.MinValue)
                {
                    return EndTimeUtc;
                }

                return Session.GetSessionLocale().ToLocalTime(EndTimeUtc);
            }
        } // EndTime

        /// <summary>
        /// Gets or sets the user instructions from the associated task step.
        /// </summary>
        /// <value>
        /// The user instructions from the associated task step. Cannot be null.
        /// </value>
        public string UserInstructions
        {
            get
            {
                return this.userInstruction;
            }
            set
            {
                if (this.userInstruction != value)
                {
                    this.userInstruction = value;
                    this.NoteModification(BPEntityProperties.UserInstructions);
                }
            }
        } // UserInstructions

        /// <summary>
        /// Gets a value indicating whether this entity has a parent entity.
        /// </summary>
        /// <value><b>True</b> if this entity has a parent entity ID, otherwise <b>false</b>.</value>
        public bool HasParentEntityId
        {
            get
            {
                // Zero or negative parent IDs both count as no parent.
                return (this.ParentEntityId > 0);
            }
        } // HasParentEntityId

        /// <summary>
        /// Gets or sets the parent Entity ID for this instance.
        /// </summary>
        /// <value>
        /// Returns the Entity ID number of the parent for this instance.
        /// </value>
        public long ParentEntityId
        {
            get
            {
                return this.parentId;
            }
            set
            {
                if (parentId != value)
                {
                    this.parentId = value;
                    this.NoteModification(BPEntityProperties.ParentId);
                }
            }
        } // ParentEntityId

        /// <summary>
        /// Gets a copy of all of the assigned entry IDs.
        /// </summary>
        /// <value>A copy of all assigned entry IDs.</value>
        public int[] AssociatedEntryIds
        {
            get
            {
                // Returns a copy, so changes to the array do not reach this object or its change
                // tracking.
                return this.associatedEntries.ToArray();
            }
        } // AssociatedEntryIds

        /// <summary>
        /// Removes all of the assigned entry IDs from this instance.
        /// </summary>
        public void ClearAssociatedEntries()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.associatedEntries.Count > 0)
            {
                this.associatedEntries.Clear();
                this.NoteModification(BPEntityProperties.AssociatedEntry);
            }
        } // ClearAssociatedEntries

        /// <summary>
        /// Adds a new entry ID to the set of assigned entry IDs.
        /// </summary>
        /// <param name="newEntryId">The entry ID to assign. Must be greater than zero.</param>
        /// <returns>
        /// The return value is <b>true</b> if the specified
        /// entry ID was added, otherwise <b>false</b> if the specified entry
        /// ID had already been added.
        /// </returns>
        public bool AddAssociatedEntry(int newEntryId)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Only positive IDs are accepted; zero and negatives throw rather than being ignored.
            if (newEntryId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(newEntryId));
            }

            if (this.associatedEntries.Contains(newEntryId))
            {
                return false;
            }

            this.associatedEntries.Add(newEntryId);
            this.NoteModification(BPEntityProperties.AssociatedEntry);
            return true;
        } // AddAssociatedEntry

        /// <summary>
        /// Adds a set of entry IDs to the set of assigned entry IDs.
        /// </summary>
        /// <param name="entryIds">The set of entry IDs to add. May be null, and duplicate IDs are ignored.</param>
        /// <returns>
        /// The return value is the count of new entry IDs that were added
        /// to the set of assigned entry IDs.
        /// </returns>
        /// <remarks>
        /// As part of the method execution, the parameter <b>entryIds</b> is
        /// traversed. If the parameter value is open-ended, such as a ReadNext
        /// call, the method may not return in a timely fashion.
        /// </remarks>
        public int AddAssociatedEntries(IEnumerable<int> entryIds)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (entryIds == null)
            {
                return 0;
            }
            int added = 0;
            foreach (int id in entryIds)
            {
                // Unlike AddAssociatedEntry, non-positive IDs are skipped silently here instead of
                // throwing.
                if (id > 0 && !this.associatedEntries.Contains(id))
                {
                    this.associatedEntries.Add(id);
                    added++;
                }
            }
            // The modification is recorded once for the whole batch, and only if at least one ID
            // was new.
            if (added > 0)
            {
                this.NoteModification(BPEntityProperties.AssociatedEntry);
            }
            return added;
        } // AddAssociatedEntries

        /// <summary>
        /// Removes a specified entry ID from the set of assigned entry IDs.
        /// </summary>
        /// <param name="entryId">The entry ID to remove. Must be greater than zero.</param>
        /// <returns>
        /// The return value is <b>true</b> if the specified
        /// entry ID was found and is removed, otherwise <b>false</b> if the specified entry
        /// ID could not be removed because it was not in the set of assigned entry IDs.
        /// </returns>
        public bool RemoveAssociatedEntry(int entryId)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Non-positive IDs can never be in the list, so they return false without a lookup.
            if (entryId <= 0)
            {
                return false;
            }
            bool removed = this.associatedEntries.Remove(entryId);
            if (removed)
            {
                this.NoteModification(BPEntityProperties.AssociatedEntry);
            }
            return removed;
        } // RemoveAssociatedEntry

        /// <summary>
        /// Gets a copy of all of the assigned trustee SIDs.
        /// </summary>
        /// <value>
        /// A copy of all assigned trustee SIDs.
        /// </value>
        public LFSecurityIdentifier[] LFAssociatedTrusteeSids
        {
            get
            {
                return this.lfAssociatedSids.ToArray();
            }
        } // LFAssociatedTrusteeSids

        /// <summary>
        /// Gets a copy of all of the assigned trustee SIDs.
        /// </summary>
        /// <value>
        /// A copy of all assigned trustee SIDs.
        /// </value>
        public SecurityIdentifier[] AssociatedTrusteeSids => lfAssociatedSids.Select(sid => sid.ToSid()).ToArray();

        /// <summary>
        /// Removes all of the assigned trustee SIDs from this instance.
        /// </summary>
        public void ClearAssociatedTrustees()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (lfAssociatedSids.Count > 0)
            {
                this.lfAssociatedSids.Clear();
                this.NoteModification(BPEntityProperties.AssociatedSid);
            }
        } // ClearAssociatedTrustees

        /// <summary>
        /// Adds a new trustee SID to the set of assigned trustee SIDs.
        /// </summary>
        /// <param name="newSid">The trustee SID to assign. Cannot be null.</param>
        /// <returns>
        /// The return value is <b>true</b> if the specified
        /// trustee SID was added, otherwise <b>false</b> if the specified
        /// trustee SID had already been added.
        /// </returns>
        public bool AddAssociatedTrustee(LFSecurityIdentifier newSid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (newSid == null)
            {
                throw new ArgumentNullException(nameof(newSid));
            }

            if (this.lfAssociatedSids.Contains(newSid))
            {
                return false;
            }

            this.lfAssociatedSids.Add(newSid);
            this.NoteModification(BPEntityProperties.AssociatedSid);
            return true;
        } // AddAssociatedTrustee

        /// <summary>
        /// Adds a new trustee SID to the set of assigned trustee SIDs.
        /// </summary>
        /// <param name="newSid">The trustee SID to assign. Cannot be null.</param>
        /// <returns>
        /// The return value is <b>true</b> if the specified
        /// trustee SID was added, otherwise <b>false</b> if the specified
        /// trustee SID had already been added.
        /// </returns>
        public bool AddAssociatedTrustee(SecurityIdentifier newSid) => AddAssociatedTrustee(LFSecurityIdentifier.ToLFSid(newSid));

        /// <summary>
        /// Adds a set of trustee SIDs to the set of assigned trustee SIDs.
        /// </summary>
        /// <param name="sids">The set of trustee SIDs to add. May be null, and duplicate SIDs are ignored.</param>
        /// <returns>
        /// The return value is the count of new trustee SIDs that were added
        /// to the set of assigned trustee SIDs.
        /// </returns>
        /// <remarks>
        /// As part of the method execution, the parameter <b>sids</b> is
        /// traversed. If the parameter value is open-ended, such as a ReadNext
        /// call, the method may not return in a timely fashion.
        /// </remarks>
        public int AddAssociatedTrustees(IEnumerable<LFSecurityIdentifier> sids)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sids == null)
            {
                return 0;
            }
            int added = 0;
            foreach (LFSecurityIdentifier lfSid in sids)
            {
                // Null SIDs are skipped here, while AddAssociatedTrustee throws on null.
                if (lfSid != null && !this.lfAssociatedSids.Contains(lfSid))
                {
                    this.lfAssociatedSids.Add(lfSid);
                    added++;
                }
            }
            if (added > 0)
            {
                this.NoteModification(BPEntityProperties.AssociatedSid);
            }
            return added;
        } // AddAssociatedTrustees

        /// <summary>
        /// Adds a set of trustee SIDs to the set of assigned trustee SIDs.
        /// </summary>
        /// <param name="sids">The set of trustee SIDs to add. Duplicate SIDs are ignored.</param>
        /// <returns>
        /// The return value is the count of new trustee SIDs that were added
        /// to the set of assigned trustee SIDs.
        /// </returns>
        /// <remarks>
        /// As part of the method execution, the parameter <b>sids</b> is
        /// traversed. If the parameter value is open-ended, such as a ReadNext
        /// call, the method may not return in a timely fashion.
        /// </remarks>
        public int AddAssociatedTrustees(IEnumerable<SecurityIdentifier> sids) => AddAssociatedTrustees(sids.Select(sid => LFSecurityIdentifier.ToLFSid(sid)));

        /// <summary>
        /// Removes a specified trustee SID from the set of assigned trustee SIDs.
        /// </summary>
        /// <param name="sid">The trustee SID to remove. Cannot be null.</param>
        public bool RemoveAssociatedTrustee(LFSecurityIdentifier sid)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (sid == null)
            {
                throw new ArgumentNullException(nameof(sid));
            }

            bool removed = this.lfAssociatedSids.Remove(sid);
            if (removed)
            {
                this.NoteModification(BPEntityProperties.AssociatedSid);
            }
            return removed;
        } // RemoveAssociatedTrustee

        /// <summary>
        /// Gets a value indicating whether the task system entity has property values
        /// that have yet to be saved to the repository.
        /// </summary>
        /// <value>The value is <b>true</b> if there are unsaved changes, otherwise <b>false</b>.</value>
        public override bool IsModified
        {
            get
            {
                return setProps != 0;
            }
        } // IsModified

        /// <summary>
        /// Gets a value indicating whether the task system entity represents a new entity that does not yet exist.
        /// </summary>
        /// <value><b>True</b> if this object is a new object that can be saved, otherwise <b>false</b>.</value>
        public override bool IsNew
        {
            get
            {
                // An object counts as new until it holds a positive server ID; Save after a delete
                // sets Id back to 0, which makes it new again.
                return (this.Id <= 0);
            }
        } // IsNew

        /// <summary>
        /// Marks this business process entity for deletion.
        /// </summary>
        /// <remarks>
        /// Any pending changes are discarded and it will not be possible to
        /// refresh the object.  If the entity has not been saved yet
        /// then this method throws an <see cref="InvalidOperationException"/>.
        /// </remarks>
        public void Delete()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            // Delete only flags the object; the server delete happens on the next Save.
            this.WillDelete = true;
        } // Delete

        /// <summary>
        /// Reverts the contents of this object to the last retrieved values.
        /// </summary>
        /// <param name="keepChanges"><b>True</b> to keep any unsaved changes, otherwise <b>false</b>.</param>
        /// <exception cref="InvalidOperationException">Thrown when the object <see cref="ObnevioObject.IsNew" />.</exception>
        /// <exception cref="ObnevioException">If there was an unexpected error</exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_90)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_90);
            }

            // The fetch goes into a separate object so that fields with unsaved local changes can
            // be kept when keepChanges is true.
            BusinessProcessEntityInfo info = new BusinessProcessEntityInfo(Id, this.Session);
            BusinessProcessEntity.GetFromServer(info, GetUri(), this.Session);

            // Without keepChanges all change bits are cleared first, so every field below is
            // overwritten with the server value.
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            if (!IsPropertyModified(BPEntityProperties.Name))
            {
                this.name = info.name;
            }

            if (!IsPropertyModified(BPEntityProperties.SourceId))
            {
                this.sourceId = info.sourceId;
            }

            if (!IsPropertyModified(BPEntityProperties.BusinessProcessId))
            {
                this.bpId = info.bpId;
            }

            if (!IsPropertyModified(BPEntityProperties.Status))
            {
                this.status = info.status;
            }

            if (!IsPropertyModified(BPEntityProperties.StartDate))
            {
                this.startDate = info.startDate;
            }

            if (!IsPropertyModified(BPEntityProperties.EndDate))
            {
                this.endDate = info.endDate;
            }

            if (!IsPropertyModified(BPEntityProperties.UserInstructions))
            {
                this.userInstruction = info.userInstruction;
            }

            if (!IsPropertyModified(BPEntityProperties.ParentId))
            {
                this.parentId = info.parentId;
            }

            if (!IsPropertyModified(BPEntityProperties.AssociatedEntry))
            {
                this.associatedEntries.Clear();
                if (info.associatedEntries != null)
                {
                    this.associatedEntries.AddRange(info.associatedEntries);
                }
            }

            if (!IsPropertyModified(BPEntityProperties.AssociatedSid))
            {
                this.lfAssociatedSids.Clear();
                if (info.lfAssociatedSids != null)
                {
                    this.lfAssociatedSids.AddRange(info.lfAssociatedSids);
                }
            }

            // Pending state is cleared only when nothing is left unsaved and no delete is queued.
            if (!this.WillDelete && this.setProps == 0)
            {
                this.ClearPending();
            }
        } //Refresh

        /// <summary>
        /// Saves the modified properties to the server.
        /// </summary>
        /// <exception cref="ObnevioException">If there was an unexpected error</exception>
        public override void Save()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (SessionHelper.GetLFVersion(this.Session) < LFVersion.LF_90)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_90);
            }

            // A delete has priority over any pending edits; afterwards the object looks new with
            // every property marked, so a further Save recreates it.
            if (this.WillDelete)
            {
                BusinessProcessEntity.DeleteFromServer(this.GetUri(), this.Session);
                this.Id = 0;
                this.setProps = BPEntityProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // Any modified property sends the whole record, and a new record is always sent.
                if (this.IsNew || IsPropertyModified(BPEntityProperties.All))
                {
                    BusinessProcessEntity.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);
                }
                // Change bits are reset after the server call, so an exception from SaveToServer
                // leaves them set for a retry.
                this.setProps = 0;
            }
            else
            {
                return;
            }

            this.ClearPending();
        } // Save

        internal void FromXml(XmlReader reader)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Adding the namespace to the reader's name table returns its atomized string, which
            // is then compared against NamespaceURI.
            object objLfNamespace = reader.NameTable.Add(NamespaceCore);

            if (reader.GetAttribute("id") != null)
            {
                this.Id = XmlConvert.ToInt64(reader.GetAttribute("id"));
            }

            // An empty bpentity element has no children, and reading on would go past it into the
            // next element.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == (string)objLfNamespace)
                {
                    if (reader.LocalName == "name")
                    {
                        // Fields are assigned directly instead of through the setters, so loading
                        // does not mark anything as modified.
                        this.name = reader.ReadString();
                    }
                    else if (reader.LocalName == "source")
                    {
                        this.sourceId = reader.ReadString();
                    }
                    else if (reader.LocalName == "processid")
                    {
                        this.bpId = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "status")
                    {
                        this.status = reader.ReadString();
                    }
                    else if (reader.LocalName == "starttime")
                    {
                        this.startDate = XmlUtil.ToDateTime(reader.ReadString());
                    }
                    else if (reader.LocalName == "endtime")
                    {
                        this.endDate = XmlUtil.ToDateTime(reader.ReadString());
                    }
                    else if (reader.LocalName == "user-instructions")
                    {
                        this.userInstruction = reader.ReadString();
                    }
                    else if (reader.LocalName == "parentid")
                    {
                        string parentIdString = reader.ReadString();

                        // An empty parentid element means no parent and is stored as 0.
                        if (string.IsNullOrEmpty(parentIdString))
                        {
                            parentId = 0;
                        }
                        else
                        {
                            parentId = XmlConvert.ToInt64(parentIdString);
                        }
                    }
                    else if (reader.LocalName == "entryids")
                    {
                        // Entry IDs are appended to the current list, so loading into an object
                        // that already has entries adds to them.
                        this.PutAssociatedEntries(reader.ReadString());
                    }
                    else if (reader.LocalName == "trustee-sids" && !reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            // The inner loop ends at the trustee-sids end tag, so a sid element
                            // elsewhere is not collected.
                            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == NamespaceCore && reader.LocalName == "sid")
                            {
                                this.lfAssociatedSids.Add(new LFSecurityIdentifier(reader.ReadString()));
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == NamespaceCore && reader.LocalName == "trustee-sids")
                            {
                                break;
                            }
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == (string)objLfNamespace
                    && reader.LocalName == "bpentity")
                {
                    break;
                }
            }
        } // FromXml

        internal void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            writer.WriteStartElement("LF", "bpentity", NamespaceCore);

            writer.WriteElementString("name", NamespaceCore, this.name ?? string.Empty);
            writer.WriteElementString("source", NamespaceCore, this.sourceId ?? string.Empty);
            writer.WriteElementString("processid", NamespaceCore, this.bpId.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("status", NamespaceCore, this.status ?? string.Empty);
            // The "r" format writes an RFC 1123 date, which drops fractional seconds.
            writer.WriteElementString("starttime", NamespaceCore, this.startDate.ToString("r", CultureInfo.InvariantCulture));
            // An unset end date (MinValue) is written as an empty element, not as a formatted
            // minimum date.
            if (this.endDate == DateTime.MinValue)
            {
                writer.WriteElementString("endtime", NamespaceCore, string.Empty);
            }
            else
            {
                writer.WriteElementString("endtime", NamespaceCore, this.endDate.ToString("r", CultureInfo.InvariantCulture));
            }
            writer.WriteElementString("user-instructions", NamespaceCore, this.userInstruction ?? string.Empty);

            // The parentid element is always written; when there is no parent it is left empty,
            // which FromXml reads back as 0.
            if (parentId > 0)
            {
                writer.WriteElementString("parentid", NamespaceCore, this.parentId.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteElementString("parentid", NamespaceCore, string.Empty);
            }

            writer.WriteElementString("entryids", NamespaceCore, this.GetAssociatedEntriesAsString());

            writer.WriteStartElement("LF", "trustee-sids", NamespaceCore);
            foreach (LFSecurityIdentifier lfsid in this.lfAssociatedSids)
            {
                if (null != lfsid)
                {
                    writer.WriteElementString("sid", NamespaceCore, lfsid.Value);
                }
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        } // ToXml

        /// <summary>
        /// Parses IDs separated by whitespace, for example "12 7 30" gives 12, 7, 30; parsing stops
        /// at the first non-digit token.
        /// </summary>
        private void PutAssociatedEntries(string entries)
        {
            if (string.IsNullOrEmpty(entries))
            {
                return;
            }
            int currentIndex = 0;
            while (currentIndex < entries.Length)
            {
                while (currentIndex < entries.Length && char.IsWhiteSpace(entries[currentIndex]))
                {
                    currentIndex++;
                }
                if (currentIndex < entries.Length && char.IsDigit(entries[currentIndex]))
                {
                    int start = currentIndex;
                    while (currentIndex < entries.Length && char.IsDigit(entries[currentIndex]))
                    {
                        currentIndex++;
                    }
                    // A digit run too large for int makes int.Parse throw an OverflowException.
                    int entryId = int.Parse(entries.Substring(start, currentIndex - start), CultureInfo.InvariantCulture);
                    this.associatedEntries.Add(entryId);
                    // This skips the single character after the digits, which is taken to be the
                    // separator.
                    currentIndex++;
                }
                else
                {
                    break;
                }
            }
        } // PutAssociatedEntries

        /// <summary>
        /// Produces the space-separated form that PutAssociatedEntries reads, for example 12, 7
        /// gives "12 7".
        /// </summary>
        private string GetAssociatedEntriesAsString()
        {
            StringBuilder sb = new StringBuilder(128);
            foreach (int entryId in this.associatedEntries)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(entryId.ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        } // GetAssociatedEntriesAsString

        private HttpUrl GetUri()
        {
            // A nonzero Id addresses the existing record; without one, a named record with a
            // process ID goes to the collection URI for creation.
            if (this.Id != 0)
            {
                return BusinessProcessEntity.GetUri(this.Id);
            }
            if (!string.IsNullOrEmpty(this.name))
            {
                if (this.bpId == 0)
                {
                    throw new InvalidOperationException(Resources.EIC_DATABASE_CONFLICT);
                }
                return BusinessProcessEntity.GetUri();
            }
            throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
        } // GetUri

        private void NoteModification(BPEntityProperties property)
        {
            // Changed bits accumulate until Save or Refresh clears them, and the base object is
            // marked pending too.
            this.setProps |= property;
            this.SetPending();
        } // NoteModification

        private bool IsPropertyModified(BPEntityProperties property)
        {
            return ((this.setProps & property) != 0);
        } // IsPropertyModified
    }
}
