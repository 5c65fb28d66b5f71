/*
 * Describes one freeze. Its id, date, origin entry and frozen-entry lists are read-only, while the
 * reason and expected end date can be set. Entries are added or removed one at a time or in
 * arrays, by EntryInfo or by int id.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing the freeze on an entry.
	public interface IFreezeInfo : IObnevioObject
	{
		IList<int> EntryIds { get; }
		DateTime ExpectedEndDate { get; set; }
		DateTime FreezeDate { get; }
		int FreezeId { get; }
		IList<FrozenEntry> FrozenEntries { get; }
		bool IsComplete { get; }
		int OriginEntryId { get; }
		string Reason { get; set; }
		void AddEntries(EntryInfo[] addEntryInfos);
		void AddEntries(int[] addEntryIds);
		void AddEntry(EntryInfo addEntryInfo);
		void AddEntry(int addEntryId);
		void Delete();
		void DeleteEntries(EntryInfo[] deleteEntryInfos);
		void DeleteEntries(int[] deleteEntryIds);
		void DeleteEntry(EntryInfo deleteEntryInfo);
		void DeleteEntry(int deleteEntryId);
	}
}
