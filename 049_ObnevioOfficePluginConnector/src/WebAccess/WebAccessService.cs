/*
 * Wraps one repository's remote web service for the plugin. Each internal method converts its
 * arguments into the service's wire types and calls a named operation through
 * ExecuteWebServiceOperation, the only place the inherited Invoke is called. It then casts the
 * returned payload to the expected result type and maps it back to the plugin's Common types
 * through WebConvert. ExecuteWebServiceOperation turns call errors, and unsuccessful results that
 * carry an error, into exceptions, and it logs every outcome. Instances come from a server adapter
 * and repository name, or through CallWebAccessService from a WAConnector, which also
 * re-authenticates and retries once after any failure.
 */
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    /// <summary>
    /// The web access service proxy.
    /// </summary>
    internal class WebAccessService : OfficeIntegrationService
    {
        #region Fields

        /// <summary>
        /// Repository name sent as the first argument of almost every operation; set once in either
        /// constructor and never changed.
        /// </summary>
        private readonly string _Repository;
        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Builds a standalone proxy for one repository. It uses UTF-8 requests, Windows default
        /// credentials and no pre-authentication. The endpoint comes from the server adapter for
        /// that repository name.
        /// </summary>
        public WebAccessService(ServerAdapter server, string repoName)
        {
            _Repository = repoName;

            RequestEncoding = Encoding.UTF8;
            PreAuthenticate = false;
            UseDefaultCredentials = true;
            // The service URL depends on the repository name, so a proxy built for one repository
            // always talks to that repository's endpoint.
            Url = server.GetWAServiceUrl(repoName);
            // A fresh container means this proxy starts with no session cookies; any session set
            // up by Authenticate or Login lives only in this instance.
            CookieContainer = new CookieContainer();
        }

        /// <summary>
        /// Builds a proxy that takes over an existing connector's settings, so calls made through
        /// it run in the connector's session.
        /// </summary>
        private WebAccessService(WAConnector conn)
        {
            RequestEncoding = conn.Encoding;
            PreAuthenticate = conn.PreAuthenticate;
            UseDefaultCredentials = conn.UseDefaultCredentials;
            Url = conn.WebServiceUrl;
            // CookieContainer is a reference type, so this proxy and the connector use the same
            // container: cookies set by responses here are seen by the connector and later
            // proxies.
            CookieContainer = conn.Cookies;
            // Only this constructor sets a timeout; the public one leaves the inherited default.
            Timeout = WAConnector.RequestTimeOut;

            _Repository = conn.Repository;
        }
        #endregion // Constructors

        /// <summary>
        /// Runs webAccessFunc against a temporary proxy built from the connector. If the first
        /// attempt throws anything, it logs a warning, authenticates again with the repository
        /// adapter's sharing key and runs webAccessFunc a second time. A failure on the second run
        /// is not caught here and reaches the caller. webAccessFunc must tolerate being run twice,
        /// since part of its work may already have happened before the first failure.
        /// </summary>
        public static void CallWebAccessService(WAConnector conn, Action<WebAccessService> webAccessFunc)
        {
            string msg = nameof(CallWebAccessService);
            // The proxy is disposed when this block ends, after the retry as well, so
            // webAccessFunc must not keep the instance.
            using (var waService = new WebAccessService(conn))
            {
                try
                {
                    webAccessFunc(waService);
                }
                catch (Exception authEx)
                {
                    EventLogger.LogWarning($"[{nameof(WebAccessService)}] {msg} Failed with error " +
                        $"{authEx.Message}. Re-Authenticating...");
                    // Re-authentication uses the same proxy, and so the connector's shared cookie
                    // container, so a new session cookie is visible to the retry.
                    var sharingKey = conn.RepositoryAdapter.SharingKey;
                    try
                    {
                        waService.Authenticate(sharingKey);
                        EventLogger.LogInformation($"[{nameof(WebAccessService)}] {msg} Re-Authentication succeeded.");
                    }
                    catch (Exception authEx0)
                    {
                        EventLogger.LogWarning($"[{nameof(WebAccessService)}] {msg} Re-Authentication failed with " +
                            $"error: {authEx0.Message}");
                        // Rethrows the re-authentication error, not the first failure; the first
                        // exception is only logged.
                        throw;
                    }
                    // Single retry outside any try: an exception here propagates with no further
                    // logging or re-authentication.
                    webAccessFunc(waService);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Returns a <see cref="T:System.Net.WebRequest"/> object of the specified type.
        /// </summary>
        /// <param name="uri">A <see cref="T:System.Uri"/> that identifies the resource to request.</param>
        /// <returns>A new <see cref="T:System.Net.WebRequest"/> object for the specified resource.</returns>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            // Only HttpWebRequest instances get decompression; any other request type from the
            // base is returned unchanged.
            var request = base.GetWebRequest(uri);
            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                // Advertises gzip and deflate to the server and unpacks compressed responses
                // transparently before the SOAP reply is parsed.
                httpRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }
            return request;
        }
        #endregion // Overrides
        #region Properties

        /// <summary>
        /// Virtual accessor for the repository name. Methods that pass Repository follow an
        /// override in a derived class, while those that pass _Repository always send the
        /// constructor value.
        /// </summary>
        protected virtual string Repository => _Repository;
        #endregion // Properties

        #region Methods

        #region Core Methods

        internal string[] GetRepositories()
        {
            // No repository argument is sent; the payload is cast to a string-array result and its
            // inner array returned.
            return ((OPDataResultOfArrayOfString)ExecuteWebServiceOperation(nameof(RetrieveRepositories)).Result).Result;
        }

        /// <summary>
        /// Sends the sharing key as authentication options and converts the server's authentication
        /// result into a SessionInfo. The operation name is taken from this method's own name.
        /// </summary>
        internal SessionInfo Authenticate(string sharingKey)
        {
            var options = new AuthenticationOptions { SharingKey = sharingKey };

            return WebConvert.From((AuthenticationResult)ExecuteWebServiceOperation(nameof(Authenticate), Repository, options).Result);
        }

        /// <summary>
        /// Turns every outcome into a bool, so a connectivity probe never throws. Errors from
        /// ExecuteWebServiceOperation, a failed cast or a null payload all yield false.
        /// </summary>
        internal bool IsConnectionAvailable()
        {
            try
            {
                var result = ExecuteWebServiceOperation(nameof(IsConnectionAvailable), Repository);
                // A null payload, for example from a call that returned no result object, counts
                // as unavailable.
                if (result.Result == null) return false;
                return ((OPResult)result.Result).Success;
            }
            catch
            {
                // Swallows all exceptions, including transport and timeout errors, reporting them
                // as an unavailable connection.
                return false;
            }
        }

        /// <summary>
        /// Calls the same Authenticate operation as Authenticate, but flags Reconnect and passes
        /// the last user name so the server can resume that user's session.
        /// </summary>
        internal SessionInfo ReconnectAttempt(string sharingKey, string lastUser)
        {
            var options = new AuthenticationOptions { SharingKey = sharingKey, LastUser = lastUser, Reconnect = true };

            return WebConvert.From((AuthenticationResult)ExecuteWebServiceOperation(nameof(Authenticate), Repository, options).Result);
        }

        /// <summary>
        /// Logs in to the repository named in connectionInfo, which may differ from this proxy's
        /// own repository name.
        /// </summary>
        internal SessionInfo Login(ConnectionInfo connectionInfo)
        {
            WebOPResult opResult = null;
            // With Windows authentication, empty user name and password are sent and the
            // credentials of the process are used instead.
            if (connectionInfo.WindowsAuthentication)
            {
                opResult = ExecuteWebServiceOperation(
                    nameof(Login),
                    connectionInfo.Repository,
                    string.Empty,
                    string.Empty);
            }
            else
            {
                var pw = connectionInfo.WebDecrypt(Guid.Empty);
                opResult = ExecuteWebServiceOperation(
                    nameof(Login),
                    connectionInfo.Repository,
                    connectionInfo.User,
                    pw);
            }
            return WebConvert.From((AuthenticationResult)opResult.Result);
        }

        /// <summary>
        /// Same login flow as Login, calling the LoginEx operation. It also sends the client's UTC
        /// offset, daylight-saving offset and language after the credentials, in that positional
        /// order.
        /// </summary>
        internal SessionInfo Login(ConnectionInfo connectionInfo, int utcOffset, int dstOffset, string language)
        {
            WebOPResult opResult = null;
            if (connectionInfo.WindowsAuthentication)
            {
                opResult = ExecuteWebServiceOperation(
                    nameof(LoginEx),
                    connectionInfo.Repository,
                    string.Empty,
                    string.Empty,
                    utcOffset,
                    dstOffset,
                    language);
            }
            else
            {
                var pw = connectionInfo.WebDecrypt(Guid.Empty);
                opResult = ExecuteWebServiceOperation(
                    nameof(LoginEx),
                    connectionInfo.Repository,
                    connectionInfo.User,
                    pw,
                    utcOffset,
                    dstOffset,
                    language);
            }
            return WebConvert.From((AuthenticationResult)opResult.Result);
        }

        /// <summary>
        /// Maps each returned volume to a CommonVolume, copying only name, id and source logic id;
        /// the list is sized to the number of volumes returned.
        /// </summary>
        internal ICollection<CommonVolume> RetrieveWritableVolumes()
        {
            var result = ((OPDataResultOfArrayOfOPVolume)ExecuteWebServiceOperation(
                nameof(RetrieveWriteableVolumes), Repository).Result).Result;
            var volumes = new List<CommonVolume>(result.Length);
            foreach (var vol in result)
            {
                volumes.Add(new CommonVolume()
                {
                    Name = vol.Name,
                    Id = vol.Id,
                    SourceLogicId = vol.SourceLogicId,
                });
            }
            return volumes;
        }

        internal ICollection<CommonClassificationLevel> RetrieveClassificationLevels()
        {
            // The operation name is a literal string here rather than nameof, so renaming this
            // method does not change what is called on the server.
            var result = ((OPDataResultOfArrayOfOPClassificationLevel)ExecuteWebServiceOperation(
                "RetrieveClassifcationLevels", Repository).Result).Result;
            var clsLevels = new List<CommonClassificationLevel>(result.Length);
            foreach (var clsLevel in result)
            {
                clsLevels.Add(new CommonClassificationLevel()
                {
                    ID = clsLevel.Level,
                    Name = clsLevel.Name,
                });
            }
            return clsLevels;
        }

        /// <summary>
        /// Converts each audit reason one to one, preserving server order.
        /// </summary>
        internal ICollection<CommonAuditReason> RetrieveAuditReasons()
        {
            var result = ((OPDataResultOfArrayOfOPAuditReason)ExecuteWebServiceOperation(
                nameof(RetrieveAuditReasons), Repository).Result).Result;
            var auditReasons = new List<CommonAuditReason>(result.Length);
            foreach (var auditReason in result)
            {
                auditReasons.Add(WebConvert.From(auditReason));
            }
            return auditReasons;
        }

        /// <summary>
        /// Lists the children of an entry with the requested columns. A null payload gives an empty
        /// list rather than an error.
        /// </summary>
        internal ICollection<CommonEntryItem> GetEntryListing(int entryId, string[] columns)
        {
            var result = (OPListingResult)ExecuteWebServiceOperation(
                nameof(RetrieveEntryListing), _Repository, entryId, columns).Result;
            var children = new List<CommonEntryItem>();
            if (result == null) return children;
            foreach (var item in result.Results)
            {
                children.Add(WebConvert.From(item));
            }
            return children;
        }

        /// <summary>
        /// Same listing shape as GetEntryListing, keyed by a user area name instead of an entry id.
        /// </summary>
        internal ICollection<CommonEntryItem> GetUserAreaListing(string userAreaName, string[] columns)
        {
            var result = (OPListingResult)ExecuteWebServiceOperation(
                nameof(RetrieveUserAreaListing), _Repository, userAreaName, columns).Result;
            var children = new List<CommonEntryItem>();
            if (result == null) return children;
            foreach (var item in result.Results)
            {
                children.Add(WebConvert.From(item));
            }
            return children;
        }

        /// <summary>
        /// Runs a search with the given term and returns the hits as listing items; a null payload
        /// gives an empty list.
        /// </summary>
        internal ICollection<CommonEntryItem> GetSearchResult(string term, string[] columns)
        {
            var result = (OPListingResult)ExecuteWebServiceOperation(
                nameof(RetrieveSearchListing), _Repository, term, columns).Result;
            var children = new List<CommonEntryItem>();
            if (result == null) return children;
            foreach (var item in result.Results)
            {
                children.Add(WebConvert.From(item));
            }
            return children;
        }

        /// <summary>
        /// Returns a single entry listing <see cref="CommonEntryItem"/> item for the requested columns and entry ID.
        /// </summary>
        internal CommonEntryItem GetSingleEntry(int entryId, string[] columns)
        {
            var result = (OPListingResult)ExecuteWebServiceOperation(
                nameof(RetrieveSingleEntry), _Repository, entryId, columns).Result;
            // Takes only the first row of the listing; the server is expected to return exactly
            // the requested entry.
            return WebConvert.From(result.Results[0]);
        }

        /// <summary>
        /// Converts the entry and options to wire types, creates the entry on the server and
        /// returns the server's version of the created entry.
        /// </summary>
        internal CommonEntry CreateEntry(CommonEntry entry, CommonCreateEntryOptions options)
        {
            OPEntry entryToCreate = WebConvert.To(entry);
            return WebConvert.From(((OPEntryResult)ExecuteWebServiceOperation(
                nameof(CreateEntry), _Repository, entryToCreate, WebConvert.To(options)).Result).ResultEntry);
        }

        /// <summary>
        /// Calls the DeleteEntryById operation and returns the server's success flag.
        /// </summary>
        internal bool DeleteEntry(int entryId)
        {
            return ((OPResult)ExecuteWebServiceOperation(nameof(DeleteEntryById), _Repository, entryId).Result).Success;
        }

        /// <summary>
        /// isSource states which side of the link entryId is on; linkId selects the link type.
        /// Returns the server's success flag.
        /// </summary>
        internal bool CreateEntryLink(int entryId, int extEntryId, int linkId, bool isSource)
        {
            return ((OPResult)ExecuteWebServiceOperation(nameof(CreateEntryLink), _Repository, entryId, extEntryId, linkId, isSource).Result).Success;
        }

        internal CommonEntry GetEntry(int entryId)
        {
            return WebConvert.From(((OPEntryResult)ExecuteWebServiceOperation(nameof(GetEntryById), _Repository, entryId).Result).ResultEntry);
        }

        /// <summary>
        /// Fire-and-forget call; any result payload is ignored and only exceptions signal failure.
        /// </summary>
        internal void DisposeEntry(int entryId)
        {
            ExecuteWebServiceOperation(nameof(DisposeEntry), _Repository, entryId);
        }

        internal CommonEntry GetEntry(string entryPath)
        {
            return WebConvert.From(((OPEntryResult)ExecuteWebServiceOperation(nameof(GetEntryByPath), _Repository, entryPath).Result).ResultEntry);
        }

        /// <summary>
        /// Unlike CreateEntry, the options enum is sent as its integer value rather than converted
        /// through WebConvert.
        /// </summary>
        internal CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            return WebConvert.From(((OPEntryResult)ExecuteWebServiceOperation(
                nameof(MoveEntryTo), _Repository, origPath, destPath, newName, (int)options).Result).ResultEntry);
        }

        internal CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            return WebConvert.From(((OPEntryResult)ExecuteWebServiceOperation(
                nameof(CopyEntry), _Repository, origPath, destPath, newName, (int)options).Result).ResultEntry);
        }

        /// <summary>
        /// Fetches one version of a document by entry id and version number.
        /// </summary>
        internal CommonDocumentVersion GetDocumentVersion(int id, int version)
        {
            return WebConvert.From(((OPDataResultOfOPDocumentVersion)ExecuteWebServiceOperation(nameof(GetDocumentVersion), _Repository, id, version).Result).Result);
        }

        /// <summary>
        /// Reads the entry's metadata and converts it to the common metadata type.
        /// </summary>
        internal CommonMetadataValue GetEntryMetadata(int id)
        {
            return WebConvert.From(((OPMetadataResult)ExecuteWebServiceOperation(nameof(GetEntryMetadata), _Repository, id).Result).ResultMetadata);
        }

        /// <summary>
        /// Converts the metadata to the wire type and writes it to the entry; errors surface as
        /// exceptions from ExecuteWebServiceOperation.
        /// </summary>
        internal void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            OPMetadataValue value = WebConvert.To(metadata);
            OPMetadataResult result = (OPMetadataResult)ExecuteWebServiceOperation(nameof(SetEntryMetadata), _Repository, id, value).Result; 
        }

        internal void SetVersionComment(int id, string comment)
        {
            ExecuteWebServiceOperation(nameof(SetVersionComment), _Repository, id, comment);
        }

        /// <summary>
        /// Looks a template up by name and converts the result to a CommonTemplate.
        /// </summary>
        internal CommonTemplate GetTemplateByName(string templateName)
        {
            return WebConvert.From(((OPTemplateResult)ExecuteWebServiceOperation(nameof(GetTemplateByName), _Repository, templateName).Result).ResultTemplate);
        }

        /// <summary>
        /// maxListCount is passed to the server to bound list values per field.
        /// </summary>
        internal ICollection<CommonField> GetFieldsByName(string[] fieldsName, int maxListCount)
        {
            var fields = ((OPDataResultOfArrayOfOPField)ExecuteWebServiceOperation(nameof(GetFieldsByName), _Repository, fieldsName, maxListCount).Result).Result;
            var resultFields = new List<CommonField>(fields.Length);
            foreach (var field in fields)
            {
                // The false flag passed to WebConvert.From here differs from GetAllFields, which
                // passes true for the same conversion.
                resultFields.Add(WebConvert.From(field, false));
            }
            return resultFields;
        }

        /// <summary>
        /// Fetches tags by name and converts each one, keeping server order.
        /// </summary>
        internal ICollection<ObnevioTag> GetTagsByName(string[] tagsName)
        {
            var tags = ((OPDataResultOfArrayOfOPTag)ExecuteWebServiceOperation(nameof(GetTagsByName), _Repository, tagsName).Result).Result;
            var resultTags = new List<ObnevioTag>(tags.Length);
            foreach (var tag in tags)
            {
                resultTags.Add(WebConvert.From(tag));
            }
            return resultTags;
        }

        /// <summary>
        /// Builds a full template in three parts: the converted template itself, its fields, and a
        /// group-name-to-id map, then attaches fields, groups and required fields to the converted
        /// object.
        /// </summary>
        internal CommonTemplate GetFullTemplate(int templateId, int maxListCount)
        {
            OPTemplateResult result = (OPTemplateResult)ExecuteWebServiceOperation(nameof(GetFullTemplate), _Repository, templateId, maxListCount).Result;
            var template = WebConvert.From(result.ResultTemplate);
            var resultFields = new List<CommonField>();
            foreach (var field in result.ResultTemplate.Fields)
            {
                resultFields.Add(WebConvert.From(field, false));
            }
            // Group names are keys; if two groups share a name, the later one's id replaces the
            // earlier.
            var groupFields = new Dictionary<string, int>();
            if (result.ResultTemplate.Groups != null)
            {
                foreach (var g in result.ResultTemplate.Groups)
                {
                    groupFields[g.Name] = g.GroupId;
                }
            }
            template.Fields = resultFields;
            template.Groups = groupFields;
            // Copies the required fields into a new list so the template does not hold the wire
            // array.
            template.RequiredFields = result.ResultTemplate.RequiredFields.ToList();
            return template;
        }

        /// <summary>
        /// Asks the server which form fields change after one field is edited. Current values are
        /// sent by field name, and the edited field by id. The reply is returned as a map from
        /// field id to string values. Example: editing field 12 may return a value of {"A","B"} for
        /// field 15, giving {15: ["A","B"]}.
        /// </summary>
        internal IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int templateId, int updatedFieldId, bool firstLoadOrTemplateChange, IDictionary<string, object[]> fieldValues, object[] fieldValue)
        {
            // Every current form value is sent, identified by name only, so the server can
            // evaluate dependent fields against the whole form.
            var fInfoValsList = new List<OPFieldValue>();
            foreach (var kvp in fieldValues)
            {
                var y = new OPFieldValue();
                y.FieldName = kvp.Key;
                y.FieldValue = kvp.Value;
                fInfoValsList.Add(y);
            }
            // The edited field is identified by id rather than by name.
            var updatedValue = new OPFieldValue()
            {
                FieldId = updatedFieldId,
                FieldValue = fieldValue,
            };

            var formFieldInfos = ((OPDataResultOfArrayOfOPFieldValue)ExecuteWebServiceOperation(
                nameof(GetFormFieldsNeedUpdate),
                _Repository,
                templateId,
                firstLoadOrTemplateChange,
                fInfoValsList.ToArray(),
                updatedValue
                ).Result).Result;
            Dictionary<int, IList<string>> formFieldValues = new Dictionary<int, IList<string>>();
            // Result will contain everything if this is the initial load, otherwise only the fields that were updated as a result of the OPFieldValue object we sent in.
            foreach (var fInfoVal in formFieldInfos)
            {
                List<string> values = new List<string>();
                // Each returned FieldValue must be an object array; every item is turned into text
                // with ToString.
                foreach (var item in (object[])fInfoVal.FieldValue)
                {
                    values.Add(item.ToString());
                }
                // Dictionary.Add throws if the server returns the same field id twice.
                formFieldValues.Add(fInfoVal.FieldId, values);
            }
            return formFieldValues;
        }

        /// <summary>
        /// Fetches every field in the repository; conversion uses the true flag, unlike
        /// GetFieldsByName.
        /// </summary>
        internal ICollection<CommonField> GetAllFields()
        {
            var fields = ((OPDataResultOfArrayOfOPField)ExecuteWebServiceOperation(
                nameof(RetrieveAllFields), _Repository).Result).Result;
            var resultFields = new List<CommonField>(fields.Length);
            foreach (var field in fields)
            {
                resultFields.Add(WebConvert.From(field, true));
            }
            return resultFields;
        }

        internal ICollection<CommonTemplate> GetAllTemplates()
        {
            var templates = ((OPDataResultOfArrayOfOPTemplate)ExecuteWebServiceOperation(
                nameof(RetrieveAllTemplates), _Repository).Result).Result;
            var resultTemplates = new List<CommonTemplate>(templates.Length);
            foreach (var template in templates)
            {
                // Only id and name are kept for each template; fields and groups need
                // GetFullTemplate.
                resultTemplates.Add(new CommonTemplate(template.Id, template.Name));
            }
            return resultTemplates;
        }

        internal ICollection<ObnevioTag> GetAllTags()
        {
            var tags = ((OPDataResultOfArrayOfOPTag)ExecuteWebServiceOperation(
                nameof(RetrieveAllTags), _Repository).Result).Result;
            var resultTags = new List<ObnevioTag>(tags.Length);
            foreach (var tag in tags)
            {
                resultTags.Add(WebConvert.From(tag));
            }
            return resultTags;
        }

        /// <summary>
        /// Fetches localized template names and converts each; the field and tag variants below
        /// follow the same pattern with a different operation.
        /// </summary>
        internal List<CommonMetadataLocalizedName> GetAllTemplateLocalizedNames()
        {
            var templateLocalizedNames = ((OPDataResultOfArrayOfOPMetadataLocalizedName)ExecuteWebServiceOperation(
                nameof(GetAllTemplateLocalizedNames), _Repository).Result).Result;
            var resultTemplateLocalizedNames = new List<CommonMetadataLocalizedName>(templateLocalizedNames.Length);
            foreach (var localizedName in templateLocalizedNames)
            {
                resultTemplateLocalizedNames.Add(WebConvert.From(localizedName));
            }
            return resultTemplateLocalizedNames;
        }

        internal List<CommonMetadataLocalizedName> GetAllFieldLocalizedNames()
        {
            var fieldLocalizedNames = ((OPDataResultOfArrayOfOPMetadataLocalizedName)ExecuteWebServiceOperation(
                nameof(GetAllFieldLocalizedNames), _Repository).Result).Result;
            var resultFieldLocalizedNames = new List<CommonMetadataLocalizedName>(fieldLocalizedNames.Length);
            foreach (var localizedName in fieldLocalizedNames)
            {
                resultFieldLocalizedNames.Add(WebConvert.From(localizedName));
            }
            return resultFieldLocalizedNames;
        }

        internal List<CommonMetadataLocalizedName> GetAllTagLocalizedNames()
        {
            var tagLocalizedNames = ((OPDataResultOfArrayOfOPMetadataLocalizedName)ExecuteWebServiceOperation(
                nameof(GetAllTagLocalizedNames), _Repository).Result).Result;
            var resultTagLocalizedNames = new List<CommonMetadataLocalizedName>(tagLocalizedNames.Length);
            foreach (var localizedName in tagLocalizedNames)
            {
                resultTagLocalizedNames.Add(WebConvert.From(localizedName));
            }
            return resultTagLocalizedNames;
        }

        /// <summary>
        /// Reads the entry's security descriptor and converts it to the common type.
        /// </summary>
        internal CommonEntrySecurity GetEntrySecurity(int entryId)
        {
            return WebConvert.From(((OPSecurityResult)ExecuteWebServiceOperation(
                nameof(RetrieveEntrySecurity), _Repository, entryId).Result).Security);
        }

        /// <summary>
        /// Creates a tag with the given name and description and returns the created tag as the
        /// server reports it.
        /// </summary>
        internal ObnevioTag CreateNewTag(string tagName, string tagDescription)
        {
            return WebConvert.From(((OPDataResultOfOPTag)ExecuteWebServiceOperation(
                nameof(CreateNewTag), _Repository, tagName, tagDescription).Result).Result);
        }
        #endregion // Core Methods
        #region Import Export methods

        /// <summary>
        /// Requests an electronic document export. The arguments go out as docId, range, reason,
        /// which differs from the parameter order; Invoke is positional, so this order must match
        /// the operation. The format argument is not part of the call.
        /// </summary>
        internal OPExportResult ExportDocument(
            int docId,
            ExportDocFormat format,
            OPAuditReason reason,
            OPElectDocExportRange range)
        {
            return (OPExportResult)ExecuteWebServiceOperation(
                nameof(ExportDocument),
                _Repository,
                docId,
                range,
                reason).Result;
        }

        /// <summary>
        /// Requests page images of a document for the given range and returns the raw wire result.
        /// </summary>
        internal OPDocImagesExportResult ExportDocumentImages(
            int docId,
            OPDocImagesExportRange range)
        {
            return (OPDocImagesExportResult)ExecuteWebServiceOperation(
                nameof(ExportDocumentImages),
                _Repository,
                docId,
                range).Result;
        }

        /// <summary>
        /// Decides purely by extension: a .txt path, in any letter case, is not an image, and every
        /// other path, including one with no extension, counts as an image.
        /// </summary>
        internal bool IsImageFile(string filePath)
        {
            if (string.Equals(LongPath.GetExtension(filePath), ".txt", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The import methods below each send one data block for a document and return the raw wire
        /// result, leaving chunking and interpretation to the caller.
        /// </summary>
        internal OPElectImportResult ImportElectDocument(int docId, OPElectDocImportData block)
        {
            return (OPElectImportResult)ExecuteWebServiceOperation(
                    nameof(ImportElectDocument),
                    _Repository,
                    docId,
                    block).Result;
        }

        internal OPTextPageImportResult ImportTextPage(int docId, OPTextPageImportData block)
        {
            return (OPTextPageImportResult)ExecuteWebServiceOperation(
                    nameof(ImportTextPage),
                    _Repository,
                    docId,
                    block).Result;
        }

        internal OPDocImportResult ImportDocument(int docId, OPDocImportData block)
        {
            return (OPDocImportResult)ExecuteWebServiceOperation(
                    nameof(ImportDocument),
                    _Repository,
                    docId,
                    block).Result;
        }

        internal OPTextExtractionResult TextExtraction(int docId, OPTextExtractionData block)
        {
            return (OPTextExtractionResult)ExecuteWebServiceOperation(
                    nameof(TextExtraction),
                    _Repository,
                    docId,
                    block).Result;
        }

        /// <summary>
        /// Same as the other imports, with a page id sent between the document id and the block.
        /// </summary>
        internal OPOCRedDocImportResult ImportOCRedDocument(int docId, int pageId, OPOCRedDocImportData block)
        {
            return (OPOCRedDocImportResult)ExecuteWebServiceOperation(
                nameof(ImportOCRedDocument),
                _Repository,
                docId,
                pageId,
                block).Result;
        }

        internal OPPDFImportResult ImportPDFDocument(int docId, OPPDFImportData block)
        {
            return (OPPDFImportResult)ExecuteWebServiceOperation(
                nameof(ImportPDFDocument),
                _Repository,
                docId,
                block).Result;
        }

        #endregion // Import Export Methods
        #region Version control methods

        /// <summary>
        /// Converts the new-version options and places the document under version control; no
        /// result is read.
        /// </summary>
        internal void PutUnderVersionControl(int docId, CommonNewVersionOptions options)
        {
            var opt = WebConvert.To(options);
            ExecuteWebServiceOperation(nameof(PutUnderVersionControl), _Repository, docId, opt);
        }

        /// <summary>
        /// Version control calls from here on return nothing; failures arrive only as exceptions
        /// from ExecuteWebServiceOperation.
        /// </summary>
        internal void CheckOut(int docId)
        {
            ExecuteWebServiceOperation(nameof(CheckOut), _Repository, docId);
        }

        /// <summary>
        /// Check-in takes the same converted options as PutUnderVersionControl.
        /// </summary>
        internal void CheckIn(int docId, CommonNewVersionOptions options)
        {
            var opt = WebConvert.To(options);
            ExecuteWebServiceOperation(nameof(CheckIn), _Repository, docId, opt);
        }

        internal void UndoCheckout(int docId)
        {
            ExecuteWebServiceOperation(nameof(UndoCheckout), _Repository, docId);
        }

        /// <summary>
        /// Calls the RevertToVersion operation for the given version number.
        /// </summary>
        internal void Revert(int docId, int version)
        {
            ExecuteWebServiceOperation(nameof(RevertToVersion), _Repository, docId, version);
        }
        #endregion // Version control methods

        /// <summary>
        /// Uses the Repository property, like Authenticate, so a derived override of the name also
        /// affects logout.
        /// </summary>
        internal void Logout()
        {
            ExecuteWebServiceOperation(nameof(Logout), Repository);
        }

        /// <summary>
        /// Lock and Unlock send only the document id; a persistent lock also takes a comment and
        /// returns lock data.
        /// </summary>
        internal void Lock(int docId)
        {
            ExecuteWebServiceOperation(nameof(Lock), _Repository, docId);
        }

        internal void Unlock(int docId)
        {
            ExecuteWebServiceOperation(nameof(Unlock), _Repository, docId);
        }

        internal CommonPLockData PersistentLock(int docId, string comment)
        {
            var result = (OPPLockDataResult)ExecuteWebServiceOperation(nameof(PersistentLock), _Repository, docId, comment).Result;
            // Only the lock time is taken from the server result.
            return new CommonPLockData()
            {
                LockDateTime = result.LockDateTime,
            };
        }

        /// <summary>
        /// checkin tells the server whether to check the document in while releasing the persistent
        /// lock.
        /// </summary>
        internal void PersistentUnlock(int docId, bool checkin)
        {
            ExecuteWebServiceOperation(nameof(PersistentUnlock), _Repository, docId, checkin);
        }

        /// <summary>
        /// Asks the server for a document name in the folder at the given path; the ById variant
        /// identifies the folder by id instead.
        /// </summary>
        internal string GetSuggestedName(string folderPath, string docName)
        {
            return ((OPStringResult)ExecuteWebServiceOperation(nameof(GetSuggestedName), _Repository, folderPath, docName).Result).Value;
        }

        internal string GetSuggestedNameById(int folderId, string docName)
        {
            return ((OPStringResult)ExecuteWebServiceOperation(nameof(GetSuggestedNameById), _Repository, folderId, docName).Result).Value;
        }

        /// <summary>
        /// The connector is handed to the conversion together with the server settings, so the
        /// resulting options can be tied to that connector.
        /// </summary>
        internal WAConnectorOptions GetSettings(WAConnector connector)
        {
            return WebConvert.From((ConnectionSettingsResult)ExecuteWebServiceOperation(nameof(GetSettings), Repository).Result, connector);
        }

        /// <summary>
        /// Gets the email field map
        /// </summary>
        /// <param name="fieldNames">fields Names</param>
        /// <returns>
        /// Dictionary where Key = FieldName; Value = Mapped Field Id
        /// </returns>
        internal IDictionary<string, int> GetEmailFieldMap(ICollection<string> fieldNames)
        {
            // The names are sent as an array and the reply lists each name with its mapped field
            // id.
            OPOutlookFieldMap[] result = ((OPDataResultOfArrayOfOPOutlookFieldMap)ExecuteWebServiceOperation(
                nameof(GetEmailFieldMap), Repository, fieldNames.ToArray()).Result).Result;
            // Count() is the LINQ extension; it only sizes the dictionary's initial capacity.
            Dictionary<string, int> dict = new Dictionary<string, int>(result.Count());
            foreach (var item in result)
            {
                // Add throws if the server returns the same field name twice.
                dict.Add(item.FieldName, item.MappedId);
            }
            return dict;
        }
        /// <summary>
        /// Reads one server-side setting by key; SaveSetting below writes one, returning nothing.
        /// </summary>
        internal string GetSetting(string key)
        {
            return ((OPDataResultOfString)ExecuteWebServiceOperation(nameof(GetSetting), Repository, key).Result).Result;
        }
        internal void SaveSetting(string key, string v)
        {
            ExecuteWebServiceOperation(nameof(SaveSetting), Repository, key, v);
        }

        /// <summary>
        /// Sets the entry's classification level to the given level id.
        /// </summary>
        internal void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            ExecuteWebServiceOperation(nameof(UpdateEntryClassificationLevel), Repository, entryId, clsLevel);
        }

        /// <summary>
        /// Compares two versions of the same entry and converts the reported differences.
        /// </summary>
        internal CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            return WebConvert.From(((OPDataResultOfOPDocumentVersionDifferences)ExecuteWebServiceOperation(nameof(GetVersionDiff), _Repository, id, version1, version2).Result).Result);
        }

        internal void DeleteVersion(int entryId, int version)
        {
            ExecuteWebServiceOperation(nameof(DeleteVersion), _Repository, entryId, version);
        }

        internal void UpdateDocumentVersion(int entryId, int version, CommonVersionDetails details)
        {
            OPVersionDetails od = WebConvert.To(details);
            ExecuteWebServiceOperation(nameof(UpdateDocumentVersion), _Repository, entryId, version, od);
        }

        /// <summary>
        /// Like ExportDocument, range goes before reason in the positional arguments, after the
        /// entry id and version.
        /// </summary>
        internal OPExportResult ExportDocumentVersion(int entryId, int version, OPAuditReason reason, OPElectDocExportRange range)
        {
            return (OPExportResult)ExecuteWebServiceOperation(nameof(ExportDocumentVersion), _Repository, entryId, version, range, reason).Result;
        }

        /// <summary>
        /// Converts each version of the history and keeps the latest version number the server
        /// reports alongside the list.
        /// </summary>
        internal CommonVersionHistory GetVersionHistory(int entryId)
        {
            var result = (OPDataResultOfOPVersionHistory)ExecuteWebServiceOperation(nameof(RetrieveVersionHistory), _Repository, entryId).Result;
            var versions = result.Result.Versions;
            var resultVersions = new List<CommonDocumentVersion>(versions.Length);
            foreach (var version in versions)
            {
                resultVersions.Add(WebConvert.From(version));
            }
            return new CommonVersionHistory()
            {
                LatestVersionNumber = result.Result.LatestVersionNumber,
                Versions = resultVersions,
            };
        }
        /// <summary>
        /// Converts each link of the entry, preserving server order.
        /// </summary>
        internal ICollection<CommonEntryLink> GetEntryLinks(int entryId)
        {
            var result = ((OPDataResultOfArrayOfOPEntryLink)ExecuteWebServiceOperation(nameof(GetEntryLinks), _Repository, entryId).Result).Result;
            var commonEntryLinks = new List<CommonEntryLink>(result.Length);
            foreach (var item in result)
            {
                commonEntryLinks.Add(WebConvert.From(item));
            }
            return commonEntryLinks;
        }

        /// <summary>
        /// Converts each version group of the entry into a CommonDocumentLinkGroup.
        /// </summary>
        internal ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId)
        {
            var result = ((OPDataResultOfArrayOfOPVersionGroup)ExecuteWebServiceOperation(nameof(GetGroupedVersions), _Repository, entryId).Result).Result;
            var versionGroups = new List<CommonDocumentLinkGroup>(result.Length);
            foreach (var item in result)
            {
                versionGroups.Add(WebConvert.From(item));
            }
            return versionGroups;
        }

        /// <summary>
        /// Sends the signature arguments and returns the server's completed arguments, converted
        /// back to the common type.
        /// </summary>
        internal CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            OPDocSigArguments args = WebConvert.To(sigArgs);
            return WebConvert.From(((OPDataResultOfOPDocSigArguments)ExecuteWebServiceOperation(nameof(GetManifest), _Repository, args).Result).Result);
        }

        /// <summary>
        /// Returns the manifest bytes exactly as received.
        /// </summary>
        internal byte[] GetManifestData(int entryId)
        {
            return ((OPDataResultOfArrayOfByte)ExecuteWebServiceOperation(nameof(GetManifestData), _Repository, entryId).Result).Result;
        }

        /// <summary>
        /// SignDocument and SignDocumentEx send the same converted arguments and differ only in the
        /// operation called.
        /// </summary>
        internal void SignDocument(CommonDocSigArguments signature)
        {
            OPDocSigArguments args = WebConvert.To(signature);
            ExecuteWebServiceOperation(nameof(SignDocument), _Repository, args);
        }

        internal void SignDocumentEx(CommonDocSigArguments signature)
        {
            OPDocSigArguments args = WebConvert.To(signature);
            ExecuteWebServiceOperation(nameof(SignDocumentEx), _Repository, args);
        }

        /// <summary>
        /// The returned array lines up index by index with the server's per-signature results.
        /// </summary>
        internal CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs)
        {
            var dr = (OPDataResultOfArrayOfOPSigDelete)ExecuteWebServiceOperation(nameof(DeleteSignatures), _Repository, entryId, sigIDs, invalidateCounterSigs).Result;
            var result = new CommonSigDeleteResult[dr.Result.Length];
            // A loop over the server array rather than over sigIDs, so the length follows what the
            // server returned.
            for (int i = 0; i < dr.Result.Length; i++)
            {
                result[i] = WebConvert.From(dr.Result[i]);
            }
            return result;
        }

        /// <summary>
        /// compareToLatestVersion is passed through; the returned array mirrors the server's
        /// verification results one to one.
        /// </summary>
        internal CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion)
        {
            var dr = (OPDataResultOfArrayOfOPSigVerification)ExecuteWebServiceOperation(nameof(VerifySignatures), _Repository, docId, sigIDs, compareToLatestVersion).Result;
            var result = new CommonSigVerificationResult[dr.Result.Length];
            for (int i = 0; i < dr.Result.Length; i++)
            {
                result[i] = WebConvert.From(dr.Result[i]);
            }
            return result;
        }

        /// <summary>
        /// Converts every signature the server reports for the entry into a new list.
        /// </summary>
        internal ICollection<CommonDocumentSignature> GetSignatures(int entryId)
        {
            var dsig = (OPDataResultOfArrayOfOPDocumentSignature)ExecuteWebServiceOperation(nameof(GetSignatures), _Repository, entryId).Result;

            var results = new List<CommonDocumentSignature>();
            for (int i = 0; i < dsig.Result.Length; i++)
            {
                results.Add(WebConvert.From(dsig.Result[i]));
            }
            return results;
        }

        /// <summary>
        /// Calls a service operation by name through the inherited Invoke with positional
        /// arguments, then sorts the outcome. A call error is rethrown. A null payload or a
        /// successful OPResult is returned. A failed result with an error object becomes a
        /// converted exception, and a failed result without one is returned as is. A
        /// UserCancelledException becomes the shared cancelled result.
        /// </summary>
        private WebOPResult ExecuteWebServiceOperation(string method, params object[] args)
        {
            string outcome = null;
            try
            {
                WebOPResult opResult;
                try
                {
                    // Invoke's return value is wrapped so both a result and an error can travel in
                    // one object.
                    opResult = new WebOPResult(Invoke(method, args));
                }
                catch (Exception ex)
                {
                    // Errors from Invoke are captured and rethrown below, so they pass through the
                    // same logging and cancellation handling as server-reported errors.
                    opResult = new WebOPResult(null, ex);
                }

                if (opResult.Error != null) throw opResult.Error;
                // Every payload is assumed to derive from OPResult; anything else causes an
                // InvalidCastException, which is logged and rethrown.
                var resultBase = (OPResult)opResult.Result;
                // A null payload is returned as success, so callers that cast its Result must be
                // ready for null, as IsConnectionAvailable is.
                if (resultBase == null || resultBase.Success)
                {
                    outcome = "opResult.Success or null";
                    return opResult;
                }

                // Server-reported errors are converted into exceptions; if the conversion yields a
                // UserCancelledException it is caught below as a cancellation.
                if (resultBase.Error != null) throw WebConvert.From(resultBase.Error);
                outcome = "result";
                // Unsuccessful result with no error object: no exception is raised and the caller
                // receives the failed payload.
                return opResult;
            }
            catch (UserCancelledException)
            {
                outcome = nameof(UserCancelledException);
                // A cancellation is not rethrown; callers get the shared cancelled result instead
                // of an exception.
                return WebOPResult.CancelledResult;
            }
            catch (Exception ex)
            {
                // Records type and message before rethrowing, so the log keeps the reason even if
                // a caller swallows the exception.
                outcome = ex.GetType().Name + " - " + ex.Message;
                throw;
            }
            finally
            {
                // Runs on every exit path, so each operation logs exactly one line naming the
                // operation and its outcome.
                EventLogger.LogInformation($"{nameof(ExecuteWebServiceOperation)}({method}): {outcome}");
            }
        }

        #endregion // Methods
    }
}
