using System;
using System.IO;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Represents a Timestamp Authority on a Server.</summary>
    /// <remarks>
    /// <para>
    /// Internal Note: When the property of an existing TSA object is modified, the object is not saved to the
    /// database(call Save) immediately, instead the old value is cached and new value set to the
    /// corresponding property of this object. This may results following undesired states:
    /// 1. Caller set properties A, B, C which corresponds to SQL Server Columns A, B, C. At this time,
    /// calls A.Save and A.Refresh(true). Since the object doesn't know which columns are modified,
    /// it updates all properties with the cached values, which made the update of column A moot.
    /// 2. Caller does a set property with the same value as the original, for example, call Loginname
    /// with the same value as original one. In the line of the above code, it considers the Loginname
    /// is modified.
    /// To resolve these issues, the class cache not only the modified values but also which properties
    /// are set. When to do a refresh, it check if property is set and set only the unset properties.
    /// It also checks if any modified properties has the same value as original ones, and invalidate
    /// them so they will not be saved in the next save.
    /// Another solution is only save modified properties, i.e., properties which are out of sync between
    /// the in memory object and database. The drawback of this solution is it will generate many  SQL commands.
    /// </para>
    /// </remarks>
    [Serializable]
    public class ServerTimeStampAuthority : ITimeStampAuthority
    {
        /// <summary>The name of the Timestamp Authority.</summary>
        private string name;
        /// <summary>The Timestamp Authority dll path.</summary>
        private string dllpath;
        /// <summary>The Certificate store name.</summary>
        private string storeName;
        /// <summary>The certificate thumbprint.</summary>
        private string thumbprint;
        /// <summary>The Timestamp Authority server URL.</summary>
        private string tsapath;
        /// <summary>Gets the timeout value in seconds for the HTTP request of obtaining the timestamp.</summary>
        private int timeout;
        /// <summary>Gets a value indicating whether the Timestamp Authority is enabled.</summary>
        private bool enabled;

        // The following variables are all additional state and not part of the protocol.
        /// <summary>Indicates whether to delete the object when the next save occurs.</summary>
        private bool willDelete;
        /// <summary>Indicates whether the object represents a component that is not yet on the server.</summary>
        private bool isNew;
        /// <summary>The associated <see cref="Server"/> object.</summary>
        private Server svr;
        /// <summary>
        /// Excluded from serialization, so a deserialized object reports IsModified as false until
        /// a property is set again.
        /// </summary>
        [NonSerialized]
        private int setProps;

        /// <summary>Initializes a new instance of the ServerTimeStampAuthority class.</summary>
        /// <param name="server">The <see cref="Server"/> object that owns this Timestamp Authority.</param>
        public ServerTimeStampAuthority(Server server)
        {
            // A null server is rejected here because Save and Refresh depend on it. New objects
            // start as isNew until a Save succeeds or FromXml reads a name.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }
            svr = server;
            this.isNew = true;
        }

        /// <summary>Returns true if the object represents a Timestamp Authority that does not already exist on the server.</summary>
        /// <value>true if the object represents a new server object; otherwise, false.</value>
        public bool IsNew
        {
            get { return this.isNew; }
        }

        /// <summary>Returns true if the object has modified properties that have not been saved.</summary>
        /// <value>true if the object represents a existing server object and has modified properties; otherwise, false.</value>
        public bool IsModified
        {
            // Only the change bits count. A pending Delete does not make the object report as
            // modified.
            get { return this.setProps != 0; }
        }

        ///<summary>Gets the name of the timestamp authority.</summary>
        /// <value>The name of the timestamp authority.</value>
        public string Name
        {
            get { return this.name; }
            set
            {
                // The name identifies the profile in its URI, so it can only be set before the
                // first Save.
                if (!this.IsNew)
                {
                    throw new InvalidOperationException("Only new objects supports this operation.");
                }
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Invalid name.", "value");
                }
                this.name = value;
            }
        }

        /// <summary>Get or set the path to the timestamp authority DLL.</summary>
        /// <value>The fully qualified path to the timestamp authority UNC DLL.</value>
        /// <remarks>If the DLL path is not valid, a TimeStampAuthorityNotFoundException will be thrown when signing documents with this Timestamp Authority.</remarks>
        public string DllPath
        {
            get { return this.dllpath; }
            set
            {
                // Setting the same value does not mark the property, so Save skips objects with no
                // real change. The other setters follow the same rule.
                if (this.dllpath != value)
                {
                    this.dllpath = value;
                    NoteModification(ServerTSAProperties.DllPath);
                }
            }
        }

        /// <summary>Gets the name of the store that holds the signing certificate.</summary>
        /// <value>The name of the store that holds the signing certificate.</value>
        public string StoreName
        {
            get { return this.storeName; }
            set
            {
                if (this.storeName != value)
                {
                    this.storeName = value;
                    NoteModification(ServerTSAProperties.StoreName);
                }
            }
        }

        /// <summary>Gets the certificate's thumbprint.</summary>
        /// <value>The certificate's thumbprint.</value>
        public string ThumbPrint
        {
            get { return this.thumbprint; }
            set
            {
                if (this.thumbprint != value)
                {
                    this.thumbprint = value;
                    NoteModification(ServerTSAProperties.Thumbprint);
                }
            }
        }

        /// <summary>Gets the URL that points to the server component that obtains the timestamp.</summary>
        /// <value>The URL that points to the server component that obtains the timestamp.</value>
        public string TSAPath
        {
            get { return this.tsapath; }
            set
            {
                if (this.tsapath != value)
                {
                    this.tsapath = value;
                    NoteModification(ServerTSAProperties.TsaPath);
                }
            }
        }

        /// <summary>Gets the timeout value in seconds for the HTTP request of obtaining the timestamp.</summary>
        /// <value>The timeout value in seconds for the HTTP request of obtaining the timestamp.</value>
        public int Timeout
        {
            get { return this.timeout; }
            set
            {
                if (this.timeout != value)
                {
                    this.timeout = value;
                    NoteModification(ServerTSAProperties.Timeout);
                }
            }
        }

        /// <summary>Gets a value indicating whether the Timestamp Authority is enabled.</summary>
        /// <value>true if the Timestamp Authority is enabled; otherwise, false.</value>
        public bool IsEnabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;
                    NoteModification(ServerTSAProperties.IsEnabled);
                }
            }
        }

        /// <summary>Set the object to be deleted when the next Save occurs.</summary>
        /// <returns>No return value.</returns>
        /// <remarks>
        ///    <para>Returns nothing.</para>
        ///    <para>When called, this method marks the object to be deleted when the next Save occurs.</para>
        ///    <para>After the component is deleted, Save must be called to actually delete the component from the server.</para>
        /// </remarks>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            // Nothing is sent until Save. Refresh(false) clears this flag again.
            willDelete = true;
        }

        /// <summary>Refresh the object.</summary>
        /// <param name="keepChanges">true to commit all field changes made after the last <c>Save</c>; false to undo all changes made after the last <c>Save</c>.</param>
        /// <returns>No return value.</returns>
        public void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (this.svr == null)
            {
                throw new NoConnectionException();
            }
            // The AND with zero clears all bits when keepChanges is false. The branch below clears
            // them in the same case.
            setProps = keepChanges ? setProps : setProps & 0;
            // The profile is fetched by name before any local field is overwritten, so if the
            // fetch fails this object stays unchanged.
            ServerTimeStampAuthority snapshot = this.svr.GetTimeStampAuthority(this.name);
            if (!keepChanges)
            {
                willDelete = false;
                setProps = 0;
            }
            // Fields with pending local changes are kept, and only unmarked fields take the server
            // values. The name is never refreshed.
            if (!IsPropertyModified(ServerTSAProperties.DllPath))
                dllpath = snapshot.dllpath;
            if (!IsPropertyModified(ServerTSAProperties.IsEnabled))
                enabled = snapshot.enabled;
            if (!IsPropertyModified(ServerTSAProperties.StoreName))
                storeName = snapshot.storeName;
            if (!IsPropertyModified(ServerTSAProperties.Thumbprint))
                thumbprint = snapshot.thumbprint;
            if (!IsPropertyModified(ServerTSAProperties.Timeout))
                timeout = snapshot.timeout;
            if (!IsPropertyModified(ServerTSAProperties.TsaPath))
                tsapath = snapshot.tsapath;
        }

        /// <summary>Commits the field changes for the object to the server.</summary>
        /// <returns>No return value.</returns>
        /// <exception cref="Obnevio.RepositoryAccess.NoConnectionException">A connection is no longer available.</exception>
        public void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.svr == null)
            {
                throw new NoConnectionException();
            }

            if (willDelete)
            {
                // After a delete, the object is treated as new with every property marked, so a
                // later Save recreates it with a full PUT.
                svr.DeleteTimeStampAuthority(name);
                willDelete = false;
                isNew = true;
                setProps = (int)ServerTSAProperties.All;
            }
            else
            {
                // Only new or changed objects send a PUT. An unmodified existing object is a
                // no-op.
                if (IsNew || IsModified)
                {
                    using (ServerSession session = svr.GetServerSess())
                    {
                        using (HttpRequest req = session.CreateRequest(GetUri()))
                        {
                            // New objects PUT to the collection URI with their name in the body.
                            // Existing objects PUT to their own named URI.
                            req.Method = "PUT";
                            using (HttpResponse resp = session.SendRequest(req, new ServerSession.WriteXmlContent(ToXml), null))
                            {
                                if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                                {
                                    throw ProtocolUtil.DecodeError(resp);
                                }
                            }
                        }
                    }
                    // The state is reset only after an OK response. On an error the exception
                    // leaves isNew and the change bits intact for a retry.
                    isNew = false;
                    setProps = 0;
                }
            }
        }

        /// <summary>
        /// Request a time stamp by the input hash data (SHA256).
        /// </summary>
        /// <param name="data">The SHA256 hash data.</param>
        /// <returns>The timestamp data.</returns>
        /// <exception cref="NotSupportedException">The operation is not supported for this class.</exception>
        public byte[] RequestTimestamp(byte[] data)
        {
            throw new NotSupportedException();
        }

        /// <summary>Verifies the validity of the timestamp of a digital signature.</summary>
        /// <param name="signature">The document's digital signature.</param>
        /// <returns>true if the timestamp portion of the digital signature is valid; otherwise, false.</returns>
        public bool VerifyTimestamp(DocumentSignatureInfo signature)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            if (signature.IsNew)
            {
                throw new InvalidOperationException("New objects doesn't support this operation.");
            }
            if (!signature.IsConnected)
            {
                throw new NoConnectionException();
            }
            using (HttpRequest httpReq = SessionHelper.CreateRequest(signature.Session, this.GetUri()))
            {
                // Any non-OK status throws, so this method either returns true or throws and never
                // returns false.
                httpReq.Method = "XLFVERIFYTIMESTAMP";
                httpReq.ContentType = "application/xml; charset=\"utf-8\"";

                // The writer is closed before sending, so the compressed body is flushed before
                // the request goes out.
                XmlWriter writer = XmlWriter.Create(httpReq.GetRequestStream(ContentStreamOptions.Compressed));
                writer.WriteStartElement(Xlf.CrPrefix, "documentsignature", Xlf.CrNamespace);
                writer.WriteElementString(Xlf.CrPrefix, "id", Xlf.CrNamespace, XmlConvert.ToString(signature.Id));
                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse httpResp = SessionHelper.SendRequest(signature.Session, httpReq))
                {
                    if (httpResp.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(httpResp);
                    }
                }
            }
            return true;
        }

        /// <summary>Verifies the validity of the raw timestamp of a digital signature.</summary>
        /// <param name="digitalTimestamp">The digital timestamp.</param>
        /// <param name="cutoffTime">The cut off time.</param>
        /// <returns>true if the timestamp portion of the digital signature is valid; otherwise, false.</returns>
        public bool VerifyTimestamp(IRawTimeStamp digitalTimestamp, DateTime cutoffTime)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.svr == null)
            {
                throw new NoConnectionException();
            }
            // Both byte arrays are base64-encoded in RawTimestampToXml, so null arrays are
            // rejected up front.
            if (digitalTimestamp == null || digitalTimestamp.Value == null || digitalTimestamp.DigitalTimestamp == null)
            {
                throw new ArgumentException("Invalid digital time stamp");
            }
            using (ServerSession session = svr.GetServerSess())
            {
                using (HttpRequest req = session.CreateRequest(this.GetUri()))
                {
                    req.Method = "XLFVERIFYTIMESTAMP";
                    // The timestamp and cutoff are passed through the object array that
                    // RawTimestampToXml reads back by position, 0 then 1.
                    using (HttpResponse resp = session.SendRequest(req,
                                new ServerSession.WriteXmlContent(RawTimestampToXml),
                                new object[] { digitalTimestamp, cutoffTime }))
                    {
                        if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                        {
                            throw ProtocolUtil.DecodeError(resp);
                        }
                    }
                }
            }
            // As with the other overload, a failed check throws rather than returning false.
            return true;
        }

        /// <summary>Reads the object from XML.</summary>
        /// <param name="reader">An XmlReader containing the XML element representing the object.</param>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Reads sibling elements until the closing tsaprofile element. Unknown elements are
            // skipped. Reading a name marks the object as existing.
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "tsaprofile" && reader.NamespaceURI == Xlf.CrNamespace)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == Xlf.CrNamespace)
                {
                    if (reader.LocalName == "name")
                    {
                        this.name = reader.ReadString();
                        this.isNew = false;
                    }
                    else if (reader.LocalName == "dllpath")
                    {
                        this.dllpath = reader.ReadString();
                    }
                    else if (reader.LocalName == "storename")
                    {
                        this.storeName = reader.ReadString();
                    }
                    else if (reader.LocalName == "thumbprint")
                    {
                        this.thumbprint = reader.ReadString();
                    }
                    else if (reader.LocalName == "tsapath")
                    {
                        this.tsapath = reader.ReadString();
                    }
                    else if (reader.LocalName == "timeout")
                    {
                        this.timeout = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "enable")
                    {
                        string value = reader.ReadString();
                        // Only "1" or "T" count as enabled. Any other text, including "true",
                        // reads as disabled.
                        this.enabled = value == "1" || value == "T";
                    }
                }
                reader.Read();
            }
        }

        /// <summary>Serializes the object into XML.</summary>
        /// <param name="writer">The XmlWriter object to which to write the object.</param>
        /// <param name="objects">An optional arbitrary array of objects reserved for future use.</param>
        private void ToXml(XmlWriter writer, object[] objects)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement(Xlf.CrPrefix, "tsaprofile", Xlf.CrNamespace);
            // The name is sent only when creating. For an existing profile it is already part of
            // the URI.
            if (this.isNew)
            {
                writer.WriteElementString(Xlf.CrPrefix, "name", Xlf.CrNamespace, this.name);
            }
            writer.WriteElementString(Xlf.CrPrefix, "dllpath", Xlf.CrNamespace, this.dllpath);
            writer.WriteElementString(Xlf.CrPrefix, "enable", Xlf.CrNamespace, this.enabled ? "1" : "0");
            writer.WriteElementString(Xlf.CrPrefix, "storename", Xlf.CrNamespace, this.storeName);
            writer.WriteElementString(Xlf.CrPrefix, "thumbprint", Xlf.CrNamespace, this.thumbprint);
            writer.WriteElementString(Xlf.CrPrefix, "timeout", Xlf.CrNamespace, XmlConvert.ToString(this.timeout));
            writer.WriteElementString(Xlf.CrPrefix, "tsapath", Xlf.CrNamespace, this.tsapath);
            writer.WriteEndElement();
        }

        /// <summary>Converts the raw timestamp data to XML.</summary>
        /// <param name="writer">The XmlWriter object to which to write the object.</param>
        /// <param name="objects">An array containing the raw timestamp data and cutoff time.</param>
        private void RawTimestampToXml(XmlWriter writer, object[] objects)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            IRawTimeStamp digitalTimestamp = (IRawTimeStamp)objects[0];
            DateTime cutoffTime = (DateTime)objects[1];
            // The "R" format does not convert to UTC, so a local cutoffTime is converted first;
            // other kinds are sent as their own clock value with a GMT label.
            if (cutoffTime.Kind == DateTimeKind.Local)
            {
                cutoffTime = cutoffTime.ToUniversalTime();
            }
            string cutoffTimeString = cutoffTime.ToString("R"); //RFC 1123 format

            writer.WriteStartElement(Xlf.CrPrefix, "digitaltimestamp", Xlf.CrNamespace);
            writer.WriteElementString(Xlf.CrPrefix, "signaturevalue", Xlf.CrNamespace, Convert.ToBase64String(digitalTimestamp.Value));
            writer.WriteElementString(Xlf.CrPrefix, "digitaltimestampdata", Xlf.CrNamespace, Convert.ToBase64String(digitalTimestamp.DigitalTimestamp));
            writer.WriteElementString(Xlf.CrPrefix, "cutofftime", Xlf.CrNamespace, cutoffTimeString);
            writer.WriteEndElement();
        }

        /// <summary>Gets the URI for this object.</summary>
        /// <returns>A URI for a given Timestamp Authority.</returns>
        private HttpUrl GetUri()
        {
            if (!this.isNew)
            {
                return GetUri(this.name);
            }
            return new HttpUrl("/+LF/timestampauthority");
        }

        /// <summary>Gets the URI for a specified Timestamp Authority.</summary>
        /// <param name="name">The name of a Timestamp Authority on this Server.</param>
        /// <returns>A URI for a given Timestamp Authority.</returns>
        internal static HttpUrl GetUri(string name)
        {
            HttpUrl uri = new HttpUrl("/+LF/timestampauthority");

            // The name becomes a path segment under the collection URI.
            uri.AddPathComponent(name);
            return uri;
        }

        /// <summary>
        /// Notes a property has been modified, and requires next Save to update.
        /// </summary>
        /// <param name="property">The property to note</param>
        private void NoteModification(ServerTSAProperties property)
        {
            this.setProps |= (int)property;
        }

        /// <summary>
        /// Checks the modification status of a particular property.
        /// </summary>
        /// <param name="property">The property to check</param>
        /// <returns>true if the property is modified, false otherwise.</returns>
        private bool IsPropertyModified(ServerTSAProperties property)
        {
            return (this.setProps & (int)property) != 0;
        }

        [Flags]
        private enum ServerTSAProperties
        {
            DllPath = 1,
            StoreName = 1 << 1,
            Thumbprint = 1 << 2,
            TsaPath = 1 << 3,
            IsEnabled = 1 << 4,
            Timeout = 1 << 5,
            /// <summary>
            /// All combines the six bits above (0x3F). Any new property needs a new bit here as
            /// well.
            /// </summary>
            All = 0X3F,
        };
    }
}
