/*
 * Loads type configuration files from a search directory and merges them across the default,
 * system and user managers held by QFManager.Instance. The static RetrieveTypes and
 * RetrieveDefaultType methods all funnel into RetrieveMappedItems. It loads the user and system
 * managers on demand and filters each layer by category and optional sub-category. It then builds
 * one dictionary where later layers overwrite earlier ones by key and the default entry sits under
 * the empty-string key. Instance state is two flags: alreadyLoaded gates loading, and isDefault,
 * set by AddDefaultConfigFile, makes Load and Reload leave the instance alone.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Configuration
{
    /// <summary>
    /// Declares no members of its own and adds nothing to ConfigurationSection.
    /// </summary>
    internal sealed class QFConfigurationSection : ConfigurationSection
    {
    }

    public class QFConfigurationFileManager : ConfigurationFileManager
    {
        #region Private Fields

        /// <summary>
        /// Set after a load, either by EnsureLoaded or by the OnAfterRetrieveConfigurations hook,
        /// and cleared only by Reload.
        /// </summary>
        private bool alreadyLoaded;
        /// <summary>
        /// Once AddDefaultConfigFile sets this, Load and Reload do nothing, so the content added
        /// there is never replaced from disk.
        /// </summary>
        private bool isDefault;

        /// <summary>
        /// File name pattern passed with searchDirectory to RetrieveTypeConfigurations during Load.
        /// </summary>
        private string configurationFileFormat = "*.xml";

        private string searchDirectory = String.Empty;

        #endregion

        #region Constructors

        public QFConfigurationFileManager()
        {
        }

        public QFConfigurationFileManager(TypeConfigurationLocation location)
            : base(location)
        {
        }

        public QFConfigurationFileManager(string searchDirectory)
        {
            this.searchDirectory = searchDirectory;
        }

        public QFConfigurationFileManager(string searchDirectory, TypeConfigurationLocation location)
            : base(location)
        {
            this.searchDirectory = searchDirectory;
        }

        #endregion

        #region Public Properties

        public string ConfigurationFileFormat
        {
            get { return configurationFileFormat; }
            set { configurationFileFormat = value; }
        }

        /// <summary>
        /// Gets or sets location where the configuration files are located
        /// </summary>
        /// <value>The search directory.</value>
        public string SearchDirectory
        {
            get { return searchDirectory; }
            set { searchDirectory = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the connector types.
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, TypeConfigurationFile> RetrieveConnectionFactoryTypes()
        { return RetrieveTypes("connection"); }

        /// <summary>
        /// The shorter overloads include both the system and user layers, and a null sub-category
        /// matches every configuration.
        /// </summary>
        public static IDictionary<string, TypeConfigurationFile> RetrieveTypes(string category)
        {
            return RetrieveMappedItems(category);
        }

        public static IDictionary<string, TypeConfigurationFile> RetrieveTypes(string category, string subCategory)
        {
            return RetrieveMappedItems(category, subCategory);
        }

        public static IDictionary<string, TypeConfigurationFile> RetrieveTypes(string category, bool includeSystemConfig, bool includeUserConfig)
        {
            return RetrieveMappedItems(category, null, includeSystemConfig, includeUserConfig);
        }

        public static IDictionary<string, TypeConfigurationFile> RetrieveTypes(string category, string subCategory, bool includeSystemConfig, bool includeUserConfig)
        {
            return RetrieveMappedItems(category, subCategory, includeSystemConfig, includeUserConfig);
        }

        /// <summary>
        /// Retrieves the default type of the category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static TypeConfigurationFile RetrieveDefaultType(string category)
        {
            return RetrieveDefaultType(category, true, true);
        }

        /// <summary>
        /// Retrieves the default type of the category and sub category.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <returns></returns>
        public static TypeConfigurationFile RetrieveDefaultType(string category, string subCategory)
        {
            return RetrieveDefaultType(category, subCategory, true, true);
        }

        /// <summary>
        /// Retrieves the default type of the category.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="includeSystemConfig"></param>
        /// <param name="includeUserConfig"></param>
        /// <returns></returns>
        public static TypeConfigurationFile RetrieveDefaultType(string category, bool includeSystemConfig, bool includeUserConfig)
        {
            // The default is whatever RetrieveMappedItems placed under the empty-string key; if no
            // included configuration is marked IsDefault, null is returned.
            IDictionary<string, TypeConfigurationFile> types = RetrieveTypes(category, includeSystemConfig, includeUserConfig);
            TypeConfigurationFile connFactory = null;
            types.TryGetValue(string.Empty, out connFactory);
            return connFactory;
        }

        /// <summary>
        /// Retrieves the default type of the category and sub category.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="subCategory"></param>
        /// <param name="includeSystemConfig"></param>
        /// <param name="includeUserConfig"></param>
        /// <returns></returns>
        public static TypeConfigurationFile RetrieveDefaultType(string category, string subCategory, bool includeSystemConfig, bool includeUserConfig)
        {
            IDictionary<string, TypeConfigurationFile> types = RetrieveTypes(category, subCategory, includeSystemConfig, includeUserConfig);
            TypeConfigurationFile connFactory = null;
            types.TryGetValue(string.Empty, out connFactory);
            return connFactory;
        }

        public void Reload()
        {
            // A default manager keeps its in-memory content; any other manager clears the flag so
            // EnsureLoaded runs Load again.
            if (!isDefault)
            {
                alreadyLoaded = false;

                EnsureLoaded();
            }
        }

        /// <summary>
        /// Allows one to set a default configuration
        /// </summary>
        /// <param name="defaultFile"></param>
        public void AddDefaultConfigFile(string defaultFile)
        {
            // Both flags are set before the file work, so even if writing fails, later Load and
            // Reload calls skip disk retrieval.
            isDefault = true;
            alreadyLoaded = true;

            try
            {
                // The argument is configuration text, not a path: it is written to a random temp
                // file so the base AddFile can read it, and the file is deleted afterward.
                string tempFilename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                File.WriteAllText(tempFilename, defaultFile);
                AddFile(tempFilename);
                File.Delete(tempFilename);
            }
            catch (IOException ioe)
            {
                BaseProject.ShowErrorMessage(ioe);
            }
        }

        #endregion

        #region Protected overrides (ConfigurationHandler)

        protected override void OnAfterRetrieveConfigurations()
        {
            // Marks the instance loaded whenever the base finishes retrieving configurations, so a
            // retrieval started outside EnsureLoaded also counts.
            alreadyLoaded = true;
            base.OnAfterRetrieveConfigurations();
        }

        #endregion

        #region Protected Methods

        protected virtual void Load()
        {
            if (!isDefault)
            {
                // Searches searchDirectory for files matching ConfigurationFileFormat; a default
                // manager never scans the disk.
                RetrieveTypeConfigurations(searchDirectory, ConfigurationFileFormat);
            }
        }

        #endregion

        #region Private Methods

        private static IDictionary<string, TypeConfigurationFile> RetrieveMappedItems(string category)
        {
            return RetrieveMappedItems(category, null, true, true);
        }

        private static IDictionary<string, TypeConfigurationFile> RetrieveMappedItems(string category, string subCategory)
        {
            return RetrieveMappedItems(category, subCategory, true, true);
        }

        private static IDictionary<string, TypeConfigurationFile> RetrieveMappedItems(string category, string subCategory,
                                                                                      bool includeSystemConfig, bool includeUserConfig)
        {
            // Only the user and system managers are loaded on demand, and both are loaded even
            // when a flag below excludes them; the default manager is filtered as it stands.
            QFManager.Instance.UserConfigurationManager.EnsureLoaded();
            QFManager.Instance.SystemConfigurationManager.EnsureLoaded();

            IList<TypeConfigurationFile> defaultConfigurations = QFManager.Instance.DefaultConfigurationManager.FilterByCategory(category);
            IList<TypeConfigurationFile> userConfigurations = QFManager.Instance.UserConfigurationManager.FilterByCategory(category);
            IList<TypeConfigurationFile> appConfigurations = QFManager.Instance.SystemConfigurationManager.FilterByCategory(category);

            // Layers are applied default, then system, then user, each assigning by Key, so the
            // last layer holding a key wins. For example, suppose the default layer has key A
            // marked IsDefault, and the user layer has A unmarked plus B marked IsDefault. The
            // result maps A and B to the user entries and the empty key to user B.
            IDictionary<string, TypeConfigurationFile> configurations = new Dictionary<string, TypeConfigurationFile>();
            // A null subCategory matches every configuration; otherwise string.Compare must return
            // zero, which is a culture-sensitive, case-sensitive comparison.
            foreach (TypeConfigurationFile configuration in defaultConfigurations)
            {
                // only continue if the sub category is null or equal
                // to the configuration's subcategory
                if (subCategory == null || string.Compare(subCategory, configuration.SubCategory) == 0)
                {
                    // Only default-layer entries get their Location stamped here, and the stamp is
                    // written onto the objects returned by FilterByCategory.
                    configuration.Location = TypeConfigurationLocation.DefaultConfiguration;
                    configurations[configuration.Key] = configuration;
                    // An entry marked IsDefault is also stored under the empty-string key, which
                    // RetrieveDefaultType reads; a later IsDefault entry replaces an earlier one.
                    if (configuration.IsDefault)
                        configurations[string.Empty] = configuration;
                }
            }

            // Leaving out this layer lets a default-layer entry with the same key stay in the
            // result.
            if (includeSystemConfig)
            {
                foreach (TypeConfigurationFile configuration in appConfigurations)
                {
                    // only continue if the sub category is null or equal
                    // to the configuration's subcategory
                    if (subCategory == null || string.Compare(subCategory, configuration.SubCategory) == 0)
                    {
                        configurations[configuration.Key] = configuration;
                        if (configuration.IsDefault)
                            configurations[string.Empty] = configuration;
                    }
                }
            }

            // User entries come last, so they override both earlier layers for a shared key or
            // default marker.
            if (includeUserConfig)
            {
                foreach (TypeConfigurationFile configuration in userConfigurations)
                {
                    // only continue if the sub category is null or equal
                    // to the configuration's subcategory
                    if (subCategory == null || string.Compare(subCategory, configuration.SubCategory) == 0)
                    {
                        configurations[configuration.Key] = configuration;
                        if (configuration.IsDefault)
                            configurations[string.Empty] = configuration;
                    }
                }
            }

            // An empty dictionary results when no configuration matches.
            return configurations;
        }

        private void EnsureLoaded()
        {
            // Load runs at most once until Reload clears the flag. The flag is also set here, so
            // it is true after Load even when the default-manager path skipped retrieval.
            if (!alreadyLoaded)
            {
                Load();
                alreadyLoaded = true;
            }
        }

        #endregion
    }
}
