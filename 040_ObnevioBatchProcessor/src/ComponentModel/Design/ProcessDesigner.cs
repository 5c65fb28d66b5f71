using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.Project.Design;


namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class ProcessDesigner : BPTypedItemDesigner<ProcessProxy>, Obnevio.ComponentModel.ISupportEditMenu
    {
        // Undo names of the child processes of a composite (conditional) process.
        private const string LocalProcessAdded = "Local Process Added";
        private const string LocalProcessMoved = "Local Process Moved";
        private const string LocalProcessRemoved = "Local Process Removed";

        /// <summary>
        /// A name no other process of the type has in any document class of the session, made
        /// from the proposed name the way DocumentClassDesigner.GetUniqueName makes class names.
        /// </summary>
        public static string GetUniqueName(string proposedName, bool useCopyFormat, ProcessProxy process, Type processType)
        {
            string testName = proposedName;
            for (int i = 1; ProcessNameInUse(testName, process, processType); i++)
            {
                if (useCopyFormat)
                {
                    testName = i == 1 ? string.Format(Resources.CopyFormat, proposedName) : string.Format(Resources.CopyFormat2, proposedName, i);
                }
                else
                {
                    testName = string.Format(Resources.DuplicateNameFormat, proposedName, i + 1);
                }
            }
            return testName;
        }

        /// <summary>
        /// A name for a new process of the type that no other process of the type has in the
        /// session, nor any process of the list the process is created in.
        /// </summary>
        public static string GetUniqueName(string proposedName, ISessionItem contextItem, Type processType)
        {
            ProcessList contextList = contextItem as ProcessList;
            if (contextList == null && contextItem != null)
                contextList = contextItem.Parent as ProcessList;

            string testName = proposedName;
            for (int i = 1; ProcessNameInUse(testName, null, processType) || (contextList != null && ProcessList.CheckProcessListForDuplicateName(contextList, testName)); i++)
            {
                testName = string.Format(Resources.DuplicateNameFormat, proposedName, i + 1);
            }
            return testName;
        }

        /// <summary>
        /// Gets or sets the item the viewer shows instead of a sample image when the process is selected.
        /// </summary>
        public ISessionItem ItemToView { get; set; }

        /// <summary>
        /// The options the viewer shows the process's item to view (or else the process) with.
        /// </summary>
        protected virtual Obnevio.UI.Viewer.ViewerOptions CreateViewerOptions()
        {
            return BPViewerOptions.CreateItemOptions(ItemToView ?? Item);
        }

        private static bool ProcessNameInUse(string name, ProcessProxy process, Type processType)
        {
            if (BPManager.Instance.CurrentSession == null || BPManager.Instance.CurrentSession.ClassManager == null)
            {
                return false;
            }
            foreach (DocumentClass documentClass in BPManager.Instance.CurrentSession.ClassManager)
            {
                foreach (ProcessList list in new ProcessList[] { documentClass.Identifications, documentClass.ImageProcesses, documentClass.PostProcesses, documentClass.EndIdentifications })
                {
                    if (list == null)
                    {
                        continue;
                    }
                    foreach (ProcessProxy other in list)
                    {
                        if (other != process && other.GetType() == processType && string.Equals(other.Name, name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows again the properties of the process that depend on whether it identifies pages
        /// (after it moved between identifications and processes).
        /// </summary>
        public void RefreshIdentificationPropertyVisibility()
        {
            if (BPManager.Instance.PropertyViewer is IPropertyViewerEx viewer && BPManager.Instance.PropertyViewer.Item == Item)
                viewer.Load(false);
        }

        /// <summary>
        /// Static flag set only while OnDeleteItem runs, so a selection raised by the deletion does
        /// not start an automatic test.
        /// </summary>
        private static bool deletingItem = false;

        #region Overrides

        protected override bool OnDeleteItem()
        {
            bool result = false;

            try
            {
                deletingItem = true;

                ProcessList procList = Item.Parent as ProcessList;
                if (procList != null)
                {
                    // The index is taken before removal so that the process that moves into that
                    // slot can be selected next.
                    int i = procList.IndexOf(Item);
                    procList.Remove(Item);
                    if (i != -1 && procList.Count != 0)
                    {
                        // If the removed process was last, the new last process is selected
                        // instead, e.g. removing index 3 of 4 selects index 2.
                        if (i >= procList.Count)
                        {
                            BPManager.SelectItem(procList[procList.Count - 1]);
                        }
                        else
                        {
                            BPManager.SelectItem(procList[i]);
                        }
                    }
                    else
                    {
                        // An empty list, or a process not found in it, moves the selection to the
                        // list itself.
                        BPManager.SelectItem(procList);
                    }
                }
                result = base.OnDeleteItem();
            }
            finally
            {
                // Reset in finally so a failed delete cannot leave automatic testing suppressed.
                deletingItem = false;
            }
            return result;
        }

        protected override void OnUpdate(string property)
        {
            IZoneItem zoneItem = Item as IZoneItem;

            if (zoneItem != null && property == "Region")
            {
                // Assigning null first makes the viewer take the same zone item again when its
                // region changes.
                BPManager.Instance.ImageViewer.ZoneItem = null;
                BPManager.Instance.ImageViewer.ZoneItem = zoneItem;
            }

            base.OnUpdate(property);
        }

        protected override void OnAfterSelected()
        {
            base.OnAfterSelected();

            IZoneItem zoneItem = Item as IZoneItem;

            // Nothing is tested or shown while a session is processing.
            if (Item != null && BPManager.Instance.SessionProcessor.IsProcessing == false)
            {
                // The test runs for an existing process when auto-test is on and no delete is in
                // progress, or whenever both wizard options are off and auto-test is on.
                if (((!Item.IsNewlyCreated && !deletingItem) && BPManager.Instance.Options.AutoTestProcess) || 
                    ((!BPManager.Instance.Options.ShowProcessWizardInitial && !BPManager.Instance.Options.ShowProcessWizardAlways) && BPManager.Instance.Options.AutoTestProcess))
                {
                    BPManager.CommandManager["Action.TestProcess"].Click(this, Item, CommandSource.Unknown);
                }
                else if (ItemToView != null && BPManager.Instance.ItemViewer != null)
                {
                    // The item given to view (such as the current page) is shown instead of a sample image.
                    BPManager.Instance.ItemViewer.ViewItem(ItemToView, CreateViewerOptions());
                }
                else
                {
                    DocumentClass docClass = BPManager.Instance.FindDocumentClass(Item);
                    if (docClass == null)
                    {
                        // Without a document class there is no sample image to show, and the zone
                        // item is not set either.
                        return;
                    }
                    SampleImages images = docClass.SampleImages;
                    if (images.Count > 0)
                    {
                        BPManager.Instance.ImageViewer.CurrentImageFile = images[0].ImageFile;
                    }
                }
                ViewProcessZones(zoneItem);
            }
        }

        /// <summary>
        /// Shows the zones of the process on the image (none when the item has no zones), then
        /// selects the first zone when <see cref="SelectFirstZoneAfterViewing"/>.
        /// </summary>
        protected virtual void ViewProcessZones(IZoneItem zonedItem)
        {
            BPManager.Instance.ImageViewer.ZoneItem = zonedItem;
            if (zonedItem != null && SelectFirstZoneAfterViewing && zonedItem.Zones.Count > 0)
            {
                zonedItem.Zones.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Gets whether the first zone is selected when the process's zones are shown.
        /// </summary>
        protected virtual bool SelectFirstZoneAfterViewing
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the token menu of the process: the tokens of the items before it.
        /// </summary>
        public virtual List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> GetTokenList()
        {
            List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> list = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
            if (Item != null)
            {
                TokenHelper.AddTokensToMenu(Item.GetAvailableProcessTokens(), list);
            }
            return list;
        }

        /// <summary>
        /// Gets the factory of the process list the item is in (or under), with the categories
        /// that list takes; null and zero when the item is in no list.
        /// </summary>
        protected IProcessFactory GetConversionTargetProcessFactory(ISessionItem item, out ProcessCategoryTypes category)
        {
            ISessionItem current = item;
            while (current != null && !(current is ProcessList))
            {
                current = current.Parent;
            }
            ProcessList list = current as ProcessList;
            category = list != null ? list.SupportedProcessTypes : (ProcessCategoryTypes)0;
            return list != null ? list.Factory : null;
        }

        #region ICompositeItemDesigner Members

        /// <summary>
        /// Called after a child process has been added to a composite process.
        /// </summary>
        public virtual void OnChildAdded(ISessionItem child)
        {
            ProcessListDesigner.HandleOnChildAdded(this.Item, child, LocalProcessAdded);
        }

        /// <summary>
        /// Called after a child process has been removed from a composite process.
        /// </summary>
        public virtual void OnChildRemoved(ISessionItem child, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildRemoved(this.Item, child, previousIndex, LocalProcessRemoved);
        }

        /// <summary>
        /// Called after a child process has moved within a composite process.
        /// </summary>
        public virtual void OnChildMoved(ISessionItem child, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildMoved(this.Item, child, previousIndex, LocalProcessMoved);
        }

        /// <summary>
        /// Called after a child process has moved into a composite process from another parent.
        /// </summary>
        public virtual void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildMoved(this.Item, child, previousParent, previousIndex, LocalProcessMoved);
        }

        protected override void OnInitialize(ISessionItem value)
        {
            base.OnInitialize(value);
            // Only a composite process has child processes whose changes can be undone.
            if (value is ProcessProxy && ((ProcessProxy)value).LocalProcesses != null)
            {
                ProcessListDesigner.RegisterUndoHandlers(LocalProcessAdded, LocalProcessMoved, LocalProcessRemoved);
            }
        }

        #endregion

        protected override bool DefaultToPropertyWizard
        {
            get
            {
                // Reading this property clears IsNewlyCreated, so the initial wizard appears only
                // on the first read for a new process.
                if ((Item.IsNewlyCreated && BPManager.Instance.Options.ShowProcessWizardInitial) || BPManager.Instance.Options.ShowProcessWizardAlways)
                {
                    Item.IsNewlyCreated = false;
                    return true;
                }
                Item.IsNewlyCreated = false;
                return base.DefaultToPropertyWizard;
            }
        }

        /// <summary>
        /// Sample images of the process's document class.
        /// </summary>
        protected virtual List<SampleImageInfo> GetSampleImages()
        {
            List<SampleImageInfo> list = new List<SampleImageInfo>();
            DocumentClass docClass = Item == null ? null : BPManager.Instance.FindDocumentClass(Item);
            if (docClass != null)
            {
                foreach (SampleImage image in docClass.SampleImages)
                    list.Add(new SampleImageInfo(image));
            }
            return list;
        }

        protected override string ConfirmDeleteMessage
        {
            get { return Resources.ProcessDeleteMessage; }
        }

        #endregion

        #region Properties

        public bool IsNewlyCreated
        {
            get { return Item.IsNewlyCreated; }
        }

        #endregion

        #region ISupportEditMenu Members

        bool Obnevio.ComponentModel.ISupportEditMenu.CanUndo()
        {
            return base.CanUndo();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanRedo()
        {
            return base.CanRedo();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanCut()
        {
            return base.CanCut();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanCopy()
        {
            return base.CanCopy();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanPaste()
        {
            return CanPaste();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanDelete()
        {
            // Delete requires both the Delete standard command for this item and CanDeleteItem.
            return (BPItemDesigner.GetItemStandardCommands(this.Item) & BPStandardCommands.Delete)
                       == BPStandardCommands.Delete && CanDeleteItem();
        }

        bool Obnevio.ComponentModel.ISupportEditMenu.CanSelectAll()
        {
            return base.CanSelectAll();
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Undo()
        {
            base.Undo();
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Redo()
        {
            base.Redo();
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Cut()
        {
            BPClipboard.CopyItem(Item, true);
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Copy()
        {
            BPClipboard.CopyItem(Item, false);
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Paste()
        {
            OnPasteItem();
        }

        void Obnevio.ComponentModel.ISupportEditMenu.Delete()
        {
            // While the tree is editing an item's label, Delete is ignored so it does not remove
            // the process.
            if (BPManager.Instance.SessionTreeViewer is ISessionTreeViewer2 tv && tv.IsEditingItem)
            {
                return;
            }

            if (BPManager.Instance.Options.ConfirmDelete && !SuppressConfirmDelete)
            {
                if (BPManager.ShowMessageBox(ConfirmDeleteMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }
            BPManager.Instance.ItemProcessor.DeleteItem(Item);
        }

        void Obnevio.ComponentModel.ISupportEditMenu.SelectAll()
        {
            throw ER.NewNotSupportedException();
        }

        #endregion
    }
}
