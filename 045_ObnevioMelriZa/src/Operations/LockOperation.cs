using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// Lock, and UnlockAndRelock when the request names the old lock in X-WOPI-OldLock.
    /// </summary>
    internal class LockOperation : QuabeLioOperationBase
    {
        public LockOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            // One call serves both Lock and UnlockAndRelock. When OldLock is null or empty, the
            // wrapper leaves out X-WOPI-OldLock and the server sees a plain Lock.
            using (HttpResponseMessage response = await connector.LockAsync(EntryId, Request.Lock, Request.OldLock))
            {
                CopyItemVersion(response);
            }
            LogMessage = new { EntryId, Request.Lock, Request.OldLock };
        }
    }
}
