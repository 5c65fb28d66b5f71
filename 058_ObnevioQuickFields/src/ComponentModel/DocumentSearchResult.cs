namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Information about a document search result
    /// </summary>
    public class DocumentSearchResult
    {
        #region Private Fields

        private bool hasImages;
        private bool hasText;

        private string documentId;
        private string name;
        private string folder;
        private string documentClass;

        private int pageCount;
        private bool isElectronic;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this search result has any images.
        /// </summary>
        /// <value><c>true</c> if it has images; otherwise, <c>false</c>.</value>
        public bool HasImages
        {
            get { return hasImages; }
            set { hasImages = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this search result has any has text.
        /// </summary>
        /// <value><c>true</c> if it has text; otherwise, <c>false</c>.</value>
        public bool HasText
        {
            get { return hasText; }
            set { hasText = value; }
        }

        /// <summary>
        /// Gets or sets the total number of pages in this result
        /// </summary>
        /// <value>The page count.</value>
        public int PageCount
        {
            get { return pageCount; }
            set { pageCount = value; }
        }

        /// <summary>
        /// Gets or sets the storageId of this result.
        /// </summary>
        /// <value>The storageId.</value>
        public string DocumentStorageId
        {
            get { return documentId; }
            set { documentId = value; }
        }

        /// <summary>
        /// Gets or sets the class name of this result.
        /// </summary>
        /// <value>The class name.</value>
        public string DocumentClass
        {
            get { return documentClass; }
            set { documentClass = value; }
        }

        /// <summary>
        /// Gets or sets the name of this result.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the folder of this result.
        /// </summary>
        /// <value>The folder.</value>
        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        /// <summary>
        /// Returns true if the Document is an electronic document
        /// </summary>
        /// <value>Is electronic document</value>
        public bool IsElectronic
        {
            get { return isElectronic; }
            set { isElectronic = value; }
        }
        #endregion
    }
}
