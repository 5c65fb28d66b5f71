/*
 * Declares stamp operations that each take the session to run against. A stamp is addressed by id,
 * or by name through separate personal and public members, and enumeration returns an
 * IStampInfoReader.
 */
namespace Obnevio.RepositoryAccess;

public interface IStampManager
{
    IStampInfo Create(StampInfo info, bool autoRename, ISession session);

    void Delete(int stampId, ISession session);

    void DeletePersonal(string stampName, ISession session);

    void DeletePublic(string stampName, ISession session);

    IStampInfoReader EnumPersonalStamps(ISession session);

    IStampInfoReader EnumPublicStamps(ISession session);

    IStampInfo GetInfo(int stampId, ISession session);

    IStampInfo GetInfoPersonal(string stampName, ISession session);

    IStampInfo GetInfoPublic(string stampName, ISession session);

    void Update(int stampId, StampInfo info, ISession session);
}
