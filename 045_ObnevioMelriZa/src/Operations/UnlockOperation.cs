using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// Unlock: releases the caller's lock.
    /// </summary>
    internal class UnlockOperation : QuabeLioOperationBase
    {
        public UnlockOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            // The item version is read before the response is disposed. The lock id goes out as
            // X-WOPI-Lock.
            using (HttpResponseMessage response = await connector.UnlockAsync(EntryId, Request.Lock))
            {
                CopyItemVersion(response);
            }
            LogMessage = new { EntryId, Request.Lock };
        }
    }
}
