using System;
using System.Resources;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The number of entries (children) in a folder.
    /// </summary>
    [Serializable]
    public class EntryCounts
    {
        /// <summary>
        /// Gets or sets the number of child Folders that exist on this folder.
        /// </summary>
        public int FolderCount { get; set; }
        /// <summary>
        /// Gets or sets the number of child Documents that exist on this folder.
        /// </summary>
        public int DocumentCount { get; set; }
        /// <summary>
        /// Gets or sets the number of child Folder Shortcuts that exist on this folder.
        /// </summary>
        public int FolderShortcutCount { get; set; }
        /// <summary>
        /// Gets or sets the number of child Document Shortcuts that exist on this folder.
        /// </summary>
        public int DocumentShortcutCount { get; set; }
    }
}
