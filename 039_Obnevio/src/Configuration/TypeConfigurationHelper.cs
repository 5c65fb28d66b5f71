using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Configuration;

namespace Obnevio.Configuration
{
    /// <summary>
    /// Enumerates the different locations your configuration files can be loaded from.
    /// </summary>
    public enum TypeConfigurationLocation
    {
        /// <summary>
        /// Default lets the file service choose the priority.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Specifies the local machine archive.
        /// </summary>
        System, 
        /// <summary>
        /// Specifies the current user ID archive.
        /// </summary>
        User,
        /// <summary>
        /// Specifies the defaults the application itself registers.
        /// </summary>
        DefaultConfiguration
    }

    /// <summary>
    /// Retrieves type configuration files from the current environment.
    /// </summary>
    public interface ITypeConfigurationFileService
    {
        /// <summary>
        /// Returns type configuration files for a category, keyed by string. userTypes and
        /// systemTypes choose whether the User and System locations are included in the search.
        /// </summary>
        IDictionary<string, TypeConfigurationFile> RetrieveTypes(string category, bool userTypes, bool systemTypes);
    }

    /// <summary>
    /// Implemented by objects that are initialized from a type configuration file.
    /// </summary>
    public interface IInitConfig
    {
        /// <summary>
        /// Initializes the object from the configuration.
        /// </summary>
        /// <param name="configuration">The configuration to read.</param>
        void Initialize(TypeConfigurationFile configuration);
    }

    /// <summary>
    /// Implemented by objects that are identified by a key.
    /// </summary>
    public interface IObjectWithKey
    {
        /// <summary>
        /// Gets the key of the object.
        /// </summary>
        string Key { get; }
    }
}
