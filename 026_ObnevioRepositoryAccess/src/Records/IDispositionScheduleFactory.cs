/*
 * Manages disposition schedules through an ISession given to each call. Schedules are created with
 * an autoRename flag, then fetched, updated and deleted by numeric id or by name. They are
 * enumerated through a reader and carry string property bags addressed by id alone.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing disposition schedules.
	public interface IDispositionScheduleFactory
	{
		IDispositionScheduleInfo Create(IDispositionScheduleInfo info, bool autoRename, ISession session);
		IDispositionScheduleInfo GetInfo(int dispSchedId, ISession session);
		IDispositionScheduleInfo GetInfo(string name, ISession session);
		IDispositionScheduleInfoReader EnumAll(ISession session);
		/// <summary>
		/// Update needs the class DispositionScheduleInfo, so an IDispositionScheduleInfo must be
		/// cast before it can be passed.
		/// </summary>
		void Update(int dispSchedId, DispositionScheduleInfo info, ISession session);
		void Update(string name, DispositionScheduleInfo info, ISession session);
		void Delete(int dispSchedId, ISession session);
		void Delete(string name, ISession session);

		Dictionary<string, string> GetProperties(int dispSchedId, ISession session);
		Dictionary<string, string> GetProperties(int dispSchedId, IList<string> propertyNames, ISession session);
		void SetProperties(int dispSchedId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);
		List<PropResponse> GetExtendedProperties(ISession session);
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
	}
}
