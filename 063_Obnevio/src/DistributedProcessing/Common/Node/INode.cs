/*
 * Service contract for node administration: reading the node's address and registered scheduler,
 * granting or removing an authorization role for principals, changing communication settings,
 * registering a scheduler and dumping debug state. Operation names carry the INode prefix, and
 * faults travel as DpsFault.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Obnevio.DistributedComputingCluster.Common;
using Obnevio.DistributedComputingCluster.Common.Node;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Node
{
    [ServiceContract]
    public interface INode
    {
        [OperationContract(Name = "INode.GetNodeAddress")]
        [FaultContract(typeof(DpsFault))]
        NodeAddress GetNodeAddress();

        [OperationContract(Name = "INode.GetRegisteredSchedulerAddress")]
        [FaultContract(typeof(DpsFault))]
        NodeAddress GetRegisteredSchedulerAddress();

        /// <summary>
        /// Principals are given as a list of SID strings, and the one role applies to the whole
        /// list.
        /// </summary>
        [OperationContract(Name = "INode.AddRoleToPrincipals")]
        [FaultContract(typeof(DpsFault))]
        void AddRoleToPrincipals(AuthorizationRole role, List<string> sids);

        [OperationContract(Name = "INode.RemoveRoleFromPrincipals")]
        [FaultContract(typeof(DpsFault))]
        void RemoveRoleFromPrincipals(AuthorizationRole role, List<string> sids);

        [OperationContract(Name = "INode.SetNodeServiceSettings")]
        [FaultContract(typeof(DpsFault))]
        void SetNodeServiceSettings(NodeComminicationSettingsChanges serviceSettings);

        [OperationContract(Name = "INode.RegisterScheduler")]
        [FaultContract(typeof(DpsFault))]
        RegisterSchedulerResponse RegisterScheduler(RegisterSchedulerArgs registerSchedulerArgs);

        [OperationContract(Name = "INode.DumpDebugState")]
        [FaultContract(typeof(DpsFault))]
        void DumpDebugState();
    }
}
