using System;
using Microsoft.ManagementConsole;
using System.ServiceModel;
using Obnevio.QuickFields.Agent.Console;

namespace Obnevio.QuickFields.Agent.Nodes
{
	abstract public class ServiceBaseNode : BaseNode
	{
		/// <summary>
		/// The name of the server that this instance of the AgentNode represents.
		/// The server name is either machine:port or just the machine name to use the default port.
		/// </summary>
		private string serverName;
		private string loadingError;
		private Exception loadingException;

		/// <summary>
		/// Constructor specifies the server name that that node represents.
		/// </summary>
		/// <param name="serverName">Name of the server that this node represents. (machine:port)</param>
		public ServiceBaseNode(string serverName, Guid guid, bool hideExpand)
			: base(guid, hideExpand)
		{
			this.serverName = serverName;
		}

		public string LoadingError
		{
			get { return this.loadingError; }
			protected set { this.loadingError = value; }
		}

		public Exception LoadingException
		{
			get { return this.loadingException; }
			protected set { this.loadingException = value; }
		}

		public string ServerName
		{
			get { return this.serverName; }
			protected set { this.serverName = value; }
		}

		public bool HasLoadingError
		{
			get { return !string.IsNullOrEmpty(this.loadingError); }
		}

		public bool HasLoadingException
		{
			get { return this.loadingException != null; }
		}

		abstract public void RefreshItemsFromServer(Status status);
		private IAgentClient service;
		internal IAgentClient API
		{
			get
			{
				// A connection is reopened whenever the stored client is not a communication
				// object or its state is not Opened. This covers both faulted and closed channels.
				if ((this.service as System.ServiceModel.ICommunicationObject) == null || ((System.ServiceModel.ICommunicationObject)this.service).State != CommunicationState.Opened)
				{
					this.service = this.OpenConnection();
				}
				return this.service;
			}
		}

		/// <summary>
		/// Open a connection to the service host. Will share one connection per server.
		/// </summary>
		/// <returns></returns>
		internal virtual IAgentClient OpenConnection()
		{
			return OpenConnection(true);
		}

		/// <summary>
		/// Open a connection to the service host
		/// </summary>
		/// <param name="shared">True to use share one service connection per server. False to open a new one.</param>
		/// <returns></returns>
		internal virtual IAgentClient OpenConnection(bool shared)
		{
			AgentSnapIn snapin = (AgentSnapIn)this.SnapIn;
			IAgentClient service = null;
			bool? retryResult    = null;
			do
			{
				bool newConnection = true;
				if (retryResult != null)
				{
					newConnection = false;
					retryResult   = false;
				}

				try
				{
					service = snapin.CreateManagerService(this.serverName, shared, newConnection);
				}
				// 'ProtocolException' in the command below can be because we are using the incorrect WCF binding
				catch (ProtocolException p)
				{
					if (retryResult == null)
						retryResult = true;
					Exception exceptionToShow = ER.NewInvalidOperationException(302, p);
					// On the first failure retryResult has just been set to true, so the loop
					// continues. On the retry it is false, so the error is thrown.
					if ((retryResult != null && retryResult.Value == false) || retryResult == null)
						throw exceptionToShow;
				}
				catch
				{
					throw;
				}
			} while(retryResult == true);

			return service;
		}
	}
}
