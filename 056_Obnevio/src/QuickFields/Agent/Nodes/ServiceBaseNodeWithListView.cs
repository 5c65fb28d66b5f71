/*
 * Shows a cached list of server items of type T in a Management Console list view under a scope
 * node. RefreshItemsFromServer fills the cache from ServiceHelper for the subclass's ItemCategory,
 * and the nested ListView rebuilds its result nodes from that cache through SetResults, reapplying
 * the last column sort. Node and list view actions are routed by their string tag into
 * OnCommandExecuted, which runs the built-in Delete All, Export and Properties handlers when their
 * Supports flags are set. The listView field stays null until the console initializes the view.
 * Deletion sends items to API.DeleteItems one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.ManagementConsole;
using Action = Microsoft.ManagementConsole.Action;
using GenericTransfer = Obnevio.QuickFields.Agent.Server.GenericTransfer;
using GenericTransferItem = Obnevio.QuickFields.Agent.Server.GenericTransferItem;
using ItemTransferCategory = Obnevio.QuickFields.Agent.Server.ItemTransferCategory;

namespace Obnevio.QuickFields.Agent.Nodes
{
    /// <summary>
    /// Subclasses supply ItemCategory and SetListViewColumns and turn features on through the
    /// Supports properties, all of which default to false.
    /// </summary>
    public abstract class ServiceBaseNodeWithListView<T> : ServiceBaseNode, IListViewContainer
    {
        /// <summary>
        /// These command ids are the Tag values of the actions built by the Create methods, and
        /// they are the case labels OnCommandExecuted switches on.
        /// </summary>
        protected const string DeleteAllCommand = "DeleteAll";
        protected const string ExportCommand = "Export";
        protected const string ViewPropertiesCommand = "Properties";

        /// <summary>
        /// Set only after a load succeeds and cleared by any failed load, so OnExpand reloads from
        /// the server on the first expand and after every failure.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Assigned by the nested ListView in its OnInitialize; until then View is null and
        /// RefreshNodes and RefreshValues do nothing.
        /// </summary>
        private ListView listView = null;
        /// <summary>
        /// Attached in OnExpand and OnListViewShown, and released in OnListViewHidden.
        /// </summary>
        private MmcNativeListView window = null;
        /// <summary>
        /// Each of these flags gates two things: whether the matching action is added to the pane,
        /// and whether its command runs in OnCommandExecuted.
        /// </summary>
        private bool supportsDelete = false;
        private bool supportsDeleteAll = false;
        private bool supportsRefresh = false;
        private bool supportsProperties = false;
        private bool supportsExport = false;
        /// <summary>
        /// The same list instance is cleared and refilled, never replaced, so the reference
        /// returned by GetCachedItems stays current.
        /// </summary>
        List<T> cachedItems = new List<T>();
        /// <summary>
        /// Actions that apply without a selection; OnInitializeListView copies them into the list
        /// view's own actions pane.
        /// </summary>
        List<ActionsPaneItem> nonSelectedActions = new List<ActionsPaneItem>();
        /// <summary>
        /// Set while a double click is being handled so that a second one arriving meanwhile is
        /// dropped.
        /// </summary>
        bool processingDoubleClick = false;
        /// <summary>
        /// Null leaves sorting to the console; otherwise it is installed as the list view's Sorter.
        /// </summary>
        IResultNodeComparer comparer = null;

        #region Constructors

        /// <summary>
        /// Registers a single view description of the nested ListView type at index 0, which the
        /// other constructors cast and modify; ExcludeScopeNodes keeps child scope nodes out of the
        /// list.
        /// </summary>
        public ServiceBaseNodeWithListView(string serverName, string listViewDisplayName, Guid guid, bool hideExpand)
            : base(serverName, guid, hideExpand)
        {
            MmcListViewDescription listViewDescription = new MmcListViewDescription();
            listViewDescription.DisplayName = listViewDisplayName;
            listViewDescription.ViewType = typeof(ListView);
            listViewDescription.Options = MmcListViewOptions.ExcludeScopeNodes;
            ViewDescriptions.Add(listViewDescription);
            ViewDescriptions.DefaultIndex = 0;
            window = new MmcNativeListView(this, serverName);
        }

        /// <summary>
        /// UseCustomSorting is added only when a comparer is given, matching the null check in
        /// OnInitializeListView.
        /// </summary>
        public ServiceBaseNodeWithListView(string serverName, string listViewDisplayName, Guid nodeId, bool hideExpand,
            IResultNodeComparer comparer) :
            this(serverName, listViewDisplayName, nodeId, hideExpand)
        {
            if (comparer != null)
            {
                ((MmcListViewDescription)ViewDescriptions[0]).Options |= MmcListViewOptions.UseCustomSorting;
            }
            this.comparer = comparer;
        }

        /// <summary>
        /// SingleSelect is added on top of whatever options the chained constructors already set.
        /// </summary>
        public ServiceBaseNodeWithListView(string serverName, string listViewDisplayName, Guid nodeId, bool hideExpand,
            IResultNodeComparer comparer, bool singleSelect) :
            this(serverName, listViewDisplayName, nodeId, hideExpand, comparer)
        {
            if (singleSelect)
            {
                ((MmcListViewDescription)ViewDescriptions[0]).Options |= MmcListViewOptions.SingleSelect;
            }
        }

        #endregion Constructors

        #region Accessors

        /// <summary>
        /// The category sent to ServiceHelper.GetItems and API.DeleteItems.
        /// </summary>
        protected abstract ItemTransferCategory ItemCategory
        {
            get;
        }

        public MmcListView View
        {
            get
            {
                return listView;
            }
        }

        protected List<T> CachedItems
        {
            get
            {
                return cachedItems;
            }
        }

        protected bool SupportsDelete
        {
            get
            {
                return supportsDelete;
            }
            set
            {
                supportsDelete = value;
            }
        }

        protected bool SupportsExport
        {
            get
            {
                return supportsExport;
            }
            set
            {
                supportsExport = value;
            }
        }

        protected bool SupportsDeleteAll
        {
            get
            {
                return supportsDeleteAll;
            }
            set
            {
                supportsDeleteAll = value;
            }
        }

        /// <summary>
        /// Besides storing the flag, the setter toggles only the Refresh bit of
        /// EnabledStandardVerbs: true ORs it in, and false clears it with &amp; ~ while leaving
        /// Delete and the other bits as they are.
        /// </summary>
        protected bool SupportsRefresh
        {
            get
            {
                return supportsRefresh;
            }
            set
            {
                supportsRefresh = value;
                if (value)
                {
                    EnabledStandardVerbs |= StandardVerbs.Refresh;
                }
                else
                {
                    EnabledStandardVerbs &= ~StandardVerbs.Refresh;
                }
            }
        }

        protected bool SupportsProperties
        {
            get
            {
                return supportsProperties;
            }
            set
            {
                supportsProperties = value;
            }
        }

        #endregion Accessors

        #region Methods

        /// <summary>
        /// Called from ListView.OnInitialize after the list view is registered with this node and
        /// before the base initialization.
        /// </summary>
        protected abstract void SetListViewColumns(MmcListView listView);

        /// <summary>
        /// The cache is cleared before the fetch, so a failed fetch leaves it empty. A
        /// ProtocolException is wrapped through ER with code 302, and any other exception is stored
        /// as is. This method does not touch the view, so callers follow it with RefreshNodes.
        /// </summary>
        public override void RefreshItemsFromServer(Status status)
        {
            try
            {
                LoadingError = string.Empty;
                LoadingException = null;
                CachedItems.Clear();
                CachedItems.AddRange(ServiceHelper.GetItems<T>(API, ItemCategory, status));
                initialized = true;
            }
            catch (ProtocolException exProtocol)
            {
                initialized = false;
                LoadingException = ER.NewInvalidOperationException(302, exProtocol);

                LoadingError = LoadingException.Message;
            }
            catch (Exception ex)
            {
                initialized = false;
                LoadingError = ex.Message;
                LoadingException = ex;
            }
        }

        /// <summary>
        /// Same loading and error handling as the override, except that filter1 and filter2 are
        /// passed to ServiceHelper.GetItems.
        /// </summary>
        public void RefreshItemsFromServer(Status status, string filter1, object filter2)
        {
            try
            {
                LoadingError = string.Empty;
                LoadingException = null;
                CachedItems.Clear();
                CachedItems.AddRange(ServiceHelper.GetItems<T>(API, ItemCategory, filter1, filter2, status));
                initialized = true;
            }
            catch (ProtocolException exProtocol)
            {
                initialized = false;
                LoadingException = ER.NewInvalidOperationException(302, exProtocol);

                LoadingError = LoadingException.Message;
            }
            catch (Exception ex)
            {
                initialized = false;
                LoadingError = ex.Message;
                LoadingException = ex;
            }
        }

        /// <summary>
        /// Marshals the double click onto the snap-in's thread with BeginInvoke, passing the View
        /// that exists at the time of the call.
        /// </summary>
        void IListViewContainer.NotifyListViewDoubleClick()
        {
            SnapIn.BeginInvoke(new ListViewInvokeCallback(NotifyListViewDoubleClickPrivate), new object[] { View });
        }

        private delegate void ListViewInvokeCallback(MmcListView listView);

        /// <summary>
        /// Returns the live cache rather than a copy; ListView.RefreshValues reads it.
        /// </summary>
        internal List<T> GetCachedItems()
        {
            return cachedItems;
        }

        /// <summary>
        /// The flag is reset in finally, so an exception shown in the dialog does not block later
        /// double clicks.
        /// </summary>
        private void NotifyListViewDoubleClickPrivate(MmcListView listview)
        {
            if (!processingDoubleClick)
            {
                processingDoubleClick = true;
                try
                {
                    OnListViewDoubleClick(listview);
                }
                catch (Exception ex)
                {
                    ShowErrorDialog(ex);
                }
                finally
                {
                    processingDoubleClick = false;
                }
            }
        }

        protected internal virtual void OnListViewDoubleClick(MmcListView listview)
        {
        }

        /// <summary>
        /// The action appears on the node's pane at once. OnInitializeListView later clears the
        /// node's pane and replays the remembered actions into the list view's pane.
        /// </summary>
        protected void AddNonSelectedCommand(ActionsPaneItem action)
        {
            nonSelectedActions.Add(action);
            ActionsPaneItems.Add(action);
        }

        /// <summary>
        /// The SyncAction has no image (-1) and uses actionId as its tag, so OnSyncAction or
        /// OnListViewSyncAction hands it to OnCommandExecuted under that id.
        /// </summary>
        protected void AddNonSelectedSyncCommand(string name, string description, string actionId)
        {
            SyncAction buildGraph = new SyncAction(name, description, -1, actionId);
            AddNonSelectedCommand(buildGraph);
        }

        /// <summary>
        /// Hook for filling in a node's text and columns; the base does nothing.
        /// </summary>
        protected virtual void SetResultNode(T item, ResultNode node)
        {
        }

        /// <summary>
        /// Null items are skipped. Each remaining item gets one ResultNode whose Tag is the item
        /// itself, which GetItemFromNode relies on to cast it back. Overrides must add only
        /// ResultNode instances, because RefreshValues converts the list to a ResultNode array.
        /// </summary>
        protected virtual void SetResults(T item, IList nodes)
        {
            if (item != null)
            {
                ResultNode node = new ResultNode();
                node.Tag = item;
                node.ImageIndex = ImageIndex;
                SetResultNode(item, node);
                nodes.Add(node);
            }
        }

        /// <summary>
        /// ListView.Refresh just calls RefreshValues, so both helpers rebuild the rows from the
        /// cache.
        /// </summary>
        protected void RefreshNodes()
        {
            if (listView != null)
            {
                listView.Refresh();
            }
        }

        protected void RefreshValues()
        {
            if (listView != null)
            {
                listView.RefreshValues();
            }
        }

        /// <summary>
        /// The reload runs only when SupportsRefresh is set. On a load error the dialog is shown
        /// and the rows are not rebuilt. base.OnRefresh runs in either case.
        /// </summary>
        protected override void OnRefresh(AsyncStatus status)
        {
            try
            {
                if (SupportsRefresh)
                {
                    RefreshItemsFromServer(status);
                    if (HasLoadingException)
                    {
                        ShowErrorDialog(LoadingException);
                    }
                    else
                    {
                        RefreshNodes();
                    }
                }
                base.OnRefresh(status);
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }

        /// <summary>
        /// Same steps as OnRefresh but without the SupportsRefresh check and without calling a base
        /// method.
        /// </summary>
        protected virtual void RefreshAll(Status status)
        {
            try
            {
                RefreshItemsFromServer(status);
                if (HasLoadingException)
                {
                    ShowErrorDialog(LoadingException);
                }
                else
                {
                    RefreshNodes();
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }

        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            base.OnAddPropertyPages(propertyPageCollection);
        }

        protected override void OnDelete(SyncStatus status)
        {
            if (SupportsDelete)
            {
                DeleteSelectedNodes();
            }
            base.OnDelete(status);
        }

        /// <summary>
        /// Copies the selection first, so DeleteItemsInNodes removes nodes from ResultNodes without
        /// walking the live selection collection.
        /// </summary>
        protected virtual void DeleteSelectedNodes()
        {
            List<ResultNode> nodes = new List<ResultNode>();
            foreach (ResultNode node in listView.SelectedNodes)
            {
                nodes.Add(node);
            }
            DeleteItemsInNodes(nodes, true);
        }

        /// <summary>
        /// Makes one server call per node, reusing the same transfer object with its item swapped
        /// each time. A node leaves the cache, and the list when removeNodes is set, only if
        /// DeleteItems returns true. For example, with three nodes where the second returns false,
        /// the first and third are removed. An exception ends the loop, and deletions already made
        /// stay in effect.
        /// </summary>
        protected virtual void DeleteItemsInNodes(IEnumerable<ResultNode> nodesToDelete, bool removeNodes)
        {
            try
            {
                //delete the entry from the server
                GenericTransfer transfer = new GenericTransfer();
                transfer.item1 = new GenericTransferItem();
                foreach (ResultNode node in nodesToDelete)
                {
                    T itemToDelete = GetItemFromNode(node);
                    transfer.item1.item = itemToDelete;
                    if (API.DeleteItems(ItemCategory, transfer))
                    {
                        CachedItems.Remove(itemToDelete);
                        if (removeNodes)
                        {
                            View.ResultNodes.Remove(node);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }

        /// <summary>
        /// Relies on SetResults having put a T into Tag; any other Tag makes the cast throw.
        /// </summary>
        protected virtual T GetItemFromNode(Node resultNode)
        {
            return (T)resultNode.Tag;
        }

        /// <summary>
        /// An empty selection clears the selection data and adds no commands. Otherwise the
        /// commands are rebuilt, and the multi-select argument is true only when more than one node
        /// is selected.
        /// </summary>
        protected virtual void OnListViewSelectionChanged(MmcListView listView, SyncStatus status)
        {
            if (listView.SelectedNodes.Count == 0)
            {
                listView.SelectionData.Clear();
                return;
            }

            AddSelectionCommands(listView, status);
            listView.SelectionData.Update(string.Empty, listView.SelectedNodes.Count > 1, null, null);
        }

        /// <summary>
        /// Clearing first keeps repeated selection changes from piling up duplicate actions. Items
        /// are added in the order Delete All, Export, Properties, then the subclass's extras. The
        /// Delete verb is only ever enabled here, never disabled.
        /// </summary>
        protected virtual void AddSelectionCommands(MmcListView listView, Status status)
        {
            listView.SelectionData.ActionsPaneItems.Clear();

            if (SupportsDelete)
            {
                EnabledStandardVerbs |= StandardVerbs.Delete;
            }

            if (supportsDeleteAll)
            {
                ActionsPaneItem item = CreateDeleteAllAction();
                if (item != null)
                {
                    listView.SelectionData.ActionsPaneItems.Add(item);
                }
            }

            if (supportsExport)
            {
                ActionsPaneItem item = CreateExportAction();
                if (item != null)
                {
                    listView.SelectionData.ActionsPaneItems.Add(item);
                }
            }

            if (supportsProperties)
            {
                ActionsPaneItem properties = CreatePropertiesItem();
                if (properties != null)
                {
                    listView.SelectionData.ActionsPaneItems.Add(properties);
                }
            }

            OnAddOtherSelectionCommands(listView, status);
        }

        protected virtual void OnAddOtherSelectionCommands(MmcListView listView, Status status)
        {
        }

        /// <summary>
        /// Overrides may return null to leave the action out; AddSelectionCommands skips null
        /// items.
        /// </summary>
        protected virtual ActionsPaneItem CreateDeleteAllAction()
        {
            return new Action(Resources.Action_DeleteAll, Resources.Action_DeleteAllDescription, -1, DeleteAllCommand);
        }

        protected virtual ActionsPaneItem CreateExportAction()
        {
            return new Action(Resources.Action_Export, Resources.Action_ExportDescription, -1, ExportCommand);
        }

        protected virtual ActionsPaneItem CreatePropertiesItem()
        {
            return new Action(Resources.Action_Properties, Resources.Action_PropertiesDec, -1, ViewPropertiesCommand);
        }

        /// <summary>
        /// Runs after base initialization. It installs the custom comparer, moves the non-selected
        /// actions from the node's pane onto the list view's pane, and enables the Delete verb on
        /// selections only when SupportsDelete is set.
        /// </summary>
        protected virtual void OnInitializeListView(MmcListView listView, AsyncStatus status)
        {
            if (comparer != null)
            {
                listView.Sorter = comparer;
            }
            ActionsPaneItems.Clear();
            foreach (ActionsPaneItem a in nonSelectedActions)
            {
                listView.ActionsPaneItems.Add(a);
            }
            if (SupportsDelete)
            {
                listView.SelectionData.EnabledStandardVerbs = StandardVerbs.Delete;
            }
        }

        /// <summary>
        /// Untagged actions or actions with an empty tag go only to the base. The current listView
        /// is passed along and is null if the view has not been initialized.
        /// </summary>
        protected override void OnAction(Action action, AsyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
            base.OnAction(action, status);
        }

        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
            base.OnSyncAction(action, status);
        }

        /// <summary>
        /// The list view variants route in the same way, but they have no base method to call
        /// afterwards.
        /// </summary>
        protected virtual void OnListViewAction(MmcListView listView, Action action, AsyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
        }

        protected virtual void OnListViewSelectionAction(MmcListView listView, Action action, AsyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
        }

        protected virtual void OnListViewSyncAction(MmcListView listView, SyncAction action, SyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
        }

        protected virtual void OnListViewSyncSelectionAction(MmcListView listView, SyncAction action, SyncStatus status)
        {
            string actionTag = action.Tag as string;
            if (!string.IsNullOrEmpty(actionTag))
            {
                OnCommandExecuted(actionTag, listView, action, status);
            }
        }

        /// <summary>
        /// A built-in id whose Supports flag is off is ignored and is not passed to
        /// OnOtherCommandExecuted. For example, "Export" with SupportsExport false does nothing.
        /// Every other id goes to OnOtherCommandExecuted.
        /// </summary>
        protected virtual void OnCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action, Status status)
        {
            switch (actionId)
            {
                case DeleteAllCommand:
                    if (SupportsDeleteAll)
                    {
                        OnDeleteAllCommandExecuted(listView, action, status);
                    }
                    break;
                case ExportCommand:
                    if (SupportsExport)
                    {
                        OnExportCommandExecuted(listView, action, status);
                    }
                    break;
                case ViewPropertiesCommand:
                    if (SupportsProperties)
                    {
                        OnViewProperties(listView, action, status);
                    }
                    break;
                default:
                    OnOtherCommandExecuted(actionId, listView, action, status);
                    break;
            }
        }

        protected virtual void OnOtherCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action, Status status)
        {
        }

        protected virtual void OnExportCommandExecuted(MmcListView listView, ActionsPaneItem action, Status status)
        {
        }

        protected virtual void OnViewProperties(MmcListView listView, ActionsPaneItem action, Status status)
        {
        }

        /// <summary>
        /// All rows are snapshotted and deleted on the server without removing them one by one, and
        /// then the whole list is cleared in one call. Items whose deletion returned false remain
        /// in the cache and reappear on the next rebuild.
        /// </summary>
        protected virtual void OnDeleteAllCommandExecuted(MmcListView listView, ActionsPaneItem action, Status status)
        {
            List<ResultNode> nodesToDelete = new List<ResultNode>();
            foreach (ResultNode node in listView.ResultNodes)
            {
                nodesToDelete.Add(node);
            }
            DeleteItemsInNodes(nodesToDelete, false);
            listView.ResultNodes.Clear();
        }

        /// <summary>
        /// Is not checked against SupportsDelete; the Delete verb is only enabled on the list view
        /// when that flag is set.
        /// </summary>
        protected virtual void OnListViewDelete(MmcListView listView, SyncStatus status)
        {
            DeleteSelectedNodes();
        }

        /// <summary>
        /// If attaching the native window fails, the caption is set from the server name and the
        /// attach is tried once more. Items are loaded only while initialized is false, so later
        /// expands reuse the cache.
        /// </summary>
        protected override void OnExpand(AsyncStatus status)
        {
            try
            {
                if (!window.SetWindow())
                {
                    MmcNativeListView.SetMyCaption(ServerName);
                    window.SetWindow();
                }

                if (!initialized)
                {
                    RefreshItemsFromServer(status);
                    if (HasLoadingException)
                    {
                        ShowErrorDialog(LoadingException);
                    }
                    else
                    {
                        RefreshNodes();
                    }
                }
                base.OnExpand(status);
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }

        /// <summary>
        /// Hook that runs after every rebuild of the rows; the base does nothing.
        /// </summary>
        protected virtual void OnAfterListViewRefreshValues(MmcListView listView)
        {
        }

        /// <summary>
        /// Uses the same two-attempt window attach as OnExpand. OnShow passes null for status.
        /// </summary>
        protected virtual void OnListViewShown(MmcListView listView, Status status)
        {
            if (!window.SetWindow())
            {
                MmcNativeListView.SetMyCaption(ServerName);
                window.SetWindow();
            }
        }

        protected virtual void OnListViewHidden(MmcListView listView)
        {
            window.ReleaseHandle();
        }

        private void SetListView(ListView listView)
        {
            this.listView = listView;
        }

        #endregion Methods

        #region Class ListView
        /// <summary>
        /// The console creates this class from the ViewType registered in the constructor. It
        /// forwards its events to the owning node through Parent, usually after calling the base
        /// handler.
        /// </summary>
        class ListView : MmcListView
        {
            /// <summary>
            /// Reapplies the last sort the console performed when the rows are rebuilt. Its
            /// constructor sets the column index on the shared comparer, changing that comparer's
            /// state.
            /// </summary>
            private class ListViewSorter : IComparer
            {
                bool descending;
                int sortColumn = -1;
                IResultNodeComparer innerComparer;

                public ListViewSorter(bool descending, int sortColumn, IResultNodeComparer comparer)
                {
                    this.descending = descending;
                    this.sortColumn = sortColumn;
                    innerComparer = comparer;
                    innerComparer.SetColumnIndex(sortColumn);
                }

                public int Compare(object x, object y)
                {
                    // Negates the inner result for descending order; for example, an inner 1
                    // becomes -1.
                    return (descending ? -1 : 1) * innerComparer.Compare(x, y);
                }
            }

            /// <summary>
            /// A value of -1 means no sort has completed yet; OnSortCompleted records the column
            /// and direction.
            /// </summary>
            int lastSortColumnIndex = -1;
            bool lastSortDirection = false;

            protected bool WasSorted
            {
                get
                {
                    return lastSortColumnIndex != -1;
                }
            }

            protected int LastSortIndex
            {
                get
                {
                    return lastSortColumnIndex;
                }
            }

            protected bool LastSortWasDescending
            {
                get
                {
                    return lastSortDirection;
                }
            }

            /// <summary>
            /// Casts the owning scope node, which is always the generic node that registered this
            /// view type.
            /// </summary>
            protected ServiceBaseNodeWithListView<T> Parent
            {
                get
                {
                    return (ServiceBaseNodeWithListView<T>)ScopeNode;
                }
            }

            public void Refresh()
            {
                RefreshValues();
            }

            /// <summary>
            /// Rebuilds every row from the cache rather than from the server, skipping null items.
            /// The last sort is reapplied only after one has completed and a Sorter is set. Rows
            /// are added with a single AddRange, and then the node's post-refresh hook runs.
            /// </summary>
            internal void RefreshValues()
            {
                ResultNodes.Clear();

                List<T> items = Parent.GetCachedItems();
                ArrayList list = new ArrayList();
                foreach (T item in items)
                {
                    if (item != null)
                    {
                        Parent.SetResults(item, list);
                    }
                }

                if (WasSorted && Sorter != null)
                {
                    ListViewSorter listSorter = new ListViewSorter(LastSortWasDescending, LastSortIndex, Sorter);
                    list.Sort(listSorter);
                }

                ResultNodes.AddRange((ResultNode[])list.ToArray(typeof(ResultNode)));
                Parent.OnAfterListViewRefreshValues(this);
            }

            /// <summary>
            /// SetListView runs before SetListViewColumns, so the node's listView field is already
            /// set when columns are defined. OnInitializeListView runs after base initialization.
            /// </summary>
            protected override void OnInitialize(AsyncStatus status)
            {
                Mode = MmcListViewMode.Report;

                Parent.SetListView(this);
                Parent.SetListViewColumns(this);

                base.OnInitialize(status);
                Parent.OnInitializeListView(this, status);
            }

            protected override void OnAction(Action action, AsyncStatus status)
            {
                base.OnAction(action, status);
                Parent.OnListViewAction(this, action, status);
            }

            protected override void OnSelectionAction(Action action, AsyncStatus status)
            {
                base.OnSelectionAction(action, status);
                Parent.OnListViewSelectionAction(this, action, status);
            }

            protected override void OnDelete(SyncStatus status)
            {
                base.OnDelete(status);
                Parent.OnListViewDelete(this, status);
            }

            protected override void OnSelectionChanged(SyncStatus status)
            {
                base.OnSelectionChanged(status);
                Parent.OnListViewSelectionChanged(this, status);
            }

            /// <summary>
            /// Mode actions are handled only by the base and are not forwarded to the node.
            /// </summary>
            protected override void OnModeAction(Action action, AsyncStatus status)
            {
                base.OnModeAction(action, status);
            }

            protected override void OnSyncAction(SyncAction action, SyncStatus status)
            {
                base.OnSyncAction(action, status);
                Parent.OnListViewSyncAction(this, action, status);
            }

            protected override void OnSyncModeAction(SyncAction action, SyncStatus status)
            {
                base.OnSyncModeAction(action, status);
            }

            protected override void OnSyncSelectionAction(SyncAction action, SyncStatus status)
            {
                base.OnSyncSelectionAction(action, status);
                Parent.OnListViewSyncSelectionAction(this, action, status);
            }

            /// <summary>
            /// Releases the native window and drops the rows; OnShow rebuilds them from the cache.
            /// </summary>
            protected override void OnHide()
            {
                Parent.OnListViewHidden(this);
                ResultNodes.Clear();
                base.OnHide();
            }

            /// <summary>
            /// Attaches the window, then rebuilds the rows from the cache without contacting the
            /// server.
            /// </summary>
            protected override void OnShow()
            {
                Parent.OnListViewShown(this, null);
                Refresh();
                base.OnShow();
            }

            /// <summary>
            /// Records the sort so that RefreshValues can reapply it after a rebuild.
            /// </summary>
            protected override void OnSortCompleted(int columnIndex, bool descending)
            {
                lastSortColumnIndex = columnIndex;
                lastSortDirection = descending;
            }
        }

        #endregion Class ListView
    }
}
