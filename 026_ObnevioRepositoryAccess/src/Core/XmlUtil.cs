using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// XML helpers of the protocol: the reader settings every response is read with, the
    /// namespaces and element names, and the conversions of protocol values.
    /// </summary>
    internal static class XmlUtil
    {
        public const string CR_NAMESPACE = ProtocolUtil.NAMESPACE_CR;
        public const string CR_NS = CR_NAMESPACE;
        public const string NS_CR = CR_NAMESPACE;
        public const string NS_LF = CR_NAMESPACE;
        public const string LF_NAMESPACE = CR_NAMESPACE;
        public const string LF_NAMESPACE_URI = CR_NAMESPACE;
        public const string LfUriString = CR_NAMESPACE;
        public const string Lf4Namespace = CR_NAMESPACE;
        public const string CurrentDatabaseXmlNs = CR_NAMESPACE;
        public const string RepositoryNS = CR_NAMESPACE;
        public const string ELEMENTS_NS = CR_NAMESPACE;
        public const string LfFieldsUriString = CR_NAMESPACE + "fields/";
        public const string NS_DAV = WebDav.NsDAV;
        public const string DavUriString = WebDav.NsDAV;

        public const string LF_PREFIX = "LF";
        public const string DEFAULT_NSPREFIX = "LF";
        public const string NS_D_PREFIX = "D";
        public const string PrefixD = "D";

        public const string ContentTypeXmlUtf8 = "text/xml; charset=\"utf-8\"";

        public const string COL_ELEM = "col";
        public const string REPO_ELEM = "repository";
        public const string EXTENSION_ELEM = "extension";
        public const string DIR_ELEM = "dir";
        public const string ACCESS_LOG_PATH_ELEM = "accesslogpath";
        public const string ACCESS_LOG_FORMAT_ELEM = "accesslogformat";
        public const string WINACCT_ELEM = "winacct";
        public const string ROOTVALUE_LFDSACCT = "lfdsacct";
        public const string COLLECTION = "collection";

        /// <summary>
        /// The reader every response body is read with: no DTD, whitespace and comments skipped,
        /// the stream closed with the reader.
        /// </summary>
        public static XmlReader GetStdReader(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                IgnoreWhitespace = true,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                CloseInput = true,
            };
            return XmlReader.Create(stream, settings);
        }

        /// <summary>A name made valid as an XML local name (characters that are not allowed become _xHHHH_).</summary>
        public static string ToWebDavName(string name)
        {
            return XmlConvert.EncodeLocalName(name);
        }

        /// <summary>Reverses <see cref="ToWebDavName"/>.</summary>
        public static string FromWebDavName(string name)
        {
            return XmlConvert.DecodeName(name);
        }

        /// <summary>"1", "true" (any case) are true; "0", "false", empty are false.</summary>
        public static bool ToBoolean(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            value = value.Trim();
            if (value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase))
                return true;
            if (value == "0" || string.Equals(value, "false", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "no", StringComparison.OrdinalIgnoreCase))
                return false;
            throw new FormatException("Not a boolean value: " + value);
        }

        public static uint ToUInt32(string value)
        {
            return uint.Parse(value.Trim(), NumberStyles.None, CultureInfo.InvariantCulture);
        }

        /// <summary>An ISO 8601 date and time, or an RFC 1123 one; a value without zone is UTC.</summary>
        public static DateTime ToDateTime(string value)
        {
            DateTime result;
            if (DateTime.TryParseExact(value.Trim(), "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                return result;
            return XmlConvert.ToDateTime(value.Trim(), XmlDateTimeSerializationMode.Utc);
        }

        /// <summary>Escapes the XML special characters of a text (&amp; &lt; &gt; &quot; &apos;).</summary>
        public static string EscapeXML(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder sb = new StringBuilder(text.Length + 16);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    case '"': sb.Append("&quot;"); break;
                    case '\'': sb.Append("&apos;"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>Reverses <see cref="EscapeXML"/>.</summary>
        public static string UnEscapeXML(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
