/*
 * A tree view that mirrors a hierarchy of session items, each node tagged with its item and
 * indexed by the item's key in _keyMapping. Setting RootItem rebuilds everything by walking each
 * item's public, non-indexed properties through reflection and recursing into those whose type is
 * ICompositeTreeItem or ISessionItem. BPItemAttribute can hide an item's own node or its children.
 * Designers from BPItemDesigner create and refresh nodes, supply images, and get ChildAdded,
 * ChildRemoved, key and mouse callbacks. Add, Insert, Move, Remove, Update and ChangeItem then
 * edit the built tree through the key map, and InsertItem and SelectNode marshal themselves onto
 * the control's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    public partial class SessionTree : DragDropTreeView
    {
        #region Constructor

        public SessionTree()
        {
            InitializeComponent();
            this.RightToLeftLayout = true;
            // The key map must exist before any node is built, because BuildTreeNode registers
            // every node it creates here.
            _keyMapping = new Dictionary<string, TreeNode>();
            // Registering the error icon under ErrorStateKey lets ProcessNodeImage mark an invalid
            // item just by setting the node's StateImageKey.
            stateImageList.Images.Add(ErrorStateKey, Resources.Error_centered);
            this.DoubleBuffered = true;
        }

        #endregion Constructor

        #region Members

        /// <summary>
        /// Backs SuspendSelectionDraw; OnAfterSelect clears it on every selection.
        /// </summary>
        private bool _suspendSelectionDraw;
        internal const string ErrorStateKey = "Error";
        /// <summary>
        /// Maps an item key to its node. InsertItem can also map a hidden item's key to its
        /// parent's node, so an entry's node may be tagged with a different item.
        /// </summary>
        private readonly Dictionary<string, TreeNode> _keyMapping;
        private ISessionItem _rootItem;
        private IContainer components;
        private ImageList sessionImageList;
        private ImageList stateImageList;

        #endregion Members

        #region Private/Internal Methods

        /// <summary>
        /// Nodes and key map are cleared together, because BuildTreeNode uses Dictionary.Add and
        /// would throw on a key left over from the previous tree. If the root is hidden, BuildItem
        /// returns null: its visible sub-items were already added straight to Nodes and nothing
        /// more is added.
        /// </summary>
        private void BuildTree()
        {
            Nodes.Clear();
            _keyMapping.Clear();
            if (_rootItem == null)
            {
                return;
            }
            TreeNode node = BuildItem(_rootItem, null);
            if (node != null)
            {
                Nodes.Add(node);
            }
        }

        /// <summary>
        /// Reads only attributes declared on the type itself (inherit is false) and returns the
        /// first one, or null when there is none.
        /// </summary>
        private static BPItemAttribute GetBPItemAttribute(ICustomAttributeProvider type)
        {
            BPItemAttribute[] attributes = (BPItemAttribute[])type.GetCustomAttributes(typeof(BPItemAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The result tells the caller what happened. It returns a new node, or parent when the
        /// item is hidden but its children are shown, or null when nothing is shown. For example, a
        /// hidden item with ShowChildren true under node P adds its sub-items straight to P and
        /// returns P, and the caller sees result == parent and does not attach anything.
        /// </summary>
        private TreeNode BuildItem(ISessionItem item, TreeNode parent)
        {
            TreeNode node;
            Type itemType = item.GetType();

            bool showNode = true;
            bool showChildren = true;

            BPItemAttribute attr = GetBPItemAttribute(itemType);
            if (attr != null)
            {
                showNode = attr.Visible;
                showChildren = attr.ShowChildren;
            }

            if (showNode)
            {
                node = BuildTreeNode(item);
            }
            else
            {
                node = parent;
            }

            // With children suppressed, a hidden item (node == parent) yields null and a visible
            // one yields its bare node.
            if (!showChildren)
            {
                if (node == parent)
                {
                    return null;
                }
                else
                {
                    return node;
                }
            }

            Type sessionItemType = typeof(ISessionItem);
            Type compositeItemType = typeof(ICompositeTreeItem);

            PropertyInfo[] propInfo = itemType.GetProperties();

            // This item's designer is told about each sub-item found through a property, even when
            // that sub-item produced no node of its own.
            Obnevio.BatchProcessor.ComponentModel.Design.ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(item);
            for (int i = 0; i < propInfo.Length; i++)
            {
                PropertyInfo info = propInfo[i];
                Type infoType = info.PropertyType;

                var propertyIndexParameters = info.GetIndexParameters();
                // Indexers are skipped because GetValue is called with no index arguments.
                if (propertyIndexParameters == null || propertyIndexParameters.Length == 0)
                {
                    DesignerVisibleAttribute[] attrs = (DesignerVisibleAttribute[])info.GetCustomAttributes(typeof(DesignerVisibleAttribute), true);
                    // A property without DesignerVisibleAttribute counts as visible; otherwise
                    // only the first attribute, inherited ones included, decides.
                    if (attrs.Length == 0 || attrs[0].Visible)
                    {
                        // The composite test comes first, so a property typed as
                        // ICompositeTreeItem always takes this branch and also gets its Children
                        // walked.
                        if (compositeItemType.IsAssignableFrom(infoType))
                        {
                            ICompositeTreeItem property = info.GetValue(item, null) as ICompositeTreeItem;
                            TreeNode subNode = null;
                            if (property != null)
                            {
                                subNode = BuildItem(property, node);
                                // subNode equal to node means the sub-item was hidden and its
                                // content already went into node. A null node means the current
                                // item is hidden at top level, so the sub-node goes to the
                                // control's root collection.
                                if (subNode != null && subNode != node)
                                {
                                    if (node != null)
                                    {
                                        node.Nodes.Add(subNode);
                                    }
                                    else
                                    {
                                        Nodes.Add(subNode);
                                    }
                                }
                                if (designer != null)
                                {
                                    // The as-casts pass null when a node does not implement
                                    // ITreeNode, and subNode itself may be null here.
                                    designer.ChildAdded(node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, subNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
                                }
                            }
                            if (subNode != null)
                            {
                                ITreeNodeDesigner compositeNodeDesigner = BPItemDesigner.CreateItemDesigner(property);
                                //have to do the children here rather than in the buildItem because the designer needs to know
                                //  which node the children are added to and it will just override it later
                                foreach (ISessionItem subItem in property.Children)
                                {
                                    // A hidden composite returns subNode == node, so its children
                                    // land directly under the enclosing node.
                                    TreeNode child = BuildItem(subItem, subNode);
                                    if (child != null)
                                    {
                                        subNode.Nodes.Add(child);
                                        if (compositeNodeDesigner != null)
                                        {
                                            compositeNodeDesigner.ChildAdded(subNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, child as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
                                        }
                                    }
                                }
                            }
                        }
                        else if (sessionItemType.IsAssignableFrom(infoType))
                        {
                            // A property declared as plain ISessionItem can still hold a
                            // composite, so the runtime type is checked below to decide whether
                            // Children are walked.
                            ISessionItem subItem = info.GetValue(item, null) as ISessionItem;
                            if (subItem != null)
                            {
                                TreeNode subNode = BuildItem(subItem, node);
                                if (subNode != null && subNode != node)
                                {
                                    if (node != null)
                                    {
                                        node.Nodes.Add(subNode);
                                    }
                                    else
                                    {
                                        Nodes.Add(subNode);
                                    }
                                }
                                if (designer != null)
                                {
                                    designer.ChildAdded(node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, subNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
                                }
                                Type subType = subItem.GetType();
                                if (subNode != null && compositeItemType.IsAssignableFrom(subType))
                                {
                                    ICompositeTreeItem compositeItem = subItem as ICompositeTreeItem;
                                    ITreeNodeDesigner compositeNodeDesigner = BPItemDesigner.CreateItemDesigner(compositeItem);
                                    foreach (ISessionItem si in compositeItem.Children)
                                    {
                                        TreeNode child = BuildItem(si, subNode);
                                        if (child != null)
                                        {
                                            subNode.Nodes.Add(child);
                                            if (compositeNodeDesigner != null)
                                            {
                                                compositeNodeDesigner.ChildAdded(subNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, child as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Builds one node with the scanned-document designer and skips the reflection walk, so a
        /// document's sub-items get no nodes of their own.
        /// </summary>
        private TreeNode FastBuildDocument(ISessionItem item)
        {
            BPItemDesigner designer = BPItemDesigner.GetScannedDocumentDesigner(item);
            return BuildTreeNode(item, designer);
        }

        private TreeNode BuildTreeNode(ISessionItem item)
        {
            return BuildTreeNode(item, null);
        }

        /// <summary>
        /// Uses the given designer or creates one for the item. With no designer the node gets a
        /// plain TreeNode with Name set to the key and Text set to the display name. The final Add
        /// throws if the key is already mapped, which is why callers release old keys first.
        /// </summary>
        private TreeNode BuildTreeNode(ISessionItem item, BPItemDesigner designer)
        {
            if (designer == null)
            {
                designer = BPItemDesigner.CreateItemDesigner(item);
            }
            TreeNode node = null;
            if (designer != null)
            {
                ITreeNodeDesigner nodeDesigner = designer;
                if (nodeDesigner != null)
                {
                    node = nodeDesigner.CreateTreeNode();
                }
            }
            if (node == null)
            {
                node = new TreeNode();
            }
            if (designer != null)
            {
                ITreeNodeDesigner nodeDesigner = designer;
                nodeDesigner.UpdateNode(node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
            }
            else
            {
                node.Name = item.Key;
                node.Text = BPItemDesigner.GetItemDisplayName(item);
            }
            node.Tag = item;
            if (designer != null)
            {
                // Images are only applied when there is a designer, so designer-less nodes show
                // the list's default image.
                IItemImageDesigner imageDesigner = designer;
                if (imageDesigner != null)
                {
                    ProcessNodeImage(imageDesigner, node, designer.IsItemValid);
                }
            }
            _keyMapping.Add(item.Key, node);
            return node;
        }

        /// <summary>
        /// Images are cached in sessionImageList by key, so the first image added under a key is
        /// the one every later node with that key shows. Any exception is reported through
        /// BaseProject.ShowErrorMessage instead of thrown, so one bad image does not abort a tree
        /// build.
        /// </summary>
        private void ProcessNodeImage(IItemImageDesigner designer, TreeNode node, bool isValid)
        {
            try
            {
                if (!sessionImageList.Images.ContainsKey(designer.ImageKey))
                {
                    sessionImageList.Images.Add(designer.ImageKey, designer.Image);
                }
                if (!sessionImageList.Images.ContainsKey(designer.SelectedImageKey))
                {
                    sessionImageList.Images.Add(designer.SelectedImageKey, designer.SelectedImage);
                }
                node.ImageKey = designer.ImageKey;
                node.SelectedImageKey = designer.ImageKey;
                if (isValid)
                {
                    // An empty state key clears any error marker left from an earlier invalid
                    // state.
                    node.StateImageKey = string.Empty;
                }
                else
                {
                    node.StateImageKey = ErrorStateKey;
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Detaches the item from its node and frees its key so the same key can be built again.
        /// </summary>
        private void CleanupItem(TreeNode node, ISessionItem item)
        {
            node.Tag = null;
            _keyMapping.Remove(item.Key);
        }

        /// <summary>
        /// Depth-first over a node's descendants only. The node's own tag and key are left for the
        /// caller to release with CleanupItem.
        /// </summary>
        private void CleanupDescendants(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
            {
                CleanupDescendants(child);
                ISessionItem childItem = child.Tag as ISessionItem;
                if (childItem != null)
                {
                    CleanupItem(child, childItem);
                }
            }
        }

        #endregion Private/Internal Methods

        #region Public Methods

        /// <summary>
        /// The getter returns null when nothing is selected. The setter throws KeyNotFoundException
        /// for an unmapped key and selects through SelectNode, so it can be called off the UI
        /// thread.
        /// </summary>
        public ISessionItem SelectedTreeItem
        {
            get
            {
                if (SelectedNode == null)
                {
                    return null;
                }
                return SelectedNode.Tag as ISessionItem;
            }
            set
            {
                if (value == null)
                {
                    SelectedNode = null;
                    return;
                }
                TreeNode node = _keyMapping[value.Key];
                SelectNode(node);
            }
        }

        /// <summary>
        /// The comparison is by reference, so assigning a different object with the same key still
        /// rebuilds the whole tree.
        /// </summary>
        public ISessionItem RootItem
        {
            get { return _rootItem; }
            set
            {
                // Setting the same root again does not rebuild; a changed root clears the previous
                // nodes before the new tree is built.
                if (_rootItem != value)
                {
                    _rootItem = value;
                    this.BuildTree();
                }
            }
        }

        /// <summary>
        /// Also true for a hidden item whose key InsertItem mapped to its parent's node.
        /// </summary>
        public bool IsItem(ISessionItem item)
        {
            return _keyMapping.ContainsKey(item.Key);
        }

        /// <summary>
        /// Returns the tag of the mapped node. For a hidden item mapped to its parent's node this
        /// is the parent's item, not the item the key belongs to.
        /// </summary>
        public ISessionItem FindItem(string key)
        {
            TreeNode node;
            if (_keyMapping.TryGetValue(key, out node))
            {
                return node.Tag as ISessionItem;
            }
            return null;
        }

        /// <summary>
        /// Appends at the end of the parent's nodes; the parent must already be mapped or the
        /// indexer throws. The parent's designer is notified even when child is null or the parent
        /// node itself.
        /// </summary>
        public void AddItem(ISessionItem parent, ISessionItem item)
        {
            TreeNode node = _keyMapping[parent.Key];
            TreeNode child = BuildItem(item, node);
            if (child != null && child != node)
            {
                this.SuspendLayout();
                node.Nodes.Add(child);
                this.ResumeLayout(false);
            }
            ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(parent);
            if (designer != null)
            {
                designer.ChildAdded(node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, child as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
            }
        }

        /// <summary>
        /// Unknown keys are ignored. If the mapped node is the item's own node, the node is
        /// detached and its whole subtree released. Otherwise the key points at another item's
        /// node, so only the key is dropped and a composite's children are removed one by one,
        /// leaving the shared node in place.
        /// </summary>
        public void RemoveItem(ISessionItem item)
        {
            if (!_keyMapping.ContainsKey(item.Key))
            {
                return;
            }
            TreeNode node = _keyMapping[item.Key];
            if (((ISessionItem)node.Tag).Key == item.Key)
            {
                this.SuspendLayout();
                node.Remove();
                this.ResumeLayout();
                // Cleanup runs after detaching; the removed subtree still holds its child nodes,
                // so they can be walked.
                CleanupDescendants(node);
                CleanupItem(node, item);
            }
            else
            {
                _keyMapping.Remove(item.Key);

                ICompositeTreeItem compositeItem = item as ICompositeTreeItem;
                if (compositeItem != null)
                {
                    foreach (ISessionItem subItem in compositeItem.Children)
                    {
                        this.RemoveItem(subItem);
                    }
                }
            }
        }

        public bool IsEditingItem
        {
            get
            {
                return SelectedNode != null && SelectedNode.IsEditing;
            }
        }

        private delegate void InternalInsertItemDelegate(ISessionItem parent, ISessionItem item, int index);

        /// <summary>
        /// Called off the control's thread, it queues itself with BeginInvoke and returns before
        /// the insert has happened. The parent must be mapped. A scanned document takes a fast path
        /// that gives no ChildAdded notification.
        /// </summary>
        public void InsertItem(ISessionItem parent, ISessionItem item, int index)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InternalInsertItemDelegate(InsertItem), parent, item, index);
                return;
            }
            TreeNode parentNode = _keyMapping[parent.Key];
            if (item.ItemType == SessionItemType.ScannedDocument)
            {
                //this is a faster way to add scanned documents
                TreeNode docNode = FastBuildDocument(item);
                this.SuspendLayout();
                // While scanning, documents are appended at the end whatever index was given.
                if (BPManager.IsScanning)
                {
                    parentNode.Nodes.Add(docNode);
                }
                else
                {
                    parentNode.Nodes.Insert(index, docNode);
                }
                this.ResumeLayout();
                return;
            }
            // index must be between 0 and the parent's node count for Insert to succeed.
            TreeNode node = BuildItem(item, parentNode);
            if (node != null && parentNode != node)
            {
                parentNode.Nodes.Insert(index, node);
            }
            else if (node != null)
            {
                // A hidden item with shown children returns parentNode and was never registered by
                // BuildTreeNode, so its key is mapped to the parent node here. Its children were
                // appended after the parent's existing nodes, not at index.
                _keyMapping.Add(item.Key, parentNode);
            }
            ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(parent);
            if (designer != null)
            {
                designer.ChildAdded(parentNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
            }
        }

        /// <summary>
        /// Moves the existing node object, so the key map needs no change. The item must have a
        /// parent node. Because the node is removed before Insert, index counts positions without
        /// the moved node when the parent is unchanged. The old parent's designer hears
        /// ChildRemoved before the move and the new parent's designer hears ChildAdded after it.
        /// </summary>
        public void MoveItem(ISessionItem item, ISessionItem newParent, int index)
        {
            TreeNode node = _keyMapping[item.Key];
            TreeNode oldParentNode = node.Parent;
            TreeNode newParentNode = _keyMapping[newParent.Key];

            ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(oldParentNode.Tag as ISessionItem);
            if (designer != null)
            {
                designer.ChildRemoved(oldParentNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
            }
            this.SuspendLayout();
            oldParentNode.Nodes.Remove(node);
            newParentNode.Nodes.Insert(index, node);
            this.ResumeLayout();
            designer = BPItemDesigner.CreateItemDesigner(newParent);
            if (designer != null)
            {
                designer.ChildAdded(newParentNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
            }
        }

        /// <summary>
        /// The designer is created before Application.DoEvents pumps pending messages. AfterSelect
        /// subscribers run through base.OnAfterSelect before the designer processes the action.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(e.Node.Tag as ISessionItem);
            Application.DoEvents();
            this.SuspendSelectionDraw = false;
            base.OnAfterSelect(e);
            if (designer != null)
            {
                designer.ProcessTreeViewAction(e.Node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, e.Action);
            }
        }

        /// <summary>
        /// Collapsing the selected node reselects its item through BPManager.
        /// </summary>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            if (SelectedNode == e.Node)
            {
                BPManager.SelectItem(e.Node.Tag as ISessionItem);
            }
            base.OnAfterCollapse(e);
        }

        public bool SuspendSelectionDraw
        {
            get { return _suspendSelectionDraw; }
            set { _suspendSelectionDraw = value; }
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
        }

        /// <summary>
        /// The current item designer from BPManager gets the first chance at every dialog key. F2
        /// then turns on label editing for the selected node; OnAfterLabelEdit turns it off again.
        /// Errors are reported and the key falls through to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            ITreeNodeDesigner designer = BPManager.Instance.CurrentItemDesigner;
            if (designer != null && this.SelectedNode != null &&
                designer.ProcessTreeNodeKey(this.SelectedNode as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode, keyData))
            {
                return true;
            }

            try
            {
                if (keyData == Keys.F2 && this.SelectedNode != null)
                {
                    this.LabelEdit = true;
                    this.SelectedNode.BeginEdit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Only right-button releases over a node are routed, to the designer of the node under the
        /// cursor, which need not be the selected node.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = this.GetNodeAt(e.X, e.Y);
                if (node != null)
                {
                    ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(node.Tag as ISessionItem);
                    if (designer != null)
                    {
                        designer.ProcessTreeViewMouseUp(this, e.Button, e.X, e.Y);
                    }
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Refreshes text, image and error state in place. For a hidden item mapped to its parent's
        /// node, the parent's node is refreshed with this item's designer.
        /// </summary>
        public void Update(ISessionItem item)
        {
            if (_keyMapping.ContainsKey(item.Key))
            {
                TreeNode node = _keyMapping[item.Key];
                // Items without a designer keep their node as it was built.
                BPItemDesigner designer = BPItemDesigner.CreateItemDesigner(item);
                if (designer != null)
                {
                    ITreeNodeDesigner nodeDesigner = designer;
                    nodeDesigner.UpdateNode(node as Obnevio.BatchProcessor.ComponentModel.Design.ITreeNode);
                    ProcessNodeImage(designer, node, designer.IsItemValid);
                }
            }
        }

        /// <summary>
        /// The edit is always cancelled, so the tree never applies the typed text itself. A
        /// changed, non-null label goes to the item's designer through RenameNode. Pressing Escape
        /// gives a null label, and nothing is renamed.
        /// </summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            e.CancelEdit = true;
            base.OnAfterLabelEdit(e);
            this.LabelEdit = false;
            ISessionItem item = e.Node.Tag as ISessionItem;
            if (e.Label != null && e.Node.Text != e.Label)
            {
                ITreeNodeDesigner designer = BPItemDesigner.CreateItemDesigner(item);
                if (designer != null)
                {
                    designer.RenameNode(e.Label);
                }
            }
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Replaces the item's node with one built from newItem at the same position and keeps the
        /// selection on it. Unmapped items and top-level nodes, which have no parent, are left
        /// unchanged.
        /// </summary>
        internal void ChangeItem(ISessionItem item, ISessionItem newItem)
        {
            if (_keyMapping.ContainsKey(item.Key))
            {
                TreeNode oldNode = _keyMapping[item.Key];
                TreeNode parentNode = oldNode.Parent;
                bool isSelected = oldNode.IsSelected;
                if (parentNode != null)
                {
                    int index = oldNode.Index;
                    // The old node's keys are released first so the new item may reuse them; a
                    // hidden new item has no node of its own, so the old node is removed.
                    CleanupDescendants(oldNode);
                    CleanupItem(oldNode, item);
                    TreeNode newNode = BuildItem(newItem, parentNode);
                    if (newNode != null && newNode != parentNode)
                    {
                        // Assigning by index swaps the node in place, so siblings keep their
                        // order.
                        parentNode.Nodes[index] = newNode;
                    }
                    else
                    {
                        parentNode.Nodes.RemoveAt(index);
                    }
                    if (isSelected)
                    {
                        // If newItem is hidden, newNode is the parent node or null, so the
                        // selection moves to the parent or is cleared.
                        this.SelectedNode = newNode;
                    }
                }
            }
        }

        #endregion Internal Methods

        private delegate void InternalSelectNodeDelegate(TreeNode node);

        /// <summary>
        /// Marshals to the control's thread with BeginInvoke when needed, so the selection may
        /// apply after the call returns.
        /// </summary>
        private void SelectNode(TreeNode node)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InternalSelectNodeDelegate(SelectNode), node);
                return;
            }
            SelectedNode = node;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // components owns both ImageLists, which are disposed with it.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Image lists and layout come from the control's resources. sessionImageList is attached
        /// as ImageList, which draws node images, and stateImageList as StateImageList, which draws
        /// error markers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SessionTree));
            this.sessionImageList = new ImageList(this.components);
            this.stateImageList = new ImageList(this.components);
            this.SuspendLayout();
            //
            // sessionImageList
            //
            this.sessionImageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.sessionImageList, "sessionImageList");
            this.sessionImageList.TransparentColor = Color.Transparent;
            //
            // stateImageList
            //
            this.stateImageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.stateImageList, "stateImageList");
            this.stateImageList.TransparentColor = Color.Transparent;
            //
            // SessionTree
            //
            this.HideSelection = false;
            resources.ApplyResources(this, "$this");
            this.ImageList = this.sessionImageList;
            this.ItemHeight = 17;
            this.Font = new Font("Segoe UI", 9F);
            this.LineColor = Color.Black;
            this.StateImageList = this.stateImageList;
            this.ResumeLayout(false);
        }
    }
}
