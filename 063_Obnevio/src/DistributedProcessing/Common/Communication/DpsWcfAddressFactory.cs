/*
 * Builds the WCF addresses, net.tcp bindings and duplex channel factories used to reach cluster
 * nodes and module host processes. Addresses are formatted from host names, ports and fixed paths.
 * Bindings are chosen by privacy/security mode over one shared base with raised size limits.
 * DpsChannelFactoryFactory joins the two: it takes a NodeAddress, picks the binding from its
 * security mode and points it at the node's buffered port.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    /// <summary>
    /// Addresses of the cluster's services: nodes talk net.tcp on their buffered port, a node and
    /// its module host processes talk over named pipes on the same machine, and a node's metadata
    /// is served over HTTP.
    /// </summary>
    public static class DpsWcfAddressFactory
    {
        public static Uri GetDpsCommunicationEndpointUri(string hostName, int portNum)
        {
            return new Uri(string.Format("net.tcp://{0}:{1}/DpsCommunication", hostName, portNum));
        }

        /// <summary>
        /// The suffix becomes the last path segment, so each module host gets its own pipe. Because
        /// the host is localhost, the pipe is reachable only on the same machine.
        /// </summary>
        public static Uri GetModuleHostServiceEndpointUri(string uniqueUriSuffix)
        {
            return new Uri(string.Format("net.pipe://localhost/LfDccModuleHost/{0}", uniqueUriSuffix));
        }

        /// <summary>
        /// Has no suffix, so every caller gets the same callback address.
        /// </summary>
        public static Uri GetModuleHostCallbackServiceEndpointUri()
        {
            return new Uri("net.pipe://localhost/LfDccModuleHostCallback");
        }

        /// <summary>
        /// Uses the node's metadata port, not the buffered port the net.tcp endpoint uses.
        /// </summary>
        public static Uri GetNodeMetaDataServiceEndpointUri(NodeAddress nodeAddress)
        {
            return new Uri(string.Format("http://{0}:{1}/NodeMetaData", nodeAddress.HostName, nodeAddress.MetaDataPortNum));
        }
    }

    /// <summary>
    /// The net.tcp bindings of the three privacy/security modes; messages and buffers may be as
    /// large as the file chunks and job data need.
    /// </summary>
    public static class DpsNetTcpBindingFactory
    {
        /// <summary>
        /// The transport carries no client credential; callers are identified by Windows
        /// credentials inside the messages.
        /// </summary>
        public static NetTcpBinding CreateNetTcpBindingWithCertificateTransportSecurityAndWindowsMessageCredentials()
        {
            NetTcpBinding binding = CreateNetTcpBinding(SecurityMode.TransportWithMessageCredential);
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            return binding;
        }

        public static NetTcpBinding CreateNetTcpBindingWithWindowsTransportSecurity()
        {
            NetTcpBinding binding = CreateNetTcpBinding(SecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
            return binding;
        }

        public static NetTcpBinding CreateNetTcpBindingWithNoSecurity()
        {
            return CreateNetTcpBinding(SecurityMode.None);
        }

        /// <summary>
        /// Setting every buffer, message size and reader quota to its maximum lifts the WCF default
        /// limits. Without this, large messages would be rejected.
        /// </summary>
        private static NetTcpBinding CreateNetTcpBinding(SecurityMode securityMode)
        {
            NetTcpBinding binding = new NetTcpBinding(securityMode);
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            return binding;
        }

        /// <summary>
        /// Any mode other than the three listed throws NotImplementedException.
        /// </summary>
        public static NetTcpBinding CreateNetTcpBinding(PrivacySecurityMode privacySecurityMode)
        {
            switch (privacySecurityMode)
            {
                case PrivacySecurityMode.EncryptionWithServerCertificate:
                    return CreateNetTcpBindingWithCertificateTransportSecurityAndWindowsMessageCredentials();
                case PrivacySecurityMode.EncryptionWithWindowsCredentials:
                    return CreateNetTcpBindingWithWindowsTransportSecurity();
                case PrivacySecurityMode.NoPrivacyNoSecurity:
                    return CreateNetTcpBindingWithNoSecurity();
                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Channel factories to a node's communication endpoint, with the node's security mode.
    /// </summary>
    public static class DpsChannelFactoryFactory
    {
        /// <summary>
        /// Wrapping the callback in an InstanceContext lets the node call back on the duplex
        /// channel.
        /// </summary>
        public static DuplexChannelFactory<T> CreateDuplexChannelFactory<T>(NodeAddress nodeAddress, object callback)
        {
            Binding binding = DpsNetTcpBindingFactory.CreateNetTcpBinding(nodeAddress.PrivacySecurityMode);
            EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetDpsCommunicationEndpointUri(nodeAddress.HostName, nodeAddress.BufferedPortNum));
            return new DuplexChannelFactory<T>(new InstanceContext(callback), binding, address);
        }
    }
}
