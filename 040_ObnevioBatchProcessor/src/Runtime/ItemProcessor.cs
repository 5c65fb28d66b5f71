using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// The <see cref="ItemProcessor"/> class performs actions on items within the solution model.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Since the default logic performed by this component may be insufficient for your needs, the <see cref="ItemProcessor"/>
    /// performs most routines in one or more virtual methods. Each add or select method calls one or more virtual methods to
    /// validate the operation before performing the operation, as well as after performing the operation.
    /// </para>
    /// <para>When overriding one of the virtual methods, you can perform any preparations first, and then call the base
    /// implementation for the default behavior or have your override return a value <see langword="false"/> to cancel the
    /// action.</para>
    /// </remarks>
    public class ItemProcessor : IItemProcessor
    {

        #region Constants

        /// <summary>
        /// Adds an item at the last position of another item.
        /// </summary>
        public const int AddAtEnd = -1;

        /// <summary>
        /// Indicates "don't care" where the item is added.
        /// </summary>
        public const int DontCare = -1;

        /// <summary>
        /// When <see cref="AddItem(ISessionItem, ISessionItem, int)"/> returns an unknown index, this is the value returned.
        /// </summary>
        public const int UnknownIndex = int.MinValue;
        #endregion

        #region Private Fields
        /// <summary>
        /// Shared options reused by the two short AddItem overloads; each overload sets both
        /// SuggestedIndex and SelectAfterAdd before every call, so values from an earlier call
        /// never carry over.
        /// </summary>
        AddItemOptions defaultOptions;
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the item to a parent list. The <see cref="ItemProcessor"/> will put the item in a logical position
        /// for the item being added.
        /// </summary>
        /// <param name="parent">The item the item should be added to. Must not be null.</param>
        /// <param name="item">The item to add. Must not be null.</param>
        /// <returns>The index of where the item was added or <see cref="UnknownIndex"/> if unable to add the item
        /// or the index is unknown.</returns>
        public int AddItem(ISessionItem parent, ISessionItem item)
        {
            // AddAtEnd is -1, which the add routines treat like any other negative index: the item
            // is appended.
            defaultOptions.SuggestedIndex = AddAtEnd;
            defaultOptions.SelectAfterAdd = true;
            return AddItem(parent, item, defaultOptions);
        }

        /// <summary>
        /// Adds the item to a parent. The item will be added at position <paramref name="index"/>.
        /// </summary>
        /// <param name="parent">The item the item should be added to. Must not be null.</param>
        /// <param name="item">The item to add. Must not be null.</param>
        /// <param name="index">The target index for the <paramref name="item"/>.</param>
        /// <returns>The index of where the item was added or <see cref="UnknownIndex"/> if unable to add the item
        /// or the index is unknown.</returns>
        public int AddItem(ISessionItem parent, ISessionItem item, int index)
        {
            // Selection after add is forced on here too; callers who want no selection must use
            // the AddItemOptions overload.
            defaultOptions.SelectAfterAdd = true;
            defaultOptions.SuggestedIndex = index;
            return AddItem(parent, item, defaultOptions);
        }

        /// <summary>
        /// Adds the item to a parent list. The <see cref="ItemProcessor"/> will put the item in a logical position
        /// for the item being added.
        /// </summary>
        /// <param name="parent">The item the item should be added to. Must not be null.</param>
        /// <param name="item">The item to add. Must not be null.</param>
        /// <param name="options">Describes options for adding the item to the collection.</param>
        /// <returns>The index of where the item was added or <see cref="UnknownIndex"/> if unable to add the item
        /// or the index is unknown.</returns>
        public int AddItem(ISessionItem parent, ISessionItem item, AddItemOptions options)
        {
            // Order is fixed: validate the type pairing, then insert, then notify views, then
            // select. Returning false from OnBeforeAddItem skips every later step and yields
            // UnknownIndex.
            if (OnBeforeAddItem(parent, item))
            {
                int actualIndex;
                // OnItemAdded and OnAfterItemAdded run only when OnAddingItem returns true.
                // actualIndex is returned in both cases, so callers get whatever value the adding
                // step left in it.
                if (OnAddingItem(parent, item, options, out actualIndex))
                {
                    OnItemAdded(parent, item, actualIndex, options);
                    OnAfterItemAdded(parent, item, actualIndex, options);
                }
                return actualIndex;
            }
            else
                return UnknownIndex;
        }

        /// <summary>
        /// Moves an item from one position to a new position in the solution model.
        /// </summary>
        /// <param name="item">The item to move in the model.</param>
        /// <param name="newParent">The new parent to add the <paramref name="item"/> to.</param>
        /// <param name="suggestedIndex">The new position for the <paramref name="item"/>.</param>
        public void MoveItem(ISessionItem item, ISessionItem newParent, int suggestedIndex)
        {
            // Document-to-folder and process-to-process-list moves are handled directly. Every
            // other pairing goes through the virtual OnMoveItemToItem so derived classes can
            // extend it.
            if (item.ItemType == SessionItemType.Document && newParent.ItemType == SessionItemType.Folder)
                MoveDocumentToFolder(item as IDocument, newParent as Folder, suggestedIndex);
            else if (item.ItemType == SessionItemType.Process && newParent.ItemType == SessionItemType.ProcessCollection)
                MoveProcessToProcessList(item as ProcessProxy, newParent as ProcessList, suggestedIndex);
            else
                OnMoveItemToItem(item, newParent, suggestedIndex);
        }

        /// <summary>
        /// Called by <see cref="MoveItem(ISessionItem, ISessionItem, int)"/> to allow derived classes to move an item to a new position.
        /// </summary>
        /// <param name="item">The item to move.</param>
        /// <param name="newParent">The new parent item to place <paramref name="item"/> at.</param>
        /// <param name="suggestedIndex">The index to place the <paramref name="item"/> at.</param>
        protected virtual void OnMoveItemToItem(ISessionItem item, ISessionItem newParent, int suggestedIndex)
        {
            // Only a page dropped on a document is moved here. Any other pairing is treated as a
            // process move, with both arguments cast by "as".
            if ((item.ItemType == SessionItemType.Page) && (newParent.ItemType == SessionItemType.Document))
            {
                Page page = item as Page;
                IDocument oldDocument = page.Parent as IDocument;
                IDocument curDocument = newParent as IDocument;

                // The page is removed from its old document before it is added to the new one.
                // Both documents are then refreshed; the "Pages" property is passed only for the
                // document that is currently selected.
                oldDocument.Remove(page);
                curDocument.Add(page);

                // notify any views of the changes
                BPManager.Instance.ItemProcessor.UpdateItem(oldDocument, oldDocument == BPManager.Instance.CurrentItem ? "Pages" : string.Empty);
                BPManager.Instance.ItemProcessor.UpdateItem(curDocument, curDocument == BPManager.Instance.CurrentItem ? "Pages" : string.Empty);

                // A document left with no pages is deleted once its views have been refreshed, so
                // an empty document never stays in the tree.
                if (oldDocument.Count == 0)
                    DeleteItem(oldDocument);
            }
            else
                MoveProcessToProcessList(item as ProcessProxy, newParent as ProcessList, suggestedIndex);
        }

        public virtual void MoveItem(ISessionItem item, ISessionItem newParent, MoveItemOptions options)
        {
            MoveItem(item, newParent, options.SuggestedIndex);
        }

        protected virtual void OnMoveItemToItem(ISessionItem item, ISessionItem newParent, MoveItemOptions options)
        {
            OnMoveItemToItem(item, newParent, options.SuggestedIndex);
        }

        /// <summary>
        /// Moves a local process of a conditional process into the local processes of another
        /// conditional process (or to another place in the same one), at the suggested index or
        /// else at the end.
        /// </summary>
        protected virtual void MoveLocalProcessToProcess(ProcessProxy process, ProcessProxy conditionalProcess, MoveItemOptions options)
        {
            ProcessProxy oldOwner = process.Parent as ProcessProxy;
            if (oldOwner == null || !oldOwner.LocalProcesses.Remove(process))
                return;

            if (options.SuggestedIndex < 0 || options.SuggestedIndex >= conditionalProcess.LocalProcesses.Count)
                conditionalProcess.LocalProcesses.Add(process);
            else
                conditionalProcess.LocalProcesses.Insert(options.SuggestedIndex, process);

            int newIndex = conditionalProcess.LocalProcesses.IndexOf(process);
            if (BPManager.Instance.SessionTreeViewer != null)
                ((ISessionTree)BPManager.Instance.SessionTreeViewer).MoveItem(process, conditionalProcess, newIndex);
            process.Parent = conditionalProcess;
        }

        /// <summary>
        /// Moves every document of one folder into another.
        /// </summary>
        protected virtual void MoveFolderToFolder(Folder sourceFolder, Folder targetFolder, MoveItemOptions options)
        {
            foreach (IDocument document in new List<IDocument>(sourceFolder))
                MoveDocumentToFolder(document, targetFolder, options.SuggestedIndex);
        }

        public virtual bool DeleteItem(ISessionItem sessionItem, DeleteItemOptions deleteOptions)
        {
            return DeleteItem(sessionItem);
        }

        protected virtual void OnAfterDeleteItem(ISessionItem itemToDelete, DeleteItemOptions deleteOptions, ISessionItem modParent = null)
        {
            OnAfterDeleteItem(itemToDelete);
        }

        protected virtual bool OnDeleteRevisionItem(ISessionItem item, IBPDesigner designer, DeleteItemOptions deleteOptions)
        {
            return OnDeleteRevisionItem(item, designer);
        }

        /// <summary>
        /// Called for a folder that a deletion changed.
        /// </summary>
        protected virtual void OnUpdateFolderFromDelete(Folder folder, DeleteItemOptions options)
        {
            UpdateItem(folder);
        }

        /// <summary>
        /// Deletes an item from the solution model.
        /// </summary>
        /// <param name="item">The item to delete.</param>
        /// <returns><see langword="true"/> if the item was deleted, otherwise, <see langword="false"/>.</returns>
        public bool DeleteItem(ISessionItem item)
        {
            // A null item is rejected before a designer is created for it.
            if (item == null)
                return false;

            // The && chain short-circuits. The processor's own CanDeleteItem veto is checked
            // before the designer's, and OnDeleteItem runs only if both allow the delete; it runs
            // the post-delete cleanup itself.
            IBPDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            if ((CanDeleteItem(item)) && (designer.CanDeleteItem()) && OnDeleteItem(item, designer))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called by <see cref="OnDeleteItem"/> and <see cref="OnDeleteRevisionItem"/> after an item is deleted.
        /// </summary>
        /// <param name="item">The item that was deleted.  This argument must not be <see langword="null"/>.</param>
        protected virtual void OnAfterDeleteItem(ISessionItem item)
        {
            // Tree removal and clipboard reset happen before Dispose, so both still see a live
            // item.
            if (BPManager.Instance.SessionTreeViewer != null)
                BPManager.Instance.SessionTreeViewer.RemoveItem(item);

            // Reset clipboard if the item is on it
            if (BPManager.Instance.Clipboard.ClipboardItem == item)
                BPManager.Instance.Clipboard.Clear();

            // Dispose runs last and only for items that implement IDisposable.
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>
        /// Called by <see cref="DeleteItem"/> to remove an item from the a solution model.
        /// </summary>
        /// <param name="item">The item to delete.</param>
        /// <param name="designer">The designer of <paramref name="item"/>.</param>
        /// <returns><see langword="true"/> if the item was deleted, otherwise, <see langword="false"/>.</returns>
        protected virtual bool OnDeleteItem(ISessionItem item, IBPDesigner designer)
        {
            // IRevisionItems have innerworkings that mimic FileManager and need to be handled differently
            // upon deleting.
            if ((item is IRevisionItem) && (item.ItemType != SessionItemType.DocumentRevision))
                return OnDeleteRevisionItem(item, designer);
            else if (designer.DeleteItem())
            {
                // Post-delete cleanup runs here, once, when the designer reports success.
                OnAfterDeleteItem(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnDeleteItem"/> to remove an item from the document management side. Differs from regular items
        /// because they are not stored in the same way and may have extra considerations to keep validity intact.
        /// </summary>
        /// <param name="item">The item to delete.</param>
        /// <param name="designer">The designer of <paramref name="item"/>.</param>
        /// <returns><see langword="true"/> if item was deleted, otherwise <see langword="false"/>.</returns>
        protected virtual bool OnDeleteRevisionItem(ISessionItem item, IBPDesigner designer)
        {
            // Stays false unless SessionProcessor.CleanupItem succeeds for at least one level of
            // the cascade.
            bool itemIsDeleted = false;
            // Pending window messages are processed before the model is changed.
            System.Windows.Forms.Application.DoEvents(); // Fix for WI - 811 
            // The blocks below are independent ifs, not else-ifs. When a level becomes empty,
            // "item" is reassigned to its parent, and the next block deletes that parent in turn:
            // page, then document, then folder, then repository.
            if (item.ItemType != SessionItemType.DocumentRevision)
            {
                bool selectNewItem;

                // Deleting page from within a document.
                if (item.ItemType == SessionItemType.Page)
                {
                    Page page = (Page)item;
                    IDocument document = (IDocument)item.Parent;
                    // Whether the page was current and its index are both captured before removal,
                    // because neither can be recovered afterwards.
                    selectNewItem = (BPManager.Instance.CurrentPage == page); // We will need to select another item.
                    int pageNdx = document.IndexOf(page);
                    if (BPManager.Instance.SessionProcessor.CleanupItem(item))
                    {
                        // The page leaves the model only if cleanup succeeds; view and clipboard
                        // cleanup below runs either way.
                        document.Remove(page);
                        itemIsDeleted = true;
                    }
                    OnAfterDeleteItem(item);
                    // Neighbour choice uses the old index against the new count. Example: with 3
                    // pages, deleting index 2 leaves Count 2, so index 2 equals Count and page [1]
                    // is selected. Deleting index 1 selects the new [1], which was formerly page
                    // 2.
                    if (document.Count == 0) // Removed document.
                        item = document;
                    else if (selectNewItem && (pageNdx == document.Count)) // Last page selected?
                        SelectItem(document[pageNdx - 1]);
                    else if (selectNewItem) // Move to next page in line.
                        SelectItem(document[pageNdx]);
                }

                // Deleting a document from within a folder.
                if (item.ItemType == SessionItemType.Document)
                {
                    IDocument document = (IDocument)item;
                    Folder folder = (Folder)document.Parent;
                    // Same neighbour rule as for pages, applied one level up. When the folder is
                    // null, nothing is removed or selected at this level.
                    selectNewItem = (BPManager.Instance.CurrentItem == item); // We will need to select another item.
                    if (folder != null)
                    {
                        int docIndx = folder.IndexOf(document);
                        if (BPManager.Instance.SessionProcessor.CleanupItem(item))
                        {
                            folder.Remove(document);
                            itemIsDeleted = true;
                        }
                        OnAfterDeleteItem(item);
                        // An emptied folder becomes the item, so the folder block below removes
                        // it.
                        if (folder.Count == 0) // Removed folder.
                            item = folder;
                        else if (selectNewItem && (docIndx == folder.Count)) // Last document selected?
                            SelectItem(folder[docIndx - 1]);
                        else if (selectNewItem) // Move to next document in line.
                            SelectItem(folder[docIndx]);                            
                    }
                }

                // Deleting a folder from within a repository.
                if (item.ItemType == SessionItemType.Folder)
                {
                    Folder folder = (Folder)item;
                    Repository repository = (Repository)folder.Parent;
                    // ORing in itemIsDeleted makes a cascade that removed a child also move the
                    // selection, because the current item may have been the removed child rather
                    // than this folder.
                    selectNewItem = (BPManager.Instance.CurrentItem == item) || itemIsDeleted; // We will need to select another item.
                    int folderIndx = repository.IndexOf(folder);
                    if (BPManager.Instance.SessionProcessor.CleanupItem(item))
                    {
                        repository.Remove(folder);
                        itemIsDeleted = true;
                    }
                    OnAfterDeleteItem(item);
                    // An emptied repository is handed on to the repository block, which removes it
                    // from its revision.
                    if (repository.Count == 0) // Removed repository.
                        item = repository;
                    else if (selectNewItem && (folderIndx == repository.Count)) // Last folder selected?
                        SelectItem(repository[folderIndx - 1]);
                    else if (selectNewItem) // Move to next folder in line.
                        SelectItem(repository[folderIndx]);
                }

                // Deleting a repository from within a revision.
                if (item.ItemType == SessionItemType.Repository)
                {
                    Repository repository = (Repository)item;
                    DocumentRevision revision = (DocumentRevision)repository.Parent;
                    // Same cascade rule as for folders: a child removed earlier in this call
                    // forces a new selection.
                    selectNewItem = (BPManager.Instance.CurrentItem == item) || itemIsDeleted; // We will need to select another item.
                    int repositoryIndx = revision.IndexOf(repository);
                    if (BPManager.Instance.SessionProcessor.CleanupItem(item))
                    {
                        revision.Remove(repository);
                        itemIsDeleted = true;
                    }
                    OnAfterDeleteItem(item);

                    // Make sure something in the revision is selected.
                    bool revisionSelected = BPManager.Instance.CurrentItem is IRevisionItem;
                    // When no repositories remain, the revision itself is selected so the
                    // selection never points at a removed node.
                    if ((revision.Count == 0) && revisionSelected) // All repositories have been removed.
                        SelectItem(revision);
                    else if (selectNewItem && (repositoryIndx == revision.Count) && revisionSelected) // Last repository selected?
                        SelectItem(revision[repositoryIndx - 1]);
                    else if (selectNewItem && revisionSelected) // Move to next repository in line.
                        SelectItem(revision[repositoryIndx]);
                }
            }            
            // Update Document Manager's Page count
            UpdateItem(BPManager.Instance.CurrentSession.DocumentManager);
            // Navigation commands are recomputed even when nothing was deleted.
            BPManager.Instance.Commands.UpdateNavigation();
            return itemIsDeleted;
        }

        /// <summary>
        /// Removes a sample image from the solution model.
        /// </summary>
        /// <param name="item">The sample image.</param>
        protected virtual void OnDeleteSampleImage(ISessionItem item)
        {
            // Neighbour and default choices are made before Remove, while the index still refers
            // to the sample being deleted.
            DocumentClass docClass = BPManager.Instance.FindDocumentClass(item);
            SampleImage sample = item as SampleImage;
            int index = docClass.SampleImages.IndexOf(sample);

            // A current sample hands the selection to the previous sample. The first sample hands
            // it to its parent. Example: deleting index 2 selects [1]; deleting index 0 selects
            // item.Parent.
            if (BPManager.Instance.CurrentItem == sample) {
                if (index == 0)
                    BPManager.Instance.CurrentItem = item.Parent;
                else
                    BPManager.Instance.CurrentItem = docClass.SampleImages[index - 1];

                SelectItem(BPManager.Instance.CurrentItem);                
            }

            // The default moves only if another sample will remain. A single default sample stays
            // the default until it is removed.
            if (docClass.SampleImages.DefaultSampleImage == sample && (index > 0 || docClass.SampleImages.Count > 1))
            {
                // Example: with samples [A,B,C] and A as default at index 0, B becomes default.
                // With C as default at index 2, B ([1]) becomes default.
                if (index == 0 && docClass.SampleImages.Count  > 1)
                    docClass.SampleImages.DefaultSampleImage = docClass.SampleImages[1];
                else
                    docClass.SampleImages.DefaultSampleImage = docClass.SampleImages[index - 1];

                // The new default is refreshed so views can redraw its marker before the old
                // sample disappears.
                UpdateItem(docClass.SampleImages.DefaultSampleImage);
            }

            // Removal comes last because the index arithmetic above depends on the sample still
            // being in the list.
            docClass.SampleImages.Remove(sample);
        }
        
        
        /// <summary>
        /// Intended to be overridden. Verifies an item can be deleted.
        /// </summary>
        /// <param name="item">The item to check for deletion capability.</param>
        /// <returns><see langword="true"/> if the item can be deleted, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method always returns <see langword="true"/>.</remarks>
        public virtual bool CanDeleteItem(ISessionItem item)
        {
            // Base hook for a derived processor to veto deletes; it is consulted before the item's
            // designer.
            return true;
        }

        #region Select Methods


        /// <summary>
        /// Selects an item in the UI (namely the <see cref="SessionTreeViewer"/>.
        /// </summary>
        /// <param name="item">The item to select.</param>
        public void SelectItem(ISessionItem item)
        {
            SelectItem(item, SelectItemOptions.Default);
        }

        /// <summary>
        /// Selects an item in the UI with the options the item's designer is handed.
        /// </summary>
        public virtual void SelectItem(ISessionItem item, SelectItemOptions options)
        {
            // A null item is ignored, but navigation and page state are then not refreshed either.
            if (item == null)
                return;

            // The old designers are captured before the new designer selects, because selecting
            // may change the current designers.
            BPItemDesigner oldDesigner = BPManager.Instance.CurrentItemDesigner;
            BPItemDesigner oldPageDesigner = BPManager.Instance.CurrentPageDesigner;
            BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            // The designer is asked first, then the processor. If either declines, the old
            // designers keep their selection, but navigation and page checks below still run.
            if (designer.BeforeSelected(options) && CanSelectItem(item))
            {
               
                // The page designer loses selection before the item designer, and both before the
                // new designer selects, so no two designers hold selection at once.
                if (oldPageDesigner != null)
                    oldPageDesigner.LostSelection();

                if (oldDesigner != null)
                    oldDesigner.LostSelection();

                designer.SelectItem(options);
                designer.AfterSelected(options);
            }

            // Commands may not exist yet, for example during start-up, so this is guarded.
            if (BPManager.Instance.Commands != null)
                BPManager.Instance.Commands.UpdateNavigation();

            // Runs after any selection change so a stale current page is never left behind for a
            // non-document item.
            EnsureValidPageSelected();
        }

        /// <summary>
        /// Called by <see cref="SelectItem"/> to ensure a valid Page is selected in the viewers.  
        /// </summary>
        protected virtual void EnsureValidPageSelected()
        {
            // Only a document keeps a current page; any other selection, or no selection, clears
            // it.
            ISessionItem selectedItem = BPManager.Instance.CurrentItem;
            if (selectedItem != null && selectedItem.ItemType == SessionItemType.Document)
                return;

            // if a session item is selected which has no notion of current page,
            // clear the current page.
            if (BPManager.Instance.CurrentPage != null)
            {
                // ThumbnailViewer is refreshed only when the page actually changed from non-null
                // to null.
                BPManager.Instance.CurrentPage = null;

                if (BPManager.Instance.ThumbnailViewer != null)
                    BPManager.Instance.ThumbnailViewer.UpdateItem();
            }
        }

        /// <summary>
        /// When overridden in derived classes, allows an item to cancel selection.
        /// </summary>
        /// <param name="item">The item selected.</param>
        /// <returns><see langword="true"/> if the selection is accepted, otherwise, <see langword="false"/>.</returns>
        protected virtual bool CanSelectItem(ISessionItem item)
        {
            // Base hook for derived classes; it is checked after the designer's BeforeSelected.
            return true;
        }
        #endregion

        #region Update Methods

        /// <summary>
        /// Updates all specified surfaces that an item is shown on. This is done using the provided item's type-specific designer object.
        /// </summary>
        /// <param name="item">The item to update.</param>
        /// <remarks>
        /// <example>
        /// This example shows how you can update the sample image's images when the sample image is added:
        /// <code>
        /// protected override bool AddItemToSampleImages(SampleImages images, ISessionItem item, int index, out int actualIndex)
        /// {
        ///     base.AddItemToSampleImages(images, item, index, out actualIndex);
        ///     BPManager.Instance.ItemProcessor.UpdateItem(images); // update after base implementation has added item
        ///     return true;
        /// }
        /// </code>
        /// </example>
        /// </remarks>
        public void UpdateItem(ISessionItem item)
        {
            // An empty property string means every property is refreshed.
            UpdateItem(item, string.Empty);
        }

        /// <summary>
        /// Updates a specific item in the UI. This is done using the provided item's type-specific designer object.
        /// </summary>
        /// <param name="item">The item to update.</param>
        /// <param name="property">The name of the property to update. Use <see langword="null"/> or <see
        /// cref="string.Empty" qualifyHint="true"/> to update all properties.</param>
        public void UpdateItem(ISessionItem item, string property)
        {
            // Create a designer for the item and update the UI
            BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            // Null is normalised to empty so designers see a single "update all" value.
            if (property == null)
                property = string.Empty;
            designer.Update(property);
        }
        #endregion

        #endregion

        #region Add Methods

        /// <summary>
        /// Called by the add methods to determine where the item should be added.
        /// </summary>
        /// <param name="parent">The parent to add <paramref name="item"/> to.</param>
        /// <param name="item">The item being added.</param>
        /// <returns><see langword="true"/> to continue, otherwise, <see langword="false"/> to abort.</returns>
        protected virtual bool OnBeforeAddItem(ISessionItem parent, ISessionItem item)
        {
            SessionItemType itemType = item.ItemType;
            // Dispatch is on the parent's type; the item's type is passed on. Unlisted parent
            // types fall through to CanAddItemToItem, which sees both objects.
            switch (parent.ItemType)
            {
                case SessionItemType.Session:
                    // By default a session accepts only processes. AddItemToSession still returns
                    // false, so the add stops at the adding step.
                    return CanAddToSession(itemType);
                case SessionItemType.Process:
                    return CanAddToProcess(itemType);
                case SessionItemType.ProcessCollection:
                    return CanAddToProcessCollection(itemType);
                case SessionItemType.ClassManager:
                    return CanAddToClassManager(itemType);
                case SessionItemType.DocumentClass:
                    // Returns false by default, so nothing is added to a document class unless a
                    // derived class allows it.
                    return CanAddItemToDocumentClass(itemType);
                case SessionItemType.SampleImages:
                    return CanAddItemToSampleImages(itemType);

                case SessionItemType.DocumentRevision:
                    return CanAddItemToDocumentRevision(itemType);
                case SessionItemType.Repository:
                    return CanAddItemToRepository(itemType);
                case SessionItemType.Folder:
                    return CanAddItemToFolder(itemType);
                case SessionItemType.Document:
                    return CanAddItemToDocument(itemType);
                default:
                    return CanAddItemToItem(parent, item);
            }
        }

        /// <summary>
        /// Called by <see cref="OnBeforeAddItem"/> to determine if an item can be added to a parent.
        /// </summary>
        /// <param name="parent">The parent item to add an item to.</param>
        /// <param name="item">The item to add.</param>
        /// <returns><see langword="true"/> to allow <paramref name="item"/> to be added as a child of <paramref name="parent"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method returns <see langword="true"/>.</remarks>
        protected virtual bool CanAddItemToItem(ISessionItem parent, ISessionItem item)
        {
            return true;
        }

        /// <summary>
        /// Determines if an item can be added to the session.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to  a <see cref="Session"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Process"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddToSession(SessionItemType itemType)
        {
            return itemType == SessionItemType.Process;
        }

        /// <summary>
        /// Determines if an item can be added to the process.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to  a <see cref="ProcessProxy"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="ProcessProxy"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddToProcess(SessionItemType itemType)
        {
            return itemType == SessionItemType.Process;
        }

        /// <summary>
        /// Determines if an item can be added to the process collection.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to  a <see cref="Process"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Process"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddToProcessCollection(SessionItemType itemType)
        {
            return itemType == SessionItemType.Process;
        }
        
        /// <summary>
        /// Determines if an item can be added to the Class Manager.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to a <see cref="ClassManager"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="DocumentClass"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddToClassManager(SessionItemType itemType)
        {
            return itemType == SessionItemType.DocumentClass;
        }

        /// <summary>
        /// Determines if an item can be added to a document class.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to <see cref="DocumentClass"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method always returns <see langword="false"/>; derived classes are expected to override this method
        /// to provide details about what items can be added to the document class.</remarks>
        public virtual bool CanAddItemToDocumentClass(SessionItemType itemType)
        {
            return false;
        }

        /// <summary>
        /// Determines if an item can be added to the sample images.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to <see cref="SampleImage"/>, otherwise, <see langword="false"/>.
        /// </returns>
        /// <remarks>The default implementation of this method only allows <see cref="SampleImage"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddItemToSampleImages(SessionItemType itemType)
        {
            return itemType == SessionItemType.SampleImage;
        }

        /// <summary>
        /// Determines if an item can be added to a <see cref="DocumentRevision"/>.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if item can be added to  a <see cref="DocumentRevision"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Repository"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddItemToDocumentRevision(SessionItemType itemType)
        {
            return itemType == SessionItemType.Repository;
        }

        /// <summary>
        /// Determines if an item can be added to a repository.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to a <see cref="Repository"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Folder"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddItemToRepository(SessionItemType itemType)
        {
            return itemType == SessionItemType.Folder;
        }

        /// <summary>
        /// Determines if an item can be added to a folder.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to a <see cref="Folder"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Document"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddItemToFolder(SessionItemType itemType)
        {
            return itemType == SessionItemType.Document;
        }

        /// <summary>
        /// Determines if an item can be added to a document.
        /// </summary>
        /// <param name="itemType">Item type to determine if item can be added to.</param>
        /// <returns><see langword="true"/> if an item of <paramref name="itemType"/> can be added to a <see cref="Document"/>, otherwise, <see langword="false"/>.</returns>
        /// <remarks>The default implementation of this method only allows <see cref="Page"/> items to be added;
        /// returns <see langword="false"/> for all other items.</remarks>
        public virtual bool CanAddItemToDocument(SessionItemType itemType)
        {
            return itemType == SessionItemType.Page;
        }

        /// <summary>
        /// Called by the add methods to determine where in the parent the item will be placed.
        /// </summary>
        /// <param name="parent">The parent to add <paramref name="item"/> to.</param>
        /// <param name="item">The item being added.</param>
        /// <param name="options">The options for adding the item to the parent.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to continue, otherwise, <see langword="false"/> to abort.</returns>
        protected virtual bool OnAddingItem(ISessionItem parent, ISessionItem item, AddItemOptions options, out int actualIndex)
        {
            // SuggestedIndex may be negative, past the end or UnknownIndex. Each handler decides
            // how to clamp it.
            int index = options.SuggestedIndex;
            switch (parent.ItemType)
            {
                case SessionItemType.Session:
                    return AddItemToSession(parent as ISession, item, index, out actualIndex);
                case SessionItemType.Process:
                    // Adding to a process does not nest. AddItemToProcess returns the process's
                    // own position, and the new process is inserted into the parent list at that
                    // position. Example: a process at index 2 makes the new one land at 2, pushing
                    // the original to 3.
                    return AddItemToProcess(parent as ProcessProxy, item, index, out actualIndex) &&
                        AddItemToProcessList(parent.Parent as ProcessList, item, actualIndex, out actualIndex);
                case SessionItemType.ProcessCollection:
                    return AddItemToProcessList(parent as ProcessList, item, index, out actualIndex);
                case SessionItemType.ClassManager:
                    return AddItemToClassManager(parent as ClassManager, item, index, out actualIndex);
                case SessionItemType.DocumentClass:
                    return AddItemToDocumentClass(parent as DocumentClass, item, index, out actualIndex);
                case SessionItemType.SampleImages:
                    return AddItemToSampleImages(parent as SampleImages, item, index, out actualIndex);
            }

            // Repositories, folders, documents, revisions and other types reach this line. The
            // base AddItemToItem only reports the child count and does not insert anything.
            return AddItemToItem(parent, item, index, out actualIndex);
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to the session.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the session to process the operation, otherwise, <see langword="false"/> to
        /// prevent the session from performing any additional work.</returns>
        protected virtual bool AddItemToSession(ISession session, ISessionItem item, int index, out int actualIndex)
        {
            // Returning false stops the add, so OnItemAdded and the selection step are skipped.
            actualIndex = UnknownIndex;
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to a processproxy.
        /// </summary>
        /// <param name="process">The processProxy.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the processproxy to process the operation, otherwise, <see langword="false"/> to
        /// prevent the processproxy from performing any additional work.</returns>
        protected virtual bool AddItemToProcess(ProcessProxy process, ISessionItem item, int index, out int actualIndex)
        {
            // No insertion happens here; the returned index is used by the caller as the insert
            // position in the parent list.
            ProcessList processList = (ProcessList)process.Parent;
            actualIndex = processList.IndexOf(process);
            return true;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to a process list.
        /// </summary>
        /// <param name="process">The process list.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the process to process the operation, otherwise, <see langword="false"/> to
        /// prevent the process from performing any additional work.</returns>
        /// <remarks>You can use this virtual function to register additional items or process items when a new
        /// process is added.</remarks>
        protected virtual bool AddItemToProcessList(ProcessList process, ISessionItem item, int index, out int actualIndex)
        {
            actualIndex = UnknownIndex;
            if (item.ItemType == SessionItemType.Process)
            {
                ProcessProxy processProxy = item as ProcessProxy;
                // Any negative index, including AddAtEnd and UnknownIndex, or one at or past
                // Count, appends.
                if ((index == AddAtEnd) || (index < 0) || (index >= process.Count))
                {
                    process.Add(processProxy);
                    actualIndex = process.Count - 1;
                }
                else
                {
                    process.Insert(index, processProxy);
                    actualIndex = index;
                }
                // True only when the resulting index lies inside the list after insertion.
                return ((actualIndex >= 0) && (actualIndex < process.Count));
            }
            // Non-process items are refused, so the add stops after OnBeforeAddItem.
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to the class manager.
        /// </summary>
        /// <param name="classManager">The class manager.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the session to process the operation, otherwise, <see langword="false"/> to
        /// prevent the session from performing any additional work.</returns>
        protected virtual bool AddItemToClassManager(ClassManager classManager, ISessionItem item, int index, out int actualIndex)
        {
            DocumentClass docClass = item as DocumentClass;
            if (docClass != null)
            {
                // Same clamping as ShouldAddAtEnd: out-of-range or negative indexes append.
                if (ShouldAddAtEnd(index, classManager.Count))
                {
                    classManager.Add(docClass);
                    actualIndex = classManager.Count - 1;
                }
                else
                {
                    classManager.Insert(index, docClass);
                    actualIndex = index;
                }
                return true;
            }
            actualIndex = UnknownIndex;
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to the sample images.
        /// </summary>
        /// <param name="images">The sample images collection.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the images to process the operation, otherwise, <see langword="false"/> to
        /// prevent the images from performing any additional work.</returns>
        protected virtual bool AddItemToSampleImages(SampleImages images, ISessionItem item, int index, out int actualIndex)
        {
            actualIndex = UnknownIndex;
            SampleImage image = item as SampleImage;
            if (image != null)
            {
                // The number is assigned before insertion, whatever position the image ends up in.
                image.SampleImageNumber = images.GetNextPageNumber();
                if (ShouldAddAtEnd(index, images.Count))
                {
                    images.Add(image);
                    actualIndex = images.Count - 1;
                }
                else
                {
                    images.Insert(index, image);
                    actualIndex = index;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to process adding an item to the document class.
        /// </summary>
        /// <param name="docClass">The document class.</param>
        /// <param name="item">The item to insert.</param>
        /// <param name="index">The index to place the item at.</param>
        /// <param name="actualIndex">The index that the item was actually added at. If <see langword="false"/> is
        /// returned, this value is undefined.</param>
        /// <returns><see langword="true"/> to allow the document class to process the operation, otherwise, <see langword="false"/> to
        /// prevent the document class from performing any additional work.</returns>
        protected virtual bool AddItemToDocumentClass(DocumentClass docClass, ISessionItem item, int index, out int actualIndex)
        {
            // Returns false by default even when CanAddItemToDocumentClass is overridden to allow
            // the add, so a derived class must override both.
            actualIndex = UnknownIndex;
            return false;
        }

        /// <summary>
        /// Called by <see cref="OnAddingItem"/> allow derived classes to add an item or items to another item.
        /// </summary>
        /// <param name="parent">The item to add items to.</param>
        /// <param name="item">The item to add items to <paramref name="parent"/>.</param>
        /// <param name="index">The index to start adding items at.</param>
        /// <param name="actualIndex">The index that items will be added at. If <see langword="false"/> is returned, this
        /// value is undefined.</param>
        /// <returns><see langword="true"/> to allow the item to process the operation, otherwise, <see langword="false"/> to prevent
        /// the item from performing any additional work.</returns>
        protected virtual bool AddItemToItem(ISessionItem parent, ISessionItem item, int index, out int actualIndex)
        {
            // Reports where an appended child would land, without inserting anything; the caller's
            // insert relies on the parent already holding the child.
            if (parent is ICompositeTreeItem)
                actualIndex = (parent as ICompositeTreeItem).ChildCount;
            else
                actualIndex = UnknownIndex;
            // Always continues, even when the index is UnknownIndex, so the tree insert and
            // selection still run.
            return true;
        }

        /// <summary>
        /// Called during the add routines to handle the details of inserting an item into a parent item's collection.
        /// </summary>
        /// <param name="parent">The parent item.</param>
        /// <param name="item">The item to insert into <paramref name="parent"/>.</param>
        /// <param name="index">The actual index the item was inserted at.</param>
        /// <param name="options">The options that describe how the insert operation was performed.</param>
        protected virtual void OnItemAdded(ISessionItem parent, ISessionItem item, int index, AddItemOptions options)
        {
            // Only sessions, processes and process lists have special handling; every other parent
            // gets a plain tree insert.
            switch (parent.ItemType)
            {
                case SessionItemType.Session:
                    OnItemAddedToSession(parent as ISession, item, index);
                    break;
                case SessionItemType.Process:
                    OnItemAddedToProcess(parent as ProcessProxy, item, index);
                    break;
                case SessionItemType.ProcessCollection:
                    OnItemAddedToProcessList(parent as ProcessList, item, index);
                    break;
                default:
                    OnItemAddedToItem(parent, item, index);
                    break;
            }
        }

        /// <summary>
        /// Handles the specific details of adding an item to a session.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="item">The item to inseret.</param>
        /// <param name="index">The index the <paramref name="item"/> was inserted at.</param>
        protected virtual void OnItemAddedToSession(ISession session, ISessionItem item, int index)
        {
            // Do nothing, since sessions dont supply any means of adding items at this point.
        }

        /// <summary>
        /// Handles the specific details of adding an item to a parent item.
        /// </summary>
        /// <param name="parent">The parent item.</param>
        /// <param name="item">The item to insert into <paramref name="parent"/>.</param>
        /// <param name="index">The actual index the item was inserted at.</param>
        protected virtual void OnItemAddedToItem(ISessionItem parent, ISessionItem item, int index)
        {
            // The tree viewer may be absent, in which case only the model changes.
            if (BPManager.Instance.SessionTreeViewer != null)
                BPManager.Instance.SessionTreeViewer.InsertItem(parent, item, index);
        }

        /// <summary>
        /// Handles the specific details of adding an item to a process.
        /// </summary>
        /// <param name="process">The parent item.</param>
        /// <param name="item">The item to insert into <paramref name="process"/>.</param>
        /// <param name="index">The actual index the item was inserted at.</param>
        protected virtual void OnItemAddedToProcess(ProcessProxy process, ISessionItem item, int index)
        {
            // Processes are not visible in the TreeView, therefore don't need to call SessionTreeViewer.InsertItem()
        }

        /// <summary>
        /// Handles the specific details of adding an item to a process list.
        /// </summary>
        /// <param name="processList">The parent item.</param>
        /// <param name="item">The item to insert into <paramref name="processList"/>.</param>
        /// <param name="index">The actual index the item was inserted at.</param>
        protected virtual void OnItemAddedToProcessList(ProcessList processList, ISessionItem item, int index)
        {
            BPManager.Instance.SessionTreeViewer.InsertItem(processList, item, index);
        }

        /// <summary>
        /// Called by the add method to allow any implementation needed after an item is added to the solution model.
        /// </summary>
        /// <param name="parent">The parent containing <paramref name="item"/>.</param>
        /// <param name="item">The item that was added to <paramref name="parent"/>.</param>
        /// <param name="index">The index that <paramref name="item"/> was added to.</param>
        /// <param name="options">The options that describe how the insert operation was performed.</param>
        protected virtual void OnAfterItemAdded(ISessionItem parent, ISessionItem item, int index, AddItemOptions options)
        {
            // Selection happens only after the views have been told about the insert, so the item
            // can be found in the tree.
            if (options.SelectAfterAdd)
                this.SelectItem(item);
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Returns true if <paramref name="index"/> should add an item to the end of a <paramref name="listSize"/>.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="listSize">The value of index for the end of the list.</param>
        /// <returns>When <paramref name="index"/> is negative or not less than <paramref name="listSize"/>,
        /// <see langword="true"/> is returned, otherwise, <see langword="false"/>.</returns>
        protected static bool ShouldAddAtEnd(int index, int listSize)
        {
            // Example: for a list of 3, the indexes -1 and 3 append, while 0 to 2 insert.
            return (index < 0) || (index >= listSize);
        }


        /// <summary>
        /// Moves a <see cref="Document"/> from an existing <see cref="Folder"/> to a new <see cref="Folder"/>.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="folder">The target folder.</param>
        /// <param name="suggestedIndex">The suggested target index to insert <paramref name="document"/> at.</param>
        protected virtual void MoveDocumentToFolder(IDocument document, Folder folder, int suggestedIndex)
        {
            // The document is removed from its source first. The suggested index is therefore
            // measured against the target after removal, which matters when source and target are
            // the same folder.
            Folder srcFolder = (Folder)document.Parent;
            srcFolder.Remove(document);
            if (ShouldAddAtEnd(suggestedIndex, folder.Count))
            {
                folder.Add(document);
            }
            else
            {
                folder.Insert(suggestedIndex, document);
            }
            // The index is read back from the folder rather than trusted from the suggestion,
            // because appending ignores the suggestion.
            int actualIndex = folder.IndexOf(document);

            // update treeview
            if (BPManager.Instance.SessionTreeViewer != null)
                BPManager.Instance.SessionTreeViewer.MoveItem(document, folder, actualIndex);

            // An emptied source folder is deleted after the tree has been moved. When source and
            // target are the same folder, the folder is not empty at this point.
            if (srcFolder.Count == 0)
                DeleteItem(srcFolder);
        }

        /// <summary>
        /// When implemented in a derived class, gets a value that indicates whether the SDK should remove the parent item from a
        /// tree view when the last item is removed from a composite item.
        /// </summary>
        protected virtual bool RemoveEmptyFolders
        {
            get { return true; }
        }

        /// <summary>
        /// Moves a <see cref="ProcessProxy"/> from an existing <see cref="ProcessList"/> to a new <see cref="ProcessList"/>.
        /// </summary>
        /// <param name="processProxy">The processProxy.</param>
        /// <param name="processList">The target process list.</param>
        /// <param name="suggestedIndex">The suggested target index to insert <paramref name="processProxy"/> at.</param>
        protected virtual void MoveProcessToProcessList(ProcessProxy processProxy, ProcessList processList, int suggestedIndex)
        {
            ((ProcessList)processProxy.Parent).Remove(processProxy);
            // As with documents, the index is clamped against the target list after the process
            // has been removed from its source.
            if (ShouldAddAtEnd(suggestedIndex, processList.Count))
            {
                processList.Add(processProxy);
            }
            else
            {
                processList.Insert(suggestedIndex, processProxy);
            }
            // The real position is read back before the tree is told where to place the node.
            int actualIndex = processList.IndexOf(processProxy);

            // update treeview
            BPManager.Instance.SessionTreeViewer.MoveItem(processProxy, processList, actualIndex);
        }
        #endregion
    }
}
