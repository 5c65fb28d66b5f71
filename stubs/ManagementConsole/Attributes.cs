// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): the attributes that describe a snap-in to the
// console. Written from the Agent console snap-in's use; MMC is a Windows host program and is not served.
using System;

namespace Microsoft.ManagementConsole
{
    /// <summary>Registers a snap-in class: its id, name, description and vendor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string snapInId)
        {
            this.SnapInId = snapInId;
        }

        public string SnapInId { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Vendor { get; set; }
    }

    /// <summary>Names the snap-in's help file.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInHelpTopicAttribute : Attribute
    {
        public SnapInHelpTopicAttribute(string helpTopic)
        {
            this.HelpTopic = helpTopic;
        }

        public string HelpTopic { get; private set; }
        public bool ApplicationBaseRelative { get; set; }
    }

    /// <summary>Names a help file linked into the console's help.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInLinkedHelpTopicAttribute : Attribute
    {
        public SnapInLinkedHelpTopicAttribute(string helpTopic)
        {
            this.HelpTopic = helpTopic;
        }

        public string HelpTopic { get; private set; }
        public bool ApplicationBaseRelative { get; set; }
    }

    /// <summary>Names the file that holds the snap-in's about information and its icon.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInAboutAttribute : Attribute
    {
        public SnapInAboutAttribute(string resourceModule)
        {
            this.ResourceModule = resourceModule;
        }

        public string ResourceModule { get; private set; }
        public int IconId { get; set; }
    }
}
