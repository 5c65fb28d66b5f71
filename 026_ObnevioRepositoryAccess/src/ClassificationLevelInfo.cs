#region 

using System;
using System.Xml;
using Obnevio.HttpClient;

#endregion

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a classification level.
    /// </summary>
    public class ClassificationLevelInfo : ObnevioObject
    {
        /// <summary>
        /// Numeric key of the level. GetUri builds the server address from it, so Save and Delete
        /// act on whatever value it holds when they run.
        /// </summary>
        private int levelNum;
        private string name;
        private string description;
        /// <summary>
        /// Bit set of ClassificationLevelProperties marking fields changed since the last sync.
        /// Zero means unmodified, and Refresh leaves any field whose bit is set untouched.
        /// </summary>
        internal ClassificationLevelProperties setProps;
        /// <summary>
        /// True until the object is loaded, saved or built by the internal constructor. LevelNumber
        /// can only be assigned while this holds.
        /// </summary>
        private bool isNew = true;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassificationLevelInfo"/> class.
        /// </summary>
        public ClassificationLevelInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassificationLevelInfo"/> class.
        /// </summary>
        /// <param name="session">The session that is associated with this object.</param>
        public ClassificationLevelInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Wraps a level that already exists on the server. No properties are loaded here; Refresh
        /// uses it as a scratch object for GetFromServer.
        /// </summary>
        internal ClassificationLevelInfo(int level, ISession session)
            : base(session)
        {
            levelNum = level;
            isNew = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the classification level number.
        /// </summary>
        /// <exception cref="InvalidOperationException">This is an exiting classification level.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value is not valid.</exception>
        public int LevelNumber
        {
            get
            {
                return levelNum;
            }
            set
            {
                // The level number names the resource on the server, so it cannot change once the
                // level exists.
                if (!IsNew)
                {
                    throw new InvalidOperationException();
                }
                // The level number must lie between 1 and short.MaxValue.
                if (value < 1 || value > short.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                // Unlike Name and Description, this does not call NoteModification. Setting it
                // leaves IsModified and the LevelNumber bit unchanged.
                levelNum = value;
            }
        }

        /// <summary>
        /// Gets or sets the classification level name.
        /// </summary>
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (value == null)
                {
                    // The parameter name reported is "name", not "value". An empty string is
                    // accepted.
                    throw new ArgumentNullException("name");
                }
                // Assigning the current value does not mark the property as modified or set the
                // pending flag.
                if (name != value)
                {
                    name = value;
                    NoteModification(ClassificationLevelProperties.Name);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the classification level.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // Null is accepted here, so the field can be cleared, unlike Name.
                if (description != value)
                {
                    description = value;
                    NoteModification(ClassificationLevelProperties.Description);
                }
            }
        }

        /// <summary>
        /// Returns true if any property is locally modified since the most recent time it was synchronized with the server.
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return setProps != 0;
            }
        }

        /// <summary>
        /// Returns true if this is a new classification level that has not ben saved to the server.
        /// </summary>
        public override bool IsNew
        {
            get
            {
                return isNew;
            }
        }

        #endregion

        /// <summary>
        /// Marks this classification level for deletion from the Obnevio repository. Changes take place on Save.
        /// At the time of save, if this classification level has been assigned to any entries,
        /// the classification level of those entries will revert to "Unclassified".
        /// </summary>
        /// <exception cref="InvalidOperationException">This is a new classification level.</exception>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A level never saved has no server resource to delete.
            if (IsNew)
            {
                throw new InvalidOperationException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            // Only flags the delete. Save performs the request, and Refresh(false) clears the
            // flag.
            WillDelete = true;
        }

        /// <summary>
        /// Update the information of this classification level using data from the server.
        /// </summary>
        /// <param name="keepChanges">When set to true, any outstanding changes to object properties
        /// will be retained instead of being overwritten by the server. When false, any locally modified
        /// properties will be overwritten by the current server data.</param>
        /// <exception cref="NoConnectionException">The session is closed.</exception>
        /// <exception cref="ResourceNotFoundException">The classification level has been deleted from the server.</exception> 
        /// <exception cref="InvalidOperationException">This classification level is new and has never before been saved.</exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
            {
                throw new InvalidOperationException(global::Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }
            // Server data goes into a separate object so that locally modified fields can be kept
            // when the values are merged below.
            ClassificationLevelInfo temp = new ClassificationLevelInfo(levelNum, (ISession) Session);
            ClassificationLevel.GetFromServer(temp, GetUri(), Session);

            // copy new or discarded properties into this 
            if (!keepChanges)
            {
                WillDelete = false;
                setProps = 0;
            }
            if (!IsPropertyModified(ClassificationLevelProperties.Description))
            {
                description = temp.description;
            }
            if (!IsPropertyModified(ClassificationLevelProperties.Name))
            {
                name = temp.name;
            }
            if (!IsPropertyModified(ClassificationLevelProperties.LevelNumber))
            {
                // The LevelNumber bit is never set in the shown code, so this copy always runs.
                levelNum = temp.levelNum;
            }

            // Pending is cleared only when nothing local remains to save, either no flagged delete
            // or no kept change.
            if (!WillDelete && setProps == 0)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Update the classification level on the server to match the values in this object.
        /// </summary>
        /// <exception cref="NoConnectionException">The session is closed.</exception> 
        /// <exception cref="ResourceNotFoundException">The classification level has been deleted from the server.</exception>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            if (WillDelete)
            {
                // Delete takes priority, and any other pending edits are dropped.
                ClassificationLevel.DeleteFromServer(GetUri(), Session);
                // After a delete the object no longer points at a server level. IsNew stays false,
                // so it cannot be saved again as new.
                levelNum = 0;
            }
            else if (IsNew || IsModified)
            {
                // IsNew lets SaveToServer tell a create from an update of the same URI.
                ClassificationLevel.SaveToServer(this, GetUri(), IsNew, Session);
                isNew = false;
                setProps = 0;
            }
            else
            {
                // Nothing to send, so the pending state is left as it is.
                return;
            }
            ClearPending();
        }

        #region XML Members

        /// <summary>
        /// Each member is its own bit so that setProps can hold any combination. For example
        /// Name|Description is 6, and AllWritable is 1+2+4 = 7.
        /// </summary>
        [Flags]
        internal enum ClassificationLevelProperties
        {
            LevelNumber = 1 << 0,
            Name = 1 << 1,
            Description = 1 << 2,
            AllWritable = LevelNumber + Name + Description,
            All = AllWritable
        }

        /// <summary>
        /// Reads fields from the reader's current position up to the matching closing classlevel
        /// element in the Lf4 namespace. The reader is left on that end tag, or at EOF. Unknown
        /// elements are skipped.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            isNew = false;
            while (!reader.EOF)
            {
                if (reader.LocalName == "classlevel" && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == XmlUtil.Lf4Namespace)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.Lf4Namespace)
                {
                    if (reader.LocalName == "levelnum")
                    {
                        // Parsed as a 16-bit value, so a number above 32767 throws here rather
                        // than being stored.
                        levelNum = XmlConvert.ToInt16(reader.ReadString());
                    }
                    else if (reader.LocalName == "name")
                    {
                        // ReadString moves past the text. The Read at the bottom of the loop then
                        // advances once more.
                        name = reader.ReadString() ?? "";
                    }
                    else if (reader.LocalName == "descrip")
                    {
                        description = reader.ReadString() ?? "";
                    }
                }
                reader.Read();
            }
        }

        /// <summary>
        /// Writes only name and description. The level number travels in the URI from GetUri, not
        /// in the body.
        /// </summary>
        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "classlevel", XmlUtil.Lf4Namespace);
            writer.WriteElementString("LF", "name", XmlUtil.Lf4Namespace, name);
            writer.WriteElementString("LF", "descrip", XmlUtil.Lf4Namespace, description);
            writer.WriteEndElement();
        }
        #endregion

        private HttpUrl GetUri()
        {
            return ClassificationLevel.GetUri(levelNum);
        }

        // Remember that a particular property has been modified, so that only modified
        // properties are send to the server.
        // Also, set pending changes flag since we have modified at least one property.
        private void NoteModification(ClassificationLevelProperties property)
        {
            // Bits are accumulated and cleared only by Save or Refresh(false).
            setProps |= property;
            SetPending();
        }

        // Has a given category property been modified?
        private bool IsPropertyModified(ClassificationLevelProperties property)
        {
            return ((setProps & property) != 0);
        }
    }
}
