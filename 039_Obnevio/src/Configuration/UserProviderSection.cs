using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;

namespace Obnevio.Configuration
{
    /// <summary>
    /// The userProviders configuration section: the user providers (Active Directory and
    /// others) that UserFactory loads.
    /// </summary>
    public class UserProviderSection : ConfigurationSection
    {
        public const string SectionName = "userProviders";

        [ConfigurationProperty("", IsDefaultCollection = true)]
        public UserProviderElementCollection UserProviders
        {
            get { return (UserProviderElementCollection)base[""]; }
        }
    }

    /// <summary>
    /// One configured user provider: its name, its type and the profile it is created with.
    /// </summary>
    public class UserProviderElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string ProviderName
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        [TypeConverter(typeof(TypeNameConverter))]
        public Type Type
        {
            get { return (Type)base["type"]; }
            set { base["type"] = value; }
        }

        [ConfigurationProperty("profile", DefaultValue = "")]
        public string Profile
        {
            get { return (string)base["profile"]; }
            set { base["profile"] = value; }
        }
    }

    /// <summary>
    /// The providers of the section, by name.
    /// </summary>
    public class UserProviderElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new UserProviderElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((UserProviderElement)element).ProviderName;
        }

        public void Add(UserProviderElement element)
        {
            BaseAdd(element);
        }
    }

    /// <summary>
    /// Reads and saves the user provider section in the user's UserProviders.config.
    /// </summary>
    public static class UserProviderConfigurationManager
    {
        /// <summary>
        /// The file the section is kept in; under the roaming application data folder.
        /// </summary>
        public static string ConfigurationFile
        {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obnevio"), "UserProviders.config"); }
        }

        /// <summary>
        /// The saved section, or null when none was saved.
        /// </summary>
        public static UserProviderSection ReadUserProviderSection()
        {
            if (!File.Exists(ConfigurationFile))
            {
                return null;
            }
            return OpenConfiguration().GetSection(UserProviderSection.SectionName) as UserProviderSection;
        }

        public static void SaveUserProviderConfiguration(UserProviderSection section)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigurationFile));
            if (!File.Exists(ConfigurationFile))
            {
                File.WriteAllText(ConfigurationFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration />\n");
            }
            System.Configuration.Configuration configuration = OpenConfiguration();
            configuration.Sections.Remove(UserProviderSection.SectionName);
            configuration.Sections.Add(UserProviderSection.SectionName, section);
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        private static System.Configuration.Configuration OpenConfiguration()
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = ConfigurationFile;
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
        }
    }
}
