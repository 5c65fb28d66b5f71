/*
 * Four sub-service states, exchanged by member name through data contract serialization; Stopped
 * is the default.
 */
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
    [DataContract]
    public enum SubServiceStatus
    {
        [EnumMember]
        Stopped,
        [EnumMember]
        Starting,
        [EnumMember]
        Started,
        [EnumMember]
        Stopping
    }
}
