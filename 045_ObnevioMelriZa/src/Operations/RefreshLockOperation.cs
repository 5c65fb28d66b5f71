using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// RefreshLock: extends the caller's lock.
    /// </summary>
    internal class RefreshLockOperation : QuabeLioOperationBase
    {
        public RefreshLockOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            // Unlike Lock and Unlock, this copies no item version into the response.
            await connector.RefreshLockAsync(EntryId, Request.Lock);
            LogMessage = new { EntryId, Request.Lock };
        }
    }
}
