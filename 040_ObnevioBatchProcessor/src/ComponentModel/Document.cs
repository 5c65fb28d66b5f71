/*
 * Models a captured document as a revision item that holds Page objects, together with its field
 * values, tags, volume, signature, tokens and the folder path it is sent to. Pages enter and leave
 * through CreateCopy, AppendPages and InsertImageRange, which move Page objects between documents
 * and reassign their Parent. Changes to metadata call MarkModified, and the storage members treat
 * a document as modified until the storage manager has saved it with an id and an existing XML
 * file. Validation checks fields, tags and volume and then the name, and stores the result in the
 * flag that also decides whether the document may be stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using Obnevio.BatchProcessor.ComponentModel.Design;
using Res = Obnevio.BatchProcessor.Resources;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName( "Document_Name" )]
    [BPItem( AdminItem = false )]
    [Designer( typeof( DocumentDesigner ), typeof( BPItemDesigner ) )]
    [SRBitmap( "DocumentImage" )]
    [Obnevio.ComponentModel.WizardIgnoreAttribute( true )]
    [StandardCommandSupport( SupportDelete = true, SupportRename = true, SupportCut = true, SupportPaste = true )]
    public class Document : BaseRevisionItem<Page>, IDocument, ICompositeImageItem, IStorageItem, IEnumerable, IValidatedItem
    {
        /// <summary>
        /// Name of the document class this document belongs to; null or empty makes DocumentClass
        /// fall back to the session's first class.
        /// </summary>
        private string documentClass;
        private string xmlFile;
        private string id;
        /// <summary>
        /// Set by MarkModified and cleared only after Save returns; IStorageItem.IsModified also
        /// reports true for other reasons.
        /// </summary>
        private bool isModified;
        private int pageOffset;
        /// <summary>
        /// Free-form name/value pairs; the class's ProcessScannedDocument reads the "Repository"
        /// and "Folder" keys from here to decide where the document is filed.
        /// </summary>
        private readonly Dictionary<string, string> documentProperties = new Dictionary<string, string>();
        private DigitalSignatureProperties signature;
        private BPFields fields = new BPFields();
        private Tags tags = new Tags();
        private VolumeProperties volume = new VolumeProperties();
        /// <summary>
        /// Read from resources once for the type; ValidateName rejects any name that contains it.
        /// </summary>
        private static string folderPathSeparator = Res.FolderPathSeparator;
        /// <summary>
        /// Starts true, so a new document counts as valid and storable until a validation says
        /// otherwise.
        /// </summary>
        private bool isValid = true;
        /// <summary>
        /// Backs both FolderPath and SendImmediatelyFolderPath, so setting either one changes the
        /// other.
        /// </summary>
        private string folderpath;

        public Document()
        {
            // The fields and tags collections become children of this document; CreateCopy and the
            // IDocument setters do the same again whenever a collection is replaced.
            SetItemParent( fields );
            SetItemParent( tags );

        }

        [Browsable( false )]
        public IDictionary<string, string> DocumentProperties
        {
            get { return documentProperties; }
        }

        [Browsable( false )]
        public string DocumentClassName
        {
            get { return documentClass; }
            set { documentClass = value; }
        }

        #region internals

        [Browsable( false )]

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Document; }
        }

        [Browsable( false )]
        public IEnumerable Images { get { return this; } }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        #region IImageItemEnumerable Members

        [Browsable( false )]
        IImageItem ICompositeImageItem.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// Factory for new pages; a derived document kind can override it to supply its own Page
        /// type, and IDocument.CreatePage forwards here.
        /// </summary>
        protected internal virtual Page CreatePage()
        {
            return new Page();
        }
        #endregion
        #endregion

        [Obnevio.ComponentModel.DesignerVisible( false )]
        [Browsable( false )]
        public virtual DocumentClass DocumentClass
        {
            get
            {
                // With no class name set, the first class of the current session's class manager
                // is used; otherwise the class is looked up by its stored name on every call, with
                // nothing cached.
                if( string.IsNullOrEmpty( documentClass ) )
                    return BPManager.Instance.CurrentSession.ClassManager[0];
                return BPManager.Instance.CurrentSession.ClassManager[documentClass];
            }
        }

        [Obnevio.ComponentModel.DesignerVisible( false )]
        [Browsable( false )]
        public DigitalSignatureProperties Signature
        {
            get { return signature; }
            set
            {
                // Only a different reference marks the document modified; assigning the same
                // object again changes nothing.
                if( signature != value )
                {
                    signature = value;
                    MarkModified();
                }
            }
        }

        [SRInstructions( "DocumentNameInstructions" )]
        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.DocumentNameControl, Obnevio.BatchProcessor.UI", false, Location = Obnevio.ComponentModel.EditPanelLocation.Header )]
        [Obnevio.ComponentModel.EditPanelDisplayOptions( TitleBarHeight = 0, Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Always, TitleBorderOnly = false, TitleFontSize = 8, MarginTop = 7, MarginBottom = 15 )]
        [Browsable( true )]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.TemplateComboBox, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
        [SRDisplayName( "TemplateDisplayName" )]
        [SRCategory( "FieldsCategory" )]
        [Obnevio.ComponentModel.EditPanelDisplayOptions( Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Always, TitleBorderOnly = false, TitleFontSize = 8 )]
        [RefreshProperties( RefreshProperties.All )]
        [Obnevio.ComponentModel.Sortable( 1 )]
        public TemplateProperties Template
        {
            // The template is held by the fields collection, so it goes along with the fields when
            // CreateCopy clones them.
            get { return fields.Template; }
            set { fields.Template = value; }
        }

        [Obnevio.ComponentModel.DesignerVisible( false )]
        [Obnevio.ComponentModel.EditPanelDisplayOptions( Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Always, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -8 )]
        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.FieldViewerEditPanel, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
        [SRCategory( "FieldsCategory" )]
        [Obnevio.ComponentModel.Sortable( 100 )]
        public BPFields Fields
        {
            get { return fields; }
            protected set { fields = value; }
        }

        [Obnevio.ComponentModel.DesignerVisible( false )]
        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.TagsEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
        [SRCategory( "TagsCategory" )]
        [SRInstructions( "TagsInstructions" )]
        [SRDisplayName( "TagsDisplayName" )]
        [Obnevio.ComponentModel.Sortable( 100 )]
        [Obnevio.ComponentModel.EditPanelDisplayOptions( Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Always, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -2 )]
        public Tags Tags
        {
            get { return tags; }
        }

        [SRCategory( "SettingsCategory" )]
        [Obnevio.ComponentModel.EditControl( "Obnevio.BatchProcessor.UI.VolumeItemEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false )]
        [SRDisplayName( "VolumeDisplayName" )]
        [Obnevio.ComponentModel.EditPanelDisplayOptions( Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Always, TitleBorderOnly = false, TitleFontSize = 8 )]
        public VolumeProperties Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        #region Document Operations

        /// <summary>
        /// Creates a document of the same class with cloned fields and tags and the same name,
        /// class name and volume, and adds it to this document's folder when the parent is a
        /// Folder. With movePages set and a valid index, every page from indexOfFirstPage to the
        /// end moves into the copy. For example, with 5 pages and indexOfFirstPage 2, pages 2, 3
        /// and 4 move and this document keeps pages 0 and 1. An index outside 0..Count-1 moves
        /// nothing.
        /// </summary>
        public virtual Document CreateCopy( bool metadata, bool movePages, int indexOfFirstPage )
        {
            var newDoc = (Document)this.DocumentClass.CreateDocument();
            newDoc.fields = fields.Clone() as BPFields;
            newDoc.tags = tags.Clone() as Tags;
            // The clones are made children of the new document, as the constructor does for a
            // document's own collections.
            newDoc.SetItemParent( newDoc.fields );
            newDoc.SetItemParent( newDoc.tags );
            newDoc.Name = Name;
            newDoc.documentClass = documentClass;
            newDoc.volume = volume;
            // A copy of a document that is not in a folder is returned without being placed
            // anywhere.
            var folder = Parent as Folder;
            if( folder != null )
                folder.Add( newDoc );
            if( movePages && indexOfFirstPage >= 0 && indexOfFirstPage < Count )
            {
                var pagesToMove = new Page[Count - indexOfFirstPage];
                // The pages are copied out first, because RemoveRange drops them from this list
                // before they could be added to the new document.
                InnerList.CopyTo( indexOfFirstPage, pagesToMove, 0, pagesToMove.Length );

                //remove originals from this parent
                InnerList.RemoveRange( indexOfFirstPage, pagesToMove.Length );

                //add to destination
                newDoc.InnerList.AddRange( pagesToMove );

                //change parents
                foreach( var page in pagesToMove )
                    page.Parent = newDoc;

                // Only this document is flagged as modified here; the copy is not marked.
                MarkModified();

            }
            return newDoc;
        }

        /// <summary>
        /// Makes the same copy as the overload above, but here the pages named in the list move to
        /// the new document and the rest stay, each side keeping the original page order. For
        /// example, with pages A, B, C, D and the list [B, D], this document keeps A and C and the
        /// copy gets B and D. Nothing moves when the list is empty or its count equals the page
        /// count.
        /// </summary>
        public virtual Document CreateCopy( bool metadata, bool movePages, List<Page> pages )
        {
            var newDoc = (Document)this.DocumentClass.CreateDocument();
            newDoc.fields = fields.Clone() as BPFields;
            newDoc.tags = tags.Clone() as Tags;
            newDoc.SetItemParent( newDoc.fields );
            newDoc.SetItemParent( newDoc.tags );
            newDoc.Name = Name;
            newDoc.documentClass = documentClass;
            newDoc.volume = volume;
            var folder = Parent as Folder;

            if( folder != null )
                folder.Add( newDoc );

            if( movePages && pages.Count > 0 && pages.Count != Count )
            {
                // pagesToMove holds the pages not in the list, which stay in this document, and
                // pagesToAdd holds the listed pages, which go to the copy; the array is sized as
                // the page count minus the list's count.
                var pagesToMove = new Page[Count - pages.Count];
                List<Page> pagesToAdd = new List<Page>();
                // j starts at -1 because it is incremented before each store, so the first kept
                // page lands at index 0.
                int j = -1;
                for( int i = 0; i < Count; i++ )
                {
                    if( !pages.Contains( this[i] ) )
                    {
                        pagesToMove[++j] = this[i];
                    }
                    else
                    {
                        pagesToAdd.Add( this[i] );
                    }
                }

                //remove all items
                InnerList.Clear();

                //add pagesToMove
                InnerList.AddRange( pagesToMove );
                //add to destination
                newDoc.InnerList.AddRange( pagesToAdd );

                //change parents
                foreach( var page in pagesToAdd )
                    page.Parent = newDoc;

                MarkModified();

            }
            return newDoc;

        }

        #endregion

        #region IDocument Members

        /// <summary>
        /// Moves every page of the given document to the end of this one; asking for a clone is
        /// refused with an exception. Pages are re-parented first, then appended in order, then
        /// removed from the source from the last index down, so each RemoveAt leaves the indexes
        /// still to be removed unchanged. This document is not marked modified here.
        /// </summary>
        public void AppendPages( IDocument document, bool clone )
        {
            if( clone )
                throw ER.NewNotImplementedException();
            //move - but do not copy document level metadata
            foreach( var page in document )
                page.Parent = this;

            // AddRange takes the source document as the enumeration of its pages, so they are
            // appended in their source order.
            InnerList.AddRange( document );

            for( int i = document.Count - 1; i >= 0; i-- )
                document.RemoveAt( i );
        }

        /// <summary>
        /// The document's storage id (see <see cref="IStorageItem.Id"/>).
        /// </summary>
        [Browsable( false )]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The path of the folder the document is put in (the same as <see cref="SendImmediatelyFolderPath"/>).
        /// </summary>
        [Browsable( false )]
        public string FolderPath
        {
            get { return folderpath; }
            set { folderpath = value; }
        }

        /// <summary>
        /// Filled during processing; the property hands out this same dictionary, so callers add to
        /// it directly.
        /// </summary>
        private readonly TokenDictionary tokens = new TokenDictionary();

        /// <summary>
        /// The token values the processing of the document and its pages gave.
        /// </summary>
        [Browsable( false )]
        public TokenDictionary Tokens
        {
            get { return tokens; }
        }

        /// <summary>
        /// Whether the user has bookmarked the document.
        /// </summary>
        [Browsable( false )]
        public bool IsBookmarked { get; set; }

        /// <summary>
        /// Whether any of the document's pages is bookmarked.
        /// </summary>
        [Browsable( false )]
        public bool HasBookmarkedPages
        {
            get
            {
                // Stops at the first bookmarked page; a document with no pages reports false.
                foreach( Page page in this )
                {
                    if( page.IsBookmarked )
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Stays null until assigned, which is how the getter tells a document's own setting from
        /// the class default.
        /// </summary>
        private SendingDocumentOptions sendingDocumentOptions;

        /// <summary>
        /// How the document is sent to the repository: its own options once set, else those of its
        /// document class.
        /// </summary>
        [Browsable( false )]
        public SendingDocumentOptions SendingDocumentOptions
        {
            get
            {
                if( sendingDocumentOptions != null )
                    return sendingDocumentOptions;
                ISession session = BPManager.Instance.CurrentSession;
                // The class is consulted only when a session exists and has at least one class,
                // since DocumentClass indexes the class manager.
                DocumentClass documentClass = session != null && session.ClassManager.Count > 0 ? DocumentClass : null;
                // The last fallback is a new default instance on each call and is not kept, so
                // changes made to it are lost; assign the property to keep options.
                return documentClass != null ? documentClass.SendingDocumentOptions : new SendingDocumentOptions();
            }
            set { sendingDocumentOptions = value; }
        }

        /// <summary>
        /// Current folderpath all pages will be written to.
        /// </summary>
        [Browsable( false )]
        public string SendImmediatelyFolderPath
        {
            get
            {
                return folderpath;
            }
            set
            {
                folderpath = value;
            }
        }

        // The members below make this the capture model's IDocument, the kind of document the
        // session processor, folders and designers hand on; they keep their values as set.
        private byte documentClassId;
        private MetadataUpdateOptions documentMetadataUpdateOptions;
        private UpdatePageOptions documentUpdatePageOptions;

        IEnumerable<Page> IDocument.Pages
        {
            get { return this; }
        }

        Tags IDocument.Tags
        {
            get { return tags; }
            // Replacing the tags through IDocument makes the new collection a child of this
            // document, as the constructor does for the original.
            set
            {
                tags = value;
                SetItemParent( tags );
            }
        }

        /// <summary>
        /// Kept apart from the class name: the name drives DocumentClass, while this id is only
        /// stored and returned.
        /// </summary>
        byte IDocument.DocumentClassId
        {
            get { return documentClassId; }
            set { documentClassId = value; }
        }

        BPFields IDocument.Fields
        {
            get { return fields; }
            set
            {
                fields = value;
                SetItemParent( fields );
            }
        }

        MetadataUpdateOptions IDocument.MetadataUpdateOptions
        {
            get { return documentMetadataUpdateOptions; }
            set { documentMetadataUpdateOptions = value; }
        }

        UpdatePageOptions IDocument.UpdatePageOptions
        {
            get { return documentUpdatePageOptions; }
            set { documentUpdatePageOptions = value; }
        }

        bool IDocument.HasBookmarkedPages
        {
            get { return HasBookmarkedPages; }
            // The flag follows the pages' own bookmarks, so there is nothing to set.
            set { }
        }

        /// <summary>
        /// Takes the name and folder path of the class's document properties.
        /// </summary>
        void IDocument.AssignProperties( object documentProperties )
        {
            BPDocumentProperties properties = documentProperties as BPDocumentProperties;
            // Any other kind of properties object is ignored, and the document is left unmodified.
            if( properties != null )
            {
                Name = properties.DocumentName;
                FolderPath = properties.FolderPath;
                MarkModified();
            }
        }

        /// <summary>
        /// A document can be dropped only on a document of the same kind.
        /// </summary>
        bool IDocument.CanDrop( IDocument targetDoc )
        {
            // Compares exact runtime types, so a derived document kind does not match its base
            // kind in either direction.
            return targetDoc != null && targetDoc.GetType() == GetType();
        }

        IDocument IDocument.CreateCopy( bool metadata, bool movePages, int indexOfFirstPage )
        {
            return CreateCopy( metadata, movePages, indexOfFirstPage );
        }

        IDocument IDocument.CreateCopy( bool metadata, bool movePages, List<Page> pages )
        {
            return CreateCopy( metadata, movePages, pages );
        }

        /// <summary>
        /// The document as it is sent to the repository: name, volume, page files and the folder
        /// it stands in (else its folder path).
        /// </summary>
        DocumentProperties IDocument.CreateDocumentProperties()
        {
            DocumentProperties documentProperties = new DocumentProperties();
            documentProperties.Name = Name;
            documentProperties.PageNumber = -1;
            documentProperties.Volume = volume;
            // Adds one LfPage per page, in page order, each holding that page's image, text and
            // location file paths.
            foreach( Page page in this )
            {
                LfPage lfPage = new LfPage();
                lfPage.ImagePath = page.ImageFile;
                lfPage.TextPath = page.TextFile;
                lfPage.LocationsPath = page.LocationFile;
                documentProperties.PageStore.Add( lfPage );
            }
            documentProperties.ParentFolder = new FolderProperties();
            Folder folder = Parent as Folder;
            // A document inside a Folder reports that folder's name; otherwise it reports the
            // FolderPath string, or an empty name when that is null.
            documentProperties.ParentFolder.Name = folder != null ? folder.Name : ( FolderPath ?? string.Empty );
            return documentProperties;
        }

        int IDocument.IndexOf( ISessionItem pageItem )
        {
            // Anything that is not a Page is passed on as null.
            return IndexOf( pageItem as Page );
        }

        Page IDocument.CreatePage()
        {
            return CreatePage();
        }

        /// <summary>
        /// Runs the full validation and returns the flag that validation leaves behind.
        /// </summary>
        bool IValidatableItem.Validate()
        {
            Validate();
            return isValid;
        }

        bool IValidatableItem.Validate( List<string> errors )
        {
            Validate( errors );
            return isValid;
        }

        #endregion

        #region IStorageItem Members

        string IStorageItem.XmlFile
        {
            get { return xmlFile; }
            set { xmlFile = value; }
        }

        string IStorageItem.Id
        {
            get { return id; }
            set { id = value; }
        }

        void IStorageItem.Delete()
        {
            // Each page that is a storage item deletes its own stored data before the document's
            // stored record is removed by id.
            foreach( IStorageItem item in this )
            {
                if( item != null )
                {
                    item.Delete();
                }
            }

            // The session processor is cleared so it does not keep pointing at a deleted document
            // as the one being scanned.
            if( BPManager.Instance.SessionProcessor.CurrentScanDocument == this )
            {
                BPManager.Instance.SessionProcessor.CurrentScanDocument = null;
            }

            BPManager.Instance.SessionProcessor.StorageManager.DeleteStoredDocument( id );

        }

        #endregion
        #region IValidatedItem Members

        [Browsable( false )]
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // Only an actual change calls OnIsValidChanged.
                if( isValid != value )
                {
                    isValid = value;
                    OnIsValidChanged();
                }
            }
        }
        protected virtual void OnIsValidChanged()
        {
        }


        public void Validate()
        {
            OnValidate();
        }

        public void Validate( List<string> errors )
        {
            OnValidate( errors );
        }

        [Browsable( false )]
        public int PageOffset
        {
            get { return pageOffset; }
            set { pageOffset = value; }
        }

        #endregion

        /// <summary>
        /// Collects errors into a throwaway list; only the resulting valid state is kept.
        /// </summary>
        protected virtual void OnValidate()
        {
            List<string> errors = new List<string>();
            OnValidate( errors );
        }

        protected virtual void OnValidate( List<string> errors )
        {
            // With a null list, errors are gathered into a local list and then discarded.
            if( errors == null )
                errors = new List<string>();

            bool valid = true;

            IValidatedItem item;

            item = fields as IValidatedItem;
            if( item != null )
            {
                item.Validate( errors );
                valid &= item.IsValid;
            }

            // Tags are checked only if the fields passed, and the volume only if both passed, so
            // once one part fails the later parts add no errors.
            if( valid )
            {
                item = tags as IValidatedItem;
                if( item != null )
                {
                    item.Validate( errors );
                    valid &= item.IsValid;
                }
            }

            if( valid )
            {
                item = volume as IValidatedItem;
                if( item != null )
                {
                    item.Validate( errors );
                    valid &= item.IsValid;
                }
            }

            string validationError;
            // The name is always checked, even after a failure above, so its error is added
            // alongside any error from the fields.
            valid &= ValidateName( Name, out validationError );
            if( !string.IsNullOrEmpty( validationError ) )
                errors.Add( validationError );

            // Assigns the field rather than IsValid, so OnIsValidChanged is not called by
            // validation.
            isValid = valid;
        }

        /// <summary>
        /// A null or empty name fails first with the validation error for 900, and a name
        /// containing the folder path separator fails with the one for 903. Only a name that passes
        /// both checks leaves validationError null and returns true.
        /// </summary>
        public static bool ValidateName( string newName, out string validationError )
        {

            if( string.IsNullOrEmpty( newName ) )
            {
                validationError = ER.GetValidationError( 900 );
                return false;
            }
            if( newName.Contains( folderPathSeparator ) )
            {
                validationError = ER.GetValidationError( 903 );
                return false;
            }
            validationError = null;
            return true;
        }
        [Browsable( false )]
        public override bool CanRename
        {
            get { return true; }
        }

        #region IStorageItem Members

        bool IStorageItem.CanStore
        {
            // A document that failed its last validation is not stored.
            get { return isValid; }
        }

        bool IStorageItem.IsModified
        {
            get
            {
                // A document counts as changed when it is flagged, when it has no id or XML file
                // yet, or when its XML file no longer exists on disk. So a new document, or one
                // whose file was removed, always reports modified.
                return isModified ||
                        string.IsNullOrEmpty( id ) ||
                        string.IsNullOrEmpty( xmlFile ) ||
                        !File.Exists( xmlFile );
            }
        }

        bool IStorageItem.Save()
        {
            // The flag is cleared only after SaveDocument returns; an exception from it leaves the
            // flag set.
            BPManager.Instance.SessionProcessor.StorageManager.SaveDocument( this );
            isModified = false;
            return true;
        }

        #endregion

        public void MarkModified()
        {
            isModified = true;
        }

        /// <summary>
        /// Inserts the image items as pages, starting at the given index.
        /// </summary>
        public void InsertImageRange( int insertionPoint, IImageItem[] itemsToMove )
        {
            // A null array inserts nothing.
            if( itemsToMove == null )
                return;
            for( int i = 0; i < itemsToMove.Length; i++ )
            {
                // Items go to consecutive indexes in array order, so inserting 3 items at 2 places
                // them at 2, 3 and 4 and shifts the old page at 2 to 5. Each item must be a Page,
                // otherwise the cast throws InvalidCastException.
                Insert( insertionPoint + i, (Page)itemsToMove[i] );
            }
        }
    }
}
