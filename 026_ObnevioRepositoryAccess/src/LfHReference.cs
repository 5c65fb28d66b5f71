/*
 * Parses a reference URI, read as the text content of the current XML element, and classifies it
 * as a security identifier, a repository account, an LDAP account or an entry path. Known prefixes
 * on the unescaped path decide the type. Anything else is treated as a path: the scheme, host and
 * port are stripped when they match the session's repository, and the rest is converted to a user
 * path.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    internal class LfHReference
    {
        private const string sidPath = "/lf/sid/";
        private const string trusteePath = "/lf/+LF/trustee/";
        private const string ldapPath = "/lf/ldap/id/";

        public LfHReference(XmlReader reader, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Uri uri = new Uri(reader.ReadString());
            string path = ProtocolUtil.UnescapeDataString(uri.AbsolutePath);

            // The prefix is removed to leave the identifier, so "/lf/ldap/id/42" yields
            // LdapAccount with Destination "42".
            if (path.StartsWith(LfHReference.sidPath))
            {
                Type = ReferenceType.Sid;
                Destination = path.Substring(LfHReference.sidPath.Length);
            }
            else if (path.StartsWith(LfHReference.trusteePath))
            {
                Type = ReferenceType.LfAccount;
                Destination = path.Substring(LfHReference.trusteePath.Length);
            }
            else if (path.StartsWith(LfHReference.ldapPath))
            {
                Type = ReferenceType.LdapAccount;
                Destination = path.Substring(LfHReference.ldapPath.Length);
            }
            else
            {
                // Type is not assigned in this branch.
                string prefix = session.IsSecure ? "https://" : "http://";
                string hostName = prefix + session.Repository.GetIdnName();
                string serverName = prefix + session.Repository.GetIdnName() + ":" +
                    (session.IsSecure ?
                        session.Repository.SecurePort.ToString(CultureInfo.InvariantCulture) :
                        session.Repository.Port.ToString(CultureInfo.InvariantCulture));

                string originalString = ProtocolUtil.UnescapeDataString(uri.OriginalString);
                // The host-with-port form is tested first because the bare host form is its prefix
                // and would leave ":port" at the start of the path.
                if (originalString.StartsWith(serverName))
                    Destination = ProtocolUtil.ToUserPath(originalString.Substring(serverName.Length));
                else if (originalString.StartsWith(hostName))
                    Destination = ProtocolUtil.ToUserPath(originalString.Substring(hostName.Length));
                else
                    Destination = ProtocolUtil.ToUserPath(originalString);
            }
        }

        public ReferenceType Type { get; private set; }
        public string Destination { get; private set; }
    }
}
