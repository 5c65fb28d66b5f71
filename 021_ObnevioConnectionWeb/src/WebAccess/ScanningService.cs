// Client proxy of the Web Access ScanningService (ASMX, document/literal), in the form wsdl.exe
// generates from the service description; the delegates and enums of the same proxy are in EventArgs.cs.
namespace Obnevio.Connection.Web.WebAccess
{
    /// <summary>Plain SOAP client of the ScanningService.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "ScanningServiceSoap", Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningResult))]
    public partial class ScanningService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public ScanningService()
        {
            this.Url = "http://localhost/WebAccess/App_Services/ScanningService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ChangePassword", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult ChangePassword(string repository, string userName, string oldPassword, string newPassword)
        {
            object[] results = this.Invoke("ChangePassword", new object[] { repository, userName, oldPassword, newPassword });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ClearScanDocument", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult ClearScanDocument()
        {
            object[] results = this.Invoke("ClearScanDocument", new object[] {});
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ClearScanDocument2", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ClearScanDocument2(int entryId)
        {
            this.Invoke("ClearScanDocument2", new object[] { entryId });
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/CreateDocument", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningCreateDocumentResults CreateDocument(string repository, ScanningEntry entry, ScanningCreateDocumentOptions options)
        {
            object[] results = this.Invoke("CreateDocument", new object[] { repository, entry, options });
            return ((ScanningCreateDocumentResults)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetDateTimeInfo", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningDateTimeInfo GetDateTimeInfo(string repository)
        {
            object[] results = this.Invoke("GetDateTimeInfo", new object[] { repository });
            return ((ScanningDataResultOfScanningDateTimeInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetDocumentManifest", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfString GetDocumentManifest(string repository)
        {
            object[] results = this.Invoke("GetDocumentManifest", new object[] { repository });
            return ((ScanningDataResultOfString)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/GetQueryResult", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfListOfScanningFieldValue GetQueryResult(string repository, int templateId, int fieldId, bool isParentFieldId, ScanningFieldValue[] fieldValues)
        {
            object[] results = this.Invoke("GetQueryResult", new object[] { repository, templateId, fieldId, isParentFieldId, fieldValues });
            return ((ScanningDataResultOfListOfScanningFieldValue)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/ImportPage", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningImportPageResult ImportPage(string repository, int pageNumber, ScanningFileImportData imageData, ScanningFileImportData textData, ScanningFileImportData locationData)
        {
            object[] results = this.Invoke("ImportPage", new object[] { repository, pageNumber, imageData, textData, locationData });
            return ((ScanningImportPageResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/KeepAlive", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void KeepAlive()
        {
            this.Invoke("KeepAlive", new object[] {});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Login", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfString Login(string repository, string userName, string password)
        {
            object[] results = this.Invoke("Login", new object[] { repository, userName, password });
            return ((ScanningDataResultOfString)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Logout", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult Logout(string repository)
        {
            object[] results = this.Invoke("Logout", new object[] { repository });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/Negotiate", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningNegotiationResult Negotiate(string repository, ScanningNegotiationProperties properties)
        {
            object[] results = this.Invoke("Negotiate", new object[] { repository, properties });
            return ((ScanningNegotiationResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAllTags", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfArrayOfScanningTag RetrieveAllTags(string repository)
        {
            object[] results = this.Invoke("RetrieveAllTags", new object[] { repository });
            return ((ScanningDataResultOfArrayOfScanningTag)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveAllTemplates", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfArrayOfScanningTemplate RetrieveAllTemplates(string repository)
        {
            object[] results = this.Invoke("RetrieveAllTemplates", new object[] { repository });
            return ((ScanningDataResultOfArrayOfScanningTemplate)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveEntryListing", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningEntryListingResult RetrieveEntryListing(string repository, int entryId)
        {
            object[] results = this.Invoke("RetrieveEntryListing", new object[] { repository, entryId });
            return ((ScanningEntryListingResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveFullTemplate", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningTemplate RetrieveFullTemplate(string repository, string templateName)
        {
            object[] results = this.Invoke("RetrieveFullTemplate", new object[] { repository, templateName });
            return ((ScanningDataResultOfScanningTemplate)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveTrusteeAttributes", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfArrayOfScanningTrusteeAttribute RetrieveTrusteeAttributes(string repository, string trusteeName, string[] filter)
        {
            object[] results = this.Invoke("RetrieveTrusteeAttributes", new object[] { repository, trusteeName, filter });
            return ((ScanningDataResultOfArrayOfScanningTrusteeAttribute)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveTrusteeGroups", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfListOfString RetrieveTrusteeGroups(string repository, string trusteeName)
        {
            object[] results = this.Invoke("RetrieveTrusteeGroups", new object[] { repository, trusteeName });
            return ((ScanningDataResultOfListOfString)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/RetrieveWriteableVolumes", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfArrayOfScanningVolume RetrieveWriteableVolumes(string repository)
        {
            object[] results = this.Invoke("RetrieveWriteableVolumes", new object[] { repository });
            return ((ScanningDataResultOfArrayOfScanningVolume)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SetScanDocument", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult SetScanDocument(string repository, int entryId)
        {
            object[] results = this.Invoke("SetScanDocument", new object[] { repository, entryId });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/SignDocument", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult SignDocument(string repository, ScanningSignatureProperties properties)
        {
            object[] results = this.Invoke("SignDocument", new object[] { repository, properties });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateDocumentMetadata", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult UpdateDocumentMetadata(string repository, ScanningEntry entry, ScanningUpdateMetadataOptions options)
        {
            object[] results = this.Invoke("UpdateDocumentMetadata", new object[] { repository, entry, options });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateEntryById", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningEntry UpdateEntryById(string repository, int entryId, ScanningEntryUpdateOptions options)
        {
            object[] results = this.Invoke("UpdateEntryById", new object[] { repository, entryId, options });
            return ((ScanningDataResultOfScanningEntry)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateEntryByPath", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningEntry UpdateEntryByPath(string repository, string path, ScanningEntryUpdateOptions options)
        {
            object[] results = this.Invoke("UpdateEntryByPath", new object[] { repository, path, options });
            return ((ScanningDataResultOfScanningEntry)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateTemplate", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningTemplate UpdateTemplate(string repository, string templateName, int templateId)
        {
            object[] results = this.Invoke("UpdateTemplate", new object[] { repository, templateName, templateId });
            return ((ScanningDataResultOfScanningTemplate)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateTrusteeAttributes", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningResult UpdateTrusteeAttributes(string repository, string trusteeName, ScanningTrusteeAttribute[] attributes)
        {
            object[] results = this.Invoke("UpdateTrusteeAttributes", new object[] { repository, trusteeName, attributes });
            return ((ScanningResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.obnevio.com/webservices/webaccess8/UpdateVolume", RequestNamespace = "http://www.obnevio.com/webservices/webaccess8/", ResponseNamespace = "http://www.obnevio.com/webservices/webaccess8/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ScanningDataResultOfScanningVolume UpdateVolume(string repository, string volumeName, int volumeId)
        {
            object[] results = this.Invoke("UpdateVolume", new object[] { repository, volumeName, volumeId });
            return ((ScanningDataResultOfScanningVolume)(results[0]));
        }
    }

    /// <summary>ScanningService client used when optimizing for internet connections (the same calls; MTOM encoding is the server's binding).</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "ScanningServiceSoap", Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class WebAccessServiceMTOMBase : ScanningService
    {
    }
}
