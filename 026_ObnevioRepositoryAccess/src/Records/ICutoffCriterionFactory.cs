/*
 * Manages cutoff criteria. Create takes an autoRename flag and returns the stored info, while
 * fetch, update and delete work by numeric id or by criterion name. Per-criterion string
 * properties are read and written by id only, and every call takes an ISession last.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing cutoff criteria.
	public interface ICutoffCriterionFactory
	{
		ICutoffCriterionInfo Create(ICutoffCriterionInfo info, bool autoRename, ISession session);
		ICutoffCriterionInfo GetInfo(int cutoffId, ISession session);
		ICutoffCriterionInfo GetInfo(string cutoffName, ISession session);
		ICutoffCriterionInfoReader EnumAll(ISession session);
		/// <summary>
		/// Update takes the class CutoffCriterionInfo rather than the interface that Create and
		/// GetInfo use.
		/// </summary>
		void Update(int cutoffId, CutoffCriterionInfo info, ISession session);
		void Update(string cutoffName, CutoffCriterionInfo info, ISession session);
		void Delete(int cutoffId, ISession session);
		void Delete(string cutoffName, ISession session);

		Dictionary<string, string> GetProperties(int cutoffId, ISession session);
		Dictionary<string, string> GetProperties(int cutoffId, IList<string> propertyNames, ISession session);
		void SetProperties(int cutoffId, IDictionary<string, string> toSet, IList<string> toRemove, ISession session);
		List<PropResponse> GetExtendedProperties(ISession session);
		List<PropResponse> GetExtendedProperties(IList<PropValue> propertyNames, ISession session);
	}
}
