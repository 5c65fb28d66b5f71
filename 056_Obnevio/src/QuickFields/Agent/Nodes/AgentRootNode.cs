/*
 * Manages the console's root node for the agent. It offers Connect and Change Language actions and
 * keeps one child AgentNode per server name, written "server:port" or "localhost". Names given
 * through ServerList become children tracked in unconnectedServers. Names added through AddChild,
 * from the connect dialog or other callers, are tracked in connectedServers once their node is
 * built, and new ones are saved through the snap-in's SaveEndpoint. OnSyncAction routes each
 * action by its tag to a dialog shown through BaseNode's ShowDialog. Failures caught here are
 * shown with ShowErrorDialog or ignored.
 */
using System;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.UI;
using Obnevio.QuickFields.Agent.Console;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Obnevio.QuickFields.Agent.Nodes
{
    /// <summary>
    /// Root node for Agent admin
    /// </summary>
    public class AgentRootNode : BaseNode
    {
        /// <summary>
        /// Server names that got a child node from the ServerList setter but have not been added
        /// through AddChild. AddChild with isNew false moves a name from here to connectedServers.
        /// </summary>
        private List<string> unconnectedServers = new List<string>();
        /// <summary>
        /// Server names whose AgentNode was added through AddChild. ServerList returns this same
        /// list instance, so a caller that changes it also changes what AddChild treats as already
        /// present.
        /// </summary>
        private List<string> connectedServers = new List<string>();
        private static Guid nodeType = new
            Guid("{242D33A0-BA4F-4616-A780-8BDD392651BF}");
        /// <summary>
        /// Tags on the two actions. OnSyncAction matches action.Tag against these strings, so if
        /// one side is renamed without the other, that action does nothing.
        /// </summary>
        private const string ConnectToId = "ConnectTo";
        private const string ChangeLanguage = "ChangeLanguage";

        /// <summary>
        /// Initializes a new instance of the <see cref="AgentRootNode"/> 
        /// class.
        /// </summary>
        public AgentRootNode() : base(nodeType, false)
        {
            ImageIndex = 0;
            SelectedImageIndex = 0;
            DisplayName = Resources.AgentRootNodeDisplayName;
            SyncAction connect = new SyncAction(Resources.AgentRootNode_Connect,
                Resources.AgentRootNode_ConnectDesc, 0, ConnectToId);
            ActionsPaneItems.Add(connect);
            SyncAction changeLanguage = new SyncAction(Resources.AgentRootNode_ChangeLanguage,
                Resources.AgentRootNode_ChangeLanguageDesc, 0, ChangeLanguage);
            ActionsPaneItems.Add(changeLanguage);

            MmcListViewDescription listDescription = new
                MmcListViewDescription();
            listDescription.DisplayName = DisplayName;
            listDescription.ViewType = typeof(ModedListView);
            // ShowScopeNodes lists the child server nodes as rows in the root's result-pane view.
            listDescription.Options |=
                MmcListViewOptions.ShowScopeNodes;

            ViewDescriptions.Add(listDescription);
            ViewDescriptions.DefaultIndex = 0;
        }

        /// <summary>
        /// Gets or sets the list of all servers this snap-in is connected to.
        /// </summary>
        /// <value>A collection of string objects containing server names
        /// separated by a colon (server:port).</value>
        public List<string> ServerList
        {
            get
            {
                return connectedServers;
            }
            set
            {
                // Children.Clear removes every child, including ones added through AddChild. Each
                // name then gets an AgentNode, and a name repeated in value gets only one node
                // because AddUnconnectedCihld skips names it has already listed.
                unconnectedServers.Clear();
                Children.Clear();
                foreach (string server in value)
                {
                    AddUnconnectedCihld(server);
                }
            }
        }

        /// <summary>
        /// Adds the child child node.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        public void AddChild(string serverName, bool isNew)
        {
            // A name already in connectedServers is ignored, so two calls for "srv:80" yield one
            // node. Names that are only in unconnectedServers pass this check.
            if (!connectedServers.Contains(serverName))
            {
                ScopeNode newChild = null;
                // If SaveEndpoint or the AgentNode constructor throws, the catch shows the error
                // and newChild stays null, so nothing is added to Children or to either list.
                try
                {
                    // save new cache
                    if (isNew)
                    {
                        ((AgentSnapIn)SnapIn).SaveEndpoint(serverName, true);
                    }
                    newChild = new AgentNode(serverName);
                }
                catch (Exception e)
                {
                    ShowErrorDialog(e);
                }
                if (newChild != null)
                {
                    Children.Add(newChild);
                    connectedServers.Add(serverName);
                    // A name from the ServerList setter (isNew false) leaves unconnectedServers
                    // here. DisplayConnectDialog checks new names against both lists before
                    // calling this method.
                    if (!isNew)
                    {
                        unconnectedServers.Remove(serverName);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the child.
        /// </summary>
        /// <param name="child">The child node that needs to be removed.
        /// </param>
        /// <param name="removeConfig">if set to true then the profile is
        /// removed from the cache too.</param>
        public void DeleteChild(ScopeNode child, bool removeConfig)
        {
            // Only an AgentNode has a server name to drop from the lists and, with removeConfig,
            // from saved endpoints via SaveEndpoint(name, false). Any other ScopeNode is only
            // removed from Children.
            if (child is AgentNode agentNode)
            {
                // delete the configuration
                if (removeConfig)
                {
                    ((AgentSnapIn)SnapIn).SaveEndpoint(agentNode.ServerName, false);
                }
                connectedServers.Remove(agentNode.ServerName);
                unconnectedServers.Remove(agentNode.ServerName);
            }

            Children.Remove(child);
        }

        #region ScopeNode overrides

        protected override void OnSyncAction(SyncAction action,
            SyncStatus status)
        {
            // Tags other than the two constants open no dialog. The base handler runs afterwards
            // in every case.
            switch ((string)action.Tag)
            {
                case ConnectToId:
                    DisplayConnectDialog();
                    break;
                case ChangeLanguage:
                    DisplayChangeLanguageDialog();
                    break;
            }
            base.OnSyncAction(action, status);
        }

        private void DisplayChangeLanguageDialog()
        {
            Assembly entryAssembly = Assembly.GetExecutingAssembly();
            Dictionary<string, string> languages
                = new Dictionary<string, string>();
            // English is always offered under "en-us". A satellite folder named exactly "en-us"
            // would replace this entry, because the dictionary is keyed by culture name.
            languages["en-us"] = "English (United States)";
            if (entryAssembly != null)
            {
                string resourceFile = string.Format(@"{0}.resources.dll",
                    entryAssembly.GetName().Name);
                string binDir = Path.GetDirectoryName(entryAssembly.Location);
                DirectoryInfo binDirInfo = new DirectoryInfo(binDir);
                // Searches the folder of the assembly holding this code, and every subfolder, for
                // "<assembly name>.resources.dll". Each match's folder name is taken as the
                // culture name.
                var fileInfoArray = binDirInfo.GetFiles(resourceFile,
                    SearchOption.AllDirectories);
                foreach (FileInfo resourceFileInfo in fileInfoArray)
                {
                    string cultureDir = resourceFileInfo.DirectoryName;
                    string cultureName = Path.GetFileName(cultureDir);
                    // A folder name that CultureInfo rejects throws here, and the empty catch
                    // skips that folder.
                    try
                    {
                        string cultureNativeName =
                        new System.Globalization.CultureInfo(cultureName)
                            .NativeName;
                        if (cultureNativeName.Length > 0)
                        {
                            // Only the first letter is upper-cased. For folder "de-DE" with no
                            // Name.txt, the entry becomes "Deutsch (Deutschland) (de-DE)".
                            cultureNativeName = cultureNativeName.Substring(0, 1)
                                .ToUpperInvariant() + cultureNativeName.Substring(1);
                        }

                        // If language name file, use its contents instead
                        string nameFile = Path.Combine(cultureDir, "Name.txt");
                        // The text of Name.txt replaces the native name as it stands, but the
                        // "(culture)" suffix is still appended.
                        if (File.Exists(nameFile))
                        {
                            cultureNativeName =
                                File.ReadAllText(nameFile);
                        }
                        languages[cultureName] = string.Format("{0} ({1})",
                            cultureNativeName, cultureName);
                    }
                    catch
                    {
                    }
                }
            }

            using (LanguagePicker picker = new LanguagePicker())
            {
                picker.SetInstalledLanguages(languages, ((AgentSnapIn)SnapIn).LanguageToSave.Name);
                picker.IsRtlChecked = ((AgentSnapIn)SnapIn).RightToLeft ==
                    System.Windows.Forms.RightToLeft.Yes;
                if (ShowDialog(picker) == System.Windows.Forms.DialogResult.OK)
                {
                    // RightToLeft is assigned before the culture. If CultureInfo rejects
                    // SelectedLanguage, the RTL choice is still kept and the empty catch drops
                    // only the language change.
                    try
                    {
                        ((AgentSnapIn)SnapIn).RightToLeft =
                            picker.IsRtlChecked ?
                                System.Windows.Forms.RightToLeft.Yes :
                                System.Windows.Forms.RightToLeft.No;
                        ((AgentSnapIn)SnapIn).LanguageToSave
                            = new System.Globalization.CultureInfo(picker.SelectedLanguage);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void DisplayConnectDialog()
        {
            using (ConnectDialog newConnection = new ConnectDialog())
            {
                // The dialog starts empty. An empty name on OK becomes "localhost" with no port,
                // while "srv01" with port 8080 becomes "srv01:8080".
                newConnection.ServerName = string.Empty;
                if (ShowDialog(newConnection) == System.Windows.Forms.DialogResult.OK)
                {

                    string serverName = newConnection.ServerName;
                    if (string.IsNullOrEmpty(serverName))
                    {
                        serverName = @"localhost";
                    }
                    else
                    {
                        serverName = string.Format("{0}:{1}",
                            serverName, newConnection.Port);
                    }
                    // A name already in either list is not added. If
                    // ER.NewInvalidOperationException(200) throws, its exception is shown, and the
                    // method returns in both paths.
                    if (connectedServers.Contains(serverName) ||
                        unconnectedServers.Contains(serverName))
                    {
                        try
                        {
                            ER.NewInvalidOperationException(200);
                            return;
                        }
                        catch (Exception ex)
                        {
                            ShowErrorDialog(ex);
                            return;
                        }
                    }
                    try
                    {
                        // AddChild(…, true) saves the endpoint and shows its own failures. Any
                        // exception that still escapes is passed with code 301 and its message to
                        // ER.NewException, and the result is shown.
                        AddChild(serverName, true);
                    }
                    catch (Exception ex)
                    {
                        Exception newEx = ER.NewException(301,
                                ex, ex.Message);
                        ShowErrorDialog(newEx);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for a name from ServerList without saving an endpoint. Names already in
        /// unconnectedServers are skipped.
        /// </summary>
        private void AddUnconnectedCihld(String serverName)
        {
            if (!unconnectedServers.Contains(serverName))
            {
                ScopeNode newChild = new AgentNode(serverName);
                Children.Add(newChild);
                unconnectedServers.Add(serverName);
            }
        }
        #endregion
    }
}
