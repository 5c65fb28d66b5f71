/*
 * Moves the current selection through the session's item tree: a document manager holds
 * repositories, which hold folders, which hold documents made of pages. A document search climbs
 * from the given item to its folder, then its repository, then the manager, scanning forward or
 * backward at each level. Page searches build on it, stepping within a document and crossing into
 * neighbouring documents at its ends. The Can methods run the same search as the Navigate methods
 * and report whether it found anything; Navigate passes the result to BPManager's item processor
 * for selection. With no current item, the search starts from the manager's first entry.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Default implementation of the IRevisionNavigator interface
    /// </summary>
    public class RevisionNavigator : IRevisionNavigator
    {
        /// <summary>
        /// Quick convenience method to obtain the current Document Manager
        /// </summary>
        protected virtual DocumentRevision DocManager
        {
            // Read on each use, so every search follows whichever session is current.
            get { return BPManager.Instance.CurrentSession.DocumentManager; }
        }

        #region IRevisionNavigator Members

        /// <summary>
        /// Inicates if the navigator has more documents in the specified direction
        /// </summary>
        /// <param name="forward">True if next document requested</param>
        /// <param name="invalid">True if next or previous invalid document requested</param>
        /// <returns></returns>
        public bool CanNavigateDocument(bool forward, bool invalid)
        {
            // Runs the full search and discards the result, so the answer matches what
            // NavigateDocument would select at that moment.
            return (GetDocument(forward, invalid)!=null);
        }

        /// <summary>
        /// Indicates if the navigator has more pages in the specified direction
        /// </summary>
        /// <param name="forward">True if next page requested</param>
        /// <returns></returns>
        public bool CanNavigatePage(bool forward)
        {
            // Runs the same search as NavigatePage, from the current selection.
            return (GetPage(forward)!=null);
        }

        /// <summary>
        /// Selects the next / previous document.
        /// </summary>
        /// <param name="forward">True if next document requested</param>
        /// <param name="invalid">True if next or previous invalid document requested</param>
        /// <remarks>Uses the current Repository/Folder/Document to determine the next document to select.</remarks>
        public void NavigateDocument(bool forward, bool invalid)
        {
            IDocument document = GetDocument(forward, invalid);
            // Documents without pages are never selected. The search skips them, so the Can
            // method reports true only when there is a document with pages to move to.
            if (document!=null && document.Count > 0) BPManager.Instance.ItemProcessor.SelectItem(document);
        }


        /// <summary>
        /// Selects the next/previous page
        /// </summary>
        /// <param name="forward">True if next page requested</param>
        /// <returns></returns>
        /// <remarks>Uses the currenty selected page/document as a starting point for determining the next page to select.</remarks>
        public void NavigatePage(bool forward)
        {
            Page page = GetPage(forward);
            // Null at either end of the batch, so the selection stays as it is.
            if (page!=null) BPManager.Instance.ItemProcessor.SelectItem(page);
        }

        public void GotoPage(Page page)
        {
            // A null page leaves the selection unchanged.
            if (page != null) BPManager.Instance.ItemProcessor.SelectItem(page);
        }

        /// <summary>
        /// Explicit interface members forward to the virtual searches, so a derived navigator's
        /// overrides also serve interface callers.
        /// </summary>
        IRevisionItem IRevisionNavigator.GetNextDocument(IRevisionItem item)
        {
            return GetNextDocument(item);
        }

        IRevisionItem IRevisionNavigator.GetPreviousDocument(IRevisionItem item)
        {
            return GetPreviousDocument(item);
        }

        #endregion

        private Page GetPage(bool forward)
        {
            Page page = null;
            // Anything that is not a revision item counts as no selection.
            IRevisionItem item = BPManager.Instance.CurrentItem as IRevisionItem;
            if (item == null)
            {
                //get the first page of the first document
                if (BPManager.Instance.CurrentSession == null) return null;
                DocumentRevision manager = BPManager.Instance.CurrentSession.DocumentManager;
                if (manager.Count == 0) return null;
                // With nothing selected, the search starts at the manager's first entry; moving
                // forward from a repository finds the first page in it or after it.
                item = manager[0];
            }
            else
                if (item.ItemType == SessionItemType.Document && BPManager.Instance.CurrentPage != null)
                    item = BPManager.Instance.CurrentPage;

            if (forward)
                page = GetNextPage(item);
            else
                page = GetPreviousPage(item);
            
            return page;
        }
        
        /// <summary>
        /// Retrieves the next page of the batch
        /// </summary>
        /// <param name="item">Repository, Folder, Document or Page</param>
        /// <returns>Next page.  Returns null if end of the batch has been reached.</returns>
        protected virtual Page GetNextPage(IRevisionItem item)
        {
            // Returns the following page in the same document. On the last page it moves to the
            // next document, and the code below takes that document's first page.
            if (item.ItemType == SessionItemType.Page)
            {
                IDocument document = item.Parent as IDocument;
                if (document == null) return null;
                int i = document.IndexOf(item as Page);
                if (i != document.Count - 1)
                    return document[i + 1];
                else
                {
                    item = this.GetNextDocument(document as IRevisionItem); 
                    if (item == null) return null;
                }
            }

            // A container first gives up its first document, and the loop below then takes a page
            // from it.
            if (item.ItemType == SessionItemType.DocumentRevision
                    || item.ItemType == SessionItemType.Folder
                    || item.ItemType == SessionItemType.Repository)
            {
                item = this.GetNextDocument(item); 
                if (item == null) return null;
            }

            if (item.ItemType == SessionItemType.Document)
            {
                // Documents without pages are passed over until one has a page or none remain.
                for (IDocument document = item as IDocument; document != null; document = this.GetNextDocument(document))
                    if (document.Count > 0) return document[0];
            }
            
            return null;
        }

        /// <summary>
        /// Retrieves the previous page of the batch
        /// </summary>
        /// <param name="item">Page, Document or Folder</param>
        /// <returns>Previous page.  Returns null if the beginning of the batch has been reached.</returns>
        protected virtual Page GetPreviousPage(IRevisionItem item)
        {
            // Mirrors GetNextPage backwards: the previous page in the same document, or else the
            // last page of the nearest earlier document that has pages.
            if (item.ItemType == SessionItemType.Page)
            {
                IDocument document = item.Parent as IDocument;
                if (document == null) return null;
                int i = document.IndexOf(item as Page);
                if (i != 0)
                    return document[i - 1];
                else
                {
                    item = this.GetPreviousDocument(document);
                    if (item == null) return null;
                }
            }
            else if (item.ItemType != SessionItemType.Document)
            {
                // A folder or repository is searched from before itself. A document revision item
                // has nothing before it, so null is returned.
                item = this.GetPreviousDocument(item);
                if (item == null) return null;
            }

            if (item.ItemType == SessionItemType.Document)
            {
                for (IDocument document = item as IDocument; document != null; document = this.GetPreviousDocument(document))
                    if (document.Count > 0) return document[document.Count - 1];
            }
                
            return null;
        }

        private IDocument GetDocument(bool forward, bool invalid)
        {
            IDocument document = null;
            IRevisionItem item = BPManager.Instance.CurrentItem as IRevisionItem;
            if (item == null)
            {
                //start from the first item of the batch
                if (BPManager.Instance.CurrentSession == null) return null;
                DocumentRevision manager = BPManager.Instance.CurrentSession.DocumentManager;
                if (manager.Count == 0) return null;
                item = manager[0];
            }

            // Here invalid means IsValid is false; that search passes over valid documents
            // entirely.
            if (!invalid)
            {
                if (forward)
                    document = GetNextDocument(item);
                else
                    document = GetPreviousDocument(item);
            }
            else
            {
                if (forward)
                    document = GetNextInvalidDocument(item);
                else
                    document = GetPreviousInvalidDocument(item);
            }

            // Skip documents without pages, continuing in the same direction.
            while (document != null && document.Count == 0)
            {
                // The repeat uses the same kind of search, so an empty invalid document is skipped
                // by looking for the next invalid one.
                if (!invalid)
                    document = forward ? GetNextDocument(document) : GetPreviousDocument(document);
                else
                    document = forward ? GetNextInvalidDocument(document) : GetPreviousInvalidDocument(document);
            }

            return document;
        }

        /// <summary>
        /// Find the previous document
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual IDocument GetPreviousDocument(IRevisionItem item)
        {
            if (item == null) return null;
            // A page is replaced by its document, so the search starts from the document and does
            // not look inside it.
            if (item.ItemType == SessionItemType.Page) item = item.Parent as IRevisionItem;

            if (item != null && item.ItemType == SessionItemType.Document)
            {
                Folder folder = item.Parent as Folder;
                if (folder != null)
                {
                    int i = folder.IndexOf(item as IDocument);
                    // Takes the earlier document in the same folder; otherwise the search climbs
                    // to the folder and looks in earlier folders.
                    if (i > 0) return folder[i - 1];
                    item = folder;
                }
            }

            if (item != null && item.ItemType == SessionItemType.Folder)
            {
                Repository repo = item.Parent as Repository;
                if (repo != null)
                {
                    int i = repo.IndexOf(item as Folder);
                    i--;  //start at the preceding folder
                    for (; i >= 0; i--)
                    {
                        Folder folder = repo[i];
                        // Takes the last document of the nearest earlier folder that has any;
                        // empty folders are passed over.
                        if (folder.Count > 0) return folder[folder.Count - 1];
                    }
                }
                item = repo;
            }

            if (item != null && item.ItemType == SessionItemType.Repository)
            {
                // The repository is found by its position in the manager. Entries before it that
                // are not repositories are passed over, and within each repository folders are
                // scanned from the last.
                int i = DocManager.IndexOf(item);
                i--;  //start at the preceding repo
                for (; i >= 0; i--)
                {
                    Repository master = DocManager[i] as Repository;
                    if (master!=null && master.Count > 0)
                    {
                        for (int j = master.Count-1; j >= 0; j--)
                        {
                            Folder folder = master[j];
                            if (folder.Count > 0) return folder[folder.Count - 1];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Find the next document
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual IDocument GetNextDocument(IRevisionItem item)
        {
            if (item == null) return null;
            // These flags record a climb up from a child, so the next level starts after that
            // child's container instead of at it. A folder or repository passed in directly has
            // its own contents searched: a folder yields its own first document.
            bool bFolder = false;
            bool bRepository = false;
            if (item.ItemType == SessionItemType.Page) item = item.Parent as IRevisionItem;

            if (item != null && item.ItemType == SessionItemType.Document)
            {
                Folder folder = item.Parent as Folder;
                if (folder != null)
                {
                    int i = folder.IndexOf(item as IDocument);
                    if (i != folder.Count - 1)
                        return folder[i + 1];
                    item = folder;
                    bFolder = true;
                }
            }

            if (item != null && item.ItemType == SessionItemType.Folder)
            {
                Repository repo = item.Parent as Repository;
                if (repo != null)
                {
                    int i = repo.IndexOf(item as Folder);
                    if (bFolder) i++;
                    for (int j = i; j < repo.Count; j++)
                    {
                        Folder folder = repo[j];
                        if (folder.Count > 0)
                            return folder[0];
                    }
                }
                item = repo;
                bRepository = true;
            }

            if (item != null && item.ItemType == SessionItemType.Repository)
            {
                int i = DocManager.IndexOf(item);
                // A repository not found in the manager ends the search.
                if (i == -1) return null;
                if (bRepository) i++;
                for (int j = i; j < DocManager.Count; j++)
                {
                    Repository repo = DocManager[j] as Repository;
                    if (repo != null && repo.Count > 0)
                    {
                        for (int k = 0; k < repo.Count; k++)
                        {
                            Folder folder = repo[k];
                            if (folder.Count > 0) return folder[0];
                        }
                    }
                }
            }

            // From the manager item itself, the result is the first document anywhere in the tree.
            if (item != null && item.ItemType == SessionItemType.DocumentRevision)
            {
                for (int i = 0; i < DocManager.Count; i++)
                {
                    Repository repo = DocManager[i] as Repository;
                    if (repo != null && repo.Count > 0)
                    {
                        for (int j = 0; j < repo.Count; j++)
                        {
                            Folder folder = repo[j];
                            if (folder.Count > 0) return folder[0];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Find the next invalid document
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <summary>
        /// Finds the next document that no class identified; the base revision identifies every
        /// document, so there is none.
        /// </summary>
        protected virtual bool GetNextUnidentifiedDocument(bool invalid, IRevisionItem item, out IDocument document)
        {
            // The base version reports false with a null document; a derived navigator can
            // override it.
            document = null;
            return false;
        }

        /// <summary>
        /// Same climb as GetNextDocument, but each level returns only documents whose IsValid is
        /// false, scanning whole folders instead of taking their first document.
        /// </summary>
        protected virtual IDocument GetNextInvalidDocument(IRevisionItem item)
        {
            if (item == null) return null;
            bool bFolder = false;
            bool bRepository = false;
            if (item.ItemType == SessionItemType.Page) item = item.Parent as IRevisionItem;

            if (item != null && item.ItemType == SessionItemType.Document)
            {
                Folder folder = item.Parent as Folder;
                if (folder != null)
                {
                    int k = folder.IndexOf(item as IDocument);
                    // Starts after the current document, so the current one is not returned even
                    // when it is invalid.
                    for (int i = k + 1; i < folder.Count; i++)
                    {
                        if (!folder[i].IsValid) return folder[i];
                    }
                    item = folder;
                    bFolder = true;
                }
            }

            if (item != null && item.ItemType == SessionItemType.Folder)
            {
                Repository repo = item.Parent as Repository;
                if (repo != null)
                {
                    int i = repo.IndexOf(item as Folder);
                    if (bFolder) i++;
                    for (int j = i; j < repo.Count; j++)
                    {
                        Folder folder = repo[j];
                        if (folder.Count > 0)
                        {
                            for (int l = 0; l < folder.Count; l++)
                            {
                                if (!folder[l].IsValid) return folder[l];
                            }
                        }
                    }
                }
                item = repo;
                bRepository = true;
            }

            if (item != null && item.ItemType == SessionItemType.Repository)
            {
                int k = DocManager.IndexOf(item);
                if (k == -1) return null;
                if (bRepository) k++;
                for (int i = k; i < DocManager.Count; i++)
                {
                    Repository repo = DocManager[i] as Repository;
                    if (repo != null && repo.Count > 0)
                    {
                        for (int j = 0; j < repo.Count; j++)
                        {
                            Folder folder = repo[j];
                            for (int l = 0; l < folder.Count; l++)
                            {
                                if (!folder[l].IsValid) return folder[l];
                            }
                        }
                    }
                }
            }

            if (item != null && item.ItemType == SessionItemType.DocumentRevision)
            {
                if (DocManager.Count == 0) return null;
                // Restarts from the manager's first entry. Because that entry is passed in
                // directly, its own contents are searched too.
                return this.GetNextInvalidDocument(DocManager[0] as IRevisionItem);
            }

            return null;
        }

        /// <summary>
        /// Find the previous invalid document
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual IDocument GetPreviousInvalidDocument(IRevisionItem item)
        {
            // Mirrors GetNextInvalidDocument backwards, scanning each earlier folder from its last
            // document.
            if (item.ItemType == SessionItemType.Page)
                item = item.Parent as IRevisionItem;

            if (item.ItemType == SessionItemType.Document)
            {
                Folder folder = item.Parent as Folder;
                if (folder != null)
                {
                    int i = folder.IndexOf(item as IDocument);
                    // Starts before the current document, so the current one is skipped.
                    i--;
                    for (; i >= 0; i--)
                    {
                        if (!folder[i].IsValid) return folder[i];
                    }
                    item = folder;
                }
            }

            if (item.ItemType == SessionItemType.Folder)
            {
                Repository repo = item.Parent as Repository;
                if (repo != null)
                {
                    int i = repo.IndexOf(item as Folder);
                    i--;
                    for (; i >= 0; i--)
                    {
                        Folder folder = repo[i];
                        for (int j = folder.Count - 1; j >= 0; j--)
                        {
                            if (!folder[j].IsValid) return folder[j];
                        }
                    }
                }
                item = repo;
            }

            if (item.ItemType == SessionItemType.Repository)
            {
                int i = DocManager.IndexOf(item);
                // Starts at the repository before this one and scans its folders and documents
                // from the last.
                i--;
                for (; i >= 0; i--)
                {
                    Repository repo = DocManager[i] as Repository;
                    if (repo!=null && repo.Count > 0)
                    {
                        for (int j = repo.Count - 1; j >= 0; j--)
                        {
                            Folder folder = repo[j];
                            for (int k = folder.Count - 1; k >= 0; k--)
                            {
                                if (!folder[k].IsValid) return folder[k];
                            }
                        }
                    }
                }
            }
            return null;
        }
    }


}
