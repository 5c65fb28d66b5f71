// Example of the repository client library (Obnevio.RepositoryAccess): runs its core jobs, in order, against a
// repository server given on the command line and prints what came back.
//   mono RepositoryExample.exe host:port [repository] [user] [password]
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.AccessControl;
using MileVia.Security.Principal;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Activity;

namespace RepositoryExample
{
    /// <summary>
    /// Each step uses entries, fields and ids made by earlier steps, so the order matters. Outside
    /// the try blocks, any exception ends the run.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RepositoryExample host:port [repository] [user] [password]");
                return 2;
            }
            // The repository defaults to "REPO" and the user and password to "admin".
            RepositoryRegistration registration = new RepositoryRegistration(args[0], args.Length > 1 ? args[1] : "REPO");
            string user = args.Length > 2 ? args[2] : "admin", password = args.Length > 3 ? args[3] : "admin";
            // The HHmmss stamp goes into the names of fields, templates, folders, tags and
            // accounts. This way a later run does not clash with entries left by an earlier one.
            // At 14:03:07 the amount field is "Amount 140307". Two runs in the same second clash.
            string stamp = DateTime.Now.ToString("HHmmss");

            // Connect, log in, session information, serialized connection.
            Session session = new Session();
            session.Connect(registration);
            session.LogIn(user, password);
            Console.WriteLine("logged in to {0} on {1}:{2} as {3}: session {4}, server {5}", registration.Name, registration.ServerName, registration.Port, session.UserName, session.Id, session.ServerVersion);
            Session restored = Session.CreateFromSerializedLFConnectionString(session.GetSerializedConnectionString(0));
            Console.WriteLine("serialized connection restored: user {0}, session {1}, time zone {2}", restored.UserName, restored.Id, session.GetSessionLocale().TimeZone.Id);

            // Fields and a template.
            FieldInfo amount = Field.Create(new FieldInfo(FieldType.Number) { Name = "Amount " + stamp }, false, session);
            FieldInfo keywords = Field.Create(new FieldInfo(FieldType.String) { Name = "Keywords " + stamp, Length = 20, IsMultiValue = true }, false, session);
            TemplateInfo template = new TemplateInfo { Name = "Invoice " + stamp, Description = "invoices" };
            // Fields are added to the template by name, so they must exist before Template.Create.
            template.AddField(amount.Name);
            template.AddField(keywords.Name);
            template = Template.Create(template, false, session);
            Console.WriteLine("template {0} '{1}' with fields {2}", template.Id, template.Name, string.Join(", ", Template.GetInfo(template.Id, session).Fields.Select(f => f.Name)));

            // Folder, documents, shortcut.
            FolderInfo folder = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "Example " + stamp, EntryNameOption.None, session), session);
            int documentId = Document.Create(folder, "Invoice 1", EntryNameOption.None, session);
            int secondId = Document.Create(folder, "Invoice 2", EntryNameOption.None, session);
            int shortcutId = Shortcut.Create(folder, "Shortcut to invoice 1", Entry.GetEntryInfo(documentId, session), EntryNameOption.None, session);
            Console.WriteLine("created folder {0}, documents {1} and {2}, shortcut {3} to {4}", folder.Path, documentId, secondId, shortcutId, Shortcut.GetShortcutInfo(shortcutId, session).TargetId);

            // Metadata write and read.
            DocumentInfo document = Document.GetDocumentInfo(documentId, session);
            // The document is locked around SetTemplate and Save, then fetched again to print what
            // the server stored.
            document.Lock(LockType.Exclusive);
            FieldValueCollection values = new FieldValueCollection();
            values[amount.Name] = 120.5m;
            // A multi-value field takes an object[]. The printout joins such values with commas.
            values[keywords.Name] = new object[] { "paper", "blue" };
            document.SetTemplate(template.Name, values);
            document.Save();
            document.Unlock();
            document = Document.GetDocumentInfo(documentId, session);
            Console.WriteLine("metadata of {0}: template {1}; {2}", document.Name, document.TemplateName,
                string.Join("; ", document.GetFieldValues().Select(v => v.Key + " = " + (v.Value is object[] ? string.Join(",", (object[])v.Value) : Convert.ToString(v.Value)))));

            // Electronic file up and down.
            byte[] content = Encoding.UTF8.GetBytes("invoice text " + stamp);
            // The length passed must equal the bytes in the stream.
            document.WriteEdoc("text/plain", content.Length, new MemoryStream(content));
            string contentType;
            using (Stream stream = Document.GetDocumentInfo(documentId, session).ReadEdoc(out contentType))
                Console.WriteLine("electronic file ({0}): {1}", contentType, new StreamReader(stream).ReadToEnd());

            // Pages up and down.
            PageInfo page = Document.GetDocumentInfo(documentId, session).AppendPage();
            using (TextWriter writer = page.WriteTextPagePart())
                writer.Write("first page of the invoice");
            // These bytes are written as the page image here and reused as the stamp image later.
            byte[] image = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAWk1v8QAAAABJRU5ErkJggg==");
            using (Stream stream = page.WritePagePart(PagePart.Image, image.Length))
                stream.Write(image, 0, image.Length);
            // Page numbers start at 1. Page 1 is used again for text, image, hit highlights and
            // annotations.
            using (PageInfoReader pages = Document.GetDocumentInfo(documentId, session).GetPageInfos())
                while (pages.Read())
                    Console.WriteLine("page {0}: id {1}, text {2} bytes, image {3} bytes ({4}x{5})", pages.Item.PageNumber, pages.Item.PageId, pages.Item.TextDataSize,
                        pages.Item.ImageDataSize, pages.Item.ImageWidth, pages.Item.ImageHeight);
            using (StreamReader text = Document.ReadTextPagePart(documentId, 1, session))
                Console.WriteLine("page 1 text: " + text.ReadToEnd());
            using (Stream stream = Document.GetDocumentInfo(documentId, session).GetPageInfo(1).ReadPagePart(PagePart.Image))
                Console.WriteLine("page 1 image read back: {0} bytes", new BinaryReader(stream).ReadBytes(image.Length + 1).Length);

            // Browse: list the folder with columns, a field column and sorting.
            EntryListingSettings settings = new EntryListingSettings();
            settings.AddColumn(SystemColumn.Name);
            settings.AddColumn(SystemColumn.EntryType);
            settings.AddColumn(SystemColumn.ElecFileSize);
            settings.AddColumn(amount.Name);
            settings.SetSortColumn(SystemColumn.Name, SortDirection.Descending);
            using (FolderListing listing = folder.OpenFolderListing(settings))
                for (int row = 1; row <= listing.RowCount; row++)
                    Console.WriteLine("listing row {0}: {1} ({2}) size {3} amount {4}", row, listing.GetDatumAsString(row, SystemColumn.Name),
                        listing.GetDatumAsString(row, SystemColumn.EntryType), listing.GetDatumAsString(row, SystemColumn.ElecFileSize), listing.GetDatumAsString(row, amount.Name));

            // Rename, move, copy, delete.
            Entry.GetEntryInfo(secondId, session).RenameTo("Invoice 2 renamed");
            Console.WriteLine("renamed: " + Entry.GetEntryInfo(secondId, session).Path);
            // The name has no stamp, so an earlier run may have left the same name in the root.
            // AutoRename avoids the clash.
            Entry.GetEntryInfo(secondId, session).MoveTo(Folder.GetRootFolder(session), EntryNameOption.AutoRename);
            Console.WriteLine("moved: " + Entry.GetEntryInfo(secondId, session).Path);
            int copyId = Entry.GetEntryInfo(documentId, session).CopyTo(folder.Path + "\\Invoice 1 copy");
            Console.WriteLine("copied: {0} {1}", copyId, Entry.GetEntryInfo(copyId, session).Path);
            EntryInfo doomed = Entry.GetEntryInfo(secondId, session);
            // Delete only marks the entry, and Save sends it. The entry goes to the recycle bin,
            // where it is restored later.
            doomed.Delete();
            doomed.Save();
            Console.WriteLine("deleted {0}: {1}", secondId, Entry.TryGetEntryInfo(secondId, session) == null ? "gone" : "still there");

            // Locks: a lock held by this session refuses another session's change; a persistent lock.
            Session other = new Session();
            // This LogIn overload takes the registration, so no separate Connect is needed.
            other.LogIn(user, password, registration);
            document = Document.GetDocumentInfo(documentId, session);
            document.Lock(LockType.Exclusive);
            // This session holds the exclusive lock, so the other session's Save is expected to
            // throw LockedObjectException. Both outcomes are printed.
            try
            {
                EntryInfo theirs = Entry.GetEntryInfo(documentId, other);
                theirs.Comment = "changed by the other session";
                theirs.Save();
                Console.WriteLine("lock: the other session's change was accepted");
            }
            catch (LockedObjectException e)
            {
                Console.WriteLine("lock: the other session is refused: " + e.Message);
            }
            document.Unlock();
            other.LogOut();
            // A persistent lock is released by its token, not by Unlock on the document.
            PersistentLock persistentLock = Document.GetDocumentInfo(documentId, session).LockPersistently("being reviewed");
            Console.WriteLine("persistent lock {0}: {1}", persistentLock.LockToken, Document.GetPersistentLock(documentId, session).Comment);
            Entry.Unlock(documentId, persistentLock.LockToken, session);

            // Versions: check out, write, check in, history.
            document = Document.GetDocumentInfo(documentId, session);
            document.PutUnderVersionControl();
            // The document is fetched again after PutUnderVersionControl, before CheckOut.
            document = Document.GetDocumentInfo(documentId, session);
            document.CheckOut();
            content = Encoding.UTF8.GetBytes("invoice text, second version");
            document.WriteEdoc("text/plain", content.Length, new MemoryStream(content));
            document.CheckIn();
            VersionHistory history = Document.GetDocumentInfo(documentId, session).GetVersionHistory();
            // Version history is indexed from 0, unlike the listings.
            for (int i = 0; i < history.Count; i++)
                Console.WriteLine("version {0} by {1}, {2} bytes", history[i].Version, history[i].Creator, history[i].ElecDocumentSize);

            // Tags.
            TagInfo tag = Tag.Create(new TagInfo { Name = "Urgent " + stamp, Description = "to pay this week" }, false, session);
            Entry.GetEntryInfo(documentId, session).AssignTag(tag, "due friday");
            foreach (IEntryTag assigned in Entry.GetAssignedTags(documentId, session))
                Console.WriteLine("tag {0} on entry {1}: {2}", assigned.TagId, assigned.EntryId, assigned.Comment);

            // Entry links.
            EntryLinkTypeInfo linkType = EntryLinkType.Create(new EntryLinkTypeInfo { SourceLabel = "invoice", TargetLabel = "copy " + stamp, Description = "copies" }, false, session);
            EntryLink.Create(Entry.GetEntryInfo(documentId, session), Entry.GetEntryInfo(copyId, session), linkType.Id, "the copy", session);
            foreach (EntryLinkInfo link in EntryLink.GetEntryLinks(documentId, true, session))
                Console.WriteLine("link {0}: {1} -> {2} ({3})", link.Id, link.SourcePath, link.TargetPath, link.Description);


            // Search: full text and fields, the result listing, context hits and hit highlights.
            using (Search search = new Search(session, "{LF:LookIn=\"" + folder.Path + "\"} & (\"first page\" | {[" + template.Name + "]:[" + amount.Name + "]>=\"100\"})"))
            {
                search.Run();
                SearchListingSettings searchColumns = new SearchListingSettings();
                searchColumns.AddColumn(SystemColumn.Name);
                using (SearchResultListing results = search.GetResultListing(searchColumns))
                    for (int row = 1; row <= results.RowCount; row++)
                        Console.WriteLine("search hit {0}: {1}", row, results.GetDatumAsString(row, SystemColumn.Name));
                ContextHitListing hits = search.GetContextHitListing(documentId);
                for (int row = 1; row <= hits.ContextHitCount; row++)
                    Console.WriteLine("context hit on page {0}: \"{1}\"", hits.GetContextHit(row).PageNumber, hits.GetContextHit(row).Context);
                using (SearchHitHighlightReader highlights = search.GetHitHighlights(documentId, 1))
                    while (highlights.Read())
                        Console.WriteLine("highlight on page 1 at offset {0}, length {1}", highlights.Item.TextOffset, highlights.Item.HitLength);
            }
            try
            {
                // The unclosed quote is expected to make Run throw ObnevioRepositoryException.
                new Search(session, "{LF:Name=\"unclosed").Run();
            }
            catch (ObnevioRepositoryException e)
            {
                Console.WriteLine("search with bad syntax refused: " + e.Message);
            }

            // Security: an entry's access rules, effective rights, and a rule that denies.
            EntrySecurity security = Entry.GetAccessControl(copyId, session);
            // Denying Delete to the logged-in user on the copy makes the delete attempt below
            // throw AccessDeniedException. The copy stays in the folder for the later steps.
            security.AddAccessRule(new EntryAccessRule(new AccountReference(session.LFUserIdentity, session), EntryRights.Delete, AccessControlType.Deny));
            EntryInfo guarded = Entry.GetEntryInfo(copyId, session);
            guarded.SetAccessControl(security);
            guarded.Save();
            Console.WriteLine("rules on the copy: {0}; effective rights now: {1}", Entry.GetAccessControl(copyId, session).GetAccessRules().Count,
                Entry.GetEffectiveRights(copyId, session));
            try
            {
                EntryInfo refused = Entry.GetEntryInfo(copyId, session);
                refused.Delete();
                refused.Save();
            }
            catch (AccessDeniedException e)
            {
                Console.WriteLine("delete denied by the rule: " + e.Message);
            }

            // Accounts: a repository user is created, a rule denies it reading a document, and it logs in.
            AccountInfo clerk = Account.Create(new UserInfo { Name = "clerk" + stamp, Password = "pw" + stamp }, false, session);
            Console.WriteLine("account {0}: id {1}, sid {2}", clerk.Name, clerk.Id, Account.GetInfo(clerk.Name, session).LFSid);
            security = Entry.GetAccessControl(documentId, session);
            // Reading the document's electronic file as the clerk is expected to throw
            // AccessDeniedException. The rights are then printed from the clerk's own session.
            security.AddAccessRule(new EntryAccessRule(new AccountReference(clerk.LFSid, session), EntryRights.Read, AccessControlType.Deny));
            guarded = Entry.GetEntryInfo(documentId, session);
            guarded.SetAccessControl(security);
            guarded.Save();
            Session clerkSession = new Session();
            clerkSession.LogIn(clerk.Name, "pw" + stamp, registration);
            try
            {
                using (Document.GetDocumentInfo(documentId, clerkSession).ReadEdoc(out contentType))
                    Console.WriteLine("the clerk read the document");
            }
            catch (AccessDeniedException e)
            {
                Console.WriteLine("the clerk may not read {0}: {1}; its rights there: {2}", documentId, e.Message, Entry.GetEffectiveRights(documentId, clerkSession));
            }
            clerkSession.LogOut();

            // Annotations: a sticky note and a redaction on page 1, read back.
            PageInfo annotated = Document.GetDocumentInfo(documentId, session).GetPageInfo(1);
            // Annotations are created by page id but read back by page number.
            NoteAnnotation note = new NoteAnnotation(documentId, annotated.PageId, session) { Text = "check the total " + stamp };
            note.Save();
            RedactionAnnotation redaction = new RedactionAnnotation(documentId, annotated.PageId, session);
            redaction.Save();
            foreach (AnnotationBase annotation in Annotation.GetForPage(documentId, 1, session))
                Console.WriteLine("annotation {0} on page 1: {1} {2}", annotation.ItemId, annotation.AnnotationType, annotation is NoteAnnotation ? "'" + ((NoteAnnotation)annotation).Text + "'" : "");

            // Volumes: create one, keep a document in it, export it to a directory and attach the export as a new volume.
            VolumeInfo volume = Volume.Create(new VolumeInfo { Name = "Vol" + stamp, VolumeType = VolumeType.Physical, FixedPath = Path.GetTempPath() }, session);
            // The document is stored in the new volume, so its files are part of the export.
            int kept = Document.Create(folder, "Kept in a volume", volume.Name, EntryNameOption.None, session);
            content = Encoding.UTF8.GetBytes("volume contents");
            Document.GetDocumentInfo(kept, session).WriteEdoc("text/plain", content.Length, new MemoryStream(content));
            string exportPath = Path.Combine(Path.GetTempPath(), "volume-export-" + stamp);
            Volume.Export(volume.Id, new VolumeExportSettings { Path = exportPath }, session).Refresh();
            Console.WriteLine("volume {0} ({1}) exported to {2}: {3}", volume.Name, volume.Id, exportPath, string.Join(", ", Directory.GetFiles(exportPath).Select(Path.GetFileName)));
            int attachedFolder = Folder.Create(Folder.GetRootFolder(session), "Attached " + stamp, EntryNameOption.None, session);
            // The exported volume is attached under a new folder. The kept document is then read
            // back there by its path.
            Volume.Attach("Attached" + stamp, new VolumeAttachSettings { ExternalPath = exportPath, ImportPath = Entry.GetEntryInfo(attachedFolder, session).Path, FixedPath = exportPath }, session).Refresh();
            using (VolumeInfoReader volumes = Volume.EnumAll(session))
                while (volumes.Read())
                    Console.WriteLine("volume {0}: {1}", volumes.Item.Id, volumes.Item.Name);
            using (Stream stream = Document.GetDocumentInfo(Entry.GetEntryInfo(Entry.GetEntryInfo(attachedFolder, session).Path + "\\Kept in a volume", session).Id, session).ReadEdoc(out contentType))
                Console.WriteLine("attached document reads: " + new StreamReader(stream).ReadToEnd());

            // Volume check: the stored files of the volume's documents against the checksums kept when they were written.
            VolumeChecksumReport check = new VolumeChecksumReport(volume.Id, 100, session);
            // Refresh returns false until the report is complete and is polled every 200 ms. There
            // is no time limit.
            while (!check.Refresh())
                System.Threading.Thread.Sleep(200);
            Console.WriteLine("volume {0} checked: {1} electronic files, {2} mismatched, {3} without checksum, {4} missing; {5} page images",
                volume.Name, check.ElectronicFilesChecked, check.ElectronicFileMismatches.Length, check.ElectronicFilesMissingChecksum.Length,
                check.ElectronicFilesMissingData.Length, check.ImageFilesChecked);

            // Queries: the SQL-like language through the ADO.NET provider (with a bind variable) and through LINQ.
            using (Obnevio.RepositoryAccess.Data.LfConnection connection = new Obnevio.RepositoryAccess.Data.LfConnection(session))
            using (Obnevio.RepositoryAccess.Data.LfCommand command = new Obnevio.RepositoryAccess.Data.LfCommand("SELECT entry_id, name, page_count FROM LF.entry WHERE parent_id = :folder ORDER BY name DESC", connection))
            {
                connection.Open();
                // The parameter is bound by index after Prepare, and FinishParameters must come
                // before ExecuteReader.
                command.Prepare();
                command.Parameters[0].Value = folder.Id;
                command.FinishParameters();
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        Console.WriteLine("query row: {0} {1}, {2} pages", reader.GetValue(0), reader.GetValue(1), reader.GetValue(2));
            }
            using (Obnevio.RepositoryAccess.Linq.RepositoryContext context = new Obnevio.RepositoryAccess.Linq.RepositoryContext(session))
                foreach (Obnevio.RepositoryAccess.Linq.EntryRow row in context.Entries.Where(e => e.ParentId == folder.Id && e.Name.StartsWith("Invoice")).OrderBy(e => e.Name))
                    Console.WriteLine("linq row: {0} {1} created by {2}", row.EntryId, row.Name, row.Creator);

            // Recycle bin: the deleted document is listed, restored to where it was, deleted again and purged.
            using (RecycleBinListing bin = RecycleBin.GetListing(RecycleBinColumn.Name, SortDirection.Ascending, session))
                for (int row = 1; row <= bin.RowCount; row++)
                    Console.WriteLine("recycle bin: {0} from {1}, deleted by {2}", bin.GetRecycleBinRow(row).Name, bin.GetRecycleBinRow(row).ParentPath, bin.GetRecycleBinRow(row).DeleterName);
            // An empty path restores the entry where it was deleted from. Purging twice prints the
            // result of each call.
            RecycleBin.RestoreEntry(secondId, "", session);
            Console.WriteLine("restored: " + Entry.GetEntryInfo(secondId, session).Path);
            doomed = Entry.GetEntryInfo(secondId, session);
            doomed.Delete();
            doomed.Save();
            Console.WriteLine("purged: {0}; purged again: {1}", RecycleBin.PurgeEntry(secondId, session), RecycleBin.PurgeEntry(secondId, session));

            // User areas: a named list of entries kept for this user.
            UserAreaInfo area = new UserAreaInfo(session) { Name = "To pay " + stamp, Comment = "this week" };
            area.AddEntry(documentId);
            area.Save();
            EntryListingSettings areaColumns = new EntryListingSettings();
            areaColumns.AddColumn(SystemColumn.Name);
            using (UserAreaEntryListing areaListing = UserArea.GetInfo(area.Id, session).GetEntryListing(areaColumns))
                for (int row = 1; row <= areaListing.RowCount; row++)
                    Console.WriteLine("user area {0} ({1}) holds {2}", area.Name, area.Comment, areaListing.GetDatumAsString(row, SystemColumn.Name));
            using (UserAreaInfoReader areas = UserArea.EnumAll(session))
                while (areas.Read())
                    Console.WriteLine("user area {0}: {1}", areas.Item.Id, areas.Item.Name);

            // Uploads: a file is uploaded, then a document is made from it with a template and field values.
            Obnevio.RepositoryAccess.Upload.UploadFileInfo upload = new Obnevio.RepositoryAccess.Upload.UploadFileInfo("text/plain", session);
            content = Encoding.UTF8.GetBytes("uploaded invoice " + stamp);
            // The writer is opened for exactly the bytes written.
            using (Stream stream = upload.GetUploadFileWriter(content.Length))
                stream.Write(content, 0, content.Length);
            Console.WriteLine("uploaded {0}: {1} bytes ({2})", upload.FileName, Obnevio.RepositoryAccess.Upload.UploadFile.GetInfo(upload.FileName, session).FileSize, upload.MimeType);
            FieldValueCollection uploadedValues = new FieldValueCollection();
            uploadedValues[amount.Name] = 42m;
            Obnevio.RepositoryAccess.Upload.CreateDocumentContent created;
            int uploadedId = Obnevio.RepositoryAccess.Upload.UploadFile.CreateDocument(new Obnevio.RepositoryAccess.Upload.CreateDocumentContent
            {
                Path = folder.Path + "\\From upload", TemplateName = template.Name, FieldValueCollection = uploadedValues, EdocFileName = upload.FileName, Extension = "txt",
            }, session, out created);
            using (Stream stream = Document.GetDocumentInfo(uploadedId, session).ReadEdoc(out contentType))
                Console.WriteLine("document {0} {1} from the upload: {2}; {3} = {4}", uploadedId, created.Path, new StreamReader(stream).ReadToEnd(), amount.Name,
                    Document.GetDocumentInfo(uploadedId, session).GetFieldValues()[amount.Name]);

            // Records: a freeze holds the uploaded document; while frozen it cannot be renamed.
            Obnevio.RepositoryAccess.Records.FreezeInfo freeze = Obnevio.RepositoryAccess.Records.Freeze.Create(uploadedId, "Litigation " + stamp, session);
            Console.WriteLine("freeze {0} '{1}' holds {2}", freeze.FreezeId, freeze.Reason, string.Join(", ", freeze.FrozenEntries.Select(e => e.EntryId)));
            try
            {
                Entry.GetEntryInfo(uploadedId, session).RenameTo("Renamed while frozen");
            }
            catch (AccessDeniedException e)
            {
                Console.WriteLine("rename of the frozen document refused: " + e.Message);
            }
            Obnevio.RepositoryAccess.Records.Freeze.Unfreeze(uploadedId, session);
            Entry.GetEntryInfo(uploadedId, session).RenameTo("Renamed after the freeze");
            Console.WriteLine("unfrozen and renamed: " + Entry.GetEntryInfo(uploadedId, session).Path);

            Obnevio.RepositoryAccess.Records.LocationInfo archive = Obnevio.RepositoryAccess.Records.Location.Create(
                new Obnevio.RepositoryAccess.Records.LocationInfo { Name = "Archive " + stamp, Address = "1 Records Road" }, true, session);
            Console.WriteLine("records location {0} '{1}' at {2}", archive.Id, archive.Name, Obnevio.RepositoryAccess.Records.Location.GetInfo(archive.Id, session).Address);

            // Records retention: an event type, a cutoff criterion waiting for it, and a schedule that transfers the records to the
            // archive at cutoff and destroys them a year later; a record folder under them is cut off once the event is set.
            Obnevio.RepositoryAccess.Records.EventInfo closing = Obnevio.RepositoryAccess.Records.Event.Create(
                new Obnevio.RepositoryAccess.Records.EventInfo { Name = "Case closed " + stamp, Description = "the case is closed" }, false, session);
            Obnevio.RepositoryAccess.Records.CutoffCriterionInfo criterion = new Obnevio.RepositoryAccess.Records.CutoffCriterionInfo
                { Name = "On closing " + stamp, RetentionType = Obnevio.RepositoryAccess.Records.RetentionType.Event };
            criterion.AddEvent(closing.Id);
            criterion = Obnevio.RepositoryAccess.Records.CutoffCriterion.Create(criterion, false, session);
            // With 12 retention months, final disposition comes a year after cutoff. A transfer
            // offset of 0 makes the transfer due at cutoff.
            Obnevio.RepositoryAccess.Records.DispositionScheduleInfo schedule = new Obnevio.RepositoryAccess.Records.DispositionScheduleInfo { Name = "Cases " + stamp, Code = "C" + stamp, RetentionMonths = 12 };
            schedule.SetFinalDisposition(Obnevio.RepositoryAccess.Records.DispositionType.Destroy, Obnevio.RepositoryAccess.Records.RetentionInstructions.Delete);
            schedule.AddTransfer(archive.Id, 0, Obnevio.RepositoryAccess.Records.RetentionInstructions.RetainAll, "to the archive");
            schedule = Obnevio.RepositoryAccess.Records.DispositionSchedule.Create(schedule, false, session);
            FolderInfo caseFolder = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "Case " + stamp, EntryNameOption.None, session), session);
            Document.Create(caseFolder, "Statement", EntryNameOption.None, session);
            // The folder becomes a record folder after its document is created. Its properties are
            // then fetched fresh.
            caseFolder.SetRecordFolder();
            Obnevio.RepositoryAccess.Records.RecordFolderProperties retention = Folder.GetFolderInfo(caseFolder.Id, session).GetRFProperties();
            retention.CutoffCriterionId = criterion.Id;
            retention.DispositionScheduleId = schedule.Id;
            retention.Save();
            // Refresh after Save so that IsEligibleForCutoff shows the server's view. Before the
            // event date is set, it is expected to be false.
            retention.Refresh(false);
            Console.WriteLine("record folder {0}: schedule '{1}', criterion '{2}', eligible for cutoff: {3}", caseFolder.Path, retention.GetActiveDispositionSchedule().Name,
                retention.GetCutoffCriterion().Name, retention.IsEligibleForCutoff);
            // The event date is set to yesterday so the folder is eligible for cutoff at once.
            retention.SetEventDate(closing.Id, DateTime.Now.AddDays(-1));
            retention.Save();
            retention.Refresh(false);
            Console.WriteLine("event '{0}' set: eligible for cutoff: {1}", closing.Name, retention.IsEligibleForCutoff);
            Folder.GetFolderInfo(caseFolder.Id, session).Cutoff();
            retention.Refresh(false);
            Console.WriteLine("cut off on {0:d}: state {1}, final disposition from {2:d}", retention.CutoffDate, retention.DispositionState, retention.FinalDispositionEligibility);
            // Transfer dates are computed from the cutoff date. Confirming each one is expected to
            // move the location to the archive.
            foreach (Obnevio.RepositoryAccess.Records.TransferDate due in Folder.GetFolderInfo(caseFolder.Id, session).CalculateTransferDates(retention.CutoffDate))
            {
                Folder.GetFolderInfo(caseFolder.Id, session).ConfirmTransfer(due.TransferId);
                retention.Refresh(false);
                Console.WriteLine("transfer {0} due {1:d} confirmed: state {2}, location {3}", due.TransferId, due.Date, retention.DispositionState,
                    Obnevio.RepositoryAccess.Records.Location.GetInfo(retention.LocationId, session).Name);
            }
            try
            {
                // The retention year has not passed, so final disposition is expected to be
                // refused.
                Folder.GetFolderInfo(caseFolder.Id, session).ConfirmFinalDisposition();
            }
            catch (ObnevioRepositoryException e)
            {
                Console.WriteLine("final disposition before the retention ends refused: " + e.Message);
            }

            // Briefcases: the example folder exported to a file, encrypted with a password and prepared for a client signature,
            // then imported into a new folder with that password.
            string briefcasePath = Path.Combine(Path.GetTempPath(), "example-" + stamp + ".lfb");
            // The briefcase holds the example folder with its subfolders. It is imported below
            // with the same password.
            using (BriefcaseExporter exporter = new BriefcaseExporter(session) { BriefcaseName = "Example " + stamp, PrepareForClientSignature = true })
            {
                exporter.AddEntry(folder.Id, BriefcaseSourceOptions.IncludeSubfolders);
                exporter.AddPassword("pw" + stamp);
                exporter.Export(briefcasePath);
            }
            Console.WriteLine("briefcase exported to {0}: {1} bytes", briefcasePath, new FileInfo(briefcasePath).Length);
            FolderInfo unpacked = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "Unpacked " + stamp, EntryNameOption.None, session), session);
            using (BriefcaseImporter importer = new BriefcaseImporter(session) { DestinationFolder = unpacked, Password = "pw" + stamp })
            {
                importer.Import(briefcasePath);
                Console.WriteLine("briefcase imported: {0}", importer.GetLastException() == null ? "no errors" : importer.GetLastException().Message);
            }
            // The import recreates the example folder by name inside the new folder, so Invoice 1
            // is found by this path.
            using (Stream stream = Document.GetDocumentInfo(Entry.GetEntryInfo(unpacked.Path + "\\" + folder.Name + "\\Invoice 1", session).Id, session).ReadEdoc(out contentType))
                Console.WriteLine("imported {0}\\{1}\\Invoice 1 reads: {2}; {3} = {4}", unpacked.Path, folder.Name, new StreamReader(stream).ReadToEnd(), amount.Name,
                    Document.GetDocumentInfo(Entry.GetEntryInfo(unpacked.Path + "\\" + folder.Name + "\\Invoice 1", session).Id, session).GetFieldValues()[amount.Name]);

            // Stamps and watermarks: a public stamp placed on page 1; a secure tag's watermark on the document.
            StampInfo approved = Stamp.Create(new StampInfo { Name = "Approved " + stamp, IsPublic = true, ImageData = image }, false, session);
            // Page 1 now carries the note, the redaction and this stamp.
            new StampAnnotation(Document.GetDocumentInfo(documentId, session), 1, Stamp.GetInfo(approved.Id, session)).Save();
            Console.WriteLine("stamp {0} '{1}' ({2} bytes) placed: page 1 now has {3} annotations", approved.Id, approved.Name, Stamp.GetInfo(approved.Id, session).ImageData.Length,
                Annotation.GetForPage(documentId, 1, session).Count);
            TagInfo confidential = Tag.Create(new TagInfo { Name = "Confidential " + stamp, IsSecure = true, WatermarkText = "CONFIDENTIAL", WatermarkTextSize = 12 }, false, session);
            Entry.GetEntryInfo(documentId, session).AssignTag(confidential, "");
            foreach (TagWatermark watermark in Document.GetTagWatermarks(documentId, session))
                Console.WriteLine("watermark on {0}: '{1}' size {2}", documentId, watermark.WatermarkText, watermark.WatermarkTextSize);

            // Audit log: what changed, read back from the current log; then the log is archived.
            AuditingFactory auditing = new AuditingFactory();
            using (StreamReader log = new StreamReader(auditing.GetCurrentLogContents(session)))
            {
                // The current log must hold at least one line, because the last element is read.
                string[] events = log.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Console.WriteLine("audit log: {0} events, the last: {1}", events.Length, events[events.Length - 1]);
            }
            // After rollover, the log that was current is listed among the archived logs.
            auditing.RolloverCurrentLog(session);
            using (Obnevio.RepositoryAccess.AuditLogReader logs = auditing.EnumArchivedAuditLogs(session))
                while (logs.Read())
                    Console.WriteLine("archived audit log: " + logs.Item);

            // Change notifications over the HTTP queue: entries made, renamed and deleted in the example folder are told of.
            NotificationManager notifications = new NotificationManager(session) { InternalCode = "HTTP-Long-Polling" };
            // The subscription is made before the changes, so they are queued for it.
            notifications.Subscribe(Folder.GetFolderInfo(folder.Id, session), NotificationSubscriptionScope.FolderTree,
                NotificationActivities.CreateEntry | NotificationActivities.DeleteEntry | NotificationActivities.MoveEntry, NotificationSubscriptionOptions.None);
            int noticed = Document.Create(folder, "Noticed", EntryNameOption.None, session);
            Entry.GetEntryInfo(noticed, session).RenameTo("Noticed and renamed");
            doomed = Entry.GetEntryInfo(noticed, session);
            doomed.Delete();
            doomed.Save();
            // The first wait is up to 10 s. TryGetNotification then drains what is already queued,
            // and the loop ends at the first null. DestPath is empty except for moves.
            for (Notification notification = notifications.WaitForNotification(TimeSpan.FromSeconds(10)); notification != null;
                notification = notifications.TryGetNotification())
                Console.WriteLine("notification {0}: {1} of entry {2} at {3}{4} by session {5}", notification.SequenceNumber, notification.ActivityType,
                    notification.ActivityMessage.EntryNs.EntryId, notification.ActivityMessage.EntryNs.Path,
                    notification.ActivityMessage.EntryNs.DestPath.Length > 0 ? " to " + notification.ActivityMessage.EntryNs.DestPath : "", notification.SessionId);
            notifications.Disconnect();

            // The same over LRNP, the notification manager's default (the repository's notification port, 5051 unless the registration names another).
            try
            {
                NotificationManager lrnp = new NotificationManager(session);
                lrnp.Subscribe(NotificationActivities.CreateEntry, NotificationSubscriptionOptions.None);
                noticed = Document.Create(folder, "Noticed over LRNP", EntryNameOption.None, session);
                Notification told = lrnp.WaitForNotification(10000);
                Console.WriteLine("LRNP notification {0}: {1} of entry {2} at {3}", told.SequenceNumber, told.ActivityType, told.ActivityMessage.EntryNs.EntryId,
                    told.ActivityMessage.EntryNs.Path);
                lrnp.Shutdown();
            }
            catch (Exception e)
            {
                Console.WriteLine("LRNP notifications unavailable: " + e.Message);
            }

            Repository repository = new Repository(session);
            repository.Refresh();
            Console.WriteLine("repository {0}: uuid {1}", registration.Name, repository.Uuid);

            // Entries, accounts, volumes and records made above are left on the server. Only the
            // session ends.
            session.LogOut();
            Console.WriteLine("logged out: authenticated = " + session.IsAuthenticated);
            return 0;
        }
    }
}
