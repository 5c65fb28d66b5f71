/*
 * Specialises WcfClientCache for IModuleHostCallback. It passes maxClientsCount to the base cache
 * and supplies channel factories from ModuleHostCallbackChannelFactoryFactory.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public class ModuleHostCallbackClientCache: WcfClientCache<IModuleHostCallback>
    {
        public ModuleHostCallbackClientCache(int maxClientsCount)
            : base(maxClientsCount)
        {
        }

        protected override ChannelFactory<IModuleHostCallback> CreateChannelFactory()
        {
            return ModuleHostCallbackChannelFactoryFactory.CreateCommunicationFactory();
        }
    }
}
