// Stand-in for the repository server: the store it keeps on disk. store.xml holds the entries
// (folders, documents, shortcuts), their metadata, pages, electronic files, versions, the
// templates and fields, the accounts and the persistent locks; the contents of pages and
// electronic files are files under "blobs". Temporary locks and sessions live in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace RepositoryServer
{
    public partial class Account
    {
        public string Name;
        public string PasswordHash;
        public string Sid;
        public DateTime LastLogOnUtc;
        public DateTime LastLogOffUtc;
    }

    public class FieldValue
    {
        public string Name;
        public List<string> Values = new List<string>();
    }

    public partial class Page
    {
        public long Id;
        public string Image;       // blob names; null when the part is empty
        public string Text;
        public string Locations;
        public string Thumbnail;
        public string ImageType;
    }

    /// <summary>The document's state at one version: metadata, electronic file and pages.</summary>
    public class VersionRecord
    {
        public int Number;
        public DateTime CreatedUtc;
        public string CreatorName;
        public string CreatorSid;
        public string Comment;
        public string Template;
        public List<FieldValue> Fields = new List<FieldValue>();
        public string Edoc;
        public string EdocMime;
        public string Extension;
        public long EdocSize;
        public DateTime EdocModifiedUtc;
        public List<Page> Pages = new List<Page>();
    }

    public partial class Entry
    {
        public int Id;
        public int ParentId;
        public string Name;
        public int Type;            // 1 folder, 2 document, 3 shortcut
        public Guid Uuid;
        public DateTime CreatedUtc;
        public DateTime ModifiedUtc;
        public string CreatorName;
        public string OwnerSid;
        public string Volume = "DEFAULT";
        public string Comment = "";
        public string Language = "";
        public bool IsNotIndexable;
        public int ClassificationLevel;
        public long ETag = 1;
        public string Template = "";
        public List<FieldValue> Fields = new List<FieldValue>();
        public string Geography;
        public string GeoText;
        public List<TagApplication> Tags = new List<TagApplication>();
        // documents
        public string Edoc;
        public string EdocMime = "";
        public string Extension = "";
        public long EdocSize;
        public DateTime EdocModifiedUtc;
        public List<Page> Pages = new List<Page>();
        public bool VersionControlled;
        public bool CheckedOut;
        public string CheckedOutBySid;
        public List<VersionRecord> Versions = new List<VersionRecord>();
        // folders
        public bool AutoVersionChildren;
        // shortcuts
        public int LinkTo;
        // persistent lock
        public string PLockToken;
        public string PLockSid;
        public string PLockOwner;
        public string PLockComment;
        public DateTime PLockDateUtc;
        public int PLockExtent;

        public FieldValue GetField(string name)
        {
            return Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>A tag applied to an entry, with the comment given when it was applied.</summary>
    public class TagApplication
    {
        public int TagId;
        public string Comment = "";
    }

    public class FieldDef
    {
        public int Id;
        public string Name;
        public string Type = "S";       // S L B D A T N H I
        public int Flags;
        public int MaxLength = 100;
        public string Description = "";
        public string Default = "";
        public int Format;
        public string Pattern = "";
        public string Currency = "";
        public string Constraint = "";
        public string ConstraintError = "";
        public List<string> ListItems = new List<string>();

        public bool IsMultiValue
        {
            get { return (Flags & 0x1) != 0; }
        }
    }

    public class TemplateField
    {
        public string Name;
        public int GroupId;
        public int LocalFlags;
    }

    public class TemplateGroup
    {
        public int Id;
        public string Name;
    }

    public class TemplateDef
    {
        public int Id;
        public string Name;
        public string Description = "";
        public string Color = "";
        public List<TemplateField> Fields = new List<TemplateField>();
        public List<TemplateGroup> Groups = new List<TemplateGroup>();
    }

    public class Tag
    {
        public int Id;
        public string Name;
        public string Description = "";
        public bool IsSecure;
        public string WatermarkText = "";
        public bool WatermarkRequired;
        public int WatermarkAngle;
        public int WatermarkSize;
        public int WatermarkX;
        public int WatermarkY;
        public int WatermarkIntensity;
    }

    public class LinkType
    {
        public int Id;
        public string SourceLabel = "";
        public string TargetLabel = "";
        public string Description = "";
    }

    public class EntryLink
    {
        public int Id;
        public int SourceId;
        public int TargetId;
        public int LinkTypeId;
        public string Comment = "";
    }

    [XmlRoot("store")]
    public partial class StoreData
    {
        public Guid RepositoryGuid = Guid.NewGuid();
        public int NextEntryId = 2;
        public int NextFieldId = 1;
        public int NextTemplateId = 1;
        public int NextTagId = 1;
        public int NextLinkTypeId = 1;
        public int NextLinkId = 1;
        public long NextPageId = 1;
        public List<Account> Accounts = new List<Account>();
        public List<Entry> Entries = new List<Entry>();
        public List<FieldDef> Fields = new List<FieldDef>();
        public List<TemplateDef> Templates = new List<TemplateDef>();
        public List<Tag> Tags = new List<Tag>();
        public List<LinkType> LinkTypes = new List<LinkType>();
        public List<EntryLink> Links = new List<EntryLink>();
    }

    /// <summary>The store: loaded at start, written back after each change.</summary>
    public class Store
    {
        public readonly object Sync = new object();
        public StoreData Data;
        private readonly string directory;
        private readonly string blobDirectory;
        private Dictionary<int, Entry> byId;

        public Store(string directory)
        {
            this.directory = Path.GetFullPath(directory);
            blobDirectory = Path.Combine(this.directory, "blobs");
            Directory.CreateDirectory(blobDirectory);
            string file = Path.Combine(this.directory, "store.xml");
            if (File.Exists(file))
            {
                using (FileStream stream = File.OpenRead(file))
                    Data = (StoreData)new XmlSerializer(typeof(StoreData)).Deserialize(stream);
            }
            else
            {
                Data = new StoreData();
                DateTime now = DateTime.UtcNow;
                Data.Entries.Add(new Entry { Id = 1, ParentId = 0, Name = "", Type = 1, Uuid = Guid.NewGuid(), CreatedUtc = now, ModifiedUtc = now, CreatorName = "admin" });
            }
            Reindex();
        }

        public string DirectoryPath
        {
            get { return directory; }
        }

        public void Reindex()
        {
            byId = Data.Entries.ToDictionary(e => e.Id);
        }

        public void Save()
        {
            string file = Path.Combine(directory, "store.xml");
            string temp = file + ".tmp";
            using (FileStream stream = File.Create(temp))
                new XmlSerializer(typeof(StoreData)).Serialize(stream, Data);
            if (File.Exists(file))
                File.Delete(file);
            File.Move(temp, file);
        }

        #region accounts

        public static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
        }

        /// <summary>Adds the accounts named in the setting that the store does not hold yet.</summary>
        public void EnsureAccounts(string setting)
        {
            foreach (string pair in (setting ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = pair.IndexOf(':');
                string name = (colon < 0 ? pair : pair.Substring(0, colon)).Trim();
                string password = colon < 0 ? "" : pair.Substring(colon + 1);
                if (name.Length == 0 || FindAccount(name) != null)
                    continue;
                uint rid = (uint)(1000 + Data.Accounts.Count);
                Data.Accounts.Add(new Account
                {
                    Name = name,
                    PasswordHash = Hash(password),
                    // A repository account's identifier: authority 9 (this repository), the
                    // repository's number and the account's number.
                    Sid = string.Format(CultureInfo.InvariantCulture, "S-1-9-{0}-{1}", BitConverter.ToUInt32(Data.RepositoryGuid.ToByteArray(), 0) & 0x7FFFFFFF, rid),
                });
            }
        }

        public Account FindAccount(string name)
        {
            return Data.Accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Account FindAccountBySid(string sid)
        {
            return Data.Accounts.FirstOrDefault(a => a.Sid == sid);
        }

        #endregion

        #region entries

        public Entry Get(int id)
        {
            Entry entry;
            return byId.TryGetValue(id, out entry) ? entry : null;
        }

        public Entry GetByUuid(Guid uuid)
        {
            return Data.Entries.FirstOrDefault(e => e.Uuid == uuid);
        }

        public IEnumerable<Entry> Children(int parentId)
        {
            return Data.Entries.Where(e => e.ParentId == parentId && e.Id != 1);
        }

        public Entry Child(int parentId, string name)
        {
            return Children(parentId).FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The entry at a path given as names from the root, or null.</summary>
        public Entry Resolve(IList<string> names)
        {
            Entry current = Get(1);
            foreach (string name in names)
            {
                current = Child(current.Id, name);
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>User form of an entry's path, e.g. "\Docs\Report".</summary>
        public string UserPath(Entry entry)
        {
            List<string> names = new List<string>();
            for (Entry e = entry; e != null && e.Id != 1; e = Get(e.ParentId))
                names.Insert(0, e.Name);
            return "\\" + string.Join("\\", names);
        }

        /// <summary>Protocol form of an entry's path: "/" separates, a "/" inside a name is "\".</summary>
        public string ProtocolPath(Entry entry)
        {
            List<string> names = new List<string>();
            for (Entry e = entry; e != null && e.Id != 1; e = Get(e.ParentId))
                names.Insert(0, e.Name.Replace('/', '\\'));
            return "/" + string.Join("/", names);
        }

        /// <summary>URL form of an entry's path, each name escaped as the client escapes it.</summary>
        public string UrlPath(Entry entry)
        {
            List<string> names = new List<string>();
            for (Entry e = entry; e != null && e.Id != 1; e = Get(e.ParentId))
                names.Insert(0, Uri.EscapeDataString(e.Name.Replace('/', '\\')).Replace(".", "%2e"));
            return "/" + string.Join("/", names);
        }

        public bool IsAncestor(Entry ancestor, Entry entry)
        {
            for (Entry e = entry; e != null; e = e.Id == 1 ? null : Get(e.ParentId))
            {
                if (e.Id == ancestor.Id)
                    return true;
            }
            return false;
        }

        /// <summary>A free name in the folder: the name itself, else "name (2)", "name (3)", ...</summary>
        public string FreeName(int parentId, string name, int skipId = 0)
        {
            Func<string, bool> taken = n => Children(parentId).Any(e => e.Id != skipId && string.Equals(e.Name, n, StringComparison.OrdinalIgnoreCase));
            if (!taken(name))
                return name;
            for (int i = 2; ; i++)
            {
                string candidate = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, i);
                if (!taken(candidate))
                    return candidate;
            }
        }

        public Entry Add(int parentId, string name, int type, string creator)
        {
            DateTime now = DateTime.UtcNow;
            Entry entry = new Entry
            {
                Id = Data.NextEntryId++,
                ParentId = parentId,
                Name = name,
                Type = type,
                Uuid = Guid.NewGuid(),
                CreatedUtc = now,
                ModifiedUtc = now,
                CreatorName = creator,
            };
            Data.Entries.Add(entry);
            byId[entry.Id] = entry;
            return entry;
        }

        /// <summary>Removes an entry with all it holds, and the contents of its pages and files.</summary>
        public void Remove(Entry entry)
        {
            foreach (Entry child in Children(entry.Id).ToList())
                Remove(child);
            foreach (string blob in Blobs(entry))
                DeleteBlob(blob);
            Data.Entries.Remove(entry);
            byId.Remove(entry.Id);
            Data.Links.RemoveAll(l => l.SourceId == entry.Id || l.TargetId == entry.Id);
        }

        private static IEnumerable<string> Blobs(Entry entry)
        {
            List<string> blobs = new List<string> { entry.Edoc };
            IEnumerable<Page> pages = entry.Pages.Concat(entry.Versions.SelectMany(v => v.Pages));
            foreach (Page page in pages)
                blobs.AddRange(new[] { page.Image, page.Text, page.Locations, page.Thumbnail });
            blobs.AddRange(entry.Versions.Select(v => v.Edoc));
            return blobs.Where(b => b != null).Distinct();
        }

        /// <summary>Copies an entry (and, for a folder, what it holds) into a folder.</summary>
        public Entry Copy(Entry source, int parentId, string name, string creator, bool foldersOnly)
        {
            Entry copy = Add(parentId, name, source.Type, creator);
            copy.OwnerSid = source.OwnerSid;
            copy.Volume = source.Volume;
            copy.Comment = source.Comment;
            copy.Language = source.Language;
            copy.IsNotIndexable = source.IsNotIndexable;
            copy.Template = source.Template;
            copy.Fields = source.Fields.Select(f => new FieldValue { Name = f.Name, Values = new List<string>(f.Values) }).ToList();
            copy.Tags = source.Tags.Select(t => new TagApplication { TagId = t.TagId, Comment = t.Comment }).ToList();
            copy.LinkTo = source.LinkTo;
            copy.EdocMime = source.EdocMime;
            copy.Extension = source.Extension;
            copy.EdocSize = source.EdocSize;
            copy.EdocModifiedUtc = source.EdocModifiedUtc;
            copy.Edoc = CopyBlob(source.Edoc);
            copy.Pages = source.Pages.Select(CopyPage).ToList();
            foreach (Entry child in Children(source.Id).ToList())
            {
                if (!foldersOnly || child.Type == 1)
                    Copy(child, copy.Id, child.Name, creator, foldersOnly);
            }
            return copy;
        }

        public Page CopyPage(Page page)
        {
            return new Page
            {
                Id = Data.NextPageId++,
                Image = CopyBlob(page.Image),
                Text = CopyBlob(page.Text),
                Locations = CopyBlob(page.Locations),
                Thumbnail = CopyBlob(page.Thumbnail),
                ImageType = page.ImageType,
            };
        }

        #endregion

        #region blobs

        /// <summary>Keeps the data under a new name, with its SHA-1 checksum beside it ("name.sha1") for volume checks.</summary>
        public string WriteBlob(byte[] data)
        {
            string name = Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(blobDirectory, name), data);
            File.WriteAllText(Path.Combine(blobDirectory, name + ".sha1"), Checksum(data));
            return name;
        }

        public static string Checksum(byte[] data)
        {
            using (SHA1 sha1 = SHA1.Create())
                return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", "");
        }

        /// <summary>Checks a blob against its checksum: "missingdata", "missingcksums", "mismatches", or null when it holds.</summary>
        public string CheckBlob(string name)
        {
            string path = Path.Combine(blobDirectory, name);
            if (!File.Exists(path))
                return "missingdata";
            if (!File.Exists(path + ".sha1"))
                return "missingcksums";
            return File.ReadAllText(path + ".sha1").Trim() == Checksum(File.ReadAllBytes(path)) ? null : "mismatches";
        }

        public byte[] ReadBlob(string name)
        {
            return name == null ? null : File.ReadAllBytes(Path.Combine(blobDirectory, name));
        }

        /// <summary>Where a blob's file lies in the store (a document's "filepath").</summary>
        public string BlobPath(string name)
        {
            return Path.Combine(blobDirectory, name);
        }

        public void DeleteBlob(string name)
        {
            if (name != null && File.Exists(Path.Combine(blobDirectory, name)))
                File.Delete(Path.Combine(blobDirectory, name));
            if (name != null && File.Exists(Path.Combine(blobDirectory, name + ".sha1")))
                File.Delete(Path.Combine(blobDirectory, name + ".sha1"));
        }

        public string CopyBlob(string name)
        {
            return name == null ? null : WriteBlob(ReadBlob(name));
        }

        #endregion

        #region metadata

        public FieldDef FindField(string name)
        {
            return Data.Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public TemplateDef FindTemplate(string name)
        {
            return Data.Templates.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
