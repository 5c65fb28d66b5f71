using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Common.Event;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.WebAccess.ClientLib;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>
    /// The add-ins' jobs on a repository they reach directly (the repository library, not Web
    /// Access): a new document's template and fields, and check-out then check-in.
    /// </summary>
    public class DirectConnectionJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly IOPConnector connector;
        /// <summary>
        /// Eight hex characters of a new GUID. xUnit builds a new instance for each test, so every
        /// test gets its own names on the server, which is shared by the whole class.
        /// </summary>
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string fieldName;
        private readonly string templateName;

        public DirectConnectionJobsTests(RepositoryServerProcess server)
        {
            templateName = server.CreateTemplate(unique, out fieldName);
            // Server name and port rather than a Web Access URL, so the connector reaches the
            // repository directly.
            connector = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port }));
            connector.Login("admin", "admin");
        }

        private CommonEntry NewDocument()
        {
            // AutoRename lets the create succeed even if an entry of this name is already in the
            // root.
            CommonEntry document = connector.CreateEntry(new CommonEntry { Name = "Lease" + unique, EntryType = CommonEntryType.Document, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.AutoRename);
            string file = Path.Combine(Path.GetTempPath(), unique + ".txt");
            File.WriteAllText(file, "first");
            connector.ImportEdoc(document.Id, new CommonElectFile { ElectFilePath = file, Extension = "txt" });
            return document;
        }

        /// <summary>The save dialog's metadata step: the template chosen for the new document and a value keyed in are written with it.</summary>
        [Fact]
        public void NewDocument_TemplateAndFieldChosenForIt_AreWritten()
        {
            CommonEntry document = NewDocument();
            // No mail message is involved here, so the message parser is null.
            OfficePluginMetadataService service = new OfficePluginMetadataService(connector, new CommonMetadataValue(), (IMessageParser)null);
            ObnevioTemplate template = service.GetAllTemplates().Single(t => t.Name == templateName);
            Dictionary<string, int> groups;
            List<string> required;
            // Fields are loaded before the template is handed to the service; Single below throws
            // unless the fixture's template has exactly one field.
            template.Fields = service.GetFullTemplateFields(template.Id, out groups, out required);
            service.EntryTemplateField.Template = template;
            template.Fields.Single().FieldValue = new object[] { "Jones" };

            // Goes through the same commit the save dialog raises, with the metadata built from
            // the template and tags the service holds.
            OfficePluginTaskProvider.MetadataCommitted(new CommitMetadataArgs { Connector = connector, EntryId = document.Id, Metadata = service.GetUpdatedMetadataValue(service.EntryTemplateField, service.EntryTags) });

            CommonMetadataValue read = connector.GetEntryMetadata(document.Id);
            Assert.Equal(templateName, read.TemplateName);
            Assert.Equal("Jones", read.FieldValues[fieldName][0]);
        }

        private readonly List<DocumentSaveType> textTypes = new List<DocumentSaveType> { new DocumentSaveType { Description = "Text", Extension = ".txt" } };

        /// <summary>A document saved into a folder, put under version control and checked out; answers its entry id.</summary>
        private int CheckedOutDocument(out AnsweringTaskProvider provider, out DocIdentity docId, out string document)
        {
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Office" + unique, EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            document = Path.Combine(Path.GetTempPath(), "Lease" + unique + ".txt");
            File.WriteAllText(document, "first");
            provider = new AnsweringTaskProvider { Connector = connector, Folder = folder, DocumentPath = document };
            docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, textTypes);
            // The folder is new, so its only entry is the saved document; the id is read before
            // the version step below.
            int id = connector.GetEntryListing(folder.Id, new string[0]).Single().Id;
            // Puts the saved document under version control, which the check-out below relies on.
            provider.SaveAsNewLFVersion(docId);

            Assert.True(provider.CanBeCheckedOut(docId));
            Assert.True(provider.CanMetadataBeModified(docId));
            provider.CheckOutOfficeDoc(docId, document);
            return id;
        }

        /// <summary>A saved document put under version control is checked out and checked in with its version comment.</summary>
        [Fact]
        public void SavedDocument_CheckedOutAndIn_KeepsTheVersionComment()
        {
            AnsweringTaskProvider provider;
            DocIdentity docId;
            string document;
            int id = CheckedOutDocument(out provider, out docId, out document);
            File.WriteAllText(document, "second");
            // The BeforeSaveToLF handler copies the file at DocumentPath, so the check-in carries
            // "second".
            provider.AfterSave(docId, document, textTypes);
            provider.CheckInOfficeDoc(docId, document, textTypes);

            Assert.False(connector.GetEntrySecurity(id).IsCheckOutByMe);
            // "edited" is the answering provider's comment for a version that is not the first.
            // Ordering by version number takes the latest version whatever order the history lists
            // them in.
            Assert.Equal("edited", connector.GetVersionHistory(id).Versions.OrderBy(v => v.VersionNumber).Last().Comment);
        }

        /// <summary>Undo Check Out, answered Yes, leaves the checked-out document no longer checked out.</summary>
        [Fact]
        public void CheckedOutDocument_CheckOutUndone_IsNoLongerCheckedOut()
        {
            AnsweringTaskProvider provider;
            DocIdentity docId;
            string document;
            int id = CheckedOutDocument(out provider, out docId, out document);
            // Precondition: the menu would offer Undo Check Out for this document.
            Assert.True(provider.CanCheckOutBeUndone(docId));

            provider.UndoCheckOutOfficeDoc(docId, document);

            Assert.False(connector.GetEntrySecurity(id).IsCheckOutByMe);
        }
    }
}
