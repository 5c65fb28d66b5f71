/*
 * Exposes a record folder's retention settings and state: schedule and cutoff criterion ids,
 * review cycle and interval, disposition and transfer dates, eligibility flags, and the folder
 * itself. Event dates are kept per event id. GetIndependentRecords and the eligibility queries
 * return record ids as int arrays.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//
	//	IRecordFolderProperties
	//
	//ADO.NET Repository API. Interface representing a record folder.
	public interface IRecordFolderProperties : IObnevioObject
	{
		int ActiveDispositionScheduleId { get; }
		DateTime CriticalEventDate { get; }
		int CutoffCriterionId { get; set; }
		DateTime CutoffDate { get; }
		DateTime CutoffEligibility { get; }
		string DispositionAuthority { get; set; }
		DateTime DispositionConfirmationDate { get; }
		int DispositionScheduleId { get; set; }
		DispositionState DispositionState { get; }
		int EntryId { get; }
		DateTime FilingDate { get; set; }
		DateTime FinalDispositionEligibility { get; }
		bool IsClosed { get; set; }
		bool IsCutoff { get; }
		bool IsEligibleForCutoff { get; }
		bool IsEligibleForFinalDisposition { get; }
		bool IsLastFinalDispositionActionProcessed { get; }
		bool IsPermanent { get; set; }
		int LocationId { get; }
		IFolderInfo RecordFolder { get; }
		int ReviewCycleId { get; set; }
		int ReviewInterval { get; set; }
		ReviewIntervalUnit ReviewIntervalUnit { get; set; }
		TransferDate[] TransferDates { get; }
		DateTime TriggerDate { get; set; }

		bool AreRecordsEligibleForDisposition();
		bool AreRecordsEligibleForTransfer();
		IDispositionScheduleInfo GetActiveDispositionSchedule();
		IAltRetentionEvent[] GetAltRetentionTriggerEvents();
		ICutoffCriterionInfo GetCutoffCriterion();
		/// <summary>
		/// Reports through its bool result as well as the out date; being out, date is assigned
		/// whenever the call returns.
		/// </summary>
		bool GetEventDate(int eventId, out DateTime date);
		int[] GetIndependentRecords();
		int[] GetRecordsEligibleForDisposition();
		int[] GetRecordsEligibleForTransfer();
		CalendarCycleInfo GetReviewCycle();
		bool IsEventSet(int eventId);
		bool RemoveEvent(int eventId);
		void SetEventDate(int eventId, DateTime date);
		/// <summary>
		/// TriggerDate is a DateTime, which cannot hold null, so clearing it takes this method
		/// rather than the setter.
		/// </summary>
		void UnsetTriggerDate();
	}
}
