using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;
using Obnevio.RepositoryAccess.Records;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This type is a folder entry that tracks changed properties in setProps, so later saves send
    /// only what was changed.
    /// </summary>
    [Serializable]
    public class FolderInfo : EntryInfo, ISerializable, IFolderInfo
    {
        private IFolderInfo Interface
        {
            get { return this; }
        }

        /// <summary>
        /// Determines whether the folder is a record folder.
        /// </summary>
        public bool IsRecordFolder
        {
            // A folder counts as a record folder only when the stored record folder ID equals its
            // own ID, and it is false when recordFolderId_ is 0.
            get { return (recordFolderId_ == this.Id); }
        }

        /// <summary>
        /// Determines whether the folder is inside a record series.
        /// </summary>
        public bool IsUnderRecordSeries
        {
            get { return this.InRecordSeries; }
        }

        /// <summary>
        /// Gets or sets the filter expression of the folder.
        /// A <see cref="System.ArgumentNullException"/> is thrown if the filter is set to null.
        /// </summary>
        public string FilterExpression
        {
            get { return (this.filterexpr); }
            set
            {
                if (value is null)
                    throw new ArgumentNullException("value");

                //if it is not connected or if the privilege is not enough
                if (((!this.IsConnected) || ((this.Session.Privileges & Privileges.FilterExpressions) != Privileges.FilterExpressions)))
                    throw new ObnevioRepositoryException(9013);

                if (value != this.filterexpr)
                {
                    this.filterexpr = value;
                    this.setProps |= EntryInfo.EntryProperties.FilterExpression;
                    // An explicit filter and inheritance exclude each other, so setting a
                    // non-empty filter turns inheritance off and marks both properties as changed.
                    if ((this.filterexpr.Length != 0) && this.inheritfilter_)
                    {
                        this.inheritfilter_ = false;
                        this.setProps |= EntryInfo.EntryProperties.InheritFilter;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the folder's filter is inherited.
        /// A <see cref="ObnevioRepositoryException"/> is thrown if the user does not have the required 'EditFilterExpressions'
        /// privilege (LTDocAdmin).
        /// </summary>
        public bool InheritFilter
        {
            get { return (this.inheritfilter_); }
            set
            {
                //if it is not connected or if the privilege is not enough
                if (((!this.IsConnected) || ((this.Session.Privileges & Privileges.FilterExpressions) != Privileges.FilterExpressions)))
                    throw new ObnevioRepositoryException(9013);

                if (value != inheritfilter_)
                {
                    this.inheritfilter_ = value;
                    this.setProps |= EntryInfo.EntryProperties.InheritFilter;
                    // Turning inheritance on clears any explicit filter, which keeps the rule that
                    // only one of the two is active.
                    if (this.inheritfilter_ && (this.filterexpr.Length != 0))
                    {
                        this.filterexpr = "";
                        this.setProps |= EntryInfo.EntryProperties.FilterExpression;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether new child entries are automatically versioned.
        /// </summary>
        public bool AutoVersionChildren
        {
            get { return (this.autoversionChild); }
            set
            {
                // The property is marked as changed only when the value really differs, so setting
                // the same value sends nothing to the server.
                if (value != autoversionChild)
                {
                    autoversionChild = value;
                    this.setProps |= EntryInfo.EntryProperties.AutoVersionChildren;
                }
            }
        }

        /// <summary>
        /// The ID constructor passes a null path and the path constructor passes ID 0, so each
        /// object is identified either by its ID or by its path.
        /// </summary>
        internal FolderInfo(int folderId, ISession session) :
            this((string)null, folderId, session)
        { }

        internal FolderInfo(string path, ISession session) :
            this(path, 0, session)
        { }

        /// <summary>
        /// Defines specifics of an internal constructor to create FolderInfo instance.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="folderId">The folderId.</param>
        /// <param name="session">The session.</param>
        internal FolderInfo(string path, int folderId, ISession session) :
            base(session)
        {
            this.Path = path;
            this.Id = folderId;
            this.EntryType = EntryType.Folder;
        }

        /// <summary>
        /// Creates the loaded instance of the FolderInfo.
        /// </summary>
        /// <param name="session"></param>
        public FolderInfo(ISession session) :
            base(session)
        {
            this.EntryType = EntryType.Folder;
        }

        internal FolderInfo(FolderInfo source) : base(source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderInfo"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        [SecurityCritical]
        protected FolderInfo(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        [SecurityCritical]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Persists an unpersisted <see cref="FolderInfo" /> object, and populates its properties from the newly persisted folder.
        /// </summary>
        /// <param name="parent">
        /// An <see cref="IFolderInfo" /> object for the parent folder.
        /// </param>
        /// <param name="name">Name of the new folder.</param>
        /// <param name="options">The options to control name processing.</param>
        public override void Create(IFolderInfo parent, string name, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Create is valid only on an object that has not been persisted, so it cannot
            // overwrite an existing folder.
            if (!this.IsNew)
                throw new InvalidOperationException("Only new objects support this operation");

            if (!IsConnected)
                throw new NoConnectionException();

            if (parent is null)
                throw new ArgumentNullException("parent");

            if (String.IsNullOrEmpty(name))
                throw new ArgumentException("Folder name cannot be null or empty.", "name");

            this.Name = name;
            // The path is built from the parent's path and the raw name, and unlike Folder.Create
            // the name is not preprocessed first.
            this.Path = EntryPath.Make(parent.Path, name);

            Entry.MakeDocFolderWithLock(this, options);
        }

        /// <summary>
        /// Persists an unpersisted <see cref="FolderInfo" /> object, and populates its properties from the newly persisted folder.
        /// </summary>
        /// <param name="parent">
        /// An <see cref="IFolderInfo" /> object for the parent folder.
        /// </param>
        /// <param name="name">Name of the new folder.</param>
        /// <param name="volumeName">Name of the volume for this folder. Ignored if null.</param>
        /// <param name="options">The options to control name processing.</param>
        public virtual void Create(IFolderInfo parent, string name, string volumeName, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsNew)
                throw new InvalidOperationException("Only new objects support this operation");

            if (!IsConnected)
                throw new NoConnectionException();

            if (parent is null)
                throw new ArgumentNullException("parent");

            if (String.IsNullOrEmpty(name))
                throw new ArgumentException("Folder name cannot be null or empty.", "name");

            this.Name = name;
            // A null or empty volume name leaves VolumeName unchanged.
            if (!string.IsNullOrEmpty(volumeName))
                this.VolumeName = volumeName;
            this.Path = EntryPath.Make(parent.Path, name);

            Entry.MakeDocFolderWithLock(this, options);
        }

        /// <summary>
        /// Persists an unpersisted <see cref="FolderInfo"/> object, and populates its properties from the newly persisted folder.
        /// </summary>
        /// <param name="path">
        /// The path to the new folder.
        /// </param>
        /// <param name="options">The options to control name processing.</param>
        public virtual void Create(string path, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsNew)
            {
                throw new InvalidOperationException("Only new objects support this operation");
            }
            if (!IsConnected)
                throw new NoConnectionException();

            if (path is null)
                throw new ArgumentNullException("path");

            // The path is normalized before it is split, so Name is taken from the normalized
            // form.
            this.Path = EntryPath.Normalize(path);
            string parent, name;
            EntryPath.Split(this.Path, out parent, out name);
            this.Name = name;

            Entry.MakeDocFolderWithLock(this, options);
        }

        /// <summary>
        /// Persists an unpersisted <see cref="FolderInfo"/> object, and populates its properties from the newly persisted folder.
        /// </summary>
        /// <param name="path">
        /// The path to the new folder.
        /// </param>
        /// <param name="volumeName">Name of the volume for this folder. Ignored if null.</param>
        /// <param name="options">The options to control name processing.</param>
        public virtual void Create(string path, string volumeName, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsNew)
            {
                throw new InvalidOperationException("Only new objects support this operation");
            }
            if (!IsConnected)
                throw new NoConnectionException();

            if (path is null)
                throw new ArgumentNullException("path");

            this.Path = EntryPath.Normalize(path);
            string parent, name;
            EntryPath.Split(this.Path, out parent, out name);
            this.Name = name;
            // An empty volume name is ignored in the same way as a null one.
            if (!string.IsNullOrEmpty(volumeName))
                this.VolumeName = volumeName;

            Entry.MakeDocFolderWithLock(this, options);
        }

        /// <summary>
        /// Returns a <see cref="FolderListing"/> object, which contains information about the items in the folder.
        /// </summary>
        /// <param name="settings">
        /// Information about the items to include, the columns to select, the sort order, and the filter.
        /// </param>
        /// <returns>
        /// A <see cref="FolderListing"/> object, which contains information about the items in the folder.
        /// </returns>
        public FolderListing OpenFolderListing(EntryListingSettings settings)
        {
            return (FolderListing)Interface.OpenFolderListing(settings);
        }

        IFolderListing IFolderInfo.OpenFolderListing(EntryListingSettings settings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // This overload checks settings before the state checks, while the preload overload
            // checks state first, so the order of the exceptions differs between them.
            if (settings is null)
                throw new ArgumentNullException("settings");

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            return new FolderListing(this, settings);
        }

        /// <summary>
        /// Returns a <see cref="FolderListing"/> object, which contains information about the items in the folder.
        /// </summary>
        /// <param name="settings">
        /// Information about the items to include, the columns to select, the sort order, and the filter.
        /// </param>
        /// <param name="preload">The number of items to preload, from 0 to 1000.</param>
        /// <returns>
        /// A <see cref="FolderListing"/> object, which contains information about the items in the folder.
        /// </returns>
        public FolderListing OpenFolderListing(EntryListingSettings settings, int preload)
        {
            return (FolderListing)Interface.OpenFolderListing(settings, preload);
        }

        IFolderListing IFolderInfo.OpenFolderListing(EntryListingSettings settings, int preload)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (settings is null)
                throw new ArgumentNullException("settings");

            // The preload must be at least 1; the upper bound of 1000 in the documentation is not
            // enforced on the client.
            if (preload < 1)
                throw new ArgumentOutOfRangeException("preload");

            return new FolderListing(this, settings, preload);
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the folder.
        /// </summary>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object, which contains information about the
        /// items in the folder.
        /// </returns>
        public FolderStatistics GetStatistics()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetStatistics(EntryDepth.Infinite);
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the folder.
        /// </summary>
        /// <param name="depth">The maximum number of levels in the repository to search, where 0 is this folder object.</param>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object, which contains information about the
        /// items in the folder.
        /// </returns>
        public FolderStatistics GetStatistics(EntryDepth depth)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (depth == EntryDepth.Zero)
                throw new ArgumentException("Invalid entry depth", "depth");

            if (!this.IsConnected)
                throw new NoConnectionException();

            return new FolderStatistics(this.GetUri(), depth, this.Session);
        }

        /// <summary>
        /// Sets the folder as a record folder.
        /// </summary>
        public void SetRecordFolder()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Servers at or below LF_103 do not support record folders, so the call fails early
            // and names LF_104 as the version required.
            if (SessionHelper.GetLFVersion(this.Session) <= LFVersion.LF_103)
                throw new UnsupportedFeatureException(LFVersion.LF_104);

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            // Setting a folder that is already a record folder is rejected on the client without a
            // request to the server.
            if (this.IsRecordFolder)
                throw new Exception("The folder is already a record folder.");

            HttpUrl url = Entry.GetUri(Id);
            url.InsertQuery("setrecord", "setrecfolder");
            using (HttpRequest req = SessionHelper.CreateRequest(this.Session, url))
            {
                req.Method = "POST";
                // The lock token is sent only when one is held, so a locked folder can still be
                // changed by the holder of its lock.
                if (!string.IsNullOrEmpty(LockToken))
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));

                using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
                {
                    // Success here is 204 No Content; any other status, 200 included, is treated
                    // as an error.
                    if (resp.StatusCode != System.Net.HttpStatusCode.NoContent)
                        throw ProtocolUtil.DecodeError(resp);
                }
            }

            // The cached ID is updated only after the server confirms, so a failed request leaves
            // IsRecordFolder unchanged.
            this.recordFolderId_ = Id;
        }

        /// <summary>
        /// Unsets the folder as a record folder.
        /// </summary>
        public void UnsetRecordFolder()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (SessionHelper.GetLFVersion(this.Session) <= LFVersion.LF_103)
                throw new UnsupportedFeatureException(LFVersion.LF_104);

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (!this.IsRecordFolder)
                throw new Exception("This operation need to be set on a record folder.");

            HttpUrl url = Entry.GetUri(Id);
            url.InsertQuery("setrecord", "unsetrecfolder");
            using (HttpRequest req = SessionHelper.CreateRequest(this.Session, url))
            {
                req.Method = "POST";
                if (!string.IsNullOrEmpty(LockToken))
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));

                using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
                {
                    if (resp.StatusCode != System.Net.HttpStatusCode.NoContent)
                        throw ProtocolUtil.DecodeError(resp);
                }
            }

            // Resetting the ID to 0 makes IsRecordFolder false, because entry IDs are at least 1.
            this.recordFolderId_ = 0;
        }

        /// <summary>
        /// Gets the properties of a record folder.
        /// </summary>
        /// <returns>Return the record folder properties.</returns>
        public RecordFolderProperties GetRFProperties()
        {
            return (RecordFolderProperties)Interface.GetRFProperties();
        }

        IRecordFolderProperties IFolderInfo.GetRFProperties()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (!IsRecordFolder)
                throw new InvalidOperationException(Resources.EIC_FOLDER_NOT_RECORD);

            RecordFolderProperties rfproperties = new RecordFolderProperties(Id, this.Session);
            rfproperties.Refresh(false);
            return rfproperties;
        }

        /// <summary>
        /// Calculates the projected location for a record object based on projected location hints.
        /// </summary>
        /// <param name="date">
        /// A <see cref="System.DateTime"/> object indicating the date for which
        /// the calculation should be performed.
        /// </param>
        /// <returns>
        /// The entry ID of the location where a record object may be located based on projected
        /// location hints.
        /// </returns>
        public int CalculateProjectedLocation(DateTime date)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (!IsRecordFolder)
                throw new InvalidOperationException(Resources.EIC_FOLDER_NOT_RECORD);

            // The date is sent as yyyyMMdd from its components, for example 5 March 2024 becomes
            // "20240305"; the time part and the DateTimeKind are ignored.
            string uri = "/+LF/calclocation?id=" + Id.ToString(CultureInfo.InvariantCulture) + "&date=" + date.Year.ToString("0000", CultureInfo.InvariantCulture) + date.Month.ToString("00", CultureInfo.InvariantCulture) + date.Day.ToString("00", CultureInfo.InvariantCulture);
            using (HttpRequest req = SessionHelper.CreateRequest(this.Session, new HttpUrl(uri)))
            {
                req.Method = "GET";
                using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
                {
                    if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(resp);

                    XmlReader nameReader = XmlUtil.GetStdReader(resp.GetResponseStream());
                    if (!nameReader.ReadToFollowing("location", EntryXml.XmlNamespace))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The result is the id attribute of the first location element in the
                    // response.
                    return (XmlConvert.ToInt32(nameReader.GetAttribute("id")));
                }
            }
        }

        /// <summary>
        /// Confirms the transfer operation for records.
        /// </summary>
        /// <param name="transferId">ID of the transfer operation.</param>
        public void ConfirmTransferForRecords(int transferId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (transferId < 1)
                throw new ArgumentOutOfRangeException("transferId");

            HttpUrl url = this.GetUri();
            // The records=1 query applies the transfer to records, and the transfer ID itself is
            // sent in a header.
            url.InsertQuery("records", 1);

            using (HttpRequest req = SessionHelper.CreateRequest(this.Session, url))
            {
                req.Method = "XLFTRANSFER";
                req.Headers.Add("X-LF-TransferID", transferId.ToString(CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(LockToken))
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));

                using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
                {
                    if (resp.StatusCode != System.Net.HttpStatusCode.NoContent)
                        throw ProtocolUtil.DecodeError(resp);
                }
            }
        }

        /// <summary>
        /// Calculates the date when an event becomes eligible for cutoff, assuming
        /// a certain event date.
        /// </summary>
        /// <param name="eventDates">Event dates to use for the calculation, using event type id as dictionary keys
        /// and the event dates as dictionary values.</param>
        /// <returns>Returns date when the event becomes eligible for cutoff.</returns>
        public DateTime CalculateCutoffEligibility(IEnumerable<KeyValuePair<int, DateTime>> eventDates)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (eventDates is null)
                throw new ArgumentNullException("eventDates");

            using(HttpRequest req = SessionHelper.CreateRequest(this.Session, this.GetUri()))
            {
                req.Method = "XLFCALCCOFFELIG";
                req.ContentType = "application/xml; charset=\"utf-8\"";

                if (!string.IsNullOrEmpty(LockToken))
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));

                XmlWriter wtr = XmlWriter.Create(req.GetRequestStream(ContentStreamOptions.None));
                wtr.WriteStartElement("LF", "eventtypes", EntryXml.XmlNamespace);

                int count = 0;
                foreach (KeyValuePair<int, DateTime> kvp in eventDates)
                {
                    wtr.WriteStartElement("LF", "eventtype", EntryXml.XmlNamespace);
                    wtr.WriteAttributeString("eventtypeid", kvp.Key.ToString(CultureInfo.InvariantCulture));
                    // Dates are written in RFC1123 "r" format, which does not convert them, so
                    // local and UTC values are sent as they are.
                    wtr.WriteAttributeString("eventdate", kvp.Value.ToString("r", CultureInfo.InvariantCulture));
                    wtr.WriteEndElement();
                    count++;
                }

                // The empty check runs only after enumeration, because any IEnumerable is
                // accepted, and at that point the request stream has already been opened.
                if (count == 0)
                {
                    throw new ArgumentException("The eventDates collection cannot be empty.", "eventDates");
                }

                wtr.WriteEndElement();
                wtr.Close();

                using (HttpResponse resp = SessionHelper.SendRequest(this.Session, req))
                {
                    if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(resp);

                    XmlReader cutoffeligReader = XmlUtil.GetStdReader(resp.GetResponseStream());
                    if (!cutoffeligReader.ReadToFollowing("cutoffelig", EntryXml.XmlNamespace))
                        throw new MalformedDataException();

                    // The returned date is parsed with the invariant culture and treated as local
                    // time when it carries no zone.
                    return DateTime.Parse(cutoffeligReader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                }
            }
        }

        /// <summary>
        /// Returns a suggested name for a new child with the specified name, when the parent is this folder
        /// e.g. if parent contains child1 and child2, GetNameSuggestionForChild("child1") may return "child1 (1)",
        /// which is the next unused name based on the name provided
        /// </summary>
        /// <param name="name">Suggested new name for child.</param>
        /// <returns>Suggested unique new name.</returns>
        public string GetNameSuggestionForChild(string name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(name)) 
                throw new ArgumentException("Name cannot be null or empty.", "name");

            // The name is preprocessed and appended to this folder's path, and token substitution
            // is left on by passing true.
            return Folder.GetNameSuggestionFromServer(Entry.GetUri(EntryPath.Make(Path, Entry.PreprocessEntryName(name))), true, this.Session);
        }
    }
}
