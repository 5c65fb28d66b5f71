/*
 * Adapts the static Location API to the ILocationFactory interface, so callers can reach location
 * operations through an instance. It holds no state: each method passes its arguments unchanged to
 * the matching Location method and returns that result, so argument checks and server calls happen
 * there.
 */
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Records.CompatibilityLayer;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess.Records
{
    public class LocationFactory : ILocationFactory
    {
        //constructor
        public LocationFactory() { }

        #region Public Methods

        /// <summary>
        /// The cast to LocationInfo throws InvalidCastException when info is another ILocationInfo
        /// implementation, while a null info passes through the cast unchanged.
        /// </summary>
        public ILocationInfo Create(ILocationInfo info, bool autoRename, ISession session)
        {
            return Location.Create((LocationInfo)info, autoRename, session);
        }

        public ILocationInfo GetInfo(Int32 locationId, ISession session)
        {
            return Location.GetInfo(locationId, session);
        }

        public ILocationInfo GetInfo(String locationName, ISession session)
        {
            return Location.GetInfo(locationName, session);
        }

        public ILocationInfoReader EnumAll(ISession session)
        {
            return Location.EnumAll(session);
        }

        /// <summary>
        /// Both Update overloads take the concrete LocationInfo rather than the interface, so no
        /// cast is needed before forwarding.
        /// </summary>
        public void Update(Int32 locationId, LocationInfo info, ISession session)
        {
            Location.Update(locationId, info, session);
        }

        public void Update(string locationName, LocationInfo info, ISession session)
        {
            Location.Update(locationName, info, session);
        }

        public void Delete(Int32 locationId, ISession session)
        {
            Location.Delete(locationId, session);
        }

        public void Delete(String locationName, ISession session)
        {
            Location.Delete(locationName, session);
        }

        public Dictionary<String, String> GetProperties(Int32 locationId, ISession session)
        {
            return Location.GetProperties(locationId, session);
        }

        public Dictionary<String, String> GetProperties(Int32 locationId, IList<String> propertyNames, ISession session)
        {
            return Location.GetProperties(locationId, propertyNames, session);
        }

        public void SetProperties(Int32 locationId, IDictionary<String, String> toSet, IList<String> toRemove, ISession session)
        {
            Location.SetProperties(locationId, toSet, toRemove, session);
        }

        public List<PropResponse> GetExtendedProperties(ISession session)
        {
            return Location.GetExtendedProperties(session);
        }

        /// <summary>
        /// The propertyNames list is not checked here and is passed straight through, so null or
        /// empty lists are left for Location to handle.
        /// </summary>
        public List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session)
        {
            return Location.GetExtendedProperties(propertyNames, session);
        }
        #endregion
    }
}
