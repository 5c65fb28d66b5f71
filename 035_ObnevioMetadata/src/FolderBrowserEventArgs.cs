using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the <see cref="EventArgs"/> for the <see cref="MetadataControl.OnGetRepositoryFolders"/> event.
    /// </summary>
    public sealed class FolderBrowserEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderBrowserEventArgs"/> class.
        /// </summary>
        public FolderBrowserEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets the repository folder connector Id.
        /// </summary>
        public string ConnectorID { get; set; }

        /// <summary>
        /// Gets or sets the repository folder Entry Id (optional).
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// Gets or sets the repository folder Path (optional).
        /// </summary>
        public string EntryPath { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether to only show starred folders (optional).
        /// </summary>
        public bool Starred { get; set; }
    }
}
