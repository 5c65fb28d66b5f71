using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// The saved connection of a document class to a repository: server, repository and user.
    /// The password is never kept in the session.
    /// </summary>
    [Serializable]
    public class ConnectionProfile
    {
        internal const string XmlNamespace = "http:\\obnevio\\quickfields\\connection";

        public ConnectionProfile()
        {
        }

        public ConnectionProfile(string server, string repository)
        {
            Server = server;
            Repository = repository;
        }

        /// <summary>
        /// An empty profile whose password is kept for this run only when <paramref name="securePassword"/> is set.
        /// </summary>
        public ConnectionProfile(bool securePassword)
        {
            this.securePassword = securePassword;
        }

        /// <summary>Whether the connection to the server is encrypted.</summary>
        public bool UseSSL { get; set; }
        /// <summary>Whether the repository is a hosted (cloud) one, signed in to with a token.</summary>
        public bool UseCloud { get; set; }
        /// <summary>Whether the user signs in through the directory server, which gives a token.</summary>
        public bool UseLfds { get; set; }
        /// <summary>The sign-in token of a cloud or directory sign-in.</summary>
        public string SamlToken { get; set; }
        /// <summary>The key of the repository session the sign-in opened.</summary>
        public string SessionKey { get; set; }

        public string Server { get; set; }
        public string Repository { get; set; }
        /// <summary>The name the profile is chosen by, such as the document class it belongs to.</summary>
        public string ProfileName { get; set; }
        public string User { get; set; }
        public bool WindowsAuthentication { get; set; }
        /// <summary>The password of this connection only; it is not written with the profile.</summary>
        [NonSerialized]
        string password;
        public string Password { get { return password; } set { password = value; } }
        /// <summary>Whether a derived profile keeps its password for this run only (set by the profile that asks for it).</summary>
        [NonSerialized]
        protected bool securePassword;
        /// <summary>The program the connection is opened for, as the repository shows it.</summary>
        public string ApplicationName { get; set; }
        /// <summary>Whether the user signs in each time (the password is not saved).</summary>
        public bool RequireLogin { get; set; }
        /// <summary>Whether sign-in information for this run has been given; cleared when a sign-in fails.</summary>
        [NonSerialized]
        bool loginInformationAvailable;
        public bool LoginInformationAvailable { get { return loginInformationAvailable; } set { loginInformationAvailable = value; } }

        public bool IsEmpty()
        {
            return String.IsNullOrEmpty(Server) && String.IsNullOrEmpty(Repository);
        }

        public ConnectionInfo ToConnectionInfo()
        {
            return CreateConnectionInformationObject();
        }

        public ConnectionInfo ToConnectionInfo(string applicationName)
        {
            ConnectionInfo info = CreateConnectionInformationObject();
            info.ApplicationName = applicationName;
            return info;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ConnectionProfile", XmlNamespace);
            if (!IsEmpty())
            {
                if (!String.IsNullOrEmpty(ProfileName))
                    writer.WriteAttributeString("ProfileName", ProfileName);
                writer.WriteAttributeString("Server", Server ?? String.Empty);
                writer.WriteAttributeString("Repository", Repository ?? String.Empty);
                writer.WriteAttributeString("User", User ?? String.Empty);
                writer.WriteAttributeString("WindowsAuthentication", WindowsAuthentication.ToString());
                writer.WriteAttributeString("RequireLogin", RequireLogin.ToString());
            }
            XmlTextWriter textWriter = writer as XmlTextWriter;
            if (textWriter != null)
                OnWriteCustomElements(textWriter);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a derived profile's own child elements; the base profile has none.
        /// </summary>
        protected virtual void OnWriteCustomElements(XmlTextWriter writer)
        {
        }

        /// <summary>
        /// Reads a derived profile's own child elements; the base profile has none.
        /// </summary>
        protected virtual void OnReadCustomElements(XmlTextReader xmlReader)
        {
        }

        /// <summary>
        /// Takes over the server, repository, user and sign-in settings of another profile.
        /// </summary>
        /// <returns>Whether there was a profile to take them from.</returns>
        public virtual bool Assign(ConnectionProfile connectionProfile)
        {
            if (connectionProfile == null)
                return false;
            Server = connectionProfile.Server;
            Repository = connectionProfile.Repository;
            ProfileName = connectionProfile.ProfileName;
            User = connectionProfile.User;
            WindowsAuthentication = connectionProfile.WindowsAuthentication;
            RequireLogin = connectionProfile.RequireLogin;
            Password = connectionProfile.Password;
            ApplicationName = connectionProfile.ApplicationName;
            return true;
        }

        protected virtual ConnectionInfo CreateConnectionInformationObject()
        {
            return new ConnectionInfo(this);
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.LocalName != "ConnectionProfile") return;
            ProfileName = reader.GetAttribute("ProfileName");
            Server = reader.GetAttribute("Server");
            Repository = reader.GetAttribute("Repository");
            User = reader.GetAttribute("User");
            WindowsAuthentication = reader.GetAttribute("WindowsAuthentication") == Boolean.TrueString;
            RequireLogin = reader.GetAttribute("RequireLogin") == Boolean.TrueString;
            XmlTextReader textReader = reader as XmlTextReader;
            if (textReader != null && !reader.IsEmptyElement)
            {
                reader.ReadStartElement();
                OnReadCustomElements(textReader);
                while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
                    reader.Skip();
                reader.ReadEndElement();
            }
            else
            {
                reader.Skip();
            }
        }

        public override string ToString()
        {
            return IsEmpty() ? String.Empty : String.Format("{0}@{1}", Repository, Server);
        }

        /// <summary>Where the profile connects: the repository on its server.</summary>
        public string LocationToString()
        {
            return ToString();
        }

        /// <summary>
        /// Where the profile connects, followed, when asked, by how it signs in (which tells apart
        /// profiles of the same repository).
        /// </summary>
        public string LocationToString(bool includeAuthentication)
        {
            if (!includeAuthentication || IsEmpty())
                return LocationToString();
            return String.Format("{0} ({1})", LocationToString(), AuthenticationDisplayText());
        }

        /// <summary>How the profile signs in: Windows authentication, or the user it names.</summary>
        public string AuthenticationDisplayText()
        {
            return WindowsAuthentication ? "Windows authentication" : String.Format("User: {0}", User);
        }

        public string AuthenticationToString()
        {
            return AuthenticationDisplayText();
        }
    }

    /// <summary>What a connection factory needs to open a repository connection.</summary>
    public class ConnectionInfo
    {
        public ConnectionInfo()
        {
        }

        public ConnectionInfo(ConnectionProfile profile)
        {
            Profile = profile;
            if (profile != null)
                Password = profile.Password;
        }

        public ConnectionProfile Profile { get; set; }
        public string Password { get; set; }
        public string ApplicationName { get; set; }

        /// <summary>The program the connection is opened for (see <see cref="ApplicationName"/>).</summary>
        public string AppName
        {
            get { return ApplicationName; }
            set { ApplicationName = value; }
        }

        string instanceId = Guid.NewGuid().ToString();

        /// <summary>The id of this connection's instance, which its copies share.</summary>
        public string InstanceId
        {
            get { return instanceId; }
        }

        public void SetInstanceId(string id)
        {
            instanceId = id;
        }

        /// <summary>Takes over another connection information's profile, password, program and instance id.</summary>
        public void Assign(ConnectionInfo other)
        {
            if (other == null)
                return;
            Profile = other.Profile;
            Password = other.Password;
            ApplicationName = other.ApplicationName;
            instanceId = other.instanceId;
        }
        public string Repository { get { return Profile == null ? null : Profile.Repository; } }
        public string User { get { return Profile == null ? null : Profile.User; } }
        /// <summary>Whether the profile signs in through the directory server.</summary>
        public bool UseLFDS { get { return Profile != null && Profile.UseLfds; } }
        /// <summary>Whether the profile's repository is a hosted (cloud) one.</summary>
        public bool IsCloud { get { return Profile != null && Profile.UseCloud; } }
        /// <summary>The sign-in token the profile holds.</summary>
        public string SamlToken { get { return Profile == null ? null : Profile.SamlToken; } }

        /// <summary>
        /// The token of the directory-server sign-in. No directory server is part of this build:
        /// the token the profile was given at sign-in is the one returned (empty when none).
        /// </summary>
        public string GetLFDSSAML()
        {
            return SamlToken ?? String.Empty;
        }
        public bool WindowsAuthentication { get { return Profile != null && Profile.WindowsAuthentication; } }

        /// <summary>The password as the web service takes it (the client encrypted it for the server, if at all).</summary>
        public string WebDecrypt(Guid key)
        {
            return Password;
        }

        /// <summary>
        /// Called before a connection signs in; returns whether the sign-in goes on.
        /// </summary>
        protected virtual bool OnBeforeLogin()
        {
            return true;
        }

        /// <summary>
        /// Called when signing in with this information failed.
        /// </summary>
        protected virtual void NotifyLoginFailed(Exception loginException)
        {
        }

        /// <summary>
        /// Whether the server's serial number is one this program may connect to; any server is.
        /// </summary>
        protected virtual bool ValidateServerSerial(string serial)
        {
            return true;
        }

        protected virtual ConnectionInfo CreateClone()
        {
            ConnectionInfo clone = new ConnectionInfo(Profile);
            clone.Assign(this);
            return clone;
        }
    }

    /// <summary>Opens connections to a repository; handed in by the program that hosts the session.</summary>
    public interface IConnectionFactory
    {
        IRepositoryInfoProvider CreateRepositoryInformationProvider(ConnectionInfo info);
        IFieldValidator CreateFieldValidator();
        ITrusteeInfoProvider CreateTrusteeInfoProvider(ConnectionInfo info);
        IDocumentStore CreateDocumentStore(ConnectionInfo info);
        string ApplicationName { get; }
    }

    /// <summary>Reads the volumes, templates and folders of a connected repository.</summary>
    public interface IRepositoryInfoProvider : IDisposable
    {
        IEnumerable<VolumeProperties> Volumes { get; }
        IEnumerable<TemplateProperties> Templates { get; }
        IEnumerable<TagProperties> Tags { get; }
        IEnumerable<FieldProperties> Fields { get; }
        /// <summary>The field's definition read again from the repository, or the error that kept it from being read.</summary>
        UpdateResult<FieldProperties> UpdateField(FieldProperties field);
        /// <summary>The entry matched again against the repository (id, name, path), or the error.</summary>
        UpdateResult<EntryProperties> UpdateEntry(EntryProperties entry, UpdateEntryFlags flags);
        TemplateProperties RetrieveFullTemplate(TemplateProperties template, bool getEditableFields, bool getCreatableFields, FieldValueStore fieldValues = null);
        /// <summary>Applies the repository's form-field rules after a field's value changed; the ids of the fields they changed.</summary>
        IList<int> UpdateFormFields(TemplateProperties template, FieldValueStore fieldStore, FieldProperties updatedField, object[] fieldValue, int index, bool updateParent);
        string BrowseForFolder(IWin32Window owner);
    }

    /// <summary>Folder browsing that starts from a path the caller keeps.</summary>
    public static class RepositoryInfoProviderExtensions
    {
        /// <summary>
        /// Shows the repository's folder browser over the owner window; a cancelled browse gives
        /// the current path back.
        /// </summary>
        public static string BrowseForFolder(this IRepositoryInfoProvider provider, IWin32Window owner, string currentPath)
        {
            string folder = provider.BrowseForFolder(owner);
            return String.IsNullOrEmpty(folder) ? currentPath : folder;
        }
    }

    /// <summary>An item (document class, destination) that stores into a repository.</summary>
    public interface ISupportConnections
    {
        ConnectionProfile ConnectionProfile { get; }
        IConnectionFactory ConnectionFactory { get; }
        ConnectionInfo ConnectionInfo { get; }
        RepositoryInfo Repository { get; }
        /// <summary>Takes a changed sign-in into the item's profile; false when the item keeps its own.</summary>
        bool ApplyAuthenticationChange(ConnectionProfile newProfile);
    }

    /// <summary>
    /// What is known of a repository once connected: its templates (with their fields), volumes and tags.
    /// </summary>
    public class RepositoryInfo
    {
        readonly List<TemplateProperties> templates = new List<TemplateProperties>();
        readonly List<VolumeProperties> volumes = new List<VolumeProperties>();
        readonly List<TagProperties> tags = new List<TagProperties>();

        public string Name { get; set; }
        public IList<TemplateProperties> Templates { get { return templates; } }
        public IList<VolumeProperties> Volumes { get { return volumes; } }
        public IList<TagProperties> Tags { get { return tags; } }

        public TemplateProperties GetTemplate(int id)
        {
            return templates.Find(t => t.Id == id);
        }

        public TemplateProperties GetTemplate(string name)
        {
            return templates.Find(t => String.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public FieldProperties GetField(int id)
        {
            foreach (TemplateProperties template in templates)
                foreach (FieldProperties field in template.Fields)
                    if (field.Id == id) return field;
            return null;
        }

        public FieldProperties GetField(string name)
        {
            foreach (TemplateProperties template in templates)
                foreach (FieldProperties field in template.Fields)
                    if (String.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase)) return field;
            return null;
        }

        public TagProperties GetTag(int id)
        {
            return tags.Find(t => t.Id == id);
        }

        /// <summary>The tag of that name (ignoring case), or null.</summary>
        public TagProperties GetTag(string name)
        {
            return tags.Find(t => String.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Opens the repository for this information; null where there is no connection, and then
        /// the lists stay as they are.
        /// </summary>
        protected virtual IRepositoryInfoProvider CreateProvider()
        {
            return null;
        }

        /// <summary>Called when the kept information changed.</summary>
        protected virtual void OnModified()
        {
        }

        /// <summary>When the information was last brought over from an older repository version.</summary>
        protected virtual DateTime LastMigrationTime
        {
            get { return DateTime.MinValue; }
        }

        readonly List<TemplateProperties> archivedTemplates = new List<TemplateProperties>();
        readonly List<FieldProperties> archivedFields = new List<FieldProperties>();
        HashSet<int> templatesInUse;
        HashSet<int> fieldsInUse;

        /// <summary>The templates kept with the session for the long term (archived), whatever the repository holds now.</summary>
        public virtual IEnumerable<TemplateProperties> LongTermTemplates
        {
            get { return archivedTemplates; }
        }

        /// <summary>The fields kept with the session for the long term (archived).</summary>
        public virtual IEnumerable<FieldProperties> LongTermFields
        {
            get { return archivedFields; }
        }

        /// <summary>Keeps the template (in place of an earlier copy with its id) for the long term.</summary>
        public void ArchiveTemplate(TemplateProperties template)
        {
            if (template == null)
                return;
            Archive(archivedTemplates, template);
            OnModified();
        }

        /// <summary>Keeps the fields (each in place of an earlier copy with its id) for the long term.</summary>
        public void ArchiveAdditionalFields(IEnumerable<FieldProperties> fields)
        {
            if (fields == null)
                return;
            foreach (FieldProperties field in fields)
                Archive(archivedFields, field);
            OnModified();
        }

        static void Archive<T>(List<T> archive, T item) where T : ObnevioItemProperties
        {
            int index = archive.FindIndex(a => a.Id == item.Id);
            if (index >= 0)
                archive[index] = item;
            else
                archive.Add(item);
        }

        /// <summary>Takes the fields the repository changed or deleted into the kept information.</summary>
        public virtual void UpdateArchivedLongTermFields(List<FieldProperties> updatedFields, List<FieldProperties> deletedFields)
        {
            if (deletedFields != null)
                foreach (FieldProperties field in deletedFields)
                    archivedFields.RemoveAll(a => a.Id == field.Id);
            if (updatedFields != null)
                foreach (FieldProperties field in updatedFields)
                    Archive(archivedFields, field);
            OnModified();
        }

        /// <summary>
        /// Starts noting which archived templates and fields are in use; RemoveUnusedItems then
        /// drops the others.
        /// </summary>
        public void TrackUnusedItems()
        {
            templatesInUse = new HashSet<int>();
            fieldsInUse = new HashSet<int>();
        }

        /// <summary>Notes an archived template or field as in use while tracking.</summary>
        public void NotifyItemIsInUse(ObnevioItemProperties item)
        {
            if (templatesInUse == null || item == null)
                return;
            if (item is TemplateProperties)
                templatesInUse.Add(item.Id);
            else if (item is FieldProperties)
                fieldsInUse.Add(item.Id);
        }

        /// <summary>Drops the archived templates and fields not noted in use since TrackUnusedItems, and ends the tracking.</summary>
        public void RemoveUnusedItems()
        {
            if (templatesInUse == null)
                return;
            int removed = archivedTemplates.RemoveAll(t => !templatesInUse.Contains(t.Id))
                + archivedFields.RemoveAll(f => !fieldsInUse.Contains(f.Id));
            templatesInUse = null;
            fieldsInUse = null;
            if (removed > 0)
                OnModified();
        }

        /// <summary>Writes the archived templates and fields.</summary>
        public virtual void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("RepositoryInfo");
            writer.WriteStartElement("Templates");
            foreach (TemplateProperties template in archivedTemplates)
                template.WriteXml(writer, provider);
            writer.WriteEndElement();
            writer.WriteStartElement("Fields");
            foreach (FieldProperties field in archivedFields)
                field.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>Reads what WriteXml wrote, in place of the archive kept.</summary>
        public virtual void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != "RepositoryInfo")
                return;
            archivedTemplates.Clear();
            archivedFields.Clear();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.Read();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                bool empty = reader.IsEmptyElement;
                string list = reader.Name;
                reader.Read();
                reader.MoveToContent();
                while (!empty && reader.NodeType == XmlNodeType.Element)
                {
                    if (list == "Templates" && reader.Name == "Template")
                    {
                        TemplateProperties template = new TemplateProperties();
                        template.ReadXml(reader, version, provider);
                        archivedTemplates.Add(template);
                    }
                    else if (list == "Fields" && reader.Name == "Field")
                    {
                        FieldProperties field = new FieldProperties();
                        field.ReadXml(reader);
                        archivedFields.Add(field);
                    }
                    else
                    {
                        reader.Skip();
                    }
                    reader.MoveToContent();
                }
                if (!empty)
                    reader.ReadEndElement();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>The repository's templates; read again from the repository when refresh is set or none are kept yet.</summary>
        public IList<TemplateProperties> GetAllTemplates(bool refresh)
        {
            Reload(templates, refresh, p => p.Templates);
            return templates;
        }

        /// <summary>The volumes documents may be stored in; read again as GetAllTemplates.</summary>
        public IList<VolumeProperties> GetWriteableVolumes(bool refresh)
        {
            Reload(volumes, refresh, p => p.Volumes);
            return volumes;
        }

        /// <summary>The repository's tags; read again as GetAllTemplates.</summary>
        public IList<TagProperties> GetTags(bool refresh)
        {
            Reload(tags, refresh, p => p.Tags);
            return tags;
        }

        /// <summary>
        /// The template with its fields: the kept copy when it has them and refresh is not set, else
        /// the repository's full template (the template as given where there is no connection).
        /// </summary>
        public TemplateProperties GetTemplateWithFields(TemplateProperties template, bool refresh)
        {
            if (template == null)
                return null;
            TemplateProperties kept = GetTemplate(template.Id);
            if (!refresh && kept != null && kept.Fields.Count > 0)
                return kept;
            using (IRepositoryInfoProvider provider = CreateProvider())
            {
                if (provider == null)
                    return template;
                TemplateProperties full = provider.RetrieveFullTemplate(template, true, true);
                if (kept != null)
                    templates[templates.IndexOf(kept)] = full;
                else
                    templates.Add(full);
                OnModified();
                return full;
            }
        }

        void Reload<T>(List<T> list, bool refresh, Func<IRepositoryInfoProvider, IEnumerable<T>> read)
        {
            if (!refresh && list.Count > 0)
                return;
            using (IRepositoryInfoProvider provider = CreateProvider())
            {
                if (provider == null)
                    return;
                list.Clear();
                list.AddRange(read(provider));
                OnModified();
            }
        }

        /// <summary>Whether the repository has tags to put on documents (its tags are read when none are kept).</summary>
        public bool SupportsTags
        {
            get { return GetTags(false).Count > 0; }
        }

        readonly List<LinkProperties> linkTypes = new List<LinkProperties>();

        /// <summary>The link types the repository relates documents by.</summary>
        public IList<LinkProperties> LinkTypes { get { return linkTypes; } }

        /// <summary>
        /// The link types, sorted by name when asked; those without a target name only when asked.
        /// </summary>
        public IList<LinkProperties> GetLinkTypes(bool sorted, bool includeUnnamed)
        {
            List<LinkProperties> list = linkTypes.FindAll(l => includeUnnamed || !String.IsNullOrEmpty(l.TargetName));
            if (sorted)
                list.Sort((a, b) => String.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            return list;
        }

        /// <summary>
        /// Every field known of the repository: those of its templates, then the archived ones (each
        /// field once, by id).
        /// </summary>
        public IList<FieldProperties> GetAllFields()
        {
            List<FieldProperties> fields = new List<FieldProperties>();
            HashSet<int> ids = new HashSet<int>();
            foreach (TemplateProperties template in templates)
                foreach (FieldProperties field in template.Fields)
                    if (ids.Add(field.Id)) fields.Add(field);
            foreach (FieldProperties field in LongTermFields)
                if (ids.Add(field.Id)) fields.Add(field);
            return fields;
        }

        /// <summary>Takes over what another repository information holds (name, lists, archive and stamps).</summary>
        public virtual void Assign(RepositoryInfo other)
        {
            if (other == null || other == this)
                return;
            Name = other.Name;
            templates.Clear();
            templates.AddRange(other.templates);
            volumes.Clear();
            volumes.AddRange(other.volumes);
            tags.Clear();
            tags.AddRange(other.tags);
            linkTypes.Clear();
            linkTypes.AddRange(other.linkTypes);
            archivedTemplates.Clear();
            archivedTemplates.AddRange(other.archivedTemplates);
            archivedFields.Clear();
            archivedFields.AddRange(other.archivedFields);
            stamps.Clear();
            stamps.AddRange(other.stamps);
            SupportsPublicStamps = other.SupportsPublicStamps;
            OnModified();
        }

        /// <summary>
        /// Brings a document's template to its archived copy (found by id): the template takes the
        /// archived name and fields, a field renamed since keeps its former self as its original
        /// item, and the fields the archived copy no longer has are given back. True when the
        /// template changed.
        /// </summary>
        public bool RestoreFromArchive(TemplateProperties template, out IList<FieldProperties> removedFields)
        {
            removedFields = null;
            if (template == null)
                return false;
            TemplateProperties archived = null;
            foreach (TemplateProperties candidate in LongTermTemplates)
                if (candidate.Id == template.Id) { archived = candidate; break; }
            if (archived == null || archived == template)
                return false;
            List<FieldProperties> current = new List<FieldProperties>(template.Fields);
            List<FieldProperties> removed = current.FindAll(f => !ContainsId(archived.Fields, f.Id));
            IList<FieldProperties> restored;
            bool changed = RestoreFromArchive(current, archived.Fields, out restored);
            changed |= removed.Count > 0 || current.Count != archived.Fields.Count || template.Name != archived.Name;
            template.Name = archived.Name;
            template.Fields.Clear();
            foreach (FieldProperties field in archived.Fields)
            {
                int index = IndexOfId(current, field.Id);
                template.Fields.Add(index < 0 ? field : restored[index]);
            }
            removedFields = removed;
            return changed;
        }

        /// <summary>
        /// Brings fields to their archived copies (found by id), keeping a renamed field's former
        /// self as its original item. The restored fields are given back in the same order (a
        /// field with no archived copy stays as it is). True when any field was renamed.
        /// </summary>
        public bool RestoreFromArchive(IList<FieldProperties> fields, out IList<FieldProperties> restoredFields)
        {
            List<FieldProperties> archive = new List<FieldProperties>(LongTermFields);
            foreach (TemplateProperties template in LongTermTemplates)
                archive.AddRange(template.Fields);
            IList<FieldProperties> restored;
            bool changed = RestoreFromArchive(fields, archive, out restored);
            for (int i = 0; i < restored.Count; i++)
                restored[i] = restored[i] ?? fields[i];
            if (fields != null && !fields.IsReadOnly)
                for (int i = 0; i < restored.Count; i++)
                    fields[i] = restored[i];
            restoredFields = restored;
            return changed;
        }

        /// <summary>The archived copy of each field (null where there is none); renamed ones marked migrated.</summary>
        static bool RestoreFromArchive(IList<FieldProperties> fields, IList<FieldProperties> archive, out IList<FieldProperties> restored)
        {
            bool changed = false;
            List<FieldProperties> result = new List<FieldProperties>();
            if (fields != null)
            {
                foreach (FieldProperties field in fields)
                {
                    int index = IndexOfId(archive, field.Id);
                    FieldProperties archived = index < 0 ? null : archive[index];
                    if (archived != null && archived.Name != field.Name)
                    {
                        archived = (FieldProperties)archived.CopyMigratedFrom(field);
                        changed = true;
                    }
                    result.Add(archived);
                }
            }
            restored = result;
            return changed;
        }

        static bool ContainsId(IList<FieldProperties> fields, int id)
        {
            return IndexOfId(fields, id) >= 0;
        }

        static int IndexOfId(IList<FieldProperties> fields, int id)
        {
            for (int i = 0; i < fields.Count; i++)
                if (fields[i].Id == id) return i;
            return -1;
        }

        readonly List<StampProperties> stamps = new List<StampProperties>();

        /// <summary>Gets or sets whether the repository keeps stamps every user may put on documents.</summary>
        public bool SupportsPublicStamps { get; set; }

        public IList<StampProperties> Stamps { get { return stamps; } }

        /// <summary>
        /// Returns the repository's copy of a stamp (found by id, else by name), with its image when
        /// asked; null when the repository has no such stamp.
        /// </summary>
        public StampProperties RequestLongTermStamp(StampProperties stamp, bool includeImage)
        {
            if (stamp == null)
                return null;
            StampProperties found = stamps.Find(s => s.Id == stamp.Id) ?? stamps.Find(s => String.Equals(s.Name, stamp.Name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return null;
            StampProperties copy = new StampProperties(found.Id, found.Name);
            if (includeImage)
                copy.ImageBytes = found.ImageBytes;
            return copy;
        }

        /// <summary>
        /// Returns copies of the repository's public stamps, with their images when asked.
        /// </summary>
        public IList<StampProperties> GetPublicStampList(bool includeImages)
        {
            List<StampProperties> list = new List<StampProperties>();
            foreach (StampProperties stamp in stamps)
                list.Add(RequestLongTermStamp(stamp, includeImages));
            return list;
        }

        /// <summary>
        /// Returns the repository's public stamp with the id given, with its image; null when there is none.
        /// </summary>
        public StampProperties GetPublicStamp(int id)
        {
            StampProperties found = stamps.Find(s => s.Id == id);
            return found == null ? null : RequestLongTermStamp(found, true);
        }

        /// <summary>
        /// Keeps the stamp as one of the repository's long-term stamps, unless one with its id is kept already.
        /// </summary>
        public void AddLongTermStamp(StampProperties stamp)
        {
            if (stamp != null && !stamps.Exists(s => s.Id == stamp.Id))
                stamps.Add(stamp);
        }
    }

    /// <summary>A stamp kept in a repository.</summary>
    [Serializable]
    public class StampProperties : ObnevioItemProperties
    {
        public StampProperties()
        {
        }

        public StampProperties(int id, string name)
            : base(id, name)
        {
        }

        public byte[] ImageBytes { get; set; }

        /// <summary>
        /// The stamp's image as it is stored (an indexed image keeps its palette), or null when
        /// the stamp has no image.
        /// </summary>
        public System.Drawing.Bitmap CreateBitmap()
        {
            if (ImageBytes == null || ImageBytes.Length == 0)
                return null;
            // The stream stays open for the life of the image, as GDI+ needs.
            return (System.Drawing.Bitmap)System.Drawing.Image.FromStream(new System.IO.MemoryStream(ImageBytes));
        }
    }

    /// <summary>Where a document class sends its finished documents.</summary>
    public interface IDestinationProcess : ISessionItem
    {
    }
}
