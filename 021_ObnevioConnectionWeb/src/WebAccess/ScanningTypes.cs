// Data classes of the Web Access ScanningService proxy (wsdl.exe form, properties in the order of the
// service description); the server stand-in (stubs/RepositoryServer/ScanningService.cs) writes the same XML.
namespace Obnevio.Connection.Web.WebAccess
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningError
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public ScanningError InnerError { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningNegotiationResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningImportPageResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningCreateDocumentResults))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningEntryListingResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfScanningTemplate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfScanningEntry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfScanningVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfScanningDateTimeInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfArrayOfScanningVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfArrayOfScanningTemplate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfArrayOfScanningTag))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfArrayOfScanningTrusteeAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfListOfString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScanningDataResultOfListOfScanningFieldValue))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningResult
    {
        public bool Success { get; set; }
        public ScanningError[] Errors { get; set; }
        public ScanningResultFlags Flags { get; set; }
        public string Trace { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningVolume
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningTag
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool IsSecure { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningTagValue
    {
        public string Name { get; set; }
        public string Comment { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningFieldValue
    {
        public string FieldName { get; set; }
        [System.Xml.Serialization.XmlArrayItemAttribute("anyType")]
        public object[] FieldValue { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningField
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public ScanningFieldType FieldType { get; set; }
        public int Size { get; set; }
        public string DefaultValue { get; set; }
        public string Regex { get; set; }
        public string RegexError { get; set; }
        public bool IsMultivalued { get; set; }
        public bool IsRequired { get; set; }
        public bool IsFormField { get; set; }
        public bool IsParentFormField { get; set; }
        public int[] ParentFormFieldIds { get; set; }
        public bool IsRestricted { get; set; }
        public int GroupId { get; set; }
        public string GroupName { get; set; }
        public ScanningFieldSecurity Security { get; set; }
        public string[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public ScanningField[] Fields { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningEntry
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public ScanningEntryType EntryType { get; set; }
        public ScanningEntry Parent { get; set; }
        public ScanningVolume Volume { get; set; }
        public ScanningTemplate Template { get; set; }
        public ScanningFieldValue[] Fields { get; set; }
        public ScanningTagValue[] Tags { get; set; }
        public bool IsMetadataReadOnly { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningTrusteeAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDateTimeInfo
    {
        public string Calendar { get; set; }
        public string Locale { get; set; }
        public string TimeZoneId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningFileImportData
    {
        public string Token { get; set; }
        public byte[] Data { get; set; }
        public int Length { get; set; }
        public bool MoreData { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningSignatureProperties
    {
        public string Comment { get; set; }
        public string Thumbprint { get; set; }
        public byte[] SignatureImage { get; set; }
        public string ImageMIMEType { get; set; }
        public bool RemovePreviousSignatures { get; set; }
        public byte[] SignatureData { get; set; }
        public byte[] CertificateData { get; set; }
        public string HashAlgorithm { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningNegotiationProperties
    {
        public string Challenge { get; set; }
        public string SharingKey { get; set; }
        public string User { get; set; }
        public ScanningNegotiationFlags Options { get; set; }
        public int CachedScanEntry { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningEntryListing
    {
        public int EntryId { get; set; }
        public string Name { get; set; }
        public ScanningEntryListingFlags Flags { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningNegotiationResult : ScanningResult
    {
        public ScanningNegotiationResults Results { get; set; }
        public string AuthenticatedUser { get; set; }
        public string AuthenticationKey { get; set; }
        public ScanningDateTimeInfo ServerLocale { get; set; }
        public System.DateTime Timestamp { get; set; }
        public string WebAccessVersion { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningImportPageResult : ScanningResult
    {
        public string ImageToken { get; set; }
        public string TextToken { get; set; }
        public string LocationToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningCreateDocumentResults : ScanningResult
    {
        public ScanningEntry ResultEntry { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningEntryListingResult : ScanningResult
    {
        public ScanningEntryListing[] Results { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfString : ScanningResult
    {
        public string Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfScanningTemplate : ScanningResult
    {
        public ScanningTemplate Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfScanningEntry : ScanningResult
    {
        public ScanningEntry Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfScanningVolume : ScanningResult
    {
        public ScanningVolume Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfScanningDateTimeInfo : ScanningResult
    {
        public ScanningDateTimeInfo Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfArrayOfScanningVolume : ScanningResult
    {
        public ScanningVolume[] Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfArrayOfScanningTemplate : ScanningResult
    {
        public ScanningTemplate[] Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfArrayOfScanningTag : ScanningResult
    {
        public ScanningTag[] Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfArrayOfScanningTrusteeAttribute : ScanningResult
    {
        public ScanningTrusteeAttribute[] Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfListOfString : ScanningResult
    {
        public string[] Result { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public partial class ScanningDataResultOfListOfScanningFieldValue : ScanningResult
    {
        public ScanningFieldValue[] Result { get; set; }
    }

}
