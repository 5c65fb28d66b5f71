using System;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.UI;
using Obnevio.QuickFields.Agent.Console;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Nodes
{
	/// <summary>
	/// This node is properly an agent server.  It has its own UI view and contains all schedule information.
	/// </summary>
	public class AgentNode : BaseNode
	{
		/// <summary>
		/// The GUID for this parent agent node.
		/// </summary>
		static Guid nodeGuid = new Guid("{C354CF27-2D86-4279-8589-FC455F4CD763}");
		/// <summary>
		/// The identifier for the Disconnect command that the system Executes.
		/// </summary>
		const string DisconnectId = "DiconnectFrom";
		/// <summary>
		/// The name of the server that this instance of the AgentNode represents.
		/// The server name is either machine:port or just the machine name to use the default port.
		/// </summary>
		string serverName;

		/// <summary>
		/// Constructor specifies the server name that that node represents.  Currently this node is always a ParentNode and IS
		/// represented on the root UI.
		/// </summary>
		/// <param name="serverName">Name of the server that this node represents. (machine:port)</param>
		public AgentNode(string serverName)
			: base(AgentNode.nodeGuid, false)
		{
			this.serverName = serverName;
			// A "machine:port" name is shown without the port. For example, "host:8080" is
			// displayed as "host".
			int portIndex = serverName.IndexOf(':');
			if (portIndex != -1)
			{
				this.DisplayName = this.serverName.Substring(0, portIndex);
			}
			else
			{
				this.DisplayName = this.serverName;
			}

			MmcListViewDescription mainListViewDesc = new MmcListViewDescription();
			mainListViewDesc.DisplayName = this.DisplayName;
			mainListViewDesc.ViewType = typeof(Obnevio.QuickFields.Agent.UI.ModedListView);
			mainListViewDesc.Options |= MmcListViewOptions.SingleSelect;
			this.ViewDescriptions.Add(mainListViewDesc);
			this.ViewDescriptions.DefaultIndex = 0;

			this.ImageIndex         = 1;
			this.SelectedImageIndex = 1;

			this.EnabledStandardVerbs = StandardVerbs.Refresh;

			SyncAction disconnect = new SyncAction(Resources.AgentNode_Disconnect, Resources.AgentNode_DisconnectDesc, 1, DisconnectId);
			this.ActionsPaneItems.Add(disconnect);
		}

		/// <summary>
		/// The name of the agent server that this node represents.
		/// </summary>
		public string ServerName
		{
			get { return this.serverName; }
		}

		/// <summary>
		/// Gets a reference to the root node for this session object.  Note that if this node is dragged anywhere else in the tree it will break.
		/// </summary>
		public Obnevio.QuickFields.Agent.Nodes.AgentRootNode RootNode
		{
			get
			{
				// Assumes the parent is an AgentRootNode. The cast throws if the node is placed
				// under any other parent.
				return (Obnevio.QuickFields.Agent.Nodes.AgentRootNode)this.Parent;
			}
		}

		/// <summary>
		/// Queries the server for the new information.
		/// </summary>
		/// <param name="status">This is the status object parameter that is given to the class.</param>
		public void RefreshData(AsyncStatus status)
		{
			// retryResult controls the loop. null means no retry has happened yet. The first
			// ProtocolException sets it to true, which repeats the loop once with newConnection
			// false. That pass sets it to false, so the loop runs at most twice. Any other
			// exception shows a dialog and ends the loop.
			bool? retryResult = null;
			do
			{
				try
				{
					MmcNativeListView.SetMyCaption(this.DisplayName);

					// Children are cleared before connecting, so a failed connect leaves the node
					// empty rather than keeping stale children.
					this.Children.Clear();
					bool newConnection = true;
					if (retryResult != null)
					{
						newConnection = false;
						retryResult   = false;
					}

					IAgentClient service = ((AgentSnapIn)this.SnapIn).CreateManagerService(this.serverName, newConnection);
					if (service != null)
					{
						Server.ConnectOptions connectOptions = new QuickFields.Agent.Server.ConnectOptions();
						service.Connect(connectOptions);
						// Nodes are built only after Connect succeeds. An exception thrown here
						// skips building the tree.
						ShowStartupFault(service);

						CurrentScheduleNode scheduleNode = new CurrentScheduleNode(this.serverName);
						SessionReferencesNode sessionNode = new SessionReferencesNode(this.serverName);
						ResultsNode resultsNode = new ResultsNode(this.serverName);
						SettingsNode settingsNode = new SettingsNode(this.serverName);

						this.Children.Add(scheduleNode);
						// The session references node sits under the schedule node, not directly
						// under the server.
						scheduleNode.Children.Add(sessionNode);
						this.Children.Add(resultsNode);
						this.Children.Add(settingsNode);
					}
				}
				// if this is a ProtocolException then it probably means that we are using the wrong WCF binding on the client,
				// so the connection is retried once without a new connection
				catch (ProtocolException p)
				{
					if (retryResult == null)
						retryResult = true;
					else
						this.ShowErrorDialog(p);
				}
				// if it is any other exception, show an error dialog box to the user
				catch (Exception e)
				{
					this.ShowErrorDialog(e);
				}
			} while (retryResult == true);
		}

		/// <summary>
		/// Expanding also connects again and rebuilds the children.
		/// </summary>
		protected override void OnExpand(AsyncStatus status)
		{
			RefreshData(status);
			base.OnExpand(status);
		}

		/// <summary>
		/// Disconnects agent server from the the node to view.
		/// </summary>
		/// <param name="action">Action performed by the user.</param>
		/// <param name="status"></param>
		protected override void OnSyncAction(SyncAction action, SyncStatus status)
		{
			// This action is bound to the disconnect command and removes itself from the UI.
			if ((string)action.Tag == AgentNode.DisconnectId)
			{
				// Removes this node from its root. Base handling still runs afterwards.
				RootNode.DeleteChild(this, true);
			}
			base.OnSyncAction(action, status);
		}

		/// <summary>
		/// A refresh command from MMC.  Updates all of the information in the UI.
		/// </summary>
		/// <param name="status"></param>
		protected override void OnRefresh(AsyncStatus status)
		{
			RefreshData(status);
			base.OnRefresh(status);
		}

	}
}
