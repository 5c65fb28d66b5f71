using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.OfficeAppsAPI.Tests
{
    /// <summary>
    /// Each job of the web application through HTTP, as Office and the web client call it, against the
    /// repository server and Office Online stand-ins; then the rules the WOPI file jobs rest on.
    /// </summary>
    public class OfficeAppsJobsTests : IClassFixture<OfficeAppsHost>
    {
        private const string DocxType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        private readonly OfficeAppsHost host;

        public OfficeAppsJobsTests(OfficeAppsHost host)
        {
            this.host = host;
        }

        private HttpResponseMessage Send(HttpMethod method, string path, HttpContent content = null, Dictionary<string, string> headers = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, path) { Content = content };
            if (headers != null)
                foreach (KeyValuePair<string, string> header in headers)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return host.Client.SendAsync(request).GetAwaiter().GetResult();
        }

        private string Text(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        private string Post(string path, Dictionary<string, string> form, out HttpStatusCode status)
        {
            HttpResponseMessage response = Send(HttpMethod.Post, path, new FormUrlEncodedContent(form));
            status = response.StatusCode;
            return Text(response);
        }

        /// <summary>A .docx in the repository and the repository's WOPI token for it.</summary>
        private int NewDocument(string content, out string repositoryToken)
        {
            using (Session session = host.LogIn())
            {
                // Six random hex characters keep names apart in the shared repository.
                int id = Document.Create(Folder.GetRootFolder(session), "Report " + Guid.NewGuid().ToString("N").Substring(0, 6) + ".docx", EntryNameOption.None, session);
                byte[] data = Encoding.UTF8.GetBytes(content);
                // "first text" is 10 UTF-8 bytes, which is the Size the browse-for-edit test
                // expects.
                Document.GetDocumentInfo(id, session).WriteEdoc(DocxType, data.Length, new MemoryStream(data));
                repositoryToken = Entry.GetWopiAccessToken(id, 0, 0, session, out int _);
                return id;
            }
        }

        /// <summary>WOPIHost/Browse as the web client posts it: the page to post to Office, with its WOPI source and token.</summary>
        private string Browse(int id, string repositoryToken, string mode, out string wopiPath, out string accessToken)
        {
            string page = Post("/WOPIHost/Browse", new Dictionary<string, string>
            {
                { "file_id", id + "_0" }, { "server", "127.0.0.1" }, { "port", host.RepositoryPort.ToString() }, { "ssl", "false" },
                { "repository", "REPO" }, { "access_token", repositoryToken }, { "host", "127.0.0.1" }, { "mode", mode }, { "extension", "docx" },
            }, out HttpStatusCode status);
            Assert.Equal(HttpStatusCode.OK, status);
            string action = OfficeAppsHost.FormValue(page, "action=\"([^\"]*)\"");
            accessToken = OfficeAppsHost.FormValue(page, "name=\"access_token\" value=\"([^\"]*)\"");
            string wopiSrc = Uri.UnescapeDataString(OfficeAppsHost.FormValue(action, "WOPISrc=([^&]*)"));
            wopiPath = new Uri(wopiSrc).AbsolutePath;
            return action;
        }

        private HttpResponseMessage Wopi(HttpMethod method, string path, string token, string overrideHeader = null, string lockId = null, byte[] body = null)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            if (overrideHeader != null)
                headers["X-WOPI-Override"] = overrideHeader;
            if (lockId != null)
                headers["X-WOPI-Lock"] = lockId;
            // The token goes in the query, escaped, as Office sends it.
            return Send(method, path + "?access_token=" + Uri.EscapeDataString(token), body == null ? null : new ByteArrayContent(body), headers);
        }

        private static string SignInCookie(string userName)
        {
            // The session cookie that directory sign-in leaves: the user's SAML token (stubs/DirectorySignIn).
            return "FedAuth=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                "<Assertion xmlns=\"urn:oasis:names:tc:SAML:2.0:assertion\"><Subject><NameID>" + userName + "</NameID></Subject></Assertion>"));
        }

        [Fact]
        public void HomeIndex_SignedIn_OpensTheRepositoryDocumentForEdit()
        {
            int id = NewDocument("text", out string _);
            // The cookie names admin, and the document is opened for edit, so the page posts to
            // Word's editor frame.
            HttpResponseMessage response = Send(HttpMethod.Get, "/Home/Index?fileId=" + id + "&mode=edit", null, new Dictionary<string, string> { { "Cookie", SignInCookie("admin") } });
            string page = Text(response);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            string action = OfficeAppsHost.FormValue(page, "action=\"([^\"]*)\"");
            Assert.StartsWith(host.OfficeUrl + "/we/wordeditorframe.aspx", action);
            string wopiSrc = Uri.UnescapeDataString(OfficeAppsHost.FormValue(action, "WOPISrc=([^&]*)"));
            Assert.Equal("http://127.0.0.1/wopi/files/r_REPO_" + id + "_0", wopiSrc);
            // Office's CheckFileInfo on that WOPI source, with the page's token, finds the document.
            JObject info = JObject.Parse(Text(Wopi(HttpMethod.Get, new Uri(wopiSrc).AbsolutePath, OfficeAppsHost.FormValue(page, "name=\"access_token\" value=\"([^\"]*)\""))));
            Assert.EndsWith(".docx", (string)info["BaseFileName"]);
        }

        [Fact]
        public void HomeIndex_SignedInAsAnAccountTheRepositoryLacks_AnswersTheRefusalPage()
        {
            int id = NewDocument("text", out string _);
            HttpResponseMessage response = Send(HttpMethod.Get, "/Home/Index?fileId=" + id + "&mode=edit", null, new Dictionary<string, string> { { "Cookie", SignInCookie("nobody") } });
            string page = Text(response);
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.DoesNotContain("office_form", page);
            // Refused by the repository's ticket log-in, not before it.
            Assert.Contains("[9013]", page);
        }

        [Fact]
        public void HomeIndex_NotSignedIn_AnswersAnErrorPage()
        {
            HttpResponseMessage response = Send(HttpMethod.Get, "/Home/Index?fileId=1&mode=edit");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.DoesNotContain("office_form", Text(response));
        }

        [Fact]
        public void HealthCheck_ReportsTheOfficeServerHealthy_AndLogsTheRequest()
        {
            HttpResponseMessage response = Send(HttpMethod.Get, "/HealthCheck/Index");
            JObject result = JObject.Parse(Text(response));
            Assert.True((bool)result["Success"], result.ToString());
            // A healthy check reports no unknown errors.
            Assert.Null((string)result["UnknownErrors"]);
            // Logged through WopiLogger: the controller, the action and the result.
            string log = File.ReadAllText(Path.Combine(host.AppRoot, "App_Data/logs/wopi.log"));
            Assert.Contains("\"HealthCheckController\" \"Index\" \"End\"", log);
        }

        [Fact]
        public void IntegrationHome_ShowsItsOwnHealthCheck()
        {
            HttpResponseMessage response = Send(HttpMethod.Get, "/");
            // The page shows the health-check JSON HTML-encoded, so it is decoded before the quote
            // search.
            string page = WebUtility.HtmlDecode(Text(response));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("\"Success\":true", page);
        }

        [Fact]
        public void Discovery_ListsTheOfficeServersActionsPerExtension()
        {
            JArray actions = JArray.Parse(Text(Send(HttpMethod.Get, "/WOPIHost/Discovery")));
            JToken docx = actions.First(a => (string)a["Extension"] == "docx");
            Assert.Equal("Word", (string)docx["AppName"]);
            Assert.Contains("Edit", docx["Actions"].Select(a => (string)a));
            // For "doc" the Office server lists no Edit action.
            Assert.DoesNotContain("Edit", actions.First(a => (string)a["Extension"] == "doc")["Actions"].Select(a => (string)a));
        }

        [Fact]
        public void Preview_OrphanFile_GivesAViewFormWhoseTokenDescribesTheFile()
        {
            string page = Post("/WOPIHost/Preview", new Dictionary<string, string>
            {
                { "file_name", "Notes.docx" }, { "file_size", "42" }, { "file_url", host.OfficeUrl + "/files/notes" }, { "user_name", "Ann" }, { "mode", "view" },
            }, out HttpStatusCode status);
            Assert.Equal(HttpStatusCode.OK, status);
            string action = OfficeAppsHost.FormValue(page, "action=\"([^\"]*)\"");
            Assert.StartsWith(host.OfficeUrl + "/wv/wordviewerframe.aspx", action);
            string wopiSrc = Uri.UnescapeDataString(OfficeAppsHost.FormValue(action, "WOPISrc=([^&]*)"));
            string token = OfficeAppsHost.FormValue(page, "name=\"access_token\" value=\"([^\"]*)\"");

            JObject info = JObject.Parse(Text(Wopi(HttpMethod.Get, new Uri(wopiSrc).AbsolutePath, token)));
            Assert.Equal("Notes.docx", (string)info["BaseFileName"]);
            // The file_size of 42 posted to Preview comes back as Size, carried by the token
            // alone.
            Assert.Equal(42, (long)info["Size"]);
        }

        [Fact]
        public void BrowseForEdit_ThenOfficeReadsLocksAndSavesTheRepositoryDocument()
        {
            int id = NewDocument("first text", out string repositoryToken);
            string action = Browse(id, repositoryToken, "edit", out string wopiPath, out string token);
            Assert.StartsWith(host.OfficeUrl + "/we/wordeditorframe.aspx", action);
            Assert.Equal("/wopi/files/r_REPO_" + id + "_0", wopiPath);

            JObject info = JObject.Parse(Text(Wopi(HttpMethod.Get, wopiPath, token)));
            Assert.EndsWith(".docx", (string)info["BaseFileName"]);
            Assert.Equal(10, (long)info["Size"]);
            Assert.Equal("first text", Text(Wopi(HttpMethod.Get, wopiPath + "/contents", token)));

            // Lock, save under the same lock id, then unlock. A fresh session afterwards must read
            // the saved text.
            Assert.Equal(HttpStatusCode.OK, Wopi(HttpMethod.Post, wopiPath, token, "LOCK", "lock-1").StatusCode);
            Assert.Equal(HttpStatusCode.OK, Wopi(HttpMethod.Post, wopiPath + "/contents", token, "PUT", "lock-1", Encoding.UTF8.GetBytes("saved by Office")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, Wopi(HttpMethod.Post, wopiPath, token, "UNLOCK", "lock-1").StatusCode);

            using (Session session = host.LogIn())
            using (Stream stream = Document.GetDocumentInfo(id, session).ReadEdoc(out string contentType))
            using (StreamReader reader = new StreamReader(stream))
                Assert.Equal("saved by Office", reader.ReadToEnd());
        }

        [Fact]
        public void WopiFile_LockedUnderAnotherId_RefusesLockAndSaveWithTheCurrentLock()
        {
            int id = NewDocument("text", out string repositoryToken);
            Browse(id, repositoryToken, "edit", out string wopiPath, out string token);
            Assert.Equal(HttpStatusCode.OK, Wopi(HttpMethod.Post, wopiPath, token, "LOCK", "lock-A").StatusCode);

            HttpResponseMessage relock = Wopi(HttpMethod.Post, wopiPath, token, "LOCK", "lock-B");
            Assert.Equal(HttpStatusCode.Conflict, relock.StatusCode);
            // A refused lock reports the current lock id in X-WOPI-Lock, and GetValues returns it
            // as a sequence.
            Assert.Equal("lock-A", string.Join("", relock.Headers.GetValues("X-WOPI-Lock")));
            HttpResponseMessage save = Wopi(HttpMethod.Post, wopiPath + "/contents", token, "PUT", "lock-B", Encoding.UTF8.GetBytes("other"));
            Assert.Equal(HttpStatusCode.Conflict, save.StatusCode);
            // The refused save leaves the content as first written.
            Assert.Equal("text", Text(Wopi(HttpMethod.Get, wopiPath + "/contents", token)));
        }

        [Fact]
        public void WopiFile_BadToken_IsUnauthorized()
        {
            int id = NewDocument("text", out string repositoryToken);
            Browse(id, repositoryToken, "view", out string wopiPath, out string token);
            Assert.Equal(HttpStatusCode.Unauthorized, Wopi(HttpMethod.Get, wopiPath, "not-a-token").StatusCode);
        }

        [Fact]
        public void Configure_WithoutAnAdministrator_SavesNothing()
        {
            // Configure, like Configure/Index, needs a local administrator; a plain local POST is
            // refused (under Mono the check itself fails, see the README) and saves nothing.
            string answer = Post("/Configure/Configure", new Dictionary<string, string> { { "WopiClientUrl", " " + host.OfficeUrl + " " }, { "UseInternalOption", "true" } }, out HttpStatusCode status);
            Assert.NotEqual(HttpStatusCode.OK, status);
            Assert.DoesNotContain("\"Success\":true", answer);
            Assert.False(File.Exists(Path.Combine(host.AppRoot, "App_Data/ConfigurationData.xml")));
        }

        [Fact]
        public void Logout_SignedIn_SendsTheBrowserToTheDirectorysSignOut()
        {
            HttpResponseMessage signedIn = Send(HttpMethod.Get, "/Home/Logout", null, new Dictionary<string, string> { { "Cookie", SignInCookie("admin") } });
            // Found is seen because redirects are not followed. The target is the directory's
            // sign-out, wa=wsignout1.0.
            Assert.Equal(HttpStatusCode.Found, signedIn.StatusCode);
            Assert.Contains("wa=wsignout1.0", signedIn.Headers.Location.ToString());

            // Without a sign-in cookie there is nothing to sign out of, so the page answers
            // directly.
            HttpResponseMessage signedOut = Send(HttpMethod.Get, "/Home/Logout");
            Assert.Equal(HttpStatusCode.OK, signedOut.StatusCode);
            Assert.Contains("signed out", Text(signedOut));
        }
    }
}
