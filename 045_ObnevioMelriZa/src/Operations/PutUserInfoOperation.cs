using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// PutUserInfo: stores the office server's per-user data, returned later as UserInfo in
    /// CheckFileInfo.
    /// </summary>
    internal class PutUserInfoOperation : QuabeLioOperationBase
    {
        public PutUserInfoOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            await connector.PutUserInfoAsync(EntryId, Version, Context.Request.InputStream);
            LogMessage = new { EntryId, Version };
        }
    }
}
