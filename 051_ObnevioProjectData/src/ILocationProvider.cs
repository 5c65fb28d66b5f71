/*
 * Supplies server, database and instance names for browsing; each Provides flag tells whether its
 * matching Get method applies.
 */
using System.Collections.Generic;

namespace Obnevio.Project.Data
{
    public interface ILocationProvider
    {
        bool ProvidesServers { get; }
        bool ProvidesDatabases { get; }
        bool ProvidesInstances { get; }
        IEnumerable<string> GetServers(object param);
        IEnumerable<string> GetDatabases(object param);
        IEnumerable<string> GetInstances(object param);
    }
}
