/*
 * Describes one stamp: its image bytes and size, its owner under both a cross-platform and a
 * Windows identifier type, and its public, new and modified flags, with members to save, reload or
 * delete it.
 */
using Obnevio.RepositoryAccess.Common;
using MileVia.Security.Principal;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess;

public interface IStampInfo
{
    string CustomData { get; set; }

    void Delete();

    int GetImageSize();

    int Id { get; }

    byte[] ImageData { get; set; }

    LfSize ImageSize { get; }

    bool IsModified { get; }

    bool IsNew { get; }

    bool IsPublic { get; set; }

    LFSecurityIdentifier LFOwnerSid { get; }

    string Name { get; set; }

    SecurityIdentifier OwnerSid { get; }

    void Refresh(bool keepChanges);

    void Save();

    void UpdateImageData();
}
