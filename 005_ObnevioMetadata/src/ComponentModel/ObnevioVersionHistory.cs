using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The versions of an entry and the number of its latest one.
    /// </summary>
    public class ObnevioVersionHistory
    {
        public List<ObnevioVersionInfo> Versions { get; set; } = new List<ObnevioVersionInfo>();

        public int LatestVersionNumber { get; set; }
    }
}
