/*
 * Cache of communication clients keyed by node address: callers Take one for a node and Add it
 * back after use, as CachedClientWrapper does.
 */
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Communication;
namespace Obnevio.DistributedComputingCluster.Common.Communication
{
    public interface IDpsCommunicationMultiNodeClientCache
    {
        IDpsCommunication Take(NodeAddress nodeAddress);
        void Add(NodeAddress nodeAddress, IDpsCommunication client);
    }
}
