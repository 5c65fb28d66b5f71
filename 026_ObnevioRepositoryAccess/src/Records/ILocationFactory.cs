/*
 * Manages locations by numeric id or location name: Create with an autoRename flag, lookup,
 * enumeration, update and delete, each with an ISession. String properties are read and set per
 * location id, and SetProperties takes toSet and toRemove in one call.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing locations.
	public interface ILocationFactory
	{
		ILocationInfo Create(ILocationInfo info, bool autoRename, ISession session);
		ILocationInfo GetInfo(int locationId, ISession session);
		ILocationInfo GetInfo(string locationName, ISession session);
		ILocationInfoReader EnumAll(ISession session);
		/// <summary>
		/// Update needs the class LocationInfo, not the ILocationInfo that GetInfo returns.
		/// </summary>
		void Update(int locationId, LocationInfo info, ISession session);
		void Update(string locationName, LocationInfo info, ISession session);
		void Delete(int locationId, ISession session);
		void Delete(string locationName, ISession session);

		Dictionary<string, string> GetProperties(int locationId, ISession session);
		Dictionary<string, string> GetProperties(int locationId, IList<string> propertyNames, ISession session);
		void SetProperties(int locationId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);
		List<PropResponse> GetExtendedProperties(ISession session);
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
	}
}
