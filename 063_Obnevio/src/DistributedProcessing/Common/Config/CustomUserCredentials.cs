using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Config.SecurityConfigFile
{
    /// <summary>
    /// A user of the custom user store: the salted SHA-1 hash of the password, never the password.
    /// </summary>
    [DataContract]
    public class CustomUserCredentials
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public byte[] HashedPassword { get; set; }

        [DataMember]
        public byte[] Salt { get; set; }
    }
}
