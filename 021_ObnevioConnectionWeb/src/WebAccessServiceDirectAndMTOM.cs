/*
 * Provides two interchangeable web service client classes that differ only in their base class, so
 * callers can use either through IWebAccessService. Each constructor copies transport settings
 * from WebManager. Every operation then forwards to a static helper on WebAccessServiceBase,
 * passing the instance itself, so the request logic lives in one place and runs the same for both
 * bases. The explicit interface members expose the base class's asynchronous invoke, cancel and
 * credentials, so the helpers can drive calls through the interface alone.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Connection.Web.WebAccess;
using System.Collections.Generic;
namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Client built on ScanningService. WebAccessServiceMTOM repeats the same members, so a change
    /// here usually needs the same change there.
    /// </summary>
    class WebAccessServiceDirect : WebAccess.ScanningService, IWebAccessService
    {
        #region constructor
        /// <summary>
        /// Settings are read from WebManager only here, at construction. A change to WebManager
        /// afterwards does not reach an existing instance, so callers that need new settings must
        /// create a new instance.
        /// </summary>
        public WebAccessServiceDirect()
            : base()
        {
            RequestEncoding = WebManager.Encoding;
            PreAuthenticate = WebManager.PreAuthenticate;
            UseDefaultCredentials = WebManager.UseDefaultCredentials;
            // The endpoint comes from WebManager.WebServiceUrl each time an instance is built.
            Url = WebManager.WebServiceUrl;
            // Requests from this instance send and store cookies in the container that
            // WebManager.Cookies returns at construction.
            CookieContainer = WebManager.Cookies;
            // Explicit credentials are assigned only when default credentials are off. With
            // UseDefaultCredentials true, Credentials keeps whatever the base constructor left.
            if (!WebManager.UseDefaultCredentials)
                Credentials = WebManager.Credentials;
        }
        #endregion
        #region IWebAccessService Members

        /// <summary>
        /// Explicit interface member that lets code holding only IWebAccessService start an
        /// asynchronous call by method name, through the base class's InvokeAsync.
        /// </summary>
        void IWebAccessService.InvokeAsync(string method, object[] parameters, System.Threading.SendOrPostCallback callback, object userState)
        {
            InvokeAsync(method, parameters, callback, userState);
        }

        /// <summary>
        /// Cancels the pending asynchronous call matched by userState, through the base class.
        /// </summary>
        void IWebAccessService.CancelAsync(object userState)
        {
            CancelAsync(userState);
        }

        /// <summary>
        /// Reads and writes the base class's Credentials, so a value set through the interface
        /// replaces any value the constructor took from WebManager.
        /// </summary>
        System.Net.ICredentials IWebAccessService.Credentials
        {
            get
            {
                return Credentials;
            }
            set
            {
                Credentials = value;
            }
        }

        /// <summary>
        /// This and each operation below pass this instance to the matching static helper on
        /// WebAccessServiceBase. The helper's request uses the settings applied in the constructor,
        /// and its return value is handed back unchanged.
        /// </summary>
        public IEnumerable<BatchProcessor.ComponentModel.TagProperties> RetrieveAllTags()
        {
            return WebAccessServiceBase.RetrieveAllTags(this);
        }

        public IEnumerable<BatchProcessor.ComponentModel.TemplateProperties> RetrieveAllTemplates()
        {
            return WebAccessServiceBase.RetrieveAllTemplates(this);
        }

        public IEnumerable<BatchProcessor.ComponentModel.VolumeProperties> RetrieveWriteableVolumes()
        {
            return WebAccessServiceBase.RetrieveWriteableVolumes(this);
        }

        /// <summary>
        /// Lookup by name and, below, by id both go through helpers that receive this client.
        /// </summary>
        public BatchProcessor.ComponentModel.TemplateProperties GetTemplateByName(string templateName)
        {
            return WebAccessServiceBase.GetTemplateByName(this, templateName);
        }

        public BatchProcessor.ComponentModel.TemplateProperties GetTemplateById(int id)
        {
            return WebAccessServiceBase.GetTemplateById(this, id);
        }

        public BatchProcessor.ComponentModel.VolumeProperties GetVolumeByName(string name)
        {
            return WebAccessServiceBase.GetVolumeByName(this, name);
        }

        public BatchProcessor.ComponentModel.VolumeProperties GetVolumeById(int id)
        {
            return WebAccessServiceBase.GetVolumeById(this, id);
        }

        public WebAccess.ScanningDateTimeInfo GetDateTimeInfo()
        {
            return WebAccessServiceBase.GetDateTimeInfo(this);
        }

        /// <summary>
        /// Returns the manifest bytes that WebDocumentStore signs locally before sending the
        /// signature back through SignDocument.
        /// </summary>
        public byte[] GetDocumentManifest()
        {
            return WebAccessServiceBase.GetDocumentManifest(this);

        }

        /// <summary>
        /// Carries the signature built from the manifest. WebDocumentStore calls it after
        /// GetDocumentManifest, on the same client instance.
        /// </summary>
        public void SignDocument(WebAccess.ScanningSignatureProperties properties)
        {
            WebAccessServiceBase.SignDocument(this, properties);
        }

        public Dictionary<string, string> RetrieveTrusteeAttributes(string trusteeName, string[] filter)
        {
            return WebAccessServiceBase.RetrieveTrusteeAttributes(this, trusteeName, filter);
        }

        public List<string> RetrieveTrusteeGroups(string trusteeName)
        {
            return WebAccessServiceBase.RetrieveTrusteeGroups(this, trusteeName);
        }

        public BatchProcessor.ComponentModel.TemplateProperties RetrieveFullTemplate(BatchProcessor.ComponentModel.TemplateProperties templateProperties)
        {
            return WebAccessServiceBase.RetrieveFullTemplate(this, templateProperties);
        }

        public void UpdateTrusteeAttributes(string trusteeName, Dictionary<string, string> attributes)
        {
            WebAccessServiceBase.UpdateTrusteeAttributes(this, trusteeName, attributes);
        }

        public BatchProcessor.ComponentModel.EntryProperties UpdateEntry(BatchProcessor.ComponentModel.EntryProperties entry, BatchProcessor.ComponentModel.UpdateEntryFlags flags)
        {
            return WebAccessServiceBase.UpdateEntry(this, entry, flags);
        }

        /// <summary>
        /// WebDocumentStore calls this only for documents whose Id is zero or negative, before
        /// metadata and pages are sent.
        /// </summary>
        public void CreateDocument(BatchProcessor.ComponentModel.DocumentProperties document, BatchProcessor.ComponentModel.FolderProperties folder)
        {
            WebAccessServiceBase.CreateDocument(this, document, folder);
        }

        /// <summary>
        /// isExistingDocument tells the helper whether the document had an Id above zero when the
        /// store operation began.
        /// </summary>
        public void UpdateDocumentMetadata(BatchProcessor.ComponentModel.DocumentProperties document, bool isExistingDocument)
        {
            WebAccessServiceBase.UpdateDocumentMetadata(this, document, isExistingDocument);
        }

        public BatchProcessor.ComponentModel.FieldValueStore GetFormFieldList(int templateId, int fieldId, bool isParentFieldId, BatchProcessor.ComponentModel.FieldValueStore fieldData)
        {
            return WebAccessServiceBase.GetFormFieldList(this, templateId, fieldId, isParentFieldId, fieldData);
        }

        /// <summary>
        /// WebDocumentStore calls this once per page, in page-store order, with 1-based page
        /// numbers.
        /// </summary>
        public WebAccess.ScanningImportPageResult ImportPage(BatchProcessor.ComponentModel.DocumentProperties document, int pageNumber, BatchProcessor.ComponentModel.LfPage page)
        {
            return WebAccessServiceBase.ImportPage(this, document, pageNumber, page);
        }

        public void Logout()
        {
            WebAccessServiceBase.Logout(this);
        }

        public string GetEntryPath(int selectedEntryId)
        {
            return WebAccessServiceBase.GetEntryPath(this, selectedEntryId);
        }

        public WebAccess.ScanningEntryListingResult RetrieveEntryListing(int entryId)
        {
            return WebAccessServiceBase.RetrieveEntryListing(this, entryId);
        }

        public WebAccess.ScanningNegotiationResult Negotiate(WebAccess.ScanningNegotiationProperties properties)
        {
            return WebAccessServiceBase.Negotiate(this, properties);
        }

        /// <summary>
        /// WebEntryLock calls this when it releases an entry lock, through a fresh client.
        /// </summary>
        public void ReleaseLock()
        {
            WebAccessServiceBase.ReleaseLock(this);
        }

        public void SetScanDocument(int entryId)
        {
            WebAccessServiceBase.SetScanDocument(this, entryId);
        }

        /// <summary>
        /// The two Login overloads differ by input: a ConnectionProfile yields a string, while a
        /// ConnectionInfo yields a WebScanningResult.
        /// </summary>
        public string Login(ConnectionProfile profile)
        {
            return WebAccessServiceBase.Login(this, profile);
        }

        public WebScanningResult Login(ConnectionInfo connectionInfo)
        {
            return WebAccessServiceBase.Login(this, connectionInfo);
        }

        /// <summary>
        /// WebDocumentStore calls this after pages of a newly created document are imported. A
        /// failure here is shown to the user but does not fail the store result.
        /// </summary>
        public void ClearScanDocument2(int entryId)
        {
            WebAccessServiceBase.ClearScanDocument2(this, entryId);
        }

        public void KeepAlive()
        {
            WebAccessServiceBase.KeepAlive(this);
        }

        #endregion
    }
    /// <summary>
    /// Same surface as WebAccessServiceDirect but built on WebAccessServiceMTOMBase. Callers choose
    /// between the two only through IWebAccessService.
    /// </summary>
    class WebAccessServiceMTOM : WebAccess.WebAccessServiceMTOMBase, IWebAccessService
    {
        #region constructor
        /// <summary>
        /// Applies the same WebManager settings in the same order as WebAccessServiceDirect, so the
        /// two clients differ only in their base class.
        /// </summary>
        public WebAccessServiceMTOM()
            : base()
        {
            RequestEncoding = WebManager.Encoding;
            PreAuthenticate = WebManager.PreAuthenticate;
            UseDefaultCredentials = WebManager.UseDefaultCredentials;
            Url = WebManager.WebServiceUrl;
            CookieContainer = WebManager.Cookies;
            if (!WebManager.UseDefaultCredentials)
                Credentials = WebManager.Credentials;
        }
        #endregion

        #region IWebAccessService Members

        /// <summary>
        /// Same pass-through as in WebAccessServiceDirect, so the shared helpers can start calls
        /// without knowing which base class is in use.
        /// </summary>
        void IWebAccessService.InvokeAsync(string method, object[] parameters, System.Threading.SendOrPostCallback callback, object userState)
        {
            InvokeAsync(method, parameters, callback, userState);
        }

        void IWebAccessService.CancelAsync(object userState)
        {
            CancelAsync(userState);
        }

        System.Net.ICredentials IWebAccessService.Credentials
        {
            get
            {
                return Credentials;
            }
            set
            {
                Credentials = value;
            }
        }

        /// <summary>
        /// As in the other client, each operation hands this instance to the WebAccessServiceBase
        /// helper of the same name.
        /// </summary>
        public IEnumerable<BatchProcessor.ComponentModel.TagProperties> RetrieveAllTags()
        {
            return WebAccessServiceBase.RetrieveAllTags(this);
        }

        public IEnumerable<BatchProcessor.ComponentModel.TemplateProperties> RetrieveAllTemplates()
        {
            return WebAccessServiceBase.RetrieveAllTemplates(this);
        }

        public IEnumerable<BatchProcessor.ComponentModel.VolumeProperties> RetrieveWriteableVolumes()
        {
            return WebAccessServiceBase.RetrieveWriteableVolumes(this);
        }

        public BatchProcessor.ComponentModel.TemplateProperties GetTemplateByName(string templateName)
        {
            return WebAccessServiceBase.GetTemplateByName(this, templateName);
        }

        public BatchProcessor.ComponentModel.TemplateProperties GetTemplateById(int id)
        {
            return WebAccessServiceBase.GetTemplateById(this, id);
        }

        public BatchProcessor.ComponentModel.VolumeProperties GetVolumeByName(string name)
        {
            return WebAccessServiceBase.GetVolumeByName(this, name);
        }

        public BatchProcessor.ComponentModel.VolumeProperties GetVolumeById(int id)
        {
            return WebAccessServiceBase.GetVolumeById(this, id);
        }

        public WebAccess.ScanningDateTimeInfo GetDateTimeInfo()
        {
            return WebAccessServiceBase.GetDateTimeInfo(this);
        }

        /// <summary>
        /// The manifest returned here is what WebDocumentStore signs before calling SignDocument.
        /// </summary>
        public byte[] GetDocumentManifest()
        {
            return WebAccessServiceBase.GetDocumentManifest(this);

        }

        public void SignDocument(WebAccess.ScanningSignatureProperties properties)
        {
            WebAccessServiceBase.SignDocument(this, properties);
        }

        public Dictionary<string, string> RetrieveTrusteeAttributes(string trusteeName, string[] filter)
        {
            return WebAccessServiceBase.RetrieveTrusteeAttributes(this, trusteeName, filter);
        }

        public List<string> RetrieveTrusteeGroups(string trusteeName)
        {
            return WebAccessServiceBase.RetrieveTrusteeGroups(this, trusteeName);
        }

        public BatchProcessor.ComponentModel.TemplateProperties RetrieveFullTemplate(BatchProcessor.ComponentModel.TemplateProperties templateProperties)
        {
            return WebAccessServiceBase.RetrieveFullTemplate(this, templateProperties);
        }

        public void UpdateTrusteeAttributes(string trusteeName, Dictionary<string, string> attributes)
        {
            WebAccessServiceBase.UpdateTrusteeAttributes(this, trusteeName, attributes);
        }

        public BatchProcessor.ComponentModel.EntryProperties UpdateEntry(BatchProcessor.ComponentModel.EntryProperties entry, BatchProcessor.ComponentModel.UpdateEntryFlags flags)
        {
            return WebAccessServiceBase.UpdateEntry(this, entry, flags);
        }

        /// <summary>
        /// Reached only for documents with no positive Id.
        /// </summary>
        public void CreateDocument(BatchProcessor.ComponentModel.DocumentProperties document, BatchProcessor.ComponentModel.FolderProperties folder)
        {
            WebAccessServiceBase.CreateDocument(this, document, folder);
        }

        public void UpdateDocumentMetadata(BatchProcessor.ComponentModel.DocumentProperties document, bool isExistingDocument)
        {
            WebAccessServiceBase.UpdateDocumentMetadata(this, document, isExistingDocument);
        }

        public BatchProcessor.ComponentModel.FieldValueStore GetFormFieldList(int templateId, int fieldId, bool isParentFieldId, BatchProcessor.ComponentModel.FieldValueStore fieldData)
        {
            return WebAccessServiceBase.GetFormFieldList(this, templateId, fieldId, isParentFieldId, fieldData);
        }

        /// <summary>
        /// Page numbers arrive 1-based from WebDocumentStore.
        /// </summary>
        public WebAccess.ScanningImportPageResult ImportPage(BatchProcessor.ComponentModel.DocumentProperties document, int pageNumber, BatchProcessor.ComponentModel.LfPage page)
        {
            return WebAccessServiceBase.ImportPage(this, document, pageNumber, page);
        }

        public void Logout()
        {
            WebAccessServiceBase.Logout(this);
        }

        public string GetEntryPath(int selectedEntryId)
        {
            return WebAccessServiceBase.GetEntryPath(this, selectedEntryId);
        }

        public WebAccess.ScanningEntryListingResult RetrieveEntryListing(int entryId)
        {
            return WebAccessServiceBase.RetrieveEntryListing(this, entryId);
        }

        public WebAccess.ScanningNegotiationResult Negotiate(WebAccess.ScanningNegotiationProperties properties)
        {
            return WebAccessServiceBase.Negotiate(this, properties);
        }

        /// <summary>
        /// Used by WebEntryLock through a newly created client.
        /// </summary>
        public void ReleaseLock()
        {
            WebAccessServiceBase.ReleaseLock(this);
        }

        public void SetScanDocument(int entryId)
        {
            WebAccessServiceBase.SetScanDocument(this, entryId);
        }


        public string Login(ConnectionProfile profile)
        {
            return WebAccessServiceBase.Login(this, profile);
        }

        public WebScanningResult Login(ConnectionInfo connectionInfo)
        {
            return WebAccessServiceBase.Login(this, connectionInfo);
        }

        public void ClearScanDocument2(int entryId)
        {
            WebAccessServiceBase.ClearScanDocument2(this, entryId);
        }
        #endregion

        /// <summary>
        /// Forwards to the same keep-alive helper as WebAccessServiceDirect. It sits outside the
        /// region here, but the call is identical.
        /// </summary>
        public void KeepAlive()
        {
            WebAccessServiceBase.KeepAlive(this);
        }
    }
}
