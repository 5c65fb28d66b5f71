using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Names of the repository protocol: XML namespaces, verbs, headers and element names. The
    /// protocol's own namespace is "http://obnevio.com/namespaces/cr/"; WebDAV's is "DAV:".
    /// </summary>
    internal static partial class ProtocolUtil
    {
        /// <summary>
        /// Every namespace alias in this file is a const built from this value, so they all stay
        /// equal to it.
        /// </summary>
        public const string NAMESPACE_CR = "http://obnevio.com/namespaces/cr/";
        /// <summary>
        /// CR_NAMESPACE, STDNS, LAF_NAMESPACE_URL and NamespaceLF are the same value under the
        /// names various files use.
        /// </summary>
        public const string CR_NAMESPACE = NAMESPACE_CR;
        public const string STDNS = NAMESPACE_CR;
        public const string LAF_NAMESPACE_URL = NAMESPACE_CR;
        /// <summary>
        /// Only the prefix; XML matches names by namespace URI, so a reader must not rely on this
        /// prefix.
        /// </summary>
        public const string CR_PREFIX = "LF";
        public const string NamespaceLF = NAMESPACE_CR;
        /// <summary>
        /// "DAV:" is WebDAV's whole namespace URI, exactly as written.
        /// </summary>
        public const string NamespaceD = "DAV:";
        /// <summary>
        /// The charset value is quoted; a header built from this constant carries the quotes.
        /// </summary>
        public const string XML_CONTENT_TYPE = "text/xml; charset=\"utf-8\"";

        public const string GET = "GET";
        public const string PUT = "PUT";
        public const string POST = "POST";
        public const string PROPFIND = "PROPFIND";
        /// <summary>
        /// CHECKIN is a WebDAV versioning verb. XCOPYPAGE and XDELPAGE are verbs of this protocol
        /// only.
        /// </summary>
        public const string CHECKIN = "CHECKIN";
        public const string XCOPYPAGE = "XCOPYPAGE";
        public const string XDELPAGE = "XDELPAGE";

        /// <summary>
        /// WebDAV request headers: If carries conditions such as lock tokens, Depth sets how far a
        /// PROPFIND goes, and Destination is the target of a copy or move.
        /// </summary>
        public const string IF = "If";
        public const string DEPTH = "Depth";
        public const string DESTINATION = "Destination";
        public const string LOCATION = "Location";

        public const string PROP = "prop";
        public const string RESPONSE = "response";
        public const string DOCVERSION = "docversion";
    }

    /// <summary>WebDAV names.</summary>
    internal static class WebDav
    {
        public const string NsDAV = "DAV:";
        public const string prop = "prop";
        public const string propfind = "propfind";
        public const string propertyupdate = "propertyupdate";
        public const string set = "set";
        public const string remove = "remove";
        public const string name = "name";
        public const string v = "v";
        public const string distinguishedname = "distinguishedname";
    }

    /// <summary>XML names of trustee attributes.</summary>
    internal static class Xml
    {
        public const string NsCR = ProtocolUtil.NAMESPACE_CR;
        /// <summary>
        /// The fields namespace is NAMESPACE_CR with "fields/" appended.
        /// </summary>
        public const string NsField = ProtocolUtil.NAMESPACE_CR + "fields/";
        public const string lfprops = "lfprops";
        public const string prop = "prop";
    }

    /// <summary>Namespace and prefix of the protocol's XML.</summary>
    internal static class Xlf
    {
        public const string CrNamespace = ProtocolUtil.NAMESPACE_CR;
        public const string CrPrefix = "LF";
    }

    /// <summary>XML namespaces.</summary>
    internal static class NS
    {
        public const string LF = ProtocolUtil.NAMESPACE_CR;
        public const string FIELDS = ProtocolUtil.NAMESPACE_CR + "fields/";
        public const string DAV = WebDav.NsDAV;
    }

    /// <summary>
    /// The classes from here on repeat the protocol namespace or "DAV:" under the names other files
    /// use; each must stay equal to the value it copies.
    /// </summary>
    internal static class LfNamespaces
    {
        public const string CrNamespace = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class XmlConstants
    {
        public const string LfNameSpace = ProtocolUtil.NAMESPACE_CR;
        public const string WebDavNameSpace = WebDav.NsDAV;
    }

    internal static class ServerXmlNamespaces
    {
        public const string CR = ProtocolUtil.NAMESPACE_CR;
        public const string DAV = WebDav.NsDAV;
    }

    internal static class ProtocolStrings
    {
        public const string xmlNs_cr = ProtocolUtil.NAMESPACE_CR;
    }

    /// <summary>HTTP verbs.</summary>
    internal static class HttpStrings
    {
        public const string Post = "POST";
        /// <summary>
        /// XREPORT is a verb of this protocol only, next to the standard POST.
        /// </summary>
        public const string XReport = "XREPORT";
    }

    /// <summary>Names of the version-label XML.</summary>
    internal static class Lfxml
    {
        public const string Namespace = ProtocolUtil.NAMESPACE_CR;
        public const string DavNamespace = WebDav.NsDAV;
        public const string EleDocversion = "docversion";
        public const string EleSubjectSet = "subject-set";
        public const string EleSubject = "subject";
        public const string EleLabelNameSet = "label-name-set";
        public const string EleLabelName = "label-name";
        public const string EleComment = "comment";
        public const string ElePset = "pset";
        public const string ElePropfind = "propfind";
        /// <summary>
        /// Property updates use PROPPATCH, WebDAV's verb for that.
        /// </summary>
        public const string VerbUpdate = "PROPPATCH";
        public const string VerbPropFind = "PROPFIND";
        public const string VerbDelete = "DELETE";
    }

    /// <summary>XML names and header names of trustee and account XML.</summary>
    internal static class Constants
    {
        public const string LF_XML_NAMESPACE = ProtocolUtil.NAMESPACE_CR;
        public const string LF_XML_NAMESPACE_PREFIX = "LF";
        public const string WEBDAV_NAMESPACE = WebDav.NsDAV;
        /// <summary>
        /// "D" is the prefix these writers give "DAV:"; readers still match by URI.
        /// </summary>
        public const string WEBDAV_NAMESPACE_PREFIX = "D";

        /// <summary>
        /// These names are compared as exact strings, so changing one changes what it matches.
        /// </summary>
        public const string INFO_SESSION = "Session";
        public const string INFO_PENDING = "Pending";
        public const string INFO_WILL_DELETE = "WillDelete";
        public const string INFO_ACCESS_CONTROL_TYPE = "AccessControlType";
        public const string INFO_ACCESS_MASK = "AccessMask";
        public const string INFO_ACCOUNT_REFERENCE = "AccountReference";
        public const string INFO_IDENTITY_REFERENCE = "IdentityReference";
        public const string INFO_INHERITANCE_FLAGS = "InheritanceFlags";
        public const string INFO_INHERITED_FROM = "InheritedFrom";
        public const string INFO_IS_INHERITED = "IsInherited";
        public const string INFO_PROPAGATION_FLAGS = "PropagationFlags";

        /// <summary>Size of the buffers used when content is copied.</summary>
        public const int BufferSize8K = 8192;

        internal static class Tags
        {
            public const string Trustee = "trustee";
            public const string WinAcct = "winacct";
            public const string LFDSAcct = "lfdsacct";
            public const string LdapAcct = "ldapacct";
            public const string Groups = "groups";
            public const string LinkedAccounts = "linkedaccounts";
            public const string AccessTokenInfo = "accesstokeninfo";
            public const string Watermark = "watermark";
        }

        internal static class Attributes
        {
            public const string Id = "id";
            public const string Name = "name";
            public const string Sid = "sid";
            public const string Text = "text";
        }

        internal static class Headers
        {
            /// <summary>
            /// Request header that names the repository a request is for.
            /// </summary>
            public const string XLFRepository = "X-LF-Repository";
        }
    }

    /// <summary>Serialization keys and names of the older protocol.</summary>
    internal static class LegacyConstants
    {
        public const string NS_CR = ProtocolUtil.NAMESPACE_CR;
        public const string ELT_ENTRY = "entry";
        public const string ELT_SCHEMA = "schema";
        public const string ELT_TEXT = "text";
        public const string ATTR_TIMESTAMP = "timestamp";
        public const string ATTR_JENTRYID = "jentryid";
        /// <summary>
        /// Range is the standard HTTP header for asking for part of a body.
        /// </summary>
        public const string HEADER_RANGE = "Range";
        public const string HEADER_IF = "If";
        public const string HEADER_CONTENT_TYPE = "Content-Type";
        /// <summary>The checksum the server stores for content it sends (hex digits), and its algorithm ("MD5", "SHA1", ...).</summary>
        public const string HEADER_CHECKSUM = "X-LF-Checksum";
        /// <summary>
        /// The algorithm header names how HEADER_CHECKSUM's hex digits were computed.
        /// </summary>
        public const string HEADER_CHECKSUM_ALGORITHM = "X-LF-ChecksumAlgorithm";
    }

    /// <summary>Namespaces of the protocol, as some files name them.</summary>
    internal static class WebDAV
    {
        public const string CRNamespace = ProtocolUtil.NAMESPACE_CR;
        public const string DavNamespace = "DAV:";
        public const string FieldNamespace = ProtocolUtil.NAMESPACE_CR + "fields/";
    }

    internal static class BaseRepository
    {
        public const string LFNamespace = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class IConstants
    {
        public const string CUSTOM_ROLLS_NAMESPACE = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class Ns
    {
        public const string Url = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class Globals
    {
        public const string LF_NAMESPACE = ProtocolUtil.NAMESPACE_CR;
        public const string DAV_NAMESPACE = "DAV:";
    }

    internal static class Namespace
    {
        public const string LFCR = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class EntryXml
    {
        public const string XmlNamespace = ProtocolUtil.NAMESPACE_CR;
    }

    internal static class XmlNamespace
    {
        public const string WEBDAV = "DAV:";
    }

    /// <summary>WebDAV privilege names of the field rights.</summary>
    internal static class AccessDescriptorConstants
    {
        /// <summary>
        /// The values are the privilege names as the server writes them. Modify maps to
        /// "write-properties", so a constant's name and its text need not agree.
        /// </summary>
        public const string FieldRightRead = "read";
        public const string FieldRightWriteContent = "write-content";
        public const string FieldRightWriteOnce = "write-once";
        public const string FieldRightModify = "write-properties";
        public const string FieldRightDelete = "delete";
        public const string FieldRightReadAcl = "read-acl";
        public const string FieldRightWriteAcl = "write-acl";
        public const string FieldRightWriteOwner = "write-owner";
    }

    /// <summary>Server versions by the client product that shipped with them.</summary>
    internal static class LfVersion
    {
        /// <summary>
        /// Pairs a client product number with server version LF_83, so the two numbers need not
        /// match.
        /// </summary>
        public const LFVersion WebAccess8_5 = LFVersion.LF_83;
    }

    /// <summary>Entry rights by the names of the entry ACL's privilege table; the values are those of <see cref="EntryRights"/>.</summary>
    internal enum ObnevioRights
    {
        /// <summary>
        /// Each value equals its EntryRights member, so a cast either way keeps the right. Where
        /// the table's name differs, the name changes but the value stays: WriteProperties is
        /// WriteMetadata, CloseFolder is Close, FreezeEntry is Freeze.
        /// </summary>
        Browse = EntryRights.Browse,
        Read = EntryRights.Read,
        WriteContent = EntryRights.WriteContent,
        WriteProperties = EntryRights.WriteMetadata,
        CreateFolder = EntryRights.CreateFolder,
        CreateDocument = EntryRights.CreateDocument,
        Delete = EntryRights.Delete,
        Rename = EntryRights.Rename,
        AddPage = EntryRights.AddPage,
        RemovePage = EntryRights.RemovePage,
        Annotate = EntryRights.Annotate,
        SeeAnnotations = EntryRights.SeeAnnotations,
        SeeThroughRedactions = EntryRights.SeeThroughRedactions,
        SetEventDate = EntryRights.SetEventDate,
        SetReviewDate = EntryRights.SetReviewDate,
        CloseFolder = EntryRights.Close,
        FreezeEntry = EntryRights.Freeze,
        ReadPermissions = EntryRights.ReadPermissions,
        ChangePermissions = EntryRights.ChangePermissions,
        TakeOwnership = EntryRights.TakeOwnership,
    }

    /// <summary>Messages of tags and properties.</summary>
    internal static class L
    {
        /// <summary>
        /// Looked up on every get with Properties.Resources.Culture, so a culture change applies at
        /// the next read. A missing key gives null.
        /// </summary>
        public static string Tag_ContainsSession
        {
            get { return Properties.Resources.ResourceManager.GetString("Tag_ContainsSession", Properties.Resources.Culture); }
        }

        public static string Tag_EmptyTagName
        {
            get { return Properties.Resources.ResourceManager.GetString("Tag_EmptyTagName", Properties.Resources.Culture); }
        }

        public static string PropertyNames_Empty
        {
            get { return Properties.Resources.ResourceManager.GetString("PropertyNames_Empty", Properties.Resources.Culture); }
        }
    }
}
