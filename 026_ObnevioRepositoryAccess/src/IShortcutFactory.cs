namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a shortcut factory.
/// This is a factory class for generating <see cref="IShortcutInfo"/> requests.
/// </summary>
public interface IShortcutFactory
{
    /// <summary>
    /// Creates a shortcut named name in parentFolder that points at entryDst; returns the new entry
    /// ID.
    /// </summary>
    int Create(IFolderInfo parentFolder, string name, IEntryInfo entryDst, EntryNameOption options, ISession session);

    /// <summary>
    /// Creates a new shortcut to an entry.
    /// </summary>
    /// <param name="targetId">The Target ID for this shortcut.</param>
    /// <param name="options">One of the <see cref="EntryNameOption"/>. If options is not <see cref="EntryNameOption.OpenIfExists"/>, the name must be unique within the parent.</param>
    int Create(string shortcutPath, int targetId, EntryNameOption options, ISession session);

    /// <summary>
    /// Return a representation of a shortcut.
    /// </summary>
    /// <param name="parentFolder">The shortcut's parent entry.</param>
    /// <param name="childName">Name of the shortcut.</param>
    IShortcutInfo GetShortcutInfo(IFolderInfo parentFolder, string childName, ISession session);

    /// <summary>
    /// Gets a representation of a <see cref="IShortcutInfo"/> using its system generated entry id.
    /// </summary>
    /// <param name="entryId">The system generated entry's unique identifier.</param>
    IShortcutInfo GetShortcutInfo(int entryId, ISession session);

    /// <summary>
    /// Gets a representation of a <see cref="IShortcutInfo"/> using its full path, note this method does not check if the 
    /// existing path is a Shortcut or not. 
    /// </summary>
    /// <param name="path">The full path, not ending in a path delimiter.</param>
    IShortcutInfo GetShortcutInfo(string path, ISession session);
}
