using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Obnevio.Configuration
{
    /// <summary>
    /// Holds the type configurations read from configuration files (each Type element of a file, see
    /// <see cref="TypeConfigurationFile"/>) for one location, and answers them by category.
    /// </summary>
    public class ConfigurationFileManager
    {
        readonly List<TypeConfigurationFile> configurations = new List<TypeConfigurationFile>();

        public ConfigurationFileManager() : this(TypeConfigurationLocation.Default)
        {
        }

        public ConfigurationFileManager(TypeConfigurationLocation location)
        {
            Location = location;
        }

        /// <summary>The location the files of this manager come from.</summary>
        public TypeConfigurationLocation Location { get; }

        /// <summary>The configurations of the category (case-insensitive), in the order read.</summary>
        public IList<TypeConfigurationFile> FilterByCategory(string category)
        {
            return configurations.Where(c => string.Equals(c.Category, category, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Reads every Type element of the file; the root's Version attribute is handed to each.</summary>
        public void AddFile(string path)
        {
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true }))
            {
                reader.MoveToContent();
                string version = reader.GetAttribute("Version");
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Type")
                    {
                        TypeConfigurationFile configuration = new TypeConfigurationFile();
                        configuration.ReadXml(reader, version);
                        configuration.Location = Location;
                        configurations.Add(configuration);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
        }

        /// <summary>Replaces the configurations with those of the files in the folder that match the pattern (e.g. "*.xml").</summary>
        protected void RetrieveTypeConfigurations(string directory, string searchPattern)
        {
            configurations.Clear();
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                foreach (string file in Directory.GetFiles(directory, searchPattern))
                {
                    try
                    {
                        AddFile(file);
                    }
                    catch (XmlException)
                    {
                        // a file that is no configuration file is passed over
                    }
                }
            }
            OnAfterRetrieveConfigurations();
        }

        protected virtual void OnAfterRetrieveConfigurations()
        {
        }
    }
}
