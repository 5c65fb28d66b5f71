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
            foreach (IRevisionItem folder in this)
            {
                if (string.Compare(folderName, folder.Name, true) == 0)
                    return (folder as Folder);
            }
            return null;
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
                    count += ((IDocument)item).Count;
            }

            return count;
        }

        #endregion public IRevisionItem Methods
    }
}
