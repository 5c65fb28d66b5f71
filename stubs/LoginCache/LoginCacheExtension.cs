// Stand-in for the Webtools Agent's login-cache extension, which is not in this source. A plug-in of the
// Agent on the contract of Obnevio.WebtoolsAgent.Extensions: it serves the commands LfLoginCacheClient sends over the
// Agent's pipe. CacheCredentials keeps a sign-in's SAML token under its STS address and repository, as a
// session token (base64 of the GZip of "SAML2.0 " and the token, the form LfLoginCacheClient reads back); GetCredentials
// lists the sign-ins kept for an STS address ("Count", then "i.SessionToken", "i.RepositoryName",
// "i.SourceApplication"); ClearCredentials drops them. The credentials are kept in memory for the Agent's life.
using Obnevio.WebtoolsAgent.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Obnevio.WebtoolsAgent.LoginCache
{
    [Plugin]
    public class LoginCacheExtension : IExtension
    {
        private Dictionary<string, List<Dictionary<string, string>>> _credentials;

        public void Initialize()
        {
            _credentials = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        }

        public string CurrentVersion => "1.0";

        public string[] Languages => new[] { "en" };

        public string GetLanguageVersion(string langCode) => CurrentVersion;

        public string[] ExportedFunctions => new[] { "CacheCredentials", "GetCredentials", "ClearCredentials" };

        /// <summary>A new sign-in to a repository takes the place of the one kept for it.</summary>
        public void CacheCredentials(object sender, PipeMsgEventArgs e)
        {
            string stsUri = e.RequestParams["StsUri"];
            string repository = e.RequestParams["RepositoryName"];
            if (!_credentials.TryGetValue(stsUri, out var kept))
            {
                _credentials[stsUri] = kept = new List<Dictionary<string, string>>();
            }
            kept.RemoveAll(c => string.Equals(c["RepositoryName"], repository, StringComparison.OrdinalIgnoreCase));
            kept.Add(new Dictionary<string, string>
            {
                { "SessionToken", SessionToken(e.RequestParams["SamlToken"]) },
                { "RepositoryName", repository },
                { "SourceApplication", e.RequestParams["SourceApplication"] },
            });
            e.Response = new Dictionary<string, string>();
        }

        public void GetCredentials(object sender, PipeMsgEventArgs e)
        {
            _credentials.TryGetValue(e.RequestParams["StsUri"], out var kept);
            kept = kept ?? new List<Dictionary<string, string>>();
            e.Response = new Dictionary<string, string> { { "Count", kept.Count.ToString() } };
            for (int i = 0; i < kept.Count; i++)
            {
                foreach (var pair in kept[i])
                {
                    e.Response[i + "." + pair.Key] = pair.Value;
                }
            }
        }

        public void ClearCredentials(object sender, PipeMsgEventArgs e)
        {
            _credentials.Remove(e.RequestParams["StsUri"]);
            e.Response = new Dictionary<string, string>();
        }

        private static string SessionToken(string samlToken)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new GZipStream(buffer, CompressionMode.Compress, true))
                {
                    byte[] text = Encoding.UTF8.GetBytes("SAML2.0 " + samlToken + "\n");
                    zip.Write(text, 0, text.Length);
                }
                return Convert.ToBase64String(buffer.ToArray());
            }
        }
    }
}
