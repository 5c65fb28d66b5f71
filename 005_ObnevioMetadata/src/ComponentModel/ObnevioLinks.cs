using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The links page value: the entry links and the link group of an entry.
    /// </summary>
    public class ObnevioLinks
    {
        public List<ObnevioEntryLinkInfo> EntryLinks { get; set; } = new List<ObnevioEntryLinkInfo>();

        public List<ObnevioLinkGroupInfo> LinkGroup { get; set; } = new List<ObnevioLinkGroupInfo>();
    }
}
