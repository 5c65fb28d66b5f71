/*
 * Holds one LDAP server profile on the client and tracks which of its properties changed, so that
 * a save sends only those changes. Each setter checks its value, ignores a value equal to the
 * current one, and records a bit in setProps through NoteModification, which also marks the object
 * pending. Save, Refresh and GetSearcher require an object already known to the repository, and
 * Delete marks one for removal; the server calls go through LdapServerProfile with the URI from
 * GetUri, which prefers the numeric id and falls back to the name. ToXml writes the name plus
 * either all properties or only the changed ones. FromXml fills fields from a server response
 * without marking anything changed, and Refresh merges server values only into properties that
 * have no pending change.
 */
using System;
using System.Xml;
using System.Text;
using System.Globalization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Defines a Obnevio LDAP server profile.
    /// </summary>
    [Serializable]
    public sealed class LdapServerProfileInfo : ObnevioObject
    {
        /// <summary>
        /// Bit set of LdapServerProfileProperties for properties changed since the last save or
        /// refresh; IsModified, IsNew, Save, Refresh and ToXml all read it. Because the field is
        /// NonSerialized, a deserialized instance gets zero here and reports no changes.
        /// </summary>
        [NonSerialized]
        internal LdapServerProfileProperties setProps;
        private LdapAuthenticationType authType;
        private LdapSchemaType         schemaType;
        private string                 name;
        private string                 serverName;
        /// <summary>
        /// Backing field for DistinguishedNameBase, tracked by the DN bit.
        /// </summary>
        private string                 distringuishedNameBase;
        private string                 username;
        /// <summary>
        /// Filled only through the write-only LdapPassword; neither FromXml nor Refresh loads it,
        /// so it holds only a value given on this client.
        /// </summary>
        private string                 password;
        private string                 uniqueAttribute;
        private int                    port;
        /// <summary>
        /// Zero until the repository supplies an id through FromXml or Refresh; zero is part of the
        /// IsNew test, and GetUri uses the id only when it is positive.
        /// </summary>
        private int                    id;
        private bool                   isTls;
        /// <summary>
        /// Derived from uniqueAttribute being non-empty, or read from the flags element; it shares
        /// the Flags change bit with isTls.
        /// </summary>
        private bool                   useUniqueAttribute;

        /// <summary>
        /// Initializes a new instance of the LdapServerProfileInfo class.
        /// </summary>
        public LdapServerProfileInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LdapServerProfileInfo class.
        /// </summary>
        public LdapServerProfileInfo(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LdapServerProfileInfo class.
        /// </summary>
        public LdapServerProfileInfo(int ldapProfId, ISession session) : base(session)
        {
            // Identifies an existing profile by id without marking anything changed, so IsNew is
            // false and Refresh can load the rest.
            this.id = ldapProfId;
        }

        internal LdapServerProfileInfo(string name, ISession session) : base(session)
        {
            // Sets the field rather than the Name property, so the Name bit stays clear; with id 0
            // and an unmodified name, IsNew is false and GetUri addresses the existing profile by
            // name.
            this.name = name;
        }

        /// <summary>
        /// Initializes an LdapServerProfileInfo instance using an existing
        /// LdapServerProfileInfo instance.
        /// </summary>
        public LdapServerProfileInfo(LdapServerProfileInfo info)
        {
            // Values go through the setters, so every copied value that differs from its default
            // sets its bit; the copy has id 0 and, when a name is copied, the Name bit set, so
            // IsNew is true and Save creates a new profile. The copy gets no session, and empty
            // strings are skipped because the string setters reject them or treat them as no
            // change.
            if (!string.IsNullOrEmpty(info.name))
            {
                Name = info.Name;
            }
            // Enum and bool setters ignore a value equal to the current default, so copying, for
            // example, a false TLS setting marks nothing.
            AuthenticationType = info.authType;
            if (!string.IsNullOrEmpty(info.distringuishedNameBase))
            {
                DistinguishedNameBase = info.distringuishedNameBase;
            }
            IsUsingTls = info.isTls;
            // The Port setter throws outside 0..65535, and FromXml does not range-check the port,
            // so an out-of-range source port is skipped and the copy keeps 0.
            if (info.Port >= 0 && info.Port <= 65535)
            {
                Port = info.port;
            }
            SchemaType = info.schemaType;
            if (!string.IsNullOrEmpty(info.serverName))
            {
                ServerName = info.serverName;
            }
            if (!string.IsNullOrEmpty(info.username))
            {
                LdapUserName = info.username;
            }
            // Reads the private field because LdapPassword has no getter.
            if (!string.IsNullOrEmpty(info.password))
            {
                LdapPassword = info.password;
            }
            // Going through the UniqueAttribute setter also sets useUniqueAttribute and the Flags
            // bit in the copy.
            if (!string.IsNullOrEmpty(info.UniqueAttribute))
            {
                UniqueAttribute = info.UniqueAttribute;
            }
        }

        /// <summary>
        /// Determines if any of the properties have been modified.
        /// </summary>
        public override bool IsModified => setProps != 0;




        /// <summary>
        /// Determines if the object has been created in the repository.
        /// </summary>
        public override bool IsNew => id == 0 && (String.IsNullOrEmpty(name) || IsPropertyModified(LdapServerProfileProperties.Name));


        /// <summary>
        /// Gets or sets the name of this LDAP server profile.
        /// </summary>
        /// <exception cref="System.ArgumentException">If the specified value is invalid.</exception>
        public string Name
        {
            get { return name; }
            set
            {
                // Null and empty both throw, so a name can be changed but never cleared.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                }
                else
                {
                    // Assigning the current name again leaves the Name bit clear, so ToXml sends
                    // no change for it.
                    if (value != name)
                    {
                        name = value;
                        // Beyond marking the change, the Name bit makes IsNew true while id is 0,
                        // so the next Save creates a profile instead of updating one.
                        NoteModification(LdapServerProfileProperties.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ID of this LDAP Server Profile.
        /// </summary>
        public int Id => id;

        /// <summary>
        /// Gets or sets the LDAP Server hostname from which the
        /// LDAP schema is imported. Argument does not permit any
        /// of white space, \, *, (, ), &amp;, /.
        /// </summary>
        public string ServerName
        {
            get { return serverName; }
            set
            {
                // Same rule as Name: null or empty throws, and only a different value sets the
                // ServerName bit.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                }
                else
                {
                    if (value != serverName)
                    {
                        serverName = value;
                        NoteModification(LdapServerProfileProperties.ServerName);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the LDAP base path from which the LDAP schema is imported.
        /// Argument does not permit any of white space, \, *, (, ), &amp;, /.
        /// </summary>
        public string DistinguishedNameBase
        {
            get { return distringuishedNameBase; }
            set
            {
                // Null or empty throws; a different value sets the DN bit, which decides whether
                // ToXml writes the dnbase element.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
                }
                else
                {
                    if (value != distringuishedNameBase)
                    {
                        distringuishedNameBase = value;
                        NoteModification(LdapServerProfileProperties.DN);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the LDAP Server access port.
        /// </summary>
        public int Port
        {
            get { return port; }
            set
            {
                // Both bounds are inclusive: 0 and 65535 are accepted, while -1 or 65536 throw.
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                else
                {
                    if (value != port)
                    {
                        port = value;
                        NoteModification(LdapServerProfileProperties.Port);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to use LDAP server with TLS (SSL)
        /// </summary>
        public bool IsUsingTls
        {
            get { return isTls; }
            set
            {
                // TLS shares the Flags bit with useUniqueAttribute, so changing either makes ToXml
                // send both in one flags value.
                if (value != isTls)
                {
                    isTls = value;
                    NoteModification(LdapServerProfileProperties.Flags);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of LDAP schema to import.
        /// </summary>
        public LdapSchemaType SchemaType
        {
            get { return schemaType; }
            set
            {
                if (value != schemaType)
                {
                    schemaType = value;
                    NoteModification(LdapServerProfileProperties.SchemaType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of LDAP authentication to use.
        /// </summary>
        public LdapAuthenticationType AuthenticationType
        {
            get { return authType; }
            set
            {
                if (value != authType)
                {
                    authType = value;
                    NoteModification(LdapServerProfileProperties.AuthType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the username used to bind to the LDAP server.
        /// </summary>
        public string LdapUserName
        {
            get { return username; }
            set
            {
                // Only null throws; an empty user name is accepted and marked like any other
                // change.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    if (value != username)
                    {
                        username = value;
                        NoteModification(LdapServerProfileProperties.Username);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the username password used to bind to the LDAP server.
        /// </summary>
        public string LdapPassword
        {
            // Write-only; the value leaves the object only through ToXml as the base64 authdata
            // element.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    // Without this early return, setting "" while password is still null would
                    // count as a change ("" != null) and send an empty authdata element.
                    if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(password))
                        return;

                    if (value != password)
                    {
                        password = value;
                        NoteModification(LdapServerProfileProperties.Password);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the LDAP attribute to use to uniquely identify matching
        /// users for LDAP schema imports. May be empty to fall back to
        /// user names.
        /// </summary>
        public string UniqueAttribute
        {
            get { return uniqueAttribute; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    // Same early return as LdapPassword: clearing an attribute that is already
                    // null or empty marks nothing.
                    if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(uniqueAttribute))
                        return;

                    if (value != uniqueAttribute)
                    {
                        uniqueAttribute = value;
                        // An empty value switches useUniqueAttribute off and a non-empty one
                        // switches it on; the Flags bit is set as well so ToXml sends the matching
                        // flags together with the attribute.
                        useUniqueAttribute = !string.IsNullOrEmpty(uniqueAttribute);
                        NoteModification(LdapServerProfileProperties.UniqueAttribute);
                        NoteModification(LdapServerProfileProperties.Flags);
                    }
                }
            }
        }

        /// <summary>
        /// Saves any changes to the LdapServerProfileInfo to the server.
        /// </summary>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Checked first, so a disconnected object throws even when there is nothing to save.
            if (!IsConnected)
                throw new NoConnectionException();

            // A pending deletion takes priority over pending edits, which are not sent.
            if (WillDelete)
            {
                LdapServerProfile.DeleteFromServer(GetUri(), Session);
                // After deletion the id is reset and all bits in All are set, so the object
                // reports IsNew (id 0 with the Name bit set) and IsModified.
                id = 0;
                setProps = LdapServerProfileProperties.All;
            }
            else if (IsNew || IsModified)
            {
                // IsNew is evaluated before the call and passed along so the server call knows
                // whether to create or update; setProps is cleared only after the call returns, so
                // an exception keeps the change bits.
                LdapServerProfile.SaveToServer(this, GetUri(), IsNew, Session);
                setProps = 0;
            }
            else
            {
                // Nothing is pending, so this returns without calling ClearPending.
                return;
            }
            // Reached only after a delete or a save.
            ClearPending();
        }

        /// <summary>
        /// Refreshes the properties of this LdapServerProfileInfo instance.
        /// </summary>
        /// <param name="keepChanges">Keep pending deletion and modifications.</param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A new object has no server copy to load, so this throws; an object identified only
            // by name (id 0, Name bit clear) passes.
            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!IsConnected)
                throw new NoConnectionException();


            // Over here, create info object
            LdapServerProfileInfo info = new LdapServerProfileInfo(Id, Session);

            // Then initialize that with the name of this object and pull
            LdapServerProfile.GetFromServer(info, GetUri(), Session);

            // Without keepChanges, the pending deletion and every change bit are dropped first, so
            // every field below is overwritten with the server value.
            if (!keepChanges)
            {
                WillDelete = false;
                setProps = 0;
            }

            // Each field is copied only when its bit is clear, so local edits survive a refresh
            // with keepChanges true; for example, with only the Port bit set, port keeps its local
            // value while the other fields are reloaded.
            if (!IsPropertyModified(LdapServerProfileProperties.Port))
            {
                port = info.port;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.Name))
            {
                name = info.name;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.DN))
            {
                distringuishedNameBase = info.distringuishedNameBase;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.ServerName))
            {
                serverName = info.serverName;
            }
            // Both booleans come from the single flags element, so they are reloaded or kept
            // together.
            if (!IsPropertyModified(LdapServerProfileProperties.Flags))
            {
                isTls = info.isTls;
                useUniqueAttribute = info.useUniqueAttribute;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.SchemaType))
            {
                schemaType = info.schemaType;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.AuthType))
            {
                authType = info.authType;
            }
            // The password is never reloaded, because FromXml skips authdata.
            if (!IsPropertyModified(LdapServerProfileProperties.Username))
            {
                username = info.username;
            }
            if (!IsPropertyModified(LdapServerProfileProperties.UniqueAttribute))
            {
                uniqueAttribute = info.uniqueAttribute;
            }
            // The id is always taken from the server, which gives a profile loaded by name its
            // numeric id, so GetUri switches to addressing it by id.
            id = info.id;
            // The pending state is cleared only when nothing is left to save or delete.
            if (!WillDelete && setProps == 0)
                ClearPending();
        }

        /// <summary>
        /// Gets an object that can be used to execute LDAP lookups for the Obnevio system.
        /// </summary>
        /// <exception cref="InvalidOperationException">If the object represnts a non-existent entity.</exception>
        public LfDirectorySearcher GetSearcher()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            // The searcher is tied to this profile only through its Id, set in the object
            // initializer.
            return new LfDirectorySearcher(Session)
            {
                LdapServerProfileId = this.Id
            };
        }

        /// <summary>
        /// Deletes this LdapServerProfileInfo from the repository.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Only marks the object; the repository delete happens in the next Save, and
            // Refresh(false) cancels it.
            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            WillDelete = true;
        }

        /// <summary>
        /// With allprops every element is written; otherwise only those whose change bit is set.
        /// The name is always written because it identifies the profile in the request body.
        /// </summary>
        internal void ToXml(XmlWriter writer, bool allprops)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "ldapserverprofile",
                "http://vendor.example/namespaces/cr/");
            writer.WriteAttributeString("xmlns", "D", null, "DAV:");
            writer.WriteElementString("LF", "name", "http://vendor.example/namespaces/cr/", name);
            if (allprops || IsPropertyModified(LdapServerProfileProperties.ServerName))
            {
                writer.WriteElementString("LF", "servername", "http://vendor.example/namespaces/cr/", serverName);
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.DN))
            {
                writer.WriteElementString("LF", "dnbase", "http://vendor.example/namespaces/cr/", distringuishedNameBase);
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.UniqueAttribute))
            {
                writer.WriteElementString("LF", "ldapuniqueattr", "http://vendor.example/namespaces/cr/", uniqueAttribute);
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.Port))
            {
                // The invariant culture keeps numbers as plain digits whatever the client's
                // locale.
                writer.WriteElementString("LF", "port", "http://vendor.example/namespaces/cr/", port.ToString(CultureInfo.InvariantCulture));
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.SchemaType))
            {
                // Enums are sent as their integer values and read back by the casts in FromXml.
                writer.WriteElementString("LF", "ldapschematype", "http://vendor.example/namespaces/cr/", ((int)schemaType).ToString(CultureInfo.InvariantCulture));
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.AuthType))
            {
                writer.WriteElementString("LF", "ldapauthtype", "http://vendor.example/namespaces/cr/", ((int)authType).ToString(CultureInfo.InvariantCulture));
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.Flags))
            {
                // Built from both booleans: TLS is 1 and unique attribute is 2, so both on gives 3
                // and neither gives 0.
                int flags = 0;
                if (isTls)
                {
                    flags |= (int)LdapServerProfileFlags.IsTls;
                }
                if (useUniqueAttribute)
                {
                    flags |= (int)LdapServerProfileFlags.UseUniqueAttribute;
                }
                writer.WriteElementString("LF", "flags", "http://vendor.example/namespaces/cr/", flags.ToString(CultureInfo.InvariantCulture));
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.Username))
            {
                writer.WriteElementString("LF", "username", "http://vendor.example/namespaces/cr/", username);
            }
            if (allprops || IsPropertyModified(LdapServerProfileProperties.Password))
            {
                // The password is encoded as UTF-16LE bytes (Encoding.Unicode), then as base64 on
                // one line; for example "ab" becomes bytes 61 00 62 00 and then "YQBiAA==". A null
                // password is sent as an empty element.
                writer.WriteElementString("LF", "authdata", "http://vendor.example/namespaces/cr/", Convert.ToBase64String(Encoding.Unicode.GetBytes(password ?? ""), Base64FormattingOptions.None));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from the reader's current position until the end tag of the profile element or the
        /// end of input, and leaves the reader on that end tag. Values go straight into the fields,
        /// so nothing is marked changed.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            while(!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.LocalName == "ldapserverprofile" &&
                    reader.NamespaceURI == "http://vendor.example/namespaces/cr/")
                {
                    break;
                }
                // Only elements in the repository namespace are handled; unknown names are passed
                // over by the Read at the end of the loop.
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.NamespaceURI == "http://vendor.example/namespaces/cr/")
                {
                    if (reader.LocalName == "id")
                    {
                        // XmlConvert throws when the text is not a valid integer.
                        id = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "port")
                    {
                        // The port is not range-checked here, unlike in the Port setter.
                        port = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "name")
                    {
                        name = reader.ReadString();
                    }
                    else if (reader.LocalName == "dnbase")
                    {
                        distringuishedNameBase = reader.ReadString();
                    }
                    else if (reader.LocalName == "ldapuniqueattr")
                    {
                        // Only the text is stored; useUniqueAttribute is set solely from the flags
                        // element.
                        uniqueAttribute = reader.ReadString();
                    }
                    else if (reader.LocalName == "servername")
                    {
                        serverName = reader.ReadString();
                    }
                    else if (reader.LocalName == "ldapschematype")
                    {
                        // The cast keeps any integer, including values that have no named member.
                        schemaType = (LdapSchemaType)XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "ldapauthtype")
                    {
                        authType = (LdapAuthenticationType)XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "username")
                    {
                        username = reader.ReadString();
                    }
                    else if (reader.LocalName == "flags" && int.TryParse(reader.ReadString(), out int flags))
                    {
                        // This branch runs only when TryParse succeeds; unparseable flags text
                        // leaves both booleans unchanged instead of throwing as the other numeric
                        // elements do.
                        isTls = (flags & (int)LdapServerProfileFlags.IsTls) != 0;
                        useUniqueAttribute = (flags & (int)LdapServerProfileFlags.UseUniqueAttribute) != 0;
                    }
                    // for authdata, we just ignore it, because we don't store the secret.
                }
                // Moves past the current node so the loop reaches the next element or the closing
                // profile tag.
                reader.Read();
            }
        }

        /// <summary>
        /// A positive id wins over the name; for example, id 5 with the name "x" is addressed by
        /// id. With neither, InvalidOperationException is thrown.
        /// </summary>
        internal HttpUrl GetUri()
        {
            if (this.id > 0)
            {
                return LdapServerProfile.GetUri(id);
            }
            if (!string.IsNullOrEmpty(name))
            {
                return LdapServerProfile.GetUri(name);
            }
            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        /// <summary>
        /// ORs the bit into setProps and marks the object pending through SetPending, so each
        /// setter needs one call per changed property.
        /// </summary>
        private void NoteModification(LdapServerProfileProperties property)
        {
            this.setProps |= property;
            SetPending();
        }
        /// <summary>
        /// True when any bit of property is set; every caller passes a single bit.
        /// </summary>
        private bool IsPropertyModified(LdapServerProfileProperties property)
        {
            return (this.setProps & property) != 0;
        }

        /// <summary>
        /// Bit values for the wire flags element, combined by ToXml and split apart by FromXml.
        /// </summary>
        [Flags]
        internal enum LdapServerProfileFlags
        {
            IsTls = 1 << 0,
            UseUniqueAttribute = 1 << 1,
        }

        /// <summary>
        /// One change bit per tracked property, except that isTls and useUniqueAttribute share
        /// Flags.
        /// </summary>
        [Flags]
        internal enum LdapServerProfileProperties
        {
            Id = 1 << 0,
            Name = 1 << 1,
            ServerName = 1 << 2,
            DN = 1 << 3,
            Port = 1 << 4,
            Flags = 1 << 5,
            SchemaType = 1 << 6,
            AuthType = 1 << 7,
            Username = 1 << 8,
            Password = 1 << 9,
            UniqueAttribute = 1 << 10,
            /// <summary>
            /// (1 &lt;&lt; 10) - 2 = 1022, which sets bits 1 through 9, Name through Password, and
            /// leaves out Id.
            /// </summary>
            AllWritable = (1 << 10) - 2,
            /// <summary>
            /// (1 &lt;&lt; 10) - 1 = 1023, which sets bits 0 through 9, Id through Password; Save
            /// assigns this value after a delete.
            /// </summary>
            All = (1 << 10) - 1
        }
    }
}
