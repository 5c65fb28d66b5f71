/*
 * Describes what triggers a cutoff: a retention type, a trigger action, an interval, and
 * references by id to a calendar cycle, link type and location. EventIds has no setter, so the
 * event list is changed through AddEvent, RemoveEvent, SetEventAt and ClearEvents.
 */
namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing a criterion for triggering retention.
	public interface ICutoffCriterionInfo : IObnevioObject
	{
		bool AllowCalendarCycle {get;}
		bool AllowEvents {get;}
		int CalendarCycleId {get;set;}
		string Description {get;set;}
		int EventCount {get;}
		int[] EventIds {get;}
		int Id {get;}
		int Interval {get;set;}
		bool IsComplete {get;}
		bool IsEligibleByAnyEvent {get;set;}
		string Name {get;set;}
		RetentionType RetentionType {get;set;}
		RetentionTriggerAction TriggerAction {get;set;}
		int TriggerLinkTypeId {get;set;}
		int TriggerLocationId {get;set;}

		void AddEvent(int eventId);
		void ClearEvents();
		bool ContainsEvent(int eventId);
		void Delete();
		bool RemoveEvent(int eventId);
		void RemoveEventAt(int index);
		void SetEventAt(int index, int eventId);
	}
}
