using Obnevio.WebtoolsAgent;
using Obnevio.WebtoolsAgent.Extensions;
using System.Collections.Generic;

namespace Obnevio.WebtoolsAgent.Tests
{
    // A plug-in as the agent finds it in its folder: it answers "Echo" with the text it is sent.
    [Plugin]
    public class EchoTestExtension : IExtension
    {
        private string _greeting;

        public void Initialize() { _greeting = "echo"; }
        public string CurrentVersion => "1.0";
        public string[] Languages => new[] { "en" };
        public string GetLanguageVersion(string langCode) => CurrentVersion;
        public string[] ExportedFunctions => new[] { "Echo" };

        public void Echo(object sender, PipeMsgEventArgs e)
        {
            e.Response = new Dictionary<string, string> { { _greeting, e.RequestParams["text"] } };
        }
    }
}
