using System;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;


namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// Holds the repository connection and the entry details for a document shared from the
    /// repository.
    /// </summary>
    public class SharingInformation
    {
        public RepositoryAdapter Repository
        {
            get { return repository; }
        }

        /// <summary>
        /// Created with the instance and exposed read-only, so Repository is never replaced.
        /// </summary>
        readonly RepositoryAdapter repository = new RepositoryAdapter();

        private int id;

        /// <summary>
        /// The entry id of the shared document.
        /// </summary>
        public int EntryId
        {
            get { return this.id; }
            set { this.id = value; }
        }

        private string path = String.Empty;

        /// <summary>
        /// The path of the shared document.
        /// </summary>
        public string EntryPath
        {
            get { return this.path; }
            set { this.path = value; }
        }


        private bool isCheckedOut = false;

        /// <summary>
        /// The checked out flag of the shared document.
        /// </summary>
        public bool IsCheckedOut
        {
            get { return this.isCheckedOut; }
            set { this.isCheckedOut = value; }
        }

        /// <summary>
        /// The comments used to check in the shared document.
        /// </summary>
        public string VersionComment { get; set; }

        /// <summary>
        /// Local full path of the shared document.
        /// </summary>
        public string LocalDocFullPath { get; set; }

        /// <summary>
        /// Judge whether the SharingInformation is valid.
        /// </summary>
        /// <returns>True if the information is full, otherwise false.</returns>
        public bool IsValid()
        {
            // The repository must be valid, and the entry must be identified by a positive id or a
            // non-empty path; either one is enough.
            return Repository != null
                && Repository.IsValidRepository()
                && (this.EntryId > 0 || !string.IsNullOrEmpty(this.EntryPath));
        }
    }
}
