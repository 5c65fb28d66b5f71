/*
 * Manages events by numeric id or event name: Create with an autoRename flag, GetInfo, EnumAll,
 * Update and Delete. It also offers string property bags per event id and a GetExtendedProperties
 * that takes no id. Every call takes an ISession last.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing events.
	public interface IEventFactory
	{
		IEventInfo Create(IEventInfo info, bool autoRename, ISession session);
		IEventInfo GetInfo(int eventId, ISession session);
		IEventInfo GetInfo(string eventName, ISession session);
		IEventInfoReader EnumAll(ISession session);
		/// <summary>
		/// Update takes the class EventInfo, so an IEventInfo from GetInfo must be cast first.
		/// </summary>
		void Update(int eventId, EventInfo info, ISession session);
		void Update(string eventName, EventInfo info, ISession session);
		void Delete(int eventId, ISession session);
		void Delete(string eventName, ISession session);

		Dictionary<string, string> GetProperties(int eventId, ISession session);
		Dictionary<string, string> GetProperties(int eventId, IList<string> propertyNames, ISession session);
		void SetProperties(int eventId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);
		List<PropResponse> GetExtendedProperties(ISession session);
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
	}
}
