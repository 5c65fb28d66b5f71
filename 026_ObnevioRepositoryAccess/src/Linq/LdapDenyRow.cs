using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.Ldap_Deny table.
    /// </summary>
    [Table(Name = "LF.Ldap_Deny")]
    public sealed class LdapDenyRow
    {
        /// <summary>
        /// Gets or sets the security identifier of the account as a string.
        /// </summary>
        [Column(Name = "sid")]
        public string SecurityIdentifier { get; set; }
    }
}
