// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): the list view a scope node shows in the result pane,
// its columns, selection and callbacks. Written from the Agent console snap-in's use; MMC is not served.
using System;
using System.Collections;

namespace Microsoft.ManagementConsole
{
    /// <summary>Describes a view a scope node offers: its title and the class the console creates.</summary>
    public abstract class ViewDescription
    {
        internal ViewDescription()
        {
        }

        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
    }

    public sealed class MmcListViewDescription : ViewDescription
    {
        public MmcListViewOptions Options { get; set; }
    }

    [Flags]
    public enum MmcListViewOptions
    {
        None = 0,
        SingleSelect = 1,
        ExcludeScopeNodes = 2,
        ShowScopeNodes = 4,
        UseCustomSorting = 16
    }

    public enum MmcListViewMode
    {
        Report = 0,
        List = 1,
        LargeIcon = 2,
        SmallIcon = 3
    }

    public enum MmcListViewColumnFormat
    {
        Left,
        Right,
        Center
    }

    /// <summary>Compares result nodes by the column last given to SetColumnIndex.</summary>
    public interface IResultNodeComparer : IComparer
    {
        void SetColumnIndex(int index);
    }

    public class MmcListViewColumn
    {
        private string title;
        private int width;
        private bool visible = true;
        internal MmcListViewColumnCollection Owner;

        public MmcListViewColumn()
            : this(string.Empty)
        {
        }

        public MmcListViewColumn(string title)
            : this(title, 100)
        {
        }

        public MmcListViewColumn(string title, int width)
            : this(title, width, MmcListViewColumnFormat.Left, true)
        {
        }

        public MmcListViewColumn(string title, int width, MmcListViewColumnFormat format, bool visible)
        {
            this.title = title;
            this.width = width;
            this.Format = format;
            this.visible = visible;
        }

        public MmcListViewColumnFormat Format { get; private set; }

        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.OnChanged();
            }
        }

        public bool Visible
        {
            get { return this.visible; }
            set
            {
                this.visible = value;
                this.OnChanged();
            }
        }

        public int Width
        {
            get { return this.width; }
        }

        public void SetWidth(int width)
        {
            this.width = width;
            this.OnChanged();
        }

        private void OnChanged()
        {
            if (this.Owner != null)
                this.Owner.OnChanged();
        }
    }

    /// <summary>What is selected in a list view, and the actions and verbs offered for it.</summary>
    public sealed class SelectionData
    {
        private readonly ActionsPaneItemCollection actionsPaneItems = new ActionsPaneItemCollection();

        internal SelectionData()
        {
        }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return this.actionsPaneItems; }
        }

        public StandardVerbs EnabledStandardVerbs { get; set; }

        public object SelectionObject { get; private set; }

        public bool MultipleSelection { get; private set; }

        public string DisplayName { get; private set; }

        public string HelpTopic { get; private set; }

        /// <summary>Records what is selected; the actions and verbs set before stay in effect.</summary>
        public void Update(object selectionObject, bool multipleSelection)
        {
            this.Update(selectionObject, multipleSelection, null, null);
        }

        public void Update(object selectionObject, bool multipleSelection, string displayName, string helpTopic)
        {
            this.SelectionObject = selectionObject;
            this.MultipleSelection = multipleSelection;
            this.DisplayName = displayName;
            this.HelpTopic = helpTopic;
        }

        /// <summary>Clears the selection, its actions and its verbs.</summary>
        public void Clear()
        {
            this.SelectionObject = null;
            this.MultipleSelection = false;
            this.actionsPaneItems.Clear();
            this.EnabledStandardVerbs = StandardVerbs.None;
        }
    }

    /// <summary>
    /// A list of result nodes in columns, shown in the result pane while its scope node is selected. The console
    /// creates it from the node's MmcListViewDescription and calls OnInitialize once, then OnShow/OnHide.
    /// </summary>
    public class MmcListView
    {
        private readonly MmcListViewColumnCollection columns = new MmcListViewColumnCollection();
        private readonly ResultNodeCollection resultNodes = new ResultNodeCollection();
        private readonly ActionsPaneItemCollection actionsPaneItems = new ActionsPaneItemCollection();
        private readonly SelectionData selectionData = new SelectionData();
        private NodeSubsetCollection selectedNodes = new NodeSubsetCollection(new Node[0]);
        private MmcListViewMode mode = MmcListViewMode.Report;

        public MmcListView()
        {
            this.columns.Add(new MmcListViewColumn("Name", 150));
        }

        internal event EventHandler Changed;

        public ScopeNode ScopeNode { get; internal set; }

        internal MmcListViewDescription Description { get; set; }

        public MmcListViewColumnCollection Columns
        {
            get { return this.columns; }
        }

        public ResultNodeCollection ResultNodes
        {
            get { return this.resultNodes; }
        }

        public NodeSubsetCollection SelectedNodes
        {
            get { return this.selectedNodes; }
        }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return this.actionsPaneItems; }
        }

        public SelectionData SelectionData
        {
            get { return this.selectionData; }
        }

        public MmcListViewMode Mode
        {
            get { return this.mode; }
            set
            {
                this.mode = value;
                if (this.Changed != null)
                    this.Changed(this, EventArgs.Empty);
            }
        }

        public IResultNodeComparer Sorter { get; set; }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncAction(SyncAction action, SyncStatus status)
        {
        }

        protected virtual void OnSelectionAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncSelectionAction(SyncAction action, SyncStatus status)
        {
        }

        protected virtual void OnModeAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncModeAction(SyncAction action, SyncStatus status)
        {
        }

        protected virtual void OnDelete(SyncStatus status)
        {
        }

        protected virtual void OnSelectionChanged(SyncStatus status)
        {
        }

        /// <summary>Called after the console sorted the result nodes by a column.</summary>
        protected virtual void OnSortCompleted(int columnIndex, bool descending)
        {
        }

        internal void DoInitialize(AsyncStatus status) { this.OnInitialize(status); }
        internal void DoShow() { this.OnShow(); }
        internal void DoHide() { this.OnHide(); }
        internal void DoAction(Action action, AsyncStatus status) { this.OnAction(action, status); }
        internal void DoSyncAction(SyncAction action, SyncStatus status) { this.OnSyncAction(action, status); }
        internal void DoSelectionAction(Action action, AsyncStatus status) { this.OnSelectionAction(action, status); }
        internal void DoSyncSelectionAction(SyncAction action, SyncStatus status) { this.OnSyncSelectionAction(action, status); }
        internal void DoDelete(SyncStatus status) { this.OnDelete(status); }
        internal void DoSortCompleted(int columnIndex, bool descending) { this.OnSortCompleted(columnIndex, descending); }

        internal void DoSelectionChanged(Node[] selected, SyncStatus status)
        {
            this.selectedNodes = new NodeSubsetCollection(selected);
            this.OnSelectionChanged(status);
        }
    }
}
