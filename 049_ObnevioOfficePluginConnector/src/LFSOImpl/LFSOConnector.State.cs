// The part of LFSOConnector that holds its state (session, options, caches), creates it, logs it in
// and lists the repository's volumes, classification levels and audit reasons, for the other
// LFSOConnector files, which use these members.
using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal partial class LFSOConnector
    {
        private Session lfdb;
        private LFSOConnectorOptions connectorOptions;
        private LFSOCacheManager cacheManager = new LFSOCacheManager();
        private bool fromExistingConnection;
        private int oldConnectionId;
        private bool cancelContext;
        private IFieldValidator fieldValidator;
        private ObnevioCalendar calendar;
        private ConnectorInfo connectorInfo;
        private bool authenticated;

        // The listing's column codes (as the folder viewer and the custom-property context ask for
        // them) and the system column each reads; other columns are fields ("F_" + name).
        private static readonly Dictionary<string, SystemColumn> ColumnCodes = new Dictionary<string, SystemColumn>
        {
            { "N", SystemColumn.Name }, { "I", SystemColumn.Id }, { "T", SystemColumn.TemplateName }, { "V", SystemColumn.VolumeName },
            { "C", SystemColumn.CreationDate }, { "M", SystemColumn.LastModified }, { "P", SystemColumn.PageCount }, { "E", SystemColumn.Extension },
            { "Z", SystemColumn.ElecFileSize }, { "H", SystemColumn.Path }, { "B", SystemColumn.CreatorName }, { "L", SystemColumn.PLockOwnerName },
            { "XL", SystemColumn.Version }, { "XV", SystemColumn.IsLatestVersion }, { "Y", SystemColumn.EntryType },
        };

        // Localized names by primary name and language; the server sends none, so the primary name stands.
        private readonly Dictionary<string, Dictionary<string, string>> AllFieldLocalizedNames = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, Dictionary<string, string>> AllTemplateLocalizedNames = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, Dictionary<string, string>> AllTagLocalizedNames = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, Dictionary<string, string>> AllLinkTypeLocalizedNames = new Dictionary<string, Dictionary<string, string>>();

        public LFSOConnector(RepositoryAdapter ra)
        {
            if (ra == null)
                throw new ArgumentNullException(nameof(ra));
            RepositoryAdapter = ra;
            // Every new connector registers itself with the application instance.
            App.Instance.AddOPConnector(this);
        }

        /// <summary>
        /// A connector over a session that is already logged in (the desktop client's); Dispose logs it
        /// out only if it has been replaced by a new connection.
        /// </summary>
        public LFSOConnector(RepositoryAdapter ra, Session session) : this(ra)
        {
            lfdb = session;
            fromExistingConnection = true;
            oldConnectionId = session.Id;
        }

        public string Name
        {
            get { return RepositoryAdapter.Name; }
        }

        public RepositoryAdapter RepositoryAdapter { get; }

        public int ProgressPercent { get; set; }

        private string Language
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }

        public bool Authenticated
        {
            get { return authenticated && lfdb != null && lfdb.IsAuthenticated; }
        }

        public ObnevioCalendar Calendar
        {
            get
            {
                if (calendar == null && lfdb != null)
                    calendar = new LFSOCalendar(lfdb);
                return calendar;
            }
        }

        public IFieldValidator FieldValidator
        {
            get
            {
                if (fieldValidator == null)
                    fieldValidator = new LFSOFieldValidator();
                return fieldValidator;
            }
        }

        public CommonEntryItem LazyRootFolder
        {
            get
            {
                return new CommonEntryItem()
                {
                    DisplayName = RepositoryAdapter.DisplayNameFull ?? this.Name,
                    Extension = "",
                    Flags = CommonEntryFlags.CFr | CommonEntryFlags.CFg | CommonEntryFlags.CFl,
                    Template = "",
                    VolumeName = "",
                    Id = 1,
                    Path = "\\",
                };
            }
        }

        public void StartOperation()
        {
            ProgressPercent = 0;
            cancelContext = false;
        }

        public void Cancel()
        {
            cancelContext = true;
        }

        public ConnectorInfo GetConnectorInfo()
        {
            if (connectorInfo == null && lfdb != null)
            {
                connectorInfo = new ConnectorInfo()
                {
                    UserName = lfdb.UserName,
                    ConnectorVersion = "Obnevio Repository Access: " + typeof(Session).Assembly.GetName().Version,
                    CloudMode = RepositoryAdapter.IsCloud
                };
            }
            return connectorInfo ?? new ConnectorInfo();
        }

        public bool HasPrivilege(CommonPrivileges priv)
        {
            if (this.lfdb == null)
                return false;
            return this.lfdb.HasAllPrivileges(LFSOConverter.To(priv));
        }

        public bool IsConnectionAvailable()
        {
            return Authenticated;
        }

        /// <summary>
        /// Logs in to the adapter's repository on its server with a name and password; an empty name
        /// logs in as the current Windows user.
        /// </summary>
        public void Login(string user, string password)
        {
            Session session = new Session();
            RepositoryRegistration registration = RepositoryAdapter.Port > 0
                ? new RepositoryRegistration(RepositoryAdapter.ServerName, RepositoryAdapter.Name, RepositoryAdapter.Port, RepositoryAdapter.Port)
                : new RepositoryRegistration(RepositoryAdapter.ServerName, RepositoryAdapter.Name);
            if (string.IsNullOrEmpty(user))
                session.LogIn(registration);
            else
                session.LogIn(user, password, registration);
            UseSession(session);
        }

        /// <summary>
        /// Logs in with a SAML assertion (cloud) or a sharing key; a direct repository connection has
        /// only the cloud sign-in.
        /// </summary>
        public void Login(string samlOrSharingKey)
        {
            if (!RepositoryAdapter.IsCloud)
                throw new NotSupportedException("A sharing key logs in through Web Access only.");
            LFCloudDatabase cloud = new LFCloudDatabase(RepositoryAdapter.Name, false, RepositoryAdapter.ServerName);
            UseSession(cloud.CreateLFConnection());
        }

        public bool Reconnect()
        {
            if (Authenticated)
                return true;
            try
            {
                Login(RepositoryAdapter.DefaultUserName, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void UseSession(Session session)
        {
            this.lfdb = session;
            this.authenticated = session != null && session.IsAuthenticated;
            this.calendar = null;
            this.connectorInfo = null;
            this.cacheManager.RemoveAll();
        }

        /// <summary>
        /// The document with this id, from the cache when it holds it, else read and cached.
        /// </summary>
        private DocumentInfo GetActiveDocument(int entryId)
        {
            DocumentInfo document = cacheManager.GetItem(entryId);
            if (document == null)
            {
                document = Document.GetDocumentInfo(entryId, lfdb);
                cacheManager.CacheItem(entryId, document);
            }
            return document;
        }

        /// <summary>
        /// A field value as the server takes it: dates and times parsed from their text, other values as given.
        /// </summary>
        private object GetFieldValue(FieldType? type, object value)
        {
            DateTime dt;
            if (type.HasValue && value is string && this.TryParseDateTime(value, type.Value, out dt))
                return dt;
            return value;
        }

        private IList<string> GetFieldListValue(FieldInfo field)
        {
            return field.GetItemList();
        }

        /// <summary>
        /// The template's fields by name.
        /// </summary>
        private Dictionary<string, FieldInfo> GetFields(TemplateInfo template)
        {
            Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldInfo field in template.Fields)
                fields[field.Name] = field;
            return fields;
        }

        public ICollection<CommonVolume> GetWritableVolumes()
        {
            List<CommonVolume> volumes = new List<CommonVolume>();
            using (VolumeInfoReader reader = Volume.EnumAll(lfdb))
            {
                foreach (VolumeInfo volume in reader)
                {
                    if (!volume.IsReadOnly)
                        volumes.Add(LFSOConverter.From(volume));
                }
            }
            return volumes;
        }

        public ICollection<CommonClassificationLevel> GetClassificationLevels()
        {
            List<CommonClassificationLevel> levels = new List<CommonClassificationLevel>();
            using (ClassificationLevelInfoReader reader = ClassificationLevel.Enum(lfdb))
            {
                foreach (ClassificationLevelInfo level in reader)
                    levels.Add(new CommonClassificationLevel() { ID = level.LevelNumber, Name = level.Name });
            }
            return levels;
        }

        public ICollection<CommonAuditReason> GetAuditReasons()
        {
            List<CommonAuditReason> reasons = new List<CommonAuditReason>();
            if (lfdb == null || !HasServerFeature(CommonServerFeature.AdvancedAuditTrail))
                return reasons;
            foreach (Tuple<int, Obnevio.RepositoryAccess.Audit.AuditEventType> reason in lfdb.GetAuditReasons())
                reasons.Add(new CommonAuditReason() { Id = reason.Item1, ReasonText = reason.Item2.ToString() });
            return reasons;
        }

        public CommonTrusteeAttribute GetTrusteeAttributes()
        {
            return new CommonTrusteeAttribute();
        }
    }
}
