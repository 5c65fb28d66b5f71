/*
 * Defines a document class, the set of rules a session uses to create, identify, process, file and
 * store documents of one kind. Child settings such as identifications, image processes, post
 * processes, document properties, the destination process and sample images are created on first
 * access and made children of the class. Session XML is written and read back in one fixed element
 * order, and Publish writes a separate summary of the same settings. Storing goes through an
 * output process adapter that PrepareDocumentForStore must create before StoreDocument does
 * anything; scanned documents are filed into a repository and folder that DocumentManagerHelper
 * finds, or that are created when missing.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Res = Obnevio.BatchProcessor.Resources;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [Designer( typeof( BPItemDesigner ), typeof( BPItemDesigner ) )]
    [BPItem]
    [StandardCommandSupport( SupportPaste = true, SupportCopy = true, SupportCut = true )]
    [StandardCommandSupport( SupportDelete = true )]
    [StandardCommandSupport( SupportRename = true )]
    public class DocumentClass : BaseTreeItemImpl, ISupportTokens, INamedItem, IScannedDocumentProcessor, IBPPublisher
    {

        #region Fields
        private string name;
        private int documentLength;
        /// <summary>
        /// Kept as text, starting at "1"; the Count setter accepts only strings that parse as a
        /// non-negative integer.
        /// </summary>
        private string count = 1.ToString();
        private int insertAfterPageNumber = -1;
        private SendingDocumentOptions sendingOptions = new SendingDocumentOptions();
        private int entryID;
        private Identifications identifications;
        private ImageProcesses imageProcesses;
        /// <summary>
        /// Typed as object; the base class supplies BPDocumentProperties, which DocumentName reads
        /// through a cast.
        /// </summary>
        private object documentProperties;
        private IDestinationProcess destinationProperties;
        private SampleImages sampleImages;
        /// <summary>
        /// Set to the class itself in OnInitialize unless a derived class overrides that method.
        /// </summary>
        private IScannedDocumentProcessor scannedDocumentProcessor;
        /// <summary>
        /// Created by the first PrepareDocumentForStore and kept for later stores; both
        /// StoreDocument overloads skip storing while it is null.
        /// </summary>
        private OutputProcessAdapter outputProcess;
        private DocumentClassFlags flags = DocumentClassFlags.DefaultDocClass;
        /// <summary>
        /// Protected so derived classes can add tokens; GetTokens hands out a read-only view of
        /// this same list.
        /// </summary>
        protected List<Token> tokens = new List<Token>();
        #endregion
        #region ctor

        /// <summary>
        /// The three virtual calls run before any derived constructor body, in the order flags,
        /// then initialization, then tokens, so overrides cannot rely on state set in a derived
        /// constructor.
        /// </summary>
        public DocumentClass()
        {
            InitializeFlags();
            OnInitialize();
            InitializeTokens( tokens );
        }

        /// <summary>
        /// Fills the class's token list, at construction.
        /// </summary>
        protected virtual void InitializeTokens( List<Token> list )
        {
            // The count token takes the class's Name as it stands during construction.
            list.Add( new Token( Res.CountToken, TokenType.Numeric, Name ) );
        }
        protected virtual void OnInitialize()
        {
            scannedDocumentProcessor = this;
        }
        #endregion

        /// <summary>
        /// Creates the output process adapter on first use, then pushes each given property into
        /// the output process by key. The base OutputProcessType is null, so on a class that does
        /// not override it this throws the exception for code 215 instead of creating an adapter. A
        /// null or empty dictionary only makes sure the adapter exists.
        /// </summary>
        public virtual void PrepareDocumentForStore( IDocument document, IDictionary<string, object> properties )
        {
            if( outputProcess == null )
            {
                if( OutputProcessType == null )
                {
                    throw ER.NewException( 215 );
                }
                outputProcess = CreateOutputProcessAdapter();
            }

            if( properties != null && properties.Count > 0 )
            {
                var proc = outputProcess.OutputProcess;
                foreach( KeyValuePair<string, object> item in properties )
                {
                    proc.set_Properties( item.Key, item.Value );
                }
            }
        }

        /// <summary>Creates the adapter that hosts this class's output process.</summary>
        protected virtual OutputProcessAdapter CreateOutputProcessAdapter()
        {
            return new OutputProcessAdapter( this, OutputProcessType );
        }

        /// <summary>
        /// Stores the document through the class's output process (made by PrepareDocumentForStore)
        /// with the options; the default result until the process is made.
        /// </summary>
        public virtual Runtime.StoreDocumentResult StoreDocument( IDocument document, Runtime.StoreDocumentOptions options )
        {
            // Until PrepareDocumentForStore has created the adapter, nothing is stored and the
            // default result is returned.
            if( outputProcess == null )
                return Runtime.StoreDocumentResult.DefaultResult;
            // The caller's options object is changed in place before it is passed on.
            options.FormatType = Runtime.DocumentFormatType.RealObject;
            return outputProcess.StoreDocument( document, options );
        }

        public virtual void StoreDocument( IDocument document )
        {
            if( outputProcess != null )
            {
                // The document must also be an IStorageItem; its XML file path, not the object
                // itself, is handed to the output process.
                outputProcess.StoreDocument( ( (IStorageItem)document ).XmlFile );
            }
        }

        [Browsable( false )]
        public virtual Type OutputProcessType
        {
            get { return null; }
        }

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.DocumentClass; }
        }

        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.DocumentLengthEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
        [Obnevio.ComponentModel.Sortable( 1 )]
        [SRDisplayName( "DocumentLength_DisplayName" )]
        public virtual int DocumentLength
        {
            get { return documentLength; }
            set
            {
                // Only an actual change is stored and reported to OnPropertyChanged, with the old
                // and new lengths.
                if( documentLength != value )
                {
                    var old = documentLength;
                    documentLength = value;
                    OnPropertyChanged( "DocumentLength", old, value );
                }
            }
        }

        [Obnevio.ComponentModel.Sortable( 11 )]
        [SRInstructions( "CountTokenInstructions" )]
        [SRDisplayName( "Count_DisplayName" )]
        [Obnevio.ComponentModel.EditControl( typeof( Obnevio.UI.EditPanel.EditTextBoxControl ) )]
        public virtual string Count
        {
            get { return count; }
            set
            {
                if( count != value )
                {
                    string oldCount = count;
                    int tempCount = 0;
                    // Text that is not an integer, or that is negative, is replaced by the
                    // previous value. With count "1", setting "abc" or "-2" keeps "1", while "3"
                    // stores "3". Parsing uses the invariant culture and any number style, and
                    // accepted text is stored as typed, not normalised. A rejected value still
                    // reaches OnPropertyChanged, with equal old and new values.
                    if( !int.TryParse( value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempCount ) || tempCount < 0 )
                        value = oldCount;
                    count = value;
                    OnPropertyChanged( "Count", oldCount, value );
                }
            }
        }

        [Obnevio.ComponentModel.Sortable( 21 )]
        [SRDisplayName( "SendingDocumentOptions_DisplayName" )]
        [SRInstructions( "SendingDocumentOptions_Instructions" )]
        public virtual SendingDocumentOptions SendingDocumentOptions
        {
            get { return sendingOptions; }
            set
            {
                // Compares references, so assigning a different options object with equal settings
                // still counts as a change.
                if( sendingOptions != value )
                {
                    var old = sendingOptions;
                    sendingOptions = value;
                    OnPropertyChanged( "SendingDocumentOptions", old, value );
                }
            }
        }

        /// <summary>
        /// The class's id, which its documents name it by; 0 until the class manager assigns one
        /// (see <see cref="ClassManager.AssignId"/>), 255 for the unidentified documents' class.
        /// </summary>
        [Browsable( false )]
        public byte DocumentClassId { get; set; }

        /// <summary>The name given to the class's new documents (see <see cref="BPDocumentProperties.DocumentName"/>); null where the properties keep none.</summary>
        [Browsable( false )]
        public virtual string DocumentName
        {
            get
            {
                BPDocumentProperties properties = DocumentProperties as BPDocumentProperties;
                return properties != null ? properties.DocumentName : null;
            }
            set
            {
                BPDocumentProperties properties = DocumentProperties as BPDocumentProperties;
                if( properties != null )
                    properties.DocumentName = value;
            }
        }

        [Browsable( false )]
        public int EntryID
        {
            get { return entryID; }
            set { entryID = value; }
        }

        [Browsable( false )]
        public int InsertAfterPageNumber
        {
            get { return insertAfterPageNumber; }
            set { insertAfterPageNumber = value; }
        }

        [Browsable( false )]
        public virtual Identifications Identifications
        {
            get
            {
                // First access creates an empty set through the protected setter, which also makes
                // it a child of the class.
                if( identifications == null )
                    this.Identifications = new Identifications();
                return identifications;
            }
            protected set
            {
                SetItemParent( value );
                identifications = value;
            }
        }

        /// <summary>
        /// Returns the field as it is, null if never created, so callers can check for
        /// identifications without creating them.
        /// </summary>
        protected Identifications IdentificationsInternal
        {
            get { return identifications; }
        }

        private PostProcesses postProcesses;
        private EndIdentifications endIdentifications;
        private bool enabled = true;

        /// <summary>Gets the processes run on a document after it is complete; created on first access.</summary>
        [Browsable( false )]
        public virtual PostProcesses PostProcesses
        {
            get
            {
                if( postProcesses == null )
                {
                    postProcesses = new PostProcesses();
                    SetItemParent( postProcesses );
                }
                return postProcesses;
            }
            protected set
            {
                postProcesses = value;
                SetItemParent( postProcesses );
            }
        }

        /// <summary>The post processes as kept, null until created.</summary>
        protected PostProcesses PostProcessesInternal
        {
            get { return postProcesses; }
        }

        /// <summary>Gets the identifications that end a document of this class; created on first access.</summary>
        [Browsable( false )]
        public virtual EndIdentifications EndIdentifications
        {
            get
            {
                if( endIdentifications == null )
                {
                    endIdentifications = new EndIdentifications();
                    SetItemParent( endIdentifications );
                }
                return endIdentifications;
            }
            protected set
            {
                endIdentifications = value;
                SetItemParent( endIdentifications );
            }
        }

        /// <summary>The end identifications as kept, null until created.</summary>
        protected EndIdentifications EndIdentificationsInternal
        {
            get { return endIdentifications; }
        }

        /// <summary>Gets or sets whether pages are identified as this class.</summary>
        [Browsable( false )]
        public virtual bool Enabled
        {
            get { return enabled; }
            protected set { enabled = value; }
        }

        /// <summary>Whether the class's settings may not be changed: a class that is not enabled keeps them as they are.</summary>
        [Browsable( false )]
        public bool ReadOnly
        {
            get { return !Enabled; }
        }

        /// <summary>Whether the post-processes run when a document is stored (else when the document is finished).</summary>
        [Browsable( false )]
        public bool RunAtStore { get; set; } = true;

        private RunWorkflowOptions runWorkflowOptions;

        /// <summary>The workflow started for each stored document of the class.</summary>
        [Browsable( false )]
        public RunWorkflowOptions RunWorkflowOptions
        {
            // Created on first read and kept; assigning null makes the next read create a fresh
            // default.
            get { return runWorkflowOptions ?? ( runWorkflowOptions = new RunWorkflowOptions() ); }
            set { runWorkflowOptions = value; }
        }

        [Browsable( false )]
        public virtual ImageProcesses ImageProcesses
        {
            get
            {
                if( imageProcesses == null )
                    this.ImageProcesses = new ImageProcesses();
                return imageProcesses;
            }
            protected set
            {
                imageProcesses = value;
                SetItemParent( imageProcesses );
            }
        }

        protected ImageProcesses ImageProcessesInternal
        {
            get { return imageProcesses; }
        }


        [Browsable( false )]
        public virtual object DocumentProperties
        {
            get
            {
                // The default comes from CreateDefaultDocumentProperties, so a derived class
                // decides the properties type; the result is made a child only when it is an
                // ISessionItem.
                if( documentProperties == null )
                {
                    documentProperties = CreateDefaultDocumentProperties();
                    SetItemParent( documentProperties as ISessionItem );
                }
                return documentProperties;
            }
            protected set
            {
                documentProperties = value;
                SetItemParent( value as ISessionItem );
            }
        }

        [Browsable( false )]
        public virtual IDestinationProcess DestinationProcess
        {
            get
            {
                if( destinationProperties == null )
                {
                    // Defaults to an ObnevioDestinationProcess, the type ProcessScannedDocument
                    // looks for when it chooses a repository.
                    destinationProperties = new ObnevioDestinationProcess();
                    SetItemParent( destinationProperties );
                }

                return destinationProperties;
            }

            protected set
            {
                destinationProperties = value;
                SetItemParent( value );
            }
        }

        [Browsable( false )]
        public virtual SampleImages SampleImages
        {
            get
            {
                if( sampleImages == null )
                {
                    // A new set starts with one image, the default sample file resolved through
                    // the culture resource lookup; there is no setter, so the set is only ever
                    // created here.
                    sampleImages = new SampleImages();
                    string fileName = Obnevio.Project.Cultures.FindExternalResourceFile( DefaultSampleImageFile );
                    sampleImages.Add( new SampleImage( fileName ) );
                    SetItemParent( sampleImages );
                }
                return sampleImages;
            }
        }

        protected virtual string DefaultSampleImageFile
        {
            get { return "Sample.tif"; }
        }

        /// <summary>
        /// Returns the processor set by OnInitialize; with the base initialization that is the
        /// class itself.
        /// </summary>
        [Browsable( false )]
        public IScannedDocumentProcessor ScannedDocumentProcessor
        {
            get { return scannedDocumentProcessor; }
        }

        #region Tokens and related events

        public event TokenNameChangedEventHandler TokenNameChanged;

        public event TokenDeletedEventHandler TokenRemoved;

        /// <summary>
        /// Each raiser checks for subscribers first, so raising an event with no handlers attached
        /// does nothing.
        /// </summary>
        protected virtual void OnTokenNameChanged( string oldName, string newName )
        {
            if( TokenNameChanged != null )
                TokenNameChanged( oldName, newName );
        }

        protected virtual void OnTokenRemoved( string tokenName )
        {
            if( TokenRemoved != null )
                TokenRemoved( tokenName );
        }
        #endregion

        #region INamedItem Members
        [Browsable( false )]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }


        #endregion

        #region IRenameable Members

        [Browsable( false )]
        public bool CanRename
        {
            get { return true; }
        }

        #endregion
        #region IPersistentObjectItem Members

        /// <summary>
        /// Writes the class as a DocumentClass element carrying the assembly-qualified type name,
        /// then Name, DocumentLength, Count, SendingOptions, the base properties and the child
        /// objects. OnReadSessionXml reads these back by position, so any change to the order or
        /// set of elements here must be mirrored there.
        /// </summary>
        protected override void OnWriteSessionXml( System.Xml.XmlWriter writer, IServiceProvider provider )
        {
            writer.WriteStartElement( "DocumentClass" );
            writer.WriteAttributeString( "Type", GetType().AssemblyQualifiedName );

            writer.WriteElementString( "Name", Name );
            writer.WriteElementString( "DocumentLength", DocumentLength.ToString() );
            writer.WriteElementString( "Count", Count.ToString() );
            // Create, or Replace when documents merge into the existing ones.
            writer.WriteElementString( "SendingOptions", SendingDocumentOptions.ReplaceExisting ? "Replace" : "Create" );
            // Base properties come between SendingOptions and the children; the child getters
            // below create any missing child first, so every child element is always written.
            base.OnWriteSessionXmlProperties( writer, provider );

            //*------------------Identifications------------*
            SessionSerializeHelper.WriteObject( Identifications, writer, provider );
            //*---------------Image Processes---------------*
            SessionSerializeHelper.WriteObject( ImageProcesses, writer, provider );

            SessionSerializeHelper.WriteObject( DocumentProperties, writer, provider );

            SessionSerializeHelper.WriteObject( DestinationProcess, writer, provider );

            SessionSerializeHelper.WriteObject( SampleImages, writer, provider );

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the elements written by OnWriteSessionXml strictly in their written order, because
        /// each ReadElementContentAs call consumes the current element and moves to the next one.
        /// When the reader is not on a DocumentClass element, nothing is read except a pending end
        /// element.
        /// </summary>
        protected override void OnReadSessionXml( XmlReader reader, Version version, IServiceProvider provider )
        {
            if( reader.Name == "DocumentClass" )
            {
                // Steps from the DocumentClass start element onto its first child, Name.
                reader.Read();
                name = reader.ReadElementContentAsString();
                documentLength = reader.ReadElementContentAsInt();
                count = reader.ReadElementContentAsString();
                // Every stored option but Create (Replace, Append, Prepend) adds to the existing document.
                sendingOptions = new SendingDocumentOptions { ReplaceExisting = reader.ReadElementContentAsString() != "Create" };
                // Base properties are read at the point where they were written, before the
                // children; each child getter below creates its child when missing, so ReadObject
                // has an object to fill.
                base.OnReadSessionXmlProperties( reader, version, provider );

                //*------------------Identifications----*
                SessionSerializeHelper.ReadObject( Identifications, reader, version, provider );

                //*-----------------ImageProcesses------*
                SessionSerializeHelper.ReadObject( ImageProcesses, reader, version, provider );

                //*--------------Custom Properties------*
                SessionSerializeHelper.ReadObject( DocumentProperties, reader, version, provider );

                //*--------------Obnevio Destination Process-----*
                SessionSerializeHelper.ReadObject( DestinationProcess, reader, version, provider );

                //*--------------Sample Images----------*
                SessionSerializeHelper.ReadObject( SampleImages, reader, version, provider );

            }

            // Consumes the closing tag if the reader has been left on it.
            if( reader.NodeType == XmlNodeType.EndElement )
            {
                reader.ReadEndElement();
            }
        }

        #endregion

        #region Document Class Flags
        /// <summary>
        /// Called in constructor.  The flags field is already initialized
        /// when this is called.
        /// </summary>
        protected virtual void InitializeFlags()
        {
        }

        /// <summary>
        /// With add set the given bits are turned on, otherwise they are turned off. For example,
        /// with bits 1 and 4 set, SetFlags(4, false) leaves 1 and SetFlags(2, true) gives 1, 2 and
        /// 4.
        /// </summary>
        protected void SetFlags( DocumentClassFlags classFlags, bool add )
        {
            if( add )
                flags |= classFlags;
            else
                flags = flags & ~classFlags;
        }

        [Browsable( false )]
        public DocumentClassFlags Flags
        {
            get { return flags; }
        }

        /// <summary>
        /// True only when every bit of flag is set, so a combined flag needs all its parts; a flag
        /// with no bits set always returns true.
        /// </summary>
        public bool HasFlag( DocumentClassFlags flag )
        {
            return ( ( flags & flag ) == flag );
        }

        /// <summary>
        /// Files a scanned document: it picks a repository and a folder, creating either one when
        /// missing, names the document if it has no name, then adds it to the folder. Each created
        /// item, and the document itself, is also passed to the item processor together with its
        /// new parent.
        /// </summary>
        void IScannedDocumentProcessor.ProcessScannedDocument( Document scannedDocument )
        {
            var collection = BPManager.Instance.CurrentSession.DocumentManager;
            // Reads the field rather than the lazy getter, so a class whose destination process
            // was never created, or is another type, falls through to the default repository name.
            var destProcessFromSettings = destinationProperties as ObnevioDestinationProcess;

            //Determine Repository
            //prefer repository from  documentProperties if this is defined
            string repositoryName = string.Empty;
            // Order of preference: the document's own "Repository" property, then the destination
            // profile's repository, then the Errors.Null name; an empty value at any step moves on
            // to the next.
            if( scannedDocument.DocumentProperties.ContainsKey( "Repository" ) )
                repositoryName = scannedDocument.DocumentProperties["Repository"];
            //otherwise use repository from session settings
            if( string.IsNullOrEmpty( repositoryName ) )
            {
                if( destProcessFromSettings != null && destProcessFromSettings.Profile != null )
                    repositoryName = destProcessFromSettings.Profile.Repository;
                //otherwise use default "Null"
                if( string.IsNullOrEmpty( repositoryName ) )
                    repositoryName = Errors.Null;
            }

            // A repository matches by name or key; a newly created repository takes the chosen
            // name.
            Repository repository = DocumentManagerHelper.FindRepository( repositoryName );
            if( repository == null )
            {
                repository = new Repository();
                repository.Name = repositoryName;
                collection.Add( repository );
                BPManager.Instance.ItemProcessor.AddItem( collection, repository );
            }

            //Determine Folder
            string folderName = string.Empty;
            if( scannedDocument.DocumentProperties.ContainsKey( "Folder" ) )
                folderName = scannedDocument.DocumentProperties["Folder"];
            // Without a "Folder" property, the folder is named after the class.
            if( string.IsNullOrEmpty( folderName ) )
                folderName = Name;
            Folder folder = DocumentManagerHelper.FindFolder( repository, folderName );
            if( folder == null )
            {
                folder = new Folder();
                folder.Name = folderName;
                repository.Add( folder );
                BPManager.Instance.ItemProcessor.AddItem( repository, folder );
            }
            // An unnamed document gets the default name from resources before it is filed.
            if( string.IsNullOrEmpty( scannedDocument.Name ) )
                scannedDocument.Name = Res.DefaultDocumentName;
            folder.Add( scannedDocument );
            BPManager.Instance.ItemProcessor.AddItem( folder, scannedDocument );
        }

        #endregion

        public virtual IDocument CreateDocument()
        {
            return CreateDocument( (TokenDictionary)null );
        }

        /// <summary>
        /// Creates a document of this class; the base class's documents are <see cref="Document"/>
        /// objects, a derived class's are of its own <see cref="IDocument"/> kind.
        /// </summary>
        public virtual IDocument CreateDocument( TokenDictionary tokens )
        {
            // The tokens are not used here; Document.CreateCopy casts this result to Document, so
            // a derived class's document kind must derive from Document for copies to work.
            return new Document();
        }

        public virtual bool InitializeDocument( IDocument document )
        {
            // The base hook accepts every document unchanged.
            return true;
        }

        protected virtual object CreateDefaultDocumentProperties()
        {
            return new BPDocumentProperties();
        }

        private UpdatePageOptions updatePageOptions = new UpdatePageOptions();
        private MetadataUpdateOptions metadataUpdateOptions = new MetadataUpdateOptions();

        /// <summary>
        /// How pages are stored into a document that already exists in the repository.
        /// </summary>
        [Browsable( false )]
        public virtual UpdatePageOptions UpdatePageOptions
        {
            get { return updatePageOptions; }
            set { updatePageOptions = value; }
        }

        /// <summary>
        /// How field values are written into a document that already exists in the repository.
        /// </summary>
        [Browsable( false )]
        public virtual MetadataUpdateOptions MetadataUpdateOptions
        {
            get { return metadataUpdateOptions; }
            set { metadataUpdateOptions = value; }
        }

        public virtual void PrepareDocumentForStore( IDocument document, IDictionary<string, object> properties, Runtime.StoreDocumentOptions options )
        {
            // This overload ignores the options and does the same as the two-argument version.
            PrepareDocumentForStore( document, properties );
        }

        /// <summary>
        /// This hook and the two after it are empty in the base class; derived classes override
        /// them to act around storing and deletion.
        /// </summary>
        public virtual void PrepareStoreDocumentOptions( Runtime.StoreDocumentOptions options )
        {
        }

        public virtual void CleanupAfterStore( ISessionItem storageItem, Runtime.StoreDocumentOptions options )
        {
        }

        public virtual void CleanupAfterDeletion( ISessionItem deletedItem )
        {
        }

        #region IBPPublisher Members

        /// <summary>
        /// Publishes a summary that differs from the session XML. The name, the document name
        /// (empty when none), the document length as EndPage and the raw count text become
        /// attributes. They are followed by the properties hook, the identifications and image
        /// processes, and empty EndProcesses and PostProcesses elements.
        /// </summary>
        public void Publish( XmlWriter writer, IServiceProvider provider )
        {
            writer.WriteStartElement( "DocumentClass" );
            writer.WriteAttributeString( "Name", Name );
            writer.WriteAttributeString( "DocumentName", this.DocumentName ?? String.Empty );
            writer.WriteAttributeString( "EndPage", DocumentLength.ToString() );
            writer.WriteAttributeString( "Count", this.count );

            OnPublishProperties( writer, provider );

            PublishIdentifications( writer, provider );
            PublishImageProcesses( writer, provider );
            writer.WriteElementString( "EndProcesses", string.Empty );
            writer.WriteElementString( "PostProcesses", string.Empty );

            writer.WriteEndElement();
        }

        protected virtual void OnPublishProperties( XmlWriter writer, IServiceProvider provider )
        {
            // The base class publishes an empty DocumentProperties element.
            writer.WriteElementString( "DocumentProperties", string.Empty );
        }

        protected virtual void PublishIdentifications( XmlWriter writer, IServiceProvider provider )
        {
            writer.WriteStartElement( "Identifications" );
            // Reading Identifications creates an empty set when none exists, so the content is
            // always present.
            Identifications.Publish( writer, provider );
            writer.WriteEndElement();
        }

        protected virtual void PublishImageProcesses( XmlWriter writer, IServiceProvider provider )
        {
            writer.WriteStartElement( "ImageProcesses" );
            // The Processes and ProcessGroup wrappers are written only when there is at least one
            // process; otherwise an empty ImageProcesses element is written. Each process must
            // implement IBPPublisher, or the cast throws.
            if( ImageProcesses.Count > 0 )
            {
                writer.WriteStartElement( "Processes" );
                writer.WriteStartElement( "ProcessGroup" );
                foreach( ProcessProxy proc in ImageProcesses )
                    ( (IBPPublisher)proc ).Publish( writer, provider );
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region ISupportTokens Members

        public ReadOnlyCollection<Token> GetTokens()
        {
            // A read-only wrapper over the live list, so tokens the class adds later show through
            // it.
            return tokens.AsReadOnly();
        }

        public virtual ReadOnlyCollection<Token> GetAvailableTokens( string currentItemKey )
        {
            // The base class offers the same tokens whatever the current item's key is.
            return GetTokens();
        }

        #endregion

        /// <summary>
        /// Called by the DocumentLength, Count and SendingDocumentOptions setters; the base does
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged( string propertyName, object oldValue, object newValue )
        {
        }

        protected virtual string GetPropertyDisplayName( string propertyName )
        {
            // Maps the three reported property names to their resource display names and returns
            // any other name unchanged.
            if( propertyName == "DocumentLength" )
                return Res.DocumentLength_DisplayName;
            else if( propertyName == "Count" )
                return Res.Count_DisplayName;
            else if( propertyName == "SendingDocumentOptions" )
                return Res.SendingDocumentOptions_DisplayName;
            else
                return propertyName;
        }

    }
}
