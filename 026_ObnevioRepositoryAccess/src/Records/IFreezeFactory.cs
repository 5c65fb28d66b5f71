/*
 * Creates, finds, applies and lifts freezes on entries. A freeze is addressed either by its
 * numeric freeze id or by its reason string, and entries by id, by path or by IEntryInfo.
 * Single-entry and multi-entry forms mirror each other, and every call takes an ISession. Create
 * accepts the FreezeInfo class, while Update accepts the IFreezeInfo interface.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Factory interface for managing entry freezes.
	public interface IFreezeFactory
	{
		IFreezeInfo Create(int entryId, string reason, ISession session);
		IFreezeCollection GetFreezes(int entryId, ISession session);
		IFreezeCollection GetDirectFreezes(int entryId, ISession session);
		/// <summary>
		/// Adds an out map from int keys to lists of FrozenEntry; because it is an out parameter,
		/// the call assigns it and it needs no prior value.
		/// </summary>
		IFreezeCollection GetFreezes(int entryId, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries);
		IFreezeCollection GetFreezes(string entryPath, ISession session);
		IFreezeCollection GetFreezes(string entryPath, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries);
		IFreezeInfo GetInfo(int freezeId, ISession session);
		IFreezeInfo GetInfo(string freezeReason, ISession session);
		IFreezeInfo Create(FreezeInfo info, ISession session);
		IFreezeInfoReader EnumAll(ISession session);

		/// <summary>
		/// Unfreeze narrows by overload: an entry path or entry id alone, or an entry id together
		/// with a freeze reason or a freeze id.
		/// </summary>
		void Unfreeze(string entryPath, ISession session);
		void Unfreeze(int entryId, ISession session);
		void Unfreeze(int entryId, string reason, ISession session);
		void Unfreeze(int entryId, int freezeId, ISession session);
		void UnfreezeMultiEntries(IEntryInfo[] entryInfos, string reason, ISession session);
		void UnfreezeMultiEntries(IEntryInfo[] entryInfos, int freezeId, ISession session);
		void UnfreezeMultiEntries(int[] entryIds, string reason, ISession session);
		void UnfreezeMultiEntries(int[] entryIds, int freezeId, ISession session);
		void Update(int freezeId, IFreezeInfo info, ISession session);
		void Update(string reason, IFreezeInfo info, ISession session);

		void FreezeEntry(int entryId, int freezeid, ISession session);
		void FreezeEntry(int entryId, string reason, ISession session);
		void FreezeMultiEntries(int[] entryIds, int freezeId, ISession session);
		void FreezeMultiEntries(IEntryInfo[] entryInfos, int freezeId, ISession session);
		void FreezeMultiEntries(IEntryInfo[] entryInfos, string reason, ISession session);
		void FreezeMultiEntries(int[] entryIds, string reason, ISession session);
		void Delete(int freezeId, ISession session);
		void Delete(string reason, ISession session);
	}
}
