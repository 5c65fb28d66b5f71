using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>
    /// An interface which wraps Location objects.
    /// </summary>
    /// <remarks>
    /// Obnevio Repository Access connects to the Obnevio Server and returns an ILocationInfoReader instance if you use such APIs as <see cref="Location.GetLocations(Session,int)"/> , and <see cref="Location.GetLocations(Session)"/> method etc.
    /// </remarks>
    public interface ILocationInfoReader : IObnevioObjectReader<ILocationInfo>, IEnumerable<ILocationInfo>
    {
    }
}
