/*
 * Keeps a local list of named users for a repository server and keeps it in step with that server.
 * Each factory stores one source (a ServerManagement, a Server with an optional tenant ID, or a
 * session) and calls Refresh. Refresh loads the list over WMI when a ServerManagement is set and
 * over HTTP otherwise. Register, update and unregister first try an HTTP POST when a Server of
 * version 920 or higher (or 0) is set. They move to WMI when the server answers MethodNotAllowed,
 * when the request fails before a response arrives, or, for updates, when the server returns error
 * 9013. Only after the server call succeeds do they change the local list, and lookups and counts
 * read that list alone.
 */
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Admin.Entities;
using Obnevio.RepositoryAccess.Http.Services;
using Obnevio.RepositoryAccess.Properties;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Xml;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Stores a Obnevio Named User database accessed from either a <see cref="ServerManagement"/>
    /// or a <see cref="Server"/> instance.
    /// </summary>
    [Serializable]
    public sealed class ObnevioNamedUserDatabase
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization; ConnectScope then opens a new
        /// connection on the first WMI call, just as it does when the scope is no longer connected.
        /// </summary>
        [NonSerializedAttribute]
        private ManagementScope scope;
        /// <summary>
        /// The constructors set just one of these three sources, and that choice decides the
        /// transport. Refresh uses WMI only for serverManagement. The write methods use HTTP only
        /// with serverInstance. ConnectScope needs serverManagement or serverInstance and throws
        /// InvalidOperationException when only sessionInstance is set.
        /// </summary>
        private ServerManagement serverManagement;
        private Server serverInstance;
        private ISession sessionInstance;

        /// <summary>
        /// Null unless the tenant constructor ran; when set, GetUri adds a tenantid query so every
        /// HTTP call targets that tenant.
        /// </summary>
        private int? targetTenantID;

        /// <summary>
        /// The local cache. The loaders replace it with a freshly built list. Register, update and
        /// unregister change it in place only after the server accepts the change.
        /// </summary>
        private List<ObnevioNamedUser> lfNamedUsers = new List<ObnevioNamedUser>();

        /// <summary>
        /// Creates a named user database from list of named users.
        /// </summary>
        /// <param name="server">The server management object.</param>
        /// <returns>A named user database from list of named users.</returns>
        [SecurityCritical]
        public static ObnevioNamedUserDatabase GetFromServerManagement(ServerManagement server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The constructor calls Refresh, so the returned object already holds the server's
            // users, and any load failure is thrown from this factory.
            return new ObnevioNamedUserDatabase(server);
        }

        [SecurityCritical]
        private ObnevioNamedUserDatabase(ServerManagement server)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            serverManagement = server;
            // Runs after serverManagement is stored, so Refresh takes the WMI branch.
            Refresh();
        }

        /// <summary>
        /// Reads the named users from the server through WMI.
        /// </summary>
        [SecurityCritical]
        public void GetObnevioNamedUsersWMI()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            ConnectScope();
            // Selects every instance of the class; each returned instance becomes one
            // ObnevioNamedUser.
            WqlObjectQuery query = new WqlObjectQuery("SELECT * from Lfcr_LfNamedUser");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
            {
                try
                {
                    // Users collect in a separate list that is assigned only after enumeration
                    // finishes, so a COM failure partway through leaves lfNamedUsers as it was
                    // before this call.
                    List<ObnevioNamedUser> namedUsers = new List<ObnevioNamedUser>();
                    foreach (ManagementObject mgmtObj in searcher.Get())
                    {
                        ObnevioNamedUser user = new ObnevioNamedUser();
                        // Properties are matched by name and any others are ignored. A property
                        // the instance lacks leaves that member at its default, null or the enum's
                        // zero value. NamedUserStatus is unboxed as int before the enum cast, so
                        // it must arrive as a boxed Int32.
                        foreach (PropertyData property in mgmtObj.Properties)
                        {
                            if (property.Name == "Name")
                                user.Name = (string)property.Value;
                            else if (property.Name == "RepositoryName")
                                user.RepositoryName = (string)property.Value;
                            else if (property.Name == "SIDString")
                                user.Sid = new LFSecurityIdentifier((string)property.Value);
                            else if (property.Name == "NamedUserStatus")
                                user.Status = (NamedUserStatus)(int)property.Value;
                        }
                        namedUsers.Add(user);
                    }
                    lfNamedUsers = namedUsers;
                }
                catch (COMException exception)
                {
                    // Keeps only the low 16 bits of the HRESULT as the repository error code; for
                    // example 0x80070005 becomes 5.
                    throw new ObnevioRepositoryException(exception.ErrorCode & ushort.MaxValue, exception);
                }
            }
        }

        [SecurityCritical]
        private void ConnectScope()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Reuses a scope that is still connected, so repeated WMI calls on one object share
            // one connection.
            if (scope != null && scope.IsConnected)
                return;
            string serverName = null;
            // A ServerManagement hands over its own scope, while a Server is reached by connecting
            // to a scope by its name. Because the constructors set only one source, at most one
            // branch applies.
            if (serverManagement != null)
            {
                serverName = serverManagement.Name;
                scope = serverManagement.GetWmiScope();
            }
            else if (serverInstance != null)
            {
                serverName = serverInstance.Name;
                scope = ProtocolUtil.ConnectToWmiScope(serverName);
            }
            else
            {
                // Reached for a database built from a session, which has no WMI source.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Creates a named user database from list of named users.
        /// </summary>
        /// <param name="server">The server object.</param>
        /// <returns>A named user database from list of named users.</returns>
        [SecurityCritical]
        public static ObnevioNamedUserDatabase GetFromServerInstance(Server server)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // No tenant is set and no version check is made; the list comes over HTTP from the
            // server's default target.
            return new ObnevioNamedUserDatabase(server);
        }

        /// <summary>
        /// Creates a named user database from list of named users.
        /// </summary>
        /// <param name="server">The server object.</param>
        /// <param name="tenantID">The target tenant ID to access.</param>
        /// <returns>A named user database from list of named users.</returns>
        [SecurityCritical]
        public static ObnevioNamedUserDatabase GetFromServerInstance(Server server, int tenantID)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same as the overload above, but every HTTP URL carries the given tenant ID, and the
            // server must report version 920 or later.
            return new ObnevioNamedUserDatabase(server, tenantID);
        }

        [SecurityCritical]
        private ObnevioNamedUserDatabase(Server server)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            serverInstance = server;
            Refresh();
        }

        /// <summary>
        /// Creates a named user database from list of named users targeting a specific tenant.
        /// </summary>
        /// <remarks>
        /// This constructor requires Repository Server version 9.2 or higher.
        /// </remarks>
        /// <param name="server">The server object.</param>
        /// <param name="tenantID">The target tenant ID to access.</param>
        /// <exception cref="InvalidOperationException">Repository Server version is lower than 9.2.</exception>
        [SecurityCritical]
        private ObnevioNamedUserDatabase(Server server, int tenantID)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            serverInstance = server;

            // Checked before any network call. Note that a VersionNumber of 0, which the write
            // methods treat as HTTP-capable, is rejected here.
            if (serverInstance.VersionNumber < 920)
                throw new InvalidOperationException("The multitenancy feature requires LFS 9.2 or higher.");

            // Set before Refresh so that the very first load's URL already includes the tenantid
            // query.
            this.targetTenantID = tenantID;
            Refresh();
        }

        [SecurityCritical]
        private void UnregisterObnevioNamedUser(SecurityIdentifier sid, int index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // HTTP is tried only for a Server of version 920 or higher, or one reporting 0;
            // ServerManagement and session sources go straight to WMI.
            if (serverInstance != null && (serverInstance.VersionNumber >= 920 || serverInstance.VersionNumber == 0))
            {
                // Stays false until a response other than MethodNotAllowed arrives. A connection
                // failure or a 405 therefore falls through to WMI, while any other server error is
                // rethrown.
                bool throwIfError = false;
                try
                {
                    using (ServerSession sess = serverInstance.GetServerSess())
                    {
                        using (HttpRequest request = sess.CreateRequest(GetUri()))
                        {
                            request.Method = "POST";
                            request.ContentType = ProtocolUtil.XML_CONTENT_TYPE;
                            XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                            w.WriteStartElement(ProtocolUtil.CR_PREFIX, "lfnameduser", ProtocolUtil.CR_NAMESPACE);
                            w.WriteElementString("sid", ProtocolUtil.CR_NAMESPACE, sid.Value);
                            // Removal over HTTP posts the same lfnameduser element used for
                            // registration, carrying only the sid and the Unknown status.
                            w.WriteElementString("lfnameduserstatus", ProtocolUtil.CR_NAMESPACE, ((int)NamedUserStatus.Unknown).ToString());
                            w.WriteEndElement();
                            // Closing the writer flushes the XML into the request stream; without
                            // it the request could be sent with an incomplete body.
                            w.Close();

                            using (HttpResponse response = sess.SendRequest(request))
                            {
                                // Example: a 405 leaves throwIfError false, so DecodeError's
                                // exception is caught below and WMI is tried; a 500 sets it true
                                // and the decoded error reaches the caller.
                                if (response.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                                    throwIfError = true;
                                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                                    throw ProtocolUtil.DecodeError(response);
                            }
                        }
                    }
                    // The local entry is removed only after an OK status. The return skips the WMI
                    // path.
                    lfNamedUsers.RemoveAt(index);
                    return;
                }
                catch
                {
                    // A bare throw rethrows the original exception with its stack intact;
                    // otherwise execution continues to the WMI call below.
                    if (throwIfError)
                        throw;
                    // Fallback to WMI
                }
            }

            ConnectScope();
            try
            {
                // Unregister is a static method invoked on the WMI class itself, not on an
                // instance, and takes the SID string as its input.
                ManagementPath path = new ManagementPath("Lfcr_LfNamedUser");
                using (ManagementClass mgmtClass = new ManagementClass(scope, path, null))
                {
                    using (ManagementBaseObject inParams = mgmtClass.GetMethodParameters("Unregister"))
                    {
                        inParams["SIDString"] = sid.Value;
                        using (ManagementBaseObject inParams2 = mgmtClass.InvokeMethod("Unregister", inParams, null))
                        {
                            // The method's output object is not read; a COM failure from
                            // InvokeMethod skips this removal and surfaces as
                            // ObnevioRepositoryException.
                            lfNamedUsers.RemoveAt(index);
                        }
                    }
                }
            }
            catch (COMException exception)
            {
                throw new ObnevioRepositoryException(exception.ErrorCode & ushort.MaxValue, exception);
            }
        }

        /// <summary>
        /// Registers a new Obnevio named user object.
        /// </summary>
        /// <param name="user">The named user to register.</param>
        [SecurityCritical]
        public void RegisterObnevioNamedUser(ObnevioNamedUser user)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Both the account name and the repository are required; a Sid on the user is optional
            // and, when present, is sent along.
            if (string.IsNullOrEmpty(user.Name) || string.IsNullOrEmpty(user.RepositoryName))
                throw new ArgumentException("The Obnevio named user is invalid.");

            if (serverInstance != null && (serverInstance.VersionNumber >= 920 || serverInstance.VersionNumber == 0))
            {
                bool throwIfError = false;
                try
                {
                    // Filled from the server's reply; it stays null when the reply has no body or
                    // no sid element, and in that case the local list is not changed.
                    SecurityIdentifier sid = null;

                    using (ServerSession sess = serverInstance.GetServerSess())
                    {
                        using (HttpRequest request = sess.CreateRequest(GetUri()))
                        {
                            request.Method = "POST";
                            request.ContentType = ProtocolUtil.XML_CONTENT_TYPE;
                            XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                            w.WriteStartElement(ProtocolUtil.CR_PREFIX, "lfnameduser", ProtocolUtil.CR_NAMESPACE);
                            // Name and RepositoryName are known to be non-empty from the check at
                            // the top, so both of their elements are always written; only sid is
                            // truly optional.
                            if (user.Sid != null)
                            {
                                w.WriteElementString("sid", ProtocolUtil.CR_NAMESPACE, user.Sid.Value);
                            }
                            if (user.Name != "")
                            {
                                w.WriteElementString("name", ProtocolUtil.CR_NAMESPACE, user.Name);
                            }
                            if (user.RepositoryName != "")
                            {
                                w.WriteElementString("repositoryname", ProtocolUtil.CR_NAMESPACE, user.RepositoryName);
                            }
                            // Status is sent as its integer value.
                            w.WriteElementString("lfnameduserstatus", ProtocolUtil.CR_NAMESPACE, ((int)user.Status).ToString());
                            w.WriteEndElement();
                            w.Close();

                            using (HttpResponse response = sess.SendRequest(request))
                            {
                                if (response.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                                    throwIfError = true;
                                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                                    throw ProtocolUtil.DecodeError(response);

                                // A reply with no body still counts as success, but nothing is
                                // added locally until the next Refresh.
                                if (response.ContentLength != 0)
                                {
                                    XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());
                                    // After the lfnameduser start tag, the loop walks to the end
                                    // of the document: elements in the CR namespace are inspected
                                    // (sid is captured) and then stepped past with Read, while any
                                    // other node is skipped with its whole subtree.
                                    if (r.ReadToFollowing("lfnameduser", ProtocolUtil.CR_NAMESPACE))
                                    {
                                        while (!r.EOF)
                                        {
                                            if (r.NodeType == XmlNodeType.Element && r.NamespaceURI == ProtocolUtil.CR_NAMESPACE)
                                            {
                                                if (r.LocalName == "sid")
                                                {
                                                    sid = new SecurityIdentifier(r.ReadString());
                                                }
                                            }
                                            else
                                            {
                                                r.Skip();
                                                continue;
                                            }

                                            r.Read();
                                        }
                                    }

                                    if (sid != null)
                                    {
                                        // Compares by converting each cached LFSecurityIdentifier
                                        // with ToSid, so the SID returned by the server matches
                                        // regardless of its wrapper type.
                                        int index = FindLfNamedUser(sid);
                                        if (index == -1)
                                        {
                                            // A new cache entry is built from the caller's values
                                            // plus the server's SID; the caller's own object is
                                            // not stored.
                                            lfNamedUsers.Add(new ObnevioNamedUser()
                                            {
                                                Name = user.Name,
                                                Sid = LFSecurityIdentifier.ToLFSid(sid),
                                                RepositoryName = user.RepositoryName,
                                                Status = user.Status,
                                            });
                                        }
                                        else
                                        {
                                            // An existing entry keeps its name and SID, takes the
                                            // new status, and is moved to the end of the list, so
                                            // the list order changes after an update.
                                            ObnevioNamedUser namedUser = lfNamedUsers[index];
                                            lfNamedUsers.RemoveAt(index);
                                            namedUser.Status = user.Status;
                                            lfNamedUsers.Add(namedUser);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Success returns here, so WMI runs only after a fallback.
                    return;
                }
                catch
                {
                    if (throwIfError)
                        throw;
                    // Fallback to WMI
                }
            }

            ConnectScope();
            try
            {
                ManagementPath path = new ManagementPath("Lfcr_LfNamedUser");
                using (ManagementClass mgmtClass = new ManagementClass(scope, path, null))
                {
                    string methodName = "Register";

                    // GetServerVersion throws ArgumentException for an incomplete Server. Example:
                    // version 910 calls Register2, while 850 calls Register.
                    if (GetServerVersion() >= 900)
                    {
                        methodName = "Register2";
                    }

                    using (ManagementBaseObject inParams = mgmtClass.GetMethodParameters(methodName))
                    {
                        // Input parameters are matched by name and any the method lacks are
                        // ignored. SIDString is left unset when the user has no Sid.
                        foreach (PropertyData param in inParams.Properties)
                        {
                            if (param.Name == "Name")
                                param.Value = user.Name;
                            else if (param.Name == "RepositoryName")
                                param.Value = user.RepositoryName;
                            else if (param.Name == "SIDString")
                            {
                                if (user.Sid != null)
                                    param.Value = user.Sid.Value;
                                continue;
                            }
                            else if (param.Name == "NamedUserStatus")
                                param.Value = (int)user.Status;
                        }

                        using (ManagementBaseObject result = mgmtClass.InvokeMethod(methodName, inParams, null))
                        {
                            // The as cast yields null when the output has no SIDString string, and
                            // sid then stays null.
                            string sidString = result.GetPropertyValue("SIDString") as string;

                            SecurityIdentifier sid = null;
                            if (sidString != null)
                                sid = new SecurityIdentifier(sidString);

                            // Unlike the HTTP path, there is no lookup by SID, so a new entry is
                            // added every time.
                            lfNamedUsers.Add(new ObnevioNamedUser()
                            {
                                Name = user.Name,
                                Sid = LFSecurityIdentifier.ToLFSid(sid),
                                RepositoryName = user.RepositoryName,
                                Status = user.Status,
                            });
                        }
                    }
                }
            }
            catch (COMException exception)
            {
                throw new ObnevioRepositoryException(exception.ErrorCode & ushort.MaxValue, exception);
            }
        }

        /// <summary>
        /// Updates an existing Obnevio named user.
        /// </summary>
        /// <param name="user">The updated named user.</param>
        [SecurityCritical]
        public void UpdateObnevioNamedUser(ObnevioNamedUser user)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Needed as a SecurityIdentifier for both the WMI object path and the unregister call.
            SecurityIdentifier sid = null;

            if (user.Sid != null)
                sid = user.Sid.ToSid();

            int index = -1;

            // The lookup uses the SID when one is given, and otherwise the name and repository
            // together, compared without regard to case; with neither, the index stays -1.
            if (user.Sid != null)
                index = FindLfNamedUser(sid);
            else if (!string.IsNullOrEmpty(user.Name) && !string.IsNullOrEmpty(user.RepositoryName))
                index = FindLfNamedUser(user.Name, user.RepositoryName);

            // Only the local cache is searched, so a user added on the server since the last
            // Refresh is reported as missing without the server being contacted.
            if (index == -1)
                throw new ObnevioRepositoryException(9329);

            // For a name-based lookup, the SID comes from the cached entry; the WMI path below
            // cannot build its object path without it.
            if (sid == null)
                sid = lfNamedUsers[index].Sid.ToSid();

            // Setting the status to Unknown means removal. Example:
            // UpdateObnevioNamedUser("jsmith", "Repo", Unknown) finds the entry and unregisters it
            // instead of posting a status change.
            if (user.Status == NamedUserStatus.Unknown)
            {
                UnregisterObnevioNamedUser(sid, index);
                return;
            }

            // Same HTTP gate and fallback rules as registration, plus the 9013 case handled below.
            if (serverInstance != null && (serverInstance.VersionNumber >= 920 || serverInstance.VersionNumber == 0))
            {
                bool throwIfError = false;
                try
                {
                    using (ServerSession sess = serverInstance.GetServerSess())
                    {
                        using (HttpRequest request = sess.CreateRequest(GetUri()))
                        {
                            request.Method = "POST";
                            request.ContentType = ProtocolUtil.XML_CONTENT_TYPE;
                            XmlWriter w = XmlWriter.Create(request.GetRequestStream());
                            w.WriteStartElement(ProtocolUtil.CR_PREFIX, "lfnameduser", ProtocolUtil.CR_NAMESPACE);
                            // The body carries only what the caller supplied, so a name-based
                            // update sends no sid even when one was found in the cache.
                            if (user.Sid != null)
                            {
                                w.WriteElementString("sid", ProtocolUtil.CR_NAMESPACE, user.Sid.Value);
                            }
                            if (user.Name != "")
                            {
                                w.WriteElementString("name", ProtocolUtil.CR_NAMESPACE, user.Name);
                            }
                            if (user.RepositoryName != "")
                            {
                                w.WriteElementString("repositoryname", ProtocolUtil.CR_NAMESPACE, user.RepositoryName);
                            }
                            w.WriteElementString("lfnameduserstatus", ProtocolUtil.CR_NAMESPACE, ((int)user.Status).ToString());
                            w.WriteEndElement();
                            w.Close();

                            using (HttpResponse response = sess.SendRequest(request))
                            {
                                if (response.StatusCode != System.Net.HttpStatusCode.MethodNotAllowed)
                                    throwIfError = true;
                                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                                {
                                    Exception exception = ProtocolUtil.DecodeError(response);
                                    if (exception != null && ((ObnevioRepositoryException)exception).ErrorCode == 9013)
                                    {
                                        // Fallback to WMI if Named user is not found
                                        throwIfError = false;
                                    }
                                    // Thrown into the catch below, where throwIfError decides
                                    // whether it reaches the caller or WMI is tried.
                                    throw exception;
                                }
                            }
                        }
                    }

                    // The cache changes only after an OK status; the entry takes the new status
                    // and moves to the end of the list.
                    ObnevioNamedUser namedUser = lfNamedUsers[index];
                    lfNamedUsers.RemoveAt(index);
                    namedUser.Status = user.Status;
                    lfNamedUsers.Add(namedUser);
                    return;
                }
                catch
                {
                    if (throwIfError)
                        throw;
                    // Fallback to WMI
                }
            }

            // Reached when the source is not an HTTP-capable Server, or after an HTTP fallback.
            ConnectScope();

            try
            {
                // The instance is addressed by its key properties. Example: a sid of
                // S-1-5-21-1-2-3-1001 gives
                // Lfcr_LfNamedUser.ServiceName="LFS",SIDString="S-1-5-21-1-2-3-1001".
                ManagementPath path = new ManagementPath("Lfcr_LfNamedUser.ServiceName=\"LFS\"" + ",SIDString=\"" + sid.Value + "\"");
                using (ManagementObject mgmtObj = new ManagementObject(scope, path, null))
                {
                    mgmtObj.SetPropertyValue("ReadOnly", null);
                    mgmtObj.SetPropertyValue("NamedUserStatus", (int)user.Status);
                    // Put writes the changed properties to the server. The cache is updated only
                    // after Put returns without a COMException.
                    mgmtObj.Put();
                    ObnevioNamedUser namedUser = lfNamedUsers[index];
                    lfNamedUsers.RemoveAt(index);
                    namedUser.Status = user.Status;
                    lfNamedUsers.Add(namedUser);
                }
            }
            catch (COMException exception)
            {
                throw new ObnevioRepositoryException(exception.ErrorCode & ushort.MaxValue, exception);
            }
        }

        /// <summary>
        /// Updates an existing Obnevio named user.
        /// </summary>
        /// <param name="name">The name of the named user.</param>
        /// <param name="repository">The name of the repository for this named user.</param>
        /// <param name="status">The new status of the Obnevio named user.</param>
        [SecurityCritical]
        public void UpdateObnevioNamedUser(string name, string repository, NamedUserStatus status)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Account name cannot be null or empty.", "name");
            if (string.IsNullOrEmpty(repository))
                throw new ArgumentException("Repository name cannot be null or empty.", "repository");

            // No Sid is set, so the update is matched by name and repository.
            UpdateObnevioNamedUser(new ObnevioNamedUser() { Name = name, RepositoryName = repository, Status = status });
        }

        /// <summary>
        /// Updates an existing Obnevio named user.
        /// </summary>
        /// <param name="ident">The identity of the named user.</param>
        /// <param name="status">The new status of the Obnevio named user.</param>
        [SecurityCritical]
        public void UpdateObnevioNamedUser(IdentityReference ident, NamedUserStatus status)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new ArgumentNullException("ident");

            SecurityIdentifier sid = ident as SecurityIdentifier;
            if (sid == null)
            {
                // Names that are not already SIDs, such as NTAccount, are translated; Translate
                // throws IdentityNotMappedException when the account cannot be resolved.
                sid = (SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier));
            }

            // Name and RepositoryName stay null, so the update is matched by SID alone.
            UpdateObnevioNamedUser(new ObnevioNamedUser() { Sid = LFSecurityIdentifier.ToLFSid(sid), Status = status });
        }

        /// <summary>
        /// Register a new Obnevio named user.
        /// </summary>
        /// <param name="name">The name of the named user.</param>
        /// <param name="repoName">The name of the repository for this named user.</param>
        /// <param name="status">The status of the Obnevio named user.</param>
        [SecurityCritical]
        public void RegisterObnevioNamedUser(string name, string repoName, NamedUserStatus status)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // No checks are made here; the overload it calls rejects an empty name or repository.
            RegisterObnevioNamedUser(new ObnevioNamedUser() { Name = name, Status = status, RepositoryName = repoName });
        }

        /// <summary>
        /// Unregisters a Obnevio named user.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <b>ident</b> cannot be null.
        /// </exception>
        /// <param name="ident">The identity of the named user.</param>
        [SecurityCritical]
        public void UnregisterObnevioNamedUser(IdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (ident == null)
                throw new ArgumentNullException("ident");

            SecurityIdentifier sid = ident as SecurityIdentifier;
            if (sid == null)
            {
                sid = (SecurityIdentifier)ident.Translate(typeof(SecurityIdentifier));
            }

            // Only the cache is searched; an identity absent there causes error 9329 without any
            // server call.
            int index = FindLfNamedUser(sid);

            if (index == -1)
                throw new ObnevioRepositoryException(9329);

            UnregisterObnevioNamedUser(sid, index);
        }

        /// <summary>
        /// Unregisters a Obnevio named user.
        /// </summary>
        /// <param name="accountName">The account name of the named user.</param>
        /// <param name="repoName">The name of the repository for this named user.</param>
        [SecurityCritical]
        public void UnregisterObnevioNamedUser(string accountName, string repoName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException("Account name cannot be null or empty.", "accountName");
            if (string.IsNullOrEmpty(repoName))
                throw new ArgumentException("Repository name cannot be null or empty.", "repoName");

            // The match ignores case; the SID the server call needs comes from the matched cache
            // entry.
            int index = FindLfNamedUser(accountName, repoName);

            if (index == -1)
                throw new ObnevioRepositoryException(9329);

            UnregisterObnevioNamedUser(lfNamedUsers[index].Sid.ToSid(), index);
        }

        /// <summary>
        /// Counts all LF named users.
        /// </summary>
        /// <returns>
        /// Returns the total number of LF Named users.
        /// </returns>
        public int ObnevioUserCount
        {
            get
            {
                // Counts the cache without contacting the server; call Refresh first to include
                // changes made elsewhere.
                return lfNamedUsers.Count;
            }
        }

        /// <summary>
        /// Counts the read only LF named users.
        /// </summary>
        /// <returns>
        /// Returns the total number of read only Obnevio named users.
        /// </returns>
        public int ReadOnlyCount
        {
            get
            {
                // Users with any other status, such as Unknown, are not in any of these three
                // counts but are still counted in ObnevioUserCount.
                return lfNamedUsers.FindAll(delegate (ObnevioNamedUser rule) { return rule.Status == NamedUserStatus.ReadOnly; }).Count;
            }
        }

        /// <summary>
        /// Counts the read/write LF named users.
        /// </summary>
        /// <returns>
        /// Returns the total number of read/write Obnevio named users.
        /// </returns>
        public int ReadWriteCount
        {
            get
            {
                // Filters the cached list on each read; the result is the count of entries whose
                // status is ReadWrite.
                return lfNamedUsers.FindAll(delegate (ObnevioNamedUser rule) { return rule.Status == NamedUserStatus.ReadWrite; }).Count;
            }
        }

        /// <summary>
        /// Counts the restricted LF named users.
        /// </summary>
        /// <returns>
        /// Returns the total number of restricted Obnevio named users.
        /// </returns>
        public int RestrictedCount
        {
            get
            {
                // Same as the other counts: it scans the cached list and does not contact the
                // server.
                return lfNamedUsers.FindAll(delegate (ObnevioNamedUser rule) { return rule.Status == NamedUserStatus.Restricted; }).Count;
            }
        }

        [SecurityCritical]
        private ObnevioNamedUserDatabase(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");

            sessionInstance = session;
            // With only sessionInstance set, Refresh loads over HTTP through the session's own
            // request.
            Refresh();
        }

        /// <summary>
        /// Instantiate the named user database from an <see cref="ISession"/> object.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <b>session</b> cannot be null.
        /// </exception>
        /// <param name="session">The session.</param>
        [SecurityCritical]
        public static ObnevioNamedUserDatabase GetFromSession(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Users are loaded at construction; the write methods on this object then go to WMI,
            // which throws InvalidOperationException for a session-only source.
            return new ObnevioNamedUserDatabase(session);
        }

        /// <summary>
        /// Updates the local named user collection information by reading it from server.
        /// </summary>
        [SecurityCritical]
        public void Refresh()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The cache is cleared first, so if loading throws, the list stays empty rather than
            // keeping old entries.
            lfNamedUsers.Clear();
            if (serverManagement != null)
            {
                GetObnevioNamedUsersWMI();
            }
            else
            {
                GetObnevioNamedUsersHTTP();
            }
        }

        /// <summary>
        /// Gets a LFNamedUser by SID.
        /// </summary>
        /// <param name="sid">The security identifier.</param>
        /// <returns>The LFNamedUser.</returns>
        [SecurityCritical]
        public ObnevioNamedUser GetObnevioNamedUser(LFSecurityIdentifier sid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (sid == null)
                throw new ArgumentNullException("sid");
            // Matches using the == operator on LFSecurityIdentifier against each cached Sid.
            int index = FindLfNamedUser(sid);
            if (index == -1)
                return null;
            // Returns a new object rather than the cached one, so changing it does not change the
            // cache; pass it to UpdateObnevioNamedUser to apply a change. NamedUserLicenseName is
            // not copied.
            return new ObnevioNamedUser()
            {
                Sid = lfNamedUsers[index].Sid,
                Name = lfNamedUsers[index].Name,
                RepositoryName = lfNamedUsers[index].RepositoryName,
                Status = lfNamedUsers[index].Status
            };
        }

        /// <summary>
        /// Gets a LFNamedUser by name.
        /// </summary>
        /// <param name="accountName">The name of the named user.</param>
        /// <param name="repoName">The repository name of the named user.</param>
        /// <returns>The LFNamedUser.</returns>
        [SecurityCritical]
        public ObnevioNamedUser GetObnevioNamedUser(string accountName, string repoName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (accountName == null || accountName == "")
                throw new ArgumentNullException("Name");
            if (repoName == null || repoName == "")
                throw new ArgumentNullException("Repository Name");
            // Matches without regard to case; for example "JSmith"/"repo" finds an entry stored as
            // "jsmith"/"Repo".
            int index = FindLfNamedUser(accountName, repoName);
            if (index == -1)
                return null;
            return new ObnevioNamedUser()
            {
                Sid = lfNamedUsers[index].Sid,
                Name = lfNamedUsers[index].Name,
                RepositoryName = lfNamedUsers[index].RepositoryName,
                Status = lfNamedUsers[index].Status
            };
        }

        /// <summary>
        /// Gets the list of of LF named users.
        /// </summary>
        /// <returns>
        /// Returns the <see cref="ObnevioNamedUserCollection"/>.
        /// </returns>
        [SecurityCritical]
        public ObnevioNamedUserCollection GetObnevioNamedUserCollection()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An empty cache triggers a reload, so if the server has no named users, every call to
            // this method refreshes again.
            if (lfNamedUsers.Count == 0)
            {
                Refresh();
            }
            // The collection is built from the current cached list.
            return new ObnevioNamedUserCollection(lfNamedUsers);
        }

        internal HttpUrl GetUri(string extraQuery = null)
        {
            // Example: with targetTenantID 5 the URL is /+LF/lfnameduser with a tenantid query of
            // 5; every call here uses the default, so no extra query is added.
            var r = new HttpUrl("/+LF/lfnameduser");
            if (targetTenantID != null)
            {
                r.InsertQuery("tenantid", targetTenantID.Value);
            }
            if (extraQuery != null)
            {
                r.InsertQuery(extraQuery);
            }
            return r;
        }

        [SecurityCritical]
        private int GetServerVersion()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Sources are checked in the order Server, then ServerManagement, then session. A
            // Server must be complete before its version is read.
            if (serverInstance != null)
            {
                if (!serverInstance.IsComplete)
                {
                    throw new ArgumentException("The Server instance is not complete.");
                }
                return serverInstance.VersionNumber;
            }
            else if (serverManagement != null)
            {
                return serverManagement.VersionNumber;
            }
            else
            {
                return sessionInstance.ServerVersionNumber;
            }
        }

        private int FindLfNamedUser(LFSecurityIdentifier sid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A linear scan that returns the first match, or -1 when nothing matches.
            int index = -1;
            for (int i = 0; i < lfNamedUsers.Count; i++)
            {
                if (sid == lfNamedUsers[i].Sid)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        private int FindLfNamedUser(SecurityIdentifier sid)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int index = -1;
            for (int i = 0; i < lfNamedUsers.Count; i++)
            {
                // Each cached Sid is converted with ToSid before the SecurityIdentifier
                // comparison, which compares SID values.
                if (sid == lfNamedUsers[i].Sid.ToSid())
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        private int FindLfNamedUser(string account, string repoName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int index = -1;
            for (int i = 0; i < lfNamedUsers.Count; i++)
            {
                // Both the account and the repository must match, ignoring case with ordinal
                // rules.
                if (string.Equals(account, lfNamedUsers[i].Name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(repoName, lfNamedUsers[i].RepositoryName, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        internal void Add(ObnevioNamedUser lfNamedUser)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Appends directly, with no server call and no duplicate check.
            lfNamedUsers.Add(lfNamedUser);
        }

        private void GetObnevioNamedUsersHTTP()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Either a Server or a session is required; a ServerManagement source loads over WMI
            // instead.
            if (serverInstance == null && sessionInstance == null)
            {
                throw new InvalidOperationException();
            }

            // When only a session is set, sess is null. A using block accepts null, and the
            // request then comes from sessionInstance.
            using (ServerSession sess = serverInstance != null ? serverInstance.GetServerSess() : null)
            {
                using (HttpRequest request = sess != null ? sess.CreateRequest(GetUri()) : sessionInstance.CreateRequest(GetUri()))
                {
                    request.Method = "GET";

                    using (HttpResponse response = request.SendRequest())
                    {
                        if (response.StatusCode != System.Net.HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);
                        XmlReader r = XmlUtil.GetStdReader(response.GetResponseStream());

                        // A reply without a col element is rejected as malformed before any user
                        // is read.
                        if (!r.ReadToFollowing("col", ProtocolUtil.CR_NAMESPACE))
                            throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                        List<ObnevioNamedUser> namedUsers = new List<ObnevioNamedUser>();
                        while (!r.EOF)
                        {
                            // Each pass moves to the next nameduser element. When none is left,
                            // ReadToFollowing returns false at end of file and the outer loop
                            // ends.
                            if (r.ReadToFollowing("nameduser", ProtocolUtil.CR_NAMESPACE))
                            {
                                ObnevioNamedUser user = new ObnevioNamedUser();

                                // Child elements map as follows: username to Name, name to
                                // RepositoryName, sid, and status parsed with XmlConvert.
                                // NamedUserLicenseName is filled only by this loader.
                                while (!r.EOF)
                                {
                                    if (r.NodeType == XmlNodeType.Element && r.NamespaceURI == ProtocolUtil.CR_NAMESPACE)
                                    {
                                        if (r.LocalName == "username")
                                        {
                                            user.Name = r.ReadString();
                                        }
                                        else if (r.LocalName == "name")
                                        {
                                            user.RepositoryName = r.ReadString();
                                        }
                                        else if (r.LocalName == "sid")
                                        {
                                            user.Sid = new LFSecurityIdentifier(r.ReadString());
                                        }
                                        else if (r.LocalName == "nameduserstatus")
                                        {
                                            user.Status = (NamedUserStatus)XmlConvert.ToInt32(r.ReadString());
                                        }
                                        else if (r.LocalName == "nameduserlicensename")
                                        {
                                            user.NamedUserLicenseName = r.ReadString();
                                        }
                                    }
                                    else if (r.NodeType == XmlNodeType.EndElement && r.NamespaceURI == ProtocolUtil.CR_NAMESPACE && r.LocalName == "nameduser")
                                    {
                                        // A user is kept only when its closing nameduser tag is
                                        // reached; an entry cut off by end of file is dropped.
                                        namedUsers.Add(user);
                                        break;
                                    }
                                    else
                                    {
                                        // Skip moves past the current node and its subtree, which
                                        // is why the loop continues without calling Read again.
                                        r.Skip();
                                        continue;
                                    }

                                    // Advances past the element just handled.
                                    r.Read();
                                }
                            }
                        }

                        // Assigned only after the whole reply is read, so a parse error leaves the
                        // previous list in place.
                        lfNamedUsers = namedUsers;
                    }
                }
            }
        }
    }
}
