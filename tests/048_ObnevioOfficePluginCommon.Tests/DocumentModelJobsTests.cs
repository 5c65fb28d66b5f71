using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Connector.Tests;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>
    /// The document model's jobs on a repository document opened through Web Access: metadata
    /// committed from the metadata dialog, and check-out then check-in as a new version.
    /// </summary>
    public class DocumentModelJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly IOPConnector connector;
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string fieldName;
        private readonly string templateName;

        public DocumentModelJobsTests(RepositoryServerProcess server)
        {
            templateName = server.CreateTemplate(unique, out fieldName);
            // Connects through the Web Access service on the fixture's port instead of reaching
            // the repository directly.
            connector = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", WAURL = "http://127.0.0.1:" + server.Port + "/WebAccess/OfficeIntegrationService.asmx" }));
            connector.Login("admin", "admin");
        }

        private CommonEntry NewDocument(string text)
        {
            CommonEntry document = connector.CreateEntry(new CommonEntry { Name = "Memo" + unique, EntryType = CommonEntryType.Document, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.AutoRename);
            string file = Path.Combine(Path.GetTempPath(), unique + ".txt");
            File.WriteAllText(file, text);
            connector.ImportEdoc(document.Id, new CommonElectFile { ElectFilePath = file, Extension = "txt" });
            return document;
        }

        [Fact]
        public void CommitMetadata_WritesTemplateAndFieldsToTheEntry()
        {
            CommonEntry document = NewDocument("draft");
            // The artifact starts from an offline one; the false matches the other tests and is
            // not examined here.
            OPArtifact artifact = OPArtifact.Create(connector, document.Id, OPArtifact.CreateOfflineArtifact(), false);
            // The options pick which parts get written: template and fields, nothing else.
            CommonMetadataValue value = new CommonMetadataValue { TemplateName = templateName, EmptyTemplate = false, Options = CommonMetadataOptions.Template | CommonMetadataOptions.Fields };
            value.FieldValues = new Dictionary<string, object[]> { { fieldName, new object[] { "Smith" } } };

            artifact.CommitMetadata(value);

            CommonMetadataValue read = connector.GetEntryMetadata(document.Id);
            Assert.Equal(templateName, read.TemplateName);
            Assert.Equal("Smith", read.FieldValues[fieldName][0]);
        }

        [Fact]
        public void CheckOutThenCheckInAndClose_LeavesANewVersionAndNoLock()
        {
            CommonEntry document = NewDocument("first");
            // The document must be under version control before it can be checked out.
            connector.PutUnderVersionControl(document.Id, new CommonNewVersionOptions());
            OPArtifact artifact = OPArtifact.Create(connector, document.Id, OPArtifact.CreateOfflineArtifact(), false);
            string local = Path.Combine(Path.GetTempPath(), unique + "-local.txt");
            File.WriteAllText(local, "first");

            // The callback stands in for the check-out dialog; returning true accepts it. CheckOut
            // returns the artifact to use from then on, so it replaces the old one.
            artifact = artifact.CheckOut(args => { args.LocalFullPath = local; args.Comment = "editing"; return true; });
            Assert.True(connector.GetEntrySecurity(document.Id).IsCheckOutByMe);
            // Counted after check-out, so the +1 below counts only what check-in adds.
            int versions = connector.GetVersionHistory(document.Id).Versions.Count;

            // Checked in and closed: the document is not locked again for further editing.
            artifact = artifact.CheckIn(args => { args.CloseDocument = true; return true; });

            CommonEntrySecurity security = connector.GetEntrySecurity(document.Id);
            Assert.False(security.IsCheckOutByMe);
            Assert.False(security.IsPlocked);
            Assert.Equal(versions + 1, connector.GetVersionHistory(document.Id).Versions.Count);
        }

        [Fact]
        public void FieldValuesWithRowNumbers_UnnumberedValueGoesAfterTheHighestRow()
        {
            // Row numbers go with the values at the same index; 0 is unnumbered. Here "a" is row 1
            // and "b" row 2. "c" has no number, so it follows the highest row, 2, giving a, b, c.
            var store = new Obnevio.OfficePlugin.Common.ComponentModel.FieldValueStore(
                new Dictionary<string, object[]> { { fieldName, new object[] { "b", "a", "c" } } },
                new Dictionary<string, int[]> { { fieldName, new[] { 2, 1, 0 } } });

            Assert.Equal(new object[] { "a", "b", "c" }, store[fieldName]);
        }

        [Fact]
        public void TempLockRemovedThenTakenAgain_LocksTheEntryAgain()
        {
            CommonEntry document = NewDocument("text");
            // Locked before the wrapper is made, so the security it is given already shows the
            // lock.
            connector.Lock(document.Id);
            OperationWrapper wrapper = new OperationWrapper(connector, document.Id, connector.GetEntrySecurity(document.Id));

            wrapper.RemoveTempLock();
            wrapper.AddTempLock();

            Assert.True(connector.GetEntrySecurity(document.Id).IsLockedByMe);
        }

        [Fact]
        public void PersistentLockTakenThenRemoved_ReleasesTheLock()
        {
            CommonEntry document = NewDocument("text");
            OperationWrapper wrapper = new OperationWrapper(connector, document.Id, connector.GetEntrySecurity(document.Id));

            wrapper.AddPersistentLock("editing");
            wrapper.RemovePLock(true);

            Assert.False(connector.GetEntrySecurity(document.Id).IsPlocked);
        }

        [Fact]
        public void CheckOutUndoneThenCheckedOutAgain_IsCheckedOut()
        {
            CommonEntry document = NewDocument("text");
            connector.PutUnderVersionControl(document.Id, new CommonNewVersionOptions());
            // Security is read after version control is set, so the wrapper sees a document that
            // can be checked out.
            OperationWrapper wrapper = new OperationWrapper(connector, document.Id, connector.GetEntrySecurity(document.Id));

            wrapper.Checkout();
            wrapper.UndoCheckout();
            wrapper.Checkout();

            Assert.True(connector.GetEntrySecurity(document.Id).IsCheckOutByMe);
        }
    }
}
