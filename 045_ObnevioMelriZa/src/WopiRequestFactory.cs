using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// Turns an HTTP request on .../wopi/files/{id}[/contents|/ancestry] or
    /// .../wopi/containers/{id}[/children|/ancestry] into a <see cref="WopiRequest"/>.
    /// </summary>
    internal static class WopiRequestFactory
    {
        /// <summary>
        /// Anchored only at the end, so any prefix before /wopi/ is accepted and the query is not
        /// part of the match. The id is one segment without "/", and a trailing "/" is allowed.
        /// Example: "/x/wopi/files/r_Repo_42_3/contents" gives "files", "r_Repo_42_3" and
        /// "contents". IgnoreCase is why group values are compared case-insensitively or
        /// lower-cased below.
        /// </summary>
        private static readonly Regex WopiPath = new Regex("/wopi/(files|containers)/([^/]+)(?:/(contents|children|ancestry))?/?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Throws when the URL is no WOPI endpoint. An endpoint with an unknown method or
        /// X-WOPI-Override gives RequestType.None.
        /// </summary>
        public static Task<WopiRequest> ParseRequestAsync(HttpContext context)
        {
            HttpRequest request = context.Request;
            // The match runs on the path only, so access_token in the query never reaches the id.
            Match match = WopiPath.Match(request.Url.AbsolutePath);
            if (!match.Success)
            {
                throw new ArgumentException("Not a WOPI endpoint: " + request.Url.AbsolutePath);
            }

            // Missing headers leave their properties null.
            WopiRequest wopiRequest = new WopiRequest
            {
                Id = match.Groups[2].Value,
                AccessToken = GetAccessToken(request),
                FullUrl = request.Url.AbsoluteUri,
                Proof = request.Headers[WopiHeaders.Proof],
                ProofOld = request.Headers[WopiHeaders.ProofOld],
                Lock = request.Headers[WopiHeaders.Lock],
                OldLock = request.Headers[WopiHeaders.OldLock],
                SuggestedTarget = request.Headers[WopiHeaders.SuggestedTarget],
                RelativeTarget = request.Headers[WopiHeaders.RelativeTarget],
                OverwriteRelativeTarget = request.Headers[WopiHeaders.OverwriteRelativeTarget],
                Size = request.Headers[WopiHeaders.Size],
                FileConversion = request.Headers[WopiHeaders.FileConversion],
                RequestedName = request.Headers[WopiHeaders.RequestedName],
                FileExtensionFilterList = request.Headers[WopiHeaders.FileExtensionFilterList],
                SessionContext = WopiSessionContext.Deserialize(request.Headers[WopiHeaders.SessionContext]),
            };

            // TimeStamp and MaxExpectedSize are set only when their header parses as a whole
            // number. A missing header or one like "12a" leaves them unset.
            if (long.TryParse(request.Headers[WopiHeaders.TimeStamp], NumberStyles.Integer, CultureInfo.InvariantCulture, out long timeStamp))
            {
                wopiRequest.TimeStamp = timeStamp;
            }
            if (long.TryParse(request.Headers[WopiHeaders.MaxExpectedSize], NumberStyles.Integer, CultureInfo.InvariantCulture, out long maxExpectedSize))
            {
                wopiRequest.MaxExpectedSize = maxExpectedSize;
            }

            bool isFile = string.Equals(match.Groups[1].Value, "files", StringComparison.OrdinalIgnoreCase);
            // Group 3 is empty when no sub-path follows the id, which selects the "" case below.
            string subPath = match.Groups[3].Value.ToLowerInvariant();
            // Only GET and POST map to a type. Any other method gives RequestType.None.
            bool isGet = string.Equals(request.HttpMethod, "GET", StringComparison.OrdinalIgnoreCase);
            bool isPost = string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            // Trimmed and upper-cased, so " lock " matches "LOCK". A missing header becomes "" and
            // falls to the default cases.
            string wopiOverride = (request.Headers[WopiHeaders.Override] ?? "").Trim().ToUpperInvariant();

            wopiRequest.Type = isFile
                ? GetFileRequestType(subPath, isGet, isPost, wopiOverride, !string.IsNullOrEmpty(wopiRequest.OldLock))
                : GetContainerRequestType(subPath, isGet, isPost, wopiOverride);
            // Parsing is synchronous. The task is already complete when returned.
            return Task.FromResult(wopiRequest);
        }

        private static RequestType GetFileRequestType(string subPath, bool isGet, bool isPost, string wopiOverride, bool hasOldLock)
        {
            switch (subPath)
            {
                case "":
                    if (isGet)
                    {
                        return RequestType.File_CheckFileInfo;
                    }
                    if (!isPost)
                    {
                        return RequestType.None;
                    }
                    switch (wopiOverride)
                    {
                        // A LOCK with a non-empty X-WOPI-OldLock is UnlockAndRelock.
                        case "LOCK": return hasOldLock ? RequestType.File_UnlockAndRelock : RequestType.File_Lock;
                        case "GET_LOCK": return RequestType.File_GetLock;
                        case "UNLOCK": return RequestType.File_Unlock;
                        case "REFRESH_LOCK": return RequestType.File_RefreshLock;
                        case "PUT_RELATIVE": return RequestType.File_PutRelativeFile;
                        case "RENAME_FILE": return RequestType.File_RenameFile;
                        case "DELETE": return RequestType.File_DeleteFile;
                        case "PUT_USER_INFO": return RequestType.File_PutUserInfo;
                        default: return RequestType.None;
                    }
                case "contents":
                    if (isGet)
                    {
                        return RequestType.File_GetFile;
                    }
                    // A POST to /contents counts only with override PUT.
                    return isPost && wopiOverride == "PUT" ? RequestType.File_PutFile : RequestType.None;
                case "ancestry":
                    return isGet ? RequestType.File_EnumerateAncestors : RequestType.None;
                default:
                    return RequestType.None;
            }
        }

        private static RequestType GetContainerRequestType(string subPath, bool isGet, bool isPost, string wopiOverride)
        {
            switch (subPath)
            {
                case "":
                    if (isGet)
                    {
                        return RequestType.Container_CheckContainerInfo;
                    }
                    if (!isPost)
                    {
                        return RequestType.None;
                    }
                    switch (wopiOverride)
                    {
                        case "CREATE_CHILD_CONTAINER": return RequestType.Container_CreateChildContainer;
                        case "DELETE_CONTAINER": return RequestType.Container_DeleteContainer;
                        case "RENAME_CONTAINER": return RequestType.Container_RenameContainer;
                        default: return RequestType.None;
                    }
                case "children":
                    if (isGet)
                    {
                        return RequestType.Container_EnumerateChildren;
                    }
                    // A POST to /children counts only with override PUT_RELATIVE.
                    return isPost && wopiOverride == "PUT_RELATIVE" ? RequestType.Container_CreateChildFile : RequestType.None;
                case "ancestry":
                    return isGet ? RequestType.Container_EnumerateAncestors : RequestType.None;
                default:
                    return RequestType.None;
            }
        }

        /// <summary>
        /// The token comes in the access_token query parameter, or else as a bearer token.
        /// </summary>
        private static string GetAccessToken(HttpRequest request)
        {
            // The query parameter wins over the header. The "Bearer " prefix is matched ignoring
            // case and the rest is trimmed. Any other scheme, or no header, gives an empty or null
            // token.
            string accessToken = request.QueryString["access_token"];
            if (string.IsNullOrEmpty(accessToken))
            {
                string authorization = request.Headers[WopiHeaders.Authorization];
                if (!string.IsNullOrEmpty(authorization) && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    accessToken = authorization.Substring("Bearer ".Length).Trim();
                }
            }
            return accessToken;
        }
    }
}
