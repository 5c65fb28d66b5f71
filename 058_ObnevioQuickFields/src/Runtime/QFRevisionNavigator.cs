using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// This is a custom bookmarker that supports bookmarking documents and pages.
    /// </summary>
    public class QFRevisionNavigator : RevisionNavigator, IBookmarker
    {
        /// <summary>
        /// Whether the navigator has bookmarks
        /// </summary>
        private bool hasBookmarks;

        /// <summary>
        /// Whether the hasBookmarks flag is dirty and needs to be recalculated
        /// </summary>
        private bool hasBookmarksIsDirty;

        /// <summary>
        /// Whether any folder or document in the tree view has been bookmarked
        /// </summary>
        bool IBookmarker.HasBookmarks
        {
            get
            {
                // The flag is cleared before scanning so the result is computed once and cached
                // until an add or clear marks it dirty again.
                if (hasBookmarksIsDirty)
                {
                    hasBookmarksIsDirty = false;
                    hasBookmarks = false;

                    // Every top-level item of DocManager is cast to Repository, so each one must
                    // be a Repository or the cast throws.
                    foreach (IRevisionItem revisionItem in DocManager)
                    {
                        foreach (Folder folder in (Repository)revisionItem)
                        {
                            foreach (IDocument document in folder)
                            {
                                if (document.IsBookmarked || document.HasBookmarkedPages)
                                {
                                    // Stops at the first hit; one bookmarked document or page is
                                    // enough to make the answer true.
                                    hasBookmarks = true;
                                    return hasBookmarks;
                                }
                            }
                        }
                    }
                    // Unidentified documents sit outside the repository folders, so they are
                    // scanned separately, and only when DocManager is a QFDocumentRevision.
                    if (DocManager is QFDocumentRevision)
                    {
                        foreach (IDocument document in ((QFDocumentRevision)DocManager).UnidentifiedDocuments)
                        {
                            if (document.IsBookmarked || document.HasBookmarkedPages)
                            {
                                hasBookmarks = true;
                                return hasBookmarks;
                            }
                        }
                    }
                }
                return hasBookmarks;
            }
        }

        /// <summary>
        /// Validate the tree node can have bookmark, and then bookmark it.
        /// </summary>
        /// <param name="item">The node to be bookmarked</param>
        /// <returns>True if the node is a valid that can be bookmarked</returns>
        bool IBookmarker.AddBookmark(IRevisionItem item)
        {
            // Anything other than a document or a page is rejected and returns false without
            // touching the cached state.
            if (item is IDocument || item is Page)
            {
                // A page's parent is taken to be the owning document, so the cast assumes pages
                // always hang under an IDocument.
                IDocument doc = item is IDocument ? (IDocument)item : (IDocument)((Page)item).Parent;
                if (item is Page)
                {
                    ((Page)item).IsBookmarked = true;
                    doc.HasBookmarkedPages = true;
                }
                else if (((ICollection<Page>)doc).Count > 0)
                {
                    // Bookmarking a document that has pages bookmarks its first page instead of
                    // the document itself. For example, a three-page document ends up with page 0
                    // flagged and HasBookmarkedPages set, while IsBookmarked stays false.
                    ((IList<Page>)doc)[0].IsBookmarked = true;
                    doc.HasBookmarkedPages = true;
                }
                else
                {
                    // Only a document with no pages carries the bookmark on the document itself.
                    doc.IsBookmarked = true;
                }
                // A bookmark now surely exists, so the cache is set directly instead of being
                // marked for a rescan.
                hasBookmarks = true;
                hasBookmarksIsDirty = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validate the tree node can have bookmark, and then clear its bookmark or the bookmarked pages flag.
        /// If it is a document, also clear the bookmarked pages flag.
        /// </summary>
        /// <param name="item">The node that bookmark should be cleared</param>
        /// <returns>True if the node has a valid bookmark that can be cleared.</returns>
        bool IBookmarker.ClearBookmark(IRevisionItem item)
        {
            if (item is IDocument)
            {
                IDocument doc = (IDocument)item;
                foreach (Page p in doc.Pages)
                {
                    if (p.IsBookmarked)
                    {
                        ((IBookmarker)this).ClearBookmark(p);
                    }
                }

                // Both flags are cleared, so the document counts as unbookmarked whether the
                // bookmark sat on the document or on its pages.
                doc.IsBookmarked = false;
                doc.HasBookmarkedPages = false;
                // Other documents may still hold bookmarks, so the cache is marked dirty rather
                // than set to false.
                hasBookmarksIsDirty = true;
                return true;
            }
            else if (item is Page)
            {
                Page page = (Page)item;
                page.IsBookmarked = false;
                bool bookmarked = false;
                // HasBookmarkedPages is recomputed from the document's remaining pages and leaves
                // out the page being cleared. For example, with pages 1 and 3 bookmarked, clearing
                // page 1 keeps the flag true, and clearing page 3 afterwards makes it false.
                foreach (Page p in ((IDocument)page.Parent).Pages)
                {
                    bookmarked |= p.IsBookmarked && page != p;
                }

                ((IDocument)page.Parent).HasBookmarkedPages = bookmarked;
                hasBookmarksIsDirty = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clear all the bookmarks existing under the revision.
        /// </summary>
        void IBookmarker.ClearAllBookmarks()
        {
            // The bookmarked items are collected into an array before any flags change, so
            // clearing flags does not disturb the enumeration.
            foreach (IRevisionItem item in ((IBookmarker)this).GetBookmarkedItems())
            {
                if (item is IDocument)
                {
                    foreach (Page page in ((IDocument)item).Pages)
                    {
                        // Page flags are reset directly instead of through ClearBookmark, which
                        // avoids recomputing HasBookmarkedPages once per page.
                        page.IsBookmarked = false;
                    }
                    ((IDocument)item).IsBookmarked = false;
                    ((IDocument)item).HasBookmarkedPages = false;
                }
            }
            // Every bookmarked document has just been cleared, so the cache can be set to false
            // without a rescan.
            hasBookmarks = false;
            hasBookmarksIsDirty = false;
        }

        /// <summary>
        /// Move to the next bookmarked entry in this repository, if any.
        /// </summary>
        /// <param name="currentItem">The current tree node</param>
        /// <returns>True if there is a bookmarked document after the current node</returns>
        bool IBookmarker.GotoNextBookmark(IRevisionItem currentItem)
        {
            IRevisionItem current = currentItem;
            IRevisionItem item = null;
            // The walk starts at the current item and moves document by document. It ends when it
            // reaches the current item again or when the navigator returns no further document.
            while (item != current)
            {
                if (item == null)
                {
                    item = current;
                }

                if (item is IDocument)
                {
                    IDocument document = item as IDocument;
                    if (document.HasBookmarkedPages && ((ICollection<Page>)document).Count > 0)
                    {
                        Page page = BPManager.Instance.CurrentPage;
                        // IndexOf gives -1 when the current page is not in this document, so the
                        // search then starts at page 0. Otherwise it starts just after the current
                        // page.
                        for (int i = document.IndexOf(page) + 1; i < ((ICollection<Page>)document).Count; i++)
                        {
                            if (((IList<Page>)document)[i].IsBookmarked)
                            {
                                BPManager.Instance.ItemProcessor.SelectItem(((IList<Page>)document)[i]);
                                return true;
                            }
                        }
                    }
                    else if (document.IsBookmarked && item != current)
                    {
                        BPManager.Instance.ItemProcessor.SelectItem(item);
                        return true;
                    }
                }
                // Anything that is not an IDocument becomes null here and ends the search.
                item = BPManager.Instance.Navigator.GetNextDocument(item) as IDocument;
                if (item == null)
                {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Move to the previous bookmarked entry in this repository, if any.
        /// </summary>
        /// <param name="currentItem">The current tree node</param>
        /// <returns>True if there is a bookmarked document before the current node</returns>
        bool IBookmarker.GotoPreviousBookmark(IRevisionItem currentItem)
        {
            IRevisionItem current = currentItem;
            IRevisionItem item = null;
            while (item != current)
            {
                if (item == null)
                {
                    item = current;
                }

                if (item is IDocument)
                {
                    IDocument document = item as IDocument;
                    if (document.HasBookmarkedPages && ((ICollection<Page>)document).Count > 0)
                    {
                        Page page = BPManager.Instance.CurrentPage;
                        // When the current page is not in this document, the index is set to
                        // Count, so the search covers every page from the last one backwards. For
                        // example, with 4 pages the search checks pages 3, 2, 1 and 0.
                        int index = document.IndexOf(page);
                        if (index == -1)
                            index = ((ICollection<Page>)document).Count;
                        for (int i = index - 1; i >= 0; i--)
                        {
                            if (((IList<Page>)document)[i].IsBookmarked)
                            {
                                BPManager.Instance.ItemProcessor.SelectItem(((IList<Page>)document)[i]);
                                return true;
                            }
                        }
                    }
                    else if (document.IsBookmarked && item != current)
                    {
                        BPManager.Instance.ItemProcessor.SelectItem(item);
                        return true;
                    }
                }
                // Anything that is not an IDocument becomes null here and ends the search.
                item = BPManager.Instance.Navigator.GetPreviousDocument(item) as IDocument;
                if (item == null)
                {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Check whether a node is bookmarked
        /// </summary>
        /// <param name="currentItem">The current tree node</param>
        /// <returns>True if the node is bookmarked, either as a document or as a page</returns>
        bool IBookmarker.IsItemBookmarked(IRevisionItem currentItem)
        {
            if (currentItem is IDocument)
            {
                // A document counts as bookmarked when it holds the bookmark itself or when any of
                // its pages does.
                return ((IDocument)currentItem).IsBookmarked || ((IDocument)currentItem).HasBookmarkedPages;
            }
            else if (currentItem is Page)
            {
                return ((Page)currentItem).IsBookmarked;
            }
            return false;
        }

        /// <summary>
        /// Go through the tree to find all items that bookmarked
        /// </summary>
        /// <returns>The collection that contains all the bookmarked items in the revision</returns>
        IRevisionItem[] IBookmarker.GetBookmarkedItems()
        {
            List<IRevisionItem> bookmarked = new List<IRevisionItem>();
            foreach (IRevisionItem revisionItem in DocManager)
            {
                foreach (Folder folder in (Repository)revisionItem)
                {
                    foreach (IDocument document in folder)
                    {
                        // Only documents are collected. Bookmarked pages are represented by their
                        // owning document.
                        if (document.IsBookmarked || document.HasBookmarkedPages)
                        {
                            bookmarked.Add(document);
                        }
                    }
                }
            }
            if (DocManager is QFDocumentRevision)
            {
                foreach (IDocument document in ((QFDocumentRevision)DocManager).UnidentifiedDocuments)
                {
                    if (document.IsBookmarked || document.HasBookmarkedPages)
                    {
                        bookmarked.Add(document);
                    }
                }
            }
            return bookmarked.ToArray();
        }

        /// <summary>
        /// Overrides the base version of this method to specify the unidentified
        /// documents collection for use during validation.
        /// </summary>
        /// <param name="invalid">Whether the document must be invalid.</param>
        /// <param name="item">The current document.</param>
        /// <param name="document">The next document to validate.</param>
        /// <returns>True if there is an unidentified document to be validated; false if not.</returns>
        protected override bool GetNextUnidentifiedDocument(bool invalid, IRevisionItem item, out IDocument document)
        {
            document = null;
            QFDocumentRevision qfDoc = DocManager as QFDocumentRevision;
            // With no QFDocumentRevision or an empty collection, the method returns false and
            // document stays null.
            if (qfDoc != null && qfDoc.UnidentifiedDocuments.Count > 0)
            {
                if (invalid)
                {
                    //Returns the first invalid document, if any.
                    foreach (IDocument doc in qfDoc.UnidentifiedDocuments)
                    {
                        if (!doc.IsValid)
                        {
                            document = doc;
                            return true;
                        }
                    }
                }
                else
                {
                    // When validity is not required, the first unidentified document in collection
                    // order is returned.
                    document = qfDoc.UnidentifiedDocuments[0];
                    return true;
                }
            }
            return false;
        }
    }
}
