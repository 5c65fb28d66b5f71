/*
 * Exposes a static Log method that accepts a message string.
 */
namespace Obnevio.Connection.Web
{
    class Logger
    {
        private const string logFilename = "LFScan.log";

        public static void Log(string message)
        {
        }
    }
}
