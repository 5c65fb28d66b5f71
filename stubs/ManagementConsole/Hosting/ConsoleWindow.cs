// The smallest host that plays mmc.exe's part for a snap-in built on the Microsoft.ManagementConsole stand-in:
// a WinForms window with the console tree, the result pane (the selected node's list view) and the actions pane.
// It creates nothing of its own: it calls the snap-in's initialization, expands and selects its nodes, creates
// and shows their views, passes selection, sorting and actions back to them, and shuts the snap-in down.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Internal;

namespace Microsoft.ManagementConsole.Hosting
{
    /// <summary>
    /// Every snap-in callback runs on this window's UI thread, unlike MMC, which runs a snap-in's
    /// callbacks on a separate snap-in thread.
    /// </summary>
    public class ConsoleWindow : Form, ISnapInPlatform
    {
        private enum Target
        {
            Node,
            View,
            Selection
        }

        private readonly SnapIn snapIn;
        private readonly TreeView scopeTree = new TreeView();
        private readonly ListView resultList = new ListView();
        private readonly FlowLayoutPanel actionsPane = new FlowLayoutPanel();
        private readonly Dictionary<ScopeNode, TreeNode> treeNodes = new Dictionary<ScopeNode, TreeNode>();
        private readonly HashSet<ScopeNode> hookedNodes = new HashSet<ScopeNode>();
        private readonly Dictionary<ScopeNode, MmcListView> views = new Dictionary<ScopeNode, MmcListView>();
        private readonly List<int> shownColumns = new List<int>();
        private ScopeNode currentNode;
        private MmcListView currentView;
        private bool updating;
        private bool refreshPending;
        private int sortColumn = -1;
        private bool sortDescending;

        /// <summary>Creates the console window for the snap-in and calls the snap-in's initialization.</summary>
        public ConsoleWindow(SnapIn snapIn)
        {
            this.snapIn = snapIn;
            object[] settings = snapIn.GetType().GetCustomAttributes(typeof(SnapInSettingsAttribute), true);
            this.Text = settings.Length > 0 && ((SnapInSettingsAttribute)settings[0]).DisplayName != null
                ? ((SnapInSettingsAttribute)settings[0]).DisplayName : snapIn.GetType().Name;
            this.Size = new Size(960, 600);

            SplitContainer outer = new SplitContainer();
            outer.Dock = DockStyle.Fill;
            SplitContainer inner = new SplitContainer();
            inner.Dock = DockStyle.Fill;
            inner.FixedPanel = FixedPanel.Panel2;
            this.scopeTree.Dock = DockStyle.Fill;
            this.scopeTree.HideSelection = false;
            this.resultList.Dock = DockStyle.Fill;
            this.resultList.View = System.Windows.Forms.View.Details;
            this.resultList.FullRowSelect = true;
            this.resultList.HideSelection = false;
            this.actionsPane.Dock = DockStyle.Fill;
            this.actionsPane.FlowDirection = FlowDirection.TopDown;
            this.actionsPane.WrapContents = false;
            this.actionsPane.AutoScroll = true;
            outer.Panel1.Controls.Add(this.scopeTree);
            inner.Panel1.Controls.Add(this.resultList);
            inner.Panel2.Controls.Add(this.actionsPane);
            outer.Panel2.Controls.Add(inner);
            this.Controls.Add(outer);
            // the tree takes 220 pixels and the actions pane 200, once the window has its size
            this.Load += (sender, e) =>
            {
                outer.SplitterDistance = 220;
                inner.SplitterDistance = Math.Max(0, inner.Width - 200);
            };

            snapIn.HostWindow = this;
            snapIn.SnapInPlatform = this;
            this.scopeTree.ImageList = snapIn.SmallImages.ToImageList(16);
            this.resultList.SmallImageList = this.scopeTree.ImageList;
            this.resultList.LargeImageList = snapIn.LargeImages.ToImageList(32);

            this.scopeTree.BeforeExpand += (sender, e) => this.EnsureExpanded((ScopeNode)e.Node.Tag);
            this.scopeTree.AfterSelect += (sender, e) =>
            {
                if (!this.updating)
                    this.ShowNode((ScopeNode)e.Node.Tag);
            };
            this.resultList.SelectedIndexChanged += (sender, e) => this.ResultList_SelectionChanged();
            this.resultList.ColumnClick += (sender, e) => this.Sort(this.shownColumns[e.Column]);
            this.resultList.DoubleClick += (sender, e) =>
            {
                if (this.resultList.SelectedItems.Count == 1 && this.resultList.SelectedItems[0].Tag is ScopeNode)
                    this.ShowNode((ScopeNode)this.resultList.SelectedItems[0].Tag);
            };

            this.Call(() => snapIn.DoInitialize());
            if (snapIn.RootNode != null)
                this.scopeTree.Nodes.Add(this.CreateTreeNode(snapIn.RootNode));
        }

        /// <summary>Runs the snap-in in a console window until the window closes.</summary>
        public static void Run(SnapIn snapIn)
        {
            Application.Run(new ConsoleWindow(snapIn));
        }

        public SnapIn SnapIn
        {
            get { return this.snapIn; }
        }

        /// <summary>Gets the list view shown in the result pane, if the selected node has one.</summary>
        public MmcListView CurrentView
        {
            get { return this.currentView; }
        }

        void ISnapInPlatform.ProcessCommand(Command command)
        {
            if (command is EndModalLoopConsoleDialogCommand)
                this.snapIn.Console.EndModalLoop();
        }

        /// <summary>Calls a snap-in callback; an exception it throws is shown as the console shows it.</summary>
        private void Call(System.Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Console tree

        private TreeNode CreateTreeNode(ScopeNode node)
        {
            TreeNode treeNode = new TreeNode(node.DisplayName);
            treeNode.Tag = node;
            treeNode.ImageIndex = node.ImageIndex;
            treeNode.SelectedImageIndex = node.SelectedImageIndex;
            this.treeNodes[node] = treeNode;
            if (this.hookedNodes.Add(node))
            {
                node.Changed += (sender, e) => this.Node_Changed(node);
                node.Children.Changed += (sender, e) => this.SyncChildren(node);
            }
            if (node.Expanded || node.HideExpandIcon)
                this.SyncChildren(node);
            else
                treeNode.Nodes.Add(new TreeNode("..."));
            return treeNode;
        }

        private void Node_Changed(ScopeNode node)
        {
            TreeNode treeNode;
            if (this.treeNodes.TryGetValue(node, out treeNode))
            {
                treeNode.Text = node.DisplayName;
                treeNode.ImageIndex = node.ImageIndex;
                treeNode.SelectedImageIndex = node.SelectedImageIndex;
            }
            if (node == this.currentNode)
                this.ScheduleRefresh();
        }

        /// <summary>Shows the node's children in the tree as the node now holds them.</summary>
        private void SyncChildren(ScopeNode node)
        {
            TreeNode treeNode;
            if (!this.treeNodes.TryGetValue(node, out treeNode))
                return;
            bool wasUpdating = this.updating;
            this.updating = true;
            try
            {
                List<TreeNode> children = new List<TreeNode>();
                foreach (ScopeNode child in node.Children)
                {
                    TreeNode childTreeNode;
                    if (!this.treeNodes.TryGetValue(child, out childTreeNode) || childTreeNode.Parent != treeNode && childTreeNode.TreeView != null)
                        childTreeNode = this.CreateTreeNode(child);
                    children.Add(childTreeNode);
                }
                foreach (TreeNode old in treeNode.Nodes.Cast<TreeNode>().ToArray())
                {
                    if (!children.Contains(old))
                        this.Forget(old);
                }
                treeNode.Nodes.Clear();
                treeNode.Nodes.AddRange(children.ToArray());
            }
            finally
            {
                this.updating = wasUpdating;
            }
            if (node == this.currentNode)
                this.ScheduleRefresh();
        }

        private void Forget(TreeNode treeNode)
        {
            ScopeNode node = treeNode.Tag as ScopeNode;
            if (node != null && this.treeNodes.ContainsKey(node) && this.treeNodes[node] == treeNode)
                this.treeNodes.Remove(node);
            foreach (TreeNode child in treeNode.Nodes)
                this.Forget(child);
        }

        /// <summary>Expands the node: the first time, the snap-in's OnExpand adds its children.</summary>
        public void ExpandNode(ScopeNode node)
        {
            this.EnsureExpanded(node);
            TreeNode treeNode;
            if (this.treeNodes.TryGetValue(node, out treeNode) && !treeNode.IsExpanded)
                treeNode.Expand();
        }

        private void EnsureExpanded(ScopeNode node)
        {
            if (node.Expanded)
                return;
            this.Call(() => node.DoExpand(new AsyncStatus()));
            this.SyncChildren(node);
        }

        /// <summary>Selects the node and shows its default view in the result pane; returns the view.</summary>
        public MmcListView ShowNode(ScopeNode node)
        {
            if (this.currentView != null)
            {
                MmcListView hidden = this.currentView;
                this.UnhookView(hidden);
                this.Call(() => hidden.DoHide());
            }
            this.currentNode = node;
            this.currentView = null;
            this.sortColumn = -1;
            if (!node.Expanded)
                this.ExpandNode(node);
            TreeNode treeNode;
            if (this.treeNodes.TryGetValue(node, out treeNode) && this.scopeTree.SelectedNode != treeNode)
            {
                this.updating = true;
                this.scopeTree.SelectedNode = treeNode;
                this.updating = false;
            }

            MmcListViewDescription description = node.ViewDescriptions.Count > 0
                ? node.ViewDescriptions[Math.Max(0, Math.Min(node.ViewDescriptions.DefaultIndex, node.ViewDescriptions.Count - 1))] as MmcListViewDescription
                : null;
            if (description != null && description.ViewType != null)
            {
                MmcListView view;
                if (!this.views.TryGetValue(node, out view))
                {
                    view = (MmcListView)Activator.CreateInstance(description.ViewType, true);
                    view.ScopeNode = node;
                    view.Description = description;
                    this.views[node] = view;
                    this.Call(() => view.DoInitialize(new AsyncStatus()));
                }
                this.currentView = view;
                this.HookView(view);
                this.Call(() => view.DoShow());
            }
            this.RefreshPanes();
            return this.currentView;
        }

        #endregion

        #region Result pane

        private void HookView(MmcListView view)
        {
            view.ResultNodes.Changed += this.View_Changed;
            view.Columns.Changed += this.View_Changed;
            view.ActionsPaneItems.Changed += this.View_Changed;
            view.SelectionData.ActionsPaneItems.Changed += this.View_Changed;
            view.Changed += this.View_Changed;
        }

        private void UnhookView(MmcListView view)
        {
            view.ResultNodes.Changed -= this.View_Changed;
            view.Columns.Changed -= this.View_Changed;
            view.ActionsPaneItems.Changed -= this.View_Changed;
            view.SelectionData.ActionsPaneItems.Changed -= this.View_Changed;
            view.Changed -= this.View_Changed;
        }

        private void View_Changed(object sender, EventArgs e)
        {
            this.ScheduleRefresh();
        }

        /// <summary>Redraws both panes once the current callback is over.</summary>
        private void ScheduleRefresh()
        {
            if (!this.IsHandleCreated)
            {
                this.RefreshPanes();
                return;
            }
            if (this.refreshPending)
                return;
            this.refreshPending = true;
            this.BeginInvoke(new MethodInvoker(() =>
            {
                this.refreshPending = false;
                this.RefreshPanes();
            }));
        }

        private void RefreshPanes()
        {
            // a selected node that left the list is no longer selected
            MmcListView view = this.currentView;
            if (view != null && view.SelectedNodes.Any(n => !(n is ResultNode) || !view.ResultNodes.Contains((ResultNode)n)))
            {
                Node[] still = view.SelectedNodes.Where(n => n is ResultNode && view.ResultNodes.Contains((ResultNode)n)).ToArray();
                this.Call(() => view.DoSelectionChanged(still, new SyncStatus()));
            }
            this.RefreshResultPane();
            this.RefreshActionsPane();
        }

        private static string ColumnText(ResultNode node, int column)
        {
            if (column == 0)
                return node.DisplayName ?? string.Empty;
            return column - 1 < node.SubItemDisplayNames.Count ? node.SubItemDisplayNames[column - 1] ?? string.Empty : string.Empty;
        }

        private void RefreshResultPane()
        {
            this.updating = true;
            this.resultList.BeginUpdate();
            try
            {
                this.resultList.Items.Clear();
                this.resultList.Columns.Clear();
                this.shownColumns.Clear();
                if (this.currentNode == null)
                    return;
                MmcListViewOptions options = this.currentView != null ? this.currentView.Description.Options : MmcListViewOptions.None;
                if (this.currentView == null)
                {
                    this.resultList.Columns.Add("Name", 200);
                    this.shownColumns.Add(0);
                }
                else
                {
                    for (int i = 0; i < this.currentView.Columns.Count; i++)
                    {
                        MmcListViewColumn column = this.currentView.Columns[i];
                        if (!column.Visible)
                            continue;
                        HorizontalAlignment alignment = column.Format == MmcListViewColumnFormat.Right ? HorizontalAlignment.Right
                            : column.Format == MmcListViewColumnFormat.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                        this.resultList.Columns.Add(column.Title, column.Width, alignment);
                        this.shownColumns.Add(i);
                    }
                    switch (this.currentView.Mode)
                    {
                        case MmcListViewMode.LargeIcon: this.resultList.View = System.Windows.Forms.View.LargeIcon; break;
                        case MmcListViewMode.SmallIcon: this.resultList.View = System.Windows.Forms.View.SmallIcon; break;
                        case MmcListViewMode.List: this.resultList.View = System.Windows.Forms.View.List; break;
                        default: this.resultList.View = System.Windows.Forms.View.Details; break;
                    }
                    this.resultList.MultiSelect = (options & MmcListViewOptions.SingleSelect) == 0;
                }
                if ((options & MmcListViewOptions.ExcludeScopeNodes) == 0)
                {
                    foreach (ScopeNode child in this.currentNode.Children)
                    {
                        ListViewItem item = new ListViewItem(child.DisplayName ?? string.Empty, child.ImageIndex);
                        item.Tag = child;
                        this.resultList.Items.Add(item);
                    }
                }
                if (this.currentView != null)
                {
                    foreach (ResultNode node in this.currentView.ResultNodes)
                    {
                        ListViewItem item = new ListViewItem(this.shownColumns.Count > 0 ? ColumnText(node, this.shownColumns[0]) : string.Empty, node.ImageIndex);
                        for (int i = 1; i < this.shownColumns.Count; i++)
                            item.SubItems.Add(ColumnText(node, this.shownColumns[i]));
                        item.Tag = node;
                        item.Selected = this.currentView.SelectedNodes.Contains(node);
                        this.resultList.Items.Add(item);
                    }
                }
            }
            finally
            {
                this.resultList.EndUpdate();
                this.updating = false;
            }
        }

        private void ResultList_SelectionChanged()
        {
            if (this.updating || this.currentView == null)
                return;
            List<Node> selected = new List<Node>();
            foreach (ListViewItem item in this.resultList.SelectedItems)
            {
                if (item.Tag is ResultNode)
                    selected.Add((ResultNode)item.Tag);
            }
            this.SelectResultNodes(selected.ToArray());
        }

        /// <summary>Selects result nodes of the current view and tells the view.</summary>
        public void SelectResultNodes(params Node[] nodes)
        {
            if (this.currentView == null)
                return;
            MmcListView view = this.currentView;
            this.Call(() => view.DoSelectionChanged(nodes, new SyncStatus()));
            this.ScheduleRefresh();
        }

        /// <summary>Sorts the current view's result nodes by a column; a second sort by it reverses the order.</summary>
        public void Sort(int columnIndex)
        {
            if (this.currentView == null)
                return;
            this.sortDescending = columnIndex == this.sortColumn && !this.sortDescending;
            this.sortColumn = columnIndex;
            MmcListView view = this.currentView;
            IComparer comparer;
            if ((view.Description.Options & MmcListViewOptions.UseCustomSorting) != 0 && view.Sorter != null)
            {
                view.Sorter.SetColumnIndex(columnIndex);
                comparer = view.Sorter;
            }
            else
            {
                comparer = Comparer<object>.Create((x, y) => string.Compare(ColumnText((ResultNode)x, columnIndex), ColumnText((ResultNode)y, columnIndex), StringComparison.CurrentCulture));
            }
            IComparer<ResultNode> typed = Comparer<ResultNode>.Create((x, y) => comparer.Compare(x, y));
            ResultNode[] sorted = this.sortDescending
                ? view.ResultNodes.OrderByDescending(n => n, typed).ToArray()
                : view.ResultNodes.OrderBy(n => n, typed).ToArray();
            view.ResultNodes.Reorder(sorted);
            bool descending = this.sortDescending;
            this.Call(() => view.DoSortCompleted(columnIndex, descending));
        }

        #endregion

        #region Actions pane

        private void RefreshActionsPane()
        {
            foreach (Control control in this.actionsPane.Controls.Cast<Control>().ToArray())
                control.Dispose();
            this.actionsPane.Controls.Clear();
            if (this.currentNode == null)
                return;
            ScopeNode node = this.currentNode;
            this.AddHeader(node.DisplayName, 0);
            foreach (ActionsPaneItem item in node.ActionsPaneItems)
                this.AddItem(item, 0);
            if (this.currentView != null)
            {
                foreach (ActionsPaneItem item in this.currentView.ActionsPaneItems)
                    this.AddItem(item, 0);
            }
            if ((node.EnabledStandardVerbs & StandardVerbs.Refresh) != 0)
                this.AddButton("Refresh", null, true, 0, () => this.RunStandardVerb(StandardVerbs.Refresh, false));
            if ((node.EnabledStandardVerbs & StandardVerbs.Delete) != 0)
                this.AddButton("Delete", null, true, 0, () => this.RunStandardVerb(StandardVerbs.Delete, false));

            if (this.currentView != null && this.currentView.SelectedNodes.Count > 0)
            {
                Node first = this.currentView.SelectedNodes[0];
                this.AddHeader(this.currentView.SelectedNodes.Count == 1 ? first.DisplayName : "Selected Items", 0);
                foreach (ActionsPaneItem item in this.currentView.SelectionData.ActionsPaneItems)
                    this.AddItem(item, 0);
                if ((this.currentView.SelectionData.EnabledStandardVerbs & StandardVerbs.Delete) != 0)
                    this.AddButton("Delete", null, true, 0, () => this.RunStandardVerb(StandardVerbs.Delete, true));
            }
        }

        private void AddHeader(string text, int indent)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Font = new Font(this.Font, FontStyle.Bold);
            label.Margin = new Padding(4 + indent, 8, 4, 2);
            this.actionsPane.Controls.Add(label);
        }

        private void AddButton(string text, string description, bool enabled, int indent, System.Action click)
        {
            Button button = new Button();
            button.Text = text;
            button.Enabled = enabled;
            button.FlatStyle = FlatStyle.Flat;
            button.TextAlign = ContentAlignment.MiddleLeft;
            button.Width = 180 - indent;
            button.Margin = new Padding(4 + indent, 1, 4, 1);
            button.Click += (sender, e) => click();
            if (!string.IsNullOrEmpty(description))
                new ToolTip(this.components ?? (this.components = new System.ComponentModel.Container())).SetToolTip(button, description);
            this.actionsPane.Controls.Add(button);
        }

        private System.ComponentModel.IContainer components;

        private void AddItem(ActionsPaneItem item, int indent)
        {
            Action action = item as Action;
            SyncAction syncAction = item as SyncAction;
            ActionGroup group = item as ActionGroup;
            if (action != null)
                this.AddButton(action.DisplayName, action.Description, action.Enabled, indent, () => this.RunAction(action));
            else if (syncAction != null)
                this.AddButton(syncAction.DisplayName, syncAction.Description, syncAction.Enabled, indent, () => this.RunAction(syncAction));
            else if (group != null)
            {
                this.AddHeader(group.DisplayName, indent);
                foreach (ActionsPaneItem child in group.Items)
                    this.AddItem(child, indent + 12);
            }
            else
            {
                Label line = new Label();
                line.BorderStyle = BorderStyle.Fixed3D;
                line.Height = 2;
                line.Width = 180 - indent;
                line.Margin = new Padding(4 + indent, 3, 4, 3);
                this.actionsPane.Controls.Add(line);
            }
        }

        private static bool Holds(ActionsPaneItemCollection items, ActionsPaneItem item)
        {
            foreach (ActionsPaneItem candidate in items)
            {
                if (candidate == item || (candidate is ActionGroup && Holds(((ActionGroup)candidate).Items, item)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs an action of the actions pane: a selection action goes to the view's selection callbacks, a view
        /// action to the view, any other to the selected scope node.
        /// </summary>
        public void RunAction(ActionsPaneItem item)
        {
            MmcListView view = this.currentView;
            ScopeNode node = this.currentNode;
            Target target = view != null && Holds(view.SelectionData.ActionsPaneItems, item) ? Target.Selection
                : view != null && Holds(view.ActionsPaneItems, item) ? Target.View : Target.Node;
            Action action = item as Action;
            SyncAction syncAction = item as SyncAction;
            this.Call(() =>
            {
                switch (target)
                {
                    case Target.Selection:
                        if (action != null) view.DoSelectionAction(action, new AsyncStatus());
                        else if (syncAction != null) view.DoSyncSelectionAction(syncAction, new SyncStatus());
                        break;
                    case Target.View:
                        if (action != null) view.DoAction(action, new AsyncStatus());
                        else if (syncAction != null) view.DoSyncAction(syncAction, new SyncStatus());
                        break;
                    default:
                        if (node == null) break;
                        if (action != null) node.DoAction(action, new AsyncStatus());
                        else if (syncAction != null) node.DoSyncAction(syncAction, new SyncStatus());
                        break;
                }
            });
            this.ScheduleRefresh();
        }

        /// <summary>Runs Refresh or Delete on the selected scope node, or Delete on the view's selection.</summary>
        public void RunStandardVerb(StandardVerbs verb, bool onSelection)
        {
            MmcListView view = this.currentView;
            ScopeNode node = this.currentNode;
            if (node == null)
                return;
            this.Call(() =>
            {
                if (verb == StandardVerbs.Refresh)
                    node.DoRefresh(new AsyncStatus());
                else if (verb == StandardVerbs.Delete && onSelection && view != null)
                    view.DoDelete(new SyncStatus());
                else if (verb == StandardVerbs.Delete)
                    node.DoDelete(new SyncStatus());
            });
            this.ScheduleRefresh();
        }

        #endregion

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (this.currentView != null)
            {
                MmcListView view = this.currentView;
                this.UnhookView(view);
                this.Call(() => view.DoHide());
                this.currentView = null;
            }
            this.Call(() => this.snapIn.DoShutdown(new AsyncStatus()));
            this.snapIn.HostWindow = null;
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
    }
}
