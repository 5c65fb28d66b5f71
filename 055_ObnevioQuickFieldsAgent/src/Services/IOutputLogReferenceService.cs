using Obnevio.QuickFields.Agent.ComponentModel;
using System.IO;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Services
{
    using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
    [ServiceContract]
    public interface IOutputLogReferenceService
    {
        /// <summary>
        /// Streams the part of an output log that the reference and part select.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part);
    }
}
