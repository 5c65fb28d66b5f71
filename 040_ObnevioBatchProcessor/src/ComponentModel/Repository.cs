using System;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [BPItem(false, true, AdminItem = false)]
    [Designer(typeof(BPItemDesigner), typeof(BPItemDesigner))]
    [SRBitmap("Database")]
    [StandardCommandSupport(SupportDelete = true)]
    public class Repository : BaseRevisionItem<Folder>
    {
        [Browsable(false)]
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Repository; }
        }

        #region public IRevisionItem Methods

        /// <summary>
        /// Folder names are compared without regard to case, so "Scans" matches "SCANS".
        /// </summary>
        public bool HasFolder(string folderName)
        {
            if (this.Count == 0)
                return false;

            foreach (IRevisionItem folder in this)
            {
                if (string.Compare(folderName, folder.Name, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first case-insensitive match, or null when there is none.
        /// </summary>
        public Folder GetFolder(string folderName)
        {
            Folder indexed;
            // The index is checked against the list, so a folder removed or renamed since is not
            // returned from it.
            if (folderIndex != null && folderName != null && folderIndex.TryGetValue(folderName, out indexed))
            {
                if (this.Contains(indexed) && string.Compare(folderName, indexed.Name, true) == 0)
                    return indexed;
                folderIndex.Remove(folderName);
            }
            foreach (IRevisionItem folder in this)
            {
                if (string.Compare(folderName, folder.Name, true) == 0)
                {
                    if (folderIndex != null && folder is Folder)
                        folderIndex[folderName] = (Folder)folder;
                    return (folder as Folder);
                }
            }
            return null;
        }

        System.Collections.Generic.Dictionary<string, Folder> folderIndex;

        /// <summary>
        /// Whether folders are found through a search index (see <see cref="CreateSearchIndex"/>).
        /// </summary>
        [Browsable(false)]
        public bool IsIndexed
        {
            get { return folderIndex != null; }
        }

        /// <summary>
        /// Makes <see cref="GetFolder"/> find the repository's folders by name through an index
        /// (for the many look-ups of a processing run) until the returned object is disposed.
        /// </summary>
        public IDisposable CreateSearchIndex()
        {
            folderIndex = new System.Collections.Generic.Dictionary<string, Folder>(StringComparer.OrdinalIgnoreCase);
            foreach (IRevisionItem item in this)
            {
                Folder folder = item as Folder;
                if (folder != null && folder.Name != null && !folderIndex.ContainsKey(folder.Name))
                    folderIndex.Add(folder.Name, folder);
            }
            return new SearchIndex(this);
        }

        sealed class SearchIndex : IDisposable
        {
            Repository repository;

            public SearchIndex(Repository repository)
            {
                this.repository = repository;
            }

            public void Dispose()
            {
                if (repository != null)
                    repository.folderIndex = null;
                repository = null;
            }
        }

        /// <summary>
        /// Counts the items of the given type at every depth. Folders are searched recursively. A
        /// document adds its own Count only when counting pages, so a document holding 3 pages adds
        /// 3 to the page total.
        /// </summary>
        public int GetTotalCount(SessionItemType type)
        {
            int count = 0;
            foreach (IRevisionItem item in this)
            {
                if (item.ItemType == type)
                    ++count;

                if (item.ItemType == SessionItemType.Folder)
                    count += ((Folder)item).GetTotalCount(type);
                else if (item.ItemType == SessionItemType.Document &&
                    type == SessionItemType.Page)
                    count += ((Document)item).Count;
            }

            return count;
        }

        #endregion public IRevisionItem Methods
    }
}
