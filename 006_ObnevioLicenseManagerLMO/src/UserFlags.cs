/*
 * Defines per-user account options as single-bit values that can be OR-ed together and tested
 * individually with AND.
 */
namespace Obnevio.LicenseManager.LMO
{
    public enum UserFlags
   {
        /// <summary>
        /// Each member uses its own bit, so LdapUser | Disabled gives 0x82 and both stay
        /// detectable.
        /// </summary>
        ObnevioUser = 0x1,
        LdapUser = 0x2,
        SamlUser = 0x4,
        UseOwnAudit = 0x8,
        Protected = 0x10,
        IgnorePasswordExpiration = 0x20,
        LockPassword = 0x40,
        Disabled = 0x80,
        ApplicationAccount = 0x100,
        FormsStylePassword = 0x200,
        MfaRequired = 0x400,
        UseOwnMfaSetting = 0x800,
    }
}
