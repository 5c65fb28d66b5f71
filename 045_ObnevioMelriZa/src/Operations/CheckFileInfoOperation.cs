using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// CheckFileInfo: the repository's file properties and the user's rights, narrowed by the
    /// session context (read-only sessions, the host capabilities the web client allows).
    /// </summary>
    internal class CheckFileInfoOperation : QuabeLioOperationBase
    {
        public CheckFileInfoOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            // A null answer from the connector is reported as not found.
            FileInfoServerResponse serverInfo = await connector.CheckFileInfoAsync(EntryId, Version);
            if (serverInfo == null)
            {
                throw new WopiNotFoundException();
            }

            // A request without a session context gets a default one, so the checks below never
            // meet null.
            WopiSessionContext session = Request.SessionContext ?? new WopiSessionContext();
            // Writing needs both the server's right and a session that is not read-only. ReadOnly
            // and UserCanWrite below are therefore always opposites.
            bool canWrite = serverInfo.UserCanWrite && !session.ReadOnly;
            string extension = serverInfo.FileExtension;
            // The extension always gets a leading dot, so "docx" becomes ".docx". Null or empty
            // stays as it is.
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith(".", StringComparison.Ordinal))
            {
                extension = "." + extension;
            }

            // DateTime.MinValue means no modification time and is sent as null. Any other time is
            // sent as UTC in the round-trip "o" format. UserCanNotWriteRelative is true when
            // writing is denied or save-copy is not allowed. Both lock flags follow the one lock
            // capability, and DisablePrint is the inverse of the print capability.
            FileInfo fileInfo = new FileInfo
            {
                BaseFileName = serverInfo.BaseFileName,
                OwnerId = serverInfo.OwnerId,
                Size = serverInfo.Size,
                UserId = serverInfo.UserId,
                Version = serverInfo.Version,
                UserFriendlyName = serverInfo.UserFriendlyName,
                UserInfo = serverInfo.UserInfo,
                FileExtension = extension,
                BreadcrumbBrandName = Repository.DisplayName,
                BreadcrumbFolderName = serverInfo.BreadcrumbFolderName,
                LastModifiedTime = serverInfo.LastModifiedTime == DateTime.MinValue
                    ? null
                    : serverInfo.LastModifiedTime.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture),
                ReadOnly = !canWrite,
                UserCanWrite = canWrite,
                UserCanRename = canWrite && serverInfo.UserCanRename && session.HasCapability(WopiHostCapabilities.SupportsRename),
                UserCanNotWriteRelative = !canWrite || !session.HasCapability(WopiHostCapabilities.SupportSaveCopy),
                SupportsContainers = session.HasCapability(WopiHostCapabilities.SupportsContainers),
                SupportsDeleteFile = session.HasCapability(WopiHostCapabilities.SupportsDeleteFile),
                SupportsEcosystem = session.HasCapability(WopiHostCapabilities.SupportsEcosystem),
                SupportsLocks = session.HasCapability(WopiHostCapabilities.SupportsLock),
                SupportsGetLock = session.HasCapability(WopiHostCapabilities.SupportsLock),
                SupportsRename = session.HasCapability(WopiHostCapabilities.SupportsRename),
                SupportsUpdate = session.HasCapability(WopiHostCapabilities.SupportsUpdate),
                SupportsUserInfo = session.HasCapability(WopiHostCapabilities.SupportsUserInfo),
                DisablePrint = !session.HasCapability(WopiHostCapabilities.SupportPrint),
            };

            // Only these fields are logged, not the whole file info.
            LogMessage = new { EntryId, Version, fileInfo.BaseFileName, fileInfo.Size, fileInfo.UserCanWrite };
            WriteJson(fileInfo.ToJsonString());
        }
    }
}
