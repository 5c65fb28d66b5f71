using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.UI;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// The disconnected version of the artifact, no operations are allowed
    /// </summary>
    class OfflineArtifact : OPArtifact
    {
        /// <summary>
        /// There is no connection behind this artifact.
        /// </summary>
        public OfflineArtifact() : base(null) { }
    }
}
