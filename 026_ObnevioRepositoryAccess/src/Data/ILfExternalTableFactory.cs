/*
 * Maps a repository table name to an external database, schema and table, and manages those
 * registrations. Lookups and updates take either the numeric id or the repository table name, and
 * every call takes an ISession last.
 */
namespace Obnevio.RepositoryAccess.Data
{
	//ADO.NET Repository API. Factory interface for managing external tables.
	public interface ILfExternalTableFactory
	{
		void Register(string lfTable, string externalDB, string externalSchema, string externalTable, ISession session);
		void Unregister(string lfTable, ISession session);
		ILfExternalTableInfo Register(ILfExternalTableInfo lfExternalDb, ISession session);
		void UpdateRegistration(int id, ILfExternalTableInfo info, ISession session);
		void UpdateRegistration(string lfTable, ILfExternalTableInfo info, ISession session);
		ILfExternalTableInfo GetInfo(int id, ISession session);
		ILfExternalTableInfo GetInfo(string lfTable, ISession session);
		ILfExternalTableInfoReader EnumAll(ISession session);
	};
}
