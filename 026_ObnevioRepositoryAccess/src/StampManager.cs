/*
 * Implements IStampManager as a stateless pass-through: each member hands its arguments, including
 * the session, unchanged to the static Stamp method of the same name and returns its result.
 * Lookups and deletes by name come in Public and Personal pairs, and each calls its own Stamp
 * method.
 */
namespace Obnevio.RepositoryAccess
{
    public class StampManager : IStampManager
    {
        #region IStampManager Members

        /// <summary>
        /// Takes the concrete StampInfo rather than IStampInfo, so callers must build that type
        /// even though the result is returned as the interface.
        /// </summary>
        public IStampInfo Create(StampInfo info, bool autoRename, ISession session)
        {
            return Stamp.Create(info, autoRename, session);
        }

        /// <summary>
        /// The target is chosen by stampId, not by any ID inside info.
        /// </summary>
        public void Update(int stampId, StampInfo info, ISession session)
        {
            Stamp.Update(stampId, info, session);
        }

        public void Delete(int stampId, ISession session)
        {
            Stamp.Delete(stampId, session);
        }

        public void DeletePublic(string stampName, ISession session)
        {
            Stamp.DeletePublic(stampName, session);
        }

        public void DeletePersonal(string stampName, ISession session)
        {
            Stamp.DeletePersonal(stampName, session);
        }

        public IStampInfo GetInfo(int stampId, ISession session)
        {
            return Stamp.GetInfo(stampId, session);
        }

        public IStampInfo GetInfoPublic(string stampName, ISession session)
        {
            return Stamp.GetInfoPublic(stampName, session);
        }

        public IStampInfo GetInfoPersonal(string stampName, ISession session)
        {
            return Stamp.GetInfoPersonal(stampName, session);
        }

        public IStampInfoReader EnumPublicStamps(ISession session)
        {
            return Stamp.EnumPublicStamps(session);
        }

        public IStampInfoReader EnumPersonalStamps(ISession session)
        {
            return Stamp.EnumPersonalStamps(session);
        }

        #endregion
    }
}
