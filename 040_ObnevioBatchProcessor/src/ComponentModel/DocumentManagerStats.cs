/*
 * Keeps running totals of documents, pages and invalid documents for the current session's
 * document revision. Refresh rebuilds the three counters by walking the revision, and the internal
 * Add and Remove methods adjust them between refreshes. The public properties only return the
 * cached fields and never walk the tree. The shared Instance is created on first use with no
 * context item, and the protected constructor serves per-item subclasses.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Cache of information about the DocumentManager.
    /// </summary>
    public class DocumentManagerStats : RevisionStats
    {
        private int cachedTotalPages;
        private int cachedTotalDocuments;
        private int cachedInvalidDocuments;

        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process.
        /// </summary>
        private static DocumentManagerStats instance;

        /// <summary>
        /// Returns the DocumentManagerStats instance.
        /// </summary>
        /// <returns></returns>
        public static DocumentManagerStats Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DocumentManagerStats();
                }
                return instance;
            }
        }

        private DocumentManagerStats()
            : base(null)
        {
        }

        /// <summary>
        /// Stats of one revision item, for the revisions that count their own documents.
        /// </summary>
        protected DocumentManagerStats(IRevisionItem contextItem)
            : base(contextItem)
        {
        }

        /// <summary>
        /// Whether a document counts as identified; the base takes every document as identified.
        /// </summary>
        protected virtual bool IsDocumentIdentified(IDocument document)
        {
            return true;
        }

        /// <summary>
        /// Whether a document class identifies its documents; any class does.
        /// </summary>
        protected virtual bool IsDocumentIdentified(DocumentClass documentClass)
        {
            return documentClass != null;
        }

        /// <summary/>
        protected new DocumentRevision DocumentManager
        {
            // Read from the current session on every access, so it is null when no session is
            // open; Refresh then leaves all three counters at zero.
            get
            {
                if ( BPManager.Instance.CurrentSession == null)
                {
                    return null;
                }
                return BPManager.Instance.CurrentSession.DocumentManager;
            }
        }

        /// <summary/>
        public new int TotalPages
        {
            // These properties hide the base members with new, so a caller holding a RevisionStats
            // reference reaches the base versions, not these cached values.
            get
            {
                return cachedTotalPages;
            }
        }

        /// <summary/>
        public new int TotalDocuments
        {
            get
            {
                return cachedTotalDocuments;
            }
        }

        /// <summary/>
        public new int TotalInvalidDocuments
        {
            get
            {
                return cachedInvalidDocuments;
            }
        }

        /// <summary/>
        public new void Refresh()
        {
            // All counters are reset first, so a refresh with no session reports zeros rather than
            // stale totals.
            cachedInvalidDocuments = 0;
            cachedTotalDocuments = 0;
            cachedTotalPages = 0;

            DocumentRevision doc = this.DocumentManager;
            if (doc != null)
            {
                // Repository and Folder items are descended into and a Document is counted with
                // its pages. Any other item type adds nothing to the totals.
                foreach ( IRevisionItem item in doc )
                {
                    // Repository and Folder items are walked for their documents; any other type
                    // that is not a Document adds nothing.
                    switch (item.ItemType)
                    {
                        case SessionItemType.Repository:
                            this.ProcessRepository( item as Repository );
                            break;
                        case SessionItemType.Folder:
                            this.ProcessFolder( item as Folder );
                            break;
                        case SessionItemType.Document:
                            // A top-level document is counted here because ProcessDocument adds
                            // only its pages and validity.
                            this.cachedTotalDocuments++;
                            this.ProcessDocument( item as IDocument );
                            break;
                    }
                }
            }
        }

        private new void ProcessFolder( Folder folder )
        {
            // An exception while counting a folder is swallowed, keeping whatever was added before
            // it.
            try
            {
                // The folder's Count is taken as its document count up front; a folder of three
                // documents with 2, 1 and 4 pages, one of them invalid, adds 3 documents, 7 pages
                // and 1 invalid.
                this.cachedTotalDocuments += folder.Count;
                foreach ( IDocument doc in folder )
                {
                    this.ProcessDocument( doc );
                }
            }
            catch
            {
            }
        }

        private new void ProcessDocument( IDocument document )
        {
            // A null document, such as one from an as-cast that did not match, adds nothing.
            if ( document != null )
            {
                this.cachedTotalPages += document.Count;
                if ( !document.IsValid )
                {
                    this.cachedInvalidDocuments++;
                }
            }
        }

        private new void ProcessRepository( Repository repository )
        {
            foreach ( Folder folder in repository )
            {
                this.ProcessFolder( folder );
            }
        }

        /// <summary>
        /// Lets callers keep the cache current as documents arrive, without a full Refresh.
        /// </summary>
        internal void AddDocument( bool isValid )
        {
            this.cachedTotalDocuments++;
            if ( !isValid )
            {
                this.cachedInvalidDocuments++;
            }
        }

        internal void AddPage()
        {
            cachedTotalPages++;
        }

        internal void RemoveDocuments( int count, int invalid )
        {
            this.cachedTotalDocuments -= count;
            // The invalid count is lowered only when both the removed invalid count and the cached
            // invalid count are positive.
            if ( invalid > 0 && cachedInvalidDocuments > 0 )
            {
                this.cachedInvalidDocuments -= invalid;
            }
        }

        internal void RemovePages( int p )
        {
            // Subtracts p pages from the cached total.
            cachedTotalPages -= p;
        }
    }
}
