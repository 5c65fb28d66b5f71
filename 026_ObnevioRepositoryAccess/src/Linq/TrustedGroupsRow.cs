using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.trusted_group_list table.
    /// </summary>
    [Table(Name = "LF.trusted_group_list")]
    public sealed class TrustedGroupsRow
    {
        /// <summary>
        /// Gets or sets the security identifier of the account that has been granted this group membership as a string.
        /// </summary>
        [Column(Name = "sid")]
        public string AccountSecurityIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the group ID of the group that this account has been granted membership to as an integer.
        /// </summary>
        [Column(Name = "group_id")]
        public int GroupId { get; set; }
    }
}
