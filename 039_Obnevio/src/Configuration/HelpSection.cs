using System.Configuration;

namespace Obnevio.Configuration
{
    /// <summary>
    /// The HelpMapping configuration section: the folder of the help files and, per help
    /// topic, the help file that holds it.
    /// </summary>
    public class HelpSection : ConfigurationSection
    {
        [ConfigurationProperty("helpDirectory", DefaultValue = "")]
        public string HelpDirectory
        {
            get { return (string)base["helpDirectory"]; }
            set { base["helpDirectory"] = value; }
        }

        [ConfigurationProperty("", IsDefaultCollection = true)]
        public HelpElementCollection HelpElements
        {
            get { return (HelpElementCollection)base[""]; }
        }
    }

    /// <summary>
    /// One help topic and its help file.
    /// </summary>
    public class HelpElement : ConfigurationElement
    {
        [ConfigurationProperty("helpTopic", IsKey = true, IsRequired = true)]
        public string HelpTopic
        {
            get { return (string)base["helpTopic"]; }
            set { base["helpTopic"] = value; }
        }

        [ConfigurationProperty("helpFile", IsRequired = true)]
        public string HelpFile
        {
            get { return (string)base["helpFile"]; }
            set { base["helpFile"] = value; }
        }
    }

    /// <summary>
    /// The help elements of the section, by topic.
    /// </summary>
    public class HelpElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new HelpElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((HelpElement)element).HelpTopic;
        }
    }
}
