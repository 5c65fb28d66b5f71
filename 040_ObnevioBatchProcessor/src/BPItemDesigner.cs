using System;
using Obnevio.BatchProcessor.UI;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;

using System.ComponentModel;
using System.ComponentModel.Design;

using Obnevio.Project;
using Obnevio.UI;

using Obnevio.ComponentModel;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Base class for item designer
    /// </summary>
    public class BPItemDesigner : IBPDesigner, IServiceProvider, IDisposable, ITreeNodeDesigner, IItemImageDesigner, IPropertyViewerItemDesigner, ISupportEditMenu, IServiceContainer
    {
        /// <summary>
        /// Creates scanned document designer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static BPItemDesigner GetScannedDocumentDesigner(ISessionItem item)
        {
            // A single shared designer is reused for scanned documents. Later calls re-point it at
            // the new item instead of creating a new instance, so its designer type is always the
            // one picked for the first item.
            if (scannedDocumentDesigner == null)
            {
                scannedDocumentDesigner = BPItemDesigner.CreateItemDesigner(item);
            }
            else
            {
                scannedDocumentDesigner.Initialize(item);
            }
            return scannedDocumentDesigner;
        }

        /// <summary>
        /// Gets the Item
        /// </summary>
        public ISessionItem Item
        {
            get
            {
                // The item is held weakly. Once it has been collected, the stored key is used to
                // look it up again through the ItemFinder. Without a finder, the result is null.
                if (item != null && item.IsAlive)
                {
                    return (ISessionItem)item.Target;
                }
                else
                {
                    if (BPManager.Instance.ItemFinder != null)
                        return BPManager.Instance.ItemFinder.FindItem(this.itemKey);
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the IsCurrentItem
        /// </summary>
        protected virtual bool IsCurrentItem
        {
            get
            {
                // The comparison is by key, so this still holds after the item has been reloaded
                // as a new instance.
                return (BPManager.Instance.CurrentItem != null && BPManager.Instance.CurrentItem.Key == this.itemKey);
            }
        }

        /// <summary>
        /// Gets the IsCurrentItemDesigner
        /// </summary>
        protected virtual bool IsCurrentItemDesigner
        {
            get
            {
                // This compares references, so an equivalent designer for the same item does not
                // count as current.
                return (object)BPManager.Instance.CurrentItemDesigner == (object)this;
            }
        }

        #region IBPDesigner Members

        /// <summary>
        /// Gets the IsItemValid
        /// </summary>
        public bool IsItemValid
        {
            get
            {
                IValidatedItem validatedItem = Item as IValidatedItem;
                // Items that do not support validation are treated as valid.
                return validatedItem == null ? true : validatedItem.IsValid;
            }
        }

        /// <summary>
        /// Do default action, like expand the node, etc
        /// </summary>
        public void DoDefaultAction()
        {
            OnDoDefaultAction();
        }

        /// <summary>
        /// Initlizes this instance of ItemDesigner with an item
        /// </summary>
        /// <param name="value"></param>
        public void Initialize(ISessionItem value)
        {
            // Initialize can run more than once on the same designer, as with the scanned document
            // designer, and each call replaces the item, its key and its cached type.
            this.item = new WeakReference(value);
            itemKey = value.Key;
            // itemType is read only here. ImageKey and SelectedImageKey depend on it, so they fail
            // if the item could not be resolved at this point.
            itemType = Item == null ? null : Item.GetType();
            OnInitialize(value);
        }

        /// <summary>
        /// Notifies the designer that the item has changed.
        /// </summary>
        /// <param name="property"></param>
        public void Update(string property)
        {
            OnUpdate(property);
        }

        /// <summary>
        /// Gets item action commands
        /// </summary>
        public IEnumerable<Command> ItemActionCommands
        {
            get
            {
                // A new list is built on every read, and subclasses fill it through
                // OnGetItemActionCommands.
                List<Command> cmds = new List<Command>();
                this.OnGetItemActionCommands(cmds);
                return cmds;
            }
        }

        /// <summary>
        /// Gets this instance's service contaier
        /// </summary>
        protected Obnevio.ComponentModel.ServiceContainer ServiceContainer
        {
            get
            {
                // The container is created on first use, so the virtual CreateServiceContainer
                // runs after construction and not during it.
                if (serviceContainer == null)
                    serviceContainer = CreateServiceContainer();
                return serviceContainer;
            }
        }

        /// <summary>
        /// Called by the BatchProcessorService when about to select this item's designer
        /// </summary>
        /// <returns>True to continue selecting the designer; False otherwise</returns>
        public bool BeforeSelected()
        {
            return BeforeSelected(SelectItemOptions.Default);
        }

        /// <summary>
        /// Called when about to select this item's designer with the options of the selection.
        /// </summary>
        public bool BeforeSelected(SelectItemOptions selectOptions)
        {
            return OnBeforeSelected(selectOptions);
        }

        /// <summary>
        /// Called by BeforeSelected with the options of the selection; by default as without them.
        /// </summary>
        protected virtual bool OnBeforeSelected(SelectItemOptions selectOptions)
        {
            return OnBeforeSelected();
        }

        /// <summary>
        /// Called by BeforeSelected() when provided a chance to continue selecting the current designer
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnBeforeSelected()
        {
            // Returning false when the item is already the current item or page prevents
            // re-selecting it.
            return (object)BPManager.Instance.CurrentItem != (object)Item && (object)BPManager.Instance.CurrentPage != (object)Item;
        }

        /// <summary>
        /// Called by the BatchProcessorService to cause the implementer to show commands properly for the item
        /// </summary>
        public void SelectItem()
        {
            SelectItem(SelectItemOptions.Default);
        }

        /// <summary>
        /// Selects the item with the options of the selection.
        /// </summary>
        public void SelectItem(SelectItemOptions selectOptions)
        {
            OnSelectItem(selectOptions);
        }

        /// <summary>
        /// Called by SelectItem with the options of the selection; by default as without them.
        /// </summary>
        protected virtual void OnSelectItem(SelectItemOptions selectOptions)
        {
            OnSelectItem();
        }

        /// <summary>
        /// Called by SeslectItem()
        /// </summary>
        protected virtual void OnSelectItem()
        {
            BPManager.Instance.CurrentItem = Item;
            BPManager.Instance.CurrentItemDesigner = this;
        }

        /// <summary>
        /// Called by the BatchProcessorService when an item designer is selected
        /// </summary>
        public void AfterSelected()
        {
            AfterSelected(SelectItemOptions.Default);
        }

        /// <summary>
        /// Called when the item designer is selected, with the options of the selection.
        /// </summary>
        public void AfterSelected(SelectItemOptions selectOptions)
        {
            OnAfterSelected(selectOptions);
        }

        /// <summary>
        /// Called by AfterSelected with the options of the selection; by default as without them.
        /// </summary>
        protected virtual void OnAfterSelected(SelectItemOptions selectOptions)
        {
            OnAfterSelected();
        }
        /// <summary>
        /// Gets the Propertyviewer Title
        /// </summary>
        public virtual string PropertyViewerTitle
        {
            get
            {
                if (Item != null)
                {
                    return GetItemDisplayName(Item);
                }
                return string.Empty;
            }
        }



        /// <summary>
        /// Called by AfterSelected()
        /// </summary>
        protected virtual void OnAfterSelected()
        {
            ISessionItem item = Item;
            if (item != null)
            {
                if (BPManager.Instance.SessionTreeViewer != null)
                    BPManager.Instance.SessionTreeViewer.SelectedItem = item;
                if (BPManager.Instance.ThumbnailViewer != null)
                    BPManager.Instance.ThumbnailViewer.TreeItem = item;

                if (BPManager.Instance.ImageViewer != null)
                {
                    // For these container or metadata item types, any image shown from the
                    // previous selection is cleared. Other types keep the current image file.
                    if (item.ItemType == SessionItemType.DocumentClass ||
                        item.ItemType == SessionItemType.DocumentProperties ||
                        item.ItemType == SessionItemType.Folder ||
                        item.ItemType == SessionItemType.Repository ||
                        item.ItemType == SessionItemType.ClassManager ||
                        item.ItemType == SessionItemType.DocumentRevision)
                        BPManager.Instance.ImageViewer.CurrentImageFile = string.Empty;

                    // This is null when the item is not a zone item, which clears the zone
                    // overlay.
                    BPManager.Instance.ImageViewer.ZoneItem = item as IZoneItem;
                }
                if (BPManager.Instance.TextViewer != null)
                {
                    if (item.ItemType == SessionItemType.DocumentClass ||
                        item.ItemType == SessionItemType.DocumentProperties ||
                        item.ItemType == SessionItemType.Folder ||
                        item.ItemType == SessionItemType.Repository ||
                        item.ItemType == SessionItemType.ClassManager ||
                        item.ItemType == SessionItemType.DocumentRevision)
                        BPManager.Instance.TextViewer.CurrentTextFile = string.Empty;
                }
                if (BPManager.Instance.PropertyViewer != null)
                {
                    BPManager.Instance.PropertyViewer.Item = item;
                    ((IBackendItem)BPManager.Instance.PropertyViewer).Title = PropertyViewerTitle;
                }
            }
        }

        /// <summary>
        /// Called by the BatchProcessorService when a designer is no longer selected
        /// </summary>
        public void LostSelection()
        {
            OnLostSelection(null, SelectItemOptions.Default);
        }

        /// <summary>
        /// Called by LostSleection
        /// </summary>
        protected virtual void OnLostSelection()
        {
        }

        /// <summary>
        /// Determines if the PropertyViewer should reload when the item is updated
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        protected virtual bool ReloadPropertyViewer(string property)
        {
            return false;
        }

        /// <summary>
        /// Called by update when it needs to update the item
        /// </summary>
        /// <param name="property"></param>
        protected virtual void OnUpdate(string property)
        {
            // Updates can come from worker threads. The call is re-posted to the UI thread without
            // waiting, so the tree and property viewer are touched only on that thread.
            if (BPManager.Instance.MainForm.InvokeRequired)
            {
                BPManager.Instance.MainForm.BeginInvoke(new UpdateDelegate(OnUpdate), property);
            }
            else
            {
                if (BPManager.Instance.SessionTreeViewer != null)
                    BPManager.Instance.SessionTreeViewer.UpdateItem(Item);

                // The property viewer is reloaded only when this item is the one currently shown.
                if (BPManager.Instance.CurrentItem == Item)
                {
                    bool reload = this.ReloadPropertyViewer(property);
                    BPManager.Instance.PropertyViewer.Load(reload);
                }
                IStorageItem storageItem = Item as IStorageItem;
                if (storageItem != null)
                {
                    // Every update marks a storage item as modified, even when nothing in the view
                    // changed.
                    storageItem.MarkModified();
                }
            }
        }
        private delegate void UpdateDelegate(string property);

        /// <summary>
        /// Called by Initialize. This method is called at the begining of Initializa()
        /// </summary>
        protected virtual void OnInitialize(ISessionItem value)
        {
        }

        /// <summary>
        /// Called by DoDefaultAction(). DoDefaultAction() should only be called to do something that will cause the node to change
        /// </summary>
        protected virtual void OnDoDefaultAction()
        {
        }

        /// <summary>
        /// Called when the wizard finished
        /// </summary>
        public virtual void OnFinishWizard()
        {
        }

        /// <summary>
        /// raised by TreeViewCommand.onResize when the PropertyViewer is resized
        /// </summary>
        public virtual void onResize()
        {
        }

        /// <summary>
        /// raised by TreeViewCommand.onCancelWizard when the wizard was cancelled
        /// </summary>
        public virtual void onCancelWizard()
        {
        }

        /// <summary>
        /// Gets the Cancel text that will be used in the cancel button
        /// </summary>
        public virtual string CancelText
        {
            get
            {
                return SR.GetString("WizardCancel");
            }
        }

        /// <summary>
        /// Gets whether the wizard offers Finish on every step, not only on the last.
        /// </summary>
        public virtual bool AlwaysShowFinishInWizard
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the wizard offers Cancel on every step, not only on the first.
        /// </summary>
        public virtual bool AlwaysShowCancelInWizard
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the Finish text that will be used in the finish button
        /// </summary>
        public virtual string FinishText
        {
            get
            {
                return SR.GetString("WizardFinish");
            }
        }

        /// <summary>
        /// Called by this.ItemCommands. Gets the commands that will appear in a context menu
        /// by default, the items in BaseProject.CommandManager.GetCommandsWithMetadata(GetDisplayName(Item.ItemType)) will be returned
        /// </summary>
        protected virtual void OnGetItemActionCommands(List<Command> actionCommandList)
        {
            ISessionItem item = Item;
            if (item != null)
            {
                // Commands are matched by the item type's display name, taken from the enum
                // attribute.
                CommandCollection cmds = BaseProject.CommandManager.GetCommandsWithMetadata(Obnevio.ComponentModel.EnumAttribute.GetDisplayName((object)item.ItemType));
                if ((object)cmds != null)
                {
                    foreach (Command cmd in cmds)
                    {
                        actionCommandList.Add(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Called by ShowContextMenu
        /// </summary>
        /// <param name="cmd"></param>
        protected virtual LfMenuItem CreateMenuItemFromCommand(Command cmd)
        {
            return new LfMenuItem(cmd);
        }

        /// <summary>
        /// Creates a context menu
        /// </summary>
        /// <returns></returns>
        protected virtual LfMenu CreateContextMenu()
        {
            return new LfMenu();
        }

        /// <summary>
        /// Called by GenerateContextMenuStrip() before generating the ContextMenuStrip
        /// </summary>
        /// <param name="menu"></param>
        protected virtual void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
        }

        /// <summary>
        /// Called by GenerateContextMenuStrip() after it has generated a ContextMenuStrip
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="menuStrip"></param>
        protected virtual void OnAfterGenerateContextMenuStrip(LfMenu menu, ContextMenuStrip menuStrip)
        {
        }

        /// <summary>
        /// Shows the context menu at the given location
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="location"></param>
        public virtual void ShowContextMenu(Control ctl, Point location)
        {
            ContextMenuStrip menu = GenerateItemContextMenuStrip(this);
            if (menu != null)
            {
                OnBeforeShowContextMenuStrip(menu);
                // The context is set before Show, so commands can read the item as the menu opens.
                LfContextMenu.Context = Item;
                menu.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                menu.Show(ctl, location);
                OnAfterShowContextMenuStrip(menu);
            }
        }

        /// <summary>
        /// Called by ShowContextMenu(). Called after the context menu is created
        /// </summary>
        /// <param name="menuStrip"></param>
        protected virtual void OnBeforeShowContextMenuStrip(ContextMenuStrip menuStrip)
        {
        }

        /// <summary>
        /// Called by ShowContextMenu(). Called after the context menu is show
        /// </summary>
        /// <param name="menuStrip"></param>
        protected virtual void OnAfterShowContextMenuStrip(ContextMenuStrip menuStrip)
        {
        }
        #endregion

        #region ITreeNodeDesigner Members

        /// <summary>
        /// Creates the tree node for the item
        /// </summary>
        /// <returns></returns>
        protected virtual TreeNode OnCreateTreeNode()
        {
            return new SessionTreeNode();
        }

        /// <summary>
        /// Updates the tree node's text, name and color from the item
        /// </summary>
        /// <param name="node"></param>
        protected virtual void OnUpdateNode(ITreeNode node)
        {
            ISessionItem item = Item;
            TreeNode treeNode = node as TreeNode;
            if (treeNode != null)
            {
                treeNode.Text = GetItemDisplayName(item);
                // The node name is the item key, which lets nodes be found by key.
                treeNode.Name = item.Key;
                // Items on the clipboard as cut are shown greyed until pasted or replaced.
                if (BPManager.Instance.Clipboard.IsCutItem(item))
                {
                    treeNode.ForeColor = SystemColors.GrayText;
                }
                else
                {
                    treeNode.ForeColor = SystemColors.ControlText;
                }
            }
        }

        /// <summary>
        /// Gets whether the parent node expands when a child node is inserted
        /// </summary>
        protected virtual bool ExpandOnChildNodeInsert
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Called when a child node has been added
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        protected virtual void OnChildTreeNodeAdded(ITreeNode parent, ITreeNode child)
        {
            if (parent != null && ExpandOnChildNodeInsert)
            {
                parent.Expand();
            }
        }

        /// <summary>
        /// Called when a child node has been removed
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        protected virtual void OnChildTreeNodeRemoved(ITreeNode parent, ITreeNode child)
        {
        }

        /// <summary>
        /// Called when the tree node is selected
        /// </summary>
        /// <param name="node"></param>
        /// <param name="method"></param>
        protected virtual void OnTreeNodeSelected(ITreeNode node, TreeViewAction method)
        {
            TreeNodeSelectedSource = method;
            // Only selections made by the user go to the item processor. Programmatic selection,
            // such as from OnAfterSelected, goes no further.
            if (method == TreeViewAction.ByKeyboard || method == TreeViewAction.ByMouse)
            {
                BPManager.Instance.ItemProcessor.SelectItem(Item);
            }
        }

        /// <summary>
        /// Gets whether the properties are selected automatically
        /// </summary>
        protected virtual bool AutoSelectProperties
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shows the context menu when the right mouse button is released
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="buttons"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected virtual void OnProcessTreeViewMouseUp(Control ctl, MouseButtons buttons, int x, int y)
        {
            if (buttons == MouseButtons.Right)
            {
                ShowContextMenu(ctl, new Point(x, y));
            }
        }

        /// <summary>
        /// Renames the item when its tree node is renamed
        /// </summary>
        /// <param name="newName"></param>
        protected virtual void OnRenameTreeNode(string newName)
        {
            INamedItem namedItem = Item as INamedItem;
            if (namedItem != null)
            {
                List<string> validationErrors = new List<string>();
                // The list is empty on entry, so with the base validation the rename always
                // passes. Subclasses can reject it.
                if (OnValidateProperty("Name", newName, validationErrors))
                {
                    namedItem.Name = newName;
                    BPManager.UpdateItem(Item);
                }
            }
        }

        TreeNode ITreeNodeDesigner.CreateTreeNode()
        {
            return this.OnCreateTreeNode();
        }

        void ITreeNodeDesigner.UpdateNode(ITreeNode node)
        {
            OnUpdateNode(node);
        }

        void ITreeNodeDesigner.ChildAdded(ITreeNode parent, ITreeNode child)
        {
            OnChildTreeNodeAdded(parent, child);
        }

        void ITreeNodeDesigner.ChildRemoved(ITreeNode parent, ITreeNode child)
        {
            OnChildTreeNodeRemoved(parent, child);
        }

        void ITreeNodeDesigner.ProcessTreeViewAction(ITreeNode node, TreeViewAction method)
        {
            OnTreeNodeSelected(node, method);
        }

        void ITreeNodeDesigner.ProcessTreeViewMouseUp(Control ctl, MouseButtons buttons, int x, int y)
        {
            OnProcessTreeViewMouseUp(ctl, buttons, x, y);
        }

        void ITreeNodeDesigner.RenameNode(string newName)
        {
            OnRenameTreeNode(newName);
        }

        bool ITreeNodeDesigner.ProcessTreeNodeKey(ITreeNode node, Keys key)
        {
            if (key == Keys.Return)
            {
                // If the node is in editing state, let it go
                if (!node.IsEditing &&
                    BPManager.Instance.PropertyViewer != null &&
                    ((IBackendItem)BPManager.Instance.PropertyViewer).Control != null)
                {
                    // Pending messages are processed first so that the key press finishes before
                    // the focus moves.
                    Application.DoEvents();
                    ((IBackendItem)BPManager.Instance.PropertyViewer).Control.SelectNextControl(((IBackendItem)BPManager.Instance.PropertyViewer).Control, true, true, true, true);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IItemImageDesigner Members

        string IItemImageDesigner.ImageKey
        {
            get
            {
                return ImageKey;
            }
        }

        #endregion

        #region IItemImageDesigner Members

        Image IItemImageDesigner.Image
        {
            get
            {
                return Image;
            }
        }

        #endregion

        #region IItemImageDesigner Members

        string IItemImageDesigner.SelectedImageKey
        {
            get { return SelectedImageKey; }
        }

        #endregion

        #region IItemImageDesigner Members

        Image IItemImageDesigner.SelectedImage
        {
            get { return SelectedImage; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the weak reference is dropped. The key is kept, so Item can still resolve the
            // item through the ItemFinder.
            item = null;
        }
        #endregion

        #region static methods

        private static Dictionary<Type, string> displayNameCache;

        /// <summary>
        /// Gets the item's display name
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <summary>
        /// Operation under which a rename goes into the global undo; its data is the item's key
        /// and old name.
        /// </summary>
        protected const string ItemRenamed = "Item Renamed";

        /// <summary>
        /// The display name of the item; with <paramref name="useItemName"/> false a named item is
        /// also given the display name of its type rather than its own name.
        /// </summary>
        public static string GetItemDisplayName(ISessionItem item, bool useItemName)
        {
            if (useItemName || !(item is INamedItem))
                return GetItemDisplayName(item);
            return GetTypeDisplayName(item.GetType());
        }

        public static string GetItemDisplayName(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }

            // Named items always use their own name. Only unnamed items use the type display-name
            // cache.
            INamedItem namedItem = item as INamedItem;
            if (namedItem != null)
                return namedItem.Name;

            return GetTypeDisplayName(item.GetType());
        }

        private static string GetTypeDisplayName(Type itemType)
        {
            if (displayNameCache == null)
            {
                displayNameCache = new Dictionary<Type, string>();
            }
            if (displayNameCache.ContainsKey(itemType))
            {
                return displayNameCache[itemType];
            }

            string displayName = string.Empty;
            DisplayNameAttribute[] displayNames = (DisplayNameAttribute[])itemType.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            if ((displayNames != null) && (displayNames.Length > 0))
            {
                // The first attribute with a non-empty display name wins. If none is found,
                // Errors.Null is cached for the type.
                for (int i = 0; (i < displayNames.Length) && string.IsNullOrEmpty(displayName); ++i)
                {
                    displayName = displayNames[i].DisplayName;
                }
            }

            if (string.IsNullOrEmpty(displayName))
                displayName = Errors.Null;
            displayNameCache[itemType] = displayName;
            return displayName;
        }

        private static Dictionary<Type, Type> designerTypeCache;

        /// <summary>
        /// Makes CreateItemDesigner use the designer type for items of the type, in place of the
        /// one the item type's Designer attribute names.
        /// </summary>
        public static void SetDesignerType(Type itemType, Type designerType)
        {
            if (designerTypeCache == null)
            {
                designerTypeCache = new Dictionary<Type, Type>();
            }
            designerTypeCache[itemType] = designerType;
        }

        /// <summary>
        /// Creates an item designer
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static BPItemDesigner CreateItemDesigner(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }
            // Find the designer type
            Type itemType = item.GetType();
            Type designerType = null;
            if (designerTypeCache == null)
            {
                designerTypeCache = new Dictionary<Type, Type>();
            }

            if (designerTypeCache.ContainsKey(itemType))
            {
                designerType = designerTypeCache[itemType];
            }
            else
            {
                Type designerBaseType = typeof(BPItemDesigner);
                DesignerAttribute[] attrs = (DesignerAttribute[])itemType.GetCustomAttributes(typeof(DesignerAttribute), true);
                if (attrs != null && attrs.Length > 0)
                {
                    for (int i = 0; i < attrs.Length && designerType == null; i++)
                    {
                        DesignerAttribute attr = attrs[i];
                        // An attribute is used only when its declared base designer type is
                        // BPItemDesigner or derives from it. Attributes aimed at other designer
                        // kinds are ignored.
                        Type baseTypeFromAttribute = TypeGetter.GetType(attr.DesignerBaseTypeName);
                        if (designerBaseType.IsAssignableFrom(baseTypeFromAttribute))
                        {
                            designerType = TypeGetter.GetType(attr.DesignerTypeName);
                        }
                    }
                }
                // Types with no matching attribute fall back to the base designer. That result is
                // cached as well.
                if (designerType == null)
                {
                    designerType = designerBaseType;
                }
                designerTypeCache[itemType] = designerType;
            }

            BPItemDesigner designer = (BPItemDesigner)Activator.CreateInstance(designerType);
            designer.Initialize(item);
            return designer;
        }

        private static Dictionary<Type, Image> imageCache;

        /// <summary>
        /// Gets the item's image
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Image GetItemImage(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }

            if (imageCache == null)
            {
                imageCache = new Dictionary<Type, Image>();
            }
            Type itemType = item.GetType();
            if (imageCache.ContainsKey(itemType))
            {
                return imageCache[itemType];
            }

            Image image = null;
            BitmapAttribute[] images = (BitmapAttribute[])itemType.GetCustomAttributes(typeof(BitmapAttribute), true);
            if (images != null && images.Length > 0)
            {
                // The loop condition runs after the assignment, so the loop stops at the first
                // attribute that gives a non-null image.
                for (int i = 0; i < images.Length && image == null; image = images[i].Image, i++)
                    ;
            }
            // Types without an image attribute show the NotImplemented resource. The fallback is
            // cached per type.
            if (image == null)
            {
                image = Resources.NotImplemented;
            }
            imageCache[itemType] = image;
            return image;
        }

        private static Dictionary<Type, Icon> iconCache;

        /// <summary>
        /// Gets the item's icon
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Icon GetItemIcon(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }

            if (iconCache == null)
            {
                iconCache = new Dictionary<Type, Icon>();
            }
            Type itemType = item.GetType();
            if (iconCache.ContainsKey(itemType))
            {
                return iconCache[itemType];
            }

            Icon icon = null;
            BitmapAttribute[] icons = (BitmapAttribute[])itemType.GetCustomAttributes(typeof(BitmapAttribute), true);
            if (icons != null && icons.Length > 0)
            {
                for (int i = 0; i < icons.Length && icon == null; icon = icons[i].Icon, i++)
                    ;
            }
            // There is no fallback icon, so null is cached and returned for types without one.
            if (icon == null)
            {
                icon = null;
            }
            iconCache[itemType] = icon;
            return icon;
        }

        private static Dictionary<Type, string> descriptionCache;

        /// <summary>
        /// Gets the item's description
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string GetItemDescription(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }

            if (descriptionCache == null)
            {
                descriptionCache = new Dictionary<Type, string>();
            }
            Type itemType = item.GetType();
            if (descriptionCache.ContainsKey(itemType))
            {
                return descriptionCache[itemType];
            }

            string description = string.Empty;
            DescriptionAttribute[] descriptions = (DescriptionAttribute[])itemType.GetCustomAttributes(
                typeof(DescriptionAttribute), true);
            if (descriptions != null && descriptions.Length > 0)
            {
                // The first attribute with a non-empty description is taken.
                for (int i = 0; i < descriptions.Length && string.IsNullOrEmpty(description); description = descriptions[i].Description, i++)
                    ;
            }
            if (string.IsNullOrEmpty(description))
            {
                description = string.Empty;
            }
            descriptionCache[itemType] = description;
            return description;
        }

        private static Dictionary<Type, BPStandardCommands> supportedCommandsCache;

        /// <summary>
        /// Gets the item's supported standard commands
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static BPStandardCommands GetItemStandardCommands(ISessionItem item)
        {
            if (item == null)
            {
                throw ER.NewArgumentNullException("item");
            }
            if (supportedCommandsCache == null)
            {
                supportedCommandsCache = new Dictionary<Type, BPStandardCommands>();
            }
            Type itemType = item.GetType();
            if (supportedCommandsCache.ContainsKey(itemType))
            {
                return supportedCommandsCache[itemType];
            }

            BPStandardCommands supportedCommands = BPStandardCommands.None;
            StandardCommandSupportAttribute[] supportedCommandAttributes = (StandardCommandSupportAttribute[])
                itemType.GetCustomAttributes(typeof(StandardCommandSupportAttribute), true);
            if (supportedCommandAttributes != null && supportedCommandAttributes.Length > 0)
            {
                for (int i = 0; i < supportedCommandAttributes.Length; i++)
                {
                    StandardCommandSupportAttribute attr = supportedCommandAttributes[i];
                    // Flags from every StandardCommandSupport attribute on the type, including
                    // inherited ones, are ORed together. For example, one attribute giving Cut and
                    // another giving Delete yields Cut|Delete. With no attributes the result is
                    // None.
                    supportedCommands |= attr.StandardCommandsSupported;
                }
            }

            supportedCommandsCache[itemType] = supportedCommands;
            return supportedCommands;
        }

        private static Dictionary<Type, ContextMenuStrip> itemContextMenuStripCache;

        /// <summary>
        /// Generates the context menu strip for the item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static ContextMenuStrip GenerateItemContextMenuStrip(ISessionItem item)
        {
            BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            return GenerateItemContextMenuStrip(designer);
        }

        /// <summary>
        /// Generates the context menu strip for the item using the item's designer
        /// </summary>
        /// <param name="designer"></param>
        /// <returns></returns>
        public static ContextMenuStrip GenerateItemContextMenuStrip(BPItemDesigner designer)
        {
            // The cache is keyed by item type and built once. Everything built after the first
            // call for a type, including designer overrides, comes from the first designer that
            // asked for it. The cache also stores null when the strip has no items, so a type with
            // an empty menu never shows one.
            Type itemType = designer.Item.GetType();
            if (itemContextMenuStripCache == null)
            {
                itemContextMenuStripCache = new Dictionary<Type, ContextMenuStrip>();
            }
            if (itemContextMenuStripCache.ContainsKey(itemType))
            {
                return itemContextMenuStripCache[itemType];
            }

            IEnumerable<Command> cmds = designer.ItemActionCommands;
            LfMenu contextMenu = new LfMenu();
            bool hasCmds = false;
            foreach (Command cmd in cmds)
            {
                // Standard edit commands are skipped here because they are added below in a fixed
                // order, driven by the item's StandardCommandSupport attributes.
                if (!IsStandardCmd(cmd))
                {
                    hasCmds = true;
                    LfMenuItem menuItem = designer.CreateMenuItemFromCommand(cmd);
                    contextMenu.Items.Add(menuItem);
                }
            }

            BPStandardCommands supportedCmds = GetItemStandardCommands(designer.Item);

            bool hasStandardCmds = false;

            // Cut, Copy and Paste form one group. Only the first of them inserts a separator, and
            // only when custom commands came before it. hasCmds is cleared so the later ones in
            // the group add no separator of their own.
            if ((supportedCmds & BPStandardCommands.Cut) == BPStandardCommands.Cut)
            {
                if (hasCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasCmds = false;
                }
                hasStandardCmds = true;
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Cut"]);
                contextMenu.Items.Add(menuItem);
            }
            if ((supportedCmds & BPStandardCommands.Copy) == BPStandardCommands.Copy)
            {
                if (hasCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasCmds = false;
                }
                hasStandardCmds = true;
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Copy"]);
                contextMenu.Items.Add(menuItem);
            }
            if ((supportedCmds & BPStandardCommands.Paste) == BPStandardCommands.Paste)
            {
                if (hasCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasCmds = false;
                }
                hasStandardCmds = true;
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Paste"]);
                contextMenu.Items.Add(menuItem);
            }

            // Enable, Rename and Delete each start a new group. There is a separator after the
            // Cut, Copy and Paste group if it exists, otherwise after the custom commands. Both
            // flags are then cleared, so a second item in this block adds no further separator.
            if ((supportedCmds & BPStandardCommands.Enable) == BPStandardCommands.Enable)
            {
                if (hasStandardCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasStandardCmds = false;
                }
                else
                {
                    if (hasCmds)
                    {
                        contextMenu.Items.AddSeparator();
                        hasCmds = false;
                    }
                }
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Enable"]);
                contextMenu.Items.Add(menuItem);
            }

            if ((supportedCmds & BPStandardCommands.Rename) == BPStandardCommands.Rename)
            {
                if (hasStandardCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasStandardCmds = false;
                }
                else
                {
                    if (hasCmds)
                    {
                        contextMenu.Items.AddSeparator();
                        hasCmds = false;
                    }
                }
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Rename"]);
                contextMenu.Items.Add(menuItem);
            }

            if ((supportedCmds & BPStandardCommands.Delete) == BPStandardCommands.Delete)
            {
                if (hasStandardCmds)
                {
                    contextMenu.Items.AddSeparator();
                    hasStandardCmds = false;
                }
                else
                {
                    if (hasCmds)
                    {
                        contextMenu.Items.AddSeparator();
                        hasCmds = false;
                    }
                }
                LfMenuItem menuItem = designer.CreateMenuItemFromCommand(BaseProject.CommandManager["Edit.Delete"]);
                contextMenu.Items.Add(menuItem);
            }

            designer.OnBeforeGenerateContextMenuStrip(contextMenu);

            ContextMenuStrip menuStrip = LfContextMenu.GenerateContextMenuStrip(contextMenu, designer.Item);

            designer.OnAfterGenerateContextMenuStrip(contextMenu, menuStrip);

            // An empty strip is turned into null, and ShowContextMenu shows nothing in that case.
            if (menuStrip.Items.Count == 0)
            {
                menuStrip = null;
            }

            itemContextMenuStripCache[itemType] = menuStrip;

            return menuStrip;
        }

        private static bool IsStandardCmd(Command cmd)
        {
            string id = cmd.ID;
            // These are the IDs handled by the standard-command block. A new standard command has
            // to be added both here and in that block.
            switch (id)
            {
                case "Edit.Copy":
                case "Edit.Cut":
                case "Edit.Delete":
                case "Edit.Rename":
                case "Edit.Enable":
                case "Edit.Paste":
                    return true;
            }
            return false;
        }

        private static Dictionary<Type, bool> allowWizardCache;

        /// <summary>
        /// Gets whether the item allows wizard
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool GetItemAllowWizard(ISessionItem item)
        {
            // A null item returns false here, while the other static lookups throw on a null item.
            if (item == null)
                return false;

            if (allowWizardCache == null)
            {
                allowWizardCache = new Dictionary<Type, bool>();
            }
            Type itemType = item.GetType();
            if (allowWizardCache.ContainsKey(itemType))
            {
                return allowWizardCache[itemType];
            }

            bool allowWizard = true;
            WizardIgnoreAttribute[] attri = (WizardIgnoreAttribute[])
                itemType.GetCustomAttributes(typeof(WizardIgnoreAttribute), true);
            if (attri != null && attri.Length > 0)
            {
                // Only the first WizardIgnore attribute counts. A type without one allows the
                // wizard.
                allowWizard = !attri[0].Ignore;
            }

            allowWizardCache[itemType] = allowWizard;
            return allowWizard;
        }
        #endregion

        #region IPropertyViewerItemDesigner Members

        bool IPropertyViewerItemDesigner.DefaultToWizard
        {
            get
            {
                return DefaultToPropertyWizard;
            }
        }

        bool IPropertyViewerItemDesigner.AllowWizard
        {
            get
            {
                return AllowPropertyWizard;
            }
        }

        void IPropertyViewerItemDesigner.OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            OnPropertyChanged(propertyName, oldValue, newValue);
        }
        #endregion

        #region ISupportEditMenu
        public virtual string SelectedProperty
        {
            get
            {
                return string.Empty;
            }
            set
            {
                // do nothing by default
            }
        }

        public virtual int SelectedCategory
        {
            get { return -1; }
            set
            {
                // do nothing by default
            }
        }

        public virtual bool CanUndo()
        {
            return false;
        }

        public virtual bool CanRedo()
        {
            return false;
        }

        public virtual bool CanCut()
        {
            BPStandardCommands supportedCmds = GetItemStandardCommands(Item);
            if ((supportedCmds & BPStandardCommands.Cut) == BPStandardCommands.Cut)
                return true;
            return false;
        }

        public virtual bool CanCopy()
        {
            BPStandardCommands supportedCmds = GetItemStandardCommands(Item);
            if ((supportedCmds & BPStandardCommands.Copy) == BPStandardCommands.Copy)
                return true;
            return false;
        }

        public bool CanPaste()
        {
            BPStandardCommands supportedCmds = GetItemStandardCommands(Item);
            if ((supportedCmds & BPStandardCommands.Paste) == BPStandardCommands.Paste)
            {
                // Paste is offered only if the item type supports it and the clipboard content
                // passes CanPasteItem. The base version needs only a non-null clipboard item.
                return CanPasteItem(BPManager.Instance.Clipboard.ItemType, BPManager.Instance.Clipboard.ClipboardItem);
            }
            return false;
        }

        protected virtual bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            return clipboardItem != null;
        }

        bool ISupportEditMenu.CanDelete()
        {
            BPStandardCommands supportedCmds = GetItemStandardCommands(Item);
            if ((supportedCmds & BPStandardCommands.Delete) == BPStandardCommands.Delete)
            {
                return CanDeleteItem(DeleteItemOptions.Default);
            }
            return false;
        }

        protected virtual bool CanDeleteItem()
        {
            ISessionTreeViewer2 viewer2 = BPManager.Instance.SessionTreeViewer as ISessionTreeViewer2;
            if (
                (viewer2 == null) ||
                (!viewer2.IsEditingItem))
            {
                return true;
            }
            return false;
        }

        public virtual bool CanSelectAll()
        {
            return false;
        }

        public virtual void Undo()
        {
            throw ER.NewNotSupportedException();
        }

        public virtual void Redo()
        {
            throw ER.NewNotSupportedException();
        }

        void ISupportEditMenu.Cut()
        {
            // true marks the copy as a cut, and the tree then greys the node.
            BatchProcessor.Runtime.BPClipboard.CopyItem(Item, true);
        }

        void ISupportEditMenu.Copy()
        {
            OnCopyItem();
        }

        protected virtual void OnCopyItem()
        {
            BatchProcessor.Runtime.BPClipboard.CopyItem(Item, false);
        }

        void ISupportEditMenu.Paste()
        {
            OnPasteItem();
        }

        protected virtual void OnPasteItem()
        {
            // When the clipboard holds the same item type as this item, the paste goes into the
            // parent as a sibling, placed at this item's index. Otherwise it goes into this item.
            if (PasteToParent)
            {
                ICompositeTreeItem parent = Item.Parent as ICompositeTreeItem;
                if (parent != null)
                {
                    BatchProcessor.Runtime.BPClipboard.PasteItem((ISessionItem)parent, parent.IndexOf(Item));
                }
                else
                {
                    // A parent that is not a composite item has no index, so -1 is passed.
                    BatchProcessor.Runtime.BPClipboard.PasteItem(Item.Parent, -1);
                }
            }
            else
            {
                BatchProcessor.Runtime.BPClipboard.PasteItem(Item, -1);
            }
        }

        protected virtual bool PasteToParent
        {
            get
            {
                return BPManager.Instance.Clipboard.ItemType == Item.ItemType;
            }
        }

        protected virtual string ConfirmDeleteMessage
        {
            get
            {
                return Resources.ConfirmDeleteGeneric;
            }
        }

        protected virtual bool SuppressConfirmDelete
        {
            get
            {
                return false;
            }
        }

        void ISupportEditMenu.Delete()
        {
            // Confirmation is asked only when the option is on and the designer does not suppress
            // it. Answering No cancels the delete.
            if (BPManager.Instance.Options.ConfirmDelete && !SuppressConfirmDelete)
            {
                if (BPManager.ShowMessageBox(ConfirmDeleteMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            BPManager.Instance.ItemProcessor.DeleteItem(Item);
        }

        void ISupportEditMenu.SelectAll()
        {
            throw ER.NewNotSupportedException();
        }
        #endregion

        #region IServiceProvier

        /// <summary>
        /// Returns a service for this item
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // The lookup order is: registered services, then designer attributes when
            // SupportDesignersAsServices is on, then the item itself when it implements
            // serviceType.
            object retval = this.ServiceContainer.GetService(serviceType);
            if (retval == null && this.SupportDesignersAsServices)
            {
                retval = this.GetDesignerService(serviceType);
            }

            ISessionItem item = Item;
            if ((item != null) && (retval == null) && serviceType.IsAssignableFrom(item.GetType()))
            {
                retval = item;
            }
            return retval;
        }

        protected virtual Obnevio.ComponentModel.ServiceContainer CreateServiceContainer()
        {
            // The container is parented to the manager's container, so services not found here are
            // looked up there.
            Obnevio.ComponentModel.ServiceContainer serviceContainer = new Obnevio.ComponentModel.ServiceContainer(BPManager.Instance.ServiceContainer);
            Type derivedType = this.GetType();
            // Each type from the concrete designer down to, but not including, BPItemDesigner is
            // registered as a service that resolves to this instance. BPItemDesigner itself is
            // added after the loop.
            for (Type type = derivedType; type != typeof(BPItemDesigner); type = type.BaseType)
            {
                serviceContainer.AddService(type, this);
            }

            if (this.AddDesignerInterfacesToServiceContainer)
            {
                foreach (Type designerType in derivedType.GetInterfaces())
                {
                    serviceContainer.AddService(designerType, this);
                }
            }
            serviceContainer.AddService(typeof(BPItemDesigner), this);
            return serviceContainer;
        }

        protected virtual bool AddDesignerInterfacesToServiceContainer
        {
            get
            {
                return true;
            }
        }
        protected virtual bool SupportDesignersAsServices
        {
            get
            {
                return true;
            }
        }

        protected object GetDesignerService(Type designerBaseType)
        {
            object service = null;

            Type derivedDesignerType = this.GetType();
            Type itemType = null;

            ISessionItem item = Item;
            if (item != null)
                itemType = item.GetType();

            List<DesignerAttribute> allDesigners = new List<DesignerAttribute>();
            allDesigners.AddRange((DesignerAttribute[])derivedDesignerType.GetCustomAttributes(typeof(DesignerAttribute), true));
            if (itemType != null)
            {
                allDesigners.AddRange((DesignerAttribute[])itemType.GetCustomAttributes(typeof(DesignerAttribute), true));
            }

            this.OnGetDesignerService(allDesigners);

            foreach (DesignerAttribute designerAttr in allDesigners)
            {
                Type baseDesignerType = TypeGetter.GetType(designerAttr.DesignerBaseTypeName);
                if (baseDesignerType != null && designerBaseType.IsAssignableFrom(baseDesignerType))
                {
                    Type specificDesignerType = TypeGetter.GetType(designerAttr.DesignerTypeName);
                    if (specificDesignerType != null)
                    {
                        // The first pass matches attributes whose declared base designer type fits
                        // the requested type, and the first match is created.
                        service = Activator.CreateInstance(specificDesignerType);
                        break;
                    }
                }
            }

            // This second pass runs only when the first pass found nothing. It matches on the
            // concrete designer type instead, and the first match is created.
            if (service == null)
            {
                foreach (DesignerAttribute designerAttr in allDesigners)
                {
                    Type specificDesignerType = TypeGetter.GetType(designerAttr.DesignerTypeName);
                    if (specificDesignerType != null &&
                        designerBaseType.IsAssignableFrom(specificDesignerType))
                    {
                        service = Activator.CreateInstance(specificDesignerType);
                        break;
                    }
                }
            }

            // Any designer created here gets initialized with this designer and the current item
            // before it is returned.
            if (service != null)
            {
                IInitialize initableService = service as IInitialize;
                if (initableService != null)
                {
                    initableService.Initialize(this, Item);
                }
            }
            return service;
        }

        protected virtual void OnGetDesignerService(List<DesignerAttribute> allDesigners)
        {
        }
        #endregion

        #region IServiceContainer

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            this.ServiceContainer.AddService(serviceType, callback, promote);
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            this.ServiceContainer.AddService(serviceType, callback);
        }

        void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
        {
            this.ServiceContainer.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            this.ServiceContainer.AddService(serviceType, serviceInstance);
        }

        void IServiceContainer.RemoveService(Type serviceType, bool promote)
        {
            this.ServiceContainer.RemoveService(serviceType, promote);
        }


        public void RemoveService(Type serviceType)
        {
            this.ServiceContainer.RemoveService(serviceType);
        }
        #endregion

        #region IBPDesigner Members

        /// <summary>
        /// Determines if the item can be deleted
        /// </summary>
        /// <returns></returns>
        bool IBPDesigner.CanDeleteItem()
        {
            return CanDeleteItem(DeleteItemOptions.Default);
        }

        /// <summary>
        /// Deletes the item represented by this designer. By default, an item is removed from it's parent
        /// </summary>
        /// <returns></returns>
        bool IBPDesigner.DeleteItem()
        {
            return OnDeleteItem(DeleteItemOptions.Default);
        }

        protected virtual bool OnDeleteItem()
        {
            return true;
        }

        #endregion

        public bool ValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            return OnValidateProperty(property, newValue, validationErrors);
        }

        protected virtual bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            // The base check adds no errors of its own. It passes when the caller's list is null
            // or empty.
            return validationErrors == null || validationErrors.Count == 0;
        }

        public virtual bool IsPropertyReadOnly(PropertyInfo property)
        {
            return false;
        }

        /// <summary>
        /// store the item's key
        /// </summary>
        private string itemKey = string.Empty;

        private WeakReference item;

        private Type itemType;

        /// <summary>
        /// Gets the image key
        /// </summary>
        protected virtual string ImageKey
        {
            get
            {
                // This is the same key for every item of a type, which lets the tree's image list
                // share one image per type.
                return itemType.AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Gets the image
        /// </summary>
        protected virtual Image Image
        {
            get
            {
                return GetItemImage(Item);
            }
        }

        /// <summary>
        /// Gets the icon
        /// </summary>
        public virtual Icon ImageIcon
        {
            get
            {
                return GetItemIcon(Item);
            }
        }

        /// <summary>
        /// Gets the images key
        /// </summary>
        protected virtual string SelectedImageKey
        {
            get
            {
                return itemType.AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Gets the images
        /// </summary>
        protected virtual Image SelectedImage
        {
            get
            {
                return GetItemImage(Item);
            }
        }

        /// <summary>
        /// Gets the icon
        /// </summary>
        public virtual Icon SelectedImageIcon
        {
            get
            {
                return GetItemIcon(Item);
            }
        }
        /// <summary>
        /// Gets whether to default to the For the Property wizard
        /// </summary>
        protected virtual bool DefaultToPropertyWizard
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether to allow to the For the Property wizard
        /// </summary>
        protected virtual bool AllowPropertyWizard
        {
            get
            {
                return GetItemAllowWizard(Item);
            }
        }

        /// <summary>
        /// Gets whether this item supports a custom theme
        /// </summary>
        public virtual bool SupportCustomTheme
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the item's custom theme
        /// </summary>
        public virtual BPTheme CustomTheme
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Called when a property has changed. Implementations would want to save the item at this point
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Property changes go through the item processor, which leads back to Update on this
            // designer.
            if (Item != null)
            {
                BPManager.Instance.ItemProcessor.UpdateItem(Item, propertyName);
            }
        }


        /// <summary>
        /// Gets this instance's ServiceContainer
        /// </summary>
        private Obnevio.ComponentModel.ServiceContainer serviceContainer;

        /// <summary>
        /// Notifies the implementer that the application is shutting down
        /// </summary>
        public bool NotifyShutdown(CloseReason reason)
        {
            return OnShutdown(reason);
        }

        /// <summary>
        /// Called by NotifyShutdown
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnShutdown(CloseReason reason)
        {
            return true;
        }
        /// <summary>
        /// Gets or sets the TreeNodeSelectedSource
        /// </summary>
        public static TreeViewAction TreeNodeSelectedSource;

        /// <summary>
        /// This is set only by GetScannedDocumentDesigner and is shared across all scanned
        /// documents.
        /// </summary>
        private static BPItemDesigner scannedDocumentDesigner;

        #region Sample image, selection and delete members the designers override

        static readonly Dictionary<ISessionItem, ISessionItem> userSelectedSampleImage = new Dictionary<ISessionItem, ISessionItem>();

        /// <summary>The sample image the user picked for an item (a document class or process list), kept across reselection.</summary>
        public static Dictionary<ISessionItem, ISessionItem> UserSelectedSampleImage
        {
            get { return userSelectedSampleImage; }
        }

        /// <summary>
        /// Forgets the sample image remembered for an item when it is no longer one of the item's
        /// samples: when <paramref name="samples"/> is a collection that lacks it, or when it was removed.
        /// </summary>
        protected static void SampleCheck(ISessionItem item, object samples)
        {
            ISessionItem remembered;
            if (item == null || !userSelectedSampleImage.TryGetValue(item, out remembered))
                return;
            System.Collections.IEnumerable collection = samples as System.Collections.IEnumerable;
            bool stillThere = false;
            if (collection != null && !(samples is string))
            {
                foreach (object sample in collection)
                    if (sample == remembered) { stillThere = true; break; }
            }
            else
            {
                stillThere = remembered != null && remembered.Parent != null;
            }
            if (!stillThere)
                userSelectedSampleImage.Remove(item);
        }

        /// <summary>Finds the default sample image of the document class the item belongs to.</summary>
        public virtual ISampleImage FindDefaultSampleImage()
        {
            DocumentClass documentClass = BPManager.Instance.FindDocumentClass(Item) as DocumentClass;
            if (documentClass == null)
                return null;
            return documentClass.SampleImages.DefaultSampleImage as ISampleImage;
        }

        /// <summary>
        /// Gets whether a process on the clipboard may be pasted here: it must be a process that
        /// converts to the given kind.
        /// </summary>
        protected virtual bool CanPasteProcess(SessionItemType sessionItemType, ISessionItem clipboardItem, ProcessCategoryTypes processType)
        {
            ProcessProxy process = clipboardItem as ProcessProxy;
            if (sessionItemType != SessionItemType.Process || process == null)
                return false;
            ProcessTypeConversionAttribute conversions = AttributeHelper.GetAttribute<ProcessTypeConversionAttribute>(process);
            return conversions == null || conversions.ContainsType(processType);
        }

        /// <summary>Lets the designer of the item set the options the viewer shows the item with.</summary>
        public virtual void InitializeViewerOptions(BPViewerOptions options)
        {
        }

        ISampleImage currentSampleImage;

        /// <summary>
        /// Gets or sets the sample image shown for the item; setting it calls <see cref="OnSetCurrentSampleImage"/>.
        /// </summary>
        public ISampleImage CurrentSampleImage
        {
            get { return currentSampleImage; }
            set
            {
                currentSampleImage = value;
                OnSetCurrentSampleImage();
            }
        }

        protected virtual void OnSetCurrentSampleImage()
        {
        }

        /// <summary>Gets whether sample images can be viewed while this item is selected.</summary>
        public virtual bool SupportsSampleImageViewing
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the sample images that may be viewed for the item: those of its document class.
        /// </summary>
        public virtual IEnumerable<SampleImageInfo> AvailableSampleImages
        {
            get
            {
                List<SampleImageInfo> infos = new List<SampleImageInfo>();
                DocumentClass documentClass = BPManager.Instance.FindDocumentClass(Item) as DocumentClass;
                if (documentClass != null)
                {
                    foreach (SampleImage image in documentClass.SampleImages)
                        infos.Add(new SampleImageInfo(image));
                }
                infos.Sort(SampleImageInfo.Comparer.Default);
                return infos;
            }
        }

        /// <summary>
        /// Gets the text of the sample image toolbar button: the current sample's name when sample
        /// images can be viewed for the item.
        /// </summary>
        public virtual string SampleImageToolbarText
        {
            get
            {
                if (!SupportsSampleImageViewing)
                    return Resources.SampleImageToolbarText_NotSupported;
                if (CurrentSampleImage != null)
                    return CurrentSampleImage.Name;
                return Resources.SampleImageToolbarText;
            }
        }

        /// <summary>
        /// Gets the samples that processes were tested on for the item or one of its parents,
        /// the latest first.
        /// </summary>
        public List<SampleImage> GetRecentlyTestedSampleImages()
        {
            List<string> contextKeys = new List<string>();
            for (ISessionItem item = Item; item != null; item = item.Parent)
                contextKeys.Add(item.Key);

            List<SampleImage> tested = new List<SampleImage>();
            SampleImages temporarySamples = BPManager.Instance.TemporarySamples;
            for (int i = temporarySamples.Count - 1; i >= 0; i--)
            {
                SampleImage sample = temporarySamples[i];
                if (sample.IsTestedSample && contextKeys.Contains(sample.TestContextKey))
                    tested.Add(sample);
            }
            return tested;
        }

        static readonly List<ItemContextMenuDesigner> globalSubContextMenus = new List<ItemContextMenuDesigner>();

        /// <summary>
        /// Registers a designer that adds to the keyed context menus (such as "Image") of every item.
        /// </summary>
        public static void RegisterGlobalSubContextMenu(ItemContextMenuDesigner contextMenuDesigner)
        {
            if (!globalSubContextMenus.Contains(contextMenuDesigner))
                globalSubContextMenus.Add(contextMenuDesigner);
        }

        /// <summary>
        /// Lets each registered context menu designer add its entries to the keyed context menu.
        /// </summary>
        public static void ProcessGlobalSubContextMenus(ISessionItem sessionItem, BPItemDesigner itemDesigner, LfMenu contextMenu, string contextMenuKey, object contextItem)
        {
            foreach (ItemContextMenuDesigner contextMenuDesigner in globalSubContextMenus)
                contextMenuDesigner.ProcessContextMenu(sessionItem, itemDesigner, contextMenu, contextMenuKey, contextItem);
        }

        /// <summary>Gets the item the viewer shows when this item is selected.</summary>
        protected virtual ISessionItem DefaultViewerItem
        {
            get { return Item; }
        }

        /// <summary>Gets whether the context menu of the item may be kept between uses.</summary>
        protected virtual bool CacheContextMenu
        {
            get { return true; }
        }

        protected virtual bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            return CanDeleteItem();
        }

        protected virtual bool OnDeleteItem(DeleteItemOptions deleteOptions)
        {
            OnBeforeItemDeleted();
            bool deleted = OnDeleteItem();
            if (deleted)
                OnAfterItemDeleted(deleteOptions);
            return deleted;
        }

        protected virtual void OnBeforeItemDeleted()
        {
        }

        protected virtual void OnAfterItemDeleted(DeleteItemOptions deleteOptions)
        {
        }

        protected virtual void OnUpdate(UpdateItemOptions options)
        {
            OnUpdate(options.ChangedProperty);
        }

        /// <summary>
        /// Names of the viewer panels the item is shown in; none named leaves the viewer's own.
        /// </summary>
        public virtual string[] ViewerPanels
        {
            get { return null; }
        }

        /// <summary>
        /// Whether selecting the item shows it in the viewer.
        /// </summary>
        protected virtual bool AutoViewItemOnSelection
        {
            get { return true; }
        }

        protected virtual void OnAfterViewItem(ISessionItem item)
        {
        }

        /// <summary>
        /// Shows the designer's item in the item viewer.
        /// </summary>
        public void ViewItem()
        {
            ViewItem(Item);
        }

        /// <summary>
        /// Shows the item in the item viewer with the options its designer sets.
        /// </summary>
        public void ViewItem(ISessionItem item)
        {
            if (item != null && BPManager.Instance.ItemViewer != null)
            {
                ViewItem(item, BPViewerOptions.CreateItemOptions(item));
            }
        }

        /// <summary>
        /// Makes the sample image the current one and shows it.
        /// </summary>
        public void ViewSampleImage(ISampleImage sampleImage)
        {
            if (sampleImage != null && BPManager.Instance.ItemViewer != null)
            {
                ViewSampleImage(sampleImage, BPViewerOptions.CreateItemOptions(sampleImage));
            }
        }

        public virtual void ViewSampleImage(ISampleImage sampleImage, Obnevio.UI.Viewer.ViewerOptions options)
        {
            CurrentSampleImage = sampleImage;
            // Options that are not the batch processor's own are replaced by the item's defaults.
            ViewItem(sampleImage, options as BPViewerOptions ?? BPViewerOptions.CreateItemOptions(sampleImage));
        }

        public void ViewItem(ISessionItem item, BPViewerOptions options)
        {
            if (item != null && BPManager.Instance.ItemViewer != null)
            {
                BPManager.Instance.ItemViewer.ViewItem(item, options);
                OnAfterViewItem(item);
            }
        }

        /// <summary>
        /// Shows the annotations the item's processes add; the base item adds none.
        /// </summary>
        protected virtual bool ShowItemAnnotations(bool clearOnFirst)
        {
            return false;
        }

        /// <summary>
        /// Enabled state of the item: that of a process, process list or document class, else
        /// always enabled.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                ISessionItem current = Item;
                if (current is ProcessProxy)
                    return ((ProcessProxy)current).Enabled;
                if (current is ProcessList)
                    return ((ProcessList)current).Enabled;
                if (current is DocumentClass)
                    return ((DocumentClass)current).Enabled;
                return true;
            }
            set
            {
                ISessionItem current = Item;
                if (current is ProcessProxy)
                    ((ProcessProxy)current).Enabled = value;
                else if (current is ProcessList)
                    ((ProcessList)current).Enabled = value;
            }
        }

        public virtual bool SupportsEnabledProperty
        {
            get { return false; }
        }

        public virtual bool SupportsEnablingByUser
        {
            get { return SupportsEnabledProperty; }
        }

        public virtual bool ShowEnabledStateInSessonTree
        {
            get { return SupportsEnabledProperty; }
        }

        protected virtual void RegisterUndoEvents()
        {
        }

        protected virtual void UnregisterUndoEvents()
        {
        }

        /// <summary>
        /// Adjusts an item pasted or dropped on this designer's item before it is added; returns
        /// whether the paste goes on. The base takes the item as it is.
        /// </summary>
        public virtual bool ProcessPastedItem(ISessionItem originalItem, ref ISessionItem newItem, ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
        {
            // A copy (not a move) gets its own sub-items, such as new token names.
            if (fromCopy)
            {
                ProcessCopiedSubItems(originalItem, newItem, targetItem);
            }
            return true;
        }

        /// <summary>
        /// Adjusts the sub-items of a copied item, such as the tokens it makes, so they do not
        /// clash with those of the original in the target; the base item has none.
        /// </summary>
        protected virtual void ProcessCopiedSubItems(ISessionItem originalItem, ISessionItem newItem, ISessionItem targetItem)
        {
        }

        public virtual void OnCancelWizard()
        {
            onCancelWizard();
        }

        protected virtual void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            OnLostSelection();
        }

        #endregion
    }
}
