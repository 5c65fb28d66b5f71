/*
 * Holds one repository location's fields, records which of them the caller changed in a bit mask,
 * and moves the data to and from the server through Location's static calls and an XML format.
 * Setters flag changed fields in setProps and mark the object pending. Save then deletes, creates
 * or updates depending on WillDelete, IsNew and IsModified, and clears the pending state. Refresh
 * loads a fresh copy and overwrites only fields that are not flagged, so local edits can survive
 * it. GetUri picks a URL by id, by unchanged name, or the collection URL for a new location, and
 * LocationInfoReader calls FromXml once it has positioned its XmlReader on a location element.
 */
using System;
using System.Xml;
using System.Globalization;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>Represents a location in the Obnevio Repository.</summary>
    [Serializable]
    public sealed class LocationInfo : ObnevioObject, ILocationInfo
    {
        #region Internal Fields

        /// <summary>
        /// One bit per field, so setProps can hold any set of changed fields at once; for example,
        /// changing Name and then Fax gives 0x2 | 0x40 = 0x42.
        /// </summary>
        [Flags]
        internal enum LocationProperties
        {
            Id = 0x1,
            Name = 0x2,
            Description = 0x4,
            Address = 0x8,
            Phone1 = 0x10,
            Phone2 = 0x20,
            Fax = 0x40,
            Contact1 = 0x80,
            Contact2 = 0x100,
            Email1 = 0x200,
            Email2 = 0x400,
            /// <summary>
            /// Every field that has a public setter. Id is left out because only the constructors,
            /// Refresh and FromXml assign it.
            /// </summary>
            AllWritable = (Name | Description | Address | Phone1 | Phone2 | Fax | Contact1 | Contact2 | Email1 | Email2),
            /// <summary>
            /// Id plus every writable field; Save assigns this after a delete so that the object
            /// reports every field as changed.
            /// </summary>
            All = (Id | Name | AllWritable)
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts as null rather than "", unlike the other strings; IsNew and GetUri test it with
        /// IsNullOrEmpty, so both null and "" count as no name.
        /// </summary>
        private string name;
        /// <summary>
        /// Zero means the server id is not known; GetUri and ToXml use the id only when it is
        /// positive.
        /// </summary>
        private int id;
        private string description = "";
        private string address = "";
        private string phone1 = "";
        private string phone2 = "";
        private string fax = "";
        private string contact1 = "";
        private string contact2 = "";
        private string email1 = "";
        private string email2 = "";
        /// <summary>
        /// Not serialized, so a deserialized copy starts with no fields flagged and with IsComplete
        /// false.
        /// </summary>
        [NonSerialized]
        internal LocationProperties setProps;
        [NonSerialized]
        private bool isComplete;

        #endregion

        #region Public Properties

        public int Id
        {
            get { return id; }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Name is the only setter that rejects "", because an unnamed, id-less location
                // has no identity for GetUri.
                if (string.IsNullOrEmpty(value) == true)
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                }
                else if (value != name)
                {
                    // An assignment of the current value leaves setProps untouched, so repeated
                    // no-op assignments never make IsModified true.
                    name = value;
                    NoteModification(LocationProperties.Name);
                }
            }
        }

        /// <summary>
        /// Only Refresh sets this flag; objects filled by LocationInfoReader through FromXml report
        /// false.
        /// </summary>
        public bool IsComplete
        {
            get { return isComplete; }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // Null is rejected but "" is accepted; the setters below follow the same rule, so
                // these fields never become null through a setter.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != description)
                {
                    description = value;
                    NoteModification(LocationProperties.Description);
                }
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != address)
                {
                    address = value;
                    NoteModification(LocationProperties.Address);
                }
            }
        }
        public string Phone1
        {
            get
            {
                return phone1;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != phone1)
                {
                    phone1 = value;
                    NoteModification(LocationProperties.Phone1);
                }
            }
        }
        public string Phone2
        {
            get
            {
                return phone2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != phone2)
                {
                    phone2 = value;
                    NoteModification(LocationProperties.Phone2);
                }
            }
        }
        public string Fax
        {
            get
            {
                return fax;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != fax)
                {
                    fax = value;
                    NoteModification(LocationProperties.Fax);
                }
            }
        }
        public string Contact1
        {
            get
            {
                return contact1;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != contact1)
                {
                    contact1 = value;
                    NoteModification(LocationProperties.Contact1);
                }
            }
        }
        public string Contact2
        {
            get
            {
                return contact2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != contact2)
                {
                    contact2 = value;
                    NoteModification(LocationProperties.Contact2);
                }
            }
        }
        public string Email1
        {
            get
            {
                return email1;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != email1)
                {
                    email1 = value;
                    NoteModification(LocationProperties.Email1);
                }
            }
        }
        public string Email2
        {
            get
            {
                return email2;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != email2)
                {
                    email2 = value;
                    NoteModification(LocationProperties.Email2);
                }
            }
        }
        public override bool IsModified
        {
            get
            {
                // True when at least one field bit is set, whatever the field.
                return setProps != 0;
            }
        }
        public override bool IsNew
        {
            get
            {
                // A location is new when it has no id and either no name or a name the caller set.
                // A location built by the internal name constructor is not new (the name is
                // unflagged, so it serves as a lookup key), but assigning Name makes it new, and
                // Save would then create it.
                return id == 0 && (string.IsNullOrEmpty(name) || IsPropertyModified(LocationProperties.Name));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationInfo" /> class.
        /// </summary>
        /// <remarks>
        /// This object is created with a NULL <see cref="ObnevioObject.Session" /> property.
        /// </remarks>
        public LocationInfo()
        {
        }

        /// <summary>
        /// Constructs a new LocationInfo object using the supplied Session.
        /// </summary>
        /// <param name="session">The Session object to associate with the new LocationInfo object.</param>
        public LocationInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Constructs LocationInfo object using the supplied Session and set the ID of LocationInfo
        /// </summary>
        /// <param name="locId">The Location ID to associate with the Location object</param>
        /// <param name="session">The Session object to associate with the LocationInfo object.</param>
        public LocationInfo(int locId, ISession session)
            : base(session)
        {
            // With a positive id, IsNew is false and GetUri builds the URL from the id.
            this.id = locId;
        }

        /// <summary>
        /// Constructs LocationInfo object using the supplied Session and set the name of LocationInfo
        /// </summary>
        /// <param name="locName">The location name to associate with the Location object </param>
        /// <param name="session">The Session object to associate with the LocationInfo object.</param>
        internal LocationInfo(string locName, ISession session)
            : base(session)
        {
            // Assigned to the field, bypassing the setter, so the name is not flagged and GetUri
            // uses it to address an existing location.
            name = locName;
        }

        /// <summary>Initializes a new instance of the <see cref="LocationInfo" /> class using the properties of the specified LocationInfo object.</summary>
        /// <param name="info">The <see cref="LocationInfo" /> to copy</param>
        public LocationInfo(LocationInfo info)
        {
          // Only non-empty values are copied, and they go through the setters, so each copied
          // field is flagged as modified. The id and the session are not copied, so the copy
          // counts as new and has no session passed to its base class.
          if (string.IsNullOrEmpty(info.name) == false)
          {
            this.Name = info.name;
          }
          if (string.IsNullOrEmpty(info.description) == false)
          {
            this.Description = info.description;
          }
          if (string.IsNullOrEmpty(info.address) == false)
          {
            this.Address = info.address;
          }
          if (string.IsNullOrEmpty(info.phone1) == false)
          {
            this.Phone1 = info.phone1;
          }
          if (string.IsNullOrEmpty(info.phone2) == false)
          {
            this.Phone2 = info.phone2;
          }
          if (string.IsNullOrEmpty(info.fax) == false)
          {
            this.Fax = info.fax;
          }
          if (string.IsNullOrEmpty(info.contact1) == false)
          {
            this.Contact1 = info.contact1;
          }
          if (string.IsNullOrEmpty(info.contact2) == false)
          {
            this.Contact2 = info.contact2;
          }
          if (string.IsNullOrEmpty(info.email1) == false)
          {
            this.Email1 = info.email1;
          }
          if (string.IsNullOrEmpty(info.email2) == false)
          {
            this.Email2 = info.email2;
          }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Based on the value of the <see cref="IsPending" /> property, this method will either save the modifications made to the object thus far or revert the object to its unmodified state.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <see cref="LocationInfo" /> class describes a location in the repository. As is the case with all Obnevio Repository Access API objects, changing certain properties doesn't necessarily make these changes permanent. In order to turn pending modifications into real flesh-and-blood changes, the <see cref="Save" /> method must be called. Could you also call <see cref="Refresh" />, but this would erase any pending modifications made to the Location.
        /// </para>
        /// <para>
        /// The <see cref="Save" /> method is the only way to commit a Location to the Server. This function respects transaction boundaries and properly reports errors. You must be within a transaction to use this call.
        /// </para>
        /// </remarks>
        public override void Save()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // The connection is checked before any server call, so an unconnected object throws
            // even when it has nothing to save.
            if (this.IsConnected == false)
            {
                throw new NoConnectionException();
            }
            // After the server delete, the id goes back to 0 and every flag is set, so IsNew and
            // IsModified both report true while the local field values remain.
            if (this.WillDelete)
            {
                Location.DeleteFromServer(this.GetUri(), this.Session);
                this.id = 0;
                this.setProps = LocationProperties.All;
            }
            else if (this.IsNew || this.IsModified)
            {
                // IsNew is passed so the server call can choose between create and update; for a
                // new location GetUri returns the collection URL. Flags are cleared because the
                // local values now match what was sent.
                Location.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);
                this.setProps = 0;
            }
            else
            {
                // Nothing is pending, so this returns without calling ClearPending.
                return;
            }
            ClearPending();
        }

        /// <summary>
        /// Refreshes a Location object from the server, discarding any pending changes.
        /// </summary>
        /// <param name="keepChanges">If <c>true</c> any modifications to the local object thus far will be saved.</param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // Refresh needs an identity: a new object has no id and no unchanged name to address
            // on the server.
            if (IsNew == true)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (this.IsConnected == false)
            {
                throw new NoConnectionException();
            }
            // The server data goes into a separate object so that this object's fields can be
            // merged one by one below.
            LocationInfo fresh = new LocationInfo(this.Id, (ISession)this.Session);
            Location.GetFromServer(fresh, this.GetUri(), this.Session);
            // When changes are discarded, the delete mark and every flag are cleared first, so
            // each field check below takes the server value.
            if (keepChanges == false)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }
            // Flagged fields keep their local values and the rest take the server's; for example,
            // with setProps 0x40 only fax is kept and all other fields are replaced.
            if (IsPropertyModified(LocationProperties.Name) == false)
            {
                this.name = fresh.name;
            }
            if (IsPropertyModified(LocationProperties.Description) == false)
            {
                this.description = fresh.description;
            }
            if (IsPropertyModified(LocationProperties.Address) == false)
            {
                this.address = fresh.address;
            }
            if (IsPropertyModified(LocationProperties.Phone1) == false)
            {
                this.phone1 = fresh.phone1;
            }
            if (IsPropertyModified(LocationProperties.Phone2) == false)
            {
                this.phone2 = fresh.phone2;
            }
            if (IsPropertyModified(LocationProperties.Fax) == false)
            {
                this.fax = fresh.fax;
            }
            if (IsPropertyModified(LocationProperties.Contact1) == false)
            {
                this.contact1 = fresh.contact1;
            }
            if (IsPropertyModified(LocationProperties.Contact2) == false)
            {
                this.contact2 = fresh.contact2;
            }
            if (IsPropertyModified(LocationProperties.Email1) == false)
            {
                this.email1 = fresh.email1;
            }
            if (IsPropertyModified(LocationProperties.Email2) == false)
            {
                this.email2 = fresh.email2;
            }
            // The id always comes from the server, so an object first addressed by name gains its
            // id and later URLs use it.
            this.id = fresh.id;
            // Pending state is cleared only when nothing is left to save or delete, which keeps
            // kept changes pending for a later Save.
            if (this.WillDelete == false && this.setProps == 0)
            {
                ClearPending();
            }
            this.isComplete = true;
        }

        /// <summary>
        /// Deletes this location from the Server.
        /// </summary>
        public void Delete()
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // Only marks the object; the server delete happens in the next Save, and
            // Refresh(false) can undo the mark.
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            this.WillDelete = true;
        }

        #endregion

        #region Internal Methods

        private void NoteModification(LocationProperties property)
        {
            // ORs in the field bit so earlier flags stay set, then marks the object pending in the
            // base class.
            this.setProps |= property;
            this.SetPending();
        }
        private bool IsPropertyModified(LocationProperties property)
        {
            // True when any bit of the given mask is set in setProps.
            return ((setProps & property) != 0);
        }
        internal HttpUrl GetUri()
        {
            // The checks go in order: a positive id wins; otherwise an unflagged name addresses an
            // existing location; otherwise a flagged name means creation. For example, id 0 with
            // Name set to "Main" through the setter gives the collection URL, and with no name at
            // all this throws.
            if (this.id > 0)
            {
                // use the location ID to construct the URL
                return Location.GetUri(this.id);
            }
            else if (string.IsNullOrEmpty(this.name) == false && IsPropertyModified(LocationProperties.Name) == false)
            {
                // use the location name to construct the URL
                return Location.GetUri(this.name);
            }
            else if (string.IsNullOrEmpty(this.name) == false)
            {
                // the location will be created.  Construct a URL pathing to the locations collection.
                return Location.GetUri();
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
        }

        /// <summary>
        /// Writes this location as an XML element to the supplied XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to be appended to.</param>
        internal void ToXml(XmlWriter writer)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // The id attribute is written only when it is positive, so a location to be created
            // goes out without one.
            writer.WriteStartElement("location", "http://obnevio.com/namespaces/cr/");
            if (this.id > 0)
            {
                writer.WriteAttributeString("id", this.Id.ToString(CultureInfo.InvariantCulture));
            }
            // The name travels as an attribute, while the other fields are child elements in the
            // cr namespace.
            writer.WriteAttributeString("name", this.name);
            // Every field is written in this fixed order, whether it is flagged or not, so the
            // server receives the full record.
            writer.WriteElementString("address", "http://obnevio.com/namespaces/cr/", this.address);
            writer.WriteElementString("descrip", "http://obnevio.com/namespaces/cr/", this.description);
            writer.WriteElementString("email1", "http://obnevio.com/namespaces/cr/", this.email1);
            writer.WriteElementString("email2", "http://obnevio.com/namespaces/cr/", this.email2);
            writer.WriteElementString("phone1", "http://obnevio.com/namespaces/cr/", this.phone1);
            writer.WriteElementString("phone2", "http://obnevio.com/namespaces/cr/", this.phone2);
            writer.WriteElementString("fax", "http://obnevio.com/namespaces/cr/", this.fax);
            writer.WriteElementString("contact1", "http://obnevio.com/namespaces/cr/", this.contact1);
            writer.WriteElementString("contact2", "http://obnevio.com/namespaces/cr/", this.contact2);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Copy the read-in feilds to locationInfo fields
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer methodTracer = MethodTracer.GetMethodTracer();
            methodTracer.TraceMethod();
            // NameTable.Add returns the atomized string, which lets the namespace test in the loop
            // compare references instead of characters.
            object namespaceCr = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
            reader.NameTable.Add("location");

            // Attributes are read while the reader is still on the location element; id and name
            // come only from attributes.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == "id")
                    {
                        id = XmlConvert.ToInt32(reader.Value);
                    }
                    else if (reader.LocalName == "name")
                    {
                        name = reader.Value;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // MoveToElement returns from the attributes to the element; a self-closing location
            // has no child elements, so the fields keep their current values.
            if (reader.MoveToElement() && reader.IsEmptyElement)
            {
                return;
            }
            // Walks the nodes until the closing location tag in the cr namespace; elements in
            // other namespaces and unknown local names are passed over by the Read at the end of
            // the loop.
            while (reader.EOF == false)
            {
                if (reader.NodeType == XmlNodeType.Element && (object)reader.NamespaceURI == namespaceCr)
                {
                    if (reader.LocalName == "address")
                    {
                        // ReadString returns the element's text content; the ?? "" fallback keeps
                        // the field non-null.
                        address = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "email1")
                    {
                        email1 = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "email2")
                    {
                        email2 = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "phone1")
                    {
                        phone1 = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "phone2")
                    {
                        phone2 = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "fax")
                    {
                        fax = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "contact1")
                    {
                        contact1 = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "contact2")
                    {
                        contact2 = reader.ReadString();
                    }
                    else if (reader.LocalName == "descrip")
                    {
                        description = reader.ReadString() ?? "";
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && (object)reader.NamespaceURI == namespaceCr &&
                    reader.LocalName == "location")
                {
                    // Stopping on the end tag leaves the reader there, so LocationInfoReader's
                    // next ReadToFollowing search starts after this location.
                    break;
                }
                // Advances one node per pass; after a ReadString this moves past the element that
                // was just read.
                reader.Read();
            }
            return;
        }
        #endregion
    }
}
