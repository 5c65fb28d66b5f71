namespace Obnevio.RepositoryAccess.Records
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// EventInfo contains metadata about an Event in a Repository
    /// </summary>
    [Serializable]
    public sealed class EventInfo : ObnevioObject, IEventInfo
    {
        #region Public Properties

        /// <summary>
        /// Gets the Id for this EventInfo object
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Gets or sets this EventInfo object's descriptive name
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Thrown when the value assigned to Name is null or empty string ("")
        /// </exception>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Null and "" are both rejected, so a successful set always leaves a non-empty
                // name, which IsNew and GetUri depend on.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(
                        Properties.Resources.EIC_INVALID_NAME,
                        nameof(value));
                }

                // Assigning the current value again is a no-op, so it neither marks Name as
                // modified nor calls SetPending.
                if (value != this.name)
                {
                    this.name = value;
                    this.NoteModification(EventProperties.Name);
                }
            }
        }

        /// <summary>
        /// Gets whether the complete EventInfo was read from the server
        /// </summary>
        /// <remarks>
        /// EventInfoReader always returns incomplete EventInfo objects.
        /// </remarks>
        public bool IsComplete
        {
            get
            {
                return this.isComplete;
            }
        }

        /// <summary>
        /// Gets or sets this EventInfo object's description
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Thrown when an attempt is made to assign the value Description to null
        /// </exception>
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                // Unlike Name, an empty description is allowed; only null is rejected, so the
                // field is never null after construction.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (value != this.description)
                {
                    this.description = value;
                    this.NoteModification(EventProperties.Description);
                }
            }
        }

        /// <summary>
        /// Gets whether this ObnevioObject has uncommitted changes.
        /// </summary>
        /// <remarks>
        /// When true, this ObnevioObject has changes that have not been 
        /// committed with <see cref="ObnevioObject.Save"/>.
        /// This is the same value that will be returned by <seealso cref="IObnevioObject.IsPendingChanges"/>.
        /// </remarks>
        public override bool IsModified
        {
            get
            {
                // True whenever any EventProperties flag is set, including the All value that Save
                // leaves behind after a delete.
                return this.setProps != 0;
            }
        }

        /// <summary>
        /// Gets whether this EventInfo object came from the repository, or was made by a client application
        /// </summary>
        public override bool IsNew
        {
            get
            {
                // Id 0 means no id was assigned. Such an object counts as new when it has no name,
                // or when its name was set locally rather than loaded, for example EventInfo(name,
                // session) followed by no Name assignment is not new.
                return this.id == default && (string.IsNullOrEmpty(this.name) || this.IsPropertyModified(EventProperties.Name));
            }
        }

        /// <summary>
        /// Delete the event from the repository.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// This object has not been stored into a repository.
        /// </exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Deletion needs a server identity; the actual removal happens only in Save, because
            // this just sets WillDelete.
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            this.WillDelete = true;
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class. 
        /// </summary>
        public EventInfo()
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class. 
        /// </summary>
        /// <param name="session">
        /// A <see cref="Session"/> object that is used to 
        /// persist this EventInfo object. 
        /// </param>
        public EventInfo(ISession session)
            : base(session)
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class. 
        /// </summary>
        /// <param name="eventId">
        /// Unique id for this event in the Repository
        /// </param>
        /// <param name="session">
        /// A <see cref="Session"/> object that is used to 
        /// persist this EventInfo object. 
        /// </param>
        public EventInfo(int eventId, ISession session)
            : base(session)
        {
            this.id = eventId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class. 
        /// </summary>
        /// <param name="eventName">
        /// Unique name for this event in the Repository
        /// </param>
        /// <param name="session">
        /// A <see cref="Session"/> object that is used to 
        /// persist this EventInfo object. 
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validates through setter")]
        internal EventInfo(string eventName, ISession session)
            : base(session)
        {
            this.name = eventName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class. Copy constructor.
        /// </summary>
        /// <param name="info">
        /// An existing EventInfo object whose editable properties will be
        /// used as initial values for this object.
        /// </param>
        public EventInfo(EventInfo info)
        {
            // Goes through the setters so that copied values are flagged as modified; the id is
            // not copied, so the copy saves as a new event.
            if (!string.IsNullOrEmpty(info.name))
            {
                this.Name = info.name;
            }
            if (!string.IsNullOrEmpty(info.description))
            {
                this.Description = info.description;
            }
        }
        #endregion Public methods

        #region Overload method

        /// <summary>
        /// Re-synchronized this object with the repository.
        /// </summary>
        /// <remarks>
        /// Synchronize this object with the repository. Call this method to reacquire every
        /// property of this object from the repository. Uses the Session that was used 
        /// to find this object
        /// </remarks>
        /// <param name="keepChanges">
        /// If true, any changes which have been made to this object will be preserved and 
        /// applied during the next call to Save. Otherwise, any changes will be discarded.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// This object has not been stored into a repository.
        /// </exception>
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

            // We will build the EventInfo within this temp EventInfo, and then apply 
            // to this EventInfo at the end (if it is going to succeed)
            var loaded = new EventInfo(this.Id, this.Session);

            Event.GetFromServer(loaded, this.GetUri(), this.Session);
            // Discarding changes must happen before the merge below so that every property gets
            // overwritten by the loaded value.
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            // name
            if (!this.IsPropertyModified(EventProperties.Name))
            {
                this.name = loaded.name;
            }

            // description
            if (!this.IsPropertyModified(EventProperties.Description))
            {
                this.description = loaded.description;
            }

            this.id = loaded.id;

            // Pending state is cleared only when nothing local survives the refresh; kept edits or
            // a queued delete stay pending.
            if (!this.WillDelete && this.setProps == 0)
            {
                this.ClearPending();
            }

            this.isComplete = true;
        }

        /// <summary>
        /// Commit this object to the repository
        /// </summary>
        /// <exception cref="MalformedDataException">
        /// This object still contains invalid data (and is presumably not a new EventInfo object).
        /// </exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            // A queued delete wins over any pending edits, which are never sent.
            if (this.WillDelete)
            {
                Event.DeleteFromServer(this.GetUri(), this.Session);
                // After deletion the id is reset and every flag is set, so the object reads as
                // modified and, if it has a name, saves again as new.
                this.id = 0;
                this.setProps = EventProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                Event.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);
                // Only a non-new, unmodified object reaches the early return, which leaves pending
                // state as it was.
                this.setProps = 0;
            }
            else
            {
                return;
            }

            this.ClearPending();
        }

        #endregion
        #region Internal methods

        internal void ToXml(System.Xml.XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // <eventtype>
            writer.WriteStartElement("eventtype", CrNamespace);
            // Id 0 is left out, so a new event is sent without an id and the server assigns one.
            if (this.id > 0)
            {
                writer.WriteAttributeString("id", this.id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("name", this.name);

            // <descrip>
            writer.WriteElementString("descrip", this.description);

            writer.WriteEndElement();
        }

        internal void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var crNs = reader.NameTable.Add(CrNamespace);

            // XmlConvert.ToInt32 throws when the id attribute is missing or not an integer, so
            // every eventtype element must carry one.
            this.id = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("id"));
            // A missing name attribute keeps any name already set instead of overwriting it with
            // null.
            if (reader.GetAttribute("name") != null)
            {
                this.name = reader.GetAttribute("name");
            }

            // A self-closing eventtype has no children and no end tag, so the loop below would run
            // past it into the next element.
            if (reader.IsEmptyElement)
            {
                // We are done, this is an empty element.
                return;
            }

            while (!reader.EOF)
            {
                // Comparing as object tests reference equality on the NameTable-atomized namespace
                // string rather than comparing characters.
                if (reader.NodeType == System.Xml.XmlNodeType.Element && (object)reader.NamespaceURI == (object)crNs && reader.LocalName == "descrip")
                {
                    // ReadString moves the reader onto the end of descrip, and the Read below then
                    // steps past it.
                    this.description = reader.ReadString() ?? string.Empty;
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && (object)reader.NamespaceURI == (object)crNs && reader.LocalName == "eventtype")
                {
                    // Stops on the closing eventtype so the reader's next ReadToFollowing starts
                    // after this record.
                    break;
                }

                reader.Read();
            }
        }

        internal HttpUrl GetUri()
        {
            // We give id priority if we have one as id depends
            // on neither the name nor desc properties of 
            // this objects.

            if (this.id > 0)
            {
                return Event.GetUri(this.id);
            }

            // If we don't have an id, and our name is not modified
            // then we can rely on the NN rep-id
            if ((!string.IsNullOrEmpty(this.name)) && (!this.IsPropertyModified(EventProperties.Name)))
            {
                return Event.GetUri(this.name);
            }

            // If we don't have an id, but our name is modified
            // then we rely on the repID of this object.
            // This is valid for Savings (and will give us a BAD
            // REQUEST) for refreshing
            if ((!string.IsNullOrEmpty(this.name)))
            {
                return Event.GetUri();
            }

            // Otherwise we can't rely on anything.
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        #endregion Internal methods

        #region Private variables

        /// <summary>
        /// Bit values so that several modified properties can be combined; AllWritable is
        /// Name|Description (2|4=6) and All adds Id (7).
        /// </summary>
        [Flags]
        internal enum EventProperties
        {
            Id = 1,
            Name = 2,
            Description = 4,
            AllWritable = 6, 
            All = 7
        }

        private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

        private int id;
        private string name;

        /// <summary>
        /// Change flags and completeness are not serialized, so a deserialized object starts out
        /// unmodified and incomplete.
        /// </summary>
        [NonSerialized]
        internal EventProperties setProps;

        [NonSerialized]
        private bool isComplete;
        private string description = string.Empty;

        #endregion Private variables

        #region Private methods

        private void NoteModification(EventProperties property)
        {
            this.setProps |= property;
            // setProps tracks which properties changed, and SetPending also raises the pending
            // state the base class keeps.
            this.SetPending();
        }

        private bool IsPropertyModified(EventProperties property)
        {
            return (this.setProps & property) != 0;
        }

        #endregion private methods
    }
}
