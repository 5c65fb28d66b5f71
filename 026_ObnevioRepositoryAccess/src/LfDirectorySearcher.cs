using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Server-Side searching for LDAP servers managed by Obnevio.
    /// </summary>
    public class LfDirectorySearcher : ILfDirectorySearcher
    {
        private ISession mySession;
        ILfDirectorySearcher Interface { get { return this; } }
        /// <summary>
        /// A value of zero or less leaves out the pagesize element, so the limit is left to the
        /// server.
        /// </summary>
        int pagesize = 1000;
        /// <summary>
        /// FindChildren does not change this, so the query still sends Subtree unless it is set
        /// explicitly.
        /// </summary>
        System.DirectoryServices.SearchScope scope = System.DirectoryServices.SearchScope.Subtree;

        /// <summary>
        /// Initialize the searcher
        /// </summary>
        /// <param name="session">Session</param>
        public LfDirectorySearcher(ISession session)
        {
            mySession = session;
        }

        /// <summary>
        /// Session used in making requests.
        /// </summary>
        public Session Session
        {
            get { return (Session)Interface.Session; }
            set { Interface.Session = value; }
        }

        ISession ILfDirectorySearcher.Session
        {
            get { return mySession; }
            set { mySession = value; }
        }

        /// <summary>
        /// Gets or sets the ldap server profile id.
        /// </summary>
        public int LdapServerProfileId { get; set; }

        /// <summary>
        /// Gets or sets the filter string.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of records the search will fetch.
        /// </summary>
        /// <value>
        /// The desired maximum number of records. The default is 1000.
        /// </value>
        public int PageSize
        {
            get { return pagesize; }
            set { pagesize = value; }
        }

        /// <summary>
        /// Gets or sets the flags to modify the query.
        /// </summary>
        public LfDirectorySearchFlags Flags { get; set; }

        /// <summary>
        /// Gets or sets a collection containing the list of properties to retrieve during the search.
        /// </summary>
        public StringCollection PropertiesToLoad { get; set; }

        /// <summary>
        /// Gets or sets the scope of the search.
        /// </summary>
        public System.DirectoryServices.SearchScope SearchScope
        {
            get { return scope; }
            set { scope = value; }
        }

        /// <summary>
        /// Gets or sets the LfDirectoryEntry object that is used as the starting point in the directory server's hierarchy.
        /// </summary>
        public LfDirectoryEntry SearchRoot { get; set; }

        /// <summary>
        /// Gets or sets whether the Obnevio Server should return results as soon as available.
        /// </summary>
        /// <remarks>
        /// If set to FALSE, then Obnevio will wait until operation is completed (which may take a while) before 
        /// returning results.
        /// </remarks>
        public bool Asynchronous { get; set; }

        /// <summary>
        /// Gets or sets whether to load the properties of each entry.
        /// </summary>
        public bool LoadProperties { get; set; }

        /// <summary>
        /// Performs a search for all childern of the root.
        /// </summary>
        public LfSearchResultCollection FindAll()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return DoSearch(true);
        }

        /// <summary>
        /// Performs a search for immediate children of the root.
        /// </summary>
        public LfSearchResultCollection FindChildren()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return DoSearch(false);
        }

        /// <summary>
        /// Throws InvalidOperationException before any request is made unless the session is
        /// authenticated and the profile id is positive.
        /// </summary>
        LfSearchResultCollection DoSearch(bool findAll)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.Session == null || !this.Session.IsAuthenticated) throw new InvalidOperationException("Connection hasn't been initialized");
            if (LdapServerProfileId <= 0) throw new InvalidOperationException("Ldap Server profile must be specified.");
            using (var req = SessionHelper.CreateRequest(this.Session, GetUri(findAll)))
            {
                req.Method = "XQUERYLDAP";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                req.Headers.Add("X-LF-Repository", this.Session.Repository.GetIdnName());
                var writer = XmlWriter.Create(req.GetRequestStream());
                ToXml(writer);
                // Closing the writer flushes the buffered query into the request stream, so it has
                // to happen before the request is sent.
                writer.Close();

                using (var res = SessionHelper.SendRequest(Session, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                    using (var reader = XmlUtil.GetStdReader(res.GetResponseStream()))
                    {
                        // The reader and the response are both disposed as soon as this returns.
                        return new LfSearchResultCollection(reader, LdapServerProfileId, this.Session);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the query body. Attributes to load, search base, filter and page size are left
        /// out when unset. Scope, flags and the wait flag are always sent as integers in invariant
        /// culture.
        /// </summary>
        void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            writer.WriteStartElement("LF", "ldapquery", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("xmlns", "D", null, "DAV:");

            writer.WriteStartElement("LF", "ldapserverprofile", "http://obnevio.com/namespaces/cr/");
            writer.WriteElementString("LF", "id", "http://obnevio.com/namespaces/cr/", LdapServerProfileId.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
            // Empty names are dropped, but the ldapattributes element is still written even when
            // every name is empty.
            if (PropertiesToLoad != null && PropertiesToLoad.Count > 0)
            {
                writer.WriteStartElement("LF", "ldapattributes", "http://obnevio.com/namespaces/cr/");
                foreach (string prop in PropertiesToLoad)
                {
                    if (!string.IsNullOrEmpty(prop))
                    {
                        writer.WriteStartElement("LF", "ldapattribute", "http://obnevio.com/namespaces/cr/");
                        writer.WriteAttributeString("name", prop);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            if (SearchRoot != null && !string.IsNullOrEmpty(SearchRoot.DistinguishedName))
            {
                writer.WriteElementString("LF", "searchbase", "http://obnevio.com/namespaces/cr/", SearchRoot.DistinguishedName);
            }
            if (!string.IsNullOrEmpty(Filter))
            {
                writer.WriteElementString("LF", "searchfilter", "http://obnevio.com/namespaces/cr/", Filter);
            }
            if (PageSize > 0)
            {
                writer.WriteElementString("LF", "pagesize", "http://obnevio.com/namespaces/cr/", PageSize.ToString(CultureInfo.InvariantCulture));
            }
            // The enum's numeric value is sent: Base is 0, OneLevel is 1 and Subtree is 2.
            writer.WriteElementString("LF", "searchscope", "http://obnevio.com/namespaces/cr/", ((int)SearchScope).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("LF", "flags", "http://obnevio.com/namespaces/cr/", ((int)Flags).ToString(CultureInfo.InvariantCulture));
            // The value is inverted: Asynchronous false sends 1, asking the server to wait until
            // the operation completes.
            writer.WriteElementString("LF", "wait-until-finished", "http://obnevio.com/namespaces/cr/", Asynchronous ? "0" : "1");
            writer.WriteEndElement();
        }

        /// <summary>
        /// FindAll adds no type query. Both forms carry loadvals, which follows LoadProperties and
        /// does not depend on PropertiesToLoad. A children search with LoadProperties set gives
        /// type=children and loadvals=1.
        /// </summary>
        HttpUrl GetUri(bool findall)
        {
            var url = new HttpUrl("/+LF/ldapquery/execute");
            if (!findall)
                url.InsertQuery("type", "children");
            url.InsertQuery("loadvals", LoadProperties ? "1" : "0");

            return url;
        }
    }
}
