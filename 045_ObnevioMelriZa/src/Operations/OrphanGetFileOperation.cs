using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// GetFile of a file that is not in a repository: downloads the content URL that the access
    /// token names and streams it to the office server.
    /// </summary>
    internal class OrphanGetFileOperation : OperationBase
    {
        public OrphanGetFileOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        public override async Task ExecuteAsync()
        {
            // A token that names no orphan file, or a host with no handler registered, is refused
            // as unauthorized.
            if (!WopiHostWrapper.Instance.TryGetOrphanFileInfo(Request.AccessToken, out OrphanFileInfo orphanFile))
            {
                throw new WopiUnautherizedException();
            }
            // The size is checked before anything is downloaded. Without X-WOPI-MaxExpectedSize,
            // any size passes.
            if (Request.MaxExpectedSize.HasValue && orphanFile.FileSize > Request.MaxExpectedSize.Value)
            {
                throw new WopiPreconditionFailedException();
            }

            HttpClient client = WopiFileUtil.GetHttpClientSingletonNoCertValidation();
            // ResponseHeadersRead lets the status be checked first and the body be streamed out
            // without being held whole in memory.
            using (HttpResponseMessage response = await client.GetAsync(orphanFile.ContentUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                // Only a 404 maps to not found. Any other failure becomes a plain exception.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new WopiNotFoundException();
                }
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Failed to download file content with status {response.StatusCode}");
                }
                Context.Response.ContentType = "application/octet-stream";
                using (var content = await response.Content.ReadAsStreamAsync())
                {
                    await content.CopyToAsync(Context.Response.OutputStream);
                }
            }
            LogMessage = new { orphanFile.FileName, orphanFile.FileSize };
        }
    }
}
