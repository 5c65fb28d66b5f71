/*
 * Keeps a local cache of tenant records read from a server and sends tenant changes to that server
 * as XML over HTTP. GetFromServerInstance checks the server's version and then calls the private
 * constructor, which stores the server and fills the cache through Refresh. Refresh and
 * DefineNewTenant parse each tenant element with ReadTenantFromXML. The methods that create,
 * update or remove a tenant first look it up in the cache through FindTenant, send a request over
 * a fresh session, and change the cache only after the server answers with status 200. GetTenant
 * hands out copies made with CopyFrom, while GetTenantCollection wraps the cached list itself.
 */
using Obnevio.RepositoryAccess.Properties;
using MileVia.Security.Principal;
using MileVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Represents a tenant database.
    /// </summary>
    [Serializable]    
    public sealed class TenantDatabase : System.MarshalByRefObject
    {
        /// <summary>
        /// Source of a new session for every request. The constructor sets it once. Refresh and
        /// DefineNewTenant throw InvalidOperationException when it is null.
        /// </summary>
        private Server serverInstance;
        /// <summary>
        /// The cache. Refresh fills it, and DefineNewTenant, UpdateTenant and RemoveTenant keep it
        /// in step after each successful response. FindTenant searches it from the front, so
        /// lookups see only tenants loaded or added here. Its order carries no meaning, because
        /// UpdateTenant moves the updated entry to the end.
        /// </summary>
        private List<Tenant> m_tenants = new List<Tenant>();



        /// <summary>
        /// Gets the number of tenants.
        /// </summary>
        public int TenantCount
        {
            get
            {
                // Counts the cached entries without calling the server, so the value matches the
                // last Refresh plus any local changes made since.
                return this.m_tenants.Count;
            }
        }



        /// <summary>
        /// Private, so outside code creates instances through GetFromServerInstance, which also
        /// applies the version check.
        /// </summary>
        [System.Security.SecurityCritical]
        private TenantDatabase(Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Stored before Refresh runs, because Refresh reads serverInstance to open its
            // session.
            this.serverInstance = server;

            if (server != null)
            {
                // Filling the cache here means a new instance can answer FindTenant-based calls at
                // once. Any protocol or parse error from Refresh escapes the constructor, and no
                // instance is returned.
                Refresh();
            }
            else
            {
                throw new ArgumentNullException("Server");
            }
        }

        /// <summary>
        /// Constructs a TenantDatabase object.
        /// </summary>
        /// <param name="server">
        /// The server for current operation. It must not be null.
        /// </param>
        [System.Security.SecurityCritical]
        public static TenantDatabase GetFromServerInstance(Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (server == null)
            {
                throw new ArgumentNullException("Server");
            }
            // VersionNumber is compared as a plain integer. For example, 915 throws and 920 or
            // above goes on.
            if (server.VersionNumber < 920)
            {
                throw new InvalidOperationException("The multitenancy feature requires LFS 9.2 or higher.");
            }
            return new TenantDatabase(server);
        }

        /// <summary>
        /// Retrieving Tenant from the XmlReader.
        /// </summary>
        /// <param name="reader">
        /// The XmlReader object.
        /// </param>
        /// <returns> A Tenant retrieved.
        /// </returns>
        private Tenant ReadTenantFromXML(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Collects fields as their elements are met. The tenant is returned only if the
            // closing tenant tag is reached.
            Tenant tenant = new Tenant();
            // Stays null when the reader hits EOF before the tenant end tag, as with a truncated
            // reply. Callers treat null as no tenant and skip it.
            Tenant result = null;
            // The reader is expected to sit on a tenant start element. Each pass moves it forward
            // through a content read, a Skip, or the Read at the bottom, so every node is passed
            // over once.
            while (!reader.EOF)
            {
                // The tests below are separate ifs, not else-ifs. ReadElementContentAsInt leaves
                // the reader on the node after the element, and a later test in the same pass can
                // consume that node. For example, tenantid immediately followed by name are both
                // read in one pass.
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                {
                    if (reader.LocalName == "tenantid")
                    {
                        // ReadElementContentAsInt throws when the text is not a valid integer, and
                        // that exception leaves this method and its caller.
                        tenant.TenantID = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "name")
                    {
                        // ReadString leaves the reader on the name end tag. No later test matches
                        // that tag, so the Read at the bottom moves past it.
                        tenant.TenantName = reader.ReadString();
                    }
                    if (reader.LocalName == "attachedrepositoriesallowed")
                    {
                        tenant.RepositoryLimit = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "namedusers")
                    {
                        tenant.ReadWriteNamedUserLicense = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "readonlynamedusers")
                    {
                        tenant.ReadOnlyNamedUserLicense = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "restrictednamedusers")
                    {
                        tenant.RestrictedNamedUserLicense = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "lfnamedusers")
                    {
                        tenant.ReadWriteLFNamedUserLicense = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "readonlylfnamedusers")
                    {
                        tenant.ReadOnlyLFNamedUserLicense = reader.ReadElementContentAsInt();
                    }
                    if (reader.LocalName == "restrictedlfnamedusers")
                    {
                        tenant.RestrictedLFNamedUserLicense = reader.ReadElementContentAsInt();
                    }

                    if (reader.LocalName == "features")
                    {
                        // An empty features element has no children or end tag to look for. The
                        // reader stays on it and the bottom Read moves on, so Features is left as
                        // the new Tenant had it.
                        if (!reader.IsEmptyElement)
                        {
                            // Steps into the first child of features so the inner loop starts on
                            // content, not on the features tag itself.
                            reader.Read();
                            while (!reader.EOF)
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                {
                                    if (reader.LocalName == "feature")
                                    {
                                        // After ReadString the reader is on the feature end tag.
                                        // The next inner pass sees that tag, which is neither a
                                        // start element nor the features end tag, and Skip moves
                                        // past it.
                                        tenant.Features.Add(reader.ReadString());
                                    }
                                    else
                                    {
                                        reader.Skip();
                                    }
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement
                              && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                              && reader.LocalName == "features")
                                {
                                    // Leaves the reader on the features end tag. The outer loop's
                                    // bottom Read then advances to the next field.
                                    break;
                                }
                                else
                                {
                                    reader.Skip();
                                }
                            }
                        }
                    }
                    // A numeric read may have stopped on the closing tenant tag; it is handled on
                    // the next pass instead of being passed over.
                    if (reader.NodeType == XmlNodeType.EndElement
                      && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                      && reader.LocalName == "tenant")
                    {
                        continue;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement
                  && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                  && reader.LocalName == "tenant")
                {
                    // This is the one exit that returns a tenant. The reader stays on the tenant
                    // end tag, so a caller's next ReadToFollowing searches onward from there.
                    result = tenant;
                    break;
                }
                else
                {
                    // Skips whitespace, text, and elements from other namespaces together with
                    // their subtrees. The continue bypasses the bottom Read, which would otherwise
                    // also drop the node that follows.
                    reader.Skip();
                    continue;
                }
                // Advances past a node the tests above left the reader on, such as an end tag left
                // by ReadString, or an element in the namespace that no test matched.
                reader.Read();
            }
            return result;
        }

        /// <summary>
        /// Reloads the cached tenant information from the server.
        /// </summary>
        [System.Security.SecurityCritical]
        public void Refresh()
        {
            // Replaces the cache with the server's full list. The constructor calls it, and
            // GetTenantCollection calls it when the cache is empty.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (serverInstance != null)
            {
                HttpUrl url = new HttpUrl("/+LF/tenant");
                // The license counts that ReadTenantFromXML fills are parsed from this reply,
                // which is requested with includeLicense=T.
                url.InsertQuery("includeLicense", "T");
                // The nested using blocks dispose the response, request and session even when
                // DecodeError or parsing throws.
                using (ServerSession session = serverInstance.GetServerSess())
                {
                    using (Obnevio.HttpClient.HttpRequest request = session.CreateRequest(url))
                    {
                        request.Method = "GET";
                        request.ContentType = "application/xml; charset=\"utf-8\"";

                        using (var response = session.SendRequest(request))
                        {
                            // Any status other than 200, including other 2xx codes, becomes an
                            // exception from ProtocolUtil.DecodeError. The cache stays as it was.
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                throw ProtocolUtil.DecodeError(response);
                            }
                            // A zero content length leaves the cache untouched rather than
                            // emptying it. Any other value, including a negative one, goes on to
                            // parsing.
                            if (response.ContentLength != 0)
                            {
                                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                                // The col element must be found before anything is changed. A
                                // reply without it throws MalformedDataException, and the old
                                // cache survives.
                                if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
                                {
                                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                                }
                                // Cleared only after the col check passes. A parse error after
                                // this point can still leave the cache holding only the tenants
                                // read so far.
                                m_tenants.Clear();
                                while (!reader.EOF)
                                {
                                    // When no further tenant element exists, ReadToFollowing
                                    // returns false and leaves the reader at EOF, which ends the
                                    // loop. Tenants that come back as null are left out.
                                    if (reader.ReadToFollowing("tenant", "http://obnevio.com/namespaces/cr/"))
                                    {
                                        Tenant tenant = ReadTenantFromXML(reader);
                                        if (tenant != null)
                                        {
                                            m_tenants.Add(tenant);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Creates a new tenant.
        /// </summary>
        /// <param name="tenantName">
        /// The name of the new tenant. If the name already exists, then the method throws an exception.
        /// </param>
        [System.Security.SecurityCritical]
        public void DefineNewTenant(string tenantName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only the name is set. Every other field keeps whatever a new Tenant holds, and the
            // overload below sends those values as they are.
            var tenant = new Tenant();
            tenant.TenantName = tenantName;
            DefineNewTenant(tenant);
        }
  

        /// <summary>
        /// Defines a new tenant.
        /// </summary>
        /// <param name="tenant">
        /// The new tenant. If name already exists, then exception is thrown.
        /// </param>
        [System.Security.SecurityCritical]
        public void DefineNewTenant(Tenant tenant)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The duplicate check compares names against the cache only, using case-sensitive
            // ordinal string equality. A name that differs only in case, or that is missing from
            // the cache, passes this check.
            if (FindTenant(tenant.TenantName) != -1)
            {
                throw new System.ArgumentException("Tenant already exist", "Tenant");
            }
            if (serverInstance != null)
            {
                using (ServerSession session = serverInstance.GetServerSess())
                {
                    using (var request = session.CreateRequest(new HttpUrl("/+LF/tenant")))
                    {
                        // Receives the tenant parsed from the server's reply. The new ID is taken
                        // from it.
                        Tenant result = null;
                        request.Method = "POST";
                        request.ContentType = "application/xml; charset=\"utf-8\"";
                        // The body is written straight into the request stream before SendRequest.
                        // Close flushes the writer so the whole document goes out. The order is:
                        // name, repository limit, six license counts, features.
                        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                        // The LF prefix is declared on the root. The child elements name only the
                        // namespace, so XmlWriter reuses that prefix while it is in scope.
                        writer.WriteStartElement("LF", "tenant", "http://obnevio.com/namespaces/cr/");
                        writer.WriteElementString("name", "http://obnevio.com/namespaces/cr/", tenant.TenantName);
                        writer.WriteElementString("attachedrepositoriesallowed", "http://obnevio.com/namespaces/cr/", tenant.RepositoryLimit.ToString());

                        writer.WriteElementString("namedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadWriteNamedUserLicense.ToString());
                        writer.WriteElementString("readonlynamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadOnlyNamedUserLicense.ToString());
                        writer.WriteElementString("restrictednamedusers", "http://obnevio.com/namespaces/cr/", tenant.RestrictedNamedUserLicense.ToString());
                        writer.WriteElementString("lfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadWriteLFNamedUserLicense.ToString());
                        writer.WriteElementString("readonlylfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadOnlyLFNamedUserLicense.ToString());
                        writer.WriteElementString("restrictedlfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.RestrictedLFNamedUserLicense.ToString());

                        // The features element is written even when Features is empty, producing
                        // an empty element. ReadTenantFromXML handles that case through its
                        // IsEmptyElement check.
                        writer.WriteStartElement("LF", "features", "http://obnevio.com/namespaces/cr/");
                        foreach (string fea in tenant.Features)
                        {
                            writer.WriteElementString("feature", "http://obnevio.com/namespaces/cr/", fea);
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.Close();

                        using (var response = session.SendRequest(request))
                        {
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                throw ProtocolUtil.DecodeError(response);
                            }

                            if (response.ContentLength != 0)
                            {
                                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                                // The reply is searched for its first tenant element. If none is
                                // found, result stays null and the cache is not changed, so only a
                                // later Refresh would list the tenant.
                                if (reader.ReadToFollowing("tenant", "http://obnevio.com/namespaces/cr/"))
                                {
                                    result = ReadTenantFromXML(reader);
                                }
                                if (result != null)
                                {
                                    // The server-assigned ID is saved before CopyFrom and written
                                    // back after it. Whatever CopyFrom does to TenantID, the
                                    // cached entry carries the reply's ID while every other field
                                    // holds the caller's values.
                                    int realID = result.TenantID;
                                    result.CopyFrom(tenant);
                                    result.TenantID = realID;
                                    // The cached object is the one parsed from the reply. The
                                    // caller's tenant object is neither cached nor given the new
                                    // ID.
                                    this.m_tenants.Add(result);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Updates a specified tenant. Tenant id must be set, and valid for method to be successful.
        /// </summary>
        [System.Security.SecurityCritical]
        public void UpdateTenant(Tenant tenant)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The tenant is looked up by ID, not by name, so the update may rename it. The tenant
            // must already be in the cache.
            int tenantIndex = FindTenant(tenant.TenantID);
            if (tenantIndex == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }           
            HttpUrl url = new HttpUrl("/+LF/tenant");
            // The request uses the same POST and body layout as DefineNewTenant. The tenantid
            // query parameter is what sets this request apart.
            url.InsertQuery("tenantid", tenant.TenantID);
            // serverInstance is used here without the null check that Refresh and DefineNewTenant
            // make.
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", "tenant", "http://obnevio.com/namespaces/cr/");
                    writer.WriteElementString("name", "http://obnevio.com/namespaces/cr/", tenant.TenantName);
                    writer.WriteElementString("attachedrepositoriesallowed", "http://obnevio.com/namespaces/cr/", tenant.RepositoryLimit.ToString());

                    writer.WriteElementString("namedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadWriteNamedUserLicense.ToString());
                    writer.WriteElementString("readonlynamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadOnlyNamedUserLicense.ToString());
                    writer.WriteElementString("restrictednamedusers", "http://obnevio.com/namespaces/cr/", tenant.RestrictedNamedUserLicense.ToString());
                    writer.WriteElementString("lfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadWriteLFNamedUserLicense.ToString());
                    writer.WriteElementString("readonlylfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.ReadOnlyLFNamedUserLicense.ToString());
                    writer.WriteElementString("restrictedlfnamedusers", "http://obnevio.com/namespaces/cr/", tenant.RestrictedLFNamedUserLicense.ToString());

                    writer.WriteStartElement("LF", "features", "http://obnevio.com/namespaces/cr/");
                    foreach (string fea in tenant.Features)
                    {
                        writer.WriteElementString("feature", "http://obnevio.com/namespaces/cr/", fea);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Close();

                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                        // The cached object is updated in place and moved to the end. For example,
                        // with cache [A, B, C], updating A gives [B, C, A]. Any TenantCollection
                        // already handed out wraps this same list and sees the new order and
                        // values.
                        Tenant cachedTenant = m_tenants[tenantIndex];
                        m_tenants.RemoveAt(tenantIndex);
                        cachedTenant.CopyFrom(tenant);
                        m_tenants.Add(cachedTenant);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the tenant based on its id from the server.
        /// </summary>
        /// <param name="tenant">
        /// The tenant to be removed from the server.
        /// </param>
        /// <param name="forceDeletion">
        /// True if attempt the removal tenant regardless, false otherwise.
        /// </param>
        [System.Security.SecurityCritical]
        public void RemoveTenant(Tenant tenant, bool forceDeletion = false)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Forwards by ID. The cache must still hold an entry with this tenant's ID, whatever
            // its name is now.
            RemoveTenant(tenant.TenantID, forceDeletion);
        }

        /// <summary>
        /// Removes a specified tenant based on its name.
        /// </summary>
        /// <param name="tenantName">
        /// The tenant name
        /// </param>
        /// <param name="forceDeletion">
        /// True if attempt the removal tenant regardless, false otherwise.
        /// </param>
        [System.Security.SecurityCritical]
        public void RemoveTenant(string tenantName, bool forceDeletion = false)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The name is resolved through the cache, using the same case-sensitive equality as
            // the duplicate check. The ID overload then looks the tenant up again by ID.
            int tenantIndex = FindTenant(tenantName);
            if (tenantIndex == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }
            RemoveTenant(m_tenants[tenantIndex].TenantID, forceDeletion);
        }

        /// <summary>
        /// Removes the tenant with provided id.
        /// </summary>
        /// <param name="tenantID">
        /// The tenant's id to be removed.
        /// </param>
        /// <param name="forceDeletion">
        /// True if attempt the removal tenant regardless, false otherwise.
        /// </param>
        [System.Security.SecurityCritical]
        public void RemoveTenant(int tenantID, bool forceDeletion = false)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var tenantIndex = FindTenant(tenantID);
            if (tenantIndex == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }            
            var url = new HttpUrl("/+LF/tenant");
            url.InsertQuery("tenantid", tenantID);
            // Deletion is requested with POST and deleteTenant=T on the same tenant URL, not with
            // an HTTP DELETE.
            url.InsertQuery("deleteTenant", "T");
            if (forceDeletion)
            {
                // Added only when true. When false, no forceDeletion parameter is sent at all.
                url.InsertQuery("forceDeletion", "T");
            }
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";

                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                        // Removes the entry at the index found before the request was sent.
                        // Nothing in this method changes the list in between.
                        m_tenants.RemoveAt(tenantIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of tenant administrators.
        /// </summary>
        /// <param name="tenantID">
        /// The tenant id.
        /// </param>
        /// <returns> A list of administrator's SID.
        /// </returns>
        [System.Security.SecurityCritical]
        public List<LFSecurityIdentifier> GetTenantAdmins(int tenantID)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The cache is checked only to confirm the ID is known. The admin list itself is not
            // cached and is fetched from the server on every call.
            if (FindTenant(tenantID) == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }
            List<LFSecurityIdentifier> admins = new List<LFSecurityIdentifier>();            
            HttpUrl url = new HttpUrl("/+LF/tenant");
            url.InsertQuery("tenantid", tenantID);
            // The request asks for admins with includeAdmins=T, which the parser below reads from
            // the tenantadmins element.
            url.InsertQuery("includeAdmins", "T");
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "GET";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                        if (response.ContentLength != 0)
                        {
                            XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                            // Set when the first tenant's end tag is read, so only that tenant's
                            // admins are gathered. If ReadToFollowing finds no tenant, it leaves
                            // the reader at EOF, which also ends the outer loop.
                            bool readOut = false;
                            while (!reader.EOF && !readOut) 
                            {
                                if (reader.ReadToFollowing("tenant", "http://obnevio.com/namespaces/cr/"))
                                {
                                    while (!reader.EOF)
                                    {
                                        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                        {
                                            if (reader.LocalName == "tenantadmins")
                                            {
                                                // An empty tenantadmins element adds nothing. The
                                                // bottom Read then moves past it.
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.Read();
                                                    while ((!reader.EOF))
                                                    {
                                                        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                                        {
                                                            if (reader.LocalName == "sid")
                                                            {
                                                                // Each sid element's text becomes one identifier.
                                                                // ReadString leaves the reader on the sid end tag,
                                                                // and the final else of the next pass skips over it.
                                                                admins.Add(new LFSecurityIdentifier(reader.ReadString()));
                                                            }
                                                            else
                                                            {
                                                                reader.Skip();
                                                            }
                                                        }
                                                        else if (reader.NodeType == XmlNodeType.EndElement
                                                                  && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                                                                  && reader.LocalName == "tenantadmins")
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            reader.Skip();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (reader.NodeType == XmlNodeType.EndElement
                                               && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                                               && reader.LocalName == "tenant")
                                        {

                                            readOut = true;
                                            break;
                                        }
                                        else
                                        {
                                            // Whitespace and foreign nodes are skipped whole. The
                                            // continue keeps the bottom Read from also dropping
                                            // the node that follows.
                                            reader.Skip();
                                            continue;
                                        }
                                        reader.Read();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty reply, or one with no tenantadmins element, gives an empty list rather than
            // null.
            return admins;
        }

        /// <summary>
        /// Gets the names of the repositories attached to the specified tenant.
        /// </summary>
        [System.Security.SecurityCritical]
        public List<string> GetTenantRepositories(int tenantID)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This follows the same shape as GetTenantAdmins. The request uses
            // includeRepositories=T, and the parser collects repositoryname texts from the
            // tenantrepositories element of the first tenant in the reply.
            if (FindTenant(tenantID) == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }
            List<string> repos = new List<string>();
            HttpUrl url = new HttpUrl("/+LF/tenant");
            url.InsertQuery("tenantid", tenantID);
            url.InsertQuery("includeRepositories", "T");
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "GET";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                        if (response.ContentLength != 0)
                        {
                            XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                            bool readOut = false;
                            while (!reader.EOF && !readOut)
                            {
                                if (reader.ReadToFollowing("tenant", "http://obnevio.com/namespaces/cr/"))
                                {
                                    while (!reader.EOF)
                                    {
                                        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                        {
                                            if (reader.LocalName == "tenantrepositories")
                                            {
                                                if (!reader.IsEmptyElement)
                                                {
                                                    reader.Read();
                                                    while ((!reader.EOF))
                                                    {
                                                        if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                                        {
                                                            if (reader.LocalName == "repositoryname")
                                                            {
                                                                // ReadString returns the element's text and leaves
                                                                // the reader on its end tag, which the next inner
                                                                // pass skips.
                                                                repos.Add(reader.ReadString());
                                                            }
                                                            else
                                                            {
                                                                reader.Skip();
                                                            }
                                                        }
                                                        else if (reader.NodeType == XmlNodeType.EndElement
                                                                  && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                                                                  && reader.LocalName == "tenantrepositories")
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            reader.Skip();
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        else if (reader.NodeType == XmlNodeType.EndElement
                                              && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                                              && reader.LocalName == "tenant")
                                        {
                                            readOut = true;
                                            break;
                                        }
                                        else
                                        {
                                            reader.Skip();
                                            continue;
                                        }
                                        reader.Read();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty list means the reply named no repositories for this tenant, or had no
            // content.
            return repos;
        }

        /// <summary>
        /// Adds an administrator into a specified tenant.
        /// </summary>
        /// <param name="tenant">
        /// The tenant where the admin will be added into.
        /// </param>
        /// <param name="adminSid">
        /// The admin SID.
        /// </param>
        [System.Security.SecurityCritical]
        public void AddTenantAdmin(Tenant tenant, LFSecurityIdentifier adminSid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Forwards by ID, so the cache must still hold an entry with this tenant's ID.
            AddTenantAdmin(tenant.TenantID, adminSid);
        }

        /// <summary>
        /// Add an administrator to a specified tenant.
        /// </summary>
        /// <param name="tenantID">
        /// The tenant id where the admin will be added into.
        /// </param>
        /// <param name="adminSid">
        /// the admin SID.
        /// </param>
        [System.Security.SecurityCritical]
        public void AddTenantAdmin(int tenantID, LFSecurityIdentifier adminSid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The cache is used only to confirm the ID. Admins are not cached, so a success
            // changes nothing locally.
            if (FindTenant(tenantID) == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }
            HttpUrl url = new HttpUrl("/+LF/tenant");
            url.InsertQuery("tenantid", tenantID);
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", "tenant", "http://obnevio.com/namespaces/cr/");
                    // The body is a tenant element with a single addadmin child holding the SID's
                    // string form. It goes to the same URL and tenantid query that UpdateTenant
                    // uses.
                    writer.WriteElementString("addadmin", "http://obnevio.com/namespaces/cr/", adminSid.ToString());
                    writer.WriteEndElement();
                    writer.Close();


                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes an administrator of a specified tenant.
        /// </summary>
        /// <param name="tenant">
        /// The tenant where the admin will be removed from.
        /// </param>
        /// <param name="adminSid">
        /// the admin SID.
        /// </param>
        [System.Security.SecurityCritical]
        public void RemoveTenantAdmin(Tenant tenant, LFSecurityIdentifier adminSid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Forwards by ID. The same cache lookup applies as in AddTenantAdmin.
            RemoveTenantAdmin(tenant.TenantID, adminSid);
        }

        /// <summary>
        /// Removes an administrator of a specified tenant.
        /// </summary>
        /// <param name="tenantID">
        /// The tenant where the admin will be removed from. This is tenantID.
        /// </param>
        /// <param name="adminSid">
        /// The admin SID.
        /// </param>
        [System.Security.SecurityCritical]
        public void RemoveTenantAdmin(int tenantID, LFSecurityIdentifier adminSid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (FindTenant(tenantID) == -1)
            {
                throw new System.ArgumentException("Tenant not found", "Tenant");
            }
            HttpUrl url = new HttpUrl("/+LF/tenant");
            url.InsertQuery("tenantid", tenantID);
            using (ServerSession session = serverInstance.GetServerSess())
            {
                using (var request = session.CreateRequest(url))
                {
                    request.Method = "POST";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("LF", "tenant", "http://obnevio.com/namespaces/cr/");
                    // The body mirrors AddTenantAdmin, but with a deladmin element in place of
                    // addadmin.
                    writer.WriteElementString("deladmin", "http://obnevio.com/namespaces/cr/", adminSid.ToString());
                    writer.WriteEndElement();
                    writer.Close();

                    using (var response = session.SendRequest(request))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(response);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tenant collection. This collection cannot be modified, but it is safe to access.
        /// </summary>
        [System.Security.SecurityCritical]
        public TenantCollection GetTenantCollection()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An empty cache triggers a Refresh. When the server has no tenants, every call
            // reaches the server again.
            if (this.m_tenants.Count == 0)
            {
                Refresh();
            }
            // ReadOnlyCollection wraps the list rather than copying it. Later changes made by
            // Refresh, DefineNewTenant, UpdateTenant and RemoveTenant show through a collection
            // returned earlier.
            return new TenantCollection(this.m_tenants);
        }

        /// <summary>
        /// Linear search returning the index of the first entry with this ID, or -1 when none
        /// matches. If IDs repeat, the earliest entry wins.
        /// </summary>
        private int FindTenant(int tenantID)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int result = -1;
            for (int index = 0; index < m_tenants.Count; index++)
            {
                if (tenantID == m_tenants[index].TenantID)
                {
                    result = index;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses string ==, which is an ordinal, case-sensitive comparison. For example, "Sales"
        /// does not match "sales". A null name matches a cached tenant whose name is null.
        /// </summary>
        private int FindTenant(string name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int result = -1;
            for (int index = 0; index < m_tenants.Count; index++)
            {
                if (name == m_tenants[index].TenantName)
                {
                    result = index;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a cached copy of the tenant from the server based on tenant's ID. The returned object is a copy, NOT a reference. You must use TenantDatabase.UpdateTenant() to save any changes.
        /// </summary>
        /// <param name="tenantID">
        /// The tenant ID.
        /// </param>
        /// <returns>The tenant object.</returns>
        [System.Security.SecurityCritical]
        public Tenant GetTenant(int tenantID)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An unknown ID returns null rather than throwing, unlike the mutating methods.
            int tenant = FindTenant(tenantID);
            if (tenant == -1)
            {
                return null;
            }
            else
            {
                // A fresh Tenant filled through CopyFrom, so edits to it do not reach the cache
                // until passed to UpdateTenant.
                Tenant retVal = new Tenant();
                retVal.CopyFrom(m_tenants[tenant]);
                return retVal;
            }
        }

        /// <summary>
        /// Returns a cached copy of the tenant from the server based on tenant's name. The returned object is a copy, NOT a reference. You must use TenantDatabase.UpdateTenant() to save any changes.
        /// </summary>
        /// <param name="name">
        /// The tenant name.
        /// </param>
        /// <returns>The tenant object.</returns>
        [System.Security.SecurityCritical]
        public Tenant GetTenant(string name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The lookup uses the same case-sensitive name match as FindTenant. An unknown name
            // returns null.
            int tenant = FindTenant(name);
            if (tenant == -1)
            {
                return null;
            }
            else
            {
                // Returns a copy made the same way as the ID overload. The cached entry stays
                // unchanged until UpdateTenant is called.
                Tenant retVal = new Tenant();
                retVal.CopyFrom(m_tenants[tenant]);
                return retVal;
            }
        }
    }
}
