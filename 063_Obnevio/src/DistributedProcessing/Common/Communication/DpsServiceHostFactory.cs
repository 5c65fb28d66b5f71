/*
 * Builds WCF service hosts, each with a single endpoint, for four services. The main node
 * communication host is throttled to 500 calls, instances and sessions, and it always includes
 * exception details in faults. Its endpoint security follows the node's privacy mode, and when
 * server-certificate encryption is chosen it also loads the certificate. The two module host
 * services use named pipes. The node metadata service uses unsecured WSHttp. Each host is returned
 * unopened.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.ModuleHost;
using Obnevio.DistributedProcessing.Common.NodeMetaData;

namespace Obnevio.DistributedProcessing.Common.Communication
{
  public static class DpsServiceHostFactory
  {
    public static ServiceHost CreateDpsCommunicationServiceHost(NodeAddress nodeAddress, IDpsCommunication serviceObject)
    {
      // No base addresses are given, because each endpoint added below carries its full address.
      ServiceHost serviceHost = new ServiceHost(serviceObject, new Uri[0]);
      ServiceThrottlingBehavior behavior = new ServiceThrottlingBehavior();
      behavior.MaxConcurrentCalls = 500;
      behavior.MaxConcurrentInstances = 500;
      behavior.MaxConcurrentSessions = 500;
      serviceHost.Description.Behaviors.Add(behavior);
      // IncludeExceptionDetailInFaults ends up true whether or not a debug behavior was already
      // present on the host.
      ServiceDebugBehavior serviceDebugBehavior = serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
      if (serviceDebugBehavior == null)
        serviceHost.Description.Behaviors.Add(new ServiceDebugBehavior()
        {
          IncludeExceptionDetailInFaults = true
        });
      else if (!serviceDebugBehavior.IncludeExceptionDetailInFaults)
        serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
      ServiceEndpoint endpoint = DpsServiceHostFactory.CreateServiceEndpoint(nodeAddress);
      serviceHost.AddServiceEndpoint(endpoint);
      // The thumbprint, with its whitespace removed, is looked up in the local machine's personal
      // store. The certificate is only set up for the mode that needs a server certificate.
      if (nodeAddress.PrivacySecurityMode == PrivacySecurityMode.EncryptionWithServerCertificate)
        serviceHost.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindByThumbprint, DpsServiceHostFactory.RemoveWhiteSpace(nodeAddress.SslConfig.ServerCertificateThumbPrint));
      return serviceHost;
    }

    public static ServiceHost CreateModuleHostService(IModuleHost serviceObject, string uniqueUriSuffix)
    {
      ServiceHost serviceHost = new ServiceHost(serviceObject, new Uri[0]);
      NetNamedPipeBinding binding = DpsNetNamedPipeBindingFactory.CreateNetNamedPipeBinding();
      EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetModuleHostServiceEndpointUri(uniqueUriSuffix));
      ServiceEndpoint endpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof (IModuleHost)), binding, address);
      serviceHost.AddServiceEndpoint(endpoint);
      return serviceHost;
    }

    public static ServiceHost CreateModuleHostCallbackService(IModuleHostCallback serviceObject)
    {
      ServiceHost serviceHost = new ServiceHost(serviceObject, new Uri[0]);
      NetNamedPipeBinding binding = DpsNetNamedPipeBindingFactory.CreateNetNamedPipeBinding();
      EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetModuleHostCallbackServiceEndpointUri());
      ServiceEndpoint endpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof (IModuleHostCallback)), binding, address);
      serviceHost.AddServiceEndpoint(endpoint);
      return serviceHost;
    }

    public static ServiceHost CreateNodeMetaDataService(SystemConfig systemConfig, INodeMetaData serviceObject)
    {
      ServiceHost serviceHost = new ServiceHost(serviceObject, new Uri[0]);
      // SecurityMode.None: this endpoint has no transport or message security.
      WSHttpBinding binding = new WSHttpBinding(SecurityMode.None);
      EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetNodeMetaDataServiceEndpointUri(systemConfig.ServiceConfig.NodeAddressOfLocalNode));
      ServiceEndpoint endpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof (INodeMetaData)), binding, address);
      serviceHost.AddServiceEndpoint(endpoint);
      return serviceHost;
    }

    private static ServiceEndpoint CreateServiceEndpoint(NodeAddress nodeAddress)
    {
      // The endpoint listens on "localhost" at the node's buffered port, whatever host name the
      // NodeAddress holds.
      Uri endpointUri = DpsWcfAddressFactory.GetDpsCommunicationEndpointUri("localhost", nodeAddress.BufferedPortNum);
      switch (nodeAddress.PrivacySecurityMode)
      {
        case PrivacySecurityMode.EncryptionWithServerCertificate:
          return WcfServiceEndpointFactory.CreateEndpointWithCertificateTransportSecurityAndWindowsMessageCredentials(endpointUri);
        case PrivacySecurityMode.EncryptionWithWindowsCredentials:
          return WcfServiceEndpointFactory.CreateEndpointWithWindowsTransportSecurity(endpointUri);
        case PrivacySecurityMode.NoPrivacyNoSecurity:
          return WcfServiceEndpointFactory.CreateEndpointWithNoSecurity(endpointUri);
        // A privacy mode with no matching case throws NotImplementedException, so the host is
        // never built.
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Drops every whitespace character. For example, "a1 b2\tc3" becomes "a1b2c3". A null string
    /// throws when the foreach starts.
    /// </summary>
    private static string RemoveWhiteSpace(string str)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (char c in str)
      {
        if (!char.IsWhiteSpace(c))
          stringBuilder.Append(c);
      }
      return stringBuilder.ToString();
    }
  }
}
