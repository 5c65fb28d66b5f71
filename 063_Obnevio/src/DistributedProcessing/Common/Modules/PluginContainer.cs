/*
 * Loads every plug-in of type T that MEF finds, at construction. Compose builds a catalog from the
 * executing assembly plus the plug-in directory and each of its subdirectories. It then composes
 * this object so ComposedPlugins receives all matching exports, and copies them into Plugins. Any
 * exception during composition is logged, and Plugins then remains the empty list it started as.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Utilities;
using System.IO;

namespace Obnevio.DistributedProcessing.Common.Modules
{
    //// This class will create all the plug-ins in the plugin directory at construction.
    public class PluginContainer<T>
    {
        private string pluginDirectoryPath = string.Empty;
        private IList<T> plugins = new List<T>();
        private ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(PluginContainer<T>));

        public PluginContainer(string pluginDirectoryPath)
        {
            this.pluginDirectoryPath = pluginDirectoryPath;
            Compose();
        }

        public IList<T> Plugins { get { return this.plugins; } }

        /// <summary>
        /// MEF fills this private property through ComposeParts; it is read only once, right after
        /// composition.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        private IEnumerable<T> ComposedPlugins { get; set; } //// plug-in land


        private void Compose()
        {
            try
            {
                Compose_();
            }
            catch (Exception generalException)
            {
                logWriter.WriteGeneralException("TryCompose", generalException);
            }
        }

        private void Compose_()
        {
            var localAssemblyAssemblyCatalog
                = new AssemblyCatalog(Assembly.GetExecutingAssembly());

            // Use the catalog in the container.
            var aggregateCatalog = new AggregateCatalog(localAssemblyAssemblyCatalog);

            AddDirectoriesToCatalog(aggregateCatalog, this.pluginDirectoryPath);

            var container = new CompositionContainer(aggregateCatalog);
            container.ComposeParts(this);
            // Falls back to an empty list when nothing was imported.
            this.plugins = ComposedPlugins == null ? new List<T>() : ComposedPlugins.ToList();
        }

        private void AddDirectoriesToCatalog(AggregateCatalog aggregateCatalog, string directoryPath)
        {
            // Recurses through the whole tree, so plug-ins in nested folders are found; a missing
            // directory throws and is caught in Compose.
            aggregateCatalog.Catalogs.Add(new DirectoryCatalog(directoryPath));
            var dnfo = new DirectoryInfo(directoryPath);
            foreach (var childDirectory in dnfo.GetDirectories())
            {
                AddDirectoriesToCatalog(aggregateCatalog, childDirectory.FullName);
            }
        }
    }
}
