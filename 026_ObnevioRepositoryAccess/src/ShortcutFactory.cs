namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The Obnevio repository's static interface to shortcut operations.
    /// </summary>
    public class ShortcutFactory : IShortcutFactory
    {
        /// <summary>
        /// Creates a Shortcut with the specified options.
        /// </summary>
        /// <param name="parentFolder">The parent folder in which to create the shortcut.</param>
        /// <param name="name">
        /// The name of the shortcut to create. This may be as long as 255 characters and may not
        /// contain any of the characters that Windows reserves for file naming.
        /// </param>
        /// <param name="entryDst">
        /// Specifies the target of the shortcut being created. 
        /// </param>
        /// <param name="options">
        /// Specifies how to handle the name of the shortcut in case it already exists.
        /// </param>
        /// <returns> The unique identifier of the newly created shortcut.</returns>
        public int Create(IFolderInfo parentFolder, string name, IEntryInfo entryDst, EntryNameOption options, ISession session)
        {
            // Both the folder and the target must be concrete types (FolderInfo and EntryInfo), or
            // InvalidCastException is thrown.
            return Shortcut.Create((FolderInfo)parentFolder, name, (EntryInfo)entryDst, options, session);
        }

        /// <summary>
        /// Creates a Shortcut with the specified options.
        /// </summary>
        /// <param name="shortcutPath">
        /// The path of the shortcut to create. e.g. "\Marketing\2000\DuckProject.Shortcut". The path must be well-formed as
        /// indicated in the General Notes section.
        /// </param>
        /// <param name="targetId">
        /// Specifies the target of the shortcut being created.
        /// </param>
        /// <param name="options">Specifies options for entry name collisions.</param>
        /// <returns>
        /// The unique identifier of the newly created shortcut.
        /// </returns>
        public int Create(string shortcutPath, int targetId, EntryNameOption options, ISession session)
        {
            // The target is given by entry ID, so no cast is needed here.
            return Shortcut.Create(shortcutPath, targetId, options, session);
        }

        /// <summary>
        /// Gets the metadata of the specified shortcut. Does not get shortcut entry metadata.
        /// </summary>
        /// <param name="entryId">The unique soft identifer of the entry.</param>
        /// <returns>An IShortcutInfo object representing metadata of the specified shortcut.</returns>
        public IShortcutInfo GetShortcutInfo(int entryId, ISession session)
        {
            // Only the shortcut's own metadata is returned, not the metadata of its target entry.
            return Shortcut.GetShortcutInfo(entryId, session);
        }

        /// <summary>
        /// Gets the metadata of the specified shortcut, identified by full path. Does not get shortcut entry metadata.
        /// Use <see cref="Repository.GetEntryInfo"/>
        /// </summary>
        /// <param name="path">The path of the entry.</param>
        /// <returns>An IShortcutInfo object representing metadata of the specified shortcut.</returns>
        public IShortcutInfo GetShortcutInfo(string path, ISession session)
        {
            // The shortcut is identified by its full path.
            return Shortcut.GetShortcutInfo(path, session);
        }

        /// <summary>
        /// Gets the metadata of the specified shortcut, identified by parent and child name. Does not get shortcut entry metadata.
        /// </summary>
        /// <param name="parentFolder">The IFolderInfo of the parent folder that contains the shortcut.</param>
        /// <param name="childName">The name of the shortcut with in the parent folder.</param>  
        /// <returns>
        /// An IShortcutInfo object representing metadata of the specified shortcut.
        /// </returns>
        public IShortcutInfo GetShortcutInfo(IFolderInfo parentFolder, string childName, ISession session)
        {
            // The concrete FolderInfo type is needed for the parent.
            return Shortcut.GetShortcutInfo((FolderInfo)parentFolder, childName, session);
        }
    }
}
