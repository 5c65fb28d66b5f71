using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Obnevio.MelriZa.Tests
{
    /// <summary>
    /// The tests change static state (logging configuration, the registered token handler,
    /// WopiDiscovery settings), so they must not run in parallel.
    /// </summary>
    [CollectionDefinition("WOPI statics", DisableParallelization = true)]
    public class WopiStatics
    {
    }

    [Collection("WOPI statics")]
    public class WopiHandlerTests : IDisposable
    {
        private readonly FakeRepositoryServer _server = new FakeRepositoryServer();
        private readonly MemoryTarget _log = new MemoryTarget { Layout = "${logger}|${message}" };
        /// <summary>
        /// Generating 2048-bit keys is slow, so the keys are shared. Current and old are published
        /// in discovery and the foreign key never is.
        /// </summary>
        private static readonly RSACryptoServiceProvider _currentKey = new RSACryptoServiceProvider(2048);
        private static readonly RSACryptoServiceProvider _oldKey = new RSACryptoServiceProvider(2048);
        private static readonly RSACryptoServiceProvider _foreignKey = new RSACryptoServiceProvider(2048);

        /// <summary>
        /// Each test resets the statics here, because some tests change them (proof checking, net
        /// zone).
        /// </summary>
        public WopiHandlerTests()
        {
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(_log);
            LogManager.Configuration = config;
            WopiHostHelper.RegisterAccessTokenHandler(new TestWopiHost(_server));
            // Proof checking is off except in the test that turns it on.
            WopiDiscovery.ByPassRequestVerification = true;
            WopiDiscovery.WopiClientInternal = false;
            WopiDiscovery.WopiClientUrl = _server.BaseUrl;
            _server.DiscoveryXml = DiscoveryXml(_currentKey, _oldKey);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// The file id r_Repo_12_0 reaches the repository as Repo, entry 12, version=0.
        /// </summary>
        private static string FileUrl(string fileId, string suffix = "", string token = "tok")
        {
            return $"http://127.0.0.1/OfficeAppsAPI/wopi/files/{fileId}{suffix}?access_token={token}";
        }

        private static Task<WopiCall> CallAsync(string method, string url, Dictionary<string, string> headers = null, byte[] body = null, HttpTaskAsyncHandler handler = null)
        {
            return WopiCall.RunAsync(handler ?? new QuabeLioWopiHandler(), method, url, headers, body);
        }

        /// <summary>
        /// Lock headers are added only when given, so an absent lock stays absent instead of
        /// becoming empty.
        /// </summary>
        private static Dictionary<string, string> Wopi(string wopiOverride, string lockId = null, string oldLock = null)
        {
            var headers = new Dictionary<string, string> { { "X-WOPI-Override", wopiOverride } };
            if (lockId != null) headers["X-WOPI-Lock"] = lockId;
            if (oldLock != null) headers["X-WOPI-OldLock"] = oldLock;
            return headers;
        }

        [Fact]
        public async Task CheckFileInfoAnswersTheRepositoryFileAndLogsBothSides()
        {
            WopiCall call = await CallAsync("GET", FileUrl("r_Repo_12_0"));

            Assert.Equal(200, call.Status);
            JObject info = JObject.Parse(call.ResponseText);
            Assert.Equal("report.docx", (string)info["BaseFileName"]);
            // 13 is the byte length of "first version".
            Assert.Equal(13, (long)info["Size"]);
            // The server says "docx", and the handler answers with a leading dot.
            Assert.Equal(".docx", (string)info["FileExtension"]);
            Assert.Equal("Main repository", (string)info["BreadcrumbBrandName"]);
            // The time is written back with seven fractional digits.
            Assert.Contains("\"LastModifiedTime\": \"2026-12-01T08:30:00.0000000Z\"", call.ResponseText);
            Assert.True((bool)info["UserCanWrite"]);
            Assert.True((bool)info["SupportsLocks"]);
            // The version from the file id becomes a query on the repository call.
            Assert.Contains("GET /+LF/wopi/Repo/files/12?version=0", _server.Calls);

            Assert.Contains(_log.Logs, l => l.StartsWith("OperationHandler|") && l.Contains("Begin") && l.Contains("r_Repo_12_0"));
            // In this log the slashes appear escaped as \/.
            Assert.Contains(_log.Logs, l => l.StartsWith("QuabeLio|") && l.Contains("Begin") && l.Contains("Repo\\/files\\/12"));
            Assert.Contains(_log.Logs, l => l.StartsWith("OperationHandler|") && l.Contains("End") && l.Contains(" 200 ") && l.Contains("CheckFileInfoOperation"));
        }

        [Fact]
        public async Task ReadOnlySessionWithoutLockCapabilityCannotWriteOrLock()
        {
            string sessionContext = WopiSessionContext.Serialize(new WopiSessionContext
            {
                ReadOnly = true,
                HostCapabilities = (int)(WopiHostCapabilities.Default & ~WopiHostCapabilities.SupportsLock),
            });

            WopiCall call = await CallAsync("GET", FileUrl("r_Repo_12_0"), new Dictionary<string, string> { { "X-WOPI-SessionContext", sessionContext } });

            JObject info = JObject.Parse(call.ResponseText);
            Assert.False((bool)info["UserCanWrite"]);
            Assert.True((bool)info["ReadOnly"]);
            Assert.False((bool)info["UserCanRename"]);
            Assert.False((bool)info["SupportsLocks"]);
            Assert.True((bool)info["SupportsUpdate"]);
        }

        [Fact]
        public async Task GetFileStreamsTheContentUnlessLargerThanExpected()
        {
            WopiCall call = await CallAsync("GET", FileUrl("r_Repo_12_0", "/contents"));
            Assert.Equal(200, call.Status);
            Assert.Equal("first version", call.ResponseText);
            Assert.Equal("1", call.ResponseHeaders["X-WOPI-ItemVersion"]);

            // An expected maximum of 5 bytes is below the 13-byte content, which gives 412.
            WopiCall tooLarge = await CallAsync("GET", FileUrl("r_Repo_12_0", "/contents"), new Dictionary<string, string> { { "X-WOPI-MaxExpectedSize", "5" } });
            Assert.Equal(412, tooLarge.Status);
        }

        [Fact]
        public async Task LockPutFileRelockAndUnlockFollowTheLock()
        {
            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("LOCK", "A"))).Status);
            Assert.Equal("A", _server.CurrentLock);

            // PutFile is a POST to /contents carrying the current lock.
            WopiCall put = await CallAsync("POST", FileUrl("r_Repo_12_0", "/contents"), Wopi("PUT", "A"), Encoding.UTF8.GetBytes("second version"));
            Assert.Equal(200, put.Status);
            Assert.Equal("second version", Encoding.UTF8.GetString(_server.Content));
            Assert.Equal("2", put.ResponseHeaders["X-WOPI-ItemVersion"]);

            WopiCall getLock = await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("GET_LOCK"));
            Assert.Equal("A", getLock.ResponseHeaders["X-WOPI-Lock"]);
            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("REFRESH_LOCK", "A"))).Status);

            // UnlockAndRelock: LOCK with the old lock named in X-WOPI-OldLock.
            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("LOCK", "B", "A"))).Status);
            Assert.Contains("POST /+LF/wopi/Repo/files/12 LOCK B A", _server.Calls);
            Assert.Equal("B", _server.CurrentLock);

            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("UNLOCK", "B"))).Status);
            Assert.Equal("", _server.CurrentLock);
        }

        [Theory]
        [InlineData("/contents", "PUT", "B", null)]
        [InlineData("", "LOCK", "B", null)]
        [InlineData("", "LOCK", "C", "B")]
        [InlineData("", "UNLOCK", "B", null)]
        [InlineData("", "REFRESH_LOCK", "B", null)]
        [InlineData("", "RENAME_FILE", "B", null)]
        [InlineData("", "DELETE", "B", null)]
        public async Task LockMismatchAnswers409WithTheCurrentLock(string suffix, string wopiOverride, string lockId, string oldLock)
        {
            // The file is locked with A while every request carries B, or C with old lock B. A 409
            // must leave the lock, the content and the deleted flag unchanged.
            _server.CurrentLock = "A";

            // Every case sends a body, so a wrongly accepted PUT would change Content.
            WopiCall call = await CallAsync("POST", FileUrl("r_Repo_12_0", suffix), Wopi(wopiOverride, lockId, oldLock), Encoding.UTF8.GetBytes("other"));

            Assert.Equal(409, call.Status);
            Assert.Equal("A", call.ResponseHeaders["X-WOPI-Lock"]);
            Assert.Equal("9033", call.ResponseHeaders["X-LF-ErrorCode"]);
            Assert.Equal("A", _server.CurrentLock);
            Assert.Equal("first version", Encoding.UTF8.GetString(_server.Content));
            Assert.False(_server.Deleted);
        }

        [Fact]
        public async Task UserInfoRenameAndDeleteReachTheRepository()
        {
            // Version 3 in the file id reaches the repository as ?version=3.
            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_3"), Wopi("PUT_USER_INFO"), Encoding.UTF8.GetBytes("recent=1"))).Status);
            Assert.Contains("POST /+LF/wopi/Repo/files/12?version=3 PUT_USER_INFO", _server.Calls);
            Assert.Equal("recent=1", (string)JObject.Parse((await CallAsync("GET", FileUrl("r_Repo_12_3"))).ResponseText)["UserInfo"]);

            // Rename and delete succeed without a lock header only because the file is unlocked
            // here.
            var rename = Wopi("RENAME_FILE");
            rename["X-WOPI-RequestedName"] = "summary";
            WopiCall renamed = await CallAsync("POST", FileUrl("r_Repo_12_0"), rename);
            Assert.Equal("summary", (string)JObject.Parse(renamed.ResponseText)["Name"]);

            Assert.Equal(200, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("DELETE"))).Status);
            Assert.True(_server.Deleted);
        }

        [Fact]
        public async Task RequestsThatCannotBeServedGetTheirStatus()
        {
            // No token, or a token of another repository than the file id names: 401 before the
            // repository is called.
            Assert.Equal(401, (await CallAsync("GET", FileUrl("r_Repo_12_0", "", ""))).Status);
            Assert.Equal(401, (await CallAsync("GET", FileUrl("r_Other_12_0"))).Status);
            // No repository call proves both were rejected by the handler.
            Assert.Empty(_server.Calls);

            WopiCall missing = await CallAsync("GET", FileUrl("r_Repo_99_0"));
            Assert.Equal(404, missing.Status);
            Assert.Equal("9002", missing.ResponseHeaders["X-LF-ErrorCode"]);

            Assert.Equal(501, (await CallAsync("POST", FileUrl("r_Repo_12_0"), Wopi("GET_SHARE_URL"))).Status);
            Assert.Equal(500, (await CallAsync("GET", "http://127.0.0.1/OfficeAppsAPI/other/r_Repo_12_0?access_token=tok")).Status);
        }

        [Fact]
        public async Task ProofKeysOfTheOfficeServerAreChecked()
        {
            WopiDiscovery.ByPassRequestVerification = false;
            string url = FileUrl("r_Repo_12_0");
            // Timestamps are in ticks. Proofs are accepted only when the timestamp is recent, and
            // a 30-minute-old one is rejected below.
            long now = DateTime.UtcNow.Ticks;

            Assert.Equal(200, (await CallAsync("GET", url, Proof(url, now, _currentKey, _oldKey))).Status);
            // Keys being rotated: signed with the old key only.
            Assert.Equal(200, (await CallAsync("GET", url, Proof(url, now, _oldKey, _foreignKey))).Status);

            // Both signatures come from a key missing from discovery. The rejection reason is
            // given in X-WOPI-ServerError.
            WopiCall forged = await CallAsync("GET", url, Proof(url, now, _foreignKey, _foreignKey));
            Assert.Equal(500, forged.Status);
            Assert.StartsWith("Invalid proof key", forged.ResponseHeaders["X-WOPI-ServerError"]);

            long old = DateTime.UtcNow.AddMinutes(-30).Ticks;
            Assert.Equal(500, (await CallAsync("GET", url, Proof(url, old, _currentKey, _oldKey))).Status);
        }

        [Fact]
        public async Task OrphanFilesAreViewedFromTheirContentUrl()
        {
            var handler = new OrphanWopiHandler();
            string url = "http://127.0.0.1/OfficeAppsAPI/wopi/files/orphan638000000000000000";

            WopiCall info = await CallAsync("GET", url + "?access_token=orphan-tok", handler: handler);
            JObject fileInfo = JObject.Parse(info.ResponseText);
            Assert.Equal("report.docx", (string)fileInfo["BaseFileName"]);
            Assert.True((bool)fileInfo["ReadOnly"]);
            Assert.False((bool)fileInfo["UserCanWrite"]);

            WopiCall file = await CallAsync("GET", url + "/contents?access_token=orphan-tok", handler: handler);
            Assert.Equal("first version", file.ResponseText);

            // The orphan handler rejects a repository token.
            Assert.Equal(401, (await CallAsync("GET", url + "?access_token=tok", handler: handler)).Status);
            // Orphan files are read-only, so PutFile gets 501.
            Assert.Equal(501, (await CallAsync("POST", url + "/contents?access_token=orphan-tok", Wopi("PUT"), new byte[] { 1 }, handler)).Status);
        }

        [Fact]
        public async Task ActionUrlsComeFromTheConfiguredNetZone()
        {
            // Only parameters with a placeholder in urlsrc are filled in. access_token has none
            // and is dropped, and e is left out because no value is given.
            var parameters = new NameValueCollection { { "dchat", "1" }, { "access_token", "tok" } };

            string view = await WopiDiscovery.GetActionUrlAsync("docx", WopiActionName.Default, "de-DE", parameters, CancellationToken.None);
            // UI_LLCC and DC_LLCC both take the culture given.
            Assert.Equal("https://office.test/wv/view.aspx?ui=de-DE&rs=de-DE&dchat=1", view);
            // The extension matches without regard to case or leading dot. A null culture drops
            // the ui placeholder, leaving a bare "edit.aspx?".
            Assert.Equal("https://office.test/we/edit.aspx?", await WopiDiscovery.GetActionUrlAsync(".DOCX", WopiActionName.Edit, null, null, CancellationToken.None));
            // Discovery has no present action for docx.
            Assert.Null(await WopiDiscovery.GetActionUrlAsync("docx", WopiActionName.Present, null, null, CancellationToken.None));
            // No action at all for pdf throws instead of returning null.
            await Assert.ThrowsAsync<NotSupportedException>(() => WopiDiscovery.CheckExtensionAsync("pdf", CancellationToken.None));

            // The internal setting switches to the internal-http zone.
            WopiDiscovery.WopiClientInternal = true;
            Assert.Equal("http://office-internal.test/wv/view.aspx?ui=de-DE", await WopiDiscovery.GetActionUrlAsync("docx", WopiActionName.Default, "de-DE", null, CancellationToken.None));
        }

        /// <summary>
        /// [MS-WOPI] proof: length-prefixed access token, upper-cased URL and timestamp, signed
        /// with SHA-256.
        /// </summary>
        private static Dictionary<string, string> Proof(string url, long timestamp, RSACryptoServiceProvider key, RSACryptoServiceProvider oldKey)
        {
            string token = HttpUtility.ParseQueryString(new Uri(url).Query)["access_token"];
            var data = new List<byte>();
            // Each part gets a 4-byte big-endian length prefix. BitConverter gives little-endian
            // bytes here, hence the Reverse. For the token "tok" that is 00 00 00 03 74 6F 6B. The
            // timestamp is 8 bytes big-endian after the prefix 00 00 00 08.
            foreach (byte[] part in new[] { Encoding.UTF8.GetBytes(token), Encoding.UTF8.GetBytes(url.ToUpperInvariant()), Enumerable.Reverse(BitConverter.GetBytes(timestamp)).ToArray() })
            {
                data.AddRange(Enumerable.Reverse(BitConverter.GetBytes(part.Length)));
                data.AddRange(part);
            }
            return new Dictionary<string, string>
            {
                { "X-WOPI-TimeStamp", timestamp.ToString() },
                { "X-WOPI-Proof", Convert.ToBase64String(key.SignData(data.ToArray(), "SHA256")) },
                { "X-WOPI-ProofOld", Convert.ToBase64String(oldKey.SignData(data.ToArray(), "SHA256")) },
            };
        }

        private static string DiscoveryXml(RSACryptoServiceProvider currentKey, RSACryptoServiceProvider oldKey)
        {
            // Only the public parts (false) go into discovery, Base64-encoded.
            RSAParameters current = currentKey.ExportParameters(false);
            RSAParameters old = oldKey.ExportParameters(false);
            // Placeholders in urlsrc are <name=VALUE&>, written XML-escaped as &lt;…&amp;&gt;.
            return "<wopi-discovery>"
                + "<net-zone name=\"internal-http\"><app name=\"Word\">"
                + "<action name=\"view\" ext=\"docx\" default=\"true\" urlsrc=\"http://office-internal.test/wv/view.aspx?&lt;ui=UI_LLCC&amp;&gt;\" />"
                + "</app></net-zone>"
                + "<net-zone name=\"external-https\"><app name=\"Word\">"
                + "<action name=\"view\" ext=\"docx\" default=\"true\" urlsrc=\"https://office.test/wv/view.aspx?&lt;ui=UI_LLCC&amp;&gt;&lt;rs=DC_LLCC&amp;&gt;&lt;dchat=DISABLE_CHAT&amp;&gt;&lt;e=EMBEDDED&amp;&gt;\" />"
                + "<action name=\"edit\" ext=\"docx\" urlsrc=\"https://office.test/we/edit.aspx?&lt;ui=UI_LLCC&amp;&gt;\" />"
                + "</app></net-zone>"
                + $"<proof-key modulus=\"{Convert.ToBase64String(current.Modulus)}\" exponent=\"{Convert.ToBase64String(current.Exponent)}\""
                + $" oldmodulus=\"{Convert.ToBase64String(old.Modulus)}\" oldexponent=\"{Convert.ToBase64String(old.Exponent)}\" />"
                + "</wopi-discovery>";
        }
    }
}
