/*
 * Delegate types for creating a client for a node address, disposing it, and ensuring it is open,
 * with T limited to reference types.
 */
namespace Obnevio.DistributedProcessing.Common.Communication
{
    using System.ServiceModel;

    internal delegate T CreateClientDelegate<T>(NodeAddress nodeAddress)
        where T : class;

    internal delegate void DisposeClientDelegate<T>(T client)
        where T : class;

    internal delegate T EnsureClientIsOpenDelegate<T>(T client, NodeAddress nodeAddress)
        where T : class;
}
