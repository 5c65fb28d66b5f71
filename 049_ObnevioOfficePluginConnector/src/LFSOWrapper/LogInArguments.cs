
/*
 * Holds a log-in's connector, which only this assembly can set.
 */
namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    public sealed class LogInArguments
    {
        public IOPConnector Connector { get; internal set; }

        public LogInArguments()
        {
        }
    }
}
