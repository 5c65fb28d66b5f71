/*
 * Shows a server's session references as rows in a management console list and runs the actions on
 * them. The constructor registers an add command, and OnAddOtherSelectionCommands adds analyze and
 * update actions to the selection pane. OnCommandExecuted sends each action id to its handler and
 * then calls the base. Handlers read the SessionReference kept in the first selected node's Tag,
 * call API or open a client connection, and show any exception through ShowErrorDialog instead of
 * letting it propagate. SetListViewColumns and SetResultNode must stay in step, because each
 * sub-item fills the next added column in order.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.Server;
using Obnevio.QuickFields.Agent.UI;

namespace Obnevio.QuickFields.Agent.Nodes
{
    public class SessionReferencesNode : ServiceBaseNodeWithListView<SessionReference>
    {
        /// <summary>
        /// Action ids that OnCommandExecuted compares against the actionId it receives.
        /// </summary>
        const string AddReferenceId = "AddReference";
        const string ViewInstanceDetailsId = "ViewInstance";
        const string UpdateSessionId = "UpdateSession";
        static readonly Guid guid = new Guid("{351E88BC-B9FC-4012-ABE4-9D0054F6F324}");

        public SessionReferencesNode(string serverName) : base(serverName, Resources.ListViewName_Sessions, guid, true)
        {
            this.ImageIndex = 4;
            this.SelectedImageIndex = 4;
            this.DisplayName = Resources.SessionReferencesDisplayName;
            this.SupportsDelete = true;
            this.SupportsRefresh = true;
            this.SupportsProperties = true;

            SyncAction refAction = new SyncAction(Resources.SessionRefNode_Add,
                Resources.SessionRefNode_AddDesc,
                -1,
                AddReferenceId);
            // Registered through AddNonSelectedCommand, unlike the analyze and update actions,
            // which go only to the selection's actions pane.
            AddNonSelectedCommand(refAction);
        }

        /// <summary>
        /// Adds analyze and update actions to the selection data's actions pane. The local is
        /// reused, but each Add receives its own SyncAction.
        /// </summary>
        protected override void OnAddOtherSelectionCommands(MmcListView listView, Status status)
        {
            SyncAction updateAction = new SyncAction(Resources.Action_AnalyzeSession,
                Resources.Action_AnalyzeSessionDesc,
                -1,
                ViewInstanceDetailsId);
            listView.SelectionData.ActionsPaneItems.Add(updateAction);

            updateAction = new SyncAction(Resources.Action_UpdateSession,
                Resources.Action_UpdateSessionDesc,
                -1,
                UpdateSessionId);
            listView.SelectionData.ActionsPaneItems.Add(updateAction);
        }

        protected override ItemTransferCategory ItemCategory
        {
            get { return ItemTransferCategory.SessionReference; }
        }

        /// <summary>
        /// Double-clicking a row runs the same analysis as the analyze action, after the base
        /// handling.
        /// </summary>
        protected override internal void OnListViewDoubleClick(MmcListView listview)
        {
            base.OnListViewDoubleClick(listview);
            ShowAnalysis(listview);
        }

        /// <summary>
        /// Revalidates the first selected reference with the server, then reopens the import wizard
        /// for it. EditSessionReference is first called with an empty property and value. A
        /// SessionNotFound result becomes an exception that the catch below reports.
        /// </summary>
        void UpdateSession(MmcListView listView, Status status)
        {
            try
            {
                // Only the first selected node is used; with none selected, nothing happens.
                Node node = listView.SelectedNodes.Count == 0 ? null : listView.SelectedNodes[0];
                if (node != null)
                {
                    SessionReference reference = (SessionReference) node.Tag;
                    if (reference != null)
                    {
                        SessionReferenceTransactionStatus status2 = API.EditSessionReference(reference.name, string.Empty, string.Empty);
                        if (status2 == SessionReferenceTransactionStatus.SessionNotFound)
                        {
                            throw ER.NewException(202, reference.name);
                        }
                        else if (status2 == SessionReferenceTransactionStatus.PasswordRequired)
                        {
                            // Repeats while the server still answers PasswordRequired, so the user
                            // can retry after a rejected password. Cancelling returns before the
                            // row is refreshed or the wizard opens.
                            do
                            {
                                using (PasswordDialog dlg = new PasswordDialog(Resources.PasswordPrompt, reference.name))
                                {
                                    if (ShowDialog(dlg) == DialogResult.OK)
                                    {
                                        SecureString ss = new SecureString(dlg.Password);
                                        // The entered password is wrapped in SecureString and its
                                        // Cipher is passed under the property name Password.
                                        status2 = API.EditSessionReference(reference.name, "Password", ss.Cipher);
                                    }
                                    else
                                    {
                                        return; // no need to continue
                                    }
                                }
                            } while (status2 == SessionReferenceTransactionStatus.PasswordRequired);
                        }

                        // Re-fetches the reference by name, so the node Tag and the displayed
                        // columns reflect the server's copy before the wizard opens with it.
                        reference = API.GetSessionReference(reference.name);
                        node.Tag = reference;
                        SetResultNode(reference, node as ResultNode);
                        // A new client connection is opened for the wizard and disposed when the
                        // wizard closes. MaintainSessionId(true) is set before the wizard receives
                        // the client.
                        using (IAgentClient client = OpenConnection(false))
                        {
                            client.MaintainSessionId(true);
                            using (ImportSessionWrapper2 wrapper = new ImportSessionWrapper2(this, client, reference))
                            {
                                // Unlike the add path, the returned reference is not stored, so
                                // the row keeps the values fetched above.
                                wrapper.ShowDialog(null);
                            }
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
        /// Opens the analysis dialog for the first selected reference. A failure while creating or
        /// showing it is shown as an error dialog.
        /// </summary>
        void ShowAnalysis(MmcListView listview)
        {
            try
            {
                Node node = listview.SelectedNodes.Count == 0 ? null : listview.SelectedNodes[0];
                if (node != null)
                {
                    SessionReference reference = (SessionReference)node.Tag;
                    if (reference != null)
                    {
                        using (SessionAnalysis sa = SessionAnalysis.CreateSessionAnalysisDialog(reference, this))
                        {
                            ShowDialog(sa);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }

        protected override void OnCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action, Status status)
        {
            switch (actionId)
            {
                case AddReferenceId:
                    try
                    {
                        using (IAgentClient client = OpenConnection(false))
                        {
                            client.MaintainSessionId(true);
                            using (ImportSessionWrapper2 wrapper = new ImportSessionWrapper2(this, client))
                            {
                                // A null result leaves the cache and the list unchanged. Otherwise
                                // the new reference is cached and RefreshNodes is called.
                                SessionReference repo = wrapper.ShowDialog(null);
                                if (repo != null)
                                {
                                    CachedItems.Add(repo);
                                    RefreshNodes();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowErrorDialog(ex);
                    }
                    break;
                case ViewInstanceDetailsId:
                    ShowAnalysis(listView);
                    break;
                case UpdateSessionId:
                    UpdateSession(listView, status);
                    break;
            }

            // The base runs for every action id, including the three handled above.
            base.OnCommandExecuted(actionId, listView, action, status);
        }

        /// <summary>
        /// Column 0 holds the display name, and the next four columns take the four sub-items
        /// SetResultNode adds, in the same order. The description and session id columns are
        /// created hidden.
        /// </summary>
        protected override void SetListViewColumns(MmcListView listView)
        {
            listView.Columns[0].Title = Resources.ColumnName_Name;
            listView.Columns[0].SetWidth(100);
            MmcListViewColumn column = new MmcListViewColumn(Resources.ColumnName_SessionName);
            listView.Columns.Add(column);
            column = new MmcListViewColumn(Resources.ColumnName_Description);
            column.Visible = false;
            listView.Columns.Add(column);
            column = new MmcListViewColumn(Resources.ColumnName_Filepath);
            listView.Columns.Add(column);
            // hide the session ref id for now
            column = new MmcListViewColumn(Resources.ColumnName_SessionId);
            column.Visible = false;
            listView.Columns.Add(column);
        }

        protected override void SetResultNode(SessionReference item, ResultNode node)
        {
            node.ImageIndex = 8;
            node.DisplayName = item.name;
            node.SubItemDisplayNames.Clear();
            node.SubItemDisplayNames.Add(item.sessionName);
            // A null description is shown as an empty string; the other sub-items are added as
            // they are.
            node.SubItemDisplayNames.Add(item.sessionDescription == null ? string.Empty : item.sessionDescription);
            node.SubItemDisplayNames.Add(item.sessionFilePath);
            node.SubItemDisplayNames.Add(item.sessionId);
        }

        /// <summary>
        /// Shows the first selected reference in an import dialog set to read-only, so viewing
        /// properties does not edit it.
        /// </summary>
        protected override void OnViewProperties(MmcListView listView, ActionsPaneItem action, Status status)
        {
            try
            {
                if (listView.SelectedNodes.Count > 0)
                {
                    SessionReference reference = (SessionReference)listView.SelectedNodes[0].Tag;
                    using (ImportSessionDialog dlg = new ImportSessionDialog())
                    {
                        dlg.SetSessionReference(reference);
                        dlg.SetToReadOnly();
                        ShowDialog(dlg);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }
    }
}
