// Stand-in for the repository server: entries. Reports and listings (XREPORT), properties and
// field values (PROPFIND, PROPPATCH), creating folders, documents and shortcuts (MKCOL, PUT,
// LOCK, XMKLINK on a new path), delete, move/rename, copy, temporary and persistent locks, tags
// of an entry, the electronic file and pages (GET, PUT, POST ?op=insertpg, XDELPAGE) and
// versions (VERSION-CONTROL, CHECKOUT, CHECKIN, UNCHECKOUT, UPDATE, version history), and the free
// name for a new child (GET ?op=namesuggestion on the path it would have).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static partial class Entries
    {
        private static Store Store
        {
            get { return Program.Store; }
        }

        public static void Handle(Context c, Entry entry, int version)
        {
            if (Security.Handle(c, entry) || Freezes.Handle(c, entry) || RecordsManagement.Handle(c, entry) || Annotations.Handle(c, entry) || Stamps.Watermarks(c, entry))
                return;
            switch (c.Method)
            {
                case "XREPORT":
                    Report(c, entry);
                    return;
                case "PROPFIND":
                    PropFind(c, entry, version);
                    return;
                case "PROPPATCH":
                    PropPatch(c, entry);
                    return;
                case "GET":
                    // "?vgroupid=0" asks for the document's version group: a version-controlled document
                    // is a group of its own (its id), any other none (0).
                    if (c.Query["op"] == "namesuggestion")
                    {
                        NameSuggestion(c, Store.Get(entry.ParentId), entry.Name);
                        return;
                    }
                    if (c.Query["vgroupid"] != null)
                    {
                        c.SendXml(200, new XElement(Ns.Cr + "vgroup", Ns.Declarations(), new XElement(Ns.Cr + "vgroupid", entry.VersionControlled ? entry.Id : 0)));
                        return;
                    }
                    Get(c, entry, version);
                    return;
                case "PUT":
                    Put(c, entry);
                    return;
                case "MKCOL":
                case "XMKLINK":
                    throw new ServerError(405, ServerError.Duplicate, "An entry of that name already exists.");
                case "DELETE":
                    Delete(c, entry);
                    return;
                case "MOVE":
                    Move(c, entry);
                    return;
                case "COPY":
                    Copy(c, entry);
                    return;
                case "LOCK":
                    Lock(c, entry, false);
                    return;
                case "UNLOCK":
                    Unlock(c, entry);
                    return;
                case "POST":
                    Post(c, entry);
                    return;
                case "XLINK":
                    CheckWrite(c, entry);
                    Metadata.EntryLinkOperations(c, entry);
                    return;
                case "XDELPAGE":
                    DeletePages(c, entry);
                    return;
                case "VERSION-CONTROL":
                case "CHECKOUT":
                case "CHECKIN":
                case "UNCHECKOUT":
                case "UPDATE":
                    VersionControl(c, entry, version);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument, "Method not served: " + c.Method);
        }

        /// <summary>"/lf/+LF/entry" itself: reports on several entries named in "multitarget".</summary>
        public static void HandleCollection(Context c)
        {
            if (c.Method == "XREPORT")
            {
                Report(c, Store.Get(1));
                return;
            }
            throw new ServerError(405, ServerError.InvalidArgument, "Method not served on the entry collection: " + c.Method);
        }

        /// <summary>The name a new child of the folder would get: the name itself while it is free, else the next free numbered one.</summary>
        private static void NameSuggestion(Context c, Entry folder, string name)
        {
            c.SendXml(200, new XElement(Ns.Cr + "name", Ns.Declarations(), Store.FreeName(folder.Id, name)));
        }

        /// <summary>A request on a path where no entry is: creation, else not found.</summary>
        public static void HandleMissingPath(Context c, List<string> names)
        {
            Entry folder = names.Count > 0 ? Store.Resolve(names.Take(names.Count - 1).ToList()) : null;
            if (c.Method == "GET" && c.Query["op"] == "namesuggestion" && folder != null && folder.Type == 1)
            {
                NameSuggestion(c, folder, names[names.Count - 1]);
                return;
            }
            bool create = c.Header("X-LF-CreateEntry") != null && (c.Method == "PUT" || c.Method == "MKCOL" || c.Method == "LOCK");
            if (!create && c.Method != "XMKLINK")
                throw new ServerError(404, ServerError.NotFound, "No entry at /" + string.Join("/", names));
            if (names.Count == 0)
                throw new ServerError(405, ServerError.Duplicate);
            Entry parent = Store.Resolve(names.Take(names.Count - 1).ToList());
            if (parent == null || parent.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "The parent folder does not exist.");
            CheckWrite(c, parent);
            string name = names[names.Count - 1];
            if (!IsValidName(name))
                throw new ServerError(400, ServerError.InvalidArgument, "Invalid entry name.");
            if (Values.ParseBool(c.Header("X-LF-Autorename")) || Values.ParseBool(c.Header("X-LF-AutoRename")))
                name = Store.FreeName(parent.Id, name);
            else if (Store.Child(parent.Id, name) != null)
                throw new ServerError(405, ServerError.Duplicate, "An entry of that name already exists.");

            int type;
            int linkTo = 0;
            if (c.Method == "XMKLINK")
            {
                type = 3;
                string target = c.Header("X-LF-Target") ?? "";
                linkTo = Program.ResolveEntryRef(target.Substring(target.LastIndexOf('/') + 1)).Id;
            }
            else if (c.Method == "MKCOL" || string.Equals(c.Header("X-LF-CreateEntry"), "folder", StringComparison.OrdinalIgnoreCase))
            {
                type = 1;
            }
            else
            {
                type = 2;
            }
            Entry entry = Store.Add(parent.Id, name, type, c.Session.Account.Name);
            entry.OwnerSid = c.Session.Account.Sid;
            entry.LinkTo = linkTo;
            string volume = c.Header("X-LF-Volume");
            if (!string.IsNullOrEmpty(volume))
                entry.Volume = Uri.UnescapeDataString(volume);
            if (type == 2 && parent.AutoVersionChildren)
            {
                // under version control from the start (version 1, as VERSION-CONTROL puts it), checked
                // out to its maker, who checks its first contents in
                entry.VersionControlled = true;
                Snapshot(c, entry, "");
                entry.CheckedOut = true;
                entry.CheckedOutBySid = entry.OwnerSid;
            }
            Touch(parent);
            Notifications.Publish(c, Notifications.CreateEntry, entry, Store.UserPath(entry));
            c.ResponseHeaders["X-LF-ID"] = entry.Id.ToString(CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-UUID"] = entry.Uuid.ToString("D");
            c.ResponseHeaders["X-LF-Realname"] = Store.UrlPath(entry);
            if (c.Method == "LOCK")
            {
                Lock(c, entry, true);
                return;
            }
            // A PUT that creates a document may carry its electronic file.
            if (type == 2 && c.Method == "PUT" && c.Body.Length > 0 && !Values.ParseBool(c.Header("X-LF-HeaderOnly")))
                WriteEdoc(c, entry);
            Store.Save();
            c.Send(201);
        }

        private static bool IsValidName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && !char.IsWhiteSpace(name[name.Length - 1])
                && !name.Any(ch => char.IsControl(ch) || ch == '\\');
        }

        private static void Touch(Entry entry)
        {
            entry.ModifiedUtc = DateTime.UtcNow;
            entry.ETag++;
        }

        #region locks

        public static TempLock LockOf(Entry entry)
        {
            return Program.Locks.FirstOrDefault(l => l.EntryId == entry.Id);
        }

        /// <summary>
        /// Refuses a change to an entry that another session has locked (temporarily or
        /// persistently) unless the request names the lock's token in its If header.
        /// </summary>
        public static void CheckWrite(Context c, Entry entry)
        {
            List<Guid> tokens = c.IfTokens();
            TempLock held = LockOf(entry);
            if (held != null && held.SessionToken != c.Session.Token && !tokens.Contains(held.Token))
                throw new ServerError(423, ServerError.Locked, "The entry is locked by " + held.OwnerName + ".");
            if (entry.PLockToken != null && entry.PLockSid != c.Session.Account.Sid && !tokens.Contains(Guid.Parse(entry.PLockToken)))
                throw new ServerError(423, ServerError.Locked, "The entry is persistently locked by " + entry.PLockOwner + ".");
            if (c.Session.ReadOnly)
                throw new ServerError(403, ServerError.AccessDenied, "The session is read-only.");
        }

        private static void Lock(Context c, Entry entry, bool created)
        {
            XDocument body = c.Xml();
            int seconds = Program.DefaultLockSeconds;
            string timeout = c.Header("Timeout") ?? "";
            double requested;
            if (timeout.StartsWith("Second-", StringComparison.OrdinalIgnoreCase)
                && double.TryParse(timeout.Substring(7), NumberStyles.Float, CultureInfo.InvariantCulture, out requested))
                seconds = (int)Math.Min(requested, int.MaxValue / 2);
            TempLock held = LockOf(entry);
            List<Guid> tokens = c.IfTokens();
            XElement extentElement = body == null ? null : body.Descendants().FirstOrDefault(e => e.Name.LocalName == "lockextent");
            bool refresh = body == null || !body.Descendants().Any(e => e.Name.LocalName == "lockscope");
            if (refresh)
            {
                // Refresh: the If header names the lock; a lockextent widens it (a comment
                // changes a persistent lock's comment).
                XElement newComment = body == null ? null : body.Descendants().FirstOrDefault(e => e.Name.LocalName == "comment");
                if (held != null && tokens.Contains(held.Token))
                {
                    if (extentElement != null)
                        held.Extent |= int.Parse(extentElement.Value, CultureInfo.InvariantCulture);
                    held.ExpiresUtc = DateTime.UtcNow.AddSeconds(seconds);
                    SendLock(c, held, 200);
                    return;
                }
                if (entry.PLockToken != null && tokens.Contains(Guid.Parse(entry.PLockToken)))
                {
                    if (extentElement != null)
                        entry.PLockExtent = int.Parse(extentElement.Value, CultureInfo.InvariantCulture);
                    if (newComment != null)
                        entry.PLockComment = newComment.Value;
                    Store.Save();
                    SendPersistentLock(c, entry);
                    return;
                }
                throw new ServerError(404, ServerError.LockNotFound, "No such lock.");
            }
            if (string.Equals(timeout.Trim(), "Infinite", StringComparison.OrdinalIgnoreCase))
            {
                // "Timeout: Infinite" asks for a persistent lock, kept in the store until it is
                // unlocked; the current user's own persistent lock is widened.
                if (held != null && held.SessionToken != c.Session.Token)
                    throw new ServerError(423, ServerError.Locked, "The entry is locked by " + held.OwnerName + ".");
                if (entry.PLockToken != null && entry.PLockSid != c.Session.Account.Sid)
                    throw new ServerError(423, ServerError.Locked, "The entry is persistently locked by " + entry.PLockOwner + ".");
                if (c.Header("If-Unmodified-Since") != null && c.Header("If-Unmodified-Since") != entry.ETag.ToString(CultureInfo.InvariantCulture))
                    throw new ServerError(412, ServerError.Locked, "The entry has changed.");
                XElement plockComment = body.Descendants().FirstOrDefault(e => e.Name.LocalName == "comment");
                if (entry.PLockToken == null)
                {
                    entry.PLockToken = Guid.NewGuid().ToString("D");
                    entry.PLockDateUtc = DateTime.UtcNow;
                }
                entry.PLockSid = c.Session.Account.Sid;
                entry.PLockOwner = c.Session.Account.Name;
                entry.PLockComment = plockComment == null ? "" : plockComment.Value;
                entry.PLockExtent |= extentElement == null ? 0xFF : int.Parse(extentElement.Value, CultureInfo.InvariantCulture);
                Store.Save();
                SendPersistentLock(c, entry);
                return;
            }
            if (held != null && held.SessionToken != c.Session.Token)
                throw new ServerError(423, ServerError.Locked, "The entry is locked by " + held.OwnerName + ".");
            if (entry.PLockToken != null && entry.PLockSid != c.Session.Account.Sid)
                throw new ServerError(423, ServerError.Locked, "The entry is persistently locked by " + entry.PLockOwner + ".");
            if (held != null)
                Program.Locks.Remove(held);
            XElement comment = body.Descendants().FirstOrDefault(e => e.Name.LocalName == "comment");
            TempLock newLock = new TempLock
            {
                Token = Guid.NewGuid(),
                EntryId = entry.Id,
                SessionToken = c.Session.Token,
                Sid = c.Session.Account.Sid,
                OwnerName = c.Session.Account.Name,
                Exclusive = body.Descendants().Any(e => e.Name.LocalName == "exclusive"),
                Extent = extentElement == null ? 0xFF : int.Parse(extentElement.Value, CultureInfo.InvariantCulture),
                ExpiresUtc = DateTime.UtcNow.AddSeconds(seconds),
                Comment = comment == null ? "" : comment.Value,
            };
            Program.Locks.Add(newLock);
            if (created)
                Store.Save();
            SendLock(c, newLock, created ? 201 : 200);
        }

        private static void SendPersistentLock(Context c, Entry entry)
        {
            c.ResponseHeaders["Lock-Token"] = "<urn:uuid:" + entry.PLockToken + ">";
            c.ResponseHeaders["X-LF-ID"] = entry.Id.ToString(CultureInfo.InvariantCulture);
            c.SendXml(200, new XElement(Ns.Cr + "plocks", Ns.Declarations(), PersistentLockXml(entry)));
        }

        private static void SendLock(Context c, TempLock held, int status)
        {
            int seconds = (int)Math.Max(0, (held.ExpiresUtc - DateTime.UtcNow).TotalSeconds);
            c.ResponseHeaders["Lock-Token"] = "<urn:uuid:" + held.Token.ToString("D") + ">";
            c.ResponseHeaders["Timeout"] = "Second-" + seconds.ToString(CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-ID"] = held.EntryId.ToString(CultureInfo.InvariantCulture);
            c.Send(status);
        }

        private static void Unlock(Context c, Entry entry)
        {
            string header = c.Header("Lock-Token") ?? "";
            TempLock held = LockOf(entry);
            if (held != null && header.IndexOf(held.Token.ToString("D"), StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Program.Locks.Remove(held);
                c.Send(204);
                return;
            }
            if (entry.PLockToken != null && header.IndexOf(entry.PLockToken, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                entry.PLockToken = entry.PLockSid = entry.PLockOwner = entry.PLockComment = null;
                entry.PLockExtent = 0;
                Store.Save();
                c.Send(204);
                return;
            }
            throw new ServerError(409, ServerError.LockNotFound, "No such lock.");
        }

        #endregion

        #region delete, move, copy

        private static void Delete(Context c, Entry entry)
        {
            if (c.Query["tagid"] != null)
            {
                CheckWrite(c, entry);
                int tagId = int.Parse(c.Query["tagid"], CultureInfo.InvariantCulture);
                if (entry.Tags.RemoveAll(a => a.TagId == tagId) == 0)
                    throw new ServerError(404, ServerError.NotFound, "The tag is not on the entry.");
                Touch(entry);
                Store.Save();
                c.Send(200);
                return;
            }
            if (entry.Id == 1)
                throw new ServerError(403, ServerError.AccessDenied, "The root folder cannot be deleted.");
            foreach (Entry e in Store.Data.Entries.Where(x => Store.IsAncestor(entry, x)).ToList())
                CheckWrite(c, e);
            Entry parent = Store.Get(entry.ParentId);
            Program.Locks.RemoveAll(l => Store.Get(l.EntryId) == null || Store.IsAncestor(entry, Store.Get(l.EntryId)));
            Notifications.Publish(c, Notifications.DeleteEntry, entry, Store.UserPath(entry));
            Recycling.Recycle(c.Session, entry);
            // Shortcuts to what was deleted point nowhere now; they go too.
            foreach (Entry shortcut in Store.Data.Entries.Where(e => e.Type == 3 && Store.Get(e.LinkTo) == null).ToList())
                Store.Remove(shortcut);
            Touch(parent);
            Store.Save();
            c.Send(204);
        }

        /// <summary>Parent folder and name of a Destination header ("/Folder/Name", with or without "/lf").</summary>
        private static Entry Destination(Context c, out string name)
        {
            string destination = c.Header("Destination");
            if (string.IsNullOrEmpty(destination))
                throw new ServerError(400, ServerError.InvalidArgument, "No Destination.");
            Uri absolute;
            if (Uri.TryCreate(destination, UriKind.Absolute, out absolute) && absolute.Scheme.StartsWith("http", StringComparison.Ordinal))
                destination = absolute.AbsolutePath;
            List<string> segments = Program.Segments(destination);
            if (segments.Count > 0 && segments[0] == "lf")
                segments.RemoveAt(0);
            List<string> names = Program.EntryNames(segments);
            if (names.Count == 0)
                throw new ServerError(400, ServerError.InvalidArgument, "Bad Destination.");
            name = names[names.Count - 1];
            Entry parent = Store.Resolve(names.Take(names.Count - 1).ToList());
            if (parent == null || parent.Type != 1)
                throw new ServerError(404, ServerError.NotFound, "The destination folder does not exist.");
            if (!IsValidName(name))
                throw new ServerError(400, ServerError.InvalidArgument, "Invalid entry name.");
            return parent;
        }

        /// <summary>The name to use at the destination, after Overwrite and auto-rename.</summary>
        private static string TargetName(Context c, Entry parent, string name, Entry moving)
        {
            Entry existing = Store.Child(parent.Id, name);
            if (existing == null || (moving != null && existing.Id == moving.Id))
                return name;
            if (Values.ParseBool(c.Header("X-LF-Autorename")))
                return Store.FreeName(parent.Id, name, moving == null ? 0 : moving.Id);
            if (Values.ParseBool(c.Header("Overwrite")))
            {
                CheckWrite(c, existing);
                Store.Remove(existing);
                return name;
            }
            throw new ServerError(412, ServerError.Duplicate, "An entry of that name already exists.");
        }

        private static void Move(Context c, Entry entry)
        {
            if (entry.Id == 1)
                throw new ServerError(403, ServerError.AccessDenied, "The root folder cannot be moved.");
            CheckWrite(c, entry);
            string name;
            Entry parent = Destination(c, out name);
            if (Store.IsAncestor(entry, parent))
                throw new ServerError(409, ServerError.InvalidArgument, "A folder cannot be moved into itself.");
            CheckWrite(c, parent);
            name = TargetName(c, parent, name, entry);
            Touch(Store.Get(entry.ParentId));
            string from = Store.UserPath(entry);
            entry.ParentId = parent.Id;
            entry.Name = name;
            Touch(entry);
            Touch(parent);
            Store.Save();
            Notifications.Publish(c, Notifications.MoveEntry, entry, from, Store.UserPath(entry));
            c.ResponseHeaders["X-LF-Realname"] = Store.UrlPath(entry);
            c.ResponseHeaders["X-LF-ID"] = entry.Id.ToString(CultureInfo.InvariantCulture);
            c.Send(201);
        }

        private static void Copy(Context c, Entry entry)
        {
            string name;
            Entry parent = Destination(c, out name);
            if (entry.Type == 1 && Store.IsAncestor(entry, parent))
                throw new ServerError(409, ServerError.InvalidArgument, "A folder cannot be copied into itself.");
            CheckWrite(c, parent);
            name = TargetName(c, parent, name, null);
            bool foldersOnly = (c.Header("X-LF-CopyEntryOptions") ?? "").IndexOf("FoldersOnly", StringComparison.OrdinalIgnoreCase) >= 0;
            Entry copy = Store.Copy(entry, parent.Id, name, c.Session.Account.Name, foldersOnly);
            string volume = c.Header("X-LF-Volume");
            if (!string.IsNullOrEmpty(volume))
                copy.Volume = Uri.UnescapeDataString(volume);
            Touch(parent);
            Store.Save();
            c.ResponseHeaders["X-LF-ID"] = copy.Id.ToString(CultureInfo.InvariantCulture);
            c.ResponseHeaders["X-LF-Realname"] = Store.UrlPath(copy);
            c.Send(201);
        }

        #endregion

        #region persistent locks

        /// <summary>"/lf/+LF/plock/{id}": the persistent locks of an entry (GET, zero or one) or its removal (DELETE).</summary>
        public static void HandlePersistentLocks(Context c, List<string> rest)
        {
            if (rest.Count == 0)
                throw new ServerError(404, ServerError.NotFound);
            Entry entry = Program.ResolveEntryRef(rest[0]);
            switch (c.Method)
            {
                case "GET":
                    // No persistent lock is an empty list.
                    c.SendXml(200, new XElement(Ns.Cr + "plocks", Ns.Declarations(), entry.PLockToken == null ? null : PersistentLockXml(entry)));
                    return;
                case "DELETE":
                case "UNLOCK":
                    if (entry.PLockToken == null)
                        throw new ServerError(409, ServerError.LockNotFound, "The entry has no persistent lock.");
                    if (entry.PLockSid != c.Session.Account.Sid && !c.IfTokens().Contains(Guid.Parse(entry.PLockToken)))
                        throw new ServerError(423, ServerError.Locked, "The persistent lock is held by " + entry.PLockOwner + ".");
                    entry.PLockToken = entry.PLockSid = entry.PLockOwner = entry.PLockComment = null;
                    entry.PLockExtent = 0;
                    Store.Save();
                    c.Send(204);
                    return;
            }
            throw new ServerError(405, ServerError.InvalidArgument);
        }

        /// <summary>A "plock" element as PersistentLock.FromXml reads it.</summary>
        private static XElement PersistentLockXml(Entry entry)
        {
            return new XElement(Ns.Cr + "plock",
                new XAttribute("locktoken", entry.PLockToken),
                new XAttribute("sid", entry.PLockSid ?? ""),
                new XAttribute("tocid", entry.Id),
                new XAttribute("mime", entry.EdocMime ?? ""),
                new XAttribute("extension", entry.Extension ?? ""),
                new XAttribute("comment", entry.PLockComment ?? ""),
                new XAttribute("lockextent", entry.PLockExtent),
                new XAttribute("created", entry.PLockDateUtc.ToString("o", CultureInfo.InvariantCulture)));
        }

        #endregion
    }
}
