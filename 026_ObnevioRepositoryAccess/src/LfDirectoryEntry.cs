using System;
using System.DirectoryServices;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents an entry in a LDAP server.
    /// </summary>
    public class LfDirectoryEntry : ILfDirectoryEntry
    {
        private ISession mySession;
        ILfDirectoryEntry Interface { get { return this; } }

        /// <summary>
        /// Reads one directoryentry element. It stops on that element's end tag without consuming
        /// it. Properties stays null when no ldapattributes element is present.
        /// </summary>
        internal LfDirectoryEntry(ISession session, XmlReader reader, int id)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            mySession = session;
            LdapServerProfileId = id;
            //read until the end of directoryentry element, loading what we support
            while (!reader.EOF)
            {
                if (reader.LocalName == "directoryentry"
                    && reader.NodeType == XmlNodeType.EndElement
                    && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                {
                    switch (reader.LocalName)
                    {
                        case "name":
                            // The ReadElementContent calls move past the whole element, so these
                            // branches need no further Read.
                            DistinguishedName = reader.ReadElementContentAsString();
                            break;
                        case "directoryentrytype": //directoryentrytype
                            var type = reader.ReadElementContentAsInt();
                            this.DirectoryEntryType = (DirectoryEntryType)type;
                            break;
                        case "ldapattributes":
                            // The collection may leave the reader on the ldapattributes end tag.
                            // The next pass reads past it through the else branch.
                            this.Properties = new LfPropertyCollection(reader, id);
                            break;
                        default:
                            // Unknown elements are entered rather than skipped, so their children
                            // are scanned as well.
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Initialize the directory entry
        /// </summary>
        /// <param name="ldapProfileId">LDAP Profile Server Id</param>
        /// <param name="distinguishedName">Distingushed name</param>
        public LfDirectoryEntry(int ldapProfileId, string distinguishedName)
        {
            LdapServerProfileId = ldapProfileId;
            DistinguishedName = distinguishedName;
        }

        /// <summary>
        /// Gets the session that can be used to make requests against this entry
        /// </summary>
        public Session Session
        {
            // Throws InvalidCastException when the session is an ISession that is not a Session.
            get { return (Session)Interface.Session; }
        }

        /// <summary>
        /// ISession
        /// </summary>
        ISession ILfDirectoryEntry.Session
        {
            get { return mySession; }
        }

        /// <summary>
        /// Gets the distinguished name of this entry.
        /// </summary>
        public string DistinguishedName { get; private set; }

        /// <summary>
        /// Gets the property set of this entry.
        /// </summary>
        public LfPropertyCollection Properties { get; private set; }

        /// <summary>
        /// Gets the type of this entry.
        /// </summary>
        public DirectoryEntryType DirectoryEntryType { get; private set; }

        /// <summary>
        /// Gets the Ldap profile server id used in searching.
        /// </summary>
        public int LdapServerProfileId { get;  private set; }

        /// <summary>
        /// Searches the immediate children of this directory entry.
        /// </summary>
        /// <param name="pageSize">The maximum number of results to return.</param>
        /// <param name="loadProperties">Whether the property collection should be loaded.</param>
        /// <param name="asynchronous">Whether the server should return search results immediately.</param>
        /// <param name="flags">The sEt of flags that modify this search</param>
        public LfSearchResultCollection GetChildren(int pageSize, bool loadProperties, bool asynchronous, LfDirectorySearchFlags flags)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Scope keeps the searcher's default. The children restriction travels in the request
            // URL, and this entry's distinguished name becomes the search base.
            var rslt = new LfDirectorySearcher(this.Session)
            {
                PageSize = pageSize,
                LoadProperties = loadProperties,
                Asynchronous = asynchronous,
                SearchRoot = this,
                LdapServerProfileId = LdapServerProfileId,
                Flags = flags
            }.FindChildren();

            return rslt;
        }
    }
}
