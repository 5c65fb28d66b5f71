/*
 * Exposes the static LfExternalTable operations through the ILfExternalTableFactory interface,
 * passing each call and its session straight through. Methods that take ILfExternalTableInfo cast
 * it to LfExternalTableInfo, so an argument of any other implementation fails with
 * InvalidCastException.
 */
namespace Obnevio.RepositoryAccess.Data
{
    public class LfExternalTableFactory : ILfExternalTableFactory
    {
        public void Register(string lfTable, string externalDB, string externalSchema, string externalTable, ISession session)
        {
            LfExternalTable.Register(lfTable, externalDB, externalSchema, externalTable, session);
        }

        public void Unregister(string lfTable, ISession session)
        {
            LfExternalTable.Unregister(lfTable, session);
        }

        /// <summary>
        /// Unlike the string overload, this one returns the info that LfExternalTable.Register
        /// produces.
        /// </summary>
        public ILfExternalTableInfo Register(ILfExternalTableInfo lfExternalDb, ISession session)
        {
            return LfExternalTable.Register((LfExternalTableInfo)lfExternalDb, session);
        }

        public void UpdateRegistration(int id, ILfExternalTableInfo info, ISession session)
        {
            LfExternalTable.UpdateRegistration(id, (LfExternalTableInfo)info, session);
        }

        public void UpdateRegistration(string lfTable, ILfExternalTableInfo info, ISession session)
        {
            LfExternalTable.UpdateRegistration(lfTable, (LfExternalTableInfo)info, session);
        }

        public ILfExternalTableInfo GetInfo(int id, ISession session)
        {
            return LfExternalTable.GetInfo(id, session);
        }

        public ILfExternalTableInfo GetInfo(string lfTable, ISession session)
        {
            return LfExternalTable.GetInfo(lfTable, session);
        }

        public ILfExternalTableInfoReader EnumAll(ISession session)
        {
            return LfExternalTable.EnumAll(session);
        }
    }
}
