/*
 * Holds one calendar cycle: its type, code and description, plus an ordered list of
 * PeriodAndDescription items read through the indexer, ItemCount or GetEnumerator. Items are
 * edited by position or by the DayOfWeek or MonthOfYear they name. Id and IsComplete are
 * read-only.
 */
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a calendar cycle.
	public interface ICalendarCycleInfo : IObnevioObject
	{
		PeriodAndDescription this[int index] { get; }
		CalendarCycleType CalendarCycleType { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		int Id { get; }
		bool IsComplete { get; }
		int ItemCount { get; }

		void Add(DayOfWeek dow, string description);
		void Add(MonthOfYear month, string description);
		void Add(PeriodAndDescription period);
		void ClearItems();
		void Delete();
		IEnumerator<PeriodAndDescription> GetEnumerator();
		int IndexOf(DayOfWeek dow);
		int IndexOf(MonthOfYear month);
		bool Remove(DayOfWeek dow);
		bool Remove(MonthOfYear month);
		void RemoveAt(int index);
		void SetItemDescription(DayOfWeek dow, string description);
		void SetItemDescription(MonthOfYear month, string description);
		void SetItemDescriptionAt(int index, string description);
	}
}
