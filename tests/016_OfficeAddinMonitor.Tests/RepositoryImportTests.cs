using System.IO;
using System.Net;
using System.Text;
using Obnevio.OfficePlugin.Connector.Tests;
using Xunit;

namespace OfficeAddinMonitor.Tests
{
    /// <summary>Imports through the monitor into the repository server stand-in, with its import tokens.</summary>
    public class RepositoryImportTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly string session;

        /// <summary>
        /// Logs in as admin once per test. The session comes back in the X-LF-Session response
        /// header, and Client() sends it with every later request.
        /// </summary>
        public RepositoryImportTests(RepositoryServerProcess server)
        {
            this.server = server;
            using (var client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml";
                client.UploadString(Url("/lf/+LF/sess"), "<login><username>admin</username><password>admin</password></login>");
                session = client.ResponseHeaders["X-LF-Session"];
            }
        }

        private string Url(string path)
        {
            return "http://127.0.0.1:" + server.Port + path;
        }

        /// <summary>A client on the session, as the web client asks.</summary>
        private WebClient Client()
        {
            var client = new WebClient();
            client.Headers["X-LF-Session"] = session;
            return client;
        }

        /// <summary>
        /// ASCII keeps the file's bytes equal to the strings that the downloads are compared with.
        /// </summary>
        private static string TempFile(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content, Encoding.ASCII);
            return file;
        }

        [Fact]
        public void QueuedMailAndTextFile_AreUploadedWithTheImportToken_AndStandAsDocumentsInItsFolder()
        {
            string token;
            using (var client = Client())
            {
                // MKCOL with this header creates the folder Imports. The import token is asked for
                // that folder's id, which comes from the X-LF-ID response header.
                client.Headers["X-LF-CreateEntry"] = "folder";
                client.UploadString(Url("/lf/Imports"), "MKCOL", "");
                token = client.UploadString(Url("/lf/+LF/importtoken?tocid=" + client.ResponseHeaders["X-LF-ID"]), "");
            }
            string mail = TempFile("Subject: offer\r\n\r\nThe offer attached.\r\n");
            string note = TempFile("call back on Monday");

            var status = StartImportTests.Import(Url("/WebAccess/"), "REPO", token, new[] { mail, note }, new[] { "Offer.msg", "note.txt" });

            Assert.True((bool)status.Element("finished"));
            Assert.Null(status.Element("error"));
            using (var client = Client())
            {
                // The documents are named without their extensions: Offer.msg is stored as Offer.
                Assert.Equal("Subject: offer\r\n\r\nThe offer attached.\r\n", client.DownloadString(Url("/lf/Imports/Offer")));
                Assert.Equal("call back on Monday", client.DownloadString(Url("/lf/Imports/note")));
            }
            // The monitor deletes the queued files once they have been uploaded.
            Assert.False(File.Exists(mail) || File.Exists(note));
        }

        [Fact]
        public void AWrongImportToken_EndsTheImportWithTheServicesError_MakesNoDocument_AndStillDeletesTheFile()
        {
            string file = TempFile("never stored");

            // A token that the server never issued.
            var status = StartImportTests.Import(Url("/WebAccess/"), "REPO", "0123456789abcdef", new[] { file }, new[] { "lost.txt" });

            Assert.True((bool)status.Element("finished"));
            Assert.Equal("The import token is not valid or the import was cancelled.", (string)status.Element("error"));
            // No document was made, so the download answers 404 and WebClient throws.
            var missing = Assert.Throws<WebException>(() => Client().DownloadString(Url("/lf/lost")));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
            Assert.False(File.Exists(file));
        }
    }
}
