/*
 * Client-side INode that sends each call through CachedClientWrapper's RunWcfOperation, tagged
 * with the operation's name, using the shared scheduler client cache for the target node address.
 * The base also receives the in-process node and its id, read from static fields when each
 * NodeClient is constructed.
 */
using Obnevio.DistributedComputingCluster.Common;
using Obnevio.DistributedComputingCluster.Common.Communication;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Communication;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Node
{
    public class NodeClient : CachedClientWrapper<INode>, INode
    {
        /// <summary>
        /// Process-wide values; SetInProcessNode replaces both, but only NodeClients created
        /// afterwards receive the new pair, because the constructor reads them once.
        /// </summary>
        static private INode inProcessNode = null;
        static private NodeId inProcessNodeId = NodeId.Empty;

        /// <summary>
        /// The static values are passed at this moment; later changes to them do not reach this
        /// instance.
        /// </summary>
        public NodeClient(NodeAddress nodeAddress) : base(nodeAddress, DpsCommunicationMultiNodeClientCache.SchedulerInstance,inProcessNode,inProcessNodeId)
        {
        }

        

        static public void SetInProcessNode( NodeId inProcessNodeId, INode inProcessNode )
        {
            NodeClient.inProcessNodeId = inProcessNodeId;
            NodeClient.inProcessNode = inProcessNode;
        }

        public void AddRoleToPrincipals(AuthorizationRole role, List<string> sids)
        {
            // Each wrapper passes its own method name as the operation label next to the lambda
            // that makes the call.
            this.RunWcfOperation((node) => { node.AddRoleToPrincipals(role, sids); }, "AddRoleToPrincipals");
        }

        public void RemoveRoleFromPrincipals(AuthorizationRole role, List<string> sids)
        {
            this.RunWcfOperation((node) => { node.RemoveRoleFromPrincipals(role, sids); }, "RemoveRoleFromPrincipals");
        }

        public NodeAddress GetNodeAddress()
        {
            return this.RunWcfOperation((node) => { return node.GetNodeAddress(); }, "GetNodeAddress");
        }

        public NodeAddress GetRegisteredSchedulerAddress()
        {
            return this.RunWcfOperation((node) => { return node.GetRegisteredSchedulerAddress(); }, "GetRegisteredSchedulerAddress");
        }

        public void SetNodeServiceSettings(NodeComminicationSettingsChanges serviceSettings)
        {
            this.RunWcfOperation((node) => { node.SetNodeServiceSettings(serviceSettings); }, "SetNodeServiceSettings");
        }

        public RegisterSchedulerResponse RegisterScheduler(RegisterSchedulerArgs registerSchedulerArgs)
        {
            // The response built by the target node is returned to the caller unchanged.
            return this.RunWcfOperation((node) => { return node.RegisterScheduler(registerSchedulerArgs); }, "RegisterScheduler");
        }

        public void DumpDebugState()
        {
            this.RunWcfOperation((node) => { node.DumpDebugState(); }, "DumpDebugState");
        }
    }
}
