/*
 * Holds, for the process, the connection details of the repository folder currently opened from
 * Outlook: the client process id, repository, folder id, title, path, web address and sharing key.
 * A single shared instance is reached through Current and can be replaced as a whole. Each setter
 * sets IsChanged only when the value really differs, so callers can detect edits and clear the
 * flag with ResetChangeStatus. CreateConnector and IsAvailable check the same two field
 * combinations to decide whether a connection can be built.
 */
using System;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Resource.Properties;


namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    public sealed class OutlookOpenedFolderProfile : ICloneable
    {

        #region properties

        /// <summary>
        /// Zero means no client process is known. Only positive values count as usable in
        /// CreateConnector and IsAvailable.
        /// </summary>
        int clientProcId = 0;

        string repository = string.Empty;
        int folderId = 0;
        string folderTitle = String.Empty;
        string folderPath = string.Empty;
        string url = string.Empty;
        string sharingKey = string.Empty;

        #endregion


        #region Singleton Implementation

        /// <summary>
        /// private object used to lock thread
        /// </summary>
        private static readonly Object lockObject = new Object();

        /// <summary>
        /// instance of the opened folder profile
        /// </summary>
        private static OutlookOpenedFolderProfile instance = new OutlookOpenedFolderProfile();

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so the
        /// static instance is created when the type is first used.
        /// </summary>
        static OutlookOpenedFolderProfile()
        {

        }

        /// <summary>
        /// accessor for the Singleton instance
        /// </summary>
        public static OutlookOpenedFolderProfile Current
        {
            get
            {
                return instance;
            }

            set
            {
                // The setter takes the lock when swapping the instance, but the getter returns the
                // field without locking.
                lock (lockObject)
                {
                    instance = value;
                }
            }
        }


        /// <summary>
        /// The web route is tried first and needs WAUrl, Repository and a positive FolderId; a
        /// non-empty SharingKey is applied to the repository adapter. If those are not all set, the
        /// client-process route needs a positive ClientProcessId, Repository and FolderId.
        /// Otherwise the method returns null.
        /// </summary>
        public IOPConnector CreateConnector()
        {
            if (!String.IsNullOrEmpty(this.url) && !String.IsNullOrEmpty(this.repository) && this.folderId > 0)
            {
                try
                {
                    RepositoryAdapter repo = RepositoryAdapter.Create(ServerAdapter.CreateFromUrl(this.url), this.repository, false);
                    if (!String.IsNullOrEmpty(this.sharingKey))
                    {
                        repo.SharingKey = this.sharingKey;
                    }
                    var connector = App.Instance.CreateConnector(repo);
                    return connector;
                }
                catch (Exception ex)
                {
                    // Any failure while building the web connector is rethrown as a general
                    // exception with a localized message, and the original exception is kept as
                    // the inner exception.
                    throw new Exception(Resources.Error_WASessionNotAvailable, ex);
                }
            }
            else if (this.ClientProcessId > 0 && !String.IsNullOrEmpty(this.repository) && this.folderId > 0)
            {
                return App.Instance.CreateConnector(this.ClientProcessId, false);
            }
            else
                return null;
        }


        #endregion

        #region public properties


        /// <summary>
        /// get the client process id value
        /// </summary>
        public int ClientProcessId
        {
            get { return this.clientProcId; }

            set
            {
                // Setting the same value again leaves IsChanged as it was. Every property setter
                // in this class follows this pattern.
                if (this.clientProcId != value)
                {
                    this.clientProcId = value;
                    this.IsChanged = true;
                }
            }
        }

        public string Repository
        {
            get { return repository; }
            set
            {
                if (this.repository != value)
                {
                    this.repository = value;
                    this.IsChanged = true;
                }
            }
        }


        public int FolderId
        {
            get { return this.folderId; }
            set
            {
                if (this.folderId != value)
                {
                    this.folderId = value;
                    this.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// get the folder title value
        /// </summary>
        public string FolderTitle
        {
            get { return this.folderTitle; }

            set
            {
                if (this.folderTitle != value)
                {
                    this.folderTitle = value;
                    this.IsChanged = true;
                }

            }
        }

        public string FolderPath
        {
            get { return this.folderPath; }

            set
            {
                if (this.folderPath != value)
                {
                    this.folderPath = value;
                    this.IsChanged = true;
                }

            }
        }


        public string WAUrl
        {

            get { return this.url; }

            set
            {
                if (this.url != value)
                {
                    this.url = value;
                    this.IsChanged = true;
                }

            }
        }

        public string SharingKey
        {
            get { return this.sharingKey; }
            set
            {
                if (this.sharingKey != value)
                {
                    this.sharingKey = value;
                    this.IsChanged = true;
                }
            }
        }

        public bool IsChanged
        {
            get;
            private set;
        }


        /// <summary>
        /// Clears only the flag. The profile values themselves are kept.
        /// </summary>
        public void ResetChangeStatus()
        {
            IsChanged = false;
        }

        #endregion

        /// <summary>
        /// Checks the same two combinations as CreateConnector, in the opposite order, so a true
        /// result means CreateConnector will not return null, although it can still throw.
        /// </summary>
        public bool IsAvailable()
        {
            if (this.clientProcId > 0 && !String.IsNullOrEmpty(this.repository) && this.folderId > 0)
            {
                return true;
            }
            else if (!String.IsNullOrEmpty(this.url) && !String.IsNullOrEmpty(this.repository) && this.folderId > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Goes through the property setters, so IsChanged becomes true if any value was not
        /// already empty or zero.
        /// </summary>
        public void ResetAllProfile()
        {
            this.ClientProcessId = 0;
            this.Repository = String.Empty;
            this.FolderId = 0;
            this.FolderTitle = String.Empty;
            this.FolderPath = String.Empty;
            this.WAUrl = String.Empty;
            this.SharingKey = String.Empty;
        }

        public void ResetClientProfile()
        {
            this.ClientProcessId = 0;
        }

        /// <summary>
        /// Clears only the web-related values. Repository, FolderId and FolderTitle stay, so the
        /// profile remains available if a positive ClientProcessId is still set.
        /// </summary>
        public void ResetWAProfile()
        {
            this.FolderPath = String.Empty;
            this.WAUrl = String.Empty;
            this.SharingKey = String.Empty;
        }

        #region ICloneable members
        /// <summary>
        /// Creates a copy of this OutlookOpenedFolderProfile
        /// </summary>
        /// <returns>A copy of this OutlookOpenedFolderProfile</returns>
        public Object Clone()
        {


            // The object initializer sets the private fields directly, so the copy does not go
            // through the setters and takes the source's IsChanged flag unchanged.
            return new OutlookOpenedFolderProfile
            {

                clientProcId = this.clientProcId,
                folderId = this.folderId,
                repository = this.repository,
                folderTitle = this.folderTitle,
                folderPath = this.folderPath,
                url = this.url,
                sharingKey = this.sharingKey,
                IsChanged = this.IsChanged
            };
        }
        #endregion

    }

}
