using System.Runtime.Serialization;

namespace Obnevio.DistributedComputingCluster.Modules.RepositoryAccessDTO
{
    /// <summary>
    /// How a module's task connects to a repository server: the server and repository, its ports,
    /// whether to use the secure port, and the delegated account to sign in with.
    /// </summary>
    [DataContract]
    public class DccLfsConnectionArgs
    {
        [DataMember]
        public string ServerHostName { get; set; }

        [DataMember]
        public string RepositoryName { get; set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public int SecurePort { get; set; }

        [DataMember]
        public bool UseSecureConnection { get; set; }

        [DataMember]
        public string DelegatedAccessTokenUserName { get; set; }

        [DataMember]
        public string DelegatedAccessTokenPassword { get; set; }
    }
}
