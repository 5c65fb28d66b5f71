using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// CheckFileInfo of a file that is not in a repository: everything is read from the access
    /// token, and the file can only be viewed.
    /// </summary>
    internal class CheckOrphanFileInfoOperation : OperationBase
    {
        public CheckOrphanFileInfoOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        public override Task ExecuteAsync()
        {
            if (!WopiHostWrapper.Instance.TryGetOrphanFileInfo(Request.AccessToken, out OrphanFileInfo orphanFile))
            {
                throw new WopiUnautherizedException();
            }

            string extension = orphanFile.Extension;
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith(".", StringComparison.Ordinal))
            {
                extension = "." + extension;
            }
            WopiSessionContext session = Request.SessionContext ?? new WopiSessionContext();
            FileInfo fileInfo = new FileInfo
            {
                BaseFileName = orphanFile.FileName,
                OwnerId = orphanFile.UserName,
                Size = orphanFile.FileSize,
                UserId = orphanFile.UserName,
                UserFriendlyName = orphanFile.UserName,
                // The content behind the URL does not change, so the size is the version.
                Version = orphanFile.FileSize.ToString(CultureInfo.InvariantCulture),
                FileExtension = extension,
                ReadOnly = true,
                UserCanWrite = false,
                UserCanRename = false,
                UserCanNotWriteRelative = true,
                SupportsLocks = false,
                SupportsGetLock = false,
                SupportsUpdate = false,
                DisablePrint = !session.HasCapability(WopiHostCapabilities.SupportPrint),
            };

            LogMessage = new { orphanFile.FileName, orphanFile.FileSize };
            WriteJson(fileInfo.ToJsonString());
            return Task.CompletedTask;
        }
    }
}
