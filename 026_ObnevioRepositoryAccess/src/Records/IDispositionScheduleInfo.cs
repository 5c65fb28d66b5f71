/*
 * Holds one disposition schedule: name, code, description, retention months and an ordered list of
 * transfers. Final disposition and the alternate schedule are exposed as read-only properties and
 * set only through SetFinalDisposition and SetAlternateSchedule.
 */
namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a disposition schedule.
	public interface IDispositionScheduleInfo : IObnevioObject
	{
		int AlternateScheduleId {get;}
		int AlternateScheduleTriggerEventId {get;}
		string Code {get;set;}
		string Description {get;set;}
		RetentionInstructions DispositionAction {get;}
		DispositionType FinalDisposition {get;}
		int FinalLocationId {get;}
		bool HasAlternateSchedule {get;}
		int Id {get;}
		bool IsComplete {get;}
		string Name {get;set;}
		int RetentionMonths {get;set;}
		int TransferCount {get;}
		TransferCollection Transfers {get;}

		/// <summary>
		/// InsertTransfer differs from AddTransfer only by its leading index; both return a
		/// TransferInfo.
		/// </summary>
		TransferInfo AddTransfer(int locationId, int retentionMonths, RetentionInstructions instructions, string descrip);
		void ClearTransfers();
		void Delete();
		TransferInfo GetTransfer(int index);
		TransferInfo InsertTransfer(int index, int locationId, int retentionMonths, RetentionInstructions instructions, string descrip);
		void RemoveTransfer(int index);
		void SetAlternateSchedule(int triggerEventId, int schedId);
		void SetFinalDisposition(DispositionType type, RetentionInstructions action);
		/// <summary>
		/// Adds a location id to the two-argument form; FinalLocationId has no setter of its own.
		/// </summary>
		void SetFinalDisposition(DispositionType type, RetentionInstructions action, int locationId);
	}
}
