/*
 * Checks the library's service jobs (search, access rules, accounts, annotations, volumes, SQL and
 * LINQ queries, recycle bin, user areas, uploads, audit log, stamps and records) against the same
 * server fixture. Each test instance logs in as admin and creates its own folder "S"+suffix under
 * the root, and the tests create their documents there. Hits limits every search to that folder
 * with LookIn, so documents made by other tests in the shared store never show up. Several tests
 * create more accounts and log in as them to check what the server lets each account see or do.
 * Names are made unique with the folder id, a document id or a fresh Guid.
 */
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    /// <summary>The service jobs of the library (search, security and accounts, annotations and stamps, volumes, queries, recycle bin, user areas, uploads, audit log, records), each through its public API against the server stand-in, with their error paths.</summary>
    public class RepositoryServiceJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly Session session;
        /// <summary>
        /// A new folder for each test instance, so folder listings and queries here see only the
        /// entries the current test made.
        /// </summary>
        private readonly FolderInfo folder;

        public RepositoryServiceJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
            session = server.LogIn();
            folder = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "S" + System.Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
        }

        /// <summary>
        /// The writer is disposed before the id is returned, which ends the page-text write before
        /// any search or read.
        /// </summary>
        private int DocumentWithPageText(string name, string text)
        {
            int id = Document.Create(folder, name, EntryNameOption.None, session);
            using (TextWriter writer = Document.GetDocumentInfo(id, session).AppendPage().WriteTextPagePart())
                writer.Write(text);
            return id;
        }

        /// <summary>
        /// Combines the folder restriction and the query with "&amp;", reads the Name column of
        /// rows 1..RowCount, and sorts the names so assertions don't depend on the order of the
        /// results. searcher defaults to the admin session.
        /// </summary>
        private string[] Hits(string query, Session searcher = null)
        {
            using (Search search = new Search(searcher ?? session, "{LF:LookIn=\"" + folder.Path + "\"} & " + query))
            {
                search.Run();
                SearchListingSettings columns = new SearchListingSettings();
                columns.AddColumn(SystemColumn.Name);
                using (SearchResultListing results = search.GetResultListing(columns))
                    return Enumerable.Range(1, results.RowCount).Select(row => results.GetDatumAsString(row, SystemColumn.Name)).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void Search_FindsStoredTextAndNames_WithContextHitsAndHighlights()
        {
            int id = DocumentWithPageText("Letter", "the quarterly report is late");
            DocumentWithPageText("Memo", "nothing to see");
            // The quoted phrase matches only Letter's text. The name pattern "*e*" matches both
            // "Letter" and "Memo".
            Assert.Equal(new[] { "Letter" }, Hits("\"quarterly report\""));
            Assert.Equal(new[] { "Letter", "Memo" }, Hits("{LF:Name=\"*e*\"}"));
            // The right side of "|" asks for "late" and not "late" at once, so it can never match.
            // Only the "M*" name match remains, which is Memo.
            Assert.Equal(new[] { "Memo" }, Hits("{LF:Name=\"M*\"} | (\"late\" & -\"late\")"));

            using (Search search = new Search(session, "{LF:LookIn=\"" + folder.Path + "\"} & report"))
            {
                search.Run();
                ContextHitListing hits = search.GetContextHitListing(id);
                // In "the quarterly report is late", "report" occurs once.
                Assert.Equal(1, hits.ContextHitCount);
                ContextHit hit = hits.GetContextHit(1);
                Assert.Equal("report", hit.Context.Substring(hit.Highlight1Offset, hit.Highlight1Length));
                using (SearchHitHighlightReader highlights = search.GetHitHighlights(id, 1))
                {
                    Assert.True(highlights.Read());
                    // "report" starts at character 14: "the " is 4 characters and "quarterly " is
                    // 10 more.
                    Assert.Equal(14, highlights.Item.TextOffset);
                }
            }
        }

        [Fact]
        public void ContextHit_LongerThanTheXmlWritersBuffer_IsReadWhole()
        {
            // The text is 17 characters followed by 750 × "€€€&" (3000 characters). Each € takes
            // three bytes in UTF-8 and each & must be escaped in XML, so a 2048-character context
            // grows well beyond 2048 once encoded. It must still come back whole.
            string text = "quarterly report " + string.Concat(Enumerable.Repeat("\u20ac\u20ac\u20ac&", 750));
            int id = DocumentWithPageText("Long", text);
            using (Search search = new Search(session, "{LF:LookIn=\"" + folder.Path + "\"} & quarterly") { ContextHitLength = 2048 })
            {
                search.Run();
                Assert.Equal(text.Substring(0, 2048), search.GetContextHitListing(id).GetContextHit(1).Context);
            }
        }

        [Fact]
        public void Search_WithBadSyntax_IsRefused()
        {
            // The unclosed quote in the query makes it fail. The lambda covers both the
            // constructor and Run, so the test doesn't fix which of the two throws.
            Assert.Throws<ObnevioRepositoryException>(() => new Search(session, "{LF:Name=\"open").Run());
        }

        [Fact]
        public void AccessRule_DenyingAnAccountRead_RefusesItTheDocumentAndHidesItFromItsSearch()
        {
            int id = DocumentWithPageText("Secret", "classified words");
            byte[] data = Encoding.UTF8.GetBytes("secret file");
            Document.GetDocumentInfo(id, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            // The account name carries the document id to keep it unique in the shared store.
            AccountInfo clerk = Account.Create(new UserInfo { Name = "clerk" + id, Password = "pw" }, false, session);
            EntrySecurity security = Entry.GetAccessControl(id, session);
            security.AddAccessRule(new EntryAccessRule(new AccountReference(clerk.LFSid, session), EntryRights.Read, AccessControlType.Deny));
            EntryInfo entry = Entry.GetEntryInfo(id, session);
            entry.SetAccessControl(security);
            entry.Save();
            // Exactly one rule is read back, the Deny just added, so the new document had no
            // explicit rules before.
            Assert.Equal(1, Entry.GetAccessControl(id, session).GetAccessRules().Count);

            Session clerkSession = new Session();
            clerkSession.LogIn(clerk.Name, "pw", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO"));
            // The clerk logs in with its own session. Its effective rights lack Read, reading the
            // file throws AccessDeniedException, and its search finds nothing, while admin's
            // search still finds "Secret".
            Assert.Equal(EntryRights.None, Entry.GetEffectiveRights(id, clerkSession) & EntryRights.Read);
            string contentType;
            Assert.Throws<AccessDeniedException>(() => Document.GetDocumentInfo(id, clerkSession).ReadEdoc(out contentType).Dispose());
            Assert.Empty(Hits("classified", clerkSession));
            Assert.Equal(new[] { "Secret" }, Hits("classified", session));
        }

        [Fact]
        public void AccessRule_ResetForOneAccount_KeepsTheOtherAccountsRules()
        {
            int id = DocumentWithPageText("Shared", "shared words");
            AccountReference clerk = new AccountReference(Account.Create(new UserInfo { Name = "reader" + id, Password = "pw" }, false, session).LFSid, session);
            AccountReference auditor = new AccountReference(Account.Create(new UserInfo { Name = "auditor" + id, Password = "pw" }, false, session).LFSid, session);
            EntrySecurity security = Entry.GetAccessControl(id, session);
            security.AddAccessRule(new EntryAccessRule(clerk, EntryRights.Read, AccessControlType.Deny));
            security.AddAccessRule(new EntryAccessRule(auditor, EntryRights.Read, AccessControlType.Allow));
            // ResetAccessRule replaces the clerk's Deny with Allow and leaves the auditor's Allow
            // alone, so two rules, both Allow, remain after Save.
            security.ResetAccessRule(new EntryAccessRule(clerk, EntryRights.Read, AccessControlType.Allow));
            EntryInfo entry = Entry.GetEntryInfo(id, session);
            entry.SetAccessControl(security);
            entry.Save();
            Assert.Equal(new[] { "Allow", "Allow" }, Entry.GetAccessControl(id, session).GetAccessRules().Cast<CommonAccessRule>().Select(r => r.AccessControlType.ToString()));
        }

        [Fact]
        public void Security_ReadWithOwnerAndCurrentUserRights_HasTheRights()
        {
            int id = DocumentWithPageText("Owned", "own words");
            EntrySecurity security = new EntrySecurity();
            // Fills an empty EntrySecurity with only the owner and current-user-rights sections.
            // Its EffectiveRights must equal what GetEffectiveRights returns for the same session.
            ObnevioObjectSecurity.GetSecurityFromServer(security, Entry.GetUri(id), LFRightsSections.Owner | LFRightsSections.CurrentUserRights, session);
            Assert.Equal(Entry.GetEffectiveRights(id, session), security.EffectiveRights);
        }

        [Fact]
        public void Account_Created_KeepsItsTemporaryPasswordLimit_AndHasNoTags()
        {
            AccountInfo created = Account.Create(new UserInfo { Name = "temp" + folder.Id, Password = "pw", TemporaryPasswordAgeLimit = 3 }, false, session);
            // The cast works because the returned AccountInfo is a UserInfo at runtime. The age
            // limit of 3 must survive creation.
            Assert.Equal(3, ((UserInfo)created).TemporaryPasswordAgeLimit);
            Assert.Empty(Trustee.GetAssignedTags(created.LFSid, session));
        }

        [Fact]
        public void Annotations_AreSavedOnAPage_AndReadBack()
        {
            int id = DocumentWithPageText("Annotated", "text");
            // Annotations are saved against the page id from GetPageInfo(1) but read back by page
            // number 1.
            long pageId = Document.GetDocumentInfo(id, session).GetPageInfo(1).PageId;
            new NoteAnnotation(id, pageId, session) { Text = "see me" }.Save();
            new RedactionAnnotation(id, pageId, session).Save();
            Assert.Equal(new[] { "Note", "Redaction" }, Annotation.GetForPage(id, 1, session).Select(a => a.AnnotationType.ToString()).OrderBy(t => t));
            Assert.Equal("see me", Annotation.GetForPage(id, 1, session).OfType<NoteAnnotation>().Single().Text);
        }

        [Fact]
        public void Annotation_DeletedFromAnOlderServer_LeavesTheOtherAnnotationsOfThePage()
        {
            int id = DocumentWithPageText("Pruned", "text");
            long pageId = Document.GetDocumentInfo(id, session).GetPageInfo(1).PageId;
            NoteAnnotation note = new NoteAnnotation(id, pageId, session) { Text = "drop me" };
            note.Save();
            new RedactionAnnotation(id, pageId, session).Save();
            // The session as one logged in to a server of version 8.2.
            typeof(Session).GetProperty("ServerVersionNumber").SetValue(session, 820);
            Annotation.Delete(id, 1, note.ItemId, session);
            // Deleting the note by its ItemId must leave the redaction on the page.
            Assert.Equal(new[] { "Redaction" }, Annotation.GetForPage(id, 1, session).Select(a => a.AnnotationType.ToString()));
        }

        [Fact]
        public void Repository_Refresh_ReadsTheRepositoryDescription()
        {
            Repository repository = new Repository(session);
            repository.Refresh();
            // A Uuid that is no longer Guid.Empty shows that Refresh read the description from the
            // server.
            Assert.NotEqual(System.Guid.Empty, repository.Uuid);
        }

        [Fact]
        public void Volume_ExportedAndAttached_BringsItsDocumentsBack()
        {
            string name = "V" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            // A physical volume under the temporary folder. The document is created in it by
            // passing the volume name.
            VolumeInfo volume = Volume.Create(new VolumeInfo { Name = name, VolumeType = VolumeType.Physical, FixedPath = Path.GetTempPath() }, session);
            int id = Document.Create(folder, "In volume", name, EntryNameOption.None, session);
            byte[] data = Encoding.UTF8.GetBytes("kept");
            Document.GetDocumentInfo(id, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            string exportPath = Path.Combine(Path.GetTempPath(), name);
            // The finally block removes the export directory even when an assertion fails.
            try
            {
                Volume.Export(volume.Id, new VolumeExportSettings { Path = exportPath }, session).Refresh();
                FolderInfo target = Folder.GetFolderInfo(Folder.Create(folder, "Attached", EntryNameOption.None, session), session);
                // Attaching the export as name+"A" imports its documents into the "Attached"
                // folder, so the file must be readable at that folder's path followed by "\In
                // volume".
                Volume.Attach(name + "A", new VolumeAttachSettings { ExternalPath = exportPath, ImportPath = target.Path, FixedPath = exportPath }, session).Refresh();
                string contentType;
                using (StreamReader reader = new StreamReader(Document.GetDocumentInfo(target.Path + "\\In volume", session).ReadEdoc(out contentType)))
                    Assert.Equal("kept", reader.ReadToEnd());
                Assert.Equal(name + "A", Volume.GetInfo(name + "A", session).Name);
            }
            finally
            {
                Directory.Delete(exportPath, true);
            }
        }

        [Fact]
        public void Query_ThroughTheDataProviderAndLinq_ReadsTheStore()
        {
            int first = DocumentWithPageText("Alpha", "a");
            int second = DocumentWithPageText("Beta", "b");
            using (Obnevio.RepositoryAccess.Data.LfConnection connection = new Obnevio.RepositoryAccess.Data.LfConnection(session))
            using (Obnevio.RepositoryAccess.Data.LfCommand command = new Obnevio.RepositoryAccess.Data.LfCommand("SELECT entry_id, name FROM LF.entry WHERE parent_id = :folder AND name LIKE 'B%'", connection))
            {
                // The order matters: open the connection, Prepare to get the :folder parameter,
                // set its value, then FinishParameters before executing.
                connection.Open();
                command.Prepare();
                command.Parameters[0].Value = folder.Id;
                command.FinishParameters();
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    // In this test's own folder, only "Beta" starts with B, so the reader returns
                    // exactly one row.
                    Assert.True(reader.Read());
                    Assert.Equal(second, reader.GetInt32(0));
                    Assert.Equal("Beta", reader.GetString(1));
                    Assert.False(reader.Read());
                }
            }
            using (Obnevio.RepositoryAccess.Linq.RepositoryContext context = new Obnevio.RepositoryAccess.Linq.RepositoryContext(session))
                Assert.Equal(new[] { second, first }, context.Entries.Where(e => e.ParentId == folder.Id).OrderByDescending(e => e.Name).Select(e => e.EntryId).ToArray());
        }

        [Fact]
        public void Query_WithKeyInfoAndCloseConnection_ReadsTheRowsThenClosesTheConnection()
        {
            int id = DocumentWithPageText("Keyed", "k");
            using (Obnevio.RepositoryAccess.Data.LfConnection connection = new Obnevio.RepositoryAccess.Data.LfConnection(session))
            using (Obnevio.RepositoryAccess.Data.LfCommand command = new Obnevio.RepositoryAccess.Data.LfCommand("SELECT entry_id FROM LF.entry WHERE parent_id = :folder", connection))
            {
                connection.Open();
                command.Prepare();
                command.Parameters[0].Value = folder.Id;
                command.FinishParameters();
                // CloseConnection ties the connection to the reader, so disposing the reader
                // leaves the connection Closed. "Keyed" is the only entry in this folder, so the
                // first row is its id.
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.KeyInfo | System.Data.CommandBehavior.CloseConnection))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(id, reader.GetInt32(0));
                }
                Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void RecycleBin_HoldsTheDeletedEntry_UntilRestoredOrPurged()
        {
            int id = DocumentWithPageText("Binned", "kept text");
            EntryInfo entry = Entry.GetEntryInfo(id, session);
            entry.Delete();
            entry.Save();
            Assert.Null(Entry.TryGetEntryInfo(id, session));
            using (RecycleBinListing bin = RecycleBin.GetListing(RecycleBinColumn.Name, SortDirection.Ascending, session))
                Assert.Contains(Enumerable.Range(1, bin.RowCount).Select(bin.GetRecycleBinRow), row => row.EntryId == id && row.Name == "Binned");
            // The restored document keeps its page text.
            RecycleBin.RestoreEntry(id, "", session);
            using (StreamReader text = Document.ReadTextPagePart(id, 1, session))
                Assert.Equal("kept text", text.ReadToEnd());
            entry = Entry.GetEntryInfo(id, session);
            entry.Delete();
            entry.Save();
            // The first purge of the deleted entry succeeds. The second returns false because the
            // entry is gone.
            Assert.True(RecycleBin.PurgeEntry(id, session));
            Assert.False(RecycleBin.PurgeEntry(id, session));
        }

        [Fact]
        public void UserArea_KeepsItsEntries_AddedAndRemoved()
        {
            int first = DocumentWithPageText("One", "1");
            int second = DocumentWithPageText("Two", "2");
            UserAreaInfo area = new UserAreaInfo(session) { Name = "Area" + first };
            area.AddEntry(first);
            area.AddEntry(second);
            area.Save();
            // Reloaded by id after the first Save, so the removal is applied to the stored area.
            area = UserArea.GetInfo(area.Id, session);
            area.RemoveEntry(first);
            area.Save();
            EntryListingSettings columns = new EntryListingSettings();
            columns.AddColumn(SystemColumn.Name);
            // Read by name after the second Save, only "Two" is left.
            using (UserAreaEntryListing listing = UserArea.GetInfo(area.Name, session).GetEntryListing(columns))
            {
                Assert.Equal(1, listing.RowCount);
                Assert.Equal("Two", listing.GetDatumAsString(1, SystemColumn.Name));
            }
        }

        [Fact]
        public void UserArea_ReadByNameForAnotherOwner_IsThatOwnersArea()
        {
            AccountInfo clerk = Account.Create(new UserInfo { Name = "owner" + folder.Id, Password = "pw" }, false, session);
            Session clerkSession = new Session();
            clerkSession.LogIn(clerk.Name, "pw", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO"));
            // The clerk and admin each create an area with the same name. A lookup by name
            // together with the clerk's SID must return the clerk's area, even when admin's
            // session makes the lookup.
            UserAreaInfo clerkArea = UserArea.Create(new UserAreaInfo { Name = "Desk" + folder.Id }, clerkSession);
            UserArea.Create(new UserAreaInfo { Name = "Desk" + folder.Id }, session);
            Assert.Equal(clerkArea.Id, UserArea.GetInfo("Desk" + folder.Id, clerk.LFSid, session).Id);
        }

        [Fact]
        public void Upload_BecomesTheElectronicFileOfANewDocument()
        {
            Obnevio.RepositoryAccess.Upload.UploadFileInfo upload = new Obnevio.RepositoryAccess.Upload.UploadFileInfo("text/plain", session);
            byte[] data = Encoding.UTF8.GetBytes("uploaded");
            // The writer is opened for the exact byte count, 8 for "uploaded", and the stored file
            // must report that size.
            using (Stream stream = upload.GetUploadFileWriter(data.Length))
                stream.Write(data, 0, data.Length);
            Assert.Equal(data.Length, Obnevio.RepositoryAccess.Upload.UploadFile.GetInfo(upload.FileName, session).FileSize);
            Obnevio.RepositoryAccess.Upload.CreateDocumentContent created;
            int id = Obnevio.RepositoryAccess.Upload.UploadFile.CreateDocument(new Obnevio.RepositoryAccess.Upload.CreateDocumentContent
                { Path = folder.Path + "\\Uploaded", EdocFileName = upload.FileName }, session, out created);
            Assert.Equal(folder.Path + "\\Uploaded", created.Path);
            string contentType;
            using (StreamReader reader = new StreamReader(Document.GetDocumentInfo(id, session).ReadEdoc(out contentType)))
                Assert.Equal("uploaded", reader.ReadToEnd());
            // Creating the document from the upload uses up the upload file, so a later lookup of
            // its name throws ObjectNotFoundException.
            Assert.Throws<ObjectNotFoundException>(() => Obnevio.RepositoryAccess.Upload.UploadFile.GetInfo(upload.FileName, session));
        }

        [Fact]
        public void Upload_DeletedThenUploadedAgainBySameObject_KeepsTheNewFile()
        {
            Obnevio.RepositoryAccess.Upload.UploadFileInfo upload = new Obnevio.RepositoryAccess.Upload.UploadFileInfo("text/plain", session);
            byte[] data = Encoding.UTF8.GetBytes("uploaded");
            using (Stream stream = upload.GetUploadFileWriter(data.Length))
                stream.Write(data, 0, data.Length);
            // The object is saved after Delete and written again with the same bytes. The final
            // Save must leave a file of the new size.
            upload.Delete();
            upload.Save();
            using (Stream stream = upload.GetUploadFileWriter(data.Length))
                stream.Write(data, 0, data.Length);
            upload.Save();
            Assert.Equal(data.Length, Obnevio.RepositoryAccess.Upload.UploadFile.GetInfo(upload.FileName, session).FileSize);
        }

        [Fact]
        public void AuditLog_RecordsTheChangesOfTheSession()
        {
            Document.Create(folder, "Audited", EntryNameOption.None, session);
            AuditingFactory auditing = new AuditingFactory();
            using (StreamReader log = new StreamReader(auditing.GetCurrentLogContents(session)))
                Assert.Contains(log.ReadToEnd().Split('\n'), line => line.Contains("user=\"admin\"") && line.Contains("Audited"));
        }

        [Fact]
        public void RecycleBinRow_MadeFromTheUuid_IsPurged()
        {
            EntryInfo entry = Entry.GetEntryInfo(DocumentWithPageText("Binned by uuid", "text"), session);
            entry.Delete();
            entry.Save();
            // The row is built from the deleted entry's Uuid alone and purged. A second purge by
            // the same Uuid returns false.
            Assert.True(RecycleBinListingRow.ConstructRow(entry.Uuid, session).Purge());
            Assert.False(RecycleBin.PurgeEntry(entry.Uuid, session));
        }

        [Fact]
        public void Stamp_RefreshedWithoutChanges_DropsTheLocalCustomData()
        {
            StampInfo stamp = Stamp.GetInfo(Stamp.Create(new StampInfo { Name = "C" + folder.Id, IsPublic = true, ImageData = new byte[] { 1 }, CustomData = "kept" }, false, session).Id, session);
            stamp.CustomData = "dropped";
            // Refresh(false) throws away the local CustomData and reloads the stored "kept". This
            // is the opposite of Refresh(true), which kept the owner set on the folder.
            stamp.Refresh(false);
            Assert.Equal("kept", stamp.CustomData);
        }

        [Fact]
        public void StampAndWatermark_AreKeptAndShownOnTheDocument()
        {
            int id = DocumentWithPageText("Stamped", "text");
            byte[] image = { 1, 2, 3 };
            StampInfo created = Stamp.Create(new StampInfo { Name = "S" + id, IsPublic = true, ImageData = image }, false, session);
            // The stamp annotation goes on page 1. The stamp's image bytes are then read back by
            // its name.
            new StampAnnotation(Document.GetDocumentInfo(id, session), 1, Stamp.GetInfo(created.Id, session)).Save();
            Assert.Equal(image, Stamp.GetInfoPublic("S" + id, session).ImageData);
            Assert.Equal(new[] { "Stamp" }, Annotation.GetForPage(id, 1, session).Select(a => a.AnnotationType.ToString()));

            // A secure tag with watermark text, once assigned, makes "SECRET" the document's only
            // watermark.
            TagInfo tag = Tag.Create(new TagInfo { Name = "W" + id, IsSecure = true, WatermarkText = "SECRET" }, false, session);
            Entry.GetEntryInfo(id, session).AssignTag(tag, "");
            Assert.Equal(new[] { "SECRET" }, Document.GetTagWatermarks(id, session).Select(w => w.WatermarkText));
        }

        [Fact]
        public void Freeze_RefusesChangesUntilTheEntryIsUnfrozen()
        {
            int id = DocumentWithPageText("Held", "text");
            Obnevio.RepositoryAccess.Records.FreezeInfo freeze = Obnevio.RepositoryAccess.Records.Freeze.Create(id, "Hold " + id, session);
            Assert.Equal(new[] { id }, freeze.FrozenEntries.Select(e => e.EntryId));
            EntryInfo entry = Entry.GetEntryInfo(id, session);
            entry.Delete();
            // While the document is frozen, saving its deletion throws AccessDeniedException. The
            // entry object with the pending delete is then discarded.
            Assert.Throws<AccessDeniedException>(() => entry.Save());
            Obnevio.RepositoryAccess.Records.Freeze.Unfreeze(id, session);
            // After Unfreeze a fresh info object can change the entry, and the rename is stored.
            Entry.GetEntryInfo(id, session).RenameTo("Released");
            Assert.Equal(folder.Path + "\\Released", Entry.GetEntryInfo(id, session).Path);
        }

        [Fact]
        public void Location_IsKept_AndANameIsNotTakenTwice()
        {
            string name = "Vault " + folder.Id;
            Obnevio.RepositoryAccess.Records.LocationInfo created = Obnevio.RepositoryAccess.Records.Location.Create(
                new Obnevio.RepositoryAccess.Records.LocationInfo { Name = name, Address = "Basement" }, false, session);
            Assert.Equal("Basement", Obnevio.RepositoryAccess.Records.Location.GetInfo(name, session).Address);
            // Creating the same name again, this time with true as the second argument, gives a
            // new location with a different id and a different name.
            Obnevio.RepositoryAccess.Records.LocationInfo renamed = Obnevio.RepositoryAccess.Records.Location.Create(
                new Obnevio.RepositoryAccess.Records.LocationInfo { Name = name, Address = "Attic" }, true, session);
            Assert.NotEqual(created.Id, renamed.Id);
            Assert.NotEqual(name, renamed.Name);
        }
    }
}
