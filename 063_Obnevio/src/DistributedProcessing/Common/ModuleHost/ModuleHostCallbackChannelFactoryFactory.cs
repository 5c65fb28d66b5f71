/*
 * Builds the WCF channel factory for IModuleHostCallback. It uses a named-pipe binding with
 * default settings, aimed at the callback service endpoint URI. ModuleHostCallbackClientCache
 * calls this to create its channels.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    internal class ModuleHostCallbackChannelFactoryFactory
    {
        static public ChannelFactory<IModuleHostCallback> CreateCommunicationFactory()
        {
            NetNamedPipeBinding netTcpBinding = new NetNamedPipeBinding();

            EndpointAddress address = new EndpointAddress(DpsWcfAddressFactory.GetModuleHostCallbackServiceEndpointUri());

            return new ChannelFactory<IModuleHostCallback>(netTcpBinding, address);
        }
    }
}
