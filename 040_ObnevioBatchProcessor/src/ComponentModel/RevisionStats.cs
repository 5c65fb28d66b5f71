/*
 * Counts total pages, total documents and invalid documents for one revision item, or for the
 * current session's document revision when no item is set or it has been collected. `Refresh`
 * zeroes the counters and walks the item down through repositories, folders and documents. The add
 * and remove methods then adjust the same counters one step at a time without a full walk. The
 * item is held weakly, so the stats never keep it alive.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class RevisionStats
    {
        public RevisionStats(IRevisionItem contextItem)
        {
            // Weak reference: once the item is collected, `ContextItem` returns null and `Refresh`
            // falls back to `DocumentManager`.
            this.contextItem = new WeakReference(contextItem);
        }

        /// <summary>
        /// Rebuilds the counts from nothing; if there is no item and no session, all three stay 0.
        /// </summary>
        public virtual void Refresh()
        {
            cachedInvalidDocuments = 0;
            cachedTotalDocuments = 0;
            cachedTotalPages = 0;

            IRevisionItem revisionItem = ContextItem;
            if (revisionItem == null)
            {
                revisionItem = DocumentManager;
            }

            if (revisionItem != null)
            {
                // Item types not listed here leave every counter at 0.
                switch (revisionItem.ItemType)
                {
                    case SessionItemType.DocumentRevision:
                        ProcessDocumentRevision(revisionItem as DocumentRevision);
                        break;
                    case SessionItemType.Repository:
                        ProcessRepository(revisionItem as Repository);
                        break;
                    case SessionItemType.Folder:
                    case SessionItemType.UnidentifiedDocuments:
                        ProcessFolder(revisionItem as Folder);
                        break;
                    // Documents are counted by the caller because `ProcessDocument` counts only
                    // pages and invalid documents, while `ProcessFolder` adds its whole `Count` up
                    // front.
                    case SessionItemType.Document:
                        cachedTotalDocuments++;
                        ProcessDocument(revisionItem as IDocument);
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores the class argument and adds one page.
        /// </summary>
        public virtual void AddPage(DocumentClass documentClass)
        {
            cachedTotalPages++;
        }

        internal virtual void RemoveDocuments(DocumentClass documentClass, int count, int invalid)
        {
            // The subtractions have no lower bound; the invalid count is reduced only when both
            // `invalid` and the current count are positive.
            cachedTotalDocuments -= count;
            if (invalid > 0 && cachedInvalidDocuments > 0)
            {
                cachedInvalidDocuments -= invalid;
            }
        }

        public virtual void RemovePages(DocumentClass documentClass, int pageCount)
        {
            cachedTotalPages -= pageCount;
        }

        protected internal virtual void AddDocument(DocumentClass documentClass, bool isValid)
        {
            cachedTotalDocuments++;
            if (!isValid)
            {
                cachedInvalidDocuments++;
            }
        }

        /// <summary>
        /// Only Repository, Folder and Document children are counted; other types, including
        /// UnidentifiedDocuments, are skipped here.
        /// </summary>
        protected virtual void ProcessDocumentRevision(DocumentRevision documentRevision)
        {
            foreach (IRevisionItem item in documentRevision)
            {
                switch (item.ItemType)
                {
                    case SessionItemType.Repository:
                        ProcessRepository(item as Repository);
                        break;
                    case SessionItemType.Folder:
                        ProcessFolder(item as Folder);
                        break;
                    case SessionItemType.Document:
                        cachedTotalDocuments++;
                        ProcessDocument(item as IDocument);
                        break;
                }
            }
        }

        protected virtual void ProcessFolder(Folder folder)
        {
            // The folder's `Count` is added before the documents are visited, and any exception is
            // swallowed. For example, with 3 documents where the second throws, documents rise by
            // 3 but only the first document's pages are counted.
            try
            {
                int docCount = folder.Count;
                cachedTotalDocuments += docCount;

                for (int j = 0; j < docCount; j++)
                {
                    ProcessDocument(folder[j] as IDocument);
                }
            }
            catch { }
        }

        protected virtual void ProcessDocument(IDocument document)
        {
            // A child that is not an `IDocument` reaches here as null and is skipped; the page
            // count comes from its `ICollection<Page>.Count`.
            if (document != null)
            {
                cachedTotalPages += ((System.Collections.Generic.ICollection<Page>)document).Count;
                if (!document.IsValid)
                {
                    cachedInvalidDocuments++;
                }
            }
        }

        protected virtual void ProcessRepository(Repository repository)
        {
            // Visits each folder in index order; an exception stops the walk silently, and counts
            // gathered so far are kept.
            try
            {
                int folderCount = repository.Count;
                for (int i = 0; i < folderCount; i++)
                {
                    ProcessFolder(repository[i]);
                }
            }
            catch { }
        }

        private int cachedTotalPages;
        public int TotalPages
        {
            get { return cachedTotalPages; }
        }

        private int cachedTotalDocuments;
        public int TotalDocuments
        {
            get { return cachedTotalDocuments; }
        }

        private int cachedInvalidDocuments;
        public int TotalInvalidDocuments
        {
            get { return cachedInvalidDocuments;}
        }

        private WeakReference contextItem;
        protected DocumentRevision DocumentManager
        {
            get 
            {
                // Null when no session is open, which `Refresh` treats as having nothing to count.
                if (BPManager.Instance.CurrentSession == null)
                {
                    return null; 
                }
                else
                {
                    return BPManager.Instance.CurrentSession.DocumentManager; 
                }
              }
        }

        protected IRevisionItem ContextItem
        {
            get
            {
                // Null when no item was given or it has been garbage collected.
                if (contextItem != null && contextItem.IsAlive)
                {
                    return (IRevisionItem)contextItem.Target;
                }

                return null;
            }    
        }
    }
}
