using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace Obnevio.WebtoolsAgent
{
    /// <summary>
    /// Client side of the Webtools Agent's login cache on the agent's named pipe. Each command is one
    /// connection: the command name and its parameters are written (strings length-prefixed in
    /// UTF-8 by BinaryWriter, the parameters as their count and then key/value pairs), and the
    /// agent answers with its reply in the same dictionary form. A list of credentials comes back
    /// as "Count" and, for each i from 0, "i.SessionToken", "i.RepositoryName" and
    /// "i.SourceApplication".
    /// </summary>
    public sealed class LfLoginCacheClient : IDisposable
    {
        public const string PipeName = "Obnevio.WebtoolsAgent";
        private const int ConnectTimeoutMilliseconds = 3000;

        private readonly string _pipeName;

        private LfLoginCacheClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        public static LfLoginCacheClient GetClient()
        {
            return new LfLoginCacheClient(PipeName);
        }

        public List<CachedCredentials> GetCredentials(string stsUri)
        {
            var reply = Send("GetCredentials", new Dictionary<string, string> { { "StsUri", stsUri } });
            var credentials = new List<CachedCredentials>();
            int count = reply.TryGetValue("Count", out var countText) ? int.Parse(countText) : 0;
            for (int i = 0; i < count; i++)
            {
                reply.TryGetValue(i + ".SessionToken", out var sessionToken);
                reply.TryGetValue(i + ".RepositoryName", out var repositoryName);
                reply.TryGetValue(i + ".SourceApplication", out var sourceApplication);
                credentials.Add(new CachedCredentials
                {
                    SessionToken = sessionToken,
                    AccountProperties = new CachedAccountProperties { RepositoryName = repositoryName, SourceApplication = sourceApplication }
                });
            }
            return credentials;
        }

        public void CacheCredentials(string stsUri, string sourceApplication, string samlToken, string repository, Dictionary<string, string> extraProperties)
        {
            var request = new Dictionary<string, string>();
            if (extraProperties != null)
            {
                foreach (var pair in extraProperties)
                {
                    request[pair.Key] = pair.Value;
                }
            }
            request["StsUri"] = stsUri;
            request["SourceApplication"] = sourceApplication;
            request["SamlToken"] = samlToken;
            request["RepositoryName"] = repository;
            Send("CacheCredentials", request);
        }

        public void ClearCredentials(string stsUri)
        {
            Send("ClearCredentials", new Dictionary<string, string> { { "StsUri", stsUri } });
        }

        private Dictionary<string, string> Send(string commandName, Dictionary<string, string> requestParams)
        {
            using (var pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut))
            {
                pipe.Connect(ConnectTimeoutMilliseconds);
                var writer = new BinaryWriter(pipe, Encoding.UTF8);
                writer.Write(commandName);
                writer.Write(requestParams.Count);
                foreach (var pair in requestParams)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value ?? string.Empty);
                }
                writer.Flush();

                var reader = new BinaryReader(pipe, Encoding.UTF8);
                var reply = new Dictionary<string, string>();
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    reply[reader.ReadString()] = reader.ReadString();
                }
                return reply;
            }
        }

        public void Dispose()
        {
        }
    }
}
