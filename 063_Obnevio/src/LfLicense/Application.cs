using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Obnevio.LfLicense
{
    /// <summary>
    /// One application block of a licence file: the product it licenses, to whom, its limits,
    /// features, allowed server connections and module blocks (attribute name to value).
    /// </summary>
    public class Application
    {
        /// <summary>
        /// A missing attribute reads as null, 0 or Guid.Empty. A present but malformed number, Guid
        /// or date throws, so a bad file fails here rather than later.
        /// </summary>
        internal Application(XElement element)
        {
            this.Element = element;
            // A missing ProductID reads as 0.
            this.ProductID = ReadInt(element, "ProductID") ?? 0;
            this.Guid = ReadGuid(element);
            this.Name = (string)element.Attribute("Name");
            this.Version = (string)element.Attribute("Version");
            this.Serial = (string)element.Attribute("Serial");
            this.Company = (string)element.Attribute("Company");
            this.User = (string)element.Attribute("User");
            this.HostID = (string)element.Attribute("HostID");
            this.Fingerprint = (string)element.Attribute("Fingerprint");
            // RoundtripKind keeps the kind the text states: a trailing "Z" gives Utc, an offset
            // gives Local, neither gives Unspecified.
            this.Expiration = element.Attribute("Expiration") == null ? (DateTime?)null : DateTime.Parse((string)element.Attribute("Expiration"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            this.AgendaManagerProfiles = ReadInt(element, "AgendaManagerProfiles");
            this.Databases = ReadInt(element, "Databases");
            this.PageLimit = ReadInt(element, "PageLimit");
            this.PageRate = ReadInt(element, "PageRate");
            this.ReadOnlyNamedUsers = ReadInt(element, "ReadOnlyNamedUsers");
            this.ReadOnlyUsers = ReadInt(element, "ReadOnlyUsers");
            this.ReadWriteNamedUsers = ReadInt(element, "ReadWriteNamedUsers");
            this.ReadWriteUsers = ReadInt(element, "ReadWriteUsers");
            // Each list holds the text of the matching child elements in document order. It is
            // empty, never null, when there are none.
            this.Features = ReadList(element, "Feature");
            this.AddOns = ReadList(element, "AddOn");
            this.Connections = ReadList(element, "Connection");
            this.DomainNames = ReadList(element, "Domain");
            this.Modules = new Dictionary<string, Dictionary<string, string>>();
            int index = 0;
            foreach (XElement module in element.Elements("Module"))
            {
                // A module without a Name is keyed by its position among all Module elements, so
                // an unnamed second module gets the key "1". A repeated module name replaces the
                // earlier one. Inside a module, attributes without a Name share the key "", and
                // two of them make ToDictionary throw.
                this.Modules[(string)module.Attribute("Name") ?? index.ToString(CultureInfo.InvariantCulture)] =
                    module.Elements("Attribute").ToDictionary(attribute => (string)attribute.Attribute("Name") ?? string.Empty, attribute => (string)attribute.Attribute("Value"));
                index++;
            }
        }

        internal XElement Element { get; private set; }

        public int ProductID { get; private set; }
        public Guid Guid { get; private set; }
        public string Name { get; private set; }
        public string Version { get; private set; }
        public string Serial { get; private set; }
        public string Company { get; private set; }
        public string User { get; private set; }
        public string HostID { get; private set; }
        public string Fingerprint { get; private set; }
        public DateTime? Expiration { get; private set; }
        public int? AgendaManagerProfiles { get; private set; }
        public int? Databases { get; private set; }
        public int? PageLimit { get; private set; }
        public int? PageRate { get; private set; }
        public int? ReadOnlyNamedUsers { get; private set; }
        public int? ReadOnlyUsers { get; private set; }
        public int? ReadWriteNamedUsers { get; private set; }
        public int? ReadWriteUsers { get; private set; }
        public List<string> Features { get; private set; }
        public List<string> AddOns { get; private set; }
        public List<string> Connections { get; private set; }
        public List<string> DomainNames { get; private set; }
        public Dictionary<string, Dictionary<string, string>> Modules { get; private set; }

        public bool IsExpired()
        {
            // No expiration means the licence never expires. The expiry moment itself is not yet
            // expired.
            return this.Expiration.HasValue && this.Expiration.Value < DateTime.Now;
        }

        public bool IsFeaturePresent(string feature)
        {
            // Features match ignoring case. Element text is never null, so a null feature never
            // matches.
            return this.Features.Any(present => string.Equals(present, feature, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsMatchingVersion(int majorVersion, int minorVersion, VersionCheckType versionCheckType)
        {
            Version version;
            // A missing version, or one without at least major.minor such as "10", fails the
            // check.
            if (!System.Version.TryParse(this.Version, out version))
            {
                return false;
            }
            if (versionCheckType == VersionCheckType.Exact)
            {
                return version.Major == majorVersion && version.Minor == minorVersion;
            }
            // Any check type other than Exact means at least this minor within the same major. For
            // a licence of "10.2", (10, 1) passes, (10, 3) fails and (11, 0) fails.
            return version.Major == majorVersion && version.Minor >= minorVersion;
        }

        private static int? ReadInt(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            // An attribute that is present but empty or not an integer throws.
            return attribute == null ? (int?)null : int.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }

        private static Guid ReadGuid(XElement element)
        {
            XAttribute attribute = element.Attribute("Guid");
            return attribute == null ? Guid.Empty : new Guid(attribute.Value);
        }

        private static List<string> ReadList(XElement element, string name)
        {
            return element.Elements(name).Select(item => item.Value).ToList();
        }
    }
}
