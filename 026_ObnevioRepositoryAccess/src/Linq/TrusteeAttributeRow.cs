using System.Data.Linq.Mapping;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// An object that represents LF.trustee_attr table.
    /// </summary>
    [Table(Name = "LF.trustee_attr")]
    public sealed class TrusteeAttributeRow
    {
        /// <summary>
        /// Gets or sets the account name as a string.
        /// </summary>
        [Column(Name = "trustee_name")]
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or sets the name of the attribute as a string.
        /// </summary>
        [Column(Name = "attr_name")]
        public string AttributeName { get; set; }

        /// <summary>
        /// Gets or sets the value of the attribute as a string.
        /// </summary>
        [Column(Name = "attr_val")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the security identifier of the account as a string.
        /// </summary>
        [Column(Name = "sid")]
        public string AccountSecurityIdentifier { get; set; }
    }
}
