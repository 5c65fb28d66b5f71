using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// GetLock: answers the current lock in X-WOPI-Lock, empty when the file is not locked.
    /// </summary>
    internal class GetLockOperation : QuabeLioOperationBase
    {
        public GetLockOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            string lockId = await connector.GetLockAsync(EntryId);
            Context.Response.Headers[WopiHeaders.Lock] = lockId;
            LogMessage = new { EntryId, Lock = lockId };
        }
    }
}
