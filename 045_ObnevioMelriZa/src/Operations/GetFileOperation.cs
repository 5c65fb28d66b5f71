using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// GetFile: streams the document version from the repository server to the office server.
    /// </summary>
    internal class GetFileOperation : QuabeLioOperationBase
    {
        public GetFileOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            using (HttpResponseMessage response = await connector.GetFileAsync(EntryId, Version))
            {
                // A file larger than the office server said it can take is refused with 412.
                long? length = response.Content.Headers.ContentLength;
                if (Request.MaxExpectedSize.HasValue && length.HasValue && length.Value > Request.MaxExpectedSize.Value)
                {
                    throw new WopiPreconditionFailedException();
                }
                CopyItemVersion(response);
                Context.Response.ContentType = "application/octet-stream";
                using (var content = await response.Content.ReadAsStreamAsync())
                {
                    await content.CopyToAsync(Context.Response.OutputStream);
                }
                LogMessage = new { EntryId, Version, Length = length };
            }
        }
    }
}
