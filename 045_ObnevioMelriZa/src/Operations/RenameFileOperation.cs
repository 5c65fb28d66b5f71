/*
 * Runs RenameFile through the connector opened by the base class and writes back JSON whose Name
 * is the name the repository server returned, or null when it returned no response.
 */
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// RenameFile: renames the document under the caller's lock and answers the name given.
    /// </summary>
    internal class RenameFileOperation : QuabeLioOperationBase
    {
        public RenameFileOperation(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected override async Task ExecuteAsync(QuabeLioConnector connector)
        {
            RenameResponse response = await connector.RenameFileAsync(EntryId, Request.RequestedName, Request.Lock);
            LogMessage = new { EntryId, Request.RequestedName, response?.Name };
            // The answer carries the server's name rather than RequestedName, since the two may
            // differ.
            WriteJson(JsonConvert.SerializeObject(new { Name = response?.Name }));
        }
    }
}
