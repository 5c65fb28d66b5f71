using System.Collections.Generic;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Help topics of the metadata dialogs by help id. The host fills the topics
    /// (MetadataPropertyDesigner.GetHelpTopic and HelpTopicAttribute give the ids).
    /// </summary>
    public static class MetadataHelpId
    {
        public static readonly Dictionary<int, string> HelpUrls = new Dictionary<int, string>();
    }
}
