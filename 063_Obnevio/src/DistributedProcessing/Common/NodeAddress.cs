using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Identifies a node of the cluster. The empty id is invalid.
    /// </summary>
    [DataContract]
    public struct NodeId : IEquatable<NodeId>, IInvalidState
    {
        public NodeId(Guid id)
            : this()
        {
            this.Id = id;
        }

        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Same as default(NodeId); IsInvalid is true for it.
        /// </summary>
        public static NodeId Empty
        {
            get { return new NodeId(); }
        }

        public static NodeId CreateNew()
        {
            // A random Guid, so new node ids do not collide in practice.
            return new NodeId(Guid.NewGuid());
        }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            get { return this.IsEmpty(); }
        }

        public bool IsEmpty()
        {
            return this.Id == Guid.Empty;
        }

        public static bool operator ==(NodeId left, NodeId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(NodeId left, NodeId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(NodeId other)
        {
            return this.Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is NodeId && this.Equals((NodeId)obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return this.Id.ToString();
        }
    }

    /// <summary>
    /// How traffic between nodes is protected. Ssl and NoPrivacyOrSecurity are the names the
    /// settings use for the server-certificate and the unprotected modes.
    /// </summary>
    [DataContract]
    public enum PrivacySecurityMode
    {
        [EnumMember]
        NoPrivacyNoSecurity = 0,
        [EnumMember]
        EncryptionWithWindowsCredentials = 1,
        [EnumMember]
        EncryptionWithServerCertificate = 2,
        /// <summary>
        /// These aliases carry no EnumMember, so they are not part of the data contract. A value
        /// set through them is written under the marked name that has the same value.
        /// </summary>
        NoPrivacyOrSecurity = NoPrivacyNoSecurity,
        Ssl = EncryptionWithServerCertificate,
    }

    /// <summary>
    /// Whether callers of a node must authenticate with their Windows identity (SID).
    /// </summary>
    [DataContract]
    public enum AuthenticationMode
    {
        [EnumMember]
        NoAuthentication = 0,
        [EnumMember]
        RequireSidAuthentication = 1,
    }

    /// <summary>
    /// Certificate a node serves SSL with; without a thumbprint it is invalid.
    /// </summary>
    [DataContract]
    public struct SslConfig : IInvalidState
    {
        public SslConfig(string serverCertificateThumbPrint)
            : this()
        {
            this.ServerCertificateThumbPrint = serverCertificateThumbPrint;
        }

        [DataMember]
        public string ServerCertificateThumbPrint { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // A thumbprint of only whitespace counts as missing.
            get { return string.IsNullOrWhiteSpace(this.ServerCertificateThumbPrint); }
        }
    }

    /// <summary>
    /// Where and how a node is reached: its id, host name, the port of its communication service,
    /// the port of its metadata service and the protection used on the wire.
    /// </summary>
    [DataContract]
    public struct NodeAddress : IEquatable<NodeAddress>, IInvalidState
    {
        public NodeAddress(NodeId nodeId, string hostName, int bufferedPortNum, int metaDataPortNum, PrivacySecurityMode privacySecurityMode, SslConfig sslConfig)
            : this()
        {
            this.NodeId = nodeId;
            this.HostName = hostName;
            this.BufferedPortNum = bufferedPortNum;
            this.MetaDataPortNum = metaDataPortNum;
            this.PrivacySecurityMode = privacySecurityMode;
            this.SslConfig = sslConfig;
        }

        /// <summary>
        /// Same as default(NodeAddress): no id, no host and port 0, so it is invalid.
        /// </summary>
        public static NodeAddress Empty
        {
            get { return new NodeAddress(); }
        }

        [DataMember]
        public NodeId NodeId { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public int BufferedPortNum { get; set; }

        [DataMember]
        public int MetaDataPortNum { get; set; }

        [DataMember]
        public PrivacySecurityMode PrivacySecurityMode { get; set; }

        [DataMember]
        public SslConfig SslConfig { get; set; }

        [IgnoreDataMember]
        public bool IsInvalid
        {
            // Validity looks only at the id, the host name and a positive buffered port.
            // MetaDataPortNum, the protection mode and SslConfig are not looked at.
            get { return this.NodeId.IsInvalid || string.IsNullOrWhiteSpace(this.HostName) || this.BufferedPortNum <= 0; }
        }

        public static bool operator ==(NodeAddress left, NodeAddress right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(NodeAddress left, NodeAddress right)
        {
            return !left.Equals(right);
        }

        public bool Equals(NodeAddress other)
        {
            // Host names are compared ignoring case. Thumbprints are compared ordinally, so case
            // matters there.
            return this.NodeId.Equals(other.NodeId)
                && string.Equals(this.HostName, other.HostName, StringComparison.OrdinalIgnoreCase)
                && this.BufferedPortNum == other.BufferedPortNum
                && this.MetaDataPortNum == other.MetaDataPortNum
                && this.PrivacySecurityMode == other.PrivacySecurityMode
                && string.Equals(this.SslConfig.ServerCertificateThumbPrint, other.SslConfig.ServerCertificateThumbPrint);
        }

        public override bool Equals(object obj)
        {
            return obj is NodeAddress && this.Equals((NodeAddress)obj);
        }

        public override int GetHashCode()
        {
            // Only the id, the lower-cased host and the buffered port are hashed. These are a
            // subset of what Equals compares, so equal addresses always hash alike. Addresses
            // differing only in the other fields share a hash.
            unchecked
            {
                int result = 17;
                result = result * 29 + this.NodeId.GetHashCode();
                result = result * 29 + (this.HostName == null ? 0 : this.HostName.ToLowerInvariant().GetHashCode());
                result = result * 29 + this.BufferedPortNum;
                return result;
            }
        }

        public override string ToString()
        {
            // Host "srv" and port 8000 give "srv:8000 (<node id>, <mode>)".
            return string.Format("{0}:{1} ({2}, {3})", this.HostName, this.BufferedPortNum, this.NodeId, this.PrivacySecurityMode);
        }
    }
}
