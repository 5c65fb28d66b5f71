/*
 * Shows a server's agent settings as one console list of name/value rows and lets the user edit
 * them through a settings dialog. The settings object is the first cached item. SetResults turns
 * it into rows, and each row records the dialog tab that owns it, so opening the dialog from a row
 * starts on that tab. The modify action is offered in the view pane, in the selection pane and on
 * double-click, and each of these calls ShowSettingsDialog. After OK, the dialog values are copied
 * back into the cached object, marked dirty and sent with API.SetSettings.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.Server;
using Obnevio.QuickFields.Agent.UI;
using System.Security;

namespace Obnevio.QuickFields.Agent.Nodes
{
    public class SettingsNode : ServiceBaseNodeWithListView<Obnevio.QuickFields.Agent.Server.Settings>
    {
        const string ModifySettingsCommand = "ModifySettings";
        /// <summary>
        /// Set when the dialog has changed the cached settings. SetSettings sends them only while
        /// this is true and clears it after the call returns, so an exception from API.SetSettings
        /// leaves it set.
        /// </summary>
        bool isDirty;

        /// <summary>
        /// Result row that remembers which settings dialog tab opens first for it. It defaults to
        /// -1 when built without a tab.
        /// </summary>
        class SettingsResultNode : ResultNode
        {
            int tabPage = -1;
            public SettingsResultNode() { }
            public SettingsResultNode(int tabPage) { this.tabPage = tabPage; }
            public int TabPage { get { return tabPage; } set { tabPage = value; } }
        }

        static readonly Guid guid = new Guid("{F133C025-0FB1-4316-9955-4625EAB7C0A7}");

        public SettingsNode(string serverName)
            : base(serverName, Resources.LogsNodeDisplayName, guid, true)
        {
            this.ImageIndex = 7;
            this.SelectedImageIndex = 7;
            this.DisplayName = Resources.SettingsNodeDisplayName;
            this.SupportsRefresh = true;
            ((MmcListViewDescription)ViewDescriptions[0]).Options |= (MmcListViewOptions)8;
        }

        protected override ItemTransferCategory ItemCategory
        {
            get { return ItemTransferCategory.Settings; }
        }

        /// <summary>
        /// The settings are the first item of CachedItems, or null when nothing is cached;
        /// ShowSettingsDialog then does nothing.
        /// </summary>
        Settings CachedSettings
        {
            get { return CachedItems.Count > 0 ? CachedItems[0] : null; }
        }
                
        /// <summary>
        /// The base handling always runs, but the dialog opens only when a row is selected.
        /// </summary>
        protected override internal void OnListViewDoubleClick(MmcListView listview)
        {
            base.OnListViewDoubleClick(listview);
            
            if (listview.SelectedNodes.Count > 0)
            {
                ShowSettingsDialog(listview);
            }
        }

        /// <summary>
        /// Sets the list mode and puts the modify action in the view's own actions pane, separate
        /// from the selection pane built below.
        /// </summary>
        protected override void OnInitializeListView(MmcListView listView, AsyncStatus status)
        {
            base.OnInitializeListView(listView, status);
            listView.Mode = (MmcListViewMode)0;
            base.OnInitializeListView(listView, status);

            SyncAction settingsAction = new SyncAction(Resources.Action_ModifySettings, Resources.Action_ModifySettingsDescription, -1, ModifySettingsCommand);
            listView.ActionsPaneItems.Add(settingsAction);
        }

        /// <summary>
        /// With nothing selected, the selection data is cleared. Otherwise the selection pane is
        /// rebuilt with only the modify action, and Update is told whether more than one row is
        /// selected.
        /// </summary>
        protected override void OnListViewSelectionChanged(MmcListView listView, SyncStatus status)
        {
            base.OnListViewSelectionChanged(listView, status);
            if (listView.SelectedNodes.Count == 0)
            {
                listView.SelectionData.Clear();
                return;
            }
            listView.SelectionData.ActionsPaneItems.Clear();
            SyncAction settingsAction = new SyncAction(Resources.Action_ModifySettings, Resources.Action_ModifySettingsDescription, -1, ModifySettingsCommand);
            listView.SelectionData.ActionsPaneItems.Add(settingsAction);
            listView.SelectionData.Update(string.Empty, listView.SelectedNodes.Count > 1);
        }

        protected override void OnListViewSyncAction(MmcListView listView, SyncAction action, SyncStatus status)
        {
            base.OnListViewSyncAction(listView, action, status);
            // The Tag holds the id passed as the fourth SyncAction argument, so this compare picks
            // out the modify action.
            if ((string)action.Tag == ModifySettingsCommand)
            {
                ShowSettingsDialog(listView);
            }
        }

        /// <summary>
        /// Unlike the view-level handler, this one does not call the base.
        /// </summary>
        protected override void OnListViewSyncSelectionAction(MmcListView listView, SyncAction action, SyncStatus status)
        {
            if ((string)action.Tag == ModifySettingsCommand)
            {
                ShowSettingsDialog(listView);
            }
        }
        
        protected override void OnListViewHidden(MmcListView listView)
        {
            base.OnListViewHidden(listView);
        }

        /// <summary>
        /// Sends the cached settings to the server only when they are dirty, then clears the flag.
        /// </summary>
        void SetSettings()
        {
            if (isDirty)
            {
                API.SetSettings(CachedSettings);
                isDirty = false;
            }
        }
        
        /// <summary>
        /// Clears existing rows before setting up columns. Column 0 shows the setting name, and the
        /// added column shows the first sub-item, which holds the value.
        /// </summary>
        protected override void SetListViewColumns(MmcListView listView)
        {
            listView.ResultNodes.Clear();
            listView.Columns[0].Title = Resources.ColumnName_Setting;
            listView.Columns[0].SetWidth(200);
            MmcListViewColumn column = new MmcListViewColumn(Resources.ColumnName_Value, 200, MmcListViewColumnFormat.Left, true);
            listView.Columns.Add(column);
        }

        /// <summary>
        /// Builds the rows in a fixed order, and the argument to SettingsResultNode is the dialog
        /// tab to open. Rows with a Tag carry the raw value, while the language row and the remote
        /// rows have no Tag.
        /// </summary>
        protected override void SetResults(Settings item, IList nodes)
        {
            ResultNode node = new SettingsResultNode(0);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_LoggingLevel;
            node.SubItemDisplayNames.Add(StringConvert.GetLogLevelString(item.logging));
            node.Tag = item.logging;
            nodes.Add(node);

            node = new SettingsResultNode(0);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_Retention;
            // Retention of 0 or less, for example -1, shows the all text. A value such as 30 is
            // formatted into SettingsNode_Retention_N instead.
            if (item.retention <= 0)
                node.SubItemDisplayNames.Add(Resources.SettingsNode_Retention_All);
            else
                node.SubItemDisplayNames.Add(String.Format(Resources.SettingsNode_Retention_N, item.retention));
            node.Tag = item.retention;
            nodes.Add(node);

            node = new SettingsResultNode(0);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_Language;
            node.SubItemDisplayNames.Add(StringConvert.GetLanguageString(item.cultureSetting));
            nodes.Add(node);

            node = new SettingsResultNode(1);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_Agents;
            node.SubItemDisplayNames.Add(String.Format(Resources.SettingsNode_Agents_N, item.numberOfAgents));
            node.Tag = item.numberOfAgents;
            nodes.Add(node);

            node = new SettingsResultNode(1);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_Inactivity;
            node.SubItemDisplayNames.Add(String.Format(Resources.SettingsNode_Inactivity_N, item.inactivity));
            node.Tag = item.inactivity;
            nodes.Add(node);

            node = new SettingsResultNode(2);
            node.ImageIndex = 7;
            node.DisplayName = Resources.SettingsNode_RemoteAccess;
            node.SubItemDisplayNames.Add(StringConvert.GetYesNoString(item.remoteConnectionsAllowed));
            nodes.Add(node);
            // The port, remote configuration and Windows authentication rows are added only when
            // remote connections are allowed. That gives nine rows instead of six.
            if (item.remoteConnectionsAllowed)
            {
                node = new SettingsResultNode(2);
                node.ImageIndex = 7;
                node.DisplayName = Resources.SettingsNode_Port;
                node.SubItemDisplayNames.Add(item.remoteServicePort.ToString());
                nodes.Add(node);
                node = new SettingsResultNode(2);
                node.ImageIndex = 7;
                node.DisplayName = Resources.SettingsNode_RemoteConfiguration;
                node.SubItemDisplayNames.Add(StringConvert.GetYesNoString(item.remoteConfiguration));
                nodes.Add(node);
                node = new SettingsResultNode(2);
                node.ImageIndex = 7;
                node.DisplayName = Resources.SettingsNode_WindowsAuthentication;
                node.SubItemDisplayNames.Add(StringConvert.GetYesNoString(item.windowsAuthentication));
                nodes.Add(node);
            }
        }
        
        /// <summary>
        /// Loads the cached settings into the dialog, opening on the selected row's tab, and writes
        /// them back on OK.
        /// </summary>
        void ShowSettingsDialog(MmcListView listView)
        {
            if (CachedSettings == null)
                return;

            try
            {
                // Tab 0 is used when nothing is selected or the selected row is not a
                // SettingsResultNode.
                int startTab = 0;
                if (listView.SelectedNodes.Count > 0)
                {
                    SettingsResultNode node = listView.SelectedNodes[0] as SettingsResultNode;
                    if (node != null)
                        startTab = node.TabPage;
                }
                using (AgentSettingsDialog dlg = new AgentSettingsDialog(startTab))
                {
                    dlg.TestEmail = TestEmail;
                    dlg.MaximumAgents = CachedSettings.maxNumberOfAgents;
                    dlg.Retention = CachedSettings.retention;
                    dlg.Logging = CachedSettings.logging;
                    dlg.Inactivity = CachedSettings.inactivity;

                    dlg.NumberOfAgents = CachedSettings.numberOfAgents;
                    dlg.WindowsAuthentication = CachedSettings.windowsAuthentication;

                    dlg.RemoteAccessEnabled = CachedSettings.remoteConnectionsAllowed;
                    dlg.PortNumber = CachedSettings.remoteServicePort;
                    dlg.RemoteConfigAllowed = CachedSettings.remoteConfiguration;

                    dlg.EmailSettings = CachedSettings.emailProperties;

                    // this is the first time accessing language list, so may experience problem if service access violation
                    try
                    {
                        // A failure to get the language list is reported without stopping the
                        // dialog. The dialog still opens, but SetLanguageItems is never called.
                        LanguageItem[] languages = (LanguageItem[])API.GetProperty(ServicePropertyCode.AvailableLanguages, null);
                        dlg.SetLanguageItems(languages, CachedSettings.cultureSetting);
                    }
                    catch (Exception ex1)
                    {
                        ShowErrorDialog(ex1);
                    }

                    // A remote connection gets a read-only dialog unless the cached settings allow
                    // remote configuration. A local connection is never set read-only here.
                    if (!API.IsLocalConnection && !CachedSettings.remoteConfiguration)
                        dlg.SetReadOnly();

                    if (ShowDialog(dlg) == DialogResult.OK)
                    {
                        // maxNumberOfAgents is passed in but never read back, so it keeps its
                        // cached value.
                        CachedSettings.retention = dlg.Retention;
                        CachedSettings.logging = dlg.Logging;
                        CachedSettings.inactivity = dlg.Inactivity;
                        CachedSettings.numberOfAgents = dlg.NumberOfAgents;
                        CachedSettings.remoteConnectionsAllowed = dlg.RemoteAccessEnabled;
                        CachedSettings.remoteConfiguration = dlg.RemoteConfigAllowed;
                        CachedSettings.remoteServicePort = dlg.PortNumber;
                        CachedSettings.windowsAuthentication = dlg.WindowsAuthentication;
                        CachedSettings.emailProperties = dlg.EmailSettings;
                        // With no language selected, the culture falls back to en-US.
                        CachedSettings.cultureSetting = dlg.SelectedLanguage != null ? dlg.SelectedLanguage.languageCode : "en-US";
                        // The flag is set first because SetSettings sends only when it is dirty.
                        // RefreshValues runs only if sending did not throw, since an exception
                        // jumps to the catch.
                        isDirty = true;
                        SetSettings();
                        RefreshValues();
                    }
                }
            }
            catch (Exception ex2)
            {
                ShowErrorDialog(ex2);
            }
        }

        /// <summary>
        /// Given to the dialog as its email test callback. Errors from API.TestEmail are shown here
        /// instead of being thrown into the dialog.
        /// </summary>
        void TestEmail(EmailProperties emailProperties)
        {
            try
            {
                API.TestEmail(emailProperties);
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }
        }
    }
}
