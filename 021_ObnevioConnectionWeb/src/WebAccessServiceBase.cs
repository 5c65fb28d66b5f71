using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Scanning.Logging;
using Obnevio.Connection.Web.Encryption;
using Obnevio.Connection.Web.Properties;
using Obnevio.Connection.Web.UI;
using Obnevio.Connection.Web.WebAccess;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using BaseProject = Obnevio.Project.BaseProject;

namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Contains the static base methods for the web access service.
    /// </summary>
    internal static class WebAccessServiceBase
    {
        private static List<string> backloggedMessages = new List<string>();
        private static object backloglock = new object();
        private static bool performTimeoutCheck = true;
        private static int webScanningTimeout = 30;
        private const int DefaultBufferSizeSegment = 128;
        private static int BufferSegmentSize = DefaultBufferSizeSegment;
        private const int KiloByte = 1024;

        /// <summary>
        /// Sets the maximum amount of times an operation can be attempted before the attempt operation is cancelled.
        /// </summary>
        /// <remarks>
        ///In certain cases, web service operations required to succeed can prompt for a login, then prompt for and
        /// change a user password, then set the user/password the second time around, then re-attempt the operation.
        /// All this sequence might take 3 attempts.</remarks>
        private const int MaxTotalAttemptsCount = 3;

        /// <summary>
        /// Indicates if a login request is pending.
        /// </summary>
        private static bool pendingLogin = false;

        //Static constructor to add some delegates to the application
        static WebAccessServiceBase()
        {
            // Trace messages that arrive before the main form exists are backlogged. This handler
            // flushes them once the form has loaded.
            BPManager.Application.MainFormLoaded += Application_MainFormLoaded;
            webScanningTimeout = GetTimeout();
            // A timeout of 0 or -1 from the registry disables the latency prompt completely.
            performTimeoutCheck = webScanningTimeout > 0;
            BufferSegmentSize = GetBufferSize();

            // Buffer sizes scale from the segment size in KB. With the default of 128, the sizes
            // are 64 KB, 128 KB, 256 KB, 512 KB and 1 MB, plus a fixed 2048-byte tier. Each tier
            // is allocated once per stream type and reused for every upload.
            SmallBufferSize = BufferSegmentSize * KiloByte;
            BPSImage = new byte[SmallBufferSize];
            BPSText = new byte[SmallBufferSize];
            BPSLocations = new byte[SmallBufferSize];

            MediumBufferSize = 2 * BufferSegmentSize * KiloByte;
            BPMImage = new byte[MediumBufferSize];
            BPMText = new byte[MediumBufferSize];
            BPMLocations = new byte[MediumBufferSize];

            LargeBufferSize = 4 * BufferSegmentSize * KiloByte;
            BPLImage = new byte[LargeBufferSize];
            BPLText = new byte[LargeBufferSize];
            BPLLocations = new byte[LargeBufferSize];

            XLargeBufferSize = 8 * BufferSegmentSize * KiloByte;
            BPXLImage = new byte[XLargeBufferSize];
            BPXLText = new byte[XLargeBufferSize];
            BPXLLocations = new byte[XLargeBufferSize];

            // With the minimum segment of 12 this tier is 6144 bytes, which still stays above
            // XXSmallBufferSize.
            XSmallBufferSize = BufferSegmentSize * KiloByte / 2;
            BPXSImage = new byte[XSmallBufferSize];
            BPXSText = new byte[XSmallBufferSize];
            BPXSLocations = new byte[XSmallBufferSize];

            XXSmallBufferSize = 2048;
            BPXXSImage = new byte[XXSmallBufferSize];
            BPXXSText = new byte[XXSmallBufferSize];
            BPXXSLocations = new byte[XXSmallBufferSize];

            // The callback is installed only when the registry value is set to something other
            // than "0". It replaces the process-wide ServicePointManager callback for every HTTPS
            // request.
            if (GetIgnoreCertificateValidationProperty())
            {
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidation;
            }
        }

        /// <summary>
        /// Creates a web access service based on the optimization for internet connections check for this client instance.
        /// </summary>
        /// <returns>Returns a WebAccessService.</returns>
        public static IWebAccessService Create()
        {
            IWebAccessService service = null;

            // The MTOM and Direct services both implement IWebAccessService, so which one is
            // chosen is fixed by the setting at creation time.
            if (Settings.Default.OptimizeForInternetConnections)
            {
                service = new WebAccessServiceMTOM();
            }
            else
            {
                service = new WebAccessServiceDirect();
            }

            // check for sso in the cookie jar, if found we need to inform the web service so that it
            // is not challenge by w.a. on a negotiate with old credentials
            var cc = CookieManager.GetCookieContainer();
            string ssoSite;
            bool useOnlyHeader;
            // The cookie jar is attached only when SSO is enabled. The cast assumes that both
            // service types derive from HttpWebClientProtocol.
            if (cc.Count > 0 && LoginManager.IsSSOEnabled(out ssoSite, out useOnlyHeader))
            {
                HttpWebClientProtocol handler = service as HttpWebClientProtocol;
                handler.CookieContainer = cc;
            }

            return service;
        }

        /// <summary>
        /// Frees the document entry that was corresponding with the given entry ID, so the document doesn't get overwrited.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="entryId">Entry ID of the document to be unprotected</param>
        public static void ClearScanDocument2(IWebAccessService service, int entryId)
        {
            ExecuteWebServiceOperation(service, "ClearScanDocument2", entryId);
        }

        /// <summary>
        /// Keep a session alive on WebAccess server.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        public static void KeepAlive(IWebAccessService service)
        {
            ExecuteWebServiceOperation(service, "KeepAlive");
        }

        /// <summary>
        /// Retrieves all tags
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <returns>an IEnumerable of TagProperties</returns>
        public static IEnumerable<TagProperties> RetrieveAllTags(IWebAccessService service)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveAllTags", WebManager.Repository);
            WebAccess.ScanningTag[] tags = ((result.Result as WebAccess.ScanningDataResultOfArrayOfScanningTag)).Result;
            List<TagProperties> list = new List<TagProperties>(tags.Length);
            foreach (WebAccess.ScanningTag tag in tags)
            {
                TagProperties tp = TagProperties.Create(tag.Id, tag.Name, tag.Description, tag.IsSecure, tag.DisplayName);
                list.Add(tp);
            }
            return list;
        }

        /// <summary>
        /// Retrieves all templates in the repository specified during the login process.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <returns>an IEnumerable of TemplateProperties with all the templates</returns>
        public static IEnumerable<TemplateProperties> RetrieveAllTemplates(IWebAccessService service)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveAllTemplates", WebManager.Repository);
            WebAccess.ScanningTemplate[] templates = ((result.Result as WebAccess.ScanningDataResultOfArrayOfScanningTemplate)).Result;
            List<TemplateProperties> list = new List<TemplateProperties>(templates.Length);
            foreach (WebAccess.ScanningTemplate t in templates)
            {
                list.Add(TemplateProperties.Create(t.Id, t.Name, t.DisplayName));
            }
            return list;
        }

        /// <summary>
        /// Retrieves all writeable volumes in the repository specified during the login process.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <returns>an IEnumerable of VolumeProperties witht the name and id</returns>
        public static IEnumerable<VolumeProperties> RetrieveWriteableVolumes(IWebAccessService service)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveWriteableVolumes", WebManager.Repository);
            WebAccess.ScanningDataResultOfArrayOfScanningVolume aov = ((result.Result as WebAccess.ScanningDataResultOfArrayOfScanningVolume));
            if (aov == null || aov.Result == null)
            {
                return new List<VolumeProperties>();
            }
            WebAccess.ScanningVolume[] volumes = aov.Result;
            List<VolumeProperties> list = new List<VolumeProperties>(volumes.Length);
            foreach (WebAccess.ScanningVolume t in volumes)
            {
                list.Add(VolumeProperties.Create(t.Id, t.Name));
            }
            return list;
        }

        /// <summary>
        /// Gets the TemplateProperties corresponding with a given template name.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="templateName">the template name</param>
        /// <returns>A TemplateProperties object if able to retrieve, or else null</returns>
        public static TemplateProperties GetTemplateByName(IWebAccessService service, string templateName)
        {
            // The same UpdateTemplate operation does both lookups. A name with id -1 looks up by
            // name, and an empty name with an id looks up by id.
            WebScanningResult result = ExecuteWebServiceOperation(service, "UpdateTemplate", WebManager.Repository, templateName, -1);
            return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningTemplate).Result);
        }

        /// <summary>
        /// Gets the TemplateProperties corresponding with a given template id.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="id">the template id</param>
        /// <returns>A TemplateProperties object if able to retrieve, or else null</returns>
        public static TemplateProperties GetTemplateById(IWebAccessService service, int id)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "UpdateTemplate", WebManager.Repository, string.Empty, id);
            return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningTemplate).Result);
        }

        /// <summary>
        /// Retrieves a volume by a given name.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="name">the volume name</param>
        /// <returns>VolumeProperties object if able to retrieve, or null</returns>
        public static VolumeProperties GetVolumeByName(IWebAccessService service, string name)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "UpdateVolume", WebManager.Repository, name, -1);
            return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningVolume).Result);
        }

        /// <summary>
        /// Retrieves a volume by a given id.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="id">the volume id</param>
        /// <returns>VolumeProperties object if able to retrieve, or null</returns>
        public static VolumeProperties GetVolumeById(IWebAccessService service, int id)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "UpdateVolume", WebManager.Repository, string.Empty, id);
            return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningVolume).Result);
        }

        /// <summary>
        /// Gets the repository date time info.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <returns>ScanningDateTimeInfo object containing the repository date time info</returns>
        public static WebAccess.ScanningDateTimeInfo GetDateTimeInfo(IWebAccessService service)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "GetDateTimeInfo", WebManager.Repository);
            return (result.Result as ScanningDataResultOfScanningDateTimeInfo).Result;
        }

        /// <summary>
        /// Gets the gxp document manifest
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <returns>a byte[] containing the manifest information</returns>
        public static byte[] GetDocumentManifest(IWebAccessService service)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "GetDocumentManifest", WebManager.Repository);
            var html64 = (result.Result as ScanningDataResultOfString).Result;
            return Convert.FromBase64String(html64);
        }

        /// <summary>
        /// Signs a document, making it electronic
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="properties">Electronic Docuemnt Signature Properties</param>
        public static void SignDocument(IWebAccessService service, WebAccess.ScanningSignatureProperties properties)
        {
            ExecuteWebServiceOperation(service, "SignDocument", WebManager.Repository, properties);
        }

        /// <summary>
        /// Retrieves the trustee attributes specified in the filter for the trustee with the provided name.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="trusteeName">name of the trustee</param>
        /// <param name="filter">names of the attributes to filter through</param>
        /// <returns>A dictionary of the attributes and their corresponding values</returns>
        public static Dictionary<string, string> RetrieveTrusteeAttributes(IWebAccessService service, string trusteeName, string[] filter)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            try
            {
                // This call is not required and any failure is shown to the user and swallowed. An
                // empty dictionary therefore means either no attributes or an error.
                WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveTrusteeAttributes", false, WebManager.Repository, trusteeName, filter);
                WebAccess.ScanningTrusteeAttribute[] attributes = ((result.Result as WebAccess.ScanningDataResultOfArrayOfScanningTrusteeAttribute)).Result;
                foreach (WebAccess.ScanningTrusteeAttribute attribute in attributes)
                {
                    dict[attribute.Name] = attribute.Value;
                }
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e, true);
            }          
            return dict;
        }

        /// <summary>
        /// Retrieves the trustee groups for the trustee with the given name
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="trusteeName">name of the trustee</param>
        /// <returns>List of strings of group names</returns>
        public static List<string> RetrieveTrusteeGroups(IWebAccessService service, string trusteeName)
        {
            try
            {
                WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveTrusteeGroups", false, WebManager.Repository, trusteeName);
                var dataResult = (result.Result as ScanningDataResultOfListOfString);
                return new List<string>(dataResult.Result);
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage(e);
            }
            
            return new List<string>();
        }

        /// <summary>
        /// Updates the attribute values of the trustee.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="trusteeName">name of the trustee</param>
        /// <param name="attributes">dictionary of updated attributes</param>
        public static void UpdateTrusteeAttributes(IWebAccessService service, string trusteeName, Dictionary<string, string> attributes)
        {
            ExecuteWebServiceOperation(service, "UpdateTrusteeAttributes", WebManager.Repository, trusteeName, WebScanConvert.Convert(attributes));
        }

        /// <summary>
        /// Sets the fields specified in the flags supplied to be changed to the values given by the entry argument.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="entry">The entry</param>
        /// <param name="flags">the flags</param>
        /// <returns>An updated version of the entry</returns>
        public static EntryProperties UpdateEntry(IWebAccessService service, EntryProperties entry, UpdateEntryFlags flags)
        {
            WebAccess.ScanningEntryUpdateOptions options = WebAccess.ScanningEntryUpdateOptions.Default;

            // Default maps to All. Otherwise each flag requests its matching option.
            if ((int)flags == (int)UpdateEntryFlags.Default)
            {
                options = WebAccess.ScanningEntryUpdateOptions.All;
            }
            else
            {
                if ((flags & UpdateEntryFlags.Fields) == UpdateEntryFlags.Fields)
                {
                    options |= WebAccess.ScanningEntryUpdateOptions.Fields;
                }
                if ((flags & UpdateEntryFlags.PageCount) == UpdateEntryFlags.PageCount)
                {
                    options |= WebAccess.ScanningEntryUpdateOptions.PageCount;
                }
                if ((flags & UpdateEntryFlags.Tags) == UpdateEntryFlags.Tags)
                {
                    options |= WebAccess.ScanningEntryUpdateOptions.Tags;
                }
                if ((flags & UpdateEntryFlags.Template) == UpdateEntryFlags.Template)
                {
                    options |= WebAccess.ScanningEntryUpdateOptions.Template;
                }
                if ((flags & UpdateEntryFlags.Volume) == UpdateEntryFlags.Volume)
                {
                    options |= WebAccess.ScanningEntryUpdateOptions.Volume;
                }
            }

            // An id of -1 means the entry is unsaved, so the path is used instead. If neither is
            // available, the entry is returned unchanged without calling the server.
            if (entry.Id != -1)
            {
                WebScanningResult result =
                    ExecuteWebServiceOperation(service, "UpdateEntryById", WebManager.Repository, entry.Id, options);
                return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningEntry).Result);
            }
            else if (!string.IsNullOrEmpty(entry.Path))
            {
                WebScanningResult result =
                    ExecuteWebServiceOperation(service, "UpdateEntryByPath", WebManager.Repository, entry.Path, options);
                return WebScanConvert.Convert((result.Result as WebAccess.ScanningDataResultOfScanningEntry).Result);
            }
            return entry;
        }

        /// <summary>
        /// Creates document on the specified volume, also updates WebAccess with the new document
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="document">The document being created</param>
        /// <param name="folder">the folder for the document</param>
        public static void CreateDocument(IWebAccessService service, DocumentProperties document, FolderProperties folder)
        {
            WebAccess.ScanningEntry entry = WebScanConvert.Convert(document);
            entry.Parent = WebScanConvert.Convert(folder);
            entry.Volume = WebScanConvert.Convert(document.Volume);

            WebScanningResult result = ExecuteWebServiceOperation(service, "CreateDocument", WebManager.Repository, entry, WebAccess.ScanningCreateDocumentOptions.AutoRename);
            WebAccess.ScanningCreateDocumentResults r = (result.Result as WebAccess.ScanningCreateDocumentResults);

            // Cancellation is checked after the cast so that a cancelled create never updates the
            // document model.
            if (result.Cancelled)
            {
                throw new UserCancelledException();
            }

            // update document model based on result info 
            if (r != null && r.ResultEntry != null)
            {
                WebManager.CachedEntry = r.ResultEntry.Id;
                document.Id = r.ResultEntry.Id;
                document.Name = r.ResultEntry.Name;
                document.Path = r.ResultEntry.Path;

                folder.Id = r.ResultEntry.Parent.Id;
                // The folder name is rebuilt from the parent's path and name. For example, a path
                // of "\A" and a name of "B" gives "\A\B".
                folder.Name = r.ResultEntry.Parent.Path;
                if (!folder.Name.EndsWith("\\"))
                {
                    folder.Name += "\\";
                }
                folder.Name += r.ResultEntry.Parent.Name;
                folder.Path = folder.Name;
            }
        }

        /// <summary>
        /// Updates the fields, template, and tags of the created document. Either updating the created/overwritten document
        /// 
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="document">Document to update</param>
        /// <param name="isExistingDocument">Defines if we are updating a newly created doc or a pre-existing. If we are updating a 
        ///     pre-existing, the ScanningEntryId optinon will be set on update call</param>
        public static void UpdateDocumentMetadata(IWebAccessService service, DocumentProperties document, bool isExistingDocument)
        {
            WebAccess.ScanningUpdateMetadataOptions updateOptions = WebAccess.ScanningUpdateMetadataOptions.None;
            WebAccess.ScanningEntry entry = WebScanConvert.Convert(document);

            if (isExistingDocument)
            {
                updateOptions |= WebAccess.ScanningUpdateMetadataOptions.ExistingDocument; //Will update existing document specified in ScanningEntryId
            }
            if (document.FieldValues != null && document.FieldValues.FieldCount > 0)
            {
                entry.Fields = WebScanConvert.Convert(document.FieldValues);
                updateOptions |= WebAccess.ScanningUpdateMetadataOptions.Fields;
            }
            if (document.Template != null)
            {
                entry.Template = WebScanConvert.Convert(document.Template);
                updateOptions |= WebAccess.ScanningUpdateMetadataOptions.Template;
            }
            if (document.TagValues != null)
            {
                entry.Tags = WebScanConvert.Convert(document.TagValues);
                updateOptions |= WebAccess.ScanningUpdateMetadataOptions.Tags;
            }

            ExecuteWebServiceOperation(service, "UpdateDocumentMetadata", WebManager.Repository, entry, updateOptions);
        }

        /// <summary>
        /// Retrieves the form field list values for the given template field.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="templateId">The template Id</param>
        /// <param name="fieldId">Field Id</param>
        /// <param name="isParentFieldId">Is the field the parent field, or child field</param>
        /// <param name="fieldData">Field Data</param>
        /// <returns>The resulting FieldValueStore, updated with the web accesss resulting data</returns>
        public static FieldValueStore GetFormFieldList(IWebAccessService service, int templateId, int fieldId, bool isParentFieldId, FieldValueStore fieldData)
        {
            // The array is sized from FieldCount, so enumeration must yield exactly that many
            // entries.
            WebAccess.ScanningFieldValue[] svfs = new WebAccess.ScanningFieldValue[fieldData.FieldCount];
            int i = 0;
            foreach (KeyValuePair<string, Object[]> kv in fieldData)
            {
                WebAccess.ScanningFieldValue svf = new WebAccess.ScanningFieldValue();
                svf.FieldName = kv.Key;
                svf.FieldValue = (kv.Value as object[]);
                svfs[i++] = svf;
            }

            WebAccess.ScanningDataResultOfListOfScanningFieldValue results = 
                (ExecuteWebServiceOperation(service, "GetQueryResult", WebManager.Repository, templateId, fieldId, isParentFieldId, svfs).Result 
                as WebAccess.ScanningDataResultOfListOfScanningFieldValue);

            FieldValueStore fvs = new FieldValueStore();
            foreach (WebAccess.ScanningFieldValue r in results.Result)
            {
                fvs[r.FieldName] = r.FieldValue;
            }

            return fvs;
        }

        /// <summary>
        /// Imports and processes a single page to the Entry.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="document">document to which we add the page</param>
        /// <param name="pageNumber">page number of the processed page</param>
        /// <param name="lfPage">The processed page</param>
        /// <returns>A ScanningImportPageResult</returns>
        public static WebAccess.ScanningImportPageResult ImportPage(IWebAccessService service, DocumentProperties document, int pageNumber, LfPage lfPage)
        {
            WebScanConvert.Convert(document);

            WebAccess.ScanningImportPageResult importResult = null;

            // A negative document page number is treated as 0. For example, a document page of 3
            // with pageNumber 2 gives page index 5.
            int pageIndex = Math.Max(document.PageNumber, 0) + pageNumber;

            bool done;

            WebAccess.ScanningFileImportData imageData = null;
            WebAccess.ScanningFileImportData textData = null;
            WebAccess.ScanningFileImportData locData = null;

            FileStream imageFS = null;
            FileStream textFS = null;
            FileStream locFS = null;
            try
            {
                // The buffers are shared static arrays, so only one page import may use them at a
                // time.
                lock (bufferLock)
                {
                    long imageDataRemaining = 0, textDataRemaining = 0, locDataRemaining = 0;

                    // Locations is just raw file since it's already xml.
                    if (!string.IsNullOrEmpty(lfPage.LocationsPath))
                    {
                        locData = new WebAccess.ScanningFileImportData();
                        locData.Data = LocBuffer;
                        locData.MoreData = true;
                        // FileShare.Delete and ReadWrite let other processes keep writing to or
                        // deleting the scan files while they are being read.
                        locFS = new FileStream(lfPage.LocationsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        locDataRemaining = locFS.Length;
                    }

                    if (!string.IsNullOrEmpty(lfPage.TextPath))
                    {
                        textData = new WebAccess.ScanningFileImportData();
                        textData.Data = TextBuffer;
                        textData.MoreData = true;
                        textFS = new FileStream(lfPage.TextPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        textDataRemaining = textFS.Length;
                    }

                    if (!string.IsNullOrEmpty(lfPage.ImagePath))
                    {
                        imageData = new WebAccess.ScanningFileImportData();
                        imageData.MoreData = true;
                        imageFS = new FileStream(lfPage.ImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        imageDataRemaining = imageFS.Length;
                    }

                    do
                    {
                        // Buffers are re-chosen before every chunk based on the bytes still
                        // remaining, so the chunk size shrinks as each file nears its end.
                        SetupBuffers(imageDataRemaining, textDataRemaining, locDataRemaining);

                        int sendCallCount = 2;
                        int bytesRead = 0;
                        done = true;

                        if (locData != null)
                        {
                            if (locData.MoreData)
                            {
                                locData.Data = LocBuffer;
                                bytesRead = locFS.Read(locData.Data, 0, locData.Data.Length);
                                // A short read marks the last chunk. A file whose length is an
                                // exact multiple of the buffer size needs one extra call that
                                // sends 0 bytes with MoreData false.
                                locData.MoreData = bytesRead == locData.Data.Length;
                                locData.Length = bytesRead;
                                locDataRemaining -= bytesRead;
                                if (locData.MoreData)
                                {
                                    done = false;
                                }
                            }
                            else
                            {
                                // A stream that is already finished is still sent, with null data,
                                // so the server sees all three descriptors on every call.
                                locData.Data = null;
                                locData.Length = 0;
                            }
                        }

                        if (bytesRead > 0)
                        {
                            sendCallCount--;
                        }

                        bytesRead = 0;

                        if (textData != null)
                        {
                            if (textData.MoreData)
                            {
                                textData.Data = TextBuffer;
                                bytesRead = textFS.Read(textData.Data, 0, textData.Data.Length);
                                textData.MoreData = bytesRead == textData.Data.Length;
                                textData.Length = bytesRead;
                                textDataRemaining -= bytesRead;
                                if (textData.MoreData)
                                {
                                    done = false;
                                }
                            }
                            else
                            {
                                textData.Data = null;
                                textData.Length = 0;
                            }
                        }

                        if (bytesRead > 0)
                        {
                            sendCallCount--;
                        }

                        bytesRead = 0;

                        if (imageData != null)
                        {
                            if (imageData.MoreData)
                            {
                                imageData.Data = ImageBuffer;
                                bytesRead = imageFS.Read(imageData.Data, 0, imageData.Data.Length);
                                imageData.MoreData = bytesRead == imageData.Data.Length;
                                imageData.Length = bytesRead;
                                imageDataRemaining -= bytesRead;
                                if (imageData.MoreData)
                                {
                                    done = false;
                                }
                            }
                            else
                            {
                                imageData.Data = null;
                                imageData.Length = 0;
                            }
                        }

                        // The first call opens the upload and returns one token per stream. Later
                        // chunks must carry those tokens so they are appended to the same file.
                        bool fistWrite = importResult == null;
                        importResult = (ExecuteWebServiceOperation(service, "ImportPage", WebManager.Repository, pageIndex, imageData, textData, locData).Result as WebAccess.ScanningImportPageResult);

                        if (fistWrite)
                        {
                            if (imageData != null)
                            {
                                imageData.Token = importResult.ImageToken;
                            }
                            if (textData != null)
                            {
                                textData.Token = importResult.TextToken;
                            }
                            if (locData != null)
                            {
                                locData.Token = importResult.LocationToken;
                            }
                        }

                    } while (!done);
                }
            }
            finally
            {
                if (imageFS != null)
                {
                    imageFS.Dispose();
                }
                if (textFS != null)
                {
                    textFS.Dispose();
                }
                if (locFS != null)
                {
                    locFS.Dispose();
                }
            }

            return importResult;
        }

        /// <summary>
        /// Informs the web access server that all operations are done and cleans up.
        /// Used for file system only
        /// </summary>
        /// <param name="service">WebAccess service</param>
        public static void Logout(IWebAccessService service)
        {
            // on logout we remove the cached entry
            WebManager.CachedEntry = -1;
            // Logout is not required, so a failure here does not prompt the user to retry.
            ExecuteWebServiceOperation(service, "Logout", false, WebManager.Repository);
        }

        /// <summary>
        /// Gets the full system path of the selected entry ID 
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="selectedEntryId">Entry ID which the system path will be taken from</param>
        /// <returns>Full system path of Entry ID No.</returns>
        public static string GetEntryPath(IWebAccessService service, int selectedEntryId)
        {
            // short cuts for base case?
            if (selectedEntryId == 1)
            {
                return "\\";
            }

            // for all other cases lets let the repository work out the navigation and path correctness.
            WebScanningResult result = ExecuteWebServiceOperation(service, "UpdateEntryById", WebManager.Repository, selectedEntryId, WebAccess.ScanningEntryUpdateOptions.Default);
            WebAccess.ScanningEntry entry = (result.Result as WebAccess.ScanningDataResultOfScanningEntry).Result;
            return entry.Path + entry.Name + "\\";
        }

        /// <summary>
        /// Gets a list of entries in a given folder (if the folder is not given, the root folder is used).
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="entryId">String which represents the entry ID to be read</param>
        /// <returns>ScanningEntryListingResult which contains a list of entries (subfolders and docs)</returns>
        public static WebAccess.ScanningEntryListingResult RetrieveEntryListing(IWebAccessService service, int entryId)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveEntryListing", WebManager.Repository, entryId);
            return result.Result as WebAccess.ScanningEntryListingResult;
        }

        /// <summary>
        /// Negotiates with webaccess server for session info.
        /// </summary>
        /// <param name="properties">negotiation properties</param>
        /// <returns>negotiation results</returns>
        public static WebAccess.ScanningNegotiationResult Negotiate(IWebAccessService service, WebAccess.ScanningNegotiationProperties properties)
        {
            ProcessProperties(properties);
            WebScanningResult result = ExecuteWebServiceOperation(service, "Negotiate", WebManager.Repository, properties);
            return result.Result as WebAccess.ScanningNegotiationResult;
        }

        /// <summary>
        /// Releases the lock on the document entry: this allows the document to get overwritten on the WebAccess server.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        public static void ReleaseLock(IWebAccessService service)
        {
            setScanDocument = -1;
            // This passes false as the required flag and sends no repository argument.
            ExecuteWebServiceOperation(service, "ClearScanDocument", false);
        }

        /// <summary>
        /// Locks the document entry on the WebAccess server so that the document won't get overwritten
        /// while this client has it open.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="entryId">the entry ID of the document in question</param>
        public static void SetScanDocument(IWebAccessService service, int entryId)
        {
            setScanDocument = entryId;
            WebManager.CachedEntry = entryId;
            ExecuteWebServiceOperation(service, "SetScanDocument", WebManager.Repository, entryId);
        }
        
        /// <summary>
        /// Logs into sso, w.a. site, then repository.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="profile">connection profile</param>
        /// <returns>an empty string, unless the user is logging in via token, in which case it returns the user full name</returns>
        public static string Login(IWebAccessService service, ConnectionProfile profile)
        {
            // Login shows dialogs, so it is marshalled onto the UI thread when the caller is on a
            // worker thread.
            if (BPManager.Instance.MainForm != null && BPManager.Instance.MainForm.InvokeRequired)
            {
                return (string)BPManager.Instance.MainForm.Invoke(new Func<IWebAccessService, ConnectionProfile, string>((IWebAccessService svc, ConnectionProfile prof) =>
                {
                    return LoginInternal(svc, prof);
                }), service, profile);
            }
            return LoginInternal(service, profile);
        }

        /// <summary>
        /// Perfoms the actual login process for WebAccess.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="profile">connection profile</param>
        /// <returns>an empty string, unless the user is logging in via token, in which case it returns the user full name</returns>
        private static string LoginInternal(IWebAccessService service, ConnectionProfile profile)
        {
            string ssoSite;
            bool useOnlyHeader;
            if (LoginManager.IsSSOEnabled(out ssoSite, out useOnlyHeader))
            {
                bool doLogin = false;
                if (!useOnlyHeader)
                {
                    doLogin = true;
                }
                else
                {
                    var handler = service as HttpWebClientProtocol;
                    if (handler != null)
                    {
                        doLogin = true;
                        handler.CookieContainer.Add(CookieManager.GetCookies(service.Url, profile.Repository));
                    }
                }

                if (doLogin)
                {
                    // If a login is already pending, no second SSO login is started.
                    if (pendingLogin)
                    {
                        return String.Empty;
                    }

                    // SSO login clears the stored credentials and sharing key first, so the old
                    // credentials are not replayed on negotiate.
                    WebManager.UseDefaultCredentials = false;
                    WebManager.SharingKey = String.Empty;
                    profile.User = String.Empty;
                    profile.Password = String.Empty;
                    return DoLogin(profile, service, ssoSite);
                }
            }
            else
            {
                return DoLogin(profile, service, null);
            }
            return String.Empty;
        }

        /// <summary>
        /// Peforms the login process for webaccess.
        /// </summary>
        /// <param name="profile">connection profile</param>
        /// <param name="service">WebAccess service</param>
        /// <param name="ssoSite">The single sign on site</param>
        /// <returns>an empty string, unless the user is logging in via token, in which case it returns the user full name</returns>
        private static string DoLogin(ConnectionProfile profile, IWebAccessService service, string ssoSite = null)
        {
            if (!string.IsNullOrEmpty(ssoSite))
            {
                using (EmbeddedLoginDialog sso =  new EmbeddedLoginDialog(ssoSite, service.Url, profile.Repository))
                {
                    sso.Icon = Resources.LFScanning;
                    sso.TopMost = true;
                    if (sso.ShowDialog() == DialogResult.OK)
                    {
                        var handler = service as HttpWebClientProtocol;
                        if (handler != null)
                        {
                            UpdateCookieContainer(handler);
                        }
                    }
                }
            }
            else
            {
                using (WebScanningLogin login = new WebScanningLogin ())
                {
                    login.Repository = profile.Repository;
                    var wa = new Uri(service.Url);
                    login.WebUrl = wa.Host;
                    login.User = profile.WindowsAuthentication ? string.Empty : profile.User;
                    login.StartPosition = FormStartPosition.CenterScreen;
                    login.TopMost = true;
                    login.ShowInTaskbar = true;
                    login.Icon = Resources.LFScanning;

                    DialogResult response = DialogResult.OK;
                    do
                    {
                        response = login.ShowDialog(BPManager.Instance.MainForm);
                        if (response == DialogResult.OK)
                        {
                            profile.User = login.User;
                            if (!string.IsNullOrEmpty(WebManager.AuthenticationKey))
                            {
                                string waVersion = WebManager.ScanningNegotiationResult == null ? String.Empty : WebManager.ScanningNegotiationResult.WebAccessVersion;
                                Version WebAccessVersion = string.IsNullOrEmpty(waVersion) ? new System.Version("9.0.0.0") : new Version(waVersion);
                                profile.Password = RSAEncryptHelper.RsaEncrypt(login.Password, WebManager.AuthenticationKey, WebAccessVersion.Major >= 12 ? true : false);
                            }
                            else
                            {
                                profile.Password = login.Password;
                            }
                            profile.WindowsAuthentication = string.IsNullOrEmpty(login.User);

                            
                            WebScanningResult loginResult = Login(service, profile.ToConnectionInfo(WebManager.ConnectionInformation.Profile.ApplicationName));

                            if (loginResult.Error != null)
                            {
                                BaseProject.ShowErrorMessage(loginResult.Error);
                                // A failed login shows the error and reopens the dialog.
                                response = DialogResult.No;
                                continue;
                            }
                            else
                            {
                                WebManager.User = (loginResult.Result as ScanningDataResultOfString).Result;
                                return WebManager.User;
                            }
                        }
                        // Cancelling the dialog asks whether to quit. Yes exits the application;
                        // No returns to the login dialog.
                        response = BPManager.ShowMessageBox(Resources.LoginRequired, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (response == DialogResult.Yes)
                        {
                            break;
                        }
                    } while (response == DialogResult.No);

                    if (response == DialogResult.Yes)
                    {
                        Obnevio.Project.Command exit = BPManager.CommandManager["File.Exit"];

                        if (exit != null)
                        {
                            exit.Click(null);
                        }

                        Application.Exit();

                        // The "silent" flag marks this cancellation as one that callers should not
                        // report.
                        throw new UserCancelledException() { Data = { {"silent", true} } };
                    }
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Performs login for WebAccess after a system has been negotiated
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="connectionInfo">connection info containing user login information</param>
        /// <returns>login result web object</returns>
        public static WebScanningResult Login(IWebAccessService service, ConnectionInfo connectionInfo)
        {
            WebScanningResult result = null;
            if (connectionInfo.WindowsAuthentication)
            {
                // Windows authentication sends an empty user and password so the server uses the
                // caller's identity.
                result = ExecuteWebServiceOperation(service, "Login", connectionInfo.Repository, string.Empty, string.Empty);
            }
            else
            {
                string password = connectionInfo.WebDecrypt(new Guid("{00000000-0000-0000-0000-000000000000}"));
                result = ExecuteWebServiceOperation(service, "Login", connectionInfo.Repository, connectionInfo.User, password);
            }
            if (result.Cancelled)
            {
                throw new UserCancelledException() { Data = { { "silent", true } } };
            }
            return result;
        }

        /// <summary>
        /// Retrieves the full template including all of it's fields with their field security levels.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="templateProperties">The template to grab values from</param>
        /// <returns>a TemplateProperties object containing data from repository-specific field names, readability/modification
        /// rights (for current user) and whether the field is required or not</returns>
        public static TemplateProperties RetrieveFullTemplate(IWebAccessService service, TemplateProperties templateProperties)
        {
            WebScanningResult result = ExecuteWebServiceOperation(service, "RetrieveFullTemplate", WebManager.Repository, templateProperties.Name);
            WebAccess.ScanningTemplate webTemplate = (result.Result as ScanningDataResultOfScanningTemplate).Result;
            var templateProps = new TemplateProperties();
            // An id of -1 from the server means the template was not found. An empty
            // TemplateProperties is returned in that case.
            if (webTemplate.Id == -1)
            {
                return templateProps;
            }

            templateProps.Name = webTemplate.Name;
            templateProps.Id = webTemplate.Id;
            templateProps.DisplayName = webTemplate.DisplayName ?? webTemplate.Name;

            if (webTemplate.Fields == null)
            {
                return templateProps;
            }

            foreach (WebAccess.ScanningField field in webTemplate.Fields)
            {
                var newField = new FieldProperties();
                newField.Name = field.Name;
                newField.DisplayName = string.IsNullOrEmpty(field.DisplayName) ? field.Name : field.DisplayName;
                newField.Id = field.Id;
                newField.DefaultValue = field.DefaultValue;
                CheckDefaultValueForOldTokenFormat(newField);
                newField.Type = WebScanConvert.Convert(field.FieldType);
                newField.Size = field.Size;
                newField.Regex = field.Regex;
                newField.RegexError = field.RegexError;
                newField.IsMultiValued = field.IsMultivalued;
                newField.IsRequired = field.IsRequired;
                newField.IsFormField = field.IsFormField;
                newField.IsParentFormField = field.IsParentFormField;
                newField.IsRestricted = field.IsRestricted;
                // Group membership is only kept for multivalued fields. Other fields get group 0
                // and no name.
                newField.GroupId = field.IsMultivalued ? field.GroupId : 0;
                newField.GroupName = field.IsMultivalued ? field.GroupName : string.Empty;
                newField.FieldSecurity = WebScanConvert.Convert(field.Security);
                if (field.Values != null)
                {
                    newField.ListValues = field.Values;
                }
                templateProps.Fields.Add(newField);
            }

            return templateProps;
        }

        /// <summary>
        /// Executes a webservice operation. Has required set to true by default.
        /// </summary>
        /// <param name="service">WebAccess service</param>
        /// <param name="method">id of the operation or function being called</param>
        /// <param name="args">the input arguments that correspond to the chosen operation</param>
        /// <returns>A WebScanningResult object which containts returned information about the results of the web service operation</returns>
        public static WebScanningResult ExecuteWebServiceOperation(IWebAccessService service, string method, params object[] args)
        {
            return ExecuteWebServiceOperation(service, method, true, args);
        }

        public static WebScanningResult ExecuteWebServiceOperation(IWebAccessService service, string method, bool requiredOperation, params object[] args)
        {

            bool retry = false;
            WebScanningResult result = null;
            bool complete = false;

            SendOrPostCallback callback = delegate(object arg)
            {
                try
                {
                    var invokeResults = (arg as InvokeCompletedEventArgs);
                    result = new WebScanningResult(invokeResults.Results, invokeResults.Error, invokeResults.Cancelled, invokeResults.UserState);
                    complete = true;
                }
                catch
                {
                    result = new WebScanningResult(new object[] { }, null, false, null);
                    complete = true;
                }

                return;
            };

            ScanningLogger.Current.Debug("Execute: " + method);

            int attemptCount = 0;
            var started = DateTime.Now;
            try
            {
                do
                {
                    complete = false;
                    retry = false;
                    result = null;
                    attemptCount++;
                    // attemptCount is incremented before this check. With MaxTotalAttemptsCount =
                    // 3, a fourth pass through the loop stops here and returns a cancelled result
                    // instead of invoking the service again.
                    if (attemptCount > MaxTotalAttemptsCount)
                    {
                        string cancellationMessage = string.Format("Cancelling retry logic: retryCount = {0} > MaxTotalAttemptsCount = {1}", attemptCount, MaxTotalAttemptsCount);
                        ScanningLogger.Current.Debug(cancellationMessage);
                        result = new WebScanningResult(new object[] { }, null, true, null);
                        break;
                    }

                    try
                    {
                        DateTime start = DateTime.Now;
                        // Each attempt starts the call asynchronously and then polls every 25 ms,
                        // pumping the message loop so the UI stays responsive while it waits. The
                        // callback sets result and complete, and the loop only ends when complete
                        // is true or the user cancels at the latency prompt.
                        service.InvokeAsync(method, args, callback, null);
                        do
                        {
                            Thread.Sleep(25);
                            Application.DoEvents();
                            var span = DateTime.Now - start;
                            // The timeout only triggers a prompt; it does not abort the call.
                            // Answering Yes restarts the clock, so the prompt comes back every
                            // webScanningTimeout seconds. A timeout of 0 or less turns the check
                            // off and the wait becomes unbounded.
                            if (performTimeoutCheck && span.TotalSeconds >= webScanningTimeout)
                            {
                                if (ShowLatencyDialog(method, span.TotalSeconds) == DialogResult.No)
                                {
                                    service.CancelAsync(null);
                                    // A cancelled result breaks out of the polling loop with
                                    // complete still false. The late callback can still overwrite
                                    // result afterwards, because both lambdas share the captured
                                    // variable.
                                    result = new WebScanningResult(new object[] { }, null, true, null);        //We want to cancel all operations and move forward with our UI
                                    break;
                                }
                                start = DateTime.Now;
                            }
                        } while (!complete);

                        // Any transport or SOAP error is rethrown here so the WebException
                        // handlers below deal with it. Application-level failures come back inside
                        // the ScanningResult and are handled by the flag checks instead.
                        if (result.Error != null)
                        {
                            // exceptions go direct to jail, no retries are valid here.
                            throw result.Error;
                        }

                        ScanningResult swr = null;

                        try // just in case a call returns a string or some other unexpected result that cannot be converted to ScanningResult
                        {
                            swr = (result.Result as ScanningResult);
                        }
                        catch
                        {
                        }

                        if (swr != null && !string.IsNullOrEmpty(swr.Trace))
                        {
                            LogTrace(swr.Trace);
                        }

                        // An AccessDenied_User flag is turned into a LoginRequired failure
                        // carrying error code 100. The exception is Negotiate, which keeps its
                        // Success value and only gains the LoginRequired flag, so the negotiation
                        // caller can still read its result.
                        if (swr != null && (swr.Flags & ScanningResultFlags.AccessDenied_User) == ScanningResultFlags.AccessDenied_User)
                        {
                            if (method != "Negotiate")
                            {
                                swr.Success = false;
                                swr.Errors = new ScanningError[] {
                                    new WebAccess.ScanningError(){ErrorCode = 100, Message = Errors.AccessDeniedUser}
                                };
                            }
                            swr.Flags |= ScanningResultFlags.LoginRequired;
                        }

                        // A result that is null, not a ScanningResult, or cancelled falls through
                        // without setting retry. The loop then ends and result is returned as it
                        // stands.
                        if (swr == null || result.Cancelled)
                        {
                            if (attemptCount > MaxTotalAttemptsCount)
                            {
                                return result;
                            }
                        }
                        else if (swr.Success)
                        {
                            // we are good no retry here thanks
                            return result;
                        }
                        else if ((swr.Flags & ScanningResultFlags.LoginRequired) == ScanningResultFlags.LoginRequired)
                        {
                            if (swr.Errors != null && swr.Errors.Length > 0)
                            {
                                Exception e = WebScanConvert.Convert(swr.Errors);
                                if (e != null && !String.IsNullOrEmpty(e.Message) && method == "Login")
                                {
                                    BPManager.ShowErrorBox(e.Message);
                                }
                                else
                                {
                                    BaseProject.ShowErrorMessage(e);
                                }
                            }

                            WebManager.ConnectionInformation.Profile.User = WebManager.User;

                            // For a failed Login the operation is not retried through the loop.
                            // service.Login is called directly, and an empty user name is reported
                            // back as a cancelled result.
                            if (method == "Login")
                            {
                                WebAccess.ScanningDataResultOfString loginResult = new ScanningDataResultOfString();
                                loginResult.Result = service.Login(WebManager.ConnectionInformation.Profile);
                                loginResult.Success = !string.IsNullOrEmpty(loginResult.Result);
                                return new WebScanningResult(new object[] { loginResult }, null, !loginResult.Success, null);
                            }
                            WebAccess.ScanningNegotiationProperties negotiationProperties = new WebAccess.ScanningNegotiationProperties();
                            negotiationProperties.Challenge = string.Empty;
                            negotiationProperties.SharingKey = WebManager.SharingKey;
                            negotiationProperties.User = WebManager.User;
                            negotiationProperties.Options = ScanningNegotiationFlags.ReconnectionAttempt;
                            ProcessProperties(negotiationProperties);
                            // Reconnection negotiates with the cached entry and the trace flags
                            // through ProcessProperties. If the server still requires a login, the
                            // new authentication key, when given, must be stored before
                            // service.Login so the password can be encrypted with it.
                            WebAccess.ScanningNegotiationResult negotiationResult = service.Negotiate(negotiationProperties);
                            if (!negotiationResult.Success || (negotiationResult.Results & ScanningNegotiationResults.LoginRequired) == ScanningNegotiationResults.LoginRequired)
                            {
                                if ((negotiationResult.Results & ScanningNegotiationResults.AuthenticationKeyGiven) == ScanningNegotiationResults.AuthenticationKeyGiven)
                                {
                                    WebManager.AuthenticationKey = negotiationResult.AuthenticationKey;
                                }
                                WebManager.User = service.Login(WebManager.ConnectionInformation.Profile);
                            }
                            else
                            {
                                WebManager.User = negotiationResult.AuthenticatedUser;
                            }
                            
                            if (!string.IsNullOrEmpty(negotiationResult.AuthenticatedUser))
                            {
                                WebManager.ConnectionInformation.Profile.User = WebManager.User;
                            }
                            
                            bool ssoEnabled = LoginManager.IsSSOEnabled(out string ssoText, out bool sso);
                            
                            // A retry only happens when SSO is enabled or a user name was
                            // obtained. Without either, the loop ends and the failed result is
                            // returned.
                            retry = attemptCount <= MaxTotalAttemptsCount && (ssoEnabled || !string.IsNullOrEmpty(WebManager.User)); // retryCount > MaxTotalAttemptsCount will cancel retries

                        }
                        else if ((swr.Flags & ScanningResultFlags.PasswordChangeRequired) != ScanningResultFlags.PasswordChangeRequired)
                        {
                            // A single "Unauthorized" error is treated as a session timeout and
                            // triggers an interactive re-login. DoLogin never returns null, so
                            // retry is always set to true here. The errors are still thrown
                            // afterwards whenever the main window handle is valid.
                            if (swr.Errors != null && swr.Errors.Length == 1 && swr.Errors[0].Message == "Unauthorized")
                            {
                                // Session timeout, so try to login to the repository again.
                                retry = DoLogin(WebManager.ConnectionInformation.Profile, service) != null; // retryCount > MaxTotalAttemptsCount will cancel retries
                            }
                            
                            if (WebManager.IsMainWindowHandleValid())
                            {
                                throw WebScanConvert.Convert(swr.Errors);
                            }
                        }

                    }
                    catch (UserCancelledException)
                    {
                        return WebScanningResult.CancelledResult;
                    }
                    catch (WebException ex)
                    {
                        if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            // Abort becomes a UserCancelledException, which propagates out of this
                            // method because it is thrown from inside a catch block. Ignore
                            // returns a cancelled result. Retry loops again and still counts
                            // toward MaxTotalAttemptsCount.
                            DialogResult response = BPManager.ShowMessageBox(Resources.OperationTimedOut, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Question);

                            if (response == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            else if (response == DialogResult.Retry)
                            {
                                retry = true;
                            }
                            else if (response == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult; // lets just leave the operation, so no crash by subsequent subroutines trying to act on non existant data
                            }
                        }
                        else if (ex.Status == WebExceptionStatus.RequestCanceled)
                        {
                            return WebScanningResult.CancelledResult; // lets just leave the operation, so no crash by subsequent subroutines trying to act on non existant data
                        }
                        else if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            // A 401 on an SSO header-only connection refreshes the cookies
                            // silently and retries without showing a dialog. Any other protocol
                            // error, or a 401 without header-only SSO after DoLogin, falls through
                            // to the Abort/Retry/Ignore box.
                            bool sesionTimedOut = false;
                            var httpResponse = ex.Response as HttpWebResponse;
                            if ((ex.Message == "Unauthorized") || ((!ReferenceEquals(httpResponse, null)) && httpResponse.StatusCode == HttpStatusCode.Unauthorized))
                            {
                                // Getting an unauthorized here means the session has probably timed out or has been expired in the web server.
                                // Node that we can come here not only if the session has an expired lifespan, but even if the pass key
                                // was generated being the user logged in.

                                // if we are an SSO connection the user may not see a UI at the time, we need to let the user know that the
                                // session has timed out and a refresh is required
                                string site;
                                bool onlyHeader;
                                LoginManager.IsSSOEnabled(out site, out onlyHeader);
                                if (!onlyHeader)
                                {
                                    retry = DoLogin(WebManager.ConnectionInformation.Profile, service) != null; // retryCount > MaxTotalAttemptsCount will cancel retries
                                }
                                else
                                {
                                    WebManager.UseDefaultCredentials = false;
                                    WebManager.SharingKey = String.Empty;
                                    HttpWebClientProtocol ws = service as HttpWebClientProtocol;
                                    if (ws != null)
                                    {
                                        ws.CookieContainer.Add(CookieManager.GetCookies(service.Url, WebManager.Repository));
                                    }
                                    sesionTimedOut = true;
                                    retry = true;
                                }
                            }
                            if (!sesionTimedOut)
                            {
                                DialogResult response = BPManager.ShowMessageBox(ex.Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                                if (response == DialogResult.Abort)
                                {
                                    throw new UserCancelledException();
                                }
                                else if (response == DialogResult.Retry)
                                {
                                    retry = true;
                                }
                                else if (response == DialogResult.Ignore)
                                {
                                    return WebScanningResult.CancelledResult; // lets just leave the operation, so no crash by subsequent subroutines trying to act on non existant data
                                }
                            }
                        }
                        else if (ex.Status == WebExceptionStatus.ConnectionClosed)
                        {
                            DialogResult response = BPManager.ShowMessageBox(ER.NewException(ER.ConnectionClosed).Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (response == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            else if (response == DialogResult.Retry)
                            {
                                retry = true;
                            }
                            else if (response == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult; // lets just leave the operation, so no crash by subsequent subroutines trying to act on non existant data
                            }
                        }
                        else
                        {
                            DialogResult response = BPManager.ShowMessageBox(ex.Message, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
                            if (response == DialogResult.Abort)
                            {
                                throw new UserCancelledException();
                            }
                            else if (response == DialogResult.Retry)
                            {
                                retry = true;
                            }
                            else if (response == DialogResult.Ignore)
                            {
                                return WebScanningResult.CancelledResult; // lets just leave the operation, so no crash by subsequent subroutines trying to act on non existant data
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }

                } while (retry);
            }
            finally
            {
                // Every call records its total elapsed time, including retries and time spent in
                // dialogs, even when the call throws.
                WebManager.AddOperationCall(method, (DateTime.Now - started).Ticks);
            }

            return result;
        }
        
        /// <summary>
        /// If the timout duration has been exceeded, see if the user wants to 
        /// keep waiting or cancel.
        /// </summary>
        /// <param name="method">The WA function that timed out</param>
        /// <param name="totalSeconds">The total time it took, at which we timed out</param>
        /// <returns>The result</returns>
        internal static DialogResult ShowLatencyDialog(string method, double totalSeconds)
        {
            // This flag stops a second latency prompt from stacking while one is already open, for
            // example when a nested call is pumped through DoEvents. The nested caller is answered
            // Yes, meaning it keeps waiting.
            if (isShowingLatencyDialog)
            {
                return DialogResult.Yes;
            }

            isShowingLatencyDialog = true;
            DialogResult result = BPManager.ShowMessageBox(string.Format(Resources.TakingTooLong, method, totalSeconds), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            isShowingLatencyDialog = false;
            return result;
        }

        #region Registry Helper Methods
        /// <summary>
        /// Returns true if the IgnoreCertificateValidity value is enabled in the registry.
        /// </summary>
        public static bool GetIgnoreCertificateValidationProperty()
        {
            bool ignore = false;
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan");
                // set the flag to ignore only if the value is explicitly set to something other than "0"
                if (registryKey != null)
                {
                    ignore = !(string.Equals((string)registryKey.GetValue("IgnoreCertificateValidity", "0"), "0"));
                    registryKey.Close();
                }
            }
            catch
            {
            }
            return ignore;
        }

        /// <summary>
        /// Sets the web scanninng timeout.
        /// </summary>
        /// <param name="timeout">maximum amount of time allowed to elapse before the web service is cancelled</param>
        public static void SetTimeout(int timeout)
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options", true);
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
            }
        }

        /// <summary>
        /// Retrieves the web scanning buffer size (default is 128).
        /// </summary>
        public static int GetBufferSize()
        {
            int returnValue = DefaultBufferSizeSegment;
            try
            {
                bool keyFound = true;
                // Is there a Profile/Options key?
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                if (key != null)
                {
                    // A positive per-user value takes priority. Otherwise the machine-wide value
                    // is used, which defaults to 20 when it is missing.
                    int value = (int)key.GetValue("WebScanningBufferSize", -20);
                    if (value > 0)
                    {
                        returnValue = value;
                        keyFound = false;
                    }
                    key.Close();
                }

                // If not, we check HKLM for a default.
                if (keyFound)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                    if (key != null)
                    {
                        int value = (int)key.GetValue("WebScanningBufferSize", 20);
                        if (value >= 0)
                        {
                            returnValue = value;
                        }
                        key.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ScanningLogger.Current.HandleError(ex);
            }

            // Values up to 12 are raised to 12, so no buffer tier can drop too low.
            if (returnValue <= 12)
            {
                returnValue = 12;
            }

            ScanningLogger.Current.Debug(string.Format("BufferSize: {0}", returnValue));
            return returnValue;
        }

        /// <summary>
        /// Gets the web scanning timeout. Seconds can be set from 1 to infinity
        /// </summary>
        public static int GetTimeout()
        {
            int timeout = webScanningTimeout;
            try
            {
                bool keyFound = false;
                // Is there a Profile/Options key?
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                if (key != null)
                {
                    // A negative or missing per-user value falls back to the machine-wide setting.
                    // A negative machine-wide value becomes -1, which disables the timeout check.
                    int value = (int)key.GetValue("WebScanningTimeOut", -20);
                    if (value >= 0)
                    {
                        timeout = value;
                    }
                    else
                    {
                        keyFound = true;
                    }
                    key.Close();
                }

                // If not, we check HKLM for a default.
                if (keyFound)
                {
                    key = Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\Client8\Profile\Options");
                    if (key != null)
                    {
                        int value = (int)key.GetValue("WebScanningTimeOut", 20);
                        if (value >= 0)
                        {
                            timeout = value;
                        }
                        else if (value < 0)
                        {
                            timeout = -1;
                        }
                        key.Close();
                    }
                }
            }
            catch
            {
            }
            return timeout;
        }

        /// <summary>
        /// Sets the diagnostics mode, performance mode, and scrub trace modes 
        /// </summary>
        /// <param name="trace">If trace is true, then DiagnosticsMode is on, else DiagnosticsMode is off </param>
        /// <param name="timers">If timers are true, then PerformanceMode is on, else PerformanceMode is off</param>
        /// <param name="scrub">If scrub is true, then SensitiveTrace is on, else SenstiveTrace is off</param>
        public static void SetTraceProperties(bool trace, bool timers, bool scrub)
        {
            try
            {
                var key = Registry.CurrentUser.CreateSubKey(@"Software\Obnevio\Web Scan");
                if (key != null)
                {
                    key.SetValue("Trace", trace ? "1" : "0");
                    key.SetValue("Timers", timers ? "1" : "0");
                    key.SetValue("Scrub", scrub ? "1" : "0");
                    key.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the diagnostics mode, performance mode, andscrub trace modes 
        /// </summary>
        /// <param name="trace">If trace is true, then DiagnosticsMode is on, else DiagnosticsMode is off </param>
        /// <param name="timers">If timers are true, then PerformanceMode is on, else PerformanceMode is off</param>
        /// <param name="scrub">If scrub is true, then SensitiveTrace is on, else SenstiveTrace is off</param>
        public static void GetTraceProperties(ref bool trace, ref bool timers, ref bool scrub)
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan");
                if (key != null)
                {
                    trace = !(string.Equals((string)key.GetValue("Trace", "0"), "0"));
                    timers = !(string.Equals((string)key.GetValue("Timers", "0"), "0"));
                    scrub = !(string.Equals((string)key.GetValue("Scrub", "0"), "0"));
                    key.Close();
                }
            }
            catch
            {

            }
        }
        #endregion

        private static void UpdateCookieContainer(HttpWebClientProtocol waService)
        {
            waService.CookieContainer = CookieManager.GetCookieContainer();
        }

        /// <summary>
        /// Performs buffer checks, resets buffers if need be, and clears them
        /// </summary>
        /// <param name="imageDataRemaining">Amount of image data to add to our buffer (will determine how big our buffer is)</param>
        /// <param name="textDataRemaining">Amount of text data to add to our buffer (will determine how big our buffer is)</param>
        /// <param name="locationDataRemaining">Amount of location data to add to our buffer (will determine how big our buffer is)</param>
        private static void SetupBuffers(long imageDataRemaining, long textDataRemaining, long locationDataRemaining)
        {
            // The tiers are tried from largest to smallest. For example, with the default segment
            // size, 300 KB remaining selects the 1 MB buffer because it exceeds the 512 KB tier,
            // and 1500 bytes remaining selects the 2048-byte buffer.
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

            ScanningLogger.Current.Debug(String.Format("Buffer length: {0}, Data Remaining: {1}", ImageBuffer.Length, imageDataRemaining));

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

            // All three buffers are cleared before reuse so no bytes from an earlier page remain
            // past the bytes read.
            Array.Clear(ImageBuffer, 0, ImageBuffer.Length);
            Array.Clear(TextBuffer, 0, TextBuffer.Length);
            Array.Clear(LocBuffer, 0, LocBuffer.Length);
        }

        private static object bufferLock = new object();
        private static byte[] ImageBuffer;
        private static byte[] TextBuffer;
        private static byte[] LocBuffer;
        private static byte[] EmptyBuffer = new byte[0];
        private static bool isShowingLatencyDialog = false;
        private static object latencyLock = new object();
        // There are 3 buffers, one each for Image, Text, and Location.
        // BPX*:  Extra Small
        // BPS:   Small
        // BPM:   Medium
        // BPL:   Large
        // BPXL:  Extra Large
        private static byte[] BPXXSImage;
        private static byte[] BPXXSText;
        private static byte[] BPXXSLocations;
        private static byte[] BPXSImage;
        private static byte[] BPXSText;
        private static byte[] BPXSLocations;
        private static byte[] BPSImage;
        private static byte[] BPSText;
        private static byte[] BPSLocations;
        private static byte[] BPMImage;
        private static byte[] BPMText;
        private static byte[] BPMLocations;
        private static byte[] BPLImage;
        private static byte[] BPLText;
        private static byte[] BPLLocations;
        private static byte[] BPXLImage;
        private static byte[] BPXLText;
        private static byte[] BPXLLocations;
        private static int XXSmallBufferSize = 2;
        private static int XSmallBufferSize = 64;
        private static int SmallBufferSize = DefaultBufferSizeSegment;
        private static int MediumBufferSize = 256;
        private static int LargeBufferSize = 512;
        private static int XLargeBufferSize = 1024;

        /// <summary>
        /// Write the backlogged messages to BP's main message viewer
        /// </summary>
        private static void WriteBackLoggedMessages()
        {
            try
            {
                // The count is read outside the lock. Messages added concurrently are then picked
                // up under the lock or on the next flush.
                if (backloggedMessages.Count > 0)
                {
                    lock (backloglock)
                    {
                        foreach (string message in backloggedMessages)
                        {
                            LogMessage(message);
                        }
                        backloggedMessages.Clear();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Send a message to be logged
        /// </summary>
        /// <param name="message">message to log</param>
        private static void LogMessage(string message)
        {
            if (message != null)
            {
                foreach (string str in (message.Split(new char[] { ('\n') })))
                {
                    BPManager.Instance.OutputViewer.Write(str);
                }
            }
        }

        /// <summary>
        /// Try to log the trace string
        /// Backlog the message if a BP main viewer is not up yet
        /// </summary>
        /// <param name="traceString">the message to trace/log</param>
        private static void LogTrace(string traceString)
        {
            // Once the viewer exists, any backlog is written first so the output stays in the
            // order the messages arrived.
            if (BPManager.Instance.OutputViewer != null)
            {
                WriteBackLoggedMessages();
                LogMessage(traceString);
            }
            else
            {
                lock (backloglock)
                {
                    backloggedMessages.Add(traceString);
                }
            }
        }

        /// <summary>
        /// Ensures messages that were backloged a printed when the main viewer is loaded
        /// </summary>
        private static void Application_MainFormLoaded(object sender, EventArgs e)
        {
            WriteBackLoggedMessages();
        }
        
        /// <summary>
        /// Validates the server certificate returned when a HTTPS request is made.
        /// </summary>
        private static bool CertificateValidation(object sender,
                                                  X509Certificate certificate,
                                                  X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accept only certificates that the platform's own chain and name checks have validated
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private static int setScanDocument = -1;

        /// <summary>
        /// Attaches the cached entry to the negotiation properties if needed.
        /// </summary>
        /// <param name="properties">The negotiation properties to process</param>
        private static void ProcessProperties(ScanningNegotiationProperties properties)
        {
            // Sending the cached entry lets the server restore the document the client was working
            // on when it reconnects.
            if (WebManager.CachedEntry != -1)
            {
                properties.CachedScanEntry = WebManager.CachedEntry;
                properties.Options |= ScanningNegotiationFlags.CachedEntrySpecified;
            }

            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Web Scan");

                if (registryKey != null)
                {
                    // The timers and scrub flags are only applied when tracing is enabled.
                    if (string.Compare((string)registryKey.GetValue("Trace", "0"), "0") != 0)
                    {
                        properties.Options |= ScanningNegotiationFlags.DiagnosticsMode;

                        if (string.Compare((string)registryKey.GetValue("Timers", "0"), "0") != 0)
                        {
                            properties.Options |= ScanningNegotiationFlags.PerformanceMode;

                        }
                        if (string.Compare((string)registryKey.GetValue("Scrub", "0"), "0") != 0)
                        {
                            properties.Options |= ScanningNegotiationFlags.SensitiveTrace;
                        }
                    }
                    
                    registryKey.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the default value string for the old token format and converts it to the new token format
        /// </summary>
        /// <param name="field">The field to check from</param>
        private static void CheckDefaultValueForOldTokenFormat(FieldProperties field)
        {
            if (field != null)
            {
                try
                {
                    // A default value that is not a string causes an InvalidCastException and is
                    // left as it was.
                    field.DefaultValue = Obnevio.BatchProcessor.ComponentModel.Design.TokenMigrator.MigrateString((string)field.DefaultValue);
                }
                catch (InvalidCastException)
                {

                }
            }
        }
    }
}
