/*
 * A client cache for a single node. It supplies its base cache with duplex channel factories built
 * from the current node address and callback. A null callback is replaced by a no-op callback, so
 * channels always get one.
 */
using System;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Communication;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.Communication
{
  [Obsolete]
  public class DpsCommunicationSingleNodeClientCache : WcfClientCache<IDpsCommunication>
  {
    private NodeAddress nodeAddress;
    private IDpsCommunicationCallback callback;

    public DpsCommunicationSingleNodeClientCache(NodeAddress nodeAddress, int maxNumClients, IDpsCommunicationCallback callback = null)
      : base(maxNumClients)
    {
      this.nodeAddress = nodeAddress;
      this.callback = callback ?? new NullDpsCommunicationCallback();
    }

    protected override ChannelFactory<IDpsCommunication> CreateChannelFactory()
    {
      return DpsChannelFactoryFactory.CreateDuplexChannelFactory<IDpsCommunication>(this.nodeAddress, this.callback);
    }

    /// <summary>
    /// CreateChannelFactory reads this.nodeAddress, so after the base cache is reset, any factory
    /// created from then on uses the new address.
    /// </summary>
    public void UpdateNodeAddress(NodeAddress nodeAddress)
    {
      this.nodeAddress = nodeAddress;
      this.ResetCache();
    }
  }
}
