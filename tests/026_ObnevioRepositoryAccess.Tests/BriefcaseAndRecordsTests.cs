using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    /// <summary>Briefcases and records management through the library's public API against the server stand-in.</summary>
    public class BriefcaseAndRecordsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly Session session;
        private readonly FolderInfo folder;

        public BriefcaseAndRecordsTests(RepositoryServerProcess server)
        {
            session = server.LogIn();
            folder = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "B" + System.Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
        }

        private int DocumentWithFile(string name, string text)
        {
            int id = Document.Create(folder, name, EntryNameOption.None, session);
            byte[] data = Encoding.UTF8.GetBytes(text);
            Document.GetDocumentInfo(id, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            return id;
        }

        private byte[] ExportFolder(System.Action<BriefcaseExporter> options = null)
        {
            using (BriefcaseExporter exporter = new BriefcaseExporter(session))
            {
                exporter.AddEntry(folder.Id, BriefcaseSourceOptions.IncludeSubfolders);
                if (options != null)
                    options(exporter);
                MemoryStream output = new MemoryStream();
                using (Stream stream = exporter.Export())
                    stream.CopyTo(output);
                return output.ToArray();
            }
        }

        private FolderInfo ImportInto(byte[] briefcase, string password = null)
        {
            FolderInfo target;
            Assert.Null(TryImport(briefcase, password, out target));
            return target;
        }

        private System.Exception TryImport(byte[] briefcase, string password, out FolderInfo target)
        {
            target = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "I" + System.Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
            using (BriefcaseImporter importer = new BriefcaseImporter(session) { DestinationFolder = target, BriefcaseName = "test.lfb", Password = password })
            {
                importer.Import(new MemoryStream(briefcase));
                return importer.GetLastException();
            }
        }

        private string ReadBack(FolderInfo target, string name)
        {
            string contentType;
            using (Stream stream = Document.GetDocumentInfo(Entry.GetEntryInfo(target.Path + "\\" + folder.Name + "\\" + name, session).Id, session).ReadEdoc(out contentType))
                return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void Briefcase_ExportedThenImported_BringsTheDocumentsAndTheirFieldValues()
        {
            FieldInfo field = Field.Create(new FieldInfo(FieldType.String) { Name = "Client " + folder.Id, Length = 40 }, false, session);
            int id = DocumentWithFile("Contract", "contract text");
            DocumentInfo document = Document.GetDocumentInfo(id, session);
            FieldValueCollection values = new FieldValueCollection();
            values[field.Name] = "Acme";
            document.SetFieldValues(values);
            document.Save();

            FolderInfo target = ImportInto(ExportFolder());

            Assert.Equal("contract text", ReadBack(target, "Contract"));
            DocumentInfo imported = (DocumentInfo)Entry.GetEntryInfo(target.Path + "\\" + folder.Name + "\\Contract", session);
            Assert.Equal("Acme", imported.GetFieldValues()[field.Name]);
        }

        [Fact]
        public void EncryptedSignedBriefcase_ImportsWithItsPassword_AndIsRefusedWithAnother()
        {
            DocumentWithFile("Secret", "sealed text");
            byte[] briefcase = ExportFolder(e => { e.AddPassword("open sesame"); e.PrepareForClientSignature = true; });
            Assert.Equal(0x42464C5E, System.BitConverter.ToInt32(briefcase, 0));

            Assert.Equal("sealed text", ReadBack(ImportInto(briefcase, "open sesame"), "Secret"));
            FolderInfo refusedTarget;
            ObnevioRepositoryException refused = Assert.IsType<ObnevioRepositoryException>(TryImport(briefcase, "wrong", out refusedTarget));
            Assert.Equal(9402, refused.ErrorCode);
            Assert.Null(Entry.TryGetEntryInfo(refusedTarget.Path + "\\" + folder.Name, session));
        }
    }
}
