/*
 * Writes paired request-start and response-end log entries through the inherited structured
 * logging. It puts fixed named values at the front, so the caller's format text and arguments
 * follow them.
 */
using System;
using System.Linq;

namespace WopiLogger
{
    public class HttpLogger : WopiLogger
    {
        private const string STATUS_CODE = "http.response";
        private const string TOTAL_ELAPSED_SEC = "diagnostics.duration_ms";

        public HttpLogger(string loggerName)
            : base(loggerName)
        {
        }

        public void LogInfoRequest(string httpMethod, Uri url, string format = "", params object[] args)
        {
            var http = new
            {
                path = url.AbsolutePath,
                scheme = url.Scheme,
                host = url.Host,
                method = httpMethod
            };

            // Values sit in the same order as the leading placeholders, {action} then {@http}, so
            // caller args fill any placeholders in format after them.
            var paramsBeforeObjects = new object[] { Action.BEGIN, http };
            // nameof(Action).ToLower() gives "action"; the @ tells NLog to record the anonymous
            // object's properties rather than its text.
            LogInfo(("{" + nameof(Action).ToLower() + "} {@http} " + format), paramsBeforeObjects.Concat(args).ToArray());
        }

        public void LogInfoResponse(int elapsedMs, int statusCode, string format = "", params object[] args)
        {
            var paramsBeforeObjects = new object[] { Action.END, elapsedMs, statusCode };
            LogInfo(("{" + nameof(Action).ToLower() + "} {" + TOTAL_ELAPSED_SEC + "} {" + STATUS_CODE + "} " + format), paramsBeforeObjects.Concat(args).ToArray());
        }
    }
}
