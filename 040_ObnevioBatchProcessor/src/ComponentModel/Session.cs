using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Summary description for Session.
    /// </summary>
    [SRDisplayName("Session_Name")]
    [System.ComponentModel.Designer(typeof(BPItemDesigner), typeof(BPItemDesigner))]
    [BPItem(AdminItem = true)]
    [SRBitmap("Session")]
    [StandardCommandSupport(SupportRename = true)]
    public class Session : BaseTreeItemImpl, INamedItem, ISession, ISupportTokens, IBPPublisher
    {
        private string name;
        private string description;
        protected Guid sessionId = Guid.NewGuid();
        protected List<Token> tokens = new List<Token>();

        protected EngineManager engineManager;
        private readonly ClassManager classManager;
        private Obnevio.BatchProcessor.ComponentModel.DocumentRevision docManager;
        private bool sendImmediately = false;
        [NonSerialized]
        private string path;

        /// <summary>
        /// Only this constructor creates the managers and built-in tokens; the Guid overload leaves
        /// engineManager, classManager and docManager null.
        /// </summary>
        public Session()
        {
            this.engineManager = Obnevio.BatchProcessor.BPManager.Instance.SessionFactory.CreateEngineManager();
            this.classManager = Obnevio.BatchProcessor.BPManager.Instance.SessionFactory.CreateClassManager();
            this.docManager = Obnevio.BatchProcessor.BPManager.Instance.SessionFactory.CreateDocumentRevision();

            this.SetItemParent(this.classManager);
            this.SetItemParent(this.docManager);

            // Built-in date and time tokens take this.Name, which is still null while the
            // constructor runs.
            this.tokens.Add(new Token(Resources.DateToken, TokenType.Date, this.Name));
            this.tokens.Add(new Token(Resources.TimeToken, TokenType.Time, this.Name));
            this.tokens.Add(new Token(Resources.DateTimeToken, TokenType.DateTime, this.Name));
        }

        /// <summary>
        /// Leaves managers unset, so EngineManager, ClassManager, GetTokens and Publish on such an
        /// instance hit null references.
        /// </summary>
        public Session(Guid sessionId)
        {
            this.sessionId = sessionId;
        }

        private IBPUndo undoManager;
        private PreProcessing preProcessing;
        private bool isModified;

        /// <summary>Raised when the session is marked modified; the sender is the session, the value the changed item.</summary>
        public event EventHandler<Obnevio.EventArgs<ISessionItem>> Modified;

        /// <summary>Gets the undo systems of the session, created on first use.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual IBPUndo UndoManager
        {
            get
            {
                if (undoManager == null)
                    undoManager = new BPUndo();
                return undoManager;
            }
        }

        /// <summary>Gets the pre-processing of the session, created on first use.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual PreProcessing PreProcessing
        {
            get
            {
                if (preProcessing == null)
                {
                    preProcessing = Obnevio.BatchProcessor.BPManager.Instance.SessionFactory.CreatePreProcessing();
                    this.SetItemParent(preProcessing);
                }
                return preProcessing;
            }
        }

        private ProcessProfilesRoot processProfilesRoot;

        /// <summary>Gets the root of the process profiles of the session, created on first use.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual ProcessProfilesRoot ProcessProfilesRoot
        {
            get
            {
                if (processProfilesRoot == null)
                {
                    processProfilesRoot = new ProcessProfilesRoot();
                    this.SetItemParent(processProfilesRoot);
                }
                return processProfilesRoot;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsModified

        {
            get { return isModified; }
            set
            {
                if (isModified != value)
                {
                    isModified = value;
                    OnModifiedChanged();
                }
            }
        }

        public virtual void MarkModified(ISessionItem item)
        {
            IsModified = true;
            Modified?.Invoke(this, new Obnevio.EventArgs<ISessionItem>(item));
        }

        /// <summary>
        /// The engine is no item of the session tree, so the session stands for it as the modified item.
        /// </summary>
        public void MarkModified(EngineProxy engine)
        {
            MarkModified((ISessionItem)this);
        }

        /// <summary>
        /// Called when the session's modified flag changes.
        /// </summary>
        protected virtual void OnModifiedChanged()
        {
        }

        /// <summary>
        /// Whether administration of the session asks for a password; the base session asks none.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsAdministrationSecured
        {
            get { return false; }
        }

        /// <summary>
        /// Whether opening the session asks for a password; the base session asks none.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsSessionSecured
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the attributes of the Session element, before its child elements.
        /// </summary>
        protected virtual void OnReadSessionXmlAttributes(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        #region Properties
        /// <summary>
        /// Gets and Sets the name of the Session
        /// </summary>        
        [Sortable(1)]
        [SREditPanelWizardHelp("SessionHelp_Name", "SessionHelp_NameDesc")]
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets and Sets the description of the Session
        /// </summary>        
        [Sortable(10)]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditMultilineTextBoxControl), false)]


        [SREditPanelWizardHelp("SessionHelp_Description", "SessionHelp_DescriptionDesc")]
        public virtual string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Gets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        [System.ComponentModel.Browsable(false)]
        public Guid SessionId
        {
            get { return this.sessionId; }
            protected set { this.sessionId = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public EngineManager EngineManager
        {
            get
            {
                return this.engineManager;
            }
        }

        /// <summary>
        /// Gets or sets whether or not to send to Repository Immediately after Exporting.
        /// </summary>
        [EditControl(typeof(Obnevio.UI.EditPanel.EditCheckboxControl), false, ShowInstructions = false)]
        [SREditPanelWizardHelp("SessionHelp_SendImmed", "SessionHelp_SendImmedDesc")]
        [SRDisplayName("SendImmedDisplayName")]
        [SRInstructions("SendImmedInstructions")]
        public virtual bool SendImmediately
        {
            get
            {
                return this.sendImmediately;
            }
            set
            {
                this.sendImmediately = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual Obnevio.BatchProcessor.ComponentModel.ClassManager ClassManager
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.classManager;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [DesignerVisible(false)]
        public Obnevio.BatchProcessor.ComponentModel.DocumentRevision DocumentManager
        {
            get
            {
                return this.docManager;
            }
            set
            {
                this.docManager = value;
            }
        }

        #endregion
        #region ISessionXmlSerialize 成员
        protected override void OnReadSessionXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "Session")
            {
                OnReadSessionXmlAttributes(reader, version, provider);
                reader.Read();
                OnReadSessionXmlProperties(reader, version, provider);
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads child elements strictly in write order: Name, Description, SessionId, engine,
        /// classes; reordering either side breaks loading.
        /// </summary>
        protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            this.Name = reader.ReadElementContentAsString();
            this.Description = reader.ReadElementContentAsString();
            // Guid parsing throws FormatException for a malformed id.
            this.sessionId = new Guid(reader.ReadElementContentAsString());
            SessionSerializeHelper.ReadObject(this.EngineManager, reader, version, provider);
            SessionSerializeHelper.ReadObject(this.ClassManager, reader, version, provider);
        }

        protected override void OnWriteSessionXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Session");
            OnWriteSessionXmlProperties(writer, provider);
            writer.WriteEndElement();
        }

        protected override void OnWriteSessionXmlProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // write inner xml
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Description", Description);
            writer.WriteElementString("SessionId", this.sessionId.ToString());
            SessionSerializeHelper.WriteObject(this.EngineManager, writer, provider);
            SessionSerializeHelper.WriteObject(this.ClassManager, writer, provider);
        }
        #endregion

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Session; }
        }

        #region INamedItem 成员

        bool INamedItem.CanRename
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region ISession Members

        /// <summary>
        /// Gets the <see cref="ISessionItem"/> requested of the system type {T}.
        /// </summary>
        /// <typeparam name="T">A system type that inherits from <see cref="ISessionItem"/>.</typeparam>
        /// <returns>An <see cref="ISessionItem"/> of type {T}, null if {T} is not supported.</returns>
        public T RequestSessionItem<T>() where T : class, ISessionItem
        {
            var requestedType = typeof(T);
            // Assignability test admits ClassManager or its base types; any other T gives null.
            if (typeof(ClassManager).IsAssignableFrom(requestedType))
            {
                return this.ClassManager as T;
            }
            if (typeof(DocumentRevision).IsAssignableFrom(requestedType))
            {
                return this.DocumentManager as T;
            }
            return default(T);
        }

        #endregion

        #region IBPPublisher 成员
        public virtual void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Session");
            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("SendImmediately", this.SendImmediately.ToString());
            // publish engine
            this.EngineManager.CurrentEngine.Publish(writer, provider);

            // Empty element always written so the output keeps a PreProcesses node.
            writer.WriteElementString("PreProcesses", string.Empty);

            // publish class and document
            this.ClassManager.Publish(writer, provider);
            writer.WriteEndElement();
        }

        protected virtual void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
        }
        #endregion

        #region ISupportTokens Members

        public event TokenNameChangedEventHandler TokenNameChanged;

        public event TokenDeletedEventHandler TokenRemoved;

        protected virtual void OnTokenNameChanged(string oldName, string newName)
        {
            if (this.TokenNameChanged != null)
            {
                this.TokenNameChanged(oldName, newName);
            }
        }

        protected virtual void OnTokenRemoved(string tokenName)
        {
            if (this.TokenRemoved != null)
            {
                this.TokenRemoved(tokenName);
            }
        }

        /// <summary>
        /// Gets the batch processor tokens that are visible outside the scope of the object. 
        /// </summary>
        /// <returns>Strongly-typed, user-visible collection of tokens.</returns>
        public ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> builtinTokens = new List<Token>();
            builtinTokens.AddRange(tokens);

            // Engine tokens are added only when the current engine supports tokens.
            ISupportTokens currentEngineTokenManager = this.engineManager.CurrentEngine as ISupportTokens;
            if (currentEngineTokenManager != null)
            {
                builtinTokens.AddRange(currentEngineTokenManager.GetTokens());
            }
            this.OnGetTokens(builtinTokens);
            return builtinTokens.AsReadOnly();
        }

        protected virtual void OnGetTokens(List<Token> sessionTokens)
        {

        }

        /// <summary>
        /// Gets the available batch processor tokens for item instance.
        /// </summary>
        /// <param name="currentItemKey">Key of the requesting item.</param>
        /// <returns>Strongly-typed, user-visible collection of tokens.</returns>
        public virtual ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            // Ignores the key, so every caller sees all session tokens.
            return this.GetTokens();
        }

        /// <summary>
        /// Gets the available tokens from parents and their sibling items.
        /// </summary>
        /// <returns>A strongly-typed, user-visible listing of all parent and sibling tokens
        /// available to this process proxy instance.</returns>
        /// <remarks>Guaranteed to exclude any tokens that are owned by child items.</remarks>
        public ReadOnlyCollection<Token> GetItemAvailableTokens(ISessionItem item)
        {
            if (item == null)
            {
                return null;
            }

            ISessionItem currentParent = item.Parent;
            string sender = item.Key;

            // Inherit tokens from all parent item
            // scope: global -> session -> ... -> process -> process col
            // This order ensures that the global scope (i.e. highest) token will be preferred by the token collection
            var tokens = new List<Token>();
            while (currentParent != null)
            {
                if (currentParent is ISupportTokens)
                {
                    // Each higher ancestor is inserted at the front, giving order root first, e.g.
                    // session tokens before the process list's tokens.
                    tokens.InsertRange(0, ((ISupportTokens)currentParent).GetAvailableTokens(sender));
                }

                currentParent = currentParent.Parent;
            }
            return tokens.AsReadOnly();
        }
        #endregion
    }
}
