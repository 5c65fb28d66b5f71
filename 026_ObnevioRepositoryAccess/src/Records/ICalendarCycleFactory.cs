/*
 * Manages calendar cycles through an ISession passed last to every call. Cycles are created, then
 * fetched, updated and deleted by numeric id or by code, and enumerated through a reader. String
 * property bags are keyed by cycle id only, while GetExtendedProperties takes no cycle id.
 */
using System.Collections.Generic;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing calendar cycles.
	public interface ICalendarCycleFactory
	{
		ICalendarCycleInfo Create(ICalendarCycleInfo info, ISession session);
		ICalendarCycleInfo GetInfo(int cycleId, ISession session);
		ICalendarCycleInfo GetInfo(string code, ISession session);
		ICalendarCycleInfoReader EnumAll(ISession session);
		/// <summary>
		/// Update takes the class CalendarCycleInfo, so an ICalendarCycleInfo from GetInfo must be
		/// cast before it is passed.
		/// </summary>
		void Update(int cycleId, CalendarCycleInfo info, ISession session);
		void Update(string code, CalendarCycleInfo info, ISession session);
		void Delete(int cycleId, ISession session);
		void Delete(string code, ISession session);
		Dictionary<string, string> GetProperties(int cycleId, ISession session);
		Dictionary<string, string> GetProperties(int cycleId, IList<string> propertyNames, ISession session);
		void SetProperties(int cycleId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);
		List<PropResponse> GetExtendedProperties(ISession session);
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
	}
}
