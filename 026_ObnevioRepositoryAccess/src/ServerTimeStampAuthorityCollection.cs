using System.Collections;

namespace Obnevio.RepositoryAccess
{
    /// <summary>A strongly typed collection of <see cref="ServerTimeStampAuthority"/> objects.</summary>
    /// <remarks>All elements of the collection must be ServerTimeStampAuthority types.</remarks>
    public class ServerTimeStampAuthorityCollection : CollectionBase
    {
        /// <summary>The element at a certain index.</summary>
        public ServerTimeStampAuthority this[int index]
        {
            // The cast throws if a non-ServerTimeStampAuthority entry was put in through the base
            // list.
            get { return (ServerTimeStampAuthority)InnerList[index]; }
        }

        internal void Add(ServerTimeStampAuthority tsaProfile)
        {
            // Adding is internal, so only library code fills the collection.
            InnerList.Add(tsaProfile);
        }
    }
}
