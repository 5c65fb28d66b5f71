/*
 * Holds settings of a record series: the cutoff criterion, disposition schedule and review cycle
 * as settable ids, each resolvable to its object through a Get method. It also holds the review
 * interval and unit, and offers SaveCascading.
 */
namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a record series / volume.
	public interface IRecordSeriesProperties : IObnevioObject
	{
		int CutoffCriterionId { get; set; }
		string DispositionAuthority { get; set; }
		int DispositionScheduleId { get; set; }
		int EntryId { get; }
		bool IsPermanent { get; set; }
		int ReviewCycleId { get; set; }
		int ReviewInterval { get; set; }
		ReviewIntervalUnit ReviewIntervalUnit { get; set; }

		ICutoffCriterionInfo GetCutoffCriterion();
		IDispositionScheduleInfo GetDispositionSchedule();
		ICalendarCycleInfo GetReviewCycle();
		void SaveCascading();
	}
}
