/*
 * Models a document revision as a collection of revision items, which may be repositories, folders
 * or documents, and answers questions about what it holds. Repository lookups compare names
 * ignoring case and look only at the revision's direct items. The count and document-class queries
 * descend into repositories and folders. A new container kind is reached only if both of those
 * walks are taught about it.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    using System;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// Holds IRevisionItem children; enumeration, Count and the two-argument FindItem used below
    /// come from the base class.
    /// </summary>
    [SRDisplayName("DocumentRevision_Name")]
    [BPItem(AdminItem = false)]
    [StandardCommandSupport(SupportDelete = true)]
    [SRBitmap("DocumentRevision")]
    [Designer(typeof(DocumentRevisionDesigner), typeof(BPItemDesigner))]
    [Obnevio.ComponentModel.EditPanelHeader]
    [Obnevio.ComponentModel.WizardIgnore(true)]
    public class DocumentRevision : BaseRevisionItem<IRevisionItem>
    {
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.DocumentRevision; }
        }

        /// <summary>
        /// Checks direct children only, so a repository nested anywhere else is not found; names
        /// compare ignoring case, so "Main" matches "MAIN". The empty check returns the same false
        /// the loop would give.
        /// </summary>
        public bool HasRepository(string repositoryName)
        {
            if (this.Count == 0)
                return false;

            foreach (IRevisionItem i in this)
            {
                if (i is Repository && (String.Compare(repositoryName, i.Name, true) == 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first direct repository whose name matches ignoring case, or null when none
        /// does; it uses the same test as HasRepository.
        /// </summary>
        public Repository GetRepository(string repositoryName)
        {
            foreach (IRevisionItem i in this)
            {
                if (i is Repository && (String.Compare(repositoryName, i.Name, true) == 0))
                    return (i as Repository);
            }

            return null;
        }

        /// <summary>
        /// Sums over the whole tree: each direct item counts once if its type matches, repositories
        /// and folders add their own totals, and for Page a document held directly adds its page
        /// count. Example: one folder holding documents of 3 and 4 pages gives 7 for Page and 2 for
        /// Document.
        /// </summary>
        public virtual int GetTotalCount(SessionItemType type)
        {
            int count = 0;
            foreach(IRevisionItem item in this)
            {
                if(item.ItemType == type)
                    count++;
                
                // The type test above and this descent are separate steps, so a folder is both
                // counted (when Folder is asked) and walked.
                if(item.ItemType == SessionItemType.Repository)
                {
                    count += ((Repository)item).GetTotalCount(type);
                }
                else if (item.ItemType == SessionItemType.Folder)
                {
                    count += ((Folder) item).GetTotalCount(type);
                }
                else if (item.ItemType == SessionItemType.Document && type == SessionItemType.Page)
                {
                    count += ((IDocument) item).Count;
                }
            }

            return count;
        }

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.DocumentManagerStatsControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, TitleBarHeight = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Selected)]
        public DocumentManagerStats Stats
        {
            get
            {
                // Every revision returns the same shared DocumentManagerStats instance, so all
                // revisions expose one set of figures.
                return DocumentManagerStats.Instance;
            }
        }

        /// <summary>
        /// Whether a document of the class is in the revision (in any repository or folder).
        /// </summary>
        public bool HasDocumentOfClass(DocumentClass documentClass)
        {
            return HasDocumentOfClass(this, documentClass);
        }

        /// <summary>
        /// Depth-first walk that stops at the first match: documents compare their class to the
        /// argument with ==, repositories and folders are searched recursively, and any other item
        /// is passed over.
        /// </summary>
        static bool HasDocumentOfClass(System.Collections.IEnumerable items, DocumentClass documentClass)
        {
            foreach (object item in items)
            {
                IDocument document = item as IDocument;
                if (document != null)
                {
                    if (document.DocumentClass == documentClass)
                        return true;
                }
                else if ((item is Repository || item is Folder) && HasDocumentOfClass((System.Collections.IEnumerable)item, documentClass))
                {
                    return true;
                }
            }
            return false;
        }

        #region ISessionItem Members

        public virtual ISessionItem FindItem(string key)
        {
            // Uses this revision as the root of the two-argument FindItem.
            return FindItem(this, key);
        }

        #endregion
    }
}
