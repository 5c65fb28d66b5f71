namespace Obnevio.MelriZa.Utils
{
    using WopiLogger;

    /// <summary>
    /// A custom HTTP logger for sending responses and receiving requests with the MelriZa.
    /// </summary>
    public class OperationHandlerLogger : HttpLogger
    {
        /// <summary>
        /// Passed to the base HttpLogger to label entries; it must differ from "QuabeLio" so
        /// inbound calls to this service and outbound calls to the repository stay separable.
        /// </summary>
        private const string LOGGER_NAME = "OperationHandler";

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationHandlerLogger"/> class.
        /// </summary>
        public OperationHandlerLogger() 
            : base(LOGGER_NAME)
        {
        }

        /// <summary>
        /// Logs information about an inbound request to MelriZa.
        /// </summary>
        /// <param name="httpMethod">The HTTP method.</param>
        /// <param name="url">The target URL of the request.</param>
        /// <param name="format">The message format for the log.</param>
        /// <param name="args">An array of <see cref="object" /> arguments to populate the format string.</param>
        public void LogInfoRequest(string httpMethod, string url, string format = "", params object[] args)
        {
            // Directions are the mirror of QuabeLioLogger: requests reach this service from the
            // office suite, so they are INBOUND and open a START bracket.
            this.LogInfoRequest(Bracket.START, Direction.INBOUND, httpMethod, url, format, args);
        }

        /// <summary>
        /// Logs information about an outbound response from MelriZa.
        /// </summary>
        /// <param name="elapsedSec">Time in seconds taken to process the request in MelriZa.</param>
        /// <param name="statusCode">The response's status code.</param>
        /// <param name="format">The message format for the log.</param>
        /// <param name="args">An array of <see cref="object" /> arguments to populate the format string.</param>
        public void LogInfoResponse(double elapsedSec, int statusCode, string format = "", params object[] args)
        {
            // The response is sent back out, so it is OUTBOUND and closes the bracket with END;
            // elapsedSec is processing time here, not a round trip.
            this.LogInfoResponse(Bracket.END, Direction.OUTBOUND, elapsedSec, statusCode, format, args);
        }
    }
}
