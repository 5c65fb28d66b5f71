/*
 * Implements a repository connector that works through a remote web access service. Most
 * repository operations wrap one service call in a delegate passed to
 * WebAccessService.CallWebAccessService and return whatever the delegate captured. A session is
 * set up by one of the Login overloads or by Reconnect. These fill sessionInfo, copy server
 * details back into the RepositoryAdapter and build the calendar, and the later privilege,
 * feature, audit and read-only checks read that sessionInfo. Large transfers move data in 2 MiB
 * chunks, sending back a server-issued token with each following chunk, and two of these loops
 * honor a cancel flag. Options, settings, localized metadata names and connector info are fetched
 * lazily and cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using Microsoft.Win32;
using ConnectorInfo = Obnevio.OfficePlugin.Connector.LFSOWrapper.ConnectorInfo;
using CommonElectFile = Obnevio.WebAccess.ClientLib.CommonElectFile;
using OPConnectorOptions = Obnevio.OfficePlugin.Connector.LFSOWrapper.OPConnectorOptions;
using Obnevio.Metadata;

namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    // LFSO connects to repository indirectly through Web Access middle layer

    class WAConnector : IOPConnector, IDisposable
    {
        /// <summary>
        /// Chunk size for every upload and download loop: 2097152 bytes is 2 MiB. It is the length
        /// of each read buffer and also the step by which export ranges advance.
        /// </summary>
        private const int BufferSize = 2097152;

        Uri uri;
        internal string WebServiceUrl;
        internal bool PreAuthenticate;
        internal string Repository;
        internal bool UseEncryption;
        internal bool UseCompression;
        /// <summary>
        /// Backing field for Authenticated. Both Login overloads and a successful Reconnect set it
        /// to true. Only LogOut clears it, and only when the session was not reused from an
        /// existing connection.
        /// </summary>
        internal bool authenticated;
        /// <summary>
        /// Request timeout in milliseconds, shared by all instances. It stays at 120000 (two
        /// minutes) unless the static constructor finds the profile registry key.
        /// </summary>
        internal static int RequestTimeOut = 120000;
        /// <summary>
        /// True when the server reused an existing session (sessionInfo.CreateNewSession was
        /// false). In that case LogOut leaves authenticated set.
        /// </summary>
        private bool fromExistingConnection;
        private bool logoffWASession;
        /// <summary>
        /// Holds the result of GetOptions. It is fetched from the service the first time it is
        /// needed and is not refreshed afterwards.
        /// </summary>
        private WAConnectorOptions options;
        /// <summary>
        /// Created on the first read of FieldValidator by the application's default factory.
        /// </summary>
        private IFieldValidator fieldValidator;
        /// <summary>
        /// Set by Cancel and cleared by StartOperation. It is read only by ImportEdocWithTextFile
        /// and ExportEdoc, which also clear it when they react to it.
        /// </summary>
        private bool cancelContext;
        /// <summary>
        /// Set by GetSessionCount so that the next SetSesstionCount call advances the server's
        /// autoname counter. SetSesstionCount clears it again.
        /// </summary>
        private bool usedSessionCount;
        /// <summary>
        /// Autoname counter text as last read or written by GetSessionCount or SetSesstionCount.
        /// </summary>
        private string sessionCount;

        /// <summary>
        /// Reads the timeout override once per process. If the key is missing, the 120000 default
        /// stays. If the key exists but has no value, GetValue returns its fallback of 7200000 (two
        /// hours). A value that Convert.ToInt32 cannot parse is swallowed by the empty catch, and
        /// the earlier value is kept.
        /// </summary>
        static WAConnector()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\LFOfficePlugin\Profile"))
                {
                    if (key == null)
                        return;

                    object o = key.GetValue("WATimeOut", 7200000);

                    if (o != null)
                        RequestTimeOut = Convert.ToInt32(o);
                }
            }
            catch
            {
            }
        }

        internal CookieContainer Cookies = new CookieContainer();
        internal bool UseDefaultCredentials = true;
        internal Encoding Encoding = Encoding.UTF8;
        internal string AuthenticationKey = string.Empty;
        internal int CachedEntry = -1;
        /// <summary>
        /// Starts as an empty SessionInfo rather than null, so sessionInfo is never null before a
        /// login. Reconnect only replaces it with a non-null result.
        /// </summary>
        private SessionInfo sessionInfo = new SessionInfo();

        /// <summary>
        /// Needs an adapter with a non-empty WAURL. A null or empty URL throws
        /// ArgumentNullException, and a malformed one makes the Uri constructor throw. The
        /// certificate policy is changed only for repositories that are not in the cloud, and the
        /// finished connector registers itself with the application.
        /// </summary>
        public WAConnector(RepositoryAdapter ra)
        {
            EventLogger.LogInformation($"Creating WAConnector. IsCloud: {ra.IsCloud}.");
            if (string.IsNullOrEmpty(ra?.WAURL))
                throw new ArgumentNullException("RepositoryAdapter.WAURL");

            RepositoryAdapter = ra;
            uri = new Uri(RepositoryAdapter.WAURL);
            WebServiceUrl = uri.AbsoluteUri;
            Repository = RepositoryAdapter.Name;
            if (!ra.IsCloud)
            {
                SetCertificateValidationCallback();
            }                        

            App.Instance.AddOPConnector(this);
        }

        /// <summary>
        /// Changes the process-wide ServicePointManager callback, so the setting affects every
        /// HTTPS request in the AppDomain, not just this connector. A missing key leaves the
        /// current callback as it is. A value above zero installs the callback. Zero or less resets
        /// the callback to null, which restores default validation. Conversion errors are not
        /// caught here and reach the constructor.
        /// </summary>
        private static void SetCertificateValidationCallback()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\LFOfficePlugin", false))
            {
                if (key == null)
                    return;
                object o = key.GetValue("IgnoreCertificateValidity", 0);
                if (o != null)
                {
                    if (Convert.ToInt32(o) > 0)
                        ServicePointManager.ServerCertificateValidationCallback =
                            (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None; // accept certificates that pass platform validation;
                    else
                        ServicePointManager.ServerCertificateValidationCallback = null;
                }
            }
        }

        #region IOPConnector implementation

        /// <summary>
        /// Returns the Repository field, which was copied from the adapter at construction. A later
        /// sharing-key login that renames the adapter in cloud mode does not change it.
        /// </summary>
        public string Name
        {
            get
            {
                return Repository;
            }
        }

        /// <summary>
        /// Rough percentage of the current transfer. It is written by ImportEdocWithTextFile,
        /// ImportDocument and both export loops, and StartOperation resets it to 0.
        /// </summary>
        public int ProgressPercent { get; set; }

        /// <summary>
        /// Produces offsets in minutes for the credential login. utcOffset adds the hours and
        /// minutes of the base offset: +05:30 gives 330, and -03:30 gives -180 + -30 = -210.
        /// dstOffset is the daylight delta of the last adjustment rule whose DateStart to DateEnd
        /// range contains the current local time, so a one-hour delta yields 60. With no matching
        /// rule it stays 0.
        /// </summary>
        private static void CalculateUtcDstOffset(out int utcOffset, out int dstOffset)
        {
            TimeZoneInfo localZone = TimeZoneInfo.Local;

            utcOffset = (localZone.BaseUtcOffset.Hours * 60) + localZone.BaseUtcOffset.Minutes;

            dstOffset = 0;
            DateTime now = DateTime.Now;

            foreach (TimeZoneInfo.AdjustmentRule adjustment in localZone.GetAdjustmentRules())
            {
                if (now > adjustment.DateStart && now < adjustment.DateEnd)
                    dstOffset = (adjustment.DaylightDelta.Hours * 60) + adjustment.DaylightDelta.Minutes;
            }
        }

        /// <summary>
        /// Call this before an import or export. Progress then starts at 0, and a cancel request
        /// left over from an earlier operation does not abort the new one.
        /// </summary>
        public void StartOperation()
        {
            ProgressPercent = 0;
            cancelContext = false;
        }

        /// <summary>
        /// Only requests cancellation. The loops poll the flag between chunks; when they see it
        /// they clear it and throw a plain Exception with no message.
        /// </summary>
        public void Cancel()
        {
            cancelContext = true;
        }

        /// <summary>
        /// Builds a new synthetic root item on every access, with no service call. It uses entry id
        /// 1 and a single backslash as its path, and falls back to Name when the adapter has no
        /// full display name.
        /// </summary>
        public CommonEntryItem LazyRootFolder
        {
            get
            {
                return new CommonEntryItem()
                {
                    ClassificationLevel = 0,
                    DisplayName = RepositoryAdapter?.DisplayNameFull ?? this.Name,
                    Extension = "",
                    Flags = CommonEntryFlags.CFr | CommonEntryFlags.CFg | CommonEntryFlags.CFl,
                    Template = "",
                    TemplateColor = 0,
                    VolumeName = "",
                    IsWeb = true,
                    Id = 1,
                    Path = "\\",
                };
            }
        }

        public bool Authenticated
        {
            get { return authenticated; }
        }

        public RepositoryAdapter RepositoryAdapter { get; }

        /// <summary>
        /// Null until a Login overload or a successful Reconnect builds a WACalendar from the
        /// session's locale, time zone id and calendar type.
        /// </summary>
        public ObnevioCalendar Calendar { get; private set; }

        public IFieldValidator FieldValidator
        {
            get
            {
                if (fieldValidator == null)
                    fieldValidator = App.Instance.CreateDefaultFieldValidator();
                return fieldValidator;
            }
        }

    /// <summary>
    /// The result is cached in _connInfo; Login(string) and Reconnect clear that cache so the next
    /// call reflects the new session. If sessionInfo is null, an empty ConnectorInfo is returned
    /// and not cached, so a later call can still build the real one.
    /// </summary>
    public ConnectorInfo GetConnectorInfo()
        {
            if (_connInfo != null) return _connInfo;

            if (sessionInfo != null)
            {
                _connInfo = new ConnectorInfo()
                {
                    UserSID = sessionInfo.UserSid,
                    UserName = sessionInfo.UserName,
                    ConnectorVersion = "Obnevio Web Client: " + sessionInfo.WAVersion,
                    CloudMode = sessionInfo.CloudMode
                };
                return _connInfo;
            }

            return new ConnectorInfo();
        }

        /// <summary>
        /// Fetched once per instance and then reused. Setting AssociatedConnector links the options
        /// back to this connector. If options is still null after the call, the next call tries
        /// again.
        /// </summary>
        public OPConnectorOptions GetOptions()
        {
            if (options == null)
            {
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    options = service.GetSettings(this);
                    options.AssociatedConnector = this;
                });
            }
            return options;
        }

        // Returns true and sets sessionInfo if successful, false otherwise.
        public bool Reconnect()
        {
            // Without an adapter there is no sharing key or default user to reconnect with.
            if (RepositoryAdapter == null)
                return false;

            WindowsIdentity currIdentity = WindowsIdentity.GetCurrent();
            // The adapter's default user is sent as the trustee. If that user matches the current
            // Windows account, an empty trustee is sent instead.
            string trustee = RepositoryAdapter.DefaultUserName;
            if (currIdentity != null && CompareUserNames(trustee, currIdentity.Name))
                trustee = string.Empty;

            try
            {
                // Log in with new session key
                SessionInfo newSessionInfo = null;
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service) {
                    newSessionInfo = service.ReconnectAttempt(RepositoryAdapter.SharingKey, trustee);
                });

                // A null result counts as failure and leaves the previous session state as it was.
                if (newSessionInfo == null)
                    return false;

                // Adapter and connector state are updated only after a new session exists. The
                // cached connector info is dropped and the calendar is rebuilt from the new
                // session.
                RepositoryAdapter.IsCloud = newSessionInfo.CloudMode;
                RepositoryAdapter.DisplayName = newSessionInfo.RepositoryDisplayName;
                RepositoryAdapter.Register(false);
                authenticated = true;
                sessionInfo = newSessionInfo;
                _connInfo = null; // Clear this to get new session info.
                fromExistingConnection = !sessionInfo.CreateNewSession;
                RepositoryAdapter.DefaultUserName = sessionInfo.UserName;

                Calendar = new WACalendar(sessionInfo.LocaleName, sessionInfo.TimeZoneId, sessionInfo.CalendarType);
            }
            catch
            {
                // Any exception, whether from the service call or from registering the adapter,
                // becomes a plain false. Fields assigned before the failure keep their new values.
                return false;
            }

            return true;
        }

        private bool CompareUserNames(string windowsUser, string authenticatedUser)
        {
            if (string.IsNullOrEmpty(windowsUser) ^ string.IsNullOrEmpty(authenticatedUser))
                return false;

            if (string.Compare(windowsUser, authenticatedUser, true) == 0)
                return true;

            if (authenticatedUser.Contains("\\") && !windowsUser.Contains("\\"))
            {
                string[] sa = authenticatedUser.Split('\\');
                if (string.Compare(sa[1], windowsUser, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the service whether the connection is usable. Exceptions from the call are not
        /// caught here.
        /// </summary>
        public bool IsConnectionAvailable()
        {
            bool connectionAvailable = false;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                connectionAvailable = service.IsConnectionAvailable();
            });
            return connectionAvailable;
        }

        /// <summary>
        /// Authenticates with a sharing key instead of a user and password. The key is stored on
        /// the adapter and the cached connector info is cleared before the call, so both have
        /// already changed if authentication then fails.
        /// </summary>
        public void Login(string sharingKey)
        {
            if (string.IsNullOrEmpty(sharingKey))
                throw new ArgumentNullException("sharingKey");

            RepositoryAdapter.SharingKey = sharingKey;
            _connInfo = null;

            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                sessionInfo = service.Authenticate(sharingKey);
            });

            // A missing session or server name stops the login before the key is shared or the
            // adapter is updated.
            if (sessionInfo?.ServerName == null)
            {
                throw new Exception("sessionInfo.ServerName is null.");
            }

            App.Instance.ShareSharingKey(sharingKey, RepositoryAdapter.WAURL);

            // In cloud mode the adapter's name is replaced by the server name that the session
            // reports.
            if (sessionInfo.CloudMode)
            {
                RepositoryAdapter.Name = sessionInfo.ServerName;
            }

            RepositoryAdapter.DefaultUserName = sessionInfo.UserName;
            RepositoryAdapter.ServerName = sessionInfo.ServerName;
            RepositoryAdapter.Port = sessionInfo.Port;
            try
            {
                // The SSL check can only turn IsSecure on, because it is OR-ed in. Any exception
                // from the check is ignored and leaves IsSecure unchanged.
                RepositoryAdapter.IsSecure |= RepositoryAdapter.CheckSSLOfRepository(RepositoryAdapter.ServerName, RepositoryAdapter.Name);
            }
            catch
            {
            }
            // On a secure connection, port 80 is replaced by 0; any other port is kept.
            if (RepositoryAdapter.IsSecure && RepositoryAdapter.Port == 80)
                RepositoryAdapter.Port = 0;
            Calendar = new WACalendar(sessionInfo.LocaleName, sessionInfo.TimeZoneId, sessionInfo.CalendarType);

            RepositoryAdapter.DisplayName = sessionInfo.RepositoryDisplayName;
            RepositoryAdapter.IsCloud = sessionInfo.CloudMode;
            // The cloud account id is set only in cloud mode and becomes an empty string
            // otherwise, or when the session has none.
            RepositoryAdapter.CloudAccountId = sessionInfo.CloudMode ? sessionInfo.AccountId ?? "" : "";
            // Sharing-key sessions clear UseWindows, UseLFDS and AutoLogin before the adapter is
            // registered.
            RepositoryAdapter.UseWindows = false;
            RepositoryAdapter.UseLFDS = false;
            RepositoryAdapter.AutoLogin = false;
            RepositoryAdapter.Register(false);

            authenticated = true;
            fromExistingConnection = !sessionInfo.CreateNewSession;
        }

        /// <summary>
        /// Logs in with explicit credentials and sends the UTC and daylight offsets in minutes. If
        /// the user is empty, the adapter's UseWindows flag is set afterwards.
        /// </summary>
        public void Login(string user, string password)
        {
            int utcOffset, dstOffset;
            ConnectionInfo connInfo = new ConnectionInfo
            {
                Repository = Repository,
                User = user,
                Password = password,
                WindowsAuthentication = false
            };

            CalculateUtcDstOffset(out utcOffset, out dstOffset);

            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                sessionInfo = service.Login(connInfo, utcOffset, dstOffset, string.Empty);
            });

            RepositoryAdapter.ServerName = sessionInfo.ServerName;
            RepositoryAdapter.Port = sessionInfo.Port;
            RepositoryAdapter.DisplayName = sessionInfo.RepositoryDisplayName;
            RepositoryAdapter.IsCloud = sessionInfo.CloudMode;
            RepositoryAdapter.Register(false);

            Calendar = new WACalendar(sessionInfo.LocaleName, sessionInfo.TimeZoneId, sessionInfo.CalendarType);

            authenticated = true;
            RepositoryAdapter.DefaultUserName = user;
            RepositoryAdapter.UseWindows = string.IsNullOrEmpty(user);
            // Credential logins always own their session, so LogOut will clear authenticated.
            fromExistingConnection = false;
        }

        #endregion

        #region IEDMSConnector interface

        /// <summary>
        /// The GetEntry overloads follow the pattern of most methods below. The result is captured
        /// into a local inside the delegate passed to WebAccessService.CallWebAccessService and
        /// returned afterwards. Errors from the service are not caught in these methods.
        /// </summary>
        public CommonEntry GetEntry(string path)
        {
            CommonEntry entry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entry = service.GetEntry(path);
            });

            return entry;
        }

        public CommonEntry GetEntry(int id)
        {
            CommonEntry entry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entry = service.GetEntry(id);
            });

            return entry;
        }

        public CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            CommonEntry entry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entry = service.MoveEntryTo(origPath, destPath, newName, options);
            });

            return entry;
        }

        public CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            CommonEntry entry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entry = service.CopyEntry(origPath, destPath, newName, options);
            });

            return entry;
        }

        public CommonDocumentVersion GetDocumentVersion(int id, int version)
        {
            CommonDocumentVersion docVersion = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                docVersion = service.GetDocumentVersion(id, version);
            });

            return docVersion;
        }

        public CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            CommonDocumentVersionDifferences docVersionDifferences = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                docVersionDifferences = service.GetVersionDiff(id, version1, version2);
            });

            return docVersionDifferences;
        }

        public CommonMetadataValue GetEntryMetadata(int id)
        {
            CommonMetadataValue entryMetadata = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entryMetadata = service.GetEntryMetadata(id);
            });

            return entryMetadata;
        }

        public void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.SetEntryMetadata(id, metadata);
            });
        }

        /// <summary>
        /// Despite the method name, the comment is sent through the service's SetVersionComment
        /// call.
        /// </summary>
        public void SetEntryComment(int id, string comment)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.SetVersionComment(id, comment);
            });
        }

        /// <summary>
        /// After the fetch, the template gets its localized name for the current language. The pool
        /// of template names is loaded on first use and cached for the connector's lifetime.
        /// </summary>
        public CommonTemplate GetTemplateByName(string templateName)
        {
            CommonTemplate commonTemplate = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                commonTemplate = service.GetTemplateByName(templateName);
                commonTemplate.LocalizedName = GetLocalizedName(templateName, this.AllTemplateLocalizedNames);
            });

            return commonTemplate;
        }

        /// <summary>
        /// Each returned field gets a localized name from the cached field pool.
        /// </summary>
        public ICollection<CommonField> GetFieldsByName(string[] fieldsName)
        {
            ICollection<CommonField> fieldsByName = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                // MaxDropDownLength from the cached options is passed with the request. The first
                // time, GetOptions may make its own nested service call.
                OPConnectorOptions opOption = GetOptions();
                fieldsByName = service.GetFieldsByName(fieldsName, opOption.MaxDropDownLength);
                foreach (var field in fieldsByName)
                {
                    field.LocalizedName = GetLocalizedName(field.Name, AllFieldLocalizedNames);
                }
            });

            return fieldsByName;
        }

        /// <summary>
        /// Tags are localized from a separate pool, loaded on first use.
        /// </summary>
        public ICollection<ObnevioTag> GetTagsByName(string[] tagsName)
        {
            ICollection<ObnevioTag> tagsByName = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                tagsByName = service.GetTagsByName(tagsName);
                foreach (var tag in tagsByName)
                {
                    tag.LocalizedName = GetLocalizedName(tag.Name, AllTagLocalizedNames);
                }
            });

            return tagsByName;
        }

        /// <summary>
        /// Localizes the template name and then each field's name, using separate cached pools.
        /// </summary>
        public CommonTemplate GetFullTemplate(int templateId)
        {
            CommonTemplate template = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                OPConnectorOptions opOption = GetOptions();
                template = service.GetFullTemplate(templateId, opOption.MaxDropDownLength);
                template.LocalizedName = GetLocalizedName(template.Name, AllTemplateLocalizedNames);
                foreach (CommonField field in template.Fields)
                {
                    field.LocalizedName = GetLocalizedName(field.Name, AllFieldLocalizedNames);
                }
            });

            return template;
        }

        /// <summary>
        /// Passes the form state straight to the service and returns its dictionary unchanged;
        /// nothing is computed locally.
        /// </summary>
        public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<string, object[]> fieldValues, object[] fieldValue)
        {
            IDictionary<int, IList<string>> formFieldsNeedUpdate = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                formFieldsNeedUpdate = service.GetFormFieldsNeedUpdate(templateId, updatedFieldId, firstLoadOrTemplateChange, fieldValues, fieldValue);
            });

            return formFieldsNeedUpdate;
        }

        /// <summary>
        /// Returns every field in the repository, each given a localized name.
        /// </summary>
        public ICollection<CommonField> GetFields()
        {
            ICollection<CommonField> fields = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                fields = service.GetAllFields();
                foreach (var field in fields)
                {
                    field.LocalizedName = GetLocalizedName(field.Name, AllFieldLocalizedNames);
                }
            });

            return fields;
        }

        /// <summary>
        /// Returns every template, each given a localized name.
        /// </summary>
        public ICollection<CommonTemplate> GetTemplates()
        {
            ICollection<CommonTemplate> templates = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                templates = service.GetAllTemplates();
                foreach (var template in templates)
                {
                    template.LocalizedName = GetLocalizedName(template.Name, AllTemplateLocalizedNames);
                }
            });

            return templates;
        }

        /// <summary>
        /// Returns every tag, each given a localized name.
        /// </summary>
        public ICollection<ObnevioTag> GetTags()
        {
            ICollection<ObnevioTag> tags = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                tags = service.GetAllTags();
                foreach (var tag in tags)
                {
                    tag.LocalizedName = GetLocalizedName(tag.Name, AllTagLocalizedNames);
                }
            });

            return tags;
        }

        public CommonEntrySecurity GetEntrySecurity(int entryId)
        {
            CommonEntrySecurity security = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                security = service.GetEntrySecurity(entryId);
            });

            return security;
        }

        /// <summary>
        /// The lock comment and entry id go to the service, and the lock data it reports is
        /// returned.
        /// </summary>
        public CommonPLockData PersistentLock(int entryId, string comment)
        {
            CommonPLockData persistentLockData = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                persistentLockData = service.PersistentLock(entryId, comment);
            });

            return persistentLockData;
        }

        public ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            ObnevioTag obnevioTag = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                obnevioTag = service.CreateNewTag(tagName, tagDescription);
            });

            return obnevioTag;
        }

        /// <summary>
        /// The checkin flag is passed through, and the service decides what it does.
        /// </summary>
        public void PersistentUnlock(int entryId, bool checkin)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.PersistentUnlock(entryId, checkin);
            });
        }

        /// <summary>
        /// Asks the service for a suggested document name inside the folder given by path.
        /// GetSuggestedNameById below does the same from a folder id.
        /// </summary>
        public string GetSuggestedName(string folderPath, string docName)
        {
            string suggestedName = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                suggestedName = service.GetSuggestedName(folderPath, docName);
            });

            return suggestedName;
        }

        public string GetSuggestedNameById(int folderId, string docName)
        {
            string suggestedName = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                suggestedName = service.GetSuggestedNameById(folderId, docName);
            });

            return suggestedName;
        }
        /// <summary>
        /// Lock, Unlock, Checkout, UndoCheckout, RevertToVersion, Checkin, DeleteVersion and
        /// PutUnderVersionControl each forward one call with the entry id. None of them checks or
        /// caches entry state locally.
        /// </summary>
        public void Lock(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.Lock(entryId);
            });
        }

        public void RefreshEntry(int entryId)
        {
        }

        public void Unlock(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.Unlock(entryId);
            });
        }

        public void Checkout(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.CheckOut(entryId);
            });
        }

        public void UndoCheckout(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.UndoCheckout(entryId);
            });
        }

        public void RevertToVersion(int entryId, int version)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.Revert(entryId, version);
            });
        }

        public void Checkin(int entryId, CommonNewVersionOptions options)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.CheckIn(entryId, options);
            });
        }

        public void DeleteVersion(int entryId, int version)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.DeleteVersion(entryId, version);
            });
        }

        public void PutUnderVersionControl(int entryId, CommonNewVersionOptions options)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.PutUnderVersionControl(entryId, options);
            });
        }

        public CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options)
        {
            // use recursive create due to a bug in previous deployments
            if (sessionInfo.WAVersion.Contains("9.2.0"))
            {
                // When the service version string contains 9.2.0 (any version containing that text
                // matches), a requested recursive create is done on the client. Parent folders are
                // created through CreateFolderRecursive, the returned parent is attached to the
                // entry, and the flag is removed before the real create.
                if ((options & CommonCreateEntryOptions.CreateRecursive) == CommonCreateEntryOptions.CreateRecursive)
                {
                    entry.Parent = CreateFolderRecursive(entry.Parent.Path);
                    options &= ~CommonCreateEntryOptions.CreateRecursive;
                }
            }

            CommonEntry newEntry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                newEntry = service.CreateEntry(entry, options);
            });

            return newEntry;
        }

        /// <summary>
        /// Returns the existing entry if the path already resolves. Otherwise it splits off the
        /// last segment and creates it under its parent, first creating any missing ancestors by
        /// recursion. For \A\B with neither present, A is created under the root and then B under
        /// A. A trailing backslash is trimmed first. The path must contain a backslash, because a
        /// pos of -1 would make Substring throw.
        /// </summary>
        public CommonEntry CreateFolderRecursive(string folderPath)
        {
            CommonEntry entry = TryGetEntry(folderPath);
            if (entry != null)
                return entry;

            string origPath = folderPath.TrimEnd('\\');
            int pos = origPath.LastIndexOf('\\');
            string parentPath = origPath.Substring(0, pos);
            CommonEntry parentEntry = new CommonEntry();
            // A top-level folder has an empty parent path, which is mapped to the root path.
            if (parentPath == "")
                parentPath = "\\";
            parentEntry.Path = parentPath;
            entry = new CommonEntry();
            entry.Parent = parentEntry;
            entry.EntryType = CommonEntryType.Folder;
            entry.Name = origPath.Substring(pos + 1);

            // create folder directly
            if (TryGetEntry(parentPath) != null)
            {
                // Both branches pass CreateRecursive and OverwriteIfExists. On a 9.2.0 service
                // this makes CreateEntry call back into this method for the parent, which now
                // resolves at once.
                entry = CreateEntry(entry, CommonCreateEntryOptions.CreateRecursive | CommonCreateEntryOptions.OverwriteIfExists);
                return entry;
            }
            // create each parent recursively
            else
            {
                parentEntry = CreateFolderRecursive(parentPath);
                entry.Parent = parentEntry;
                entry = CreateEntry(entry, CommonCreateEntryOptions.CreateRecursive | CommonCreateEntryOptions.OverwriteIfExists);
                return entry;
            }
        }

        /// <summary>
        /// Turns a repository error whose code has its low 16 bits equal to 0x2329 into null. Every
        /// other repository error is rethrown, and exception types other than the repository
        /// exception pass through without being caught.
        /// </summary>
        public CommonEntry TryGetEntry(string path)
        {
            try { return GetEntry(path); }
            catch (ObnevioRepositoryException ex)
            {
                if ((ex.ErrorCode & 0xFFFF) == 0x2329) return null;
                throw ex;
            }
        }

        public void DeleteEntry(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.DeleteEntry(entryId);
            });
        }

        public void CreateEntryLink(int importedEntryId, int existEntryId, int linkId, bool isSource)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.CreateEntryLink(importedEntryId, existEntryId, linkId, isSource);
            });
        }

        public void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.UpdateEntryClassificationLevel(entryId, clsLevel);
            });
        }

        public void UpdateDocumentVersion(int entryId, int version, CommonVersionDetails details)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.UpdateDocumentVersion(entryId, version, details);
            });
        }

        /// <summary>
        /// Wraps the chunked upload with sync bookkeeping. If a saved document-info record exists
        /// in the electronic file's folder and its EntryId matches, the record is stamped with the
        /// current UTC time, plus the exception message on failure. A record with a different
        /// EntryId is only logged and left unchanged.
        /// </summary>
        public void ImportEdoc(int entryId, CommonElectFile efile)
        {
            ObnevioDocInfo docInfo = null;
            if (!string.IsNullOrWhiteSpace(efile.ElectFilePath))
            {
                var folderPath = new FileInfo(efile.ElectFilePath).Directory.FullName;
                if (ObnevioDocInfo.Exists(folderPath))
                {
                    docInfo = ObnevioDocInfo.Load(folderPath);
                    if (docInfo.EntryId != entryId)
                    {
                        EventLogger.LogInformation($"{GetType().Name}.{nameof(ImportEdoc)} - {nameof(ObnevioDocInfo)}.{nameof(ObnevioDocInfo.EntryId)} {docInfo.EntryId} not equal {nameof(entryId)} {entryId}");
                    }
                }
            }

            try
            {
                ImportEdocWithTextFile(entryId, efile);
            }
            catch (Exception ex)
            {
                // The failure stamp is written before the rethrow, so the import exception still
                // reaches the caller.
                if (docInfo?.EntryId == entryId)
                {
                    docInfo.UpdateSyncInfoAndSave(DateTime.UtcNow, ex.Message);
                    EventLogger.LogWarning($"{GetType().Name}.{nameof(ImportEdoc)} - Document {docInfo.EntryId} - Failed to {nameof(ImportEdoc)} - Succesfully updated {nameof(ObnevioDocInfo)}.{nameof(ObnevioDocInfo.UpdateSyncInfoAndSave)}: {ex.Message}");
                }
                throw;
            }

            // A failure while recording success is logged as a warning and not rethrown, so the
            // import still counts as completed.
            try
            {
                if (docInfo?.EntryId == entryId)
                {
                    docInfo.UpdateSyncInfoAndSave(DateTime.UtcNow, null);
                    EventLogger.LogInformation($"{GetType().Name}.{nameof(ImportEdoc)} - Document {docInfo?.EntryId} - {nameof(ImportEdoc)} Completed - Succesfully updated {nameof(ObnevioDocInfo)}.{nameof(ObnevioDocInfo.UpdateSyncInfoAndSave)}");
                }
            } catch (Exception)
            {
                EventLogger.LogWarning($"{GetType().Name}.{nameof(ImportEdoc)} - Document {docInfo.EntryId} - Failed to udpate {nameof(ObnevioDocInfo)}.{nameof(ObnevioDocInfo.UpdateSyncInfoAndSave)}");
            }
        }

        /// <summary>
        /// Uploads the electronic file and its optional text file together, one slice of up to 2
        /// MiB from each per request. Each response returns TextToken and ElectFileToken, which are
        /// copied into the block for the next request, so blocks must go in order. The loop ends
        /// once both streams are used up. A stream that runs out early sends empty arrays in the
        /// later blocks.
        /// </summary>
        private void ImportEdocWithTextFile(int entryId, CommonElectFile efile)
        {
            // Text is uploaded only when the file says it has text and the text file exists on
            // disk.
            bool hasText =
                efile.HasText && LongFile.Exists(efile.TextPath);

            OPElectDocImportData block = new OPElectDocImportData
            {
                HasText = hasText,
                AutoGenerateText = efile.AutoGenerateText,
                Extension = efile.Extension
            };

            Stream textStream = null;
            byte[] efileBuffer = new byte[BufferSize];
            try
            {
                byte[] textBuffer;
                if (hasText)
                {
                    textStream = LongFile.OpenRead(efile.TextPath);
                    textBuffer = new byte[BufferSize];
                }
                else
                {
                    // With no text, Stream.Null and a zero-length buffer make every text read
                    // return 0 and HasMoreText false, so only the electronic file drives the loop.
                    textStream = Stream.Null;
                    textBuffer = new byte[0];
                }

                OPElectImportResult retImport = null;
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    using (FileStream fs = LongFile.OpenRead(efile.ElectFilePath))
                    {
                        while (true)
                        {
                            // Progress is taken before each read, over the combined length; the +1
                            // keeps the divisor above zero for empty files. For a 3 MiB file with
                            // no text, the second pass gives 2097152*100/3145729 = 66.
                            ProgressPercent = (int)(((textStream.Position + fs.Position) * 100) / (textStream.Length + fs.Length + 1));

                            // The block points at the shared buffer, and only its first
                            // ElectDadaLength bytes were filled by this read. On the last partial
                            // chunk the rest of the buffer still holds earlier bytes.
                            block.ElectDadaLength = fs.Read(efileBuffer, 0, efileBuffer.Length);
                            if (block.ElectDadaLength == 0)
                                block.Data = new byte[0];
                            else
                                block.Data = efileBuffer;

                            block.TextLength = textStream.Read(textBuffer, 0, textBuffer.Length);
                            if (block.TextLength == 0)
                                block.TextData = new byte[0];
                            else
                                block.TextData = textBuffer;

                            // An empty file reads 0 bytes and its Position already equals Length,
                            // so a single block with empty data is still sent.
                            block.HasMoreElect = !(fs.Position == fs.Length);
                            block.HasMoreText = !(textStream.Position == textStream.Length);

                            if (entryId > 0)
                                service.GetEntry(entryId);
                            retImport = service.ImportElectDocument(entryId, block);
                            block.TextToken = retImport.TextToken;
                            block.ElectFileToken = retImport.ElectFileToken;

                            if (!block.HasMoreText && !block.HasMoreElect)
                                break;

                            // Cancellation is checked only after a chunk has been accepted and
                            // more remain. The flag is cleared before the throw so the next
                            // operation is not affected.
                            if (cancelContext)
                            {
                                cancelContext = false;
                                throw new Exception();
                            }
                        }
                    }
                });
            }
            finally
            {
                // The text stream is closed even on failure; the electronic file stream is
                // disposed by its own using block.
                if (textStream != null)
                    textStream.Close();
            }
        }

        /// <summary>
        /// Text and image files go through a single-stream upload. Every other type is handed to
        /// ImportEdoc as an electronic document. Its extension comes from Path.GetExtension and
        /// keeps the leading dot, so report.pdf gives .pdf.
        /// </summary>
        public void ImportDocument(int entryId, ImportFileType fileType, string filePath)
        {
            if (ImportFileType.IMPORT_FILE_TYPE_TXT == fileType ||
                ImportFileType.IMPORT_FILE_TYPE_IMAGE == fileType)
            {
                OPDocImportData block = new OPDocImportData();

                // The service expects 0 for an image and 1 for text.
                block.FileType = (fileType == ImportFileType.IMPORT_FILE_TYPE_IMAGE) ? 0 : 1;
                byte[] docBuffer = new byte[BufferSize];
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    using (FileStream docStream = LongFile.OpenRead(filePath))
                    {
                        while (true)
                        {
                            // Progress is set before each read, and the +1 avoids division by
                            // zero. An empty file still sends one empty block with HasMoreData
                            // false.
                            ProgressPercent = (int)(docStream.Position * 100 / (docStream.Length + 1));
                            block.DataLength = docStream.Read(docBuffer, 0, docBuffer.Length);
                            if (block.DataLength == 0)
                                block.Data = new byte[0];
                            else
                                block.Data = docBuffer;
                            block.HasMoreData = !(docStream.Position == docStream.Length);

                            OPDocImportResult result = service.ImportDocument(entryId, block);
                            // The DocToken from each response has to be sent with the next chunk.
                            block.DocToken = result.DocToken;
                            if (!block.HasMoreData)
                                break;
                        }
                    }
                });
                return;
            }
            // EDOC
            CommonElectFile efile = new CommonElectFile() { ElectFilePath = filePath, Extension = Path.GetExtension(filePath) };
            ImportEdoc(entryId, efile);
        }

        /// <summary>
        /// Uploads the PDF in chunks, with the options converted by WebConvert.To. Any exception,
        /// including one from the conversion, is handed to exceptionCallback, and its return value
        /// becomes the result. True means every chunk was accepted. ProgressPercent is not updated
        /// here.
        /// </summary>
        public bool ImportPDF(int entryId, string pdfFile, CommonPDFImportOptions pdfOpts, LFSOWrapper.PDFImportExceptionHandler exceptionCallback)
        {
            try
            {
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    OPPDFImportData block = WebConvert.To(pdfOpts);
                    byte[] pdfBuffer = new byte[BufferSize];
                    using (FileStream pdfStream = LongFile.OpenRead(pdfFile)) 
                    {
                        while (true)
                        {
                            block.PDFLength = pdfStream.Read(pdfBuffer, 0, pdfBuffer.Length);
                            if (block.PDFLength == 0)
                                block.PDFData = new byte[0];
                            else
                                block.PDFData = pdfBuffer;
                            block.HasMorePDF = !(pdfStream.Position == pdfStream.Length);
                            OPPDFImportResult result = service.ImportPDFDocument(entryId, block);
                            // Each response's PDFToken is sent with the next chunk so the service
                            // can join the pieces.
                            block.PDFToken = result.PDFToken;
                            if (!block.HasMorePDF)
                                break;
                        }
                    }
                });
                return true;
            }
            catch (Exception ex)
            {
                return exceptionCallback(ex, this, entryId, pdfFile, pdfOpts);
            }
        }

        /// <summary>
        /// Uploads only a text file for the entry, in the same chunk-and-token pattern. If the text
        /// file is missing, one block is sent with HasText false and empty data.
        /// </summary>
        public void TextEtraction(int entryId, string electFilePath, string txtFilePath)
        {
            bool hasText = LongFile.Exists(txtFilePath);            
            OPTextExtractionData block = new OPTextExtractionData { HasText = hasText };
            Stream textStream = null;
            try
            {
                byte[] textBuffer;
                if (hasText)
                {
                    textStream = LongFile.OpenRead(txtFilePath);
                    textBuffer = new byte[BufferSize];
                }
                else
                {
                    textStream = Stream.Null;
                    textBuffer = new byte[0];
                }

                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    while (true)
                    {
                        block.TextLength = textStream.Read(textBuffer, 0, textBuffer.Length);
                        if (block.TextLength == 0)
                            block.TextData = new byte[0];
                        else
                            block.TextData = textBuffer;

                        block.HasMoreText = !(textStream.Position == textStream.Length);

                        OPTextExtractionResult retExtraction = service.TextExtraction(entryId, block);
                        block.TextToken = retExtraction.TextToken;
                        if (!block.HasMoreText)
                            break;
                    }
                });
            }
            finally
            {
                if (textStream != null)
                    textStream.Close();
            }
        }

        public void DoOCR(int entryId, string tempFolder)
        {
        }

        public void IndexDocument(int entryId)
        {
        }

        /// <summary>
        /// Exports the original format with no audit reason.
        /// </summary>
        public string ExportEdoc(int entryId, string filePath)
        {
            return ExportEdoc(entryId, ExportDocFormat.ORIGINAL, null, filePath);
        }

        /// <summary>
        /// Downloads the document by requesting consecutive BufferSize ranges until Start reaches
        /// the size given in the first response. For a 5242880-byte file, requests start at 0,
        /// 2097152 and 4194304; after the third, Start is 6291456 and the loop stops. A reported
        /// size of 0 ends it after one request. Returns the extension from the first response that
        /// has one.
        /// </summary>
        public string ExportEdoc(int entryId, ExportDocFormat format, CommonAuditReason reason, string filePath)
        {
            string docExtension = string.Empty;
            long size = -1;
            // The token starts empty and is filled from the first response that carries one.
            OPElectDocExportRange range = new OPElectDocExportRange() { Token = string.Empty, Start = 0, End = BufferSize };
            var opReason = WebConvert.To(reason);

            try
            {
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    using (FileStream fs = LongFile.Create(filePath))
                    {
                        // size stays -1 until the first reply, which forces at least one request.
                        while (size < 0 || range.Start < size)
                        {
                            if (cancelContext)
                            {
                                cancelContext = false;
                                throw new Exception();
                            }

                            OPExportResult retExport = service.ExportDocument(entryId, format, opReason, range);
                            if (size < 0)
                                size = retExport.Size;
                            if (string.IsNullOrEmpty(docExtension))
                                docExtension = retExport.Extension;
                            if (string.IsNullOrEmpty(range.Token))
                                range.Token = retExport.Token;
                            if (retExport.RangeData != null)
                                fs.Write(retExport.RangeData, 0, retExport.RangeData.Length);

                            // Ranges advance by the fixed step, whatever length of RangeData came
                            // back.
                            range.Start += BufferSize;
                            range.End += BufferSize;

                            // Progress is capped at 100 because Start can pass the size on the
                            // last step.
                            if (size > 0)
                                ProgressPercent = Math.Min(100, (int)(range.Start * 100 / (size + 1)));
                        }
                    }
                });
            }
            catch
            {
                // delete empty file
                try
                {
                    // Any failure, including cancellation, deletes the partly written file. A
                    // failed delete is ignored, and the original exception is rethrown.
                    LongFile.Delete(filePath);
                }
                catch
                {
                }

                throw;
            }
            return docExtension;
        }

        public void DisposeEntry(int entryId)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.DisposeEntry(entryId);
            });
        }

        public void UnsetMonitoredFlag(int entryId)
        {
        }

        public ICollection<CommonVolume> GetWritableVolumes()
        {
            ICollection<CommonVolume> volumes = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                volumes = service.RetrieveWritableVolumes();
            });

            return volumes;
        }

        public ICollection<CommonClassificationLevel> GetClassificationLevels()
        {
            ICollection<CommonClassificationLevel> classificationLevels = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                classificationLevels = service.RetrieveClassificationLevels();
            });

            return classificationLevels;
        }

        public ICollection<CommonAuditReason> GetAuditReasons()
        {
            ICollection<CommonAuditReason> auditReasons = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                auditReasons = service.RetrieveAuditReasons();
            });

            return auditReasons;
        }

        public ICollection<CommonEntryItem> GetSearchListing(string term, string[] columns)
        {
            ICollection<CommonEntryItem> searchListing = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                searchListing = service.GetSearchResult(term, columns);
            });
            return searchListing;
        }

        /// <summary>
        /// A SOAP fault from the service gives an empty listing instead of an exception; other
        /// exceptions still propagate.
        /// </summary>
        public ICollection<CommonEntryItem> GetUserAreaListing(string userAreaName, string[] columns)
        {
            try
            {
                ICollection<CommonEntryItem> userAreaListing = null;
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    userAreaListing = service.GetUserAreaListing(userAreaName, columns);
                });
                return userAreaListing;
            }
            catch (SoapException)
            {
                return new List<CommonEntryItem>();
            }
        }

        public CommonTrusteeAttribute GetTrusteeAttributes()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Disposing only runs LogOut, which makes no service call.
        /// </summary>
        public void Dispose()
        {
            LogOut();
        }

        #endregion

        #region IEDMSConnector partial interface

        public ICollection<CommonEntryItem> GetEntryListing(int entryId, string[] columns)
        {
            ICollection<CommonEntryItem> entryListing = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entryListing = service.GetEntryListing(entryId, columns);
            });

            return entryListing;
        }
 
        public CommonEntryItem GetSingleEntry(int entryId, string[] columns)
        {
            CommonEntryItem singleEntry = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                singleEntry = service.GetSingleEntry(entryId, columns);
            });
            return singleEntry;
        }

        /// <summary>
        /// Logs out locally only. The sharing key is always cleared from the adapter. authenticated
        /// is reset only for sessions this connector created, so a reused session stays marked
        /// authenticated.
        /// </summary>
        public void LogOut()
        {
            RepositoryAdapter.SharingKey = null;
            if (!Authenticated)
            {
                return;
            }
            if (fromExistingConnection) // do not log out if it is from existing session
            {
                return;
            }

            authenticated = false;
        }

        /// <summary>
        /// True only when every bit of the privilege mask is set in the session's privileges; a
        /// mask of 6 needs both bit values 2 and 4.
        /// </summary>
        public bool HasPrivilege(CommonPrivileges priv)
        {
            int iPriv = (int)priv;

            return (sessionInfo.Privileges & iPriv) == iPriv;
        }


        /// <summary>
        /// The adapter's view mode forces read-only, whatever the session reports.
        /// </summary>
        public bool IsReadOnly()
        {
            if (RepositoryAdapter != null && RepositoryAdapter.ViewMode)
                return true;
            return sessionInfo.ReadOnly;
        }

        /// <summary>
        /// Maps the two known features to the names the server lists. Any other feature searches
        /// for an empty string.
        /// </summary>
        public bool HasServerFeature(CommonServerFeature feature)
        {
            string featureString = "";
            switch (feature)
            {
                case CommonServerFeature.AdvancedAT:
                    featureString = "Advanced Audit Trail";
                    break;
                case CommonServerFeature.DigitalSignature:
                    featureString = "Digital Signature";
                    break;
            }

            return sessionInfo.ServerFeatures.Contains(featureString);
        }

        /// <summary>
        /// Same all-bits test as HasPrivilege, against the session's audit classes.
        /// </summary>
        public bool IsAudited(CommonAuditClasses audit)
        {
            int val = (int)audit;
            return ((int)val & sessionInfo.AuditClasses) == val;
        }

        /// <summary>
        /// Same all-bits test, against the session's feature rights.
        /// </summary>
        public bool HasFeatureRight(CommonFeatureRights right)
        {
            int value = (Int32)right;
            return (sessionInfo.FeatureRights & value) == value;
        }

        /// <summary>
        /// Exports the version with no audit reason.
        /// </summary>
        public void ExportDocumentVersion(int entryId, int version, string filePath)
        {
            ExportDocumentVersion(entryId, version, null, filePath);
        }

        /// <summary>
        /// Same range-download loop as ExportEdoc, for a specific version. It does not poll the
        /// cancel flag, and a failure propagates without deleting the created file.
        /// </summary>
        public void ExportDocumentVersion(int entryId, int version, CommonAuditReason reason, string filePath)
        {
            string docExtension = string.Empty;
            long size = -1;
            OPElectDocExportRange range = new OPElectDocExportRange() { Token = string.Empty, Start = 0, End = BufferSize};
            var opReason = WebConvert.To(reason);
            WebAccessService.CallWebAccessService(this, delegate(WebAccessService service)
            {
                using (FileStream fs = LongFile.Create(filePath))
                {
                    while (size < 0 || range.Start < size)
                    {
                        OPExportResult retExport = service.ExportDocumentVersion(entryId, version, opReason, range);
                        if (size < 0)
                            size = retExport.Size;
                        if (string.IsNullOrEmpty(docExtension))
                            docExtension = retExport.Extension;
                        if (string.IsNullOrEmpty(range.Token))
                            range.Token = retExport.Token;
                        if (retExport.RangeData != null)
                            fs.Write(retExport.RangeData, 0, retExport.RangeData.Length);

                        range.Start += BufferSize;
                        range.End += BufferSize;

                        if (size > 0)
                            ProgressPercent = Math.Min(100, (int)(range.Start * 100 / (size + 1)));
                    }
                }
            });
        }

        public CommonVersionHistory GetVersionHistory(int entryId)
        {
            CommonVersionHistory versionHistory = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                versionHistory = service.GetVersionHistory(entryId);
            });

            return versionHistory;
        }

        public ICollection<CommonEntryLink> GetEntryLinks(int entryId)
        {
            ICollection<CommonEntryLink> entryLinks = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                entryLinks = service.GetEntryLinks(entryId);
            });
            return entryLinks;
        }

        public ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId)
        {
            ICollection<CommonDocumentLinkGroup> groupedVersions = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                groupedVersions = service.GetGroupedVersions(entryId);
            });
            return groupedVersions;
        }

        /// <summary>
        /// Sends the signature arguments to the service and returns the arguments object it sends
        /// back.
        /// </summary>
        public CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            CommonDocSigArguments manifest = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                manifest = service.GetManifest(sigArgs);
            });
            return manifest;
        }

        public byte[] GetManifestData(int entryId)
        {
            byte[] manifestData = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                manifestData = service.GetManifestData(entryId);
            });
            return manifestData;
        }

        public void SignDocument(CommonDocSigArguments signature)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.SignDocument(signature);
            });
        }

        public void SignDocumentEx(CommonDocSigArguments signature)
        {
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                service.SignDocumentEx(signature);
            });
        }

        /// <summary>
        /// invalidateCounterSigs is passed through to the service, which reports a result per
        /// signature.
        /// </summary>
        public CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs)
        {
            CommonSigDeleteResult[] deleteResults = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                deleteResults = service.DeleteSignatures(entryId, sigIDs, invalidateCounterSigs);
            });

            return deleteResults;
        }

        /// <summary>
        /// compareToLatestVersion is passed through to the service with the signature ids.
        /// </summary>
        public CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion)
        {
            CommonSigVerificationResult[] rVal = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                rVal = service.VerifySignatures(docId, sigIDs, compareToLatestVersion);
            });
            return rVal;
        }

        public ICollection<CommonDocumentSignature> GetSignatures(int entryId)
        {
            ICollection<CommonDocumentSignature> signatures = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                signatures = service.GetSignatures(entryId);
            });

            return signatures;
        }
        /// <summary>
        /// Reads one setting from the server on every call; this method keeps no cache.
        /// </summary>
        public string GetSettings(string key)
        {
            string setting = null;
            WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
            {
                setting = service.GetSetting(key);
            });

            return setting;
        }

        /// <summary>
        /// Returns the autoname counter text, reading it from the server only once per connector. A
        /// missing or non-numeric value is replaced on the server by 1. Calling this arms the next
        /// SetSesstionCount to advance the counter.
        /// </summary>
        public string GetSessionCount()
        {
            usedSessionCount = true;
            if (sessionCount == null)
            {
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    string counter = service.GetSetting("[Settings]AutonameCounter");
                    int value;
                    if (!int.TryParse(counter, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        counter = "1";
                        service.SaveSetting("[Settings]AutonameCounter", counter);
                    }
                    sessionCount = counter;
                });
            }
            return sessionCount;
        }

        /// <summary>
        /// Advances the server's autoname counter once per GetSessionCount call. It re-reads the
        /// current value from the server, adds one and left-pads the result with zeros to the old
        /// width. So 007 becomes 008, while 999 becomes 1000 because a negative offset adds no
        /// zeros. A missing or non-numeric value is stored as 2.
        /// </summary>
        public void SetSesstionCount()
        {
            // Without an earlier GetSessionCount nothing happens, so repeated calls do not skip
            // numbers.
            if (usedSessionCount)
            {
                usedSessionCount = false;

                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    string counter = service.GetSetting("[Settings]AutonameCounter");
                    int value;
                    if (!int.TryParse(counter, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        counter = "2";
                        service.SaveSetting("[Settings]AutonameCounter", counter);
                    }
                    else
                    {
                        string sTemp = (value + 1).ToString();
                        int offset = counter.Length - sTemp.Length;
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < offset; ++i)
                            sb.Append("0");
                        sb.Append(sTemp);
                        sTemp = sb.ToString();
                        counter = sTemp;
                        service.SaveSetting("[Settings]AutonameCounter", counter);
                    }
                    sessionCount = counter;
                });
            }
        }

        #endregion

        /// <summary>
        /// Saves on a new thread and returns at once. The caller gets no result and no guarantee of
        /// completion or order.
        /// </summary>
        public void SaveSetting(string key, string v)
        {
            Thread t = new Thread(new ParameterizedThreadStart(SaveSettingService));
            t.Start(new LFSetting(key, v));
        }

        /// <summary>
        /// Only the first character counts. A value starting with T, t, Y or y is true, and any
        /// other non-empty value, such as 1 or no, is false. Null or empty returns defaultVal.
        /// </summary>
        internal bool GetValueYesNo(string value, bool defaultVal)
        {
            if (string.IsNullOrEmpty(value))
                return defaultVal;

            return value.StartsWith("T") ||
                   value.StartsWith("t") ||
                   value.StartsWith("Y") ||
                   value.StartsWith("y");
        }

        /// <summary>
        /// Thread entry point for SaveSetting. An argument that is not an LFSetting is ignored, and
        /// every exception from the save is swallowed.
        /// </summary>
        private void SaveSettingService(object obj)
        {
            if (!(obj is LFSetting entry))
            {
                return;
            }

            try
            {
                WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                {
                    service.SaveSetting(entry.Key, entry.Value);
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loaded from the service on first use and cached. If loading throws, an empty list is
        /// cached in its place, so later lookups return empty names without retrying.
        /// </summary>
        private List<CommonMetadataLocalizedName> AllTemplateLocalizedNames
        {
            get
            {
                if (this._allTemplateLocalizedNames == null)
                {
                    // If failed to get List<CommonMetadataLocalizedName>, default to empty list.
                    try
                    {
                        WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                        {
                            this._allTemplateLocalizedNames = service.GetAllTemplateLocalizedNames();
                        });
                    }
                    catch
                    {
                        this._allTemplateLocalizedNames = new List<CommonMetadataLocalizedName>();
                    }
                }
                return this._allTemplateLocalizedNames;
            }
        }

        /// <summary>
        /// Same lazy load and failure handling as AllTemplateLocalizedNames, for field names.
        /// </summary>
        private List<CommonMetadataLocalizedName> AllFieldLocalizedNames
        {
            get
            {
                if (this._allFieldLocalizedNames == null)
                {
                    // If failed to get List<CommonMetadataLocalizedName>, default to empty list.
                    try
                    {
                        WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                        {
                            this._allFieldLocalizedNames = service.GetAllFieldLocalizedNames();
                        });
                    }
                    catch
                    {
                        this._allFieldLocalizedNames = new List<CommonMetadataLocalizedName>();
                    }
                }
                return this._allFieldLocalizedNames;
            }
        }

        /// <summary>
        /// Same lazy load and failure handling as AllTemplateLocalizedNames, for tag names.
        /// </summary>
        private List<CommonMetadataLocalizedName> AllTagLocalizedNames
        {
            get
            {
                if (this._allTagLocalizedNames == null)
                {
                    // If failed to get List<CommonMetadataLocalizedName>, default to empty list.
                    try
                    {
                        WebAccessService.CallWebAccessService(this, delegate (WebAccessService service)
                        {
                            this._allTagLocalizedNames = service.GetAllTagLocalizedNames();
                        });
                    }
                    catch
                    {
                        this._allTagLocalizedNames = new List<CommonMetadataLocalizedName>();
                    }
                }
                return this._allTagLocalizedNames;
            }
        }

        // Placeholder for caching language so that we don't keep reading it from registry each time.
        private string _language;
        // Placeholders for caching localized metadata name pools so that we don't keep re-creating them each time.
        private List<CommonMetadataLocalizedName> _allTemplateLocalizedNames;
        private List<CommonMetadataLocalizedName> _allFieldLocalizedNames;
        private List<CommonMetadataLocalizedName> _allTagLocalizedNames;

        /// <summary>
        /// Read from the registry through RegistryUtil on first access and kept for the connector's
        /// lifetime. A language change therefore affects only connectors created afterwards.
        /// </summary>
        private string Language
        {
            get
            {
                if (_language == null)
                {
                    _language = RegistryUtil.GetCurrentLanguage();
                }
                return _language;
            }
        }

        // Placeholder for caching cloud connection info for GetConnectorInfo method.
        private ConnectorInfo _connInfo;

        /// Given a primaryName string and a localizedNamePool list, use RegistryUtil to return the localized name for primary name string.
        private string GetLocalizedName(string primaryName, List<CommonMetadataLocalizedName> localizedNamePool)
        {
            // Finds the pool entry whose primary name matches, ignoring case. Returns an empty
            // string when there is no such entry or it has no mapping, and null when no mapping's
            // language matches Language.
            CommonMetadataLocalizedName itemLocalizedName = localizedNamePool
                .Where(l => string.Equals(l.PrimaryName, primaryName, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
            if (itemLocalizedName == null || itemLocalizedName.LocalizedMapping == null)
                return string.Empty;

            // Only the mapping's language goes through UnifyLanguageCode; Language is compared as
            // read, ignoring case.
            return itemLocalizedName.LocalizedMapping
                .Where(p => string.Equals(RegistryUtil.UnifyLanguageCode(p.Language), Language, StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Value)
                .FirstOrDefault();
        }
    }
}
