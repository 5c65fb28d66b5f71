using Obnevio.RepositoryAccess.Data;
using System;
using System.Data;
using System.Linq;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// Provides the root-level access to a repository.
    /// </summary>
    public sealed class RepositoryContext : IDisposable
    {
        /// <summary>
        /// Gets the active connection that a instance is bound to.
        /// </summary>
        public LfConnection Connection { get; private set; }

        /// <summary>
        /// Every table source below is built on this one provider, so all queries from a context
        /// run over the same connection.
        /// </summary>
        private QueryProvider provider;
        /// <summary>
        /// Each table field stays null until its property is first read.
        /// </summary>
        private IQueryable<EntryRow> entries;
        private IQueryable<PageRow> pages;
        private IQueryable<RecycledEntryRow> recycledEntries;
        private IQueryable<VolumeRow> volumes;

        private IQueryable<TemplateRow> templates;
        private IQueryable<FieldRow> fields;
        private IQueryable<FieldValueRow> fieldValues;

        private IQueryable<EntryLinkTypeRow> entryLinkTypes;
        private IQueryable<EntryLinkRow> entryLinks;
        private IQueryable<TagRow> tags;
        private IQueryable<EntryTagRow> entryTags;
        private IQueryable<AnnotationRow> annotations;

        private IQueryable<LfAccountRow> lfAccounts;
        /// <summary>
        /// Attribute rows carry both the account name and the security identifier, so they can be
        /// matched to an account by either one.
        /// </summary>
        private IQueryable<TrusteeAttributeRow> trusteeAttributes;
        /// <summary>
        /// Group membership here links by numeric account ID.
        /// </summary>
        private IQueryable<LfAccountGroupsRow> lfAccountGroups;
        /// <summary>
        /// Trusted group membership links by security identifier instead, so a security identifier
        /// with no account row can still hold a group.
        /// </summary>
        private IQueryable<TrustedGroupsRow> trustedGroups;

        /// <summary>
        /// The same MIME type and extension pair also appears on each document version row.
        /// </summary>
        private IQueryable<ElecDocTypeRow> elecDocTypes;

        private IQueryable<LdapServerProfileRow> ldapserverprofiles;
        /// <summary>
        /// The allow and deny lists each hold only a security identifier column.
        /// </summary>
        private IQueryable<LdapAllowRow> ldapallows;
        private IQueryable<LdapDenyRow> ldapdenies;

        /// <summary>
        /// All four version tables carry entry_id and version columns, so a version's labels, pages
        /// and field values are joined to it on that pair.
        /// </summary>
        private IQueryable<DocumentVersionRow> docversions;
        private IQueryable<VersionLabelRow> versionLabels;
        private IQueryable<VersionPageRow> versionPages;
        private IQueryable<VersionFieldValueRow> versionFieldValues;

        /// <summary>
        /// True only when the constructor opened the connection. A connection handed in already
        /// open is never closed by this context.
        /// </summary>
        private bool willCloseConnection;

        /// <summary>
        /// Indexes every human-readable type of entry in a repository.
        /// </summary>
        public IQueryable<EntryRow> Entries
        {
            get
            {
                // The source is created on first access and the same instance is returned
                // afterwards, so a context never allocates sources for tables it does not use.
                // Every table property below follows this pattern.
                if (this.entries == null)
                    this.entries = new QueryableData<EntryRow>(this.provider);
                return this.entries;
            }
        }

        /// <summary>
        /// Indexes the pages inside every document in a repository.
        /// </summary>
        public IQueryable<PageRow> Pages
        {
            get
            {
                if (this.pages == null)
                    this.pages = new QueryableData<PageRow>(this.provider);
                return this.pages;
            }
        }

        /// <summary>
        /// Indexes every human-readable type of entry in a repository that has been recently deleted.
        /// </summary>
        public IQueryable<RecycledEntryRow> RecycledEntries
        {
            get
            {
                if (this.recycledEntries == null)
                    this.recycledEntries = new QueryableData<RecycledEntryRow>(this.provider);
                return this.recycledEntries;
            }
        }

        /// <summary>
        /// Indexes the volumes in the repository.
        /// </summary>
        public IQueryable<VolumeRow> Volumes
        {
            get
            {
                if (this.volumes == null)
                    this.volumes = new QueryableData<VolumeRow>(this.provider);
                return this.volumes;
            }
        }

        /// <summary>
        /// Indexes the templates in the repository.
        /// </summary>
        public IQueryable<TemplateRow> Templates
        {
            get
            {
                if (this.templates == null)
                    this.templates = new QueryableData<TemplateRow>(this.provider);
                return this.templates;
            }
        }

        /// <summary>
        /// Indexes the fields in the repository.
        /// </summary>
        public IQueryable<FieldRow> Fields
        {
            get
            {
                if (this.fields == null)
                    this.fields = new QueryableData<FieldRow>(this.provider);
                return this.fields;
            }
        }

        /// <summary>
        /// Indexes the field values in the repository.
        /// </summary>
        public IQueryable<FieldValueRow> FieldValues
        {
            get
            {
                if (this.fieldValues == null)
                    this.fieldValues = new QueryableData<FieldValueRow>(this.provider);
                return this.fieldValues;
            }
        }

        /// <summary>
        /// Indexes the entry link types in the repository.
        /// </summary>
        public IQueryable<EntryLinkTypeRow> EntryLinkTypes
        {
            get
            {
                if (this.entryLinkTypes == null)
                    this.entryLinkTypes = new QueryableData<EntryLinkTypeRow>(this.provider);
                return this.entryLinkTypes;
            }
        }

        /// <summary>
        /// Indexes the entry links in the repository.
        /// </summary>
        public IQueryable<EntryLinkRow> EntryLinks
        {
            get
            {
                if (this.entryLinks == null)
                    this.entryLinks = new QueryableData<EntryLinkRow>(this.provider);
                return this.entryLinks;
            }
        }

        /// <summary>
        /// Indexes the tags in the repository.
        /// </summary>
        public IQueryable<TagRow> Tags
        {
            get
            {
                if (this.tags == null)
                    this.tags = new QueryableData<TagRow>(this.provider);
                return this.tags;
            }
        }

        /// <summary>
        /// Indexes the ID of tags granted to entries in the repository.
        /// </summary>
        public IQueryable<EntryTagRow> EntryTags
        {
            get
            {
                if (this.entryTags == null)
                    this.entryTags = new QueryableData<EntryTagRow>(this.provider);
                return this.entryTags;
            }
        }

        /// <summary>
        /// Indexes the annotations in the repository.
        /// </summary>
        public IQueryable<AnnotationRow> Annotations
        {
            get
            {
                if (this.annotations == null)
                {
                    this.annotations = new QueryableData<AnnotationRow>(this.provider);
                }
                return this.annotations;
            }
        }

        /// <summary>
        /// Indexes the trustee entries in the repository.
        /// </summary>
        public IQueryable<LfAccountRow> LfAccounts
        {
            get
            {
                if (this.lfAccounts == null)
                {
                    this.lfAccounts = new QueryableData<LfAccountRow>(this.provider);
                }
                return this.lfAccounts;
            }
        }

        /// <summary>
        /// Indexes the attribute entries in the repository.
        /// </summary>
        public IQueryable<TrusteeAttributeRow> TrusteeAttributes
        {
            get
            {
                if (this.trusteeAttributes == null)
                {
                    this.trusteeAttributes = new QueryableData<TrusteeAttributeRow>(this.provider);
                }
                return this.trusteeAttributes;
            }
        }

        /// <summary>
        /// Indexes the trustee group entries in the repository.
        /// </summary>
        public IQueryable<LfAccountGroupsRow> LfAccountGroups
        {
            get
            {
                if (this.lfAccountGroups == null)
                {
                    this.lfAccountGroups = new QueryableData<LfAccountGroupsRow>(this.provider);
                }
                return this.lfAccountGroups;
            }
        }

        /// <summary>
        /// Indexes the trusted group entries in the repository.
        /// </summary>
        public IQueryable<TrustedGroupsRow> TrustedGroups
        {
            get
            {
                if (this.trustedGroups == null)
                {
                    this.trustedGroups = new QueryableData<TrustedGroupsRow>(this.provider);
                }
                return this.trustedGroups;
            }
        }

        /// <summary>
        /// Indexes the ElecDocTypeRow table in the repository.
        /// </summary>
        public IQueryable<ElecDocTypeRow> ElecDocTypes
        {
            get
            {
                if (this.elecDocTypes == null)
                {
                    this.elecDocTypes = new QueryableData<ElecDocTypeRow>(this.provider);
                }
                return this.elecDocTypes;
            }
        }

        /// <summary>
        /// Indexes the LdapServerProfileRow table in the repository.
        /// </summary>
        public IQueryable<LdapServerProfileRow> LdapServerProfiles
        {
            get
            {
                if (this.ldapserverprofiles == null)
                {
                    this.ldapserverprofiles = new QueryableData<LdapServerProfileRow>(this.provider);
                }
                return this.ldapserverprofiles;
            }
        }

        /// <summary>
        /// Indexes the LdapAllowRow table in the repository.
        /// </summary>
        public IQueryable<LdapAllowRow> LdapAllows
        {
            get
            {
                if (this.ldapallows == null)
                {
                    this.ldapallows = new QueryableData<LdapAllowRow>(this.provider);
                }
                return this.ldapallows;
            }
        }

        /// <summary>
        /// Indexes the LdapDenyRow table in the repository.
        /// </summary>
        public IQueryable<LdapDenyRow> LdapDenies
        {
            get
            {
                if (this.ldapdenies == null)
                {
                    this.ldapdenies = new QueryableData<LdapDenyRow>(this.provider);
                }
                return this.ldapdenies;
            }
        }

        /// <summary>
        /// Indexes the DocumentVersionRow table in the repository.
        /// </summary>
        public IQueryable<DocumentVersionRow> DocumentVersions
        {
            get
            {
                if (this.docversions == null)
                {
                    this.docversions = new QueryableData<DocumentVersionRow>(this.provider);
                }
                return this.docversions;
            }
        }

        /// <summary>
        /// Indexes the VersionLabelRow table in the repository.
        /// </summary>
        public IQueryable<VersionLabelRow> VersionLabels
        {
            get
            {
                if (this.versionLabels == null)
                {
                    this.versionLabels = new QueryableData<VersionLabelRow>(this.provider);
                }
                return this.versionLabels;
            }
        }

        /// <summary>
        /// Indexes the VersionPageRow table in the repository.
        /// </summary>
        public IQueryable<VersionPageRow> VersionPages
        {
            get
            {
                if (this.versionPages == null)
                {
                    this.versionPages = new QueryableData<VersionPageRow>(this.provider);
                }
                return this.versionPages;
            }
        }

        /// <summary>
        /// Indexes the VersionFieldValueRow table in the repository.
        /// </summary>
        public IQueryable<VersionFieldValueRow> VersionFieldValues
        {
            get
            {
                if (this.versionFieldValues == null)
                {
                    this.versionFieldValues = new QueryableData<VersionFieldValueRow>(this.provider);
                }
                return this.versionFieldValues;
            }
        }

        /// <summary>
        /// Gets the command text of the last database command executed.
        /// </summary>
        public string LastCommandText { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the RepositoryContext class, and binds to a new connection based on the given session.
        /// </summary>
        /// <param name="session">The session that owns the new connection.</param>
        public RepositoryContext(ISession session) : this(new LfConnection(session))
        {
        }

        /// <summary>
        /// Initializes a new instance of the RepositoryContext class, and binds to a new connection based on the given connection string.
        /// </summary>
        /// <param name="connectionString">The connection string of the new connection.</param>
        public RepositoryContext(string connectionString) : this(new LfConnection(connectionString))
        {
        }

        /// <summary>
        /// Initializes a new instance of the RepositoryContext class, and binds against the specified connection.
        /// </summary>
        /// <param name="connection">The connection to create the context with.</param>
        public RepositoryContext(LfConnection connection)
        {
            // Checked before the connection's State is read.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            // Only a Closed connection is opened here. Any other state, including Broken, is used
            // as is and stays the caller's to close.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
                // Records that this context owns the open connection, so Dispose closes it.
                this.willCloseConnection = true;
            }
            this.Connection = connection;
            // Created last, after the connection is open and assigned, because the table
            // properties pass this provider to every source they create.
            this.provider = new QueryProvider(this, connection);
        }

        /// <summary>
        /// Closes the bound connection, if it was opened during construction.
        /// </summary>
        public void Dispose()
        {
            // A connection supplied already open is left open so the caller can keep using it.
            if (this.willCloseConnection)
            {
                this.Connection.Close();
            }
        }
    }
}
