/*
 * A Windows Forms user control that shows session items in an ActiveX tree, where every node is
 * identified by its item's Key. Callers add, insert, move, update and remove nodes, and a designer
 * is created for each item to supply its display name and icons; items that fail validation show
 * an error icon. Selection, context-menu and rename events from the tree are resolved by key in
 * the current session's DocumentManager and passed to that item's designer. Dropping image items
 * onto a scanned document moves them to the end of that document through the item processor. Two
 * fields carry state between events: itemOverKey for the drop highlight and probablyEditingItem
 * for rename tracking.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using AxSessionTreeLib;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using CCDesign = Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using GWL = Obnevio.Metadata.UI.GWL;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
	/// Summary description for RevisionTree.
	/// </summary>
	public partial class RevisionTree : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Style flags for ActiveX tree nodes. Only DropHilited is used here, as both the value and
        /// the mask in SetItemStyle calls.
        /// </summary>
        private enum ItemStyles
        {
            Selected = 2,
            Cut = 4,
            DropHilited = 8,
            Bold = 16,
            Expanded = 32,
            ExpandedOnce = 64,
            ExpandedPartial = 128
        }

        /// <summary>
        /// Backing value for HideSelection; the window style bit it controls is the real source of
        /// the behaviour.
        /// </summary>
        private bool hideSelection = false;
        /// <summary>
        /// The item currently shown as the top-level node, or null; its Key is used to delete that
        /// node when the root is replaced.
        /// </summary>
        private ISessionItem rootItem = null;
        /// <summary>
        /// Raised whenever the control or the embedded tree gets focus, so that owners can track
        /// which control is active.
        /// </summary>
        internal event EventHandler<Obnevio.EventArgs<Control>> TreeGotFocus;
        /// <summary>
        /// Key of the node that currently carries the drop highlight, or empty. It is reset only on
        /// drag leave or drop, not when the pointer moves off a valid target.
        /// </summary>
        string itemOverKey = string.Empty;
        /// <summary>
        /// Image key under which the error icon is registered and shown in place of the normal
        /// image for invalid items.
        /// </summary>
        private const string ErrorState = "Error";
        /// <summary>
        /// Window style bit that keeps the selection visible while the tree does not have focus.
        /// Its complement is -33, which the HideSelection setter uses to clear it.
        /// </summary>
        private const int ShowSelAlways = 0x00000020;
        /// <summary>
        /// Action code passed to ItemAction to expand a parent node after a child is added or
        /// inserted.
        /// </summary>
        private const int ExpandItem = 1;
        /// <summary>
        /// True only between a BeforeEdit that allowed renaming and the next selection, context
        /// menu, edit, focus, move, insert or selection assignment. It is exposed through
        /// IsEditingItem.
        /// </summary>
        bool probablyEditingItem = false;
        private System.ComponentModel.IContainer components;
        private AxSessionTreeLib.AxSessionTree axSessionTree1;
        private DocumentRevisionDragDrop dragDropHandler;


        /// <summary>
        /// Registers the shared node images ("Expand", "Collapse" and "PlaceHolder") once, before
        /// any item is added, because ProcessNodeImage refers to them by key.
        /// </summary>
        public RevisionTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            this.axSessionTree1.AddImage("Expand", Resources.ExpandIcon.GetHicon(), true);
            this.axSessionTree1.AddImage("Collapse", Resources.CollapseIcon.GetHicon(), true);
            
            // Builds a fully transparent 16x16 image (alpha 0 on every pixel) so that nodes marked
            // "PlaceHolder" keep the same indent as nodes that show an expand icon.
            Bitmap bm = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    bm.SetPixel(i, j, System.Drawing.Color.FromArgb(0, 0, 0, 0));
                }
            }
            this.axSessionTree1.AddImage("PlaceHolder", bm.GetHicon(), true);

            this.RightToLeft = RightToLeft.No;

            // Enable this tree to be the target of drag and drop operations
            this.AllowDrop = true;
		}

        public ISessionItem RootItem
        {
            get 
            {
                return this.rootItem;
            }
            // Setting null removes the current root node and leaves the tree empty. A designer
            // that implements IRootNodeDesigner is told about the new root after its node exists.
            set 
            {
                // Any previous root is removed from the control before a non-null value is added
                // as the top-level item.
                if (this.rootItem != null)
                    this.axSessionTree1.DeleteItem(this.rootItem.Key);
                this.rootItem = value;
                if (this.rootItem != null)
                {
                    this.AddItem(null, this.rootItem);
                    CCDesign.IRootNodeDesigner rootDesigner = BPItemDesigner.CreateItemDesigner(this.rootItem) as CCDesign.IRootNodeDesigner;
                    if (rootDesigner != null)
                        rootDesigner.OnRootItemSet(this.rootItem);
                }
            }
        }

        public bool HideSelection
        {
            get
            {
                return this.hideSelection;
            }
            set
            {
                this.hideSelection = value;
                // Reads the tree's window style, changes only the ShowSelAlways bit, and writes
                // the value back. The pointer width decides whether the value is handled as a
                // 64-bit or a 32-bit integer.
                IntPtr styles = WinAPI.GetWindowLongPtr(this.axSessionTree1.Handle, GWL.GWL_STYLE);
                if (IntPtr.Size == 8) // 64 bit
                {
                    long longvalue = styles.ToInt64();
                    // For example, a style of 0x50000020 & -33 gives 0x50000000, which clears only
                    // the 0x20 bit.
                    if (value) // remove show-selection-always
                        longvalue &= -33L;
                    else // add show-selection-always
                        longvalue |= ShowSelAlways;

                    styles = new IntPtr(longvalue);
                }
                else // 32 bit
                {
                    int intValue = styles.ToInt32();
                    if (value) // remove show-selection-always
                        intValue &= -33;
                    else // add show-selection-always
                        intValue |= ShowSelAlways;

                    styles = new IntPtr(intValue);
                }
                WinAPI.SetWindowLongPtr(new System.Runtime.InteropServices.HandleRef(this.axSessionTree1, this.axSessionTree1.Handle),
                    GWL.GWL_STYLE, styles);
                // Forces a repaint so that the change to selection visibility shows at once.
                this.axSessionTree1.Invalidate();
            }
        }

        /// <summary>
        /// Adds the item as the last child of parent, or as a top-level node when parent is null,
        /// and then expands the parent. The designer must implement IItemImageDesigner, otherwise
        /// the cast throws.
        /// </summary>
        public void AddItem(ISessionItem parent, ISessionItem item)
        {
            string itemDisplayName = BPItemDesigner.GetItemDisplayName(item);
            CCDesign.IItemImageDesigner designer;
            if (item.ItemType == SessionItemType.ScannedDocument)
            {
                designer = (CCDesign.IItemImageDesigner)BPItemDesigner.GetScannedDocumentDesigner(item);
            }
            else
            {
                designer = (CCDesign.IItemImageDesigner)BPItemDesigner.CreateItemDesigner(item);
            }

            // Validate runs before IsValid is read so that the icon reflects the item's current
            // state; items that do not implement IValidatedItem are treated as valid.
            IValidatedItem validatableItem = item as IValidatedItem;
            if (validatableItem != null)
                validatableItem.Validate();

            // Verify if there's a parent item
            string parentKey = null;
            if (parent != null)
                parentKey = parent.Key;

            // New nodes start collapsed. The text comes from the designer's display name, and the
            // images are set afterwards by ProcessNodeImage.
            this.axSessionTree1.AddItem(itemDisplayName, item.Key, parentKey, (int)(RestoreNodeType.Collapsed));

            ProcessNodeImage(designer, item.Key, validatableItem != null ? validatableItem.IsValid : true);
            if (parent != null)
                this.axSessionTree1.ItemAction(parent.Key, ExpandItem);
            
        }

        public void RemoveItem(ISessionItem item)
        {
            this.axSessionTree1.DeleteItem(item.Key);
        }

        /// <summary>
        /// Moves the item's node under parent, after parent's child at index. Any exception, such
        /// as parent not being a composite or index being out of range, is caught and the move is
        /// skipped.
        /// </summary>
        public void MoveItem(ISessionItem item, ISessionItem parent, int index)
        {
            try
            {
                ICompositeTreeItem composite = (ICompositeTreeItem)parent;
                ISessionItem after = composite[index];
                axSessionTree1.MoveItem(item.Key, composite.Key, after.Key);
            }
            catch
            {
            }
            probablyEditingItem = false;
        }

        /// <summary>
        /// Inserts after the sibling at index - 1; for example, index 2 places the node after
        /// parent's child at position 1. An index of 0 or less falls back to AddItem, so parent may
        /// be null only in that case.
        /// </summary>
        public void InsertItem(ISessionItem parent, ISessionItem item, int index)
        {
            if (index <= 0)
            {
                AddItem(parent, item);
                probablyEditingItem = false;
                return;
            }

            string itemDisplayName = BPItemDesigner.GetItemDisplayName(item);
            CCDesign.IItemImageDesigner designer;
            if (item.ItemType == SessionItemType.ScannedDocument)
            {
                designer = (CCDesign.IItemImageDesigner)BPItemDesigner.GetScannedDocumentDesigner(item);
            }
            else
            {
                designer = (CCDesign.IItemImageDesigner)BPItemDesigner.CreateItemDesigner(item);
            }

            IValidatedItem validatableItem = item as IValidatedItem;

            IRevisionItem afterRevItem = (IRevisionItem)((ICompositeTreeItem)parent)[index - 1];
            this.axSessionTree1.InsertItem(itemDisplayName, item.Key, parent.Key, afterRevItem.Key, (int)(RestoreNodeType.Collapsed));

            ProcessNodeImage(designer, item.Key, validatableItem != null ? validatableItem.IsValid : true);
            this.axSessionTree1.ItemAction(parent.Key, ExpandItem);
            probablyEditingItem = false;
        }

        /// <summary>
        /// F2 starts an in-place rename of the selected item and is consumed; every other key goes
        /// to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.F2 && this.SelectedTreeItem != null)
            {
                RenameItem(SelectedTreeItem);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Registers the designer's normal and selected icons under their image keys the first time
        /// each key is seen, then sets the node's images. Any failure is reported through
        /// ShowErrorMessage and is not rethrown.
        /// </summary>
        private void ProcessNodeImage(CCDesign.IItemImageDesigner designer, string itemKey, bool isValid)
        {
            try
            {
				if(!this.axSessionTree1.IsImage(designer.ImageKey, false))
				{
				    Icon icon = ((BPItemDesigner)designer).ImageIcon;
                    if (icon != null)
				        this.axSessionTree1.AddImage(designer.ImageKey, icon.Handle, false);
				}
                if (!this.axSessionTree1.IsImage(designer.SelectedImageKey, false))
                {
                    Icon icon = ((BPItemDesigner)designer).SelectedImageIcon;
                    if (icon != null)
                        this.axSessionTree1.AddImage(designer.SelectedImageKey, icon.Handle, false);
                }

                // Revision and batch nodes get the "Expand" image. Document, page and category
                // nodes get the transparent "PlaceHolder" so that they line up. Every other item
                // type gets no extra image.
                string extraNodeImage = String.Empty;
                // Check for ScannedRevision, ScannedBatch
                if (((BPItemDesigner)designer).Item.ItemType == SessionItemType.ScannedRevision
                    || ((BPItemDesigner)designer).Item.ItemType == SessionItemType.ScannedBatch)
                {
                    extraNodeImage = "Expand";
                }
                else if (((BPItemDesigner)designer).Item.ItemType == SessionItemType.ScannedDocument
                    || ((BPItemDesigner)designer).Item.ItemType == SessionItemType.ScannedPage
                    || ((BPItemDesigner)designer).Item.ItemType == SessionItemType.ScannedDocumentCategory)
                {
                    extraNodeImage = "PlaceHolder";
                }

                // An invalid item shows the error icon as its normal image but keeps its
                // designer's selected image.
                if (!isValid)
                {
                    if (!this.axSessionTree1.IsImage(ErrorState, true))
                    {
                        Icon icon = Resources.DocumentError;
                        this.axSessionTree1.AddImage(ErrorState, icon.Handle, false);
                    }
                    this.axSessionTree1.UpdateItem(itemKey, null, ErrorState, designer.SelectedImageKey, extraNodeImage);
                }
                else
                    this.axSessionTree1.UpdateItem(itemKey, null, designer.ImageKey, designer.SelectedImageKey, extraNodeImage);
            }
            catch(Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// The getter resolves the tree's selected key through the current session and returns null
        /// when there is no session or DocumentManager. The setter clears the selection when given
        /// null.
        /// </summary>
        public ISessionItem SelectedTreeItem
        {
            get
            {
                if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.DocumentManager != null)
                    return BPManager.Instance.CurrentSession.DocumentManager.FindItem(this.axSessionTree1.SelectedKey);
                else
                    return null;
            }
            set
            {
                if (value != null)
                    this.axSessionTree1.SelectedKey = value.Key;
                else
                    this.axSessionTree1.SelectedKey = null;
                probablyEditingItem = false;
            }
        }
        
        /// <summary>
        /// Refreshes a node's text and images from its item. Passing null for the image arguments
        /// here leaves them to the ProcessNodeImage call that follows.
        /// </summary>
        internal void Update(ISessionItem item)
        {
            // To process item text, we need to update it manually
            this.axSessionTree1.UpdateItem(item.Key, BPItemDesigner.GetItemDisplayName(item), null, null, null);

            BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            this.ProcessNodeImage(designer, item.Key, designer.IsItemValid);
        }

        internal void RenameItem(ISessionItem item)
        {
            this.axSessionTree1.RenameItem(item.Key);
        }

        internal void ChangeItem(ISessionItem item, ISessionItem newItem)
        {
        }

        /// <summary>
        /// Converts the tree's change action into a TreeViewAction (Unknown when it is neither
        /// mouse nor keyboard) and lets the selected item's designer react to it.
        /// </summary>
        private void HandleSelectionChanged(object sender, _DSessionTreeEvents_SelectionChangedEvent e)
        {
            probablyEditingItem = false;
            ISessionItem item = BPManager.Instance.CurrentSession.DocumentManager.FindItem(e.itemKey);
            if (item != null)
            {
                CCDesign.ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(item);
                TreeViewAction action = TreeViewAction.Unknown;
                if (e.action == (int)ChangeAction.ByMouse)
                    action = TreeViewAction.ByMouse;
                else if (e.action == (int)ChangeAction.ByKeyboard)
                    action = TreeViewAction.ByKeyboard;
                designer.ProcessTreeViewAction(null, action);
            }
        }

        /// <summary>
        /// The context-menu request is passed on as a right-button mouse-up at the bounds reported
        /// by the tree, so the designer decides which menu to show.
        /// </summary>
        private void HandleShowContextMenu(object sender, _DSessionTreeEvents_ShowContextMenuEvent e)
        {
            probablyEditingItem = false;
            ISessionItem item = BPManager.Instance.CurrentSession.DocumentManager.FindItem(e.itemKey);
            if (item != null)
            {
                CCDesign.ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(item);
                designer.ProcessTreeViewMouseUp(this.axSessionTree1, MouseButtons.Right, e.leftBound, e.topBound);
            }
        }

        public bool IsEditingItem
        {
            get
            {
                return this.probablyEditingItem;
            }
        }

        /// <summary>
        /// Renaming is allowed only for items found in the session that implement INamedItem and
        /// report CanRename. The result is also recorded as the editing flag.
        /// </summary>
        private void HandleBeforeEdit(object sender, AxSessionTreeLib._DSessionTreeEvents_BeforeEditEvent e)
        {
            ISessionItem item = BPManager.Instance.CurrentSession.DocumentManager.FindItem(e.itemKey);
            if (item != null)
            {
                INamedItem namedItem = item as INamedItem;
                if (namedItem == null)
                    e.pAllow = false;
                else
                    e.pAllow = namedItem.CanRename;
            }
            else
                e.pAllow = false;
            probablyEditingItem = e.pAllow;
        }

        /// <summary>
        /// pApplyChange is false, so the tree never changes the node text itself. The rename goes
        /// through the designer only when the name actually differs, or always when the item is not
        /// an INamedItem.
        /// </summary>
        private void HandleEditItem(object sender, _DSessionTreeEvents_EditItemEvent e)
        {
            probablyEditingItem = false;
            e.pApplyChange = false; // Don't update the tree if we change the name
            ISessionItem item = BPManager.Instance.CurrentSession.DocumentManager.FindItem(e.itemKey);
            if (item != null)
            {
                INamedItem namedItem = item as INamedItem;
                if (namedItem == null || namedItem.Name != e.newName)
                {
                    CCDesign.ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(item);
                    if (designer != null)
                        designer.RenameNode(e.newName);
                }
            }
        }

        /// <summary>
        /// Shared by the ActiveX control's GotFocus and this control's OnGotFocus, so TreeGotFocus
        /// fires for either. The sender, cast to Control, is passed to subscribers.
        /// </summary>
        private void HandleGotFocus(object sender, EventArgs e)
        {
            probablyEditingItem = false;
            if (this.TreeGotFocus != null)
                this.TreeGotFocus(this, new Obnevio.EventArgs<Control>(sender as Control));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            HandleGotFocus(this, e);
        }

        /// <summary>
        /// Returns the key of the node under a point in the tree's coordinates, or whatever
        /// GetKeyAtPoint returns when no node is there.
        /// </summary>
        internal string GetKeyAt(Point pt)
        {
            return this.axSessionTree1.GetKeyAtPoint(pt.X, pt.Y, true);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            // The drag over supersedes the enter and leave events, so no
            // need to do anything here...
        }

        /// <summary>
        /// Removes the drop highlight when the drag leaves the control, so that no node stays
        /// marked.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            if (!string.IsNullOrEmpty(this.itemOverKey))
            {
                this.axSessionTree1.SetItemStyle(this.itemOverKey, 0, (int)(ItemStyles.DropHilited));
                this.itemOverKey = string.Empty;
            }
        }

        /// <summary>
        /// Accepts only a drag that carries an IImageItem array over a scanned document node. The
        /// highlight moves from the previous node to that node and Move is offered; in every other
        /// case the highlight is cleared and the effect is None.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            
            bool clearItemHighlight = true;

            IDataObject data = drgevent.Data;
            if (data != null && data.GetDataPresent(typeof(IImageItem[])))
            {
                // Mark only the KeyValue items as drop targets
                string keyAtPoint = this.axSessionTree1.GetKeyAtPoint(drgevent.X, drgevent.Y, true);
                if (!string.IsNullOrEmpty(keyAtPoint))
                {
                    ISessionItem item = BPManager.Instance.ItemFinder.FindRevisionItem(keyAtPoint);
                    if (item != null && item.ItemType == SessionItemType.ScannedDocument)
                    {
                        if (!string.IsNullOrEmpty(this.itemOverKey) &&
                            this.itemOverKey != keyAtPoint)
                        {
                            this.axSessionTree1.SetItemStyle(this.itemOverKey, 0, (int)(ItemStyles.DropHilited));
                        }

                        this.itemOverKey = keyAtPoint;
                        this.axSessionTree1.SetItemStyle(keyAtPoint, (int)(ItemStyles.DropHilited), (int)(ItemStyles.DropHilited));

                        clearItemHighlight = false;

                        drgevent.Effect = System.Windows.Forms.DragDropEffects.Move;
                        return;
                    }
                }
            }

            if (clearItemHighlight && !string.IsNullOrEmpty(this.itemOverKey))
                this.axSessionTree1.SetItemStyle(this.itemOverKey, 0, (int)(ItemStyles.DropHilited));

            drgevent.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        /// <summary>
        /// Drops onto any node that resolves to a Document are handed to OnDragImageOntoDocument.
        /// The highlight is cleared whether or not the drop was accepted.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            IDataObject data = drgevent.Data;
            if (data != null && data.GetDataPresent(typeof(IImageItem[])))
            {
                string keyAtPoint = this.axSessionTree1.GetKeyAtPoint(drgevent.X, drgevent.Y, true);
                if (!string.IsNullOrEmpty(keyAtPoint))
                {
                    Document document = BPManager.Instance.ItemFinder.FindRevisionItem(keyAtPoint) as Document;
                    if (document != null) 
                        this.OnDragImageOntoDocument(drgevent, document, (IImageItem[])drgevent.Data.GetData(typeof(IImageItem[])));
                }
            }

            // Always clear the highlight
            if (!string.IsNullOrEmpty(this.itemOverKey))
            {
                this.axSessionTree1.SetItemStyle(itemOverKey, 0, (int)(ItemStyles.DropHilited));
                this.itemOverKey = string.Empty;
            }
        }

        /// <summary>
        /// Acts only when Move was the chosen effect. Images are appended in array order from the
        /// current end of the document; for example, with a Count of 3 and two images, they go to
        /// indexes 3 and 4. The document's "Pages" are then refreshed and the document is selected.
        /// </summary>
        protected virtual void OnDragImageOntoDocument(DragEventArgs drgEvent, 
            Document document, IImageItem[] items)
        {
            if (drgEvent.Effect == DragDropEffects.Move)
            {
                // Move requested
                int index = document.Count;
                foreach (ISessionItem item in items)
                {
                    BPManager.Instance.ItemProcessor.MoveItem(item, document, index++);
                }

                BPManager.Instance.ItemProcessor.UpdateItem(document, "Pages");
                BPManager.Instance.ItemProcessor.SelectItem(document);
            }
        }

        /// <summary>
        /// Releases the components container, which holds the drag-drop handler created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the ActiveX tree and the drag-drop handler, attaches the handler to the tree,
        /// and wires the tree's events to the handlers above. The constructor's AddImage calls
        /// depend on the tree created here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionTree));
            this.axSessionTree1 = new AxSessionTreeLib.AxSessionTree();
            this.dragDropHandler = new DocumentRevisionDragDrop(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axSessionTree1)).BeginInit();
            this.SuspendLayout();
            // 
            // axSessionTree1
            // 
            resources.ApplyResources(this.axSessionTree1, "axSessionTree1");
            this.axSessionTree1.Name = "axSessionTree1";
            this.axSessionTree1.Location = new System.Drawing.Point(0, this.axSessionTree1.Location.Y);
            this.axSessionTree1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSessionTree1.OcxState")));
            this.axSessionTree1.ShowContextMenu += new AxSessionTreeLib._DSessionTreeEvents_ShowContextMenuEventHandler(this.HandleShowContextMenu);
            this.axSessionTree1.SelectionChanged += new AxSessionTreeLib._DSessionTreeEvents_SelectionChangedEventHandler(this.HandleSelectionChanged);
            this.axSessionTree1.BeforeEdit += new AxSessionTreeLib._DSessionTreeEvents_BeforeEditEventHandler(this.HandleBeforeEdit);
            this.axSessionTree1.EditItem += new AxSessionTreeLib._DSessionTreeEvents_EditItemEventHandler(this.HandleEditItem);
            this.axSessionTree1.GotFocus += new System.EventHandler(this.HandleGotFocus);
            // 
            // dragDropHandler
            // 
            this.dragDropHandler.Tree = this.axSessionTree1;
            // 
            // RevisionTree
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.axSessionTree1);
            this.DoubleBuffered = true;
            this.Name = "RevisionTree";
            ((System.ComponentModel.ISupportInitialize)(this.axSessionTree1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
