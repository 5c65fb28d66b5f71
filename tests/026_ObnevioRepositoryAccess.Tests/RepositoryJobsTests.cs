/*
 * Starts one local RepositoryServer process under mono per test class through xUnit's class
 * fixture, then checks the library's entry, metadata, listing, file, version, lock, tag and link
 * jobs against it. The fixture finds two free loopback ports, waits for the server's first output
 * line, and deletes the server's data directory when disposed. Each RepositoryJobsTests instance
 * logs in its own admin session through the fixture and names what it creates with an
 * eight-character random suffix, so tests sharing one store don't collide. Most tests change
 * something through one info object and then read it back through a fresh one, to check what the
 * server actually stored. Where a document is changed, the tests lock it, change it, save and
 * unlock, in that order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    /// <summary>The repository server stand-in (stubs/RepositoryServer), started once for the jobs' tests on a free port and an empty store.</summary>
    public sealed class RepositoryServerProcess : IDisposable
    {
        /// <summary>
        /// Owned by the fixture: started in the constructor and killed in Dispose.
        /// </summary>
        private readonly Process process;
        /// <summary>
        /// A temporary path made unique by a Guid in "N" format (32 hex digits), passed to the
        /// server as -data and deleted recursively in Dispose.
        /// </summary>
        private readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "repository-test-" + Guid.NewGuid().ToString("N"));

        public RepositoryServerProcess()
        {
            // Binding to port 0 makes the OS choose an unused loopback port. The listener is
            // stopped at once so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // A second listener is made in the same way to get the LRNP port, which is passed to
            // the server as -lrnpport.
            probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            LrnpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Walks up from the test assembly's folder until the built server executable is found.
            // If it is never found, dir.Parent becomes null above the root and the next loop check
            // throws.
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(RepositoryServerProcess).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe")))
                dir = dir.Parent;
            // UseShellExecute must be false for RedirectStandardOutput to work. Both paths are
            // quoted because the temporary path may contain spaces.
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" -port {1} -data \"{2}\" -lrnpport {3}",
                Path.Combine(dir.FullName, "stubs/RepositoryServer/bin/Debug/RepositoryServer.exe"), Port, dataDirectory, LrnpPort))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // The stand-in says when it listens, then logs each request: the log is read and dropped.
            System.Threading.ManualResetEventSlim listening = new System.Threading.ManualResetEventSlim();
            // Any output line sets the event, so the first line counts as the ready signal. Later
            // log lines set it again with no effect.
            process.OutputDataReceived += (sender, e) => listening.Set();
            process.BeginOutputReadLine();
            // The result of Wait is ignored, so after 60 seconds without output the constructor
            // carries on and tests run against whatever is listening.
            listening.Wait(TimeSpan.FromSeconds(60));
        }

        public int Port { get; private set; }

        /// <summary>The port of the stand-in's LRNP change notifications.</summary>
        public int LrnpPort { get; private set; }

        /// <summary>Where the stand-in keeps its store (blobs under "blobs").</summary>
        public string DataDirectory
        {
            get { return dataDirectory; }
        }

        /// <summary>
        /// Returns a new admin session on each call, so every caller gets its own independent login
        /// to repository "REPO".
        /// </summary>
        public Session LogIn()
        {
            Session session = new Session();
            session.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + Port, "REPO"));
            return session;
        }

        /// <summary>
        /// The process is killed and waited for before its data directory is removed, so the
        /// directory is not deleted while the server is still running.
        /// </summary>
        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dataDirectory, true);
        }
    }

    /// <summary>
    /// The jobs of the library, each through its public API, against the server stand-in; then error
    /// paths (a refused password is SessionTests.LogIn_Refused_ThrowsAccessDenied).
    /// </summary>
    public class RepositoryJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly Session session;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own eight hex
        /// characters to add to the names it creates.
        /// </summary>
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The fixture is shared by all tests in the class, but the session is logged in again for
        /// each test instance.
        /// </summary>
        public RepositoryJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
            session = server.LogIn();
        }

        /// <summary>
        /// Creates folder "F"+suffix under the root and returns its info. Each test here calls it
        /// at most once, so the name is used only once per test.
        /// </summary>
        private FolderInfo NewFolder()
        {
            return Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "F" + unique, EntryNameOption.None, session), session);
        }

        /// <summary>
        /// The declared length is the UTF-8 byte count, not the string's character count. The two
        /// are equal for the ASCII texts used here.
        /// </summary>
        private static void WriteEdoc(DocumentInfo document, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            document.WriteEdoc("text/plain", data.Length, new MemoryStream(data));
        }

        [Fact]
        public void Session_LogsIn_SerializesAndLogsOut()
        {
            Assert.True(session.IsAuthenticated);
            Assert.Equal("admin", session.UserName);
            // Serializes the session with GetSerializedConnectionString(0) and rebuilds it. The
            // rebuilt session must have the same Id and be able to read the root folder.
            Session restored = Session.CreateFromSerializedLFConnectionString(session.GetSerializedConnectionString(0));
            Assert.Equal(session.Id, restored.Id);
            Assert.NotNull(Folder.GetRootFolder(restored));
            // Once logged out, this instance's session is no longer used by the test.
            session.LogOut();
            Assert.False(session.IsAuthenticated);
        }

        [Fact]
        public void Metadata_TemplateAndFieldValues_AreWrittenAndReadBack()
        {
            // The names carry the suffix because fields, like templates, live in the store shared
            // by every test of the fixture.
            FieldInfo amount = Field.Create(new FieldInfo(FieldType.Number) { Name = "Amount" + unique }, false, session);
            FieldInfo words = Field.Create(new FieldInfo(FieldType.String) { Name = "Words" + unique, Length = 20, IsMultiValue = true }, false, session);
            TemplateInfo template = new TemplateInfo { Name = "T" + unique };
            template.AddField(amount.Name);
            template.AddField(words.Name);
            template = Template.Create(template, false, session);
            // The template's fields must come back in the order AddField was called: Amount, then
            // Words.
            Assert.Equal(new[] { amount.Name, words.Name }, Template.GetInfo(template.Id, session).Fields.Select(f => f.Name));

            DocumentInfo document = Document.GetDocumentInfo(Document.Create(NewFolder(), "D", EntryNameOption.None, session), session);
            // The exclusive lock is taken before SetTemplate and Save and released only after
            // Save.
            document.Lock(LockType.Exclusive);
            FieldValueCollection values = new FieldValueCollection();
            values[amount.Name] = 12.5m;
            // A multi-value field is set with an object array, and the array is compared element
            // by element after the read-back.
            values[words.Name] = new object[] { "a", "b" };
            document.SetTemplate(template.Name, values);
            document.Save();
            document.Unlock();

            DocumentInfo read = Document.GetDocumentInfo(document.Id, session);
            Assert.Equal(template.Name, read.TemplateName);
            FieldValueCollection readValues = read.GetFieldValues();
            // Converted rather than cast, so the check does not depend on which numeric type the
            // collection returns.
            Assert.Equal(12.5m, Convert.ToDecimal(readValues[amount.Name]));
            Assert.Equal(new object[] { "a", "b" }, (object[])readValues[words.Name]);
        }

        [Fact]
        public void FieldValues_AddedAgainUnderTheSameName_TakeTheNewValueAndFlag()
        {
            // Names are matched without regard to case: "CLIENT" replaces the value stored under
            // "Client". This leaves one item whose value is "Globex" and whose independent flag
            // comes from the last Add, which is false.
            FieldValueCollection values = new FieldValueCollection();
            values.Add("Client", "Acme");
            values.Add("CLIENT", "Globex", false);
            Assert.Equal(1, values.Count);
            Assert.Equal("Globex", values["Client"]);
            Assert.False(values.IsIndependent("Client"));
        }

        [Fact]
        public void FolderListing_HasTheAskedColumnsAndFieldValues_Sorted()
        {
            FieldInfo amount = Field.Create(new FieldInfo(FieldType.Number) { Name = "Sum" + unique }, false, session);
            TemplateInfo template = new TemplateInfo { Name = "L" + unique };
            template.AddField(amount.Name);
            Template.Create(template, false, session);
            FolderInfo folder = NewFolder();
            DocumentInfo document = Document.GetDocumentInfo(Document.Create(folder, "B doc", EntryNameOption.None, session), session);
            document.Lock(LockType.Exclusive);
            FieldValueCollection values = new FieldValueCollection();
            values[amount.Name] = 7m;
            document.SetTemplate(template.Name, values);
            document.Save();
            document.Unlock();
            // The folder now holds "B doc", which has Sum 7, and the subfolder "A sub".
            Folder.Create(folder, "A sub", EntryNameOption.None, session);

            EntryListingSettings settings = new EntryListingSettings();
            settings.AddColumn(SystemColumn.Name);
            settings.AddColumn(amount.Name);
            // With a descending sort on the name, row 1 is "B doc" and row 2 is "A sub". Rows are
            // numbered from 1, and the number 7m is returned as the string "7".
            settings.SetSortColumn(SystemColumn.Name, SortDirection.Descending);
            using (FolderListing listing = folder.OpenFolderListing(settings))
            {
                Assert.Equal(2, listing.RowCount);
                Assert.Equal("B doc", listing.GetDatumAsString(1, SystemColumn.Name));
                Assert.Equal("7", listing.GetDatumAsString(1, amount.Name));
                Assert.Equal("A sub", listing.GetDatumAsString(2, SystemColumn.Name));
            }
        }

        [Fact]
        public void ForwardOnlyListing_GivesTheAskedRowsInTurn()
        {
            FolderInfo folder = NewFolder();
            foreach (string name in new[] { "A", "B", "C", "D", "E" })
                Document.Create(folder, name, EntryNameOption.None, session);
            // A forward-only cursor, so the rows are requested in increasing order: 1–2, then 3–4.
            EntryListingSettings settings = new EntryListingSettings { CursorType = ListingCursorType.ForwardOnly };
            settings.AddColumn(SystemColumn.Name);
            settings.SetSortColumn(SystemColumn.Name, SortDirection.Ascending);
            using (FolderListing listing = folder.OpenFolderListing(settings, 2))
            {
                // GetRowsData(start, count): (1, 2) gives A and B, and (3, 2) gives C and D. E is
                // never read.
                Assert.Equal(new[] { "A", "B" }, listing.GetRowsData(1, 2).Select(r => r.GetDatumAsString(SystemColumn.Name)));
                Assert.Equal(new[] { "C", "D" }, listing.GetRowsData(3, 2).Select(r => r.GetDatumAsString(SystemColumn.Name)));
            }
        }

        [Fact]
        public void Entries_AreCreatedRenamedMovedCopiedAndDeleted()
        {
            FolderInfo folder = NewFolder();
            int id = Document.Create(folder, "Doc", EntryNameOption.None, session);
            // The shortcut is made from the document's entry info, and its TargetId must be the
            // document's id.
            int shortcut = Shortcut.Create(folder, "Link", Entry.GetEntryInfo(id, session), EntryNameOption.None, session);
            Assert.Equal(id, Shortcut.GetShortcutInfo(shortcut, session).TargetId);

            Entry.GetEntryInfo(id, session).RenameTo("Renamed");
            // Paths join names with a backslash, so after the rename the path is the folder path
            // followed by "\Renamed".
            Assert.Equal(folder.Path + "\\Renamed", Entry.GetEntryInfo(id, session).Path);
            FolderInfo sub = Folder.GetFolderInfo(Folder.Create(folder, "Sub", EntryNameOption.None, session), session);
            Entry.GetEntryInfo(id, session).MoveTo(sub, EntryNameOption.None);
            Assert.Equal(sub.Path + "\\Renamed", Entry.GetEntryInfo(id, session).Path);

            // CopyTo takes a full target path and returns the copy's new id, which must differ
            // from the original's.
            int copy = Entry.GetEntryInfo(id, session).CopyTo(folder.Path + "\\Copy");
            Assert.NotEqual(id, copy);
            Assert.Equal(folder.Path + "\\Copy", Entry.GetEntryInfo(copy, session).Path);

            EntryInfo entry = Entry.GetEntryInfo(copy, session);
            // Delete only marks the entry and Save carries the deletion out. Afterwards
            // TryGetEntryInfo returns null instead of throwing.
            entry.Delete();
            entry.Save();
            Assert.Null(Entry.TryGetEntryInfo(copy, session));
        }

        [Fact]
        public void Document_ElectronicFileAndPages_AreWrittenAndReadBack()
        {
            int id = Document.Create(NewFolder(), "Doc", EntryNameOption.None, session);
            WriteEdoc(Document.GetDocumentInfo(id, session), "file content");
            string type;
            using (Stream stream = Document.GetDocumentInfo(id, session).ReadEdoc(out type))
                Assert.Equal("file content", new StreamReader(stream).ReadToEnd());
            Assert.Equal("text/plain", type);

            PageInfo page = Document.GetDocumentInfo(id, session).AppendPage();
            // Disposing the writer at the end of the using block ends the text write before the
            // pages are read back.
            using (TextWriter writer = page.WriteTextPagePart())
                writer.Write("page text");
            // The reader works like a data reader: one Read gives page 1 with an id and text, and
            // the next Read returns false.
            using (PageInfoReader pages = Document.GetDocumentInfo(id, session).GetPageInfos())
            {
                Assert.True(pages.Read());
                Assert.Equal(1, pages.Item.PageNumber);
                Assert.True(pages.Item.PageId > 0 && pages.Item.HasText);
                Assert.False(pages.Read());
            }
            using (StreamReader text = Document.ReadTextPagePart(id, 1, session))
                Assert.Equal("page text", text.ReadToEnd());
        }

        [Fact]
        public void ElectronicFile_ReadFromAnOffsetToTheEnd_GivesTheTail()
        {
            int id = Document.Create(NewFolder(), "Ranged", EntryNameOption.None, session);
            WriteEdoc(Document.GetDocumentInfo(id, session), "0123456789");
            string contentType;
            // A StreamRange of (6, 0) on "0123456789" returns from offset 6 to the end: "6789".
            using (StreamReader reader = new StreamReader(Document.ReadEdocRange(id, new StreamRange(6, 0), out contentType, session)))
                Assert.Equal("6789", reader.ReadToEnd());
        }

        [Fact]
        public void Versions_CheckOutAndIn_AddToTheHistory()
        {
            int id = Document.Create(NewFolder(), "Doc", EntryNameOption.None, session);
            WriteEdoc(Document.GetDocumentInfo(id, session), "one");
            // Version control is turned on after the first write, so that 3-byte content "one"
            // becomes the first version.
            Document.GetDocumentInfo(id, session).PutUnderVersionControl();
            DocumentInfo document = Document.GetDocumentInfo(id, session);
            document.CheckOut();
            WriteEdoc(document, "second");
            document.CheckIn();
            VersionHistory history = Document.GetDocumentInfo(id, session).GetVersionHistory();
            Assert.Equal(2, history.Count);
            // The history lists the sizes in order: 3 bytes for "one", then 6 for "second".
            Assert.Equal(new long[] { 3, 6 }, new[] { history[0].ElecDocumentSize, history[1].ElecDocumentSize });
        }

        [Fact]
        public void PersistentLock_IsReadBackAndReleased()
        {
            int id = Document.Create(NewFolder(), "Doc", EntryNameOption.None, session);
            PersistentLock persistentLock = Document.GetDocumentInfo(id, session).LockPersistently("review");
            Assert.Equal("review", Document.GetPersistentLock(id, session).Comment);
            // The token returned by LockPersistently is what releases the lock. Afterwards the
            // document has no persistent locks.
            Entry.Unlock(id, persistentLock.LockToken, session);
            Assert.Empty(Document.GetPersistentLocks(id, session));
        }

        [Fact]
        public void TagsAndLinks_AreAssignedAndListed()
        {
            FolderInfo folder = NewFolder();
            int id = Document.Create(folder, "Doc", EntryNameOption.None, session);
            int other = Document.Create(folder, "Other", EntryNameOption.None, session);
            TagInfo tag = Tag.Create(new TagInfo { Name = "Tag" + unique }, false, session);
            Entry.GetEntryInfo(id, session).AssignTag(tag, "why");
            // Single() makes the test fail if the document has any tag other than the one just
            // assigned, with its comment "why".
            IEntryTag assigned = Entry.GetAssignedTags(id, session).Single();
            Assert.Equal(tag.Id, assigned.TagId);
            Assert.Equal("why", assigned.Comment);

            EntryLinkTypeInfo linkType = EntryLinkType.Create(new EntryLinkTypeInfo { SourceLabel = "from" + unique, TargetLabel = "to" + unique }, false, session);
            EntryLink.Create(Entry.GetEntryInfo(id, session), Entry.GetEntryInfo(other, session), linkType.Id, "note", session);
            // Links are read from the source document with true as the second argument, and the
            // only link must point to "Other" with the type just created.
            EntryLinkInfo link = EntryLink.GetEntryLinks(id, true, session).Cast<EntryLinkInfo>().Single();
            Assert.Equal(folder.Path + "\\Other", link.TargetPath);
            Assert.Equal(linkType.Id, link.EntryLinkTypeId);
        }

        [Fact]
        public void Entry_WithoutOwner_TakesTheOwnerSet()
        {
            // The root folder is reported with no owner SID.
            AccountInfo clerk = Account.Create(new UserInfo { Name = "owner" + unique, Password = "pw" }, false, session);
            // Changes the owner of the root folder in the store shared by the fixture. No other
            // test here reads that owner.
            FolderInfo root = Folder.GetRootFolder(session);
            root.OwnerSid = clerk.LFSid.ToSid();
            root.Save();
            Assert.Equal(clerk.LFSid.Value, Folder.GetRootFolder(session).OwnerSid.Value);
        }

        [Fact]
        public void OwnerSet_KeepsThroughARefreshThatKeepsChanges_AndIsSaved()
        {
            AccountInfo clerk = Account.Create(new UserInfo { Name = "keeper" + unique, Password = "pw" }, false, session);
            FolderInfo folder = NewFolder();
            folder.OwnerSid = clerk.LFSid.ToSid();
            // Refresh(true) must keep the owner that was set locally. Save then stores it, and a
            // fresh read returns it.
            folder.Refresh(true);
            Assert.Equal(clerk.LFSid.Value, folder.OwnerSid.Value);
            folder.Save();
            Assert.Equal(clerk.LFSid.Value, Folder.GetFolderInfo(folder.Id, session).OwnerSid.Value);
        }

        [Fact]
        public void LockedEntry_IsRefusedToAnotherSession_UntilUnlocked()
        {
            int id = Document.Create(NewFolder(), "Doc", EntryNameOption.None, session);
            DocumentInfo document = Document.GetDocumentInfo(id, session);
            document.Lock(LockType.Exclusive);
            // A second admin session. The exclusive lock is held by the first session, so the
            // second session's Save is refused.
            Session other = server.LogIn();
            EntryInfo theirs = Entry.GetEntryInfo(id, other);
            theirs.Comment = "theirs";
            Assert.Throws<LockedObjectException>(() => theirs.Save());
            document.Unlock();
            // The info is fetched again after Unlock before the change is repeated, and this time
            // the Save goes through.
            theirs = Entry.GetEntryInfo(id, other);
            theirs.Comment = "theirs";
            theirs.Save();
            Assert.Equal("theirs", Entry.GetEntryInfo(id, session).Comment);
        }

        [Fact]
        public void MissingEntry_IsNotFound()
        {
            // A lookup by id or by path that does not exist throws ObjectNotFoundException, unlike
            // TryGetEntryInfo, which returns null.
            Assert.Throws<ObjectNotFoundException>(() => Entry.GetEntryInfo(int.MaxValue - 1, session));
            Assert.Throws<ObjectNotFoundException>(() => Entry.GetEntryInfo("\\no such entry " + unique, session));
        }
    }
}
