using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Defines an entry link type for linking entries together.
    /// </summary>
    [Serializable]
    public sealed class EntryLinkTypeInfo : ObnevioObject, IEntryLinkTypeInfo
    {
        #region Construction and Serialization

        private string sourceLabel = "";
        private string targetLabel = "";
        private string description = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public EntryLinkTypeInfo()
            : base()
        { }

        internal EntryLinkTypeInfo(int entryLinkTypeId, ISession session)
            : base(session)
        {
            this.Id = entryLinkTypeId;
        }

        internal EntryLinkTypeInfo(ISession session)
            : base(session)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">The entry link type whose data is copied.</param>
        public EntryLinkTypeInfo(IEntryLinkTypeInfo source)
        {
            // Values are copied through the setters, which reject null or empty labels and null
            // descriptions; empty values are skipped so the defaults stay. Every copied value sets
            // its modification flag, and since Id stays 0 a Save creates a new link type.
            if (!string.IsNullOrEmpty(source.SourceLabel))
            {
                this.SourceLabel = source.SourceLabel;
            }

            if (!string.IsNullOrEmpty(source.TargetLabel))
            {
                this.TargetLabel = source.TargetLabel;
            }

            if (!string.IsNullOrEmpty(source.Description))
            {
                this.Description = source.Description;
            }
        }

        // Serialization constructor
        protected EntryLinkTypeInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Field names must match those written in GetObjectData. setProps is not serialized,
            // so a deserialized copy reports no modifications.
            this.Id = (int)info.GetValue("Id", typeof(int));
            this.sourceLabel = (string)info.GetValue("sourceLabel", typeof(string));
            this.targetLabel = (string)info.GetValue("targetLabel", typeof(string));
            this.description = (string)info.GetValue("description", typeof(string));
        }

        /// <summary>
        /// For serialization.
        /// </summary>
        /// <param name="info">For serialization.</param>
        /// <param name="context">For serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Id", this.Id);
            info.AddValue("sourceLabel", this.sourceLabel);
            info.AddValue("targetLabel", this.targetLabel);
            info.AddValue("description", this.description);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Causes the server entry link type to be deleted when the <see cref="EntryLinkTypeInfo.Save()"/> method is called.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This instance is not connected to a server entry link type, that is Id is 0.</exception>
        public void Delete()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // A new object has nothing on the server to delete, so the flag would have no meaning.
            if (this.IsNew)
            {
                throw new System.InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            // Set delete
            this.WillDelete = true;
        }

        /// <summary>
        /// Loads current property data from server, optionally keeping pending changes.
        /// </summary>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            // Check connected
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            // Start from scratch
            EntryLinkTypeInfo data = new EntryLinkTypeInfo(this.Id, this.Session);
            EntryLinkType.GetFromServer(data, this.GetUri(), this.Session);

            // Without keepChanges the pending delete and every modification flag are dropped
            // first, so the checks below take all three values from the server.
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            // Each label keeps a locally modified value and takes the server value only when its
            // flag in setProps is clear, so with keepChanges true unsaved edits survive the
            // refresh.
            if (!this.IsPropertyModified(EntryLinkTypeProperties.SourceLabel))
                this.sourceLabel = data.sourceLabel;

            if (!this.IsPropertyModified(EntryLinkTypeProperties.TargetLabel))
                this.targetLabel = data.targetLabel;

            if (!this.IsPropertyModified(EntryLinkTypeProperties.Description))
                this.description = data.description;

            // Pending state is cleared only when nothing remains to save; a kept delete or kept
            // edit leaves the object pending.
            if (!this.WillDelete && this.setProps == 0)
                this.ClearPending();
        }

        /// <summary>
        /// Finishes all pending operations on this entry link type, i.e. deleting it or creating/updating it with any changes made.
        /// </summary>
        /// <exception cref="NoConnectionException">No connection to repository.</exception>
        public override void Save()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Check connected
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            // Delete
            if (this.WillDelete)
            {
                EntryLinkType.DeleteFromServer(this.GetUri(), this.Session);
                // Because IsNew depends only on Id, a later Save on this object would create a new
                // link type on the server.
                this.Id = 0;

                this.ClearPending();
                return;
            }

            // Update/Insert
            if (this.IsNew || this.IsModified)
            {
                EntryLinkType.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);
                // Flags are cleared only after SaveToServer returns, so if it throws the edits
                // stay marked and a retry sends them again.
                this.setProps = 0;
                this.ClearPending();
            }
        }

        /// <summary>
        /// Initializes entry link type based on XML data.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        public void FromXml(XmlReader reader)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // Adding the strings to the reader's name table returns the atomized instances, which
            // lets the end-element check below compare by reference rather than by string content.
            object VALUE_cr = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
            object VALUE_linktype = reader.NameTable.Add("linktype");

            // Read properties until last leaf
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && (object)reader.NamespaceURI == VALUE_cr)
                {
                    if (reader.LocalName == "id")
                    {
                        // Fields are assigned directly, so values loaded from XML never count as
                        // modifications.
                        this.Id = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "sourcelabel")
                    {
                        this.sourceLabel = reader.ReadString();
                    }
                    else if (reader.LocalName == "targetlabel")
                    {
                        this.targetLabel = reader.ReadString();
                    }
                    else if (reader.LocalName == "descrip")
                    {
                        this.description = reader.ReadString();
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && (object)reader.NamespaceURI == VALUE_cr && (object)reader.LocalName == VALUE_linktype)
                    break;
            }
        }

        /// <summary>
        /// Initializes xml writer with the current information.
        /// </summary>
        /// <param name="writer">The xml writer.</param>
        /// <param name="allProps">Ignores the setProps bit field and writes whatever values are present</param>
        internal void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            // The prefix is arbitrary; elements are matched by namespace and local name, and
            // FromXml reads the same names, including "descrip".
            writer.WriteStartElement("LF", "linktype", "http://obnevio.com/namespaces/cr/");
            // The invariant culture keeps the number free of locale-specific formatting.
            writer.WriteElementString("LF", "id", "http://obnevio.com/namespaces/cr/", this.Id.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("LF", "sourcelabel", "http://obnevio.com/namespaces/cr/", this.sourceLabel);
            writer.WriteElementString("LF", "targetlabel", "http://obnevio.com/namespaces/cr/", this.targetLabel);
            writer.WriteElementString("LF", "descrip", "http://obnevio.com/namespaces/cr/", this.description);
            writer.WriteEndElement();
        }

        #endregion

        #region Private

        private HttpUrl GetUri()
        {
            HttpUrl url = new HttpUrl("/+LF/linktype");
            // Without a positive Id the URL names the collection itself, which is the target when
            // a new link type is created.
            if (this.Id > 0)
            {
                url.InsertQuery("id", this.Id);
            }

            return url;
        }

        private void NoteModification(EntryLinkTypeProperties prop)
        {
            // Flags accumulate by bitwise OR; for example, changing SourceLabel (2) and then
            // Description (8) gives 10.
            this.setProps |= prop;
            this.SetPending();
        }

        private bool IsPropertyModified(EntryLinkTypeProperties prop)
        {
            return (this.setProps & prop) != 0;
        }

        /// <summary>
        /// Flags for entry link type properties.
        /// </summary>
        [FlagsAttribute]
        internal enum EntryLinkTypeProperties
        {
            /// <summary>
            /// The entry link type id.
            /// </summary>
            Id = 1,
            /// <summary>
            /// The entry link type Source Label.
            /// </summary>
            SourceLabel = 2,
            /// <summary>
            /// The entry link type Target Label.
            /// </summary>
            TargetLabel = 4,
            /// <summary>
            /// The entry link type Description.
            /// </summary>
            Description = 8,
            /// <summary>
            /// All writable properties.
            /// </summary>
            AllWritable = SourceLabel | TargetLabel | Description,
            /// <summary>
            /// All properties.
            /// </summary>
            All = AllWritable | Id,
        }

        /// <summary>
        /// Modification flags are local edit state and are not carried through serialization.
        /// </summary>
        [NonSerialized]
        internal EntryLinkTypeProperties setProps;

        public override bool IsModified
        {
            get
            {
                return this.setProps != 0;
            }
        }

        public override bool IsNew
        {
            get
            {
                return this.Id == 0;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the id of the entry link type.
        /// </summary>
        public int Id
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the Source Label of current EntryLinkType.
        /// </summary>
        /// <exception cref="ArgumentException">Invalid value.</exception>
        public string SourceLabel
        {
            get
            {
                return this.sourceLabel;
            }
            set
            {
                // Labels may not be null or empty. Assigning the current value sets no flag and so
                // does not make the object modified.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                }

                if (value != this.sourceLabel)
                {
                    this.sourceLabel = value;
                    this.NoteModification(EntryLinkTypeProperties.SourceLabel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Target Label of current EntryLinkType.
        /// </summary>
        /// <exception cref="ArgumentException">Invalid value.</exception>
        public string TargetLabel
        {
            get
            {
                return this.targetLabel;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                }

                if (value != this.targetLabel)
                {
                    this.targetLabel = value;
                    this.NoteModification(EntryLinkTypeProperties.TargetLabel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the entry link type. (May not be null).
        /// </summary>
        /// <exception cref="ArgumentNullException"> The description is null.</exception>
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                // An empty description is allowed; only null is rejected.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value != this.description)
                {
                    this.description = value;
                    this.NoteModification(EntryLinkTypeProperties.Description);
                }
            }
        }
        #endregion
    }
}
