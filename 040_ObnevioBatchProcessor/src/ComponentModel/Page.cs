/*
 * Models a processed page as four file paths (image, OCR text, word locations, annotations) plus
 * the token values its processing gave, and writes them as a Page element for the engine. The page
 * plays several roles through its interfaces: image item, storage item, bookmark and revision
 * item. Storage does little: Save reports success without writing, the page never reports changes,
 * and Delete removes whichever of its four files exist. A static counter shared by all pages hands
 * out permanent keys, and keys set through PermanentKey push that counter up so later new keys
 * come after them.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.ComponentModel;
using System.IO;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName("Page_Name")]
    [BPItem(AdminItem = false)]
    [Designer(typeof(PageDesigner), typeof(BPItemDesigner))]
    [SRBitmap("PageImage")]
    public class Page : BaseTreeItemImpl, IRevisionItem, ISessionItem, INamedItem, IImageItem, IStorageItem, IBookmark, IBPPublisher
    {
        /// <summary>
        /// Paths of the page's files; any may be null or empty, and Delete skips such paths and
        /// paths whose file no longer exists.
        /// </summary>
        private string imageFile;
        private string textFile;
        private string locationFile;
        private string annotationFile;
        /// <summary>
        /// Path of the XML file the page is stored in, reached through IStorageItem.XmlFile and set
        /// by the string constructor; id backs IStorageItem.Id.
        /// </summary>
        private string xmlFile;
        private string id;

        public Page()
        {
        }

        public Page(string fileName)
        {
            this.xmlFile = fileName;
        }

        #region public properties

        public string ImageFile
        {
            get { return this.imageFile; }
            set { this.imageFile = value; }
        }

        public string TextFile
        {
            get { return this.textFile; }
            set { this.textFile = value; }
        }

        public string LocationFile
        {
            get { return this.locationFile; }
            set { this.locationFile = value; }
        }

        public string AnnotationFile
        {
            get { return this.annotationFile; }
            set { this.annotationFile = value; }
        }

        private TokenDictionary tokens = new TokenDictionary();

        /// <summary>
        /// The token values the processing of the page gave.
        /// </summary>
        [Browsable(false)]
        public TokenDictionary Tokens
        {
            get { return this.tokens; }
        }

        #endregion public properties

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Page; }
        }

        #region IImageItem Members

        /// <summary>
        /// FileName and ImageFile read and write the same field, so the image item and the page
        /// property always agree.
        /// </summary>
        public string FileName
        {
            get { return this.imageFile; }
            set
            {
                this.imageFile = value;
            }
        }

        /// <summary>
        /// The page has no name of its own: the getter always gives an empty string and the setter
        /// discards the value, in line with CanRename being false.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        public bool CanRename => false;

        #endregion IImageItem Members

        #region IStorageItem Members

        string IStorageItem.XmlFile
        {
            get { return this.xmlFile; }
            set { this.xmlFile = value; }
        }

        string IStorageItem.Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Whether the user has bookmarked the page.
        /// </summary>
        public bool IsBookmarked { get; set; }

        /// <summary>
        /// The page's key (its session item key).
        /// </summary>
        public string Key
        {
            get { return base.Key; }
        }

        /// <summary>
        /// Writes the page as the engine takes it: a Page element (its one-based number in its
        /// document, whether bookmarked) with its files and its tokens.
        /// </summary>
        void IBPPublisher.Publish(System.Xml.XmlWriter writer, System.IServiceProvider provider)
        {
            writer.WriteStartElement("Page");
            // index stays 0 unless the parent is a document; a position of -1 from IndexOf also
            // gives 0, and then PageNumber is left out.
            int index = 0;
            if (Parent is IDocument)
                index = ((IDocument)Parent).IndexOf(this) + 1;
            if (index > 0)
                writer.WriteAttributeString("PageNumber", index.ToString());
            // Written only when true, as bool.ToString text ("True"); a missing attribute means
            // not bookmarked.
            if (IsBookmarked)
                writer.WriteAttributeString("Bookmarked", IsBookmarked.ToString());
            // The four file elements are written even when a path is null or empty, always in this
            // order and before the tokens, which end up nested inside the Page element.
            writer.WriteElementString("ImageFile", ImageFile);
            writer.WriteElementString("TextFile", TextFile);
            writer.WriteElementString("LocationFile", LocationFile);
            writer.WriteElementString("AnnotationFile", AnnotationFile);
            Tokens.Publish(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deletes the page's files (see IStorageItem.Delete).
        /// </summary>
        public void Delete()
        {
            ((IStorageItem)this).Delete();
        }

        void IStorageItem.Delete()
        {
            // All four deletions share one try block whose catch swallows every exception, so a
            // file that cannot be deleted ends the method quietly and the files checked after it
            // stay on disk.
            try
            {
                if (!string.IsNullOrEmpty(this.imageFile) && File.Exists(this.imageFile))
                {
                    File.Delete(this.imageFile);
                }
                if (!string.IsNullOrEmpty(this.textFile) && File.Exists(this.textFile))
                {
                    File.Delete(this.textFile);
                }
                if (!string.IsNullOrEmpty(this.locationFile) && File.Exists(this.locationFile))
                {
                    File.Delete(this.locationFile);
                }
                if (!string.IsNullOrEmpty(this.annotationFile) && File.Exists(this.annotationFile))
                {
                    File.Delete(this.annotationFile);
                }
            }
            catch { }
        }

        /// <summary>
        /// A separate member from IStorageItem.Id: it returns -1 whatever id string the storage
        /// interface holds.
        /// </summary>
        public int Id
        {
            get { return -1; }
        }

        /// <summary>
        /// Pages can always be stored, never report themselves modified, Save writes nothing, and
        /// MarkModified does nothing.
        /// </summary>
        bool IStorageItem.CanStore
        {
            get { return true; }
        }

        bool IStorageItem.IsModified
        {
            get { return false; }
        }

        bool IStorageItem.Save()
        {
            return true;
        }

        public void MarkModified() { }

        #endregion IStorageItem Members

        #region IImageItem Members

        [Browsable(false)]
        string IImageItem.ThumbnailKey
        {
            get
            {
                // With no thumbnail key set (null or empty), the session item key serves instead,
                // so each page has a key without one being assigned.
                if (string.IsNullOrEmpty(this.thumbnailKey))
                    return ((ISessionItem)this).Key;
                return this.thumbnailKey;
            }
            set => this.thumbnailKey = value;
        }

        private string thumbnailKey;

        #endregion

        private RevisionStats stats;

        RevisionStats IRevisionItem.Stats
        {
            // Created on first access and kept, so every later read returns the same stats object.
            get { return stats ?? (stats = new RevisionStats(this)); }
        }

        private int permanentKey;
        /// <summary>
        /// Shared by every Page instance: the highest permanent key given out or set so far.
        /// </summary>
        private static int lastPermanentKey;

        /// <summary>
        /// The page's number that stays with it across saves (its PageId); keys read back raise the
        /// last one given, so a new key never repeats one already in use.
        /// </summary>
        [Browsable(false)]
        public int PermanentKey
        {
            get { return permanentKey; }
            set
            {
                permanentKey = value;
                // Example: keys 5 and 9 set when pages are read back leave the counter at 9, so
                // the next CreateNewPermanentKey gives 10; a lower key such as 3 leaves it at 9.
                if (value > lastPermanentKey)
                    lastPermanentKey = value;
            }
        }

        /// <summary>Gives the page the next unused permanent key.</summary>
        public void CreateNewPermanentKey()
        {
            // Interlocked.Increment raises the shared counter and returns the new value in one
            // atomic step, so concurrent calls each get a different value from it.
            permanentKey = System.Threading.Interlocked.Increment(ref lastPermanentKey);
        }

    }
}
