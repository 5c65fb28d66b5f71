using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.RepositoryAccess.Records;
using MileVia.Security.Principal;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Client-side cache of one repository entry. Edits are accumulated in setProps and sent by
    /// Save. A pending delete is applied by Save rather than immediately, and lock state is kept
    /// alongside both this object and the session cache.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    public abstract class EntryInfo : SecureObnevioObject, IDisposable, ISerializable, IEntryInfo
    {
        internal const string XmlNamespace = "http://obnevio.com/namespaces/cr/";
        #region internal fields

        internal EntryLock entryLock;
        internal int recordFolderId_;
        internal int targetId;
        internal int pageCount_;
        internal int seclevel;
        internal int currentVer;
        internal DateTime elecLastModified;
        internal long elecSize;
        internal bool inheritfilter_;
        internal bool isCheckedOut;
        internal bool autoversionChild;
        internal LockTypeColumn lockType;

        internal String code_ = "";
        internal String elecExtension = "";
        internal String elecMime = "";
        internal String filterexpr = "";
        private String language_ = "";
        private String owner = "";
        internal String comment_ = "";

        #endregion internal fields

        #region private fields

        private String path;
        private String name;
        private String template;
        private String volume;
        private bool indexed;
        private bool isnotindexable;
        private bool inRecordSeries;
        private FieldValueCollection fvs;
        // serverFvs will only be used for update operation which is to determine
        // the diffed field values between the client cache and the server value.
        private FieldValueCollection serverFvs;
        internal EntryType linktype;
        [NonSerialized]
        internal LFSecurityIdentifier lfOwnerSid;
        [NonSerialized]
        internal LFSecurityIdentifier checkedOutBy;
        [NonSerialized]
        internal EntryProperties setProps;
        [NonSerialized]
        private List<BadFieldValue> badfieldVals;
        [NonSerialized]
        private bool updateFieldsValues = true;
        [NonSerialized]
        private FieldValueCollection.DiffedFieldValueCollection diffedFieldValues;

        #endregion private fields

        #region internal constructors

        /// <summary>
        /// Initializes an empty instance
        /// </summary>
        protected EntryInfo()
        {
        }

        /// <summary>
        /// Creates an identified instance without a session. Server calls need one to be assigned
        /// later.
        /// </summary>
        internal EntryInfo(String path, int entryId)
        {
            this.Path = path;
            this.Id = entryId;
        }

        /// <summary>
        /// Initializes an empty instance with a session
        /// </summary>
        /// <param name="session">the Session object</param>
        protected EntryInfo(ISession session)
        {
            mySession = session;
        }

        /// <summary>
        /// Copy constructor for descending classes to base class forwarder
        /// </summary>
        /// <param name="source">existing object</param>
        /// <remarks>"*** protected internal to allow for ExtendedAttribute cloning. Should be ***"
        ///          "*** protected"</remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        protected internal EntryInfo(EntryInfo source)
        {
            // Copies only identity, naming, time and records fields. Locks, field values, security
            // and pending edits are not copied.
            this.Id = source.Id;
            this.Uuid = source.Uuid;
            this.EntryType = source.EntryType;
            this.Path = source.Path;
            this.Name = source.Name;
            this.CreationTimeUtc = source.CreationTimeUtc;
            this.LastModifiedTimeUtc = source.LastModifiedTimeUtc;
            this.TemplateName = source.TemplateName;
            this.VolumeName = source.VolumeName;
            this.pageCount_ = source.pageCount_;
            this.recordFolderId_ = source.recordFolderId_;
            this.code_ = source.code_;
        }

        /// <summary>
        /// Constructor required to support the ISerializable interface.  This allows
        /// the DataContractSerializer to deserialize this object 
        /// The default constructor is required to correctly serialize using the XmlSerializer not being used in our implementation
        /// </summary>
        /// <param name="info">SerializationInfo contains all data for this object</param>
        /// <param name="context">StreamingContext</param> 
        /// <remarks>This constructor is "protected" according to Rule "DoNotExposeGenericLists (Microsoft.Design)"</remarks>
        protected EntryInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Key names must match GetObjectData exactly. A missing key other than the two
            // optional ones below throws.
            this.Id = (int)info.GetValue("Id", typeof(int));
            this.ParentId = (int)info.GetValue("ParentId", typeof(int));
            this.Uuid = (Guid)info.GetValue("Uuid", typeof(Guid));
            this.EntryType = (EntryType)info.GetValue("EntryType", typeof(EntryType));
            this.path = (String)info.GetValue("Path", typeof(String));
            this.name = (String)info.GetValue("Name", typeof(String));
            this.ETag = (String)info.GetValue("Etag", typeof(String));
            this.CreationTimeUtc = (DateTime)info.GetValue("CreationTimeUtc", typeof(DateTime));
            this.LastModifiedTimeUtc = (DateTime)info.GetValue("LastModifiedTimeUtc", typeof(DateTime));
            this.template = (String)info.GetValue("TemplateName", typeof(String));
            this.volume = (String)info.GetValue("VolumeName", typeof(String));
            this.pageCount_ = (int)info.GetValue("PageCount", typeof(int));
            this.recordFolderId_ = (int)info.GetValue("RecordFolderId", typeof(int));
            this.code_ = (String)info.GetValue("Code", typeof(String));
            this.elecSize = (long)info.GetValue("ElecSize", typeof(long));
            this.elecExtension = (String)info.GetValue("ElecExtension", typeof(String));
            this.elecLastModified = (DateTime)info.GetValue("ElecDocumentLastModifiedUtc", typeof(DateTime));
            this.elecMime = (String)info.GetValue("ElecMime", elecMime.GetType());
            // Pending edits survive serialization, so a deserialized object can still Save them.
            this.setProps = (EntryProperties)info.GetValue("ModifiedProperties", typeof(EntryProperties));
            this.entryLock = (EntryLock)info.GetValue("Lock", typeof(EntryLock));
            this.lockType = (LockTypeColumn)info.GetValue("LockType", typeof(LockTypeColumn));
            this.isCheckedOut = (bool)info.GetValue("IsCheckedOut", typeof(bool));
            this.currentVer = (int)info.GetValue("CurrentVersion", typeof(int));
            this.Creator = (String)info.GetValue("Creator", typeof(String));
            // The SIDs travel as byte arrays because the SID fields are NonSerialized.
            this.checkedOutBy = SerializationUtil.LFDeserializeSecurityIdentifier(
                (byte[])info.GetValue("CheckedOutBy", typeof(byte[])));
            this.lfOwnerSid = SerializationUtil.LFDeserializeSecurityIdentifier(
                (byte[])info.GetValue("OwnerSID", typeof(byte[])));
            this.owner = (String)info.GetValue("Owner", typeof(String));
            this.filterexpr = (String)info.GetValue("FilterExpression", typeof(String));
            this.autoversionChild = (bool)info.GetValue("AutoVersionChildren", typeof(bool));
            this.seclevel = (int)info.GetValue("ClassificationLevel", typeof(int));
            this.comment_ = (String)info.GetValue("Comment", typeof(String));
            this.language_ = (String)info.GetValue("Language", typeof(String));
            this.IsIndexed = (bool)info.GetValue("IsIndexed", typeof(bool));
            this.inRecordSeries = (bool)info.GetValue("InRecordSeries", typeof(bool));
            this.inheritfilter_ = (bool)info.GetValue("InheritFilter", typeof(bool));
            this.isnotindexable = (bool)info.GetValue("IsNotIndexable", typeof(bool));
            this.targetId = (int)info.GetValue("TargetId", typeof(int));
            this.linktype = (EntryType)info.GetValue("LinkType", typeof(EntryType));
            this.KeepOldFieldValues = (bool)info.GetValue("KeepOldFieldValues", typeof(bool));
            // Streams written without IsMigrating or HasAltEdoc still load, and those properties
            // default to false.
            try
            {
                bool ismigrating = (bool)info.GetValue("IsMigrating", typeof(bool));
                this.IsMigrating = ismigrating;
            }
            catch
            {
                //the property doesn't exist; its fine, IsMigrating will already be false by default
            }

            try
            {
                bool hasaltedoc = (bool)info.GetValue("HasAltEdoc", typeof(bool));
                this.HasAltEdoc = hasaltedoc;
            }
            catch
            {
                //the property doesn't exist; its fine, HasAltEdoc will already be false by default
            }
        }

        #endregion internal constructors

        /// <summary>
        /// Creates the entry under the specified parent folder
        /// </summary>
        /// <param name="parent">the parent folder</param>
        /// <param name="name">the entry name</param>
        /// <param name="options">the entry name options</param>
        public abstract void Create(IFolderInfo parent, string name, EntryNameOption options);

        #region public properties

        public int Id { get; internal set; }

        public int ParentId { get; internal set; }

        public Guid Uuid { get; internal set; }

        /// <summary>
        /// Gets the Entry Type of an <see cref="EntryInfo"/> object
        /// </summary>
        /// <seealso cref="Obnevio.RepositoryAccess.EntryType"/>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="GetEntryType" lang="CS" />
        /// </example>
        public EntryType EntryType { get; internal set; }

        /// <summary>
        /// Determines whether if the current object is a container object
        /// </summary>
        /// <returns>true if this is a container class</returns>
        public bool IsContainer
        {
            get
            {
                return this.EntryType == EntryType.Folder || this.EntryType == EntryType.RecordSeries;
            }
        }

        public bool IsLeaf
        {
            get
            {
                return this.EntryType == EntryType.Document
                    || this.EntryType == EntryType.Shortcut;
            }
        }

        public bool InRecordSeries
        {
            get { return inRecordSeries; }
            internal set { this.inRecordSeries = value; }
        }

        /// <summary>
        /// Gets the full Obnevio path to the entry object
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="GetPath" lang="CS" />
        /// </example>
        public String Path
        {
            get { return this.path; }
            internal set { this.path = value; }
        }

        /// <summary>
        /// Gets the name of the entry object
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="GetName" lang="CS" />
        /// </example>
        public String Name
        {
            get { return this.name; }
            internal set { this.name = value; }
        }

        public bool IsIndexed
        {
            get { return this.indexed; }
            internal set { this.indexed = value; }
        }

        /// <summary>
        /// Gets or sets whether to index the entry
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="IsNotIndexable" lang="CS" />
        /// </example>
        public bool IsNotIndexable
        {
            get { return this.isnotindexable; }
            set
            {
                if (value != this.isnotindexable)
                {
                    this.NotePropertyModified(EntryProperties.IsNotIndexable);
                    this.isnotindexable = value;
                }
            }
        }

        /// <summary>
        /// Gets entry's UTC time creation value
        /// </summary>
        public DateTime CreationTimeUtc { get; internal set; }

        /// <summary>
        /// Gets entry's creation time value
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CreationTime" lang="CS" />
        /// </example>
        public DateTime CreationTime
        {
            get
            {
                // A missing time (MinValue) is returned as is and is not converted through the
                // session locale, which also requires no session.
                if (CreationTimeUtc == DateTime.MinValue)
                {
                    return this.CreationTimeUtc;
                }
                return this.Session.GetSessionLocale().ToLocalTime(CreationTimeUtc);
            }
        }

        /// <summary>
        /// Gets entry's last modification UTC time value
        /// </summary>
        public DateTime LastModifiedTimeUtc { get; internal set; }

        /// <summary>
        /// Gets entry's last modification time value
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="LastModifiedTime" lang="CS" />
        /// </example>
        public DateTime LastModifiedTime
        {
            get
            {
                // Same MinValue passthrough as CreationTime.
                if (LastModifiedTimeUtc == DateTime.MinValue)
                {
                    return this.LastModifiedTimeUtc;
                }
                return this.Session.GetSessionLocale().ToLocalTime(LastModifiedTimeUtc);
            }
        }

        /// <summary>
        /// Gets the entry's assigned template name
        /// </summary>
        public String TemplateName
        {
            get { return this.template; }
            internal set { this.template = value; }
        }

        /// <summary>
        /// Gets the entry's assigned volume name
        /// </summary>
        public String VolumeName
        {
            get { return this.volume; }
            internal set { this.volume = value; }
        }

        /// <summary>
        /// Gets the entry's creator's username
        /// </summary>
        public string Creator { get; internal set; }

        #region security properties

        /// <summary>
        /// Gets the entry's owner's username
        /// </summary>
        public string Owner
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// Gets or sets the entry's owner's SID as an LFSecurityIdentifier
        /// </summary>
        public LFSecurityIdentifier LFOwnerSid
        {
            get
            {
                // An unset owner SID is replaced on first read by a fixed default SID, which is
                // then cached.
                if (this.lfOwnerSid == null)
                {
                    this.lfOwnerSid = new LFSecurityIdentifier("S-1-0-0");
                }
                return this.lfOwnerSid;
            }
            set
            {
                if (value != this.lfOwnerSid)
                {
                    // Any change to the owner SID marks Owner for Save. The cached display name is
                    // cleared because it no longer matches.
                    this.NotePropertyModified(EntryProperties.Owner);
                    this.lfOwnerSid = value;
                    this.owner = null;  // Clear the display cache
                }
            }
        }

        /// <summary>
        /// Gets or sets the entry's owner's username as an SID
        /// </summary>
        public SecurityIdentifier OwnerSid
        {
            get
            {
                return this.LFOwnerSid.ToSid();
            }
            set
            {
                if (value != this.LFOwnerSid.ToSid())
                {
                    this.NotePropertyModified(EntryProperties.Owner);
                    this.lfOwnerSid = LFSecurityIdentifier.ToLFSid(value);
                    this.owner = null;  // Clear the display cache
                }
            }
        }

        #endregion security properties

        /// <summary>
        /// Gets or Sets the entry's comment
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CommentsAndLanguage" lang="CS" />
        /// <code source="docExamples/EntryInfo.cs" region="ClassificationLevel" lang="CS" />
        /// </example>
        public String Comment
        {
            get
            {
                return this.comment_;
            }
            set
            {
                // The empty string is valid and clears the comment. Null is refused.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.comment_)
                {
                    this.NotePropertyModified(EntryProperties.Comment);
                    this.comment_ = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the entry's language
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CommentsAndLanguage" lang="CS" />
        /// </example>
        public String Language
        {
            get
            {
                return this.language_;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != this.language_)
                {
                    this.NotePropertyModified(EntryProperties.Language);
                    this.language_ = value;
                }
            }
        }

        /// <summary>
        /// Gets the entry's classification level
        /// </summary>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CommentsAndLanguage" lang="CS" />
        /// </example>
        public int ClassificationLevel
        {
            get
            {
                return this.seclevel;
            }
            set
            {
                // Zero is allowed. Only negative levels are rejected.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value != this.seclevel)
                {
                    this.NotePropertyModified(EntryProperties.ClassificationLevel);
                    this.seclevel = value;
                }
            }
        }

        /// <summary>
        /// Gets the entry's etag value
        /// </summary>
        public string ETag { get; internal set; }

        /// <summary>
        /// Gets or sets whether the entry is migrating
        /// </summary>
        public bool IsMigrating { get; internal set; }

        /// <summary>
        /// Gets the value that indicates whether the entry has an edoc alternate
        /// </summary>
        public bool HasAltEdoc { get; internal set; }
        #endregion public properties

        private IEntryInfo Interface
        {
            get { return this; }
        }

        #region public methods

        public override bool IsModified
        {
            get
            {
                // A pending change in this class or in the base class counts as modified.
                return this.setProps != 0 || base.IsModified;
            }
        }

        /// <summary>
        /// Determines whether the entry object has been identified 
        /// </summary>
        /// <returns>true if this is a new entry object</returns>
        public override bool IsNew
        {
            // Id 0 means not yet bound to a server entry. Most server operations refuse such
            // objects.
            get { return this.Id == 0; }
        }

        internal bool KeepOldFieldValues { get; set; }

        /// <summary>
        /// Serializes all persistent data for this EntryInfo instance using SerializationInfo as the container for data.
        /// The StreamingContext is present for future functionality, but has no use at this time.
        /// </summary>
        /// <param name="info">SerializationInfo contains all data for this object</param>
        /// <param name="context">StreamingContext</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Id", Id);
            info.AddValue("ParentId", ParentId);
            info.AddValue("Uuid", Uuid);
            info.AddValue("EntryType", this.EntryType);
            info.AddValue("Path", Path);
            info.AddValue("Name", this.name);
            info.AddValue("Etag", this.ETag);
            info.AddValue("CreationTimeUtc", this.CreationTimeUtc);
            info.AddValue("LastModifiedTimeUtc", this.LastModifiedTimeUtc);
            info.AddValue("TemplateName", this.template);
            info.AddValue("VolumeName", this.volume);
            info.AddValue("PageCount", this.pageCount_);
            info.AddValue("RecordFolderId", this.recordFolderId_);
            info.AddValue("Code", this.code_);
            info.AddValue("ElecSize", this.elecSize);
            info.AddValue("ElecExtension", this.elecExtension);
            info.AddValue("ElecDocumentLastModifiedUtc", this.elecLastModified);
            info.AddValue("ElecMime", this.elecMime);
            info.AddValue("ModifiedProperties", this.setProps);
            info.AddValue("Lock", this.entryLock);
            info.AddValue("LockType", this.lockType);
            info.AddValue("IsCheckedOut", this.isCheckedOut);
            info.AddValue("CurrentVersion", this.currentVer);
            info.AddValue("Creator", this.Creator);
            info.AddValue("CheckedOutBy", SerializationUtil.LFSerializeSecurityIdentifier(this.checkedOutBy));
            info.AddValue("OwnerSID", SerializationUtil.LFSerializeSecurityIdentifier(this.lfOwnerSid));
            info.AddValue("Owner", this.owner);
            info.AddValue("FilterExpression", this.filterexpr);
            info.AddValue("AutoVersionChildren", this.autoversionChild);
            info.AddValue("ClassificationLevel", this.seclevel);
            info.AddValue("Comment", this.comment_);
            info.AddValue("Language", this.language_);
            info.AddValue("IsIndexed", this.IsIndexed);
            info.AddValue("InRecordSeries", this.InRecordSeries);
            info.AddValue("InheritFilter", this.inheritfilter_);
            info.AddValue("IsNotIndexable", this.isnotindexable);
            info.AddValue("TargetId", this.targetId);
            info.AddValue("LinkType", this.linktype);
            info.AddValue("KeepOldFieldValues", this.KeepOldFieldValues);
            info.AddValue("IsMigrating", this.IsMigrating);
            info.AddValue("HasAltEdoc", this.HasAltEdoc);
        }

        /// <summary>
        /// Gets the specified field value
        /// </summary>
        /// <param name="fieldName">The field name</param>
        /// <returns>The field value</returns>
        /// <remarks>If the entry has been not identified, an "InvalidOperationException" exception will be thrown; "NoConnectionException", if the object has not connected to a repository account; "ObjectNotFoundException" if "fieldName" does not exist;
        /// "RepositoryException" or "ProtocolException", if the repository server returns errors.
        /// </remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="GetSetFieldValues" lang="CS" />
        /// </example>
        public Object GetFieldValue(String fieldName)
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

            FieldValueCollection fvs = GetFieldValues();

            if (fvs.ContainsField(fieldName))
            {
                return fvs[fieldName];
            }

            throw new ObjectNotFoundException(Resources.EIC_FIELD_NAME_NOT_EXIST);
        }

        /// <summary>
        /// Gets the collection of field values associated with the entry object
        /// </summary>
        /// <returns>FieldValueCollection the field value collection</returns>
        /// <remarks>If the entry has been not identified, an "InvalidOperationException" exception will be thrown; "NoConnectionException", if the object has not connected to a repository account;
        /// "RepositoryException" or "ProtocolException", if the repository server returns errors.
        /// </remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="GetSetFieldValues" lang="CS" />
        /// </example>
        public FieldValueCollection GetFieldValues()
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

            // Field values are fetched once and then served from cache until Refresh or Save marks
            // them stale.
            if (this.updateFieldsValues)
            {
                this.fvs = Entry.GetFieldValueFromServer(GetUri(), Session);
                // A separate copy is kept so that edits to the returned collection do not alter
                // the baseline Save diffs against.
                this.serverFvs = new FieldValueCollection(this.fvs);
                this.updateFieldsValues = false;
            }
            return this.fvs;
        }

        /// <summary>
        /// Gets bad field values accumulated in Save operations
        /// </summary>
        /// <returns>Collection of bad Field Values</returns>
        public ReadOnlyCollection<BadFieldValue> GetBadFieldValues()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Returns an empty list rather than null when no Save has reported errors.
            if (this.badfieldVals == null)
            {
                this.badfieldVals = new List<BadFieldValue>();
            }

            return this.badfieldVals.AsReadOnly();
        }

        /// <summary>
        /// Sets the collection of field values associated with the entry object
        /// </summary>
        /// <param name="fieldValues">A collection of updated field values</param>
        /// <exception cref="Obnevio.RepositoryAccess.RepositoryException">gets a repository error code</exception>
        /// <exception cref="Obnevio.RepositoryAccess.ProtocolException">if the response is not well-formatted according to the LF protocol</exception>
        /// <exception cref="System.ArgumentNullException">if "fieldValues" is null</exception>
        /// <exception cref="System.InvalidOperationException">if the object hasn't referenced to a server object with an entry Id</exception>
        public void SetFieldValues(FieldValueCollection fieldValues)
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

            if (fieldValues == null)
            {
                throw new ArgumentNullException("fieldValues");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Field values may not be set on shortcuts.");
            }

            // The caller's collection is kept by reference. Later edits to it before Save are
            // included.
            this.fvs = fieldValues;
            this.NotePropertyModified(EntryProperties.Field);
            // Prevents a later GetFieldValues from overwriting the unsaved values with the server
            // copy.
            this.updateFieldsValues = false;
            // Errors from a previous Save no longer apply to the new values.
            this.badfieldVals = null;
        }

        /// <summary>
        /// Sets the entry's assigned template
        /// </summary>
        public void SetTemplate(String templateName)
        {
            this.SetTemplate(templateName, false);
        }

        /// <summary>
        /// Sets the entry's assigned template, based on whether old field values should be kept
        /// </summary>
        public void SetTemplate(String templateName, bool keepOldFieldValues)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (templateName == null)
            {
                throw new ArgumentNullException("templateName");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Cannot assign a template to a shortcut.");
            }

            // The ordinal comparison alone treats null and "" as different. The second test also
            // flags a change between an empty template and a non-empty one.
            if (!String.Equals(this.TemplateName, templateName, StringComparison.Ordinal)
                || String.IsNullOrEmpty(this.TemplateName) != String.IsNullOrEmpty(templateName))
            {
                this.NotePropertyModified(EntryProperties.Template);
                this.TemplateName = templateName;
            }
            // KeepOldFieldValues is set even when the template itself is unchanged, and Save reads
            // it during the field diff.
            this.KeepOldFieldValues = keepOldFieldValues;
        }

        /// <summary>
        /// Sets the entry's assigned template, with values of field values
        /// </summary>
        public void SetTemplate(string templateName, FieldValueCollection fieldValues)
        {
            SetTemplate(templateName, fieldValues, false);
        }

        /// <summary>
        /// Sets the entry's assigned template, with values of field values.
        /// Whether keeping old field values is set based on keepOldFieldValues.
        /// </summary>
        public void SetTemplate(string templateName, FieldValueCollection fieldValues, bool keepOldFieldValues)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (fieldValues == null)
            {
                throw new ArgumentNullException("fieldValues");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Field values may not be set on shortcuts.");
            }

            if (templateName == null)
            {
                throw new ArgumentNullException("templateName");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Cannot assign a template to a shortcut.");
            }

            // The template is set before the field values so that both modified bits are present
            // when Save computes the diff.
            this.SetTemplate(templateName, keepOldFieldValues);
            this.SetFieldValues(fieldValues);
        }

        /// <summary>
        /// Removes the entry's assigned template
        /// </summary>
        public void RemoveTemplate()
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

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("UnAssignTemplate");
            }

            // An empty name is how the template is removed. WritePropertiesToXml then sends an
            // empty pset element.
            this.SetTemplate("");
        }

        #region IDisposable Members

        public void Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Releases the lock on both the server and in the session only when this object is
            // identified, connected and holding a lock. Otherwise nothing happens.
            if (!IsNew && IsConnected && IsLocked)
            {
                Entry.Unlock(Id, this.entryLock.LockToken, Session);
                this.RemoveLock();
            }
        }

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Dispose();
        }

        #endregion IDisposable Members

        /// <summary>
        /// Marks the entry object as deleted.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only marks the entry. The server delete happens in Save.
            WillDelete = true;
        }

        /// <summary>
        /// Recreates the property cache, overriding any changes made to the entry object since
        /// the last refresh
        /// </summary>
        /// <param name="keepChanges">if true, preserve entry object property cache changes
        /// made before refresh</param>
        /// <exception cref="ObjectNotFoundException">if the target record doesn't exist or the entry type does no match</exception>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="Refresh" lang="CS" />
        /// </example>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            EntryInfo newInfo;
            HttpUrl path = null;

            // Lookup prefers the Id and falls back to the path. A new object with a path can
            // therefore be refreshed into an identified one.
            if (Id > 0)
            {
                path = this.GetUri();
            }
            else if (!String.IsNullOrEmpty(this.path))
            {
                path = Entry.GetUri(this.path);
            }
            else
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }

            // A depth of -1 is passed for shortcuts and 0 for everything else. The final argument
            // asks the server for a full property load.
            newInfo = Entry.GetFromServer(path, (this.EntryType == EntryType.Shortcut) ? -1 : 0, true, Session);

            // A path lookup can resolve to a different kind of entry than this object. In that
            // case nothing is copied and the call throws.
            if (newInfo.EntryType != this.EntryType)
            {
                throw new ObjectNotFoundException(9001, "Mismatched entry type; the actual type is " + newInfo.EntryType.ToString() + ".");
            }

            // Without keepChanges, local edits and a pending delete are discarded before the
            // server values are copied in, so every guarded property below is overwritten.
            if (keepChanges == false)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }

            // Each guarded property keeps its local edit when its modified bit is still set.
            // Everything after the guarded block is always replaced with server values.
            if (!IsPropertyModified(EntryProperties.ClassificationLevel))
            {
                this.seclevel = newInfo.seclevel;
            }
            if (!IsPropertyModified(EntryProperties.Code))
            {
                this.code_ = newInfo.code_;
            }
            if (!IsPropertyModified(EntryProperties.Comment))
            {
                this.comment_ = newInfo.comment_;
            }
            if (!IsPropertyModified(EntryProperties.Extension))
            {
                this.elecExtension = newInfo.elecExtension;
            }
            if (!IsPropertyModified(EntryProperties.FilterExpression))
            {
                this.filterexpr = newInfo.filterexpr;
            }
            if (!IsPropertyModified(EntryProperties.InheritFilter))
            {
                this.inheritfilter_ = newInfo.inheritfilter_;
            }
            if (!IsPropertyModified(EntryProperties.IsNotIndexable))
            {
                this.isnotindexable = newInfo.isnotindexable;
            }
            if (!IsPropertyModified(EntryProperties.Language))
            {
                this.language_ = newInfo.language_;
            }
            if (!IsPropertyModified(EntryProperties.EdocLastModified))
            {
                this.elecLastModified = newInfo.elecLastModified;
            }
            if (!IsPropertyModified(EntryProperties.Mimetype))
            {
                this.elecMime = newInfo.elecMime;
            }
            if (!IsPropertyModified(EntryProperties.Owner))
            {
                this.owner = newInfo.owner;
                this.lfOwnerSid = newInfo.lfOwnerSid;
            }
            if (!IsPropertyModified(EntryProperties.Template))
            {
                this.template = newInfo.template;
            }
            // Field values are not copied here. The cache is only marked stale, so they are
            // fetched lazily on the next GetFieldValues.
            if (!IsPropertyModified(EntryProperties.Field))
            {
                this.updateFieldsValues = true;
            }
            if (!IsPropertyModified(EntryProperties.AutoVersionChildren))
            {
                this.autoversionChild = newInfo.autoversionChild;
            }

            targetId = newInfo.targetId;
            linktype = newInfo.linktype;
            Id = newInfo.Id;
            ParentId = newInfo.ParentId;
            volume = newInfo.volume;
            Uuid = newInfo.Uuid;
            CreationTimeUtc = newInfo.CreationTimeUtc;
            LastModifiedTimeUtc = newInfo.LastModifiedTimeUtc;
            indexed = newInfo.indexed;
            inRecordSeries = newInfo.inRecordSeries;
            recordFolderId_ = newInfo.recordFolderId_;
            elecSize = newInfo.elecSize;
            Creator = newInfo.Creator;
            checkedOutBy = newInfo.checkedOutBy;
            currentVer = newInfo.currentVer;
            isCheckedOut = newInfo.isCheckedOut;
            pageCount_ = newInfo.pageCount_;
            ETag = newInfo.ETag;
            name = newInfo.name;
            this.path = newInfo.path;
            lockType = newInfo.lockType;
            IsMigrating = newInfo.IsMigrating;
            HasAltEdoc = newInfo.HasAltEdoc;
            // An existing lock follows the entry's new path, for example after a move.
            if (entryLock != null)
            {
                entryLock.Path = this.path;
            }

            // The base refresh runs after this class's state, so it sees the updated Id.
            base.Refresh(keepChanges);
            // The pending flag is cleared only when nothing local survived the refresh.
            if (WillDelete == false && (setProps == 0))
            {
                this.ClearPending();
            }
        }

        /// <summary>
        /// Commits changes to the server
        /// </summary>
        /// <exception cref="InvalidOperationException">gets thrown if the object has not been identified</exception>
        /// <remarks>RepositoryException, if the repository server returns errors according to the Obnevio Repository protocol; 
        /// "ProtocolException", if the HTTP response from the repository server is not well-formatted according to the Obnevio Repository Protocol</remarks>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
            {
                throw new InvalidOperationException();
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // A pending delete takes precedence over every pending property change.
            if (WillDelete)
            {

                Entry.DeleteFromServer(GetUri(), LockToken, false, false, EntryNameOption.None, Session);
                this.RemoveLock();
                // Resetting Id makes IsNew true, which blocks every later server call on this
                // instance.
                this.Id = 0;
            }
            else
            {
                if (IsPropertyModified(EntryProperties.Field))
                {
                    //Ensure we have a local version of server fieldvalue collection
                    if (this.serverFvs == null)
                    {
                        // SetFieldValues can be called without GetFieldValues ever having loaded
                        // the server copy. The diff still needs a baseline, so it is fetched here.
                        this.serverFvs = Entry.GetFieldValueFromServer(this.GetUri(), Session);
                    }
                    //Calculate the diffed Field collection 
                    this.diffedFieldValues = new FieldValueCollection.DiffedFieldValueCollection(this.fvs, this.serverFvs);
                    // The first argument is true only when the template has not changed. The
                    // second tells the diff whether fields absent from the client copy should be
                    // kept on the server instead of removed.
                    this.diffedFieldValues.CalculateDiff(!IsPropertyModified(EntryProperties.Template), this.KeepOldFieldValues);
                    if (!this.diffedFieldValues.IsModified)
                    {
                        // When the diff finds nothing to send, the Field bit is cleared so that a
                        // Save with no other changes skips the server round trip.
                        this.setProps &= ~EntryProperties.Field;
                    }
                    // The server snapshot is dropped once it has been used. The next
                    // GetFieldValues reloads it, so a later diff is never computed against stale
                    // values.
                    this.serverFvs = null;
                }
                // The server is contacted only when at least one property bit remains set.
                if (IsPropertyModified(EntryProperties.All))
                {
                    MultiStatusException status;
                    status = Entry.SaveToServer(this, GetUri(), LockToken, Session);
                    if (status != null)
                    {
                        //gather errors and populate the bad field value list and
                        //throw the errors
                        //** the exception are tied to the fields by implicitly
                        //** assuming that the order of the errors matches the
                        //** order the field values were sent in
                        //** not ideal, but it is what it is
                        if (this.badfieldVals == null)
                        {
                            this.badfieldVals = new List<BadFieldValue>();
                        }
                        else
                        {
                            this.badfieldVals.Clear();
                        }
                        for (int i = 0; i < status.ExtraErrorCount; i++)
                        {
                            InnerExtraException ext = status.GetExtraError(i);
                            // Only errors in the fields namespace become BadFieldValue entries.
                            // Other extra errors are still carried by the thrown exception.
                            if (ext != null && ext.Namespace == "http://obnevio.com/namespaces/cr/fields/")
                            {
                                this.badfieldVals.Add(new BadFieldValue(ext, Session));
                            }
                        }

                        // setProps is left untouched when the save fails, so the same changes are
                        // sent again on a retry.
                        throw status;
                    }
                }
                // Every pending property counts as sent once the server accepts the update.
                this.setProps = 0;  // Clear the entire set 
                // Field values are re-read on next access, because the server may have normalised
                // or dropped some of them.
                this.updateFieldsValues = true;
                base.Save();
            }
            // This runs on both the delete path and the update path.
            ClearPending();
        }

        /// <summary>
        /// Copies entry to the target location <seealso cref="Obnevio.RepositoryAccess.EntryNameOption.None"/>
        /// </summary>
        /// <param name="newPath">new parent folder's path plus an entry name</param>
        /// <returns>Server entry ID</returns>
        /// <remarks>Server entry ID==0 if the operation is asynchronous in the server,</remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CopyTo" lang="CS" />
        /// </example>
        public Int32 CopyTo(String newPath)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CopyTo(newPath, EntryNameOption.None);
        }

        /// <summary>
        /// Copies entry to the target location
        /// </summary>
        /// <param name="newPath">new parent folder's path plus an entry name</param>
        /// <param name="options">configures the operation to define the path</param>
        /// <returns>Server entry ID</returns>
        /// <remarks>Server entry ID==0 if the operation is asynchronous in the server</remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="CopyTo" lang="CS" />
        /// </example>
        public Int32 CopyTo(String newPath, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CopyTo(newPath, "", options);
        }

        /// <summary>
        /// Copies entry to the specified volume under the new location.
        /// </summary>
        /// <param name="newPath">new parent folder's path plus an entry name</param>
        /// <param name="targetVol">target volume name</param>
        /// <param name="options">configures the operation to define the path</param>
        /// <returns>Server entry ID</returns>
        /// <remarks>Server entry ID==0 if the operation is asynchronous in the server</remarks>
        public Int32 CopyTo(String newPath, String targetVol, EntryNameOption options)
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

            // Only absolute repository paths that begin with a backslash are accepted. For
            // example, "\Folder\Doc" is valid.
            if (newPath == null || !newPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "newPath");
            }

            if (!Entry.IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }

            // An empty volume name is allowed. The overloads without a volume pass "".
            if (targetVol == null)
            {
                throw new ArgumentNullException("targetVol");
            }

            int newId = 0;
            // The false argument requests a synchronous copy. newId stays 0 when the server runs
            // the copy asynchronously anyway.
            Entry.SendCopyRequest(GetUri(), Entry.GetUri(newPath), targetVol, options, out newId, false, Session);
            return newId;
        }


        /// <summary>
        /// Asynchsronously copies entry to the target location
        /// </summary>
        /// <param name="newPath">new parent folder's path plus an entry name</param>
        /// <param name="options">configures the operation to define the path</param>
        /// <param name="entryId">Server entry ID. Server entryID==0, if the operation is asynchronous in the server</param>
        /// <returns>LongOperation opbject to monitor the progress of this copy operation. Return null if the copy operation
        /// is executed synchronously in the server</returns>
        public LongOperation CopyToAsync(String newPath, EntryNameOption options, out Int32 entryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return CopyToAsync(newPath, "", options, out entryId);
        }

        /// <summary>
        /// Asychronously copies entry to the specified volume under the new location.
        /// </summary>
        /// <param name="newPath">new parent folder's path plus an entry name</param>
        /// <param name="targetVol">target volume name</param>
        /// <param name="options">configures the operation to define the path</param>
        /// <param name="entryId">Server entry ID</param>
        /// <returns>LongOperation opbject to monitor the progress of this copy operation. Return null if the copy operation
        /// is executed synchronously in the server</returns>
        public LongOperation CopyToAsync(String newPath, String targetVol, EntryNameOption options, out Int32 entryId)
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

            if (newPath == null || !newPath.StartsWith("\\", StringComparison.Ordinal))
            {
                throw new ArgumentException("Entry path is invalid.", "newPath");
            }

            if (!Entry.IsValidEntryName(EntryPath.GetEntryName(newPath)))
            {
                throw new ArgumentException("Entry name is invalid.", "newPath");
            }

            // targetVol is passed through without a null check here, unlike the synchronous
            // overload.
            return Entry.SendCopyRequest(GetUri(), Entry.GetUri(newPath), targetVol, options, out entryId, true, Session);
        }

        /// <summary>
        /// Moves the object to the specified new entry location/path, based on the EntryNameOption.
        /// The path that the object represented prior to the call is no longer valid and
        /// becomes invalid.
        /// </summary>
        /// <param name="newPath">The new path in the repository namespace to move the object to.</param>
        /// <remarks>This is a convenience function that call MoveTo with option EntryNameOption.None.</remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="MoveTo" lang="CS" />
        /// </example>
        public void MoveTo(String newPath)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            MoveTo(newPath, EntryNameOption.None);
        }

        /// <summary>
        /// Moves the object to the specified new entry location/path. The path that the object
        /// represented prior to the call is no longer valid and becomes invalid.
        /// </summary>
        /// <param name="newPath">The new path in the repository namespace to move the object to.</param>
        /// <param name="options">The specified entry name option</param>
        public void MoveTo(String newPath, EntryNameOption options)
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

            // The stored path is the one the server returns, which may differ from newPath when
            // the name options rename the entry.
            this.Path = Entry.SendMoveRequest(this, newPath, false, options, Session);
            this.Name = EntryPath.GetEntryName(this.Path);

            // The server consumes the lock during the move, so only the local and session copies
            // are cleared here.
            this.RemoveLock();  // Clear the used-up lock

            // With Overwrite, the server entry may have a different Id afterwards. The Id is
            // cleared so that Refresh looks the entry up by the new path, and keepChanges=true
            // preserves pending edits.
            if ((options & EntryNameOption.Overwrite) == EntryNameOption.Overwrite)
            {
                Id = 0;
                ParentId = 0;
                Refresh(true);
            }
        }

        /// <summary>
        /// Moves the object to the specified parent folder object.  The entry will retain
        /// its name.
        /// </summary>
        /// <param name="newParent">the new parent folder object</param>
        /// <param name="options">the entry options</param>
        public void MoveTo(FolderInfo newParent, EntryNameOption options)
        {
            Interface.MoveTo(newParent, options);
        }

        void IEntryInfo.MoveTo(IFolderInfo newParent, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // keep the old name.
            Interface.MoveTo(newParent, this.Name, options);
        }

        /// <summary>
        /// Moves the object to the specified parent folder object.  The entry will be given
        /// the new name.
        /// </summary>
        /// <param name="newParent">the new parent folder</param>
        /// <param name="newName">the new name of the entry object</param>
        /// <param name="options">new entry name options</param>
        public void MoveTo(FolderInfo newParent, String newName, EntryNameOption options)
        {
            Interface.MoveTo(newParent, newName, options);
        }

        void IEntryInfo.MoveTo(IFolderInfo newParent, String newName, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (newParent == null)
            {
                throw new ArgumentNullException("newParent");
            }

            if (newParent.IsNew)
            {
                throw new ArgumentException("Parent folder is not found", "newParent");
            }

            if (newName == null)
            {
                throw new ArgumentNullException("newName");
            }

            // The name is normalised before validation, so validity applies to the processed form.
            newName = Entry.PreprocessEntryName(newName);

            if (!Entry.IsValidEntryName(newName))
            {
                throw new ArgumentException("The new entry name is invalid.", "newName");
            }

            String newPath = EntryPath.Make(newParent.Path, newName);
            MoveTo(newPath, options);
        }

        /// <summary>
        /// This is a convenience function that calls RenameTo with options as EntryNameOption.None.
        /// </summary>
        /// <param name="newName">The new name of the object.</param>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="RenameTo" lang="CS" />
        /// </example>
        public void RenameTo(String newName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            RenameTo(newName, EntryNameOption.None);
        }

        /// <summary>
        /// Renames the object and moves it to the new location based on the options.  The
        /// list of fields, security, and comment associated with the object remains
        /// unchanged.  The object's path prior to the call is no longer valid and becomes
        /// invalid.
        /// </summary>
        /// <param name="newName">The new name of the object.</param>
        /// <param name="options">The specified entry name option</param>
        public void RenameTo(String newName, EntryNameOption options)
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

            newName = Entry.PreprocessEntryName(newName);
            if (!Entry.IsValidEntryName(newName))
            {
                throw new ObnevioRepositoryException(9019, new ArgumentException("New name is invalid.", "newName"));
            }

            // A rename keeps the current parent folder and is carried out as a move.
            String newPath = EntryPath.Make(EntryPath.GetFolderPath(this.path), newName);
            MoveTo(newPath, options);
        }

        /// <summary>
        /// Migrates an entire object's (EntryDepth.Zero) pages to the specified volume
        /// </summary>
        /// <param name="volumeName">The name of the volume to migrate to</param>
        /// <remarks>throws InvalidOperationException if is attempted on a <see cref="ShortcutInfo"/></remarks>
        public void MigrateTo(String volumeName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            MigrateTo(volumeName, EntryDepth.Zero);
        }

        /// <summary>
        /// Migrates an entire entry object or its children to the specified volume
        /// </summary>
        /// <param name="volumeName">The name of the volume to migrate to</param>
        /// <param name="depth">the depth of the entries to migrate</param>
        /// <remarks>throws InvalidOperationException if is attempted on a <see cref="ShortcutInfo"/></remarks>
        public void MigrateTo(String volumeName, EntryDepth depth)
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

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException(Resources.ERR9068);
            }

            Entry.SendMigrateRequest(GetUri(), volumeName, LockToken, depth, false, Session);
            // The local volume name changes as soon as the request returns, even for a depth that
            // moves only the children.
            VolumeName = volumeName;
        }

        /// <summary>
        /// Asychronously migrates an entry object or its children to the specified volume
        /// </summary>
        /// <param name="volumeName">The name of the volume to migrate to</param>
        /// <param name="depth">the depth of the entries to migrate</param>
        /// <returns>LongOperation opbject to monitor the progress of the object migration operation.</returns>
        /// <remarks>throws InvalidOperationException if is attempted on a <see cref="ShortcutInfo"/></remarks>
        public LongOperation MigrateToAsync(String volumeName, EntryDepth depth)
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

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException(Resources.ERR9068);
            }

            LongOperation longOperation = Entry.SendMigrateRequest(GetUri(), volumeName, LockToken, depth, true, Session);
            // The volume name is updated before the long operation finishes.
            VolumeName = volumeName;
            return longOperation;
        }

        /// <summary>
        /// Returns a collection of tags assigned to the entry
        /// </summary>
        /// <returns>the collection of entry tags</returns>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="TagMethods" lang="CS" />
        /// </example>
        public EntryTagCollection GetAssignedTags()
        {
            return (EntryTagCollection)Interface.GetAssignedTags();
        }

        IEntryTagCollection IEntryInfo.GetAssignedTags()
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

            return Entry.GetAssignTagByEntry(GetUri(), Session);
        }

        /// <summary>
        /// Assign a tag to the entry
        /// </summary>
        /// <param name="tag">the tag to assign</param>
        /// <param name="comment">the comment to assign to the tag</param>
        public EntryTag AssignTag(TagInfo tag, String comment)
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

            // A tag that has never been saved is rejected the same way as a null tag.
            if ((tag == null) || tag.IsNew)
            {
                throw new ArgumentNullException("tag");
            }

            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Tags may not be assigned to shortcuts.");
            }

            // The returned EntryTag is built on the client from the inputs rather than read back
            // from the server.
            EntryTag entry = new EntryTag();
            entry.Description = tag.Description;
            entry.EntryId = Id;
            entry.TagId = tag.Id;
            entry.IsSecure = tag.IsSecure;
            entry.Comment = comment;

            HttpUrl url = this.GetUri();
            // The tag Id travels as a query parameter on the entry URL.
            url.InsertQuery("tagid", tag.Id);
            Entry.AssignTagByEntry(url, comment, LockToken, entry, Session);
            return entry;
        }


        /// <summary>
        /// Remove an assigned tag from a document to remove an assigned tag from an entry object
        /// </summary>
        /// <param name="tagId">the tag ID attribute in the returned tag collection tag entry</param>
        /// <returns>true if successfull</returns>
        public Boolean UnassignTag(int tagId)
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

            if (tagId < 1)
            {
                throw new ArgumentOutOfRangeException("tagId");
            }

            if (this.EntryType == EntryType.Shortcut)
            {
                throw new InvalidOperationException("Tags may not be removed from shortcuts.");
            }

            HttpUrl url = this.GetUri();
            url.InsertQuery("tagid", tagId);
            // Returns whatever the server call reports. A tagId below 1 never reaches the server.
            return Entry.UnassignTagByEntry(url, LockToken, Session);
        }

        /// <summary>
        /// Gets all the entry links the entry object has
        /// </summary>
        /// <returns>a collection of entry links</returns>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="EntryLinks" lang="CS" />
        /// </example>
        public EntryLinkCollection GetEntryLinks()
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

            return EntryLink.GetEntryLinksByEntry(GetUri(), true, Session);
        }

        /// <summary>
        /// Gets all the entry links the entry object has
        /// </summary>
        /// <param name="ensurePathsLoaded">if true, for each entry link returned, if the source or target path has not
        /// loaded yet, load them by querying the Repository server</param>
        /// <returns>a collection of entry links</returns>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="EntryLinks" lang="CS" />
        /// </example>
        public EntryLinkCollection GetEntryLinks(Boolean ensurePathsLoaded)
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

            return EntryLink.GetEntryLinksByEntry(GetUri(), ensurePathsLoaded, Session);
        }

        /// <summary>
        /// Creates a new entry link between this entry and the target.
        /// </summary>
        /// <param name="target">the entry link target to link to</param>
        /// <param name="linkTypeId">The entry link type ID</param>
        /// <param name="description">the description for the entry link</param>
        /// <returns>the entry link information including the newly generated id of the newly created entry link and target path</returns>
        public EntryLinkInfo CreateLinkTo(EntryInfo target, int linkTypeId, String description)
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

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (target.IsNew)
            {
                throw new ArgumentException("The Target object must reference to an existing target.", "target");
            }

            if (linkTypeId < 1)
            {
                throw new ArgumentOutOfRangeException("linkTypeId");
            }

            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            EntryLinkInfo entryLinkInfo = new EntryLinkInfo();

            entryLinkInfo.SourcePath = this.Path;
            entryLinkInfo.SourceId = this.Id;
            entryLinkInfo.TargetId = target.Id;
            entryLinkInfo.TargetPath = target.Path;
            entryLinkInfo.EntryLinkTypeId = linkTypeId;
            entryLinkInfo.description_ = description;

            return EntryLink.Create(GetUri(), entryLinkInfo, Session);
        }

        /// <summary>
        /// Removes a link between this entry and the target.
        /// </summary>
        /// <param name="targetId">The target entry ID of the entry link to remove</param>
        /// <param name="entryLinkId">The entry link ID of the entry link to remove</param>
        public void RemoveLinkTo(int targetId, int entryLinkId)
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

            EntryLink.SendDeleteRequest(this.Id, entryLinkId, targetId, Session);
        }

        /// <summary>
        /// Gets the collection of shortcuts that point to this entry.
        /// </summary>
        /// <returns>read-only list of shortcut IDs</returns>
        public ReadOnlyCollection<int> GetShortcuts()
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

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Depth 0 limits the PROPFIND to this entry alone.
                request.Headers.Add("Depth", "0");

                // The PROPFIND body must be fully written and closed before the request is sent.
                XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                w.WriteStartElement("D", "propfind", "DAV:");
                w.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
                w.WriteStartElement("prop", "DAV:");
                w.WriteStartElement("shortcuts", "http://obnevio.com/namespaces/cr/");
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.MultiStatus)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    List<int> ids = new List<int>();
                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    // A missing shortcuts element is treated as a malformed response. An element
                    // with no entry children yields an empty list.
                    bool found = r.ReadToFollowing("shortcuts", "http://obnevio.com/namespaces/cr/");
                    if (!found)
                    {
                        r.Close();
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    found = r.ReadToFollowing("entry", "http://obnevio.com/namespaces/cr/");
                    while (found)
                    {
                        // Each entry's tocid attribute is taken as a shortcut Id.
                        ids.Add(XmlConvert.ToInt32(r.GetAttribute("tocid")));
                        found = r.ReadToFollowing("entry", "http://obnevio.com/namespaces/cr/");
                    }

                    r.Close();

                    return ids.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Returns the direct parent folder instance.  For entries whose parent is the root folder,
        /// a zero value folder objecct will be returned.
        /// </summary>
        /// <returns>the parent folder</returns>
        public FolderInfo GetParentFolder()
        {
            return (FolderInfo)Interface.GetParentFolder();
        }

        IFolderInfo IEntryInfo.GetParentFolder()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The root has no parent, so it returns itself. This cast assumes the root object is a
            // FolderInfo.
            if (Path == "\\" || Id == 1)
            {
                return (FolderInfo)this;
            }

            // A known parent Id above the root is looked up directly. Otherwise the parent is
            // resolved from this entry's path.
            if (ParentId > 1)
            {
                return Folder.GetFolderInfo(ParentId, Session);
            }
            EntryPath entryPath = new EntryPath(Path);

            return Folder.GetFolderInfo(entryPath.BasePath, Session);
        }

        /// <summary>
        /// Flags for Index. Values combine, for example Name | Field = 34.
        /// </summary>
        [Flags]
        public enum PropertyTypes
        {
            /// <summary>
            /// index the body of the object
            /// </summary>
            Body = 1,

            /// <summary>
            /// index the name of the object
            /// </summary>
            Name = 2,

            /// <summary>
            /// index the extension of the object
            /// </summary>
            Extension = 4,

            /// <summary>
            /// index the version comments attached to the object
            /// </summary>
            VersionGroupNotes = 8,

            /// <summary>
            /// index the version comments of the current version
            /// </summary>
            VersionComments = 16,

            /// <summary>
            /// index the field values of the object
            /// </summary>
            Field = 32,

            /// <summary>
            /// index the signature comments attached to the object
            /// </summary>
            SignatureComments = 64,

            /// <summary>
            /// index the certificate subject of the signature if the object
            /// has been signatured
            /// </summary>
            SignatureCertSubject = 128,

            /// <summary>
            /// index tag comments attached to the object
            /// </summary>
            TagComments = 256,

            /// <summary>
            /// index the text of all annotations that are not redacting
            /// </summary>
            AnnText = 512,

            /// <summary>
            /// index the annotation comments attached to annotations on the object
            /// </summary>
            AnnComment = 1024,

            /// <summary>
            /// index all properties of the object
            /// </summary>
            All = 524287,
        }

        /// <summary>
        /// Indexes the entry object in the repository index
        /// </summary>
        /// <param name="proptypes">the entry property (<seealso cref="PropertyTypes"/>)</param>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="IndexEntry" lang="CS" />
        /// </example>
        public void Index(PropertyTypes proptypes)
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

            HttpUrl url = new HttpUrl("/+LF/index/entry");
            url.InsertQuery("id", (Int32)Id);
            // The flags are sent as their decimal integer value, for example Body | Name = "3".
            Entry.SendIndexRequest(url, Convert.ToInt32(proptypes).ToString(), Session);
        }

        /// <summary>
        /// Gets all ACLs on the entry object
        /// </summary>
        /// <returns>The security object containing the ACL</returns>
        public EntrySecurity GetAccessControl()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntrySecurity)GetSecurity();
        }

        /// <summary>
        /// Sets the specified security object to the entry object
        /// </summary>
        /// <param name="newSecurity">the security object</param>
        public void SetAccessControl(EntrySecurity newSecurity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.SetSecurity(newSecurity);
        }

        /// <summary>
        /// Gets the principal's effective rights on the entry object
        /// </summary>
        /// <returns>An "EntryRights" instance representing effective rights on the entry object</returns>
        public EntryRights GetEffectiveRights()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntryRights)GetEffectiveMask();
        }

        /// <summary>
        /// Gets the specified user/group's effective rights on the entry object
        /// </summary>
        /// <param name="ident">the user/group name, in the form of "name" or "domain\name"</param>
        /// <returns>An "EntryRights" instance representing effective rights on the entry object</returns>
        public EntryRights GetEffectiveRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntryRights)GetEffectiveMask(ident);
        }

        /// <summary>
        /// Gets the specified user's effective rights on the entry object
        /// </summary>
        /// <param name="lfAcct">the user instance</param>
        /// <returns>An "EntryRights" instance representing effective rights on the entry object</returns>
        public EntryRights GetEffectiveRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntryRights)GetEffectiveMask(lfAcct);
        }

        /// <summary>
        /// Gets the specified user/group's effective rights on the entry object.
        /// The display rights are normalized based on the overall settings.
        /// </summary>
        /// <param name="ident">the user/group's name or SID</param>
        /// <returns>An "EntryRights" instance representing effective rights on the entry object</returns>
        public EntryRights GetAclDisplayRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntryRights)GetAclDisplayMask(ident);
        }

        /// <summary>
        /// Gets the specified user's effective rights on the entry object
        /// The display rights are normalized based on the overall settings.
        /// </summary>
        /// <param name="lfAcct">the user instance</param>
        /// <returns>An "EntryRights" instance representing effective rights on the entry object</returns>
        public EntryRights GetAclDisplayRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return (EntryRights)GetAclDisplayMask(lfAcct);
        }

        #region Lock methods

        /// <summary>
        /// Gets the lock token associated with object which will prove that the client has 
        /// the lock on the object
        /// </summary>
        /// <returns>lock token</returns>
        internal override String GetToken()
        {
            return this.LockToken;
        }

        #endregion  Lock methods

        #region LFS-Specific

        /// <summary>
        /// Cut off the entry 
        /// </summary>
        /// <remarks>
        /// If a folder is cut off, then "ExtendedAttribute.RecordFolderID == this.Id".
        /// If a document is cut off, then the folder to which the document belongs has been cut off.
        /// Documents can only be in records folders, this is the reason for this design.
        /// "ExtendedAttribute.RecordFolderID" will be set to 0 in these 2 cases (folder or document) when "Uncutoff" is called.
        /// Any changes resulting from cutting off folders/documents require the clients to refresh.
        /// This is because the server logic of updating RecordFolderID clientIDs of the affected folders/documents is flexible and the server
        /// won't be able to accurately predict how the new RecordFolderID clientIDs should be set. 
        /// Only "docInfo" and "folderInfo" will be cutoff.
        /// </remarks>
        public void Cutoff()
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

            // A folder can be cut off only when it is its own record folder, meaning
            // recordFolderId_ equals Id. Other entry types pass this check.
            if (EntryType == EntryType.Folder && recordFolderId_ != Id)
            {
                throw new InvalidOperationException("Cutoff operation can't be applied to the regular folder.");
            }
            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCUTOFF";
                // The lock token goes in an If header only when this object holds a lock.
                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    // Only 204 counts as success. Any other status is decoded into an exception.
                    if (response.StatusCode != HttpStatus.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// UnCutoff the entry 
        /// </summary>
        /// <remarks>
        /// For the details on Cutoff, see Cutoff.
        /// The uncutoff request tag has no payload.
        /// RecordFolderID and SerieCode will be set to 0 or float when "Uncutoff" defining record succeeded.
        /// The clients will also need to refresh to obtain the correct RecordFolderID clientIDs for objects below the uncutoff object.
        /// </remarks>
        public void UnCutoff()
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

            // Uncutoff follows the same folder rule as Cutoff.
            if (EntryType == EntryType.Folder && recordFolderId_ != Id)
            {
                throw new InvalidOperationException("Uncutoff operation can't be applied to the regular folder.");
            }
            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFUNCUTOFF";
                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    return;
                }
            }
        }

        #endregion

        #region RM-specific

        /// <summary>
        /// Confirms or denies whether the file was transferred successfully
        /// </summary>
        /// <param name="transferId">transfer ID in which the object is involved</param>
        public void ConfirmTransfer(int transferId)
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

            if (transferId < 1)
            {
                throw new ArgumentOutOfRangeException("transferId");
            }

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFTRANSFER";
                // The transfer Id goes in a header in invariant culture, so it has no group
                // separators.
                request.Headers.Add("X-LF-TransferID", transferId.ToString(CultureInfo.InvariantCulture));
                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// Confirms disposal of the object
        /// </summary>
        public void ConfirmFinalDisposition()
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

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFDISPOSE";
                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates next review date based on a base date
        /// </summary>
        /// <param name="baseDate">the base date</param>
        /// <returns>the next review date of the object</returns>
        public DateTime CalculateNextReviewDate(DateTime baseDate)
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

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCALCREVIEWDATE";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                w.WriteStartElement("LF", "basedate", "http://obnevio.com/namespaces/cr/");
                // Dates are sent in RFC 1123 ("r") format. That format does not convert to UTC, so
                // the caller's Kind is not adjusted.
                w.WriteValue(baseDate.ToString("r", CultureInfo.InvariantCulture));
                w.WriteEndElement();
                w.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!r.ReadToFollowing("reviewdate", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new MalformedDataException();
                    }
                    // AssumeLocal makes the result local when the server text carries no offset.
                    return DateTime.Parse(r.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                }
            }
        }

        /// <summary>
        /// Calculates disposition eligibility date based on a cutoff date
        /// </summary>
        /// <param name="cutoffDate">the cutoff date</param>
        /// <returns>the disposition eligibility date based on a cutoff date</returns>
        public DateTime CalculateDispositionEligibilityDate(DateTime cutoffDate)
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

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCALCDISPELIG";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                w.WriteStartElement("LF", "cutoffdate", "http://obnevio.com/namespaces/cr/");
                w.WriteValue(cutoffDate.ToString("r", CultureInfo.InvariantCulture));
                w.WriteEndElement();
                w.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!r.ReadToFollowing("finalelig", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new MalformedDataException();
                    }
                    return DateTime.Parse(r.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                }
            }
        }

        /// <summary>
        /// Calculates the disposition eligibility date based on the event dates
        /// </summary>
        /// <param name="eventDates">list of event dates</param>
        /// <returns>Calculated disposition eligibility date</returns>
        public DateTime CalculateDispositionEligibilityDate(IEnumerable<KeyValuePair<int, DateTime>> eventDates)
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

            if (eventDates == null)
            {
                throw new ArgumentNullException("eventDates");
            }

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCALCDISPELIG";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                
                XmlWriter w = XmlWriter.Create(request.GetRequestStream()); 
                w.WriteStartElement("LF", "eventtypes", "http://obnevio.com/namespaces/cr/");

                // The emptiness check comes after the loop because an IEnumerable can only be
                // counted by walking it.
                int count = 0;
                foreach (KeyValuePair<int, DateTime> eventDate in eventDates)
                { 
                    w.WriteStartElement("LF", "eventtype", "http://obnevio.com/namespaces/cr/"); 
                    w.WriteAttributeString("eventtypeid", eventDate.Key.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("eventdate", eventDate.Value.ToString("r", CultureInfo.InvariantCulture)); 
                    w.WriteEndElement(); 
                    count++; 
                } 
                // An empty sequence throws before the request is sent.
                if (count == 0)
                {
                    throw new ArgumentException("The eventDates collection cannot be empty.", "eventDates");
                }

                w.WriteEndElement(); 
                w.Close(); 

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!r.ReadToFollowing("finalelig", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new MalformedDataException();
                    }
                    return DateTime.Parse(r.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                }
            }
        }

        /// <summary>
        /// Calculates the transfer dates
        /// </summary>
        /// <param name="cutoffDate">the cutoff date</param>
        /// <returns>An array of calculated transfer dates</returns>
        public TransferDate[] CalculateTransferDates(DateTime cutoffDate)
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

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCALCXFERDATES";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                w.WriteStartElement("LF", "cutoffdate", "http://obnevio.com/namespaces/cr/");
                w.WriteValue(cutoffDate.ToString("r", CultureInfo.InvariantCulture));
                w.WriteEndElement();
                w.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    bool found = r.ReadToFollowing("transfers", "http://obnevio.com/namespaces/cr/");
                    if (!found)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // A missing or empty count attribute is treated as a malformed response.
                    String str = r.GetAttribute("transfer-count");
                    if (String.IsNullOrEmpty(str))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // The array length comes from transfer-count. Slots are filled in document
                    // order, and unfilled slots stay null.
                    TransferDate[] ret = new TransferDate[XmlConvert.ToInt32(str)];
                    int count = 0;
                    found = r.ReadToFollowing("transfer", "http://obnevio.com/namespaces/cr/");
                    while (found)
                    {
                        ret[count] = new TransferDate();
                        ret[count].TransferId = XmlConvert.ToInt32(r.GetAttribute("id"));
                        ret[count].TransferNumber = XmlConvert.ToInt32(r.GetAttribute("transfernum"));
                        // Transfer dates are parsed with AssumeLocal, like the other calculated
                        // dates.
                        ret[count].Date = DateTime.Parse(r.GetAttribute("transferdate"),
                            CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                        found = r.ReadToFollowing("transfer", "http://obnevio.com/namespaces/cr/");

                        count++;
                    }

                    return ret;
                }
            }
        }

        /// <summary>
        /// Calculates the transfer dates
        /// </summary>
        /// <param name="eventDates">A list of event date instances contain the Event ID & date pairs used in the calculation</param>
        /// <returns>An array of calculated transfer dates</returns>
        public TransferDate[] CalculateTransferDates(IEnumerable<KeyValuePair<int, DateTime>> eventDates)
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

            if (eventDates == null)
            {
                throw new ArgumentNullException("eventDates");
            }

            using (var request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "XLFCALCXFERDATES";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                if (!String.IsNullOrEmpty(LockToken))
                {
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }
                XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                w.WriteStartElement("LF", "eventtypes", "http://obnevio.com/namespaces/cr/");

                int count = 0;
                foreach (KeyValuePair<int, DateTime> eventDate in eventDates)
                {
                    w.WriteStartElement("LF", "eventtype", "http://obnevio.com/namespaces/cr/");
                    w.WriteAttributeString("eventtypeid", eventDate.Key.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("eventdate", eventDate.Value.ToString("r", CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                    count++;
                }
                if (count == 0)
                {
                    throw new ArgumentException("The eventDates collection cannot be empty.", "eventDates");
                }

                w.WriteEndElement();
                w.Close();

                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != HttpStatus.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                    bool found = r.ReadToFollowing("transfers", "http://obnevio.com/namespaces/cr/");
                    if (!found)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    String str = r.GetAttribute("transfer-count");
                    if (String.IsNullOrEmpty(str))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // This parse follows the same rules as the cutoff-date overload.
                    TransferDate[] ret = new TransferDate[XmlConvert.ToInt32(str)];
                    count = 0;
                    found = r.ReadToFollowing("transfer", "http://obnevio.com/namespaces/cr/");
                    while (found)
                    {
                        ret[count] = new TransferDate();
                        ret[count].TransferId = XmlConvert.ToInt32(r.GetAttribute("id"));
                        ret[count].TransferNumber = XmlConvert.ToInt32(r.GetAttribute("transfernum"));
                        ret[count].Date = DateTime.Parse(r.GetAttribute("transferdate"),
                            CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                        found = r.ReadToFollowing("transfer", "http://obnevio.com/namespaces/cr/");

                        count++;
                    }

                    return ret;
                }
            }
        }

        /// <summary>
        /// Calculates the transfer eligibility date for the specified transfer
        /// </summary>
        /// <param name="transferId">The ID of the transfer to calculate the date for</param>
        /// <returns>A DateTime instance containing the transfer eligibility date</returns>
        public DateTime CalculateTransferEligibility(int transferId)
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

            if (transferId < 1)
            {
                throw new ArgumentOutOfRangeException("transferId");
            }

            HttpUrl url = new HttpUrl("/+LF/xferelig");
            url.InsertQuery("entryID", (int)this.Id);
            url.InsertQuery("xferID", transferId);

            using (var request = SessionHelper.CreateRequest(Session, url))
            {
                request.Method = "GET";
                using (var response = SessionHelper.SendRequest(Session, request))
                {
                    // Success is 204 with no body. The result comes only from the
                    // X-LF-EligibilityDate header.
                    if (response.StatusCode != HttpStatus.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    String str = response.GetResponseHeader("X-LF-EligibilityDate");
                    if (String.IsNullOrEmpty(str))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // The header must have exactly three dash-separated numeric parts in year,
                    // month, day order. Any other shape is rejected.
                    String[] parts = str.Split('-');    // YYYY-MM-DD
                    if (parts.Length != 3)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // The result has DateTimeKind.Unspecified and a midnight time. An out-of-range
                    // month or day throws from the DateTime constructor.
                    return new DateTime(
                        Int32.Parse(parts[0], CultureInfo.InvariantCulture),    // Year
                        Int32.Parse(parts[1], CultureInfo.InvariantCulture),    // Month
                        Int32.Parse(parts[2], CultureInfo.InvariantCulture));   // Day
                }
            }
        }
        #endregion

        #region Lock

        /// <summary>
        /// Gets the lock owned by this object
        /// </summary>
        public EntryLock EntryLock
        {
            get { return this.entryLock; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the object owns a lock
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return this.EntryLock != null;
            }
        }

        /// <summary>
        /// Locks the entire object for exclusive reading and writing access
        /// </summary>
        /// <param name="duration">duration of lock in seconds, or infinite if zero</param>
        /// <param name="type">lock type</param>
        /// <param name="comment">lock comment</param>
        /// <param name="extent">the extent of the lock</param>
        /// <remarks>Any top-level <see cref="IObnevioDocument">document</see> or 
        /// <see cref="IFolder">folder</see> object may be locked. Reference 
        /// <see cref="EntryLock"/> to see how locking works.
        /// </remarks>
        public virtual void Lock(LockType type, TimeSpan? duration = null, String comment = null, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")] LockExtent extent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException("New objects don't support this operation.");
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            // A partial extent is rejected whenever the numeric value of EntryType is zero or
            // more.
            if (EntryType >= 0 && extent != LockExtent.All)
            {
                throw new ArgumentException("Can not lock portion on folder type", "extent");
            }

            // An existing lock is reused, so the duration argument applies only when a new
            // EntryLock is created.
            EntryLock tempEntryLock = this.EntryLock;
            if (tempEntryLock == null)
            {
                tempEntryLock = new EntryLock(this.Id, this.Path, duration, extent, Session);
            }
            // A null comment leaves any existing lock comment unchanged.
            if (comment != null)
            {
                tempEntryLock.Comment = comment;
            }
            tempEntryLock.Lock(type, extent);
            // The lock is stored only after the server accepts it, so a failed Lock leaves the
            // previous state.
            this.entryLock = tempEntryLock;
            // Locks taken through this object are marked Temporary. ForgetLock and RemoveLock
            // reset only that kind.
            this.lockType = LockTypeColumn.Temporary;
        }

        /// <summary>
        /// Locks the entire object for exclusive reading and writing access, and compares the etag of that object with the ETag 
        /// returned by the LfsEngine
        /// </summary>
        /// <param name="type">lock type</param>
        /// <param name="duration">duration of lock in seconds, or infinite if zero</param>
        /// <param name="comment">lock comment</param>
        /// <param name="extent">the extent of the lock</param>
        public void LockWithCheck(LockType type, TimeSpan? duration = null, String comment = null, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")] LockExtent extent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException("New objects don't support this operation.");
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            if (EntryType >= 0 && extent != LockExtent.All)
            {
                throw new ArgumentException("Can not lock portion on folder type", "extent");
            }

            EntryLock tempEntryLock = this.EntryLock;
            if (tempEntryLock == null)
            {
                tempEntryLock = new EntryLock(this.Id, this.Path, duration, extent, Session);
            }
            if (comment != null)
            {
                tempEntryLock.Comment = comment;
            }
            // The current ETag is passed so that the server can refuse the lock if the entry
            // changed since it was loaded.
            tempEntryLock.LockWithCheck(type, extent, this.ETag);
            this.entryLock = tempEntryLock;
            this.lockType = LockTypeColumn.Temporary;
        }

        /// <summary>
        /// Removes any lock owned by this object from the object and deletes the lock.
        /// The lock will be persistent locks until explicitly removed.
        /// </summary>
        public virtual void Unlock()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The server unlock is skipped when no token is held, but local state is cleared
            // either way.
            if (!string.IsNullOrEmpty(LockToken))
            {
                Entry.Unlock(Id, LockToken, Session);
            }
            RemoveLock();
        }

        /// <summary>
        /// Returns the lock token that allows changes in the underlying object if 
        /// locked
        /// </summary>
        public virtual String LockToken
        {
            get
            {
                if (this.EntryLock != null)
                {
                    return this.entryLock.LockToken;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the extent of the lock, if any
        /// </summary>
        public virtual LockExtent LockedExtent
        {
            get
            {
                if (this.EntryLock != null)
                {
                    return this.entryLock.Extent;
                }
                return LockExtent.None;
            }
        }

        /// <summary>
        /// Put the specified lock token to the object, thus granting the permission to change the object content
        /// </summary>
        /// <param name="lockToken">the lock token returned from the LFS server lock method</param>
        /// <param name="type">the lock type</param>
        /// <param name="extent">the extent of the lock</param>
        /// <remarks>"extent" is not a setter property of "EntryLock", it is ignored unless the operation is to "ImbueLock". It is supported to avoid (1) During Save
        /// operation, the "edoc" is locked to be copied to the LFS server; (2) The lock information to be "ImbueLock"
        /// to the object so that Save operation will re-use the same lock token </remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="Locking" lang="CS" />
        /// </example>
        public void ImbueLock(String lockToken, LockType type, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly")] LockExtent extent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A null or empty token drops any held lock instead of imbuing one.
            if (string.IsNullOrEmpty(lockToken))
            {
                this.RemoveLock();
                return;
            }

            EntryLock tempEntryLock = this.EntryLock;
            if (tempEntryLock == null)
            {
                // The lock is built from the given token without contacting the server.
                tempEntryLock = new EntryLock(Id, Path, lockToken, type, extent, null, Session);
            }
            else
            {
                // An already held lock is never silently replaced.
                throw new InvalidOperationException("Cannot imbue lock if the object already owns a lock.");
            }

            this.entryLock = tempEntryLock;
            this.lockType = LockTypeColumn.Temporary;
        }

        /// <summary>
        /// Look in the session's lock cache for a lock on this entry, and populates
        /// the entry object with the lock if one is found
        /// </summary>
        public void TryAutoImbue()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // An existing lock always wins over the session cache.
            if (this.EntryLock != null)
            {
                return;
            }

            // The field may stay null when the session cache has no lock for this Id.
            this.entryLock = SessionHelper.GetLockForId(Session, Id);
        }


        /// <summary>
        /// Forgets the lock on "this" object so that the lock should not be inherited by the future operation 
        /// (the operation only happens to know the lock holding)
        /// </summary>
        /// <remarks>If this "EntryInfo" object does not hold a lock, this method does nothing.
        /// </remarks>
        /// <example>
        /// <code source="docExamples/EntryInfo.cs" region="Locking" lang="CS" />
        /// </example>
        public void ForgetLock()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.entryLock = null;
            // Unlike RemoveLock, the session lock cache is left untouched.
            if (this.lockType == LockTypeColumn.Temporary)
            {
                this.lockType = LockTypeColumn.None;
            }
        }

        #endregion

        public void SetGeographyData(EntryGeography data)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
                throw new InvalidOperationException("New objects don't support this operation.");
            if (!IsConnected)
                throw new NoConnectionException();

            HttpUrl url = Entry.GetUri(Id);
            MultiStatusException status;
            // Passing null data sends nulls, which clears the geography on the server.
            if (data != null)
                status = Entry.SetGeographyData(url, LockToken, data.GeoObject, data.Text, Session);
            else
                status = Entry.SetGeographyData(url, LockToken, (byte[])null, (string)null, Session);

            // Setting geography is not a deferred property. It is applied immediately and failures
            // surface as MultiStatusException.
            if (status != null)
            {
                throw status;
            }
        }

        #endregion public methods

        /// <summary>
        /// subfunction of CollectionHelper.PrepareReportXml
        /// </summary>
        /// <param name="writer">response to be written</param>
        /// <param name="isFollow">follow shortcut flag</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        internal static void PrepareReportXml(XmlWriter writer, Boolean isFollow)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            writer.WriteStartElement("LF", "browse", "http://obnevio.com/namespaces/cr/");
            writer.WriteStartElement("LF", "columns", "http://obnevio.com/namespaces/cr/");
            writer.WriteElementString("LF", "column_id", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_name", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_path", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_parentid", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_entrytype", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_linktype", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_modified", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_created", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_uuid", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_isindexed", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_inrecordseries", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_volume", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_propset", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_record_folder_id", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_series_code", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_extension", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_elecsize", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_mimetype", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_filterexpr", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_inheritfilter", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_language", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_classlevel", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_etag", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_linkto", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_creator_name", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_notindexable", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_owner_name", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_owner_sid", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_comment", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_lock_type", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_checked_out_by_sid", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_maxrev", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_forcedvercontrol", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_checked_out", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_numpages", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_edoclastmod", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_ismigrating", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteElementString("LF", "column_hasaltedoc", "http://obnevio.com/namespaces/cr/", null);
            writer.WriteEndElement();

            // Depth 0 restricts the report to the requested entry itself.
            writer.WriteElementString("depth", "http://obnevio.com/namespaces/cr/", "0");
            // The server takes booleans as "T" or "F".
            writer.WriteElementString("followshortcut", "http://obnevio.com/namespaces/cr/", isFollow ? "T" : "F");
            writer.WriteEndElement();
        }

        /// <summary>
        /// set up this object with values given by the query results
        /// </summary>
        /// <param name="result">the query results</param>
        /// <param name="info">the EntryInfo instance created from the results</param>
        /// <param name="session"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        internal static void FromReportValues(ColumnValue[] result, ref EntryInfo info, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            int id = 0;
            String queryName = null, queryPath = null;
            int parentID = 0;
            Guid uuid = new Guid();
            EntryType entrytype = EntryType.Folder;
            EntryType linktype = EntryType.Folder;
            DateTime modDate = DateTime.MinValue;
            DateTime createDate = DateTime.MinValue;
            DateTime edocModDate = DateTime.MinValue;
            String template = "";
            String volume = "";
            Boolean isIndexed = false;
            Boolean isNotIndexable = false;
            Boolean inRecordSeries = false;
            Boolean inheritFilter = false;
            Boolean isCheckedOut = false;
            Boolean forcedvercontrol = false;
            Boolean ismigrating = false;
            Boolean hasaltedoc = false;
            int recordFolderID = 0;
            int linkTo = 0;
            int seclevel = 0;
            int currentRevNum = 0;
            int numpages = 0;
            String seriesCode = null;
            Int64 edocSize = 0;
            String ext = "";
            String owner = "";
            String filterexpr = "";
            String language = "";
            String creator = "";
            String comment = "";
            String mimetype = "";
            Int64 etag_token = -1;
            LFSecurityIdentifier ownerSid = null;
            LFSecurityIdentifier checkoutSid = null;
            LockTypeColumn locktype = LockTypeColumn.None;
            for (int i = 0; i < result.Length; i++)
            {
                // Null column values are skipped, so the locals keep their defaults.
                if (result[i].value == null) continue;
                switch (result[i].id)
                {
                    // These columns are consumed without effect. Leaving them here keeps them out
                    // of the default branch.
                    case ColumnID.Flags://This shall not be in the result, as it is only used at the server side						
                    case ColumnID.TemplateId:
                    case ColumnID.VolumeId:
                    case ColumnID.FeatureRights:
                    case ColumnID.AccessRights:
                    case ColumnID.HasChildFolders:
                    case ColumnID.CutoffCycle:
                    case ColumnID.ReviewCycle:
                    case ColumnID.CreatorSid:
                    case ColumnID.HighestPage:
                    case ColumnID.Color:
                    case ColumnID.LockOwnerSid:
                    case ColumnID.PLockOwnerName:
                    case ColumnID.LockOwnerName:
                    case ColumnID.FilingDate:
                    case ColumnID.FinalDispostionDate:
                    case ColumnID.ModifierSid:
                    case ColumnID.ModifierName:
                    case ColumnID.TotalDocSize:
                    case ColumnID.RelevanceRanking:
                    case ColumnID.IsVersioned:
                    case ColumnID.CheckedOutByName:
                    case ColumnID.ClassificationLevelName:
                    case ColumnID.InClosedFolder:
                        //**** these columns are not of use for us right now
                        //**** as we get the unused columns, let's just explicitly
                        //**** ignore them here as if we were counting a deck of cards
                        break;

                    case ColumnID.Id:
                        id = (Int32)result[i].value;
                        break;

                    case ColumnID.Name:
                        queryName = result[i].value.ToString();
                        break;

                    case ColumnID.Path:
                        queryPath = result[i].value.ToString();
                        break;

                    case ColumnID.ParentId:
                        parentID = (Int32)result[i].value;
                        break;

                    case ColumnID.Uuid:
                        uuid = (Guid)result[i].value;
                        break;

                    case ColumnID.EntryType:
                        entrytype = (EntryType)result[i].value;
                        break;

                    case ColumnID.LinkType:
                        linktype = (EntryType)result[i].value;
                        break;

                    case ColumnID.CreatedDate:
                        createDate = (DateTime)result[i].value;
                        break;

                    case ColumnID.LastModifiedDate:
                        modDate = (DateTime)result[i].value;
                        break;

                    case ColumnID.TemplateName:
                        template = result[i].value.ToString();
                        break;

                    case ColumnID.VolumeName:
                        volume = result[i].value.ToString();
                        break;

                    case ColumnID.IsIndexed:
                        isIndexed = (Boolean)result[i].value;
                        break;

                    case ColumnID.InRecordSeries:
                        inRecordSeries = (Boolean)result[i].value;
                        break;

                    case ColumnID.RecordFolderId:
                        recordFolderID = (Int32)result[i].value;
                        break;

                    case ColumnID.SeriesCode:
                        seriesCode = (String)result[i].value;
                        break;

                    case ColumnID.ElecFileSize:
                        edocSize = (Int64)result[i].value;
                        break;

                    case ColumnID.Extension:
                        ext = result[i].value.ToString();
                        break;

                    case ColumnID.MimeType:
                        mimetype = result[i].value.ToString();
                        break;

                    case ColumnID.FilterExpression:
                        // Filter columns are dropped unless the session has the FilterExpressions
                        // privilege, so filterexpr stays "".
                        if ((session.Privileges & Privileges.FilterExpressions) != Privileges.FilterExpressions) continue;
                        filterexpr = result[i].value.ToString();
                        break;

                    case ColumnID.InheritFilter:
                        // The InheritFilter value is also ignored when it is not a Boolean.
                        if (!(result[i].value is Boolean) || (session.Privileges & Privileges.FilterExpressions) != Privileges.FilterExpressions)
                            continue;
                        inheritFilter = (Boolean)result[i].value;
                        break;

                    case ColumnID.Language:
                        language = result[i].value.ToString();
                        break;

                    case ColumnID.LinkTo:
                        linkTo = (Int32)result[i].value;
                        break;

                    case ColumnID.CreatorName:
                        creator = (String)result[i].value;
                        break;

                    case ColumnID.OwnerName:
                        owner = (String)result[i].value;
                        break;

                    case ColumnID.OwnerSid:
                        {
                            byte[] binarySid = null;
                            // A SID column that is not a non-empty byte array leaves the SID null.
                            // LFOwnerSid later substitutes its default.
                            if (!(result[i].value is byte[]))
                                continue;
                            binarySid = (byte[])result[i].value;
                            // Check for "NULL" Entry
                            if (binarySid == null || binarySid.Length == 0)
                                continue;
                            ownerSid = new LFSecurityIdentifier(binarySid, 0);
                        }
                        break;

                    case ColumnID.Comment:
                        comment = (String)result[i].value;
                        break;

                    case ColumnID.IsNotIndexable:
                        isNotIndexable = (Boolean)result[i].value;
                        break;

                    case ColumnID.ClassificationLevel:
                        seclevel = result[i].value == null ? 0 : (int)result[i].value;
                        break;

                    case ColumnID.LockType:
                        locktype = (LockTypeColumn)((Int32)result[i].value);
                        break;

                    case ColumnID.CheckedOutBySid:
                        {
                            byte[] binarySid = null;
                            if (!(result[i].value is byte[]))
                                continue;
                            binarySid = (byte[])result[i].value;
                            // Check for "NULL" Entry
                            if (binarySid == null || binarySid.Length == 0)
                                continue;
                            checkoutSid = new LFSecurityIdentifier(binarySid, 0);
                        }
                        break;

                    case ColumnID.PageCount:
                        numpages = (Int32)result[i].value;
                        break;

                    case ColumnID.LatestRevision:
                        currentRevNum = (Int32)result[i].value;
                        break;

                    case ColumnID.IsCheckedOut:
                        isCheckedOut = (Boolean)result[i].value;
                        break;

                    case ColumnID.ETag:
                        etag_token = (Int64)result[i].value;
                        break;

                    case ColumnID.ForcedChildrenVersion:
                        forcedvercontrol = (Boolean)result[i].value;
                        break;

                    case ColumnID.EdocLastModified:
                        edocModDate = (DateTime)result[i].value;
                        break;

                    case ColumnID.IsMigrating:
                        ismigrating = (Boolean)result[i].value;
                        break;

                    case ColumnID.HasAltEdoc:
                        // Convert.ToBoolean accepts the column as a Boolean or a numeric value.
                        hasaltedoc = Convert.ToBoolean(result[i].value);
                        break;

                    default:
                        //unknown column; ignore it.
                        break;
                }
            }

            switch (entrytype)
            {
                case EntryType.Folder:
                    info = new FolderInfo(session);
                    break;
                case EntryType.Shortcut:
                    info = new ShortcutInfo(session);
                    break;
                case EntryType.RecordSeries:
                    info = new RecordSeriesInfo(session);
                    break;
                // Unknown and document types both become DocumentInfo. The actual type is stored
                // so that Refresh's type check still matches.
                default:
                    info = new DocumentInfo(session);
                    info.EntryType = entrytype;
                    break;
            }

            info.mySession = session;
            info.targetId = linkTo;
            info.Id = id;
            info.TemplateName = template;
            info.VolumeName = volume;
            info.ParentId = parentID;
            info.Uuid = uuid;
            info.CreationTimeUtc = createDate;
            info.LastModifiedTimeUtc = modDate;
            info.IsIndexed = isIndexed;
            info.InRecordSeries = inRecordSeries;
            info.recordFolderId_ = recordFolderID;
            info.code_ = seriesCode;
            info.elecLastModified = edocModDate;
            info.elecMime = mimetype;
            info.elecExtension = ext;
            info.elecSize = edocSize;
            info.inheritfilter_ = inheritFilter;
            info.filterexpr = filterexpr;
            info.language_ = language;
            info.Creator = creator;
            info.owner = owner;
            info.lfOwnerSid = ownerSid;
            info.isnotindexable = isNotIndexable;
            info.comment_ = comment;
            info.linktype = linktype;
            info.seclevel = seclevel;
            info.checkedOutBy = checkoutSid;
            info.currentVer = currentRevNum;
            info.isCheckedOut = isCheckedOut;
            info.elecSize = edocSize;
            info.lockType = locktype;
            info.pageCount_ = numpages;
            // -1 means no ETag column was returned, and ETag stays null.
            info.ETag = etag_token == -1 ? null : etag_token.ToString(CultureInfo.InvariantCulture);
            info.autoversionChild = forcedvercontrol;
            info.IsMigrating = ismigrating;
            info.HasAltEdoc = hasaltedoc;

            // Id 1 is the root, whose path is a single backslash with an empty name. Every other
            // entry's path is its folder path joined with its name.
            if (info.Id == 1)
            {
                info.Path = "\\";
                info.Name = "";
            }
            else
            {
                info.Name = queryName;
                info.Path = EntryPath.Make(queryPath, queryName);
            }
        }

        /// <summary>
        /// write entry properties to XML
        /// </summary>
        /// <param name="writer">XML request writer</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        internal void WritePropertiesToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The DAV set section carries only properties whose modified bit is set. An update
            // with nothing flagged still sends empty set and remove sections.
            writer.WriteStartElement("D", "propertyupdate", "DAV:");
            writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("xmlns", "F", null, "http://obnevio.com/namespaces/cr/fields/");

            //======== set ==========
            writer.WriteStartElement("set", "DAV:");
            writer.WriteStartElement("prop", "DAV:");

            //Sends electronic document information, such as file extension, size, and last modification time.
            if (IsPropertyModified(EntryProperties.Extension))
            {
                writer.WriteElementString("extension", "http://obnevio.com/namespaces/cr/", this.elecExtension);
            }

            if (IsPropertyModified(EntryProperties.Mimetype))
            {
                writer.WriteElementString("edocmime", "http://obnevio.com/namespaces/cr/", this.elecMime);
            }

            if (IsPropertyModified(EntryProperties.EdocLastModified))
            {
                //write both the legacy and new property
                String tempStr = elecLastModified.ToString("r", CultureInfo.InvariantCulture);//legacy
                writer.WriteElementString("edoclastmod", "http://obnevio.com/namespaces/cr/", tempStr);
                //older servers do not have this new property; only write it to servers of version 1030 or later
                if ((int)SessionHelper.GetLFVersion(this.Session) >= 1030)
                {
                    // Sub-second precision is sent as nanoseconds derived from milliseconds only.
                    // For example, 250 ms is sent as 250000000, and ticks below one millisecond
                    // are lost.
                    writer.WriteElementString("edoclastmodnanotime", "http://obnevio.com/namespaces/cr/", XmlConvert.ToString(elecLastModified.Millisecond * 1000000));
                }
            }

            if (IsPropertyModified(EntryProperties.Comment))
            {
                writer.WriteElementString("comment", "DAV:", this.comment_);
            }

            if (IsPropertyModified(EntryProperties.Language))
            {
                writer.WriteElementString("language", "http://obnevio.com/namespaces/cr/", this.language_);
            }

            if (IsPropertyModified(EntryProperties.ClassificationLevel))
            {
                writer.WriteElementString("levelnum", "http://obnevio.com/namespaces/cr/",
                                                XmlConvert.ToString(seclevel));
            }

            if (IsPropertyModified(EntryProperties.IsNotIndexable))
            {
                writer.WriteElementString("isnotindexable", "http://obnevio.com/namespaces/cr/", this.IsNotIndexable ? "T" : "F");
            }

            if (IsPropertyModified(EntryProperties.Template))
            {
                writer.WriteElementString("pset", "http://obnevio.com/namespaces/cr/", this.TemplateName);
            }

            if (IsPropertyModified(EntryProperties.Owner))
            {
                // The owner is sent as a server-relative SID URL built from LFOwnerSid, so an
                // unset owner falls back to the lazily created default SID.
                String source = ProtocolUtil.GetServerHref(Session) + "/sid/" + LFOwnerSid.Value;
                // The owner must be encoded as a <D:href> element, NOT an
                // <LF:owner> element!
                writer.WriteStartElement("D", "owner", "DAV:");
                writer.WriteElementString("D", "href", "DAV:", source);
                writer.WriteEndElement();
            }

            // diffedFieldValues is set only inside Save. If this method runs without it, field
            // changes are left out rather than sent in full.
            if (IsPropertyModified(EntryProperties.Field) && this.diffedFieldValues != null)
            {
                this.diffedFieldValues.ToXml(writer);
            }

            if (IsPropertyModified(EntryProperties.Code))
            {
                writer.WriteElementString("code", "http://obnevio.com/namespaces/cr/", this.code_);
            }

            // Either flag causes both the expression and the inheritfilter attribute to be
            // written, because the server takes them as one element.
            if (IsPropertyModified(EntryProperties.FilterExpression | EntryProperties.InheritFilter))
            {
                writer.WriteStartElement("LF", "filterexpr", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("inheritfilter", this.inheritfilter_ ? "T" : "F");
                writer.WriteString(this.filterexpr);
                writer.WriteEndElement();
            }

            if (IsPropertyModified(EntryProperties.AutoVersionChildren))
            {
                writer.WriteElementString("LF", "forcedvercontrol", "http://obnevio.com/namespaces/cr/",
                                                this.autoversionChild ? "T" : "F");
            }

            writer.WriteEndElement();//prop
            writer.WriteEndElement();//set

            //========= remove ==============
            writer.WriteStartElement("remove", "DAV:");
            writer.WriteStartElement("prop", "DAV:");

            // Fields removed by the diff go in the DAV remove section. The set section above
            // carries only added or changed values.
            if (IsPropertyModified(EntryProperties.Field) && this.diffedFieldValues != null)
            {
                this.diffedFieldValues.RemovedToXml(writer);
            }

            writer.WriteEndElement();//prop
            writer.WriteEndElement();//remove

            writer.WriteEndElement();//propertyUpdate
        }

        /// <summary>
        /// Removes the lock on the server based on the lock token
        /// </summary>
        internal void RemoveLock()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only the session cache entry and the local fields are cleared here. No unlock
            // request is sent.
            SessionHelper.RemoveEntryLock(Session, Id);
            entryLock = null;
            // Persistent lock types from the server are kept.
            if (lockType == LockTypeColumn.Temporary) lockType = LockTypeColumn.None;
        }

        internal HttpUrl GetUri()
        {
            if (Id > 0)
            {
                // The URL always uses the Id, so a path-only object cannot use it and throws.
                return Entry.GetUri(Id, 0);
            }

            throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
        }

        internal HttpUrl GetPlockUri()
        {
            if (Id > 0)
            {
                HttpUrl url = new HttpUrl("/+LF/plock");
                url.AddPathComponent(Id);
                // The return=all query asks for the full persistent-lock data for this Id.
                url.InsertQuery("return", "all");
                return url;
            }

            throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
        }

        /// <summary>
        /// "CreateNewAcl" add a new acl container on the "this" object
        /// </summary>
        /// <returns>the new security object</returns>
        internal override ObnevioObjectSecurity CreateNewSecurity()
        {
            return new EntrySecurity();
        }

        /// <summary>
        /// Gets the Uri associated with the "All Entries ACL"
        /// </summary>
        /// <returns>Entry uri</returns>
        internal override HttpUrl GetSecurityUri()
        {
            return GetUri();
        }

        /// <summary>
        /// Note that a certain property has been modified, so it will be written upon a call to
        /// <c>Save</c>.
        /// </summary>
        /// <param name="prop"> </param>
        internal void NotePropertyModified(EntryProperties prop)
        {
            // Each setter records its bit and marks the object pending. Save sends only flagged
            // properties.
            this.setProps |= prop;
            SetPending();
        }

        /// <summary>
        /// Checks whether a certain property has been modified since the last call to
        /// <c>Save</c>.
        /// </summary>
        /// <param name="prop">The field to check whether it has been modified since
        /// the last call to <c>Save</c>. </param>
        /// <returns>true if the specified field has been modified since the last call
        /// to <c>Save</c>.</returns>
        private bool IsPropertyModified(EntryProperties prop)
        {
            // True when any bit of prop is set. The combined flags at the filter element depend on
            // this.
            return (setProps & prop) != 0;
        }

        [Flags]
        internal enum EntryProperties : long
        {
            Mimetype = 0x0001,
            Extension = 0x0002,
            Field = 0x0004,
            Template = 0x0008,
            Code = 0x0010,
            Comment = 0x0020,
            FilterExpression = 0x0040,
            InheritFilter = 0x0080,
            Language = 0x0200,
            IsNotIndexable = 0x0400,
            Owner = 0x0800,
            ClassificationLevel = 0x1000,
            AutoVersionChildren = 0x2000,
            EdocLastModified = 0x4000,
            /// <summary>
            /// All is 0x7FFF, bits 0 through 14. Bit 0x0100 is not assigned to any property.
            /// </summary>
            // Properties a record series changes when it is made from a folder.
            EntryType = 0x8000,
            ParentId = 0x10000,
            All = 0x7FFF,
        }

        /// <summary>
        /// Stored numerically in reports. 0 means no lock, 1 means a lock held through this object,
        /// and 2 means persistent.
        /// </summary>
        internal enum LockTypeColumn
        {
            None = 0,
            Temporary = 1,
            Persistent = 2
        }
    }
}
