using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Roles an administrator grants to Windows principals (by SID) on a node.
    /// </summary>
    [DataContract]
    public enum AuthorizationRole
    {
        [EnumMember]
        Administrator = 0,
        [EnumMember]
        JobSubmitter = 1,
        [EnumMember]
        ClusterNode = 2,
    }
}
