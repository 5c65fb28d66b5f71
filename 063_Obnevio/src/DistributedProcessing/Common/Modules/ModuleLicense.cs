/*
 * Serializable set of license limits handed to modules: demo mode, an optional page limit, and an
 * optional restriction of Lfs connections to listed serials. The parameterless constructor sets
 * every flag to false, the page limit to zero and the serials to an empty list. ToString renders
 * all the fields through DebugSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Obnevio.DistributedProcessing.Common.Logging;
namespace Obnevio.DistributedProcessing.Common.Modules
{
    [DataContract]
    public class ModuleLicense
    {
        public ModuleLicense()
            : this(false, false, 0, false, new List<string>())
        {
        }

        public ModuleLicense(bool demoMode, bool enforcePageLimit, int pageLimit, bool shouldLimitLfsConnectionsBySerials, List<string> lfsSerials)
        {
            DemoMode = demoMode;
            EnforcePageLimit = enforcePageLimit;
            PageLimit = pageLimit;
            ShouldLimitLfsConnectionsBySerials = shouldLimitLfsConnectionsBySerials;
            LfsSerials = lfsSerials;
        }

        [DataMember]
        public bool DemoMode { get; set; }
        [DataMember]
        public bool EnforcePageLimit { get; set; }
        [DataMember]
        public int PageLimit { get; set; }
        [DataMember]
        public List<string> LfsSerials { get; set; }
        [DataMember]
        public bool ShouldLimitLfsConnectionsBySerials { get; set; }
        public override string ToString()
        {
            var worker = new DebugSerializer();
            return worker.Serialize(this);
        }
    }
}
