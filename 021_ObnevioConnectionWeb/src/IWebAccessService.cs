using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Connection.Web.WebAccess;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Obnevio WebAccess 9 service interface
    /// </summary>
    internal interface IWebAccessService : IDisposable
    {
        #region Properties

        ///<summary>
        ///The base URL for the XML Web service.
        ///</summary>
        string Url { get; set; }

        /// <summary>
        /// When true, the current Windows identity is sent and Credentials is not used.
        /// </summary>
        bool UseDefaultCredentials { get; set; }

        ICredentials Credentials { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The callback runs on completion; userState identifies the call so CancelAsync can cancel
        /// that one call.
        /// </summary>
        void InvokeAsync(string method, object[] parameters, SendOrPostCallback callback, object userState);

        /// <summary>
        /// The userState must be the same object passed to InvokeAsync.
        /// </summary>
        void CancelAsync(object userState);

        void CreateDocument(DocumentProperties document, FolderProperties folder);

        WebAccess.ScanningDateTimeInfo GetDateTimeInfo();

        byte[] GetDocumentManifest();

        /// <summary>
        /// Maps an entry id to its repository path.
        /// </summary>
        string GetEntryPath(int selectedEntryId);

        /// <summary>
        /// Retrieve all of the values for a field and whether those values are selected for the form
        /// </summary>
        /// <param name="templateId">Template ID of the entry</param>
        /// <param name="fieldId">the id of the field that is determining which values to return</param>        
        /// <param name="isParentFieldId">true if fieldId should be treated as a parent field id</param>
        /// <param name="fieldData">the current fieldValueStore</param>
        /// <returns>a field value store with the values restricted based off the field ID provided</returns>
        FieldValueStore GetFormFieldList(int templateId, int fieldId, bool isParentFieldId, FieldValueStore fieldData);

        TemplateProperties GetTemplateById(int id);

        /// <summary>
        /// Gets the template with the specified template name.
        /// </summary>
        TemplateProperties GetTemplateByName(string templateName);

        VolumeProperties GetVolumeById(int id);

        /// <summary>
        /// Gets a volume by its name
        /// </summary>
        VolumeProperties GetVolumeByName(string name);

        /// <summary>
        /// Pages are sent one at a time; pageNumber places this page within the document.
        /// </summary>
        WebAccess.ScanningImportPageResult ImportPage(DocumentProperties document, int pageNumber, LfPage lfPage);

        /// <summary>
        /// Logs in to Obnevio WebAccess
        /// </summary>
        /// <exception cref="BatchProcessor.Exceptions.WebServiceFailureException">Throws WebServiceFailureException if the service fails with an exception</exception>
        /// <exception cref="BatchProcessor.Exceptions.UserAuthRequiredException">Throws UserAuthRequiredException if the user doesn't have permission to open the session</exception>
        /// <exception cref="BatchProcessor.Exceptions.PasswordChangeRequiredException">Throws PasswordChangeRequiredException when a password change is required</exception>
        /// <exception cref="BatchProcessor.Exceptions.LoginNeededException">Throws LoginNeededException when a login is needed</exception>
        /// <exception cref="ArgumentNullException">
        /// Throws ArgumentNullException if profile is null
        /// </exception>        
        string Login(ConnectionProfile profile);




        /// <summary>
        /// Login to Obnevio Web Access with IP Address
        /// </summary>
        WebScanningResult Login(ConnectionInfo connectionInfo);
        /// <summary>
        /// Ends the session opened by Login.
        /// </summary>
        void Logout();

        /// <summary>
        /// Negotiation reports which login steps are needed, such as a login or a password change,
        /// before Login is called.
        /// </summary>
        WebAccess.ScanningNegotiationResult Negotiate(WebAccess.ScanningNegotiationProperties properties);

        /// <summary>
        /// Releases a lock held by this session.
        /// </summary>
        void ReleaseLock();

        IEnumerable<TagProperties> RetrieveAllTags();

        IEnumerable<TemplateProperties> RetrieveAllTemplates();

        /// <summary>
        /// The folder browser calls this once per unexpanded node; the result's Success flag must
        /// be checked before Results is read.
        /// </summary>
        WebAccess.ScanningEntryListingResult RetrieveEntryListing(int entryId);

        TemplateProperties RetrieveFullTemplate(TemplateProperties templateProperties);

        Dictionary<string, string> RetrieveTrusteeAttributes(string trusteeName, string[] filter);

        List<string> RetrieveTrusteeGroups(string trusteeName);

        IEnumerable<VolumeProperties> RetrieveWriteableVolumes();

        /// <summary>
        /// Marks the entry as the scan target; ClearScanDocument2 undoes it for the same entry id.
        /// </summary>
        void SetScanDocument(int entryId);

        void SignDocument(ScanningSignatureProperties properties);

        void UpdateDocumentMetadata(DocumentProperties document, bool isExistingDocument);

        /// <summary>
        /// The flags limit which parts of the entry get written.
        /// </summary>
        EntryProperties UpdateEntry(EntryProperties entry, UpdateEntryFlags flags);

        void UpdateTrusteeAttributes(string trusteeName, Dictionary<string, string> attributes);

        void ClearScanDocument2(int entryId);

        /// <summary>
        /// Called periodically so an idle session does not time out.
        /// </summary>
        void KeepAlive();

        #endregion
    }
}
