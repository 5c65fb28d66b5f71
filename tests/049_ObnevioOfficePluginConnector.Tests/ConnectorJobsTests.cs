/*
 * Runs one fixed sequence of repository jobs through two connectors that
 * App.Instance.CreateConnector makes from a RepositoryAdapter: one given ServerName and Port, the
 * other given a WebAccess service URL on the same test server. RunJobs logs in, creates a folder
 * and a document under it, imports a file, writes template metadata, then puts the document under
 * version control, checks it out and in, and locks and unlocks it, checking each step through the
 * connector's own reads before logging out. The class fixture is shared by every test here and
 * supplies the port and a template. Two more tests check the page count after text extraction from
 * an unsupported file, and that a refused WebAccess password leaves the connector signed out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace Obnevio.OfficePlugin.Connector.Tests
{
    /// <summary>
    /// The connector jobs through IOPConnector, as the add-ins get it from App.CreateConnector:
    /// log in, browse, create a document with an electronic file, template and field, check out and in.
    /// </summary>
    public class ConnectorJobsTests : IClassFixture<RepositoryServerProcess>
    {
        /// <summary>
        /// The running server shared by all tests of this class through IClassFixture; its Port
        /// goes into every adapter.
        /// </summary>
        private readonly RepositoryServerProcess server;
        /// <summary>
        /// The first 8 of the 32 hex digits of a new GUID, so the names and temp files of each test
        /// instance stay apart.
        /// </summary>
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ConnectorJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        /// <summary>
        /// Each call depends on the one before it: nothing runs before Login, the document needs
        /// the folder's entry, and Checkout needs PutUnderVersionControl.
        /// </summary>
        private void RunJobs(IOPConnector connector)
        {
            string fieldName;
            // Also hands back, through fieldName, the field that the metadata below fills.
            string templateName = server.CreateTemplate(unique, out fieldName);
            connector.Login("admin", "admin");
            Assert.True(connector.IsConnectionAvailable());

            // The parent is given only by the path \\; the listing of entry 1 must then hold the
            // new folder, so the test relies on entry 1 being that parent.
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Office" + unique, EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            Assert.Contains(connector.GetEntryListing(1, new string[0]), item => item.Id == folder.Id && item.IsFolder);

            CommonEntry document = connector.CreateEntry(new CommonEntry { Name = "Letter", EntryType = CommonEntryType.Document, Parent = folder }, CommonCreateEntryOptions.None);
            string file = Path.Combine(Path.GetTempPath(), unique + ".txt");
            File.WriteAllText(file, "first");
            // The Extension given here is what the listing below must report for the document.
            connector.ImportEdoc(document.Id, new CommonElectFile { ElectFilePath = file, Extension = "txt" });
            CommonMetadataValue metadata = new CommonMetadataValue { TemplateName = templateName, EmptyTemplate = false };
            metadata.FieldValues = new Dictionary<string, object[]> { { fieldName, new object[] { "Smith" } } };
            // Both flags are set so that the template and the field value are written in one call.
            metadata.Options = CommonMetadataOptions.Template | CommonMetadataOptions.Field;
            connector.SetEntryMetadata(document.Id, metadata);

            CommonMetadataValue read = connector.GetEntryMetadata(document.Id);
            Assert.Equal(templateName, read.TemplateName);
            Assert.Equal("Smith", read.FieldValues[fieldName][0]);
            Assert.Contains(connector.GetEntryListing(folder.Id, new string[0]), item => item.Id == document.Id && !item.IsFolder && item.Extension == "txt");

            connector.PutUnderVersionControl(document.Id, new CommonNewVersionOptions { Comment = "created" });
            connector.Checkout(document.Id);
            Assert.True(connector.GetEntrySecurity(document.Id).IsCheckOutByMe);
            // The same temp file is rewritten and imported again while checked out, so the export
            // after Checkin must read "second", not "first".
            File.WriteAllText(file, "second");
            connector.ImportEdoc(document.Id, new CommonElectFile { ElectFilePath = file, Extension = "txt" });
            connector.Checkin(document.Id, new CommonNewVersionOptions { Comment = "edited" });
            Assert.False(connector.GetEntrySecurity(document.Id).IsCheckOutByMe);
            string exported = Path.Combine(Path.GetTempPath(), unique + "-out.txt");
            connector.ExportEdoc(document.Id, exported);
            Assert.Equal("second", File.ReadAllText(exported));
            // At least two versions: one from PutUnderVersionControl with "created" and one from
            // Checkin with "edited".
            Assert.True(connector.GetVersionHistory(document.Id).Versions.Count >= 2);
            connector.PersistentLock(document.Id, "reviewing");
            Assert.True(connector.GetEntrySecurity(document.Id).IsPlockByMe);
            connector.PersistentUnlock(document.Id, false);
            Assert.False(connector.GetEntrySecurity(document.Id).IsPlocked);
            // Logs out last, after the lock has been released.
            connector.LogOut();
        }

        [Fact]
        public void DirectConnector_LogsInBrowsesCreatesWithMetadataAndChecksOutAndIn()
        {
            IOPConnector connector = App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port });
            RunJobs(connector);
        }

        [Fact]
        public void DirectConnector_TextExtractionFromAnUnsupportedFile_KeepsThePages()
        {
            // Same direct kind of connector as in RunJobs, made from ServerName and Port.
            IOPConnector connector = App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port });
            connector.Login("admin", "admin");
            CommonEntry document = connector.CreateEntry(new CommonEntry { Name = "Text" + unique, EntryType = CommonEntryType.Document, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            string text = Path.Combine(Path.GetTempPath(), unique + ".txt");
            File.WriteAllText(text, "page text");
            connector.ImportDocument(document.Id, ImportFileType.IMPORT_FILE_TYPE_TXT, text);
            // The source has the extension .xyz, which the test name calls unsupported; the call
            // must leave the single page imported from the text file.
            connector.TextEtraction(document.Id, Path.Combine(Path.GetTempPath(), unique + ".xyz"), Path.Combine(Path.GetTempPath(), unique + "-none.txt"));
            connector.LogOut();

            // A separate client session reads the page count, so the check does not go through the
            // connector under test.
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO"));
            using (DocumentInfo info = Document.GetDocumentInfo(document.Id, session))
                Assert.Equal(1, info.PageCount);
            session.LogOut();
        }

        [Fact]
        public void WebAccessConnector_LogsInBrowsesCreatesWithMetadataAndChecksOutAndIn()
        {
            IOPConnector connector = App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", WAURL = "http://127.0.0.1:" + server.Port + "/WebAccess/OfficeIntegrationService.asmx" });
            RunJobs(connector);
        }

        [Fact]
        public void WebAccessConnector_RefusedPassword_ThrowsAndStaysLoggedOut()
        {
            IOPConnector connector = App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", WAURL = "http://127.0.0.1:" + server.Port + "/WebAccess/OfficeIntegrationService.asmx" });
            // ThrowsAny also passes when a type derived from ObnevioRepositoryException is thrown.
            Assert.ThrowsAny<ObnevioRepositoryException>(() => connector.Login("admin", "wrong"));
            Assert.False(connector.Authenticated);
        }
    }
}
