/*
 * Puts the static SID classification checks of AccountReference behind the
 * IAccountReferenceFactory interface. Each of the four methods passes the LFSecurityIdentifier
 * unchanged and returns AccountReference's bool as is. Unlike the other factories, none of them
 * takes a session.
 */
namespace Obnevio.RepositoryAccess
{
    using MileVia.Security.Principal;

    public class AccountReferenceFactory : IAccountReferenceFactory
    {
        /// <inheritdoc/>
        public bool IsAccountSid(LFSecurityIdentifier sid)
        {
            return AccountReference.IsAccountSid(sid);
        }

        /// <inheritdoc/>
        public bool IsLdapAccountSid(LFSecurityIdentifier sid)
        {
            return AccountReference.IsLdapAccountSid(sid);
        }

        /// <inheritdoc/>
        public bool IsWindowsAccountSid(LFSecurityIdentifier sid)
        {
            return AccountReference.IsWindowsAccountSid(sid);
        }

        /// <inheritdoc/>
        public bool IsLFDSAccountSid(LFSecurityIdentifier sid)
        {
            return AccountReference.IsLFDSAccountSid(sid);
        }
    }
}
