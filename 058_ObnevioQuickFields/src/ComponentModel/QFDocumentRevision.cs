using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel.Design;
using System.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// This item identifies a single revision in a batch.
    /// </summary>
    [SRDisplayName("DocumentRevision_Name")]
    [Designer(typeof(QFDocumentRevisionDesigner), typeof(BPItemDesigner))]
    [BPItem(AdminItem = false)]
    [StandardCommandSupport(SupportPaste = false)] 
    [SRBitmap("DocumentRevision")]
    [Obnevio.ComponentModel.HelpTopic(Keyword = "Revision")]
    public class QFDocumentRevision : DocumentRevision
    {
        /// <summary>
        /// Unidentified documents are held in a separate container parented to this revision,
        /// outside the base item list. Counting, finding and clearing each handle this container
        /// explicitly.
        /// </summary>
        private UnidentifiedDocuments unidentifiedDocs;

        /// <summary>
        /// Document manager revisions.
        /// </summary>
        public QFDocumentRevision()
        {
            this.unidentifiedDocs = new UnidentifiedDocuments();
            this.unidentifiedDocs.Parent = this;
        }

        /// <summary>
        /// This method overwrites the base class Create method.
        /// </summary>
        /// <returns>A specialized version of the RevisionStats object</returns>
        protected override RevisionStats CreateStats()
        {
            return new QFDocumentManagerStats(this);
        }

        [Browsable(false)]
        public UnidentifiedDocuments UnidentifiedDocuments
        {
            get
            {
                return this.unidentifiedDocs;
            }
        }
        /// <summary>
        /// Returns the number of items in the revision.  For the QuickFields revision, checks the
        /// UnidentifiedDocuments folder for matching status as well.  The total count will be:
        /// <see cref="DocumentRevision"/>.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override int GetTotalCount(SessionItemType type)
        {
            // Adds matches from the unidentified container to the base count. For example, if the
            // base count is 5 pages and the container holds two documents of 3 and 4 pages, the
            // result is 5 + 3 + 4 = 12 when counting pages.
            int count = base.GetTotalCount(type);
            foreach (IRevisionItem item in this.UnidentifiedDocuments)
            {
                if (item.ItemType == type)
                {
                    count++;
                }
                if (item.ItemType == SessionItemType.Folder)
                {
                    // Folders are counted recursively. Documents contribute their page count only
                    // when pages are being counted.
                    count += ((Folder)item).GetTotalCount(type);
                }
                else if (item.ItemType == SessionItemType.Document && type == SessionItemType.Page)
                {
                    count += ((System.Collections.Generic.ICollection<Page>)item).Count;
                }
            }

            return count;
        }

        /// <summary>
        /// <para>
        /// Finds an item in this revision by recursively searching through items in
        /// the revision.  If the item cannot be found in this revision, a null value will be returned.  This
        /// overrides the base <see cref="DocumentRevision"/> function to also search through the
        /// <see cref="UnidentifiedDocuments"/> folder.
        /// </para>
        /// </summary>
        /// <param name="key">A key that uniquely identifies an item within a session.</param>
        /// <returns>The item that has the specified key, or null if one cannot be found.</returns>
        public override ISessionItem FindItem(string key)
        {
            // The base revision is searched first. The unidentified container and its direct
            // documents are checked only on a miss, and pages inside them are never searched.
            ISessionItem item = base.FindItem(this, key);
            if (item == null)
            {
                if (this.UnidentifiedDocuments.Key == key)
                {
                    return this.UnidentifiedDocuments;
                }
                else
                {
                    foreach(IDocument doc in this.UnidentifiedDocuments)
                    {
                        if (doc.Key == key)
                        {
                            return doc;
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Recursively check for items.  If the item references a QFDocument, we do not recurse the pages because the
        /// document key methodology does not search for pages.  If we do search for pages, the search may return a page
        /// instead of the document the page is in.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override IRevisionItem FindItem(IRevisionItem item, string key)
        {
            if (item != null && item.ItemType == SessionItemType.Document)
            {
                if (item.Key == key)
                {
                    return item;
                }
            
                // the document must be a loaded QFDocument.
                QFDocument qfDoc = item as QFDocument;
                // Pages are searched only inside a loaded QFDocument. Any other document returns
                // null when its own key doesn't match.
                if (qfDoc != null && qfDoc.HasState(QFDocumentState.Loaded))
                {
                    // if it's a QfDocument and it's loaded, check the pages as well.
                    return base.FindItem(item, key);
                }
                return null;
            }

            return base.FindItem(item, key);
        }

        public override void Clear()
        {
            // Clears the base list directly and then the unidentified container. The stats are
            // refreshed last so they reflect both being empty.
            base.InnerList.Clear();
            this.UnidentifiedDocuments.Clear();
            this.Stats.Refresh();
        }
    }
}
