using System;
using System.IO;
using System.Linq;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Connector.Tests;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>An e-mail's attachment as the Outlook add-in's parser gives it: a file taken out of the message.</summary>
    public sealed class FileAttachment : IAttachmentParser
    {
        /// <summary>
        /// The path is that of a file already on disk; nothing is extracted from a message.
        /// </summary>
        public FileAttachment(string path)
        {
            StorePath = path;
        }

        /// <summary>
        /// For "Invoice1a2b3c4d.txt": Name is "Invoice1a2b3c4d" and Extension is ".txt", with its
        /// dot.
        /// </summary>
        public string Name { get { return Path.GetFileNameWithoutExtension(StorePath); } }
        public string Extension { get { return Path.GetExtension(StorePath); } }
        public string StorePath { get; private set; }
        /// <summary>
        /// A plain file, never an embedded message, so there is no parser for one.
        /// </summary>
        public bool EmbeddedMSG { get { return false; } }
        public bool CanBeDeleted { get { return true; } }
        public bool CanBeSeparated { get { return true; } }
        public IMessageParser EmbeddedMSGParser { get { return null; } }
        public void Dispose() { }
    }

    public class OutlookImportJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        public OutlookImportJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        [Fact]
        public void SaveAttachmentToRepository_CreatesADocumentWithTheFileInTheFolder()
        {
            IOPConnector connector = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", ServerName = "127.0.0.1", Port = server.Port }));
            connector.Login("admin", "admin");
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Mail" + unique, EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            string file = Path.Combine(Path.GetTempPath(), "Invoice" + unique + ".txt");
            File.WriteAllText(file, "total 12");
            // Imported silently: the metadata and name-conflict choices apply to all items.
            ImporterParam param = new ImporterParam { Connector = connector, ParentEntryPath = folder.Path, TypeFilter = "doc,docx", MetadataApplyAll = true, NameConflictApplyAll = true };

            // The trailing arguments are not needed for a plain file attachment and are passed as
            // null.
            ImporterParam result = new OutlookPluginTaskProvider().SaveAttachmentToLF(param, new FileAttachment(file), null, null, null);

            Assert.Null(result.Error);
            Assert.False(result.Cancelled);
            // The folder is new for this test, so it holds only the imported document.
            CommonEntryItem imported = connector.GetEntryListing(folder.Id, new string[0]).Single(item => !item.IsFolder);
            // The display name drops the extension, as the attachment's Name does.
            Assert.Equal("Invoice" + unique, imported.DisplayName);
            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            connector.ExportEdoc(imported.Id, exported);
            Assert.Equal("total 12", File.ReadAllText(exported));
        }
    }
}
