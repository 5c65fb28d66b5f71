using System;
using System.Diagnostics;

namespace Obnevio.WebtoolsAgent
{
    /// <summary>
    /// The Webtools Agent: loads its extensions and serves their functions on its named pipe.
    /// </summary>
    public static class Program
    {
        public const string PipeName = "Obnevio.WebtoolsAgent";

        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            new NamedPipeServer(PipeName, NamedPipeSecurity.LoadSettingsFromRegistry(), ExtensionLoader.LoadHandlers()).Run();
        }
    }
}
