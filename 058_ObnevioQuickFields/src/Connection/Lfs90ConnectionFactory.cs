using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Obnevio.BatchProcessor.Runtime;
using OnPageStoredEventHandler = Obnevio.BatchProcessor.Scanning.Output.ScanningOutputEvents.OnPageStoredEventHandler;
using Obnevio.ComponentModel;
using Lf = Obnevio.RepositoryAccess;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Opens direct connections to a repository through Obnevio.RepositoryAccess: the repository
    /// information (volumes, templates, tags, folders) and the document store of a document class.
    /// </summary>
    public class Lfs90ConnectionFactory : IConnectionFactory
    {
        /// <summary>
        /// The provider keeps the signed-in session; its Dispose logs out.
        /// </summary>
        public IRepositoryInfoProvider CreateRepositoryInformationProvider(ConnectionInfo info)
        {
            return new Lfs90RepositoryInfo(Lfs90Connection.LogIn(info));
        }

        /// <summary>Field values are checked by the repository when they are stored; there is no separate validator.</summary>
        public IFieldValidator CreateFieldValidator()
        {
            return null;
        }

        public ITrusteeInfoProvider CreateTrusteeInfoProvider(ConnectionInfo info)
        {
            return new Lfs90TrusteeInfo(info);
        }

        public IDocumentStore CreateDocumentStore(ConnectionInfo info)
        {
            return new Lfs90DocumentStore(info);
        }

        public string ApplicationName
        {
            get { return "Quick Fields"; }
        }
    }

    /// <summary>Signs in to the repository a connection names, and maps its items to the Batch Processor's.</summary>
    internal static class Lfs90Connection
    {
        public static Lf.Session LogIn(ConnectionInfo info)
        {
            // A connection with no profile throws before any sign-in.
            if (info == null || info.Profile == null || info.Profile.IsEmpty())
                throw new ArgumentException("The connection names no repository.", "info");
            Lf.Session session = new Lf.Session();
            Lf.RepositoryRegistration registration = new Lf.RepositoryRegistration(info.Profile.Server, info.Profile.Repository);
            // With Windows authentication no user name or password is passed.
            if (info.WindowsAuthentication)
                session.LogIn(registration);
            else
                session.LogIn(info.User, info.Password, registration);
            return session;
        }

        public static FieldType ToFieldType(Lf.FieldType type)
        {
            switch (type)
            {
                case Lf.FieldType.Date: return FieldType.Date;
                case Lf.FieldType.Time: return FieldType.Time;
                case Lf.FieldType.DateTime: return FieldType.DateTime;
                case Lf.FieldType.List: return FieldType.List;
                case Lf.FieldType.Number: return FieldType.Numeric;
                case Lf.FieldType.Blob: return FieldType.Binary;
                case Lf.FieldType.ShortInteger: return FieldType.Short;
                case Lf.FieldType.LongInteger: return FieldType.Long;
                // Any type not listed, strings included, maps to String.
                default: return FieldType.String;
            }
        }

        public static FieldProperties ToFieldProperties(Lf.IFieldInfo field, bool requiredForTemplate, int groupId)
        {
            // A field is required when it requires a value itself or the template requires it.
            FieldProperties properties = new FieldProperties
            {
                Id = field.Id,
                Name = field.Name,
                Type = ToFieldType(field.FieldType),
                Size = field.Length,
                IsRequired = field.IsRequired || requiredForTemplate,
                Regex = field.Constraint,
                RegexError = field.ConstraintError,
                DefaultValue = field.DefaultValue,
                IsMultiValued = field.IsMultiValue,
                Format = field.FormatPattern,
                GroupId = groupId
            };
            // Only list fields get their list values.
            if (field.FieldType == Lf.FieldType.List)
                properties.ListValues = new List<string>(field.GetItemList());
            return properties;
        }

        /// <summary>The folder at a path (backslash separated), made with its missing parents when asked.</summary>
        public static Lf.FolderInfo GetFolder(Lf.Session session, string path, string volumeName, bool create)
        {
            // Empty parts are dropped, so "\A\\B\" walks A, then B. A null or empty path gives the
            // root.
            Lf.FolderInfo folder = Lf.Folder.GetRootFolder(session);
            foreach (string name in (path ?? String.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Lf.EntryInfo child = Lf.Entry.TryGetEntryInfo(folder, name, session);
                if (child == null)
                {
                    // Without create, the first missing part returns null and nothing is made.
                    if (!create)
                        return null;
                    // Without a volume the folder is made under its parent; with one it is made by
                    // full path on that volume.
                    int id = String.IsNullOrEmpty(volumeName)
                        ? Lf.Folder.Create(folder, name, Lf.EntryNameOption.None, session)
                        : Lf.Folder.Create(folder.Path + "\\" + name, volumeName, Lf.EntryNameOption.None, session);
                    folder = Lf.Folder.GetFolderInfo(id, session);
                }
                else
                    folder = Lf.Folder.GetFolderInfo(child.Id, session);
            }
            return folder;
        }
    }

    /// <summary>The volumes, templates, tags and folders of a repository, read over one signed-in session.</summary>
    internal class Lfs90RepositoryInfo : IRepositoryInfoProvider
    {
        readonly Lf.Session session;

        public Lfs90RepositoryInfo(Lf.Session session)
        {
            this.session = session;
        }

        public IEnumerable<VolumeProperties> Volumes
        {
            get
            {
                List<VolumeProperties> volumes = new List<VolumeProperties>();
                // Read-only volumes are left out.
                using (Lf.VolumeInfoReader reader = Lf.Volume.EnumAll(session))
                    while (reader.Read())
                        if (!reader.Item.IsReadOnly)
                            volumes.Add(new VolumeProperties(reader.Item.Id, reader.Item.Name));
                return volumes;
            }
        }

        public IEnumerable<TemplateProperties> Templates
        {
            get
            {
                List<TemplateProperties> templates = new List<TemplateProperties>();
                using (Lf.TemplateInfoReader reader = Lf.Template.EnumAll(session))
                    while (reader.Read())
                        templates.Add(new TemplateProperties(reader.Item.Id, reader.Item.Name) { Repository = session.Repository.Name, User = session.UserName });
                return templates;
            }
        }

        public IEnumerable<TagProperties> Tags
        {
            get
            {
                List<TagProperties> tags = new List<TagProperties>();
                using (Lf.TagInfoReader reader = Lf.Tag.EnumAll(session))
                    while (reader.Read())
                        tags.Add(TagProperties.Create(reader.Item.Id, reader.Item.Name, reader.Item.Description, reader.Item.IsSecure, reader.Item.Name));
                return tags;
            }
        }

        /// <summary>Every field the repository defines.</summary>
        public IEnumerable<FieldProperties> Fields
        {
            get
            {
                List<FieldProperties> fields = new List<FieldProperties>();
                using (Lf.FieldInfoReader reader = Lf.Field.EnumAll(session))
                    while (reader.Read())
                        fields.Add(Lfs90Connection.ToFieldProperties(reader.Item, false, 0));
                return fields;
            }
        }

        /// <summary>
        /// Reads a field's definition again from the repository, by id, else by name; the field
        /// returned replaces the one given. The error when the repository has no such field.
        /// </summary>
        public UpdateResult<FieldProperties> UpdateField(FieldProperties field)
        {
            try
            {
                // An id above 0 is looked up by id, otherwise by name. A missing field throws and
                // comes back as the error result.
                Lf.FieldInfo info = field.Id > 0 ? Lf.Field.GetInfo(field.Id, session) : Lf.Field.GetInfo(field.Name, session);
                // Required and group come from the field given, so a field once required stays
                // required. Rank is kept.
                FieldProperties updated = Lfs90Connection.ToFieldProperties(info, field.IsRequired, field.GroupId);
                updated.Rank = field.Rank;
                // DestroyingUpdate is always set; ID and name flags are added only for the parts
                // that changed.
                UpdateResults results = UpdateResults.DestroyingUpdate;
                if (field.Id != updated.Id)
                    results |= UpdateResults.IDUpdated;
                if (field.Name != updated.Name)
                    results |= UpdateResults.NameUpdated;
                return new UpdateResult<FieldProperties>(updated, results, UpdateProperties.None);
            }
            catch (Exception ex)
            {
                return new UpdateResult<FieldProperties>(field, ex);
            }
        }

        /// <summary>The template with its fields as the repository holds them now; the empty template stays as it is.</summary>
        public TemplateProperties RetrieveFullTemplate(TemplateProperties template, bool getEditableFields, bool getCreatableFields, FieldValueStore fieldValues = null)
        {
            if (template == null || template.IsEmptyTemplate)
                return template;
            Lf.TemplateInfo info = template.Id > 0 ? Lf.Template.GetInfo(template.Id, true, session) : Lf.Template.GetInfo(template.Name, true, session);
            TemplateProperties full = new TemplateProperties(info.Id, info.Name)
            {
                Repository = session.Repository.Name,
                User = session.UserName,
                TimeStamp = DateTime.Now,
                IsInitialized = true
            };
            // Field positions are one-based.
            for (int position = 1; position <= info.FieldCount; position++)
            {
                FieldProperties field = Lfs90Connection.ToFieldProperties(info[position], info.IsFieldRequiredForTemplate(position), info.GetFieldGroupId(position));
                // Ranks are zero-based: position 1 gets rank 0.
                field.Rank = position - 1;
                full.Fields.Add(field);
            }
            return full;
        }

        /// <summary>Form-field rules are not read over this connection: no other field changes.</summary>
        public IList<int> UpdateFormFields(TemplateProperties template, FieldValueStore fieldStore, FieldProperties updatedField, object[] fieldValue, int index, bool updateParent)
        {
            return new List<int>();
        }

        /// <summary>
        /// Matches an entry again against the repository, by id, else by path: its id, name and path
        /// are brought up to date; NoMatch when the repository has no such entry.
        /// </summary>
        public UpdateResult<EntryProperties> UpdateEntry(EntryProperties entry, UpdateEntryFlags flags)
        {
            try
            {
                // Lookup by id comes first. The path is tried only when the id is 0 or unknown,
                // and it gets a leading backslash: "A\B" becomes "\A\B".
                Lf.EntryInfo info = entry.Id > 0 ? Lf.Entry.TryGetEntryInfo(entry.Id, session) : null;
                if (info == null && !String.IsNullOrEmpty(entry.Path))
                    info = Lf.Entry.TryGetEntryInfo(entry.Path.StartsWith("\\") ? entry.Path : "\\" + entry.Path, session);
                if (info == null)
                    return new UpdateResult<EntryProperties>(entry, UpdateResults.NoMatch, UpdateProperties.None);
                UpdateResults results = UpdateResults.None;
                if (entry.Id != info.Id)
                {
                    entry.Id = info.Id;
                    results |= UpdateResults.IDUpdated;
                }
                if (entry.Name != info.Name)
                {
                    entry.Name = info.Name;
                    results |= UpdateResults.NameUpdated;
                }
                // The path is always refreshed, but a changed path sets no flag.
                entry.Path = info.Path;
                return new UpdateResult<EntryProperties>(entry, results, UpdateProperties.None);
            }
            catch (Exception ex)
            {
                return new UpdateResult<EntryProperties>(entry, ex);
            }
        }

        /// <summary>Lets the user pick a folder from the repository's folder tree; the path chosen, or empty.</summary>
        public string BrowseForFolder(IWin32Window owner)
        {
            return BrowseForFolder(owner, null);
        }

        /// <summary>As <see cref="BrowseForFolder(IWin32Window)"/>, with the tree opened down to the folder at initialPath.</summary>
        public string BrowseForFolder(IWin32Window owner, string initialPath)
        {
            using (Form form = new Form())
            using (TreeView tree = new TreeView())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                form.Text = session.Repository.Name;
                form.ClientSize = new System.Drawing.Size(320, 360);
                form.StartPosition = FormStartPosition.CenterParent;
                tree.SetBounds(8, 8, 304, 308);
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(156, 324, 75, 26);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(237, 324, 75, 26);
                form.Controls.AddRange(new Control[] { tree, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                // Every node's Tag holds its FolderInfo. The "..." placeholder has no Tag and
                // gives a folder its expand sign before its listing is read.
                TreeNode root = new TreeNode("\\") { Tag = Lf.Folder.GetRootFolder(session) };
                AddLoadingNode(root);
                tree.Nodes.Add(root);
                tree.BeforeExpand += (sender, e) => LoadSubfolders(e.Node);
                LoadSubfolders(root);
                root.Expand();
                TreeNode node = root;
                // The tree is opened along initialPath, with names compared case-insensitively, as
                // far as they match. The deepest folder found is selected.
                foreach (string name in (initialPath ?? String.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    TreeNode child = null;
                    foreach (TreeNode candidate in node.Nodes)
                        if (String.Equals(candidate.Text, name, StringComparison.OrdinalIgnoreCase))
                            child = candidate;
                    if (child == null)
                        break;
                    node = child;
                    LoadSubfolders(node);
                    node.Expand();
                }
                tree.SelectedNode = node;
                // OK with no node selected still returns empty.
                if (form.ShowDialog(owner) == DialogResult.OK && tree.SelectedNode != null)
                    return ((Lf.FolderInfo)tree.SelectedNode.Tag).Path;
            }
            return String.Empty;
        }

        static void AddLoadingNode(TreeNode node)
        {
            node.Nodes.Add(new TreeNode("..."));
        }

        void LoadSubfolders(TreeNode node)
        {
            // Loads only when the single child is the placeholder (null Tag). A node already
            // loaded, including one with exactly one subfolder, is left alone.
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
                return;
            node.Nodes.Clear();
            Lf.EntryListingSettings settings = new Lf.EntryListingSettings();
            settings.AddColumn(Lf.SystemColumn.Id);
            settings.AddColumn(Lf.SystemColumn.Name);
            settings.AddColumn(Lf.SystemColumn.EntryType);
            settings.SetSortColumn(Lf.SystemColumn.Name, Lf.SortDirection.Ascending);
            using (Lf.FolderListing listing = ((Lf.FolderInfo)node.Tag).OpenFolderListing(settings))
            {
                // Listing rows are one-based.
                for (int row = 1; row <= listing.RowCount; row++)
                {
                    if (Convert.ToInt32(listing.GetDatum(row, Lf.SystemColumn.EntryType)) != (int)Lf.EntryType.Folder)
                        continue;
                    TreeNode child = new TreeNode(listing.GetDatumAsString(row, Lf.SystemColumn.Name))
                    {
                        Tag = Lf.Folder.GetFolderInfo(Convert.ToInt32(listing.GetDatum(row, Lf.SystemColumn.Id)), session)
                    };
                    AddLoadingNode(child);
                    node.Nodes.Add(child);
                }
            }
        }

        public void Dispose()
        {
            // Logs out only when the session is still signed in.
            if (session.IsAuthenticated)
                session.LogOut();
        }
    }

    /// <summary>Stores folders and documents (pages, template, field values, tags) into a repository.</summary>
    internal class Lfs90DocumentStore : IDocumentStore, IDisposable
    {
        readonly ConnectionInfo info;
        Lf.Session session;

        public Lfs90DocumentStore(ConnectionInfo info)
        {
            this.info = info;
        }

        Lf.Session Session
        {
            // Signs in on first use, not when the store is made.
            get { return session ?? (session = Lfs90Connection.LogIn(info)); }
        }

        public DocumentStoreResult<FolderProperties> CreateFolder(FolderProperties folder, CreateFolderOptions options)
        {
            // Session signs in here, outside the try, so a sign-in failure throws to the caller
            // instead of landing in Errors.
            DocumentStoreResult<FolderProperties> result = new DocumentStoreResult<FolderProperties> { Item = folder, Server = info.Profile.Server, UserName = Session.UserName };
            try
            {
                // Existence is checked first without creating anything, so CreatedNew can tell a
                // made folder from one that was already there. folder.Name serves as the path.
                bool existed = Lfs90Connection.GetFolder(Session, folder.Name, null, false) != null;
                Lf.FolderInfo created = Lfs90Connection.GetFolder(Session, folder.Name, folder.Volume == null ? null : folder.Volume.Name, true);
                folder.Id = created.Id;
                folder.Path = created.Path;
                result.CreatedNew = !existed;
                result.Success = true;
            }
            catch (Exception e)
            {
                result.Errors.Add(e);
            }
            return result;
        }

        public DocumentStoreResult<DocumentProperties> CreateDocument(DocumentProperties document, FolderProperties parentFolder, CreateDocumentOptions options, bool silent, IDocumentStoreEvents storeEvents)
        {
            // A null storeEvents means no page callback, and null page and metadata options mean
            // pages appended and values overwritten.
            return CreateDocument(document, parentFolder, options, null, null, silent, storeEvents == null ? null : new OnPageStoredEventHandler(storeEvents.FireOnPageStored));
        }

        /// <summary>This store keeps nothing between documents but its signed-in session: there is no cache to clear.</summary>
        public void ClearCache()
        {
        }

        /// <summary>
        /// Stores the document as the other overload does; into an existing document its pages go as
        /// pageOptions merge them and its field values as metaOptions say (null: pages appended,
        /// values overwritten). pageStored is called after each page stored.
        /// </summary>
        public DocumentStoreResult<DocumentProperties> CreateDocument(DocumentProperties document, FolderProperties parentFolder, CreateDocumentOptions options, UpdatePageOptions pageOptions, MetadataUpdateOptions metaOptions, bool silent, OnPageStoredEventHandler pageStored)
        {
            DocumentStoreResult<DocumentProperties> result = new DocumentStoreResult<DocumentProperties> { Item = document, Server = info.Profile.Server, UserName = Session.UserName };
            try
            {
                string volume = document.Volume == null || document.Volume.IsFolderVolumeTemplate ? null : document.Volume.Name;
                Lf.FolderInfo folder = Lfs90Connection.GetFolder(Session, parentFolder == null ? null : parentFolder.Name, volume, true);
                result.ParentFolder = folder.Path;
                // An existing id is reused only while the repository still has that entry;
                // otherwise a new document is made, renamed automatically on a name clash.
                int id = document.Id > 0 && Lf.Entry.TryGetEntryInfo(document.Id, Session) != null
                    ? document.Id
                    : Lf.Document.Create(folder, document.Name, volume, Lf.EntryNameOption.AutoRename, Session);
                // A new document has an id other than the one given: Id 0 becomes the new entry's
                // id.
                result.CreatedNew = id != document.Id;
                Lf.DocumentInfo stored = Lf.Document.GetDocumentInfo(id, Session);
                // The exclusive lock is held over all field, tag and page writes, and the finally
                // block releases it even when a write throws.
                stored.Lock(Lf.LockType.Exclusive);
                try
                {
                    if (document.Template != null && !document.Template.IsEmptyTemplate)
                    {
                        // Merging happens only into an existing document with metaOptions given;
                        // otherwise the given values are written as they are.
                        bool merge = !result.CreatedNew && metaOptions != null;
                        Lf.FieldValueCollection existing = merge ? stored.GetFieldValues() : null;
                        Lf.FieldValueCollection values = new Lf.FieldValueCollection();
                        foreach (KeyValuePair<string, object[]> value in document.FieldValues)
                        {
                            FieldProperties field = document.Template.GetFieldByName(value.Key);
                            bool multiValued = field != null && field.IsMultiValued;
                            object[] newValue = value.Value;
                            if (merge && existing.ContainsField(value.Key))
                                newValue = MergeFieldValue(metaOptions, value.Key, multiValued, ToValues(existing[value.Key]), newValue);
                            // A field left with no value is not written at all.
                            if (newValue == null || newValue.Length == 0)
                                continue;
                            // A multi-valued field takes the whole array, any other field only its
                            // first value: {"a", "b"} gives "a".
                            values[value.Key] = multiValued ? (object)newValue : newValue[0];
                        }
                        // PreserveTemplate keeps the document's own template when it has one, and
                        // only while merging.
                        string templateName = merge && metaOptions.PreserveTemplate && !String.IsNullOrEmpty(stored.TemplateName) ? stored.TemplateName : document.Template.Name;
                        stored.SetTemplate(templateName, values);
                    }
                    foreach (string tag in document.TagValues.TagNames)
                        stored.AssignTag(Lf.Tag.GetInfo(tag, Session), document.TagValues[tag]);
                    stored.Save();

                    UpdatePageOptions.MergeAction action = pageOptions == null ? UpdatePageOptions.MergeAction.Append : pageOptions.PagesMergeAction;
                    // When pages are stored, any merge action but Append or Prepend first deletes
                    // every existing page (1 to PageCount).
                    if (!result.CreatedNew && stored.PageCount > 0 && (pageOptions == null || pageOptions.StorePages)
                        && action != UpdatePageOptions.MergeAction.Append && action != UpdatePageOptions.MergeAction.Prepend)
                        stored.DeletePages(new Lf.PageRange(1, stored.PageCount));
                    int pageNumber = document.PageNumber;
                    int inserted = 0;
                    // With StorePages off the loop runs over an empty store and no page is
                    // written.
                    foreach (LfPage page in (pageOptions == null || pageOptions.StorePages) ? document.PageStore : new PageStore())
                    {
                        // Prepend inserts at positions 1, 2, 3 and so on, so the new pages keep
                        // their order ahead of the old ones.
                        Lf.PageInfo stored_page = action == UpdatePageOptions.MergeAction.Prepend && !result.CreatedNew ? stored.InsertPage(++inserted) : stored.AppendPage();
                        if (pageOptions == null || pageOptions.StorePageImage)
                        {
                            WritePart(stored_page, Lf.PagePart.Image, page.ImagePath);
                            WritePart(stored_page, Lf.PagePart.Locations, page.LocationsPath);
                        }
                        if ((pageOptions == null || pageOptions.StorePageText) && !String.IsNullOrEmpty(page.TextPath) && File.Exists(page.TextPath))
                            using (TextWriter writer = stored_page.WriteTextPagePart())
                                writer.Write(File.ReadAllText(page.TextPath));
                        // The count starts at document.PageNumber and goes up before the callback,
                        // so with PageNumber 0 the first page is reported as 1.
                        pageNumber++;
                        if (pageStored != null)
                            pageStored(document.Name, pageNumber);
                    }
                }
                finally
                {
                    stored.Unlock();
                }
                // Id and path are set on the document only once everything is stored and the lock
                // is released.
                document.Id = id;
                document.Path = Lf.Entry.GetEntryInfo(id, Session).Path;
                result.Success = true;
            }
            catch (Exception e)
            {
                result.Errors.Add(e);
            }
            return result;
        }

        /// <summary>The values a field of an existing document keeps, by the field's overwrite option.</summary>
        static object[] MergeFieldValue(MetadataUpdateOptions metaOptions, string fieldName, bool multiValued, object[] existing, object[] value)
        {
            MetadataUpdateOptions.FieldOverwriteOptions option;
            // A per-field exception overrides the general option, with separate tables for
            // multi-valued and single-valued fields.
            if (!(multiValued ? metaOptions.MultiValueFieldExceptions : metaOptions.FieldExceptions).TryGetValue(fieldName, out option))
                option = multiValued ? metaOptions.MVFieldOptions : metaOptions.FieldOptions;
            bool noValue = value == null || value.Length == 0;
            switch (option)
            {
                case MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty:
                    return noValue ? existing : value;
                case MetadataUpdateOptions.FieldOverwriteOptions.RetainExisting:
                    return existing;
                case MetadataUpdateOptions.FieldOverwriteOptions.RetainExistingIfNotEmpty:
                    // existing is never null here, because ToValues returns an empty array for no
                    // value.
                    return existing.Length == 0 ? value : existing;
                case MetadataUpdateOptions.FieldOverwriteOptions.Append:
                    // On a single-valued field, Append acts as OverwriteIfNotEmpty. On a
                    // multi-valued one, existing {a} with {b} gives {a, b}.
                    if (!multiValued || noValue)
                        return noValue ? existing : value;
                    List<object> all = new List<object>(existing);
                    all.AddRange(value);
                    return all.ToArray();
                default:
                    // Any other option takes the new value even when it is empty, and the field is
                    // then skipped when stored.
                    return value;
            }
        }

        static object[] ToValues(object value)
        {
            // Null or an empty string means no value; an array stays as it is, and a single value
            // is wrapped.
            if (value == null || (value as string) == String.Empty)
                return new object[0];
            return value as object[] ?? new[] { value };
        }

        static void WritePart(Lf.PageInfo page, Lf.PagePart part, string path)
        {
            if (String.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            // The whole file is read first, because the part's length must be given before its
            // bytes are written.
            byte[] data = File.ReadAllBytes(path);
            using (System.IO.Stream stream = page.WritePagePart(part, data.Length))
                stream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            if (session != null && session.IsAuthenticated)
                session.LogOut();
            // Clearing the session makes a later call sign in again.
            session = null;
        }
    }

    /// <summary>The repository user a connection signs in as.</summary>
    internal class Lfs90TrusteeInfo : ITrusteeInfoProvider
    {
        public Lfs90TrusteeInfo(ConnectionInfo info)
        {
            Info = info;
        }

        public ConnectionInfo Info { get; private set; }
    }
}
