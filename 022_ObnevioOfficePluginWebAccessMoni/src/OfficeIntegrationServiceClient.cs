/*
 * Wraps a generated SOAP client for an office-integration web service and hands out one shared
 * instance per service URL from a static cache guarded by a lock. Each public operation passes a
 * request delegate, plus a function that formats log details, to ValidateResponseAsync. That
 * method authenticates first when no successful result is held, retries once after
 * re-authenticating on two error codes, turns failed results into exceptions and logs every call.
 * The SOAP client is built lazily by GetSoapClient and dropped by Dispose, so the next request
 * builds a fresh one. Exports pull a document into a new file in fixed-size ranges, and imports
 * push a file in chunks that carry tokens returned by the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl;
using EntryType = Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl.EntryType;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// A client that interacts with OfficeIntegrationServiceSoapClient.
    /// </summary>
    public class OfficeIntegrationServiceClient : IDisposable
    {
        /// <summary>
        /// Size of each export range. Start and End both advance by this amount per request: first
        /// 0 to 5242880, then 5242880 to 10485760, and so on.
        /// </summary>
        private const int EXPORT_BLOCK_SIZE_BYTES = 5 * 1024 * 1024; // 5 MB

        private ILogger _Logger;
        /// <summary>
        /// Created lazily by GetSoapClient and set to null by Dispose; any later GetSoapClient call
        /// builds a new one.
        /// </summary>
        private OfficeIntegrationServiceSoapClient _soapClient;

        /// <summary>
        /// Read from the "repo" query parameter of the service URL and passed as the first argument
        /// of every SOAP call.
        /// </summary>
        public readonly string RepositoryId;
        public readonly string OfficeIntegrationServiceUrl;

        /// <summary>
        /// Sent by AuthenticateAsync. GetClient may replace it on a cached instance; the
        /// constructor leaves it unset when given null or empty.
        /// </summary>
        internal string SharingKey { get; private set; }
        /// <summary>
        /// Non-null only after the latest AuthenticateAsync succeeded. ValidateResponseAsync treats
        /// null as the signal to authenticate before sending the request.
        /// </summary>
        public AuthenticationResult LastSuccessfulAuthenticationResult { get; private set; }

        /// <summary>
        /// Keyed by the lower-cased service URL, so URLs that differ only in case share one client.
        /// A null URL maps to "_".
        /// </summary>
        static readonly Dictionary<string, OfficeIntegrationServiceClient> _clientsCache = new Dictionary<string, OfficeIntegrationServiceClient>();

        /// <summary>
        /// Uses or creates a <see cref="OfficeIntegrationServiceClient"/> to communicate with 
        /// the Office plugin web service for Obnevio.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="officeIntegrationServiceUrl">Office plugin web service fully qualified URL.</param>
        /// <param name="sharingKey">Sharing key.</param>
        /// <returns>Returns a custom client that communicates with the Office plugin web service for Obnevio.</returns>
        public static OfficeIntegrationServiceClient GetClient(ILogger logger, string officeIntegrationServiceUrl, string sharingKey = null)
        {
            // Locking on the dictionary makes lookup-and-add one step, so concurrent callers with
            // the same URL receive the same instance.
            lock (OfficeIntegrationServiceClient._clientsCache)
            {
                string key = officeIntegrationServiceUrl?.ToLowerInvariant() ?? "_";

                OfficeIntegrationServiceClient client;
                if (OfficeIntegrationServiceClient._clientsCache.TryGetValue(key, out client))
                {
                    // A null or empty key leaves the current SharingKey in place. A new key does
                    // not clear LastSuccessfulAuthenticationResult, so it is sent only at the next
                    // authentication.
                    if (!string.IsNullOrEmpty(sharingKey))
                    {
                        client.SharingKey = sharingKey;
                    }

                    return client;
                }
                else
                {
                    // If construction throws (null URL, non-absolute URL, no repo parameter), the
                    // exception leaves before Add, so nothing is cached for that key.
                    client = new OfficeIntegrationServiceClient(logger, officeIntegrationServiceUrl, sharingKey);

                    OfficeIntegrationServiceClient._clientsCache.Add(key, client);

                    return client;
                }
            }
        }

        /// <summary>
        /// Read-only view over the same dictionary; entries that GetClient adds later appear in it.
        /// </summary>
        public static IReadOnlyDictionary<string, OfficeIntegrationServiceClient> ClientsCache => _clientsCache;

        private OfficeIntegrationServiceClient(
            ILogger logger,
            string officeIntegrationServiceUrl,
            string sharingKey)
        {
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));

            OfficeIntegrationServiceUrl = officeIntegrationServiceUrl ?? throw
                    new ArgumentNullException(nameof(officeIntegrationServiceUrl));

            if (!string.IsNullOrEmpty(sharingKey))
            {
                this.SharingKey = sharingKey;
            }

            if (!Uri.TryCreate(OfficeIntegrationServiceUrl, UriKind.Absolute, out Uri serviceUri))
            {
                throw new ArgumentException("Invalid service base address.", nameof(officeIntegrationServiceUrl));
            }

            NameValueCollection query = HttpUtility.ParseQueryString(serviceUri.Query);
            this.RepositoryId = query["repo"];
            // A missing, empty or whitespace-only repo value is rejected, so every constructed
            // client has a usable RepositoryId.
            if (String.IsNullOrWhiteSpace(this.RepositoryId))
            {
                throw new ArgumentException($"Repository ID cannot be null or empty.", nameof(officeIntegrationServiceUrl));
            }

            // Builds the SOAP client at construction, so endpoint or binding errors show up here
            // rather than at the first request.
            this.GetSoapClient();
        }

        /// <summary>
        /// Creates an <see cref="OfficeIntegrationServiceSoapClient"/>, or returns an existing one
        /// that has not been disposed.
        /// </summary>
        /// <returns>The SOAP client.</returns>
        private OfficeIntegrationServiceSoapClient GetSoapClient()
        {
            // Each call to this method reuses the same client until Dispose sets the field back to
            // null.
            if (_soapClient != null)
            {
                // return the existing client
                return _soapClient;
            }

            var endpointAddress = new EndpointAddress(this.OfficeIntegrationServiceUrl);

            // AllowCookies makes the binding keep cookies per client instance, so a rebuilt client
            // starts without them. SendTimeout is 130 seconds. MaxReceivedMessageSize is raised to
            // int.MaxValue because 5 MB export ranges exceed the binding's small default.
            var basicHttpBinding = new BasicHttpBinding()
            {
                AllowCookies = true,
                SendTimeout = new TimeSpan(0, 0, 0, 130),
                MaxReceivedMessageSize = int.MaxValue,
            };

            // Only URLs whose scheme contains "https" get transport security; http endpoints use
            // the binding's default mode.
            if (endpointAddress.Uri.Scheme.ToLowerInvariant().Contains("https"))
            {
                basicHttpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
            }

            _soapClient = new OfficeIntegrationServiceSoapClient(basicHttpBinding, endpointAddress);
            // A faulted channel cannot be reused, so the handler drops the client and the next
            // request builds a new one.
            _soapClient.InnerChannel.Faulted += InnerChannel_Faulted; ;

            return _soapClient;
        }

        /// <summary>
        /// Only the SOAP client is dropped here. The cache entry and
        /// LastSuccessfulAuthenticationResult stay, so the next request runs on a new channel
        /// without authenticating first unless the service answers with one of the authentication
        /// error codes.
        /// </summary>
        private void InnerChannel_Faulted(object sender, EventArgs e)
        {
            _Logger.LogWarning($"{nameof(OfficeIntegrationServiceSoapClient)}.{nameof(InnerChannel_Faulted)}. Disposing client.");

            // Dispose the SOAP client; a new one is created on the next request.
            this.Dispose();
        }

        /// <summary>
        /// Authenticates a WSDL session using the SharingKey.
        /// </summary>
        /// <returns>The authentication result, if successful.</returns>
        /// <exception cref="Exception">Throws exception if the authentication fails.</exception>
        public async Task<AuthenticationResult> AuthenticateAsync()
        {
            var methodName = nameof(OfficeIntegrationServiceClient) + "[Authenticate]";
            // clear the previous result until authentication succeeds
            LastSuccessfulAuthenticationResult = null;
            // A missing key throws inside the try, so it is logged and rethrown like a service
            // failure, and LastSuccessfulAuthenticationResult stays null.
            try
            {
                if (String.IsNullOrWhiteSpace(this.SharingKey))
                {
                    throw new ArgumentNullException(nameof(SharingKey), $"{nameof(SharingKey)} cannot be null or empty.");
                }
                // Calls GetSoapClient, so authentication works even right after Dispose has
                // discarded the previous client.
                AuthenticationResult authenticateResult = await this.GetSoapClient().AuthenticateAsync(
                    this.RepositoryId,
                    new AuthenticationOptions() { SharingKey = this.SharingKey, Reconnect = true });

                if (authenticateResult.Success)
                {
                    // Logs only session properties and the repository name and ID, never the
                    // sharing key.
                    string infoToLog = $"{nameof(authenticateResult.CloudMode)}: {authenticateResult?.CloudMode}, " +
                                       $"{nameof(authenticateResult.ReadOnly)}: {authenticateResult?.ReadOnly}, " +
                                       $"TimeZoneId: " + authenticateResult?.TimeZoneId +
                                       $"Repository: {authenticateResult.RepositoryDisplayName} ({this.RepositoryId})";

                    _Logger.LogInfo($"{methodName} {infoToLog}. Completed successfully.");

                    LastSuccessfulAuthenticationResult = authenticateResult;

                    return authenticateResult;
                }

                // On an unsuccessful result, the message takes the error's Message, falling back
                // to the inner error's Message, then the error code. The catch below logs it and
                // rethrows.
                throw new Exception(string.Format(
                   "Session or {0} expired or user account name or password is incorrect. {1} [{2}]",
                   nameof(this.SharingKey),
                   authenticateResult.Error?.Message ?? authenticateResult.Error?.InnerError?.Message,
                   authenticateResult.Error?.ErrorCode));
            }
            catch (Exception ex)
            {
                // Authentication failures reached through ValidateResponseAsync are logged here
                // and again by its finally block.
                this._Logger.LogError(methodName + " Error: " + ex.Message);
                // Let the caller know that there was a call failure.
                throw;
            }
        }

        /// <summary>
        /// Uses default (current) repository.
        /// </summary>
        public async Task<OPEntry> GetEntryByIdAsync(int entryId)
        {
            // Unwraps ResultEntry. Any failure has already been turned into an exception by
            // ValidateResponseAsync, so result is not null here.
            OPEntryResult result = await this.ValidateResponseAsync<OPEntryResult>(
                "GetEntryById",
                async () => { return await this.GetSoapClient().GetEntryByIdAsync(this.RepositoryId, entryId); },
                (res) => $"{nameof(entryId)}: {entryId}, {nameof(res.ResultEntry.IsVersioned)}: {res?.ResultEntry?.IsVersioned}, {nameof(res.ResultEntry.EntryType)}: {res?.ResultEntry?.EntryType}");

            return result.ResultEntry;
        }

        /// <summary>
        /// Retrieve all tags.
        /// </summary>
        /// <returns>The retrieved tags.</returns>
        public async Task<OPDataResultOfArrayOfOPTag> RetrieveAllTagsAsync()
        {
            // Returns the whole result wrapper; the log line reports only the tag count.
            return await this.ValidateResponseAsync<OPDataResultOfArrayOfOPTag>(
                "RetrieveAllTags",
                async () => { return await this.GetSoapClient().RetrieveAllTagsAsync(this.RepositoryId); },
                (res) => $"All tags count: {res?.Result?.Length}");
        }

        public async Task<OPEntrySecurity> RetrieveEntrySecurityAsync(int docId)
        {
            // The log lambda reports the effective right and each lock or checkout flag, which
            // helps trace why an edit was refused.
            OPSecurityResult result = await this.ValidateResponseAsync<OPSecurityResult>(
               "RetrieveEntrySecurity",
               async () => { return await this.GetSoapClient().RetrieveEntrySecurityAsync(this.RepositoryId, docId); },
               (res) => $"{nameof(docId)}: {docId}, {nameof(res.Security.EffectiveRight)}: {res?.Security?.EffectiveRight}, IsCheckedOut: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsCheckedOut)}, IsCheckedOutByMe: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsCheckedOutByMe)}, IsPlocked: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsPlocked)}, IsPlockedByMe: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsPlockedByMe)}, IsTempLocked: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsTempLocked)}, IsTempLockedByMe: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsTempLockedByMe)}, IsVersioned: {res?.Security?.HasFlag(OPEntrySecurityFlags.IsVersioned)}");

            return result.Security;
        }

        public async Task<OPDataResultOfOPDocumentVersion> GetDocumentVersionAsync(int entryId, int version)
        {
            // Returns the result wrapper unchanged. The log line records only the entry ID and the
            // version requested.
            return await this.ValidateResponseAsync<OPDataResultOfOPDocumentVersion>(
                "GetDocumentVersion",
                async () => { return await this.GetSoapClient().GetDocumentVersionAsync(this.RepositoryId, entryId, version); },
                (res) => $"{nameof(entryId)}: {entryId}, {nameof(version)}: {version}");
        }

        /// <summary>
        /// Exports the document version data.
        /// </summary>
        /// <param name="filePath">The file to write the document version to.</param>
        /// <param name="asReadOnly">If true, set the file's read-only flag after exporting.</param>
        /// <param name="handleProgressPercentUpdated">Action to receive progress updates.</param>
        /// <returns>Returns the document generation extension that was used.</returns>
        public async Task<string> ExportDocumentVersionAsync(
            int docId,
            int version,
            OPAuditReason reason,
            string filePath,
            bool asReadOnly,
            Action<int> handleProgressPercentUpdated = null,
            CancellationToken cancel = default)
        {
            // A null reason is replaced with an empty one, so the SOAP call always receives an
            // object.
            reason = reason ?? new OPAuditReason();
            string extension = null;
            // -1 means the total size is still unknown, which makes the loop always send at least
            // one request.
            long size = -1;
            int progressPercent = 0;

            // The token starts empty. The first response supplies it, and it is reused for every
            // later range of the same export.
            var range = new OPElectDocExportRange
            {
                Token = string.Empty,
                Start = 0,
                End = EXPORT_BLOCK_SIZE_BYTES
            };

            // CreateNew throws if the file already exists. If cancellation or an error stops the
            // loop, the partly written file stays on disk.
            using (FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                // Example with size 12,000,000: requests start at 0, 5242880 and 10485760, then
                // Start is 15728640 and the loop ends after three requests. If the first response
                // reports size 0, the loop ends after one request.
                while (size < 0 || range.Start < size)
                {
                    // Cancellation is checked only between ranges; a request already sent is not
                    // interrupted.
                    if (cancel.IsCancellationRequested) throw new OperationCanceledException();

                    OPExportResult result = await this.ValidateResponseAsync<OPExportResult>(
                        "ExportDocumentVersion",
                        async () => { return await GetSoapClient().ExportDocumentVersionAsync(RepositoryId, docId, version, range, reason); },
                        (res) => $"{nameof(docId)}: {docId}, {nameof(version)}: {version}, {nameof(asReadOnly)}: {asReadOnly}, progress: {progressPercent}% of {(((size < 0 ? res?.Size : size) ?? 0) / 1000)}KB");

                    // Only the first response's size controls the loop; later values are ignored.
                    if (size < 0)
                    {
                        size = result.Size;
                    }

                    if (string.IsNullOrEmpty(extension))
                    {
                        extension = result.Extension;
                    }

                    if (string.IsNullOrEmpty(range.Token))
                    {
                        range.Token = result.Token;
                    }

                    // Ranges are written in request order. A null RangeData writes nothing, but
                    // the range still advances.
                    if (result.RangeData != null)
                    {
                        await fs.WriteAsync(result.RangeData, 0, result.RangeData.Length);
                    }

                    range.Start = range.Start + EXPORT_BLOCK_SIZE_BYTES;
                    range.End = range.End + EXPORT_BLOCK_SIZE_BYTES;

                    if (size > 0)
                    {
                        // Example with size 12,000,000: after the first range 524288000 / 12000001
                        // gives 43. After the last range 131 is capped to 100.
                        progressPercent = Math.Min(100, (int)(range.Start * 100 / (size + 1)));
                        handleProgressPercentUpdated?.Invoke(progressPercent);
                    }
                }
            }

            // Runs after the using block closes the stream, so timestamps and the read-only flag
            // are set on a closed file.
            SetFileInfo(filePath, asReadOnly);

            return extension;
        }

        /// <summary>
        /// Exports the current document data.
        /// </summary>
        /// <param name="filePath">The file to write the document to.</param>
        /// <param name="asReadOnly">If true, set the file's read-only flag after exporting.</param>
        /// <param name="handleProgressPercentUpdated">Action to receive progress updates.</param>
        /// <returns>Returns the document generation extension that was used.</returns>
        public async Task<string> ExportDocumentAsync(
            int entryId,
            OPAuditReason reason,
            string filePath,
            bool asReadOnly,
            Action<int> handleProgressPercentUpdated = null,
            CancellationToken cancel = default)
        {
            // Same ranged download as ExportDocumentVersionAsync, but for the entry's current
            // document; the state starts the same way.
            string extension = null;
            long size = -1;
            int progressPercent = 0;

            var range = new OPElectDocExportRange
            {
                Token = string.Empty,
                Start = 0,
                End = EXPORT_BLOCK_SIZE_BYTES
            };
            // A null reason becomes an empty OPAuditReason before the first request.
            reason = reason ?? new OPAuditReason();

            // CreateNew refuses an existing file. A cancelled or failed export leaves the partial
            // file behind.
            using (FileStream fs = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                // The loop runs until Start reaches the size reported by the first response, with
                // at least one request.
                while (size < 0 || range.Start < size)
                {
                    if (cancel.IsCancellationRequested) throw new OperationCanceledException();

                    OPExportResult result = await this.ValidateResponseAsync<OPExportResult>(
                        "ExportDocument",
                        async () => { return await GetSoapClient().ExportDocumentAsync(RepositoryId, entryId, range, reason); },
                        (res) => $"{nameof(entryId)}: {entryId}, {nameof(asReadOnly)}: {asReadOnly}, progress: {progressPercent}% of {(((size < 0 ? res?.Size : size) ?? 0) / 1000)}KB");

                    if (size < 0)
                    {
                        size = result.Size;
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
                        await fs.WriteAsync(result.RangeData, 0, result.RangeData.Length);
                    }

                    range.Start = range.Start + EXPORT_BLOCK_SIZE_BYTES;
                    range.End = range.End + EXPORT_BLOCK_SIZE_BYTES;

                    if (size > 0)
                    {
                        // Progress is capped at 100 because the last range can run past the end of
                        // the document.
                        progressPercent = Math.Min(100, (int)(range.Start * 100 / (size + 1)));
                        handleProgressPercentUpdated?.Invoke(progressPercent);
                    }
                }
            }

            // File attributes are applied only after the whole download succeeded.
            SetFileInfo(filePath, asReadOnly);
            return extension;
        }

        /// <summary>
        /// Imports a new version into the document.
        /// </summary>
        /// <param name="entryId">The entry ID.</param>
        /// <param name="filePath">file for upload.</param>
        /// <param name="extension">The file generation to use.</param>
        /// <param name="handleProgressPercentUpdated">Action to receive progress updates.</param>
        public async Task ImportElectDocumentAsync(
            int entryId,
            string filePath,
            string extension,
            bool autoGenerateText,
            Action<int> handleProgressPercentUpdated = null,
            CancellationToken cancel = default)
        {
            // Option: optimize memory (set to bigger if there content more than 1 G, it will effect smooth).
            int progressPercent = 0;
            // One block object is reused for every chunk, so tokens returned by each call are sent
            // with the next chunk.
            OPElectDocImportData block = new OPElectDocImportData
            {
                HasText = false,
                AutoGenerateText = autoGenerateText,
                Extension = extension,
            };
            // The 2 MB buffer is reused for every chunk, and block.Data points to it.
            // ElectDadaLength gives how many leading bytes were read this time; bytes past it may
            // remain from an earlier chunk.
            byte[] efileBuffer = new byte[2 * 1024 * 1024];

            OPElectImportResult result = null;
            using (FileStream fs = File.OpenRead(filePath))
            {
                do
                {
                    if (cancel.IsCancellationRequested) throw new OperationCanceledException();

                    // Progress is computed before reading, so it lags one chunk and starts at 0.
                    // For a 5242880-byte file the reports are 0, 39 and 79.
                    progressPercent = (int)(fs.Position * 100 / (fs.Length + 1));
                    handleProgressPercentUpdated?.Invoke(progressPercent);

                    // A zero-byte read happens only for an empty file. That file is still sent
                    // once, with empty data and HasMoreElect false.
                    block.ElectDadaLength = await fs.ReadAsync(efileBuffer, 0, efileBuffer.Length);
                    if (block.ElectDadaLength == 0)
                    {
                        // nothing ever really nulls out, so avoid NRE
                        block.Data = new byte[0];
                    }
                    else
                    {
                        block.Data = efileBuffer;
                    }

                    // Becomes false once the read reaches the end of the file, which ends the loop
                    // unless HasMoreText is set.
                    block.HasMoreElect = fs.Position != fs.Length;

                    result = await this.ValidateResponseAsync<OPElectImportResult>(
                        "ImportElectDocument",
                        async () => { return await GetSoapClient().ImportElectDocumentAsync(RepositoryId, entryId, block); },
                        (res) => $"{nameof(entryId)}: {entryId}, progress: {progressPercent}% of {fs.Length / 1000}KB");

                    // Tokens from each response are carried into the next chunk's request.
                    block.TextToken = result.TextToken;
                    block.ElectFileToken = result.ElectFileToken;

                } while (block.HasMoreText || block.HasMoreElect);
            }
        }

        /// <summary>
        /// Sets a file to read-only by setting <see cref="FileInfo.IsReadOnly"/>, as well as
        /// creation time, and modified time and last accessed time, to the current time.
        /// </summary>
        private static void SetFileInfo(string filePath, bool asReadOnly)
        {
            // Sets the UTC and local times of creation, last write and last access to one captured
            // instant.
            FileInfo fileInfo = new FileInfo(filePath);

            var now = DateTimeOffset.Now;
            fileInfo.CreationTimeUtc
                = fileInfo.LastWriteTimeUtc
                = fileInfo.LastAccessTimeUtc = now.UtcDateTime;

            fileInfo.CreationTime
                = fileInfo.LastWriteTime
                = fileInfo.LastAccessTime = now.DateTime;

            // Applied last. Passing false clears any read-only flag the file already had.
            fileInfo.IsReadOnly = asReadOnly;
        }

        public async Task<OPPLockDataResult> PersistentLockAsync(int entryId, string comment)
        {
            // Unlike the unlock and checkout methods, this returns the whole lock result to the
            // caller.
            OPPLockDataResult result = await this.ValidateResponseAsync<OPPLockDataResult>(
                "PersistentLock",
                async () => { return await GetSoapClient().PersistentLockAsync(RepositoryId, entryId, comment); },
                (res) => $"{nameof(entryId)}: {entryId}, has comment: {!String.IsNullOrWhiteSpace(comment)}");

            return result;
        }

        public async Task PersistentUnlockAsync(int entryId, bool checkIn)
        {
            // Failures surface only as exceptions; a successful result is not returned.
            OPResult result = await this.ValidateResponseAsync<OPResult>(
                "PersistentUnlock",
                async () => { return await GetSoapClient().PersistentUnlockAsync(RepositoryId, entryId, checkIn); },
                (res) => $"{nameof(entryId)}: {entryId}, {nameof(checkIn)}: {checkIn}");
        }

        public async Task CheckOutAsync(int entryId)
        {
            // Like UndoCheckoutAsync, only the entry ID is logged.
            OPResult result = await this.ValidateResponseAsync<OPResult>(
               "CheckOut",
               async () => { return await GetSoapClient().CheckOutAsync(RepositoryId, entryId); },
               (res) => $"{nameof(entryId)}: {entryId}");
        }

        public async Task CheckInAsync(int entryId, OPNewVersionOptions options)
        {
            // The log records only whether a label or comment is present, not their text.
            OPResult result = await this.ValidateResponseAsync<OPResult>(
               "CheckIn",
               async () => { return await GetSoapClient().CheckInAsync(RepositoryId, entryId, options); },
               (res) => $"{nameof(entryId)}: {entryId}, HasLabel: {!String.IsNullOrWhiteSpace(options?.Label)}, HasComment: {!String.IsNullOrWhiteSpace(options?.Comment)}");
        }

        public async Task UndoCheckoutAsync(int entryId)
        {
            // Completes without a value; failures are thrown by ValidateResponseAsync.
            OPResult result = await this.ValidateResponseAsync<OPResult>(
              "UndoCheckout",
              async () => { return await GetSoapClient().UndoCheckoutAsync(RepositoryId, entryId); },
              (res) => $"{nameof(entryId)}: {entryId}");
        }

        /// <summary>
        /// Runs a request with authentication and validation, sending it at most twice. Success
        /// requires a non-null result with Success set and no error message; any other outcome is
        /// rethrown as an Exception whose message starts with the method name. Every call is logged
        /// once in the finally block, as success or error.
        /// </summary>
        private async Task<T> ValidateResponseAsync<T>(
            string methodDescription,
            Func<Task<T>> wsRequest,
            Func<T, string> getInfoToLogFunc) where T : OPResult
        {
            string methodName = $"{nameof(OfficeIntegrationServiceClient)}[{methodDescription}]";
            string failureMessage = default;
            Exception exception = default;
            T result = default;

            try
            {
                // Authenticates first when no successful result is held, for example on first use
                // or after a failed authentication.
                if (this.LastSuccessfulAuthenticationResult == null)
                {
                    await this.AuthenticateAsync();
                }

                // At most two requests. The loop breaks on success or on any error code other than
                // the two authentication codes, including a failure with no Error object.
                for (int count = 0; count < 2; count++)
                {
                    result = await wsRequest();

                    // Error codes that trigger re-authentication and one retry of the request.
                    const int errorCode_WebAppAuthFailed = 9010;
                    const int errorCode_AuthenticationTimeOut = -1;
                    if (result.Success
                        || (result.Error?.ErrorCode != errorCode_WebAppAuthFailed
                            && result.Error?.ErrorCode != errorCode_AuthenticationTimeOut))
                    {
                        break;
                    }

                    // try to authenticate with OIS service again
                    this.Dispose();
                    // The client is discarded first so authentication and the retry run on a fresh
                    // SOAP client. If the second request also fails with an authentication code,
                    // the loop ends after another authentication and that failed result is thrown
                    // below.
                    await this.AuthenticateAsync();
                }

                if (result == null)
                {
                    throw new Exception("Result is null.");
                }

                // An error message causes an exception even if Success is true; the inner error is
                // added when present.
                if (result.Error?.Message != null)
                {
                    var innerErrorSuffix = result.Error?.InnerError?.Message == null
                        ? string.Empty
                        : $" InnerError: {result.Error.InnerError.Message} [{result.Error.InnerError.ErrorCode}].";
                    throw new Exception($"{result.Error.Message} [{result.Error.ErrorCode}].{innerErrorSuffix}");
                }
                else if (!result.Success)
                {
                    throw new Exception($"Result is not successful.");
                }

                return result;
            }
            catch (Exception e)
            {
                // Failures from authentication, transport or validation are all wrapped here, with
                // the method name and any inner message in the text.
                var innerMessage = e.InnerException?.Message != null ? $" {e.InnerException.Message}" : "";
                failureMessage = $"{methodName} Failed: {e.Message}{innerMessage}";
                exception = new Exception(failureMessage, e);
                throw exception;
            }
            finally
            {
                // The formatter receives the result, which is null when the request never
                // returned, so each lambda uses null-conditional access.
                var extraInfo = getInfoToLogFunc?.Invoke(result);
                if (extraInfo != null)
                {
                    extraInfo = " [Info: " + extraInfo + "]";
                }
                if (exception != null)
                {
                    this._Logger.LogError($"{exception.Message}{extraInfo}.");
                }
                else
                {
                    _Logger.LogInfo($"{methodName}{extraInfo}. Completed successfully.");
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Closes and removes the SOAP client, if present.
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose again, or before any client exists, returns immediately.
            if (_soapClient == null) return;

            // avoid hanging if client is in a faulted state
            try
            {
                // The handler is removed first so the discarded channel can no longer call Dispose
                // on this object, which may by then hold a newer client.
                _soapClient.InnerChannel.Faulted -= InnerChannel_Faulted;
                _soapClient.InnerChannel.Dispose();
            }
            catch { }

            // Set large fields to null.
            _soapClient = null;
        }
        #endregion
    }
}
