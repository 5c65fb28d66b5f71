using MileVia.Security.Principal;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An interface that provides information about an account.
    /// </summary>
    public interface IAccountReference
    {
        /// <summary>
        /// Gets the unique name of the user
        /// </summary>
        string AccountName { get; }

        /// <summary>
        /// Whether or not this account reference represents an LFDS user in-mem group, and an actual user.
        /// </summary>
        bool IsUser { get; }

        /// <summary>
        /// If an LDAP account, then this is the ICL friendly name of the account.
        /// </summary>
        string LdapFriendlyName { get; }

        /// <summary>
        /// Gets the principal type (user/group)
        /// </summary>
        TrusteeType TrusteeType { get; }

        /// <summary>
        /// Creates a <see cref="LFSecurityIdentifier"/> for this account.
        /// </summary>
        /// <returns>The Obnevio SID.</returns>
        LFSecurityIdentifier LFToSecurityIdentifier();

        /// <summary>
        /// Creates a <see cref="SecurityIdentifier"/> for this account.
        /// </summary>
        /// <returns>The <see cref="SecurityIdentifier"/>.</returns>
        SecurityIdentifier ToSecurityIdentifier();
    }
}
