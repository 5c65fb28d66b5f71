using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Names the help topic of a form or control: HelpId indexes MetadataHelpId.HelpUrls
    /// (read by MetadataHelpProvider.RegisterControl).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class HelpTopicAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the help id of the topic.
        /// </summary>
        public int HelpId { get; set; }
    }
}
