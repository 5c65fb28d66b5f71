/*
 * Serializable data contract that carries the worker license handed to a module host.
 */
using Obnevio.DistributedProcessing.InternalCommon.Licensing;
using System.Runtime.Serialization;

namespace Obnevio.DistributedComputingCluster.Common.ModuleHost
{
    [DataContract]
    public class ModuleHostConfig
    {
        [DataMember]
        public WorkerLicense WorkerLicense { get; set; }
    }
}
