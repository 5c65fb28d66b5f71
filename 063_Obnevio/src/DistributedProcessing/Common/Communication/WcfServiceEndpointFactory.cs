/*
 * Builds WCF service endpoints for the IDpsCommunication contract at a given URI. Each method
 * pairs that contract with a NetTcpBinding from DpsNetTcpBindingFactory that has a different
 * security mode: certificate transport with Windows message credentials, Windows transport
 * security, or none. The contract description is built once when the type is initialized and
 * shared by every endpoint this class returns. Callers choose a security mode by choosing the
 * method.
 */
using Obnevio.DistributedProcessing.Common;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    public static class WcfServiceEndpointFactory
    {
        /// <summary>
        /// Creates a NetTcpBinding that is using CertificateTransport for client 
        /// and WindowsMessage for server
        /// </summary>
        public static ServiceEndpoint CreateEndpointWithCertificateTransportSecurityAndWindowsMessageCredentials(Uri uri)
        {
            // All binding settings come from DpsNetTcpBindingFactory, and only the address comes
            // from the caller.
            NetTcpBinding netTcpBindingForSerivceToUse = DpsNetTcpBindingFactory.CreateNetTcpBindingWithCertificateTransportSecurityAndWindowsMessageCredentials();

            EndpointAddress endpointAddress = new EndpointAddress(uri);
            return new ServiceEndpoint(dpsCommunicationContractDescription, netTcpBindingForSerivceToUse, endpointAddress);
        }

        /// <summary>
        /// Creates a NetTcpBinding that is using Windows client and server credentials
        /// </summary>
        public static ServiceEndpoint CreateEndpointWithWindowsTransportSecurity(Uri uri)
        {
            NetTcpBinding netTcpBindingForSerivceToUse = DpsNetTcpBindingFactory.CreateNetTcpBindingWithWindowsTransportSecurity();

            EndpointAddress endpointAddress = new EndpointAddress(uri);
            return new ServiceEndpoint(dpsCommunicationContractDescription, netTcpBindingForSerivceToUse, endpointAddress);
        }

        /// <summary>
        /// Creates a NetTcpBinding that has no security
        /// </summary>
        public static ServiceEndpoint CreateEndpointWithNoSecurity(Uri uri)
        {
            NetTcpBinding netTcpBindingForSerivceToUse = DpsNetTcpBindingFactory.CreateNetTcpBindingWithNoSecurity();

            EndpointAddress endpointAddress = new EndpointAddress(uri);
            return new ServiceEndpoint(dpsCommunicationContractDescription, netTcpBindingForSerivceToUse, endpointAddress);
        }

        #region private members

        /// <summary>
        /// Reflected from the interface once and reused for every endpoint.
        /// </summary>
        private static ContractDescription dpsCommunicationContractDescription = ContractDescription.GetContract(typeof(IDpsCommunication));
        #endregion
    }
}
