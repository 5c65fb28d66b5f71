/*
 * Implements the common repository client interface against a Web Access server: each method that
 * talks to the server opens its own short-lived WebAccessService bound to this instance, makes its
 * calls and disposes it. Session state (the authenticated flag, the server's session info, cached
 * options and the autoname counter) lives on the instance and drives the privilege, feature, audit
 * and read-only checks. Imports and exports move data in 2,097,152-byte (2 MiB) chunks and pass a
 * server-issued token back on each request to chain them, updating ProgressPercent as they go.
 * StartOperation and Cancel share a flag that ImportEdoc, ImportFile and ExportEdoc check between
 * chunks and answer by throwing. Construction replaces the process-wide ServicePointManager
 * certificate callback with one that accepts a certificate only when it has no policy errors, and
 * Dispose logs out unless the session was reused.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib.WebAccess
{
    /// <summary>
    /// This class is used to connecting to the Web Access server.
    /// </summary>
    public class WebAccessClientLib : ICommonClientLib, IDisposable
    {
        #region Constructors
        /// <summary>
        /// Runs once per process, so RequestTimeOut is shared by every instance and any change to
        /// it affects all clients.
        /// </summary>
        static WebAccessClientLib()
        {
            RequestTimeOut = 120000; //2 mins
        }

        /// <summary>
        /// When autoAuth is set and the adapter has a sharing key, tries to join a server session
        /// with that key; any failure is swallowed and leaves Authenticated false, so callers must
        /// check it and fall back to Login or Reconnect.
        /// </summary>
        public WebAccessClientLib(CommonRepository ra, bool autoAuth)
        {
            this.RepositoryAdapter = ra;
            // A malformed or null WAURL makes the Uri constructor throw here, before any
            // authentication is tried.
            this.uri = new Uri(RepositoryAdapter.WAURL);
            // Stores the normalized absolute form of the adapter URL, not the raw string.
            this.WebServiceUrl = this.uri.AbsoluteUri;
            this.Repository = RepositoryAdapter.Name;

            // specify valid certificate check
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; });

            // Authentication is attempted only when both a sharing key is present and the caller
            // asked for it.
            if (!string.IsNullOrEmpty(RepositoryAdapter.SharingKey) & autoAuth)
            {
                try
                {
                    using (WebAccessService wbs = new WebAccessService(this)) // uses this.User, this.Repository, this.AuthenticationKey, this.CachedEntry, and this.SharingKey
                    {
                        this.sessionInfo = wbs.Authenticate(RepositoryAdapter.SharingKey);

                        // A null session is turned into an exception so it takes the same catch
                        // path as a failed request and the instance stays unauthenticated.
                        if (this.sessionInfo == null)
                        {
                            throw new Exception();
                        }

                        // The server's user, server name and port are copied back so the adapter's
                        // stored connection details follow the session that was actually joined.
                        RepositoryAdapter.DefaultUserName = this.sessionInfo.UserName;
                        RepositoryAdapter.ServerName = this.sessionInfo.ServerName;
                        RepositoryAdapter.Port = this.sessionInfo.Port;
                    }

                    // Set only after every adapter update succeeded, so a partial failure above
                    // never marks the instance as authenticated.
                    this.authenticated = true;
                    // When the server reused a session (CreateNewSession false), LogOut later
                    // skips the server logout so that shared session stays alive.
                    fromExistingConnection = !this.sessionInfo.CreateNewSession;
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Private & Internal Members
        /// <summary>
        /// Each instance gets its own cookie container.
        /// </summary>
        internal CookieContainer Cookies = new CookieContainer();
        private Uri uri;
        internal string WebServiceUrl;
        internal bool PreAuthenticate;
        internal ICredentials Credentials;
        internal string User;
        internal bool UseDefaultCredentials = true;
        /// <summary>
        /// Static: one timeout value for all instances, set by the static constructor.
        /// </summary>
        internal static int RequestTimeOut;
        internal string Repository;
        internal string SharingKey;
        internal Encoding Encoding = Encoding.UTF8;
        internal string AuthenticationKey = string.Empty;
        internal bool UseEncryption;
        internal bool UseCompression;
        internal int CachedEntry = -1;
        /// <summary>
        /// Starts as an empty session object, so HasPrivilege, IsReadOnly, HasServerFeature and
        /// GetConnectorInfo read its default values until the constructor, Login or Reconnect
        /// replaces it.
        /// </summary>
        private CommonSessionInfo sessionInfo = new CommonSessionInfo();
        /// <summary>
        /// Set by the constructor, Login and Reconnect; cleared only by LogOut after a logout
        /// attempt.
        /// </summary>
        internal bool authenticated;
        /// <summary>
        /// True when the session came from an existing server session; makes LogOut return without
        /// calling the server.
        /// </summary>
        private bool fromExistingConnection;
        /// <summary>
        /// Filled on the first GetOptions call and reused afterwards.
        /// </summary>
        private WAConnectorOptions options;
        /// <summary>
        /// Set by Cancel, cleared by StartOperation and by the chunk loops that throw on it.
        /// </summary>
        private bool cancelContext;
        /// <summary>
        /// Marks that GetSessionCount was called since the last SetSesstionCount; SetSesstionCount
        /// does nothing while it is false.
        /// </summary>
        private bool usedSessionCount;
        /// <summary>
        /// Cached autoname counter string; null until GetSessionCount or SetSesstionCount fills it.
        /// </summary>
        private string sessionCount;
        #endregion

        #region ICommonClientLib Members

        /// <summary>
        /// Returns the repository name captured from the adapter at construction; later renames on
        /// the adapter are not reflected.
        /// </summary>
        public string Name
        {
            get 
            {
                return this.Repository;
            }
        }

        /// <summary>
        /// Written by the chunked transfers as a 0 to 100 value; nothing here resets it at the end
        /// of an operation.
        /// </summary>
        public int ProgressPercent
        { 
            get;
            set;
        }

        /// <summary>
        /// Call before a long transfer: it clears the progress value and any cancel flag left
        /// behind by an operation that never checked it.
        /// </summary>
        public void StartOperation()
        {
            this.ProgressPercent = 0;
            cancelContext = false;
        }

        /// <summary>
        /// Only raises a flag; ImportEdoc, ImportFile and ExportEdoc act on it between chunks,
        /// while ImportPDF, TextExtraction, the text and image branch of ImportDocument and
        /// ExportDocumentVersion never read it.
        /// </summary>
        public void Cancel()
        {
            this.cancelContext = true;
        }

        /// <summary>
        /// Builds a fresh root item on every get without contacting the server, so changes to a
        /// returned object never affect later reads.
        /// </summary>
        public CommonEntryItem LazyRootFolder
        {
            get
            {
                CommonEntryItem ret = new CommonEntryItem();
                ret.ClassificationLevel = 0;
                ret.DisplayName = this.Name;
                ret.Extension = "";
                ret.Flags = CommonEntryFlags.IsFolder | CommonEntryFlags.IsRoot;
                ret.Template = "";
                ret.TemplateColor = 0;
                ret.VolumeName = "";
                ret.IsWeb = true;
                ret.Id = 1;// Web Access pre-9.2 uses 1 as the root id.
                ret.Path = "\\";
                return ret;
            }
        }

        /// <summary>
        /// Fixed answers: this connector always reports itself supported, never the default and
        /// never holding stored log-in info.
        /// </summary>
        public bool IsSupported
        {
            get { return true; }
        }

        public bool IsDefault
        {
            get { return false; }
        }

        public bool Authenticated
        {
            get
            {
                return this.authenticated;
            }
        }

        public bool LogInfoExisted
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the repository adapter object with which this client lib was created.
        /// </summary>
        public CommonRepository RepositoryAdapter
        {
            // Assigned only in the constructor.
            get;
            private set;
        }

        /// <summary>
        /// Reads the current session info, so before any successful authentication it reports the
        /// empty initial values.
        /// </summary>
        public CommonConnectorInfo GetConnectorInfo()
        {
            CommonConnectorInfo ret = new CommonConnectorInfo();
            ret.UserSID = this.sessionInfo.UserSid;
            ret.ConnectorVersion = "Obnevio Web Client: " + this.sessionInfo.WAVersion;
            return ret;
        }

        /// <summary>
        /// Get WALib connector global options.
        /// </summary>
        /// <returns>Return Web Access connector options object.</returns>
        public CommonConnectorOptions GetOptions()
        {
            // Fetched once and cached for the life of the instance, so later server-side changes
            // to the settings are not seen.
            if (this.options == null)
            {
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    options = wbs.GetSettings(this);
                    // Back-reference so the options object knows which connector produced it.
                    this.options.AssociatedConnector = this;
                }
            }
            return this.options;
        }

        public bool Reconnect()
        {
            // Without an adapter there is no sharing key or stored user name to reconnect with.
            if (this.RepositoryAdapter == null)
            {
                return false;
            }

            using (WebAccessService wbs = new WebAccessService(this))
            {
                // WindowsIdentity.GetCurrent returns the identity of the running process.
                var currentWindowsUser = WindowsIdentity.GetCurrent();
                var username = this.RepositoryAdapter.DefaultUserName;
                // CompareUserNames receives the stored user name first and the Windows name
                // second; when they match, an empty user name is sent in place of the stored one.
                if (currentWindowsUser != null && this.CompareUserNames(username, currentWindowsUser.Name))
                    username = string.Empty;

                 CommonSessionInfo info = wbs.ReconnectAttempt(RepositoryAdapter.SharingKey, username);
                // A null reply leaves all session state unchanged and reports failure.
                if(info == null)
                {
                    return false;
                }

                this.authenticated = true;
                this.sessionInfo = info;
                this.fromExistingConnection = !this.sessionInfo.CreateNewSession;
                // Unlike the constructor, only the user name is copied back; the adapter's server
                // name and port are left as they were.
                this.RepositoryAdapter.DefaultUserName = this.sessionInfo.UserName;
        
            }
            return true;
        }

        private bool CompareUserNames(string windowsUser, string authenticatedUser)
        {
            // Exactly one empty name means no match; when both are empty or null the comparison
            // below returns 0 and they match.
            if (string.IsNullOrEmpty(windowsUser) ^ string.IsNullOrEmpty(authenticatedUser))
                return false;

            if (string.Compare(windowsUser, authenticatedUser, true) == 0)
                return true;

            // Only the part after the first backslash of the second name is compared, so "A\B\C"
            // is compared as "B".
            if (authenticatedUser.Contains("\\") 
                && !windowsUser.Contains("\\")
                && string.Compare(authenticatedUser.Split(new char[]{'\\'})[1], windowsUser, true) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Asks the server whether it can be reached, using a fresh service.
        /// </summary>
        public bool IsConnectionAvailable()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.IsConnectionAvailable();
            }
        }

        /// <summary>
        /// Lists the repositories the server offers.
        /// </summary>
        public string[] GetRepositories()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetRepositories();
            }
        }

        public void Login(string user, string password)
        {
            // WindowsAuthentication is always false here even when user is empty; an empty user
            // only changes the adapter's UseWindows flag below.
            ConnectionInfo ci = new ConnectionInfo
            {
                Repository = this.Repository,
                User = user,
                Password = password,
                WindowsAuthentication = false
            };

            using (WebAccessService wbs = new WebAccessService(this))
            {
                // If the login call throws, nothing below runs and authenticated, the adapter and
                // the session info keep their old values.
                this.sessionInfo = wbs.Login(ci);
                RepositoryAdapter.ServerName = this.sessionInfo.ServerName;
                RepositoryAdapter.Port = this.sessionInfo.Port;
            }

            this.authenticated = true;
            RepositoryAdapter.DefaultUserName = user;
            // An empty user name marks the adapter as using Windows accounts.
            RepositoryAdapter.UseWindows = string.IsNullOrEmpty(user);
            // A session created by an explicit login is always ended by LogOut.
            this.fromExistingConnection = false;
        }

        /// <summary>
        /// Throws whatever the service throws when the path cannot be read; TryGetEntry wraps this.
        /// </summary>
        public CommonEntry GetEntry(string path)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetEntry(path);
            }
        }

        public CommonEntry TryGetEntry(string path)
        {
            // Any exception, not only a missing entry, is turned into a null result;
            // CreateFolderRecursive relies on this to test whether a folder exists.
            try 
            {
                return GetEntry(path);
            }
            catch 
            {
            }
            return null;
        }

        /// <summary>
        /// Id-based lookup; throws on failure, with TryGetEntry(int) as the non-throwing form.
        /// </summary>
        public CommonEntry GetEntry(int id)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetEntry(id);
            }
        }

        /// <summary>
        /// Same behavior as the path overload: every exception becomes null.
        /// </summary>
        public CommonEntry TryGetEntry(int id)
        {
            try
            {
                return this.GetEntry(id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Move/Rename an entry in the WA.
        /// </summary>
        /// <param name="origPath">The original path.</param>
        /// <param name="destPath">Where the entry moved to.</param>
        /// <param name="newName">New name for the entry.</param>
        /// <param name="options">Creation options.</param>
        /// <returns>The new entry information.</returns>
        public CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            // One server call both moves and renames; the returned entry is the server's view
            // after the move.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.MoveEntryTo(origPath, destPath, newName, options);
            }
        }

        /// <summary>
        /// Copy an entry in the WA.
        /// </summary>
        /// <param name="origPath">The original path.</param>
        /// <param name="destPath">Where the entry copy to.</param>
        /// <param name="newName">New name for the entry.</param>
        /// <param name="options">Creation options.</param>
        /// <returns>The new entry information.</returns>
        public CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            // The copy is created by the server; the returned entry describes the new copy, not
            // the original.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.CopyEntry(origPath, destPath, newName, options);
            }
        }

        public CommonDocumentVersion GetDocumentVersion(int id, int version)
        {
            // Fetches one version's details by entry id and version number.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetDocumentVersion(id, version);
            }
        }

        public CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            // The comparison between the two versions is done by the server.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetVersionDiff(id, version1, version2);
            }
        }

        public CommonMetadataValue GetEntryMetadata(int id)
        {
            // Reads the template and field values for the entry.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetEntryMetadata(id);
            }
        }

        public void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            // Writes the given metadata in one server call; AssignTemplateFieldsMetaValue builds
            // such an object.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                wbs.SetEntryMetadata(id, metadata);
            }
        }

        public void SetEntryComment(int id, string comment)
        {
            // The comment is stored through the service's version-comment call.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                wbs.SetVersionComment(id, comment);
            }
        }

        public CommonTemplate GetTemplateByName(string templateName)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetTemplateByName(templateName);
            }
        }

        public ICollection<CommonField> GetFieldsByName(string[] fieldsName)
        {
            // Looks up several field definitions by name in a single request.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetFieldsByName(fieldsName);
            }
        }

        public ICollection<ObnevioTag> GetTagsByName(string[] tagsName)
        {
            // Looks up tags by name in a single request.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetTagsByName(tagsName);
            }
        }

        public CommonTemplate GetFullTemplate(int templateId)
        {
            // Loads the template with all its details by id, as opposed to the by-name lookup
            // above.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetFullTemplate(templateId);
            }
        }

        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, IDictionary<string, object[]> fieldValues, object[] fieldValue)
        {
            // Sends the current field values and the changed field so the server can report which
            // dependent form fields need new values, keyed by field id.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                return wbs.GetFormFieldsNeedUpdate(templateId, updatedFieldId, fieldValues, fieldValue);
            }
        }

        public ICollection<CommonField> GetFields()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns every field definition the server exposes.
                return wbs.GetAllFields();
            }
        }

        public ICollection<CommonTemplate> GetTemplates()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns every template definition.
                return wbs.GetAllTemplates();
            }
        }

        public ICollection<ObnevioTag> GetTags()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns every tag.
                return wbs.GetAllTags();
            }
        }

        public CommonEntrySecurity GetEntrySecurity(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Reads the security settings of one entry.
                return wbs.GetEntrySecurity(entryId);
            }
        }

        public CommonPLockData PersistentLock(int entryId, string comment)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // A persistent lock takes a comment and returns lock data, unlike Lock below.
                return wbs.PersistentLock(entryId, comment);
            }
        }

        public ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Creates a tag on the server and returns it as stored there.
                return wbs.CreateNewTag(tagName, tagDescription);
            }
        }

        public void PersistentUnlock(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Releases a lock taken by PersistentLock.
                wbs.PersistentUnlock(entryId);
            }
        }

        public string GetSuggestedName(string folderPath, string docName)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // The server proposes a document name for a folder given by path.
                return wbs.GetSuggestedName(folderPath, docName);
            }
        }

        public string GetSuggestedNameById(int folderId, string docName)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Same as GetSuggestedName but with the folder given by id.
                return wbs.GetSuggestedNameById(folderId, docName);
            }
        }

        /// <summary>
        /// Lock the entry in the WA.
        /// </summary>
        /// <param name="entryId">The id of the entry.</param>
        public void Lock(int entryId)
        {
            // Plain lock without comment or returned data.
            using (WebAccessService wbs = new WebAccessService(this))
            {
                wbs.Lock(entryId);
            }
        }

        /// <summary>
        /// Refresh the Checked-In status for specified entry.
        /// </summary>
        /// <param name="entryId">The id of the entry.</param>
        public void RefreshEntry(int entryId)
        {
            // no-op
        }

        public void Unlock(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Releases a lock taken by Lock.
                wbs.Unlock(entryId);
            }
        }

        public void Checkout(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Checks the entry out for editing.
                wbs.CheckOut(entryId);
            }
        }

        public void UndoCheckout(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Abandons a checkout without creating a version.
                wbs.UndoCheckout(entryId);
            }
        }

        public void RevertToVersion(int entryId, int version)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Maps to the service's Revert call for the given version.
                wbs.Revert(entryId, version);
            }
        }

        public void Checkin(int entryId, CommonNewVersionOptions options)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // The options describe the new version created by check-in.
                wbs.CheckIn(entryId, options);
            }
        }

        public void DeleteVersion(int entryId, int version)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Removes one stored version of the entry.
                wbs.DeleteVersion(entryId, version);
            }
        }

        public void PutUnderVersionControl(int entryId, CommonNewVersionOptions options)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Starts version tracking for an entry that was not under version control.
                wbs.PutUnderVersionControl(entryId, options);
            }
        }

        public CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns the entry as created by the server, which can differ from the one passed
                // in; CreateFolderRecursive uses this with folder-only options.
                return wbs.CreateEntry(entry, options);
            }
        }

        public void DeleteEntry(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Deletes the entry on the server.
                wbs.DeleteEntry(entryId);
            }
        }

        public void CreateEntryLink(int importedEntryId, int existEntryId, int linkId, bool isSource)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // isSource tells the server which side of the link the imported entry is on.
                wbs.CreateEntryLink(importedEntryId, existEntryId, linkId, isSource);
            }
        }

        public void UpdateEntry(CommonEntry entry)
        {
            // Not available through this connector; every call throws.
            throw new NotSupportedException();
        }
        public void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            // no-op
        }
        public void UpdateDocumentVersion(int entryId, int version, CommonVersionDetails details)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Updates the stored details of one version.
                wbs.UpdateDocumentVersion(entryId, version, details);
            }
        }

        /// <summary>
        /// Uploads an electronic file, and optionally its text, in lock-step chunks: each request
        /// carries the next piece of both streams and the tokens from the previous reply.
        /// </summary>
        public void ImportEdoc(int entryId, CommonElectFile efile)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Text is sent only when the flag is set and the file exists; otherwise it is left
                // out without an error.
                bool withText = efile.HasText && LongFile.Exists(efile.TextPath);
                OPElectDocImportData data = new OPElectDocImportData() { HasText = withText, AutoGenerateText = efile.AutoGenerateText };
                // Declared outside the try so the finally block can close it on every path.
                Stream textFileStream = null;
                // One buffer is reused for every chunk, so the Data reference always points at the
                // same array and only the first ElectDadaLength bytes of it are meaningful.
                byte[] elect_file_buffer = new byte[2097152];
                try
                {
                    byte[] text_file_buffer = null;
                    if (withText)
                    {
                        textFileStream = LongFile.OpenRead(efile.TextPath);
                        text_file_buffer = new byte[2097152];
                    }
                    else
                    {
                        // With Stream.Null and an empty buffer every text read returns 0 and
                        // Position equals Length, so HasMoreText is false from the first chunk.
                        textFileStream = Stream.Null;
                        text_file_buffer = new byte[0];
                    }

                    using (FileStream electFileStream = LongFile.OpenRead(efile.ElectFilePath))
                    {
                        do
                        {
                            // Computed before each read; the +1 avoids division by zero for empty
                            // files. Example: with 3 MiB of file and 1 MiB of text, before the
                            // second chunk this gives 3145728 × 100 / 4194305 = 74.
                            ProgressPercent = (int)(((textFileStream.Position + electFileStream.Position) * 100) / (textFileStream.Length + electFileStream.Length + 1));

                            // A read may return fewer bytes than the buffer holds, so the count
                            // sent is the count read.
                            data.ElectDadaLength = electFileStream.Read(elect_file_buffer, 0, elect_file_buffer.Length);
                            if (data.ElectDadaLength == 0)
                            {
                                // Once a stream is exhausted a new empty array is sent instead of
                                // the stale buffer.
                                data.Data = new byte[0];
                            }
                            else
                            {
                                data.Data = elect_file_buffer;
                            }

                            data.TextLength = textFileStream.Read(text_file_buffer, 0, text_file_buffer.Length);
                            if (data.TextLength == 0)
                            {
                                data.TextData = new byte[0];
                            }
                            else
                            {
                                data.TextData = text_file_buffer;
                            }

                            // More data remains while the stream position has not reached its
                            // length; the two streams can end on different chunks.
                            data.HasMoreElect = electFileStream.Position != electFileStream.Length;
                            data.HasMoreText = textFileStream.Position != textFileStream.Length;

                            OPElectImportResult import_result = wbs.ImportElectDocument(entryId, data);
                            // The tokens from each reply are sent with the next chunk so the
                            // server appends to the same upload.
                            data.TextToken = import_result.TextToken;
                            data.ElectFileToken = import_result.ElectFileToken;
                            // Returns only when both streams are done; an empty file still sends
                            // one empty chunk and then returns here.
                            if (!data.HasMoreText && !data.HasMoreElect)
                            {
                                return;
                            }
                        } while (!cancelContext);
                        // Cancel is checked only after a chunk has been sent, so at least one
                        // chunk always goes out; on cancel the flag is reset and a plain Exception
                        // is thrown.
                        cancelContext = false;
                        throw new Exception();
                    }
                }
                finally
                {
                    // The file stream is closed by its using block; the text stream (or
                    // Stream.Null) is closed here.
                    if (textFileStream != null)
                    {
                        textFileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one file in chunks under an import token; RefreshImportFileStatus and
        /// CancelImportFile take that same token's operation further.
        /// </summary>
        public void ImportFile(string importToken, string filePath, string fileName)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // The MIME type is always sent as application/binary, whatever the file is.
                OPFileImportData data = new OPFileImportData
                {
                    ImportToken = importToken,
                    FileName = fileName,
                    MimeType = "application/binary"
                };

                byte[] elect_file_buffer = new byte[2097152];

                using (FileStream electFileStream = LongFile.OpenRead(filePath))
                {
                    do
                    {
                        // Progress from the bytes already sent; for a 5,000,000-byte file it reads
                        // 0, then 2097152 × 100 / 5000001 = 41, then 83.
                        ProgressPercent = (int)((electFileStream.Position * 100) / (electFileStream.Length + 1));

                        data.DataLength = electFileStream.Read(elect_file_buffer, 0, elect_file_buffer.Length);
                        if (data.DataLength == 0)
                        {
                            data.Data = new byte[0];
                        }
                        else
                        {
                            data.Data = elect_file_buffer;
                        }

                        data.HasMoreData = electFileStream.Position != electFileStream.Length;

                        // The file token from each reply is passed back with the next chunk to
                        // continue the same upload.
                        OPFileImportResult import_result = wbs.ImportFile(data);
                        data.FileToken = import_result.FileToken;
                        if (!data.HasMoreData)
                        {
                            // The last chunk is the one that reaches the end of the file; an empty
                            // file sends a single empty chunk.
                            return;
                        }
                    } while (!cancelContext);
                    // On cancel the flag is reset and a plain Exception ends the upload.
                    cancelContext = false;
                    throw new Exception();
                }
            }
        }


        /// <summary>
        /// Check the import status.
        /// </summary>
        /// <param name="status">The status object last retrieved from the server.</param>
        /// <returns>An updated status from the server.</returns>
        public OPFileImportStatus RefreshImportFileStatus(OPFileImportStatus status)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Takes the last status object and returns the server's current one; poll this
                // after ImportFile.
                return wbs.RefreshImportFileStatus(status);
            }
        }

        /// <summary>
        /// Cancel file import operation
        /// </summary>
        /// <param name="importToken">The import token for file import operation.</param>
        public void CancelImportFile(string importToken)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Cancels the server-side import identified by the token.
                wbs.CancelImport(importToken);
            }
        }

        /// <summary>
        /// Text and image files are streamed as a document import; every other type goes through
        /// ImportEdoc.
        /// </summary>
        public void ImportDocument(int entryId, CommonImportFileType fileType, string filePath)
        {
            if (fileType == CommonImportFileType.IMPORT_FILE_TYPE_TXT || fileType == CommonImportFileType.IMPORT_FILE_TYPE_IMAGE)
            {
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    OPDocImportData data = new OPDocImportData();

                    byte[] elect_file_buffer = new byte[2097152];

                    using (FileStream electFileStream = LongFile.OpenRead(filePath))
                    {
                        do
                        {
                            // Same progress formula as ImportFile; this loop does not read the
                            // cancel flag.
                            ProgressPercent = (int)((electFileStream.Position * 100) / (electFileStream.Length + 1));

                            data.DataLength = electFileStream.Read(elect_file_buffer, 0, elect_file_buffer.Length);
                            if (data.DataLength == 0)
                            {
                                data.Data = new byte[0];
                            }
                            else
                            {
                                data.Data = elect_file_buffer;
                            }

                            data.HasMoreData = electFileStream.Position != electFileStream.Length;

                            OPDocImportResult import_result = wbs.ImportDocument(entryId, data);
                            // The document token chains each chunk to the same server import.
                            data.DocToken = import_result.DocToken;
                            if (!data.HasMoreData)
                            {
                                break;
                            }
                        } while (data.HasMoreData);
                    }
                }
            }
            else
            {
                // Only the file path is set, so ImportEdoc's text handling depends on the defaults
                // of CommonElectFile.
                CommonElectFile import = new CommonElectFile() { ElectFilePath = filePath };
                ImportEdoc(entryId, import);
            }
        }

        /// <summary>
        /// Streams a PDF in chunks; any exception, including one from opening the file or
        /// converting the options, is passed to the callback, whose return value becomes the
        /// result. Success returns true. No progress or cancel handling.
        /// </summary>
        public bool ImportPDF(int entryId, string pdfFile, CommonPDFImportOptions pdfOpts, PDFImportExceptionHandler exceptionCallback)
        {
            try
            {
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    // The import settings from pdfOpts are converted once and travel with every
                    // chunk.
                    OPPDFImportData importData = WebAccessConverter.To(pdfOpts);
                    byte[] pdf_buffer = new byte[2097152];

                    using (Stream file = LongFile.OpenRead(pdfFile))
                    {
                        do
                        {
                            importData.PDFLength = file.Read(pdf_buffer, 0, pdf_buffer.Length);
                            if (importData.PDFLength == 0)
                            {
                                importData.PDFData = new byte[0];
                            }
                            else
                            {
                                importData.PDFData = pdf_buffer;
                            }

                            importData.HasMorePDF = file.Position != file.Length;

                            OPPDFImportResult importResult = wbs.ImportPDFDocument(entryId, importData);

                            // The PDF token from each reply links the next chunk to the same
                            // upload.
                            importData.PDFToken = importResult.PDFToken;
                        } while (importData.HasMorePDF);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return exceptionCallback(ex, this, entryId, pdfFile, pdfOpts);
            }
        }

        /// <summary>
        /// Sends extracted text for an entry in chunks; electFilePath is not read by this method.
        /// </summary>
        public void TextExtraction(int entryId, string electFilePath, string txtFilePath)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // When the text file is missing a single empty chunk with HasText false is still
                // sent.
                bool withText = LongFile.Exists(txtFilePath);
                OPTextExtractionData data = new OPTextExtractionData() { HasText = withText };

                Stream textFileStream = null;
                try
                {
                    byte[] text_file_buffer = null;
                    if (withText)
                    {
                        textFileStream = LongFile.OpenRead(txtFilePath);
                        text_file_buffer = new byte[2097152];
                    }
                    else
                    {
                        // Stream.Null with an empty buffer makes the loop run exactly once with no
                        // data.
                        textFileStream = Stream.Null;
                        text_file_buffer = new byte[0];
                    }

                    do
                    {
                        data.TextLength = textFileStream.Read(text_file_buffer, 0, text_file_buffer.Length);
                        if (data.TextLength == 0)
                        {
                            data.TextData = new byte[0];
                        }
                        else
                        {
                            data.TextData = text_file_buffer;
                        }

                        data.HasMoreText = textFileStream.Position != textFileStream.Length;

                        OPTextExtractionResult result = wbs.TextExtraction(entryId, data);

                        // The text token from each reply continues the same server upload.
                        data.TextToken = result.TextToken;
                    } while (data.HasMoreText);
                    
                }
                finally
                {
                    if (textFileStream != null)
                    {
                        textFileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for this connector.
        /// </summary>
        public void IndexDocument(int entryId)
        {
        }

        public string ExportEdoc(int entryId, string filePath)
        {
            // Exports the electronic file format with no audit reason.
            return this.ExportEdoc(entryId, ExportDocFormat.ElectFile, null, filePath);
        }

        /// <summary>
        /// Downloads a document in ranged requests into filePath and returns the extension the
        /// server reports; on any failure the partial file is removed and the original exception
        /// rethrown.
        /// </summary>
        public string ExportEdoc(int entryId, ExportDocFormat format, CommonAuditReason reason, string filePath)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                string extension = string.Empty;
                // -1 marks that the size is still unknown, which forces the first request.
                long docSize = -1;
                // The first request asks for bytes 0 to 2097152 with an empty token; the server's
                // token is reused afterwards.
                OPElectDocExportRange range = new OPElectDocExportRange() { Token = string.Empty, Start = 0, End = 2097152 };
                OPAuditReason auditReason = WebAccessConverter.To(reason);

                try
                {
                    using (FileStream outputStream = LongFile.Create(filePath))
                    {
                        // Runs until the window start passes the size. Example: for 5,000,000
                        // bytes the windows start at 0, 2097152 and 4194304; after the third the
                        // start is 6291456 and the loop ends.
                        while (docSize < 0 || range.Start < docSize)
                        {
                            // Checked before each request, including the first, so a pending
                            // cancel stops the export before any data is fetched.
                            if (cancelContext)
                            {
                                cancelContext = false;
                                throw new Exception();
                            }

                            OPExportResult result = wbs.ExportDocument(entryId, format, auditReason, range);

                            if (docSize < 0)
                            {
                                // The size is taken from the first reply only.
                                docSize = result.Size;
                            }
                            if (string.IsNullOrEmpty(extension))
                            {
                                // Keeps the first non-empty extension reported.
                                extension = result.Extension;
                            }

                            if (string.IsNullOrEmpty(range.Token))
                            {
                                range.Token = result.Token;
                            }

                            // A reply without data writes nothing, but the window still advances.
                            if (result.RangeData != null)
                            {
                                outputStream.Write(result.RangeData, 0, result.RangeData.Length);
                            }

                            range.Start = range.Start + 2097152;
                            range.End = range.End + 2097152;

                            // With a reported size of 0 the loop ends after one request and
                            // progress is not touched. Otherwise, for 5,000,000 bytes progress
                            // goes 41, 83 and then is capped at 100.
                            if(docSize > 0)
                            {
                                ProgressPercent = Math.Min(100, (int)(range.Start * 100 /(docSize + 1)));
                            }
                        }
                    }
                }
                catch
                {
                    try
                    {
                        // Errors while deleting the partial file are ignored so they do not
                        // replace the original exception.
                        LongFile.Delete(filePath);
                    }
                    catch
                    {
                    }

                    throw;// rethrow the original excepion
                }

                // Can be empty if the server never reported an extension.
                return extension;
            }
        }

        public void DisposeEntry(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Calls the service's dispose operation for the entry.
                wbs.DisposeEntry(entryId);
            }
        }

        public void UnsetMonitoredFlag(int entryId)
        {
            // no-op
        }

        public ICollection<CommonVolume> GetWritableVolumes()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Lists the volumes the server reports as writable.
                return wbs.RetrieveWritableVolumes();
            }
        }

        public ICollection<CommonClassificationLevel> GetClassificationLevels()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Lists the classification levels defined on the server.
                return wbs.RetrieveClassificationLevels();
            }
        }

        public ICollection<CommonAuditReason> GetAuditReasons()
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Lists the audit reasons defined on the server.
                return wbs.RetrieveAuditReasons();
            }
        }

        public ICollection<CommonEntryItem> GetSearchListing(string term, string[] columns)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Runs a server search and returns the matching items with the requested columns.
                return wbs.GetSearchResult(term, columns);
            }
        }

        public CommonTrusteeAttribute GetTrusteeAttributes()
        {
            // Not available through this connector; every call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Dispose - logs out of the server.
        /// </summary>
        public void Dispose()
        {
            // Disposal only logs out; the instance can still be used afterwards and a later Login
            // starts a new session.
            this.LogOut();
        }

        public ICollection<CommonEntryItem> GetEntryListing(int entryId, string[] columns)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Lists the children of an entry with the requested columns.
                return wbs.GetEntryListing(entryId, columns);
            }
        }

        public CommonEntryItem GetSingleEntry(int entryId, string[] columns)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Reads one entry's listing row with the requested columns.
                return wbs.GetSingleEntry(entryId, columns);
            }
        }

        public void LogOut()
        {
            // Nothing to end when no session was established.
            if (!this.Authenticated)
            {
                return;
            }

            // A reused session is left open on the server, and authenticated stays true on this
            // path.
            if (this.fromExistingConnection)
            {
                return;
            }

            // Server errors during logout are ignored so Dispose never throws from here.
            try
            {
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    wbs.Logout();
                }
            }
            catch
            {
                // Swallow exception
            }

            // Cleared even when the logout request failed.
            this.authenticated = false;
        }

        /// <summary>
        /// Bit-mask test that requires every bit of priv: with priv 6 and Privileges 4, 4 &amp; 6 =
        /// 4, not 6, so false. A zero priv always passes.
        /// </summary>
        public bool HasPrivilege(CommonPrivileges priv)
        {
            int iPriv = (int)priv;
            return (this.sessionInfo.Privileges & iPriv) == iPriv;
        }

        public bool IsReadOnly()
        {
            // The adapter's view mode forces read-only regardless of what the server says.
            if(this.RepositoryAdapter != null && this.RepositoryAdapter.ViewMode)
            {
                return true;
            }

            return this.sessionInfo.ReadOnly;
        }

        /// <summary>
        /// Maps the enum to a server feature name and looks it up in the session's feature list.
        /// </summary>
        public bool HasServerFeature(CommonServerFeature feature)
        {
            // Any feature without a case here is looked up under the empty string.
            string serverFeatureName = "";
            switch(feature)
            {
                case CommonServerFeature.AdvancedAudit:
                    serverFeatureName = "Advanced Audit Trail";
                    break;
                case CommonServerFeature.Signature:
                    serverFeatureName = "Digital Signature";
                    break;
            }

            return this.sessionInfo.ServerFeatures.Contains(serverFeatureName);
        }

        /// <summary>
        /// Same all-bits rule as HasPrivilege, applied to the session's audit classes.
        /// </summary>
        public bool IsAudited(CommonAuditClasses audit)
        {
            int iAudit = (int)audit;
            return (this.sessionInfo.AuditClasses & iAudit) == iAudit;
        }

        /// <summary>
        /// Same all-bits rule, applied to the session's feature rights.
        /// </summary>
        public bool HasFeatureRight(CommonFeatureRights right)
        {
            int iRight = (int)right;
            return (this.sessionInfo.FeatureRights & iRight) == iRight;
        }

        public void ExportDocumentVersion(int entryId, int version, string filePath)
        {
            // Exports the version with no audit reason.
            this.ExportDocumentVersion(entryId, version, null, filePath);
        }

        /// <summary>
        /// Same ranged download as ExportEdoc but for one version; this loop does not check Cancel
        /// and does not delete the output file when a request fails.
        /// </summary>
        public void ExportDocumentVersion(int entryId, int version, CommonAuditReason reason, string filePath)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                string extension = string.Empty;
                long docSize = -1;
                OPElectDocExportRange range = new OPElectDocExportRange() { Token = string.Empty, Start = 0, End = 2097152 };
                OPAuditReason auditReason = WebAccessConverter.To(reason);
                    
                using (FileStream outputStream = LongFile.Create(filePath))
                {
                    // Loop condition and window stepping match ExportEdoc: the size comes from the
                    // first reply and each pass moves the window by 2097152 bytes.
                    while (docSize < 0 || range.Start < docSize)
                    {
                        OPExportResult result = wbs.ExportDocumentVersion(entryId, version, auditReason, range);

                        if (docSize < 0)
                        {
                            docSize = result.Size;
                        }
                        if (string.IsNullOrEmpty(extension))
                        {
                            extension = result.Extension;
                        }

                        if (string.IsNullOrEmpty(range.Token))
                        {
                            range.Token = result.Token;
                        }

                        if (result.RangeData != null)
                        {
                            outputStream.Write(result.RangeData, 0, result.RangeData.Length);
                        }

                        range.Start = range.Start + 2097152;
                        range.End = range.End + 2097152;

                        if (docSize > 0)
                        {
                            ProgressPercent = Math.Min(100, (int)(range.Start * 100 / (docSize + 1)));
                        }
                    }
                }
            }
        }

        public CommonVersionHistory GetVersionHistory(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns the version history of the entry.
                return wbs.GetVersionHistory(entryId);
            }
        }

        public ICollection<CommonEntryLink> GetEntryLinks(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns the links stored for the entry.
                return wbs.GetEntryLinks(entryId);
            }
        }

        public ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns the entry's versions grouped as the server reports them.
                return wbs.GetGroupedVersions(entryId);
            }
        }

        public CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // The server fills in the manifest for the given signature arguments and returns
                // them.
                return wbs.GetManifest(sigArgs);
            }
        }

        public byte[] GetManifestData(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns the raw manifest bytes for the entry.
                return wbs.GetManifestData(entryId);
            }
        }

        public void SignDocument(CommonDocSigArguments signature)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Submits a signature for the document.
                wbs.SignDocument(signature);
            }
        }
        public void SignDocumentEx(CommonDocSigArguments signature)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Extended signing call; takes the same arguments as SignDocument.
                wbs.SignDocumentEx(signature);
            }
        }

        public CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Deletes the listed signatures; invalidateCounterSigs is passed on to control
                // counter-signatures.
                return wbs.DeleteSignatures(entryId, sigIDs, invalidateCounterSigs);
            }
        }

        public CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Verifies the listed signatures, either against their signed version or the
                // latest one.
                return wbs.VerifySignatures(docId, sigIDs, compareToLatestVersion);
            }
        }

        public ICollection<CommonDocumentSignature> GetSignatures(int entryId)
        {
            using (WebAccessService wbs = new WebAccessService(this))
            {
                // Returns every signature on the entry.
                return wbs.GetSignatures(entryId);
            }
        }

        /// <summary>
        /// Gets the number of create document sessions for le-autofield.
        /// </summary>
        /// <returns>Number of create sessions.</returns>
        public string GetSessionCount()
        {
            // Records the use so the next SetSesstionCount will advance the counter.
            this.usedSessionCount = true;
            // After the first call the cached string is returned without asking the server.
            if (this.sessionCount == null)
            {
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    string value = wbs.GetSetting("[Settings]AutonameCounter");
                    int counter;

                    // A missing or non-numeric setting is replaced by "1" and saved; a numeric one
                    // is returned as stored, so leading zeros such as "007" are kept.
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out counter))
                    {
                        value = "1";
                        wbs.SaveSetting("[Settings]AutonameCounter", value);
                    }

                    this.sessionCount = value;
                }
            }
            return this.sessionCount;
        }

        /// <summary>
        /// Sets the number of create document sessions for le-autofield.
        /// NOTE: This function call should be combined with the GetSessionCount such that the number in the WA is always staying one ahead.
        /// </summary>
        public void SetSesstionCount()
        {
            // Only advances the counter if GetSessionCount was called since the last advance, then
            // clears that mark.
            if (this.usedSessionCount)
            {
                this.usedSessionCount = false;
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    // Rereads the server value instead of using the cache, so the increment starts
                    // from the current stored number.
                    string value = wbs.GetSetting("[Settings]AutonameCounter");
                    int counter;

                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out counter))
                    {
                        // A missing or non-numeric value is saved as "2", one past the "1"
                        // GetSessionCount uses in that case.
                        value = "2";
                        wbs.SaveSetting("[Settings]AutonameCounter", value);
                    }
                    else
                    {
                        string tmp = (counter + 1).ToString();

                        // Pads the incremented number back to the stored width: "007" becomes
                        // "008"; "099" becomes "100"; "999" becomes "1000" because a negative d
                        // adds no zeros.
                        int d = value.Length - tmp.Length;

                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < d; i++)
                        {
                            sb.Append("0");
                        }
                        sb.Append(tmp);

                        tmp = sb.ToString();

                        value = tmp;
                        wbs.SaveSetting("[Settings]AutonameCounter", value);
                    }

                    // The cache is updated so the next GetSessionCount returns the new value
                    // without a server call.
                    this.sessionCount = value;
                }
            }
        }

        /// <summary>
        /// Save setting to web server. This will call asynchronously!
        /// </summary>
        /// <param name="key">The key to save</param>
        /// <param name="v">The new value</param>
        public void SaveSetting(string key, string v)
        {
            // Returns at once; the save runs on a new thread, so callers get no result, errors are
            // lost and two saves may reach the server in either order. A new Thread is a
            // foreground thread by default, so the process waits for it to finish.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.SaveSettingService));
            thread.Start(new LFSetting(key, v));
        }

        private void SaveSettingService(object obj)
        {
            // Anything other than an LFSetting is ignored.
            LFSetting pair = obj as LFSetting;
            if(pair == null)
            {
                return;
            }

            try
            {
                // Runs on the worker thread; every exception is swallowed.
                using (WebAccessService wbs = new WebAccessService(this))
                {
                    wbs.SaveSetting(pair.Key, pair.Value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the folder at folderPath, creating it and any missing parents first.
        /// </summary>
        public CommonEntry CreateFolderRecursive(string folderPath)
        {
            CommonEntry entry = new CommonEntry();
            // Any lookup error counts as not found and leads to creation.
            entry = TryGetEntry(folderPath);
            if (entry != null) return entry;

            // Folder not found,
            // Trim the slashes at the end of the path.

            string workingPath = folderPath.TrimEnd(new char[] { '\\' });
            // Splits off the last name: "\A\B\" trims to "\A\B", giving parent "\A" and name "B".
            // A path with no backslash gives -1 here and Substring throws.
            int i = workingPath.LastIndexOf('\\');
            String parentPath = workingPath.Substring(0, i);
            
            CommonEntry parentEntry = new CommonEntry();
            // A first-level folder such as "\A" gets an empty parent path, which is mapped to the
            // root "\".
            if (parentPath == @"")
            {
                parentPath = @"\";
            }
            parentEntry.Path = parentPath;

            entry = new CommonEntry();
            entry.Parent = parentEntry;
            entry.EntryType = CommonEntryType.Folder;
            // The name is everything after the last backslash.
            entry.Name = workingPath.Substring(i + 1);

            // Test to see if all parent folders are missing
            if (TryGetEntry(parentPath) != null)
            {
                try
                {
                    // The parent folder exists,
                    // Create the new folder.
                    entry = CreateEntry(entry,
                        CommonCreateEntryOptions.EnableTokenSubstitution |
                        CommonCreateEntryOptions.FoldersOnly);
                }
                catch (Exception ex)
                {
                    // A duplicate reported by the server is accepted by matching these message
                    // texts; the locally built entry is returned in place of a server one.
                    if (ex.Message.Contains("duplicate exists") || ex.Message.Contains("Object already exists"))
                    {
                        // Ignore the Duplicate Entry Error
                        return entry; // Exit the function
                    }
                    else
                    {
                        // Any other creation error goes to the caller.
                        throw ex; // Throw the exception object again
                    }
                }


                // Returns the entry the server created.
                return entry; // Exit the function
            }
            //Parent folder doesn't exist,
            //apply CreateFolderRecursive function recursively to create the missing folders
            parentEntry = CreateFolderRecursive(parentPath);
            // The parent folder exists now,
            // create the new folder.
            entry.Parent = parentEntry;
            // Duplicate errors are not caught on this recursive path.
            entry = CreateEntry(entry,
                CommonCreateEntryOptions.EnableTokenSubstitution |
                CommonCreateEntryOptions.FoldersOnly);

            return entry;
        }

        /// <summary>
        /// Assigns the collection of name-values to the preset field values CommonMetadataValue object.
        /// </summary>
        /// <param name="templateName">The name of the template to set, or empty string for No Template.</param>
        /// <param name="fields">The collection to assign.</param>
        public CommonMetadataValue AssignTemplateFieldsMetaValue(string templateName, Dictionary<string, string[]> fields)
        {
            // Builds a metadata value from a template name and field values without contacting the
            // server.
            var metaValue = new CommonMetadataValue();
            // An empty or null name selects no template and leaves the Template option off.
            if (string.IsNullOrEmpty(templateName))
            {
                metaValue.EmptyTemplate = true;
            }
            else
            {
                metaValue.EmptyTemplate = false;
                metaValue.TemplateName = templateName;
                metaValue.Options |= CommonMetadataOptions.Template;
            }

            // With no fields the Fields option stays off and FieldValues is left unset.
            if (fields != null && fields.Count > 0)
            {
                Dictionary<string, object[]> fldValues = new Dictionary<string, object[]>();
                Dictionary<string, bool> canBeAssigned = new Dictionary<string, bool>();
                foreach (var item in fields)
                {
                    // Each string array becomes an object array; a null array throws here.
                    fldValues.Add(item.Key, Array.ConvertAll(item.Value, s => (object)s));
                    // Every supplied field is marked as assignable.
                    canBeAssigned.Add(item.Key, true);
                }

                metaValue.FieldValues = fldValues;
                metaValue.FieldCanBeAssigned = canBeAssigned;
                metaValue.Options |= CommonMetadataOptions.Fields;
            }

            return metaValue;
        }
        #endregion
    }
}
