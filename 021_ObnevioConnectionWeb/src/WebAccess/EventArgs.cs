using System;
using System.CodeDom.Compiler;

namespace Obnevio.Connection.Web.WebAccess
{
    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void ClearScanDocumentCompletedEventHandler(object sender, ClearScanDocumentCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]

    public delegate void ClearScanDocument2CompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void CreateDocumentCompletedEventHandler(object sender, CreateDocumentCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void GetDateTimeInfoCompletedEventHandler(object sender, GetDateTimeInfoCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void GetDocumentManifestCompletedEventHandler(object sender, GetDocumentManifestCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void GetQueryResultCompletedEventHandler(object sender, GetQueryResultCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void ImportPageCompletedEventHandler(object sender, ImportPageCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void KeepAliveCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void LogoutCompletedEventHandler(object sender, LogoutCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void NegotiateCompletedEventHandler(object sender, NegotiateCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveAllTagsCompletedEventHandler(object sender, RetrieveAllTagsCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveAllTemplatesCompletedEventHandler(object sender, RetrieveAllTemplatesCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveEntryListingCompletedEventHandler(object sender, RetrieveEntryListingCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveFullTemplateCompletedEventHandler(object sender, RetrieveFullTemplateCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveTrusteeAttributesCompletedEventHandler(object sender, RetrieveTrusteeAttributesCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveTrusteeGroupsCompletedEventHandler(object sender, RetrieveTrusteeGroupsCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void RetrieveWriteableVolumesCompletedEventHandler(object sender, RetrieveWriteableVolumesCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningCreateDocumentOptions
    {
        None = 1,

        AutoRename = 2,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningEntryListingFlags
    {
        None = 1,

        Folder = 2,

        RecordSeries = 4,

        RecordFolder = 8,

        Shortcut = 16,

        HasChildren = 32,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public enum ScanningEntryType
    {
        Document,

        Folder,

        Other,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningEntryUpdateOptions
    {
        Default = 1,

        Volume = 2,

        Template = 4,

        Tags = 8,

        PageCount = 16,

        Fields = 32,

        All = 64,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningFieldSecurity
    {
        None = 1,

        Read = 2,

        Create = 4,

        Edit = 8,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    public enum ScanningFieldType
    {
        String,

        Date,

        Time,

        DateTime,

        List,

        Numeric,

        Binary,

        Short,

        Long,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningNegotiationFlags
    {
        Default = 1,

        ReconnectionAttempt = 2,

        ChallengeProvided = 4,

        NoWindowsAuthentication = 8,

        NoAutoLogin = 16,

        DiagnosticsMode = 32,

        PerformanceMode = 64,

        SensitiveTrace = 128,

        CachedEntrySpecified = 256,

        WindowsAuthentication = 512,

        LFScanningUserAuthentication = 1024,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningNegotiationResults
    {
        None = 1,

        RepositoryFound = 2,

        LoginRequired = 4,

        PasswordChangeRequired = 8,

        SharedConnection = 16,

        AutoLogonConnection = 32,

        WindowsConnection = 64,

        ChallengeResponse = 128,

        AuthenticationKeyGiven = 256,

        CachedConnection = 512,

        AccessDenied_User = 1024,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningResultFlags
    {
        LoginRequired = 1,

        PasswordChangeRequired = 2,

        AccessDenied_User = 4,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [FlagsAttribute()]
    public enum ScanningUpdateMetadataOptions
    {
        None = 1,

        Fields = 2,

        Template = 4,

        Tags = 8,

        ExistingDocument = 16,

        Default = 32,
    }

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void SetScanDocumentCompletedEventHandler(object sender, SetScanDocumentCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void SignDocumentCompletedEventHandler(object sender, SignDocumentCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateDocumentMetadataCompletedEventHandler(object sender, UpdateDocumentMetadataCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateEntryByIdCompletedEventHandler(object sender, UpdateEntryByIdCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateEntryByPathCompletedEventHandler(object sender, UpdateEntryByPathCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateTemplateCompletedEventHandler(object sender, UpdateTemplateCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateTrusteeAttributesCompletedEventHandler(object sender, UpdateTrusteeAttributesCompletedEventArgs e);

    [GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void UpdateVolumeCompletedEventHandler(object sender, UpdateVolumeCompletedEventArgs e);
}
