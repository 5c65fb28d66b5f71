using System;
using System.Web;
using Obnevio.MelriZa.Operations;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// Serves the WOPI file endpoints of repository documents (file ids r_{repository}_{id}_{version})
    /// through the repository server. Request types without an operation are answered with 501.
    /// </summary>
    public class QuabeLioWopiHandler : WopiHandlerBase
    {
        /// <summary>
        /// PutRelativeFile, EnumerateAncestors and all container types fall through to null and are
        /// answered with 501. Lock and UnlockAndRelock share LockOperation, which forwards OldLock.
        /// </summary>
        private protected override OperationBase CreateOperation(HttpContext context, WopiRequest requestData)
        {
            switch (requestData.Type)
            {
                case RequestType.File_CheckFileInfo:
                    return new CheckFileInfoOperation(requestData, context);
                case RequestType.File_GetFile:
                    return new GetFileOperation(requestData, context);
                case RequestType.File_PutFile:
                    return new PutFileOperation(requestData, context);
                case RequestType.File_Lock:
                case RequestType.File_UnlockAndRelock:
                    return new LockOperation(requestData, context);
                case RequestType.File_GetLock:
                    return new GetLockOperation(requestData, context);
                case RequestType.File_Unlock:
                    return new UnlockOperation(requestData, context);
                case RequestType.File_RefreshLock:
                    return new RefreshLockOperation(requestData, context);
                case RequestType.File_RenameFile:
                    return new RenameFileOperation(requestData, context);
                case RequestType.File_DeleteFile:
                    return new DeleteFileOperation(requestData, context);
                case RequestType.File_PutUserInfo:
                    return new PutUserInfoOperation(requestData, context);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The token must resolve to a repository, and a file id must name that same repository.
        /// </summary>
        private protected override bool ValidateAccess(WopiRequest requestData, bool writeAccessRequired)
        {
            // An empty or whitespace-only token fails before the host is asked.
            if (string.IsNullOrWhiteSpace(requestData.AccessToken))
            {
                return false;
            }
            // The token must resolve through the registered host. The repository server's token it
            // also yields is not needed here.
            if (!WopiHostWrapper.Instance.TryGetRepositoryInfo(requestData.AccessToken, out string _, out RepositoryInfo repositoryInfo))
            {
                return false;
            }
            // An id of the r_{repository}_{id}_{version} form must name the token's repository,
            // ignoring case. Any other id passes on the token alone.
            if (WopiFileUtil.TryExtractWopiUniqueFileId(requestData.Id, out string repository, out int _, out int _))
            {
                return string.Equals(repository, repositoryInfo.Name, StringComparison.OrdinalIgnoreCase);
            }
            return true;
        }
    }
}
