using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml;
using System.ComponentModel;

using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using SelsaTo;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Summary description for Process
    /// </summary>
    [BPItem(AdminItem = true)]
    [StandardCommandSupport(SupportDelete = true, SupportRename = true, SupportCopy = true, SupportCut = true, SupportPaste = true)]
    [Designer(typeof(ProcessDesigner), typeof(BPItemDesigner))]
    public abstract class ProcessProxy : BaseTreeItemImpl, INamedItem, IBPPublisher, ISupportTokens
    {
        /// <summary>Gets whether the process runs its child processes on a condition (a conditional process).</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsConditional
        {
            get { return false; }
        }

        /// <summary>Gets the child processes a composite process runs, or null for a plain process.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual LocalProcesses LocalProcesses
        {
            get { return null; }
        }

        private string processName;
        private string progID;
        private bool isOcrProcess;
        private bool isTemporary;
        private Type type;
        [NonSerialized]
        private bool newlyCreated = false;
        private bool enabled = true;
        private List<Token> tokens = new List<Token>();
        private static Dictionary<Type, Dictionary<string, string>> propertyDisplayNames
            = new Dictionary<Type, Dictionary<string, string>>();

        /// <summary>
        /// Each concrete type gets one shared display-name cache; the static dictionary has no
        /// locking.
        /// </summary>
        public ProcessProxy(string progID)
        {
            this.progID = progID;
            this.newlyCreated = true;
            this.type = this.GetType();
            if (!propertyDisplayNames.ContainsKey(type))
            {
                propertyDisplayNames.Add(type, new Dictionary<string, string>());
            }
        }

        public virtual string GetPropertyDisplayName(string propertyName)
        {
            // Only names found through DisplayNameAttribute are cached; missing properties or
            // attributes are looked up again on each call and return the raw name.
            if (!propertyDisplayNames[type].ContainsKey(propertyName))
            {
                var propertyInfo = type.GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    // Inherited attributes are included, and when several match only the first one
                    // found is used.
                    var displayNameAttributes = propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    if (displayNameAttributes != null && displayNameAttributes.Length > 0)
                    {
                        var displayName = ((DisplayNameAttribute)displayNameAttributes[0]).DisplayName;
                        propertyDisplayNames[type].Add(propertyName, displayName);
                        return displayName;
                    }

                    return propertyName;
                }

                return propertyName;
            }

            return propertyDisplayNames[type][propertyName];
        }

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Process; }
        }

        /// <summary>
        /// Gets the program ID of this process.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual string ProgId
        {
            get
            {
                return progID;
            }
        }


        internal bool IsNewlyCreated
        {
            get { return newlyCreated; }
            set { newlyCreated = value; }
        }

        #region IStorable
        [Sortable(1)]
        [SRDisplayName("ProcessNameDisplayName")]
        [SRInstructions("ProcessNameInstructions")]
        [System.ComponentModel.Browsable(false)]
        public virtual string Name
        {
            get
            {
                return processName;
            }
            set
            {
                // Raises a change only on a real difference, so setting the same name again
                // notifies nothing.
                if (processName != value)
                {
                    string old = processName;
                    processName = value;

                    //notify parent
                    OnPropertyChanged("Name", old, value);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public string Key
        {
            get
            {
                // Goes through the explicit interface member, which holds the key for the tree
                // item.
                return ((ISessionItem)this).Key;
            }
            set
            {
                ((ISessionItem)this).Key = value;
            }
        }

        /// <summary>
        /// observer temporay info
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsTemporary
        {
            get { return isTemporary; }
            set { isTemporary = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsOcrProcess
        {
            get { return isOcrProcess; }
            set { isOcrProcess = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [DesignerVisible(false)]
        public SampleImage DefaultSampleImage
        {
            get
            {
                DocumentClass docClass = Obnevio.BatchProcessor.BPManager.Instance.FindDocumentClass(this);
                if (docClass != null)
                {
                    return GetDefaultSampleImage(docClass.SampleImages);
                }
                //42376 - if not going thought the class then we need to handle this empty case
                return GetDefaultSampleImage(null);
            }
        }

        protected virtual SampleImage GetDefaultSampleImage(SampleImages images)
        {
            if (images != null && images.Count > 0)
            {
                return images[0];
            }
            return null;
        }

        /// <summary>
        /// True for enabled, false for disabled
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// If <code>true</code>, the process can receive the image of the current context.
        /// By default, this value is <code>false</code>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsImageRelevant
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the process is written when its list is published; a process the list
        /// publishes in its own way returns false.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool ShouldPublish
        {
            get { return true; }
        }

        /// <summary>
        /// If <code>true</code>, the process can receive the text of the current context.
        /// By default, this value is <code>false</code>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsTextRelevant
        {
            get { return false; }
        }

        /// <summary>
        /// If <code>true</code>, the process can receive the electronic document of the current context.
        /// By default, this value is <code>false</code>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsEDocRelevant
        {
            get { return false; }
        }

        #endregion
        #region ISessionXmlSerialize 成员
        protected override void OnReadSessionXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "Process")
            {
                // Name is set while Parent may still be unset; the change notice then only reaches
                // a parent that implements IProcessPropertyChanged.
                Name = reader.GetAttribute("Name");
                string enabled = reader.GetAttribute("Enabled");
                // A missing Enabled attribute reads as enabled; a present but non-boolean value
                // makes bool.Parse throw FormatException.
                if (string.IsNullOrEmpty(enabled))
                {
                    Enabled = true; // for version 5.5.1, this property doesn't read out from session.
                }
                else
                {
                    Enabled = bool.Parse(enabled);
                }
                string key = reader.GetAttribute("Key");
                // Without a stored key the current one is kept, so older files still give each
                // step a key.
                if (!string.IsNullOrEmpty(key))
                {
                    Key = key;
                }
                
                string potentiallyOcr = reader.GetAttribute("IsOcrProcess");
                // Missing attribute means not an OCR step; an invalid value throws as with
                // Enabled.
                if (string.IsNullOrEmpty(potentiallyOcr))
                {
                    this.isOcrProcess = false;
                }
                else
                {
                    this.isOcrProcess = bool.Parse(potentiallyOcr);
                }
                
                reader.Read();
                OnReadSessionXmlProperties(reader, version, provider);
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
            // Cleared even when the element was not "Process", so any read marks the item as
            // loaded.
            this.newlyCreated = false;
        }

        protected override void OnWriteSessionXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Process");
            writer.WriteAttributeString("Name", this.Name);
            // Full assembly-qualified type name so loading can recreate the concrete subclass.
            writer.WriteAttributeString("Type", this.GetType().AssemblyQualifiedName);
            writer.WriteAttributeString("Enabled", this.Enabled.ToString());
            writer.WriteAttributeString("Key", this.Key);
            writer.WriteAttributeString("IsOcrProcess", this.isOcrProcess.ToString());
            OnWriteSessionXmlProperties(writer, provider);
            writer.WriteEndElement();
        }
        #endregion

        #region IBPPublisher 成员

        public void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Process");
            // to the dispatcher
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("ProgID", ProgId);
            writer.WriteAttributeString("Enabled", Enabled.ToString());
            // Written only when true; a missing Temporary attribute means false.
            if (this.IsTemporary)
            {
                writer.WriteAttributeString("Temporary", true.ToString());
            }
            // Always writes a PageRange element, with an empty Range for steps that are not
            // IPageRange.
            OnPublishPageRange(writer);
            OnPublishProperties(writer, provider);
            OnPublishTokens(writer);
            OnPublishZones(writer);
            writer.WriteEndElement();
        }

        protected virtual void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
        }

        protected virtual void OnPublishPageRange(System.Xml.XmlWriter writer)
        {
            if (this is IPageRange)
            {
                writer.WriteStartElement("PageRange");
                writer.WriteAttributeString("Range", (this as IPageRange).PageRange);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("PageRange");
                writer.WriteAttributeString("Range", string.Empty);
                writer.WriteEndElement();
            }
        }

        protected virtual void OnPublishZones(XmlWriter writer)
        {
        }

        protected virtual void OnPublishTokens(System.Xml.XmlWriter writer)
        {
        }
        #endregion

        #region INamedObject Members
        [System.ComponentModel.Browsable(false)]
        bool INamedItem.CanRename
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the available tokens from parents and their sibling items.
        /// </summary>
        /// <returns>A strongly-typed, user-visible listing of all parent and sibling tokens
        /// available to this process proxy instance.</returns>
        /// <remarks>Guaranteed to exclude any tokens that are owned by child items.</remarks>
        public virtual List<Token> GetAvailableProcessTokens()
        {
            // Walks up the tree gathering each ancestor's view for this key; nearest ancestors
            // come first here, while Session.GetItemAvailableTokens prepends to put the highest
            // scope first.
            ISessionItem currentParent = Parent;
            string sender = this.Key;

            // Inherit tokens from all parent item
            // scope: global -> session -> ... -> process -> process col
            // This order ensures that the global scope (i.e. highest) token will be preferred by the token collection
            List<Token> tokens = new List<Token>();
            while (currentParent != null)
            {
                if (currentParent is ISupportTokens)
                {
                    tokens.AddRange(((ISupportTokens)currentParent).GetAvailableTokens(sender));
                }

                currentParent = currentParent.Parent;
            }
            return tokens;
        }

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (Parent is IProcessPropertyChanged)
            {
                ((IProcessPropertyChanged)Parent).OnProcessPropertyChanged(new ProcessPropertyChangedEventArgs(
                    (ProcessList)Parent,
                    this.Key,
                    propertyName,
                    oldValue,
                    newValue));
            }
        }
        #endregion

        #region ISupportTokens
        /// <summary>
        /// Fires when one of the process token's name is modified.
        /// </summary>
        [field: NonSerialized]
        public event TokenNameChangedEventHandler TokenNameChanged;

        /// <summary>
        /// Occurs when a process token is deleted.
        /// </summary>
        [field: NonSerialized]
        public event TokenDeletedEventHandler TokenRemoved;

        /// <summary>
        /// Raises the TokenNameChanged event.
        /// </summary>
        protected virtual void OnTokenNameChanged(string oldName, string newName)
        {
            if (TokenNameChanged != null)
            {
                TokenNameChanged(oldName, newName);
            }
        }

        /// <summary>
        /// Raises the TokenRemoved event.
        /// </summary>
        protected virtual void OnTokenRemoved(string tokenName)
        {
            if (TokenRemoved != null)
            {
                TokenRemoved(tokenName);
            }
        }

        /// <summary>
        /// Adds a token to the process tokens; a token whose name is already held (ignoring
        /// case) is not added again.
        /// </summary>
        /// <returns>Whether the token was added.</returns>
        protected bool AddToken(Token token)
        {
            if (token == null)
                return false;
            foreach (Token existing in this.tokens)
            {
                if (string.Compare(existing.Name, token.Name, true) == 0)
                    return false;
            }
            this.tokens.Add(token);
            return true;
        }

        /// <summary>
        /// Removes all of the process tokens, so that GetTokens can build them again.
        /// </summary>
        protected void ClearTokens()
        {
            this.tokens.Clear();
        }

        /// <summary>
        /// Gets the tokens this process makes; a process that makes tokens overrides this to
        /// add them (ClearTokens, AddToken) before returning the base list.
        /// </summary>
        public virtual ReadOnlyCollection<Token> GetTokens()
        {
            return new List<Token>(this.tokens).AsReadOnly();
        }

        /// <summary>
        /// Gets the tokens of this process.
        /// </summary>
        public virtual ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            return GetTokens();
        }
        #endregion
        #region IBPAPI Property  Methods
        public virtual List<string> GetPropertyNames()
        {
            return new List<string>(new string[]{"Name"});
        }

        /// <summary>
        /// Gets the value of a property within the BPAPI.
        /// </summary>
        /// <param name="propertyName">The property whose value to retrieve.</param>
        /// <returns>The property value.</returns>
        public virtual object GetProperty(string propertyName)
        {
            if (propertyName == "Name")
            {
                return Name;
            }
            return null;
        }

        /// <summary>
        /// Sets the value of a property within the BPAPI.
        /// </summary>
        /// <param name="propertyName">The property whose value to set.</param>
        /// <param name="value">The new property value.</param>
        public virtual void SetProperty(string propertyName, object value)
        {
            if (propertyName == "Name")
            {
                // Cast throws InvalidCastException when a non-string value is set.
                Name = (string)value;
            }
        }
        #endregion
    }
}
