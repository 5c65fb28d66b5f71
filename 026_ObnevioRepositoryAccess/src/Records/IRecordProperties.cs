/*
 * Exposes a single record's retention state: schedule and cutoff ids with flags for whether each
 * is inherited, disposition, cutoff, review and transfer dates, and links to the record document
 * and its record folder. Event dates are set, read and removed by event id.
 */
using System;
using System.Runtime.Serialization;


namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a record.
	public interface IRecordProperties : IObnevioObject
	{
		int ActiveDispositionScheduleId {get;}
		DateTime CriticalEventDate { get; }
		int CutoffCriterionId { get; set; }
		DateTime CutoffDate { get; }
		DateTime CutoffEligibility { get; }
		DateTime DispositionConfirmationDate { get; }
		int DispositionScheduleId { get; set; }
		DispositionState DispositionState { get; }
		int EntryId { get; }
		DateTime FilingDate { get; set; }
		DateTime FinalDispositionEligibility { get; }
		bool IsCutoff { get; }
		bool IsCutoffCriterionInherited { get; set; }
		bool IsDispositionScheduleInherited { get; set; }
		bool IsEligibleForCutoff { get; }
		bool IsEligibleForFinalDisposition { get; }
		bool IsIndividuallyCutoff { get; }
		bool IsLastFinalDispositionActionProcessed { get; }
		bool IsTransferred { get; }
		DateTime LastReviewDate { get; set; }
		int LocationId { get; }
		DateTime NextReviewDate { get; }
		IDocumentInfo Record { get; }
		int RecordFolderId { get; }
		string Reviewer { get; }
		TransferDate[] TransferDates { get; }
		DateTime TriggerDate { get; set; }
		bool UnderRecordFolder { get; }

		bool GetEventDate(int eventId, out DateTime date);
		/// <summary>
		/// Has the shape of ISerializable.GetObjectData, though this interface does not inherit
		/// ISerializable.
		/// </summary>
		void GetObjectData(SerializationInfo info, StreamingContext context);
		IFolderInfo GetRecordFolderInfo();
		bool IsEventSet(int eventId);
		bool RemoveEvent(int eventId);
		void SetEventDate(int eventId, DateTime date);
		/// <summary>
		/// LastReviewDate is a non-nullable DateTime, so clearing it needs this method instead of
		/// its setter.
		/// </summary>
		void UnsetLastReviewDate();
	}
}
