namespace Obnevio.MelriZa.Utils
{
    using WopiLogger;

    /// <summary>
    /// A custom HTTP logger for sending requests and receiving responses to and from QuabeLio.
    /// </summary>
    public class QuabeLioLogger : HttpLogger
    {
        /// <summary>
        /// The name is passed to the base HttpLogger and identifies which logger produced an entry;
        /// keep it distinct from the OperationHandler logger so repository traffic can be told
        /// apart.
        /// </summary>
        private static readonly string LOGGER_NAME = "QuabeLio";

        /// <summary>
        /// Initializes a new instance of the <see cref="QuabeLioLogger"/> class.
        /// </summary>
        public QuabeLioLogger() 
            : base(LOGGER_NAME)
        {
        }

        /// <summary>
        /// Logs information about a request to QuabeLio.
        /// </summary>
        /// <param name="httpMethod">The HTTP method.</param>
        /// <param name="url">The target URL for the request.</param>
        /// <param name="format">The message format for the log.</param>
        /// <param name="args">An array of <see cref="object" /> arguments to populate the format string.</param>
        public void LogInfoRequest(string httpMethod, string url, string format = "", params object[] args)
        {
            // A request to the repository leaves this service, so it is OUTBOUND and opens a START
            // bracket; the matching LogInfoResponse closes it with END and INBOUND.
            this.LogInfoRequest(Bracket.START, Direction.OUTBOUND, httpMethod, url, format, args);
        }

        /// <summary>
        /// Logs information about a response from QuabeLio.
        /// </summary>
        /// <param name="elapsedSec">Time in seconds elapsed since the request was sent.</param>
        /// <param name="statusCode">The response's status code.</param>
        /// <param name="format">The message format for the log.</param>
        /// <param name="args">An array of <see cref="object" /> arguments to populate the format string.</param>
        public void LogInfoResponse(double elapsedSec, int statusCode, string format = "", params object[] args)
        {
            // The response comes back into this service, so it is INBOUND; swapping direction here
            // would make these entries read like the service's own inbound traffic.
            this.LogInfoResponse(Bracket.END, Direction.INBOUND, elapsedSec, statusCode, format, args);
        }
    }
}
