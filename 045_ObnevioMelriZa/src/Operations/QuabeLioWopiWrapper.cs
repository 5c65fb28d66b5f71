using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WopiLogger;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// The repository server's REST calls for WOPI. Every call goes to
    /// {http|https}://{server}[:{port}]/+LF/wopi/{repository}/ followed by files/{entryId} or
    /// containers/{entryId} (and /contents, /ancestry or /children), with the repository server's
    /// own access token as a bearer token. Operations that share an endpoint are told apart by
    /// the X-WOPI-Override header and carry their WOPI headers (X-WOPI-Lock, X-WOPI-OldLock, ...)
    /// as they are. The answer is handed back untouched; QuabeLioConnector reads its status and
    /// headers.
    /// </summary>
    internal class QuabeLioWopiWrapper
    {
        /// <summary>
        /// One client for all calls. Certificates are not validated, so servers with
        /// self-signed certificates can be reached.
        /// </summary>
        internal static readonly HttpClient _HttpClient = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true,
        });

        /// <summary>
        /// Always ends in "/", so the relative paths below are appended directly.
        /// </summary>
        private readonly string _baseUrl;

        public QuabeLioWopiWrapper(string server, string repository, bool useSSL, int port)
        {
            string scheme = useSSL ? "https" : "http";
            string authority = port > 0 ? server + ":" + port.ToString(CultureInfo.InvariantCulture) : server;
            _baseUrl = scheme + "://" + authority + "/+LF/wopi/" + Uri.EscapeDataString(repository ?? "") + "/";
        }

        public Task<HttpResponseMessage> CheckFileInfoAsync(string accessToken, int entryId, int version)
        {
            // CheckFileInfo, GetFile, PutRelative and PutUserInfo carry ?version=. A version of 0
            // is still sent as "?version=0".
            return SendAsync(HttpMethod.Get, FilePath(entryId, null) + VersionQuery(version), accessToken, null, null, null);
        }

        public Task<HttpResponseMessage> GetFileAsync(string accessToken, int entryId, int version)
        {
            return SendAsync(HttpMethod.Get, FilePath(entryId, "contents") + VersionQuery(version), accessToken, null, null, null);
        }

        public Task<HttpResponseMessage> PutFileAsync(string accessToken, int entryId, string lockId, HttpContent content)
        {
            // PutFile is a POST to /contents with override PUT. Without a lock id, X-WOPI-Lock is
            // left out.
            return SendAsync(HttpMethod.Post, FilePath(entryId, "contents"), accessToken, "PUT", Headers(WopiHeaders.Lock, lockId), content);
        }

        /// <summary>
        /// With an old lock id this is UnlockAndRelock: the server swaps the old lock for the new one.
        /// </summary>
        public Task<HttpResponseMessage> LockAsync(string accessToken, int entryId, string lockId, string oldLockId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "LOCK", Headers(WopiHeaders.Lock, lockId, WopiHeaders.OldLock, oldLockId), null);
        }

        public Task<HttpResponseMessage> GetLockAsync(string accessToken, int entryId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "GET_LOCK", null, null);
        }

        public Task<HttpResponseMessage> UnlockAsync(string accessToken, int entryId, string lockId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "UNLOCK", Headers(WopiHeaders.Lock, lockId), null);
        }

        public Task<HttpResponseMessage> RefreshLockAsync(string accessToken, int entryId, string lockId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "REFRESH_LOCK", Headers(WopiHeaders.Lock, lockId), null);
        }

        public Task<HttpResponseMessage> PutRelativeAsync(string accessToken, int entryId, int version, string suggestedTarget, string relativeTarget, string overwriteRelativeTarget, string size, string fileConversion, HttpContent content)
        {
            // Any of these values that is empty is left out, so the server sees only the targets
            // actually given.
            return SendAsync(HttpMethod.Post, FilePath(entryId, null) + VersionQuery(version), accessToken, "PUT_RELATIVE",
                Headers(WopiHeaders.SuggestedTarget, suggestedTarget, WopiHeaders.RelativeTarget, relativeTarget, WopiHeaders.OverwriteRelativeTarget, overwriteRelativeTarget,
                    WopiHeaders.Size, size, WopiHeaders.FileConversion, fileConversion), content);
        }

        public Task<HttpResponseMessage> RenameFileAsync(string accessToken, int entryId, string requestedName, string lockId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "RENAME_FILE", Headers(WopiHeaders.RequestedName, requestedName, WopiHeaders.Lock, lockId), null);
        }

        public Task<HttpResponseMessage> DeleteFileAsync(string accessToken, int entryId, string lockId)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null), accessToken, "DELETE", Headers(WopiHeaders.Lock, lockId), null);
        }

        public Task<HttpResponseMessage> EnumerateFileAncestorsAsync(string accessToken, int entryId)
        {
            return SendAsync(HttpMethod.Get, FilePath(entryId, "ancestry"), accessToken, null, null, null);
        }

        public Task<HttpResponseMessage> PutUserInfoAsync(string accessToken, int entryId, int version, HttpContent content)
        {
            return SendAsync(HttpMethod.Post, FilePath(entryId, null) + VersionQuery(version), accessToken, "PUT_USER_INFO", null, content);
        }

        public Task<HttpResponseMessage> CheckContainerInfoAsync(string accessToken, int entryId)
        {
            return SendAsync(HttpMethod.Get, ContainerPath(entryId, null), accessToken, null, null, null);
        }

        public Task<HttpResponseMessage> CreateChildContainerAsync(string accessToken, int entryId, string suggestedTarget, string relativeTarget)
        {
            return SendAsync(HttpMethod.Post, ContainerPath(entryId, null), accessToken, "CREATE_CHILD_CONTAINER",
                Headers(WopiHeaders.SuggestedTarget, suggestedTarget, WopiHeaders.RelativeTarget, relativeTarget), null);
        }

        public Task<HttpResponseMessage> CreateChildFileAsync(string accessToken, int entryId, string suggestedTarget, string relativeTarget, string overwriteRelativeTarget, HttpContent content)
        {
            // A child file goes to containers/{id}/children with override PUT_RELATIVE, the same
            // pairing WopiRequestFactory maps to Container_CreateChildFile.
            return SendAsync(HttpMethod.Post, ContainerPath(entryId, "children"), accessToken, "PUT_RELATIVE",
                Headers(WopiHeaders.SuggestedTarget, suggestedTarget, WopiHeaders.RelativeTarget, relativeTarget, WopiHeaders.OverwriteRelativeTarget, overwriteRelativeTarget), content);
        }

        public Task<HttpResponseMessage> DeleteContainerAsync(string accessToken, int entryId)
        {
            return SendAsync(HttpMethod.Post, ContainerPath(entryId, null), accessToken, "DELETE_CONTAINER", null, null);
        }

        public Task<HttpResponseMessage> EnumerateContainerAncestorsAsync(string accessToken, int entryId)
        {
            return SendAsync(HttpMethod.Get, ContainerPath(entryId, "ancestry"), accessToken, null, null, null);
        }

        public Task<HttpResponseMessage> EnumerateChildrenAsync(string accessToken, int entryId, string filterList)
        {
            return SendAsync(HttpMethod.Get, ContainerPath(entryId, "children"), accessToken, null, Headers(WopiHeaders.FileExtensionFilterList, filterList), null);
        }

        public Task<HttpResponseMessage> RenameContainerAsync(string accessToken, int entryId, string requestedName)
        {
            return SendAsync(HttpMethod.Post, ContainerPath(entryId, null), accessToken, "RENAME_CONTAINER", Headers(WopiHeaders.RequestedName, requestedName), null);
        }

        /// <summary>
        /// Asks the server to invalidate the token; only the status code is of interest.
        /// </summary>
        public async Task<HttpStatusCode> CancelAccessTokenAsync(string accessToken)
        {
            // Resolves to {base}/accesstoken with no files/ or containers/ prefix. The response is
            // disposed here, so only its status leaves.
            using (HttpResponseMessage response = await SendAsync(HttpMethod.Delete, "accesstoken", accessToken, null, null, null))
            {
                return response.StatusCode;
            }
        }

        private static string FilePath(int entryId, string subPath)
        {
            // Example: (42, "contents") gives "files/42/contents", and (42, null) gives
            // "files/42". The invariant culture keeps the digits free of group separators.
            return "files/" + entryId.ToString(CultureInfo.InvariantCulture) + (subPath == null ? "" : "/" + subPath);
        }

        private static string ContainerPath(int entryId, string subPath)
        {
            return "containers/" + entryId.ToString(CultureInfo.InvariantCulture) + (subPath == null ? "" : "/" + subPath);
        }

        private static string VersionQuery(int version)
        {
            // Example: 3 gives "?version=3".
            return "?version=" + version.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Name/value pairs; a null or empty value leaves its header out.
        /// </summary>
        private static List<KeyValuePair<string, string>> Headers(params string[] namesAndValues)
        {
            List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
            // Entries are read in pairs. A trailing name with no value is ignored. Example: ("A",
            // "x", "B", null) yields only A: x.
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                if (!string.IsNullOrEmpty(namesAndValues[i + 1]))
                {
                    headers.Add(new KeyValuePair<string, string>(namesAndValues[i], namesAndValues[i + 1]));
                }
            }
            return headers;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string relativeUrl, string accessToken, string wopiOverride,
            List<KeyValuePair<string, string>> headers, HttpContent content)
        {
            Uri url = new Uri(_baseUrl + relativeUrl);
            // Logged under the same name as the Utils QuabeLioLogger uses, kept apart from the
            // handler's "OperationHandler" entries.
            HttpLogger logger = new HttpLogger("QuabeLio");
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The request is logged before it is sent. The elapsed time logged below covers
            // sending up to the arrival of the headers.
            logger.LogInfoRequest(method.Method, url, "{WopiOverride}", wopiOverride);

            HttpRequestMessage request = new HttpRequestMessage(method, url);
            // This is the repository server's own token, not the token the office server sent.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            if (!string.IsNullOrEmpty(wopiOverride))
            {
                // TryAddWithoutValidation passes lock ids and other values through unchanged,
                // without HttpClient's header syntax checks.
                request.Headers.TryAddWithoutValidation(WopiHeaders.Override, wopiOverride);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            // A POST always carries a body, empty if the operation sends none.
            request.Content = content ?? (method == HttpMethod.Post ? new ByteArrayContent(new byte[0]) : null);

            // Returns once the headers arrive. The caller owns the response and must dispose it,
            // which also releases the unread body.
            HttpResponseMessage response = await _HttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            // The elapsed time is truncated to whole milliseconds.
            logger.LogInfoResponse((int)stopwatch.Elapsed.TotalMilliseconds, (int)response.StatusCode);
            return response;
        }
    }
}
