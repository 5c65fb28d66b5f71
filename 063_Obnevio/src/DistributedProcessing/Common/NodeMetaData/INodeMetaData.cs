using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common.NodeMetaData
{
    /// <summary>
    /// Unsecured HTTP service by which other machines find out how to reach a node.
    /// </summary>
    [ServiceContract]
    public interface INodeMetaData
    {
        [OperationContract(Name = "INodeMetaData.GetNodeAddress")]
        NodeAddress GetNodeAddress();
    }
}
