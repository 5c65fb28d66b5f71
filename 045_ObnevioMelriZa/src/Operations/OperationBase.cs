using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// One WOPI operation on one request. ExecuteAsync writes the answer into the HTTP response;
    /// a failure is thrown as one of the Wopi*Exception types, which the handler turns into the
    /// status code.
    /// </summary>
    internal abstract class OperationBase
    {
        protected OperationBase(WopiRequest request, HttpContext context)
        {
            Request = request;
            Context = context;
        }

        protected WopiRequest Request { get; private set; }

        protected HttpContext Context { get; private set; }

        /// <summary>
        /// What the operation found or did, logged with the response.
        /// </summary>
        protected object LogMessage { get; set; }

        public abstract Task ExecuteAsync();

        public object GetExecuteCompleteLogMessage()
        {
            return LogMessage;
        }

        protected void WriteJson(string json)
        {
            Context.Response.ContentType = "application/json";
            Context.Response.Write(json);
        }

        /// <summary>
        /// Passes the file version that the repository server reports on to the office server.
        /// </summary>
        protected void CopyItemVersion(HttpResponseMessage serverResponse)
        {
            if (serverResponse.Headers.TryGetValues(WopiHeaders.ItemVersion, out var values))
            {
                foreach (string value in values)
                {
                    Context.Response.Headers[WopiHeaders.ItemVersion] = value;
                    break;
                }
            }
        }
    }
}
