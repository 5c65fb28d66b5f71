/*
 * Declares a repository connection with the same members as ADO.NET's IDbConnection: open, close,
 * change database, schema queries and connection-string properties. It adds a settable ISession
 * and an IsSessionOwner flag, and Clone returns object, so callers must cast the copy.
 */
using System.Data;

namespace Obnevio.RepositoryAccess.Data
{
	//ADO.NET Repository API. ADO.NET connection interface.
	public interface ILfConnection 
	{
		//IDbConnection
		void ChangeDatabase(string databaseName);
		void Close();
		/// <summary>
		/// The interface does not inherit IDbConnection, so CreateCommand can return LfCommand
		/// directly.
		/// </summary>
		LfCommand CreateCommand();
		DataTable GetSchema();
		DataTable GetSchema(string collectionName, string[] restrictionValues);
		void Open();

		//ILfConnection
		ISession Session							{get; set;}
		bool IsSessionOwner							{get; set;}
		string ApplicationName						{get; }
		string ConnectionString						{get; set;}
		int ConnectionTimeout						{get; }
		string Database								{get; }
		string DataSource							{get; }
		bool IntegratedSecurity						{get; }
		string ServerVersion						{get; }
		ConnectionState State						{get; }

		object Clone();
	}
}
