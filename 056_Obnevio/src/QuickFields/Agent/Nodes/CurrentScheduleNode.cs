/*
 * Shows the server's current schedules as rows in a management console list view and turns actions
 * picked in the actions pane into schedule operations. Snapshots held in the base class's
 * CachedItems are formatted into rows by SetResultNode. SetResultNode's sub-item order must match
 * the columns built in SetListViewColumns. When a row is selected, OnAddOtherSelectionCommands
 * offers actions based on the row's status and on how many schedules are queued for its session.
 * OnCommandExecuted maps the chosen action id to a CurrentScheduleAction, sends it through
 * API.PerformScheduleAction, and swaps the returned snapshot into both the cache and the row. The
 * nested Comparer sorts rows by date, queue place or text, depending on the column.
 */
using System;
using System.Collections;
using System.Globalization;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

using Obnevio.QuickFields.Agent.Server;
using Obnevio.QuickFields.Agent.UI;


namespace Obnevio.QuickFields.Agent.Nodes
{
	public class CurrentScheduleNode : ServiceBaseNodeWithListView<CurrentScheduleSnapshot>
	{
        /// <summary>
        /// Node type identifier handed to the base constructor; it must stay fixed and distinct
        /// from other node types' identifiers.
        /// </summary>
        private static Guid guid = new Guid("{A189FC9D-E12F-4549-970D-5819C8B4F925}");

        /// <summary>
        /// Action ids compared as strings in OnCommandExecuted to decide what to do; each value
        /// must differ from the others so that a switch case matches only one action.
        /// </summary>
        private const string AddScheduleId = "AddSchedule";
        private const string MoveUpId = "MoveUp";
        private const string MoveDownId = "MoveDown";
        private const string DequeueId = "Dequeue";
        private const string ExecuteId = "Execute";
        private const string TerminateId = "Terminate";
        private const string DisableId = "Disable";
        private const string StopId = "Stop";
        private const string AnalysisId = "Analysis";
        private const string EventsId = "Events";
        private const string SessionId = "ViewSession";
        private const string ScheduleId = "Schedule";
        private const string CompactId = "Compact";
        private const string EnableId = "Enable";
        private const string RemoveId = "Remove";



        /// <summary>
        /// Passes the shared Comparer.Default instance to the base, so row sorting goes through the
        /// nested Comparer below.
        /// </summary>
        public CurrentScheduleNode(string serverName) :
            base(serverName, Resources.CurrentScheduleDisplayName, guid, true, Comparer.Default, true)
        {
            ImageIndex = 2;
            SelectedImageIndex = 2;

            DisplayName = Resources.CurrentScheduleDisplayName;
            SupportsRefresh = true;
            SupportsDelete = true;

            // These two commands need no selected row; OnCommandExecuted handles their ids before
            // it looks at the selection.
            AddNonSelectedSyncCommand(Resources.ScheduleNode_Add, Resources.ScheduleNode_AddDesc, AddScheduleId);
            AddNonSelectedSyncCommand(Resources.Action_Events, Resources.Action_EventsDesc, EventsId);
        }


        /// <summary>
        /// Category the base uses for item transfer, marking this node's items as schedule
        /// snapshots.
        /// </summary>
        protected override ItemTransferCategory ItemCategory
        {
            get
            {
                return ItemTransferCategory.ScheduleSnapshot;
            }
        }


        /// <summary>
        /// Column 0 already exists and is only renamed. The others are appended in the order that
        /// Comparer and SetResultNode rely on: 1 session, 2 status, 3 queue place, 4 next run, 5
        /// last result, 6 description, 7 last run, 8 type, 9 start date, 10 start time.
        /// </summary>
        protected override void SetListViewColumns(MmcListView listView)
        {
            listView.Columns[0].Title = Resources.ColumnName_Name;
            listView.Columns[0].SetWidth(100);

            MmcListViewColumn column2 = new MmcListViewColumn(Resources.ColumnName_SessionName, 100);
            MmcListViewColumn column3 = new MmcListViewColumn(Resources.ColumnName_Status, 75);
            MmcListViewColumn column4 = new MmcListViewColumn(Resources.ColumnName_QueuePosition, 50, MmcListViewColumnFormat.Left,false);
            MmcListViewColumn column5 = new MmcListViewColumn(Resources.ColumnName_NextRunTime, 200);
            MmcListViewColumn column6 = new MmcListViewColumn(Resources.StatusDescription_LastRunResult, 100);
            MmcListViewColumn column7 = new MmcListViewColumn(Resources.ColumnName_StatusDesc, 400, MmcListViewColumnFormat.Left, false);
            MmcListViewColumn column8 = new MmcListViewColumn(Resources.ColumnName_LastRunTime, 200, MmcListViewColumnFormat.Left, false);
            MmcListViewColumn column9 = new MmcListViewColumn(Resources.ColumnName_Type, 50, MmcListViewColumnFormat.Left, false);
            MmcListViewColumn column10 = new MmcListViewColumn(Resources.ColumnName_StartDate, 50, MmcListViewColumnFormat.Left, false);
            MmcListViewColumn column11 = new MmcListViewColumn(Resources.ColumnName_StartTime, 50, MmcListViewColumnFormat.Left, false);

            listView.Columns.Add(column2);
            listView.Columns.Add(column3);
            listView.Columns.Add(column4);
            listView.Columns.Add(column5);
            listView.Columns.Add(column6);
            listView.Columns.Add(column7);
            listView.Columns.Add(column8);
            listView.Columns.Add(column9);
            listView.Columns.Add(column10);
            listView.Columns.Add(column11);
        }

        /// <summary>
        /// Fills one row from a snapshot: DisplayName takes the schedule id and each later value
        /// becomes a sub-item, so the n-th sub-item shows in column n. Adding or reordering columns
        /// means changing this method and SetListViewColumns together.
        /// </summary>
        protected override void SetResultNode(CurrentScheduleSnapshot item, ResultNode node)
        {
            string lastRunUIString = string.Empty;
            string nextRunString = string.Empty;
            string statusString = GetStatus(item.scheduleStatus);
            // A zero or negative place leaves the cell blank; a place of 3 shows as "3", formatted
            // in the user's culture.
            string queuePosition = item.placeInQueue <= 0 ? string.Empty : item.placeInQueue.ToString(CultureInfo.CurrentCulture);
            string lastRunResult = string.Empty;
            string lastRunDesc = string.Empty;
            // Short date pattern, a space, then the time format from StringConvert; both the
            // last-run and next-run cells use it, so the two read alike.
            string dateFormat = string.Format("{0} {1}", CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, StringConvert.GetActualShortTimeFormat());

            // The start time is converted to local time before being split into separate date and
            // time strings for columns 9 and 10.
            DateTime startDate = item.startTime;
            DateTime localDate = startDate.ToLocalTime();
            string localStartTime = StringConvert.GetDateString(localDate);
            string startTime = StringConvert.GetTimeString(localDate);

            // A missing last run shows the "never" text instead of a date; the next-run cell below
            // follows the same rule.
            if (item.lastRun != null)
            {
                DateTime lastRun = item.lastRun.Value;
                lastRun = lastRun.ToLocalTime();
                lastRunUIString = lastRun.ToString(dateFormat, CultureInfo.CurrentCulture);
            }
            else
            {
                lastRunUIString = Resources.SnapshotNode_Never;
            }

            if (item.nextRun != null)
            {
                DateTime nextRun = item.nextRun.Value;
                nextRun = nextRun.ToLocalTime();
                nextRunString = nextRun.ToString(dateFormat, CultureInfo.CurrentCulture);
            }
            else
            {
                nextRunString = Resources.SnapshotNode_Never;
            }

            // The last-run code is a set of flags, tested in turn. When several flags are set,
            // each later test overwrites the earlier one, so Killed beats Inactive, Inactive beats
            // Error and Error beats Success. If none match, both the result and description cells
            // stay empty.
            if (HasStatus(item, LastRunStatusCode.Success))
            {
                lastRunResult = Resources.SnapshotNode_Success;
                lastRunDesc = GetSuccessDescription(item);
            }
            if (HasStatus(item, LastRunStatusCode.Error))
            {
                lastRunResult = Resources.SnapshotNode_Error;
                lastRunDesc = GetErrorDescription(item);
            }
            if (HasStatus(item, LastRunStatusCode.Inactive))
            {
                lastRunResult = Resources.SnapshotNode_TimedOut;
                lastRunDesc = Resources.StatusDescription_TimeOut;
            }
            if (HasStatus(item, LastRunStatusCode.Killed))
            {
                lastRunResult = Resources.SnapshotNode_Killed;
                lastRunDesc = Resources.StatusDescription_Killed;
            }

            node.DisplayName = item.scheduleId;
            node.SubItemDisplayNames.Add(item.sessionId);
            node.SubItemDisplayNames.Add(statusString);
            node.SubItemDisplayNames.Add(queuePosition);
            node.SubItemDisplayNames.Add(nextRunString);
            node.SubItemDisplayNames.Add(lastRunResult);
            node.SubItemDisplayNames.Add(lastRunDesc);
            node.SubItemDisplayNames.Add(lastRunUIString);
            node.SubItemDisplayNames.Add(StringConvert.GetTriggerType(item.triggerType));
            node.SubItemDisplayNames.Add(localStartTime);
            node.SubItemDisplayNames.Add(startTime);

            // Every row uses the same image, whatever its status.
            node.ImageIndex = 9;
        }
        
        /// <summary>
        /// Builds the actions pane from the first selected row only; other selected rows are
        /// ignored. The status switch gives Active rows Disable and Execute, and Running rows
        /// Disable and Terminate. Queued rows get Disable and the queue group's Remove, and
        /// Disabled rows get Enable and Execute. Unlinked, Expired, Finished and NeverRun rows get
        /// Disable and Execute, and any other status gets Disable alone.
        /// </summary>
        protected override void OnAddOtherSelectionCommands(MmcListView listView,Status status)
        {
            if (listView.SelectedNodes.Count > 0)
            {
                var schedule = (CurrentScheduleSnapshot)listView.SelectedNodes[0].Tag;
                int snapshotIndex = CachedItems.IndexOf(schedule);

                bool hasActions = true;
                bool enableScheduleAction = false;
                bool CanChangeStatus = false;
                bool isRunning = false;
                bool isQueued = false;

                switch (schedule.scheduleStatus)
                {
                    case ScheduleStatus.Active:
                        CanChangeStatus = true;
                        break;
                    case ScheduleStatus.Running:
                        isRunning = true;
                        break;
                    case ScheduleStatus.Queued:
                        isQueued = true;
                        break;

                    case ScheduleStatus.Disabled:
                        enableScheduleAction = true;
                        hasActions = false;
                        CanChangeStatus = true;
                        break;
                    case ScheduleStatus.Unlinked:
                    case ScheduleStatus.Expired:
                    case ScheduleStatus.Finished:
                    case ScheduleStatus.NeverRun:
                        CanChangeStatus = true;
                        break;
                }

                // Counts the queued schedules in the whole cache and, among them, those sharing
                // the selected row's session; only the second count decides whether Compact
                // appears. Example: with three queued schedules, two of them in session S,
                // selecting any row of S gives sessionSchedules 2 and adds Compact, even when the
                // selected row itself is not queued.
                int queuedSchedules = 0;
                int sessionSchedules = 0;
                foreach (CurrentScheduleSnapshot item in CachedItems)
                {
                    if (item.scheduleStatus == ScheduleStatus.Queued)
                    {
                        queuedSchedules++;

                        if (item.sessionId == schedule.sessionId)
                        {
                            sessionSchedules++;
                        }
                    }
                }

                bool hasListed = false;
                bool hasSeparator = false;
                // Queue actions collect in this group, which is added to the pane only when it
                // holds at least one item.
                ActionGroup group = new ActionGroup(Resources.Action_Group_Queue, Resources.Action_Group_QueueDesc);

                if (hasActions)
                {
                    listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Disable, Resources.Action_DisableDesc, DisableId));
                    hasListed = true;
                }
                if (enableScheduleAction)
                {
                    listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_EnableSchedule, Resources.Action_DisEnableScheduleDesc, EnableId));
                    hasListed = true;
                }
                // Execute appears wherever CanChangeStatus was set: Active, Disabled, Unlinked,
                // Expired, Finished and NeverRun, but not Running or Queued.
                if (CanChangeStatus)
                {
                    listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Execute, Resources.Action_ExecuteDesc, ExecuteId));
                    hasListed = true;
                }

                if (isRunning)
                {
                    listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Terminate, Resources.Action_TerminateDesc, TerminateId));
                    hasListed = true;
                }

                if (isQueued)
                {
                    if (hasSeparator)
                    {
                        group.Items.Add(new ActionSeparator());
                        hasSeparator = false;
                    }
                    group.Items.Add(CreateAction(Resources.Action_Remove, Resources.Action_RemoveDesc, RemoveId));
                }

                if (sessionSchedules > 1)
                {
                    if (hasSeparator)
                    {
                        group.Items.Add(new ActionSeparator());
                        hasSeparator = false;
                    }
                    group.Items.Add(CreateAction(Resources.Action_Compact, Resources.Action_CompactDesc, CompactId));
                }

                if (group.Items.Count > 0)
                {
                    listView.SelectionData.ActionsPaneItems.Add(group);
                    hasListed = true;
                }

                // A separator follows the status and queue actions only when some were added;
                // otherwise the pane would open with a bare separator.
                if (hasListed)
                {
                    listView.SelectionData.ActionsPaneItems.Add(new ActionSeparator());
                }

                // Schedule, Session and Analysis are offered for every selected row, whatever its
                // status.
                listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Schedule, Resources.Action_ScheduleDesc, ScheduleId));
                listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Session, Resources.Action_SessionDesc, SessionId));
                listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Analysis, Resources.Action_AnalysisDesc, AnalysisId));
            }
            // Runs whether or not a row is selected, so the base commands are always added.
            base.OnAddOtherSelectionCommands(listView, status);
        }

        
        /// <summary>
        /// Opens the schedule properties dialog, then asks the server for the schedule's current
        /// state with CurrentScheduleAction.None, so that edits made in the dialog show up in the
        /// row.
        /// </summary>
        protected internal override void OnListViewDoubleClick(MmcListView listview)
        {
            if (listview != null && listview.SelectedNodes.Count > 0)
            {
                var snapshot = (CurrentScheduleSnapshot)listview.SelectedNodes[0].Tag;

                ViewScheduleProperties(snapshot, null);

                var newSnapshot = API.PerformScheduleAction(snapshot.scheduleId, CurrentScheduleAction.None);

                // The reference comparison only checks that a different object came back. A new
                // object replaces the cached entry at the old index and the row's tag, and the row
                // text is rebuilt. Sub-items are cleared first because SetResultNode appends to
                // them.
                if (newSnapshot != null && (object)snapshot != (object)newSnapshot)
                {
                    ResultNode node = (ResultNode)listview.SelectedNodes[0];
                    int snapshotIndex = CachedItems.IndexOf(snapshot);

                    node.SubItemDisplayNames.Clear();
                    // The index was found before the server call; if the snapshot was no longer
                    // cached (-1), only the row is updated.
                    if (snapshotIndex != -1 && snapshotIndex < CachedItems.Count)
                    {
                        CachedItems[snapshotIndex] = newSnapshot;
                    }

                    node.Tag = newSnapshot;
                    SetResultNode(newSnapshot, node);
                }
            }
            base.OnListViewDoubleClick(listview);
        }

        /// <summary>
        /// Handles every action id. Add and Events return early without calling the base, as do
        /// Session, Analysis and any unknown id. All other ids send a CurrentScheduleAction to the
        /// server and update the selected row from the reply.
        /// </summary>
        protected override void OnCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action,Status status)
        {
            bool addSelectionCommands = false;

            if (actionId == AddScheduleId)
            {
                ShowAddScheduleDialog();
                return;
            }

            if (actionId == EventsId)
            {
                ViewEvents();
                return;
            }

            // Any exception from a dialog or server call is shown to the user, after which the
            // base handler still runs.
            try
            {
                if (listView != null && listView.SelectedNodes.Count > 0)
                {
                    ResultNode node = (ResultNode)listView.SelectedNodes[0];
                    var schedule = (CurrentScheduleSnapshot)node.Tag;
                    int snapshotIndex = CachedItems.IndexOf(schedule);
                    CurrentScheduleSnapshot new_schedule = null;
                    CurrentScheduleAction changeState = CurrentScheduleAction.None;
                    bool updateSnapshot = true;

                    // Schedule shows its dialog and then falls through to the server call with
                    // action None, which reloads the row so that dialog edits appear. Session and
                    // Analysis only show dialogs and return. Remove and Dequeue both map to
                    // RemoveFromQueue.
                    switch (actionId)
                    {
                        case DisableId:
                            changeState = CurrentScheduleAction.Disable;
                            // Enabling or disabling changes which actions apply, so the actions
                            // pane is rebuilt once the row holds the new status.
                            addSelectionCommands = true;
                            break;
                        case EnableId:
                            changeState = CurrentScheduleAction.Enable;
                            addSelectionCommands = true;
                            break;
                        case ExecuteId:
                            changeState = CurrentScheduleAction.Execute;
                            break;
                        case TerminateId:
                            changeState = CurrentScheduleAction.Terminate;
                            break;
                        case DequeueId:
                            changeState = CurrentScheduleAction.RemoveFromQueue;
                            break;
                        case MoveDownId:
                            changeState = CurrentScheduleAction.MoveDown;
                            break;
                        case MoveUpId:
                            changeState = CurrentScheduleAction.MoveUp;
                            break;
                        case SessionId:
                            ViewSessionProperties(schedule,status);
                            return;
                        case ScheduleId:
                            ViewScheduleProperties(schedule,status);
                            break;
                        case AnalysisId:
                            ViewAnalysis(schedule,status);
                            return;
                        case RemoveId:
                            changeState = CurrentScheduleAction.RemoveFromQueue;
                            break;
                        default:
                            return;
                    }

                    new_schedule = API.PerformScheduleAction(schedule.scheduleId, changeState);
                    // When a snapshot comes back, only this row and its cache entry change. A null
                    // result falls back to reloading every item from the server and redrawing the
                    // values.
                    if (new_schedule != null && updateSnapshot)
                    {
                        node.SubItemDisplayNames.Clear();
                        if (snapshotIndex != -1 && snapshotIndex < CachedItems.Count)
                        {
                            CachedItems[snapshotIndex] = new_schedule;
                        }

                        node.Tag = new_schedule;
                        SetResultNode(new_schedule, node);
                    }
                    else
                    {
                        RefreshItemsFromServer(status);
                        RefreshValues();
                    }

                    if (addSelectionCommands)
                    {
                        AddSelectionCommands(listView, status);
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(e);
            }

            base.OnCommandExecuted(actionId, listView, action, status);
        }

        /// <summary>
        /// Keeps an agent connection open while the dialog is shown. On OK, the dialog's schedule
        /// is sent with API.AddSchedule, and the returned snapshot is appended to both the cache
        /// and the view, so later index lookups find it. Nothing is added when the server returns
        /// null or no view is open. Errors are shown in a dialog rather than thrown.
        /// </summary>
        private void ShowAddScheduleDialog()
        {
            try
            {
                using (IAgentClient client = OpenConnection(false))
                {
                    using (AddScheduleDialog dlg = new AddScheduleDialog(this, client))
                    {
                        if (ShowDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                        {
                            Schedule new_Schedule = dlg.CreateSchedule();
                            CurrentScheduleSnapshot snapshot = API.AddSchedule(new_Schedule);
                            if (snapshot != null && View != null)
                            {
                                // Tag is set so that the selection and command handlers can read
                                // the snapshot back from the row.
                                ResultNode node = new ResultNode();
                                node.Tag = snapshot;
                                node.ImageIndex = ImageIndex;

                                CachedItems.Add(snapshot);
                                SetResultNode(snapshot, node);
                                View.ResultNodes.Add(node);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(e);
            }
        }

        /// <summary>
        /// Looks up the session by the snapshot's session id and shows it in a read-only import
        /// dialog. When the caller passed an AsyncStatus, that status is marked complete after the
        /// dialog closes.
        /// </summary>
        private void ViewSessionProperties(CurrentScheduleSnapshot snapshot,Status status)
        {
            try
            {
                SessionReference sessionRef = API.GetSessionReference(snapshot.sessionId);
                using (ImportSessionDialog dlg = new ImportSessionDialog())
                {
                    
                    dlg.SetSessionReference(sessionRef);
                    dlg.SetToReadOnly();
                    ShowDialog(dlg);
                    if (status is AsyncStatus)
                    {
                        status.Complete(string.Empty, true);
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(e);
            }
        }
        /// <summary>
        /// Shows the error analysis dialog for this node; no selected row is needed.
        /// </summary>
        private void ViewEvents()
        {
            try
            {
                using (var sessionAnalysis = SessionAnalysis.CreateErrorAnalysisDialog(this))
                {
                    ShowDialog(sessionAnalysis);
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(e);
            }
        }

        /// <summary>
        /// Reloads the full schedule and its session reference by name, then shows both in the
        /// schedule dialog. API.EditSchedule is called only when OK was pressed and the dialog
        /// reports that the edited schedule differs from the loaded one. The row itself is
        /// refreshed by the caller.
        /// </summary>
        private void ViewScheduleProperties(CurrentScheduleSnapshot snapshot,Status status)
        {
            try
            {
                Schedule schedule = API.GetSchedule(snapshot.scheduleId);
                SessionReference snapshot_and_session = API.GetSessionReference(schedule.sessionReferenceName);
                using (AddScheduleDialog dlg = new AddScheduleDialog(this, schedule, snapshot_and_session))
                {
                    if (ShowDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                    {
                        Schedule new_schedule = dlg.CreateSchedule();
                        if (!dlg.AreSchedulesEqual(new_schedule, schedule))
                        {
                            API.EditSchedule(new_schedule);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(e);
            }
        }

        /// <summary>
        /// The three lookups run outside the try, so their exceptions reach the caller, where
        /// OnCommandExecuted catches them. A schedule with no recorded last instance is analysed
        /// with a null instance, and nothing is shown if the session reference is null.
        /// </summary>
        private void ViewAnalysis(CurrentScheduleSnapshot snapshot, Status status)
        {
            SessionReference sessionRef = API.GetSessionReference(snapshot.sessionId);
            Schedule schedule = API.GetSchedule(snapshot.scheduleId);
            InstanceDetails instance = string.IsNullOrEmpty(snapshot.lastInstance) ? null : API.GetInstanceDetails(snapshot.scheduleId, snapshot.lastInstance);

            if (sessionRef != null)
            {
                try
                {
                    using (SessionAnalysis dlg = SessionAnalysis.CreateInstanceAnalysisDialog(sessionRef, this, schedule, instance))
                    {
                        ShowDialog(dlg);
                    }
                }
                catch (Exception e)
                {
                    ShowErrorDialog(e);
                }
            }
        }

        /// <summary>
        /// A nonzero run-data value fills the error-code text; for example, 5 is placed into the
        /// format's placeholder. Zero gives the generic error text.
        /// </summary>
        private string GetErrorDescription(CurrentScheduleSnapshot item)
        {
            if (item.lastStatusRunData != 0)
            {
                return String.Format(Resources.StatusDescription_ErrorCode, item.lastStatusRunData);
            }
            return Resources.StatusDescription_GenericError;
        }

        /// <summary>
        /// The action type is fully qualified because using System also brings System.Action into
        /// scope, which would make the bare name ambiguous; every action is given -1 as its image
        /// index.
        /// </summary>
        private ActionsPaneItem CreateAction(string actionName, string description, string actionId)
        {
            return new Microsoft.ManagementConsole.Action(actionName, description, -1, actionId);
        }

        /// <summary>
        /// Get the success description
        /// </summary>
        /// <param name="item"></param>
        /// <returns>status string</returns>
        private string GetSuccessDescription(CurrentScheduleSnapshot item)
        {
            return Resources.StatusDescription_Success;
        }

        /// <summary>
        /// Check to see if item has the status provided by "code"
        /// </summary>
        /// <param name="item"></param>
        /// <param name="code"></param>
        /// <returns>result</returns>
        private bool HasStatus(CurrentScheduleSnapshot item, LastRunStatusCode code)
        {
            // True when every bit of code is set in the last-run flags, whatever other bits are
            // set. Example: if the flags hold both Error and Killed, HasStatus returns true for
            // Error and for Killed.
            return (item.lastRunStatusCode & code) == code;
        }

        /// <summary>
        /// Maps a schedule status to its display text. Unlinked and UnlinkedTask share one text,
        /// and any status not listed gives an empty cell.
        /// </summary>
        private string GetStatus(ScheduleStatus scheduleStatus)
        {
            switch (scheduleStatus)
            {
                case ScheduleStatus.NeverRun: return Resources.SnapshotNode_Finished;
                case ScheduleStatus.Active: return Resources.SnapshotNode_Active;
                case ScheduleStatus.Running: return Resources.SnapshotNode_Running;
                case ScheduleStatus.Unlinked: return Resources.SnapshotNode_Unlinked;
                case ScheduleStatus.Disabled: return Resources.SnapshotNode_Disabled;
                case ScheduleStatus.Expired: return Resources.SnapshotNode_Expired;
                case ScheduleStatus.UnlinkedTask: return Resources.SnapshotNode_Unlinked;
                case ScheduleStatus.Finished: return Resources.SnapshotNode_Finished;
                case ScheduleStatus.Queued: return Resources.SnapshotNode_Queued;
                default: return string.Empty;
            }
        }
        /// <summary>
        /// Sorts rows by the column set through SetColumnIndex. One lazily created instance is
        /// shared through Default, so the column set last applies to every sort that uses it.
        /// </summary>
        private class Comparer : IResultNodeComparer
        {
            /// <summary>
            /// Stays -1 until SetColumnIndex is called.
            /// </summary>
            int columnIndex = -1;
            static Comparer instance;
            public static Comparer Default
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new Comparer();
                    }
                    return instance;
                }
            }

            public void SetColumnIndex(int index)
            {
                columnIndex = index;
            }
            /// <summary>
            /// Reads the snapshots from the rows' tags, so dates and queue places compare as values
            /// rather than as displayed text.
            /// </summary>
            public int Compare(object x, object y)
            {
                ResultNode xnode = (ResultNode)x;
                ResultNode ynode = (ResultNode)y;
                CurrentScheduleSnapshot xsnap = (CurrentScheduleSnapshot)xnode.Tag;
                CurrentScheduleSnapshot ysnap = (CurrentScheduleSnapshot)ynode.Tag;

                switch (columnIndex)
                {
                    // Next run (column 4): rows with a date come before rows without one, and two
                    // missing dates compare equal. Example: x has a date and y is null, so the
                    // result is -1 and x sorts first.
                    case 4:
                        {
                            if (xsnap.nextRun != null)
                            {
                                return ysnap.nextRun != null ? DateTime.Compare(xsnap.nextRun.Value, ysnap.nextRun.Value) :
                                                                      -1;
                            }
                            else
                            {
                                return ysnap.nextRun == null ? 0 :
                                                                    1;
                            }
                        }

                    // Last run (column 7) follows the same rule as next run: dated rows first, and
                    // missing dates equal.
                    case 7:
                        {
                            if (xsnap.lastRun != null)
                            {
                                return ysnap.lastRun != null ? DateTime.Compare(xsnap.lastRun.Value, ysnap.lastRun.Value) :
                                                                      -1;
                            }
                            else
                            {
                                return ysnap.lastRun == null ? 0 :
                                                                    1;
                            }
                        }

                    // Queue place compares as a number, so 2 sorts before 10; rows with zero or
                    // negative places, shown blank, come before positive ones.
                    case 3:
                        {
                            return xsnap.placeInQueue.CompareTo(ysnap.placeInQueue);
                        }

                    // Column 0 holds the schedule id in DisplayName, not in the sub-items.
                    case 0:
                        {
                            return String.Compare(xnode.DisplayName, ynode.DisplayName);
                        }

                    // Other columns compare their displayed text. Sub-item n-1 holds column n
                    // because column 0 is the display name, so column 2 reads
                    // SubItemDisplayNames[1], the status text.
                    default:
                        {
                            return String.Compare(xnode.SubItemDisplayNames[columnIndex - 1], ynode.SubItemDisplayNames[columnIndex - 1]);
                        }
                }



            }
        }

    }
}
