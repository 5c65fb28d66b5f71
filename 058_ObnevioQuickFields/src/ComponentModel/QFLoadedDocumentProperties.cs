/*
 * Holds the loaded state of one QFDocument: its ordered pages plus fields, template, tags, volume,
 * tokens, options, free-form properties and revision statistics. Pages, fields and tags added
 * through it get the referenced document as their parent. When ReportStats is true, adding or
 * removing a page updates the document's statistics. The same update then walks up every
 * IRevisionItem ancestor. ReportStats is false in this class, so only an overriding subclass
 * enables it. Archive and RestoreFromArchive move fields, template and tags to and from the
 * document class's repository. Dispose drops the document reference, after which members that read
 * through it cannot be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A collection class that stores pages.
    /// </summary>
    public class QFLoadedDocumentProperties : IEnumerable<ISessionItem>, IDisposable
    {
        #region Private Members / Constructors

        /// <summary>
        /// The document is kept as a reference; the document class, its name and id, and the parent
        /// for children are all read through it.
        /// </summary>
        public QFLoadedDocumentProperties(QFDocument documentToLoad)
        {
            this.referencedDocument = documentToLoad;
            this.lastAccessTime = DateTime.Now;
        }

        private List<Page> pages = new List<Page>();
        private VolumeProperties volume = new VolumeProperties();
        /// <summary>
        /// Created on first read of Stats.
        /// </summary>
        private RevisionStats stats;
        /// <summary>
        /// Set at construction and refreshed by MarkModified and RecordAccess.
        /// </summary>
        private DateTime lastAccessTime;
        private QFDocument referencedDocument;
        private TokenDictionary tokens = new TokenDictionary();
        private SendingDocumentOptions sendingOptions = new SendingDocumentOptions();
        private UpdatePageOptions pageOptions = new UpdatePageOptions();
        private MetadataUpdateOptions metaOptions = new MetadataUpdateOptions();
        private string folderPath;
        /// <summary>
        /// Created on first read of DocumentProperties.
        /// </summary>
        private Dictionary<string, string> documentProperties;
        /// <summary>
        /// Fields and tags are created lazily through the overridable factory methods, then
        /// reparented.
        /// </summary>
        private BPFields fields;
        private Tags tags;

        #endregion

        #region Public Properties / Members

        public virtual string FolderPath
        {
            get
            {
                return this.folderPath;
            }
            set
            {
                // Runs of CR and LF are removed and null becomes an empty string; for example
                // "a\r\n\r\nb" is stored as "ab".
                this.folderPath = value != null ? Regex.Replace(value, @"[\r\n]+", string.Empty) : string.Empty;
            }
        }

        public TemplateProperties Template
        {
            get
            {
                // The template lives on the fields object, so reading or writing it creates Fields
                // if needed.
                return this.Fields.Template;
            }
            set
            {
                this.Fields.Template = value;
            }
        }

        public Tags Tags
        {
            get
            {
                // The first read builds tags from CreateTagsObject and parents them to the
                // document.
                if (this.tags == null)
                {
                    this.tags = this.CreateTagsObject();
                    this.SetItemParent(this.tags);
                }
                return this.tags;
            }
            set
            {
                // Assigning null is accepted, because SetItemParent skips null, and the next read
                // then creates a new tags object.
                tags = value;
                this.SetItemParent(this.tags);
            }
        }

        public VolumeProperties Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                this.volume = value;
            }
        }

        public TokenDictionary Tokens
        {
            get
            {
                return this.tokens;
            }
        }

        public DocumentClass DocumentClass
        {
            get
            {
                return this.referencedDocument.DocumentClass;
            }
        }

        public string DocumentClassName
        {
            get
            {
                return this.referencedDocument.DocumentClassName;
            }
        }

        public int DocumentClassId
        {
            get
            {
                return this.referencedDocument.DocumentClassId;
            }
        }

        public BPFields Fields
        {
            get
            {
                // Same lazy pattern as Tags, using CreateFieldsObject.
                if (this.fields == null)
                {
                    this.fields = this.CreateFieldsObject();
                    this.SetItemParent(this.fields);
                }
                return this.fields;
            }
            set
            {
                this.fields = value;
                this.SetItemParent(this.fields);
            }
        }

        public SendingDocumentOptions SendingDocumentOptions
        {
            get
            {
                return this.sendingOptions;
            }
            set
            {
                this.sendingOptions = value;
            }
        }

        public MetadataUpdateOptions MetadataUpdateOptions
        {
            get
            {
                return this.metaOptions;
            }
            set
            {
                this.metaOptions = value;
            }
        }

        public UpdatePageOptions UpdatePageOptions
        {
            get
            {
                return this.pageOptions;
            }
            set
            {
                this.pageOptions = value;
            }
        }

        public IDictionary<string, string> DocumentProperties
        {
            get
            {
                if (this.documentProperties == null)
                {
                    this.documentProperties = new Dictionary<string, string>();
                }
                return this.documentProperties;
            }
        }

        public RevisionStats Stats
        {
            get
            {
                if (this.stats == null)
                {
                    // The stats object is bound to the referenced document when first read.
                    this.stats = new RevisionStats(this.referencedDocument);
                }
                return this.stats;
            }
        }

        #endregion

        #region ICollection<Page> Members

        public int Count
        {
            get { return this.pages.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gates every statistics notification in the page methods; subclasses override it to
        /// return true.
        /// </summary>
        protected virtual bool ReportStats
        {
            get
            {
                return false;
            }
        }

        public Page this[int index]
        {
            get
            {
                // An out-of-range read returns null rather than throwing; for example, index 3 on
                // a list of three pages gives null.
                if (index >= 0 && index < Count)
                {
                    return this.pages[index];
                }
                return null;
            }
            set
            {
                // The setter passes the index straight to the list, so an out-of-range index
                // throws.
                this.pages[index] = value;
            }
        }

        public int IndexOf(Page item)
        {
            return this.pages.IndexOf(item);
        }

        public void Insert(int index, Page pageToInsert)
        {
            this.pages.Insert(index, pageToInsert);
            // The inserted page is parented to the document before the statistics are updated.
            this.SetItemParent(pageToInsert);

            if (this.ReportStats)
            {
                this.NotifyStatsPageAdded();
            }
        }

        public void RemoveAt(int index)
        {
            // Statistics are decreased by one page before the page leaves the list.
            if (this.ReportStats && this.Count > 0)
            {
                Page page = this.pages[index];
                this.NotifyStatsPagesRemoved(1);
            }

            this.pages.RemoveAt(index);
        }

        public void RemoveRange(int indexOfFirstPage, int numberToRemove)
        {
            this.pages.RemoveRange(indexOfFirstPage, numberToRemove);
        }

        public void Add(Page pageToAdd)
        {
            this.pages.Add(pageToAdd);
            this.SetItemParent(pageToAdd);

            if (this.ReportStats)
            {
                this.NotifyStatsPageAdded();
            }
        }

        public void AddPageRange(IEnumerable<Page> pagesToAdd)
        {
            // Each page gets its own parent assignment and its own statistics notification; for
            // example, three pages give three AddPage calls up the chain.
            this.pages.AddRange(pagesToAdd);

            foreach (Page pageAdded in pagesToAdd)
            {
                this.SetItemParent(pageAdded);
                if (this.ReportStats)
                {
                    this.NotifyStatsPageAdded();
                }
            }
        }

        public void Clear()
        {
            this.pages.Clear();
        }

        public bool Contains(Page item)
        {
            return this.pages.Contains(item);
        }

        public void CopyTo(Page[] array, int arrayIndex)
        {
            this.pages.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int indexOfFirstPage, Page[] pagesToMove, int arrayIndex, int count)
        {
            this.pages.CopyTo(indexOfFirstPage, pagesToMove, arrayIndex, count);
        }

        public bool Remove(Page page)
        {
            bool removed = this.pages.Remove(page);
            // Statistics change only when a page was actually removed.
            if (removed && this.ReportStats)
            {
                this.NotifyStatsPagesRemoved(1);
            }
            return removed;
        }

        #endregion

        #region IEnumerable<Page> Members

        public IEnumerator<Page> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        #endregion

        #region Public Members

        public void MarkModified()
        {
            // Marks the owning document modified and counts the change as an access.
            this.referencedDocument.MarkModified();
            this.lastAccessTime = DateTime.Now;
        }

        public void Dispose()
        {
            // Afterwards DocumentClass, Stats creation, MarkModified and SetItemParent all
            // dereference a null reference.
            this.referencedDocument = null;

        }

        internal bool RestoreFromArchive(RepositoryInfo repository, DocumentClass documentClass)
        {
            bool restored = false;

            // With no repository nothing is restored and the result is false.
            if (repository != null)
            {
                // The |= operator keeps the result true if either fields or tags were restored,
                // and both restore calls run in every case.
                restored |= this.RestoreFieldsAndTemplateFromArchive(this.Fields, repository, documentClass);
                restored |= this.RestoreTagsFromArchive(this.Tags, repository, documentClass);
                RestoreVolumeFromArchive(this.volume, repository, documentClass);
            }
            return restored;
        }

        internal void Archive()
        {
            // Archiving happens only when the document class supports connections and so has a
            // repository.
            ISupportConnections isc = this.DocumentClass as ISupportConnections;
            if (isc != null)
            {
                RepositoryInfo repository = isc.Repository;
                // The backing fields are used directly, so archiving does not create fields or
                // tags that were never read.
                ArchiveFieldsAndTemplate(fields, repository);
                ArchiveTags(tags, repository);
                ArchiveVolume(volume, repository);
            }
        }

        internal void RecordAccess()
        {
            this.lastAccessTime = DateTime.Now;
        }

        #endregion

        #region IEnumerable<ISessionItem> Members

        IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
        {
            // Enumerates the same pages, typed as session items, through SessionItemEnumerator.
            return new SessionItemEnumerator<Page>(this.pages);
        }

        #endregion

        #region Archiving Functions
        private void ArchiveFieldsAndTemplate(BPFields fields, RepositoryInfo repository)
        {
            // Any exception raised while archiving is caught and ignored, so Archive goes on to
            // tags and volume.
            try
            {
                repository.ArchiveTemplate(fields.Template);
                // The fields object is cast to QFFields to reach its additional fields.
                repository.ArchiveAdditionalFields(((QFFields)fields).AdditionalFields);
            }
            catch (Exception)
            {
            }
        }

        private void ArchiveVolume(VolumeProperties volumeProperties, RepositoryInfo repository)
        {
        }

        private void ArchiveTags(Tags tags, RepositoryInfo repository)
        {
        }

        private bool RestoreFieldsAndTemplateFromArchive(BPFields fields, RepositoryInfo repository, DocumentClass documentClass)
        {
            // The document's fields are restored from the document class's own field definitions;
            // the result is false when the class properties are not IObnevioDocumentProperties.
            QFFields qfFields = fields as QFFields;
            IObnevioDocumentProperties docProperties = documentClass.DocumentProperties as IObnevioDocumentProperties;
            if (docProperties != null)
            {
                QFFields documentClassFields = docProperties.Fields as QFFields;
                return qfFields.RestoreDocumentFields(documentClassFields, repository, documentClass);
            }
            return false;
        }

        private bool RestoreTagsFromArchive(Tags tags, RepositoryInfo repository, DocumentClass documentClass)
        {
            QFDocumentTags qfTags = tags as QFDocumentTags;
            IObnevioDocumentProperties docProperties = documentClass.DocumentProperties as IObnevioDocumentProperties;
            // Tags are restored only for QFDocumentTags, a Obnevio document class, and a
            // repository that supports tags.
            if (qfTags != null && docProperties != null && repository.SupportsTags)
            {
                Tags documentClassTags = docProperties.Tags;
                return qfTags.UpdateFromRestore(documentClassTags, repository, documentClass);
            }

            return false;
        }

        private void RestoreVolumeFromArchive(VolumeProperties volumeProperties, RepositoryInfo repository, DocumentClass documentClass)
        {
            // do nothing
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Overridable factory used when Tags is first read.
        /// </summary>
        protected virtual Tags CreateTagsObject()
        {
            return new QFDocumentTags();
        }

        /// <summary>
        /// Overridable factory used when Fields is first read.
        /// </summary>
        protected virtual Obnevio.BatchProcessor.ComponentModel.BPFields CreateFieldsObject()
        {
            return new QFFields();
        }

        protected void SetItemParent(ISessionItem item)
        {
            if (item != null)
            {
                // Children of this collection belong to the document itself, not to this
                // properties object.
                item.Parent = this.referencedDocument;
            }
        }

        protected virtual void NotifyStatsPageAdded()
        {
            // The document's own statistics are updated first, then those of its ancestors.
            Stats.AddPage(this.DocumentClass);
            if (this.referencedDocument.Parent is IRevisionItem)
            {
                NotifyStatsPageAdded(this.referencedDocument.Parent as IRevisionItem, this.DocumentClass);
            }
        }

        protected virtual void NotifyStatsPagesRemoved(int pageCount)
        {
            // Mirrors the page-added path, with a page count.
            Stats.RemovePages(this.DocumentClass, pageCount);
            if (this.referencedDocument.Parent is IRevisionItem)
            {
                NotifyStatsPagesRemoved(this.referencedDocument.Parent as IRevisionItem, this.DocumentClass, pageCount);
            }
        }

        #endregion

        #region Static private helper functions

        /// <summary>
        /// Walks up the parents recursively, for example from document to batch to its parent, and
        /// stops at the first parent that is not an IRevisionItem.
        /// </summary>
        static private void NotifyStatsPageAdded(IRevisionItem revisionItem, DocumentClass documentClass)
        {
            revisionItem.Stats.AddPage(documentClass);
            if (revisionItem.Parent is IRevisionItem)
            {
                NotifyStatsPageAdded(revisionItem.Parent as IRevisionItem, documentClass);
            }
        }
        /// <summary>
        /// Same upward walk, subtracting the given count from each ancestor.
        /// </summary>
        static private void NotifyStatsPagesRemoved(IRevisionItem notifyItem, DocumentClass documentClass, int count)
        {
            notifyItem.Stats.RemovePages(documentClass, count);
            if (notifyItem.Parent is IRevisionItem)
            {
                NotifyStatsPagesRemoved(notifyItem.Parent as IRevisionItem, documentClass, count);
            }
        }
        #endregion
    }
}
