using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Ldap_Allow table.
    /// </summary>
    [Table(Name = "LF.Ldap_Allow")]
    public sealed class LdapAllowRow
    {
        /// <summary>
        /// Gets or sets the security identifier of the account on this whitelist as a string.
        /// </summary>
        [Column(Name = "sid")]
        public string SecurityIdentifier { get; set; }
    }
}
