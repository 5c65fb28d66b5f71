// Example of the repository client library (026): runs its core jobs, in order, against a
// repository server given on the command line and prints what came back.
//   mono RepositoryExample.exe host:port [repository] [user] [password]
using System;
using System.IO;
using System.Linq;
using System.Text;
using Obnevio.RepositoryAccess;

namespace RepositoryExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RepositoryExample host:port [repository] [user] [password]");
                return 2;
            }
            RepositoryRegistration registration = new RepositoryRegistration(args[0], args.Length > 1 ? args[1] : "REPO");
            string user = args.Length > 2 ? args[2] : "admin", password = args.Length > 3 ? args[3] : "admin";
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
            document.Lock(LockType.Exclusive);
            FieldValueCollection values = new FieldValueCollection();
            values[amount.Name] = 120.5m;
            values[keywords.Name] = new object[] { "paper", "blue" };
            document.SetTemplate(template.Name, values);
            document.Save();
            document.Unlock();
            document = Document.GetDocumentInfo(documentId, session);
            Console.WriteLine("metadata of {0}: template {1}; {2}", document.Name, document.TemplateName,
                string.Join("; ", document.GetFieldValues().Select(v => v.Key + " = " + (v.Value is object[] ? string.Join(",", (object[])v.Value) : Convert.ToString(v.Value)))));

            // Electronic file up and down.
            byte[] content = Encoding.UTF8.GetBytes("invoice text " + stamp);
            document.WriteEdoc("text/plain", content.Length, new MemoryStream(content));
            string contentType;
            using (Stream stream = Document.GetDocumentInfo(documentId, session).ReadEdoc(out contentType))
                Console.WriteLine("electronic file ({0}): {1}", contentType, new StreamReader(stream).ReadToEnd());

            // Pages up and down.
            PageInfo page = Document.GetDocumentInfo(documentId, session).AppendPage();
            using (TextWriter writer = page.WriteTextPagePart())
                writer.Write("first page of the invoice");
            byte[] image = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAWk1v8QAAAABJRU5ErkJggg==");
            using (Stream stream = page.WritePagePart(PagePart.Image, image.Length))
                stream.Write(image, 0, image.Length);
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
            Entry.GetEntryInfo(secondId, session).MoveTo(Folder.GetRootFolder(session), EntryNameOption.AutoRename);
            Console.WriteLine("moved: " + Entry.GetEntryInfo(secondId, session).Path);
            int copyId = Entry.GetEntryInfo(documentId, session).CopyTo(folder.Path + "\\Invoice 1 copy");
            Console.WriteLine("copied: {0} {1}", copyId, Entry.GetEntryInfo(copyId, session).Path);
            EntryInfo doomed = Entry.GetEntryInfo(secondId, session);
            doomed.Delete();
            doomed.Save();
            Console.WriteLine("deleted {0}: {1}", secondId, Entry.TryGetEntryInfo(secondId, session) == null ? "gone" : "still there");

            // Locks: a lock held by this session refuses another session's change; a persistent lock.
            Session other = new Session();
            other.LogIn(user, password, registration);
            document = Document.GetDocumentInfo(documentId, session);
            document.Lock(LockType.Exclusive);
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
            PersistentLock persistentLock = Document.GetDocumentInfo(documentId, session).LockPersistently("being reviewed");
            Console.WriteLine("persistent lock {0}: {1}", persistentLock.LockToken, Document.GetPersistentLock(documentId, session).Comment);
            Entry.Unlock(documentId, persistentLock.LockToken, session);

            // Versions: check out, write, check in, history.
            document = Document.GetDocumentInfo(documentId, session);
            document.PutUnderVersionControl();
            document = Document.GetDocumentInfo(documentId, session);
            document.CheckOut();
            content = Encoding.UTF8.GetBytes("invoice text, second version");
            document.WriteEdoc("text/plain", content.Length, new MemoryStream(content));
            document.CheckIn();
            VersionHistory history = Document.GetDocumentInfo(documentId, session).GetVersionHistory();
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

            session.LogOut();
            Console.WriteLine("logged out: authenticated = " + session.IsAuthenticated);
            return 0;
        }
    }
}
