/*
 * Talks to a remote scanning web service for the batch-processing client: repository queries,
 * document creation, metadata updates and chunked page uploads are all sent as named operations
 * through one retry loop, ExecuteWebServiceOperation. That loop runs each call asynchronously
 * while pumping the Windows Forms message queue. On a lost session, a timeout or an HTTP error it
 * re-negotiates, shows the login dialog, or asks the user whether to abort, retry or ignore.
 * Connection settings are copied from WebManager when an instance is built, and WebManager in turn
 * receives the cached scan entry, user and authentication key that login and negotiation produce.
 * A static constructor reads the timeout and buffer segment size from the registry and
 * pre-allocates tiered byte buffers that every instance shares, so page imports are serialized by
 * a static lock. Trace text returned by the server goes to the output viewer, or is queued until
 * the main form has loaded.
 */
namespace Obnevio.Connection.Web
{
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.Scanning.Logging;
    using Obnevio.BatchProcessor.UI;
    using Obnevio.Connection.Web.Encryption;
    using Obnevio.Connection.Web.UI;
    using Obnevio.Connection.Web.WebAccess;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;

    /// <summary>
    /// The class is not partial, so InvokeAsync, CancelAsync, Url, Credentials and CookieContainer
    /// used below come from the ScanningService base. Each public method maps onto one named server
    /// operation, and most of them pass the repository as the first argument.
    /// </summary>
    class WebAccessService : ScanningService
    {
        /// <summary>
        /// Cleared when the timeout is zero or negative, which turns off the latency dialog in the
        /// polling loop of ExecuteWebServiceOperation.
        /// </summary>
        private static bool performTimeoutCheck = true;
        /// <summary>
        /// Seconds an operation may run before the latency dialog appears; it is compared with
        /// TimeSpan.TotalSeconds. Static field initializers run before the static constructor, so
        /// this 20 is also the value GetTimeout falls back to when the registry gives nothing
        /// usable.
        /// </summary>
        private static int webScanningTimeout = 20;

        /// <summary>
        /// Segment size in kilobytes used when the registry has no buffer size. The static
        /// constructor replaces the sizes on the following lines with byte counts derived from the
        /// segment, so their initial values matter only until it runs.
        /// </summary>
        private const int DefaultBufferSizeSegment = 32;
        static int BufferSegmentSize = DefaultBufferSizeSegment;
        private const int KiloByte = 1024;
        static int XXSmallBufferSize = 2;
        static int XSmallBufferSize = (1 * 16);
        static int SmallBufferSize = DefaultBufferSizeSegment;
        static int MediumBufferSize = (BufferSegmentSize * 2);
        static int LargeBufferSize = (BufferSegmentSize * 2 * 2);
        static int XLargeBufferSize = (BufferSegmentSize * 2 * 2 * 2);

        /// <summary>
        /// Serializes ImportPage across all instances. The three current buffers and the tier
        /// arrays are static, so a concurrent upload would overwrite data another thread is still
        /// sending.
        /// </summary>
        static object bufferLock = new object();
        /// <summary>
        /// The buffers used for the current ImportPage chunk; SetupBuffers points each one at a
        /// tier array before every read.
        /// </summary>
        static byte[] ImageBuffer;
        static byte[] TextBuffer;
        static byte[] LocBuffer;
        static byte[] EmptyBuffer = new byte[0];

        string repository;
        string user;
        static bool ProbablyLoggedIn = true;

        /// <summary>
        /// Pre-allocated tiers, one image, text and locations array per size, created once by the
        /// static constructor and reused for every upload. With the default 32 KB segment they
        /// total 509,952 bytes per stream kind and 1,529,856 bytes in all.
        /// </summary>
        static byte[] BPXXSImage, BPXXSText, BPXXSLocations, BPXSImage, BPXSText, BPXSLocations, BPSImage, BPSText, BPSLocations;
        static byte[] BPMImage, BPMText, BPMLocations, BPLImage, BPLText, BPLLocations, BPXLImage, BPXLText, BPXLLocations;

        /// <summary>
        /// Server trace text received before the output viewer exists; LogTrace adds to it and
        /// WriteBackLoggedMessages drains it under backloglock.
        /// </summary>
        static List<string> backloggedMessages = new List<string>();
        static object backloglock = new object();

        /// <summary>
        /// Runs once, before the type is first used. It hooks the main form's load event so queued
        /// traces get flushed, then reads the timeout, sizes the buffer tiers and, when the
        /// registry asks for it, installs a certificate callback for every ServicePointManager
        /// request in the process.
        /// </summary>
        static WebAccessService()
        {
            ((Project.ApplicationBase)BPManager.Application).MainFormLoaded += new EventHandler(Application_MainFormLoaded);
            // GetTimeout starts from the current webScanningTimeout (20 at this point), so it
            // returns 20 when the registry supplies nothing usable.
            webScanningTimeout = GetTimeout();
            // A timeout of 0 disables the latency check, just as a negative one does.
            performTimeoutCheck = webScanningTimeout > 0;

            // GetBufferSize never returns less than 12, so the smallest segment-based tier is 12
            // KB.
            BufferSegmentSize = GetBufferSize();
            // Worked sizes for a 32 KB segment: small is 32,768 bytes, medium 65,536, large
            // 131,072 and extra large 262,144, each tier doubling the one before.
            SmallBufferSize = BufferSegmentSize * KiloByte;
            BPSImage = new byte[SmallBufferSize];
            BPSText = new byte[SmallBufferSize];
            BPSLocations = new byte[SmallBufferSize];

            MediumBufferSize = (2 * BufferSegmentSize * KiloByte);
            BPMImage = new byte[MediumBufferSize];
            BPMText = new byte[MediumBufferSize];
            BPMLocations = new byte[MediumBufferSize];

            LargeBufferSize = (4 * BufferSegmentSize * KiloByte);
            BPLImage = new byte[LargeBufferSize];
            BPLText = new byte[LargeBufferSize];
            BPLLocations = new byte[LargeBufferSize];

            XLargeBufferSize = (8 * BufferSegmentSize * KiloByte);
            BPXLImage = new byte[XLargeBufferSize];
            BPXLText = new byte[XLargeBufferSize];
            BPXLLocations = new byte[XLargeBufferSize];

            // Half a segment, 16,384 bytes with the default segment; it is computed after the
            // larger tiers but before the fixed smallest one.
            XSmallBufferSize = (BufferSegmentSize * KiloByte/2);
            BPXSImage = new byte[XSmallBufferSize];
            BPXSText = new byte[XSmallBufferSize];
            BPXSLocations = new byte[XSmallBufferSize];

            // The smallest tier is fixed at 2,048 bytes whatever the segment size. SetupBuffers
            // picks it for anything of that size or less, including a finished stream with zero
            // bytes remaining.
            XXSmallBufferSize = 2048;
            BPXXSImage = new byte[XXSmallBufferSize];
            BPXXSText = new byte[XXSmallBufferSize];
            BPXXSLocations = new byte[XXSmallBufferSize];
            // The callback is registered only when the per-user registry value exists and is not
            // "0"; ServicePointManager then applies it to all later HTTPS connections in the
            // process.
            if (GetIgnoreCertificateValidationProperty())
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CertificateValidation);
            }
        }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors reports no problem, so a name
        /// mismatch, an untrusted chain or a missing certificate each fail the connection.
        /// </summary>
        static bool CertificateValidation(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Chooses the concrete service from the application setting on every call, so a change to
        /// OptimizeForInternetConnections affects services created afterwards but not those already
        /// in use.
        /// </summary>
        public static IWebAccessService Create()
        {
            if (Properties.Settings.Default.OptimizeForInternetConnections)
            {
                return new WebAccessServiceMTOM();
            }
            return new WebAccessServiceDirect();
        }

        /// <summary>
        /// Copies the current connection settings out of WebManager. The repository and user are
        /// captured here, so a later change to WebManager.Repository does not reach an existing
        /// instance; cookies come from the WebManager.Cookies container.
        /// </summary>
        public WebAccessService()
        {
            this.RequestEncoding = WebManager.Encoding;
            this.PreAuthenticate = WebManager.PreAuthenticate;
            this.UseDefaultCredentials = WebManager.UseDefaultCredentials;
            this.Url = WebManager.WebServiceUrl;
            this.CookieContainer = WebManager.Cookies;
            this.repository = WebManager.Repository;
            this.user = WebManager.User;
            // Explicit credentials are set only when default credentials are off; otherwise the
            // UseDefaultCredentials setting above decides how requests authenticate.
            if (!WebManager.UseDefaultCredentials)
            {
                this.Credentials = WebManager.Credentials;
            }
        }

        /// <summary>
        /// Supplies the repository argument that most operations below send first; it is virtual so
        /// a derived type can replace it.
        /// </summary>
        protected virtual string Repository
        {
            get { return this.repository; }
            set { this.repository = value; }
        }

        /// <summary>
        /// Retrieves all tag definitions within the specified repository.
        /// </summary>
        /// <returns>Returns an array of tag definitions.</returns>
        public IEnumerable<TagProperties> RetrieveAllTags()
        {
            // The reply is unwrapped twice: the WebScanningResult holds a typed data result, whose
            // own Result is the array. Each tag is copied into a TagProperties, and the list is
            // presized to the array length.
            ScanningTag[] results = ((ScanningDataResultOfArrayOfScanningTag)(this.ExecuteWebServiceOperation(
                "RetrieveAllTags",
                this.Repository).Result)).Result;
            List<TagProperties> converted = new List<TagProperties>(results.Length);
            foreach (ScanningTag i in results)
            {
                TagProperties tp = TagProperties.Create(i.Id, i.Name, i.Description, i.IsSecure, i.DisplayName);
                converted.Add(tp);
            }
            return converted;
        }

        /// <summary>
        /// Retrieves all template definitions within the specified repository.
        /// </summary>
        /// <returns>Returns an array of template definitions.</returns>
        public IEnumerable<TemplateProperties> RetrieveAllTemplates()
        {
            // A template with no DisplayName falls back to its Name, and the description passed to
            // Create is null.
            ScanningTemplate[] results = ((ScanningDataResultOfArrayOfScanningTemplate)(this.ExecuteWebServiceOperation(
                "RetrieveAllTemplates",
                this.Repository).Result)).Result;
            List<TemplateProperties> converted = new List<TemplateProperties>(results.Length);
            foreach (ScanningTemplate i in results)
            {
                TemplateProperties tp = TemplateProperties.Create(i.Id, i.Name, (string)null);
                tp.DisplayName = i.DisplayName ?? i.Name;
                converted.Add(tp);
            }
            return converted;
        }

        /// <summary>
        /// Retrieves the volume information for all volumes in the repository to which the user has been
        /// granted create rights.
        /// </summary>
        /// <returns>Returns an array of writable volumes.</returns>
        public IEnumerable<VolumeProperties> RetrieveWriteableVolumes()
        {
            // Only the id and name of each volume are kept.
            ScanningVolume[] results = ((ScanningDataResultOfArrayOfScanningVolume)(this.ExecuteWebServiceOperation(
                "RetrieveWriteableVolumes",
                this.Repository).Result)).Result;
            List<VolumeProperties> converted = new List<VolumeProperties>(results.Length);
            foreach (ScanningVolume i in results)
            {
                converted.Add(VolumeProperties.Create(i.Id, i.Name));
            }
            return converted;
        }

        /// <summary>
        /// Gets a template from the server by the name of the template. 
        /// This can be used to get information about the template, including fields.
        /// </summary>
        /// <param name="templateName">Name of the template to retrieve.</param>
        /// <returns>The template information.</returns>
        public TemplateProperties GetTemplateByName(string templateName)
        {
            // Lookups by name and by id share the UpdateTemplate operation: this one sends the
            // name with id -1, and GetTemplateById sends an empty name with the id, so the server
            // decides which one to use.
            return WebScanConvert.Convert(((ScanningDataResultOfScanningTemplate)(this.ExecuteWebServiceOperation(
                "UpdateTemplate",
                this.Repository,
                templateName,
                -1).Result)).Result);
        }

        /// <summary>
        /// Gets a template from the server by the entry ID of the template. 
        /// This can be used to get information about the template, including fields.
        /// </summary>
        /// <param name="id">Entry ID of the template to retrieve.</param>
        /// <returns>The template information. If the template does not exist, null is returned.</returns>
        public TemplateProperties GetTemplateById(int id)
        {
            return WebScanConvert.Convert(((ScanningDataResultOfScanningTemplate)(this.ExecuteWebServiceOperation(
                "UpdateTemplate",
                this.Repository,
                String.Empty,
                id).Result)).Result);
        }

        /// <summary>
        /// Gets information about the specified volume.
        /// </summary>
        /// <param name="name">Name of the volume to get information about.</param>
        /// <returns>Information about the specified volume. If the volume does not exist, null is returned.</returns>
        public VolumeProperties GetVolumeByName(string name)
        {
            // Same pattern as the template lookups, over the UpdateVolume operation: a name with
            // id -1 here, an empty name with the id in GetVolumeById.
            return WebScanConvert.Convert(((ScanningDataResultOfScanningVolume)(this.ExecuteWebServiceOperation(
                "UpdateVolume",
                this.Repository,
                name,
                -1).Result)).Result);
        }

        /// <summary>
        /// Gets information about the volume with the specified ID.
        /// </summary>
        /// <param name="id">ID of the volume to get information about.</param>
        /// <returns>Information about the specified volume. If the volume does not exist, null is returned.</returns>
        public VolumeProperties GetVolumeById(int id)
        {
            return WebScanConvert.Convert(((ScanningDataResultOfScanningVolume)(this.ExecuteWebServiceOperation(
                "UpdateVolume",
                this.Repository,
                String.Empty,
                id).Result)).Result);
        }

        /// <summary>
        /// Gets date time information about the current server, including the server time and timezone offset.
        /// </summary>
        /// <returns>Information about the date time on the server.</returns>
        public ScanningDateTimeInfo GetDateTimeInfo()
        {
            // The server's date-time object is returned as is, with no conversion into a client
            // type.
            return ((ScanningDataResultOfScanningDateTimeInfo)(this.ExecuteWebServiceOperation("GetDateTimeInfo", this.Repository).Result)).Result;
        }

        public byte[] GetDocumentManifest()
        {
            // The server returns the manifest as a Base64 string, which is decoded to raw bytes
            // here; a string that is not valid Base64 makes Convert.FromBase64String throw
            // FormatException.
            return Convert.FromBase64String(((ScanningDataResultOfString)ExecuteWebServiceOperation("GetDocumentManifest", this.Repository).Result).Result);
        }

        public void SignDocument(ScanningSignatureProperties properties)
        {
            // The reply is discarded; a failed signing still surfaces through the exceptions and
            // dialogs of ExecuteWebServiceOperation.
            this.ExecuteWebServiceOperation("SignDocument", this.Repository, properties);
        }

        /// <summary>
        /// Returns whatever attributes were collected. On any exception the error is shown, and the
        /// dictionary may be empty or partly filled. A duplicate attribute name keeps its last
        /// value because the indexer overwrites. The false argument selects the overload that takes
        /// the requiredOperation flag.
        /// </summary>
        public Dictionary<string, string> RetrieveTrusteeAttributes(string trusteeName, string[] filter)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            try
            {
                ScanningDataResultOfArrayOfScanningTrusteeAttribute result = (ScanningDataResultOfArrayOfScanningTrusteeAttribute)this.ExecuteWebServiceOperation(
                    "RetrieveTrusteeAttributes",
                    false,
                    this.Repository,
                    trusteeName,
                    filter).Result;
                foreach (ScanningTrusteeAttribute attribute in result.Result)
                {
                    attributes[attribute.Name] = attribute.Value;
                }
            }
            catch (Exception error)
            {
                Project.BaseProject.ShowErrorMessage(error, true);
            }
            return attributes;
        }

        /// <summary>
        /// Unlike RetrieveTrusteeAttributes, a failure here returns an empty list after the error
        /// is shown, never a partial one.
        /// </summary>
        public List<string> RetrieveTrusteeGroups(string trusteeName)
        {
            try
            {
                ScanningDataResultOfListOfString result = (ScanningDataResultOfListOfString)this.ExecuteWebServiceOperation(
                    "RetrieveTrusteeGroups",
                    false,
                    this.Repository,
                    trusteeName).Result;

                return new List<string>(result.Result);
            }
            catch (Exception error)
            {
                Project.BaseProject.ShowErrorMessage(error);
            }
            return new List<string>();
        }

        /// <summary>
        /// Passes a field's default value through TokenMigrator. A default that is not a string
        /// makes the cast throw InvalidCastException, which is caught so the value stays as it was;
        /// a null field is skipped.
        /// </summary>
        static void CheckDefaultValueForOldTokenFormat(FieldProperties field)
        {
            if (field == null)
                return;

            try
            {
                field.DefaultValue = Obnevio.BatchProcessor.ComponentModel.Design.TokenMigrator.MigrateString((string)field.DefaultValue);
            }
            catch (InvalidCastException)
            {
                // Ignore it.  Just move on.

            }
        }

        /// <summary>
        /// Fetches a template with its fields by the name in templateProperties and builds a new
        /// TemplateProperties from the reply; the argument itself is not changed.
        /// </summary>
        public TemplateProperties RetrieveFullTemplate(TemplateProperties templateProperties)
        {
            ScanningTemplate results = ((ScanningDataResultOfScanningTemplate)(ExecuteWebServiceOperation(
                "RetrieveFullTemplate",
                Repository,
                templateProperties.Name).Result)).Result;

            TemplateProperties properties = new TemplateProperties();
            // An id of -1 from the server marks a template that was not found; the caller gets an
            // empty TemplateProperties rather than null.
            if (results.Id == -1)
                return properties;

            properties.Name = results.Name;
            properties.Id = results.Id;
            properties.DisplayName = results.DisplayName ?? results.Name; // Added for display name 

            // A template without fields is returned with only its name, id and display name.
            if (results.Fields == null)
                return properties;

            foreach (ScanningField field in results.Fields)
            {
                FieldProperties fieldProperties = new FieldProperties();

                fieldProperties.Name = field.Name;
                fieldProperties.Id = field.Id;
                fieldProperties.DefaultValue = field.DefaultValue;
                // This must follow the DefaultValue assignment, since the migration reads and
                // rewrites that property.
                CheckDefaultValueForOldTokenFormat(fieldProperties); // We need to handle Import Connector's known default token in old format.

                fieldProperties.Type = WebScanConvert.Convert(field.FieldType);
                fieldProperties.Size = field.Size;
                fieldProperties.Regex = field.Regex;
                fieldProperties.RegexError = field.RegexError;
                fieldProperties.IsMultiValued = field.IsMultivalued;
                fieldProperties.IsRequired = field.IsRequired;
                fieldProperties.IsFormField = field.IsFormField;
                fieldProperties.IsParentFormField = field.IsParentFormField;
                fieldProperties.IsRestricted = field.IsRestricted;
                // Group id and name are kept only for multivalued fields; single-valued fields get
                // 0 and an empty name whatever the server sent.
                fieldProperties.GroupId = field.IsMultivalued ? field.GroupId : 0;
                fieldProperties.GroupName = field.IsMultivalued ? field.GroupName : String.Empty;
                // IsNullOrEmpty means an empty display name also falls back to the field name,
                // while the template's display name above falls back only on null.
                fieldProperties.DisplayName = !String.IsNullOrEmpty(field.DisplayName) ? field.DisplayName : field.Name; // Added for display name
                fieldProperties.FieldSecurity = WebScanConvert.Convert(field.Security);
                // ListValues keeps the FieldProperties default when the server sends no values.
                if (field.Values != null)
                {
                    fieldProperties.ListValues = field.Values;
                }
                properties.Fields.Add(fieldProperties);
            }
            return properties;
        }

        /// <summary>
        /// Translates the client's UpdateEntryFlags into the server's update options, then
        /// refreshes the entry by id or, when there is no id, by path.
        /// </summary>
        public EntryProperties UpdateEntry(EntryProperties entry, UpdateEntryFlags flags)
        {
            ScanningEntryUpdateOptions options = ScanningEntryUpdateOptions.Default;
            // All maps straight to the server's All. Otherwise each set flag is ORed onto Default;
            // for example, Fields | Tags gives Default | Fields | Tags.
            if (flags == UpdateEntryFlags.All)
            {
                options = ScanningEntryUpdateOptions.All;
            }
            else
            {
                if ((flags & UpdateEntryFlags.Fields) == UpdateEntryFlags.Fields)
                {
                    options |= ScanningEntryUpdateOptions.Fields;
                }
                if ((flags & UpdateEntryFlags.PageCount) == UpdateEntryFlags.PageCount)
                {
                    options |= ScanningEntryUpdateOptions.PageCount;
                }
                if ((flags & UpdateEntryFlags.Tags) == UpdateEntryFlags.Tags)
                {
                    options |= ScanningEntryUpdateOptions.Tags;
                }
                if ((flags & UpdateEntryFlags.Template) == UpdateEntryFlags.Template)
                {
                    options |= ScanningEntryUpdateOptions.Template;
                }
                if ((flags & UpdateEntryFlags.Volume) == UpdateEntryFlags.Volume)
                {
                    options |= ScanningEntryUpdateOptions.Volume;
                }
            }
            // -1 marks an entry with no known id; the reply is converted into a new
            // EntryProperties rather than written into the argument.
            if (entry.Id != -1)
            {
                return WebScanConvert.Convert(((ScanningDataResultOfScanningEntry)this.ExecuteWebServiceOperation(
                    "UpdateEntryById",
                    this.Repository,
                    entry.Id,
                    options).Result).Result);
            }
            else
            {
                if (!String.IsNullOrEmpty(entry.Path))
                {
                    return WebScanConvert.Convert(((ScanningDataResultOfScanningEntry)this.ExecuteWebServiceOperation(
                        "UpdateEntryByPath",
                        this.Repository,
                        entry.Path,
                        options).Result).Result);
                }
            }
            // With neither an id nor a path, nothing is sent and the same object is returned
            // unchanged.
            return entry;
        }

        /// <summary>
        /// The attribute dictionary is converted to the service's format before sending; the reply
        /// is discarded.
        /// </summary>
        public void UpdateTrusteeAttributes(string trusteeName, Dictionary<string, string> attributes)
        {
            this.ExecuteWebServiceOperation("UpdateTrusteeAttributes", this.Repository, trusteeName, WebScanConvert.Convert(attributes));
        }

        /// <summary>
        /// Creates the document under the given folder and writes the server's values back into
        /// both arguments. AutoRename lets the server choose a different name, so Name and Path are
        /// read from the reply rather than kept from the input.
        /// </summary>
        public void CreateDocument(DocumentProperties document, FolderProperties folder)
        {
            ScanningEntry newdocument = WebScanConvert.Convert(document);
            newdocument.Parent = WebScanConvert.Convert(folder);
            newdocument.Volume = WebScanConvert.Convert(document.Volume); // return document to current volume.
            WebScanningResult cdresults = this.ExecuteWebServiceOperation("CreateDocument", this.Repository, newdocument, ScanningCreateDocumentOptions.AutoRename);
            ScanningCreateDocumentResults results = (ScanningCreateDocumentResults)cdresults.Result;
            // The cancel check comes after the cast but before any use of ResultEntry.
            if (cdresults.Cancelled)
            {
                throw new UserCancelledException();
            }
            // Recording the new id as the cached entry makes ProcessProperties include it in later
            // negotiations.
            WebManager.CachedEntry = results.ResultEntry.Id;
            document.Id = results.ResultEntry.Id;
            document.Name = results.ResultEntry.Name;
            document.Path = results.ResultEntry.Path;
            // The folder's Name and Path both become the parent's full path: its Path, a backslash
            // if missing, then its Name. For example, Path "\Scans" with Name "Batch" gives
            // "\Scans\Batch", and Path "\" with Name "Batch" gives "\Batch".
            folder.Id = results.ResultEntry.Parent.Id;
            folder.Name = results.ResultEntry.Parent.Path;
            if (!folder.Name.EndsWith("\\"))
            {
                folder.Name = folder.Name + @"\";
            }
            folder.Name = folder.Name + results.ResultEntry.Parent.Name;
            folder.Path = folder.Name;
        }

        /// <summary>
        /// Sends only the parts that are present and sets a matching option bit for each, so the
        /// server leaves the rest alone. For example, a document with a template and tags but no
        /// field values is sent with Template | Tags, plus ExistingDocument when isExistingDocument
        /// is true.
        /// </summary>
        public void UpdateDocumentMetadata(DocumentProperties document, bool isExistingDocument)
        {
            ScanningUpdateMetadataOptions options = ScanningUpdateMetadataOptions.None;
            ScanningEntry updateDocument = WebScanConvert.Convert(document);
            if (isExistingDocument)
            {
                options = options | ScanningUpdateMetadataOptions.ExistingDocument;
            }
            // An empty field store counts as absent, so it cannot be used to clear the fields on
            // the server.
            if (document.FieldValues != null && document.FieldValues.FieldCount > 0)
            {
                updateDocument.Fields = WebScanConvert.Convert(document.FieldValues);
                options = options | ScanningUpdateMetadataOptions.Fields;
            }
            if (document.Template != null)
            {
                updateDocument.Template = WebScanConvert.Convert(document.Template);
                options = options | ScanningUpdateMetadataOptions.Template;
            }
            if (document.TagValues != null)
            {
                updateDocument.Tags = WebScanConvert.Convert(document.TagValues);
                options = options | ScanningUpdateMetadataOptions.Tags;
            }
            this.ExecuteWebServiceOperation("UpdateDocumentMetadata", this.Repository, updateDocument, options);
        }

        /// <summary>
        /// Sends the current field values with the template and field ids through the
        /// GetQueryResult operation and returns the server's field values in a new store.
        /// </summary>
        public FieldValueStore GetFormFieldList(int templateId, int fieldId, bool isParentFieldId, FieldValueStore fieldData)
        {
            // The array is sized from FieldCount and filled by enumeration, so the two must agree.
            ScanningFieldValue[] fieldValues = new ScanningFieldValue[fieldData.FieldCount];
            int count = 0;
            foreach (KeyValuePair<string, object[]> kvp in fieldData)
            {
                ScanningFieldValue fieldValue = new ScanningFieldValue();
                fieldValue.FieldName = kvp.Key;
                fieldValue.FieldValue = kvp.Value;

                fieldValues[count++] = fieldValue;
            }

            ScanningDataResultOfListOfScanningFieldValue results =
                (ScanningDataResultOfListOfScanningFieldValue)ExecuteWebServiceOperation("GetQueryResult", Repository, templateId, fieldId, isParentFieldId, fieldValues).Result;

            FieldValueStore dictionary = new FieldValueStore();
            // A field name returned twice keeps its last value.
            foreach (ScanningFieldValue fieldValue in results.Result)
            {
                dictionary[fieldValue.FieldName] = fieldValue.FieldValue;
            }

            return dictionary;
        }

        /// <summary>
        /// Uploads a page's image, text and location files in chunks through repeated ImportPage
        /// calls and returns the last reply. Any of the three paths may be empty, in which case
        /// that part is sent as null on every pass.
        /// </summary>
        public ScanningImportPageResult ImportPage(DocumentProperties document, int pageNumber, LfPage lfPage)
        {
            WebScanConvert.Convert(document);
            ScanningImportPageResult pageResult = null;
            // A negative document page number counts as 0. For example, PageNumber -1 with
            // pageNumber 3 gives 3, and PageNumber 5 gives 8.
            int relativePageNum = (Math.Max(document.PageNumber, 0) + pageNumber);

            bool completed = false;
            ScanningFileImportData imgData = null;
            ScanningFileImportData txtData = null;
            ScanningFileImportData locData = null;
            FileStream imgStream = null;
            FileStream txtStream = null;
            FileStream locStream = null;
            try
            {
                // Opening, reading and the whole upload run under the static lock because the
                // chunk buffers are shared statics.
                lock (bufferLock)
                {
                    long imageDataRemaining = 0;
                    long textDataRemaining = 0;
                    long locationDataRemaining = 0;

                    // The share flags let other code still write to or delete the file while it is
                    // being uploaded.
                    if (!String.IsNullOrEmpty(lfPage.LocationsPath))
                    {
                        locData = new ScanningFileImportData();
                        locData.Data = LocBuffer;
                        locData.MoreData = true;
                        locStream = new FileStream(lfPage.LocationsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        locationDataRemaining = locStream.Length;
                    }
                    if (!String.IsNullOrEmpty(lfPage.TextPath))
                    {
                        txtData = new ScanningFileImportData();
                        txtData.Data = TextBuffer;
                        txtData.MoreData = true;
                        txtStream = new FileStream(lfPage.TextPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        textDataRemaining = txtStream.Length;
                    }
                    // The image chunk's Data is not set here; the loop assigns it from ImageBuffer
                    // on its first pass.
                    if (!String.IsNullOrEmpty(lfPage.ImagePath))
                    {
                        imgData = new ScanningFileImportData();
                        imgData.MoreData = true;
                        imgStream = new FileStream(lfPage.ImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        imageDataRemaining = imgStream.Length;
                    }
                    // Each pass reads one chunk from each stream that still has data, sends the
                    // chunks together, and repeats while any stream filled its whole buffer.
                    do
                    {
                        // Buffers are chosen again on every pass from the bytes still left, so
                        // each stream gets the smallest tier that can hold its remainder, up to
                        // the extra-large tier.
                        SetupBuffers(imageDataRemaining, textDataRemaining, locationDataRemaining);
                        int completeCount = 2;
                        int dataCount = 0;
                        completed = true;
                        if (locData != null)
                        {
                            if (locData.MoreData)
                            {
                                locData.Data = LocBuffer;
                                dataCount = locStream.Read(locData.Data, 0, locData.Data.Length);
                                // MoreData means the read filled the buffer. With 100,000 bytes
                                // left and a 32 KB segment, the 131,072-byte buffer is chosen, so
                                // one read of 100,000 clears MoreData. A file of exactly 2,048
                                // bytes fills the smallest buffer, so MoreData stays true and the
                                // next pass reads 0 bytes and sends a zero-length chunk.
                                locData.MoreData = (dataCount == locData.Data.Length);
                                locData.Length = dataCount;
                                locationDataRemaining -= dataCount;
                                if (locData.MoreData)
                                {
                                    completed = false;
                                }
                            }
                            else
                            {
                                // A finished stream is still included on later passes, with null
                                // data and zero length, while the other streams continue.
                                locData.Data = null;
                                locData.Length = 0;
                            }
                        }
                        if (dataCount > 0)
                            completeCount--;
                        dataCount = 0;
                        if (txtData != null)
                        {
                            if (txtData.MoreData)
                            {
                                txtData.Data = TextBuffer;
                                dataCount = txtStream.Read(txtData.Data, 0, txtData.Data.Length);
                                txtData.MoreData = (dataCount == txtData.Data.Length);
                                txtData.Length = dataCount;
                                textDataRemaining -= dataCount;
                                if (txtData.MoreData)
                                {
                                    completed = false;
                                }
                            }
                            else
                            {
                                txtData.Data = null;
                                txtData.Length = 0;
                            }
                        }
                        if (dataCount > 0)
                            completeCount--;
                        dataCount = 0;
                        if (imgData != null)
                        {
                            if (imgData.MoreData)
                            {
                                imgData.Data = ImageBuffer;
                                dataCount = imgStream.Read(imgData.Data, 0, imgData.Data.Length);
                                imgData.MoreData = (dataCount == imgData.Data.Length);
                                imgData.Length = dataCount;
                                imageDataRemaining -= dataCount;
                                if (imgData.MoreData)
                                {
                                    completed = false;
                                }
                            }
                            else
                            {
                                imgData.Data = null;
                                imgData.Length = 0;
                            }
                        }
                        // Tokens are taken only from the first reply.
                        bool firstPass = (pageResult == null);
                        pageResult = (ScanningImportPageResult)this.ExecuteWebServiceOperation(
                            "ImportPage",
                            Repository,
                            relativePageNum,
                            imgData,
                            txtData,
                            locData).Result;

                        // The first reply's tokens are attached to each part, so later chunks are
                        // sent with the same token for that part.
                        if (firstPass)
                        {
                            if (imgData != null)
                            {
                                imgData.Token = pageResult.ImageToken;
                            }
                            if (txtData != null)
                            {
                                txtData.Token = pageResult.TextToken;
                            }
                            if (locData != null)
                            {
                                locData.Token = pageResult.LocationToken;
                            }
                        }
                    } while (!completed);
                }
            }
            finally
            {
                if (imgStream != null)
                {
                    imgStream.Dispose();
                }
                if (txtStream != null)
                {
                    txtStream.Dispose();
                }
                if (locStream != null)
                {
                    locStream.Dispose();
                }
            }
            // Returns the reply to the final chunk.
            return pageResult;
        }

        /// <summary>
        /// Picks a tier for each stream: over large gets extra large, over medium gets large, and
        /// so on down to the 2,048-byte tier. With the default segment, 300,000 bytes gets 262,144
        /// and takes several passes, 50,000 gets 65,536, 2,049 gets 16,384, and 0 gets 2,048.
        /// </summary>
        void SetupBuffers(long imageDataRemaining, long textDataRemaining, long locationDataRemaining)
        {
            if (imageDataRemaining > LargeBufferSize)
            {
                ImageBuffer = BPXLImage;
            }
            else if (imageDataRemaining > MediumBufferSize)
            {
                ImageBuffer = BPLImage;
            }
            else if (imageDataRemaining > SmallBufferSize)
            {
                ImageBuffer = BPMImage;
            }
            else if (imageDataRemaining > XSmallBufferSize)
            {
                ImageBuffer = BPSImage;
            }
            else if (imageDataRemaining > XXSmallBufferSize)
            {
                ImageBuffer = BPXSImage;
            }
            else
            {
                ImageBuffer = BPXXSImage;
            }

            if (textDataRemaining > LargeBufferSize)
            {
                TextBuffer = BPXLText;
            }
            else if (textDataRemaining > MediumBufferSize)
            {
                TextBuffer = BPLText;
            }
            else if (textDataRemaining > SmallBufferSize)
            {
                TextBuffer = BPMText;
            }
            else if (textDataRemaining > XSmallBufferSize)
            {
                TextBuffer = BPSText;
            }
            else if (textDataRemaining > XXSmallBufferSize)
            {
                TextBuffer = BPXSText;
            }
            else
            {
                TextBuffer = BPXXSText;
            }

            if (locationDataRemaining > LargeBufferSize)
            {
                LocBuffer = BPXLLocations;
            }
            else if (locationDataRemaining > MediumBufferSize)
            {
                LocBuffer = BPLLocations;
            }
            else if (locationDataRemaining > SmallBufferSize)
            {
                LocBuffer = BPMLocations;
            }
            else if (locationDataRemaining > XSmallBufferSize)
            {
                LocBuffer = BPSLocations;
            }
            else if (locationDataRemaining > XXSmallBufferSize)
            {
                LocBuffer = BPXSLocations;
            }
            else
            {
                LocBuffer = BPXXSLocations;
            }
        }

        /// <summary>
        /// Logs out of the Web Services, typically used for License Manager purposes.
        /// </summary>
        public void Logout()
        {
            // Clears the cached entry before logging out so a later negotiation does not name it;
            // the logout is sent through the overload with requiredOperation false.
            WebManager.CachedEntry = -1;
            this.ExecuteWebServiceOperation("Logout", false, this.Repository);
        }
        /// <summary>
        /// Builds a folder path ending in a backslash. Id 1 is treated as the root and answered
        /// without a server call. Otherwise the entry's Path is joined directly to its Name; for
        /// example, "\Scans\" and "Batch" give "\Scans\Batch\".
        /// </summary>
        public string GetEntryPath(int selectedEntryId)
        {
            if (selectedEntryId == 1) // root
                return @"\";
            ScanningEntry entry = (ScanningEntry)((ScanningDataResultOfScanningEntry)ExecuteWebServiceOperation(
                    "UpdateEntryById",
                    Repository,
                    selectedEntryId,
                    ScanningEntryUpdateOptions.Default).Result).Result;

            return entry.Path + entry.Name + @"\";
        }

        /// <summary>
        /// The reply is cast straight to ScanningEntryListingResult, without the data wrapper used
        /// by the other queries.
        /// </summary>
        public ScanningEntryListingResult RetrieveEntryListing(int entryId)
        {
            return (ScanningEntryListingResult)ExecuteWebServiceOperation("RetrieveEntryListing", Repository, entryId).Result;
        }

        /// <summary>
        /// ProcessProperties adds the cached entry and any diagnostic options from the registry
        /// before the properties are sent.
        /// </summary>
        public ScanningNegotiationResult Negotiate(ScanningNegotiationProperties properties)
        {
            ProcessProperties(properties);
            return (ScanningNegotiationResult)this.ExecuteWebServiceOperation("Negotiate", this.Repository, properties).Result;
        }

        /// <summary>
        /// Holds the entry id last passed to SetScanDocument, and -1 after ReleaseLock.
        /// </summary>
        int setScanDocument = -1;
        public void ReleaseLock()
        {
            setScanDocument = -1;

            // Sent with no repository argument and with requiredOperation false.
            this.ExecuteWebServiceOperation("ClearScanDocument", false);
        }

        public void SetScanDocument(int entryId)
        {
            // Caching the entry id lets a later re-negotiation report it through
            // ProcessProperties.
            setScanDocument = entryId;
            WebManager.CachedEntry = entryId;
            this.ExecuteWebServiceOperation("SetScanDocument", this.Repository, entryId);
        }

        /// <summary>
        /// Lets Login(ConnectionProfile) call itself again on the main form's thread.
        /// </summary>
        public delegate string LoginDelegate(ConnectionProfile profile);

        /// <summary>
        /// Shorthand used by most operations; every call in this class goes through the overload
        /// below.
        /// </summary>
        WebScanningResult ExecuteWebServiceOperation(string method, params object[] args)
        {
            return this.ExecuteWebServiceOperation(method, true, args);
        }

        /// <summary>
        /// Sends one named operation and drives it to a result. Each attempt starts InvokeAsync and
        /// polls until the completion callback fires. Server-reported failures and WebExceptions
        /// then lead to a re-login, a re-negotiation, a retry, a cancelled result or an exception.
        /// The loop repeats only while retrying is set.
        /// </summary>
        WebScanningResult ExecuteWebServiceOperation(string method, bool requiredOperation, params object[] args)
        {
            bool retrying = false;
            WebScanningResult result = null;
            bool complete = false;

            // Runs when the asynchronous call completes: it packs results, error and cancel state
            // into a WebScanningResult and sets the flag the polling loop waits on. The variables
            // are captured, so one delegate serves every attempt.
            System.Threading.SendOrPostCallback OperationCompleted = delegate(object arg)
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokerArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                result = new WebScanningResult(invokerArgs.Results, invokerArgs.Error, invokerArgs.Cancelled, invokerArgs.UserState);
                complete = true;
            };
            ScanningLogger.Current.Debug("Execute: " + method);
            int n = 0;
            bool cookiesReloaded = false;
            // Measures the whole call, retries and dialogs included, for the timing recorded in
            // the finally block.
            DateTime webOpStart = DateTime.Now;
            try
            {
                do
                {
                    // Reset at the start of each attempt so a retry waits for its own completion
                    // and never sees the previous result.
                    complete = false;
                    retrying = false;
                    result = null;
                    n++;
                    try
                    {
                        DateTime since = DateTime.Now;
                        this.InvokeAsync(method, args, OperationCompleted, null);

                        while (!complete)
                        {
                            // Waits in 25 ms steps while pumping the message queue, which keeps
                            // the UI responsive and lets a completion posted to this thread's
                            // queue run.
                            System.Threading.Thread.Sleep(25);
                            Application.DoEvents();

                            TimeSpan span = DateTime.Now - since;
                            // With the default of 20, the latency dialog appears after about 20
                            // seconds and again after each further 20 seconds the user chooses to
                            // wait.
                            if (performTimeoutCheck && span.TotalSeconds >= webScanningTimeout)
                            {
                                if (WebAccessServiceBase.ShowLatencyDialog(method, span.TotalSeconds) == DialogResult.No)
                                {
                                    // Cancelling asks the base to stop the call; polling continues
                                    // until the completion callback reports the outcome.
                                    CancelAsync(null);
                                }
                                else
                                {
                                    // Any answer other than No restarts the clock, so the dialog
                                    // returns only after another full timeout.
                                    since = DateTime.Now;
                                }
                            }
                        }
                        // A WebException is handled by the catch clauses below; any other error
                        // passes through the final catch and is rethrown to the caller.
                        if (result.Error != null)
                        {
                            throw result.Error;
                        }
                        else
                        {
                            ScanningResult scanningResult = (ScanningResult)result.Result;
                            // Server trace text is logged for every reply that carries it, whether
                            // or not the call succeeded.
                            if (scanningResult != null && !String.IsNullOrEmpty(scanningResult.Trace))
                            {
                                this.LogTrace(scanningResult.Trace);
                            }
                            // A user access-denied flag is turned into a failed result that
                            // requires login.
                            if (scanningResult != null && (scanningResult.Flags & ScanningResultFlags.AccessDenied_User) == ScanningResultFlags.AccessDenied_User)
                            {
                                // This will indicate that the negotiate succeeded, but the user does not have rights.  Copy in the error msg.
                                if (method != "Negotiate")
                                {
                                    scanningResult.Success = false;
                                    ScanningError error = new ScanningError();
                                    error.ErrorCode = 100;
                                    error.Message = Errors.AccessDeniedUser;
                                    scanningResult.Errors = new ScanningError[] { error };
                                }
                                // Set the login required flag since we should treat this as a lost session and force login after negotiate succeeds.
                                scanningResult.Flags = scanningResult.Flags | ScanningResultFlags.LoginRequired;
                            }

                            // A null reply skips all of this handling; the loop then ends and the
                            // raw result is returned.
                            if (scanningResult != null)
                            {
                                if (scanningResult.Success)
                                {
                                    return result;
                                }
                                else
                                {
                                    // A lost session: server errors, if any, are shown first, and
                                    // then the profile's user is reset to WebManager.User.
                                    if ((scanningResult.Flags & ScanningResultFlags.LoginRequired) == ScanningResultFlags.LoginRequired)
                                    {
                                        if (scanningResult.Errors.Length > 0)
                                        {
                                            Exception error = WebScanConvert.Convert(scanningResult.Errors);
                                            if (error != null && !String.IsNullOrEmpty(error.Message) && method == "Login")
                                            {
                                                BPManager.ShowErrorBox(error.Message);
                                            }
                                            Project.BaseProject.ShowErrorMessage(error);
                                        }
                                        WebManager.ConnectionInformation.Profile.User = WebManager.User;

                                        // save off the connection.
                                        if (method == "Login")
                                        {
                                            // We need to re login.  Return a true, but not success results.
                                            ScanningDataResultOfString loginFailedResult = new ScanningDataResultOfString();
                                            // For the Login operation itself, the interactive
                                            // login runs in place. Its user name is returned as a
                                            // synthetic result that counts as successful only when
                                            // the name is not empty.
                                            loginFailedResult.Result = Login(WebManager.ConnectionInformation.Profile);
                                            loginFailedResult.Success = (!String.IsNullOrEmpty(loginFailedResult.Result));
                                            return new WebScanningResult(new object[] { loginFailedResult }, null, false, null);
                                        }
                                        else
                                        {
                                            // Piggy back on the login required meta-data to perform a re-negotiate and login if that fails.
                                            ScanningNegotiationProperties properties = new ScanningNegotiationProperties();
                                            // For any other operation the session is
                                            // re-established with a reconnection negotiation that
                                            // carries the sharing key and current user; that
                                            // negotiation runs through this same method.
                                            properties.Challenge = String.Empty;
                                            properties.SharingKey = WebManager.SharingKey;
                                            properties.User = WebManager.User;
                                            properties.Options = ScanningNegotiationFlags.ReconnectionAttempt;
                                            ProcessProperties(properties);
                                            // Negotiate calls ProcessProperties again; since that
                                            // only ORs flags and sets the same cached entry, the
                                            // repeat has no further effect.
                                            ScanningNegotiationResult negResult = this.Negotiate(properties);
                                            // If the negotiation fails or still demands a login,
                                            // any newly issued authentication key is stored first
                                            // so DoLogin can encrypt the password with it, and the
                                            // user is then asked to log in.
                                            if (!negResult.Success || (negResult.Results & ScanningNegotiationResults.LoginRequired) == ScanningNegotiationResults.LoginRequired)
                                            {
                                                // update the authentication key if one was sent back.
                                                if ((negResult.Results & ScanningNegotiationResults.AuthenticationKeyGiven) == ScanningNegotiationResults.AuthenticationKeyGiven)
                                                {
                                                    WebManager.AuthenticationKey = negResult.AuthenticationKey;
                                                }
                                                WebManager.User = Login(WebManager.ConnectionInformation.Profile);
                                            }
                                            else
                                            {
                                                WebManager.User = negResult.AuthenticatedUser;
                                            }
                                            if (!String.IsNullOrEmpty(negResult.AuthenticatedUser))
                                            {
                                                WebManager.ConnectionInformation.Profile.User = WebManager.User;
                                            }
                                            // The original operation is retried only when a user
                                            // name was obtained; an empty name ends the loop and
                                            // returns the failed result.
                                            retrying = !String.IsNullOrEmpty(WebManager.User);
                                        }
                                    }
                                    else if ((scanningResult.Flags & ScanningResultFlags.PasswordChangeRequired) != ScanningResultFlags.PasswordChangeRequired)
                                    {
                                        // Any other failure becomes an exception built from the
                                        // server's errors. A failure flagged as requiring a
                                        // password change is not thrown and is returned as is.
                                        throw WebScanConvert.Convert(scanningResult.Errors);
                                    }
                                }
                            }
                        }
                    }
                    catch (UserCancelledException)
                    {
                        // A cancelled login or dialog during the attempt yields the shared
                        // cancelled result instead of an exception.
                        return WebScanningResult.CancelledResult;
                    }
                    catch (WebException error)
                    {
                        if (error.Status == WebExceptionStatus.Timeout)
                        {
                            // Each prompt below maps Abort, Retry and Ignore the same way. An
                            // Abort throws from inside this catch clause, so the sibling
                            // UserCancelledException clause does not catch it and the exception
                            // reaches the caller.
                            DialogResult result2 = BPManager.ShowMessageBox(Resources.OperationTimedOut, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Question);
                            if (result2 == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            if (result2 == DialogResult.Retry)
                            {
                                retrying = true;
                            }
                            else if (result2 == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult;
                            }
                        }
                        else if (error.Status == WebExceptionStatus.RequestCanceled)
                        {
                            // A cancelled request returns the cancelled result without any prompt.
                            return WebScanningResult.CancelledResult;
                        }
                        else if (error.Status == WebExceptionStatus.ProtocolError)
                        {
                            // unauth marks the one case that retries without showing the prompt.
                            bool unauth = false;
                            HttpWebResponse errorResponse = error.Response as HttpWebResponse;
                            // An HTTP 401 under a token-based single sign-on reloads the cookies
                            // and retries once without a prompt; a repeated one shows the Abort,
                            // Retry or Ignore prompt. Otherwise it goes through the login dialog
                            // and then the same prompt.
                            if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                string ssoName;
                                bool isToken;
                                LoginManager.IsSSOEnabled(out ssoName, out isToken);
                                if (!isToken)
                                {
                                    // DoLogin's outcome is not checked here; the Abort, Retry or
                                    // Ignore prompt that follows still decides whether the request
                                    // is sent again.
                                    DoLogin(WebManager.ConnectionInformation.Profile);
                                }
                                else if (!cookiesReloaded)
                                {
                                    // cookiesReloaded lasts for the whole call, so cookies are
                                    // reloaded at most once per operation, and a second 401 falls
                                    // through to the prompt.
                                    cookiesReloaded = true;
                                    this.CookieContainer.Add(CookieManager.GetCookies(this.Url, Repository));
                                    unauth = true;
                                    retrying = true;
                                }
                            }
                            if (!unauth)
                            {
                                DialogResult result2 = BPManager.ShowMessageBox(error.Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                                if (result2 == DialogResult.Abort)
                                {
                                    throw new UserCancelledException();
                                }
                                if (result2 == DialogResult.Retry)
                                {
                                    retrying = true;
                                }
                                else if (result2 == DialogResult.Ignore)
                                {
                                    return WebScanningResult.CancelledResult;
                                }
                            }
                        }
                        else if (error.Status == WebExceptionStatus.ConnectionClosed)
                        {
                            // A closed connection gets the same Abort, Retry or Ignore prompt,
                            // with a fixed error message.
                            DialogResult result2 = BPManager.ShowMessageBox(ER.NewException(101).Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (result2 == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            else if (result2 == DialogResult.Retry)
                            {
                                retrying = true;
                            }
                            else if (result2 == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult;
                            }
                        }
                        else
                        {
                            // Any other WebException status shows the exception's own message in
                            // the prompt.
                            DialogResult result2 = BPManager.ShowMessageBox(error.Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (result2 == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            else if (result2 == DialogResult.Retry)
                            {
                                retrying = true;
                            }
                            else if (result2 == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult;
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }
                } while (retrying);
            }
            finally
            {
                // Records the elapsed ticks under this operation name even when the call throws or
                // returns early.
                WebManager.AddOperationCall(method, (DateTime.Now - webOpStart).Ticks);
            }
            // Reached only when the loop ends without returning: after a null reply, a
            // password-change failure, or a re-login that produced no user.
            return result;
        }
        /// <summary>
        /// Writes server trace text to the output viewer, first flushing anything queued while the
        /// viewer did not exist, so messages keep their order.
        /// </summary>
        private void LogTrace(string traceString)
        {
            if (BPManager.Instance.OutputViewer != null)
            {
                WriteBackLoggedMessages();
                LogMessage(traceString);
            }
            else
            {
                // Backlog the messages to spit out once window is valid
                lock (backloglock)
                    backloggedMessages.Add(traceString);
            }
        }
        /// <summary>
        /// Subscribed in the static constructor; it flushes traces that arrived before the main
        /// form loaded.
        /// </summary>
        private static void Application_MainFormLoaded(object sender, EventArgs e)
        {
            WriteBackLoggedMessages();
        }
        /// <summary>
        /// Count is checked without the lock as a quick early exit, while the list is read and
        /// cleared under the lock. Any exception is swallowed; one thrown while writing happens
        /// before Clear, so the list stays queued.
        /// </summary>
        private static void WriteBackLoggedMessages()
        {
            try
            {
                if (backloggedMessages.Count > 0)
                {
                    lock (backloglock)
                    {
                        foreach (string s in backloggedMessages)
                        {
                            LogMessage(s);
                        }
                        backloggedMessages.Clear();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Splits on line feeds and writes each piece separately, so a carriage return before a
        /// line feed stays at the end of its piece; null is ignored.
        /// </summary>
        private static void LogMessage(string message)
        {
            if (message != null)
            {
                string[] lines = message.Split('\n');
                foreach (string s in lines)
                {
                    BPManager.Instance.OutputViewer.Write(s);
                }
            }
        }

        /// <summary>
        /// Obtains a user name for the profile, or an empty string when none is obtained. When
        /// called from another thread, it re-runs itself on the main form's thread, because it
        /// shows forms and message boxes.
        /// </summary>
        public string Login(ConnectionProfile profile)
        {
            if (BPManager.Instance.MainForm != null && BPManager.Instance.MainForm.InvokeRequired)
            {
                return (string)BPManager.Instance.MainForm.Invoke(new LoginDelegate(Login), profile);
            }
            WebScanningResult loginResult = null;
            string ssoName;
            bool isToken;
            // With single sign-on, a non-token mode still goes through the login dialog, while a
            // token mode only loads the session cookies for this URL and repository.
            if (LoginManager.IsSSOEnabled(out ssoName, out isToken))
            {
                bool success = false;
                if (!isToken)
                {
                    // DoLogin returns null when the dialog is dismissed without OK.
                    success = (DoLogin(profile) != null);
                }
                else
                {
                    // In token mode, success is assumed as soon as the cookies are added.
                    success = true;
                    this.CookieContainer.Add(CookieManager.GetCookies(this.Url, Repository));
                }
                if (success)
                {
                    // After single sign-on the stored user, password and sharing key are cleared,
                    // so the follow-up login is built from a profile with no user or password.
                    WebManager.UseDefaultCredentials = false;
                    WebManager.SharingKey = String.Empty;
                    profile.User = String.Empty;
                    profile.Password = String.Empty;
                    profile.WindowsAuthentication = false;
                    loginResult = Login(profile.ToConnectionInfo(WebManager.ConnectionInformation.Profile.ApplicationName));
                    // On failure the error is shown and the method falls through to return an
                    // empty string.
                    if (loginResult.Error != null)
                    {
                        Project.BaseProject.ShowErrorMessage(loginResult.Error);
                        DialogResult result = BPManager.ShowMessageBox(loginResult.Error.Message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }
                    else
                    {
                        WebManager.User = ((ScanningDataResultOfString)loginResult.Result).Result;
                        return WebManager.User;
                    }
                }
            }
            else
            {
                // Without single sign-on the dialog-driven login decides the result, including
                // null when the user cancels.
                return DoLogin(profile);
            }
            return String.Empty;
        }

        /// <summary>
        /// Shows the login dialog until a login succeeds or the user dismisses it. Each OK stores
        /// the user in the profile, encrypts the password when the server has issued an
        /// authentication key, and tries a Login operation. A failed attempt shows the error and
        /// reopens the dialog.
        /// </summary>
        private String DoLogin(ConnectionProfile profile)
        {
            using (WebScanningLogin login = new WebScanningLogin())
            {
                login.Repository = profile.Repository;
                // Only the host part of the service URL is shown in the dialog.
                Uri webUri = new Uri(this.Url);
                login.WebUrl = webUri.Host;
                // For Windows authentication the user box starts empty, and an empty user on OK
                // switches the profile to Windows authentication.
                login.User = profile.WindowsAuthentication ? String.Empty : profile.User;
                login.StartPosition = FormStartPosition.CenterScreen;
                login.TopMost = true;
                login.ShowInTaskbar = true;
                login.Icon = Resources.LFScanning;

                DialogResult result = DialogResult.OK;
                do
                {
                    result = login.ShowDialog(BPManager.Instance.MainForm);
                    if (result == DialogResult.OK)
                    {
                        profile.User = login.User;
                        if (!String.IsNullOrEmpty(WebManager.AuthenticationKey))
                        {
                            String wsVersion = (WebManager.ScanningNegotiationResult == null) ? String.Empty : WebManager.ScanningNegotiationResult.WebAccessVersion;
                            Version version = String.IsNullOrEmpty(wsVersion) ? new Version("9.0.0.0") : new Version(wsVersion);
                            profile.Password = RSAEncryptHelper.RsaEncrypt(login.Password, WebManager.AuthenticationKey, version.Major >= 12);
                        }
                        else
                        {
                            // With no authentication key, the password is stored as typed.
                            profile.Password = login.Password;
                        }

                        profile.WindowsAuthentication = String.IsNullOrEmpty(login.User);
                        // The login runs through ExecuteWebServiceOperation, so its own network
                        // errors can show prompts before control returns here.
                        WebScanningResult loginResult = Login(profile.ToConnectionInfo(WebManager.ConnectionInformation.Profile.ApplicationName));
                        if (loginResult.Error != null)
                        {
                            Project.BaseProject.ShowErrorMessage(loginResult.Error);
                            // Setting No keeps the do-while loop going, so the dialog opens again.
                            result = DialogResult.No;
                            continue;
                        }
                        else
                        {
                            WebManager.User = ((ScanningDataResultOfString)loginResult.Result).Result;
                            return WebManager.User;
                        }
                    }
                    else
                    {
                        // After the user is asked whether a login is required, null is returned to
                        // the caller.
                        result = BPManager.ShowMessageBox(Resources.LoginRequired, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        return null;
                    }
                }
                while (result == DialogResult.No);
                if (result == DialogResult.Yes)
                {
                    Project.Command exit = BPManager.CommandManager["File.Exit"];
                    if (exit != null)
                    {
                        exit.Click(null);
                    }
                    Application.Exit();
                    throw new UserCancelledException() { Data = { { "silent", true } } };
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Sends the Login operation. Windows authentication sends an empty user and password;
        /// otherwise the stored password is decrypted with a fixed Guid and sent with the user.
        /// Because this goes through ExecuteWebServiceOperation, a LoginRequired reply starts the
        /// interactive login there.
        /// </summary>
        public WebScanningResult Login(ConnectionInfo connectionInfo)
        {
            WebScanningResult result = null;
            if (connectionInfo.WindowsAuthentication)
            {
                result = this.ExecuteWebServiceOperation("Login", connectionInfo.Repository, String.Empty, String.Empty);
            }
            else
            {
                String password = connectionInfo.WebDecrypt(new Guid("{7AB89FC8-91B4-4a05-9FED-C9969831970B}"));
                result = this.ExecuteWebServiceOperation("Login", connectionInfo.Repository, connectionInfo.User, password);
            }
            // A cancelled login throws a UserCancelledException marked silent in its Data.
            if (result.Cancelled)
            {
                throw new UserCancelledException() { Data = { { "silent", true } } };
            }
            return result;
        }

        /// <summary>
        /// Stores the three diagnostic switches as "1" or "0" strings in the per-user key, creating
        /// the key if needed; registry errors are ignored. ProcessProperties reads these switches
        /// at each negotiation.
        /// </summary>
        public static void SetTraceProperties(bool trace, bool timers, bool scrub)
        {
            try
            {
                Microsoft.Win32.RegistryKey sub2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Obnevio\Web Scan");
                if (sub2 != null)
                {
                    sub2.SetValue("Trace", trace ? "1" : "0");
                    sub2.SetValue("Timers", timers ? "1" : "0");
                    sub2.SetValue("Scrub", scrub ? "1" : "0");
                    sub2.Close();
                }
            }
            catch
            {
                // intentionally left blank because missing traces properties should not be a fatal error
            }
        }

        /// <summary>
        /// Overwrites the ref arguments only when the key exists; any stored value other than "0"
        /// counts as on. A value stored as a number rather than a string makes the cast throw, and
        /// the catch leaves the remaining arguments unchanged.
        /// </summary>
        public static void GetTraceProperties(ref bool trace, ref bool timers, ref bool scrub)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan"))
                {
                    if (key != null)
                    {
                        trace = !String.Equals((String)key.GetValue("Trace", "0"), "0");
                        timers = !String.Equals((String)key.GetValue("Timers", "0"), "0");
                        scrub = !String.Equals((String)key.GetValue("Scrub", "0"), "0");
                    }
                }
            }
            catch
            {
                // intentionally left blank because missing traces properties should not be a fatal error
            }
        }

        /// <summary>
        /// Returns true only when IgnoreCertificateValidity exists in the per-user key as a string
        /// other than "0". The static constructor calls this once, so a change takes effect on the
        /// next start.
        /// </summary>
        public static bool GetIgnoreCertificateValidationProperty()
        {
            bool doIgnoreVal = false;
            try
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan"))
                {
                    if (key != null)
                    {
                        doIgnoreVal = !String.Equals((String)key.GetValue("IgnoreCertificateValidity", "0"), "0");
                    }
                }
            }
            catch
            {
                // intentionally left blank because a missing property should not be a fatal error
            }
            return doIgnoreVal;
        }
        /// <summary>
        /// Prepares negotiation properties: adds the cached scan entry when there is one and maps
        /// the registry trace switches onto option flags. Timers and Scrub count only when Trace is
        /// on; for example, Trace "1" with Scrub "1" adds DiagnosticsMode and SensitiveTrace but
        /// not PerformanceMode.
        /// </summary>
        void ProcessProperties(ScanningNegotiationProperties properties)
        {
            // -1 means no scan entry is cached.
            if (WebManager.CachedEntry != -1)
            {
                properties.CachedScanEntry = WebManager.CachedEntry;
                properties.Options |= ScanningNegotiationFlags.CachedEntrySpecified;
            }

            // Check the registry for true to see if we should put the Web Services into diagnostic mode
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan");
                if (key != null)
                {
                    // start with diagnostic mode, if on then check for perf and scrub
                    if (String.Compare((String)key.GetValue("Trace", "0"), "0") != 0)
                    {
                        properties.Options |= ScanningNegotiationFlags.DiagnosticsMode;

                        // Performance tracking
                        if (String.Compare((String)key.GetValue("Timers", "0"), "0") != 0)
                        {
                            properties.Options |= ScanningNegotiationFlags.PerformanceMode;
                        }

                        // Scrubbing
                        if (String.Compare((String)key.GetValue("Scrub", "0"), "0") != 0)
                        {
                            properties.Options |= ScanningNegotiationFlags.SensitiveTrace;
                        }
                    }

                    key.Close();
                }
            }
            catch
            {
                // intentionally left blank because missing traces properties should not be a fatal error
            }
        }
        /// <summary>
        /// Reads the latency timeout in seconds. A per-user value of 0 or more wins. A missing or
        /// negative value in an existing per-user key sends the lookup to the machine key, where a
        /// missing value means 20 and a negative one means -1. For example, a missing per-user
        /// value with a machine value of 0 gives 0, which disables the latency check.
        /// </summary>
        public static int GetTimeout()
        {
            // The current field value is returned when the per-user key is absent, because the
            // machine key is read only after the per-user key reported a missing or negative
            // value.
            int retVal = webScanningTimeout;

            try
            {
                bool needsMachine = false;
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                if (key != null)
                {
                    // -20 only marks a missing value. A value that is not a DWORD makes the cast
                    // throw, and the catch returns whatever retVal holds.
                    int val = (int)key.GetValue("WebScanningTimeOut", (int)-20);
                    if (val >= 0)
                    {
                        retVal = val;
                    }
                    else
                    {
                        needsMachine = true;
                    }
                    key.Close();
                }
                if (needsMachine)
                {
                    // Runs only when the per-user key exists but held a missing or negative value.
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                    if (key != null)
                    {
                        int val = (int)key.GetValue("WebScanningTimeOut", (int)20);
                        if (val >= 0)
                        {
                            retVal = val;
                        }
                        else if (val < 0)
                        {
                            retVal = -1;
                        }
                        key.Close();
                    }
                }
            }
            catch
            {
                // intentionally left blank because missing timeout properties should not be a fatal error
            }

            return retVal;
        }

        /// <summary>
        /// Reads the buffer segment in kilobytes. A positive per-user value wins. Otherwise the
        /// machine key is read whenever it exists, even if the per-user key is absent, and a
        /// machine value of 0 or more is used, with 20 for a missing value. If neither key exists
        /// the default of 32 stays. For example, per-user 0 and machine 8 give 12, making the small
        /// tier 12,288 bytes.
        /// </summary>
        public static int GetBufferSize()
        {
            int retVal = DefaultBufferSizeSegment;
            try
            {
                bool needsMachine = true;
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options"))
                {
                    if (key != null)
                    {
                        int val = (int)key.GetValue("WebScanningBufferSize", (int)-20);
                        if (val > 0)
                        {
                            retVal = val;
                            needsMachine = false;
                        }
                    }
                }
                if (needsMachine)
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options"))
                    {
                        if (key != null)
                        {
                            int val = (int)key.GetValue("WebScanningBufferSize", (int)20);
                            if (val >= 0)
                            {
                                retVal = val;
                            }
                        }
                    }
                }
            }
            catch
            {
                // intentionally left blank because missing buffer properties should not be a fatal error
            }
            // Any value up to 12, including 0 or a negative, is raised to 12.
            if (retVal <= 0xC)
            {
                retVal = 0xC;
            }
            return retVal;
        }

        /// <summary>
        /// Stores the timeout in the per-user key when that key exists, and updates the static
        /// fields at once so the next operation uses it without a restart; 0 or less turns the
        /// latency dialog off. If opening or writing the key throws, the in-memory values stay
        /// unchanged.
        /// </summary>
        public static void SetTimeout(int timeout)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options", true);
                if (key != null)
                {
                    key.SetValue("WebScanningTimeOut", timeout);
                    key.Close();
                }
                performTimeoutCheck = timeout > 0;
                webScanningTimeout = timeout;
            }
            catch
            {
                // intentionally left blank because missing timeout properties should not be a fatal error
            }
        }
    }
}
