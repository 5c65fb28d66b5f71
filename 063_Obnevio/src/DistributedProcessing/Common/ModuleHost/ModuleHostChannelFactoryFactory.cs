/*
 * Builds a WCF channel factory for IModuleHost over the shared named-pipe binding. The caller's
 * suffix is turned into the module host service endpoint URI, so one suffix addresses one
 * endpoint.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public class ModuleHostChannelFactoryFactory
    {
        static public ChannelFactory<IModuleHost> CreateCommunicationFactory( string uniqueUriSuffix )
        {
            // Null, empty and whitespace suffixes such as "" or "  " are rejected before any
            // binding or address is created.
            if (string.IsNullOrWhiteSpace(uniqueUriSuffix))
            {
                throw new ArgumentException("Given uri suffix was null or whitespace.");
            }


            // For performance reasons it's better to use NetNamedPipeBinding instead of NetTcpBinding
            NetNamedPipeBinding netTcpBinding = DpsNetNamedPipeBindingFactory.CreateNetNamedPipeBinding();
            
            EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetModuleHostServiceEndpointUri(uniqueUriSuffix));

            return new ChannelFactory<IModuleHost>(netTcpBinding, address);
        }
    }
}
