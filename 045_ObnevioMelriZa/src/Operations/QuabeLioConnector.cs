/*
 * Wraps a lower-level WOPI client so that each file and container operation either hands back a
 * usable result or throws a typed exception. The constructor builds one QuabeLioWopiWrapper and
 * stores one access token. Each operation method passes that token and its own arguments to the
 * wrapper method of the same name, then checks the returned HttpResponseMessage. A 2xx status
 * yields the raw response, a header value, nothing, or a JSON body read by Newtonsoft.Json into a
 * response class declared below. Apart from CancelAccessTokenAsync, other statuses become
 * exceptions carrying the X-LF-ErrorCode header, which small private helpers read from the
 * response headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// Keeps one wrapper and one token for its whole lifetime. Both fields are set only in the
    /// constructor, so talking to another server or using another token needs a new instance.
    /// </summary>
    internal class QuabeLioConnector : IDisposable
    {
        /// <summary>
        /// Sent unchanged with every wrapper call, including CancelAccessTokenAsync. Nothing here
        /// clears or replaces it, so after a cancel the same instance keeps sending the same value.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Performs the actual requests. The connector adds no retries or caching and only turns
        /// the response it gets back into a result or an exception.
        /// </summary>
        private QuabeLioWopiWrapper _wopiWrapper;

        /// <summary>
        /// The four connection arguments go only to the wrapper and are not kept in this class; the
        /// token is the one argument this class stores.
        /// </summary>
        public QuabeLioConnector(string server, string repository, bool useSSL, int port, string accessToken)
        {
            _wopiWrapper = new QuabeLioWopiWrapper( server, repository, useSSL, port );
            _accessToken = accessToken;
        }

        /// <summary>
        /// Returns information about the file.
        /// </summary>
        public async Task<FileInfoServerResponse> CheckFileInfoAsync(int entryId, int version)
        {
            // Non-2xx answers come back here as ordinary response values. The chain of status
            // checks below is what turns each of them into a typed exception.
            HttpResponseMessage response = await _wopiWrapper.CheckFileInfoAsync(_accessToken, entryId, version);

            // IsSuccessStatusCode is true for 200 through 299, so any 2xx body is parsed as file
            // info. Json.NET matches JSON keys to properties by name and by default ignores keys
            // it doesn't know, so an unexpected extra field cannot break parsing here.
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<FileInfoServerResponse>(await response.Content.ReadAsStringAsync());
            else if(response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Only the server error code is attached for 401. No lock or target headers are
                // read in this branch, and the code is null when the server sent no X-LF-ErrorCode
                // header.
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // 404 gets its own exception type, so callers can tell a missing entry apart from
                // other failures without parsing the message text.
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                // GetServerErrorCode runs twice, once for the message and once for the attached
                // value, and both calls read the same header. Example: a 500 with no
                // X-LF-ErrorCode gives "Failed to check file info with status InternalServerError,
                // Error Code: ", because the enum prints as its name and a null string
                // interpolates as empty text.
                WopiException wopiException = new WopiException($"Failed to check file info with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Locks a document to prevent edit conflicts.
        /// </summary>
        public async Task<HttpResponseMessage> LockAsync(int entryId, string lockId, string oldLockId)
        {
            // lockId and oldLockId are forwarded exactly as given. This method does not look at
            // either of them, including when oldLockId is null or empty.
            HttpResponseMessage response = await _wopiWrapper.LockAsync(_accessToken, entryId, lockId, oldLockId);

            // The successful response is returned as it is and is not disposed here, so the caller
            // is left holding it, its headers and its content.
            if (response.IsSuccessStatusCode)
                return response;
            else if(response.StatusCode == HttpStatusCode.Conflict)
            {
                // On 409 the server's current lock is attached. GetWopiLockFromHeader never
                // returns null, so the exception always gets a string here: "" when X-WOPI-Lock
                // was absent.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                // Any status not tested above, such as 400, 412 or 500, ends here as a plain
                // WopiException whose message includes the status name.
                WopiException wopiException = new WopiException($"Failed to lock with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Returns an existing lock of a locked document.
        /// </summary>
        public async Task<string> GetLockAsync(int entryId)
        {
            // Unlike LockAsync, success returns only the X-WOPI-Lock value rather than the
            // response. An absent header comes back as "", so the caller gets an empty string and
            // never null.
            HttpResponseMessage response = await _wopiWrapper.GetLockAsync(_accessToken, entryId);

            if (response.IsSuccessStatusCode)
                return GetWopiLockFromHeader(response);
            else if(response.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                // A conflict here still carries the lock header value, again "" when it is
                // missing, together with the server error code.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException; 
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to get lock info with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Releases a lock previously placed on a document.
        /// </summary>
        public async Task<HttpResponseMessage> UnlockAsync(int entryId, string lockId)
        {
            // lockId is forwarded unchanged. On 409 the exception carries the server's current
            // X-WOPI-Lock value, so a caller can compare it with the lockId it sent.
            HttpResponseMessage response = await _wopiWrapper.UnlockAsync(_accessToken, entryId, lockId);

            if (response.IsSuccessStatusCode)
                return response;
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to unlock with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Refreshes a lock by setting its expiration time.
        /// </summary>
        public async Task RefreshLockAsync(int entryId, string lockId)
        {
            // Success ends the task with no value and the response is dropped, so headers from a
            // successful refresh cannot reach the caller.
            HttpResponseMessage response = await _wopiWrapper.RefreshLockAsync(_accessToken, entryId, lockId);

            if (response.IsSuccessStatusCode)
                return;
            else if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                // The conflict handling is the same as in UnlockAsync: the lock value is attached
                // unchecked, as "" when missing, followed by the error code.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to refresh lock with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Creates a new file in the same folder as an existing file.
        /// </summary>
        public async Task<UrlNameFileInfoServerResponse> PutRelativeAsync(int entryId, int version, string suggestedTarget, string relativeTarget, string overwriteRelativeTarget, string size, string fileConversion, System.IO.Stream stream)
        {
            // StreamContent wraps the caller's stream without copying it, and the stream is read
            // while the request goes out. It must therefore stay open and readable until the
            // awaited call returns. This method never disposes the content or the stream.
            HttpContent content = new StreamContent(stream);
            // The five string options are passed through untouched. How null or empty values for
            // them reach the server is decided inside the wrapper, not here.
            HttpResponseMessage response = await _wopiWrapper.PutRelativeAsync(_accessToken, entryId, version, suggestedTarget, relativeTarget, overwriteRelativeTarget, size, fileConversion, content);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<UrlNameFileInfoServerResponse>(await response.Content.ReadAsStringAsync());
            else if(response.StatusCode == HttpStatusCode.BadRequest)
            {
                // A 400 may come with a usable name suggestion in X-WOPI-ValidRelativeTarget. It
                // is attached only when present and non-empty, so callers must also handle a
                // bad-request exception that has no suggestion.
                WopiBadRequestException wopiBadRequestException = new WopiBadRequestException();
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if(!string.IsNullOrEmpty(validRelativeTarget))
                    wopiBadRequestException.AddValidRelativeTarget(validRelativeTarget);
                wopiBadRequestException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiBadRequestException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                // Unlike LockAsync, an empty lock string is skipped here. A 409 without
                // X-WOPI-Lock therefore reaches the caller with no lock header set, but possibly
                // with a valid relative target.
                string lockStr = GetWopiLockFromHeader(response);
                if (!string.IsNullOrEmpty(lockStr))
                    wopiConflictException.AddLockHeader(lockStr);
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if (!string.IsNullOrEmpty(validRelativeTarget))
                    wopiConflictException.AddValidRelativeTarget(validRelativeTarget);
                // The error code is attached last and without a check, so it may be null when the
                // header is missing.
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            } 
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to put relative file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Returns a file's contents.
        /// </summary>
        public async Task<HttpResponseMessage> GetFileAsync(int entryId, int version)
        {
            // version is forwarded to the wrapper. On success the file bytes are still inside
            // response.Content, which this method never reads; the caller must read them and then
            // dispose the response.
            HttpResponseMessage response = await _wopiWrapper.GetFileAsync(_accessToken, entryId, version);

            if (response.IsSuccessStatusCode)
                return response;
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.PreconditionFailed)
            {
                // This is the only method here that maps 412 PreconditionFailed to its own
                // exception type. Every other method sends a 412 into its generic WopiException
                // branch.
                WopiPreconditionFailedException wopiPreconditionFailedException = new WopiPreconditionFailedException();
                wopiPreconditionFailedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiPreconditionFailedException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to get file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Updates a file's binary contents.
        /// </summary>
        public async Task<HttpResponseMessage> PutFileAsync(int entryId, string lockId, System.IO.Stream stream)
        {
            // The stream becomes the request body in the same way as in PutRelativeAsync. It is
            // not copied, so it must stay readable until the upload finishes.
            HttpContent content = new StreamContent(stream);
            HttpResponseMessage response = await _wopiWrapper.PutFileAsync(_accessToken, entryId, lockId, content);

            if (response.IsSuccessStatusCode)
                return response;
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                // The lock value is attached unchecked here, so a conflict without X-WOPI-Lock
                // carries "" rather than no value.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if(response.StatusCode == HttpStatusCode.RequestEntityTooLarge)
            {
                // 413 is told apart only in this method. PutRelativeAsync and CreateChildFileAsync
                // also send a body, but a 413 from them falls into their generic WopiException.
                WopiRequestEntiryTooLargeException wopiRequestEntiryTooLargeException = new WopiRequestEntiryTooLargeException();
                wopiRequestEntiryTooLargeException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiRequestEntiryTooLargeException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to put file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Changes a document's name.
        /// </summary>
        public async Task<RenameResponse> RenameFileAsync(int entryId, string requestedName, string lockId)
        {
            // requestedName and lockId are forwarded unchanged. On success the caller gets the
            // name parsed from the server's JSON body, not the value it passed in.
            HttpResponseMessage response = await _wopiWrapper.RenameFileAsync(_accessToken, entryId, requestedName, lockId);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<RenameResponse>(await response.Content.ReadAsStringAsync());
            else if(response.StatusCode == HttpStatusCode.BadRequest)
            {
                WopiBadRequestException wopiBadRequestException = new WopiBadRequestException();
                // A rejected name may be explained in X-WOPI-InvalidFileNameError. That text is
                // attached only when non-empty, so the exception may carry nothing more than the
                // error code.
                string invalidFileNameError = GetInvalidFileNameErrorFromHeader(response);
                if (!string.IsNullOrEmpty(invalidFileNameError))
                    wopiBadRequestException.AddInvalidFileNameError(invalidFileNameError);
                wopiBadRequestException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiBadRequestException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                // The lock value is attached without an emptiness check, so it is "" whenever
                // X-WOPI-Lock was absent.
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to rename file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Deletes a document.
        /// </summary>
        public async Task DeleteFileAsync(int entryId, string lockId)
        {
            // Success returns nothing. Each status can match only one branch, so the order of the
            // 401, 404 and 409 tests below does not change which exception is thrown.
            HttpResponseMessage response = await _wopiWrapper.DeleteFileAsync(_accessToken, entryId, lockId);

            if (response.IsSuccessStatusCode)
                return;
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                // As in the other lock-aware deletes and writes, the current lock value is
                // attached directly and is "" when the header is missing.
                wopiConflictException.AddLockHeader(GetWopiLockFromHeader(response));
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else           
            {
                WopiException wopiException = new WopiException($"Failed to delete file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Enumerate ancestors of a file.
        /// </summary>
        public async Task<AncestorsServerResponse> EnumerateFileAncestorsAsync(int entryId)
        {
            // The body is read into AncestorsServerResponse. If the JSON has no key matching
            // AncestorsWithRootFirst, the list property stays null rather than becoming empty.
            HttpResponseMessage response = await _wopiWrapper.EnumerateFileAncestorsAsync(_accessToken, entryId);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<AncestorsServerResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to enumerate file ancestors with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Updates a file's per-user information (UserInfo).
        /// </summary>
        public async Task PutUserInfoAsync(int entryId, int version, System.IO.Stream stream)
        {
            // The stream is sent as the body, and version is forwarded. Only 401 and 404 get their
            // own types here; a 409 or any other failure becomes the generic WopiException.
            HttpContent content = new StreamContent(stream);
            HttpResponseMessage response = await _wopiWrapper.PutUserInfoAsync(_accessToken, entryId, version, content);

            if (response.IsSuccessStatusCode)
                return;
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to put user info with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Returns information about the container.
        /// </summary>
        public async Task<ContainerServerResponse> CheckContainerInfoAsync(int entryId)
        {
            // The JSON body is read into ContainerServerResponse. There is no conflict branch, so
            // a 409 here is reported as the generic WopiException.
            HttpResponseMessage response = await _wopiWrapper.CheckContainerInfoAsync(_accessToken, entryId);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<ContainerServerResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else           
            {
                WopiException wopiException = new WopiException($"Failed to check contaniner info with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}"); 
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Creates a new child folder in a folder.
        /// </summary>
        public async Task<CreateContainerServerResponse> CreateChildContainerAsync(int entryId, string suggestedTarget, string relativeTarget)
        {
            // No content argument is passed, unlike CreateChildFileAsync; only suggestedTarget and
            // relativeTarget describe the new container.
            HttpResponseMessage response = await _wopiWrapper.CreateChildContainerAsync(_accessToken, entryId, suggestedTarget, relativeTarget);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<CreateContainerServerResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                WopiBadRequestException wopiBadRequestException = new WopiBadRequestException();
                // The two optional headers are tested separately, so a 400 exception may carry a
                // suggested target, a name error, both of them, or neither.
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if (!string.IsNullOrEmpty(validRelativeTarget))
                    wopiBadRequestException.AddValidRelativeTarget(validRelativeTarget);
                string invalidContainerNameError = GetInvalidContainerNameErrorFromHeader(response);
                if (!string.IsNullOrEmpty(invalidContainerNameError))
                    wopiBadRequestException.AddInvalidContainerNameError(invalidContainerNameError);
                wopiBadRequestException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiBadRequestException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                // As in PutRelativeAsync, an empty or missing lock value is skipped rather than
                // attached as "".
                string lockStr = GetWopiLockFromHeader(response);
                if (!string.IsNullOrEmpty(lockStr))
                    wopiConflictException.AddLockHeader(lockStr);
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if (!string.IsNullOrEmpty(validRelativeTarget))
                    wopiConflictException.AddValidRelativeTarget(validRelativeTarget);
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to create child container with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Creates a new file in a folder.
        /// </summary>
        public async Task<UrlNameFileInfoServerResponse> CreateChildFileAsync(int entryId, string suggestedTarget, string relativeTarget, string overwriteRelativeTarget, System.IO.Stream stream)
        {
            // The caller's stream is the new file's content. It is wrapped, not copied, so it must
            // stay readable until the request completes.
            HttpContent content = new StreamContent(stream);
            HttpResponseMessage response = await _wopiWrapper.CreateChildFileAsync(_accessToken, entryId, suggestedTarget, relativeTarget, overwriteRelativeTarget, content);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<UrlNameFileInfoServerResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                WopiBadRequestException wopiBadRequestException = new WopiBadRequestException();
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if (!string.IsNullOrEmpty(validRelativeTarget))
                    wopiBadRequestException.AddValidRelativeTarget(validRelativeTarget);
                // This is the only 400 handler that checks both the suggested-target header and
                // the file-name-error header. Each is attached only when non-empty.
                string invalidFileNameError = GetInvalidFileNameErrorFromHeader(response);
                if (!string.IsNullOrEmpty(invalidFileNameError))
                    wopiBadRequestException.AddInvalidFileNameError(invalidFileNameError);
                wopiBadRequestException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiBadRequestException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                WopiConflictException wopiConflictException = new WopiConflictException();
                // Conflict handling matches PutRelativeAsync: the lock and the valid target are
                // each attached only if non-empty, and the error code is always attached.
                string lockStr = GetWopiLockFromHeader(response);
                if (!string.IsNullOrEmpty(lockStr))
                    wopiConflictException.AddLockHeader(lockStr);
                string validRelativeTarget = GetValidRelativeTargetFromHeader(response);
                if (!string.IsNullOrEmpty(validRelativeTarget))
                    wopiConflictException.AddValidRelativeTarget(validRelativeTarget);
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // The 404 result depends on overwriteRelativeTarget and uses ordinal,
                // case-sensitive equality. Only the exact string "true" gives
                // WopiNotImplementedException. For example, "True", "TRUE", "false" or null all
                // give WopiNotFoundException.
                if(overwriteRelativeTarget == "true")
                {
                    WopiNotImplementedException wopiNotImplementedException = new WopiNotImplementedException();
                    wopiNotImplementedException.AddQuabeLioError(GetServerErrorCode(response));
                    throw wopiNotImplementedException;
                }
                else
                {
                    WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                    wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                    throw wopiNotFoundException;
                }
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to create child file with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Deletes a container. 
        /// </summary>
        public async Task DeleteContainerAsync(int entryId)
        {
            // Success returns nothing. The container is named only by entryId, and no lock is
            // sent.
            HttpResponseMessage response = await _wopiWrapper.DeleteContainerAsync(_accessToken, entryId);

            if (response.IsSuccessStatusCode)
                return;
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                // Unlike DeleteFileAsync, this conflict exception gets no X-WOPI-Lock value at
                // all, only the server error code.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to delete container with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Enumerate ancestors of a container.
        /// </summary>
        public async Task<AncestorsServerResponse> EnumerateContainerAncestorsAsync(int entryId)
        {
            // The parsing matches EnumerateFileAncestorsAsync, and a missing list key leaves
            // AncestorsWithRootFirst null here as well.
            HttpResponseMessage response = await _wopiWrapper.EnumerateContainerAncestorsAsync(_accessToken, entryId);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<AncestorsServerResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to enumerate container ancestors with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Enumerate children of a container.
        /// </summary>
        public async Task<ContainerChildrenResponse> EnumerateChildrenAsync(int entryId, string filterList)
        {
            // filterList is passed through unchanged. No filtering happens in this class; whatever
            // children the server returns are deserialized into ContainerChildrenResponse.
            HttpResponseMessage response = await _wopiWrapper.EnumerateChildrenAsync(_accessToken, entryId, filterList);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<ContainerChildrenResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to enumerate children with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Changes a folder's name.
        /// </summary>
        public async Task<RenameResponse> RenameContainerAsync(int entryId, string requestedName)
        {
            // No lockId is sent, unlike RenameFileAsync. The result is parsed into the same
            // RenameResponse type that RenameFileAsync uses.
            HttpResponseMessage response = await _wopiWrapper.RenameContainerAsync(_accessToken, entryId, requestedName);

            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<RenameResponse>(await response.Content.ReadAsStringAsync());
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                WopiBadRequestException wopiBadRequestException = new WopiBadRequestException();
                // A 400 here uses X-WOPI-InvalidContainerNameError, not the file-name header, and
                // attaches it only when non-empty.
                string invalidContainerNameError = GetInvalidContainerNameErrorFromHeader(response);
                if (!string.IsNullOrEmpty(invalidContainerNameError))
                    wopiBadRequestException.AddInvalidContainerNameError(invalidContainerNameError);
                wopiBadRequestException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiBadRequestException;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                WopiUnautherizedException wopiUnautherizedException = new WopiUnautherizedException();
                wopiUnautherizedException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiUnautherizedException;
            }
            else if (response.StatusCode == HttpStatusCode.NotFound)
            {
                WopiNotFoundException wopiNotFoundException = new WopiNotFoundException();
                wopiNotFoundException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiNotFoundException;
            }
            else if (response.StatusCode == HttpStatusCode.Conflict)
            {
                // As in DeleteContainerAsync, a 409 here carries only the error code and no lock
                // value.
                WopiConflictException wopiConflictException = new WopiConflictException();
                wopiConflictException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiConflictException;
            }
            else
            {
                WopiException wopiException = new WopiException($"Failed to rename container with status {response.StatusCode}, Error Code: {GetServerErrorCode(response)}");
                wopiException.AddQuabeLioError(GetServerErrorCode(response));
                throw wopiException;
            }
        }

        /// <summary>
        /// Invalidates the access token.
        /// </summary>
        public async Task<HttpStatusCode> CancelAccessTokenAsync()
        {
            // This is the only operation that checks no status and builds no exception: the
            // wrapper's status code is returned as it is, so callers must test it themselves.
            // _accessToken is left unchanged.
            return await this._wopiWrapper.CancelAccessTokenAsync(_accessToken);
        }


        /// <summary>
        /// Only response.Headers is searched, not response.Content.Headers, so values stored among
        /// the content headers are not seen. When a header repeats, only the first value is
        /// returned. A missing header gives null, which the callers either pass on or turn into "".
        /// </summary>
        private string GetHeaderValue(HttpResponseMessage response, string headerName)
        {
            if (response.Headers.TryGetValues(headerName, out var headerValues))
            {
                return headerValues.First();
            }

            return null;
        }

        /// <summary>
        /// Returns null when X-LF-ErrorCode is missing. Every caller attaches this value without a
        /// null check and interpolates it into messages, where null shows as empty text.
        /// </summary>
        private string GetServerErrorCode(HttpResponseMessage response)
        {
            return GetHeaderValue(response, "X-LF-ErrorCode");
        }

        /// <summary>
        /// Because this never returns null, callers that test string.IsNullOrEmpty treat a missing
        /// lock as absent, while callers that attach the value directly pass "".
        /// </summary>
        private string GetWopiLockFromHeader(HttpResponseMessage response)
        {
            // A missing X-WOPI-Lock header is reported as an empty string.
            return GetHeaderValue(response, "X-WOPI-Lock") ?? "";
        }

        /// <summary>
        /// Null when the header is missing. Every caller checks string.IsNullOrEmpty before
        /// attaching it, so an empty header value is treated the same as a missing one.
        /// </summary>
        private string GetValidRelativeTargetFromHeader(HttpResponseMessage response)
        {
            return GetHeaderValue(response, "X-WOPI-ValidRelativeTarget");
        }

        /// <summary>
        /// Both callers, RenameFileAsync and CreateChildFileAsync, attach this value only when it
        /// is non-empty.
        /// </summary>
        private string GetInvalidFileNameErrorFromHeader(HttpResponseMessage response)
        {
            return GetHeaderValue(response, "X-WOPI-InvalidFileNameError");
        }

        /// <summary>
        /// Both callers, CreateChildContainerAsync and RenameContainerAsync, skip a null or empty
        /// value.
        /// </summary>
        private string GetInvalidContainerNameErrorFromHeader(HttpResponseMessage response)
        {
            return GetHeaderValue(response, "X-WOPI-InvalidContainerNameError");
        }

        /// <summary>
        /// The body is empty, so Dispose changes neither field and any later call still goes
        /// through the same wrapper and token.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Json.NET fills this from the file info body, binding keys to properties by name. Any key the
    /// server leaves out keeps its default value: false for UserCanWrite, 0 for Size,
    /// DateTime.MinValue for LastModifiedTime.
    /// </summary>
    internal class FileInfoServerResponse
    {
        public string FileExtension { get; set; }
        public string BaseFileName { get; set; }
        public string OwnerId { get; set; }
        /// <summary>
        /// long accepts values above int.MaxValue (2,147,483,647), where an int property would make
        /// Json.NET throw during parsing.
        /// </summary>
        public long Size { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Both version values are kept as strings, so no numeric parsing or comparison happens
        /// while deserializing.
        /// </summary>
        public string Version { get; set; }
        public string Version2 { get; set; }
        public string UserFriendlyName { get; set; }
        public bool UserCanRename { get; set; }
        public bool UserCanWrite { get; set; }
        /// <summary>
        /// Json.NET turns an ISO 8601 date string into a DateTime. A value it cannot parse makes
        /// the whole DeserializeObject call throw, instead of leaving only this field empty.
        /// </summary>
        public DateTime LastModifiedTime { get; set; }
        public string BreadcrumbFolderName { get; set; }
        public string ParentWOPISrc { get; set; }
        public string UserInfo { get; set; }
    }

    /// <summary>
    /// Shared by PutRelativeAsync, CreateChildFileAsync and each entry of AncestorsServerResponse.
    /// Only Name and Url are bound, and any other keys in the body are dropped.
    /// </summary>
    internal class UrlNameFileInfoServerResponse
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Both RenameFileAsync and RenameContainerAsync return this type, and it carries only the
    /// resulting name.
    /// </summary>
    internal class RenameResponse
    {
        public string Name { get; set; }
    }

    internal class AncestorsServerResponse
    {
        /// <summary>
        /// Entries stay in the order they appear in the JSON array, and no sorting happens here. If
        /// the key is absent the property is null, so callers must check before enumerating it.
        /// </summary>
        public List<UrlNameFileInfoServerResponse> AncestorsWithRootFirst { get; set; }
    }
}
