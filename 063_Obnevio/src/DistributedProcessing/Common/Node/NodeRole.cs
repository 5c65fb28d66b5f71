using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Node
{
    /// <summary>
    /// The role in which a node uses a hosted file or serves the cluster.
    /// </summary>
    [DataContract]
    public enum NodeRole
    {
        [EnumMember]
        JobSource = 0,
        [EnumMember]
        Scheduler = 1,
        [EnumMember]
        Worker = 2,
    }
}
