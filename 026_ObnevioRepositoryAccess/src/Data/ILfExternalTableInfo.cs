namespace Obnevio.RepositoryAccess.Data
{
	//ADO.NET Repository API. Interface for getting information about registered external tables.
	public interface ILfExternalTableInfo : IObnevioObject
	{
		/// <summary>
		/// Id and ObnevioSchema have no setter; only the name and the external database, schema
		/// and table are editable.
		/// </summary>
		string ObnevioName {get;set;}
		string ObnevioSchema {get;}
		int Id {get;}
		string Database {get;set;}
		string Schema {get;set;}
		string Table {get;set;}

		void Delete();
		string[] GetColumns();
	}
}
