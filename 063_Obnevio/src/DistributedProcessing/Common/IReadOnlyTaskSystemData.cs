/*
 * Exposes job-source, scheduler and file-host addresses plus the module license as getters, while
 * WorkerAddress can only be set and has no getter.
 */
using Obnevio.DistributedComputingCluster.Common;
using Obnevio.DistributedComputingCluster.Common.FileShare;
using Obnevio.DistributedProcessing.Common.Modules;
using System.Collections.Generic;
namespace Obnevio.DistributedProcessing.Common
{
    public interface IReadOnlyTaskSystemData
    {
        Dictionary<HostedFileId, NodeAddress> HostedFileIDToNodeAddress { get; }
        ModuleLicense ModuleLicense { get; }
        NodeAddress JobSourceAddress { get; }
        NodeAddress SchedulerAddress { get; }
        NodeAddress WorkerAddress { set; }
    }
}
