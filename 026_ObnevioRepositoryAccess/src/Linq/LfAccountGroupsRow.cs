using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.trustee_grp_list table.
    /// </summary>
    [Table(Name = "LF.trustee_grp_list")]
    public sealed class LfAccountGroupsRow
    {
        /// <summary>
        /// Gets or sets the account ID of this member of the group as an integer.
        /// </summary>
        [Column(Name = "trustee_id")]
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the group ID of this user group as an integer.
        /// </summary>
        [Column(Name = "group_id")]
        public int GroupId { get; set; }
    }
}
