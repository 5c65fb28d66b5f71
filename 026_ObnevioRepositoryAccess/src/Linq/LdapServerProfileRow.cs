using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Ldap_Server_Profiles table.
    /// </summary>
    [Table(Name = "LF.Ldap_Server_Profiles")]
    public sealed class LdapServerProfileRow
    {
        /// <summary>
        /// Gets or sets the profile ID as an integer.
        /// </summary>
        [Column(Name = "profile_id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the profile name as a string.
        /// </summary>
        [Column(Name = "profile_name")]
        public string ProfileName { get; set; }

        /// <summary>
        /// Gets or sets the server's URI as a string.
        /// </summary>
        [Column(Name = "server_name")]
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the base DN as a string.
        /// </summary>
        [Column(Name = "dn_base")]
        public string DnBase { get; set; }

        /// <summary>
        /// Gets or sets the name of the LDAP attribute to use as the name of the imported account, or blank to use distinguished name as a string.
        /// </summary>
        [Column(Name = "unique_attr")]
        public string UniqueAttribute { get; set; }

        /// <summary>
        /// Gets or sets whether this requires encrypted SSL communication as a boolean.
        /// </summary>
        [Column(Name = "is_ssl")]
        public bool IsSsl { get; set; }

        /// <summary>
        /// Gets or sets the network port as an integer.
        /// </summary>
        [Column(Name = "port")]
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the LDAP schema type as an integer.
        /// </summary>
        [Column(Name = "schema_type")]
        public int SchemaType { get; set; }

        /// <summary>
        /// Gets or sets the authentication type as an integer.
        /// </summary>
        [Column(Name = "auth_type")]
        public int AuthenticationType { get; set; }

        /// <summary>
        /// Gets or sets the account that proxies the Obnevio Server when authenticating users or browsing external LDAP directories as a string.
        /// </summary>
        [Column(Name = "lfs_username")]
        public string LfsUserName { get; set; }
    }
}
