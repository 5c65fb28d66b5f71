/*
 * Handles WOPI requests for orphan files. Only CheckFileInfo and GetFile are mapped to
 * orphan-specific operations. Access is granted whenever the access token resolves to orphan file
 * info in the shared WopiHostWrapper.
 */
using System.Web;
using Obnevio.MelriZa.Operations;

namespace Obnevio.MelriZa
{
    public class OrphanWopiHandler : WopiHandlerBase
    {
        private protected override OperationBase CreateOperation(HttpContext context, WopiRequest requestData)
        {
            switch (requestData.Type)
            {
                case RequestType.File_CheckFileInfo:
                    return new CheckOrphanFileInfoOperation(requestData, context);
                case RequestType.File_GetFile:
                    return new OrphanGetFileOperation(requestData, context);
                // Returning null makes WopiHandlerBase answer 501 Unsupported.
                default:
                    return null;
            }
        }
        private protected override bool ValidateAccess(WopiRequest requestData, bool writeAccessRequired)
        {
            if (string.IsNullOrWhiteSpace(requestData.AccessToken))
            {
                return false;
            }

            WopiHostWrapper wopiHostWrapper = WopiHostWrapper.Instance;
            // writeAccessRequired is not consulted, and the looked-up file info is discarded; only
            // whether the token is known matters.
            return wopiHostWrapper.TryGetOrphanFileInfo(requestData.AccessToken, out var _);
        }
    }
}
