namespace Obnevio.RepositoryAccess.Records
{
	//ADO.NET Repository API. Interface representing an event.
	public interface IEventInfo : IObnevioObject
	{
		string Description {get;set;}
		/// <summary>
		/// Id has no setter; only Name and Description are editable.
		/// </summary>
		int Id {get;}
		bool IsComplete {get;}
		string Name {get;set;}

		void Delete();
	}
}
