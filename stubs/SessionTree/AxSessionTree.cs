// Stand-in for the native ActiveX session-tree control (AxSessionTreeLib.AxSessionTree), which only runs on Windows:
// a plain WinForms TreeView keyed by item key, with images by key, in-place rename and the events Obnevio.BatchProcessor.UI handles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AxSessionTreeLib
{
    public class _DSessionTreeEvents_SelectionChangedEvent
    {
        public string itemKey;
        public int action;
        public _DSessionTreeEvents_SelectionChangedEvent(string itemKey, int action) { this.itemKey = itemKey; this.action = action; }
    }

    public class _DSessionTreeEvents_ShowContextMenuEvent
    {
        public string itemKey;
        public int leftBound;
        public int topBound;
        public _DSessionTreeEvents_ShowContextMenuEvent(string itemKey, int leftBound, int topBound) { this.itemKey = itemKey; this.leftBound = leftBound; this.topBound = topBound; }
    }

    public class _DSessionTreeEvents_BeforeEditEvent
    {
        public string itemKey;
        public bool pAllow;
        public _DSessionTreeEvents_BeforeEditEvent(string itemKey, bool pAllow) { this.itemKey = itemKey; this.pAllow = pAllow; }
    }

    public class _DSessionTreeEvents_EditItemEvent
    {
        public string itemKey;
        public string newName;
        public bool pApplyChange;
        public _DSessionTreeEvents_EditItemEvent(string itemKey, string newName, bool pApplyChange) { this.itemKey = itemKey; this.newName = newName; this.pApplyChange = pApplyChange; }
    }

    /// <summary>How a node is added: collapsed or expanded (new nodes of this tree start collapsed).</summary>
    public enum RestoreNodeType
    {
        Collapsed = 0,
        Expanded = 1
    }

    /// <summary>What changed the selection: the values the SelectionChanged event's action carries.</summary>
    public enum ChangeAction
    {
        Unknown = (int)TreeViewAction.Unknown,
        ByKeyboard = (int)TreeViewAction.ByKeyboard,
        ByMouse = (int)TreeViewAction.ByMouse
    }

    public delegate void _DSessionTreeEvents_SelectionChangedEventHandler(object sender, _DSessionTreeEvents_SelectionChangedEvent e);

    public delegate void _DSessionTreeEvents_ShowContextMenuEventHandler(object sender, _DSessionTreeEvents_ShowContextMenuEvent e);
    public delegate void _DSessionTreeEvents_BeforeEditEventHandler(object sender, _DSessionTreeEvents_BeforeEditEvent e);
    public delegate void _DSessionTreeEvents_EditItemEventHandler(object sender, _DSessionTreeEvents_EditItemEvent e);

    /// <summary>The session tree: items by key under parents, with node images by key.</summary>
    public class AxSessionTree : TreeView, System.ComponentModel.ISupportInitialize
    {
        // values of SetItemStyle's flags that the tree shows
        private const int DropHilited = 8;
        private const int Bold = 16;
        // ItemAction: 1 expands the item, 2 collapses it
        private const int ExpandAction = 1;
        private const int CollapseAction = 2;

        private readonly Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
        private readonly Dictionary<string, int> styles = new Dictionary<string, int>();

        public event _DSessionTreeEvents_SelectionChangedEventHandler SelectionChanged;
        public event _DSessionTreeEvents_ShowContextMenuEventHandler ShowContextMenu;
        public event _DSessionTreeEvents_BeforeEditEventHandler BeforeEdit;
        public event _DSessionTreeEvents_EditItemEventHandler EditItem;

        public AxSessionTree()
        {
            this.ImageList = new ImageList();
            this.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.HideSelection = false;
            this.LabelEdit = true;
        }

        /// <summary>The saved state of the native control; the stand-in keeps none.</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// Both methods do nothing in this stub, while the wrapper of the native control takes them
        /// from AxHost, where they bracket the designer's setup and EndInit creates the control
        /// once it has a parent.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Adds an image under a key from an icon handle.</summary>
        public void AddImage(string key, IntPtr hIcon, bool system)
        {
            Image image;
            try { image = Icon.FromHandle(hIcon).ToBitmap(); }
            catch (Exception) { image = new Bitmap(16, 16); }
            if (this.ImageList.Images.ContainsKey(key))
                this.ImageList.Images.RemoveByKey(key);
            this.ImageList.Images.Add(key, image);
        }

        public bool IsImage(string key, bool system)
        {
            return key != null && this.ImageList.Images.ContainsKey(key);
        }

        /// <summary>Adds an item at the end of its parent's items (a root item without a parent key).</summary>
        public void AddItem(string text, string key, string parentKey, int nodeType)
        {
            TreeNode node = this.CreateNode(text, key);
            this.ChildrenOf(parentKey).Add(node);
        }

        /// <summary>Inserts an item after another child of the parent, or first when there is none.</summary>
        public void InsertItem(string text, string key, string parentKey, string afterKey, int nodeType)
        {
            TreeNode node = this.CreateNode(text, key);
            TreeNodeCollection children = this.ChildrenOf(parentKey);
            TreeNode after;
            children.Insert(afterKey != null && this.nodes.TryGetValue(afterKey, out after) && after.Parent == this.NodeOf(parentKey) ? after.Index + 1 : 0, node);
        }

        /// <summary>Moves an item (with its children) under a new parent, after the given sibling.</summary>
        public void MoveItem(string key, string parentKey, string afterKey)
        {
            TreeNode node;
            if (!this.nodes.TryGetValue(key, out node))
                return;
            node.Remove();
            TreeNodeCollection children = this.ChildrenOf(parentKey);
            TreeNode after;
            children.Insert(afterKey != null && this.nodes.TryGetValue(afterKey, out after) && after.Parent == this.NodeOf(parentKey) ? after.Index + 1 : 0, node);
        }

        public void DeleteItem(string key)
        {
            TreeNode node;
            if (key == null || !this.nodes.TryGetValue(key, out node))
                return;
            this.Forget(node);
            node.Remove();
        }

        /// <summary>Changes an item's text and images; a null argument leaves that part as it is.</summary>
        public void UpdateItem(string key, string text, string imageKey, string selectedImageKey, string extraImageKey)
        {
            TreeNode node;
            if (!this.nodes.TryGetValue(key, out node))
                return;
            if (text != null)
                node.Text = text;
            if (imageKey != null)
                node.ImageKey = imageKey;
            if (selectedImageKey != null)
                node.SelectedImageKey = selectedImageKey;
        }

        public void ItemAction(string key, int action)
        {
            TreeNode node;
            if (!this.nodes.TryGetValue(key, out node))
                return;
            if (action == ExpandAction)
                node.Expand();
            else if (action == CollapseAction)
                node.Collapse();
        }

        /// <summary>Starts the in-place rename of an item.</summary>
        public void RenameItem(string key)
        {
            TreeNode node;
            if (this.nodes.TryGetValue(key, out node))
                node.BeginEdit();
        }

        /// <summary>Sets the style flags in mask to value; drop highlight and bold are shown.</summary>
        public void SetItemStyle(string key, int value, int mask)
        {
            TreeNode node;
            if (key == null || !this.nodes.TryGetValue(key, out node))
                return;
            int style;
            this.styles.TryGetValue(key, out style);
            style = (style & ~mask) | (value & mask);
            this.styles[key] = style;
            node.BackColor = (style & DropHilited) != 0 ? SystemColors.Highlight : Color.Empty;
            node.ForeColor = (style & DropHilited) != 0 ? SystemColors.HighlightText : Color.Empty;
            node.NodeFont = (style & Bold) != 0 ? new Font(this.Font, FontStyle.Bold) : null;
        }

        /// <summary>Gets the key of the item at a point (client coordinates, else screen coordinates).</summary>
        public string GetKeyAtPoint(int x, int y, bool screen)
        {
            Point point = new Point(x, y);
            if (screen)
                point = this.PointToClient(point);
            TreeNode node = this.GetNodeAt(point);
            return node == null ? null : (string)node.Tag;
        }

        public string SelectedKey
        {
            get { return this.SelectedNode == null ? null : (string)this.SelectedNode.Tag; }
            set
            {
                TreeNode node;
                this.SelectedNode = value != null && this.nodes.TryGetValue(value, out node) ? node : null;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (this.SelectionChanged != null && e.Node != null)
                this.SelectionChanged(this, new _DSessionTreeEvents_SelectionChangedEvent((string)e.Node.Tag, (int)e.Action));
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            _DSessionTreeEvents_BeforeEditEvent args = new _DSessionTreeEvents_BeforeEditEvent((string)e.Node.Tag, true);
            if (this.BeforeEdit != null)
                this.BeforeEdit(this, args);
            e.CancelEdit = !args.pAllow;
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            if (e.Label == null)
                return;
            _DSessionTreeEvents_EditItemEvent args = new _DSessionTreeEvents_EditItemEvent((string)e.Node.Tag, e.Label, true);
            if (this.EditItem != null)
                this.EditItem(this, args);
            e.CancelEdit = !args.pApplyChange;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            TreeNode node = this.GetNodeAt(e.Location);
            if (node == null)
                return;
            this.SelectedNode = node;
            if (this.ShowContextMenu != null)
                this.ShowContextMenu(this, new _DSessionTreeEvents_ShowContextMenuEvent((string)node.Tag, e.X, e.Y));
        }

        private TreeNode CreateNode(string text, string key)
        {
            this.DeleteItem(key);
            TreeNode node = new TreeNode(text);
            node.Tag = key;
            this.nodes[key] = node;
            return node;
        }

        private TreeNode NodeOf(string key)
        {
            TreeNode node;
            return key != null && this.nodes.TryGetValue(key, out node) ? node : null;
        }

        private TreeNodeCollection ChildrenOf(string parentKey)
        {
            TreeNode parent = this.NodeOf(parentKey);
            return parent == null ? this.Nodes : parent.Nodes;
        }

        private void Forget(TreeNode node)
        {
            this.nodes.Remove((string)node.Tag);
            this.styles.Remove((string)node.Tag);
            foreach (TreeNode child in node.Nodes)
                this.Forget(child);
        }
    }
}

namespace AxSessionTree81Lib
{
    /// <summary>The 8.1 interop names the same control.</summary>
    public class AxSessionTree : AxSessionTreeLib.AxSessionTree
    {
    }
}
