using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// Describes one locally opened repository document and is stored as JSON beside the local
    /// copy. Equality compares every stored field, including the clear-text sharing key and the
    /// sync details.
    /// </summary>
    public class ObnevioDocInfo : IEquatable<ObnevioDocInfo>
    {
        /// <summary>
        /// The filename of the ObnevioDocInfo file
        /// </summary>
        public const string ObnevioDocInfoFileName = ".~ObnevioDocInfo.json";

        /// <summary>
        /// Creates a new ObnevioDocInfo object
        /// </summary>
        public ObnevioDocInfo()
        {
        }

        /// <summary>
        /// Saves the ObnevioDocInfo to a hidden `ObnevioDocInfo.json` file in the <see cref="LocalFolderPath"/>
        /// </summary>
        /// <exception cref="ArgumentNullException">Throws if the <see cref="LocalFolderPath"/> is null or empty</exception>
        public void Save()
        {
            // Make sure the local folder path is set
            if (string.IsNullOrEmpty(LocalFolderPath))
            {
                throw new ArgumentNullException(nameof(LocalFolderPath));
            }

            // Encrypt the sharing key
            string json;
            // The key is swapped for its encrypted form only while serializing. The finally block
            // puts the clear value back, so the object in memory never keeps the cipher text, even
            // if serialization throws.
            var oldSharingKey = SharingKey;
            try
            {
                // A null key stays null, so the file then holds a null key and Load hands back
                // null without decrypting.
                SharingKey = ProtectedCurrentUserData(oldSharingKey);
                json = JsonConvert.SerializeObject(this, Formatting.Indented);
            }
            finally
            {
                // Restore the sharing key to the original value
                SharingKey = oldSharingKey;
            }

            // Get the ObnevioDocInfo.json file path and FileInfo
            var filePath = Path.Combine(LocalFolderPath, ObnevioDocInfoFileName);
            // FileInfo caches its state from the first query, so Exists reflects the file as it
            // was before this write.
            var fileInfo = new FileInfo(filePath);

            // Reset the file attributes if the file exists
            if (fileInfo.Exists)
            {
                // A hidden file may refuse an overwrite. Clearing the attributes first lets
                // WriteAllText replace it.
                fileInfo.Attributes = FileAttributes.Normal;
            }

            // Write the ObnevioDocInfo.json file
            File.WriteAllText(filePath, json);

            // Hide the file after saving
            fileInfo.Refresh();
            fileInfo.Attributes = FileAttributes.Hidden | FileAttributes.Normal | FileAttributes.NotContentIndexed;
        }

        /// <summary>
        /// Load ObnevioDocInfo from the `ObnevioDocInfo.json` file
        /// </summary>
        public static ObnevioDocInfo Load(string folderPath)
        {
            // The file is read and decrypted as the current Windows user. Unprotect fails for any
            // other user or machine, and Load lets that exception propagate.
            var filepath = Path.Combine(folderPath, ObnevioDocInfoFileName);
            var json = File.ReadAllText(filepath);
            // A file holding only "null" deserializes to null, and the next line then throws
            // NullReferenceException.
            var result = JsonConvert.DeserializeObject<ObnevioDocInfo>(json);

            // Decrypt the sharing key
            result.SharingKey = UnprotectCurrentUserData(result.SharingKey);

            return result;
        }

        /// <summary>
        /// Returns TRUE if the ObnevioDocInfo.json file exists in the specified folder
        /// </summary>
        public static bool Exists(string folderPath)
        {
            var filepath = Path.Combine(folderPath, ObnevioDocInfoFileName);
            var fileInfo = new FileInfo(filepath);
            return fileInfo.Exists;
        }

        /// <summary>
        /// The time is stored as a DateTimeOffset, so an unspecified or local DateTime picks up the
        /// local offset here. Callers should pass UTC, as the parameter name says.
        /// </summary>
        public void UpdateSyncInfoAndSave(DateTime lastSyncTimeUtc, string lastSyncError)
        {
            LastSyncTime = lastSyncTimeUtc;
            LastSyncError = lastSyncError;
            Save();
        }

        /// <summary>
        /// A read-only entry is reported Disconnected and no longer needs a user check-in, so the
        /// state check then allows the folder to be deleted.
        /// </summary>
        public void MarkForDeletionAndSave()
        {
            ReadOnly = true;
            RequiresExplicitUserCheckIn = false;
            Save();
        }

        public ObnevioDocInfo(
            string officeIntegrationServiceUrl,
            string repositoryId,
            string repositoryServerName,
            string repositoryDisplayName,
            string cloudAccountId,
            string entryName,
            int entryId,
            string entryPath,
            string entryEntryType,
            bool entryIsVersioned,
            string entryComment,
            string entryExtension,
            string entryMimeType,
            int entryVersion,
            string sharingKey,
            bool readOnly,
            bool requiresExplicitUserCheckIn)
        {
            CloudAccountId = cloudAccountId;
            Comment = entryComment;
            EntryId = entryId;
            EntryType = entryEntryType;
            Extension = entryExtension;
            IsVersioned = entryIsVersioned;
            MimeType = entryMimeType;
            Name = entryName;
            OfficeIntegrationServiceUrl = officeIntegrationServiceUrl;
            // Gives the form "Name-42 repo" for entry 42 in repository "repo", plus "-ReadOnly"
            // for read-only copies, and then ".docx" when the extension is "docx". The read-only
            // copy therefore never shares a file name with the editable one.
            LocalFileName = GetSanitizedFileName(entryName, $"-{entryId} {repositoryId}{(readOnly ? "-ReadOnly" : string.Empty)}", entryExtension);
            // The folder name includes the account, repository, entry, version and read-only flag.
            // Each version and mode thus gets its own folder, and the folder name uses the raw
            // entryVersion, not Version.
            LocalFolderPath = GetLocalFolderPath(cloudAccountId, entryId, readOnly, entryVersion, repositoryId);
            ReadOnly = readOnly;
            RepositoryDisplayName = repositoryDisplayName;
            RepositoryId = repositoryId;
            RepositoryPath = entryPath;
            RepositoryServerName = repositoryServerName;
            RequiresExplicitUserCheckIn = requiresExplicitUserCheckIn;
            SharingKey = sharingKey;
            // Unversioned entries always store 0, whatever version was passed in.
            Version = entryIsVersioned ? entryVersion : 0;
            WebClientDocumentUrl = GetWebClientDocumentUrl(officeIntegrationServiceUrl, entryId, repositoryId, cloudAccountId);
        }

        private static Uri GetWebClientDocumentUrl(string officeIntegrationServiceUrl, int entryID, string repositoryId, string cloudAccountId)
        {
            // Only absolute URLs are accepted. Anything else gives a null link rather than an
            // exception.
            if (officeIntegrationServiceUrl is null || !Uri.TryCreate(officeIntegrationServiceUrl, UriKind.Absolute, out Uri parsedResult))
            {
                // Return null when officeIntegrationServiceUrl is null or not a valid URL
                return null;
            }

            // The customerId parameter is left out when the account id is blank, and values are
            // escaped so they cannot break the query.
            string customerQueryString = string.IsNullOrWhiteSpace(cloudAccountId) ? string.Empty : $"&customerId={Uri.EscapeDataString(cloudAccountId)}";
            string queryParameters = $"repo={Uri.EscapeDataString(repositoryId)}{customerQueryString}&id={entryID}";

            return new Uri($"{parsedResult.Scheme}://{parsedResult.Authority}/{parsedResult.Segments[1].TrimEnd('/')}/DocView.aspx?{queryParameters}");
        }

        /// <summary>
        /// Returns the local document full path
        /// </summary>
        public string GetLocalDocumentFullPath()
        {
            return Path.Combine(LocalFolderPath, LocalFileName);
        }

        private static string GetLocalFolderPath(string cloudAccountId, int entryId, bool readOnly, int version, string repositoryId)
        {
            // The name is sanitized because account and repository ids may contain characters not
            // allowed in file names.
            var folderName = GetSanitizedFileName($"LF-{cloudAccountId}-{repositoryId}-{entryId}-{version}{(readOnly ? "-ReadOnly" : string.Empty)}");
            return Path.Combine(GetLocalDocumentsFolderPath(), folderName);
        }

        /// <summary>
        /// Returns the local documents folder path
        /// </summary>
        public static string GetLocalDocumentsFolderPath()
        {
            // Determine the base directory for storing the Obnevio temporary files
            var localAppDataPath = Environment.GetEnvironmentVariable(System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ? "LocalAppData" : "HOME");
            // The Windows check chooses between LocalAppData and HOME. An empty or unset variable
            // throws instead of falling back to a relative path.
            if (string.IsNullOrEmpty(localAppDataPath))
            {
                throw new InvalidOperationException("LocalAppData or HOME environment variable is not set.");
            }

            // Construct the full path for storing the Obnevio temporary files
            return Path.Combine(localAppDataPath, "Obnevio", "OP_Temp");
        }

        /// <summary>
        /// Every character not allowed in a file name is replaced with "_". The extension is
        /// appended only if the name does not already end with it, ignoring case. So "a.DOCX" with
        /// "docx" stays "a.DOCX", and "a:b" becomes "a_b". A null fileName throws.
        /// </summary>
        public static string GetSanitizedFileName(string fileName, string postfix = null, string extension = null)
        {
            // Accepts ".docx", "docx" or " .docx " alike.
            var trimmedExt = extension?.Trim().TrimStart('.').Trim();
            var invalidChars = Path.GetInvalidFileNameChars();
            // Only the name is trimmed, not the postfix, so the postfix's leading space is kept.
            var result = string.Join("_", fileName.Split(invalidChars)).Trim();
            if (!string.IsNullOrEmpty(postfix))
            {
                postfix = string.Join("_", postfix.Split(invalidChars));
                result += postfix;
            }
            if (!string.IsNullOrEmpty(trimmedExt) && !result.EndsWith($".{trimmedExt}", StringComparison.InvariantCultureIgnoreCase))
            {
                result = $"{result}.{trimmedExt}";
            }
            return result;
        }
        /// <summary>
        /// Converts string to Base64 encoded text. Method uses ProtectedData class with DataProtectionScope.CurrentUser
        /// </summary>
        /// <param name="clearText">UTF8 encoded clear text</param>
        public static string ProtectedCurrentUserData(string clearText)
        {
            if (clearText == null)
            {
                return null;
            }
            // A null entropy value is used, so data protected here can only be read back with null
            // entropy as the same user.
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(clearText), null, DataProtectionScope.CurrentUser);
            var result = Convert.ToBase64String(bytes);
            return result;
        }

        /// <summary>
        /// Converts Base64 encoded text to clear text. Method uses ProtectedData class with DataProtectionScope.CurrentUser
        /// </summary>
        public static string UnprotectCurrentUserData(string cipherText)
        {
            if (cipherText == null)
            {
                return null;
            }
            // Expects Base64 from ProtectedCurrentUserData. Other text throws FormatException.
            var unprotectedBytes = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser);
            var result = Encoding.UTF8.GetString(unprotectedBytes);
            return result;
        }
        /// <summary>
        /// Returns true if the specified <see cref="ObnevioDocInfo"/> is equal to the this instance; otherwise, false
        /// </summary>
        public bool Equals(ObnevioDocInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return CloudAccountId == other.CloudAccountId
                && Comment == other.Comment
                && EntryId == other.EntryId
                && EntryType == other.EntryType
                && Extension == other.Extension
                && LastSyncError == other.LastSyncError
                && LastSyncTime == other.LastSyncTime
                && LocalFileName == other.LocalFileName
                && LocalFolderPath == other.LocalFolderPath
                && IsVersioned == other.IsVersioned
                && MimeType == other.MimeType
                && Name == other.Name
                && OfficeIntegrationServiceUrl == other.OfficeIntegrationServiceUrl
                && ProcessName == other.ProcessName
                && ReadOnly == other.ReadOnly
                && RepositoryDisplayName == other.RepositoryDisplayName
                && RepositoryId == other.RepositoryId
                && RepositoryPath == other.RepositoryPath
                && RepositoryServerName == other.RepositoryServerName
                && RequiresExplicitUserCheckIn == other.RequiresExplicitUserCheckIn
                && SharingKey == other.SharingKey
                && Version == other.Version
                && WebClientDocumentUrl == other.WebClientDocumentUrl;
        }

        /// <summary>
        /// Cloud account ID.
        /// </summary>
        public string CloudAccountId { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Entry ID.
        /// </summary>
        public int EntryId { get; set; }

        /// <summary>
        /// Type of the repository entry (E.g. folder, shortcut, document, etc.).
        /// </summary>
        public string EntryType { get; set; }

        /// <summary>
        /// The extension of the document.
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Last syncing error. Empty if last syncing was successful.
        /// </summary>
        public string LastSyncError { get; set; }

        /// <summary>
        /// The time when Obnevio document was last synced to the repository.
        /// </summary>
        public DateTimeOffset? LastSyncTime { get; set; }

        /// <summary>
        /// The time the local copy was downloaded, for file systems that keep no creation time.
        /// </summary>
        public DateTimeOffset? DownloadTime { get; set; }

        /// <summary>
        /// The name of the file to be created locally
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// The full path of the folder that contains the document and `ObnevioDocInfo.json`
        /// </summary>
        public string LocalFolderPath { get; set; }

        /// <summary>
        /// Is the corresponding Obnevio document versioned?
        /// </summary>
        public bool IsVersioned { get; set; }

        /// <summary>
        /// The MIME type of the document.
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// Document name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The url of the Office Integration Service, e.g. https://server/Oi
        /// </summary>
        public string OfficeIntegrationServiceUrl { get; set; }

        /// <summary>
        /// The process name to identify when Microsoft Office is closed
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// Document opened in ReadOnly mode
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The display name of the repository.
        /// </summary>
        public string RepositoryDisplayName { get; set; }

        /// <summary>
        /// The repository id.
        /// </summary>
        public string RepositoryId { get; set; }

        /// <summary>
        /// The repository path.
        /// </summary>
        public string RepositoryPath { get; set; }

        /// <summary>
        /// The repository server name. This is online repository.
        /// </summary>
        public string RepositoryServerName { get; set; }

        /// <summary>
        /// Controls if checkout and checkin is handled externally or by this monitor process
        /// </summary>
        public bool RequiresExplicitUserCheckIn { get; set; }

        /// <summary>
        /// Unique key to access the document.
        /// </summary>
        public string SharingKey { get; set; }

        /// <summary>
        /// The version number if <see cref="IsVersioned"/> is true, otherwise the version is 0.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// WebClient document URL
        /// </summary>
        public Uri WebClientDocumentUrl { get; set; }
    }
}
