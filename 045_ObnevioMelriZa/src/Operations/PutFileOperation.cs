using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// PutFile: sends the new contents with the caller's lock; the repository server checks the
    /// lock and answers 409 with the current lock on a mismatch.
    /// </summary>
    internal class PutFileOperation : QuabeLioOperationBase
    {
        public PutFileOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            using (HttpResponseMessage response = await connector.PutFileAsync(EntryId, Request.Lock, Context.Request.InputStream))
            {
                CopyItemVersion(response);
            }
            LogMessage = new { EntryId, Request.Lock };
        }
    }
}
