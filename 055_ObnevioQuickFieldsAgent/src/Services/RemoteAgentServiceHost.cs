/*
 * Hosts the remote agent service over net.tcp when the settings allow remote connections, and
 * tears it down again. Start closes any earlier host and puts the agent factory in
 * AgentService.Factory for the service instances. It then binds IAgentService at localhost on the
 * configured port, using Windows transport security when Windows authentication is on. Last, it
 * installs the Authorizer and opens the host. Stop and Restart both go through InternalStop.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Obnevio.QuickFields.Agent.Runtime;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Services
{
	[ServiceBehavior (InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class RemoteAgentServiceHost : IAgentCommunicationService
	{
		private ServiceHost serviceHost;

		public void Start (object agentApplication, IServiceProvider provider)
		{
			if (this.serviceHost != null)
				this.serviceHost.Close ();
                
            AgentApplication application = (AgentApplication)agentApplication;
            Settings settings = application == null ? null : application.CurrentSettings;
            // Hosting needs RemoteConnectionsAllowed set and DisableRemoteConnections clear.
            // Otherwise the earlier host has just been closed and no new one is opened.
            if (settings != null && settings.RemoteConnectionsAllowed && settings.DisableRemoteConnections == false) {
				int port = application.CurrentSettings.RemoteServicePort;
				bool secure = application.CurrentSettings.WindowsAuthentication;
				
				// A negative port falls back to 8092, so the check below always passes.
				if (port < 0) { port = 8092; }
				if (port > -1) {
					// Hold onto the agent so we can get it from our service
					AgentService.Factory = (AgentFactoryBase)provider.GetService (typeof (AgentFactoryBase));
					
					this.serviceHost = new ServiceHost (typeof (RemoteAgentService));

					// Set endpoint and binding
					NetTcpBinding binding = new NetTcpBinding ("RemoteAgentBinding");
					binding.Security.Mode = (secure == true) ? SecurityMode.Transport : SecurityMode.None;
					binding.Security.Transport.ClientCredentialType = (secure == true) ? TcpClientCredentialType.Windows : TcpClientCredentialType.None;

					string serviceAddress = string.Format (@"net.tcp://localhost:{0}/QuickFieldsAgent8Service", port);
                    
                    try {
                        Obnevio.KnownTypesSerializerBehavior.Apply (serviceHost.AddServiceEndpoint (typeof (IAgentService), binding, serviceAddress).Contract);
                        this.serviceHost.Authorization.ServiceAuthorizationManager = new Authorizer();
                        serviceHost.Open();
                    } catch (AddressAlreadyInUseException ex) {
                        ServiceFault.Throw (ServiceFaultCode.PortInUse, port.ToString (), ex);
                    } catch (Exception ex) {
                        AgentLogger.WriteCriticalException (ex);
                    }
				}
			}
		}
		

		public void Stop (object agentApplication, IServiceProvider provider)
		{
			InternalStop ();
		}

		internal void InternalStop ()
		{
			try {
				if (serviceHost != null) {
					// A faulted WCF host cannot be closed gracefully, so it is aborted instead.
					// The field is cleared so a later Start builds a fresh host.
					if (serviceHost.State == CommunicationState.Faulted)
						serviceHost.Abort();
					else
						serviceHost.Close ();
					serviceHost = null;
				}
			} catch (Exception ex) {
				AgentLogger.WriteDiagnosticError (ex);
			}
		}

		internal void Restart (object agentApplication, IServiceProvider provider)
		{
			this.Stop (agentApplication, provider);
			this.Start (agentApplication, provider);
		}
	}
}
