/*
 * Declares an entry that points at another entry through TargetId and TargetType, extending
 * IEntryInfo with members to create and serialize it.
 */
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a shortcut info.
/// </summary>
public interface IShortcutInfo : IEntryInfo
{
    void Create(FolderInfo parent, string name, EntryInfo target, EntryNameOption options);

    void GetObjectData(SerializationInfo info, StreamingContext context);

    int TargetId { get; set; }

    EntryType TargetType { get; }
}
