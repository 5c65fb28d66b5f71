using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using System.Xml;
using System.IO;
using Obnevio.Serialization;
using Obnevio.Windows.Forms;
using Obnevio.Project;
using Obnevio.QuickFields.Properties;
using Obnevio.Metadata.Services;

namespace Obnevio.QuickFields.ComponentModel
{
    internal class QFTags : Tags
    {
        public override Tags Clone(bool forDocument)
        {
            if (forDocument)
            {
                // Cloning for a document yields a QFDocumentTags, so the copy uses the document
                // value store and marks its parent modified when a value changes.
                QFDocumentTags clone = new QFDocumentTags();
                CloneReferencesAndValues(clone);
                return clone;
            }
            return base.Clone(forDocument);
        }

        /// <summary>
        /// Only QFDocumentTags overrides this to true. Plain QFTags never mark a parent modified or
        /// notify the designer.
        /// </summary>
        protected virtual bool IsDocumentTags
        {
            get { return false; }
        }

        protected override void OnSetValue(TagProperties tag, bool set, string comment)
        {
            // The old value must be read before base.OnSetValue runs, because that call replaces
            // the stored value and the difference check needs the previous state.
            bool hasExistingValue = this.HasValueStore && this.TagValueStore.ContainsTag(tag.Name);
            string oldValue = null;
            if (hasExistingValue)
            {
                oldValue = this.TagValueStore[tag];
            }

            // This call comes between the two snapshots, so oldTagValue reflects the store before
            // the change and newTagValue the requested change.
            base.OnSetValue(tag, set, comment);

            Obnevio.Collections.Tuple<TagProperties, bool, string> oldTagValue = new Obnevio.Collections.Tuple<TagProperties, bool, string>(tag, hasExistingValue, oldValue);
            Obnevio.Collections.Tuple<TagProperties, bool, string> newTagValue = new Obnevio.Collections.Tuple<TagProperties, bool, string>(tag, set, comment);

            // Setting an identical value produces no modification mark and no designer
            // notification.
            bool tagValuesChanged = TagValueUtility.CheckIfTagValueDiffers(oldTagValue, newTagValue);
            if (tagValuesChanged)
            {
                if (IsDocumentTags)
                {
                    // The parent is marked only when it is an IStorageItem. Any other parent is
                    // left untouched.
                    IStorageItem parent = this.Parent as IStorageItem;
                    if (parent != null)
                    {
                        parent.MarkModified();
                    }

                    // The designer receives the old and new tuples, including the set flag, not
                    // just the value strings.
                    if ((BPManager.Instance.CurrentItemDesigner != null) && tagValuesChanged)
                    {
                        ((Obnevio.BatchProcessor.ComponentModel.Design.IPropertyViewerItemDesigner)BPManager.Instance.CurrentItemDesigner).OnPropertyChanged("Tags", oldTagValue, newTagValue);
                    }
                }
            }
        }
    }

    internal sealed class QFDocumentTags : QFTags
    {
        protected override bool IsDocumentTags
        {
            get { return true; }
        }

        public override void RemoveReference(TagProperties tagToDelete)
        {
            if (this.HasValueStore)
            {
                this.TagValueStore.RemoveTag(tagToDelete);
            }

            // The owner is marked modified even when there is no value store and nothing was
            // removed.
            this.MarkModified();
        }

        internal bool UpdateFromRestore(Tags classTags, RepositoryInfo repository, DocumentClass documentClass)
        {
            bool tagValuesUpdated = false;

            // References are replaced with the class tags first, so the loop below walks the
            // restored class references and not the document's previous ones.
            this.SetTagReferences(classTags.References);

            // Keep values
            if (this.HasValueStore)
            {
                DocumentTagValueStore castValueStore = this.TagValueStore as DocumentTagValueStore;
                if (castValueStore != null)
                {
                    // Assigned values are snapshotted before Clear, because Clear empties the
                    // store they would otherwise be read from.
                    var assignedTagValues = this.TagValueStore.GetAssignedTagValues(null);
                    var assignedTags = new List<TagProperties>(castValueStore.AssignedTags);

                    castValueStore.Clear();
                    Dictionary<string, Pair<TagProperties, string>> updatedTagValues = new Dictionary<string, Pair<TagProperties, string>>();
                    foreach (Pair<TagProperties, string> pair in assignedTagValues)
                    {
                        // Values are keyed by tag name. If two assigned tags share a name, the
                        // later one wins.
                        updatedTagValues[pair.First.Name] = pair;
                    }

                    if (updatedTagValues.Count > 0)
                    {
                        foreach (TagReference tagRef in this.References)
                        {
                            TagProperties downLevelTag = tagRef.GetTagProperties(repository);

                            Pair<TagProperties, string> upLevelPair = null;
                            // A value is matched by the tag's current name, or by its original
                            // name when the tag was migrated. For example, a value stored under
                            // "Invoice" is carried to a migrated tag whose original item was
                            // "Invoice".
                            if (updatedTagValues.TryGetValue(downLevelTag.Name, out upLevelPair) ||
                                (downLevelTag.IsMigrated && updatedTagValues.TryGetValue(downLevelTag.OriginalItem.Name, out upLevelPair)))
                            {
                                this.SetTagValue(downLevelTag, true, upLevelPair.Second);

                                // A value carried over under a different name counts as an update,
                                // so the caller knows the document content changed.
                                if (downLevelTag.Name != upLevelPair.First.Name)
                                {
                                    tagValuesUpdated = true;
                                }

                                // Both the current and the original name are removed, so anything
                                // left afterwards is a value that no restored reference accepted.
                                updatedTagValues.Remove(downLevelTag.Name);
                                if (downLevelTag.IsMigrated)
                                {
                                    updatedTagValues.Remove(downLevelTag.OriginalItem.Name);
                                }
                            }
                        }

                        // Leftover values are not written back. They are dropped from the store,
                        // and that loss is reported as an update.
                        if (updatedTagValues.Count > 0)
                        {
                            tagValuesUpdated = true;
                        }
                    }
                }
            }

            // Returns false when there is no document value store or no assigned values, even
            // though the references were still replaced.
            return tagValuesUpdated;
        }

        /// <summary>
        /// The base reaction to a value store change is deliberately suppressed for document tags.
        /// </summary>
        protected override void OnValueStoreChanged()
        {
            // Do nothing.
        }

        protected override ITagValueStore CreateValueStore()
        {
            return new DocumentTagValueStore();
        }

        internal class DocumentTagValueStore : TagValueStore, IEqualityComparer<TagProperties>
        {
            internal IEnumerable<TagProperties> AssignedTags
            {
                get { return this.InternalStore.Keys; }
            }

            protected override IDictionary<TagProperties, string> CreateInternalStore()
            {
                // The dictionary uses this class as its comparer, so keys match by name and Id
                // rather than by reference.
                return new Dictionary<TagProperties, string>(this);
            }

            public bool Equals(TagProperties x, TagProperties y)
            {
                // Names compare case-insensitively under the invariant culture, and the Ids must
                // also be equal.
                return string.Equals(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase) && x.Id == y.Id;
            }

            public int GetHashCode(TagProperties obj)
            {
                return obj.ToString().GetHashCode();
            }
        }
    }

    /// <summary>Public access to SessionSource options for use in a saved session dialog.</summary>
    public class SessionSource
    {
        /// <summary>Accesses the Computer constant</summary>
        public static string Computer = Resources.SessionSourceComputer;

        /// <summary>Accesses the Server constant</summary>
        public static string Server = Resources.SessionSourceServer;
    }

    /// <summary>
    /// Details of the information recorded about a recent session, for display in the list of recent sessions that we keep.
    /// </summary>
    public class RecentSessionInformation : Obnevio.Serialization.ILfSerializable
    {
        private string name;
        private string description;
        private int docCount;
        private System.DateTime modified;
        private string source;
        private string path;
        private System.Guid sessionId;
        private bool adminSecured;
        private bool sessionSecured;
        private string autoSavePath;
        private PropertyBag otherProperties;
        private bool isRecoveredSession = false;
        private bool isPublished = false;

        /// <summary>
        ///  Document Name
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        ///  Document Description
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Indicates if this is a recovered session
        /// </summary>
        public bool IsRecoveredSession
        {
            get { return isRecoveredSession; }
            set { isRecoveredSession = value; }
        }
        
        /// <summary>
        /// Indicates if the session is published, this is needed to distguish between regular, hot folder and examiner sessions
        /// </summary>
        public bool IsPublished
        {
            get { return isPublished; }
            set { isPublished = value; }
        }

        /// <summary>
        ///  Count of documents in storage
        /// </summary>
        public int DocCount
        {
            get { return this.docCount; }
            set { this.docCount = value; }
        }

        /// <summary>
        ///  Date and time of document last modify
        /// </summary>
        public System.DateTime Modified
        {
            get { return this.modified; }
            set { this.modified = value; }
        }

        /// <summary>
        /// The source of the session. Usually SessionSource.Computer or SessionSource.Server
        /// </summary>
        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// A representation of the path source of the session. This can be the document ID or the file path
        /// </summary>
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        /// <summary>
        /// The ID for the session
        /// </summary>
        public Guid SessionId
        {
            get { return this.sessionId; }
            set { this.sessionId = value; }
        }

        /// <summary>
        /// Is the session secured with a admin password
        /// </summary>
        public bool UseAdminPassword
        {
            get { return this.adminSecured; }
            set { this.adminSecured = value; }
        }

        /// <summary>
        /// Is the session secured with a session password
        /// </summary>
        public bool UseSessionPassword
        {
            get { return this.sessionSecured; }
            set { this.sessionSecured = value; }
        }

        /// <summary>
        /// The last auto saved session path
        /// </summary>
        public string AutoSavePath
        {
            get { return this.autoSavePath; }
            set { this.autoSavePath = value; }
        }

        /// <summary>
        /// Indicates if the session has additional properties
        /// </summary>
        public bool HasOtherProperties
        {
            get { return this.otherProperties != null; }
        }

        /// <summary>
        /// Gets or sets the remote id for the session if its a session in the database
        /// </summary>
        public int RemoteId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the other properties that are saved in the session information
        /// </summary>
        public PropertyBag OtherProperties
        {
            get
            {
                // Created lazily. Reading this property makes HasOtherProperties true from then
                // on, and WriteXml will then serialize a bag even if it is empty.
                if (this.otherProperties == null)
                {
                    this.otherProperties = new PropertyBag();
                }

                return this.otherProperties;
            }
        }

        /// <summary>
        /// Determines if the session source is equal
        /// </summary>
        /// <param name="other"></param>
        /// <param name="isPublishedSession"></param>
        /// <returns></returns>
        public bool Equals(ISession other, bool isPublishedSession)
        {
            // A session that is not a QFSession is compared by published flag and session Id only.
            QFSession qfSession = other as QFSession;
            if (qfSession == null)
            {
                return this.IsPublished == isPublishedSession && this.sessionId.Equals(other.SessionId);
            }

            // When both sides have a remote Id, only the remote Ids are compared, and the Guid and
            // published flag are ignored.
            if (this.RemoteId > 0 && qfSession.RemoteId > 0)
            {
                return this.RemoteId == qfSession.RemoteId;
            }
            else if (this.RemoteId == 0 && qfSession.RemoteId == 0)
            {
                return this.IsPublished == isPublishedSession && this.sessionId.Equals(other.SessionId);
            }
            return false;
        }

        /// <summary>
        /// Determines if the recent session information is equal
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(RecentSessionInformation other)
        {
            // Two entries for the same Guid are still different when one is published and the
            // other is not.
            return this.IsPublished == other.IsPublished && this.sessionId.Equals(other.SessionId);
        }

        /// <summary>
        /// Deserialize recent session info from XML.
        /// </summary>
        /// <param name="reader">XML reader to read from.</param>
        /// <param name="version">Version of the object and its constituents.</param>
        /// <param name="provider">Service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "SessionInfo")
            {
                // This moves past the SessionInfo start tag onto its first child. Elements are
                // then read strictly in the order WriteXml writes them.
                reader.Read();
                try
                {
                    this.Name = reader.ReadElementContentAsString();
                    // Optional elements are checked by name, so entries written without them can
                    // still be read in sequence.
                    if (reader.Name == "RemoteId")
                    {
                        this.RemoteId = reader.ReadElementContentAsInt();
                    }

                    this.Description = reader.ReadElementContentAsString();
                    this.DocCount = reader.ReadElementContentAsInt();
                    // DateTime.Now is passed as the default for the Modified value.
                    this.Modified = XmlUtility.ReadElementContentAsOADateTime(reader, DateTime.Now);
                    if (reader.Name == "Source")
                    {
                        this.Source = reader.ReadElementContentAsString();
                    }

                    this.Path = reader.ReadElementContentAsString();
                    this.sessionId = XmlUtility.ReadElementContentAsGuid(reader, null);
                    if (reader.Name == "IsAdministrationProtected")
                    {
                        this.adminSecured = reader.ReadElementContentAsBoolean();
                    }

                    if (reader.Name == "IsProtected")
                    {
                        this.sessionSecured = reader.ReadElementContentAsBoolean();
                    }

                    if (reader.Name == "AutoSavePath")
                    {
                        this.autoSavePath = reader.ReadElementContentAsString();
                    }

                    if (reader.Name == "IsPublished")
                    {
                        this.isPublished = reader.ReadElementContentAsBoolean();
                    }

                    if (reader.Name == "OtherProperties")
                    {
                        // An empty OtherProperties element stands for a null bag, the form
                        // WriteXml writes when no bag exists.
                        if (reader.IsEmptyElement)
                        {
                            this.otherProperties = null;
                            reader.Read();
                        }
                        else
                        {
                            this.otherProperties = ObjectSerializer.Instance.Deserialize<PropertyBag>(reader, "OtherProperties");
                        }
                    }

                    // This consumes the SessionInfo end tag and leaves the reader on whatever
                    // follows it.
                    reader.ReadEndElement();
                }
                catch (Exception ex)
                {
                    // After reporting the error, the reader jumps to the next SessionInfo, so the
                    // remaining entries can still be read. The fields already assigned on this
                    // entry are kept.
                    BaseProject.ShowErrorMessage(ex, true);
                    reader.ReadToFollowing("SessionInfo");
                }
            }
        }

        /// <summary>
        /// Serialize information to XML.
        /// </summary>
        /// <param name="writer">Target XML writer.</param>
        /// <param name="provider">Service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // The element order here must match the sequence ReadXml expects, because the reader
            // reads positionally.
            writer.WriteStartElement("SessionInfo");
            writer.WriteElementString("Name", this.name);
            XmlUtility.WriteElementString(writer, "RemoteId", this.RemoteId);
            writer.WriteElementString("Description", this.description);
            XmlUtility.WriteElementString(writer, "DocCount", this.docCount);
            XmlUtility.WriteElementString(writer, "Modified", this.modified, true);
            writer.WriteElementString("Source", this.source);
            writer.WriteElementString("Path", this.path);
            XmlUtility.WriteElementString(writer, "SessionId", this.sessionId);
            XmlUtility.WriteElementString(writer, "IsAdministrationProtected", this.adminSecured);
            XmlUtility.WriteElementString(writer, "IsProtected", this.sessionSecured);
            writer.WriteElementString("AutoSavePath", this.autoSavePath);
            XmlUtility.WriteElementString(writer, "IsPublished", this.isPublished);

            if (this.otherProperties == null)
            {
                // An empty element is written for a null bag, so ReadXml restores null rather than
                // an empty bag.
                writer.WriteElementString("OtherProperties", string.Empty);
            }
            else
            {
                ObjectSerializer.Instance.Serialize(this.otherProperties, writer, "OtherProperties");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Override ToString to help with debugging
        /// </summary>
        /// <returns>Tostring override string.</returns>
        public override string ToString()
        {
            return string.Format("{0} - {1}", this.name, this.path);
        }

        /// <summary>
        /// Updates source type and path
        /// </summary>
        /// <param name="session"></param>
        internal void Update(ISession session)
        {
            this.name = session.Name;
            if (session is QFSession)
            {
                // Only QFSession supplies RemoteId and its own Path. Other sessions keep their
                // previous RemoteId.
                this.RemoteId = (session as QFSession).RemoteId;
                this.path = (session as QFSession).Path;
            }
            else
            {
                this.path = session.Path;
            }
            this.sessionId = session.SessionId;
            this.description = session.Description;
            // This stamps the time of the update, not a time taken from the session.
            this.modified = DateTime.Now;
            this.adminSecured = session.IsAdministrationSecured;
            this.sessionSecured = session.IsSessionSecured;
            QFSession qfSession = session as QFSession;
            if (qfSession != null)
            {
                this.autoSavePath = qfSession.AutoSavePath;
                // A positive remote Id means the session came from the server. For sessions that
                // are not QFSession, Source and AutoSavePath keep their previous values.
                this.source = qfSession.RemoteId > 0 ? SessionSource.Server : SessionSource.Computer;
            }
        }
    }

    /// <summary>
    /// A simple class to hold the message and help topic id for a single tech tip.
    /// </summary>
    public class TechTip
    {
        private string message;
        private string helpTopicId;

        /// <summary>
        /// The tech tip message
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// The help topic ID associated with the tech tip
        /// </summary>
        public string HelpTopicId
        {
            get { return this.helpTopicId; }
            set { this.helpTopicId = value; }
        }

        /// <summary>
        /// Writes the contents of the tech tip to the provided writer
        /// </summary>
        /// <param name="writer">The XmlTextWriter to write contents to</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TechTip");
            writer.WriteAttributeString("Id", this.helpTopicId);
            writer.WriteElementString("Message", this.message);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Populates tech tip contents based on the provided xml reader
        /// </summary>
        /// <param name="reader">the XmlTextReader to read the contents of</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader.Name == "TechTip")
            {
                // The Id attribute must be read while the reader is still on the TechTip element,
                // because the Read below moves onto the child.
                this.helpTopicId = reader.GetAttribute("Id");

                reader.Read();
                this.message = reader.ReadElementContentAsString();
                // This consumes the TechTip end tag, leaving the reader on the next sibling.
                // ReadTechTips relies on that to continue its loop.
                reader.ReadEndElement();
            }
        }
    }

    /// <summary>
    /// A collection of tech tips that can be populated using an XML file
    /// </summary>
    public class TechTipCollection : IEnumerable<TechTip>
    {
        List<TechTip> innerList = new List<TechTip>();

        /// <summary>
        /// Initializes the collection with an XML file
        /// </summary>
        /// <param name="file">path to an XML file</param>
        public TechTipCollection(string file)
        {
            this.LoadFile(file);
        }

        /// <summary>
        /// Loads the provided XML file
        /// </summary>
        /// <param name="file">path to a tech tip XML file</param>
        public void LoadFile(string file)
        {
            // A missing file leaves the collection empty, and GetTechTip then returns null.
            if (File.Exists(file))
            {
                this.ReadTechTips(file);
            }
        }

        /// <summary>
        /// Gets a random tech tip from the tech tip collection
        /// </summary>
        /// <returns>a randomly chosen tech tip</returns>
        public TechTip GetTechTip()
        {
            if (this.innerList.Count > 0)
            {
                // The seed is the current second, 0 to 59. Calls within the same second on a list
                // of the same size pick the same tip.
                int randNum = new Random(DateTime.Now.Second).Next(0, this.innerList.Count);
                return this.innerList[randNum];
            }
            return null;
        }

        private void ReadTechTips(string file)
        {
            using (XmlTextReader reader = new XmlTextReader(file))
            {
                // A null resolver stops the reader from fetching external entities or DTDs
                // referenced by the file.
                reader.XmlResolver = null;
                // Whitespace nodes are skipped, so after each Read, reader.Name is the next
                // element rather than a text node.
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.ReadToFollowing("TechTips");
                // This steps from the TechTips element onto its first child.
                reader.Read();
                // The loop stops at the first node that is not a TechTip, including the TechTips
                // end tag.
                while (reader.Name == "TechTip")
                {
                    TechTip tip = new TechTip();
                    tip.ReadXml(reader);
                    this.innerList.Add(tip);
                }
            }
        }
        #region IEnumerable<TechTip> Members

        /// <summary>
        /// Enumerator for iterating over a collection
        /// </summary>
        /// <returns>the collection in enumerable form</returns>
        public IEnumerator<TechTip> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// The Unidentified Document object
    /// </summary>
    [BPItem(AdminItem = false)]
    [System.ComponentModel.Designer(typeof(Design.UnidentifiedDocumentsDesigner), typeof(BPItemDesigner))]
    [StandardCommandSupport(SupportDelete = false, SupportRename = false)]
    [SREditPanelHelp("UnidentifiedDocuments_HelpTitle", "UnidentifiedDocuments_HelpBody")]
    [SREditPanelHelpItem("UnidentifiedDocuments_HelpItem1_Title", "UnidentifiedDocuments_HelpItem1_Body", "UnidentifiedDocuments_HelpItem1_Example", 1)]
    [SREditPanelHelpItem("UnidentifiedDocuments_HelpItem2_Title", "UnidentifiedDocuments_HelpItem2_Body", "UnidentifiedDocuments_HelpItem2_Example", 2)]
    [Obnevio.ComponentModel.HelpTopic(Keyword = "Unidentified Documents")]
    [SRBitmap("UnidentifiedDocumentsImage")]
    [SRDisplayName("UnidentifiedDocs")]
    public class UnidentifiedDocuments : Folder
    {
        private string folderName;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public UnidentifiedDocuments()
        {
            // The default name comes from the localized resources.
            folderName = Resources.UnidentifiedDocs;
        }

        /// <summary>
        /// The Unidentified Documents is always named "Unidentified Documents" and cannot be
        /// renamed.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get
            {
                return folderName;
            }
            set
            {
                // The setter still assigns a new name. CanRename returning false is what keeps the
                // UI from offering a rename.
                folderName = value;
            }
        }

        /// <summary>Used by PropertyViewer to load the UnidentifiedDocumentsViewControl control.</summary>
        /// <returns>Always null.</returns>
        [Obnevio.ComponentModel.EditControlAttribute(typeof(UI.UnidentifiedDocumentsViewControl), false)]
        [SRDisplayName("UnidentifiedDocumentsDisplayName")]
        [SRInstructions("UnidentifiedDocumentsInstructions")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, TitleBorderOnly = false)]
        public object UnidentifiedDocumentsOptions
        {
            // The value is always null. The property exists only so its attributes can place the
            // view control in the property viewer.
            get { return null; }
        }

        #region Folder Overrides

        protected override SessionItemType ItemType
        {
            // This identifies the folder to the session as the unidentified documents item rather
            // than an ordinary folder.
            get { return SessionItemType.UnidentifiedDocuments; }
        }

        /// <summary>
        /// The Unidentified Documents folder is always named "Unidentified Documents" 
        /// this is true for English and all localised versions of the software
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool CanRename
        {
            get
            {
                // Renaming is refused for every folder of this type, in English and in all
                // localized versions.
                return false;
            }
        }

        #endregion
    }
}
