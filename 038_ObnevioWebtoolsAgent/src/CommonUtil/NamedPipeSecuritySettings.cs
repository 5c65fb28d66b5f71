using System;
using System.Collections.Generic;

namespace Obnevio.WebtoolsAgent.CommonUtil
{
    /// <summary>
    /// Which local processes may use the agent's pipe (see NamedPipeSecurity).
    /// </summary>
    public class NamedPipeSecuritySettings
    {
        public bool DisableClientSecurity { get; set; }
        public bool AllowObnevioApplications { get; set; } = true;
        public List<string> ClientApplicationAllowList { get; set; }
    }
}
