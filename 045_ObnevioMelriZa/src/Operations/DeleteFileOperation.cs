using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// DeleteFile: deletes the document; a locked document answers 409 with its lock.
    /// </summary>
    internal class DeleteFileOperation : QuabeLioOperationBase
    {
        public DeleteFileOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            await connector.DeleteFileAsync(EntryId, Request.Lock);
            LogMessage = new { EntryId, Request.Lock };
        }
    }
}
