/*
 * Holds one cutoff criterion's settings on the client, records which of them the caller changed,
 * and converts them to and from the repository's coffcrit XML. Each setter that changes a value
 * sets a CoffProperties bit through NoteModification, and those bits drive IsModified, IsNew, the
 * URL chosen by GetUri and which fields Refresh may overwrite. Refresh loads the server copy into
 * a temporary instance through CutoffCriterion.GetFromServer, which calls FromXml, then merges in
 * every field the caller has not changed. Save deletes, posts a new criterion or puts the changes
 * through the static CutoffCriterion helpers, which serialize with ToXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// Summary description for CutoffCriterionInfo.
    /// </summary>
    [Serializable()]
    public sealed class CutoffCriterionInfo : ObnevioObject, ICutoffCriterionInfo
    {
        /// <summary>
        /// Starts as null, so a default-constructed instance with id 0 counts as new until Refresh
        /// or FromXml fills it in.
        /// </summary>
        private string name;
        private string description = "";
        /// <summary>
        /// Defaults are Event retention with a Disposition trigger; the copy constructor reapplies
        /// both through their setters.
        /// </summary>
        private RetentionType type = RetentionType.Event;
        private RetentionTriggerAction triggerAct = RetentionTriggerAction.Disposition;
        /// <summary>
        /// Zero in these ids means none has been set; ToXml writes the cycle attribute even when it
        /// is zero.
        /// </summary>
        private int cycleId = 0, triggerLoc = 0, triggerLink = 0,
            interval = 0, id = 0;
        private List<int> eventIds = new List<int>();
        private bool isEligibleByAnyEvent = false;

        /// <summary>
        /// Dirty bits, one per CoffProperties flag; zero means nothing is waiting to be sent. They
        /// are not serialized, so a deserialized copy starts with none set.
        /// </summary>
        [NonSerialized()]
        internal CoffProperties setProps;

        [NonSerialized()]
        private bool isComplete = false;

        //----------------- Accessor methods ------------------------------/
        public int Id
        {
            get { return this.id; }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                // Null and empty are both rejected, because GetUri and IsNew treat an empty name
                // as having no name.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");

                // Assigning the same name marks nothing, so IsNew stays false for an instance that
                // was looked up by name.
                if (value != this.name)
                {
                    this.name = value;
                    NoteModification(CoffProperties.Name);
                }
            }
        }

        public string Description
        {
            get { return this.description; }
            set
            {
                // Unlike Name, an empty description is accepted; only null is refused.
                if (value == null)
                    throw new ArgumentNullException("value");

                if (value != this.description)
                {
                    this.description = value;
                    NoteModification(CoffProperties.Description);
                }
            }
        }

        public RetentionType RetentionType
        {
            get { return this.type; }
            set
            {
                // Changing the type also clears values the new type does not allow. For example,
                // going from Time with cycle 5 to Superseded sets the cycle to 0, empties the
                // event list and clears IsEligibleByAnyEvent, marking each change that occurs.
                if (value != this.type)
                {
                    this.type = value;
                    NoteModification(CoffProperties.Type);

                    // there are now constraints...

                    if (!this.AllowCalendarCycle)
                        this.CalendarCycleId = 0;

                    // edge case: the event ids are removed if the type 
                    // does not allow events.

                    if (!this.AllowEvents)
                    {
                        // The Events bit is set only when ids were actually dropped, so clearing
                        // an already empty list leaves IsModified unchanged.
                        if (this.eventIds.Count > 0)
                            NoteModification(CoffProperties.Events);

                        eventIds.Clear();
                        this.IsEligibleByAnyEvent = false;
                    }
                }
            }
        }

        public Boolean AllowEvents
        {
            get
            {
                // Events are allowed for every type except LinkedDisposition and Superseded.
                return type != RetentionType.LinkedDisposition
                    && type != RetentionType.Superseded;
            }
        }

        public bool AllowCalendarCycle
        {
            get
            {
                // Only Time and TimeAndEvent keep a calendar cycle; the RetentionType setter
                // zeroes it for all other types.
                return (this.type == RetentionType.Time ||
                    this.type == RetentionType.TimeAndEvent);
            }
        }

        public bool IsComplete
        {
            get { return this.isComplete; }
        }

        public int CalendarCycleId
        {
            get { return this.cycleId; }
            set
            {
                if (value != this.cycleId)
                {
                    this.cycleId = value;
                    NoteModification(CoffProperties.Cycle);
                }
            }
        }

        public int[] EventIds
        {
            // Returns a new array, so changing it does not touch the list; use AddEvent,
            // RemoveEvent or SetEventAt to change the events.
            get { return this.eventIds.ToArray(); }
        }

        public int EventCount
        {
            get { return this.eventIds.Count; }
        }

        public int Interval
        {
            get { return this.interval; }
            set
            {
                if (value != this.interval)
                {
                    this.interval = value;
                    NoteModification(CoffProperties.Interval);
                }
            }
        }

        public bool IsEligibleByAnyEvent
        {
            get { return this.isEligibleByAnyEvent; }
            set
            {
                if (value != this.isEligibleByAnyEvent)
                {
                    this.isEligibleByAnyEvent = value;
                    NoteModification(CoffProperties.IsEligibleByAnyEvent);
                }
            }
        }

        public RetentionTriggerAction TriggerAction
        {
            get { return this.triggerAct; }
            set
            {
                if (value != this.triggerAct)
                {
                    this.triggerAct = value;
                    NoteModification(CoffProperties.TriggerAction);

                    // A Disposition trigger has no target location, so the location is zeroed,
                    // which marks TriggerLocation as modified if it was set.
                    if (this.triggerAct == RetentionTriggerAction.Disposition)
                        TriggerLocationId = 0;
                }
            }
        }

        public int TriggerLocationId
        {
            get { return this.triggerLoc; }
            set
            {
                if (value != this.triggerLoc)
                {
                    this.triggerLoc = value;
                    NoteModification(CoffProperties.TriggerLocation);
                }
            }
        }

        public int TriggerLinkTypeId
        {
            get { return this.triggerLink; }
            set
            {
                if (value != this.triggerLink)
                {
                    this.triggerLink = value;
                    NoteModification(CoffProperties.TriggerLink);
                }
            }
        }

        public override Boolean IsModified
        {
            get { return this.setProps != 0; }
        }

        public override Boolean IsNew
        {
            get
            {
                // New means no server id and either no name or a changed name. An instance built
                // with a name only (id 0, Name bit clear) is therefore treated as existing, so
                // Refresh can fetch it by name.
                return this.id == 0 &&
                    (String.IsNullOrEmpty(this.name) ||
                    IsPropertyModified(CoffProperties.Name));
            }
        }
        //-----------------------------------------------------------------/

        //----------------- Constructor methods ---------------------------/
        /// <summary>
        /// Standard constructor: most methods of this class follow the same
        /// design pattern, so we needn't explain them all.
        /// </summary>
        public CutoffCriterionInfo()
        {
        }

        /// <summary>
        /// Gives the instance a session but no identity, so it remains new until saved.
        /// </summary>
        public CutoffCriterionInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Sets only the identifier, without marking it modified, so Refresh can find the criterion
        /// by id and fill in the rest.
        /// </summary>
        internal CutoffCriterionInfo(int cutoffId, ISession session)
            : base(session)
        {
            this.id = cutoffId;
        }

        /// <summary>
        /// Assigns the field directly rather than the Name setter, so the Name bit stays clear and
        /// GetUri resolves the criterion by name.
        /// </summary>
        internal CutoffCriterionInfo(string cutoffName, ISession session)
            : base(session)
        {
            this.name = cutoffName;
        }

        //-----------------------------------------------------------------/

        //----------------- Constructor methods ---------------------------/
        /// <summary>
        /// Copy constructor -- useful mainly in Create(). Copies everything 
        /// but the cutoff criterion's ID.
        /// </summary>
        public CutoffCriterionInfo(CutoffCriterionInfo info)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (info == null)
                throw new ArgumentNullException("info");

            // Values are copied through the setters, so each one becomes a dirty bit; since the id
            // is left at 0 and Name is marked modified, IsNew is true and Save posts a new
            // criterion.
            if (!String.IsNullOrEmpty(info.name))
                this.Name = info.name;

            // The type is applied before the cycle and events so that its clean-up of disallowed
            // values cannot erase what is copied after it.
            this.RetentionType = info.type;

            if (!String.IsNullOrEmpty(info.name))
                this.Description = info.description;

            if (info.cycleId > 0)
                this.CalendarCycleId = info.cycleId;

            // The trigger action is set before the location because switching to Disposition
            // zeroes the location.
            this.TriggerAction = info.triggerAct;

            if (info.triggerLoc > 0)
                this.TriggerLocationId = info.triggerLoc;

            if (info.triggerLink > 0)
                this.TriggerLinkTypeId = info.triggerLink;

            this.Interval = info.interval;

            this.IsEligibleByAnyEvent = info.isEligibleByAnyEvent;

            // AddEvent skips duplicates and marks Events for each id added.
            if (info.eventIds != null)
            {
                foreach (int id in info.eventIds)
                    this.AddEvent(id);
            }
        }
        //-----------------------------------------------------------------/

        //----------------- Public methods --------------------------------/
        public Boolean ContainsEvent(int eventId)
        {
            return this.eventIds.Contains(eventId);
        }

        public void AddEvent(int eventId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (eventId < 1)
                throw new ArgumentOutOfRangeException("eventId");

            // Duplicate ids are ignored silently and mark nothing.
            if (!this.eventIds.Contains(eventId))
            {
                this.eventIds.Add(eventId);
                NoteModification(CoffProperties.Events);
            }
        }

        /// <summary>
        /// Returns whether the operation was successful.
        /// </summary>
        public Boolean RemoveEvent(int eventId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (eventId < 1)
                throw new ArgumentOutOfRangeException("eventId");

            // Removes only the first match; AddEvent keeps ids unique, so there is at most one.
            if (this.eventIds.Remove(eventId))
            {
                NoteModification(CoffProperties.Events);
                return true;
            }
            return false;
        }

        public void RemoveEventAt(int index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.eventIds.RemoveAt(index);
            NoteModification(CoffProperties.Events);
        }

        public void SetEventAt(int index, int eventId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (eventId < 1)
                throw new ArgumentOutOfRangeException("eventId");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            // An index at or past EventCount makes the list indexer throw here; writing the same
            // id again marks nothing.
            if (this.eventIds[index] != eventId)
            {
                this.eventIds[index] = eventId;
                NoteModification(CoffProperties.Events);
            }
        }

        public void ClearEvents()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Marks Events only when there was something to clear.
            if (this.eventIds.Count > 0)
                NoteModification(CoffProperties.Events);

            this.eventIds.Clear();
        }

        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new System.InvalidOperationException(
                    Properties.Resources.EIC_NOT_IDENTIFIED);

            // Only flags the deletion; the server delete happens on the next Save, and Refresh
            // with keepChanges false cancels it.
            this.WillDelete = true;
        }

        public override void Refresh(Boolean keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
                throw new System.InvalidOperationException(
                    Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            // Loads the server copy into a separate instance so that fields the caller changed can
            // be kept while the others are replaced.
            CutoffCriterionInfo query = new CutoffCriterionInfo(this.Id, this.Session);
            // GetUri picks the id URL when an id is known and otherwise the name URL, so a
            // criterion identified only by name can still be refreshed.
            CutoffCriterion.GetFromServer(query, GetUri(), this.Session);

            // Without keepChanges, the delete flag and all dirty bits are cleared, so every field
            // below is overwritten by the server values.
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            if (!IsPropertyModified(CoffProperties.Description))
                this.description = query.description;

            if (!IsPropertyModified(CoffProperties.Type))
                this.type = query.type;

            if (!IsPropertyModified(CoffProperties.Name))
                this.name = query.name;

            if (!IsPropertyModified(CoffProperties.Cycle))
                this.cycleId = query.cycleId;

            if (!IsPropertyModified(CoffProperties.TriggerAction))
                this.triggerAct = query.triggerAct;

            if (!IsPropertyModified(CoffProperties.TriggerLink))
                this.triggerLink = query.triggerLink;

            if (!IsPropertyModified(CoffProperties.TriggerLocation))
                this.triggerLoc = query.triggerLoc;

            if (!IsPropertyModified(CoffProperties.Interval))
                this.interval = query.interval;

            if (!IsPropertyModified(CoffProperties.IsEligibleByAnyEvent))
                this.isEligibleByAnyEvent = query.isEligibleByAnyEvent;  

            // The list from the temporary instance is taken over as is; the temporary instance is
            // not used after this method.
            if (!IsPropertyModified(CoffProperties.Events))
                this.eventIds = query.eventIds;

            // The id is always taken from the server, which gives an instance found by name its
            // numeric id for later id-based calls.
            this.id = query.id;

            // Pending is cleared only when no local change or delete remains after the merge.
            if (!this.WillDelete && this.setProps == 0)
                ClearPending();

            // Marks that a full server copy has been loaded at least once.
            this.isComplete = true;
        }

        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
                throw new NoConnectionException();

            // Check for WillDelete first, since modified plus WillDelete 
            // would cause an EIC_NO_PROPERTIES error.

            if (this.WillDelete)
            {
                // After a delete the id is reset and every dirty bit is set, so the instance
                // counts as new and a further Save would post it again as a new criterion.
                CutoffCriterion.DeleteFromServer(GetUri(), this.Session);
                this.id = 0;
                this.setProps = CoffProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // IsNew selects POST to the collection URL, and the response is read back into
                // this instance to fill in the id; otherwise PUT goes to the id or name URL.
                CutoffCriterion.SaveToServer(
                    this, GetUri(), IsNew, this.Session);
                this.setProps = 0;
            }
            else
            {
                // Nothing to send, so the pending state is left as it is.
                return;
            }
            // finally mark this completely synchronized with the server.

            ClearPending();
        }
        //-----------------------------------------------------------------/

        //----------------- Internal methods ------------------------------/
        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Emits one coffcrit element whose attributes carry the scalar fields and whose child
            // elements carry the description and the event references.
            writer.WriteStartElement("LF", "coffcrit", BaseRepository.LFNamespace);

            // The id is written only for a criterion that already exists on the server; a new one
            // has id 0 and gets its id from the server.
            if (this.id > 0)
                writer.WriteAttributeString("id", this.Id.ToString( System.Globalization.CultureInfo.InvariantCulture));

            writer.WriteAttributeString("name", this.name);
            writer.WriteAttributeString("type",
                CutoffCriterion.RetentionTypeToString(this.type));

            // Trigger attributes are written only for LinkedDisposition, and the interval only for
            // the two interval types; other values stay local.
            if (this.type == RetentionType.LinkedDisposition)
            {
                writer.WriteAttributeString("triggerlinkid", this.triggerLink.ToString( System.Globalization.CultureInfo.InvariantCulture));
                // The trigger action is written as the single character that its enum value
                // converts to; FromXml turns the first character back into the enum.
                writer.WriteAttributeString("triggerdispact", ((char)this.triggerAct).ToString( System.Globalization.CultureInfo.InvariantCulture));

                if (this.triggerAct == RetentionTriggerAction.Transfer)
                    writer.WriteAttributeString("triggerlocid", this.triggerLoc.ToString( System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (type == RetentionType.Interval ||
                type == RetentionType.IntervalAndEvent)
            {
                writer.WriteAttributeString("interval", this.interval.ToString( System.Globalization.CultureInfo.InvariantCulture));
            }
            writer.WriteAttributeString("cycle", this.cycleId.ToString( System.Globalization.CultureInfo.InvariantCulture));

            writer.WriteElementString("descrip", BaseRepository.LFNamespace, this.description);

            writer.WriteStartElement("LF", "eventtypes", BaseRepository.LFNamespace);
            // The any-event flag is written as T or F; FromXml also accepts 1 as true.
            writer.WriteAttributeString("triggerwithany", isEligibleByAnyEvent ? "T" : "F");
            for (int i = 0, eventCount = this.eventIds.Count; i < eventCount; i++)
            {
                writer.WriteStartElement("LF", "eventref", BaseRepository.LFNamespace);
                writer.WriteAttributeString("id", eventIds[i].ToString( System.Globalization.CultureInfo.InvariantCulture));

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the reader to be positioned on a coffcrit start element, and on return it is at
        /// that element's end tag, or still on it when the element is empty. Values are assigned to
        /// the fields directly, so no dirty bits are set.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // prime the optimization cache.

            object LFNS = reader.NameTable.Add(BaseRepository.LFNamespace);

            // examine attributes of the root element.

            while (reader.MoveToNextAttribute())
            {
                // Attributes that are not recognized are skipped; an unknown type string becomes
                // RetentionType.Unknown.
                if (reader.LocalName == "type")
                    this.type = CutoffCriterion.StringToRetentionType(reader.Value);
                else if (reader.LocalName == "name")
                    this.name = reader.Value;
                else if (reader.LocalName == "cycle")
                    this.cycleId = System.Xml.XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "triggerdispact")
                    this.triggerAct = (RetentionTriggerAction)reader.Value[0];
                else if (reader.LocalName == "triggerlinkid")
                    this.triggerLink = System.Xml.XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "triggerlocid")
                    this.triggerLoc = System.Xml.XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "interval")
                    this.interval = System.Xml.XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "triggerwithany")
                    this.isEligibleByAnyEvent = reader.Value == "T" || reader.Value == "1";
                else if (reader.LocalName == "id")
                    this.id = System.Xml.XmlConvert.ToInt32(reader.Value);
            }

            // move back to root element before reading children.

            if (reader.MoveToElement() && reader.IsEmptyElement)
                return;

            // Scans the children until the matching coffcrit end tag; the namespace is compared by
            // reference against the name-table entry added above.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    Object.ReferenceEquals(LFNS, reader.NamespaceURI) &&
                        reader.LocalName == "descrip")
                {
                    // ReadString reads the text content of descrip, so an element with no text
                    // yields an empty description.
                    this.description = reader.ReadString() ?? ""; // on none
                }
                else if (reader.NodeType == XmlNodeType.Element &&
                    Object.ReferenceEquals(LFNS, reader.NamespaceURI) &&
                        reader.LocalName == "eventtypes")
                {
                    // The event list is replaced rather than merged, and triggerwithany on
                    // eventtypes overrides any value read from the root attributes.
                    this.eventIds.Clear();

                    string anyFlag = reader.GetAttribute("triggerwithany");
                    if (anyFlag != null)
                        this.isEligibleByAnyEvent = anyFlag == "T" || anyFlag == "1";

                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement &&
                                Object.ReferenceEquals(LFNS, reader.NamespaceURI)
                                && reader.LocalName == "eventtypes")
                            {
                                break;
                            }
                            if (reader.NodeType == XmlNodeType.Element &&
                                Object.ReferenceEquals(LFNS, reader.NamespaceURI)
                                && reader.LocalName == "eventref")
                            {
                                string eventid;
                                // An eventref without an id attribute is skipped; a value that is
                                // not an integer makes XmlConvert throw.
                                if ((eventid = reader.GetAttribute("id")) != null)
                                    this.eventIds.Add(System.Xml.XmlConvert.ToInt32(eventid));
                            }
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement &&
                    Object.ReferenceEquals(LFNS, reader.NamespaceURI)
                    && reader.LocalName == "coffcrit")
                {
                    break;
                }
            }
        }
        //-----------------------------------------------------------------/

        //----------------- Private methods -------------------------------/
        private void NoteModification(CoffProperties property)
        {
            // For example, changing the name and then the description gives 0x2 | 0x4 = 0x6;
            // SetPending also marks the object as pending as a whole.
            this.setProps |= property;
            SetPending();
        }

        private Boolean IsPropertyModified(CoffProperties property)
        {
            return (this.setProps & property) != 0;
        }

        private HttpUrl GetUri()
        {
            // An id wins, giving the id query URL. An unchanged name gives a path under the
            // collection. A new or renamed criterion without an id gets the bare collection URL,
            // which SaveToServer posts to.
            if (this.id > 0)
                return CutoffCriterion.GetUri(this.id);
            if (!String.IsNullOrEmpty(this.name) && !IsPropertyModified(CoffProperties.Name))
                return CutoffCriterion.GetUri(this.name);
            if (!String.IsNullOrEmpty(this.name))
                return CutoffCriterion.GetUri();
            // Neither an id nor a name is known, so there is nothing to address on the server.
            throw new System.InvalidOperationException(
                Properties.Resources.EIC_NOT_IDENTIFIED);
        }
        //-----------------------------------------------------------------/

        //----------------- Inner class -----------------------------------/
        /// <summary>
        /// Changes to our class properties should be kept track of in order 
        /// to ensure that the request is formed correctly. Any changes should 
        /// be accompanied by a call to NoteModification().
        /// </summary>
        [Flags()]
        internal enum CoffProperties
        {
            /// <summary>
            /// Each flag is one bit, so any set of changes fits in one value and IsPropertyModified
            /// tests a bit with AND.
            /// </summary>
            Id = 0x1,
            Name = 0x2,
            Description = 0x4,
            Type = 0x8,
            Cycle = 0x10,
            Events = 0x20,
            Interval = 0x40,
            IsEligibleByAnyEvent = 0x80,
            TriggerAction = 0x100,
            TriggerLocation = 0x200,
            TriggerLink = 0x400,

            /// <summary>
            /// AllWritable is every bit from Name through TriggerLink, 0x7FE, which leaves out the
            /// Id bit 0x1; All adds Id to give 0x7FF.
            /// </summary>
            AllWritable = 0x7FE,  // Id is readonly.
            All = 0x7FF,
        }
        //-----------------------------------------------------------------/
    } // end class CutoffCriterionInfo
    //-------------------------------------------------------------------/
}
