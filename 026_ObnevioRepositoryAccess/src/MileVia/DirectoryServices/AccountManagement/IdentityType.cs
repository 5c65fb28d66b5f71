using System;

namespace MileVia.DirectoryServices.AccountManagement
{
#if !NET35
    /// <summary>
    /// A ldap identities type.
    /// </summary>
    public enum IdentityType
    {
        /// <summary>
        /// A SAM account name.
        /// </summary>
        /// <remarks>The SAM account name is created automatically when an account is created.
        /// This name will populate the old-style style claims logon field.</remarks>
        SamAccountName = 0,

        /// <summary>
        /// An identifier name.
        /// </summary>
        /// <remarks>The name corresponds to the Principal Name or Name for Principal and Group objects, and
        /// DirectoryEntry.Name for all other object types. </remarks>
        Name = 1,

        /// <summary>
        /// A user principal name.
        /// </summary>
        /// <remarks>A user principal name is only valid for user accounts.</remarks>
        UserPrincipalName = 2,

        /// <summary>
        /// A distinguished name.
        /// </summary>
        DistinguishedName = 3,

        /// <summary>
        /// A Security Identifier.
        /// </summary>
        /// <remarks>This is the SID for the account, that is associated with the Principal.</remarks>
        Sid = 4,

        /// <summary>
        /// A GUID.
        /// </summary>
        /// <remarks>This is a GUID string for the Principal. This is the DirectoryEntry.Guid property value
        /// that is associated with the Principal.</remarks>
        Guid = 5
    }
#endif
}
