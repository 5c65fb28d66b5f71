/*
 * A client pool for one module host process. The WcfClientCache base is limited to maxNumClients
 * clients, and every channel factory the base asks for is created for this process's URI suffix.
 */
using Obnevio.DistributedProcessing.Common.Communication;
using System.ServiceModel;
namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    public class ModuleHostSingleProcessClientCache : WcfClientCache<IModuleHost>
    {
        private string uniqueUriSuffix;

        public ModuleHostSingleProcessClientCache(string uniqueUriSuffix, int maxNumClients) 
            : base(maxNumClients)
        {
            this.uniqueUriSuffix = uniqueUriSuffix;
        }

        protected override ChannelFactory<IModuleHost> CreateChannelFactory()
        {
            return ModuleHostChannelFactoryFactory.CreateCommunicationFactory(uniqueUriSuffix);
        }
    }
}
