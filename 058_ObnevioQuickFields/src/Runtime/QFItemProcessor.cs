/*
 * Extends the base item processor to handle a session that has pre-processing steps, unidentified
 * documents and conditional processes. The constructor registers tip rules. After each add or
 * move, tips are shown unless the current settings disable them. An add first passes
 * OnBeforeAddItem, which decides by parent type whether the item is accepted. OnAddingItem then
 * sends it to the unidentified documents folder, a process list or a process's local processes,
 * and other parents go to the base logic. Deletes cascade through child documents before cleanup.
 * Moves cover reordering classes, merging documents, moving pages, and placing processes under
 * conditional processes. State is shared through the BPManager.Instance singleton.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Tips;
using Obnevio.UI;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Obnevio.QuickFields.Runtime
{
    public class QFItemProcessor : ItemProcessor
    {
        /// <summary>
        /// Builds six tip rules and passes them to the shared tip manager as one list, so every
        /// processor created adds the same set of rules again.
        /// </summary>
        public QFItemProcessor()
        {                      
            List<ITipRule> rules = new List<ITipRule>();
            rules.Add(new OCRTip());
            rules.Add(new PageRemovalTip());
            rules.Add(new NeedOCRTip());
            rules.Add(new OMRTip());
            rules.Add(new NoAnnotationRotationTip());
            rules.Add(new ReadPDFTip());
            BPManager.Instance.TipManager.AddTips( rules );   
        }

        /// <summary>
        /// Before selection changes, saves pending property viewer edits. It then sets the session
        /// tree's focus suppression flag to match the new item, and only then runs the base
        /// selection.
        /// </summary>
        public override void SelectItem(ISessionItem item, SelectItemOptions options)
        {
            // Raise the save event onto the a property view incase we are loading a control that needs 
            // to save something
            if (BPManager.Instance.PropertyViewer != null)
                BPManager.Instance.PropertyViewer.Save();

            // Only RunProcessWrapper items suppress focusing events. Any other item explicitly
            // resets the flag to false, so suppression left over from an earlier selection does
            // not persist.
            bool suspendFocusingEvents = (item is RunProcessWrapper);
            SessionTreeViewer sessionTreeView = BPManager.Instance.SessionTreeViewer as SessionTreeViewer;
            // Supress the focus event because we cant clear focus because we need a round of Events 
            // event to finish before we can take focus
            if (sessionTreeView != null && suspendFocusingEvents)
                sessionTreeView.SuspendFocusingEvents = true;
            else if (sessionTreeView != null)
                sessionTreeView.SuspendFocusingEvents = false;

            // Runs last, so the property viewer has already saved and the tree flag is already set
            // when the base selection runs.
            base.SelectItem(item, options);  
        }

        /// <summary>
        /// overrides the base add action to check for dupliate id's in the classes
        /// </summary>
        protected override bool AddItemToClassManager(ClassManager classManager, ISessionItem item, int index, out int actualIndex)
        {
            // Only classes with a positive RemoteId are checked. If an existing class has the same
            // id, the incoming class has its remote ids cleared before the base add. For example,
            // an existing class with RemoteId 7 and a new class with RemoteId 7 leads to
            // ClearRemoteIds on the new one.
            QF8DocumentClass newClass = item as QF8DocumentClass;
            if (newClass != null && newClass.RemoteId > 0)
            {
                // Compares against every class already in the manager, skipping classes that are
                // not QF8DocumentClass or that have no positive RemoteId.
                foreach (DocumentClass dc in classManager)
                {
                    QF8DocumentClass qfClass = dc as QF8DocumentClass;
                    if (qfClass != null && qfClass.RemoteId > 0 && newClass.RemoteId == qfClass.RemoteId)
                    {
                        newClass.ClearRemoteIds();
                    }
                }
            }  

            // Now Call Base AddItemHandlers
            return base.AddItemToClassManager(classManager, item, index, out actualIndex);
        }

        /// <summary>
        /// Overriden AddItem method to add special logic for pre-processing items
        /// </summary>
        /// <param name="actualIndex">an out containing where the item was actually placed, int.MinValue if it was not added</param>
        protected override bool AddItemToSession(ISession session, ISessionItem item, int index, out int actualIndex)
        {
            // Starts at int.MinValue so callers can tell no position was assigned.
            actualIndex = int.MinValue;
            // Only process items are handled here, and they are placed in the session's
            // PreProcessing list. True is returned for any process item, while actualIndex stays
            // int.MinValue when the session is not a QFSession.
            if (item.ItemType == SessionItemType.Process)
            {
                QFSession qfSession = session as QFSession;
                if( qfSession != null )
                    actualIndex = AddItem(qfSession.PreProcessing, item, index );
                return true;
            }

            // Non-process items are not placed, and actualIndex is left at int.MinValue.
            return false;
        }

        public override bool CanAddItemToDocumentRevision(SessionItemType itemType)
        {
            // Widens the base rule so a document revision can also hold the unidentified documents
            // folder.
            return base.CanAddItemToDocumentRevision(itemType)
                  || itemType == SessionItemType.UnidentifiedDocuments;
        }

        protected override bool OnBeforeAddItem(ISessionItem parent, ISessionItem item)
        {
            // Under the unidentified documents folder, only Electronic, Document and Page items
            // pass the check. Every other parent type uses the base rule.
            if (parent.ItemType == SessionItemType.UnidentifiedDocuments)
            {
                return this.CanAddItemToUnidentifiedDocuments(item.ItemType);
            }
            else
            {
                return base.OnBeforeAddItem(parent, item);
            }
        }

        /// <summary>
        /// Informs the SessionProcessor to add item to their homes
        /// </summary>
        protected override bool OnAddingItem(ISessionItem parent, ISessionItem item, AddItemOptions options, out int actualIndex)
        {
            // Routes by parent type: unidentified documents, process lists, and processes whose
            // child must go into the parent's local list. Anything else falls through to the base
            // logic.
            if (parent.ItemType == SessionItemType.UnidentifiedDocuments)
            {
                return AddItemToUnidentifiedDocs(parent as UnidentifiedDocuments, item, options.SuggestedIndex, out actualIndex);
            }
            else if (parent.ItemType == SessionItemType.ProcessList)
            {
                int index = options.SuggestedIndex;
                return AddItemToProcessList(parent as ProcessList, item, index, out actualIndex);
            }
            else if (parent.ItemType == SessionItemType.Process)
            {
                // A process dropped on a process is kept local when it is temporary or the parent
                // is conditional. This casts the parent to ProcessProxy, so a Process-type parent
                // is expected to be one. Otherwise the base logic decides.
                ProcessProxy newProcess = item as ProcessProxy;
                if (newProcess != null)
                {
                    if (newProcess.IsTemporary || (parent as ProcessProxy).IsConditional)
                    {
                        return AddLocalProcess(parent, item, options, out actualIndex);
                    }
                }
            }

            return base.OnAddingItem(parent, item, options, out actualIndex);
        }

        protected override void OnAfterItemAdded(ISessionItem parent, ISessionItem item, int index, AddItemOptions options)
        {
            // The base add runs first so the item is already in place when tips are evaluated. The
            // last tip argument is false here, whereas MoveItem passes true.
            base.OnAfterItemAdded(parent, item, index, options);

            if (!QFSettings.Current.DisableTips)
            {
                BPManager.Instance.TipManager.ShowTips(parent, item, index, false);
            }
        }

        private bool AddLocalProcess(ISessionItem parent, ISessionItem item, AddItemOptions options, out int actualIndex)
        {
            // Inserts a process into the parent's LocalProcesses list. Any suggested index that is
            // negative or past the end appends instead.
            actualIndex = int.MinValue;
            if (item.ItemType == SessionItemType.Process)
            {
                ProcessProxy newProcess = item as ProcessProxy;
                System.Collections.Generic.IList<ProcessProxy> localProcesses = ((ProcessProxy)parent).LocalProcesses;
                // For example, with three local processes, a suggested index of 5 or -1 appends
                // and gives actualIndex 3. A suggested index of 1 inserts at 1, shifts the later
                // entries up and gives actualIndex 1.
                if (options.SuggestedIndex == -1 || options.SuggestedIndex < 0 || options.SuggestedIndex >= localProcesses.Count)
                {
                    localProcesses.Add(newProcess);
                    actualIndex = localProcesses.Count - 1;
                }
                else // insert the process into the suggested index
                {
                    localProcesses.Insert(options.SuggestedIndex, newProcess);
                    actualIndex = options.SuggestedIndex;
                }

                // Set the parent of each new proxy item added to the process
                newProcess.Parent = parent;

                // Reports success only if the computed index lies within the list after the
                // insert.
                return (actualIndex >= 0 && actualIndex < localProcesses.Count);
            }

            // Items that are not processes are never added, and actualIndex remains int.MinValue.
            return false;
        }

        /// <summary>
        /// Only allow removing specifc Items from the Revision Folder
        /// </summary>
        protected override bool OnDeleteRevisionItem(ISessionItem item, IBPDesigner designer, DeleteItemOptions deleteOptions)
        {
            // A single unidentified document is removed from the revision's list, and the
            // after-delete hook raised, only if CleanupItem succeeds. If cleanup fails, control
            // reaches the base delete at the end.
            if (item is QFUnidentifiedDocument || item is QFUnidentifiedElectronicDocument)
            {
                if (BPManager.Instance.SessionProcessor.CleanupItem(item, deleteOptions))
                {
                    ((QFDocumentRevision)BPManager.Instance.CurrentSession.DocumentManager).UnidentifiedDocuments.Remove((IDocument)item);
                    OnAfterDeleteItem(item, deleteOptions);
                    return true;
                }
            }
            else if (item is UnidentifiedDocuments)
            {
                // Copies the folder first, because DeleteItem changes the folder while the loop is
                // running.
                foreach (IDocument doc in new List<IDocument>((UnidentifiedDocuments)item))
                {
                    DeleteItem(doc, DeleteItemOptions.Default);
                }

                BPManager.Instance.SessionProcessor.CleanupItem(item, deleteOptions);

                // Once the children are gone and the folder is cleaned up, the method returns
                // false rather than true.
                return false;
            }
            else if (item is QFDocumentRevision)
            {                    
                // Snapshots both the unidentified documents and the revision's own items before
                // deleting anything. The unidentified documents go first, then each revision item,
                // then the revision itself is cleaned up.
                List<IDocument> docs = new List<IDocument>(((QFDocumentRevision)item).UnidentifiedDocuments);
                List<IRevisionItem> items = new List<IRevisionItem>(((QFDocumentRevision)item));

                foreach (IDocument doc in docs)
                {
                    DeleteItem(doc, DeleteItemOptions.Default);
                }

                foreach (IRevisionItem obj in items)
                {
                    DeleteItem(obj, DeleteItemOptions.Default);
                }

                BPManager.Instance.SessionProcessor.CleanupItem(item, deleteOptions);

                return false;                 
            }

            return base.OnDeleteRevisionItem(item, designer, deleteOptions);
        }

        protected override void OnAfterDeleteItem(ISessionItem itemToDelete, DeleteItemOptions deleteOptions, ISessionItem modParent = null)
        {
            // After the base delete, each document class in the current session gets
            // CleanupAfterDeletion, but only for deleted revision items that are metadata or
            // barcode items.
            base.OnAfterDeleteItem(itemToDelete, deleteOptions, modParent);

            if (QFManager.CurrentSession != null && itemToDelete is IRevisionItem)
            {
                if (itemToDelete.ItemType == SessionItemType.MetadataItem || itemToDelete.ItemType == SessionItemType.BarcodeItem)
                {
                    foreach (DocumentClass dc in QFManager.CurrentSession.ClassManager)
                    {
                        dc.CleanupAfterDeletion(itemToDelete);
                    }
                }
            }
        }

        protected override void OnUpdateFolderFromDelete(Folder folder, DeleteItemOptions options)
        {
            // Walks backward so that RemoveAt does not shift indices not yet visited. For example,
            // with three entries where indices 2 and 0 are marked Deleted, index 2 is removed
            // first and index 0 is still correct.
            for (int i = folder.Count - 1; i >= 0; i--)
            {
                QFDocument doc = folder[i] as QFDocument;
                if (doc != null && doc.HasState(QFDocumentState.Deleted))
                {
                    folder.RemoveAt(i);
                    // Each removed document raises the after-delete hook just as a direct delete
                    // would.
                    OnAfterDeleteItem(doc, options);
                }
            }
        }

        private bool AddItemToUnidentifiedDocs(UnidentifiedDocuments unidentifiedDocuments, ISessionItem item, int index, out int actualIndex)
        {
            // Adding a document that is already present does not duplicate it. Instead its
            // existing index is reported, while a new document is appended at Count - 1.
            if (!unidentifiedDocuments.Contains(item as IDocument))
            {
                actualIndex = int.MinValue;
                unidentifiedDocuments.Add(item as IDocument);
                actualIndex = unidentifiedDocuments.Count - 1;
            }
            else
            {
                actualIndex = unidentifiedDocuments.IndexOf(item);
            }

            return actualIndex != int.MinValue;
        }

        /// <summary>
        /// Does nothing unless the session is a QFSession. It casts the DocumentManager to
        /// QFDocumentRevision to reach the unidentified folder and adds the page with default
        /// options.
        /// </summary>
        public void AddUnidentifiedPage(ISession session, Page page)
        {
            QFSession qfSession = session as QFSession;
            if (qfSession != null)
            {
                ISessionItem unidentifiedDocuments = (qfSession.DocumentManager as QFDocumentRevision).UnidentifiedDocuments;
                AddItem(unidentifiedDocuments, page);
            }
        }

        /// <summary>
        /// Same route as AddUnidentifiedPage, but SelectAfterAdd is turned off so adding the
        /// document does not change the current selection.
        /// </summary>
        public void AddUnidentifiedDocument(ISession session, IDocument document)
        {
            QFSession qfSession = session as QFSession;
            if (qfSession != null)
            {
                ISessionItem unidentifiedDocuments = (qfSession.DocumentManager as QFDocumentRevision).UnidentifiedDocuments;
                AddItemOptions options = new AddItemOptions();
                options.SelectAfterAdd = false;
                AddItem(unidentifiedDocuments, document, options);
            }
        }

        /// <summary>
        /// With MustAllow, the base delete runs inside an elevated-rights scope for the default
        /// delete right. The using block ends that scope even if the delete throws. Otherwise the
        /// base delete runs unchanged.
        /// </summary>
        public override bool DeleteItem(ISessionItem sessionItem, DeleteItemOptions deleteOptions)
        {
            bool success;

            // if we are supposed to elevate rights for this then we should.
            if (deleteOptions.MustAllow)
            {
                using (QFManager.ElevateRights(QFSettings.OperatorRightsSetting.DefaultDelete))
                    success = base.DeleteItem(sessionItem, deleteOptions);
            }
            else
                return base.DeleteItem(sessionItem, deleteOptions);

            return success;
        }

        private bool CanAddItemToUnidentifiedDocuments(SessionItemType itemType)
        {
            return itemType == SessionItemType.Electronic ||
                   itemType == SessionItemType.Document ||
                   itemType == SessionItemType.Page;
        }

        /// <summary>
        /// After the base move, tips are shown for the new parent at the suggested index, with true
        /// as the last argument.
        /// </summary>
        public override void MoveItem(ISessionItem item, ISessionItem newParent, MoveItemOptions options)
        {
            base.MoveItem(item, newParent, options);

            if (!QFSettings.Current.DisableTips)
            {
                BPManager.Instance.TipManager.ShowTips(newParent, item, options.SuggestedIndex, true);
            }
        }

        /// <summary>
        /// A document class dropped on the class manager is reordered in place. A class not yet in
        /// the manager is appended. If the suggested index equals the current one, nothing happens,
        /// and a negative suggested index also leaves the order as it is.
        /// </summary>
        protected override void OnMoveItemToItem(ISessionItem item, ISessionItem newParent, MoveItemOptions options)
        {
            if (item != null && item.ItemType == SessionItemType.DocumentClass)
            {
                if (newParent != null && newParent.ItemType == SessionItemType.ClassManager)
                {
                    ClassManager classManager = BPManager.Instance.CurrentSession.ClassManager;
                    int currentIndex = classManager.IndexOf(item);
                    int newIndex = -1;
                    if (currentIndex == -1)
                    {
                        classManager.Add(item as DocumentClass);
                        newIndex = -1;
                    }
                    else
                    {
                        if (currentIndex == options.SuggestedIndex)
                            return;

                        // For example, with classes [A, B, C], moving A with suggested index 3
                        // removes it and appends it, giving [B, C, A] and newIndex -1. With
                        // suggested index 1, A is removed and inserted at 1, giving [B, A, C] and
                        // newIndex 1.
                        if (options.SuggestedIndex >= classManager.Count)
                        {
                            classManager.Remove(item as DocumentClass);
                            classManager.Add(item as DocumentClass);
                            newIndex = -1;
                        }
                        else if (options.SuggestedIndex >= 0 && options.SuggestedIndex < classManager.Count)
                        {
                            classManager.Remove(item as DocumentClass);
                            classManager.Insert(options.SuggestedIndex, item as DocumentClass);
                            newIndex = options.SuggestedIndex;
                        }
                        else
                        {
                            return;
                        }
                    }

                    ((ISessionTree)BPManager.Instance.SessionTreeViewer).MoveItem(item, newParent, newIndex);
                    return;
                }
            }
            else
            {
                // Dropping a document on a document merges them. The target gets the source's
                // pages and the source's bookmark flag, the source is deleted, and the target is
                // refreshed and selected.
                if (item.ItemType == SessionItemType.Document && newParent.ItemType == SessionItemType.Document)
                {
                    IDocument sourceDocument = item as IDocument;
                    IDocument targetDocument = newParent as IDocument;
                    targetDocument.AppendPages(sourceDocument, false);
                    ((IBookmark)targetDocument).IsBookmarked |= ((IBookmark)sourceDocument).IsBookmarked;
                    BPManager.Instance.ItemProcessor.DeleteItem(sourceDocument);
                    // The "Pages" hint is passed only when the target is the current item.
                    // Otherwise an empty hint is used.
                    BPManager.Instance.ItemProcessor.UpdateItem(targetDocument, targetDocument == BPManager.Instance.CurrentItem ? "Pages" : string.Empty);
                    BPManager.Instance.ItemProcessor.SelectItem(targetDocument);
                    return;
                }

                // A process dropped on a conditional process becomes one of its local processes.
                // If the process is already local to another process, MoveLocalProcessToProcess
                // handles it. Otherwise it must be removed from its ProcessList first, and if it
                // is not in one, nothing is moved and the base move is not called.
                if (item.ItemType == SessionItemType.Process && newParent.ItemType == SessionItemType.Process && (newParent as ProcessProxy).IsConditional)
                {
                    if ((item as ProcessProxy).Parent is ProcessProxy)
                    {
                        MoveLocalProcessToProcess(item as ProcessProxy, newParent as ProcessProxy, options);
                        return;
                    }

                    ProcessProxy process = item as ProcessProxy;
                    ProcessProxy conditionalProcess = newParent as ProcessProxy;
                    ProcessList processList = process.Parent as ProcessList;
                    if (processList != null && processList.Remove(process))
                    {
                        if (ShouldAddAtEnd(options.SuggestedIndex, conditionalProcess.LocalProcesses.Count))
                            conditionalProcess.LocalProcesses.Add(process);
                        else
                            conditionalProcess.LocalProcesses.Insert(options.SuggestedIndex, process);

                        // Reads the position back from the list so that the tree gets the real
                        // index whether the process was appended or inserted.
                        int newIndex = conditionalProcess.LocalProcesses.IndexOf(process);
                        ((ISessionTree)BPManager.Instance.SessionTreeViewer).MoveItem(process, conditionalProcess, newIndex);
                        process.Parent = conditionalProcess;
                        return;
                    }
                }
                else if (item.ItemType == SessionItemType.Page && newParent.ItemType == SessionItemType.Document)
                {
                    // Moves one page between documents, saves both documents, and refreshes both,
                    // passing the "Pages" hint only for whichever is current.
                    Page page = item as Page;
                    IDocument sourceDocument = page.Parent as IDocument;
                    IDocument targetDocument = newParent as IDocument;
                    ((ICollection<Page>)sourceDocument).Remove(page);
                    ((ICollection<Page>)targetDocument).Add(page);
                    ((IStorageItem)sourceDocument).Save();
                    ((IStorageItem)targetDocument).Save();
                    BPManager.Instance.ItemProcessor.UpdateItem(sourceDocument, sourceDocument == BPManager.Instance.CurrentItem ? "Pages" : string.Empty);
                    BPManager.Instance.ItemProcessor.UpdateItem(targetDocument, targetDocument == BPManager.Instance.CurrentItem ? "Pages" : string.Empty);

                    // Offer to remove the source document once its last page was moved away
                    if (((ICollection<Page>)sourceDocument).Count == 0)
                    {
                        // When the source document is left with no pages, the user is asked
                        // whether to delete it, and it is deleted only on a Yes answer.
                        using (MessageBoxPrompt prompt = new MessageBoxPrompt("DeleteDocumentWhenNoMorePages", "DeleteDocumentWhenNoMorePages_Name", DialogResult.Yes, true, MessageBoxButtons.YesNo))
                        {
                            if (prompt.Show(BPManager.Instance.MainForm, Resources.DeleteDocumentWhenNoMorePages, BPManager.Application.AppInfo.ApplicationName).Result == DialogResult.Yes)
                            {
                                base.DeleteItem(sourceDocument);
                            }
                        }
                    }
                }
                else
                {
                    // Every other item and parent pairing uses the base move.
                    base.OnMoveItemToItem(item, newParent, options);
                }
            }
        }

        /// <summary>
        /// Copies the source folder's documents before the base move so they are still reachable
        /// afterwards. Each QFDocument among them is then unloaded, because it now lives under the
        /// target folder.
        /// </summary>
        protected override void MoveFolderToFolder(Folder sourceFolder, Folder targetFolder, MoveItemOptions options)
        {
            // Unload any documents which were in the source folder, since they will now exist in a different location.
            List<IDocument> docs = new List<IDocument>(sourceFolder);
            base.MoveFolderToFolder(sourceFolder, targetFolder, options);            

            foreach (IDocument doc in docs)
            {
                if (doc is QFDocument)
                {
                    ((QFDocument)doc).UnloadDocument();
                }
            }
        }
    }
}
