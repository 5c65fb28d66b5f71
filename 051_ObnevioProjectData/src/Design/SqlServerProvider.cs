using Obnevio.Project.Collections;
using System.Collections.Generic;

namespace Obnevio.Project.Data.Design
{
    /// <summary>
    /// Provides lists of available SQL Server servers and databases.
    /// </summary>
    public class SqlServerProvider : ILocationProvider
    {
        /// <summary>
        /// Gets a value indicating whether server locations are provided.
        /// </summary>
        public bool ProvidesServers {
            // Declares server, database and instance support to callers. The getters below return
            // lists that the shown code leaves empty.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether database locations are provided.
        /// </summary>
        public bool ProvidesDatabases {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether instance locations are provided.
        /// </summary>
        public bool ProvidesInstances {
            get { return false; }
        }

        /// <summary>
        /// Gets available server locations.
        /// </summary>
        /// <param name="param">Parameter. Not used.</param>
        /// <returns>List of availabe locations.</returns>
        public IEnumerable<string> GetServers(object param)
        {
            // The returned list is new on each call, so callers may change it freely.
            List<string> servers = new List<string>();
            List<string> instances = new List<string>();

            return servers;
        }

        /// <summary>
        /// Gets a list of available databases.
        /// </summary>
        /// <param name="param">Parameter. Not used.</param>
        /// <returns>A list of available database locations.</returns>
        public IEnumerable<string> GetDatabases(object param)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets a list of available instances.
        /// </summary>
        /// <param name="param">Parameter. Not used.</param>
        /// <returns>A list of available instance locations.</returns>
        public IEnumerable<string> GetInstances(object param)
        {
            return new List<string>();
        }
    }
}
